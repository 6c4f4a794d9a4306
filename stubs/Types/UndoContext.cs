// Stand-in of the host's undo context: a step opened by BeginUndoStep (or AppendToUndoStep) and
// closed by EndUndoStep undoes as one; cancelling it with RestoreBackup puts the joint values of
// the station's mechanisms back as they were when the step began. The stand-in keeps no history.
using System.Collections.Generic;
using System.Linq;

namespace ABB.Robotics.RobotStudio.Stations
{
    public enum CancelUndoStepType { Silent, RestoreBackup }
}

namespace ABB.Robotics.RobotStudio.Project
{
    using ABB.Robotics.RobotStudio.Stations;

    public static partial class UndoContext
    {
        private static int _depth;
        private static Dictionary<Mechanism, double[]> _backup = new Dictionary<Mechanism, double[]>();

        public static bool IsInUndoStep => _depth > 0;

        private static IEnumerable<Mechanism> Mechanisms()
        {
            Station station = Station.ActiveStation;
            if (station == null) return Enumerable.Empty<Mechanism>();
            return station.Irc5Controllers.SelectMany(c => c.MechanicalUnits).Select(m => m.Mechanism)
                .Concat(station.GraphicComponents.OfType<Mechanism>()).Where(m => m != null).Distinct();
        }

        public static void BeginUndoStep(string name)
        {
            if (_depth++ > 0) return;
            _backup = Mechanisms().ToDictionary(m => m, m => m.GetJointValues());
        }

        /// <summary>Opens a step whose edits join the last step; it is ended like any other.</summary>
        public static void AppendToUndoStep(string name) => _depth++;

        public static void EndUndoStep()
        {
            if (_depth > 0) _depth--;
        }

        public static void CancelUndoStep(CancelUndoStepType type)
        {
            if (_depth == 0) return;
            if (type == CancelUndoStepType.RestoreBackup)
                foreach (var pair in _backup) pair.Key.SetJointValues(pair.Value, false);
            _depth = 0;
        }
    }
}
