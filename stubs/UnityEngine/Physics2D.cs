// Stand-in for the engine's 2D physics: Rigidbody2D, Collider2D (box, circle), Collision2D,
// ContactFilter2D, RaycastHit2D, ColliderDistance2D and the Physics2D queries.
// Plain model: every collider is its world axis-aligned bounding box (transform position +
// offset, size scaled by lossyScale; a circle by its bounds). After each fixed step a body
// falls by gravity (0, -9.81) x gravityScale, is moved out the short way of each solid collider
// it already overlaps, moves by its velocity one axis at a time and stops
// against the solid colliders of other objects (the velocity into the contact is zeroed); then
// the trigger and collision messages (Enter/Stay/Exit) go to both sides' scripts, and to the
// rigidbody's object when the collider sits on a child. A contact needs a Rigidbody2D on at
// least one side. Raycasts and overlaps test the same boxes with the layer mask (triggers hit);
// a ray that runs along a box's face, within the skin of it (as from a body resting on it), misses it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        static Rigidbody2D() => Physics2D.Hook();
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float angularVelocity { get; set; }
        public Vector2 position => transform.position;
        // The body's angle in degrees from its right vector, in [-180, 180).
        public float rotation
        {
            get
            {
                var r = transform.right;
                float a = (float)Math.Round(Math.Atan2(r.y, r.x) * 180.0 / Math.PI, 3);
                return a >= 180f ? a - 360f : a;
            }
        }
        public void SetRotation(Quaternion angle) => transform.rotation = angle;
        public bool IsTouchingLayers(int layerMask)
        {
            foreach (var c in Physics2D.Active())
                if (c.attachedRigidbody == this && c.IsTouchingLayers(layerMask)) return true;
            return false;
        }
    }

    public class Collider2D : Behaviour
    {
        // Each collider, clones included, keys its own contacts.
        [NonSerialized] internal readonly int m_Id = Physics2D.NextId();

        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        internal virtual Vector2 LocalSize => Vector2.one;
        internal Rigidbody2D attachedRigidbody => gameObject.GetComponentInParent<Rigidbody2D>(true);
        internal bool Live => this && enabled && gameObject.activeInHierarchy;

        public Bounds bounds
        {
            get
            {
                var t = transform;
                Vector3 s = t.lossyScale, r = t.right, u = t.up;
                Vector2 o = offset, ls = LocalSize;
                float ox = o.x * s.x, oy = o.y * s.y, hx = Math.Abs(ls.x * s.x) / 2f, hy = Math.Abs(ls.y * s.y) / 2f;
                var c = t.position + r * ox + u * oy;
                float ex = Math.Abs(r.x) * hx + Math.Abs(u.x) * hy, ey = Math.Abs(r.y) * hx + Math.Abs(u.y) * hy;
                return new Bounds(new Vector3(c.x, c.y, t.position.z), new Vector3(ex * 2f, ey * 2f, 0f));
            }
        }

        public Vector2 ClosestPoint(Vector2 position)
        {
            var b = bounds;
            return new Vector2(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y));
        }
        public bool OverlapPoint(Vector2 point)
        {
            var b = bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }
        /// <summary>
        /// Computed from the current boxes at call time, so a contact shows at once after a move.
        /// Unity answers IsTouching and IsTouchingLayers from the contacts of the last physics
        /// step.
        /// </summary>
        public bool IsTouching(Collider2D collider) => collider != null && collider.Live && Live && Physics2D.CanContact(this, collider) && Physics2D.Touch(bounds, collider.bounds);
        public bool IsTouchingLayers(int layerMask)
        {
            if (!Live) return false;
            foreach (var c in Physics2D.Active())
                if (c != this && (layerMask & (1 << c.gameObject.layer)) != 0 && Physics2D.CanContact(this, c) && Physics2D.Touch(bounds, c.bounds)) return true;
            return false;
        }
        public int OverlapCollider(ContactFilter2D contactFilter, List<Collider2D> results)
        {
            results.Clear();
            if (!Live) return 0;
            foreach (var c in Physics2D.Active())
                if (c != this && (c.attachedRigidbody == null || c.attachedRigidbody != attachedRigidbody) && contactFilter.Accepts(c) && Physics2D.Touch(bounds, c.bounds)) results.Add(c);
            return results.Count;
        }
        public ColliderDistance2D Distance(Collider2D collider)
        {
            Bounds a = bounds, b = collider.bounds;
            float dx = Math.Max(a.min.x - b.max.x, b.min.x - a.max.x), dy = Math.Max(a.min.y - b.max.y, b.min.y - a.max.y);
            float d = dx > 0f && dy > 0f ? (float)Math.Sqrt(dx * dx + dy * dy) : Math.Max(dx, dy);
            return new ColliderDistance2D { distance = d };
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2 LocalSize => size;
    }

    // A circle of the engine's default radius 0.5, as its bounds.
    public sealed class CircleCollider2D : Collider2D { }

    public class Collision2D
    {
        internal Collider2D m_Collider;
        public Collider2D collider => m_Collider;
        public GameObject gameObject => m_Collider.attachedRigidbody != null ? m_Collider.attachedRigidbody.gameObject : m_Collider.gameObject;
    }

    /// <summary>
    /// Only distance is kept here, taken from the bounding boxes. The engine's ColliderDistance2D
    /// also carries pointA, pointB, normal, isOverlapped and isValid, measured on the true shapes.
    /// </summary>
    public struct ColliderDistance2D
    {
        public float distance { get; internal set; }
    }

    // With no layer mask set, the filter takes every layer.
    public struct ContactFilter2D
    {
        public LayerMask layerMask;
        public void SetLayerMask(LayerMask layerMask) => this.layerMask = layerMask;
        /// <summary>
        /// A zero mask takes every layer even after SetLayerMask. In Unity, SetLayerMask also turns
        /// on useLayerMask, after which an empty mask accepts no layer. The engine filter's
        /// trigger, depth and normal-angle settings do not exist here.
        /// </summary>
        internal bool Accepts(Collider2D c) => layerMask.value == 0 || (layerMask.value & (1 << c.gameObject.layer)) != 0;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        const float Skin = 0.001f;
        static readonly Vector2 s_Gravity = new Vector2(0f, -9.81f);
        static readonly bool[,] s_Ignore = new bool[32, 32];
        static readonly Dictionary<long, Contact> s_Contacts = new Dictionary<long, Contact>();

        static int s_NextId;

        class Contact { public Collider2D a, b; public bool trigger; }

        static Physics2D()
        {
            Engine.FixedStepEnd += () => Simulate(Time.fixedDeltaTime);
            Engine.ResetHook += () => { Array.Clear(s_Ignore); s_Contacts.Clear(); };
        }
        internal static void Hook() { }
        internal static int NextId() => ++s_NextId;

        // Not called by src/: the project's layer collision matrix, for the host and tests to set.
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { s_Ignore[layer1, layer2] = ignore; s_Ignore[layer2, layer1] = ignore; }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hits = Cast(origin, direction, distance, layerMask);
            return hits.Count > 0 ? hits[0] : default;
        }
        /// <summary>
        /// minDepth and maxDepth are ignored. Unity keeps only colliders whose z lies between them.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth) => Raycast(origin, direction, distance, layerMask);
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask) => Cast(origin, direction, distance, layerMask).ToArray();

        /// <summary>
        /// angle is ignored, so the box stays axis-aligned. Unity rotates the box by angle degrees.
        /// </summary>
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask)
        {
            var box = new Bounds(point, size);
            foreach (var c in Active()) if ((layerMask & (1 << c.gameObject.layer)) != 0 && Overlap(box, c.bounds)) return c;
            return null;
        }
        /// <summary>
        /// angle is ignored here too, as in the overload above.
        /// </summary>
        public static int OverlapBox(Vector2 point, Vector2 size, float angle, ContactFilter2D contactFilter, List<Collider2D> results)
        {
            results.Clear();
            var box = new Bounds(point, size);
            foreach (var c in Active()) if (contactFilter.Accepts(c) && Overlap(box, c.bounds)) results.Add(c);
            return results.Count;
        }

        public static bool IsTouchingLayers(Collider2D collider, int layerMask) => collider.IsTouchingLayers(layerMask);

        static List<RaycastHit2D> Cast(Vector2 o, Vector2 d, float max, int mask)
        {
            var hits = new List<RaycastHit2D>();
            d = d.normalized;
            foreach (var c in Active())
            {
                if ((mask & (1 << c.gameObject.layer)) == 0) continue;
                var b = c.bounds;
                float tmin = 0f, tmax = max;
                if (!Slab(o.x, d.x, b.min.x, b.max.x, ref tmin, ref tmax) || !Slab(o.y, d.y, b.min.y, b.max.y, ref tmin, ref tmax)) continue;
                hits.Add(new RaycastHit2D { collider = c, distance = tmin, point = o + d * tmin });
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }
        static bool Slab(float o, float d, float min, float max, ref float tmin, ref float tmax)
        {
            if (Math.Abs(d) < 1e-8f) return o > min + Skin && o < max - Skin;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            if (t1 > t2) (t1, t2) = (t2, t1);
            tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
            return tmin <= tmax;
        }

        internal static List<Collider2D> Active()
        {
            var list = new List<Collider2D>();
            foreach (var c in Object.FindObjectsOfType<Collider2D>()) if (c.Live) list.Add(c);
            return list;
        }
        internal static bool Overlap(Bounds a, Bounds b) =>
            a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;
        internal static bool Touch(Bounds a, Bounds b) =>
            a.min.x <= b.max.x + Skin && b.min.x <= a.max.x + Skin && a.min.y <= b.max.y + Skin && b.min.y <= a.max.y + Skin;
        // Two colliders make contacts when they are on different bodies, one of them has a body,
        // and their layers collide.
        internal static bool CanContact(Collider2D a, Collider2D b) => CanContact(a.attachedRigidbody, b.attachedRigidbody, a.gameObject.layer, b.gameObject.layer);
        static bool CanContact(Rigidbody2D ra, Rigidbody2D rb, int la, int lb) => (ra != null || rb != null) && ra != rb && !s_Ignore[la, lb];

        // Runs after each fixed step's FixedUpdate.
        static void Simulate(float dt)
        {
            var colliders = Active();
            var bodies = colliders.ConvertAll(c => c.attachedRigidbody);
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (!body) continue;
                body.velocity += s_Gravity * body.gravityScale * dt;
                if (body.angularVelocity != 0f) body.SetRotation(Quaternion.Euler(0f, 0f, body.rotation + body.angularVelocity * dt));
                var own = new List<Collider2D>();
                var others = new List<Collider2D>();
                for (int i = 0; i < colliders.Count; i++)
                    if (!colliders[i].isTrigger) (bodies[i] == body ? own : others).Add(colliders[i]);
                // A solid collider that already overlaps another is first moved out the short way.
                foreach (var c in own)
                    foreach (var o in others)
                    {
                        if (s_Ignore[c.gameObject.layer, o.gameObject.layer]) continue;
                        Bounds a = c.bounds, b = o.bounds;
                        float left = b.min.x - a.max.x, right = b.max.x - a.min.x, down = b.min.y - a.max.y, up = b.max.y - a.min.y;
                        if (left >= -Skin || right <= Skin || down >= -Skin || up <= Skin) continue;
                        float dx = -left < right ? left : right, dy = -down < up ? down : up;
                        var p = body.transform.position;
                        body.transform.position = Math.Abs(dx) < Math.Abs(dy) ? new Vector3(p.x + dx, p.y, p.z) : new Vector3(p.x, p.y + dy, p.z);
                    }
                var v = body.velocity;
                for (int axis = 0; axis < 2; axis++)
                {
                    bool x = axis == 0;
                    float delta = (x ? v.x : v.y) * dt;
                    if (delta == 0f) continue;
                    bool hit = false;
                    foreach (var c in own)
                    {
                        var a = c.bounds;
                        foreach (var o in others)
                        {
                            if (s_Ignore[c.gameObject.layer, o.gameObject.layer]) continue;
                            var b = o.bounds;
                            // Only what overlaps on the other axis is in the way.
                            if (x ? !(a.min.y < b.max.y - Skin && b.min.y < a.max.y - Skin) : !(a.min.x < b.max.x - Skin && b.min.x < a.max.x - Skin)) continue;
                            float gap = delta > 0f ? (x ? b.min.x - a.max.x : b.min.y - a.max.y) : (x ? b.max.x - a.min.x : b.max.y - a.min.y);
                            if (delta > 0f ? gap < -Skin || gap > delta : gap > Skin || gap < delta) continue;
                            delta = delta > 0f ? Math.Max(gap, 0f) : Math.Min(gap, 0f);
                            hit = true;
                        }
                    }
                    var p = body.transform.position;
                    body.transform.position = x ? new Vector3(p.x + delta, p.y, p.z) : new Vector3(p.x, p.y + delta, p.z);
                    if (hit) v = x ? new Vector2(0f, v.y) : new Vector2(v.x, 0f);
                }
                body.velocity = v;
            }
            Dispatch(Active());
        }

        // Compares this step's contacts with the last step's and sends Enter, Stay and Exit.
        static void Dispatch(List<Collider2D> colliders)
        {
            int n = colliders.Count;
            var bounds = new Bounds[n];
            var bodies = new Rigidbody2D[n];
            for (int i = 0; i < n; i++) { bounds[i] = colliders[i].bounds; bodies[i] = colliders[i].attachedRigidbody; }
            var now = new Dictionary<long, Contact>();
            for (int i = 0; i < n; i++)
                for (int j = i + 1; j < n; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (!CanContact(bodies[i], bodies[j], a.gameObject.layer, b.gameObject.layer) || !Touch(bounds[i], bounds[j])) continue;
                    if (a.m_Id > b.m_Id) (a, b) = (b, a);
                    now[((long)a.m_Id << 32) | (uint)b.m_Id] = new Contact { a = a, b = b, trigger = a.isTrigger || b.isTrigger };
                }
            foreach (var kv in now)
                Send(kv.Value, s_Contacts.TryGetValue(kv.Key, out var old) && old.trigger == kv.Value.trigger ? "Stay2D" : "Enter2D");
            foreach (var kv in s_Contacts)
                if (!now.TryGetValue(kv.Key, out var cur) || cur.trigger != kv.Value.trigger) Send(kv.Value, "Exit2D");
            s_Contacts.Clear();
            foreach (var kv in now) s_Contacts[kv.Key] = kv.Value;
        }

        static void Send(Contact c, string suffix)
        {
            Send(c.a, c.b, c.trigger, suffix);
            Send(c.b, c.a, c.trigger, suffix);
        }
        static void Send(Collider2D self, Collider2D other, bool trigger, string suffix)
        {
            if (!self) return;
            object arg = trigger ? other : new Collision2D { m_Collider = other };
            string name = (trigger ? "OnTrigger" : "OnCollision") + suffix;
            var go = self.gameObject;
            if (go.activeInHierarchy) go.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != go && body.gameObject.activeInHierarchy)
                body.gameObject.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
