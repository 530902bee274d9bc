// Stand-in for Unity, not the engine: box-only physics (axis-aligned boxes around each object's position),
// raycasts, trigger messages, and navigation in straight lines, written from what the game's scripts call (see README.md).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal virtual Vector3 WorldCenter => transform.position;
        internal virtual Vector3 Size => Vector3.zero;
        internal Vector3 Min => WorldCenter - Size * 0.5f;
        internal Vector3 Max => WorldCenter + Size * 0.5f;
        internal bool Active => enabled && !destroyed && gameObject.live;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 WorldCenter => transform.position + center;
        internal override Vector3 Size => size;
    }

    public class CharacterController : Collider
    {
        public float height = 2f;
        public float radius = 0.5f;
        public Vector3 center;
        internal override Vector3 WorldCenter => transform.position + center;
        internal override Vector3 Size => new Vector3(2f * radius, height, 2f * radius);

        // Moves the object; its bottom does not sink through a solid collider under it.
        public void Move(Vector3 motion)
        {
            float bottomBefore = Min.y;
            // Only sinking through a floor is undone; walls and ceilings are passed through,
            // unlike Unity's controller, which slides along them and returns CollisionFlags.
            transform.position += motion;
            foreach (Collider c in Physics.Colliders(-1))
            {
                if (c.isTrigger || c.gameObject == gameObject || c.Max.y > bottomBefore + 0.01f || c.Max.y <= Min.y) continue;
                if (Overlap(c.Min.x, c.Max.x, Min.x, Max.x) && Overlap(c.Min.z, c.Max.z, Min.z, Max.z))
                    transform.position += new Vector3(0f, c.Max.y - Min.y, 0f);
            }
        }

        static bool Overlap(float aMin, float aMax, float bMin, float bMax) => aMin < bMax && bMin < aMax;
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static List<Collider> Colliders(int layerMask)
        {
            return GameObject.all.Where(g => g.live && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToList();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, ~(1 << 2));
        }

        // The nearest collider on the mask within the distance, triggers included; none that holds the origin.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            Vector3 d = direction.normalized;
            foreach (Collider c in Colliders(layerMask))
            {
                float near = 0f, far = float.MaxValue;
                bool inside = true, hit = true;
                for (int axis = 0; axis < 3 && hit; axis++)
                {
                    float o = Get(origin, axis), dir = Get(d, axis), min = Get(c.Min, axis), max = Get(c.Max, axis);
                    inside &= o > min && o < max;
                    if (System.Math.Abs(dir) < 1e-8f)
                    {
                        hit = o >= min && o <= max;
                        continue;
                    }
                    float t1 = (min - o) / dir, t2 = (max - o) / dir;
                    near = System.Math.Max(near, System.Math.Min(t1, t2));
                    far = System.Math.Min(far, System.Math.Max(t1, t2));
                    hit = near <= far;
                }
                if (hit && !inside && near <= maxDistance && near < hitInfo.distance)
                    hitInfo = new RaycastHit { collider = c, point = origin + d * near, distance = near };
            }
            return hitInfo.collider != null;
        }

        static float Get(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

        public static bool CheckSphere(Vector3 position, float radius, int layerMask)
        {
            return Colliders(layerMask).Any(c => (Clamp(position, c.Min, c.Max) - position).magnitude <= radius);
        }

        static Vector3 Clamp(Vector3 p, Vector3 min, Vector3 max)
        {
            return new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
        }

        static bool Overlap(Collider a, Collider b)
        {
            return a.Min.x < b.Max.x && b.Min.x < a.Max.x && a.Min.y < b.Max.y && b.Min.y < a.Max.y && a.Min.z < b.Max.z && b.Min.z < a.Max.z;
        }

        // OnTriggerEnter / OnTriggerExit to both sides, for a trigger and a collider whose object has a CharacterController or Rigidbody.
        internal static void SendTriggerMessages()
        {
            // No OnTriggerStay is ever sent, unlike Unity. A CharacterController or Rigidbody
            // counts only on the non-trigger side, so a trigger carrying its own Rigidbody gets no
            // messages against plain colliders.
            List<Collider> all = Colliders(-1);
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Collider trigger in all.Where(c => c.isTrigger))
                foreach (Collider other in all)
                    if (other.gameObject != trigger.gameObject && Overlap(trigger, other)
                        && (other.GetComponent<CharacterController>() != null || other.GetComponent<Rigidbody>() != null))
                        now.Add((trigger, other));
            foreach ((Collider, Collider) pair in now.Where(p => !touching.Contains(p)).ToList()) Send(pair, "OnTriggerEnter");
            foreach ((Collider, Collider) pair in touching.Where(p => !now.Contains(p) && p.Item1.Active && p.Item2.Active).ToList()) Send(pair, "OnTriggerExit");
            touching = now;
        }

        static void Send((Collider trigger, Collider other) pair, string message)
        {
            Engine.SendToObject(pair.trigger.gameObject, message, pair.other);
            Engine.SendToObject(pair.other.gameObject, message, pair.trigger);
        }
    }
}

namespace UnityEngine.AI
{
    // Walks straight toward its destination each frame, facing its way, and stops on it.
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        Vector3 destination;
        bool hasPath;

        public bool pathPending => false;
        public Vector3 velocity { get; private set; }
        public float remainingDistance => hasPath ? (destination - transform.position).magnitude : 0f;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            // Always true here; Unity's agent returns false when no path can be requested.
            return true;
        }

        public void ResetPath()
        {
            hasPath = false;
            velocity = Vector3.zero;
        }

        void Update()
        {
            if (!hasPath) return;
            Vector3 way = destination - transform.position;
            // stoppingDistance is ignored, so the agent always walks onto the destination itself,
            // while Unity's agent halts once within that distance.
            if (way.magnitude <= speed * Time.deltaTime)
            {
                transform.position = destination;
                ResetPath();
                return;
            }
            velocity = way.normalized * speed;
            transform.position += velocity * Time.deltaTime;
            if (new Vector3(way.x, 0f, way.z) != Vector3.zero) transform.rotation = Quaternion.LookRotation(new Vector3(way.x, 0f, way.z));
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        // The walkable surface is the whole plane y = 0.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = new Vector3(sourcePosition.x, 0f, sourcePosition.z) };
            return Mathf.Abs(sourcePosition.y) <= maxDistance;
        }
    }
}
