// Stand-in for the Unity engine: the shape arithmetic behind Physics (distances between shapes, sweeps).
namespace UnityEngine
{
    internal static class PhysicsGeometry
    {
        internal static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        internal static Vector3 Mul(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        // Absolute world scale, rotations of the parents ignored.
        internal static Vector3 Scale(Transform t)
        {
            Vector3 s = new Vector3(1f, 1f, 1f);
            for (; t != null; t = t.parent)
            {
                s = Mul(s, t.localScale);
            }
            return new Vector3(System.MathF.Abs(s.x), System.MathF.Abs(s.y), System.MathF.Abs(s.z));
        }

        private static float Get(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        }

        private static Vector3 Unit(int axis, float length)
        {
            return new Vector3(axis == 0 ? length : 0f, axis == 1 ? length : 0f, axis == 2 ? length : 0f);
        }

        internal static Vector3 OnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float lengthSq = Dot(ab, ab);
            if (lengthSq < 1e-10f)
            {
                return a;
            }
            return a + ab * System.Math.Clamp(Dot(p - a, ab) / lengthSq, 0f, 1f);
        }

        private static Vector3 InBox(Vector3 p, Vector3 min, Vector3 max)
        {
            return new Vector3(System.Math.Clamp(p.x, min.x, max.x), System.Math.Clamp(p.y, min.y, max.y), System.Math.Clamp(p.z, min.z, max.z));
        }

        // Signed distance between the surfaces of x and y (negative when they overlap); n points from y towards x,
        // px and py are the nearest surface points.
        internal static float Gap(Collider x, Collider y, out Vector3 px, out Vector3 py, out Vector3 n)
        {
            if (x.IsBox && !y.IsBox)
            {
                float flipped = Gap(y, x, out py, out px, out n);
                n = n * -1f;
                return flipped;
            }
            x.Shape(out Vector3 xa, out Vector3 xb, out float xr);
            y.Shape(out Vector3 ya, out Vector3 yb, out float yr);
            if (x.IsBox)
            {
                return BoxGap(xa, xb, ya, yb, out px, out py, out n);
            }
            // Nearest points of the capsule's segment and of y's core, found by projecting back and forth.
            Vector3 s = (xa + xb) * 0.5f, q = s;
            for (int i = 0; i < 8; i++)
            {
                q = y.IsBox ? InBox(s, ya, yb) : OnSegment(ya, yb, s);
                s = OnSegment(xa, xb, q);
            }
            q = y.IsBox ? InBox(s, ya, yb) : OnSegment(ya, yb, s);
            Vector3 d = s - q;
            float dist = d.magnitude;
            n = dist > 1e-5f ? d * (1f / dist) : Vector3.up;
            if (dist <= 1e-5f && y.IsBox)
            {
                // The segment point is inside the box: it leaves through the nearest face.
                float least = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    float below = Get(s, i) - Get(ya, i), above = Get(yb, i) - Get(s, i);
                    if (below < least)
                    {
                        least = below;
                        n = Unit(i, -1f);
                    }
                    if (above < least)
                    {
                        least = above;
                        n = Unit(i, 1f);
                    }
                }
                dist = -least;
                q = s + n * least;
            }
            px = s - n * xr;
            py = q + n * yr;
            return dist - xr - yr;
        }

        /// <summary>
        /// In this stub a box is the axis-aligned span between the two corners Shape gives, both
        /// here and in CastBox, so it cannot turn with its object's rotation as a Unity BoxCollider
        /// does.
        /// </summary>
        private static float BoxGap(Vector3 xa, Vector3 xb, Vector3 ya, Vector3 yb, out Vector3 px, out Vector3 py, out Vector3 n)
        {
            Vector3 toX = (xa + xb - ya - yb) * 0.5f;
            Vector3 outside = Vector3.zero;
            float least = float.PositiveInfinity;
            int leastAxis = 1;
            for (int i = 0; i < 3; i++)
            {
                float overlap = System.MathF.Min(Get(xb, i), Get(yb, i)) - System.MathF.Max(Get(xa, i), Get(ya, i));
                float sign = Get(toX, i) < 0f ? -1f : 1f;
                if (overlap < 0f)
                {
                    outside = outside + Unit(i, -overlap * sign);
                }
                else if (overlap < least)
                {
                    least = overlap;
                    leastAxis = i;
                }
            }
            py = InBox((xa + xb) * 0.5f, ya, yb);
            px = InBox(py, xa, xb);
            float gap = outside.magnitude;
            if (gap > 0f)
            {
                n = outside * (1f / gap);
                return gap;
            }
            n = Unit(leastAxis, Get(toX, leastAxis) < 0f ? -1f : 1f);
            return -least;
        }

