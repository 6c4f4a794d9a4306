// Stand-in of the host SDK (issue 6): setting joint values as a task.
namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class Mechanism
    {
        public System.Threading.Tasks.Task<bool> SetJointValuesAsync(double[] values, bool notify) =>
            System.Threading.Tasks.Task.FromResult(SetJointValues(values, notify));
    }
}
