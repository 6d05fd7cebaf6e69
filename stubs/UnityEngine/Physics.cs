// Stand-in for the Unity engine: plain 2D physics. Bodies fall and move, colliders are axis-aligned
// boxes, dynamic bodies are pushed out of solid colliders and rub on those they rest on, and
// trigger and collision messages go out when two colliders start to overlap.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public struct ContactPoint2D { public Collider2D collider; }

    public class Collision2D { public GameObject gameObject; public Collider2D collider; }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1, mass = 1, angularVelocity;
        public bool simulated = true, isKinematic;
        [System.NonSerialized] internal readonly List<Collider2D> contacts = new List<Collider2D>();

        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }

        /// <summary>Force acts over one fixed step; Impulse changes the velocity at once.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += force * ((mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1) / mass);
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            // Unity divides torque by the body's rotational inertia, not its mass, and turns the
            // body by angularVelocity; Step here never applies angularVelocity.
            angularVelocity += torque * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1) / mass;
        }

        /// <summary>Fills list with the colliders touched in the last step; returns how many.</summary>
        public int GetContacts(ContactPoint2D[] list)
        {
            int n = System.Math.Min(list.Length, contacts.Count);
            for (int i = 0; i < n; i++) list[i] = new ContactPoint2D { collider = contacts[i] };
            return n;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        internal virtual Vector2 Extent => new Vector2();

        /// <summary>World box: centre and half size.</summary>
        internal (Vector2 c, Vector2 h) Box()
        {
            Vector3 s = transform.lossyScale;
            Vector2 e = Extent;
            // Every collider, circles and capsules too, is treated as an axis-aligned box that
            // ignores the object's rotation, unlike Unity's shapes.
            return (transform.TransformPoint(offset), new Vector2(Mathf.Abs(e.x * s.x) / 2, Mathf.Abs(e.y * s.y) / 2));
        }
    }

    public class BoxCollider2D : Collider2D { public Vector2 size = new Vector2(1, 1); internal override Vector2 Extent => size; }
    public class CapsuleCollider2D : Collider2D { public Vector2 size = new Vector2(0.5f, 1); internal override Vector2 Extent => size; }
    public class CircleCollider2D : Collider2D { public float radius = 0.5f; internal override Vector2 Extent => new Vector2(radius * 2, radius * 2); }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        const float Skin = 0.001f, Friction = 0.4f;
        internal static readonly HashSet<(Collider2D, Collider2D)> sTouching = new HashSet<(Collider2D, Collider2D)>();

        static bool Dynamic(Rigidbody2D rb) => rb != null && rb.simulated && !rb.isKinematic;

        internal static void Step(float dt)
        {
            foreach (Rigidbody2D rb in Host.All<Rigidbody2D>().Where(r => r.simulated))
            {
                rb.contacts.Clear();
                if (!rb.isKinematic) rb.velocity += gravity * (rb.gravityScale * dt);
                if (rb.velocity.sqrMagnitude > 0) rb.position += rb.velocity * dt;
            }
            var colliders = Host.All<Collider2D>().Select(c => (c, rb: c.attachedRigidbody)).Where(p => p.c.enabled && (p.rb == null || p.rb.simulated)).ToList();
            foreach (var (c, rb) in colliders.Where(p => !p.c.isTrigger && Dynamic(p.rb)))
            {
                bool resting = false;
                // Only non-dynamic colliders push a body out, so two dynamic bodies pass through
                // each other, which Unity would keep apart.
                foreach (var (o, orb) in colliders.Where(p => !p.c.isTrigger && !Dynamic(p.rb)))
                    resting |= PushOut(c, rb, o);
                if (!resting) continue;
                // Friction of two colliders with no physics material: a body resting on top of a
                // solid collider loses horizontal speed, down to 0 and never past it.
                float vx = rb.velocity.x, slow = Mathf.Min(Mathf.Abs(vx), Friction * -gravity.y * rb.gravityScale * dt);
                rb.velocity = new Vector2(vx - (vx > 0 ? slow : -slow), rb.velocity.y);
            }
            var boxes = colliders.Select(p => p.c.Box()).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var (a, ra) = colliders[i];
                    var (b, rbb) = colliders[j];
                    if ((ra == null && rbb == null) || ra == rbb || Depth(boxes[i], boxes[j]).Min() < -Skin) continue;
                    now.Add((a, b));
                    if (!sTouching.Contains((a, b))) Enter(a, ra, b, rbb);
                }
            sTouching.Clear();
            sTouching.UnionWith(now);
        }

        /// <summary>How deep two boxes overlap on each axis; negative when apart.</summary>
        static float[] Depth((Vector2 c, Vector2 h) a, (Vector2 c, Vector2 h) b) =>
            new[] { a.h.x + b.h.x - Mathf.Abs(a.c.x - b.c.x), a.h.y + b.h.y - Mathf.Abs(a.c.y - b.c.y) };

        /// <summary>Pushes the body out of other; true when it rests on top of other.</summary>
        static bool PushOut(Collider2D c, Rigidbody2D rb, Collider2D other)
        {
            var (box, otherBox) = (c.Box(), other.Box());
            float[] d = Depth(box, otherBox);
            if (Mathf.Min(d[0], d[1]) < -Skin) return false;
            rb.contacts.Add(other);
            if (d[0] <= 0 || d[1] <= 0) return false;
            Vector2 delta = box.c - otherBox.c;
            if (d[0] < d[1])
            {
                float sign = delta.x >= 0 ? 1 : -1;
                rb.position += new Vector2(d[0] * sign, 0);
                if (rb.velocity.x * sign < 0) rb.velocity = new Vector2(0, rb.velocity.y);
            }
            else
            {
                float sign = delta.y >= 0 ? 1 : -1;
                rb.position += new Vector2(0, d[1] * sign);
                if (rb.velocity.y * sign < 0) rb.velocity = new Vector2(rb.velocity.x, 0);
                return sign > 0;
            }
            return false;
        }

        static void Enter(Collider2D a, Rigidbody2D ra, Collider2D b, Rigidbody2D rb)
        {
            if (a.isTrigger || b.isTrigger)
            {
                Tell(a, ra, "OnTriggerEnter2D", b);
                Tell(b, rb, "OnTriggerEnter2D", a);
            }
            else
            {
                Tell(a, ra, "OnCollisionEnter2D", new Collision2D { collider = b, gameObject = rb != null ? rb.gameObject : b.gameObject });
                Tell(b, rb, "OnCollisionEnter2D", new Collision2D { collider = a, gameObject = ra != null ? ra.gameObject : a.gameObject });
            }
        }

        static void Tell(Collider2D c, Rigidbody2D rb, string message, object arg)
        {
            if (c.destroyed || c.gameObject.marked) return;
            Host.Send(c.gameObject, message, arg);
            if (rb != null && rb.gameObject != c.gameObject) Host.Send(rb.gameObject, message, arg);
        }
    }
}
