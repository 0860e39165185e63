// Stands in for the Unity engine: the vector types the scripts use.
using System.Globalization;

namespace UnityEngine
{
  public struct Vector2
  {
    public float x;
    public float y;

    public Vector2(float x, float y)
    {
      this.x = x;
      this.y = y;
    }

    public static Vector2 up { get { return new Vector2(0, 1); } }

    /// <summary>
    /// Vector2 here has only negation, scaling by a float and conversion; Unity's also adds,
    /// subtracts and divides, and has an == that tolerates tiny differences.
    /// </summary>
    public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }

    public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }

    public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }

    public override string ToString()
    {
      return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
    }
  }

  public struct Vector3
  {
    public float x;
    public float y;
    public float z;

    public Vector3(float x, float y, float z)
    {
      this.x = x;
      this.y = y;
      this.z = z;
    }

    public Vector3(float x, float y) : this(x, y, 0) { }

    public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

    public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

    public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

    public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

    public override string ToString()
    {
      return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }
  }

  // Only named by the scripts; rotations are kept as Transform.eulerAngles.
  public struct Quaternion
  {
  }
}
