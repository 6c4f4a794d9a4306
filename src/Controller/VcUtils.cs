using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;

namespace ValleTia.Controller
{
    /// <summary>
    /// Controller lookups for the tool commands.
    /// </summary>
    public static class VcUtils
    {
        /// <summary>
        /// The controller that is the single selected object or that holds it, or null.
        /// </summary>
        public static RsIrc5Controller GetSelectedController()
        {
            ProjectObject selected = Selection.SelectedObjects.SingleSelectedObject as ProjectObject;
            return selected as RsIrc5Controller ?? selected?.GetInternalParentOfType<RsIrc5Controller>();
        }

        public static bool IsControllerInSysFail(RsIrc5Controller ctrl)
        {
            return ctrl.SystemState == SystemState.SysFail;
        }

        /// <summary>
        /// The name of the controller's system, or the controller's own name when it has none.
        /// </summary>
        public static string GetSystemNameFromController(RsIrc5Controller ctrl)
        {
            return string.IsNullOrEmpty(ctrl.SystemName) ? ctrl.Name : ctrl.SystemName;
        }
    }
}
