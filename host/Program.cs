// Example host: does the engine's part for the game's scripts on the UnityEngine stand-in. It builds
// each scene in code (art is blank named textures), loads scene 0, runs frames and reads one command
// a line from standard input:
//   tap NAME | touch FRAMES X Y [X Y ...] | key KEY[+KEY ...] [FRAMES] | wait SECONDS | collide A B | screen
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Host
{
	static List<GameObject> listeners;
	static GameObject prefabs, bullet, scoresCounter, smoke;

	public static void Main(string[] _args)
	{
		// Passing --android anywhere on the command line makes taps arrive as touches instead of
		// mouse clicks.
		Boot(_args.Contains("--android"));
		string _line;
		// Each line read is one command, and the loop ends at the end of standard input.
		while ((_line = Console.ReadLine()) != null)
			Command(_line);
	}

	// a fresh device: empty prefs, the Bluetooth adapter off, scene 0 started
	public static void Boot(bool _android)
	{
		Engine.Reset();
		BluetoothMultiplayerAndroid.adapterEnabled = false;
		BluetoothMultiplayerAndroid.link = BluetoothMultiplayerMode.None;
		Application.platform = _android ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;
		// Build is registered as the scene builder before scene 0 is loaded.
		Engine.loader = Build;
		Engine.Load(0);
		Engine.Frame();
	}

	public static void Command(string _line)
	{
		// Empty entries are dropped, so a run of spaces splits like one space, and a blank line
		// leaves no words, which the empty case ignores.
		string[] _words = _line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		// Too few words (IndexOutOfRangeException) or a number that does not parse
		// (FormatException) print a bad-command line and the loop goes on; other exceptions are
		// not caught here.
		try
		{
			switch (_words.Length == 0 ? "" : _words[0])
			{
				case "": break;
				case "tap": Tap(_words[1]); break;
				// For example, "touch 3 100 200 300 400" holds two fingers, at (100, 200) and
				// (300, 400), for three frames.
				case "touch": Touch(int.Parse(_words[1]), Points(_words.Skip(2).Select(Number).ToArray())); break;
				// Without a count, the keys are held for one frame.
				case "key": Key(_words[1], _words.Length > 2 ? int.Parse(_words[2]) : 1); break;
				case "wait": Wait(Number(_words[1])); break;
				case "collide": Collide(_words[1], _words[2]); break;
				case "screen": Show(); break;
				default: Console.WriteLine("unknown command: " + _line); break;
			}
		}
		catch (Exception _e) when (_e is FormatException || _e is IndexOutOfRangeException)
		{
			Console.WriteLine("bad command: " + _line);
		}
	}

	static float Number(string _word)
	{
		// The invariant culture makes "0.5" parse with a decimal point whatever the system locale.
		return float.Parse(_word, CultureInfo.InvariantCulture);
	}

	static Vector2[] Points(float[] _numbers)
	{
		// Consecutive numbers are paired as x and y; with an odd count the last one is dropped, so
		// 5 numbers give 2 points.
		return Enumerable.Range(0, _numbers.Length / 2).Select(_i => new Vector2(_numbers[2 * _i], _numbers[2 * _i + 1])).ToArray();
	}

	// the active object of that name, with a collider to tap or touch
	static GameObject Find(string _name)
	{
		GameObject _object = GameObject.Find(_name);
		if (_object && _object.GetComponent<Collider>())
			return _object;
		Console.WriteLine("no such object: " + _name);
		return null;
	}

	// press and release on the button: a touch on Android, the left mouse button otherwise
	static void Tap(string _name)
	{
		GameObject _button = Find(_name);
		if (!_button)
			return;
		if (Application.platform == RuntimePlatform.Android)
		{
			// The Vector3-to-Vector2 conversion drops the position's z, and two frames give one
			// Began touch and one Ended touch.
			Touch(2, new Vector2[] { _button.transform.position });
			return;
		}
		// Down and up fall in separate frames because each frame clears the input, so the press is
		// seen in the first frame and the release in the second.
		Input.mousePosition = _button.transform.position;
		Input.mouseDown = true;
		Engine.Frame();
		Input.mouseUp = true;
		Engine.Frame();
	}

	static void Touch(int _frames, Vector2[] _points)
	{
		for (int _i = 0; _i < _frames; _i++)
		{
			// All points share one phase per frame: the first frame is Began, the last is Ended,
			// and those between are Stationary. With 3 frames the phases are Began, Stationary,
			// Ended. With 1 frame only Began is sent, since the first test wins, and 0 frames send
			// nothing.
			TouchPhase _phase = _i == 0 ? TouchPhase.Began : _i == _frames - 1 ? TouchPhase.Ended : TouchPhase.Stationary;
			Input.touches = _points.Select(_p => new UnityEngine.Touch { phase = _phase, position = _p }).ToArray();
			Engine.Frame();
		}
	}

	// one key, or several held together as KEY+KEY
	static void Key(string _names, int _frames)
	{
		KeyCode _key;
		List<KeyCode> _keys = new List<KeyCode>();
		foreach (string _name in _names.Split('+'))
		{
			// A name must match a KeyCode member, and one bad name stops the whole command before
			// any frame runs.
			if (!Enum.TryParse(_name, out _key))
			{
				Console.WriteLine("no such key: " + _name);
				return;
			}
			_keys.Add(_key);
		}
		for (int _i = 0; _i < _frames; _i++)
		{
			// Held keys are added again every frame because each frame clears the input, while
			// pressed is set only in the first frame, so GetKeyDown is true once and GetKey is
			// true for every frame.
			Input.held.UnionWith(_keys);
			if (_i == 0)
				Input.pressed.UnionWith(_keys);
			Engine.Frame();
		}
	}

	static void Wait(float _seconds)
	{
		// The frame count is the seconds divided by the frame step, rounded up, and the 0.001
		// keeps a quotient that float error puts just above a whole number from adding a frame.
		// With the 0.02 step, 1 second runs 50 frames and 0.03 seconds gives 1.5, so 2 frames.
		// Zero or negative waits run no frames.
		for (int _i = 0; _i < Math.Ceiling(_seconds / Time.deltaTime - 0.001); _i++)
			Engine.Frame();
	}

	static void Collide(string _a, string _b)
	{
		// Both Find calls run, so each missing name prints its own line before the command is
		// dropped.
		GameObject _first = Find(_a), _second = Find(_b);
		if (!_first || !_second)
			return;
		// The contact is reported first, then one frame runs.
		Engine.Contact(_first, _second);
		Engine.Frame();
	}

	static void Show()
	{
		Console.WriteLine("-- scene " + Application.loadedLevel);
		foreach (GameObject _object in Object.FindObjectsOfType(typeof(GameObject)))
		{
			string _line = Path(_object.transform);
			TextMesh _text = _object.GetComponent<TextMesh>();
			WheelCollider _wheel = _object.GetComponent<WheelCollider>();
			Animation _animation = _object.GetComponent<Animation>();
			Camera _camera = _object.GetComponent<Camera>();
			if (_text)
				_line += " \"" + _text.text + "\"";
			if (_wheel)
				_line += " torque " + F(_wheel.motorTorque) + " brake " + F(_wheel.brakeTorque) + " steer " + F(_wheel.steerAngle);
			if (_animation && _animation.playing != null)
				_line += " clip " + _animation.playing + " speed " + F(_animation[_animation.playing].speed);
			if (_camera)
				_line += _camera.enabled ? " camera on" : " camera off";
			Console.WriteLine(_line);
		}
		foreach (string _drawn in GUI.drawn)
			Console.WriteLine("draw " + _drawn);
		// The prefs are kept in a SortedDictionary, so they print ordered by key, as key=value
		// pairs on one line.
		Console.WriteLine("prefs " + string.Join(" ", PlayerPrefs.values.Select(_p => _p.Key + "=" + _p.Value)));
	}

	static string Path(Transform _transform)
	{
		// Names are joined from the root down, so Wheel1 of the single-player tank prints as
		// playObject/singleModeObject/PlayerTank/Wheel1.
		return _transform.parent == null ? _transform.name : Path(_transform.parent) + "/" + _transform.name;
	}

	static string F(float _value)
	{
		// A negative zero is turned into 0, so it never prints as -0, and "0.##" keeps at most two
		// decimals: 12.3456 prints as 12.35 and 3 prints as 3.
		return (_value == 0 ? 0 : _value).ToString("0.##", CultureInfo.InvariantCulture);
	}

	//================ scenes ================//
	static void Build(int _level)
	{
		Console.WriteLine("scene " + _level + " loaded");
		// A fresh list keeps buttons from an earlier scene out of this scene's GameApp.
		listeners = new List<GameObject>();
		// prefabs wait here, not in play
		prefabs = Make("prefabs", null);
		prefabs.SetActive(false);
		bullet = Make("Bullet", prefabs);
		bullet.AddComponent<BulletBehaviour>();
		bullet.AddComponent<Rigidbody>();
		// The bullet gets a 0.5 cube, small next to the 4 by 2 by 6 box each tank gets in Tank.
		bullet.AddComponent<Collider>().size = new Vector3(0.5f, 0.5f, 0.5f);
		scoresCounter = Make("ScoresCounter", prefabs);
		smoke = Make("Smoke", prefabs);

		// GameApp comes first, so its Start sets Instance before the others run
		GameApp _app = Make("GameApp", null).AddComponent<GameApp>();
		_app.loaderObject = Make("loaderObject", null);
		Art(_app.loaderObject.AddComponent<LoaderImage>());
		_app.loaderObject.SetActive(false);
		// Level 0 is the menu, and any other number builds the level with that number.
		if (_level == 0)
			Menu(_app);
		else
			Level(_app, _level);
		Make("GoogleAnalytics", null).AddComponent<GoogleAnalytics>();
		// the UI camera is drawn on top, so buttons are picked with it
		Make("UICamera", null, new Vector3(0, 0, -1000)).AddComponent<Camera>().depth = 1;
		// This is assigned last, once Menu or Level has added every button through Buttons.
		_app.listeners = listeners.ToArray();
	}

	static void Menu(GameApp _app)
	{
		_app.mainButtons = Make("mainButtons", null);
		// Each clip is registered by name so that, once it is played, Show can read its speed
		// through the Animation indexer.
		_app.mainButtons.AddComponent<Animation>().clips["MainBtnHide"] = new AnimationState();
		_app.levelButtons = Make("levelButtons", null);
		_app.levelButtons.AddComponent<Animation>().clips["LevelBtnShow"] = new AnimationState();
		// Main buttons sit at x 640 and send messages such as OnPlayBtnPressed; level buttons sit
		// at x 1000 and send OnLevel1Pressed through OnLevelBackPressed.
		Buttons(_app.mainButtons, 640, "BtnPressed", "Play", "Multiplayer", "About", "Ads");
		Buttons(_app.levelButtons, 1000, "Pressed", "Level1", "Level2", "Level3", "LevelBack");
		_app.aboutBtn = Make("aboutBtn", null);
		AboutScript _about = _app.aboutBtn.AddComponent<AboutScript>();
		_about.textTitle = Text("title", _app.aboutBtn, "Tanks");
		_about.textAbout = Text("about", _app.aboutBtn, "Three levels against computer tanks, or two phones over Bluetooth.");
	}

	static void Level(GameApp _app, int _level)
	{
		LevelController _single = Make("LevelController", null).AddComponent<LevelController>();
		_single.levelNumber = _level;
		// There is one more bot than the level number: level 1 has 2 bots and level 3 has 4.
		_single.botCount = _level + 1;
		_single.playObject = Make("playObject", null);
		_single.pauseObject = Make("pauseObject", null);
		_single.resultObject = Make("resultObject", null);
		LevelMPController _multi = Make("LevelMPController", null).AddComponent<LevelMPController>();
		Art(_multi);
		_multi.singleModeObject = Make("singleModeObject", _single.playObject);
		_multi.multiplayerModeObject = Make("multiplayerModeObject", null);
		_multi.mpStartObject = Make("mpStartObject", _multi.multiplayerModeObject);
		_multi.mpPauseObject = Make("mpPauseObject", _multi.multiplayerModeObject);
		_multi.mpResultObject = Make("mpResultObject", _multi.multiplayerModeObject);
		_multi.serverPos = Make("serverPos", null, new Vector3(-20, 0, 0)).transform;
		_multi.clientPos = Make("clientPos", null, new Vector3(20, 0, 0)).transform;
		// A second PlayerTank is kept under the inactive prefabs as the multiplayer tank, and
		// Player gives it the NetworkView that Network.Instantiate looks up on the copy.
		_multi.playerTankPrefab = Player(prefabs).gameObject;

		// single player: the player, the bots on their waypoints (the last one waits), bonuses, the toast, a wall
		GameObject _world = _multi.singleModeObject;
		PlayerTank _player = Player(_world);
		for (int _i = 1; _i <= _single.botCount; _i++)
		{
			// Bots stand 300 apart along x at z 300. For example, bot 2 is at (600, 0, 300) and
			// gets waypoints at (700, 0, 300) and (700, 0, 500).
			Vector3 _position = new Vector3(300 * _i, 0, 300);
			BotTank _bot = Tank<BotTank>("BotTank" + _i, _world, _position);
			_bot.playerTankTransform = _player.transform;
			_bot.waitPoints = new[] { Make("waypoint", _world, _position + new Vector3(100, 0, 0)).transform, Make("waypoint", _world, _position + new Vector3(100, 0, 200)).transform };
			// Only the last bot gets isStayWait.
			_bot.isStayWait = _i == _single.botCount;
		}
		Trigger("BonusHealth", _world, new Vector3(-50, 0, 0)).AddComponent<Bonus>();
		Trigger("BonusSpeed", _world, new Vector3(-50, 0, 20)).AddComponent<Bonus>();
		Trigger("BonusFastShoot", _world, new Vector3(-50, 0, 40)).AddComponent<Bonus>();
		GameObject _toast = Make("toast", _world, new Vector3(50, 1, 10));
		_toast.AddComponent<Rigidbody>().isKinematic = true;
		Trigger("ToastShooter", _world, new Vector3(50, 0, 0)).AddComponent<ToastShooter>().toastObject = _toast;
		// This is a solid box, not a trigger, 40 by 10 by 2, and like every Collider it is tested
		// by Physics.Raycast.
		Make("WallCollider", _world, new Vector3(0, 0, 60)).AddComponent<Collider>().size = new Vector3(40, 10, 2);

		Buttons(_single.pauseObject, 640, "BtnPressed", "Resume", "Restart", "MainMenu");
		GameObject _menuCamera = Make("MenuCamera", _single.pauseObject, new Vector3(0, 30, -60));
		_menuCamera.AddComponent<Camera>();
		_menuCamera.AddComponent<CameraEffect>().playerCameraTransform = _player.playerCamera.transform;
		Result(_single.resultObject, false);
		Buttons(_single.resultObject, 640, "BtnPressed", "Continue", "Restart", "MainMenu");
		Buttons(_multi.mpStartObject, 640, "BtnPressed", "Server", "Client");
		Buttons(_multi.mpPauseObject, 640, "BtnPressed", "ContinueMP", "ResetMP", "MainMenuMP");
		Result(_multi.mpResultObject, true);
		Buttons(_multi.mpResultObject, 640, "BtnPressed", "RestartMP", "MainMenuMP");
		// Everything listed here starts hidden, along with mpStartObject under
		// multiplayerModeObject; playObject and the two controllers stay active.
		foreach (GameObject _hidden in new[] { _world, _single.pauseObject, _single.resultObject, _multi.multiplayerModeObject, _multi.mpPauseObject, _multi.mpResultObject })
			_hidden.SetActive(false);

		_app.levelController = _single;
		_app.levelMPController = _multi;
		_app.multiplayerManager = Make("MultiplayerManager", null).AddComponent<MultiplayerManager>();
	}

	static T Tank<T>(string _name, GameObject _parent, Vector3 _position) where T : BaseTankController, new()
	{
		GameObject _tank = Make(_name, _parent, _position);
		T _script = _tank.AddComponent<T>();
		_tank.AddComponent<Rigidbody>();
		_tank.AddComponent<Collider>().size = new Vector3(4, 2, 6);
		// The four wheels sit at the corners of a 4 by 4 square around the tank, with wc_1 at z 2
		// in front and wc_2 at z -2 behind.
		_script.wc_1_1 = Make("Wheel1", _tank, new Vector3(-2, 0, 2)).AddComponent<WheelCollider>();
		_script.wc_1_2 = Make("Wheel2", _tank, new Vector3(2, 0, 2)).AddComponent<WheelCollider>();
		_script.wc_2_1 = Make("Wheel3", _tank, new Vector3(-2, 0, -2)).AddComponent<WheelCollider>();
		_script.wc_2_2 = Make("Wheel4", _tank, new Vector3(2, 0, -2)).AddComponent<WheelCollider>();
		_script.centerOfMass = Make("centerOfMass", _tank, new Vector3(0, -0.5f, 0)).transform;
		// The muzzle is 1 up and 4 ahead in the tank's own space, since Make places children by
		// local position.
		_script.bulletPos = Make("bulletPos", _tank, new Vector3(0, 1, 4)).transform;
		_script.bulletPrefab = bullet;
		_script.scoresCounter = scoresCounter;
		_script.smokePrefab = smoke;
		return _script;
	}

	static PlayerTank Player(GameObject _parent)
	{
		PlayerTank _player = Tank<PlayerTank>("PlayerTank", _parent, new Vector3(0, 0, 0));
		Art(_player);
		_player.gameObject.AddComponent<NetworkView>();
		// The camera sits 5 up and 15 behind the tank, and its CameraPositioner gets a cube marker
		// 2 above the tank.
		_player.playerCamera = Make("PlayerCamera", _player.gameObject, new Vector3(0, 5, -15)).AddComponent<Camera>();
		_player.playerCamera.gameObject.AddComponent<CameraPositioner>().cubeTransform = Make("cube", _player.gameObject, new Vector3(0, 2, 0)).transform;
		return _player;
	}

	static GameObject Make(string _name, GameObject _parent, Vector3 _position = default(Vector3))
	{
		GameObject _object = new GameObject(_name);
		if (_parent)
			_object.transform.parent = _parent.transform;
		// The parent is set before the position because the parent setter keeps the world pose;
		// set afterwards, the position counts from the parent, or from the world origin when there
		// is no parent.
		_object.transform.localPosition = _position;
		return _object;
	}

	static GameObject Text(string _name, GameObject _parent, string _text)
	{
		GameObject _object = Make(_name, _parent);
		_object.AddComponent<TextMesh>().text = _text;
		return _object;
	}

	static GameObject Trigger(string _name, GameObject _parent, Vector3 _position)
	{
		GameObject _object = Make(_name, _parent, _position);
		Collider _collider = _object.AddComponent<Collider>();
		_collider.isTrigger = true;
		_collider.size = new Vector3(2, 2, 2);
		return _object;
	}

	static void Result(GameObject _parent, bool _isMultiplayer)
	{
		ResultLabel _label = Make("ResultLabel", _parent).AddComponent<ResultLabel>();
		_label.textMesh = _label.gameObject.AddComponent<TextMesh>();
		_label.isMultiplayer = _isMultiplayer;
	}

	// a column of buttons laid out in screen units; each sends "On" + its name + the suffix to GameApp
	static void Buttons(GameObject _parent, float _x, string _suffix, params string[] _names)
	{
		for (int _i = 0; _i < _names.Length; _i++)
		{
			// Rows go down from y 500 in steps of 100, so four buttons sit at 500, 400, 300 and
			// 200; z -990 puts them 10 in front of the UI camera at z -1000, whose rays run along
			// +z.
			GameObject _button = Make(_names[_i], _parent, new Vector3(_x, 500 - 100 * _i, -990));
			// For example, Play with the suffix BtnPressed sends OnPlayBtnPressed.
			_button.AddComponent<ButtonBehaviour>().buttonMessage = "On" + _names[_i] + _suffix;
			// The collider is a 200 by 80 box in screen units around the button's point.
			_button.AddComponent<Collider>().size = new Vector3(200, 80, 1);
			listeners.Add(_button);
		}
	}

	// blank textures named after the script's fields; an array holds one for each of 0 to 5
	static void Art(object _script)
	{
		// GetFields with no flags sees public instance fields only; Texture and Texture[] fields
		// are filled and all others are left as they are.
		foreach (FieldInfo _field in _script.GetType().GetFields())
		{
			// "Txt" is removed wherever it appears, so a Texture field named playTxt gets a
			// texture named play. For an array, trailing s letters are also trimmed before the
			// index, so digitsTxt gets textures digit0 to digit5.
			string _name = _field.Name.Replace("Txt", "");
			if (_field.FieldType == typeof(Texture))
				_field.SetValue(_script, new Texture(_name));
			else if (_field.FieldType == typeof(Texture[]))
				_field.SetValue(_script, Enumerable.Range(0, 6).Select(_i => new Texture(_name.TrimEnd('s') + _i)).ToArray());
		}
	}
}