        // Distance t along the unit direction d at which a sphere of radius r swept from o first touches c;
        // t = -1 when it touches c already at the start.
        internal static bool Cast(Collider c, Vector3 o, Vector3 d, float r, float maxDistance, out float t, out Vector3 n)
        {
            c.Shape(out Vector3 a, out Vector3 b, out float cr);
            // The sphere is swept as a point against the box grown by r along each axis, which
            // gives square corners. Near box edges and corners the hit therefore comes at or
            // before the point where a Unity SphereCast would touch, since Unity follows the
            // sphere's rounded outline, and the normal stays axis-aligned.
            Vector3 grow = new Vector3(r, r, r);
            bool hit = c.IsBox ? CastBox(o, d, a - grow, b + grow, out t, out n) : CastCapsule(o, d, a, b, cr + r, out t, out n);
            return hit && t <= maxDistance;
        }

        private static bool CastCapsule(Vector3 o, Vector3 d, Vector3 a, Vector3 b, float radius, out float t, out Vector3 n)
        {
            n = d * -1f;
            t = -1f;
            if ((o - OnSegment(a, b, o)).sqrMagnitude <= radius * radius)
            {
                return true;
            }
            t = float.PositiveInfinity;
            SphereCast(o, d, a, radius, ref t);
            SphereCast(o, d, b, radius, ref t);
            Vector3 ab = b - a;
            float length = ab.magnitude;
            if (length > 1e-5f)
            {
                Vector3 u = ab * (1f / length);
                Vector3 w = (o - a) - u * Dot(o - a, u);
                Vector3 v = d - u * Dot(d, u);
                float qa = Dot(v, v), qb = Dot(w, v), qc = Dot(w, w) - radius * radius;
                float disc = qb * qb - qa * qc;
                if (qa > 1e-10f && disc >= 0f)
                {
                    float tc = (-qb - System.MathF.Sqrt(disc)) / qa;
                    float h = Dot(o + d * tc - a, u);
                    if (tc >= 0f && tc < t && h >= 0f && h <= length)
                    {
                        t = tc;
                    }
                }
            }
            if (float.IsPositiveInfinity(t))
            {
                return false;
            }
            Vector3 p = o + d * t;
            n = (p - OnSegment(a, b, p)).normalized;
            return true;
        }

        private static void SphereCast(Vector3 o, Vector3 d, Vector3 center, float radius, ref float t)
        {
            Vector3 m = o - center;
            float qb = Dot(m, d), qc = Dot(m, m) - radius * radius;
            float disc = qb * qb - qc;
            if (disc >= 0f)
            {
                float ts = -qb - System.MathF.Sqrt(disc);
                if (ts >= 0f && ts < t)
                {
                    t = ts;
                }
            }
        }

        private static bool CastBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t, out Vector3 n)
        {
            float near = 0f, far = float.PositiveInfinity;
            int axis = -1;
            n = d * -1f;
            t = -1f;
            for (int i = 0; i < 3; i++)
            {
                float oi = Get(o, i), di = Get(d, i), lo = Get(min, i), hi = Get(max, i);
                if (System.MathF.Abs(di) < 1e-8f)
                {
                    if (oi < lo || oi > hi)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2)
                {
                    (t1, t2) = (t2, t1);
                }
                if (t1 > near)
                {
                    near = t1;
                    axis = i;
                }
                far = System.MathF.Min(far, t2);
                if (near > far)
                {
                    return false;
                }
            }
            if (axis >= 0)
            {
                t = near;
                n = Unit(axis, Get(d, axis) > 0f ? -1f : 1f);
            }
            return true;
        }
    }
}
