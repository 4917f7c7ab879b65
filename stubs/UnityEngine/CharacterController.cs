// Stand-in for the Unity engine: CharacterController, an upright capsule moved by Move, pushed out of solid colliders and kept above y = 0.
using System.Collections.Generic;

namespace UnityEngine
{
    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        public Vector3 center;
        private bool grounded;
        private Vector3 lastVelocity;

        public bool isGrounded => grounded;

        public Vector3 velocity => lastVelocity;

        internal override void Shape(out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 s = PhysicsGeometry.Scale(transform);
            r = radius * System.MathF.Max(s.x, s.z);
            float half = System.MathF.Max(height * s.y * 0.5f - r, 0f);
            Vector3 c = transform.position + PhysicsGeometry.Mul(center, s);
            a = c - Vector3.up * half;
            b = c + Vector3.up * half;
        }

        // Grounded when it ends on the floor or was pushed up by a collider under it; each solid collider
        // it ran into gets one OnControllerColliderHit, sent after the move.
        public void Move(Vector3 motion)
        {
            // Move returns nothing here, where Unity's returns CollisionFlags, and a disabled or
            // inactive controller is skipped silently, where Unity logs an error.
            if (!enabled || !gameObject.activeInHierarchy)
            {
                return;
            }
            Vector3 start = transform.position;
            // The motion is applied whole and overlaps are pushed out afterwards, unlike Unity's
            // controller, which sweeps and slides along what it meets.
            transform.position = start + motion;
            grounded = false;
            List<ControllerColliderHit> hits = new List<ControllerColliderHit>();
            foreach (Collider other in Object.FindObjectsOfType<Collider>())
            {
                if (other == this || other.isTrigger || !other.enabled || Owns(other))
                {
                    continue;
                }
                float gap = PhysicsGeometry.Gap(this, other, out Vector3 mine, out Vector3 theirs, out Vector3 normal);
                if (gap < 0f)
                {
                    transform.position = transform.position - normal * gap;
                    grounded |= normal.y > 0.5f;
                    hits.Add(new ControllerColliderHit(this, other, theirs, normal, motion));
                }
            }
            float bottom = Bottom;
            if (bottom <= 1e-4f)
            {
                transform.position = transform.position + Vector3.up * System.MathF.Max(-bottom, 0f);
                grounded = true;
            }
            lastVelocity = Time.deltaTime > 0f ? (transform.position - start) / Time.deltaTime : Vector3.zero;
            foreach (ControllerColliderHit hit in hits)
            {
                gameObject.SendMessage("OnControllerColliderHit", hit);
            }
        }

        private bool Owns(Collider other)
        {
            for (Transform t = other.transform; t != null; t = t.parent)
            {
                if (t == transform)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
