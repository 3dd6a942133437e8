// A plain stand-in for the Unity engine, written from what src/ calls: 2D physics enough for
// bodies to fall, land, move and touch. It is not a physics engine: boxes don't turn, push or
// bounce, and a body only stops when it comes down onto a collider that has no body.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        internal float angularVelocity;

        // A force over one fixed step, on a mass of 1.
        public void AddForce(Vector2 force) => velocity = velocity + force * Engine.Step;
        public void AddTorque(float torque) => angularVelocity += torque * Engine.Step * 180 / MathF.PI;
    }

    // A box of size around its object's position.
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 size = new Vector2(1, 1);

        internal Rigidbody2D body => GetComponent<Rigidbody2D>();

        internal bool Overlaps(Collider2D other)
        {
            Vector2 a = transform.position, b = other.transform.position;
            return Math.Abs(a.x - b.x) * 2 < size.x + other.size.x && Math.Abs(a.y - b.y) * 2 < size.y + other.size.y;
        }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        static readonly bool[,] ignored = new bool[32, 32];
        internal static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        // The layer matrix, set by the start as a project's physics settings would.
        public static void IgnoreLayerCollision(int layer1, int layer2) => ignored[layer1, layer2] = ignored[layer2, layer1] = true;

        static List<Collider2D> Colliders() =>
            Engine.Live().SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();

        // The first enabled collider on a layer in the mask along the segment.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = new RaycastHit2D();
            var nearest = float.MaxValue;
            foreach (var c in Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                Vector2 centre = c.transform.position;
                float enter = 0, exit = 1;
                if (!Slab(origin.x, direction.x * distance, centre.x, c.size.x, ref enter, ref exit)
                    || !Slab(origin.y, direction.y * distance, centre.y, c.size.y, ref enter, ref exit)
                    || enter >= nearest) continue;
                nearest = enter;
                hit.collider = c;
            }
            return hit;
        }

        static bool Slab(float origin, float span, float centre, float size, ref float enter, ref float exit)
        {
            float low = centre - size / 2, high = centre + size / 2;
            if (Math.Abs(span) < 1e-9f) return origin >= low && origin <= high;
            float t1 = (low - origin) / span, t2 = (high - origin) / span;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return enter <= exit;
        }

        // One fixed step, after every script's FixedUpdate: gravity and moves, then the pairs that
        // begin to overlap get their message, then bodies that came down onto the ground land.
        internal static void Simulate()
        {
            var bodies = Engine.Live().SelectMany(g => g.components.OfType<Rigidbody2D>()).ToList();
            var heights = new Dictionary<Rigidbody2D, float>();
            foreach (var body in bodies)
            {
                heights[body] = body.transform.position.y;
                body.velocity.y += -9.81f * body.gravityScale * Engine.Step;
                body.transform.position = body.transform.position + (Vector3)body.velocity * Engine.Step;
                body.transform.eulerAngles.z += body.angularVelocity * Engine.Step;
            }
            var colliders = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (var i = 0; i < colliders.Count; i++)
                for (var j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.body == null && b.body == null || ignored[a.gameObject.layer, b.gameObject.layer] || !a.Overlaps(b)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        Tell(a, "OnTriggerEnter2D", b);
                        Tell(b, "OnTriggerEnter2D", a);
                    }
                    else
                    {
                        Tell(a, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
                        Tell(b, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
                    }
                }
            touching.Clear();
            touching.UnionWith(now);
            foreach (var (a, b) in now)
            {
                Land(a, b, heights);
                Land(b, a, heights);
            }
        }

        static void Tell(Collider2D to, string message, object about)
        {
            foreach (var script in to.gameObject.components.OfType<MonoBehaviour>().ToList())
                Engine.Send(script, message, about);
        }

        static void Land(Collider2D mover, Collider2D ground, Dictionary<Rigidbody2D, float> before)
        {
            var body = mover.body;
            if (body == null || ground.body != null || mover.isTrigger || ground.isTrigger || body.velocity.y > 0
                || !before.TryGetValue(body, out var height)) return;
            var top = ground.transform.position.y + ground.size.y / 2;
            if (height - mover.size.y / 2 < top - 1e-4f) return;
            var position = body.transform.position;
            position.y = top + mover.size.y / 2;
            body.transform.position = position;
            body.velocity.y = 0;
        }
    }
}
