// Stand-in of the host SDK's controller helpers: the arm plane of a seven-axis robot.
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio.Stations;

namespace RobotStudio.API.Internal
{
    public static partial class ControllerHelper
    {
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
