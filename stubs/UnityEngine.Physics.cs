// Stand-in for Unity's physics engine, reduced to what the scripts rely on: rigidbodies integrated with
// gravity and drag in Physics.Simulate (called by the frame loop after FixedUpdate); colliders are
// world axis-aligned boxes; bodies rest on the ground (y = 0) or on the top of a collider below them;
// overlaps raise OnTrigger*/OnCollision* messages and solid overlaps push the bodies apart; rays are
// tested against the boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Simulate works in two passes over world boxes that Gather builds once per step. First, each
    /// body gets gravity, drag and spin, is moved, and is lifted onto its support; Move rebuilds
    /// that body's boxes so later bodies and the pair pass see where it now is. Second, a sweep
    /// along x finds overlapping pairs, and Resolve separates the solid ones in proportion to
    /// inverse mass. Each pair's key, built from the two pairIds, is looked up in the previous
    /// step's contacts to choose Enter or Stay; a pair that is gone gets Exit only while both
    /// colliders are still live. All messages run after contacts is replaced, so handlers see the
    /// settled positions.
    /// </summary>
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;                 // radians per second, world space
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        internal Vector3 moving;                        // velocity of this step before any contact stopped it

        internal bool Dynamic
        {
            get { return !isKinematic; }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal int pairId;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        public Bounds bounds
        {
            get
            {
                Vector3 min, max;
                GetBox(out min, out max);
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        internal virtual Vector3 LocalCenter
        {
            get { return Vector3.zero; }
        }

        internal virtual Vector3 LocalSize
        {
            get { return Vector3.one; }
        }

        // World axis-aligned box of the local box (center, size) turned and scaled by the transform.
        internal void GetBox(out Vector3 min, out Vector3 max)
        {
            Transform t = transform;
            Vector3 s = t.lossyScale, size = LocalSize, c = t.TransformPoint(LocalCenter);
            Quaternion r = t.rotation;
            Vector3 ax = r * new Vector3(size.x * s.x * 0.5f, 0f, 0f);
            Vector3 ay = r * new Vector3(0f, size.y * s.y * 0.5f, 0f);
            Vector3 az = r * new Vector3(0f, 0f, size.z * s.z * 0.5f);
            Vector3 e = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            min = c - e;
            max = c + e;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Vector3 LocalCenter
        {
            get { return center; }
        }

        internal override Vector3 LocalSize
        {
            get { return size; }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Vector3 LocalCenter
        {
            get { return center; }
        }

        internal override Vector3 LocalSize
        {
            get { return Vector3.one * (2f * radius); }
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;                       // 0 x, 1 y, 2 z

        internal override Vector3 LocalCenter
        {
            get { return center; }
        }

        internal override Vector3 LocalSize
        {
            get
            {
                float d = 2f * radius, h = Math.Max(height, d);
                return new Vector3(direction == 0 ? h : d, direction == 1 ? h : d, direction == 2 ? h : d);
            }
        }
    }

    // No meshes here: the host gives the mesh's bounds as center and size.
    public class MeshCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public bool convex;

        internal override Vector3 LocalCenter
        {
            get { return center; }
        }

        internal override Vector3 LocalSize
        {
            get { return size; }
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;                          // points out of the other collider
        public Collider thisCollider;
        public Collider otherCollider;
    }

    // What one side of a contact is told about the other side.
    public class Collision
    {
        public Collider collider;
        public Rigidbody rigidbody;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;     // all but Ignore Raycast (layer 2)
        static readonly Vector3 Gravity = new Vector3(0f, -9.81f, 0f);
        const float Touch = 0.01f;                      // a gap this small still counts as contact
        /// <summary>
        /// Two dynamic bodies always rebound at 0.3 here, with no physic materials, unlike Unity,
        /// whose default material has a bounciness of 0 and so gives no rebound.
        /// </summary>
        const float Bounce = 0.3f;                      // restitution between two bodies; none against fixed colliders

        class Box
        {
            public Collider c;
            public Rigidbody rb;
            public Vector3 min, max;
        }

        class Contact
        {
            public Collider a, b;
            public bool trigger;
        }

        static Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();
        static int lastPairId;

        static Physics()
        {
            Engine.Resetting += () => contacts.Clear();
        }

        // Enabled colliders of live active objects, with their boxes; bodies too when asked.
        static List<Box> Gather(List<Rigidbody> bodies)
        {
            List<Box> boxes = new List<Box>();
            foreach (GameObject go in Engine.Objects)
            {
                if (go == null || !go.activeInHierarchy) continue;
                if (bodies != null)
                {
                    Rigidbody rb = go.GetComponent<Rigidbody>();
                    if (rb != null) bodies.Add(rb);
                }
                foreach (Component comp in go.comps)
                {
                    Collider c = comp as Collider;
                    if ((object)c == null || !c.enabled) continue;
                    Box b = new Box { c = c, rb = c.attachedRigidbody };
                    c.GetBox(out b.min, out b.max);
                    boxes.Add(b);
                }
            }
            return boxes;
        }

        public static void Simulate(float step)
        {
            List<Rigidbody> bodies = new List<Rigidbody>();
            List<Box> boxes = Gather(bodies);
            foreach (Rigidbody rb in bodies)
            {
                float before = Bottom(rb, boxes);
                if (rb.Dynamic)
                {
                    Vector3 v = (rb.useGravity ? rb.velocity + Gravity * step : rb.velocity) * (1f / (1f + rb.drag * step));
                    Vector3 w = rb.angularVelocity * (1f / (1f + rb.angularDrag * step));
                    rb.velocity = Freeze(v, rb.constraints, 2);
                    rb.angularVelocity = w = Freeze(w, rb.constraints, 16);
                    if (w.sqrMagnitude > 0f)
                        rb.transform.rotation = Quaternion.AngleAxis(w.magnitude * step * Mathf.Rad2Deg, w.normalized) * rb.transform.rotation;
                    Move(rb, rb.velocity * step, boxes);
                }
                rb.moving = rb.velocity;
                float support = Support(rb, boxes, before), bottom = Bottom(rb, boxes);
                if (rb.Dynamic && bottom < support)
                {
                    Move(rb, new Vector3(0f, support - bottom, 0f), boxes);
                    if (rb.velocity.y < 0f) rb.velocity.y = 0f;
                }
            }

            List<Action> messages = new List<Action>();
            Dictionary<long, Contact> now = new Dictionary<long, Contact>();
            boxes.Sort((p, q) => p.min.x.CompareTo(q.min.x));   // sweep along x: only boxes whose x ranges meet
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count && boxes[j].min.x <= boxes[i].max.x + Touch; j++)
                {
                    Box a = boxes[i], b = boxes[j];
                    if ((a.rb != null && ReferenceEquals(a.rb, b.rb)) || ReferenceEquals(a.c.gameObject, b.c.gameObject)) continue;
                    bool trigger = a.c.isTrigger || b.c.isTrigger;
                    // A pair with a trigger is kept even when neither side has a Rigidbody, so two
                    // colliders without bodies still raise trigger messages here, unlike Unity,
                    // which raises them only when at least one side has a Rigidbody.
                    if (!trigger && !(a.rb != null && a.rb.Dynamic) && !(b.rb != null && b.rb.Dynamic)) continue;
                    if (!Overlap(a, b)) continue;
                    long key = Key(a.c, b.c);
                    Contact old;
                    bool enter = !contacts.TryGetValue(key, out old) || old.trigger != trigger;
                    now[key] = new Contact { a = a.c, b = b.c, trigger = trigger };
                    if (trigger)
                    {
                        string name = enter ? "OnTriggerEnter" : "OnTriggerStay";
                        messages.Add(() => Send(a.c, name, b.c));
                        messages.Add(() => Send(b.c, name, a.c));
                    }
                    else
                    {
                        Collision ca, cb;
                        Resolve(a, b, boxes, out ca, out cb);
                        string name = enter ? "OnCollisionEnter" : "OnCollisionStay";
                        messages.Add(() => Send(a.c, name, ca));
                        messages.Add(() => Send(b.c, name, cb));
                    }
                }
            }
            foreach (KeyValuePair<long, Contact> p in contacts)
            {
                Contact c = p.Value;
                if (now.ContainsKey(p.Key) || !Live(c.a) || !Live(c.b)) continue;
                if (c.trigger)
                {
                    messages.Add(() => Send(c.a, "OnTriggerExit", c.b));
                    messages.Add(() => Send(c.b, "OnTriggerExit", c.a));
                }
                else
                {
                    Vector3 rel = Velocity(c.a.attachedRigidbody) - Velocity(c.b.attachedRigidbody);
                    // Exit messages here carry one contact at the zero point with a zero normal,
                    // unlike Unity, whose Collision in OnCollisionExit has no contact points.
                    messages.Add(() => Send(c.a, "OnCollisionExit", Describe(c.a, c.b, rel, Vector3.zero, Vector3.zero)));
                    messages.Add(() => Send(c.b, "OnCollisionExit", Describe(c.b, c.a, -rel, Vector3.zero, Vector3.zero)));
                }
            }
            contacts = now;
            foreach (Action m in messages) m();
        }

        static bool Live(Collider c)
        {
            return c != null && c.enabled && c.gameObject.activeInHierarchy;
        }

        // The message goes to the collider's object and to its body's object when that is another one.
        static void Send(Collider c, string message, object arg)
        {
            if (c == null) return;
            GameObject go = c.gameObject;
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody rb = c.attachedRigidbody;
            if (rb != null && rb.gameObject != go) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        static long Key(Collider a, Collider b)
        {
            if (a.pairId == 0) a.pairId = ++lastPairId;
            if (b.pairId == 0) b.pairId = ++lastPairId;
            return ((long)Math.Min(a.pairId, b.pairId) << 32) | (uint)Math.Max(a.pairId, b.pairId);
        }

        static bool Overlap(Box a, Box b)
        {
            return a.min.x <= b.max.x + Touch && b.min.x <= a.max.x + Touch && a.min.y <= b.max.y + Touch
                && b.min.y <= a.max.y + Touch && a.min.z <= b.max.z + Touch && b.min.z <= a.max.z + Touch;
        }

        static float Axis(Vector3 v, int i)
        {
            return i == 0 ? v.x : i == 1 ? v.y : v.z;
        }

        static Vector3 Unit(int i)
        {
            return i == 0 ? Vector3.right : i == 1 ? Vector3.up : Vector3.forward;
        }

        static Vector3 Freeze(Vector3 v, RigidbodyConstraints c, int firstBit)
        {
            int f = (int)c;
            return new Vector3((f & firstBit) != 0 ? 0f : v.x, (f & firstBit * 2) != 0 ? 0f : v.y, (f & firstBit * 4) != 0 ? 0f : v.z);
        }

        static Vector3 Velocity(Rigidbody rb)
        {
            return rb != null ? rb.velocity : Vector3.zero;
        }

        static float InverseMass(Rigidbody rb)
        {
            return rb != null && rb.Dynamic ? 1f / Math.Max(rb.mass, 0.0001f) : 0f;
        }

        // Moves a body and keeps the boxes of its colliders up to date.
        static void Move(Rigidbody rb, Vector3 d, List<Box> boxes)
        {
            rb.transform.position += d;
            foreach (Box b in boxes)
                if (ReferenceEquals(b.rb, rb)) b.c.GetBox(out b.min, out b.max);
        }

        // Lowest point of the body's solid colliders (its position without colliders).
        static float Bottom(Rigidbody rb, List<Box> boxes)
        {
            float y = float.PositiveInfinity;
            foreach (Box b in boxes)
                if (ReferenceEquals(b.rb, rb) && !b.c.isTrigger) y = Math.Min(y, b.min.y);
            return float.IsPositiveInfinity(y) ? rb.transform.position.y : y;
        }

        // Highest fixed surface under the body: the ground or the top of a solid collider without a moving
        // body whose footprint meets the body's and that was not above the body's bottom before the step.
        static float Support(Rigidbody rb, List<Box> boxes, float before)
        {
            Vector3 min = rb.transform.position, max = min;
            bool any = false;
            foreach (Box b in boxes)
            {
                if (!ReferenceEquals(b.rb, rb) || b.c.isTrigger) continue;
                min = any ? Vector3.Min(min, b.min) : b.min;
                max = any ? Vector3.Max(max, b.max) : b.max;
                any = true;
            }
            float best = 0f;
            foreach (Box b in boxes)
            {
                if (ReferenceEquals(b.rb, rb) || b.c.isTrigger || (b.rb != null && b.rb.Dynamic)) continue;
                if (b.min.x > max.x || b.max.x < min.x || b.min.z > max.z || b.max.z < min.z) continue;
                if (b.max.y <= before + Touch) best = Math.Max(best, b.max.y);
            }
            return best;
        }

        // Pushes the bodies apart along the axis of least overlap and removes their closing speed.
        static void Resolve(Box a, Box b, List<Box> boxes, out Collision ca, out Collision cb)
        {
            int axis = 0;
            float depth = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float d = Math.Min(Axis(a.max, i), Axis(b.max, i)) - Math.Max(Axis(a.min, i), Axis(b.min, i));
                if (d < depth)
                {
                    depth = d;
                    axis = i;
                }
            }
            float side = Axis(a.min + a.max, axis) - Axis(b.min + b.max, axis);
            Vector3 n = Unit(axis) * (side >= 0f ? 1f : -1f);
            Vector3 point = (Vector3.Max(a.min, b.min) + Vector3.Min(a.max, b.max)) * 0.5f;
            Vector3 rel = (a.rb != null ? a.rb.moving : Vector3.zero) - (b.rb != null ? b.rb.moving : Vector3.zero);
            float ia = InverseMass(a.rb), ib = InverseMass(b.rb), sum = ia + ib;
            if (sum > 0f)
            {
                if (depth > 0f)
                {
                    if (ia > 0f) Move(a.rb, n * (depth * ia / sum), boxes);
                    if (ib > 0f) Move(b.rb, n * (-depth * ib / sum), boxes);
                }
                float closing = Vector3.Dot(Velocity(a.rb) - Velocity(b.rb), n);
                if (closing < 0f)
                {
                    float j = -(1f + (ia > 0f && ib > 0f ? Bounce : 0f)) * closing / sum;
                    if (ia > 0f) a.rb.velocity += n * (j * ia);
                    if (ib > 0f) b.rb.velocity -= n * (j * ib);
                }
            }
            // Each side always gets exactly one contact, at the middle of the two boxes' overlap,
            // with an axis-aligned normal. Unity instead reports points on the real shapes'
            // surfaces, often more than one.
            ca = Describe(a.c, b.c, rel, point, n);
            cb = Describe(b.c, a.c, -rel, point, -n);
        }

        static Collision Describe(Collider self, Collider other, Vector3 rel, Vector3 point, Vector3 normal)
        {
            ContactPoint cp = new ContactPoint { point = point, normal = normal, thisCollider = self, otherCollider = other };
            return new Collision
            {
                collider = other,
                rigidbody = other.attachedRigidbody,
                relativeVelocity = rel,
                contacts = new ContactPoint[] { cp }
            };
        }

        // Slab test of the ray against every collider box; a box holding the origin is not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            float best = maxDistance;
            bool found = false;
            foreach (Box b in Gather(null))
            {
                if ((layerMask & (1 << b.c.gameObject.layer)) == 0) continue;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                int axis = -1;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    float o = Axis(origin, i), di = Axis(d, i), lo = Axis(b.min, i), hi = Axis(b.max, i);
                    if (Math.Abs(di) < 1e-8f)
                    {
                        if (o < lo || o > hi) far = float.NegativeInfinity;
                        continue;
                    }
                    float t0 = (lo - o) / di, t1 = (hi - o) / di;
                    if (t0 > t1)
                    {
                        float t = t0;
                        t0 = t1;
                        t1 = t;
                    }
                    if (t0 > near)
                    {
                        near = t0;
                        axis = i;
                    }
                    far = Math.Min(far, t1);
                }
                if (axis < 0 || near > far || near < 0f || near > best) continue;
                best = near;
                found = true;
                hitInfo.collider = b.c;
                hitInfo.distance = near;
                hitInfo.point = origin + d * near;
                hitInfo.normal = Unit(axis) * (Axis(d, axis) > 0f ? -1f : 1f);
            }
            return found;
        }

    }
}
