// Stand-in of the host SDK's mechanism: joint values set as a task, inverse kinematics and reach.
using ABB.Robotics.Math;

namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class Mechanism
    {
        /// <summary>Sets the joint values on a later turn of the caller's message loop: the call returns pending.</summary>
        public async System.Threading.Tasks.Task<bool> SetJointValuesAsync(double[] values, bool notify)
        {
            await System.Threading.Tasks.Task.Yield();
            return SetJointValues(values, notify);
        }

        /// <summary>
        /// Joint values that put the tool's TCP at the target (its robtarget in its work object).
        /// flip asks for the other wrist solution: the same orientation from the Euler angles
        /// (z + pi, pi - y, x + pi).
        /// </summary>
        public bool CalculateInverseKinematics(RsTarget target, RsToolData tool, bool flip, out double[] jointValues)
        {
            jointValues = null;
            if (MechanismType != MechanismType.Robot) return false;
            Matrix4 world = target.WorkObject.ObjectFrame.GlobalMatrix * target.RobTarget.Frame.Matrix;
            Matrix4 flange = Transform.GlobalMatrix.Inverse() * world * tool.Frame.Matrix.Inverse();
            Vector3 p = flange.Translation, e = flange.EulerZYX;
            double pi = System.Math.PI;
            double[] jv = flip ? new[] { p.x, p.y, p.z, Wrap(e.z + pi), Wrap(pi - e.y), Wrap(e.x + pi) } : new[] { p.x, p.y, p.z, e.z, e.y, e.x };
            if (!InsideLimits(jv)) return false;
            jointValues = jv;
            return true;
        }

        private static double Wrap(double a) => System.Math.Atan2(System.Math.Sin(a), System.Math.Cos(a));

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
