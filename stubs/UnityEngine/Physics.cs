// Stand-in for Unity's physics, kept plain: rigidbodies, box colliders as world AABBs, ray casts, wheels, contact messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        // Hits the nearest enabled box collider (triggers too) whose box the ray does not start in.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            return Cast(origin, direction, Mathf.Infinity, c => false, out hitInfo);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            return Cast(start, end - start, (end - start).magnitude, c => false, out hitInfo);
        }

        internal static void Reset()
        {
            gravity = new Vector3(0f, -9.81f, 0f);
            touching.Clear();
            all.Clear();
        }

        internal static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, Func<Collider, bool> skip, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return false;
            bool hit = false;
            foreach (Collider c in Colliders())
            {
                // Only box colliders are ever hit here, and there is no layer mask, while Unity's
                // casts also hit sphere, capsule and mesh colliders and can filter by layer.
                if (!(c is BoxCollider) || skip(c) || !RayBox(origin, dir, c.bounds, out float d) || d > maxDistance) continue;
                maxDistance = d;
                hit = true;
                hitInfo = new RaycastHit { collider = c, distance = d };
            }
            return hit;
        }

        static bool RayBox(Vector3 origin, Vector3 dir, Bounds b, out float distance)
        {
            float[] o = { origin.x, origin.y, origin.z }, d = { dir.x, dir.y, dir.z };
            float[] lo = { b.min.x, b.min.y, b.min.z }, hi = { b.max.x, b.max.y, b.max.z };
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) near = float.PositiveInfinity;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near >= 0 && near <= far;
        }

        // Every collider made registers itself, so casts need not walk the whole scene.
        internal static readonly List<Collider> all = new List<Collider>();

        static List<Collider> Colliders()
        {
            all.RemoveAll(c => c.destroyed);
            return all.FindAll(c => c.enabled && !c.gameObject.isAsset && c.gameObject.activeInHierarchy);
        }

        // One fixed step: integrate the bodies, report contacts, then lift bodies out of the boxes they sank into.
        internal static void Simulate(float dt)
        {
            List<Collider> colliders = Colliders();
            var bodies = new List<Rigidbody>();
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.activeInHierarchy) foreach (Component c in go.components) if (c is Rigidbody rb) bodies.Add(rb);
            }
            foreach (Rigidbody rb in bodies) rb.Integrate(dt, colliders);
            var now = new HashSet<(Collider, Collider)>();
            foreach (Rigidbody rb in bodies)
            {
                foreach (Collider mine in colliders.FindAll(c => c is BoxCollider && c.attachedRigidbody == rb))
                {
                    foreach (Collider other in colliders)
                    {
                        if (!(other is BoxCollider) || other.attachedRigidbody == rb || !mine.bounds.Intersects(other.bounds)) continue;
                        GameObject otherReceiver = other.attachedRigidbody is object ? other.attachedRigidbody.gameObject : other.gameObject;
                        if (mine.isTrigger || other.isTrigger)
                        {
                            // Overlapping triggers get only OnTriggerStay, on every step, while
                            // Unity also sends OnTriggerEnter when an overlap begins and
                            // OnTriggerExit when it ends.
                            Send(rb.gameObject, "OnTriggerStay", other);
                            Send(otherReceiver, "OnTriggerStay", mine);
                            continue;
                        }
                        var key = mine.id < other.id ? (mine, other) : (other, mine);
                        // Only OnCollisionEnter is sent, once for each pair that starts touching;
                        // Unity also sends OnCollisionStay and OnCollisionExit, which never come
                        // here.
                        if (!now.Add(key) || touching.Contains(key)) continue;
                        // The Collision carries only the other collider, without the contact
                        // points, impulse or relative velocity that Unity's Collision has.
                        Send(rb.gameObject, "OnCollisionEnter", new Collision(other));
                        Send(otherReceiver, "OnCollisionEnter", new Collision(mine));
                    }
                }
            }
            touching = now;
            foreach (Rigidbody rb in bodies) rb.Rest(dt, colliders);
        }

        // Like Unity, collision and trigger messages reach disabled scripts too.
        static void Send(GameObject go, string message, object arg)
        {
            if (go.destroyed) return;
            foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour mb && !mb.destroyed) Engine.Call(mb, message, arg);
        }
    }

    public class Rigidbody : Component
    {
        public float mass = 1f, drag, angularDrag = 0.05f;
        public Vector3 velocity, angularVelocity, centerOfMass;
        public bool isKinematic, useGravity = true;
        [NonSerialized] Vector3 force, torque;
        [NonSerialized] internal float supportForce;

        public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void AddForce(Vector3 f) { force += f; }
        public void AddTorque(Vector3 t) { torque += t; }
        /// <summary>
        /// The move takes effect at once here; Unity applies MovePosition during the next physics
        /// step.
        /// </summary>
        public void MovePosition(Vector3 p) { transform.position = p; }

        // Forces and gravity change the velocity, drag scales it down by drag * dt. Turning uses the inertia of the
        // first own box collider as a solid box (a unit value per kg without one).
        internal void Integrate(float dt, List<Collider> colliders)
        {
            if (!isKinematic)
            {
                foreach (Collider c in colliders) if (c is WheelCollider w && w.attachedRigidbody == this) w.Drive(this, dt);
                velocity = (velocity + (force / mass + (useGravity ? Physics.gravity : Vector3.zero)) * dt) * Math.Max(0f, 1f - drag * dt);
                BoxCollider box = (BoxCollider)colliders.Find(c => c is BoxCollider && c.attachedRigidbody == this);
                Vector3 s = box is null ? Vector3.one : Vector3.Scale(box.size, box.transform.lossyScale);
                Vector3 inertia = mass / 12f * new Vector3(s.y * s.y + s.z * s.z, s.x * s.x + s.z * s.z, s.x * s.x + s.y * s.y);
                Vector3 local = Quaternion.Inverse(rotation) * torque;
                Vector3 alpha = rotation * new Vector3(local.x / inertia.x, local.y / inertia.y, local.z / inertia.z);
                angularVelocity = (angularVelocity + alpha * dt) * Math.Max(0f, 1f - angularDrag * dt);
                transform.position += velocity * dt;
                float degrees = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
                if (degrees > 0f) transform.rotation = Quaternion.AngleAxis(degrees, angularVelocity) * transform.rotation;
            }
            force = torque = Vector3.zero;
        }

        // A body whose collider (or wheel) centre is above a box top but reaches below it is lifted onto it and stops
        // falling; supportForce is the force that stopped the fall (mass * downward speed / step).
        internal void Rest(float dt, List<Collider> colliders)
        {
            supportForce = 0f;
            if (isKinematic) return;
            float lift = 0f;
            foreach (Collider mine in colliders)
            {
                if (mine.isTrigger || mine.attachedRigidbody != this || !(mine is BoxCollider || mine is WheelCollider)) continue;
                Bounds m = mine.bounds;
                foreach (Collider other in colliders)
                {
                    if (!(other is BoxCollider) || other.isTrigger || other.attachedRigidbody == this) continue;
                    Bounds o = other.bounds;
                    bool over = m.min.x <= o.max.x && m.max.x >= o.min.x && m.min.z <= o.max.z && m.max.z >= o.min.z;
                    // Only upward lifts onto box tops are made; sideways and ceiling overlaps
                    // remain, unlike Unity's solver, which pushes bodies apart in any direction.
                    if (over && m.center.y > o.max.y && m.min.y < o.max.y) lift = Math.Max(lift, o.max.y - m.min.y);
                }
            }
            if (lift <= 0f) return;
            transform.position += Vector3.up * lift;
            if (velocity.y < 0f)
            {
                supportForce = mass * -velocity.y / dt;
                velocity.y = 0f;
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Collider() { Physics.all.Add(this); }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t is object; t = t.parentT)
                {
                    Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb is object) return rb;
                }
                return null;
            }
        }

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = Vector3.Scale(size, transform.lossyScale);
                return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public class WheelCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, suspensionDistance = 0.3f;
        public float motorTorque, brakeTorque, steerAngle;

        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.one * 2f * radius); } }

        // A ray straight down from the wheel centre against the boxes of other bodies, as long as radius + suspension.
        // force: what stops the body's fall (its downward momentum over a fixed step, or the last support) shared by
        // its grounded wheels.
        public bool GetGroundHit(out WheelHit hit)
        {
            hit = default(WheelHit);
            Rigidbody rb = attachedRigidbody;
            if (!enabled || !Ground(rb, out RaycastHit ray)) return false;
            int grounded = 0;
            foreach (WheelCollider w in rb is null ? new[] { this } : rb.GetComponentsInChildren<WheelCollider>())
            {
                if (w.enabled && w.Ground(rb, out _)) grounded++;
            }
            hit = new WheelHit { collider = ray.collider, force = rb is null ? 0f : Math.Max(rb.supportForce, rb.mass * -rb.velocity.y / Time.fixedDeltaTime) / grounded };
            return true;
        }

        bool Ground(Rigidbody rb, out RaycastHit ray)
        {
            return Physics.Cast(transform.TransformPoint(center), Vector3.down, radius + suspensionDistance,
                c => c.isTrigger || (rb is object && c.attachedRigidbody == rb), out ray);
        }

        // On the ground the motor pushes along the steered wheel, the brake holds against the rolling speed and the
        // tyre takes away half the sideways slip each step; each force acts at the wheel, so steering turns the body.
        internal void Drive(Rigidbody rb, float dt)
        {
            // No suspension spring pushes up here, and the body is held up only by the lift in
            // Rest, unlike Unity's wheel, whose spring and damper carry the body.
            if (!Ground(rb, out _)) return;
            Quaternion steer = transform.rotation * Quaternion.AngleAxis(steerAngle, Vector3.up);
            Vector3 forward = Flat(steer * Vector3.forward), side = Flat(steer * Vector3.right);
            Vector3 arm = transform.TransformPoint(center) - rb.worldCenterOfMass;
            Vector3 v = rb.velocity + Vector3.Cross(rb.angularVelocity, arm);
            float speed = Vector3.Dot(v, forward);
            float brake = Math.Min(brakeTorque / radius, Math.Abs(speed) * rb.mass / dt) * -Math.Sign(speed);
            int wheels = Math.Max(1, rb.GetComponentsInChildren<WheelCollider>().Length);
            Vector3 f = forward * (motorTorque / radius + brake) - side * (Vector3.Dot(v, side) * rb.mass / dt * 0.5f / wheels);
            rb.AddForce(f);
            rb.AddTorque(Vector3.Cross(arm, f));
        }

        static Vector3 Flat(Vector3 v)
        {
            v.y = 0f;
            return v.normalized;
        }
    }

    public struct Bounds
    {
        public Vector3 center, extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }

        public bool Intersects(Bounds b)
        {
            return min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public float distance { get; set; }
    }

    public struct WheelHit
    {
        public Collider collider { get; set; }
        public float force { get; set; }
    }

    public class Collision
    {
        public Collision(Collider collider) { this.collider = collider; }

        public Collider collider { get; }
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "Garage", 8 }
        };

        /// <summary>
        /// Only these two names are known, so Unity's built-in layers such as UI, Water or Ignore
        /// Raycast give -1 here.
        /// </summary>
        public static int NameToLayer(string layerName) { return layerName != null && layers.TryGetValue(layerName, out int l) ? l : -1; }
    }
}
