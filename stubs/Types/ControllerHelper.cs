// Stand-in for the host's controller services: names of the task's data of a RAPID data type that
// are visible from a module (its own data and the task-global data of other modules), and the arm
// plane of a seven-axis robot.
using System;
using System.Linq;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio.Stations;

namespace RobotStudio.API.Internal
{
    public static partial class ControllerHelper
    {
        public static string[] GetDataNamesByDataType(RsTask task, string moduleName, string procedureName, string dataType, bool includeGlobal)
        {
            return task.DataDeclarations.OfType<RsGenericDataDeclaration>()
                .Where(d => string.Equals(d.DataType, dataType, StringComparison.OrdinalIgnoreCase))
                .Where(d => string.Equals(d.ModuleName, moduleName, StringComparison.OrdinalIgnoreCase) || (includeGlobal && !d.Local))
                .Select(d => d.Name).ToArray();
        }

        /// <summary>
        /// The arm plane of a seven-axis robot. The stand-in's mechanisms have no seven-axis robot,
        /// so every mechanism has no arm plane: false, with identity frames and zero values.
        /// </summary>
        public static bool GetArmPlaneInfo(Mechanism mech, out Matrix4 baseToArmFrame, out Matrix4 baseToTCP,
            out double armAngle, out double armOffset, out int turns)
        {
            baseToArmFrame = Matrix4.Identity;
            baseToTCP = Matrix4.Identity;
            armAngle = 0;
            armOffset = 0;
            turns = 0;
            return false;
        }
    }
}
