using System.Collections.Generic;
using System.Linq;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ValleTia.StationLogic;

namespace ValleTia.ElementCommands
{
    /// <summary>
    /// Hands out target names: "Target_" and a number in steps of ten that no data of the active
    /// task uses yet.
    /// </summary>
    public class ElementNameServices
    {
        private const string TargetPrefix = "Target_";
        private const int Step = 10;

        private bool _useNamingHelper;
        private readonly HashSet<string> _handedOut = new HashSet<string>();

        /// <summary>
        /// While the naming helper is on, the names handed out count as taken even before data
        /// with those names exists; turning it off forgets them.
        /// </summary>
        public void SetUseNamingHelper(bool use)
        {
            _useNamingHelper = use;
            if (!use) _handedOut.Clear();
        }

        /// <summary>
        /// The next free target name after previousName ("" for the first free one).
        /// </summary>
        public string UpdateTargetName(string previousName)
        {
            int number = 0;
            if (previousName != null && previousName.StartsWith(TargetPrefix))
            {
                int.TryParse(previousName.Substring(TargetPrefix.Length), out number);
            }
            RsTask task = Station.ActiveStation?.ActiveTask;
            string name;
            do
            {
                number += Step;
                name = TargetPrefix + number;
            }
            while (_handedOut.Contains(name) || (task != null && (ValidateWorkObject.IsDeclared(task, name) || ValidateWorkObject.IsNamed(task.Targets, name))));
            if (_useNamingHelper) _handedOut.Add(name);
            return name;
        }
    }
}
