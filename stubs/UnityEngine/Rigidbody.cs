// Stand-in of the Unity engine's Rigidbody for this project, not the real engine: holds values, never moves by itself.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0, VelocityChange = 2
    }

    public enum RigidbodyInterpolation
    {
        Interpolate = 1
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public bool isKinematic;
        public bool useGravity = true;
        public RigidbodyInterpolation interpolation;
        bool sleeping;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public bool IsSleeping()
        {
            return sleeping;
        }

        public void Sleep()
        {
            sleeping = true;
        }

        public void WakeUp()
        {
            sleeping = false;
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            WakeUp();
            if (isKinematic)
            {
                return;
            }
            // The velocity changes at once here, whereas Unity applies an added force during its
            // next physics step.
            velocity += mode == ForceMode.Force ? force * Time.fixedDeltaTime / mass : force;
        }

        public void AddTorque(Vector3 torque)
        {
            WakeUp();
            if (!isKinematic)
            {
                angularVelocity += torque * Time.fixedDeltaTime / mass;
            }
        }

        public void AddExplosionForce(float force, Vector3 explosionPosition, float radius)
        {
            Vector3 d = position - explosionPosition;
            if (d.magnitude <= radius)
            {
                AddForce(d.normalized * force * (1f - d.magnitude / radius));
            }
        }
    }
}
