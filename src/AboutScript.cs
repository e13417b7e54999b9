/*
 * Toggles between the title text and the about text each time OnAboutPressed is received; the
 * about text starts hidden.
 */
using UnityEngine;

public class AboutScript : MonoBehaviour 
{
	//===============================================//
	public GameObject textTitle;
	public GameObject textAbout;
	//===============================================//

	RaycastHit raycastHit;

	// Use this for initialization
	void Start () {
		textAbout.SetActive(false);
	}

	void OnAboutPressed()
	{
		textTitle.SetActive(!textTitle.activeSelf);
		textAbout.SetActive(!textAbout.activeSelf);
	}
}
