// Stand-in for the Unity engine (UnityEngine.dll), which is not rebuilt here: touches, keys,
// the gyro and 2D colliders. The host puts touches and keys on the screen (SetTouches, SetKey).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None = 0, Escape = 27, Home = 278, Menu = 319 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Vector3 gravity { get; set; }
    }

    public static class Input
    {
        static Touch[] touchList = new Touch[0];
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly Gyroscope gyroscope = new Gyroscope();

        public static int touchCount { get { return touchList.Length; } }

        public static Touch GetTouch(int index) { return touchList[index]; }

        public static bool GetKey(KeyCode key) { return keys.Contains(key); }

        public static Gyroscope gyro { get { return gyroscope; } }

        /// <summary>Not Unity's surface: the host's touches for the next frame.</summary>
        public static void SetTouches(params Touch[] touches) { touchList = touches; }

        /// <summary>Not Unity's surface: the host holds or releases a key.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) { keys.Add(key); } else { keys.Remove(key); }
        }

        /// <summary>An ended touch lifts at the end of its frame.</summary>
        internal static void EndFrame()
        {
            touchList = Array.FindAll(touchList, t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled);
            for (int i = 0; i < touchList.Length; i++)
            {
                if (touchList[i].phase == TouchPhase.Began) { touchList[i].phase = TouchPhase.Stationary; }
            }
        }

        internal static void Clear()
        {
            touchList = new Touch[0];
            keys.Clear();
            gyroscope.enabled = false;
            gyroscope.gravity = Vector3.zero;
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        internal virtual Vector2 Size { get { return Vector2.zero; } }

        public Bounds bounds
        {
            get
            {
                Vector3 s = Vector3.Scale(Size, transform.lossyScale);
                return new Bounds(transform.TransformPoint(offset), new Vector3(Math.Abs(s.x), Math.Abs(s.y), 0));
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 Size { get { return size; } }

        /// <summary>A collider added to a sprite takes the sprite's bounds.</summary>
        internal override void OnAttach()
        {
            SpriteRenderer r = GetComponent<SpriteRenderer>();
            if (r != null && r.sprite != null)
            {
                size = r.sprite.bounds.size;
                offset = r.sprite.bounds.center;
            }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics2D
    {
        /// <summary>Every enabled collider the line from start to end crosses, nearest first.</summary>
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (GameObject go in Engine.AllObjects(false))
            {
                foreach (Collider2D c in go.GetComponents<Collider2D>())
                {
                    float t;
                    if (c.enabled && Cross(c.bounds, start, end, out t))
                    {
                        hits.Add(new RaycastHit2D { collider = c, distance = (end - start).magnitude * t });
                    }
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        static bool Cross(Bounds b, Vector2 s, Vector2 e, out float enter)
        {
            enter = 0;
            float exit = 1;
            float[] from = { s.x, s.y }, delta = { e.x - s.x, e.y - s.y };
            float[] min = { b.min.x, b.min.y }, max = { b.max.x, b.max.y };
            for (int i = 0; i < 2; i++)
            {
                if (delta[i] == 0)
                {
                    if (from[i] < min[i] || from[i] > max[i]) { return false; }
                    continue;
                }
                float t1 = (min[i] - from[i]) / delta[i], t2 = (max[i] - from[i]) / delta[i];
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            return enter <= exit;
        }
    }
}
