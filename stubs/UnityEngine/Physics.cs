// Stand-in for Unity's physics queries and colliders (UnityEngine): rays hit colliders by their world bounds; triggers by overlapping bounds.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public abstract Bounds bounds { get; }
        internal bool Usable { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds { get { return transform.WorldBox(center, size); } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        /// <summary>
        /// Bounds are the cube around the sphere, and rays test that cube, so a ray passing a
        /// corner of it hits here where it would miss Unity's sphere.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                var scale = transform.lossyScale;
                float largest = Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
                return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * radius * largest));
            }
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
        }

        /// <summary>Every enabled collider of an active object in the mask whose bounds the ray enters, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (var collider in Colliders())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0) { continue; }
                var box = collider.bounds;
                float distance;
                // A ray that starts inside a box does not hit it.
                if (!box.IntersectRay(ray, out distance) || distance < 0f || distance > maxDistance) { continue; }
                hits.Add(new RaycastHit { collider = collider, distance = distance });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        internal static List<Collider> Colliders()
        {
            return Runtime.SceneObjects().SelectMany(go => go.components).OfType<Collider>().Where(c => c.Usable).ToList();
        }

        static readonly HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

        /// <summary>After each fixed step: OnTriggerEnter/Exit on both sides when bounds start or stop overlapping a trigger.</summary>
        internal static void UpdateTriggers()
        {
            var colliders = Colliders();
            var now = new HashSet<KeyValuePair<Collider, Collider>>();
            // No Rigidbody is needed here, unlike Unity; two overlapping triggers form two pairs,
            // so each side gets each message twice.
            foreach (var trigger in colliders.Where(c => c.isTrigger))
            {
                foreach (var other in colliders)
                {
                    if (other.gameObject == trigger.gameObject || !trigger.bounds.Intersects(other.bounds)) { continue; }
                    now.Add(new KeyValuePair<Collider, Collider>(trigger, other));
                }
            }
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList()) { Notify("OnTriggerEnter", pair); }
            // Disabling, deactivating or destroying a collider sends OnTriggerExit here, at least
            // to the other side; Unity sends none in those cases.
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList()) { Notify("OnTriggerExit", pair); }
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Notify(string message, KeyValuePair<Collider, Collider> pair)
        {
            if (pair.Key) { pair.Key.gameObject.SendMessage(message, pair.Value, SendMessageOptions.DontRequireReceiver); }
            if (pair.Value) { pair.Value.gameObject.SendMessage(message, pair.Key, SendMessageOptions.DontRequireReceiver); }
        }

        internal static void Reset() { touching.Clear(); }
    }
}
