// Stand-in of the host's virtual controller configuration: the MultiMove mode of a controller's
// system, which decides how its task frames are set.

namespace RobotStudio.Services.Controller
{
    public partial class VcConfigurationData
    {
        public enum MultiMoveOptionType { SingleTasks, SingleMotionTask }

        /// <summary>The system's mode: SingleTasks unless the controller was configured otherwise.</summary>
        public MultiMoveOptionType MultiMoveType { get; set; }
    }
}
