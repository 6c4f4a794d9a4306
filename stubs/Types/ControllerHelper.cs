// Stand-in for the host's controller services: names of the task's data of a RAPID data type that
// are visible from a module (its own data and the task-global data of other modules).
using System;
using System.Linq;
using ABB.Robotics.RobotStudio.Stations;

namespace RobotStudio.API.Internal
{
    public static partial class ControllerHelper
    {
        public static string[] GetDataNamesByDataType(RsTask task, string moduleName, string procedureName, string dataType, bool includeGlobal)
        {
            return task.DataDeclarations.OfType<RsGenericDataDeclaration>()
                .Where(d => string.Equals(d.DataType, dataType, StringComparison.OrdinalIgnoreCase))
                .Where(d => d.ModuleName == moduleName || (includeGlobal && !d.Local))
                .Select(d => d.Name).ToArray();
        }
    }
}
