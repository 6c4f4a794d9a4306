// Stand-in for the host SDK: the six robot axis values of a joint target.
namespace ABB.Robotics.RobotStudio.Stations
{
    public partial struct RobotAxisValues
    {
        private double rax_1, rax_2, rax_3, rax_4, rax_5, rax_6;

        public double[] GetAxisValues() => new[] { rax_1, rax_2, rax_3, rax_4, rax_5, rax_6 };

        /// <summary>The values of the given axes (numbered from 1), in their order.</summary>
        public double[] GetAxisValues(int[] axes)
        {
            double[] all = GetAxisValues();
            double[] values = new double[axes.Length];
            for (int i = 0; i < axes.Length; i++) values[i] = all[axes[i] - 1];
            return values;
        }

        public static void SetAxisValues(ref RobotAxisValues values, double[] axes)
        {
            values.rax_1 = axes[0]; values.rax_2 = axes[1]; values.rax_3 = axes[2];
            values.rax_4 = axes[3]; values.rax_5 = axes[4]; values.rax_6 = axes[5];
        }
    }
}
