// Stand-in of the Unity engine's physics queries and contact messages for this project, not the real engine:
// colliders are their world bounds, and contacts are reported by the host.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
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
        public Vector3 normal;
        public float distance;
        public Collider collider;

        public Rigidbody rigidbody
        {
            get { return collider != null ? collider.attachedRigidbody : null; }
        }

        public Transform transform
        {
            get
            {
                Rigidbody r = rigidbody;
                return r != null ? r.transform : collider != null ? collider.transform : null;
            }
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }

        public Transform transform
        {
            get { return rigidbody != null ? rigidbody.transform : collider.transform; }
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        static Vector3 g = new Vector3(0f, -9.81f, 0f);

        public static Vector3 gravity
        {
            get { return g; }
            set { g = value; }
        }

        static IEnumerable<Collider> Colliders(int layerMask)
        {
            foreach (GameObject go in Engine.AllObjects())
            {
                if (go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
                {
                    foreach (Collider c in go.GetComponents<Collider>())
                    {
                        if (c.enabled)
                        {
                            yield return c;
                        }
                    }
                }
            }
        }

        static Vector3 Clamp(Vector3 p, Bounds b)
        {
            Vector3 a = b.min, c = b.max;
            return new Vector3(Mathf.Clamp(p.x, a.x, c.x), Mathf.Clamp(p.y, a.y, c.y), Mathf.Clamp(p.z, a.z, c.z));
        }

        static bool Slab(int axis, float o, float d, float min, float max, ref float near, ref float far, ref Vector3 n)
        {
            if (Mathf.Abs(d) < 1e-9f)
            {
                return o >= min && o <= max;
            }
            float t1 = ((d > 0f ? min : max) - o) / d, t2 = ((d > 0f ? max : min) - o) / d;
            if (t1 > near)
            {
                near = t1;
                float side = d > 0f ? -1f : 1f;
                n = new Vector3(axis == 0 ? side : 0f, axis == 1 ? side : 0f, axis == 2 ? side : 0f);
            }
            far = Mathf.Min(far, t2);
            return near <= far;
        }

        static List<RaycastHit> Cast(Vector3 origin, float radius, Vector3 direction, float distance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 d = direction.normalized;
            foreach (Collider c in Colliders(layerMask))
            {
                Bounds b = c.bounds;
                // Growing the bounds by the radius gives a box with square corners, so a sphere
                // passing diagonally near a corner can hit here where Unity's rounded sweep would
                // miss.
                b.extents += Vector3.one * radius;
                Vector3 a = b.min, e = b.max;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                Vector3 n = Vector3.zero;
                if (!Slab(0, origin.x, d.x, a.x, e.x, ref near, ref far, ref n) || !Slab(1, origin.y, d.y, a.y, e.y, ref near, ref far, ref n)
                    || !Slab(2, origin.z, d.z, a.z, e.z, ref near, ref far, ref n) || near < 0f || near > distance)
                {
                    continue;
                }
                hits.Add(new RaycastHit { normal = n, distance = near, collider = c });
            }
            // Hits come back nearest first, while Unity's RaycastAll and SphereCastAll return them
            // in no set order.
            hits.Sort((h, k) => h.distance.CompareTo(k.distance));
            return hits;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, 0f, direction, distance, layerMask).Count > 0;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, 0f, direction, distance, layerMask).ToArray();
        }

        public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(ray.origin, ray.direction, distance, layerMask);
        }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, radius, direction, distance, layerMask).ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
        {
            return Colliders(layerMask).Where(c => (Clamp(position, c.bounds) - position).magnitude <= radius).ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
        {
            return OverlapSphere(position, radius, layerMask).Length > 0;
        }

        public static void Contact(GameObject a, GameObject b, string phase)
        {
            Collider ca = FirstCollider(a), cb = FirstCollider(b);
            if (ca == null || cb == null)
            {
                Debug.LogError("Physics.Contact: no enabled collider on " + (ca == null ? a.name : b.name));
                return;
            }
            string when = phase == "enter" ? "Enter" : phase == "stay" ? "Stay" : "Exit";
            if (ca.isTrigger || cb.isTrigger)
            {
                Send(ca, "OnTrigger" + when, cb);
                Send(cb, "OnTrigger" + when, ca);
            }
            else
            {
                Collision forA = Describe(ca, cb), forB = Describe(cb, ca);
                Send(ca, "OnCollision" + when, forA);
                Send(cb, "OnCollision" + when, forB);
            }
        }

        static Collider FirstCollider(GameObject go)
        {
            return go.GetComponents<Collider>().FirstOrDefault(c => c.enabled) ?? go.GetComponentsInChildren<Collider>().FirstOrDefault(c => c.enabled);
        }

        static void Send(Collider receiver, string message, object arg)
        {
            GameObject go = receiver.gameObject;
            Rigidbody r = receiver.attachedRigidbody;
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (r != null && r.gameObject != go)
            {
                r.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            }
        }

        static Collision Describe(Collider self, Collider other)
        {
            Bounds bs = self.bounds, bo = other.bounds;
            // Unity reports the real contact points; here there is always one, the midpoint of the
            // closest points of the two bounds, so boxes spanning x 0 to 1 and 1.2 to 2, alike in
            // y and z, meet at x 1.1.
            Vector3 ps = Clamp(bo.center, bs), po = Clamp(ps, bo);
            Rigidbody rs = self.attachedRigidbody, ro = other.attachedRigidbody;
            return new Collision
            {
                collider = other,
                rigidbody = ro,
                relativeVelocity = (rs != null ? rs.velocity : Vector3.zero) - (ro != null ? ro.velocity : Vector3.zero),
                contacts = new[] { new ContactPoint { point = (ps + po) * 0.5f } }
            };
        }

        internal static void Reset()
        {
            g = new Vector3(0f, -9.81f, 0f);
        }
    }
}
