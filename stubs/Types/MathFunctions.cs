// Stand-in for the host SDK's math library: geometric helpers, computed for real.
namespace ABB.Robotics.Math
{
    public static partial class MathFunctions
    {
        /// <summary>The circle through three points; false when they lie on one line.</summary>
        public static bool ThreePointCircle(Vector3 p1, Vector3 p2, Vector3 p3, out double radius, out Vector3 center, out Vector3 normal)
        {
            Vector3 a = p1 - p3, b = p2 - p3, n = a.Cross(b);
            double n2 = n.Dot(n);
            radius = 0; center = default(Vector3); normal = default(Vector3);
            if (n2 <= 1e-12 * a.Dot(a) * b.Dot(b)) return false;
            center = p3 + (b * a.Dot(a) - a * b.Dot(b)).Cross(n) / (2 * n2);
            radius = center.Distance(p1);
            normal = n.Normalized();
            return true;
        }
    }
}
