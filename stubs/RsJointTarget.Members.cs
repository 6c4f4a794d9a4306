// Stand-in of the host SDK: the external axis values of jointtargets, in mm and degrees
// as RAPID holds them; all are 9E9 (not used) until set.
// Stand-in for the host SDK: a joint target's robot axes (in the units of the mechanism's joints).

namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class RsJointTarget
    {
        private ExternalAxisValues _externalAxes = new ExternalAxisValues { Eax_a = 9E9, Eax_b = 9E9, Eax_c = 9E9, Eax_d = 9E9, Eax_e = 9E9, Eax_f = 9E9 };

        /// <summary>The values in mm and degrees, or in m and rad (siUnits).</summary>
        public ExternalAxisValues GetExternalAxes(bool siUnits) => siUnits ? _externalAxes.Convert(Parent as RsTask, true) : _externalAxes;

        public void SetExternalAxes(ExternalAxisValues values, bool siUnits)
        {
            _externalAxes = siUnits ? values.Convert(Parent as RsTask, false) : values;
            RaiseChanged(this, ProjectObjectChangeType.Modify);
        }
    }
}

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
