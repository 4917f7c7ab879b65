// Stand-in for the Unity engine: Collision, what OnCollisionEnter/Stay/Exit receive about the other body.
namespace UnityEngine
{
    public class Collision
    {
        internal Collision(Collider other, Vector3 relativeVelocity, ContactPoint[] contacts)
        {
            collider = other;
            Rigidbody body = other.attachedRigidbody;
            gameObject = body != null ? body.gameObject : other.gameObject;
            this.relativeVelocity = relativeVelocity;
            this.contacts = contacts;
        }

        public Collider collider { get; }

        // The other body's object: its Rigidbody's object when it has one, else the collider's.
        public GameObject gameObject { get; }

        public Transform transform => gameObject.transform;

        public Rigidbody rigidbody => collider.attachedRigidbody;

        // Velocity of the receiving body minus that of the other body.
        public Vector3 relativeVelocity { get; }

        public ContactPoint[] contacts { get; }
    }
}
