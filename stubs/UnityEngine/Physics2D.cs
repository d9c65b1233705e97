// Stand-in for the Unity engine's 2D physics: box colliders whose overlaps, found each fixed step,
// give trigger and collision messages to both sides, and rigid bodies that keep velocity and take
// impulses. Bodies are not moved: no integration, no gravity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1f;
        public float gravityScale = 1f;
        public bool isKinematic;
        public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += force / mass * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        public bool IsTouchingLayers(int layerMask)
        {
            return Physics2D.touching.Any(p => (p.Item1 == this && (layerMask & 1 << p.Item2.gameObject.layer) != 0)
                                            || (p.Item2 == this && (layerMask & 1 << p.Item1.gameObject.layer) != 0));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.localScale;
                // Rotation is ignored, unlike Unity, whose bounds enclose the rotated box.
                for (Transform p = transform.parent; p != null; p = p.parent) s = new Vector3(s.x * p.localScale.x, s.y * p.localScale.y, s.z * p.localScale.z);
                Vector3 center = transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0);
                return new Bounds(center, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
            }
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        internal static List<Tuple<Collider2D, Collider2D>> touching = new List<Tuple<Collider2D, Collider2D>>();

        static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y;
        }

        /// <summary>One fixed step of contacts: new overlaps enter, lasting ones stay.</summary>
        internal static void Step()
        {
            Collider2D[] all = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToArray();
            List<Tuple<Collider2D, Collider2D>> now = new List<Tuple<Collider2D, Collider2D>>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                    if (all[i].gameObject != all[j].gameObject && Overlap(all[i].bounds, all[j].bounds))
                        now.Add(Tuple.Create(all[i], all[j]));
            List<Tuple<Collider2D, Collider2D>> before = touching;
            touching = now;
            foreach (Tuple<Collider2D, Collider2D> pair in now)
            {
                bool entered = !before.Contains(pair);
                // Pairs are found without checking for a Rigidbody2D, and no OnCollisionStay2D,
                // OnCollisionExit2D or OnTriggerExit2D is ever sent, unlike Unity, which needs a
                // body on one side and sends all three.
                if (pair.Item1.isTrigger || pair.Item2.isTrigger)
                {
                    string message = entered ? "OnTriggerEnter2D" : "OnTriggerStay2D";
                    Tell(pair.Item1, message, pair.Item2);
                    Tell(pair.Item2, message, pair.Item1);
                }
                else if (entered)
                {
                    Tell(pair.Item1, "OnCollisionEnter2D", new Collision2D { collider = pair.Item2 });
                    Tell(pair.Item2, "OnCollisionEnter2D", new Collision2D { collider = pair.Item1 });
                }
            }
        }

        static void Tell(Collider2D to, string message, object arg)
        {
            if (!to || !to.ActiveAndEnabled) return;
            // Disabled scripts get nothing here, unlike Unity, which sends collision and trigger
            // messages to disabled MonoBehaviours too.
            foreach (Component c in to.gameObject.components.ToArray())
                if (c is MonoBehaviour mb && mb.ActiveAndEnabled) Host.Send(mb, message, arg);
        }
    }
}
