// Stand-in for the Unity engine's components. No physics is simulated: colliders are boxes for
// rays, wheels and bodies keep what is set on them, and the host reports contacts (Engine.Contact).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		// a new parent keeps the world pose
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 _position = position;
				Quaternion _rotation = rotation;
				Attach(value);
				position = _position;
				rotation = _rotation;
			}
		}

		internal void Attach(Transform _parent)
		{
			if ((object)parentTransform != null)
				parentTransform.children.Remove(this);
			parentTransform = _parent;
			if ((object)_parent != null)
				_parent.children.Add(this);
		}

		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
			set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
		}

		public Quaternion rotation {
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		public Vector3 forward {
			get { return rotation * Vector3.forward; }
		}

		public void LookAt(Transform _target)
		{
			LookAt(_target.position);
		}

		public void LookAt(Vector3 _point)
		{
			rotation = Quaternion.LookRotation(_point - position);
		}

		// the angle is in radians
		public void RotateAroundLocal(Vector3 _axis, float _angle)
		{
			localRotation = localRotation * Quaternion.AngleAxis(_angle * 180 / System.Math.PI, _axis);
		}
	}

	// a box of the given size around its object's position
	public class Collider : Component
	{
		public bool isTrigger;
		public Vector3 size = Vector3.one;

		public bool Raycast(Ray _ray, out RaycastHit _hit, float _distance)
		{
			float _near = 0, _far = _distance;
			Vector3 _center = transform.position;
			for (int _axis = 0; _axis < 3; _axis++)
			{
				float _offset = _ray.origin[_axis] - _center[_axis], _step = _ray.direction[_axis], _half = size[_axis] / 2;
				if (Mathf.Abs(_step) < 1e-6f)
				{
					if (Mathf.Abs(_offset) > _half)
						_far = -1;
					continue;
				}
				float _a = (-_half - _offset) / _step, _b = (_half - _offset) / _step;
				_near = System.Math.Max(_near, System.Math.Min(_a, _b));
				_far = System.Math.Min(_far, System.Math.Max(_a, _b));
			}
			_hit = new RaycastHit();
			return _near <= _far;
		}
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 _origin, Vector3 _direction, float _distance)
		{
			RaycastHit _hit;
			return Object.FindObjectsOfType(typeof(Collider)).Any(_c => ((Collider)_c).Raycast(new Ray(_origin, _direction), out _hit, _distance));
		}
	}

	// keeps what the tank sets; it has no box, so rays pass through it
	public class WheelCollider : Component
	{
		public float motorTorque, brakeTorque, steerAngle, rpm;
	}

	// keeps the forces added to it
	public class Rigidbody : Component
	{
		public Vector3 centerOfMass, force, torque;
		public bool isKinematic;

		public void AddForce(Vector3 _force)
		{
			force = force + _force;
		}

		public void AddRelativeForce(Vector3 _force)
		{
			AddForce(transform.rotation * _force);
		}

		public void AddTorque(Vector3 _torque)
		{
			torque = torque + _torque;
		}
	}

	public class Collision
	{
		public Collider collider;
	}

	public class Camera : Component
	{
		public bool enabled = true;
		// the enabled cameras are listed by depth, so the one drawn on top is last
		public float depth;

		public static Camera[] allCameras {
			get { return Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().Where(_c => _c.enabled).OrderBy(_c => _c.depth).ToArray(); }
		}

		// one screen pixel is one unit across the camera's view
		public Ray ScreenPointToRay(Vector3 _position)
		{
			return new Ray(transform.position + transform.rotation * _position, transform.forward);
		}
	}

	// clips by name; nothing moves, the host shows the clip played last
	public class Animation : Component
	{
		public Dictionary<string, AnimationState> clips = new Dictionary<string, AnimationState>();
		public string playing;

		public AnimationState this[string _name] {
			get { return clips[_name]; }
		}

		public void Play(string _name)
		{
			playing = _name;
		}
	}

	public class AnimationState
	{
		public float speed = 1, time, length = 1;
	}

	public class TextMesh : Component
	{
		public string text;
	}

	// a named blank placeholder for the game's art
	public class Texture : Object
	{
		public Texture(string _name)
		{
			name = _name;
		}
	}

	public static class GUI
	{
		// what OnGUI drew in the last frame, for the host to print
		public static List<string> drawn = new List<string>();

		public static void DrawTexture(Rect _position, Texture _image)
		{
			drawn.Add((_image ? _image.name : "none") + " " + _position);
		}
	}

	public static class Debug
	{
		public static void Log(object _message)
		{
			System.Console.WriteLine("log: " + _message);
		}
	}
}
