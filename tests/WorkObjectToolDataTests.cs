/*
 * Tests the property-grid tools that create work objects and tool data, the name checks and naming
 * service behind them, and the modified-value tracking of their grid models. A tool is shown in
 * the host and its single PropertyGrid is found. Rows are then located by category and label and
 * written through each row's type converter, as the grid itself does with typed text. Values typed
 * in millimetres and degrees are checked as stored in metres and radians. The orientation
 * drop-down is answered from an Application.Idle handler, because its form only appears while the
 * click that opens it is still running.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using HostStandIn;
using ValleTia.ElementToolControls;
using ValleTia.GUISupport;
using ValleTia.StationLogic;
using Xunit;

namespace Tests
{
    public class WorkObjectToolDataTests
    {
        /// <summary>
        /// Row labels exactly as the grid shows them; Row matches item labels without trimming.
        /// </summary>
        private const string Pos = "Position x, y, z (mm)", Rot = "Rotation rx, ry, rz (deg)", Cog = "Center of gravity x, y, z (mm)";
        private readonly HostWindow _host;
        private readonly RsTask _task;

        public WorkObjectToolDataTests()
        {
            Selection.SelectedObjects.Clear();
            _host = TestHost.Start();
            _task = Station.ActiveStation.ActiveTask;
        }

        /// <summary>
        /// Every descendant control, parent before children, so nested grids and drop-down parts
        /// are found.
        /// </summary>
        private static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(All(child)));

        private PropertyGrid Open(ToolControlBase tool)
        {
            _host.ShowTool(tool);
            Application.DoEvents();
            // Single fails if a tool shows no property grid or more than one.
            return All(tool).OfType<PropertyGrid>().Single();
        }

        private static GridItem Row(PropertyGrid grid, string category, string label)
        {
            // The selected item may be any row, so climbing to the root makes the category lookup
            // independent of the selection.
            GridItem root = grid.SelectedGridItem;
            while (root.Parent != null) root = root.Parent;
            // Category labels are trimmed before comparing; item labels must match exactly.
            return root.GridItems.Cast<GridItem>().Single(c => c.Label.Trim() == category).GridItems.Cast<GridItem>().Single(i => i.Label == label);
        }

        /// <summary>
        /// Passing the row as the converter context lets converters that depend on the property see
        /// it; invariant culture keeps ", " separators and "." decimals.
        /// </summary>
        private static string Text(GridItem row) =>
            row.PropertyDescriptor.Converter.ConvertToString((ITypeDescriptorContext)row, CultureInfo.InvariantCulture, row.Value);

        /// <summary>What the grid does with text the user types into a row.</summary>
        private static void Type(PropertyGrid grid, GridItem row, string text)
        {
            // Writes through the descriptor to the selected object; Refresh makes later reads of
            // row values show the new state.
            row.PropertyDescriptor.SetValue(grid.SelectedObject, row.PropertyDescriptor.Converter.ConvertFrom((ITypeDescriptorContext)row, CultureInfo.InvariantCulture, text));
            grid.Refresh();
        }

        private static RobotAxisValues Axes(params double[] values)
        {
            var axes = new RobotAxisValues();
            // SetAxisValues fills the struct through ref, so the local copy is what gets returned.
            RobotAxisValues.SetAxisValues(ref axes, values);
            return axes;
        }

        [Fact]
        public void CreateWorkObjectAddsTheEnteredUserFrameLogsAndSelectsIt()
        {
            var tool = new CreateWorkObjectTool();
            PropertyGrid grid = Open(tool);
            string name = (string)Row(grid, "Misc data", "Name").Value;
            Assert.StartsWith("Workobject_", name);
            Assert.Equal("0, 0, 0", Text(Row(grid, "User Frame", Pos)));
            Assert.Equal(true, Row(grid, "Misc data", "Programmed").Value);

            // Typed in mm: 100, 200, 300 mm is stored as (0.1, 0.2, 0.3) m, checked below by
            // distance within 1e-9.
            Type(grid, Row(grid, "User Frame", Pos), "100, 200, 300");
            // 90 degrees about Z is stored as pi/2 in the frame's ZYX Euler angles.
            Type(grid, Row(grid, "User Frame", Rot), "0, 0, 90");
            tool.CreateButton.PerformClick();

            var wobj = (RsWorkObject)_task.DataDeclarations[name];
            Matrix4 frame = wobj.UserFrame.Matrix;
            Assert.Equal(0, frame.Translation.Distance(new Vector3(0.1, 0.2, 0.3)), 9);
            Assert.Equal(Math.PI / 2, frame.EulerZYX.z, 9);
            Assert.Contains(name, Logger.Messages.Last().Text);
            Assert.Same(wobj, Selection.SelectedObjects.SingleSelectedObject);
            Assert.Same(wobj, _task.ActiveWorkObject);
            // A successful Create logs the name, selects the new work object, makes it active and
            // closes the tool.
            Assert.True(tool.IsDisposed);
        }

        [Fact]
        public void CreateToolDataPutsFrameAndLoadDataInTheToolData()
        {
            var tool = new CreateToolDataTool();
            PropertyGrid grid = Open(tool);
            string name = (string)Row(grid, "Misc data", "Name").Value;
            // The default centre of gravity shows 0, 0, 1 before anything is typed.
            Assert.Equal("0, 0, 1", Text(Row(grid, "Load Data", Cog)));

            Type(grid, Row(grid, "Tool Frame", Pos), "0, 0, 150");
            Type(grid, Row(grid, "Tool Frame", Rot), "0, 90, 0");
            Type(grid, Row(grid, "Load Data", "Weight (kg)"), "2.5");
            Type(grid, Row(grid, "Load Data", Cog), "10, 0, 50");
            tool.CreateButton.PerformClick();

            var data = (RsToolData)_task.DataDeclarations[name];
            // 150 mm along Z becomes 0.15 m, and the 90 degree rotation about Y becomes pi/2.
            Assert.Equal(0.15, data.Frame.Matrix.Translation.z, 9);
            Assert.Equal(Math.PI / 2, data.Frame.Matrix.EulerZYX.y, 6);
            Assert.Equal(2.5, data.LoadData.Mass);
            // 10, 0, 50 mm becomes (0.01, 0, 0.05) m; the mass of 2.5 kg is stored unchanged.
            Assert.Equal(0, data.LoadData.Cog.Distance(new Vector3(0.01, 0, 0.05)), 9);
            Assert.Same(data, _task.ActiveTool);
        }

        /// <summary>Selects the row, clicks its drop-down button and answers the drop-down when it shows.</summary>
        private static void DropDown(PropertyGrid grid, GridItem row, Action<OrientationControl> edit, string button)
        {
            // Selecting the row and pumping messages makes its drop-down button the only visible
            // button in the grid.
            row.Select();
            Application.DoEvents();
            EventHandler answer = null;
            // Runs on every idle until a visible drop-down form exists. It then unhooks itself so
            // the edit and button click happen once, and the click closes the form and ends the
            // drop-down.
            answer = (s, e) =>
            {
                DropDownForm form = Application.OpenForms.OfType<DropDownForm>().FirstOrDefault(f => f.Visible);
                if (form == null) return;
                Application.Idle -= answer;
                edit(All(form).OfType<OrientationControl>().Single());
                form.Controls.OfType<Button>().Single(b => b.Text == button).PerformClick();
            };
            // The handler must be hooked before the click, because the click does not return while
            // the drop-down is open.
            Application.Idle += answer;
            All(grid).OfType<Button>().Single(b => b.Visible).PerformClick();
            // Unhooks in case the drop-down never showed and the handler is still attached.
            Application.Idle -= answer;
        }

        private static void Enter(OrientationControl c, params double[] values)
        {
            // The value boxes sit in the control's first child, in display order.
            NumericUpDown[] boxes = c.Controls[0].Controls.OfType<NumericUpDown>().ToArray();
            for (int i = 0; i < values.Length; i++) boxes[i].Value = (decimal)values[i];
        }

        /// <summary>True when the control lies inside the client area of each of its parents.</summary>
        private static bool Whole(Control c)
        {
            // Compared in screen coordinates so that rectangles of different parents can be tested
            // against each other.
            Rectangle r = c.RectangleToScreen(c.ClientRectangle);
            for (Control p = c.Parent; p != null; p = p.Parent)
                if (!p.RectangleToScreen(p.ClientRectangle).Contains(r)) return false;
            return true;
        }

        [Fact]
        public void RotationRowOpensTheOrientationDropDownAndOkWritesTheValueBack()
        {
            PropertyGrid grid = Open(new CreateWorkObjectTool());
            var target = (WorkObjectTarget)grid.SelectedObject;
            int revalidated = 0;
            target.UserInputEvent += () => revalidated++;
            GridItem row = Row(grid, "Object Frame", Rot);

            // Cancel closes the drop-down without writing anything, so the row still reads 0, 0, 0
            // and no user input event fires.
            DropDown(grid, row, c => Enter(c, 10, 20, 30), "Cancel");
            Assert.Equal("0, 0, 0", Text(row));
            DropDown(grid, row, c => Enter(c, 10, 20, 30), "OK");
            Assert.Equal(1, revalidated);
            // Degrees entered in the drop-down are stored in radians.
            Assert.Equal(new Vector3(10, 20, 30) * (Math.PI / 180), target.ObjectFrameRotation.Orientation);
            // ShouldSerializeValue true means the row now counts as changed from its default.
            Assert.True(row.PropertyDescriptor.ShouldSerializeValue(target));

            // Shown as a quaternion (all four boxes whole in the drop-down) and entered so, the
            // orientation comes back as Euler angles.
            int whole = 0;
            DropDown(grid, row, c =>
            {
                ((RadioButton)c.Parent.Controls["radioButtonQuat"]).Checked = true;
                Application.DoEvents();
                whole = c.Controls[0].Controls.OfType<NumericUpDown>().Count(Whole);
                Enter(c, Math.Sqrt(0.5), 0, 0, Math.Sqrt(0.5));
            }, "OK");
            Assert.Equal(4, whole);
            // The quaternion entered with sqrt(0.5) in the first and last boxes comes back as 90
            // degrees about Z.
            Assert.Equal("0, 0, 90", Text(row));
        }

        [Fact]
        public void NamesThatAreEmptyInvalidOrDeclaredAreRefused()
        {
            var tool = new CreateWorkObjectTool();
            PropertyGrid grid = Open(tool);
            var target = (WorkObjectTarget)grid.SelectedObject;
            int count = _task.DataDeclarations.Count;
            Type(grid, Row(grid, "Misc data", "Name"), "");
            // The answer is queued before the call that shows the message box, so the dialog
            // returns without user input.
            ShellTaskDialog.Answer(DialogResult.OK);
            tool.CreateButton.PerformClick();
            Assert.Equal(ElementToolControl.NAME_EMPTY_MESSAGE, ShellTaskDialog.Messages.Last());
            Assert.Equal(count, _task.DataDeclarations.Count);
            // A refused name leaves the tool open in the pane with nothing declared.
            Assert.Same(_host.ToolPane, tool.Parent);

            var validate = new ValidateWorkObject();
            // "1wobj" begins with a digit, and "WOBJ0" matches the declared wobj0 when letter case
            // is ignored.
            foreach (string refused in new[] { "1wobj", "WOBJ0" })
            {
                target.Name = refused;
                ShellTaskDialog.Answer(DialogResult.OK);
                Assert.False(validate.CheckWorkObjectUserData(_task, null, target), refused);
                Assert.Contains(refused, ShellTaskDialog.Messages.Last());
            }

            ShellTaskDialog.Answer(DialogResult.OK);
            // Tool data names are refused the same way: Tool0 matches the declared tool0, while an
            // unused name passes.
            Assert.False(new ValidateToolData().CheckToolDataUserData(_task, null, new ToolDataTarget { Name = "Tool0" }));
            Assert.True(new ValidateToolData().CheckToolDataUserData(_task, null, new ToolDataTarget { Name = "tGripper" }));
        }

        [Fact]
        public void AFreeNameIsHeldUntilReleasedAndSkipsDeclaredNames()
        {
            // Each call hands out a name and holds it until released, so two calls without a
            // release give different names.
            Func<string> next = () => NamingManager.GetUniqueNameForType(typeof(RsWorkObject), _task);
            Action release = () => NamingManager.UndoGetUniqueNameForType(typeof(RsWorkObject));
            // The tool holds its name while open; closed without creating, it releases it.
            var tool = new CreateWorkObjectTool();
            string name = (string)Row(Open(tool), "Misc data", "Name").Value;
            // The open tool still holds its name, so the service returns a different one.
            Assert.NotEqual(name, next());
            // Releases only the name handed out by this test's call, not the tool's.
            release();
            tool.CloseButton.PerformClick();
            // Closing without Create released the tool's name, so the service hands it out again.
            Assert.Equal(name, next());
            release();

            // A declared name is skipped, whatever its case.
            _task.DataDeclarations.Add(new RsWorkObject { Name = name.ToUpperInvariant() });
            Assert.NotEqual(name, next());
            release();
        }

        private static bool Modified(object target, string property) =>
            TypeDescriptor.GetProperties(target)[property].ShouldSerializeValue(target);

        [Fact]
        public void ModifiedTrackingOfWorkObjectAndJointTargetModels()
        {
            var wobj = new WorkObjectTarget();
            // Values set between Begin and End become the defaults that ShouldSerializeValue
            // compares against.
            wobj.BeginDefaultValuesSetupMode();
            wobj.Name = "wobj1";
            wobj.UserFramePosition = new PositionWrapper(new Vector3(0.1, 0, 0));
            wobj.TaskContainer = new TaskContainer(_task);
            wobj.EndDefaultValuesSetupMode();
            // The frame matrices have no ShouldSerialize method: only the other rows track changes.
            Assert.DoesNotContain(TypeDescriptor.GetProperties(wobj, new Attribute[] { BrowsableAttribute.Yes }).Cast<PropertyDescriptor>(), p => !p.Name.EndsWith("Matrix") && p.ShouldSerializeValue(wobj));

            wobj.TaskContainer = new TaskContainer(_task);
            // A new TaskContainer counts as a change even though it wraps the same task.
            Assert.True(Modified(wobj, "TaskContainer"));
            wobj.UserFramePosition.Position = new Vector3(0.2, 0, 0);
            Assert.True(Modified(wobj, "UserFramePosition"));
            wobj.UserFramePosition.Position = new Vector3(0.1, 0, 0);
            // Setting the position back to its default clears the change, so positions are
            // compared by value.
            Assert.False(Modified(wobj, "UserFramePosition"));

            var joint = new JointTargetTarget();
            joint.BeginDefaultValuesSetupMode();
            joint.Name = "jt1";
            joint.RobotAxes = new RobotAxesWrapper(Axes(0, 0.5, 0, 0, 0, 0));
            joint.ExternalAxes = new ExternalAxesWrapper(new ExternalAxisValues());
            joint.TaskContainer = new TaskContainer(_task);
            joint.EndDefaultValuesSetupMode();
            // Right after setup no property reports a change.
            Assert.DoesNotContain(TypeDescriptor.GetProperties(joint).Cast<PropertyDescriptor>(), p => p.ShouldSerializeValue(joint));

            joint.RobotAxes.Values = Axes(0, 0.5, 0, 0, 0, 0);
            // Equal axis values set again do not count as a change.
            Assert.False(Modified(joint, "RobotAxes"));
            joint.RobotAxes.Values = Axes(0, 0.5, 0, 0, 0, 1);
            Assert.True(Modified(joint, "RobotAxes"));
            joint.ExternalAxes.Values = new ExternalAxisValues { Eax_a = 1 };
            Assert.True(Modified(joint, "ExternalAxes"));
            joint.TaskContainer = new TaskContainer(_task);
            Assert.True(Modified(joint, "TaskContainer"));
            // StorageType was never set, so it stays unchanged while other rows change.
            Assert.False(Modified(joint, "StorageType"));
        }
    }
}
