// Stand-in for the Unity engine: the value types src/ uses (Vector2, Vector3, Quaternion, Color, Rect,
// Bounds, Touch) and Mathf.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2( float x, float y ) { this.x = x; this.y = y; }

		public static implicit operator Vector3( Vector2 v ) { return new Vector3( v.x, v.y, 0f ); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3( float x, float y, float z ) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3( 0f, 0f, 0f ); } }
		public static Vector3 one { get { return new Vector3( 1f, 1f, 1f ); } }

		public static Vector3 operator +( Vector3 a, Vector3 b ) { return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z ); }
		public static Vector3 operator -( Vector3 a, Vector3 b ) { return new Vector3( a.x - b.x, a.y - b.y, a.z - b.z ); }
		public static Vector3 operator *( Vector3 a, float d ) { return new Vector3( a.x * d, a.y * d, a.z * d ); }
		public static Vector3 operator /( Vector3 a, float d ) { return new Vector3( a.x / d, a.y / d, a.z / d ); }

		// Equal within Unity's small tolerance.
		public static bool operator ==( Vector3 a, Vector3 b )
		{
			Vector3 d = a - b;
			return d.x * d.x + d.y * d.y + d.z * d.z < 9.99999944E-11f;
		}
		public static bool operator !=( Vector3 a, Vector3 b ) { return !( a == b ); }
		public override bool Equals( object other ) { return other is Vector3 && this == (Vector3)other; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
		public override string ToString() { return string.Format( "({0:F1}, {1:F1}, {2:F1})", x, y, z ); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion( float x, float y, float z, float w ) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion( 0f, 0f, 0f, 1f ); } }

		/// <summary>
		/// Compares each component exactly, unlike Unity, where quaternions count as equal once
		/// their dot product is close enough to one.
		/// </summary>
		public static bool operator ==( Quaternion a, Quaternion b ) { return a.x == b.x && a.y == b.y && a.z == b.z && a.w == b.w; }
		public static bool operator !=( Quaternion a, Quaternion b ) { return !( a == b ); }
		public override bool Equals( object other ) { return other is Quaternion && this == (Quaternion)other; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode() ^ w.GetHashCode(); }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color( float r, float g, float b, float a ) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color( float r, float g, float b ) : this( r, g, b, 1f ) { }

		public static Color red { get { return new Color( 1f, 0f, 0f ); } }
		public static Color white { get { return new Color( 1f, 1f, 1f ); } }
		public static Color black { get { return new Color( 0f, 0f, 0f ); } }

		/// <summary>
		/// Compares each channel exactly, unlike Unity, where two colours count as equal within the
		/// same small tolerance that Vector4 uses.
		/// </summary>
		public static bool operator ==( Color a, Color b ) { return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a; }
		public static bool operator !=( Color a, Color b ) { return !( a == b ); }
		public override bool Equals( object other ) { return other is Color && this == (Color)other; }
		public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() ^ b.GetHashCode() ^ a.GetHashCode(); }
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect( float x, float y, float width, float height ) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public bool Contains( Vector3 point )
		{
			return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
		}
	}

	public struct Bounds
	{
		public Vector3 center;
		public Vector3 size;

		public Bounds( Vector3 center, Vector3 size ) { this.center = center; this.size = size; }

		public Vector3 extents { get { return size / 2f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }

		public bool Intersects( Bounds other )
		{
			return min.x <= other.max.x && max.x >= other.min.x && min.y <= other.max.y && max.y >= other.min.y
				&& min.z <= other.max.z && max.z >= other.min.z;
		}
	}

	// Set by the host for the frame (Engine.SetTouches).
	public struct Touch
	{
		public Vector2 position;
		public float deltaTime;
	}

	public static class Mathf
	{
		public static int RoundToInt( float f ) { return (int)Math.Round( f ); }
	}
}
