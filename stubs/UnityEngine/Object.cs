// Stand-in for the Unity engine (version 4 API), written from the game's calls: objects, components
// and scripts with their messages. It renders nothing; a host builds the scenes and runs the frames
// through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public string name {
			get { return this is Component ? ((Component)this).gameObject.name : objectName; }
			set { objectName = value; }
		}

		// a destroyed object equals null, as in the engine
		public static bool operator ==(Object _a, Object _b)
		{
			bool _aNull = (object)_a == null || _a.destroyed;
			bool _bNull = (object)_b == null || _b.destroyed;
			return _aNull || _bNull ? _aNull == _bNull : ReferenceEquals(_a, _b);
		}

		public static bool operator !=(Object _a, Object _b)
		{
			return !(_a == _b);
		}

		public static implicit operator bool(Object _object)
		{
			return _object != null;
		}

		/// <summary>
		/// Equals compares references only, so a destroyed object is not Equals to null here.
		/// Unity's Equals treats a destroyed object as null, just as its == does.
		/// </summary>
		public override bool Equals(object _other)
		{
			return ReferenceEquals(this, _other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static Object[] FindObjectsOfType(Type _type)
		{
			GameObject[] _active = GameObject.scene.Where(_g => _g.activeInHierarchy).ToArray();
			if (_type == typeof(GameObject))
				return _active;
			return _active.SelectMany(_g => _g.components).Where(_type.IsInstanceOfType).ToArray();
		}

		public static void Destroy(Object _object, float _delay)
		{
			// Only a GameObject can be destroyed in this stub, because a component fails the cast.
			// Unity also destroys a single component or an asset.
			Engine.doomed.Add(new KeyValuePair<float, GameObject>(Time.time + _delay, (GameObject)_object));
		}

		// copies the object with its children and components; references among them point at the copies
		public static Object Instantiate(Object _original, Vector3 _position, Quaternion _rotation)
		{
			Dictionary<Object, Object> _copies = new Dictionary<Object, Object>();
			// The original must be a GameObject here, or the cast throws. Unity's Instantiate also
			// copies a component (together with its object) or an asset.
			GameObject _copy = Copy((GameObject)_original, null, _copies);
			_copy.name = _original.name + "(Clone)";
			foreach (Component _component in _copies.Values.OfType<Component>().Where(_c => !(_c is Transform)))
				Relink(_component, _copies);
			_copy.transform.position = _position;
			_copy.transform.rotation = _rotation;
			Engine.Wake(_copy.Subtree());
			return _copy;
		}

		static GameObject Copy(GameObject _original, Transform _parent, Dictionary<Object, Object> _copies)
		{
			GameObject _copy = new GameObject(_original.name);
			_copy.active = _original.activeSelf;
			_copy.transform.Attach(_parent);
			_copy.transform.localPosition = _original.transform.localPosition;
			_copy.transform.localRotation = _original.transform.localRotation;
			_copies[_original] = _copy;
			_copies[_original.transform] = _copy.transform;
			foreach (Component _component in _original.components.Skip(1))
			{
				Component _clone = (Component)_component.MemberwiseClone();
				_clone.gameObject = _copy;
				if (_clone is MonoBehaviour)
					((MonoBehaviour)_clone).Restart();
				_copy.components.Add(_clone);
				_copies[_component] = _clone;
			}
			foreach (Transform _child in _original.transform.children)
				Copy(_child.gameObject, _copy.transform, _copies);
			return _copy;
		}

		static void Relink(Component _component, Dictionary<Object, Object> _copies)
		{
			for (Type _type = _component.GetType(); _type != typeof(Object); _type = _type.BaseType)
				foreach (FieldInfo _field in _type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object _value = _field.GetValue(_component);
					Object _copy;
					if (_value is Object && _copies.TryGetValue((Object)_value, out _copy))
						_field.SetValue(_component, _copy);
					else if (_value is Object[])
					{
						Object[] _array = (Object[])((Object[])_value).Clone();
						for (int _i = 0; _i < _array.Length; _i++)
							if (_array[_i] != null && _copies.TryGetValue(_array[_i], out _copy))
								_array[_i] = _copy;
						_field.SetValue(_component, _array);
					}
				}
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public class GameObject : Object
	{
		// every object of the loaded scene in creation order; prefabs wait under an inactive parent
		internal static List<GameObject> scene = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		internal bool active = true;

		public GameObject(string _name)
		{
			name = _name;
			scene.Add(this);
			AddComponent<Transform>();
		}

		public Transform transform {
			get { return (Transform)components[0]; }
		}

		public Rigidbody rigidbody {
			get { return GetComponent<Rigidbody>(); }
		}

		public Animation animation {
			get { return GetComponent<Animation>(); }
		}

		public bool activeSelf {
			get { return active; }
		}

		public bool activeInHierarchy {
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T _component = new T();
			_component.gameObject = this;
			components.Add(_component);
			return _component;
		}

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}

		// the first active object of that name
		public static GameObject Find(string _name)
		{
			return scene.FirstOrDefault(_g => _g.name == _name && _g.activeInHierarchy);
		}

		public void SetActive(bool _value)
		{
			bool _was = activeInHierarchy;
			active = _value;
			if (_was == activeInHierarchy)
				return;
			// Deactivation only stops the coroutines and calls no OnDisable. Unity sends OnDisable
			// to the enabled scripts of the objects that go inactive.
			if (_value)
				Engine.Wake(Subtree());
			else
				foreach (GameObject _object in Subtree())
					foreach (MonoBehaviour _script in _object.components.OfType<MonoBehaviour>())
						_script.routines.Clear();
		}

		// calls the method on every script here: the overload that takes the value, else the one with none
		public void SendMessage(string _method, object _value = null, SendMessageOptions _options = SendMessageOptions.RequireReceiver)
		{
			if (!activeInHierarchy)
				return;
			bool _received = false;
			foreach (MonoBehaviour _script in components.OfType<MonoBehaviour>().ToArray())
				_received |= _script.Invoke(_method, _value);
			if (!_received && _options == SendMessageOptions.RequireReceiver)
				Debug.Log("SendMessage " + _method + " has no receiver!");
		}

		internal IEnumerable<GameObject> Subtree()
		{
			yield return this;
			foreach (Transform _child in transform.children.ToArray())
				foreach (GameObject _object in _child.gameObject.Subtree())
					yield return _object;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public Rigidbody rigidbody {
			get { return gameObject.GetComponent<Rigidbody>(); }
		}

		public Collider collider {
			get { return gameObject.GetComponent<Collider>(); }
		}

		public NetworkView networkView {
			get { return gameObject.GetComponent<NetworkView>(); }
		}

		public void SendMessage(string _method)
		{
			gameObject.SendMessage(_method);
		}
	}

	public class MonoBehaviour : Component
	{
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal bool awake, started;
		// running coroutines with the game time at which each goes on
		internal Dictionary<IEnumerator, float> routines = new Dictionary<IEnumerator, float>();

		public void StartCoroutine(IEnumerator _routine)
		{
			routines[_routine] = Time.time;
			Resume(_routine);
		}

		public void StopAllCoroutines()
		{
			routines.Clear();
		}

		internal void Restart()
		{
			awake = started = false;
			routines = new Dictionary<IEnumerator, float>();
		}

		internal void RunRoutines()
		{
			foreach (KeyValuePair<IEnumerator, float> _routine in routines.ToArray())
				if (routines.ContainsKey(_routine.Key) && Time.time >= _routine.Value)
					Resume(_routine.Key);
		}

		void Resume(IEnumerator _routine)
		{
			bool _more = false;
			try { _more = _routine.MoveNext(); }
			catch (Exception _e) { Debug.Log(_e); }
			if (!routines.ContainsKey(_routine))
				return;
			if (_more)
				routines[_routine] = Time.time + (_routine.Current is WaitForSeconds ? ((WaitForSeconds)_routine.Current).seconds : 0);
			else
				routines.Remove(_routine);
		}

		// finds the method through reflection, as the engine does for its messages
		internal bool Invoke(string _name, object _value)
		{
			Type _valueType = _value == null ? null : _value.GetType();
			string _key = GetType() + "." + _name + "(" + _valueType + ")";
			MethodInfo _method;
			if (!methods.TryGetValue(_key, out _method))
				methods[_key] = _method = Find(_name, _valueType) ?? Find(_name, null);
			if (_method == null)
				return false;
			try { _method.Invoke(this, _method.GetParameters().Length == 0 ? null : new object[] { _value }); }
			catch (TargetInvocationException _e) { Debug.Log(_e.InnerException); }
			return true;
		}

		MethodInfo Find(string _name, Type _valueType)
		{
			for (Type _type = GetType(); _type != typeof(MonoBehaviour); _type = _type.BaseType)
				foreach (MethodInfo _method in _type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					ParameterInfo[] _parameters = _method.GetParameters();
					if (_method.Name == _name && (_valueType == null ? _parameters.Length == 0 : _parameters.Length == 1 && _parameters[0].ParameterType.IsAssignableFrom(_valueType)))
						return _method;
				}
			return null;
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float _seconds)
		{
			seconds = _seconds;
		}
	}

	// The host's entry into the stand-in: it gives the scene loader, loads scenes and runs frames.
	public static class Engine
	{
		// builds scene n in code; Application.LoadLevel calls it at the end of the frame
		public static Action<int> loader;
		internal static List<KeyValuePair<float, GameObject>> doomed = new List<KeyValuePair<float, GameObject>>();
		internal static int nextLevel = -1;

		// a fresh device: no scene, no prefs, no session, the clock at zero
		public static void Reset()
		{
			foreach (GameObject _object in GameObject.scene.ToArray())
				Kill(_object);
			doomed.Clear();
			nextLevel = -1;
			PlayerPrefs.values.Clear();
			Network.isServer = Network.isClient = false;
			Time.time = 0;
			Random.generator = new System.Random(0);
		}

		public static void Load(int _level)
		{
			foreach (GameObject _object in GameObject.scene.ToArray())
				Kill(_object);
			doomed.Clear();
			Application.loadedLevel = _level;
			loader(_level);
			Wake(GameObject.scene.ToArray());
		}

		public static void Frame()
		{
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour _script in Scripts())
				if (!_script.started && _script.gameObject.activeInHierarchy)
				{
					_script.started = true;
					_script.Invoke("Start", null);
				}
			foreach (MonoBehaviour _script in Scripts())
				if (_script.started && _script.gameObject.activeInHierarchy)
					_script.Invoke("Update", null);
			foreach (MonoBehaviour _script in Scripts())
				if (_script.gameObject.activeInHierarchy)
					_script.RunRoutines();
			GUI.drawn.Clear();
			foreach (MonoBehaviour _script in Scripts())
				if (_script.started && _script.gameObject.activeInHierarchy)
					_script.Invoke("OnGUI", null);
			foreach (KeyValuePair<float, GameObject> _doomed in doomed.ToArray())
				if (_doomed.Key <= Time.time)
				{
					doomed.Remove(_doomed);
					Kill(_doomed.Value);
				}
			if (nextLevel >= 0)
			{
				int _level = nextLevel;
				nextLevel = -1;
				Load(_level);
			}
			Input.touches = new Touch[0];
			Input.held.Clear();
			Input.pressed.Clear();
			Input.mouseDown = Input.mouseUp = false;
		}

		// the host's report that two objects touched
		public static void Contact(GameObject _a, GameObject _b)
		{
			if (_a.GetComponent<Collider>().isTrigger || _b.GetComponent<Collider>().isTrigger)
			{
				_a.SendMessage("OnTriggerEnter", _b.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
				_b.SendMessage("OnTriggerEnter", _a.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				_a.SendMessage("OnCollisionEnter", new Collision { collider = _b.GetComponent<Collider>() }, SendMessageOptions.DontRequireReceiver);
				_b.SendMessage("OnCollisionEnter", new Collision { collider = _a.GetComponent<Collider>() }, SendMessageOptions.DontRequireReceiver);
			}
		}

		static MonoBehaviour[] Scripts()
		{
			return GameObject.scene.Where(_g => _g.activeInHierarchy).SelectMany(_g => _g.components.OfType<MonoBehaviour>()).ToArray();
		}

		// Awake once, then OnEnable, for the scripts of the objects that are now active
		internal static void Wake(IEnumerable<GameObject> _objects)
		{
			foreach (GameObject _object in _objects.ToArray())
				foreach (MonoBehaviour _script in _object.components.OfType<MonoBehaviour>().ToArray())
					if (_object.activeInHierarchy)
					{
						if (!_script.awake)
						{
							_script.awake = true;
							_script.Invoke("Awake", null);
						}
						_script.Invoke("OnEnable", null);
					}
		}

		internal static void Kill(GameObject _object)
		{
			if (_object.destroyed)
				return;
			foreach (GameObject _part in _object.Subtree().ToArray())
			{
				foreach (MonoBehaviour _script in _part.components.OfType<MonoBehaviour>())
				{
					_script.routines.Clear();
					// Only OnDestroy is sent here. Unity first sends OnDisable to the enabled
					// scripts of an object that was active.
					if (_script.awake)
						_script.Invoke("OnDestroy", null);
				}
				foreach (Component _component in _part.components)
					_component.destroyed = true;
				_part.destroyed = true;
				GameObject.scene.Remove(_part);
			}
			_object.transform.Attach(null);
		}
	}
}
