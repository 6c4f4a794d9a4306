// Stand-in of the host's math library: rigid-frame checks, clean-up and comparison within rounding.

namespace ABB.Robotics.Math
{
    public partial struct Matrix4
    {
        /// <summary>True when the axes are orthonormal and right-handed and the last row is 0 0 0 1.</summary>
        public bool IsRigid()
        {
            const double tol = 1e-6;
            Vector3 ax = new Vector3(x), ay = new Vector3(y), az = new Vector3(z);
            return System.Math.Abs(ax.Length() - 1) < tol && System.Math.Abs(ay.Length() - 1) < tol && System.Math.Abs(az.Length() - 1) < tol
                && System.Math.Abs(ax.Dot(ay)) < tol && System.Math.Abs(ay.Dot(az)) < tol && System.Math.Abs(az.Dot(ax)) < tol
                && ax.Cross(ay).Distance(az) < tol
                && x.w == 0 && y.w == 0 && z.w == 0 && t.w == 1;
        }

        /// <summary>Makes the axes exactly orthonormal, keeping the Z axis and the XZ plane.</summary>
        public void CleanRigid()
        {
            Vector3 az = new Vector3(z).Normalized();
            Vector3 ay = az.Cross(new Vector3(x)).Normalized();
            Vector3 ax = ay.Cross(az);
            x = new Vector4(ax, 0);
            y = new Vector4(ay, 0);
            z = new Vector4(az, 0);
            t.w = 1;
        }

        /// <summary>True when every element differs by at most 1e-6.</summary>
        public bool AlmostEquals(Matrix4 other)
        {
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                    if (System.Math.Abs(Get(r, c) - other.Get(r, c)) > 1e-6) return false;
            return true;
        }
    }
}
