// Stand-in for the Unity engine's value types (UnityEngine.Vector3, Quaternion, Color): only what
// the scripts and the example call. Not Unity's code.
using System;
using System.Globalization;

namespace UnityEngine {
  public struct Vector3 {
    public float x, y, z;

    public Vector3(float x, float y, float z) {
      this.x = x; this.y = y; this.z = z;
    }

    public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
    public static Vector3 up { get { return new Vector3(0, 1, 0); } }
    public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

    public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
    public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
    public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    public static Vector3 operator *(float d, Vector3 a) { return a * d; }

    // equal when closer than 1e-5, as in Unity
    public static bool operator ==(Vector3 a, Vector3 b) { return Distance(a, b) < 1e-5f; }
    public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
    public override bool Equals(object other) { return other is Vector3 v && this == v; }
    public override int GetHashCode() { return (x, y, z).GetHashCode(); }

    public static float Distance(Vector3 a, Vector3 b) { return (a - b).length(); }

    internal float length() { return (float)Math.Sqrt(x * x + y * y + z * z); }
    /// <summary>
    /// Gives NaN components for a zero vector, unlike Unity's normalized, which returns zero below
    /// a length of 1e-5.
    /// </summary>
    internal Vector3 unit() { return this * (1 / length()); }
    internal static Vector3 cross(Vector3 a, Vector3 b) {
      return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    }

    public override string ToString() {
      return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }
  }

  public struct Quaternion {
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w) {
      this.x = x; this.y = y; this.z = z; this.w = w;
    }

    public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

    // degrees; Unity's order: about z, then x, then y
    public static Quaternion Euler(Vector3 euler) {
      return angleAxis(euler.y, Vector3.up) * angleAxis(euler.x, new Vector3(1, 0, 0)) * angleAxis(euler.z, Vector3.forward);
    }

    internal static Quaternion angleAxis(float degrees, Vector3 axis) {
      double half = degrees * Math.PI / 360;
      Vector3 v = axis.unit() * (float)Math.Sin(half);
      return new Quaternion(v.x, v.y, v.z, (float)Math.Cos(half));
    }

    // the rotation whose forward and up axes point along forward and (as near as it can) up
    internal static Quaternion lookRotation(Vector3 forward, Vector3 up) {
      Vector3 f = forward.unit(), r = Vector3.cross(up, f).unit(), u = Vector3.cross(f, r);
      float trace = r.x + u.y + f.z;
      if (trace > 0) {
        float s = (float)Math.Sqrt(trace + 1) * 2;
        return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4);
      }
      if (r.x >= u.y && r.x >= f.z) {
        float s = (float)Math.Sqrt(1 + r.x - u.y - f.z) * 2;
        return new Quaternion(s / 4, (r.y + u.x) / s, (f.x + r.z) / s, (u.z - f.y) / s);
      }
      if (u.y > f.z) {
        float s = (float)Math.Sqrt(1 + u.y - r.x - f.z) * 2;
        return new Quaternion((r.y + u.x) / s, s / 4, (u.z + f.y) / s, (f.x - r.z) / s);
      }
      float t = (float)Math.Sqrt(1 + f.z - r.x - u.y) * 2;
      return new Quaternion((f.x + r.z) / t, (u.z + f.y) / t, t / 4, (r.y - u.x) / t);
    }

    // degrees in 0..360, for the example's view
    public Vector3 eulerAngles {
      get {
        float m02 = 2 * (x * z + w * y), m12 = 2 * (y * z - w * x), m22 = 1 - 2 * (x * x + y * y);
        float m10 = 2 * (x * y + w * z), m11 = 1 - 2 * (x * x + z * z);
        return new Vector3(degrees(Math.Asin(Math.Clamp(-m12, -1, 1))), degrees(Math.Atan2(m02, m22)), degrees(Math.Atan2(m10, m11)));
      }
    }

    /// <summary>
    /// Rounds to two decimals before wrapping into 0..360 (-90 gives 270), unlike Unity's
    /// eulerAngles, which does not round.
    /// </summary>
    static float degrees(double radians) {
      double d = Math.Round(radians * 180 / Math.PI, 2);
      return (float)((d % 360 + 360) % 360);
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) {
      return new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    }

    public static Vector3 operator *(Quaternion q, Vector3 v) {
      Vector3 u = new Vector3(q.x, q.y, q.z);
      Vector3 t = Vector3.cross(u, v) * 2;
      return v + t * q.w + Vector3.cross(u, t);
    }
  }

  public struct Color {
    public float r, g, b, a;

    public Color(float r, float g, float b, float a) {
      this.r = r; this.g = g; this.b = b; this.a = a;
    }

    public static Color white { get { return new Color(1, 1, 1, 1); } }
    public static Color red { get { return new Color(1, 0, 0, 1); } }
    public static Color blue { get { return new Color(0, 0, 1, 1); } }
    public static Color green { get { return new Color(0, 1, 0, 1); } }
    public static Color yellow { get { return new Color(1, 0.92f, 0.016f, 1); } }

    public override string ToString() {
      return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }
  }
}
