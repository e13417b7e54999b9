// Stand-in for the Unity engine's math types, with real math for what the game uses.
using System;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float _x, float _y)
		{
			x = _x;
			y = _y;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float _x, float _y, float _z = 0)
		{
			x = _x;
			y = _y;
			z = _z;
		}

		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }

		internal float this[int _axis] {
			// Any axis other than 0 or 1 gives z in this stub, unlike Unity, whose Vector3 indexer
			// throws for an index outside 0 to 2.
			get { return _axis == 0 ? x : _axis == 1 ? y : z; }
		}

		internal float magnitude {
			get { return (float)Math.Sqrt(x * x + y * y + z * z); }
		}

		public static Vector3 operator +(Vector3 _a, Vector3 _b) { return new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z); }
		public static Vector3 operator -(Vector3 _a, Vector3 _b) { return new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z); }
		public static Vector3 operator *(Vector3 _a, float _f) { return new Vector3(_a.x * _f, _a.y * _f, _a.z * _f); }

		public static implicit operator Vector2(Vector3 _v)
		{
			return new Vector2(_v.x, _v.y);
		}

		public static float Distance(Vector3 _a, Vector3 _b)
		{
			return (_a - _b).magnitude;
		}

		public static Vector3 Lerp(Vector3 _a, Vector3 _b, float _t)
		{
			return _a + (_b - _a) * Mathf.Clamp01(_t);
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float _x, float _y, float _z, float _w)
		{
			x = _x;
			y = _y;
			z = _z;
			w = _w;
		}

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		// the engine's order: z, then x, then y; each in 0..360
		public Vector3 eulerAngles {
			get {
				Vector3 _forward = this * Vector3.forward;
				Vector3 _right = this * new Vector3(1, 0, 0);
				Vector3 _up = this * Vector3.up;
				return new Vector3(Degrees(Math.Asin(Math.Max(-1, Math.Min(1, -_forward.y)))),
					Degrees(Math.Atan2(_forward.x, _forward.z)), Degrees(Math.Atan2(_right.y, _up.y)));
			}
		}

		static float Degrees(double _radians)
		{
			return (float)((_radians * 180 / Math.PI + 360) % 360);
		}

		public static Quaternion operator *(Quaternion _a, Quaternion _b)
		{
			return new Quaternion(_a.w * _b.x + _a.x * _b.w + _a.y * _b.z - _a.z * _b.y,
				_a.w * _b.y - _a.x * _b.z + _a.y * _b.w + _a.z * _b.x,
				_a.w * _b.z + _a.x * _b.y - _a.y * _b.x + _a.z * _b.w,
				_a.w * _b.w - _a.x * _b.x - _a.y * _b.y - _a.z * _b.z);
		}

		public static Vector3 operator *(Quaternion _q, Vector3 _v)
		{
			Quaternion _p = _q * new Quaternion(_v.x, _v.y, _v.z, 0) * Inverse(_q);
			return new Vector3(_p.x, _p.y, _p.z);
		}

		public static Quaternion Lerp(Quaternion _a, Quaternion _b, float _t)
		{
			_t = Mathf.Clamp01(_t);
			float _sign = _a.x * _b.x + _a.y * _b.y + _a.z * _b.z + _a.w * _b.w < 0 ? -1 : 1;
			Quaternion _q = new Quaternion(_a.x + (_sign * _b.x - _a.x) * _t, _a.y + (_sign * _b.y - _a.y) * _t,
				_a.z + (_sign * _b.z - _a.z) * _t, _a.w + (_sign * _b.w - _a.w) * _t);
			float _length = (float)Math.Sqrt(_q.x * _q.x + _q.y * _q.y + _q.z * _q.z + _q.w * _q.w);
			return new Quaternion(_q.x / _length, _q.y / _length, _q.z / _length, _q.w / _length);
		}

		internal static Quaternion Inverse(Quaternion _q)
		{
			return new Quaternion(-_q.x, -_q.y, -_q.z, _q.w);
		}

		internal static Quaternion AngleAxis(double _degrees, Vector3 _axis)
		{
			double _half = _degrees * Math.PI / 360;
			float _sin = (float)Math.Sin(_half) / _axis.magnitude;
			return new Quaternion(_axis.x * _sin, _axis.y * _sin, _axis.z * _sin, (float)Math.Cos(_half));
		}

		// turns +z toward the direction, with no roll
		internal static Quaternion LookRotation(Vector3 _direction)
		{
			double _pitch = Math.Asin(-_direction.y / _direction.magnitude) * 180 / Math.PI;
			double _yaw = Math.Atan2(_direction.x, _direction.z) * 180 / Math.PI;
			return AngleAxis(_yaw, Vector3.up) * AngleAxis(_pitch, new Vector3(1, 0, 0));
		}
	}

	public static class Mathf
	{
		public static float Abs(float _f)
		{
			return Math.Abs(_f);
		}

		internal static float Clamp01(float _f)
		{
			return Math.Max(0, Math.Min(1, _f));
		}
	}

	public static class Random
	{
		/// <summary>
		/// The generator is seeded with 0, so every run draws the same numbers, unlike Unity, whose
		/// generator gets a different seed each run.
		/// </summary>
		internal static System.Random generator = new System.Random(0);

		// max excluded
		public static int Range(int _min, int _max)
		{
			return generator.Next(_min, _max);
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float _x, float _y, float _width, float _height)
		{
			x = _x;
			y = _y;
			width = _width;
			height = _height;
		}

		public bool Contains(Vector2 _point)
		{
			return _point.x >= x && _point.x < x + width && _point.y >= y && _point.y < y + height;
		}

		public override string ToString()
		{
			// This prints x, y, width and height joined by commas with at most one decimal, such
			// as 10,20.5,100,40, unlike Unity's Rect.ToString, which labels each value inside
			// parentheses.
			return string.Join(",", new[] { x, y, width, height }.Select(_f => _f.ToString("0.#", CultureInfo.InvariantCulture)));
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 _origin, Vector3 _direction)
		{
			origin = _origin;
			direction = _direction * (1 / _direction.magnitude);
		}
	}

	public struct RaycastHit
	{
	}
}
