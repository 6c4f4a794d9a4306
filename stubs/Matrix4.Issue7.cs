// Stand-in of the host's math library: comparing two frames within rounding.
namespace ABB.Robotics.Math
{
    public partial struct Matrix4
    {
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
