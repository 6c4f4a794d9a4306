// Stand-in of the host's task helpers: which mechanism moves a task's frame.
using System.Linq;
using ABB.Robotics.RobotStudio.Stations;

namespace RobotStudio.API.Internal
{
    public static partial class TaskHelper
    {
        /// <summary>
        /// The mechanism of the unit that moves the base frame of the task's robot (so the task
        /// frame moves with it), or null.
        /// </summary>
        public static Mechanism GetMechanismMovingTaskFrame(RsTask task)
        {
            RsIrc5Controller controller = task?.Parent as RsIrc5Controller;
            if (controller == null || task.Mechanism == null) return null;
            RsMechanicalUnit robotUnit = controller.MechanicalUnits.FirstOrDefault(u => u.Mechanism == task.Mechanism);
            return robotUnit?.BaseFrameMovedBy?.Mechanism;
        }
    }
}
