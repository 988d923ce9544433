// Stand-in for the game's helper math (RWCustom) and tile coordinates (not the game; just what the mod calls).
using System;
using System.IO;
using UnityEngine;

namespace RWCustom
{
    public struct IntVector2
    {
        public int x;
        public int y;

        public IntVector2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public float FloatDist(IntVector2 other)
        {
            return (float)Math.Sqrt((double)(x - other.x) * (x - other.x) + (double)(y - other.y) * (y - other.y));
        }

        public static IntVector2 operator +(IntVector2 a, IntVector2 b)
        {
            return new IntVector2(a.x + b.x, a.y + b.y);
        }

        public static IntVector2 operator *(IntVector2 a, int f)
        {
            return new IntVector2(a.x * f, a.y * f);
        }

        public static bool operator ==(IntVector2 a, IntVector2 b)
        {
            return a.x == b.x && a.y == b.y;
        }

        public static bool operator !=(IntVector2 a, IntVector2 b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is IntVector2 v && v == this;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y);
        }
    }

    public static class Custom
    {
        public static IntVector2[] fourDirections = new IntVector2[]
        {
            new IntVector2(-1, 0), new IntVector2(0, 1), new IntVector2(1, 0), new IntVector2(0, -1)
        };

        public static IntVector2[] eightDirections = new IntVector2[]
        {
            new IntVector2(-1, 0), new IntVector2(-1, 1), new IntVector2(0, 1), new IntVector2(1, 1),
            new IntVector2(1, 0), new IntVector2(1, -1), new IntVector2(0, -1), new IntVector2(-1, -1)
        };

        public static string RootFolderDirectory()
        {
            return Directory.GetCurrentDirectory();
        }

        public static T ParseEnum<T>(string name)
        {
            return (T)Enum.Parse(typeof(T), name);
        }

        public static Color HSL2RGB(float h, float s, float l)
        {
            h = h - (float)Math.Floor(h);
            s = Mathf.Clamp(s, 0f, 1f);
            l = Mathf.Clamp(l, 0f, 1f);
            float q = l < 0.5f ? l * (1f + s) : l + s - l * s;
            float p = 2f * l - q;
            return new Color(HueChannel(p, q, h + 1f / 3f), HueChannel(p, q, h), HueChannel(p, q, h - 1f / 3f));
        }

        private static float HueChannel(float p, float q, float t)
        {
            if (t < 0f)
            {
                t += 1f;
            }
            if (t > 1f)
            {
                t -= 1f;
            }
            if (t < 1f / 6f)
            {
                return p + (q - p) * 6f * t;
            }
            if (t < 0.5f)
            {
                return q;
            }
            if (t < 2f / 3f)
            {
                return p + (q - p) * (2f / 3f - t) * 6f;
            }
            return p;
        }

        // S-shaped map of 0..1 onto 0..1 through (0.5, 0.5); a small k flattens it near the ends.
        public static float SCurve(float x, float k)
        {
            x = Mathf.Clamp(x, 0f, 1f);
            k = Math.Max(k, 0.0001f);
            if (x < 0.5f)
            {
                return 0.5f * Knee(x * 2f, k);
            }
            return 1f - 0.5f * Knee(2f - x * 2f, k);
        }

        private static float Knee(float t, float k)
        {
            return k * t / (k - t + 1f);
        }

        // A random offset in -1..1 whose size is drawn through an S-curve of strength k.
        private static float RandomDeviation(float k)
        {
            return SCurve(UnityEngine.Random.value * 0.5f, k) * 2f * (UnityEngine.Random.value < 0.5f ? 1f : -1f);
        }

        public static float WrappedRandomVariation(float baseValue, float maxDeviation, float k)
        {
            float num = baseValue + RandomDeviation(k) * maxDeviation + 1f;
            return num - (float)Math.Floor(num);
        }

        public static float ClampedRandomVariation(float baseValue, float maxDeviation, float k)
        {
            return Mathf.Clamp(baseValue + RandomDeviation(k) * maxDeviation, 0f, 1f);
        }

        public static float LerpMap(float val, float fromA, float fromB, float toA, float toB)
        {
            return Mathf.Lerp(toA, toB, Mathf.InverseLerp(fromA, fromB, val));
        }

        public static int IntClamp(int val, int min, int max)
        {
            return val < min ? min : (val > max ? max : val);
        }

        public static Vector2 DirVec(Vector2 a, Vector2 b)
        {
            return (b - a).normalized;
        }

        public static bool DistLess(Vector2 a, Vector2 b, float dist)
        {
            float dx = a.x - b.x;
            float dy = a.y - b.y;
            return dx * dx + dy * dy < dist * dist;
        }

        public static bool DistLess(WorldCoordinate a, WorldCoordinate b, float dist)
        {
            return WorldCoordFloatDist(a, b) < dist;
        }

        // Tile distance; coordinates in different rooms are infinitely far apart.
        public static float WorldCoordFloatDist(WorldCoordinate a, WorldCoordinate b)
        {
            return a.room == b.room ? a.Tile.FloatDist(b.Tile) : float.PositiveInfinity;
        }

        public static int ManhattanDistance(IntVector2 a, IntVector2 b)
        {
            return Math.Abs(a.x - b.x) + Math.Abs(a.y - b.y);
        }

        public static int ManhattanDistance(WorldCoordinate a, WorldCoordinate b)
        {
            return Math.Abs(a.x - b.x) + Math.Abs(a.y - b.y);
        }

        public static WorldCoordinate MakeWorldCoordinate(IntVector2 tile, int room)
        {
            return new WorldCoordinate(room, tile.x, tile.y, -1);
        }

        // Degrees run clockwise from straight up: 0 = (0, 1), 90 = (1, 0).
        public static Vector2 DegToVec(float deg)
        {
            double rad = deg * Math.PI / 180.0;
            return new Vector2((float)Math.Sin(rad), (float)Math.Cos(rad));
        }

        public static float AimFromOneVectorToAnother(Vector2 a, Vector2 b)
        {
            return (float)(Math.Atan2(b.x - a.x, b.y - a.y) * 180.0 / Math.PI);
        }

        public static Vector2 RotateAroundOrigo(Vector2 v, float deg)
        {
            double rad = deg * Math.PI / 180.0;
            float cos = (float)Math.Cos(rad);
            float sin = (float)Math.Sin(rad);
            return new Vector2(v.x * cos + v.y * sin, v.y * cos - v.x * sin);
        }

        public static Vector2 RNV()
        {
            return DegToVec(UnityEngine.Random.value * 360f);
        }

        // Unit vector a quarter turn anticlockwise from v.
        public static Vector2 PerpendicularVector(Vector2 v)
        {
            return new Vector2(-v.y, v.x).normalized;
        }

        // Signed distance of p from the line a->b; positive on the side a quarter turn
        // anticlockwise from a->b, so with b = a + PerpendicularVector(d) points ahead along d are
        // negative.
        public static float DistanceToLine(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 l = b - a;
            float len = l.magnitude;
            if (len < 1E-05f)
            {
                return Vector2.Distance(p, a);
            }
            return ((p.y - a.y) * l.x - (p.x - a.x) * l.y) / len;
        }

        public static Vector2 ClosestPointOnLine(Vector2 a, Vector2 b, Vector2 p)
        {
            Vector2 l = b - a;
            float sq = Vector2.Dot(l, l);
            if (sq < 1E-10f)
            {
                return a;
            }
            return a + l * (Vector2.Dot(p - a, l) / sq);
        }

        public static Vector2 MoveTowards(Vector2 from, Vector2 to, float maxStep)
        {
            return DistLess(from, to, maxStep) ? to : from + DirVec(from, to) * maxStep;
        }

        // Time (in units of the velocity) at which circle 1 moving by (xv, yv) first touches
        // circle 2; -1 if it never does.
        public static float CirclesCollisionTime(float x1, float y1, float x2, float y2, float xv, float yv, float rad1, float rad2)
        {
            float dx = x1 - x2;
            float dy = y1 - y2;
            float r = rad1 + rad2;
            float a = xv * xv + yv * yv;
            float b = 2f * (xv * dx + yv * dy);
            float c = dx * dx + dy * dy - r * r;
            float disc = b * b - 4f * a * c;
            if (a < 1E-10f || disc < 0f)
            {
                return -1f;
            }
            return (-b - (float)Math.Sqrt(disc)) / (2f * a);
        }
    }
}

public struct WorldCoordinate
{
    public int room;
    public int x;
    public int y;
    public int abstractNode;

    public WorldCoordinate(int room, int x, int y, int abstractNode)
    {
        this.room = room;
        this.x = x;
        this.y = y;
        this.abstractNode = abstractNode;
    }

    public RWCustom.IntVector2 Tile
    {
        get { return new RWCustom.IntVector2(x, y); }
    }

    public bool TileDefined
    {
        get { return x > -1 && y > -1; }
    }

    public bool NodeDefined
    {
        get { return abstractNode > -1; }
    }

    public bool CompareDisregardingNode(WorldCoordinate other)
    {
        return room == other.room && x == other.x && y == other.y;
    }

    public static bool operator ==(WorldCoordinate a, WorldCoordinate b)
    {
        return a.room == b.room && a.x == b.x && a.y == b.y && a.abstractNode == b.abstractNode;
    }

    public static bool operator !=(WorldCoordinate a, WorldCoordinate b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        return obj is WorldCoordinate c && c == this;
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(room, x, y, abstractNode);
    }
}
