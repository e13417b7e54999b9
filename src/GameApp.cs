/*
 * Scene singleton that feeds touches to the listeners and handles menu and pause buttons by method
 * name, such as OnPlayBtnPressed sent from ButtonBehaviour. Menu actions store the game mode in
 * PlayerPrefs, animate the main and level button groups, and load scenes by build index. In-level
 * actions go to LevelController or LevelMPController, and multiplayer actions go to
 * MultiplayerManager. Instance is assigned only in Start, so it is null before then.
 */
using UnityEngine;
using System.Collections;

public class GameApp : MonoBehaviour 
{
	private static GameApp instance;

	//===============================================//
	public GameObject loaderObject;

	public GameObject levelButtons;
	public GameObject mainButtons;
	public GameObject aboutBtn;
	public GameObject[] listeners;

	public LevelController levelController;
	public LevelMPController levelMPController;
	public MultiplayerManager multiplayerManager;

	TouchListener touchListener;
	NotifyCenter notifyCenter;

	bool isMultiplayerPressed;
	//===============================================//
	public static GameApp Instance{
		get { return instance; }
	}

	public LevelController SharedLevelController{
		get {return levelController;}
	}

	public LevelMPController SharedLevelMPController{
		get {return levelMPController;}
	}

	public MultiplayerManager SharedMultiplayerManager{
		get{return multiplayerManager;}
	}
	//==============================================//

	void Start () {
		instance = this;
		//for emulator
		Application.targetFrameRate = 1000;

		//implicit operations with listeners
		notifyCenter = new NotifyCenter(listeners);
		//transfer
		touchListener = new TouchListener( notifyCenter);
	}
	
	void Update () {
		//touch callback methods
		touchListener.Listen(Input.touches);
	}

	//load new scene
	public void LoadScene(GameScenes _scene)
	{
		// Stores the requested scene as its enum value; OnContinueBtnPressed adds 1 to it to pick
		// the next level.
		PlayerPrefs.SetInt("current_scene", (int)_scene);
		PlayerPrefs.Save();

		//sync impl
		switch(_scene)
		{
		case GameScenes.START_SCENE: Application.LoadLevel(0);
			break;
		case GameScenes.FIRST_LEVEL: Application.LoadLevel(1);
			break;
		case GameScenes.LEVEL2: Application.LoadLevel(2);
			break;
		case GameScenes.LEVEL3: Application.LoadLevel(3);
			break;
		}
	}

	public void ReloadScene()
	{
		Application.LoadLevel(Application.loadedLevel);
	}

	////////////////////////////////
	////multiplayer service
	void OnServerBtnPressed()
	{
		multiplayerManager.ActivateServer();
	}

	void OnClientBtnPressed()
	{
		multiplayerManager.ActivateClient();
	}

	void OnContinueMPBtnPressed()
	{
		levelMPController.SetPauseMenu(false);
	}

	void OnMainMenuMPBtnPressed()
	{
		// Bluetooth is closed before leaving the match for the menu.
		multiplayerManager.CloseBluetooth();
		LoadScene(GameScenes.START_SCENE);
	}

	void OnResetMPBtnPressed()
	{
		levelMPController.OnResetPressed();
	}

	void OnRestartMPBtnPressed()
	{
		levelMPController.RestartGame();
	}

	////////////////////////////////
	void OnPlayBtnPressed()
	{
		isMultiplayerPressed = false;

		// GAME_MODE is written after 0.05 s; the level scene that reads it in Start loads at least
		// 0.1 s later through WaitAndLoadScene.
		StartCoroutine( AsyncSaveIntPrefs( "GAME_MODE", 0));

		// Resetting speed and time before Play makes both clips run forward from the start, even
		// if Back last played them in reverse.
		mainButtons.animation["MainBtnHide"].speed = 1;
		levelButtons.animation["LevelBtnShow"].speed = 1;

		mainButtons.animation["MainBtnHide"].time = 0;
		levelButtons.animation["LevelBtnShow"].time = 0;

		mainButtons.animation.Play("MainBtnHide");
		levelButtons.animation.Play("LevelBtnShow");

		SendAnalytics("PlayPressed");
	}

