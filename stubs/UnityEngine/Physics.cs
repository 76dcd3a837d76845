// Stand-in for the Unity engine (see README): plain 2D physics. Bodies are integrated with gravity and drag and
// pushed out of static boxes; colliders count by their bounding boxes for rays and trigger messages; joints are data.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4,
        FreezePosition = 3,
        FreezeAll = 7
    }

    public class Rigidbody2D : Component
    {
        [SerializeField] float m_gravityScale = 1f;
        [SerializeField] float m_drag;
        [SerializeField] float m_angularDrag = 0.05f;
        [SerializeField] float m_mass = 1f;
        /// <summary>
        /// Simulate never reads these constraints, so frozen axes still move and fall in this stub,
        /// unlike Unity, which holds frozen position axes fixed.
        /// </summary>
        [SerializeField] RigidbodyConstraints2D m_constraints;
        internal Vector2 m_force;

        public Vector2 velocity { get; set; }
        public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
        public float gravityScale { get { return m_gravityScale; } set { m_gravityScale = value; } }
        public float drag { get { return m_drag; } set { m_drag = value; } }
        public float angularDrag { get { return m_angularDrag; } set { m_angularDrag = value; } }
        public float mass { get { return m_mass; } set { m_mass = value; } }
        public RigidbodyConstraints2D constraints { get { return m_constraints; } set { m_constraints = value; } }

        public void AddForce(Vector2 force) { m_force += force; }
    }

    public abstract class Collider2D : Behaviour
    {
        [SerializeField] bool m_isTrigger;
        [SerializeField] Vector2 m_offset;

        public bool isTrigger { get { return m_isTrigger; } set { m_isTrigger = value; } }
        public Vector2 offset { get { return m_offset; } set { m_offset = value; } }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.gameObject.GetComponent<Rigidbody2D>();
                    if (body != null)
                        return body;
                }
                return null;
            }
        }

        internal abstract void LocalRect(out Vector2 min, out Vector2 max);

        // the world bounding box of the collider's shape, turned and scaled with its transform
        internal void Bounds(out Vector2 min, out Vector2 max)
        {
            LocalRect(out Vector2 a, out Vector2 b);
            min = new Vector2(float.MaxValue, float.MaxValue);
            max = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector2 corner in new[] { a, b, new Vector2(a.x, b.y), new Vector2(b.x, a.y) })
            {
                Vector3 p = transform.TransformPoint(corner + m_offset);
                min = new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y));
                max = new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y));
            }
        }

        internal bool Live { get { return !m_destroyed && enabled && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_size = Vector2.one;

        public Vector2 size { get { return m_size; } set { m_size = value; } }

        internal override void LocalRect(out Vector2 min, out Vector2 max) { max = m_size * 0.5f; min = -max; }
    }

    public class CapsuleCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_size = Vector2.one;

        public Vector2 size { get { return m_size; } set { m_size = value; } }

        /// <summary>
        /// The capsule counts as its full bounding box here, corners included, unlike Unity, which
        /// tests the rounded capsule shape.
        /// </summary>
        internal override void LocalRect(out Vector2 min, out Vector2 max) { max = m_size * 0.5f; min = -max; }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] float m_radius = 0.5f;

        public float radius { get { return m_radius; } set { m_radius = value; } }

        /// <summary>
        /// The circle counts as its bounding square for rays, overlaps and push-out here, unlike
        /// Unity, which tests the true circle.
        /// </summary>
        internal override void LocalRect(out Vector2 min, out Vector2 max) { max = new Vector2(m_radius, m_radius); min = -max; }
    }

    public class PolygonCollider2D : Collider2D
    {
        [SerializeField] Vector2[] m_points = new Vector2[0];

        public Vector2[] points { get { return m_points; } set { m_points = value; } }

        internal override void LocalRect(out Vector2 min, out Vector2 max)
        {
            // The polygon counts as the box around its points here, unlike Unity, which tests the
            // polygon's own outline.
            min = max = m_points.Length > 0 ? m_points[0] : Vector2.zero;
            foreach (Vector2 p in m_points)
            {
                min = new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y));
                max = new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y));
            }
        }
    }

    public struct JointMotor2D
    {
        public float motorSpeed { get; set; }
        public float maxMotorTorque { get; set; }
    }

    public struct JointAngleLimits2D
    {
        public float min { get; set; }
        public float max { get; set; }
    }

    // data only: the host sets jointAngle, reactionForce and reactionTorque
    public class HingeJoint2D : Behaviour
    {
        [SerializeField] Rigidbody2D m_connectedBody;
        [SerializeField] Vector2 m_anchor;
        [SerializeField] Vector2 m_connectedAnchor;
        [SerializeField] bool m_useMotor;
        [SerializeField] JointMotor2D m_motor;
        [SerializeField] JointAngleLimits2D m_limits;

        public Rigidbody2D connectedBody { get { return m_connectedBody; } set { m_connectedBody = value; } }
        public Vector2 anchor { get { return m_anchor; } set { m_anchor = value; } }
        public Vector2 connectedAnchor { get { return m_connectedAnchor; } set { m_connectedAnchor = value; } }
        public bool useMotor { get { return m_useMotor; } set { m_useMotor = value; } }
        public JointMotor2D motor { get { return m_motor; } set { m_motor = value; } }
        public JointAngleLimits2D limits { get { return m_limits; } set { m_limits = value; } }
        public float jointAngle { get; set; }
        public Vector2 reactionForce { get; set; }
        public float reactionTorque { get; set; }
    }

    /// <summary>
    /// This stub has no implicit bool conversion, unlike Unity, where a hit converts to true only
    /// when it has a collider. Test collider against null instead.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
    }

    // layers by name from the project's own settings, ProjectSettings/TagManager.asset
    public static class LayerMask
    {
        static List<string> s_layers;

        public static int NameToLayer(string layerName)
        {
            if (s_layers == null)
            {
                s_layers = new List<string>();
                bool inLayers = false;
                foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset")))
                {
                    if (line.Trim() == "layers:")
                        inLayers = true;
                    else if (inLayers && line.StartsWith("  - "))
                        s_layers.Add(line.Substring(4).Trim());
                    else if (inLayers && line.TrimStart() == "-")
                        s_layers.Add("");
                    else if (inLayers)
                        break;
                }
            }
            return layerName == "" ? -1 : s_layers.IndexOf(layerName);
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        public static bool queriesStartInColliders = true;

        static List<(Collider2D, Collider2D)> s_touching = new List<(Collider2D, Collider2D)>();

        internal static void Reset()
        {
            gravity = new Vector2(0f, -9.81f);
            queriesStartInColliders = true;
            s_touching.Clear();
        }

        static List<Collider2D> Colliders()
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (GameObject go in PlayerLoop.SceneObjects)
                foreach (Component c in go.m_components)
                    if (c is Collider2D collider && collider.Live)
                        list.Add(collider);
            return list;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            RaycastHit2D best = new RaycastHit2D();
            float bestDistance = float.MaxValue;
            foreach (Collider2D c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                c.Bounds(out Vector2 min, out Vector2 max);
                bool inside = origin.x >= min.x && origin.x <= max.x && origin.y >= min.y && origin.y <= max.y;
                if (inside && !queriesStartInColliders)
                    continue;
                float enter = inside ? 0f : Enter(origin, dir, min, max);
                if (enter <= distance && enter < bestDistance)
                {
                    bestDistance = enter;
                    best = new RaycastHit2D { collider = c, point = origin + dir * enter, distance = enter };
                }
            }
            return best;
        }

        // the distance along the ray where it enters the box, or infinity
        static float Enter(Vector2 origin, Vector2 dir, Vector2 min, Vector2 max)
        {
            float near = 0f;
            float far = float.MaxValue;
            float[] o = { origin.x, origin.y };
            float[] d = { dir.x, dir.y };
            float[] lo = { min.x, min.y };
            float[] hi = { max.x, max.y };
            for (int i = 0; i < 2; i++)
            {
                if (Math.Abs(d[i]) < 1E-9f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                        return float.PositiveInfinity;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i];
                float t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far ? near : float.PositiveInfinity;
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            a.Bounds(out Vector2 aMin, out Vector2 aMax);
            b.Bounds(out Vector2 bMin, out Vector2 bMax);
            return aMin.x < bMax.x && aMax.x > bMin.x && aMin.y < bMax.y && aMax.y > bMin.y;
        }

        /// <summary>
        /// Only trigger messages are sent here. Unity also sends OnCollisionEnter2D,
        /// OnCollisionStay2D and OnCollisionExit2D for solid contacts, and this stub never does.
        /// </summary>
        internal static void Simulate(float dt)
        {
            List<Collider2D> colliders = Colliders();
            // Bodies are pushed out only of solid colliders that have no Rigidbody2D. Two bodies
            // pass through each other here, unlike Unity, where dynamic bodies collide with one
            // another.
            List<Collider2D> statics = colliders.FindAll(c => !c.isTrigger && c.attachedRigidbody == null);

            foreach (GameObject go in new List<GameObject>(PlayerLoop.SceneObjects))
            {
                // Velocity changes only by gravity, force and drag. No rotation, angular drag or
                // body type is simulated, unlike Unity.
                Rigidbody2D body = go.GetComponent<Rigidbody2D>();
                if (body == null || !go.activeInHierarchy)
                    continue;
                Vector2 v = body.velocity + (gravity * body.gravityScale + body.m_force / body.mass) * dt;
                v = v * (1f / (1f + dt * body.drag));
                body.m_force = Vector2.zero;
                List<Collider2D> own = colliders.FindAll(c => c.gameObject == go && !c.isTrigger);
                Transform t = go.transform;
                t.position = t.position + new Vector3(v.x * dt, 0f, 0f);
                v.x = PushOut(t, own, statics, 0, v.x);
                t.position = t.position + new Vector3(0f, v.y * dt, 0f);
                v.y = PushOut(t, own, statics, 1, v.y);
                body.velocity = v;
            }

            // trigger messages to both objects, for pairs that don't share a body, in the scene's order
            List<(Collider2D, Collider2D)> touching = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i];
                    Collider2D b = colliders[j];
                    Rigidbody2D bodyA = a.attachedRigidbody;
                    Rigidbody2D bodyB = b.attachedRigidbody;
                    if ((a.isTrigger || b.isTrigger) && (bodyA != null || bodyB != null) && bodyA != bodyB && Overlap(a, b))
                        touching.Add((a, b));
                }
            HashSet<(Collider2D, Collider2D)> before = new HashSet<(Collider2D, Collider2D)>(s_touching);
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>(touching);
            foreach ((Collider2D a, Collider2D b) in touching)
                Send(a, b, before.Contains((a, b)) || before.Contains((b, a)) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            foreach ((Collider2D a, Collider2D b) in s_touching)
                if (!now.Contains((a, b)) && !now.Contains((b, a)))
                    Send(a, b, "OnTriggerExit2D");
            s_touching = touching;
        }

        static void Send(Collider2D a, Collider2D b, string message)
        {
            foreach ((Collider2D self, Collider2D other) in new[] { (a, b), (b, a) })
                if (!self.gameObject.m_destroyed && !other.gameObject.m_destroyed)
                    foreach (Component c in self.gameObject.m_components.ToArray())
                        if (c is MonoBehaviour behaviour)
                            PlayerLoop.Call(behaviour, message, other);
        }

        // pushes the body's boxes out of static boxes along one axis, leaving Unity's contact offset between them
        static float PushOut(Transform t, List<Collider2D> own, List<Collider2D> statics, int axis, float velocity)
        {
            const float contactOffset = 0.01f;
            foreach (Collider2D mine in own)
                foreach (Collider2D wall in statics)
                {
                    if (!Overlap(mine, wall))
                        continue;
                    mine.Bounds(out Vector2 min, out Vector2 max);
                    wall.Bounds(out Vector2 wallMin, out Vector2 wallMax);
                    float lo = axis == 0 ? min.x : min.y;
                    float hi = axis == 0 ? max.x : max.y;
                    float wallLo = axis == 0 ? wallMin.x : wallMin.y;
                    float wallHi = axis == 0 ? wallMax.x : wallMax.y;
                    bool fromBelow = velocity > 0f || (velocity == 0f && (lo + hi) < (wallLo + wallHi));
                    float move = fromBelow ? wallLo - contactOffset - hi : wallHi + contactOffset - lo;
                    t.position = t.position + (axis == 0 ? new Vector3(move, 0f, 0f) : new Vector3(0f, move, 0f));
                    if (fromBelow ? velocity > 0f : velocity < 0f)
                        velocity = 0f;
                }
            return velocity;
        }
    }
}
