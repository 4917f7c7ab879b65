// Stand-in for the Unity engine: BoxCollider, kept axis-aligned (the transform's rotation only moves its center).
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1f, 1f, 1f);
        public Vector3 center;

        internal override bool IsBox
        {
            get { return true; }
        }

        internal override void Shape(out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 half = PhysicsGeometry.Mul(size, PhysicsGeometry.Scale(transform)) * 0.5f;
            half = new Vector3(System.MathF.Abs(half.x), System.MathF.Abs(half.y), System.MathF.Abs(half.z));
            Vector3 c = WorldPoint(center);
            a = c - half;
            b = c + half;
            r = 0f;
        }
    }
}
