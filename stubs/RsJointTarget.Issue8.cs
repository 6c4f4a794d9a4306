// Stand-in for the host SDK: a joint target's robot axes (in the units of the mechanism's joints).
namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class RsJointTarget
    {
        private RobotAxisValues _robotAxes;

        public RobotAxisValues GetRobotAxes(bool siUnits) => _robotAxes;

        public void SetRobotAxes(RobotAxisValues values, bool siUnits)
        {
            _robotAxes = values;
            RaiseChanged(this, ProjectObjectChangeType.Modify);
        }

        /// <summary>The values of the mechanism's active joints, taken from the robot axes.</summary>
        public double[] GetJointValues(Mechanism mechanism, bool siUnits)
        {
            double[] axes = _robotAxes.GetAxisValues();
            int[] active = mechanism.GetActiveJoints();
            double[] values = new double[active.Length];
            for (int i = 0; i < active.Length; i++) values[i] = axes[active[i] - 1];
            return values;
        }
    }
}
