// Plain stand-in for Unity's 2D and 3D physics (bodies, colliders, triggers, collisions, raycasts) and the orthographic camera,
// for running the game's scripts without Unity. Shapes are axis-aligned; rotation is ignored.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        internal Vector2 Center { get { Vector3 s = transform.lossyScale; return (Vector2)transform.position + new Vector2(offset.x * s.x, offset.y * s.y); } }
        internal virtual Vector2 HalfSize { get { return Vector2.zero; } }

        internal Rigidbody2D Body
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.gameObject.GetComponent<Rigidbody2D>() is Rigidbody2D rb) return rb;
                return null;
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        internal override Vector2 HalfSize { get { return new Vector2(WorldRadius, WorldRadius); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2 HalfSize { get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2); } }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool useGravity { get; set; } = true;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public Vector3 center { get; set; }
        internal virtual Vector3 Half { get { return Vector3.zero; } }
        internal Vector3 Center { get { return transform.position + center; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 Half { get { Vector3 s = transform.lossyScale; return new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) / 2; } }
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        internal override Vector3 Half { get { Vector3 s = transform.lossyScale; float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); return new Vector3(r, r, r); } }
    }

    public class Collision
    {
        public Vector3 relativeVelocity { get; internal set; }
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider2D, Collider2D)> triggers = new HashSet<(Collider2D, Collider2D)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset()
        {
            triggers.Clear();
            touching.Clear();
            Physics2D.ignored.Clear();
        }

        static IEnumerable<T> Live<T>() where T : Component
        {
            return Host.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().Where(c => !c.destroyed);
        }

        internal static void Step()
        {
            float dt = Time.deltaTime;
            // Unlike Unity, where gravity acts on a dynamic Rigidbody2D by default, a 2D body here
            // moves only by the velocity it was given.
            foreach (Rigidbody2D rb in Live<Rigidbody2D>().ToList()) rb.transform.position += (Vector3)(rb.velocity * dt);
            Step3D(dt);
            List<Collider2D> all = Live<Collider2D>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            Dictionary<Collider2D, Rigidbody2D> body = all.ToDictionary(c => c, c => c.Body);
            foreach (Collider2D a in all.Where(c => body[c] != null))
                foreach (Collider2D b in all)
                {
                    // Pairs of two solid colliders are skipped, so this stub never sends 2D
                    // collision messages and never pushes 2D bodies apart, unlike Unity.
                    if (a == b || (!a.isTrigger && !b.isTrigger) || body[b] == body[a]) continue;
                    if (Physics2D.ignored.Contains((a.gameObject.layer, b.gameObject.layer))) continue;
                    var pair = a.GetHashCode() <= b.GetHashCode() ? (a, b) : (b, a);
                    if (now.Contains(pair) || !Overlap(a, b)) continue;
                    now.Add(pair);
                }
            foreach (var (a, b) in now)
            {
                string message = triggers.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                Notify(a, b, message);
                Notify(b, a, message);
            }
            // Pairs that stopped overlapping are dropped silently: unlike Unity, this stub never
            // sends OnTriggerExit2D.
            triggers = now;
        }

        static void Notify(Collider2D self, Collider2D other, string message)
        {
            if (self.destroyed || other.destroyed || !self.enabled || !self.gameObject.activeInHierarchy) return;
            // As in Unity, the collider's own object hears it, and so does the object of the Rigidbody2D it belongs to.
            GameObject body = self.Body?.gameObject;
            foreach (Component c in self.gameObject.components.Concat(body != self.gameObject && body != null ? body.components : Enumerable.Empty<Component>()).ToList())
                Host.Send(c, message, other);
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
                return (ca.Center - cb.Center).magnitude < ca.WorldRadius + cb.WorldRadius;
            if (a is CircleCollider2D || b is CircleCollider2D)
            {
                CircleCollider2D c = a as CircleCollider2D ?? (CircleCollider2D)b;
                Collider2D box = c == a ? b : a;
                Vector2 d = c.Center - box.Center, h = box.HalfSize;
                var closest = new Vector2(Math.Clamp(d.x, -h.x, h.x), Math.Clamp(d.y, -h.y, h.y));
                return (d - closest).magnitude < c.WorldRadius;
            }
            Vector2 delta = a.Center - b.Center, sum = a.HalfSize + b.HalfSize;
            return Math.Abs(delta.x) < sum.x && Math.Abs(delta.y) < sum.y;
        }

        static void Step3D(float dt)
        {
            List<Collider> colliders = Live<Collider>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (Rigidbody rb in Live<Rigidbody>().ToList())
            {
                Collider own = rb.GetComponent<Collider>();
                // Unlike Unity, a body that overlaps any collider is frozen in place, gravity
                // included, instead of being pushed out, and a new contact zeroes its velocity
                // rather than bouncing or sliding.
                bool resting = colliders.Any(c => c != own && own != null && Overlap(own, c));
                if (!resting)
                {
                    if (rb.useGravity) rb.velocity += gravity * dt;
                    rb.transform.position += rb.velocity * dt;
                }
                if (own == null) continue;
                foreach (Collider other in colliders.Where(c => c != own && Overlap(own, c)))
                {
                    now.Add((own, other));
                    if (touching.Contains((own, other))) continue;
                    var hit = new Collision { relativeVelocity = rb.velocity, collider = other };
                    rb.velocity = Vector3.zero;
                    // Only OnCollisionEnter is sent; Unity also sends OnCollisionStay and
                    // OnCollisionExit, which never happen here.
                    foreach (Component c in own.gameObject.components.ToList()) Host.Send(c, "OnCollisionEnter", hit);
                    var back = new Collision { relativeVelocity = hit.relativeVelocity, collider = own };
                    foreach (Component c in other.gameObject.components.ToList()) Host.Send(c, "OnCollisionEnter", back);
                }
            }
            touching = now;
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 d = a.Center - b.Center, s = a.Half + b.Half;
            // A SphereCollider is tested as a cube whose side is twice its radius, so cube corners
            // overlap where Unity's true sphere test would not.
            return Math.Abs(d.x) < s.x && Math.Abs(d.y) < s.y && Math.Abs(d.z) < s.z;
        }

        public static bool Raycast(Ray ray, float maxDistance, int layerMask)
        {
            foreach (Collider c in Live<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                Vector3 min = c.Center - c.Half, max = c.Center + c.Half;
                // Because enter starts at 0, a ray that starts inside a collider counts as a hit;
                // Unity's Raycast does not report colliders that contain the ray's origin.
                float enter = 0, exit = maxDistance;
                bool hit = true;
                for (int i = 0; i < 3 && hit; i++)
                {
                    float o = i == 0 ? ray.origin.x : i == 1 ? ray.origin.y : ray.origin.z;
                    float d = i == 0 ? ray.direction.x : i == 1 ? ray.direction.y : ray.direction.z;
                    float lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                    if (Math.Abs(d) < 1e-6f)
                    {
                        hit = o >= lo && o <= hi;
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                    hit = enter <= exit;
                }
                if (hit) return true;
            }
            return false;
        }
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();

        // The project's 2D layer collision matrix, which the host sets up as the project settings would.
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            foreach (var pair in new[] { (layer1, layer2), (layer2, layer1) })
                if (ignore) ignored.Add(pair);
                else ignored.Remove(pair);
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;

        public static Camera main
        {
            get
            {
                return Host.Objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
                    .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float h = orthographicSize, w = h * Screen.width / Screen.height;
            // The projection is always orthographic and ignores the camera's rotation; Unity uses
            // a perspective projection for a camera that is not orthographic.
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * w, c.y + (p.y / Screen.height * 2 - 1) * h, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float h = orthographicSize, w = h * Screen.width / Screen.height;
            return new Vector3(((p.x - c.x) / w + 1) * Screen.width / 2, ((p.y - c.y) / h + 1) * Screen.height / 2, p.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward);
        }
    }
}
