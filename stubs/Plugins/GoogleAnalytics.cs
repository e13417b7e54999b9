// Stand-in for the analytics plugin: a script in every scene that prints the screens logged.
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
	public static GoogleAnalytics instance;

	void Awake()
	{
		instance = this;
	}

	public void LogScreen(string _title)
	{
		System.Console.WriteLine("analytics: " + _title);
	}
}
