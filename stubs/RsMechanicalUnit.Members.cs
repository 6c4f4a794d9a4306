// Stand-in of the host SDK's mechanical unit: its activation, its logical axes and the
// configuration that moves its base frame and allows its activation.
using System.Linq;
using System;
using RobotStudio.API.Internal;

namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class RsMechanicalUnit
    {
        private MechanicalUnitActivationMode _activationMode = MechanicalUnitActivationMode.Active;

        public static event EventHandler ActivationModeChanged;

        public MechanicalUnitActivationMode ActivationMode
        {
            get { return _activationMode; }
            set { _activationMode = value; ActivationModeChanged?.Invoke(this, EventArgs.Empty); }
        }

        /// <summary>Number of joints: those of the mechanism, or one for a conveyor without one.</summary>
        private int JointCount => Mechanism?.JointTypes.Length ?? 1;

        private bool IsRobot => MechanicalUnitType == MechanicalUnitType.Robot || MechanicalUnitType == MechanicalUnitType.TCPRobot;

        /// <summary>
        /// The logical axis of each joint. A robot's joints are axes 1 to 6; the other units of the
        /// controller number their joints on from 7 (eax_a), in the order of the controller's units.
        /// </summary>
        public int[] GetLogicalAxis()
        {
            int first = 1;
            if (!IsRobot)
            {
                first = 7;
                RsIrc5Controller controller = Parent as RsIrc5Controller;
                foreach (RsMechanicalUnit mu in controller?.MechanicalUnits ?? Enumerable.Empty<RsMechanicalUnit>())
                {
                    if (mu == this) break;
                    if (!mu.IsRobot) first += mu.JointCount;
                }
            }
            return Enumerable.Range(first, JointCount).ToArray();
        }

        /// <summary>The index in the mechanism's joint values of each joint.</summary>
        public int[] GetMechanismJointIndex() => Enumerable.Range(0, JointCount).ToArray();

        /// <summary>Whether a conveyor moves by this unit: a conveyor mechanism, or a conveyor connected to it.</summary>
        public bool IsConveyor() =>
            Mechanism?.MechanismType == MechanismType.Conveyor
            || ApiServices.Conveyor.GetConnection(Parent as RsIrc5Controller, Name) != null;

        /// <summary>The unit whose motion moves this unit's base frame, or null.</summary>
        public RsMechanicalUnit BaseFrameMovedBy { get; set; }

        public bool ActivationAllowed { get; set; } = true;
        public bool DeactivationAllowed { get; set; } = true;
    }

    public partial class RsIrc5Controller
    {
        /// <summary>The units of the task's controller whose mechanism the task drives.</summary>
        public static RsMechanicalUnit[] FindMechanicalUnitsByTask(RsTask task)
        {
            RsIrc5Controller controller = task?.Parent as RsIrc5Controller;
            if (controller == null) return new RsMechanicalUnit[0];
            return controller.MechanicalUnits.Where(mu => mu.Mechanism != null && mu.Mechanism.Task == task).ToArray();
        }
    }
}
