using System;
using ABB.Robotics.RobotStudio.Stations;

namespace ValleTia.StationLogic
{
    /// <summary>
    /// Gives new data declarations names that the task does not use yet.
    /// </summary>
    public static class NamingManager
    {
        /// <summary>
        /// The type's name prefix followed by the first free number of 10, 20, 30, ...
        /// </summary>
        public static string GetUniqueNameForType(Type type, RsTask task)
        {
            string prefix = (type == typeof(RsRobTarget)) ? "Target_" : type.Name + "_";
            for (int number = 10; ; number += 10)
            {
                string name = prefix + number;
                if (!task.DataDeclarations.Contains(name))
                {
                    return name;
                }
            }
        }
    }
}
