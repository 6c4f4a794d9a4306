using System;
using System.ComponentModel;
using System.Drawing.Design;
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
        private readonly HostWindow _host;
        private readonly RsTask _task;

        public WorkObjectToolDataTests()
        {
            Selection.SelectedObjects.Clear();
            _host = Example.Program.Start();
            _host.Show();
            _task = Station.ActiveStation.ActiveTask;
        }

        private PropertyGrid Open(ToolControlBase tool)
        {
            _host.ShowTool(tool);
            Application.DoEvents();
            return tool.Controls.OfType<Panel>().SelectMany(p => p.Controls.OfType<PropertyGrid>()).Single();
        }

        /// <summary>The grid row with this text under the category with this text.</summary>
        private static GridItem Row(PropertyGrid grid, string category, string label)
        {
            GridItem root = grid.SelectedGridItem;
            while (root.Parent != null) root = root.Parent;
            GridItem cat = root.GridItems.Cast<GridItem>().Single(c => c.Label.Trim() == category);
            return cat.GridItems.Cast<GridItem>().Single(i => i.Label == label);
        }

        private static string Text(GridItem row) =>
            row.PropertyDescriptor.Converter.ConvertToString((ITypeDescriptorContext)row, CultureInfo.InvariantCulture, row.Value);

        /// <summary>What the grid does with the text the user types into a row.</summary>
        private static void Type(PropertyGrid grid, GridItem row, string text)
        {
            object value = row.PropertyDescriptor.Converter.ConvertFrom((ITypeDescriptorContext)row, CultureInfo.InvariantCulture, text);
            row.PropertyDescriptor.SetValue(grid.SelectedObject, value);
            grid.Refresh();
        }

        private const string Pos = "Position x, y, z (mm)", Rot = "Rotation rx, ry, rz (deg)";

        [Fact]
        public void CreateWorkObjectAddsTheEnteredUserFrameLogsAndSelectsIt()
        {
            var tool = new CreateWorkObjectTool();
            PropertyGrid grid = Open(tool);
            string name = (string)Row(grid, "Misc data", "Name").Value;
            Assert.StartsWith("Workobject_", name);
            Assert.False(_task.DataDeclarations.Contains(name));
            Assert.Equal("0, 0, 0", Text(Row(grid, "User Frame", Pos)));
            Assert.Equal("0, 0, 0", Text(Row(grid, "Object Frame", Rot)));
            Assert.Equal(true, Row(grid, "Misc data", "Programmed").Value);

            Type(grid, Row(grid, "User Frame", Pos), "100, 200, 300");
            Type(grid, Row(grid, "User Frame", Rot), "0, 0, 90");
            tool.CreateButton.PerformClick();

            var wobj = (RsWorkObject)_task.DataDeclarations[name];
            Matrix4 frame = wobj.UserFrame.Matrix;
            Assert.Equal(0.1, frame.Translation.x, 9);
            Assert.Equal(0.2, frame.Translation.y, 9);
            Assert.Equal(0.3, frame.Translation.z, 9);
            Assert.Equal(Math.PI / 2, frame.EulerZYX.z, 9);
            Assert.Equal(0.1, wobj.ObjectFrame.GlobalMatrix.Translation.x, 9);
            Assert.Contains(name, Logger.Messages.Last().Text);
            Assert.Same(wobj, Selection.SelectedObjects.SingleSelectedObject);
            Assert.Same(wobj, _task.ActiveWorkObject);
            Assert.True(tool.IsDisposed);
        }

        [Fact]
        public void CreateToolDataPutsFrameAndLoadDataInTheToolData()
        {
            var tool = new CreateToolDataTool();
            PropertyGrid grid = Open(tool);
            string name = (string)Row(grid, "Misc data", "Name").Value;
            Assert.Equal("0, 0, 1", Text(Row(grid, "Load Data", "Center of gravity x, y, z (mm)")));

            Type(grid, Row(grid, "Tool Frame", Pos), "0, 0, 150");
            Type(grid, Row(grid, "Tool Frame", Rot), "0, 90, 0");
            Type(grid, Row(grid, "Load Data", "Weight (kg)"), "2.5");
            Type(grid, Row(grid, "Load Data", "Center of gravity x, y, z (mm)"), "10, 0, 50");
            tool.CreateButton.PerformClick();

            var data = (RsToolData)_task.DataDeclarations[name];
            Assert.Equal(0.15, data.Frame.Matrix.Translation.z, 9);
            Assert.Equal(Math.PI / 2, data.Frame.Matrix.EulerZYX.y, 6);
            Assert.Equal(2.5, data.LoadData.Mass);
            Assert.Equal(0.01, data.LoadData.Cog.x, 9);
            Assert.Equal(0.05, data.LoadData.Cog.z, 9);
            Assert.Same(data, _task.ActiveTool);
            Assert.Same(data, Selection.SelectedObjects.SingleSelectedObject);
            Assert.Contains(name, Logger.Messages.Last().Text);
        }

        private static System.Collections.Generic.IEnumerable<Control> All(Control c) =>
            c.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(All(child)));

        /// <summary>Selects the row, clicks its drop-down button and answers the drop-down when it shows.</summary>
        private static void DropDown(PropertyGrid grid, GridItem row, Action<OrientationControl> edit, string button)
        {
            row.Select();
            Application.DoEvents();
            EventHandler answer = null;
            answer = (s, e) =>
            {
                DropDownForm form = Application.OpenForms.OfType<DropDownForm>().FirstOrDefault(f => f.Visible);
                if (form == null) return;
                Application.Idle -= answer;
                edit(form.Controls.OfType<OrientationEditorUI>().Single().Controls.OfType<OrientationControl>().Single());
                form.Controls.OfType<Button>().Single(b => b.Text == button).PerformClick();
            };
            Application.Idle += answer;
            All(grid).OfType<Button>().Single(b => b.Visible).PerformClick();
            Application.Idle -= answer;
        }

        private static void Boxes(OrientationControl c, params decimal[] values)
        {
            NumericUpDown[] boxes = c.Controls.OfType<NumericUpDown>().ToArray();
            for (int i = 0; i < values.Length; i++) boxes[i].Value = values[i];
        }

        [Fact]
        public void RotationRowOpensTheOrientationDropDownAndOkWritesTheValueBack()
        {
            var tool = new CreateWorkObjectTool();
            PropertyGrid grid = Open(tool);
            var target = (WorkObjectTarget)grid.SelectedObject;
            int revalidated = 0;
            target.UserInputEvent += () => revalidated++;
            GridItem row = Row(grid, "Object Frame", Rot);

            DropDown(grid, row, c => Boxes(c, 10, 20, 30), "Cancel");
            Assert.Equal("0, 0, 0", Text(row));
            Assert.False(row.PropertyDescriptor.ShouldSerializeValue(target));

            DropDown(grid, row, c => Boxes(c, 10, 20, 30), "OK");
            Assert.Equal(1, revalidated);
            Assert.Equal(new Vector3(10, 20, 30) * (Math.PI / 180), target.ObjectFrameRotation.Orientation);
            Assert.True(row.PropertyDescriptor.ShouldSerializeValue(target));

            // Shown as a quaternion and entered so, the orientation comes back as Euler angles.
            double h = Math.Sqrt(0.5);
            DropDown(grid, row, c => { ((RadioButton)c.Parent.Controls["radioButtonQuat"]).Checked = true; Boxes(c, (decimal)h, 0, 0, (decimal)h); }, "OK");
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
            ShellTaskDialog.AnswerNext(DialogResult.OK);
            tool.CreateButton.PerformClick();
            Assert.Equal(ElementToolControl.NAME_EMPTY_MESSAGE, ShellTaskDialog.Messages.Last());
            Assert.Equal(count, _task.DataDeclarations.Count);
            Assert.Same(_host.ToolPane, tool.Parent);

            var validate = new ValidateWorkObject();
            foreach (string refused in new[] { "1wobj", "my wobj", "wobj-2", new string('w', 33), "wobj0", "WOBJ0" })
            {
                target.Name = refused;
                ShellTaskDialog.AnswerNext(DialogResult.OK);
                Assert.False(validate.CheckWorkObjectUserData(_task, null, target), refused);
                Assert.Contains(refused, ShellTaskDialog.Messages.Last());
            }
            target.Name = "wobj0";
            Assert.True(validate.CheckWorkObjectUserData(_task, (RsWorkObject)_task.DataDeclarations["wobj0"], target));
            target.Name = "Wobj_" + new string('w', 27);
            Assert.True(validate.CheckWorkObjectUserData(_task, null, target));

            var tooldata = new ToolDataTarget { Name = "Tool0" };
            ShellTaskDialog.AnswerNext(DialogResult.OK);
            Assert.False(new ValidateToolData().CheckToolDataUserData(_task, null, tooldata));
            tooldata.Name = "tGripper";
            Assert.True(new ValidateToolData().CheckToolDataUserData(_task, null, tooldata));
        }

        [Fact]
        public void AFreeNameIsHeldUntilReleasedAndSkipsDeclaredNames()
        {
            string first = NamingManager.GetUniqueNameForType(typeof(RsWorkObject), _task);
            Assert.NotEqual(first, NamingManager.GetUniqueNameForType(typeof(RsWorkObject), _task));
            NamingManager.UndoGetUniqueNameForType(typeof(RsWorkObject));
            NamingManager.UndoGetUniqueNameForType(typeof(RsWorkObject));

            // The tool holds the name while open; closed without creating, it releases it.
            var tool = new CreateWorkObjectTool();
            Assert.Equal(first, Row(Open(tool), "Misc data", "Name").Value);
            Assert.NotEqual(first, NamingManager.GetUniqueNameForType(typeof(RsWorkObject), _task));
            NamingManager.UndoGetUniqueNameForType(typeof(RsWorkObject));
            tool.CloseButton.PerformClick();
            Assert.Equal(first, NamingManager.GetUniqueNameForType(typeof(RsWorkObject), _task));
            NamingManager.UndoGetUniqueNameForType(typeof(RsWorkObject));

            // A declared name is skipped, whatever its case.
            _task.DataDeclarations.Add(new RsWorkObject { Name = first.ToUpperInvariant() });
            Assert.NotEqual(first, NamingManager.GetUniqueNameForType(typeof(RsWorkObject), _task));
            NamingManager.UndoGetUniqueNameForType(typeof(RsWorkObject));
        }

        private static bool Modified(object target, string property) =>
            TypeDescriptor.GetProperties(target)[property].ShouldSerializeValue(target);

        [Fact]
        public void ModifiedTrackingOfWorkObjectAndJointTargetModels()
        {
            var wobj = new WorkObjectTarget();
            wobj.BeginDefaultValuesSetupMode();
            wobj.Name = "wobj1";
            wobj.UserFramePosition = new PositionWrapper(new Vector3(0.1, 0, 0));
            wobj.TaskContainer = new TaskContainer(_task);
            wobj.EndDefaultValuesSetupMode();
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(wobj, new Attribute[] { BrowsableAttribute.Yes });
            // The frame matrices have no ShouldSerialize method: only the other rows track changes.
            Assert.DoesNotContain(props.Cast<PropertyDescriptor>(), p => !p.Name.EndsWith("Matrix") && p.ShouldSerializeValue(wobj));
            Assert.Equal(new[] { "Misc data", "User Frame", "Object Frame", "Sync properties" },
                props.Cast<PropertyDescriptor>().Select(p => p.Category.Trim()).Distinct());
            Assert.Equal(new[] { "Name", "Robot holds workobject", "Moved by mechanical unit", "Programmed" },
                props.Cast<PropertyDescriptor>().Take(4).Select(p => p.DisplayName));

            wobj.TaskContainer = new TaskContainer(_task);
            Assert.True(Modified(wobj, "TaskContainer"));
            wobj.UserFramePosition.Position = new Vector3(0.2, 0, 0);
            Assert.True(Modified(wobj, "UserFramePosition"));
            wobj.UserFramePosition.Position = new Vector3(0.1, 0, 0);
            Assert.False(Modified(wobj, "UserFramePosition"));
            wobj.Name = "wobj2";
            Assert.True(Modified(wobj, "Name"));

            var joint = new JointTargetTarget();
            joint.BeginDefaultValuesSetupMode();
            joint.Name = "jt1";
            joint.RobotAxes = new RobotAxesWrapper(new RobotAxisValues { Rax_2 = 0.5 });
            joint.ExternalAxes = new ExternalAxesWrapper(new ExternalAxisValues());
            joint.TaskContainer = new TaskContainer(_task);
            joint.ModuleName = "Module1";
            joint.EndDefaultValuesSetupMode();
            Assert.DoesNotContain(TypeDescriptor.GetProperties(joint).Cast<PropertyDescriptor>(), p => p.ShouldSerializeValue(joint));
            Assert.Equal(new[] { "Name", "RobotAxes", "ExternalAxes", "StorageType", "TaskContainer", "ModuleName" },
                TypeDescriptor.GetProperties(joint).Cast<PropertyDescriptor>().Select(p => p.Name));

            PropertyDescriptor axes = TypeDescriptor.GetProperties(joint)["RobotAxes"];
            Assert.Equal("0, 28.6479, 0, 0, 0, 0", axes.Converter.ConvertToString(null, CultureInfo.InvariantCulture, joint.RobotAxes));
            joint.RobotAxes.Values = new RobotAxisValues { Rax_2 = 0.5 };
            Assert.False(Modified(joint, "RobotAxes"));
            joint.RobotAxes.Values = new RobotAxisValues { Rax_2 = 0.5, Rax_6 = 1 };
            Assert.True(Modified(joint, "RobotAxes"));
            joint.ExternalAxes.Values = new ExternalAxisValues { Eax_a = 1 };
            Assert.True(Modified(joint, "ExternalAxes"));
            joint.TaskContainer = new TaskContainer(_task);
            Assert.True(Modified(joint, "TaskContainer"));
            joint.ModuleName = "BASE";
            Assert.True(Modified(joint, "ModuleName"));
            Assert.False(Modified(joint, "StorageType"));
        }
    }
}
