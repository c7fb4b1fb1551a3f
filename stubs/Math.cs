// Stands in for the Unity engine: its vector and rotation math (+y up, a yaw of +90 turns +z into
// +x), worked out with System.Numerics, and the fixed frame time.
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) { }
        internal N.Vector3 Num => new N.Vector3(x, y, z);

        public static Vector3 up => new Vector3(0, 1, 0);
        public float magnitude => Num.Length();
        public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : new Vector3(0, 0, 0);
        public void Normalize() { this = normalized; }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => new Vector3(N.Vector3.Lerp(a.Num, b.Num, System.Math.Clamp(t, 0, 1)));

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.Num + b.Num);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.Num - b.Num);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.Num);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.Num * d);
    }

    public struct Quaternion
    {
        internal N.Quaternion q;
        internal Quaternion(N.Quaternion q) { this.q = q; }

        public static Quaternion identity => new Quaternion(N.Quaternion.Identity);
        public static Quaternion Euler(float x, float y, float z) => new Quaternion(N.Quaternion.CreateFromYawPitchRoll(y * Deg2Rad, x * Deg2Rad, z * Deg2Rad));
        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new Quaternion(N.Quaternion.Slerp(a.q, b.q, System.Math.Clamp(t, 0, 1)));
        public static float Angle(Quaternion a, Quaternion b) => 2 * Mathf.Rad2Deg * System.MathF.Acos(System.Math.Min(System.Math.Abs(N.Quaternion.Dot(a.q, b.q)), 1));

        // The rotation that turns +z into forward and +y toward upwards; none for a zero forward.
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            if (forward.magnitude == 0)
                return identity;
            N.Vector3 f = forward.normalized.Num;
            N.Vector3 r = N.Vector3.Normalize(N.Vector3.Cross(upwards.Num, f));
            N.Vector3 u = N.Vector3.Cross(f, r);
            return new Quaternion(N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(r.X, r.Y, r.Z, 0, u.X, u.Y, u.Z, 0, f.X, f.Y, f.Z, 0, 0, 0, 0, 1)));
        }

        internal Quaternion Inverse => new Quaternion(N.Quaternion.Inverse(q));
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);
        public static Vector3 operator *(Quaternion a, Vector3 v) => new Vector3(N.Vector3.Transform(v.Num, a.q));
        private const float Deg2Rad = System.MathF.PI / 180;
    }

    public static class Mathf
    {
        public const float Rad2Deg = 180 / System.MathF.PI;
        public static float Max(float a, float b) => System.Math.Max(a, b);
        public static float Min(float a, float b) => System.Math.Min(a, b);
        public static float Abs(float f) => System.Math.Abs(f);
        public static float Atan2(float y, float x) => System.MathF.Atan2(y, x);
    }

    public static class Time
    {
        public static float deltaTime => 0.02f;
        // Frames run since the start; the host prints the time from it.
        internal static int frameCount;
        public static float time => frameCount * deltaTime;
    }
}
