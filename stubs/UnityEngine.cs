// Stand-in for the engine's math, colour, random, input and log types (not the engine; just what the mod calls).
using System;
using System.Collections.Generic;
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

        public static Vector2 zero
        {
            get { return new Vector2(0f, 0f); }
        }

        public float magnitude
        {
            get { return (float)Math.Sqrt(x * x + y * y); }
        }

        public Vector2 normalized
        {
            get
            {
                float m = magnitude;
                return m > 1E-05f ? new Vector2(x / m, y / m) : zero;
            }
        }

        public static float Distance(Vector2 a, Vector2 b)
        {
            return (a - b).magnitude;
        }

        public static float Dot(Vector2 a, Vector2 b)
        {
            return a.x * b.x + a.y * b.y;
        }

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            t = Mathf.Clamp(t, 0f, 1f);
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }

        public static Vector2 ClampMagnitude(Vector2 v, float maxLength)
        {
            float m = v.magnitude;
            return m > maxLength ? v * (maxLength / m) : v;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x + b.x, a.y + b.y);
        }

        public static Vector2 operator -(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x - b.x, a.y - b.y);
        }

        public static Vector2 operator *(Vector2 a, float d)
        {
            return new Vector2(a.x * d, a.y * d);
        }

        public static Vector2 operator *(float d, Vector2 a)
        {
            return new Vector2(a.x * d, a.y * d);
        }

        public static Vector2 operator /(Vector2 a, float d)
        {
            return new Vector2(a.x / d, a.y / d);
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0f);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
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

        public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp(t, 0f, 1f);
            double ma = Math.Sqrt(a.x * a.x + a.y * a.y + a.z * a.z);
            double mb = Math.Sqrt(b.x * b.x + b.y * b.y + b.z * b.z);
            if (ma < 1E-6 || mb < 1E-6)
            {
                return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
            }
            double ax = a.x / ma, ay = a.y / ma, az = a.z / ma;
            double bx = b.x / mb, by = b.y / mb, bz = b.z / mb;
            double angle = Math.Acos(Math.Clamp(ax * bx + ay * by + az * bz, -1.0, 1.0));
            double m = ma + (mb - ma) * t;
            double sin = Math.Sin(angle);
            if (sin < 1E-6)
            {
                if (angle < 1.0)
                {
                    return new Vector3((float)((ax + (bx - ax) * t) * m), (float)((ay + (by - ay) * t) * m), (float)((az + (bz - az) * t) * m));
                }
                // Opposite directions: turn through a perpendicular axis.
                double px = -ay, py = ax, pz = 0.0;
                if (Math.Abs(az) > 0.9)
                {
                    px = 0.0; py = -az; pz = ay;
                }
                double pm = Math.Sqrt(px * px + py * py + pz * pz);
                bx = px / pm; by = py / pm; bz = pz / pm;
                angle *= t;
                return new Vector3((float)((ax * Math.Cos(angle) + bx * Math.Sin(angle)) * m), (float)((ay * Math.Cos(angle) + by * Math.Sin(angle)) * m), (float)((az * Math.Cos(angle) + bz * Math.Sin(angle)) * m));
            }
            double wa = Math.Sin((1.0 - t) * angle) / sin;
            double wb = Math.Sin(t * angle) / sin;
            return new Vector3((float)((ax * wa + bx * wb) * m), (float)((ay * wa + by * wb) * m), (float)((az * wa + bz * wb) * m));
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public Color(float r, float g, float b) : this(r, g, b, 1f)
        {
        }

        public static Color black
        {
            get { return new Color(0f, 0f, 0f, 1f); }
        }

        public static Color white
        {
            get { return new Color(1f, 1f, 1f, 1f); }
        }

        public static Color magenta
        {
            get { return new Color(1f, 0f, 1f, 1f); }
        }

        public static Color yellow
        {
            get { return new Color(1f, 0.92156863f, 0.015686275f, 1f); }
        }

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp(t, 0f, 1f);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public static Color operator +(Color x, Color y)
        {
            return new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
        }

        public static Color operator /(Color c, float d)
        {
            return new Color(c.r / d, c.g / d, c.b / d, c.a / d);
        }

        /// <summary>
        /// Compares the four channels exactly. Unity's Color == instead counts colours within a
        /// small tolerance as equal. Equals here goes through this exact check, which matches
        /// Unity's exact Equals.
        /// </summary>
        public static bool operator ==(Color x, Color y)
        {
            return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
        }

        public static bool operator !=(Color x, Color y)
        {
            return !(x == y);
        }

        public override bool Equals(object obj)
        {
            return obj is Color c && c == this;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(r, g, b, a);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;

        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : (value > max ? max : value);
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp(t, 0f, 1f);
        }

        public static float InverseLerp(float a, float b, float value)
        {
            return a != b ? Clamp((value - a) / (b - a), 0f, 1f) : 0f;
        }

        public static float Min(float a, float b)
        {
            return a < b ? a : b;
        }

        public static float Max(float a, float b)
        {
            return a > b ? a : b;
        }

        public static float Pow(float f, float p)
        {
            return (float)Math.Pow(f, p);
        }

        public static float Sin(float f)
        {
            return (float)Math.Sin(f);
        }

        public static float Cos(float f)
        {
            return (float)Math.Cos(f);
        }

        public static float Floor(float f)
        {
            return (float)Math.Floor(f);
        }

        public static int RoundToInt(float f)
        {
            return (int)Math.Round(f);
        }

        public static float Sign(float f)
        {
            return f >= 0f ? 1f : -1f;
        }
    }

    public static class Random
    {
        /// <summary>
        /// Every run starts from seed 0, so the sequence is the same each time until seed is set.
        /// Unity instead seeds its generator from an arbitrary value at startup.
        /// </summary>
        private static System.Random rng = new System.Random(0);

        // Reading gives a seed from which the generator goes on; setting it restarts the sequence.
        public static int seed
        {
            get
            {
                int s = rng.Next();
                rng = new System.Random(s);
                return s;
            }
            set
            {
                rng = new System.Random(value);
            }
        }

        /// <summary>
        /// NextDouble never returns 1, so this gives values in [0, 1). Unity's Random.value
        /// includes 1 in its range.
        /// </summary>
        public static float value
        {
            get { return (float)rng.NextDouble(); }
        }

        public static int Range(int min, int max)
        {
            return max > min ? rng.Next(min, max) : min;
        }
    }

    public enum KeyCode
    {
        Comma,
        Period,
        H,
        I,
        M,
        P,
        R
    }

    public static class Input
    {
        /// <summary>
        /// Keys are only what callers put into these sets. Nothing here clears
        /// keysPressedThisFrame, so GetKeyDown stays true until the set is emptied by hand. Unity
        /// reports a key down only in the frame it was pressed.
        /// </summary>
        public static HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        public static HashSet<KeyCode> keysPressedThisFrame = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key)
        {
            return keysHeld.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysPressedThisFrame.Contains(key);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }
}
