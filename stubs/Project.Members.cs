// Stand-in of the host's project: its undo context.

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
