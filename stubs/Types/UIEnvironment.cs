// Stand-in of the host SDK's user-interface environment: the idle event, raised by the host
// window whenever it has no more messages to handle.
using System;

namespace ABB.Robotics.RobotStudio.Environment
{
    public static partial class UIEnvironment
    {
        public static event EventHandler Idle;

        /// <summary>The host's call when its window is idle.</summary>
        public static void RaiseIdle() => Idle?.Invoke(null, EventArgs.Empty);
    }
}
