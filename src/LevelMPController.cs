/*
 * Runs a two-player networked match. Start shows the multiplayer or single-player UI based on
 * GAME_MODE. MultiplayerActivated network-instantiates this peer's tank and sets up scoring. Each
 * destruction passed to OnPlayerDestroy scores for the other side and resets the tanks, until one
 * side reaches MAX_SCORE and the result screen appears. OnGUI draws the scores while canDrawGui is
 * set.
 */
using UnityEngine;

public class LevelMPController : MonoBehaviour 
{
	const int MAX_SCORE = 5; 

	public GameObject playerTankPrefab;

	public Transform serverPos;
	public Transform clientPos;

	public GameObject singleModeObject;
	public GameObject multiplayerModeObject;

	public GameObject mpStartObject;
	public GameObject mpPauseObject;
	public GameObject mpResultObject;

	public Texture scoreDivTxt;
	public Texture[] serverScoresTxt;
	public Texture[] clientScoresTxt;

	Texture[] curServerScoresTxt;
	Texture[] curClientScoresTxt;

	Rect scoreDivRect;
	Rect serverScoreRect;
	Rect clientScoreRect;

	GameObject serverTank;
	GameObject clientTank;

	int serverScore;
	int clientScore;
	bool isPlayerWin;

	//can draw score and so on
	bool canDrawGui;

	//===================================//
	public bool IsPlayerWin{
		get {return isPlayerWin;}
	}

	public bool CanDrawGui {
		get {return canDrawGui;}
	}
	//===================================//

	void InitScores()
	{
		isPlayerWin = false;

		serverScore = 0;
		clientScore = 0;

		scoreDivRect = GetScoreDivRect();
		// The slots are swapped on a client, so the local player's score always appears in the
		// left rect with serverScoresTxt, and the remote player's score in the right rect with
		// clientScoresTxt.
		serverScoreRect = Network.isServer ? GetServerScoreRect() : GetClientScoreRect();
		clientScoreRect = Network.isServer ? GetClientScoreRect() : GetServerScoreRect();

		curServerScoresTxt = Network.isServer ? serverScoresTxt : clientScoresTxt;
		curClientScoresTxt = Network.isServer ? clientScoresTxt : serverScoresTxt;
	}

	// Use this for initialization
	void Start () {
		canDrawGui = false;

		if( PlayerPrefs.GetInt("GAME_MODE") == 1 )
		{
			multiplayerModeObject.SetActive(true);
			mpStartObject.SetActive(true);
		}
		else
			singleModeObject.SetActive(true);
	}

	//Init scores, activate game, instantiate tank
	public void MultiplayerActivated(bool _isOnServer)
	{
		mpStartObject.SetActive(false);

		InitScores();
		canDrawGui = true;

		//instantiate tank
		if(_isOnServer)
			serverTank = (GameObject)Network.Instantiate(playerTankPrefab, serverPos.position, serverPos.rotation,0);
		else
			clientTank = (GameObject)Network.Instantiate(playerTankPrefab, clientPos.position, clientPos.rotation,0);
	}

	//game pause
	public void SetPauseMenu(bool _isPause)
	{
		canDrawGui = !_isPause;

		// Camera messages go only to the tank this peer holds; exceptions are swallowed so the
		// pause menu still toggles.
		try{
			if(_isPause)
			{
				if(serverTank)
					serverTank.SendMessage("DisableCamera");

				if(clientTank)
					clientTank.SendMessage("DisableCamera");
			}
			else
			{
				if(serverTank)
					serverTank.SendMessage("EnableCamera");

				if(clientTank)
					clientTank.SendMessage("EnableCamera");
			}
		}
		catch{}

		mpPauseObject.SetActive(_isPause);
	}

	//calculate scores
	public void OnPlayerDestroy(GameObject _playerObject)
	{
		// Each peer holds only its own tank, so any other object counts as the remote tank. Both
		// peers then credit the same side: serverScore is always the server's points.
		if(Network.isServer)
		{
			if(_playerObject == serverTank)
				clientScore++;
			else
				serverScore++;
		}
		else
		{
			if(_playerObject == clientTank)
				serverScore++;
			else 
				clientScore++;
		}

		// The match ends at exactly 5 points for either side; for example, at 5 to 3 the server
		// sets isPlayerWin.
		if( serverScore == MAX_SCORE || clientScore == MAX_SCORE)
		{
			GameApp.Instance.SendAnalytics("MultiplayerGameFinished");

			if(Network.isServer && serverScore > clientScore)
				isPlayerWin = true;

			if(Network.isClient && clientScore > serverScore)
				isPlayerWin = true;

			mpResultObject.SetActive(true);
			canDrawGui = false;
		}
		else
			ResetTanks();
	}

	public void RestartGame()
	{
		mpResultObject.SetActive(false);
		
		InitScores();
		
		ResetTanks();
		canDrawGui = true;
	}

	public void OnResetPressed()
	{
		SetPauseMenu(false);

		// Sends OnZeroHealth to this peer's own tank; serverTank takes precedence if both are set.
		if(serverTank)
			serverTank.SendMessage("OnZeroHealth");
		else if(clientTank)
			clientTank.SendMessage("OnZeroHealth");
	}

	public void ResetTanks()
	{
		if(serverTank)
		{
			serverTank.transform.position = serverPos.position;
			serverTank.transform.rotation = serverPos.rotation;
			serverTank.SendMessage("ResetTank");
		}

		if(clientTank)
		{
			clientTank.transform.position = clientPos.position;
			clientTank.transform.rotation = clientPos.rotation;
			clientTank.SendMessage("ResetTank");
		}
	}

	//draw scores
	void OnGUI()
	{
		if(!canDrawGui)	return;

		GUI.DrawTexture(scoreDivRect, scoreDivTxt);

		// Scores index the texture arrays, so each array needs entries for 0 through MAX_SCORE.
		GUI.DrawTexture(serverScoreRect, curServerScoresTxt[serverScore]);
		GUI.DrawTexture(clientScoreRect, curClientScoresTxt[clientScore]);
	}

	Rect GetServerScoreRect()
	{
		// Tiles are squares 10% of screen height, placed one tile down from the top. At height
		// 1080 a tile is 108 px: the server tile starts at width/2-162, the divider at width/2-54
		// and the client tile at width/2+54, so the three sit edge to edge.
		float _texSize = Screen.height * 0.1f;

		return new Rect(Screen.width / 2 - _texSize * 1.5f, _texSize, _texSize, _texSize);
	}

	Rect GetClientScoreRect()
	{
		float _texSize = Screen.height * 0.1f;
		return new Rect(Screen.width / 2 + _texSize / 2, _texSize, _texSize, _texSize);
	}

	Rect GetScoreDivRect()
	{
		float _texSize = Screen.height * 0.1f;
		return new Rect(Screen.width / 2 - _texSize / 2, _texSize, _texSize, _texSize);
	}
}
