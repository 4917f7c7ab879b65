// Stand-in for the Unity engine: RaycastHit, one result of a ray or sphere cast.
namespace UnityEngine
{
    public struct RaycastHit
    {
        internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
        {
            this.collider = collider;
            this.point = point;
            this.normal = normal;
            this.distance = distance;
        }

        // Null for the floor plane at y = 0.
        public Collider collider { get; }

        public Vector3 point { get; }

        public Vector3 normal { get; }

        public float distance { get; }

        public Transform transform => collider != null ? collider.transform : null;

        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }
}
