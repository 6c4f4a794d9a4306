using System.Collections.Generic;
using System.Linq;
using ABB.Robotics.RobotStudio;

namespace ValleTia.ElementCommands
{
    /// <summary>
    /// Warnings to the user about the data new targets and instructions use. A tool may suspend
    /// them under its own name for as long as it likes.
    /// </summary>
    public static class Notifications
    {
        private static readonly HashSet<string> s_Suspended = new HashSet<string>();

        public static void Suspend(string owner, bool suspend)
        {
            if (suspend)
            {
                s_Suspended.Add(owner);
            }
            else
            {
                s_Suspended.Remove(owner);
            }
        }

        public static bool IsSuspended(string owner)
        {
            return s_Suspended.Contains(owner);
        }

        /// <summary>
        /// Warns that the default tool and/or work object (an empty name means that data is not
        /// default) is used and asks the user to confirm it; stop returns true when the user asks
        /// not to be warned again.
        /// </summary>
        public static void DefaultDataNotRecommended(string caption, string toolName, string workObjectName, ref bool stop)
        {
            string data = string.Join(", ", new[] { toolName, workObjectName }.Where(n => !string.IsNullOrEmpty(n)));
            if (data.Length == 0)
            {
                return;
            }
            string message = string.Format(ElementToolControls.ElementToolControl.DEFAULT_DATA_NOT_RECOMMENDED, data);
            ShellTaskDialog.ShowWarning(caption, message, ElementToolControls.ElementToolControl.DO_NOT_WARN_AGAIN, ref stop);
        }
    }
}
