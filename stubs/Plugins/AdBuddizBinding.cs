// Stand-in for the ad SDK's binding: it prints what would be shown.
using System;

public static class AdBuddizBinding
{
	public static void showToast(string _text)
	{
		Console.WriteLine("toast: " + _text);
	}

	public static void showAd()
	{
		Console.WriteLine("ad shown");
	}
}
