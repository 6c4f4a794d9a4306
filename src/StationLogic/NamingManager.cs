using System;
using System.Collections.Generic;
using ABB.Robotics.RobotStudio.Stations;

namespace ValleTia.StationLogic
{
    /// <summary>
    /// Hands out free names for new data of a type: the type's prefix and the lowest number that no
    /// data of the task declares and that is not handed out already. A name handed out stays
    /// taken until UndoGetUniqueNameForType releases it.
    /// </summary>
    public static class NamingManager
    {
        private static readonly Dictionary<Type, string> Prefixes = new Dictionary<Type, string>
        {
            { typeof(RsWorkObject), "Workobject_" },
            { typeof(RsToolData), "Tooldata_" },
            { typeof(RsRobTarget), "Target_" },
        };

        private static readonly Dictionary<Type, List<string>> HandedOut = new Dictionary<Type, List<string>>();

        public static string GetUniqueNameForType(Type type, RsTask task)
        {
            string prefix;
            if (!Prefixes.TryGetValue(type, out prefix))
            {
                prefix = type.Name + "_";
            }
            List<string> handedOut;
            if (!HandedOut.TryGetValue(type, out handedOut))
            {
                HandedOut[type] = handedOut = new List<string>();
            }
            string name;
            int number = 0;
            do
            {
                number++;
                name = prefix + number;
            }
            while (handedOut.Contains(name) || (task != null && ValidateWorkObject.IsDeclared(task, name)));
            handedOut.Add(name);
            return name;
        }

        /// <summary>Releases the name last handed out for the type.</summary>
        public static void UndoGetUniqueNameForType(Type type)
        {
            List<string> handedOut;
            if (HandedOut.TryGetValue(type, out handedOut) && handedOut.Count > 0)
            {
                handedOut.RemoveAt(handedOut.Count - 1);
            }
        }
    }
}
