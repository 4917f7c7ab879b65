// Stand-in for the Unity engine: SphereCollider, scaled by the largest axis of the transform's scale.
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center;

        internal override void Shape(out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 s = PhysicsGeometry.Scale(transform);
            a = b = WorldPoint(center);
            r = radius * System.MathF.Max(s.x, System.MathF.Max(s.y, s.z));
        }
    }
}
