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
    }

    public static class Physics2D
    {
        /// <summary>Every enabled collider whose box holds the point (the game casts only points: start = end).</summary>
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (GameObject go in Engine.AllObjects(false))
            {
                foreach (Collider2D c in go.GetComponents<Collider2D>())
                {
                    Bounds b = c.bounds;
                    if (c.enabled && b.min.x <= start.x && start.x <= b.max.x && b.min.y <= start.y && start.y <= b.max.y)
                    {
                        hits.Add(new RaycastHit2D { collider = c });
                    }
                }
            }
            return hits.ToArray();
        }
    }
}
