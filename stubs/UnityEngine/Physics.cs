// Stand-in for Unity's 2D physics (Box2D): plain axis-aligned bodies with gravity, stopping on
// solid colliders without tunnelling and slowed there by the default friction, the layer-ignore
// matrix and ignored pairs, and the collision and trigger messages sent to both sides. No rotation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyConstraints2D { FreezePositionY = 2, FreezeRotation = 4 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public bool simulated = true;
        public RigidbodyConstraints2D constraints;
        public bool freezeRotation
        {
            get => (constraints & RigidbodyConstraints2D.FreezeRotation) != 0;
            set => constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation;
        }
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        /// <summary>A force applied over one physics step.</summary>
        public void AddForce(Vector2 force) { velocity += force * Time.FrameSeconds / mass; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        /// <summary>
        /// Only a Rigidbody2D on this same GameObject is found here, while Unity's
        /// attachedRigidbody also finds one on a parent.
        /// </summary>
        public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();
        internal virtual Vector2 HalfSize => new Vector2(0.5f, 0.5f);
        internal Vector2 Center => transform.position;
        internal Vector2 Half
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector2 h = HalfSize;
                return new Vector2(Math.Abs(h.x * s.x), Math.Abs(h.y * s.y));
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 HalfSize => size / 2;
    }

    /// <summary>A flat edge from points[0] to points[1], laid out along x.</summary>
    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        internal override Vector2 HalfSize => new Vector2(Math.Abs(points[points.Length - 1].x - points[0].x) / 2, 0);
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public static class Physics2D
    {
        /// <summary>
        /// A single float applied to y in this stub, unlike Unity, where Physics2D.gravity is a
        /// Vector2.
        /// </summary>
        public static float gravity = -9.81f;
        private const float Skin = 0.01f, Friction = 0.4f;
        private static readonly HashSet<int> ignoredLayers = new HashSet<int>();
        private static readonly HashSet<(Collider2D, Collider2D)> ignoredPairs = new HashSet<(Collider2D, Collider2D)>();
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        private static HashSet<(Collider2D, Collider2D)> overlapping = new HashSet<(Collider2D, Collider2D)>();

        private static int LayerKey(int a, int b) => Math.Min(a, b) * 32 + Math.Max(a, b);
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) ignoredLayers.Add(LayerKey(layer1, layer2)); else ignoredLayers.Remove(LayerKey(layer1, layer2));
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignoredLayers.Contains(LayerKey(layer1, layer2));
        private static (Collider2D, Collider2D) Pair(Collider2D a, Collider2D b) =>
            a.GetHashCode() <= b.GetHashCode() ? (a, b) : (b, a);
        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true)
        {
            if (a == null || b == null) return;
            if (ignore) ignoredPairs.Add(Pair(a, b)); else ignoredPairs.Remove(Pair(a, b));
        }
        public static bool GetIgnoreCollision(Collider2D a, Collider2D b) => a != null && b != null && ignoredPairs.Contains(Pair(a, b));

        internal static void Reset() { ignoredLayers.Clear(); ignoredPairs.Clear(); touching.Clear(); overlapping.Clear(); }

        private static bool Live(Collider2D c) => c != null && c.enabled && c.gameObject.activeInHierarchy && (c.attachedRigidbody == null || c.attachedRigidbody.simulated);
        private static bool Interacts(Collider2D a, Collider2D b) =>
            a.attachedRigidbody != b.attachedRigidbody && !GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer) && !GetIgnoreCollision(a, b);

        /// <summary>One step: gravity, moves that stop on solid colliders, then contact messages.</summary>
        internal static void Simulate(float dt)
        {
            var colliders = new List<Collider2D>();
            foreach (GameObject go in Engine.AllObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is Collider2D col && Live(col)) colliders.Add(col);
            if (dt > 0)
            {
                foreach (Collider2D col in colliders)
                {
                    Rigidbody2D body = col.attachedRigidbody;
                    // Only the first Collider2D on the body's GameObject moves and clips the body
                    // here, while Unity uses all of a body's colliders.
                    if (body != null && body.GetComponent<Collider2D>() == col) Move(body, col, colliders, dt);
                }
            }
            var nowTouching = new HashSet<(Collider2D, Collider2D)>();
            var nowOverlapping = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.attachedRigidbody == null && b.attachedRigidbody == null) continue;
                    if (!Interacts(a, b)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    float margin = trigger ? 0 : Skin * 2;
                    if (!Overlap(a, b, margin)) continue;
                    if (trigger) nowOverlapping.Add(Pair(a, b)); else nowTouching.Add(Pair(a, b));
                }
            }
            foreach (var p in nowOverlapping) if (!overlapping.Contains(p)) SendBoth(p, "OnTriggerEnter2D", true);
            foreach (var p in overlapping) if (!nowOverlapping.Contains(p) && !p.Item1.destroyed && !p.Item2.destroyed) SendBoth(p, "OnTriggerExit2D", true);
            foreach (var p in nowTouching) SendBoth(p, touching.Contains(p) ? "OnCollisionStay2D" : "OnCollisionEnter2D", false);
            foreach (var p in touching) if (!nowTouching.Contains(p) && !p.Item1.destroyed && !p.Item2.destroyed) SendBoth(p, "OnCollisionExit2D", false);
            overlapping = nowOverlapping;
            touching = nowTouching;
        }

        private static void SendBoth((Collider2D a, Collider2D b) p, string message, bool trigger)
        {
            Deliver(p.a, p.b, message, trigger);
            Deliver(p.b, p.a, message, trigger);
        }

        private static void Deliver(Collider2D self, Collider2D other, string message, bool trigger)
        {
            if (self.destroyed || other.destroyed) return;
            object arg = trigger ? (object)other : new Collision2D { collider = other, };
            foreach (Component c in self.gameObject.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken) Engine.Send(mb, message, arg);
        }

        private static bool Overlap(Collider2D a, Collider2D b, float margin)
        {
            Vector2 ca = a.Center, cb = b.Center, ha = a.Half, hb = b.Half;
            return Math.Abs(ca.x - cb.x) < ha.x + hb.x + margin && Math.Abs(ca.y - cb.y) <= ha.y + hb.y + margin;
        }

        private static void Move(Rigidbody2D body, Collider2D col, List<Collider2D> colliders, float dt)
        {
            if (!body.simulated) return;
            body.velocity.y += gravity * body.gravityScale * dt;
            if ((body.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) body.velocity.y = 0;
            Vector2 step = body.velocity * dt;
            Transform t = body.transform;
            if (col.isTrigger) { t.position += (Vector3)step; return; }
            // y first, then x, each clipped by the solid colliders it would cross.
            float fall = body.velocity.y;
            t.position += new Vector3(0, Clip(col, colliders, step.y, true, ref body.velocity.y), 0);
            // Friction of Unity's default material (0.4): a body stopped from below loses sideways
            // up to 0.4 of the speed the stop took from it.
            if (fall < 0 && body.velocity.y == 0)
                body.velocity.x -= Math.Sign(body.velocity.x) * Math.Min(Math.Abs(body.velocity.x), Friction * -fall);
            t.position += new Vector3(Clip(col, colliders, body.velocity.x * dt, false, ref body.velocity.x), 0, 0);
        }

        /// <summary>Shortens a move along one axis so it stops at the first static solid collider in its way.</summary>
        private static float Clip(Collider2D col, List<Collider2D> colliders, float d, bool vertical, ref float velocity)
        {
            Vector2 c = col.Center, h = col.Half;
            foreach (Collider2D o in colliders)
            {
                // Only colliders with no Rigidbody2D block a move here, so two bodies pass through
                // each other, while Unity also pushes dynamic bodies apart.
                if (o == col || o.isTrigger || !Interacts(col, o) || o.attachedRigidbody != null) continue;
                Vector2 oc = o.Center, oh = o.Half;
                bool apart = vertical ? Math.Abs(c.x - oc.x) >= h.x + oh.x : Math.Abs(c.y - oc.y) >= h.y + oh.y || oh.y == 0;
                if (apart) continue;
                float low = vertical ? c.y - h.y : c.x - h.x, high = vertical ? c.y + h.y : c.x + h.x;
                float otherLow = vertical ? oc.y - oh.y : oc.x - oh.x, otherHigh = vertical ? oc.y + oh.y : oc.x + oh.x;
                if (d < 0 && low >= otherHigh - Skin && low + d < otherHigh)
                {
                    d = Math.Min(0, otherHigh - low);
                    velocity = 0;
                }
                else if (d > 0 && high <= otherLow + Skin && high + d > otherLow)
                {
                    d = Math.Max(0, otherLow - high);
                    velocity = 0;
                }
            }
            return d;
        }
    }
}
