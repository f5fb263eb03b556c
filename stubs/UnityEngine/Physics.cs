// Stand-in for Unity's physics: box and capsule colliders as boxes around their transform,
// raycasts against enabled colliders on a layer mask, trigger enter messages, and a rigidbody
// that only keeps its velocity. No bodies are simulated.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        internal virtual Vector3 Size() => Vector3.one;

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 scaled = Vector3.Scale(Size(), s);
                // The size is scaled but not rotated, so a rotated collider gets a different box
                // here than Unity's world bounds, which enclose the rotated shape.
                return new Bounds(transform.position + transform.rotation * Vector3.Scale(center, s),
                    new Vector3(System.Math.Abs(scaled.x), System.Math.Abs(scaled.y), System.Math.Abs(scaled.z)));
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 Size() => size;
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2;
        internal override Vector3 Size() => new Vector3(radius * 2, height, radius * 2);
    }

    public enum ForceMode
    {
        VelocityChange,
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> overlapping = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> Live() =>
            Object.FindObjectsOfType<Collider>().Where(c => c.enabled);

        /// <summary>The nearest enabled collider on the mask's layers within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float nearest = maxDistance;
            foreach (Collider c in Live().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                if (c.bounds.IntersectRay(ray, out float distance) && distance <= nearest)
                {
                    nearest = distance;
                    hitInfo = new RaycastHit { collider = c, distance = distance, point = ray.GetPoint(distance) };
                }
            }
            return hitInfo.collider;
        }

        /// <summary>
        /// Sends OnTriggerEnter(other) to both objects when two colliders, one of them a trigger,
        /// start to overlap.
        /// </summary>
        internal static void SendTriggers()
        {
            List<Collider> colliders = Live().ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Unity sends trigger messages only when at least one of the two objects has a
                    // Rigidbody, while this stub needs none.
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger) || !a.enabled || !b.enabled
                        || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy || !a.bounds.Intersects(b.bounds))
                        continue;
                    now.Add((a, b));
                    if (overlapping.Contains((a, b)))
                        continue;
                    a.SendMessage("OnTriggerEnter", b);
                    b.SendMessage("OnTriggerEnter", a);
                }
            overlapping.Clear();
            overlapping.UnionWith(now);
        }
    }
}
