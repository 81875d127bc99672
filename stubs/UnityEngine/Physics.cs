// Stand-in for Unity's physics (UnityEngine): plain 2D bodies moved by velocity and gravity, a distance joint,
// box colliders for raycasts and trigger contacts, and 3D rigidbodies that only keep their forces.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        RigidbodyType2D type;
        public Vector2 velocity;
        public float gravityScale = 1;
        public RigidbodyType2D bodyType
        {
            get => type;
            set { type = value; if (value == RigidbodyType2D.Static) velocity = Vector2.zero; }
        }
        public bool isKinematic
        {
            get => type == RigidbodyType2D.Kinematic;
            set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic;
        }
    }

    public class DistanceJoint2D : Behaviour
    {
        Rigidbody2D connected;
        public float distance = 1;
        // As with Unity's default autoConfigureDistance, connecting a body takes the current separation as the distance.
        public Rigidbody2D connectedBody
        {
            get => connected;
            set
            {
                connected = value;
                if (value != null) distance = ((Vector2)(transform.position - value.transform.position)).magnitude;
            }
        }
    }

    /// <summary>A box of size × the transform's scale, centred on the transform.</summary>
    public class Collider2D : Behaviour
    {
        public Vector2 size = Vector2.one;
        internal Vector2 min => (Vector2)transform.position - extents;
        internal Vector2 max => (Vector2)transform.position + extents;
        Vector2 extents => new Vector2(Mathf.Abs(size.x * transform.localScale.x), Mathf.Abs(size.y * transform.localScale.y)) / 2;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct LayerMask
    {
        /// <summary>The project's layer names, by layer number.</summary>
        public static readonly string[] names = new string[32];
        static LayerMask() { new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" }.CopyTo(names, 0); }
        public static int NameToLayer(string layerName) => System.Array.IndexOf(names, layerName);
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D best = default;
            Vector2 d = direction.normalized;
            foreach (Collider2D c in Engine.Live<Collider2D>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                float[] o = { origin.x, origin.y }, dir = { d.x, d.y }, lo = { c.min.x, c.min.y }, hi = { c.max.x, c.max.y };
                float near = 0, far = distance;
                for (int i = 0; i < 2 && near <= far; i++)
                {
                    if (Mathf.Abs(dir[i]) < 1e-9f) { if (o[i] < lo[i] || o[i] > hi[i]) far = -1; continue; }
                    float t1 = (lo[i] - o[i]) / dir[i], t2 = (hi[i] - o[i]) / dir[i];
                    near = Mathf.Max(near, Mathf.Min(t1, t2));
                    far = Mathf.Min(far, Mathf.Max(t1, t2));
                }
                if (near <= far && (best.collider == null || near < best.distance))
                    best = new RaycastHit2D { collider = c, distance = near, point = origin + d * near };
            }
            return best;
        }

        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>
        /// One step: gravity on Dynamic bodies, velocity on all but Static, joints hold their bodies within distance; then
        /// each pair of enabled colliders, one of them on a body, that has begun to overlap gets OnTriggerEnter2D.
        /// </summary>
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody2D rb in Engine.Live<Rigidbody2D>().Where(b => b.bodyType != RigidbodyType2D.Static).ToList())
            {
                if (rb.bodyType == RigidbodyType2D.Dynamic) rb.velocity += gravity * rb.gravityScale * dt;
                rb.transform.position += (Vector3)(rb.velocity * dt);
                DistanceJoint2D joint = rb.GetComponent<DistanceJoint2D>();
                if (joint == null || !joint.enabled || joint.connectedBody == null) continue;
                Vector2 anchor = joint.connectedBody.transform.position, offset = (Vector2)rb.transform.position - anchor;
                float length = offset.magnitude;
                // Only a body farther than distance is pulled back, and only its outward velocity
                // is removed. Unity's default joint, with maxDistanceOnly false, also pushes a
                // closer body back out to distance.
                if (length <= joint.distance || length < 1e-6f) continue;
                Vector2 n = offset / length;
                rb.transform.position = new Vector3(anchor.x + n.x * joint.distance, anchor.y + n.y * joint.distance, rb.transform.position.z);
                float outward = Vector2.Dot(rb.velocity, n);
                if (outward > 0) rb.velocity -= n * outward;
            }
            List<Collider2D> colliders = Engine.Live<Collider2D>().Where(c => c.enabled).ToList();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider2D a = colliders[i];
                if (a.GetComponent<Rigidbody2D>() == null) continue;
                for (int j = 0; j < colliders.Count; j++)
                {
                    Collider2D b = colliders[j];
                    bool pairedBefore = j < i && b.GetComponent<Rigidbody2D>() != null;
                    // Any overlapping pair counts, since this stub has no isTrigger. In Unity,
                    // OnTriggerEnter2D needs one of the two colliders to be a trigger, and solid
                    // colliders collide and push apart instead.
                    if (j == i || pairedBefore || a.max.x < b.min.x || b.max.x < a.min.x || a.max.y < b.min.y || b.max.y < a.min.y) continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b))) Engine.Touch(a.gameObject, b.gameObject);
                }
            }
            touching = now;
        }
    }

    /// <summary>A 3D body: it keeps the velocity its forces give it (one 0.02 s step, mass 1); nothing moves it.</summary>
    public class Rigidbody : Component
    {
        /// <summary>
        /// This stub starts kinematic, so AddForce and AddTorque change nothing until this is
        /// cleared. Unity's Rigidbody defaults to non-kinematic and moves by its velocity each
        /// step.
        /// </summary>
        public bool isKinematic = true;
        public Vector3 velocity, angularVelocity;
        public void AddForce(Vector3 force) { if (!isKinematic) velocity += force * 0.02f; }
        public void AddTorque(Vector3 torque) { if (!isKinematic) angularVelocity += torque * 0.02f; }
    }
}
