// Stand-in of the host's undo context: undo steps that group the edits made between their
// begin and end. The stand-in keeps no history; it tracks the open steps.
namespace ABB.Robotics.RobotStudio.Stations
{
    public enum CancelUndoStepType { Silent, RestoreBackup }
}

namespace ABB.Robotics.RobotStudio.Project
{
    using ABB.Robotics.RobotStudio.Stations;

    public static partial class UndoContext
    {
        private static int _openSteps;

        public static bool IsInUndoStep => _openSteps > 0;

        public static void BeginUndoStep(string name) => _openSteps++;

        /// <summary>Opens a step whose edits join the last step; it is ended like any other.</summary>
        public static void AppendToUndoStep(string name) => _openSteps++;

        /// <summary>Drops the open step's edits; the stand-in has no history to drop them from. The step still has to be ended.</summary>
        public static void CancelUndoStep(CancelUndoStepType type) { }

        public static void EndUndoStep()
        {
            if (_openSteps > 0) _openSteps--;
        }
    }
}
