/*
 * Tracks a single-player level. It counts destroyed bots toward completion, shows the result
 * screen on a win or loss, toggles pause with Escape, and keeps the highest completed level number
 * in PlayerPrefs.
 */
using UnityEngine;

public class LevelController : MonoBehaviour 
{
	public int levelNumber;
	public int botCount;

	public GameObject playObject;
	public GameObject pauseObject;
	public GameObject resultObject;

	//===============================================//
	int activeBotCount;
	bool isLevelComplete;
	//===============================================//
	public bool IsLevelComplete{
		get{return isLevelComplete;}
	}
	//===============================================//

	// Use this for initialization
	void Start () {
		activeBotCount = botCount;
		isLevelComplete = false;
		SetPauseMenu(false);
		resultObject.SetActive(false);
	}

	void Update()
	{
		// Escape is ignored once the result screen is showing.
		if(Input.GetKeyDown(KeyCode.Escape) && !resultObject.activeSelf)
			OnEscapePressed();
	}

	public void OnPlayerDestroy()
	{
		LevelFail();
	}

	public void OnBotDestroy()
	{
		activeBotCount--;

		// Completion triggers only when the count reaches exactly 0, so each bot has to report its
		// destruction once.
		if(activeBotCount == 0)
			LevelComplete();
	}

	void LevelComplete()
	{
		isLevelComplete = true;

		GameApp.Instance.SendAnalytics("LevelComplete_" + levelNumber.ToString());

		// level_complete only rises; replaying a lower level leaves it unchanged.
		if(PlayerPrefs.GetInt("level_complete") < levelNumber)
		{
			PlayerPrefs.SetInt("level_complete", levelNumber);
			PlayerPrefs.Save();
		}

		SetResultObject(true);
	}

	void LevelFail()
	{
		isLevelComplete = false;
		
		GameApp.Instance.SendAnalytics("LevelFail_" + levelNumber.ToString());
		
		SetResultObject(true);
	}

	public void OnEscapePressed()
	{
		SetPauseMenu(!pauseObject.activeSelf);
	}

	public void SetPauseMenu(bool _isPause)
	{
		playObject.SetActive(!_isPause);
		pauseObject.SetActive(_isPause);
	}

	public void SetResultObject(bool _isPause)
	{
		playObject.SetActive(!_isPause);
		resultObject.SetActive(_isPause);
	}
}
