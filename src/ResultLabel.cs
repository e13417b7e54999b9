/*
 * Sets a text mesh to a win or lose message whenever the object is enabled. It reads the outcome
 * from the multiplayer or the single-player level controller, as the isMultiplayer flag selects.
 */
using UnityEngine;

public class ResultLabel : MonoBehaviour {
	
	public TextMesh textMesh;
	public bool isMultiplayer;
	
	void OnEnable()
	{
		string text = string.Empty;

        if (isMultiplayer)
        {
            if (GameApp.Instance.SharedLevelMPController.IsPlayerWin)
            {
                text = "You win!";
            }
            else
            {
                text = "You lose...";
            }
        }
        else
        {
            if (GameApp.Instance.SharedLevelController.IsLevelComplete)
            {
                text = "You win!";
            }
            else
            {
                text = "You lose...";
            }
        }
		
		textMesh.text = text;
		
	}
}