	void OnMultiplayerBtnPressed()
	{
		// Without Bluetooth, the menu shows a toast and stays put; GAME_MODE is left unchanged.
		if(!MultiplayerManager.IsBluetoothExist())
		{
			AdBuddizBinding.showToast("Sorry. Bluetooth not found.");
			SendAnalytics("BluetoothNotFound");
			return;
		}

		isMultiplayerPressed = true;

		StartCoroutine( AsyncSaveIntPrefs( "GAME_MODE", 1));

		mainButtons.animation["MainBtnHide"].speed = 1;
		levelButtons.animation["LevelBtnShow"].speed = 1;
		
		mainButtons.animation["MainBtnHide"].time = 0;
		levelButtons.animation["LevelBtnShow"].time = 0;
		
		mainButtons.animation.Play("MainBtnHide");
		levelButtons.animation.Play("LevelBtnShow");

		SendAnalytics("x2BluetoothPressed");
	}

	IEnumerator AsyncSaveIntPrefs(string key, int value)
	{
		yield return new WaitForSeconds(0.05f);
		
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}

	public void SendAnalytics(string _message)
	{
		// Analytics calls are skipped when no GoogleAnalytics instance exists.
		if(GoogleAnalytics.instance)
			GoogleAnalytics.instance.LogScreen(_message);
	}

	void OnAdsBtnPressed()
	{
		AdBuddizBinding.showAd();

		SendAnalytics("AdsPressed");
	}

	void OnAboutBtnPressed()
	{
		aboutBtn.SendMessage("OnAboutPressed");

		SendAnalytics("AboutPressed");
	}

	void OnLevelBackPressed()
	{
		// Back plays the same two clips in reverse, with speed -1, starting from their end.
		mainButtons.animation["MainBtnHide"].speed = -1;
		levelButtons.animation["LevelBtnShow"].speed = -1;
		
		mainButtons.animation["MainBtnHide"].time = mainButtons.animation["MainBtnHide"].length;
		levelButtons.animation["LevelBtnShow"].time = levelButtons.animation["LevelBtnShow"].length;
		
		mainButtons.animation.Play("MainBtnHide");
		levelButtons.animation.Play("LevelBtnShow");
	}

	void OnLevel1Pressed()
	{
		StartCoroutine( WaitAndLoadScene(GameScenes.FIRST_LEVEL));

		SendAnalytics("Level1Pressed");
	}

	void OnLevel2Pressed()
	{
		StartCoroutine( WaitAndLoadScene(GameScenes.LEVEL2));
		
		SendAnalytics("Level2Pressed");
	}

	void OnLevel3Pressed()
	{
		StartCoroutine( WaitAndLoadScene(GameScenes.LEVEL3));
		
		SendAnalytics("Level3Pressed");
	}

	IEnumerator WaitAndLoadScene(GameScenes _scene)
	{
		// Hands the mode to LoaderImage through a static field, shows the loader, and waits 0.1 s
		// before the synchronous load.
		LoaderImage.IS_MULTIPLAYER = isMultiplayerPressed;

		loaderObject.SetActive(true);
		yield return new WaitForSeconds(0.1f);

		LoadScene(_scene);
	}

	void OnResumeBtnPressed()
	{
		levelController.SetPauseMenu(false);
	}

	void OnRestartBtnPressed()
	{
		ReloadScene();
	}

	void OnMainMenuBtnPressed()
	{
		LoadScene(GameScenes.START_SCENE);
	}

	void OnContinueBtnPressed() 
	{
		// Continue after a failed level returns to the start scene.
		if(!levelController.IsLevelComplete)
		{
			LoadScene(GameScenes.START_SCENE);
			return;
		}

		// The next level is the stored scene value plus 1; reaching END_POINT returns to the start
		// scene instead.
		int _currentLevel = PlayerPrefs.GetInt("current_scene") + 1;

		//for first build - only 3 scenes
		if(_currentLevel == (int)GameScenes.END_POINT)
			LoadScene(GameScenes.START_SCENE);
		else
			StartCoroutine( WaitAndLoadScene( (GameScenes)_currentLevel));
	}
}
