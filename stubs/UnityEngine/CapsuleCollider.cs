// Stand-in for the Unity engine: CapsuleCollider, a segment along one local axis plus a radius.
namespace UnityEngine
{
    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        public Vector3 center;
        // 0 = x, 1 = y, 2 = z.
        public int direction = 1;

        internal override void Shape(out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 s = PhysicsGeometry.Scale(transform);
            Vector3 axis = direction == 0 ? transform.right : direction == 2 ? transform.forward : transform.up;
            float along = direction == 0 ? s.x : direction == 2 ? s.z : s.y;
            float across = direction == 0 ? System.MathF.Max(s.y, s.z) : direction == 2 ? System.MathF.Max(s.x, s.y) : System.MathF.Max(s.x, s.z);
            r = radius * across;
            float half = System.MathF.Max(height * along * 0.5f - r, 0f);
            Vector3 c = WorldPoint(center);
            a = c - axis * half;
            b = c + axis * half;
        }
    }
}
