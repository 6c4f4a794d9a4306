// Stand-in of the host SDK: the project's undo context, the same one as
// ABB.Robotics.RobotStudio.Project.UndoContext.

namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class Project
    {
        public static class UndoContext
        {
            public static void BeginUndoStep(string name) => global::ABB.Robotics.RobotStudio.Project.UndoContext.BeginUndoStep(name);
            public static void EndUndoStep() => global::ABB.Robotics.RobotStudio.Project.UndoContext.EndUndoStep();
            public static void CancelUndoStep(CancelUndoStepType type) => global::ABB.Robotics.RobotStudio.Project.UndoContext.CancelUndoStep(type);
        }
    }
}
