// Stand-in for the Unity engine, not Unity itself: vectors and rotations, computed with System.Numerics.
using System;
using System.Globalization;
using NQuaternion = System.Numerics.Quaternion;
using NVector3 = System.Numerics.Vector3;

namespace UnityEngine {

    /// <summary>
    /// The zero vector gives NaN here, unlike Unity, which sets a vector too short to normalize to
    /// zero.
    /// </summary>
    public struct Vector2 {
        public float x, y;

        public Vector2 (float x, float y) {
            this.x = x;
            this.y = y;
        }

        public float magnitude { get { return MathF.Sqrt (x * x + y * y); } }

        public void Normalize () {
            this = this / magnitude;
        }

        public static Vector2 operator - (Vector2 a, Vector2 b) {
            return new Vector2 (a.x - b.x, a.y - b.y);
        }

        public static Vector2 operator / (Vector2 a, float d) {
            return new Vector2 (a.x / d, a.y / d);
        }
    }

    public struct Vector3 {
        public float x, y, z;

        public Vector3 (float x, float y) : this (x, y, 0) {
        }

        public Vector3 (float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }

        public float magnitude { get { return ((NVector3)this).Length (); } }
        public float sqrMagnitude { get { return ((NVector3)this).LengthSquared (); } }
        /// <summary>
        /// The zero vector gives NaN here, unlike Unity, which returns zero for a vector too short
        /// to normalize.
        /// </summary>
        public Vector3 normalized { get { return NVector3.Normalize (this); } }

        /// <summary>
        /// t is clamped to 0..1.
        /// </summary>
        public static Vector3 Lerp (Vector3 a, Vector3 b, float t) {
            return NVector3.Lerp (a, b, Math.Clamp (t, 0, 1));
        }

        public static Vector3 operator + (Vector3 a, Vector3 b) {
            return (NVector3)a + (NVector3)b;
        }

        public static Vector3 operator - (Vector3 a, Vector3 b) {
            return (NVector3)a - (NVector3)b;
        }

        public static Vector3 operator * (Vector3 a, float d) {
            return (NVector3)a * d;
        }

        public static implicit operator NVector3 (Vector3 v) {
            return new NVector3 (v.x, v.y, v.z);
        }

        public static implicit operator Vector3 (NVector3 v) {
            return new Vector3 (v.X, v.Y, v.Z);
        }

        public override string ToString () {
            return string.Format (CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    public struct Quaternion {
        internal readonly NQuaternion value;

        internal Quaternion (NQuaternion value) {
            this.value = value;
        }

        public static Vector3 operator * (Quaternion rotation, Vector3 point) {
            return NVector3.Transform (point, rotation.value);
        }
    }

    public static class Mathf {
        public static float Min (float a, float b) {
            return Math.Min (a, b);
        }
    }
}
