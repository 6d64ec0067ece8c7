// Stand-in for the Unity engine: box colliders, ray and sphere queries, triggers, rigid bodies,
// the camera's rays and a navigation agent that walks straight to its destination.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        public static int NameToLayer(string layerName) { return System.Array.IndexOf(Host.layers, layerName); }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer >= 0)
                    mask |= 1 << layer;
            }
            return mask;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider.transform; } }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public abstract Bounds bounds { get; }
    }

    // Axis-aligned: the box follows position and scale, not rotation.
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.localToWorldMatrix.MultiplyPoint3x4(center),
                    new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)));
            }
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        internal static readonly HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

        static List<Collider> Colliders(int layerMask, QueryTriggerInteraction query)
        {
            var found = new List<Collider>();
            foreach (GameObject go in Host.objects)
            {
                if (!go.inScene || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
                    continue;
                foreach (Component c in go.components)
                {
                    Collider col = c as Collider;
                    if (col != null && col.enabled && !(col.isTrigger && query == QueryTriggerInteraction.Ignore))
                        found.Add(col);
                }
            }
            return found;
        }

        // The nearest hit within maxDistance; a box that holds the ray's origin is not hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = new RaycastHit { distance = float.PositiveInfinity };
            foreach (Collider col in Colliders(layerMask, queryTriggerInteraction))
            {
                Bounds b = col.bounds;
                float d;
                if (!b.Contains(ray.origin) && b.IntersectRay(ray, out d) && d <= maxDistance && d < hitInfo.distance)
                    hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = col };
            }
            return hitInfo.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Colliders(layerMask, queryTriggerInteraction).FindAll(c => Vector3.Distance(c.bounds.ClosestPoint(position), position) <= radius).ToArray();
        }

        // Sends OnTriggerEnter and OnTriggerExit to both objects when a trigger starts or stops
        // overlapping another collider.
        internal static void Step()
        {
            List<Collider> all = Colliders(~0, QueryTriggerInteraction.Collide);
            var now = new HashSet<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    // Unity sends trigger messages only when at least one of the two objects has a
                    // Rigidbody. This stub pairs any trigger with any other enabled collider on a
                    // different object, whether or not a Rigidbody is present.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && a.bounds.Intersects(b.bounds))
                        now.Add(new KeyValuePair<Collider, Collider>(a, b));
                }
            }
            foreach (var pair in now)
            {
                if (!touching.Contains(pair))
                    Send("OnTriggerEnter", pair);
            }
            foreach (var pair in touching)
            {
                if (!now.Contains(pair) && all.Contains(pair.Key) && all.Contains(pair.Value))
                    Send("OnTriggerExit", pair);
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Send(string message, KeyValuePair<Collider, Collider> pair)
        {
            pair.Key.gameObject.SendMessage(message, pair.Value);
            pair.Value.gameObject.SendMessage(message, pair.Key);
        }
    }

    public class Rigidbody : Component
    {
        public float maxAngularVelocity = 7f;
        public Vector3 angularVelocity;
        Vector3 angularAcceleration;

        // Every mode is taken as an acceleration in local space.
        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            angularAcceleration += transform.rotation * torque;
        }

        internal override void Step(float deltaTime)
        {
            angularVelocity += angularAcceleration * deltaTime;
            angularAcceleration = Vector3.zero;
            if (angularVelocity.magnitude > maxAngularVelocity)
                angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            if (angularVelocity.magnitude > 0f)
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * deltaTime * Mathf.Rad2Deg, angularVelocity.normalized) * transform.rotation;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        // The enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Host.objects)
                {
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && go.inScene && go.activeInHierarchy && cam.enabled && go.CompareTag("MainCamera"))
                        return cam;
                }
                return null;
            }
        }

        // A perspective ray through the pixel, along the camera's forward (+z).
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = (float)Screen.width / Screen.height;
            Vector3 dir = new Vector3((pos.x / Screen.width * 2f - 1f) * tan * aspect, (pos.y / Screen.height * 2f - 1f) * tan, 1f);
            // Unity starts this ray on the camera's near clipping plane. This stub starts it at
            // the camera's own position and ignores the point's z.
            return new Ray(transform.position, transform.rotation * dir);
        }
    }
}

namespace UnityEngine.AI
{
    // There is no navmesh: the agent walks its object straight to the destination at its speed.
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool isStopped;
        public Vector3 velocity { get; private set; }
        Vector3 target;
        bool hasPath;

        public Vector3 destination { get { return hasPath ? target : transform.position; } set { target = value; hasPath = true; } }

        internal override void Step(float deltaTime)
        {
            Vector3 toTarget = target - transform.position;
            if (!enabled || isStopped || !hasPath || toTarget.magnitude < 1e-4f || deltaTime <= 0f)
            {
                velocity = Vector3.zero;
                return;
            }
            // Unity's agent accelerates up to its speed and brakes near the end. This stub moves
            // at full speed from the first step and stops exactly on the destination.
            float step = Mathf.Min(speed * deltaTime, toTarget.magnitude);
            transform.position += toTarget.normalized * step;
            velocity = toTarget.normalized * (step / deltaTime);
        }
    }
}
