// Stand-in for the Unity engine's 2D colliders: no physics, only trigger messages (OnTriggerEnter2D / OnTriggerExit2D) from overlapping boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        static readonly List<Collider2D> all = new List<Collider2D>();
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public bool isTrigger;
        public Vector2 offset;

        public Collider2D() { all.Add(this); }

        internal virtual Vector2 LocalSize => Vector2.zero;

        internal bool Live => Alive && !go.isAsset && enabled && go.activeInHierarchy;

        // World-space box (x0, y0, x1, y1) around the collider's corners, so position, scale and rotation all count.
        internal (float, float, float, float) WorldBox()
        {
            Vector2 h = LocalSize * 0.5f;
            float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
            foreach (var c in new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(-h.x, h.y), new Vector2(h.x, h.y) })
            {
                var p = transform.TransformPoint(offset + c);
                x0 = Math.Min(x0, p.x); y0 = Math.Min(y0, p.y); x1 = Math.Max(x1, p.x); y1 = Math.Max(y1, p.y);
            }
            return (x0, y0, x1, y1);
        }

        static bool Overlap((float, float, float, float) a, (float, float, float, float) b) =>
            a.Item1 <= b.Item3 && b.Item1 <= a.Item3 && a.Item2 <= b.Item4 && b.Item2 <= a.Item4;

        // Run by Frames.Step once a frame: a pair of live colliders on different objects, one of them a trigger,
        // gets OnTriggerEnter2D (each side told of the other) when their boxes start to overlap, OnTriggerExit2D when they stop.
        internal static void SendTriggers()
        {
            all.RemoveAll(c => c.destroyed);
            var live = all.Where(c => c.Live).ToArray();
            var boxes = live.Select(c => c.WorldBox()).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                    if ((live[i].isTrigger || live[j].isTrigger) && !ReferenceEquals(live[i].go, live[j].go) && Overlap(boxes[i], boxes[j]))
                    {
                        var pair = live[i].GetInstanceID() < live[j].GetInstanceID() ? (live[i], live[j]) : (live[j], live[i]);
                        now.Add(pair);
                    }
            foreach (var p in touching.Where(p => !now.Contains(p)).ToArray())
            {
                touching.Remove(p);
                Tell(p, "OnTriggerExit2D");
            }
            foreach (var p in now.Where(p => !touching.Contains(p)).ToArray())
            {
                touching.Add(p);
                Tell(p, "OnTriggerEnter2D");
            }
        }

        static void Tell((Collider2D, Collider2D) p, string message)
        {
            if (p.Item1.Live && p.Item2.Live) p.Item1.go.SendMessage(message, p.Item2, SendMessageOptions.DontRequireReceiver);
            if (p.Item1.Live && p.Item2.Live) p.Item2.go.SendMessage(message, p.Item1, SendMessageOptions.DontRequireReceiver);
        }

        internal static void ResetTriggers() { all.RemoveAll(c => c.destroyed); touching.Clear(); }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 LocalSize => size;
    }
}
