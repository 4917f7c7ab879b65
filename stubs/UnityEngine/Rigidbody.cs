// Stand-in for the Unity engine: Rigidbody, moved by Physics each fixed step (gravity, velocity, floor at y = 0).
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public bool isKinematic;
        public float mass = 1f;
        public RigidbodyConstraints constraints;
        private bool hasTarget;
        private Vector3 target;

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        // Taken at the next fixed step.
        public void MovePosition(Vector3 position)
        {
            target = position;
            hasTarget = true;
        }

        internal void Step(float step)
        {
            Vector3 p = transform.position;
            float lift = 0f;
            foreach (Collider c in GetComponentsInChildren<Collider>())
            {
                if (c.enabled && !c.isTrigger && c.attachedRigidbody == this)
                {
                    lift = System.MathF.Max(lift, p.y - c.Bottom);
                }
            }
            if (!isKinematic)
            {
                if (useGravity)
                {
                    velocity = velocity + Physics.gravity * step;
                }
                velocity = new Vector3(
                    (constraints & RigidbodyConstraints.FreezePositionX) != 0 ? 0f : velocity.x,
                    (constraints & RigidbodyConstraints.FreezePositionY) != 0 ? 0f : velocity.y,
                    (constraints & RigidbodyConstraints.FreezePositionZ) != 0 ? 0f : velocity.z);
                p = p + velocity * step;
            }
            if (hasTarget)
            {
                p = target;
                hasTarget = false;
            }
            if (!isKinematic && p.y < lift)
            {
                p.y = lift;
                velocity.y = System.MathF.Max(velocity.y, 0f);
            }
            transform.position = p;
        }
    }
}
