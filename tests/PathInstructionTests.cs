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
        private readonly RsWorkObject _wobj1;
        private readonly RsPathProcedure _path;

        public PathInstructionTests()
        {
            Selection.SelectedObjects.Clear();
            Station station = Example.Program.BuildStation();
            Project.ActiveProject = station;
            _controller = station.Irc5Controllers[0];
            _controller.SystemState = SystemState.Started;
            _task = _controller.Tasks[0];
            _wobj1 = new RsWorkObject { Name = "wobj1" };
            _wobj1.UserFrame.Matrix = new Matrix4(new Vector3(1, 0, 0), new Vector3(0, 0, Math.PI / 2));
            _task.DataDeclarations.Add(_wobj1);
            Rob("T10", 0.5, 0, 0.5, 0, 0);
            _task.Targets.Add(new RsTarget(_wobj1, Rob("T20", 0.2, 0, 0.5, 0, 0)));
            Rob("T30", 0.3, 0.1, 0.5, 0, 0);
            var jt = new RsJointTarget { Name = "J10" };
            _task.DataDeclarations.Add(jt);
            jt.SetRobotAxes(Axes(0.5, 0, 0.8, 0, 0, 0), true);
            _path = AddPath("Path_10");
            Move(_path, "ToPoint", "T10");
            Move(_path, "ToPoint", "T20", "WObj", "wobj1");
            Move(_path, "ToPoint", "T30", "WObj", "wobj1");
            Move(_path, "ToPoint", "T30", "WObj", "wobj1");
            Move(_path, "ToJointPos", "J10", "Tool", "tool0");
        }

        private static double Deg(double d) => d * Math.PI / 180;

        private RsRobTarget Rob(string name, double x, double y, double z, double rx, double rz)
        {
            var rt = new RsRobTarget { Name = name };
            rt.Frame.Matrix = new Matrix4(new Vector3(x, y, z), new Vector3(Deg(rx), 0, Deg(rz)));
            _task.DataDeclarations.Add(rt);
            return rt;
        }

        private static RobotAxisValues Axes(params double[] v)
        {
            var axes = default(RobotAxisValues);
            RobotAxisValues.SetAxisValues(ref axes, v);
            return axes;
        }

        private RsPathProcedure AddPath(string name)
        {
            var path = new RsPathProcedure(name);
            _task.PathProcedures.Add(path);
            return path;
        }

        private static void Move(RsPathProcedure path, params string[] args)
        {
            var move = new RsMoveInstruction { Name = "Move" };
            for (int i = 0; i < args.Length; i += 2) move.InstructionArguments.Add(new RsInstructionArgument(args[i], args[i + 1]));
            path.Instructions.Add(move);
        }

        private RsDataDeclaration Decl(string name) => _task.DataDeclarations[name];
        private Matrix4 Local(string name) => ((RsRobTarget)Decl(name)).Frame.Matrix;
        private Matrix4 World(string name, RsWorkObject wobj) => wobj.ObjectFrame.GlobalMatrix * Local(name);

        private static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True(expected.Distance(actual) < 1e-9, "expected " + expected + " got " + actual);
        }

        private static void Near(double[] expected, double[] actual)
        {
            Assert.Equal(expected.Length, actual.Length);
            for (int i = 0; i < expected.Length; i++) Assert.Equal(expected[i], actual[i], 9);
        }

        // J13
        [Fact]
        public void TranslatePathMovesEachTargetOnceInWorldAndConvertsTheJointTarget()
        {
            var wobj0 = (RsWorkObject)Decl("wobj0");
            Vector3 t10 = World("T10", wobj0).Translation, t20 = World("T20", _wobj1).Translation, t30 = World("T30", _wobj1).Translation;
            int count = _task.DataDeclarations.Count;
            var v = new Vector3(0.1, 0.2, 0);

            new PathHelper().ChangePath(_path, PathHelper.TranslateTarget, v);

            Near(t10 + v, World("T10", wobj0).Translation);
            Near(t20 + v, World("T20", _wobj1).Translation);
            Near(new Vector3(0.4, -0.1, 0.5), Local("T20").Translation);
            Near(t30 + v, World("T30", _wobj1).Translation);
            Near(v, _task.Targets[0].ReferenceFrame.GlobalMatrix.Translation);
            var jt = (RsJointTarget)Decl("J10");
            Near(new[] { 0.6, 0.2, 0.8, 0, 0, 0 }, jt.GetRobotAxes(true).GetAxisValues());
            Assert.Equal(count, _task.DataDeclarations.Count);
        }

        [Fact]
        public void RotatePathTurnsTargetsAboutThePointAndAxis()
        {
            var info = new PathRotationInfo(Math.PI / 2, new Vector3(0.5, 0, 0), Vector3.ZVector);

            new PathHelper().ChangePath(_path, PathHelper.RotateTarget, info);

            Matrix4 t10 = World("T10", (RsWorkObject)Decl("wobj0"));
            Near(new Vector3(0.5, 0, 0.5), t10.Translation);
            Near(new Vector3(0, 1, 0), t10.GetAxisVector(Axis.X));
            // T20 at world (1, 0.2) turns to (0.3, 0.5)
            Near(new Vector3(0.3, 0.5, 0.5), World("T20", _wobj1).Translation);
            Near(new[] { 0.5, 0, 0.8, Math.PI / 2, 0, 0 }, ((RsJointTarget)Decl("J10")).GetRobotAxes(true).GetAxisValues());
        }

        [Fact]
        public void PathEditRules()
        {
            _controller.SystemState = SystemState.Stopped;
            ShellTaskDialog.Answer(DialogResult.OK);
            Assert.Throws<CommonException>(() => new PathHelper().ChangePath(_path, PathHelper.TranslateTarget, new Vector3(0.1, 0, 0)));
            Assert.Equal(string.Format(ElementToolControl.NO_VC_RUNNING, "T_ROB1"), ShellTaskDialog.Messages.Last());

            var missing = Assert.Throws<CommonException>(() => PathHelper.GetDataDeclaration(_task, "Module1", "T99"));
            Assert.Equal("T99", missing.Name);

            // a Back configuration asks for the flipped wrist solution of the same pose
            var rt = new RsRobTarget { ConfigurationStatus = ConfigurationStatus.Back };
            rt.Frame.Matrix = new Matrix4(new Vector3(0.5, 0, 0.8), new Vector3(0, 0, Deg(30)));
            var jt = PathHelper.CreateJointTargetFromRobTarget(rt, _task, "J20", (RsWorkObject)Decl("wobj0"), (RsToolData)Decl("tool0"));
            double[] axes = jt.GetRobotAxes(true).GetAxisValues();
            Assert.Equal(Deg(30) - Math.PI, axes[3], 9);
            Matrix4 pose = _task.Mechanism.CalculateForwardKinematics(axes, out ForwardKinematicsResult result);
            Assert.Equal(ForwardKinematicsResult.Success, result);
            Near(rt.Frame.Matrix.Translation, pose.Translation);
            Near(rt.Frame.Matrix.GetAxisVector(Axis.X), pose.GetAxisVector(Axis.X));
            Near(rt.Frame.Matrix.GetAxisVector(Axis.Z), pose.GetAxisVector(Axis.Z));
            Assert.Same(jt, Decl("J20"));
            Assert.DoesNotContain(_task.DataDeclarations, d => d is RsRobTarget && d.Name.StartsWith("Target_"));
        }

        private RsPathProcedure InterpolationPath()
        {
            RsPathProcedure path = AddPath("Interp");
            Rob("P1", 0, 0, 0.5, 0, 0);
            Rob("P2", 0.1, 0, 0.5, 0, 10);
            Rob("P3", 0.3, 0, 0.5, 20, 0);
            Rob("P4", 0.6, 0, 0.5, 0, 30);
            Rob("P5", 1.0, 0, 0.5, 0, 90);
            foreach (string p in new[] { "P1", "P2", "P3", "P4", "P5" }) Move(path, "ToPoint", p);
            return path;
        }

        private double Rz(string name) => Local(name).EulerZYX.z / Math.PI * 180;

        // J14
        [Fact]
        public void InterpolatePathSlerpsInnerOrientationsAndKeepsPositions()
        {
            new PathInterpolationHelper(InterpolationPath()).InterpolatePath(false, Axis.None);

            Near(new Vector3(0, 0, 45 * Math.PI / 180), Local("P3").EulerZYX);
            Near(new Vector3(0.3, 0, 0.5), Local("P3").Translation);
            Assert.Equal(22.5, Rz("P2"), 9);
            Assert.Equal(67.5, Rz("P4"), 9);
            Assert.Equal(90, Rz("P5"), 9);
        }

        [Fact]
        public void InterpolationModesAndRange()
        {
            RsPathProcedure path = InterpolationPath();
            new PathInterpolationHelper(path).InterpolatePath(false, Axis.None, "P2", "P4");
            Assert.Equal(new[] { 0, 10, 20, 30, 90.0 }, new[] { "P1", "P2", "P3", "P4", "P5" }.Select(p => Math.Round(Rz(p), 9)));
            Assert.Equal(0, Local("P3").EulerZYX.x, 9);

            // linear: the fraction is the travelled share of the length 1.0
            new PathInterpolationHelper(path).InterpolatePath(true, Axis.None);
            Assert.Equal(new[] { 9, 27, 54.0 }, new[] { "P2", "P3", "P4" }.Select(p => Math.Round(Rz(p), 9)));

            // a locked axis keeps its direction from before
            ((RsRobTarget)Decl("P3")).Frame.Matrix = new Matrix4(new Vector3(0.3, 0, 0.5), new Vector3(Deg(20), 0, 0));
            Vector3 z = Local("P3").GetAxisVector(Axis.Z);
            new PathInterpolationHelper(path).InterpolatePath(false, Axis.Z);
            Near(z, Local("P3").GetAxisVector(Axis.Z));
            Assert.Equal(0, Local("P3").GetAxisVector(Axis.X).Dot(z), 9);
            Near(new Vector3(0.3, 0, 0.5), Local("P3").Translation);
        }

        [Fact]
        public void InterpolationErrors()
        {
            RsPathProcedure path = InterpolationPath();
            Rob("C1", 1.1, 0.1, 0.5, 0, 0);
            Rob("P6", 1.0, 0.2, 0.5, 0, 0);
            Move(path, "CirPoint", "C1", "ToPoint", "P6");
            var helper = new PathInterpolationHelper(path);

            Assert.Equal("Too few targets", Assert.Throws<CommonException>(() => helper.InterpolatePath(false, Axis.None, "P1", "P2")).Message);
            var start = Assert.Throws<CommonException>(() => helper.InterpolatePath(false, Axis.None, "PX", "P4"));
            Assert.Equal("PX", start.Name);
            Assert.StartsWith("StartTarget", start.Message);
            Assert.StartsWith("EndTarget", Assert.Throws<CommonException>(() => helper.InterpolatePath(false, Axis.None, "P2", "PX")).Message);
            Assert.Equal("No end cirPoint", Assert.Throws<CommonException>(() => helper.InterpolatePath(true, Axis.None, "P4", "C1")).Message);
            Assert.Equal("No start cirPoint", Assert.Throws<CommonException>(() => helper.InterpolatePath(true, Axis.None, "C1", "P6")).Message);
        }

        private class Helper : InstructionHelper
        {
            public List<InstructionProcessTemplate> Templates(RsTask task)
            {
                var list = new List<InstructionProcessTemplate>();
                AddActionInstructionToProcessTemplateList(list, task);
                return list;
            }

            public DynamicPropertyContainer Properties(RsInstruction instruction, RsTask task, RsInstructionDescription description)
            {
                var container = new DynamicPropertyContainer();
                AddInstructionArgumentToDynamicPropertyContainer(instruction, container, task, description);
                return container;
            }

            public DynamicPropertyContainer Properties(InstructionData data, RsTask task)
            {
                var container = new DynamicPropertyContainer();
                AddTemplateArgumentsToDynamicPropertyContainer(data, container, task, null);
                return container;
            }

            public void Exclusive(RsInstruction i, RsInstructionDescription d, DynamicPropertyContainer c, string name, string value) =>
                HandleMutualExclusiveArguments(i, d, c, name, value);
        }

        private static RsActionInstructionDescription Description(string name, params string[] templates)
        {
            var d = new RsActionInstructionDescription { Name = name };
            foreach (string t in templates) d.InstructionTemplates.Add(new RsInstructionTemplate { Name = t });
            return d;
        }

        private static void Group(RsInstructionDescription d, params RsInstructionParameter[] parameters)
        {
            var g = new RsInstructionParameterGroup();
            g.InstructionParameters.AddRange(parameters);
            d.InstructionParameterGroups.Add(g);
        }

        private static RsInstructionParameter Param(string name, string type, bool optional = false) =>
            new RsInstructionParameter { Name = name, DataType = type, Optional = optional, AccessMode = ParameterAccessMode.ReadWrite };

        // J15
        [Fact]
        public void ActionTemplatesAreListedWithoutPrivateOnes()
        {
            _task.InstructionDescriptions.Add(Description("SetDO", "Default", "Pulse"));
            var secret = Description("Secret", "Default");
            secret.Attributes["Private"] = true;
            var waitTime = Description("WaitTime", "Default");
            waitTime.Attributes["Private"] = "false";
            _task.InstructionDescriptions.AddRange(new RsInstructionDescription[] { secret, waitTime, new RsInstructionDescription { Name = "MoveL" } });

            Assert.Equal(new[] { "SetDO Default", "SetDO Pulse", "WaitTime Default" }, new Helper().Templates(_task).Select(t => t.ToString()));
        }

        [Fact]
        public void ArgumentPropertiesGetTheChoiceListsOfTheirTypes()
        {
            foreach (string w in new[] { "wobj10", "wobj2" }) _task.DataDeclarations.Add(new RsWorkObject { Name = w });
            _task.DataDeclarations.Add(new RsToolData { Name = "tool1" });
            _task.DataDeclarations.Add(new RsGenericDataDeclaration("bool") { Name = "flag1" });
            _task.DataDeclarations.Add(new RsGenericDataDeclaration("num") { Name = "reg10" });
            _task.DataDeclarations.Add(new RsGenericDataDeclaration("num") { Name = "reg2", ModuleName = "Other", Local = true });
            var d = Description("Proc");
            Group(d, Param("On", "switch", true), Param("Off", "switch", true));
            foreach (var p in new[] { Param("Tool", "tooldata"), Param("WObj", "wobjdata", true), Param("Unit", "mecunit"), Param("Flag", "bool"), Param("Value", "num", true) }) Group(d, p);
            var instruction = new RsInstruction { Name = "Proc" };
            foreach (var a in new[] { "On:", "Off:", "Tool:tool0", "WObj:wobj1", "Unit:", "Flag:flag1", "Value:" }.Select(s => s.Split(':')))
                instruction.InstructionArguments.Add(new RsInstructionArgument(a[0], a[1]));
            instruction.InstructionArguments[1].Enabled = false;
            instruction.InstructionArguments[6].Enabled = false;
            _path.Instructions.Add(instruction);

            var container = new Helper().Properties(instruction, _task, d);
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(container);
            void Choice(string name, string value, bool exclusive, params string[] items)
            {
                Assert.Equal(value, container.GetValue(name));
                Assert.Equal(items, props[name].Converter.GetStandardValues().Cast<string>());
                Assert.Equal(exclusive, props[name].Converter.GetStandardValuesExclusive());
            }
            Choice("On", "Enabled", true, "Disabled", "Enabled");
            Choice("Off", "Disabled", true, "Disabled", "Enabled");
            Assert.Equal("\\On", props["On"].DisplayName);
            Choice("Tool", "tool0", true, "tool0", "tool1");
            Choice("WObj", "wobj1", true, "Disabled", "wobj0", "wobj1", "wobj2", "wobj10");
            Choice("Unit", ElementToolControl.NO_MECHANICAL_UNIT, true, ElementToolControl.NO_MECHANICAL_UNIT);
            Choice("Flag", "flag1", true, "FALSE", "flag1", "TRUE");
            Choice("Value", "Disabled", false, "Disabled", "reg10");

            // choosing one switch of a group of alternatives disables the others
            container.SetValue("Off", "Enabled");
            new Helper().Exclusive(instruction, d, container, "On", "Enabled");
            Assert.Equal("Disabled", container.GetValue("Off"));
        }

        [Fact]
        public void TemplateOfAMoveLocksTheWorkObjectAndTarget()
        {
            var d = new RsInstructionDescription { Name = "MoveL" };
            Group(d, new RsInstructionParameter { Name = "ToPoint", DataType = "robtarget", PointType = RsPointType.Target });
            Group(d, Param("WObj", "wobjdata", true));
            var data = new InstructionData(new RsMoveInstruction(), d);
            data.NewTemplateArguments.Add(new TempInstructionArgument("ToPoint", "T10", true));
            data.NewTemplateArguments.Add(new TempInstructionArgument("WObj", "wobj1", true));

            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(new Helper().Properties(data, _task));

            Assert.True(props["ToPoint"].IsReadOnly);
            Assert.True(props["WObj"].IsReadOnly);
            Assert.Equal(typeof(string), props["WObj"].PropertyType);
            Assert.False(props["WObj"].Converter.GetStandardValuesSupported());
        }
    }
}
