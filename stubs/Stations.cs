// Stand-in for the host SDK's station model: station, controllers, tasks, mechanical units,
// mechanisms with plain kinematics, RAPID data, targets, paths and instructions. Plain and in
// memory; only the members the plug-in calls.
using System;
using System.Collections.Generic;
using System.Linq;
using ABB.Robotics.Math;

namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class Project : ProjectObject
    {
        public static Project ActiveProject { get; set; }
    }

    public partial class Station : Project
    {
        public static Station ActiveStation => ActiveProject as Station;

        public ProjectObjectCollection<RsIrc5Controller> Irc5Controllers { get; }
        public ProjectObjectCollection<ProjectObject> GraphicComponents { get; }

        public Station()
        {
            Irc5Controllers = new ProjectObjectCollection<RsIrc5Controller>(this);
            GraphicComponents = new ProjectObjectCollection<ProjectObject>(this);
        }

        private RsTask _activeTask;
        /// <summary>The task new data goes to; the first task of the station until one is set.</summary>
        public RsTask ActiveTask
        {
            get { return _activeTask ?? Irc5Controllers.SelectMany(c => c.Tasks).FirstOrDefault(); }
            set { _activeTask = value; RaiseChanged(value, ProjectObjectChangeType.Moved); }
        }
    }

    /// <summary>A frame held by its owner: Matrix relative to the owner's parent frame.</summary>
    public partial class Transform
    {
        private readonly Func<Matrix4> _parentGlobal;
        public Transform(Func<Matrix4> parentGlobal) { _parentGlobal = parentGlobal; Matrix = Matrix4.Identity; }

        public Matrix4 Matrix { get; set; }

        public Matrix4 GlobalMatrix
        {
            get { return (_parentGlobal?.Invoke() ?? Matrix4.Identity) * Matrix; }
            set { Matrix = (_parentGlobal?.Invoke() ?? Matrix4.Identity).Inverse() * value; }
        }
    }

    /// <summary>A frame in the station.</summary>
    public partial class Frame : ProjectObject
    {
        public Frame(Transform transform) { Transform = transform; }
        public Transform Transform { get; }
        public Matrix4 Matrix { get { return Transform.Matrix; } set { Transform.Matrix = value; } }
    }

    // A controller that runs RAPID is in both states: the command rules ask for RapidRunning and
    // the reachability check for Executing_Rapid, so the two names share one value.
    public enum SystemState { Unknown, Starting, RapidRunning, Executing_Rapid = RapidRunning, SysFail, Stopped, Started }
    public enum MechanicalUnitType { None, Robot, Single, TCPRobot, ProcessUnit, Rotator }
    public enum MechanismType { Robot, ExternalAxis, Tool, Device, Conveyor }
    public enum JointType { Linear, Rotational, Undefined }
    public enum ForwardKinematicsResult { Success, OutOfLimits, Failure }
    public enum SimulationState { Stopped, Running, Paused, Editing, VirtualTimeSim }

    public static partial class Simulator
    {
        public static SimulationState State { get; set; }
    }

    public partial class RsIrc5Controller : ProjectObject
    {
        public RsIrc5Controller()
        {
            Tasks = new ProjectObjectCollection<RsTask>(this);
            MechanicalUnits = new ProjectObjectCollection<RsMechanicalUnit>(this);
        }

        public ProjectObjectCollection<RsTask> Tasks { get; }
        public ProjectObjectCollection<RsMechanicalUnit> MechanicalUnits { get; }
        public SystemState SystemState { get; set; } = SystemState.RapidRunning;
        public string SystemName { get; set; }
    }

    public partial class RsMechanicalUnit : ProjectObject
    {
        public Mechanism Mechanism { get; set; }
        public MechanicalUnitType MechanicalUnitType { get; set; }
        /// <summary>The base frame of the unit's mechanism.</summary>
        public Frame BaseFrame => new Frame(Mechanism.Transform);
    }

    /// <summary>
    /// A mechanism with plain kinematics. A robot has six joints: three linear along its base X, Y
    /// and Z (m), then three revolute giving the Z, Y and X Euler angles (rad) of the TCP; its
    /// forward kinematics gives the TCP in its base frame (Transform), and inverse kinematics is the
    /// exact inverse within the joint limits. An external axis has one linear or revolute joint.
    /// </summary>
    public partial class Mechanism : GraphicComponent
    {
        private double[] _jointValues;

        public Mechanism(MechanismType type, params JointType[] joints)
        {
            MechanismType = type;
            JointTypes = joints;
            _jointValues = new double[joints.Length];
            Limits = joints.Select(j => j == JointType.Linear ? new[] { -5.0, 5.0 } : new[] { -System.Math.PI, System.Math.PI }).ToArray();
            Transform = new Transform(() => Matrix4.Identity);
        }

        public static Mechanism CreateRobot(string name)
        {
            var l = JointType.Linear; var r = JointType.Rotational;
            return new Mechanism(MechanismType.Robot, l, l, l, r, r, r) { Name = name };
        }

        public MechanismType MechanismType { get; }
        public JointType[] JointTypes { get; }
        /// <summary>Lower and upper limit of each joint.</summary>
        public double[][] Limits { get; set; }
        public Transform Transform { get; }
        /// <summary>The task that drives it.</summary>
        public RsTask Task { get; set; }
        /// <summary>A robot with more than six joints (an arm plane beside its six axes).</summary>
        public bool MultiAxisRobot => MechanismType == MechanismType.Robot && JointTypes.Length > 6;

        public double[] GetJointValues() => (double[])_jointValues.Clone();

        public bool SetJointValues(double[] values, bool notify)
        {
            if (values == null || values.Length != _jointValues.Length || !InsideLimits(values)) return false;
            _jointValues = (double[])values.Clone();
            RaiseChanged(this, ProjectObjectChangeType.Modify);
            return true;
        }

        public bool InsideLimits(double[] values) =>
            values.Select((v, i) => v >= Limits[i][0] - 1e-9 && v <= Limits[i][1] + 1e-9).All(b => b);

        /// <summary>1-based numbers of the joints that move.</summary>
        public int[] GetActiveJoints() => Enumerable.Range(1, JointTypes.Length).ToArray();
        public JointType[] GetJointTypes() => (JointType[])JointTypes.Clone();

        public Matrix4 CalculateForwardKinematics(double[] jv, out ForwardKinematicsResult result)
        {
            result = ForwardKinematicsResult.Failure;
            if (MechanismType != MechanismType.Robot || jv == null || jv.Length != 6) return Matrix4.Identity;
            result = InsideLimits(jv) ? ForwardKinematicsResult.Success : ForwardKinematicsResult.OutOfLimits;
            return new Matrix4(new Vector3(jv[0], jv[1], jv[2]), new Vector3(jv[5], jv[4], jv[3]));
        }

        /// <summary>Joint values that put the TCP (times the inverse of tool) at target, in the base frame.</summary>
        public bool CalculateInverseKinematics(Matrix4 target, double[] seed, double[] armAngles, Matrix4 tool, bool useConfig, out double[] result)
        {
            result = null;
            if (MechanismType != MechanismType.Robot) return false;
            Matrix4 flange = target * tool.Inverse();
            Vector3 p = flange.Translation, e = flange.EulerZYX;
            double[] jv = { p.x, p.y, p.z, e.z, e.y, e.x };
            if (!InsideLimits(jv)) return false;
            result = jv;
            return true;
        }
    }

    public partial class RsTask : ProjectObject
    {
        public RsTask()
        {
            DataDeclarations = new ProjectObjectCollection<RsDataDeclaration>(this);
            PathProcedures = new ProjectObjectCollection<RsPathProcedure>(this);
            Targets = new ProjectObjectCollection<RsTarget>(this);
        }

        public Mechanism Mechanism { get; set; }
        public ProjectObjectCollection<RsDataDeclaration> DataDeclarations { get; }
        public ProjectObjectCollection<RsPathProcedure> PathProcedures { get; }
        public ProjectObjectCollection<RsTarget> Targets { get; }
        public RsWorkObject ActiveWorkObject { get; set; }
        public RsToolData ActiveTool
        {
            get { return _activeTool; }
            set { _activeTool = value; ActiveToolChanged?.Invoke(this, new ProjectObjectPropertyChangedEventArgs()); }
        }
        public RsPathProcedure ActivePathProcedure { get; set; }
        public RsProcessDefinition ActiveProcessDefinition { get; set; }
    }

    public enum RapidStorageType { Persistent, Variable, Constant }

    /// <summary>A RAPID data declaration of the task.</summary>
    public partial class RsDataDeclaration : ProjectObject
    {
        public string ModuleName { get; set; } = "Module1";
        public RapidStorageType StorageType { get; set; }
        public bool Local { get; set; }
    }

    public partial class RsWorkObject : RsDataDeclaration
    {
        public RsWorkObject()
        {
            UserFrame = new Transform(() => Matrix4.Identity);
            ObjectFrame = new Transform(() => UserFrame.GlobalMatrix);
        }

        public Transform UserFrame { get; }
        public Transform ObjectFrame { get; }
        public bool RobotHold { get; set; }
        public bool UserFrameProgrammed { get; set; } = true;
        public string UserFrameMechanicalUnit { get; set; } = "";
    }

    public partial class RsToolData : RsDataDeclaration
    {
        public RsToolData() { Frame = new Transform(() => Matrix4.Identity); }
        public Transform Frame { get; }
        public bool RobotHold { get; set; } = true;
    }

    public partial class RsRobTarget : RsDataDeclaration
    {
        public RsRobTarget() { Frame = new Transform(() => Matrix4.Identity); }
        /// <summary>Relative to the work object of the target that uses it.</summary>
        public Transform Frame { get; }
    }

    public partial class RsJointTarget : RsDataDeclaration
    {
    }

    /// <summary>A robtarget shown in a work object.</summary>
    public partial class RsTarget : ProjectObject
    {
        public RsTarget(RsWorkObject workObject, RsRobTarget robTarget)
        {
            WorkObject = workObject;
            RobTarget = robTarget;
            Name = robTarget?.Name;
        }

        public RsWorkObject WorkObject { get; set; }
        public RsRobTarget RobTarget { get; set; }
        /// <summary>The robtarget's frame, relative to the work object.</summary>
        public Transform Frame => RobTarget.Frame;
    }

    public partial class RsPathProcedure : ProjectObject
    {
        public RsPathProcedure() { Instructions = new ProjectObjectCollection<RsInstruction>(this); }
        public RsPathProcedure(string name) : this() { Name = name; }
        public ProjectObjectCollection<RsInstruction> Instructions { get; }
    }

    /// <summary>An argument of an instruction: its parameter name and value text.</summary>
    public partial class RsInstructionArgument : ProjectObject
    {
        public RsInstructionArgument(string name, string value) { Name = name; Value = value; Enabled = true; }
        public string Value { get; set; }
        public bool Enabled { get; set; }
    }

    public partial class RsInstruction : ProjectObject
    {
        public RsInstructionArgumentCollection InstructionArguments { get; } = new RsInstructionArgumentCollection();

    }

    public partial class RsMoveInstruction : RsInstruction
    {
        public MotionType MotionType { get; set; }
        public RsInstructionArgument GetToPointArgument() => InstructionArguments["ToPoint"];
        public RsInstructionArgument GetCirPointArgument() => InstructionArguments["CirPoint"];
        public RsInstructionArgument GetViaPointArgument() => InstructionArguments["ViaPoint"];
    }

    public enum RsPointType { None, Target, InRangeTarget, OutOfRangeTarget, CartTarget, JointTarget, Linear, Cir1, Cir2 }
    public enum MotionType { Joint, Linear, Circular }

    /// <summary>A process (such as plain motion) with its templates.</summary>
    public partial class RsProcessDefinition : ProjectObject
    {
        public RsProcessDefinition() { ProcessTemplates = new ProjectObjectCollection<RsProcessTemplate>(this); }
        public ProjectObjectCollection<RsProcessTemplate> ProcessTemplates { get; }
        public RsProcessTemplate ActiveProcessTemplate { get; set; }
    }

    /// <summary>A move template: its motion type and the kind of point its moves go to.</summary>
    public partial class RsProcessTemplate : ProjectObject
    {
        public MotionType ActiveMotionType { get; set; } = MotionType.Joint;
        public RsPointType PointType { get; set; } = RsPointType.CartTarget;
    }
}
