using ABB.Robotics.RobotStudio.Stations;
using ValleTia.ElementToolControls;

namespace ValleTia.StationLogic
{
    /// <summary>Checks the data of a tool data the user is about to create.</summary>
    internal class ValidateToolData
    {
        /// <summary>Checks the name the user gave the tool data (currentTool, if set, keeps its own name).</summary>
        internal bool CheckToolDataUserData(RsTask task, RsToolData currentTool, ToolDataTarget target)
        {
            return ValidateWorkObject.CheckName(task, currentTool, target.Name);
        }
    }
}
