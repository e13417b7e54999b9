/*
 * Drives the game from outside through Host: Boot starts it, and Command takes text commands such
 * as taps, keys, touches, contacts, waits and screen dumps. Each test then asserts on the printed
 * text or on live objects looked up by name. Do runs more commands on whatever state the last Boot
 * left, so a test reads as a chain of steps over one shared engine. Boot, Level and Match put in
 * front the commands that reach the menu, a loaded level or a started match. Capture wraps every
 * step and fails the test when the output mentions an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// the engine's state is static, so the tests run one at a time, each on a freshly booted host
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	// what the host printed while the action ran; the engine prints any script's exception
	static string Capture(Action _action)
	{
		// The console is restored in finally, so a throwing action does not leave later output
		// redirected. The throw then propagates before any output check runs.
		TextWriter _console = Console.Out;
		StringWriter _output = new StringWriter();
		Console.SetOut(_output);
		try { _action(); }
		finally { Console.SetOut(_console); }
		// Any printed line containing "Exception" fails the test here, even when the caller
		// asserts nothing about the output.
		Assert.DoesNotContain("Exception", _output.ToString());
		return _output.ToString();
	}

	static string Do(params string[] _commands)
	{
		// No boot happens here, so the commands continue from the state the previous step left.
		// Only their own output is returned.
		return Capture(delegate { foreach (string _command in _commands) Host.Command(_command); });
	}

	static string Boot(bool _android, params string[] _commands)
	{
		return Capture(delegate { Host.Boot(_android); foreach (string _command in _commands) Host.Command(_command); });
	}

	static string Level(bool _android, params string[] _commands)
	{
		// The 0.2 s wait covers the load. LevelButtonsShowTheLoaderAndLoadTheLevel expects the
		// loader at 0.06 s and the scene loaded 0.1 s later.
		return Boot(_android, new[] { "tap Level1", "wait 0.2" }.Concat(_commands).ToArray());
	}

	static string Match(bool _android, string _side, params string[] _commands)
	{
		// The side is "Server" or "Client", and it is tapped only after the level has loaded.
		return Boot(_android, new[] { "tap Multiplayer", "tap Level1", "wait 0.2", "tap " + _side, "wait 0.1" }.Concat(_commands).ToArray());
	}

	static string[] Hits(string _target, int _count)
	{
		// Each hit is a separate collide command between the bullet clone and the target, so
		// Hits("PlayerTank", 10) makes ten contacts.
		return Enumerable.Repeat("collide Bullet(Clone) " + _target, _count).ToArray();
	}

	// the player fires, and its bullet takes every bot of the level down
	static string[] Kill(int _bots)
	{
		// For 2 bots this gives 21 commands: the shot, ten hits on BotTank1, then ten on BotTank2.
		return new[] { "key Space" }.Concat(Enumerable.Range(1, _bots).SelectMany(_i => Hits("BotTank" + _i, 10))).ToArray();
	}

	static T Get<T>(string _name) where T : Component
	{
		// Find skips inactive objects and returns null for them, so this throws
		// NullReferenceException when the named object is inactive or missing.
		return GameObject.Find(_name).GetComponent<T>();
	}

	static int Lines(string _output, string _line)
	{
		// Only lines that equal the text after trimming count. A path such as
		// "PlayerTank/Smoke(Clone)", or a line with more text on it, is not counted.
		return _output.Split('\n').Count(_l => _l.Trim() == _line);
	}

	static Vector3 Direction(double _yaw)
	{
		// Yaw is in degrees, turning from +z toward +x: 0 gives (0,0,1), 90 gives (1,0,0), and 190
		// gives about (-0.17,0,-0.98).
		return new Vector3((float)Math.Sin(_yaw * Math.PI / 180), 0, (float)Math.Cos(_yaw * Math.PI / 180));
	}

	//================ menu ================//
	[Fact]
	public void PlayShowsTheLevelButtonsAndLevelBackHidesThem()
	{
		string _screen = Boot(false, "tap Play", "wait 0.1", "screen");
		Assert.Contains("mainButtons clip MainBtnHide speed 1", _screen);
		Assert.Contains("levelButtons clip LevelBtnShow speed 1", _screen);
		Assert.Contains("GAME_MODE=0", _screen);
		// LevelBack is expected to play the same two clips in reverse, at speed -1, rather than
		// different clips.
		_screen = Do("tap LevelBack", "screen");
		Assert.Contains("mainButtons clip MainBtnHide speed -1", _screen);
		Assert.Contains("levelButtons clip LevelBtnShow speed -1", _screen);
	}

	[Fact]
	public void MultiplayerNeedsABluetoothAdapter()
	{
		string _screen = Boot(false, "tap Multiplayer", "wait 0.1", "screen");
		Assert.Contains("GAME_MODE=1", _screen);
		Assert.Contains("levelButtons clip LevelBtnShow speed 1", _screen);
		// The variable is cleared in finally so that a failed assertion cannot leave later boots
		// without an adapter.
		Environment.SetEnvironmentVariable("BLUETOOTH", "off");
		try { _screen = Boot(false, "tap Multiplayer", "wait 0.1", "screen"); }
		finally { Environment.SetEnvironmentVariable("BLUETOOTH", null); }
		// With no adapter, the test expects only the toast: no clip is played and no game mode is
		// set.
		Assert.Contains("toast: Sorry. Bluetooth not found.", _screen);
		Assert.DoesNotContain("clip", _screen);
		Assert.DoesNotContain("GAME_MODE", _screen);
	}

	[Fact]
	public void AboutSwapsTheTitleAndTheAboutText()
	{
		Assert.Contains("aboutBtn/title", Boot(false, "screen"));
		string _screen = Do("tap About", "screen");
		Assert.Contains("aboutBtn/about", _screen);
		Assert.DoesNotContain("aboutBtn/title", _screen);
		Assert.Contains("aboutBtn/title", Do("tap About", "screen"));
	}

	[Fact]
	public void AdsShowsAnAd()
	{
		Assert.Contains("ad shown", Boot(false, "tap Ads"));
	}

	[Theory]
	[InlineData(1, false)]
	[InlineData(2, false)]
	[InlineData(3, true)]
	public void LevelButtonsShowTheLoaderAndLoadTheLevel(int _level, bool _isMultiplayer)
	{
		// Level 3 is reached through Multiplayer, which is why a different loader image is
		// expected. The 0.06 s wait catches the loader before the load finishes.
		string _screen = Boot(true, _isMultiplayer ? "tap Multiplayer" : "tap Play", "tap Level" + _level, "wait 0.06", "screen");
		Assert.Contains(_isMultiplayer ? "draw loaderMultiplayerImg 0,0,1280,720" : "draw loaderImg 0,0,1280,720", _screen);
		Assert.Contains("scene " + _level + " loaded", Do("wait 0.1"));
		Assert.Contains("current_scene=" + _level, Do("screen"));
	}

	//================ single player ================//
	[Theory]
	[InlineData(false, "key UpArrow", "key LeftArrow", "key UpArrow+LeftArrow")]
	[InlineData(true, "touch 1 1200 270", "touch 1 100 90", "touch 1 1200 270 100 90")]
	public void ArrowsDriveTheTank(bool _android, string _up, string _left, string _upAndLeft)
	{
		// The Android rows give the same presses as touches, so both runs expect identical wheel
		// values.
		string _screen = Level(_android, _up, "screen");
		Assert.Contains("PlayerTank/Wheel1 torque 30 brake 0 steer 0", _screen);
		Assert.Contains("draw upArrowPressed", _screen);
		// standing, it turns on the spot: wide angle and a little torque
		_screen = Do(_left, "screen");
		Assert.Contains("PlayerTank/Wheel1 torque 6 brake 0 steer -80", _screen);
		Assert.Contains("PlayerTank/Wheel3 torque 6 brake 0 steer 80", _screen);
		Assert.Contains("draw leftArrowPressed", _screen);
		// driving, it keeps its torque and steers a little
		_screen = Do(_upAndLeft, "screen");
		Assert.Contains("PlayerTank/Wheel1 torque 30 brake 0 steer -5", _screen);
		Assert.Contains("PlayerTank/Wheel3 torque 30 brake 0 steer 5", _screen);
	}

	[Theory]
	[InlineData(false, "key Space")]
	[InlineData(true, "touch 1 90 270")]
	public void ShootingFiresABulletAfterEachRecharge(bool _android, string _shoot)
	{
		// The second shot comes before the recharge, so only one bullet is expected. One second
		// later a third shot adds a second bullet, and 3.1 s after that both are gone.
		string _screen = Level(_android, _shoot, _shoot, "screen");
		Assert.Equal(1, Lines(_screen, "Bullet(Clone)"));
		Assert.Contains("draw shootPressed", _screen);
		Assert.Equal(2, Lines(Do("wait 1", _shoot, "screen"), "Bullet(Clone)"));
		Assert.Equal(0, Lines(Do("wait 3.1", "screen"), "Bullet(Clone)"));
	}

	[Fact]
	public void BulletsTakeHealthShowScoresAndSmokeAndStopAtWalls()
	{
		// The trailing space in "draw heart4 " ends the match at the image name.
		string _screen = Level(false, "key Space", "collide Bullet(Clone) PlayerTank", "screen");
		Assert.Contains("draw heart4 ", _screen);
		Assert.Contains("ScoresCounter(Clone)", _screen);
		// After the first hit, six more hits (seven in all) show no smoke yet, and the eighth hit
		// brings it.
		Assert.DoesNotContain("Smoke(Clone)", Do(Hits("PlayerTank", 6).Append("screen").ToArray()));
		Assert.Contains("PlayerTank/Smoke(Clone)", Do(Hits("PlayerTank", 1).Append("screen").ToArray()));
		Assert.Equal(0, Lines(Do("collide Bullet(Clone) WallCollider", "screen"), "Bullet(Clone)"));
	}

	[Fact]
	public void BotsChaseThePlayerInRangeElseFollowTheirWaypoints()
	{
		// Three and a half seconds give the bot time to steer toward its waypoint before
		// steerAngle is read.
		Level(false, "wait 3.5");
		BotTank _bot = Get<BotTank>("BotTank1");
		// its waypoint lies to its right
		Assert.True(_bot.wc_1_1.steerAngle > 0);
		// the player lies to its left, in range
		_bot.transform.position = new Vector3(100, 0, 0);
		Do("wait 3.5");
		Assert.True(_bot.wc_1_1.steerAngle < 0);
		// too far above the player
		_bot.transform.position = new Vector3(100, 30, 0);
		Do("wait 3.5");
		Assert.True(_bot.wc_1_1.steerAngle > 0);
	}

	[Fact]
	public void DestroyingEveryBotWinsTheLevel()
	{
		// Taking 20 of the 21 commands fires once, lands all ten hits on BotTank1 and nine on
		// BotTank2. The win must wait for the last hit.
		string _screen = Level(false, Kill(2).Take(20).Append("screen").ToArray());
		Assert.DoesNotContain("BotTank1", _screen);
		Assert.DoesNotContain("You win!", _screen);
		string _output = Do("collide Bullet(Clone) BotTank2", "screen");
		Assert.Contains("analytics: LevelComplete_1", _output);
		Assert.Contains("resultObject/ResultLabel \"You win!\"", _output);
		Assert.Contains("level_complete=1", _output);
	}

	[Fact]
	public void ThePlayerAtZeroHealthLoses()
	{
		string _screen = Level(false, Hits("PlayerTank", 10).Prepend("key Space").Append("screen").ToArray());
		Assert.Contains("resultObject/ResultLabel \"You lose...\"", _screen);
		Assert.Contains("analytics: LevelFail_1", _screen);
	}

	[Fact]
	public void PauseResumesRestartsOrGoesToTheMenu()
	{
		string _screen = Level(false, "key Escape", "screen");
		Assert.Contains("pauseObject/Resume", _screen);
		Assert.DoesNotContain("PlayerTank", _screen);
		_screen = Do("tap Resume", "screen");
		Assert.Contains("PlayerTank", _screen);
		Assert.DoesNotContain("pauseObject", _screen);
		Assert.Contains("scene 1 loaded", Do("key Escape", "tap Restart"));
		Assert.Contains("pauseObject/MainMenu", Level(true, "touch 1 50 670", "screen"));
		Assert.Contains("scene 0 loaded", Do("tap MainMenu"));
	}

	[Fact]
	public void ContinueGoesToTheNextLevelAfterAWinElseToTheMenu()
	{
		// After winning level 3, Continue is expected to go to the menu rather than to a next
		// level.
		Boot(false, "tap Level3", "wait 0.2");
		Do(Kill(4));
		Assert.Contains("scene 0 loaded", Do("tap Continue"));
		Do("wait 0.1", "tap Level1", "wait 0.2");
		Do(Kill(2));
		// Winning level 1 then continues to scene 2, showing the same loader as a level button
		// does.
		Assert.Contains("draw loaderImg", Do("tap Continue", "wait 0.06", "screen"));
		string _output = Do("wait 0.1", "screen");
		Assert.Contains("scene 2 loaded", _output);
		// progress is never lowered
		Assert.Contains("level_complete=3", _output);
		// One shot and ten hits on the player lose the level, and Continue after a loss goes to
		// the menu.
		Do(Hits("PlayerTank", 10).Prepend("key Space").ToArray());
		Assert.Contains("scene 0 loaded", Do("tap Continue"));
	}

	[Fact]
	public void HealthBonusHealsAndComesBackAfterTwoMinutes()
	{
		// One shot and eight hits leave smoke on the player. The bonus is expected to give full
		// hearts and remove the smoke.
		string _screen = Level(false, Hits("PlayerTank", 8).Prepend("key Space").Append("collide PlayerTank BonusHealth").Append("screen").ToArray());
		Assert.Contains("draw heart5 ", _screen);
		Assert.DoesNotContain("Smoke(Clone)", _screen);
		Transform _bonus = GameObject.Find("BonusHealth").transform;
		// The taken bonus is parked at y -1000. It is still there after 119 s and back at 0 after
		// 120.1 s.
		Assert.Equal(-1000f, _bonus.position.y);
		Do("wait 119");
		Assert.Equal(-1000f, _bonus.position.y);
		Do("wait 1.1");
		Assert.Equal(0f, _bonus.position.y);
	}

	[Fact]
	public void SpeedAndFastShootBonusesLastAndDoNotStack()
	{
		string _screen = Level(false, "collide PlayerTank BonusSpeed", "collide PlayerTank BonusFastShoot", "screen");
		Assert.Contains("draw speedBonus 36", _screen);
		Assert.Contains("draw shootBonus 36", _screen);
		// a second speed bonus does not extend the first one's 50 s
		Assert.Contains("draw speedBonus 36", Do("wait 30", "collide PlayerTank BonusSpeed", "wait 19", "screen"));
		Assert.Contains("draw speedBonusGray 36", Do("wait 1.1", "screen"));
		// six fast shots, a second shoot bonus among them changing nothing
		Do("key Space", "wait 0.3", "key Space", "wait 0.3", "key Space", "wait 0.3", "collide PlayerTank BonusFastShoot");
		_screen = Do("key Space", "wait 0.3", "key Space", "wait 0.3", "key Space", "screen");
		Assert.Equal(6, Lines(_screen, "Bullet(Clone)"));
		Assert.Contains("draw shootBonusGray 36", _screen);
	}

	[Fact]
	public void CamerasPullInBehindWallsAndEaseBack()
	{
		Level(false);
		Transform _camera = Get<PlayerTank>("PlayerTank").playerCamera.transform;
		Transform _wall = GameObject.Find("WallCollider").transform;
		// A wall placed behind the player's camera is expected to pull the camera closer than z
		// -14 within one short wait.
		_wall.position = new Vector3(0, 4, -8);
		Do("wait 0.02");
		Assert.True(_camera.localPosition.z > -14);
		_wall.position = new Vector3(0, 0, 60);
		Do("wait 0.02");
		// With the wall moved far ahead, the camera is back at exactly -15 after the next wait.
		Assert.Equal(-15f, _camera.localPosition.z);
		Vector3 _playerView = _camera.position;
		Do("key Escape");
		Transform _menuCamera = GameObject.Find("MenuCamera").transform;
		// On pause the menu camera starts at the player's view, then within 1 s reaches about
		// (0,30,-60).
		Assert.Equal(_playerView, _menuCamera.position);
		Do("wait 1");
		Assert.True(Vector3.Distance(new Vector3(0, 30, -60), _menuCamera.position) < 1);
	}

	[Fact]
	public void TheToastTriggerLaunchesTheToastOnce()
	{
		// The second contact finds no ToastShooter, so the launch is counted once.
		string _output = Level(false, "collide PlayerTank ToastShooter", "collide PlayerTank ToastShooter");
		Assert.Equal(1, Lines(_output, "analytics: ToastShoot"));
		Assert.Contains("no such object: ToastShooter", _output);
		Rigidbody _toast = GameObject.Find("toast").rigidbody;
		Assert.False(_toast.isKinematic);
		Assert.Equal(new Vector3(0, 500, 200), _toast.force);
	}

	//================ rules ================//
	[Fact]
	public void BotsTurnTheShortWayAndFireOnlyWhenLinedUp()
	{
		Level(false);
		BotTank _bot = Get<BotTank>("BotTank1");
		// the player lies at 10 degrees from the bot, which faces 350
		_bot.transform.position = Direction(190) * 100;
		_bot.transform.LookAt(_bot.transform.position + Direction(350));
		// Facing 350, the short turn to 10 is +20 degrees, to the right, so steer is expected to
		// be positive and no shot fired.
		Assert.Equal(0, Lines(Do("wait 3.5", "screen"), "Bullet(Clone)"));
		Assert.True(_bot.wc_1_1.steerAngle > 0);
		// within the 2 degree dead zone it holds its course and fires
		_bot.transform.LookAt(_bot.transform.position + Direction(11));
		string _screen = Do("wait 0.1", "screen");
		Assert.Equal(0f, _bot.wc_1_1.steerAngle);
		Assert.Equal(1, Lines(_screen, "Bullet(Clone)"));
	}

	[Fact]
	public void BotsBackOffWithinThirtyUnits()
	{
		Level(false);
		BotTank _bot = Get<BotTank>("BotTank1");
		// The bot is 20 units from the origin and facing it.
		_bot.transform.position = new Vector3(0, 0, 20);
		_bot.transform.LookAt(new Vector3(0, 0, 0));
		List<float> _torques = new List<float>();
		// The loop takes 300 samples 0.1 s apart, 30 s in all. It expects reverse torque at some
		// sample and full forward torque at none.
		for (int _i = 0; _i < 300; _i++)
		{
			Do("wait 0.1");
			_torques.Add(_bot.wc_1_1.motorTorque);
		}
		Assert.Contains(-30f, _torques);
		Assert.DoesNotContain(30f, _torques);
	}

	[Fact]
	public void DraggingOffAButtonCancelsItsPress()
	{
		Boot(true);
		string _output = Capture(delegate
		{
			// Each step sets one touch at x 640 and calls Engine.Frame directly rather than a Host
			// command. The y goes 500, 100, 500, 500 across the four steps.
			foreach (float[] _step in new[] { new[] { 0f, 500 }, new[] { 1f, 100 }, new[] { 1f, 500 }, new[] { 3f, 500 } })
			{
				Input.touches = new[] { new Touch { phase = (TouchPhase)_step[0], position = new Vector2(640, _step[1]) } };
				Engine.Frame();
			}
		});
		Assert.DoesNotContain("PlayPressed", _output);
	}

	[Fact]
	public void HeartsShowHealthInFifths()
	{
		Level(false, "key Space");
		// Hits one to nine show 4,4,3,3,2,2,1,1,0, so the heart count drops by one every second
		// hit.
		foreach (int _heart in new[] { 4, 4, 3, 3, 2, 2, 1, 1, 0 })
			Assert.Contains("draw heart" + _heart + " ", Do("collide Bullet(Clone) PlayerTank", "screen"));
	}

	[Fact]
	public void TheSpeedCapCutsTorqueAndTheSpeedBonusRaisesIt()
	{
		Level(false);
		PlayerTank _player = Get<PlayerTank>("PlayerTank");
		// Setting rpm by hand stands for driving speed. At 250 rpm the torque is cut without the
		// bonus but not with it, and at 340 rpm it is cut with the bonus too.
		_player.wc_1_1.rpm = 250;
		Do("key UpArrow");
		Assert.Equal(0f, _player.wc_1_1.motorTorque);
		Do("collide PlayerTank BonusSpeed", "key UpArrow");
		Assert.Equal(30f, _player.wc_1_1.motorTorque);
		_player.wc_1_1.rpm = 340;
		Do("key UpArrow");
		Assert.Equal(0f, _player.wc_1_1.motorTorque);
	}

	//================ multiplayer ================//
	static PlayerTank MyTank()
	{
		// In a match this device's tank is an instantiated prefab, hence the clone name.
		return Get<PlayerTank>("PlayerTank(Clone)");
	}

	[Fact]
	public void HostingSpawnsThisDevicesTankAtTheServerPlace()
	{
		string _screen = Match(false, "Server", "screen");
		Assert.Contains("log: onBluetoothAdapterEnabled()", _screen);
		Assert.Contains("log: OnServerInitialized", _screen);
		Assert.Contains("PlayerTank(Clone)/PlayerCamera camera on", _screen);
		Assert.Contains("draw menu", _screen);
		// Both scores start at 0, with the server's slot left of the divider and the client's
		// right of it.
		Assert.Contains("draw serverScore0 532,72,72,72", _screen);
		Assert.Contains("draw scoreDiv 604,72,72,72", _screen);
		Assert.Contains("draw clientScore0 676,72,72,72", _screen);
		PlayerTank _tank = MyTank();
		Assert.Equal(new Vector3(-20, 0, 0), _tank.transform.position);
		Assert.False(_tank.rigidbody.isKinematic);
		// a whole copy of the prefab: its parts are its own
		foreach (Component _part in new Component[] { _tank.wc_1_1, _tank.wc_1_2, _tank.wc_2_1, _tank.wc_2_2, _tank.playerCamera, _tank.centerOfMass, _tank.bulletPos })
			Assert.Same(_tank.transform, _part.transform.parent);
		// with the adapter already on, Server goes straight to listening
		Boot(false, "tap Multiplayer", "tap Level1", "wait 0.2");
		// Setting the flag after the level has loaded but before Server is tapped skips the
		// enabling step.
		BluetoothMultiplayerAndroid.adapterEnabled = true;
		string _output = Do("tap Server");
		Assert.DoesNotContain("onBluetoothAdapterEnabled", _output);
		Assert.Contains("log: onBluetoothListeningStarted()", _output);
		Assert.Contains("bluetooth: discoverable for 120 s", _output);
	}

	[Fact]
	public void JoiningLinksToThePairedPhoneAndSpawnsAtTheClientPlace()
	{
		string _output = Match(false, "Client");
		Assert.Contains("log: onBluetoothDevicePicked(): Paired phone", _output);
		Assert.Contains("log: onBluetoothConnectedToServer(): Paired phone", _output);
		Assert.True(Network.isClient);
		Assert.Equal(new Vector3(20, 0, 0), MyTank().transform.position);
		// a second Client within 15 s does nothing; after them it tries again
		Assert.DoesNotContain("DevicePicked", Capture(delegate { GameApp.Instance.SendMessage("OnClientBtnPressed"); }));
		Assert.Contains("DevicePicked", Capture(delegate { Host.Command("wait 15"); GameApp.Instance.SendMessage("OnClientBtnPressed"); }));
	}

	[Fact]
	public void LosingTheTankScoresForTheOtherSideUntilFive()
	{
		Match(true, "Server", "touch 1 90 270");
		PlayerTank _tank = MyTank();
		// The tank is moved away from its spawn so that the respawn shows in its position.
		_tank.transform.position = new Vector3(5, 0, 5);
		// Ten hits destroy this device's tank. The other side's score goes to 1, and the tank is
		// expected back at (-20,0,0) with full hearts and no smoke.
		string _screen = Do(Hits("PlayerTank(Clone)", 10).Append("screen").ToArray());
		Assert.Contains("draw clientScore1 676", _screen);
		Assert.Contains("draw heart5 ", _screen);
		Assert.DoesNotContain("Smoke(Clone)", _screen);
		Assert.Equal(new Vector3(-20, 0, 0), _tank.transform.position);
		// Each round opens the match menu and taps ResetMP. Four rounds are expected to bring the
		// other side from 1 to 5 and end the match.
		for (int _i = 0; _i < 4; _i++)
			Do("touch 1 50 670", "tap ResetMP");
		_screen = Do("screen");
		Assert.Contains("mpResultObject/ResultLabel \"You lose...\"", _screen);
		Assert.DoesNotContain("draw scoreDiv", _screen);
		// RestartMP is expected to set both scores back to 0.
		_screen = Do("tap RestartMP", "screen");
		Assert.Contains("draw serverScore0 532", _screen);
		Assert.Contains("draw clientScore0 676", _screen);
	}

	[Fact]
	public void TheMenuIconPausesTheMatch()
	{
		// The up touch after the menu icon must have no effect: zero torque and the camera off
		// while paused.
		string _screen = Match(true, "Server", "touch 1 50 670", "touch 1 1200 270", "screen");
		Assert.Contains("mpPauseObject/ContinueMP", _screen);
		Assert.Contains("PlayerTank(Clone)/PlayerCamera camera off", _screen);
		Assert.Contains("PlayerTank(Clone)/Wheel1 torque 0 ", _screen);
		Assert.DoesNotContain("draw menu", _screen);
		_screen = Do("tap ContinueMP", "screen");
		Assert.DoesNotContain("mpPauseObject", _screen);
		Assert.Contains("PlayerTank(Clone)/PlayerCamera camera on", _screen);
		Assert.Contains("draw menu", _screen);
	}

	[Fact]
	public void ShootingInAMatchFiresFromThisDevicesTank()
	{
		Assert.Contains("Bullet(Clone)", Match(false, "Server", "key Space", "screen"));
		// The bullet is expected to appear exactly at this device's tank's bulletPos.
		Assert.Equal(MyTank().bulletPos.position, GameObject.Find("Bullet(Clone)").transform.position);
	}

	[Fact]
	public void MainMenuMPClosesTheLinkAndGoesToTheMenu()
	{
		Match(true, "Client", "touch 1 50 670");
		string _output = Do("tap MainMenuMP");
		Assert.Contains("log: onBluetoothDisconnectedFromServer(): Paired phone", _output);
		Assert.Contains("log: Disconnected from server", _output);
		Assert.Contains("scene 0 loaded", _output);
		// Closing the link is expected to clear Network.isClient as well as load the menu.
		Assert.False(Network.isClient);
	}

	// the other phone's tank, lost there, reaches this device as its RPC
	[Theory]
	[InlineData("Server")]
	[InlineData("Client")]
	public void EachSideScoresTheOtherTanksLossInItsOwnSlotAndWinsAtFive(string _side)
	{
		Match(false, _side);
		// A second instance of the shared prefab, placed at the origin, stands as the other
		// phone's tank.
		GameObject _remote = (GameObject)UnityEngine.Object.Instantiate(GameApp.Instance.SharedLevelMPController.playerTankPrefab, new Vector3(0, 0, 0), Quaternion.identity);
		// The RPC goes to all, as the other phone would send it, and reaches this device through
		// the clone's NetworkView.
		Action _lost = delegate { _remote.GetComponent<NetworkView>().RPC("SendMultiplayerDestroy", RPCMode.All); };
		Capture(_lost);
		// this device's score sits left in the server's colours on either side
		Assert.Contains("draw serverScore1 532", Do("wait 0.1", "screen"));
		// Four more losses bring the score to 5, which is expected to end the match as a win.
		for (int _i = 0; _i < 4; _i++)
			Capture(_lost);
		Assert.Contains("mpResultObject/ResultLabel \"You win!\"", Do("screen"));
	}
}
