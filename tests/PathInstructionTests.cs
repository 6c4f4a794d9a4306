/*
 * Tests for path editing and instruction editing on a station from Example.Program.BuildStation
 * with a started controller. The constructor adds a rotated work object, some robtargets and a
 * joint target, plus Path_10, whose moves reuse targets and end in a joint move.
 * PathHelper.ChangePath translates or rotates every target of a path, and
 * PathInterpolationHelper.InterpolatePath recomputes the inner orientations between two targets.
 * Checks convert local target frames to world through the work object's global matrix and compare
 * within 1e-9. A private InstructionHelper subclass exposes its protected grid-filling methods.
 * Tests then check the choice lists, read-only flags and values that the methods put into a
 * DynamicPropertyContainer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ValleTia.ElementToolControls;
using ValleTia.GUISupport;
using ValleTia.StationLogic;
using Xunit;

namespace Tests
{
    public class PathInstructionTests
    {
        private readonly RsIrc5Controller _controller;
        private readonly RsTask _task;
        private readonly RsPathProcedure _path;

        // wobj1 at (1, 0, 0) turned 90 deg about Z; T30 used twice; a joint move to J10
        public PathInstructionTests()
        {
            Selection.SelectedObjects.Clear();
            Station station = Example.Program.BuildStation();
            Project.ActiveProject = station;
            _controller = station.Irc5Controllers[0];
            _controller.SystemState = SystemState.Started;
            _task = _controller.Tasks[0];
            var wobj1 = new RsWorkObject { Name = "wobj1" };
            // wobj1 turned 90 degrees about Z maps its local X to world Y, so T20 at local (0.2,
            // 0, 0.5) sits at world (1, 0.2, 0.5).
            wobj1.UserFrame.Matrix = new Matrix4(new Vector3(1, 0, 0), new Vector3(0, 0, Math.PI / 2));
            _task.DataDeclarations.Add(wobj1);
            // T10 has no work object in its move, so its local frame is also its world frame.
            Rob("T10", 0.5, 0, 0, 0);
            _task.Targets.Add(new RsTarget(wobj1, Rob("T20", 0.2, 0, 0, 0)));
            Rob("T30", 0.3, 0.1, 0, 0);
            Joint("J10", 0.5, 0, 0.8, 0, 0, 0);
            _task.PathProcedures.Add(_path = new RsPathProcedure("Path_10"));
            Move(_path, "ToPoint", "T10");
            Move(_path, "ToPoint", "T20", "WObj", "wobj1");
            // T30 appears in two moves so that a path change can be shown to move it only once.
            for (int i = 0; i < 2; i++) Move(_path, "ToPoint", "T30", "WObj", "wobj1");
            Move(_path, "ToJointPos", "J10", "Tool", "tool0");
        }

        private static double Deg(double d) => d * Math.PI / 180;

        /// <summary>
        /// All robtargets lie at z 0.5 with no turn about Y; rx and rz are given in degrees.
        /// </summary>
        private RsRobTarget Rob(string name, double x, double y, double rx, double rz)
        {
            var rt = new RsRobTarget { Name = name };
            rt.Frame.Matrix = new Matrix4(new Vector3(x, y, 0.5), new Vector3(Deg(rx), 0, Deg(rz)));
            _task.DataDeclarations.Add(rt);
            return rt;
        }

        private void Joint(string name, params double[] values)
        {
            var jt = new RsJointTarget { Name = name };
            _task.DataDeclarations.Add(jt);
            var axes = default(RobotAxisValues);
            RobotAxisValues.SetAxisValues(ref axes, values);
            jt.SetRobotAxes(axes, true);
        }

        // a joint move to J20 in wobj1 with tool gun: TCP at (0, 20, 150) mm turned 20 deg about Y
        private void JointMoveWithTool(RsPathProcedure path)
        {
            var gun = new RsToolData { Name = "gun" };
            gun.Frame.Matrix = new Matrix4(new Vector3(0, 0.02, 0.15), new Vector3(0, Deg(20), 0));
            _task.DataDeclarations.Add(gun);
            Joint("J20", 0.5, 0.1, 0.8, 0.3, 0.2, 0);
            Move(path, "ToJointPos", "J20", "Tool", "gun", "WObj", "wobj1");
        }

        /// <summary>
        /// TCP pose of the J20 joint move: the pose computed for J20 by CreateVirtualJointTarget,
        /// multiplied by the gun's tool frame.
        /// </summary>
        private Matrix4 GunFrame() => PathHelper.CreateVirtualJointTarget(_task, (RsJointTarget)Decl("J20"), "VJT").Frame.Matrix * ((RsToolData)Decl("gun")).Frame.Matrix;
        private Vector3 GunTcp() => GunFrame().Translation;

        private static void Move(RsPathProcedure path, params string[] args)
        {
            var move = new RsMoveInstruction();
            // Arguments come in name/value pairs, such as "ToPoint", "T10", so args must have an
            // even length.
            for (int i = 0; i < args.Length; i += 2) move.InstructionArguments.Add(new RsInstructionArgument(args[i], args[i + 1]));
            path.Instructions.Add(move);
        }

        private RsDataDeclaration Decl(string name) => _task.DataDeclarations[name];
        private Matrix4 Local(string name) => ((RsRobTarget)Decl(name)).Frame.Matrix;
        /// <summary>
        /// World position of a target is its work object's global object frame times the target's
        /// local frame, for example wobj1 × T20 gives (1, 0.2, 0.5).
        /// </summary>
        private Vector3 World(string name, string wobj) => (((RsWorkObject)Decl(wobj)).ObjectFrame.GlobalMatrix * Local(name)).Translation;
        /// <summary>
        /// Rounds to nine digits, and adding 0.0 turns a negative zero into a positive zero.
        /// </summary>
        private double[] Axes(string name) => ((RsJointTarget)Decl(name)).GetRobotAxes(true).GetAxisValues().Select(v => Math.Round(v, 9) + 0.0).ToArray();

        private static void Near(Vector3 expected, Vector3 actual) => Assert.True(expected.Distance(actual) < 1e-9, actual.ToString());

        [Fact]
        public void TranslatePathMovesEachTargetOnceInWorldAndConvertsTheJointTarget()
        {
            Vector3 t10 = World("T10", "wobj0"), t20 = World("T20", "wobj1"), t30 = World("T30", "wobj1"), v = new Vector3(0.1, 0.2, 0);
            // The declaration count is kept to show that the change leaves no extra declarations
            // behind.
            int count = _task.DataDeclarations.Count;
            new PathHelper().ChangePath(_path, PathHelper.TranslateTarget, v);
            // v is added in world, not in each work object's frame, whatever the target's work
            // object.
            Near(t10 + v, World("T10", "wobj0"));
            Near(t20 + v, World("T20", "wobj1"));
            // T20's world (1, 0.2, 0.5) + v = (1.1, 0.4, 0.5); minus wobj1's origin gives (0.1,
            // 0.4, 0.5), and turning back −90 degrees about Z gives local (0.4, −0.1, 0.5).
            Near(new Vector3(0.4, -0.1, 0.5), Local("T20").Translation);
            // T30 ends at t30 + v, not t30 + 2v, although two moves use it.
            Near(t30 + v, World("T30", "wobj1"));
            Near(v, _task.Targets[0].ReferenceFrame.GlobalMatrix.Translation);
            // J10's first three axis values shift by v's components, 0.5→0.6 and 0→0.2, with 0.8
            // unchanged.
            Assert.Equal(new[] { 0.6, 0.2, 0.8, 0, 0, 0 }, Axes("J10"));
            Assert.Equal(count, _task.DataDeclarations.Count);
        }

        [Fact]
        public void PathEditRules()
        {
            // Rotates 90 degrees about a Z axis through (0.5, 0, 0).
            new PathHelper().ChangePath(_path, PathHelper.RotateTarget, new PathRotationInfo(Math.PI / 2, new Vector3(0.5, 0, 0), Vector3.ZVector));
            // T10 at (0.5, 0, 0.5) lies on the rotation axis, so only its orientation changes: its
            // X axis now points along world Y.
            Near(new Vector3(0.5, 0, 0.5), World("T10", "wobj0"));
            Near(new Vector3(0, 1, 0), Local("T10").GetAxisVector(Axis.X));
            // T20's world (1, 0.2, 0.5) relative to the axis point is (0.5, 0.2); turning it gives
            // (−0.2, 0.5), and adding (0.5, 0) back gives world (0.3, 0.5).
            Near(new Vector3(0.3, 0.5, 0.5), World("T20", "wobj1"));
            // J10 also sits on the axis, at x 0.5, y 0, so its first three values stay and its
            // fourth value takes the π/2 turn.
            Assert.Equal(new[] { 0.5, 0, 0.8, Math.Round(Math.PI / 2, 9), 0, 0 }, Axes("J10"));

            // A joint move's TCP moves by the translation, whatever its tool and work object.
            var withTool = new RsPathProcedure("Path_20");
            _task.PathProcedures.Add(withTool);
            JointMoveWithTool(withTool);
            Vector3 tcp = GunTcp(), v = new Vector3(-0.07, 0.12, 0.05);
            new PathHelper().ChangePath(withTool, PathHelper.TranslateTarget, v);
            Near(tcp + v, GunTcp());
            // A joint target that the change takes out of reach stays as it was.
            Assert.Throws<CommonException>(() => new PathHelper().ChangePath(withTool, PathHelper.TranslateTarget, new Vector3(10, 0, 0)));
            Near(tcp + v, GunTcp());

            _controller.SystemState = SystemState.Stopped;
            // The dialog answer is set in advance so the error dialog raised by ChangePath does
            // not wait for input.
            ShellTaskDialog.Answer(DialogResult.OK);
            Assert.Throws<CommonException>(() => new PathHelper().ChangePath(_path, PathHelper.TranslateTarget, new Vector3(0.1, 0, 0)));
            // The message names the task, formatted into NO_VC_RUNNING.
            Assert.Equal(string.Format(ElementToolControl.NO_VC_RUNNING, "T_ROB1"), ShellTaskDialog.Messages.Last());
            Assert.Contains("T99", Assert.Throws<CommonException>(() => PathHelper.GetDataDeclaration(_task, "Module1", "T99")).Message);
            // Checks that no declaration named with a Target_ prefix is left after the edits
            // above.
            Assert.DoesNotContain(_task.DataDeclarations, d => d.Name.StartsWith("Target_"));
        }

        // five moves at x 0, 0.1, 0.3, 0.6, 1.0 from 0 to 90 deg about Z; P3 tilted 20 deg about X
        private RsPathProcedure InterpolationPath()
        {
            var path = new RsPathProcedure("Interp");
            _task.PathProcedures.Add(path);
            // Each row is x, rx in degrees, rz in degrees: P3 has rx 20 and rz 0.
            double[][] p = { new[] { 0, 0, 0.0 }, new[] { 0.1, 0, 10 }, new[] { 0.3, 20, 0.0 }, new[] { 0.6, 0, 30.0 }, new[] { 1, 0, 90.0 } };
            for (int i = 0; i < 5; i++) Move(path, "ToPoint", Rob("P" + (i + 1), p[i][0], 0, p[i][1], p[i][2]).Name);
            return path;
        }

        /// <summary>
        /// Returns each target's turn about Z in degrees, rounded to nine digits.
        /// </summary>
        private double[] Rz(params string[] names) => names.Select(n => Math.Round(Local(n).EulerZYX.z * 180 / Math.PI, 9)).ToArray();

        [Fact]
        public void InterpolatePathSlerpsInnerOrientationsAndKeepsPositions()
        {
            // With linear false the orientation advances in equal steps per target: four steps
            // from 0 to 90 give 22.5 degrees each.
            new PathInterpolationHelper(InterpolationPath()).InterpolatePath(false, Axis.None);
            // P3's 20 degree tilt about X is removed, and its position is kept.
            Assert.Equal(0, Local("P3").EulerZYX.x, 9);
            Near(new Vector3(0.3, 0, 0.5), Local("P3").Translation);
            Assert.Equal(new[] { 0, 22.5, 45, 67.5, 90 }, Rz("P1", "P2", "P3", "P4", "P5"));
        }

        [Fact]
        public void InterpolationModesRangeAndErrors()
        {
            RsPathProcedure path = InterpolationPath();
            // Only the inner targets of the range change: P3 between P2 at 10 and P4 at 30 gets
            // 20, while P1 and P5 keep 0 and 90.
            new PathInterpolationHelper(path).InterpolatePath(false, Axis.None, "P2", "P4");
            Assert.Equal(new[] { 0, 10, 20, 30, 90.0 }, Rz("P1", "P2", "P3", "P4", "P5"));
            Assert.Equal(0, Local("P3").EulerZYX.x, 9);

            // linear: the fraction is the travelled share of the length 1.0
            new PathInterpolationHelper(path).InterpolatePath(true, Axis.None);
            // With linear true the fraction is the distance travelled over the total 1.0: x 0.1,
            // 0.3 and 0.6 give 9, 27 and 54 degrees.
            Assert.Equal(new[] { 9, 27, 54.0 }, Rz("P2", "P3", "P4"));

            // a locked axis keeps its direction from before
            ((RsRobTarget)Decl("P3")).Frame.Matrix = new Matrix4(new Vector3(0.3, 0, 0.5), new Vector3(Deg(20), 0, 0));
            Vector3 z = Local("P3").GetAxisVector(Axis.Z);
            new PathInterpolationHelper(path).InterpolatePath(false, Axis.Z);
            Near(z, Local("P3").GetAxisVector(Axis.Z));
            // The interpolated X axis stays at right angles to the locked Z axis.
            Assert.Equal(0, Local("P3").GetAxisVector(Axis.X).Dot(z), 9);
            Near(new Vector3(0.3, 0, 0.5), Local("P3").Translation);

            // A joint move's TCP keeps a locked axis and its position, whatever its tool and work object.
            var withTool = new RsPathProcedure("Interp2");
            _task.PathProcedures.Add(withTool);
            Move(withTool, "ToPoint", "P1");
            JointMoveWithTool(withTool);
            Move(withTool, "ToPoint", "P5");
            // tcp and gunZ are taken before interpolation so the later checks compare against the
            // joint move's starting pose.
            Vector3 tcp = GunTcp(), gunZ = GunFrame().GetAxisVector(Axis.Z);
            new PathInterpolationHelper(withTool).InterpolatePath(false, Axis.Z);
            Near(gunZ, GunFrame().GetAxisVector(Axis.Z));
            new PathInterpolationHelper(withTool).InterpolatePath(false, Axis.None);
            Near(tcp, GunTcp());
            // Its joint target stays declared when the range starts after it, or when interpolation fails.
            Move(withTool, "ToPoint", "P2");
            Move(withTool, "ToPoint", "P3");
            // The range P5..P3 starts after J20, so J20 is left as it was.
            new PathInterpolationHelper(withTool).InterpolatePath(false, Axis.None, "P5", "P3");
            Near(tcp, GunTcp());
            // A range that ends on the joint move J20 throws, and the joint target is not changed.
            Assert.Throws<CommonException>(() => new PathInterpolationHelper(withTool).InterpolatePath(false, Axis.None, "P1", "J20"));
            Near(tcp, GunTcp());

            // One move with a CirPoint C1 and a ToPoint P6 adds a circular segment for the
            // cirPoint errors below.
            Move(path, "CirPoint", Rob("C1", 1.1, 0.1, 0, 0).Name, "ToPoint", Rob("P6", 1.0, 0.2, 0, 0).Name);
            var helper = new PathInterpolationHelper(path);
            string Error(bool linear, string start, string end) =>
                Assert.Throws<CommonException>(() => helper.InterpolatePath(linear, Axis.None, start, end)).Message;
            // P1 to P2 encloses no inner target.
            Assert.Equal("Too few targets", Error(false, "P1", "P2"));
            Assert.Equal("StartTarget not found: PX", Error(false, "PX", "P4"));
            Assert.Equal("EndTarget not found: PX", Error(false, "P2", "PX"));
            // In linear mode a range may neither end nor start at the CirPoint C1.
            Assert.Equal("No end cirPoint", Error(true, "P4", "C1"));
            Assert.Equal("No start cirPoint", Error(true, "C1", "P6"));
        }

        /// <summary>
        /// Subclass that makes InstructionHelper's protected methods callable and keeps the
        /// container they fill.
        /// </summary>
        private class Helper : InstructionHelper
        {
            public readonly DynamicPropertyContainer Grid = new DynamicPropertyContainer();
            /// <summary>
            /// Property descriptors of Grid, read by the tests for display names, converters and
            /// read-only flags.
            /// </summary>
            public PropertyDescriptorCollection Props => TypeDescriptor.GetProperties(Grid);

            public IEnumerable<string> Templates(RsTask task)
            {
                var list = new List<InstructionProcessTemplate>();
                AddActionInstructionToProcessTemplateList(list, task);
                // Each template is listed through its ToString, for example "SetDO Pulse".
                return list.Select(t => t.ToString());
            }

            public void Fill(RsInstruction i, RsTask task, RsInstructionDescription d) => AddInstructionArgumentToDynamicPropertyContainer(i, Grid, task, d);
            /// <summary>
            /// The fourth argument is always null here.
            /// </summary>
            public void Fill(InstructionData data, RsTask task) => AddTemplateArgumentsToDynamicPropertyContainer(data, Grid, task, null);
        }

        private static RsActionInstructionDescription Description(string name, params string[] templates)
        {
            var d = new RsActionInstructionDescription { Name = name };
            foreach (string t in templates) d.InstructionTemplates.Add(new RsInstructionTemplate { Name = t });
            return d;
        }

        /// <summary>
        /// Each spec is name:type with an optional third part; any third part, whatever its text,
        /// makes the parameter optional, and a robtarget type marks the parameter as a target
        /// point.
        /// </summary>
        private static void Group(RsInstructionDescription d, params string[] nameTypeOptional)
        {
            var g = new RsInstructionParameterGroup();
            foreach (string[] p in nameTypeOptional.Select(n => n.Split(':')))
                g.InstructionParameters.Add(new RsInstructionParameter { Name = p[0], DataType = p[1], Optional = p.Length > 2, AccessMode = ParameterAccessMode.ReadWrite, PointType = p[1] == "robtarget" ? RsPointType.Target : RsPointType.None });
            // All specs of one call share one parameter group, as On and Off do below.
            d.InstructionParameterGroups.Add(g);
        }

        [Fact]
        public void ActionTemplatesAreListedWithoutPrivateOnes()
        {
            RsActionInstructionDescription secret = Description("Secret", "Default"), waitTime = Description("WaitTime", "Default");
            // Private as true hides Secret, while WaitTime's Private is the string "false" and
            // stays listed.
            secret.Attributes["Private"] = true;
            waitTime.Attributes["Private"] = "false";
            // The plain MoveL description is not an action instruction description and gives no
            // templates.
            _task.InstructionDescriptions.AddRange(new[] { Description("SetDO", "Default", "Pulse"), secret, waitTime, new RsInstructionDescription { Name = "MoveL" } });
            Assert.Equal(new[] { "SetDO Default", "SetDO Pulse", "WaitTime Default" }, new Helper().Templates(_task));
        }

        [Fact]
        public void ArgumentPropertiesGetTheChoiceListsOfTheirTypes()
        {
            // reg2 is local to module Other and does not show among the num choices; wobj2 and
            // wobj10 test the order of names.
            foreach (RsDataDeclaration data in new RsDataDeclaration[] { new RsWorkObject { Name = "wobj10" }, new RsWorkObject { Name = "wobj2" }, new RsToolData { Name = "tool1" },
                new RsGenericDataDeclaration("bool") { Name = "flag1" }, new RsGenericDataDeclaration("num") { Name = "reg10" }, new RsGenericDataDeclaration("num") { Name = "reg2", ModuleName = "Other", Local = true } })
                _task.DataDeclarations.Add(data);
            var d = Description("Proc");
            Group(d, "On:switch:opt", "Off:switch:opt");
            foreach (string p in new[] { "Tool:tooldata", "WObj:wobjdata:opt", "Unit:mecunit", "Flag:bool", "Value:num:opt" }) Group(d, p);
            var instruction = new RsInstruction();
            foreach (string[] a in new[] { "On:", "Off:", "Tool:tool0", "WObj:wobj1", "Unit:", "Flag:flag1", "Value:", "Extra:abc" }.Select(a => a.Split(':')))
                instruction.InstructionArguments.Add(new RsInstructionArgument(a[0], a[1]) { Enabled = a[0] != "Off" && a[0] != "Value" });
            _path.Instructions.Add(instruction);

            var helper = new Helper();
            helper.Fill(instruction, _task, d);
            void Choice(string name, string value, bool exclusive, params string[] items)
            {
                Assert.Equal(value, helper.Grid.GetValue(name));
                Assert.Equal(items, helper.Props[name].Converter.GetStandardValues().Cast<string>());
                Assert.Equal(exclusive, helper.Props[name].Converter.GetStandardValuesExclusive());
            }
            // On is enabled, and its display name carries the switch's backslash prefix.
            Choice("On", "Enabled", true, "Disabled", "Enabled");
            Assert.Equal("\\On", helper.Props["On"].DisplayName);
            // tool0 is listed besides the declared tool1.
            Choice("Tool", "tool0", true, "tool0", "tool1");
            // The optional WObj list starts with Disabled, and wobj2 comes before wobj10, so names
            // are ordered by their numbers rather than character by character.
            Choice("WObj", "wobj1", true, "Disabled", "wobj0", "wobj1", "wobj2", "wobj10");
            // With no mecunit data declared, the only choice is the NO_MECHANICAL_UNIT entry.
            Choice("Unit", ElementToolControl.NO_MECHANICAL_UNIT, true, ElementToolControl.NO_MECHANICAL_UNIT);
            // bool choices mix the literals FALSE and TRUE with flag1 in one sorted list.
            Choice("Flag", "flag1", true, "FALSE", "flag1", "TRUE");
            // Value is disabled and not exclusive, so a value outside the list can be typed.
            Choice("Value", "Disabled", false, "Disabled", "reg10");
            // An argument the description lacks is shown as its text.
            Assert.Equal("abc", helper.Grid.GetValue("Extra"));
        }

        [Fact]
        public void TemplateOfAMoveLocksTheWorkObjectAndTarget()
        {
            var d = new RsInstructionDescription { Name = "MoveL" };
            Group(d, "ToPoint:robtarget");
            Group(d, "WObj:wobjdata:opt");
            var data = new InstructionData(new RsMoveInstruction(), d);
            // ToPoint and WObj fix the target and work object of the move; Extra matches no
            // parameter.
            data.NewTemplateArguments.AddRange(new[] { new TempInstructionArgument("ToPoint", "T10", true), new TempInstructionArgument("WObj", "wobj1", true), new TempInstructionArgument("Extra", "abc", true) });
            var helper = new Helper();
            helper.Fill(data, _task);
            Assert.True(helper.Props["ToPoint"].IsReadOnly);
            Assert.True(helper.Props["WObj"].IsReadOnly);
            Assert.Equal("wobj1", helper.Grid.GetValue("WObj"));
            // The read-only WObj offers no standard values at all, so no list is shown.
            Assert.False(helper.Props["WObj"].Converter.GetStandardValuesSupported());
            Assert.Equal("abc", helper.Grid.GetValue("Extra"));
        }
    }
}
