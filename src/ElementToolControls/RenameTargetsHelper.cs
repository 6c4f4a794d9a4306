using System.Linq;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;

namespace ValleTia.ElementToolControls
{
    /// <summary>
    /// Rules for renaming several targets at once.
    /// </summary>
    public static class RenameTargetsHelper
    {
        /// <summary>
        /// A multi-selection can be renamed when every selected object is a target.
        /// </summary>
        public static bool ValidateMultiSelection()
        {
            return Selection.SelectedObjects.Count > 0 && Selection.SelectedObjects.All(o => o is RsTarget);
        }
    }
}
