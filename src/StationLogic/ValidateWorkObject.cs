using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ValleTia.ElementToolControls;

namespace ValleTia.StationLogic
{
    /// <summary>Checks the data of a work object the user is about to create.</summary>
    internal class ValidateWorkObject
    {
        /// <summary>
        /// True when name is a RAPID data name: a letter, then up to 31 letters, digits or
        /// underscores.
        /// </summary>
        internal static bool IsValidName(string name)
        {
            return Regex.IsMatch(name, "^[A-Za-z][A-Za-z0-9_]{0,31}$");
        }

        /// <summary>True when data of the task other than except is declared by name (RAPID names ignore case).</summary>
        internal static bool IsDeclared(RsTask task, string name, RsDataDeclaration except = null)
        {
            return IsNamed(task.DataDeclarations.Where(d => d != except), name);
        }

        /// <summary>True when one of the objects is named name (RAPID names ignore case).</summary>
        internal static bool IsNamed(IEnumerable<ProjectObject> objects, string name)
        {
            return objects.Any(o => string.Equals(o.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Tells the user and returns false when the name is empty, not a valid data name, or
        /// declared in the task already by data other than currentData; else true.
        /// </summary>
        internal static bool CheckName(RsTask task, RsDataDeclaration currentData, string name)
        {
            string error = null;
            if (string.IsNullOrEmpty(name))
            {
                error = ElementToolControl.NAME_EMPTY_MESSAGE;
            }
            else if (!IsValidName(name))
            {
                error = string.Format(ElementToolControl.NAME_INVALID_MESSAGE, name);
            }
            else if (task != null && IsDeclared(task, name, currentData))
            {
                error = string.Format(ElementToolControl.NAME_EXISTS_MESSAGE, name, task.Name);
            }
            if (error != null)
            {
                ShellTaskDialog.ShowErrorMessage(error);
                return false;
            }
            return true;
        }

        /// <summary>Checks the name the user gave the work object (currentWobj, if set, keeps its own name).</summary>
        internal bool CheckWorkObjectUserData(RsTask task, RsWorkObject currentWobj, WorkObjectTarget target)
        {
            return CheckName(task, currentWobj, target.Name);
        }
    }
}
