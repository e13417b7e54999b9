// Stand-in for the Unity engine's view of the device: input and screen set by the host each frame,
// the clock, the application and the saved prefs (kept in memory for the run).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	public enum KeyCode
	{
		UpArrow,
		DownArrow,
		LeftArrow,
		RightArrow,
		Space,
		Escape
	}

	// the host sets these before a frame; Engine.Frame clears them after it
	public static class Input
	{
		public static Touch[] touches = new Touch[0];
		public static Vector3 mousePosition;
		public static bool mouseDown, mouseUp;
		public static HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();

		public static bool GetKey(KeyCode _key)
		{
			return held.Contains(_key);
		}

		public static bool GetKeyDown(KeyCode _key)
		{
			return pressed.Contains(_key);
		}

		public static bool GetMouseButtonDown(int _button)
		{
			return _button == 0 && mouseDown;
		}

		public static bool GetMouseButtonUp(int _button)
		{
			return _button == 0 && mouseUp;
		}
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
	}

	public static class Time
	{
		// the frame step
		public static float deltaTime = 0.02f;
		public static float time;
	}

	public enum RuntimePlatform
	{
		LinuxPlayer,
		Android
	}

	public static class Application
	{
		public static RuntimePlatform platform;
		public static int targetFrameRate;
		public static int loadedLevel;

		// takes effect at the end of the frame
		public static void LoadLevel(int _index)
		{
			Engine.nextLevel = _index;
		}
	}

	public static class PlayerPrefs
	{
		public static SortedDictionary<string, int> values = new SortedDictionary<string, int>();

		public static int GetInt(string _key)
		{
			int _value;
			values.TryGetValue(_key, out _value);
			return _value;
		}

		public static void SetInt(string _key, int _value)
		{
			values[_key] = _value;
		}

		public static void Save()
		{
		}
	}
}
