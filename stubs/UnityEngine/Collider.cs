// Stand-in for the Unity engine: Collider, the base of the simple shapes physics works with.
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        private bool isEnabled = true;

        public bool isTrigger;

        public bool enabled
        {
            get => isEnabled;
            set => isEnabled = value;
        }

        // The nearest Rigidbody on this object or above it.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        public Bounds bounds
        {
            get
            {
                Shape(out Vector3 a, out Vector3 b, out float r);
                Vector3 min = new Vector3(System.MathF.Min(a.x, b.x) - r, System.MathF.Min(a.y, b.y) - r, System.MathF.Min(a.z, b.z) - r);
                Vector3 max = new Vector3(System.MathF.Max(a.x, b.x) + r, System.MathF.Max(a.y, b.y) + r, System.MathF.Max(a.z, b.z) + r);
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        internal virtual bool IsBox => false;

        // The body a collider moves with (its Rigidbody or CharacterController); colliders of one body never meet.
        internal Component Body
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Component body = t.GetComponent<Rigidbody>();
                    body = body != null ? body : t.GetComponent<CharacterController>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        internal float Bottom => bounds.min.y;

        // World shape: a capsule's segment a-b and radius r (r = 0 for a box), or for a box its world min (a) and max (b).
        internal abstract void Shape(out Vector3 a, out Vector3 b, out float r);

        internal Vector3 WorldPoint(Vector3 local)
        {
            return transform.position + transform.rotation * PhysicsGeometry.Mul(local, PhysicsGeometry.Scale(transform));
        }
    }
}
