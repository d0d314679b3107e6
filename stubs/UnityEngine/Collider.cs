// Stand-in of the Unity engine's colliders for this project, not the real engine: world bounds only, no shapes.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>
        /// bounds ignores enabled and the object's active state in this stub, unlike Unity, which
        /// gives an empty box for a disabled collider or an inactive object.
        /// </summary>
        public Bounds bounds
        {
            get { return WorldBounds(); }
        }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody r = t.GetComponent<Rigidbody>();
                    if (r != null)
                    {
                        return r;
                    }
                }
                return null;
            }
        }

        internal virtual Bounds WorldBounds()
        {
            return Box(Vector3.zero, Vector3.one);
        }

        internal Bounds Box(Vector3 center, Vector3 size)
        {
            Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f);
                b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(corner, size)));
            }
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Bounds WorldBounds()
        {
            return Box(center, size);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Bounds WorldBounds()
        {
            Vector3 l = transform.lossyScale;
            float m = Mathf.Max(Mathf.Abs(l.x), Mathf.Max(Mathf.Abs(l.y), Mathf.Abs(l.z)));
            return new Bounds(transform.TransformPoint(center), Vector3.one * (radius * m * 2f));
        }
    }
}
