/*
 * Covers the whole screen with a loading texture, using the multiplayer variant whenever the
 * static IS_MULTIPLAYER flag is set.
 */
using UnityEngine;

public class LoaderImage : MonoBehaviour
{
    public static bool IS_MULTIPLAYER = false;
    public Texture loaderImg;
    public Texture loaderMultiplayerImg;
    Rect loaderRect;

	// Use this for initialization
	void Start () 
    {
        loaderRect = new Rect(0,0,Screen.width,Screen.height);
	}
	
    void OnGUI()
    {
        GUI.DrawTexture(loaderRect,IS_MULTIPLAYER ? loaderMultiplayerImg : loaderImg);
    }
}
