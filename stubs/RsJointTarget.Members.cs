// Stand-in of the host SDK's jointtarget: its external axis values and its robot axes.

namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class RsJointTarget
    {
        private readonly ExternalAxesHolder _externalAxes = new ExternalAxesHolder();

        public ExternalAxisValues GetExternalAxes(bool siUnits) => _externalAxes.Get(this, siUnits);
        public void SetExternalAxes(ExternalAxisValues values, bool siUnits) => _externalAxes.Set(this, values, siUnits);

        private RobotAxisValues _robotAxes;

        public RobotAxisValues GetRobotAxes(bool siUnits) => _robotAxes;

        public void SetRobotAxes(RobotAxisValues values, bool siUnits)
        {
            _robotAxes = values;
            RaiseChanged(this, ProjectObjectChangeType.Modify);
        }

        /// <summary>The values of the mechanism's active joints, taken from the robot axes.</summary>
        public double[] GetJointValues(Mechanism mechanism, bool siUnits) => _robotAxes.GetAxisValues(mechanism.GetActiveJoints());
    }
}
