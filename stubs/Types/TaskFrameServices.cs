// Stand-in of the host's task frame service: sets controller task frames.
using System;
using System.Threading.Tasks;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio.Stations;

namespace RobotStudio.API.Internal
{
    public static partial class TaskFrameServices
    {
        /// <summary>Sets the frame of the task, or of every task of the controller when task is null.</summary>
        public static Task MoveTaskFrameAsync(RsIrc5Controller controller, RsTask task, Matrix4 frame)
        {
            if (controller == null) throw new ArgumentNullException(nameof(controller));
            if (task != null && !controller.Tasks.Contains(task)) throw new ArgumentException("The task is not a task of " + controller.Name);
            foreach (RsTask t in controller.Tasks)
            {
                if (task == null || t == task) t.Frame = frame;
            }
            return Task.CompletedTask;
        }
    }
}
