// Stand-in for the Unity engine: Rigidbody, moved by Physics each fixed step (gravity, velocity, floor at y = 0, out of static solids).
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public bool isKinematic;
        public float mass = 1f;
        public RigidbodyConstraints constraints;
        private const float Friction = 5f;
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
            // A moved body still carries its velocity, so a walking animal jumps and falls.
            if (hasTarget)
            {
                p = target;
                hasTarget = false;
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
            if (!isKinematic && p.y < lift)
            {
                // On the floor it stops falling, and friction slows its sliding.
                p.y = lift;
                float keep = System.MathF.Max(1f - Friction * step, 0f);
                velocity = new Vector3(velocity.x * keep, System.MathF.Max(velocity.y, 0f), velocity.z * keep);
            }
            transform.position = p;
        }

        // A body does not stay inside the static world: after the step's contacts it leaves each solid
        // collider that moves with no body of its own the shortest way, to just beyond touching distance.
        internal void PushOut()
        {
            if (isKinematic)
            {
                return;
            }
            foreach (Collider own in GetComponentsInChildren<Collider>())
            {
                if (!own.enabled || own.isTrigger || own.attachedRigidbody != this)
                {
                    continue;
                }
                foreach (Collider other in Object.FindObjectsOfType<Collider>())
                {
                    if (!other.enabled || other.isTrigger || other.Body != null)
                    {
                        continue;
                    }
                    float gap = PhysicsGeometry.Gap(own, other, out _, out _, out Vector3 normal);
                    if (gap < 0f)
                    {
                        transform.position = transform.position - normal * (gap - 2f * Physics.Skin);
                        if (PhysicsGeometry.Dot(velocity, normal) < 0f)
                        {
                            velocity = velocity - normal * PhysicsGeometry.Dot(velocity, normal);
                        }
                    }
                }
            }
        }
    }
}
