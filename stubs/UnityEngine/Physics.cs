// Stand-in for Unity's physics (Unity is the host and is not rebuilt here): box-only rigidbodies, colliders, triggers and raycasts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        public RigidbodyInterpolation interpolation;
        public CollisionDetectionMode collisionDetectionMode;
        public Vector3 centerOfMass;
        public float maxAngularVelocity = 7f;

        // Forces wait for the next physics step, as in Unity: an acceleration (times the step)
        // and a velocity change, and the same about y for the turn.
        internal Vector3 pendingAcceleration, pendingVelocity;
        internal float pendingSpinAcceleration, pendingSpin;
        internal bool hasMovePosition, hasMoveRotation;
        internal Vector3 movePosition;
        internal Quaternion moveRotation;

        // The transform is the source of truth.
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: pendingAcceleration += force / m; break;
                case ForceMode.Acceleration: pendingAcceleration += force; break;
                case ForceMode.Impulse: pendingVelocity += force / m; break;
                case ForceMode.VelocityChange: pendingVelocity += force; break;
            }
        }

        // Turns about y only (the body's up is taken as the world's up); the inertia is the mass.
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            // Unity applies the torque about all three of the body's local axes through its
            // inertia tensor; here only torque.y counts, and it spins the body about the world y
            // axis.
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: pendingSpinAcceleration += torque.y / m; break;
                case ForceMode.Acceleration: pendingSpinAcceleration += torque.y; break;
                case ForceMode.Impulse: pendingSpin += torque.y / m; break;
                case ForceMode.VelocityChange: pendingSpin += torque.y; break;
            }
        }

        public void MovePosition(Vector3 position)
        {
            movePosition = position;
            hasMovePosition = true;
        }

        public void MoveRotation(Quaternion rotation)
        {
            moveRotation = rotation;
            hasMoveRotation = true;
        }

        internal bool Frozen(RigidbodyConstraints flag) { return (constraints & flag) != 0; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger;

        // World box: centre and size times the object's lossy scale, rotation ignored.
        public Bounds bounds
        {
            get
            {
                // Unity's bounds enclose the rotated box, so they grow when the object turns,
                // while these keep the unrotated size.
                Physics.Box b = Physics.BoxOf(this);
                Bounds r = new Bounds();
                r.SetMinMax(b.min, b.max);
                return r;
            }
        }

        // The nearest rigidbody on this object or a parent.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null)
                        return rb;
                }
                return null;
            }
        }

        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalSize { get { return Vector3.one; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;

        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return size; } }
    }


    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Vector3 point;
        public Vector3 normal;
        public float distance;

        public Collider collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
        public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
    }

    public class Collision
    {
        internal Collision(Collider other, Vector3 relativeVelocity)
        {
            collider = other;
            gameObject = other.gameObject;
            transform = other.transform;
            rigidbody = other.attachedRigidbody;
            this.relativeVelocity = relativeVelocity;
        }

        public Collider collider { get; private set; }
        public GameObject gameObject { get; private set; }
        public Transform transform { get; private set; }
        public Rigidbody rigidbody { get; private set; }
        // The other body's velocity less this one's, at the moment of contact.
        public Vector3 relativeVelocity { get; private set; }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        const float Eps = 1e-4f;     // overlaps smaller than this are not pushed out
        const float Touch = 0.01f;   // a contact holds while the gap stays below this

        internal struct Box
        {
            public Vector3 min, max;

            public Vector3 Center { get { return (min + max) * 0.5f; } }

            public bool Contains(Vector3 p)
            {
                return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
            }

            // Overlap depth on each axis (negative: the gap).
            public Vector3 Overlap(Box o)
            {
                return Vector3.Min(max, o.max) - Vector3.Max(min, o.min);
            }

            public void Shift(Vector3 d)
            {
                min += d;
                max += d;
            }
        }

        internal static Box BoxOf(Collider c)
        {
            Transform t = c.transform;
            Vector3 scale = t.lossyScale;
            Vector3 center = t.position + Vector3.Scale(c.LocalCenter, scale);
            Vector3 size = Vector3.Scale(c.LocalSize, scale);
            Vector3 half = new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)) * 0.5f;
            return new Box { min = center - half, max = center + half };
        }

        static bool Live(Collider c)
        {
            return c != null && c.enabled && c.gameObject.activeInHierarchy;
        }

        // ---- raycasts ----

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity)
        {
            return Cast(origin, direction, distance).Count > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity)
        {
            List<RaycastHit> hits = Cast(origin, direction, distance);
            hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, distance);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity)
        {
            // Sorted nearest first here, while Unity's RaycastAll gives its hits in no set order.
            return Cast(ray.origin, ray.direction, distance).ToArray();
        }

        // Every enabled collider on an active object along the ray, triggers included, nearest
        // first; a box holding the ray's origin is skipped.
        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-12f)
                return hits;
            Vector3 dir = direction.normalized;
            foreach (Collider c in World.Active<Collider>().ToList())
            {
                if (!c.enabled)
                    continue;
                // The box is axis-aligned whatever the object's rotation, unlike a Unity box
                // collider, which turns with its transform, so rays here miss or hit the unrotated
                // box.
                Box b = BoxOf(c);
                if (b.Contains(origin))
                    continue;
                float t;
                Vector3 normal;
                if (RayBox(origin, dir, b, out t, out normal) && t <= maxDistance)
                    hits.Add(new RaycastHit { m_Collider = c, point = origin + dir * t, normal = normal, distance = t });
            }
            return hits.OrderBy(h => h.distance).ToList();
        }

        // Slab test from outside the box: the distance to where the ray enters and that face's normal.
        static bool RayBox(Vector3 o, Vector3 d, Box b, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < b.min[i] || o[i] > b.max[i])
                        return false;
                    continue;
                }
                float t1 = (b.min[i] - o[i]) / d[i], t2 = (b.max[i] - o[i]) / d[i];
                if (Math.Min(t1, t2) > near)
                {
                    near = Math.Min(t1, t2);
                    axis = i;
                }
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (axis < 0 || near < 0f || near > far)
                return false;
            distance = near;
            normal[axis] = d[axis] > 0f ? -1f : 1f;
            return true;
        }

        // ---- the step ----

        class Body
        {
            public Rigidbody rb;
            public bool dynamic, done;
            public Vector3 start, hitVelocity;
            public List<Part> parts = new List<Part>();
        }

        class Part
        {
            public Collider c;
            public Body body;
            public bool trigger;
            public Box prev, box;
        }

        // A pair of colliders, either order, compared by reference.
        struct Pair : IEquatable<Pair>
        {
            public Collider a, b;
            public Part pa, pb;   // this step's parts (only for pairs found this step)

            public bool Equals(Pair o)
            {
                return (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
            }
            public override bool Equals(object o) { return o is Pair p && Equals(p); }
            public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) + RuntimeHelpers.GetHashCode(b); }
        }

        static List<Pair> contacts = new List<Pair>();
        static List<Pair> triggers = new List<Pair>();

        internal static void Step(float dt)
        {
            // Colliders and bodies as they stand before the step.
            Dictionary<Rigidbody, Body> bodies = new Dictionary<Rigidbody, Body>(ReferenceEqualityComparer.Instance);
            List<Part> parts = new List<Part>();
            foreach (Collider c in World.Active<Collider>().ToList())
            {
                if (!c.enabled)
                    continue;
                Part p = new Part { c = c, body = BodyOf(bodies, c.attachedRigidbody), trigger = c.isTrigger, prev = BoxOf(c) };
                parts.Add(p);
                if (p.body != null)
                    p.body.parts.Add(p);
            }

            foreach (Rigidbody rb in World.Active<Rigidbody>().ToList())
                Move(BodyOf(bodies, rb), dt);

            foreach (Part p in parts)
                p.box = BoxOf(p.c);

            // Bodies from the lowest up: each is pushed out of what stands still and of the bodies
            // below it, which are settled already, so the upper one of two is pushed up.
            List<Body> order = bodies.Values.Where(b => b.dynamic && b.parts.Any(p => !p.trigger))
                .OrderBy(b => b.parts.Where(p => !p.trigger).Min(p => p.box.min.y)).ToList();
            foreach (Body b in order)
            {
                foreach (Part p in b.parts)
                {
                    if (p.trigger)
                        continue;
                    foreach (Part o in parts)
                        if (!o.trigger && o.body != b && (o.body == null || !o.body.dynamic || o.body.done))
                            Push(b, p, o);
                }
                KeepFrozen(b);
                b.done = true;
            }

            foreach (Part p in parts)
                p.box = BoxOf(p.c);

            // Pairs now touching (solid, one of them a moving body) and overlapping (a trigger).
            List<Pair> nowContacts = new List<Pair>(), nowTriggers = new List<Pair>();
            for (int i = 0; i < parts.Count; i++)
            {
                Part a = parts[i];
                for (int j = i + 1; j < parts.Count; j++)
                {
                    Part b = parts[j];
                    if (a.body == b.body)   // one body, or neither has one
                        continue;
                    Vector3 ov = a.box.Overlap(b.box);
                    if (a.trigger || b.trigger)
                    {
                        if (ov.x > 0f && ov.y > 0f && ov.z > 0f)
                            nowTriggers.Add(new Pair { a = a.c, b = b.c, pa = a, pb = b });
                    }
                    else if ((a.body != null && a.body.dynamic) || (b.body != null && b.body.dynamic))
                    {
                        if (ov.x > -Touch && ov.y > -Touch && ov.z > -Touch)
                            nowContacts.Add(new Pair { a = a.c, b = b.c, pa = a, pb = b });
                    }
                }
            }

            HashSet<Collider> live = new HashSet<Collider>(parts.Select(p => p.c), ReferenceEqualityComparer.Instance);
            List<Pair> oldContacts = contacts, oldTriggers = triggers;
            contacts = nowContacts;
            triggers = nowTriggers;
            HashSet<Pair> was = new HashSet<Pair>(oldContacts), now = new HashSet<Pair>(nowContacts);
            HashSet<Pair> wasIn = new HashSet<Pair>(oldTriggers), nowIn = new HashSet<Pair>(nowTriggers);

            // Messages last, once the step stands. A pair whose collider went away ends silently.
            foreach (Pair p in oldContacts)
                if (!now.Contains(p) && live.Contains(p.a) && live.Contains(p.b))
                    SendCollision(p, "OnCollisionExit", VelocityOf(p.a), VelocityOf(p.b));
            // No OnCollisionStay is sent in this stub, though Unity sends it while a contact
            // lasts.
            foreach (Pair p in nowContacts)
                if (!was.Contains(p))
                    SendCollision(p, "OnCollisionEnter", HitVelocity(p.pa), HitVelocity(p.pb));
            foreach (Pair p in oldTriggers)
                if (!nowIn.Contains(p) && live.Contains(p.a) && live.Contains(p.b))
                    SendTrigger(p, "OnTriggerExit");
            foreach (Pair p in nowTriggers)
                if (!wasIn.Contains(p))
                    SendTrigger(p, "OnTriggerEnter");
            foreach (Pair p in nowTriggers)
                SendTrigger(p, "OnTriggerStay");
        }

        static Body BodyOf(Dictionary<Rigidbody, Body> bodies, Rigidbody rb)
        {
            if (rb == null)
                return null;
            Body b;
            if (!bodies.TryGetValue(rb, out b))
            {
                b = new Body { rb = rb, dynamic = !rb.isKinematic, start = rb.transform.position };
                bodies.Add(rb, b);
            }
            return b;
        }

        // Pending moves, then (unless kinematic) forces, gravity, drag, the freezes, and the motion.
        static void Move(Body b, float dt)
        {
            Rigidbody rb = b.rb;
            Transform t = rb.transform;
            if (rb.hasMovePosition)
                t.position = rb.movePosition;
            if (rb.hasMoveRotation)
                t.rotation = rb.moveRotation;
            rb.hasMovePosition = rb.hasMoveRotation = false;

            Vector3 accel = rb.pendingAcceleration, change = rb.pendingVelocity;
            float spinAccel = rb.pendingSpinAcceleration, spin = rb.pendingSpin;
            rb.pendingAcceleration = rb.pendingVelocity = Vector3.zero;
            rb.pendingSpinAcceleration = rb.pendingSpin = 0f;
            if (rb.isKinematic)
                return;

            Vector3 v = rb.velocity + change + accel * dt;
            if (rb.useGravity)
                v += gravity * dt;
            v *= Mathf.Clamp01(1f - rb.drag * dt);
            if (rb.Frozen(RigidbodyConstraints.FreezePositionX)) v.x = 0f;
            if (rb.Frozen(RigidbodyConstraints.FreezePositionY)) v.y = 0f;
            if (rb.Frozen(RigidbodyConstraints.FreezePositionZ)) v.z = 0f;
            rb.velocity = v;
            b.hitVelocity = v;
            t.position += v * dt;

            Vector3 av = rb.angularVelocity;
            float w = (av.y + spin + spinAccel * dt) * Mathf.Clamp01(1f - rb.angularDrag * dt);
            w = Mathf.Clamp(w, -rb.maxAngularVelocity, rb.maxAngularVelocity);
            if (rb.Frozen(RigidbodyConstraints.FreezeRotationY))
                w = 0f;
            rb.angularVelocity = new Vector3(av.x, w, av.z);
            if (w != 0f)
                t.rotation = Quaternion.Euler(0f, w * Mathf.Rad2Deg * dt, 0f) * t.rotation;
        }

        // Pushes body b's box p out of o along one axis and stops that part of its velocity (it
        // takes on the other's when that is a moving body: a rider keeps up with what lifts it).
        // A body that came down onto o lands on top even if it went deep; otherwise the axis is
        // one on which the two were apart before the step, the one of least overlap.
        static void Push(Body b, Part p, Part o)
        {
            // Unity's physics settles contacts with impulses, friction and bounciness and can turn
            // bodies on impact, while here the box is only moved out along one axis and the
            // velocity into the other box is stopped.
            Vector3 ov = p.box.Overlap(o.box);
            if (ov.x <= Eps || ov.z <= Eps)
                return;
            int axis;
            float sign;
            if (p.prev.min.y >= o.prev.max.y - Eps && p.box.min.y < o.box.max.y - Eps)
            {
                axis = 1;
                sign = 1f;
            }
            else
            {
                if (ov.y <= Eps)
                    return;
                Vector3 before = p.prev.Overlap(o.prev);
                axis = -1;
                for (int i = 0; i < 3; i++)
                    if (before[i] <= Eps && (axis < 0 || ov[i] < ov[axis]))
                        axis = i;
                if (axis < 0)
                    for (int i = 0; i < 3; i++)
                        if (axis < 0 || ov[i] < ov[axis])
                            axis = i;
                sign = p.prev.Center[axis] >= o.prev.Center[axis] ? 1f : -1f;
            }

            Vector3 delta = Vector3.zero;
            delta[axis] = sign > 0f ? o.box.max[axis] - p.box.min[axis] : o.box.min[axis] - p.box.max[axis];
            Shift(b, delta);

            Vector3 v = b.rb.velocity;
            float other = o.body != null && o.body.dynamic ? o.body.rb.velocity[axis] : 0f;
            if ((v[axis] - other) * sign < 0f)
            {
                v[axis] = other;
                b.rb.velocity = v;
            }
        }

        static void Shift(Body b, Vector3 delta)
        {
            b.rb.transform.position += delta;
            foreach (Part q in b.parts)
                q.box.Shift(delta);
        }

        // The position-freeze constraints keep the coordinate the body had before the step.
        static void KeepFrozen(Body b)
        {
            Rigidbody rb = b.rb;
            Vector3 pos = rb.transform.position, delta = Vector3.zero, v = rb.velocity;
            RigidbodyConstraints[] flags = { RigidbodyConstraints.FreezePositionX, RigidbodyConstraints.FreezePositionY, RigidbodyConstraints.FreezePositionZ };
            for (int i = 0; i < 3; i++)
            {
                if (!rb.Frozen(flags[i]))
                    continue;
                delta[i] = b.start[i] - pos[i];
                v[i] = 0f;
            }
            rb.velocity = v;
            if (delta.x != 0f || delta.y != 0f || delta.z != 0f)
                Shift(b, delta);
        }

        static Vector3 HitVelocity(Part p)
        {
            return p.body != null && p.body.dynamic ? p.body.hitVelocity : Vector3.zero;
        }

        static Vector3 VelocityOf(Collider c)
        {
            Rigidbody rb = c.attachedRigidbody;
            return rb != null && !rb.isKinematic ? rb.velocity : Vector3.zero;
        }

        static void SendCollision(Pair p, string method, Vector3 va, Vector3 vb)
        {
            if (Live(p.a) && Live(p.b))
                World.Message(p.a.gameObject, method, new Collision(p.b, vb - va));
            if (Live(p.a) && Live(p.b))
                World.Message(p.b.gameObject, method, new Collision(p.a, va - vb));
        }

        static void SendTrigger(Pair p, string method)
        {
            if (Live(p.a) && Live(p.b))
                World.Message(p.a.gameObject, method, p.b);
            if (Live(p.a) && Live(p.b))
                World.Message(p.b.gameObject, method, p.a);
        }
    }
}
