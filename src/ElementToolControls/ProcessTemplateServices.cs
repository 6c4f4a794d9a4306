using ABB.Robotics.RobotStudio.Stations;

namespace ValleTia.ElementToolControls
{
    /// <summary>
    /// Lookups on the active process template of the active task.
    /// </summary>
    public static class ProcessTemplateServices
    {
        /// <summary>
        /// The point type that the active template's move instruction takes, or the default point
        /// type when there is no active task, process definition or template.
        /// </summary>
        public static RsPointType GetMoveInstructionPointTypeForActiveTemplate()
        {
            RsProcessTemplate template = Station.ActiveStation?.ActiveTask?.ActiveProcessDefinition?.ActiveProcessTemplate;
            return template == null ? default(RsPointType) : template.PointType;
        }
    }
}
