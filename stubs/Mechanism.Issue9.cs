// Stand-in of the host SDK: whether the robot reaches a robtarget in a work object with a tool.
using ABB.Robotics.Math;

namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class Mechanism
    {
        /// <summary>
        /// True when inverse kinematics finds joint values within the limits that put the tool's TCP
        /// at the robtarget (its frame in the work object's object frame; the world without one).
        /// </summary>
        public System.Threading.Tasks.Task<bool> CanReachAsync(RsRobTarget robTarget, RsWorkObject workObject, RsToolData tool)
        {
            Matrix4 world = (workObject?.ObjectFrame.GlobalMatrix ?? Matrix4.Identity) * robTarget.Frame.Matrix;
            Matrix4 inBase = Transform.GlobalMatrix.Inverse() * world;
            return System.Threading.Tasks.Task.FromResult(CalculateInverseKinematics(inBase, GetJointValues(), null, tool?.Frame.Matrix ?? Matrix4.Identity, false, out double[] _));
        }
    }
}
