// A plain stand-in for the Unity engine, not Unity's code: plain physics with no gravity and no
// collisions between bodies, springs, box colliders, triggers, raycasts, layers, a top-down camera
// and renderers that draw nothing, with only the members that the scripts, the example and the
// tests call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        internal Vector3 angularVelocity;

        public void AddForce(Vector3 force) => velocity += force * (Time.fixedDeltaTime / mass);

        public void AddRelativeForce(Vector3 force) => AddForce(transform.rotation * force);

        public void AddRelativeTorque(Vector3 torque) => angularVelocity += transform.rotation * torque * (Time.fixedDeltaTime / mass);
    }

    /// <summary>Pulls its body back to the world point where the anchor lay when the joint was added.</summary>
    public class SpringJoint : Component
    {
        public float spring = 10f;
        public float damper = 0.2f;
        public Vector3 anchor;
        internal Vector3 anchorPoint;

        void Awake()
        {
            anchorPoint = transform.position + transform.rotation * anchor;
        }
    }

    /// <summary>An axis-aligned box of the object's world scale around its position.</summary>
    public class Collider : Component
    {
        public bool isTrigger;

        internal Vector3 min => transform.position - transform.lossyScale * 0.5f;
        internal Vector3 max => transform.position + transform.lossyScale * 0.5f;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction * (1f / direction.magnitude);
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();

        /// <summary>The nearest box that the ray meets within maxDistance, on a layer in layerMask.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            hit = default;
            float nearest = maxDistance;
            foreach (Collider c in Host.All<Collider>().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                float enter = 0f, exit = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    float a = (c.min[i] - ray.origin[i]) / ray.direction[i], b = (c.max[i] - ray.origin[i]) / ray.direction[i];
                    enter = System.Math.Max(enter, System.Math.Min(a, b));
                    exit = System.Math.Min(exit, System.Math.Max(a, b));
                }
                if (enter <= exit && enter <= nearest)
                {
                    nearest = enter;
                    hit.collider = c;
                }
            }
            return hit.collider != null;
        }

        /// <summary>One fixed step: springs pull, bodies move and spin, triggers learn what entered them.</summary>
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody body in Host.All<Rigidbody>())
            {
                SpringJoint joint = body.GetComponent<SpringJoint>();
                if (joint != null)
                {
                    body.velocity += (joint.spring * (joint.anchorPoint - body.transform.position) - joint.damper * body.velocity) * (dt / body.mass);
                }
                body.transform.position += body.velocity * dt;
                float spin = body.angularVelocity.magnitude;
                if (spin > 0f)
                {
                    body.transform.rotation = Quaternion.AngleAxis(spin * dt * 180f / System.MathF.PI, body.angularVelocity) * body.transform.rotation;
                }
            }
            List<Collider> colliders = Host.All<Collider>();
            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider trigger in colliders.Where(c => c.isTrigger))
            {
                foreach (Collider other in colliders.Where(c => c != trigger && c.GetComponent<Rigidbody>() != null))
                {
                    if (!other.gameObject.destroyed && Enumerable.Range(0, 3).All(i => other.min[i] < trigger.max[i] && trigger.min[i] < other.max[i]))
                    {
                        now.Add((trigger, other));
                        if (!overlaps.Contains((trigger, other)))
                        {
                            trigger.gameObject.components.ForEach(script => Host.Send(script, "OnTriggerEnter", other));
                        }
                    }
                }
            }
            overlaps.Clear();
            overlaps.UnionWith(now);
        }
    }

    /// <summary>Layer names are the host's table, as Unity's tag manager holds them.</summary>
    public static class LayerMask
    {
        public static readonly string[] names = new string[32];

        public static int NameToLayer(string layerName) => System.Array.IndexOf(names, layerName);

        public static int GetMask(params string[] layerNames) =>
            layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (mask, l) => mask | 1 << l);
    }

    /// <summary>A top-down camera: screen point (x, y) is the ray straight down from its position moved by (x, 0, y).</summary>
    public class Camera : Component
    {
        public static Camera main => Host.All<Camera>().FirstOrDefault();

        public Ray ScreenPointToRay(Vector3 position) =>
            new Ray(transform.position + new Vector3(position.x, 0f, position.y), Vector3.down);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material own;

        public Material material => own ??= new Material();
    }

    public class Material
    {
        public Color color = new Color(1f, 1f, 1f);
    }
}
