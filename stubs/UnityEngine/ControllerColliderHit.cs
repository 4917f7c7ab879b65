// Stand-in for the Unity engine: ControllerColliderHit, a CharacterController.Move running into a collider.
namespace UnityEngine
{
    /// <summary>
    /// Unity's ControllerColliderHit also has rigidbody and moveLength, which this stub lacks.
    /// </summary>
    public class ControllerColliderHit
    {
        internal ControllerColliderHit(CharacterController controller, Collider collider, Vector3 point, Vector3 normal, Vector3 motion)
        {
            this.controller = controller;
            this.collider = collider;
            this.point = point;
            this.normal = normal;
            moveDirection = motion.normalized;
        }

        public CharacterController controller { get; }

        public Collider collider { get; }

        public GameObject gameObject => collider.gameObject;

        public Transform transform => collider.transform;

        public Vector3 point { get; }

        public Vector3 normal { get; }

        public Vector3 moveDirection { get; }
    }
}
