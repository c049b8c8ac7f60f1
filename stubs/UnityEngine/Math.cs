// Stand-in for the game engine's (UnityEngine) value types and maths: vectors, quaternion, colours,
// Mathf and Random, as the project's scripts use them.
using System;
using System.Globalization;

namespace UnityEngine {

public struct Vector2 {
	public float x, y;

	public Vector2(float x, float y) { this.x = x; this.y = y; }

	public static Vector2 zero { get { return new Vector2(0, 0); } }
	public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
	public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

	public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }

	public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
	public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
	public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
	public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
	public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
	public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

	public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y); }
}

public struct Vector3 {
	public float x, y, z;

	public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }

	public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
	public static Vector3 one { get { return new Vector3(1, 1, 1); } }
	public static Vector3 right { get { return new Vector3(1, 0, 0); } }
	public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
	public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
	public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
	public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

	public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
	public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }

	public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 velocity, float smoothTime) {
		return new Vector3(Mathf.SmoothDamp(current.x, target.x, ref velocity.x, smoothTime),
			Mathf.SmoothDamp(current.y, target.y, ref velocity.y, smoothTime),
			Mathf.SmoothDamp(current.z, target.z, ref velocity.z, smoothTime));
	}

	public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
	public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
	public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
	public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	public static Vector3 operator *(float d, Vector3 a) { return a * d; }
	public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

	public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
}

public struct Quaternion {
	public float x, y, z, w;

	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

	public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

	/// <summary>The shortest rotation that turns one direction into the other.</summary>
	public static Quaternion FromToRotation(Vector3 from, Vector3 to) {
		Vector3 a = from.normalized, b = to.normalized;
		float d = Vector3.Dot(a, b);
		if (d < -0.99999f) return new Quaternion(0, 0, 1, 0);
		Vector3 c = Vector3.Cross(a, b);
		float s = (float)Math.Sqrt((1 + d) * 2);
		return new Quaternion(c.x / s, c.y / s, c.z / s, s / 2);
	}
}

public struct Color {
	public float r, g, b, a;

	public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

	public static Color white { get { return new Color(1, 1, 1, 1); } }

	public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F2}, {1:F2}, {2:F2}, {3:F2})", r, g, b, a); }
}

public struct Color32 {
	public byte r, g, b, a;

	public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
}

public struct Rect {
	public float x, y, width, height;

	public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
}

public struct Bounds {
	public Vector3 center, size;

	public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
}

public struct Ray {
	public Vector3 origin, direction;

	public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
}

public struct LayerMask {
	public int value;

	public static implicit operator int(LayerMask mask) { return mask.value; }
	public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
}

public static class Mathf {
	public const float PI = (float)Math.PI;
	public const float Deg2Rad = PI / 180;
	public const float Infinity = float.PositiveInfinity;

	public static float Abs(float f) { return Math.Abs(f); }
	public static int Abs(int i) { return Math.Abs(i); }
	public static float Max(float a, float b) { return Math.Max(a, b); }
	public static int Max(int a, int b) { return Math.Max(a, b); }
	public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
	public static float Round(float f) { return (float)Math.Round(f, MidpointRounding.ToEven); }
	public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
	public static float Floor(float f) { return (float)Math.Floor(f); }
	public static int FloorToInt(float f) { return (int)Math.Floor(f); }
	public static float Ceil(float f) { return (float)Math.Ceiling(f); }
	public static float Sin(float f) { return (float)Math.Sin(f); }
	public static float Cos(float f) { return (float)Math.Cos(f); }
	public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }

	/// <summary>Eases towards the target like a critically damped spring over about smoothTime, in game time.</summary>
	public static float SmoothDamp(float current, float target, ref float velocity, float smoothTime) {
		smoothTime = Math.Max(0.0001f, smoothTime);
		float omega = 2f / smoothTime;
		float x = omega * Time.deltaTime;
		float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
		// Unlike Unity's version, there is no maximum speed and no check that keeps the result
		// from passing the target.
		float change = current - target;
		float temp = (velocity + omega * change) * Time.deltaTime;
		velocity = (velocity - omega * temp) * exp;
		return target + (change + temp) * exp;
	}
}

public static class Random {
	/// <summary>
	/// System.Random drives every draw, so a seed passed to InitState gives a different sequence
	/// from Unity's generator with the same seed.
	/// </summary>
	static System.Random random = new System.Random();

	public static void InitState(int seed) { random = new System.Random(seed); }

	/// <summary>The maximum is excluded.</summary>
	public static int Range(int min, int max) { return max > min ? random.Next(min, max) : min; }

	/// <summary>Both ends are included.</summary>
	public static float Range(float min, float max) { return min + (float)(random.Next(0, 1000001) / 1000000.0) * (max - min); }
}

}
