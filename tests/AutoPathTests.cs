/*
 * Drives the AutoPath tool inside a host window and checks the paths it creates from a curve. The
 * constructor adds work object wobj1 and a part holding a line-and-arc wire. Each test selects or
 * picks edges, clicks Create and reads the move instructions of the newest path procedure. World
 * then turns each target into a world frame, so positions and axes can be compared with the known
 * curve geometry in metres. Reflection reaches non-public handlers and the base class's Activate
 * and Deactivate events. Dispose closes whichever tool was opened last.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using HostStandIn;
using ValleTia.ElementToolControls;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Create path from curve: a part at (100, 200, 50) mm holds a wire of a 200 mm line along X and a
    /// quarter arc of radius 100 mm turning to +Y; the active work object is at (500, 0, 0) mm.
    /// </summary>
    public class AutoPathTests : IDisposable
    {
        /// <summary>
        /// This is the summary's (100, 200, 50) mm in metres. The part has no rotation, so every
        /// expected world point below is PartAt plus an offset in part coordinates.
        /// </summary>
        private static readonly Vector3 PartAt = new Vector3(0.1, 0.2, 0.05);
        private readonly HostWindow _host;
        private readonly RsTask _task;
        private readonly RsWorkObject _wobj;
        private readonly Wire _wire;
        /// <summary>
        /// Set by Open and used by Find, Raise and Create. It stays null until a test opens the
        /// tool, so Dispose closes only a tool that was opened.
        /// </summary>
        private AutoPath _tool;

        public AutoPathTests()
        {
            // The selection is shared static state, so anything an earlier test left selected is
            // cleared before the host starts.
            Selection.SelectedObjects.Clear();
            _host = TestHost.Start();
            _task = Station.ActiveStation.ActiveTask;
            _wobj = new RsWorkObject { Name = "wobj1" };
            // The user frame puts wobj1 0.5 m along world X with no rotation, so every target
            // frame is relative to that point.
            _wobj.UserFrame.Matrix = new Matrix4(new Vector3(0.5, 0, 0), new Vector3());
            _task.DataDeclarations.Add(_wobj);
            _task.ActiveWorkObject = _wobj;
            // The line runs from the part origin to (0.2, 0, 0). The arc has its centre at (0.2,
            // 0.1, 0) and starts at the line's end. It turns π/2 about +Z, so it ends at (0.3,
            // 0.1, 0).
            _wire = NewWire(Coedge.Line(new Vector3(), new Vector3(0.2, 0, 0)),
                            Coedge.Arc(new Vector3(0.2, 0.1, 0), new Vector3(0.2, 0, 0), Vector3.ZVector, Math.PI / 2));
        }

        public void Dispose() => _tool?.CloseTool();

        /// <summary>
        /// Each call wraps the coedges in a new wire, body and part at PartAt and adds that part to
        /// the active station. A test that calls it again therefore adds a second part.
        /// </summary>
        private static Wire NewWire(params Coedge[] coedges)
        {
            var wire = new Wire { Name = "Curve" };
            foreach (Coedge c in coedges) wire.Coedges.Add(c);
            var body = new Body { Name = "Body" };
            body.Wires.Add(wire);
            var part = new Part { Name = "Part" };
            part.Transform.Matrix = new Matrix4(PartAt, new Vector3());
            part.Bodies.Add(body);
            Station.ActiveStation.GraphicComponents.Add(part);
            return wire;
        }

        /// <summary>
        /// The selection is made before the tool is created. That is why the first test already
        /// finds the wire's edges listed. DoEvents lets queued window messages run before the
        /// caller asserts anything.
        /// </summary>
        private AutoPath Open(object selected)
        {
            Selection.SelectedObjects.Clear();
            if (selected != null) Selection.SelectedObjects.Add(selected);
            _tool = new AutoPath();
            _host.ShowTool(_tool);
            Application.DoEvents();
            return _tool;
        }

        /// <summary>
        /// The search reaches nested controls. Single throws if the name is missing or is found
        /// twice.
        /// </summary>
        private T Find<T>(string name) where T : Control => (T)_tool.Controls.Find(name, true).Single();
        /// <summary>
        /// Calls a non-public instance method that takes one EventArgs, such as a control's
        /// OnClick. If the name is wrong, GetMethod returns null and the call throws.
        /// </summary>
        private static void Invoke(object o, string method) => o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, new object[] { EventArgs.Empty });
        /// <summary>
        /// Reads the delegate behind a field-like event of ToolControlBase and invokes it, as the
        /// host would. If nothing has subscribed, the field is null and the invocation throws.
        /// </summary>
        private void Raise(string toolEvent) => ((EventHandler)typeof(ToolControlBase).GetField(toolEvent, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_tool))(_tool, EventArgs.Empty);
        private ListBox Edges => Find<ListBox>("listBoxEdges");

        private RsMoveInstruction[] Create()
        {
            // A click must add exactly one path procedure. Its instructions are cast to move
            // instructions, so any other kind of instruction would throw.
            int before = _task.PathProcedures.Count;
            _tool.CreateButton.PerformClick();
            Assert.Equal(before + 1, _task.PathProcedures.Count);
            return _task.PathProcedures.Last().Instructions.Cast<RsMoveInstruction>().ToArray();
        }

        /// <summary>A target's frame in world coordinates.</summary>
        private Matrix4 World(RsMoveInstruction move, string argument = "ToPoint")
        {
            // The target is found by the name in the given argument and must belong to wobj1. Its
            // local frame is multiplied onto the object frame's global matrix to give the world
            // frame.
            RsTarget target = _task.Targets[move.InstructionArguments[argument].Value];
            Assert.Same(_wobj, target.WorkObject);
            return _wobj.ObjectFrame.GlobalMatrix * target.Frame.Matrix;
        }

        /// <summary>How far a world point is from the line or the arc.</summary>
        private static double OffCurve(Vector3 world)
        {
            // Works in part coordinates. For the line, the point is compared with the segment's
            // nearest point, with x clamped to [0, 0.2]. For the arc, only the quarter with q.x ≥
            // 0 and q.y ≤ 0 (1e-9 slack) counts; any other point scores 1 m. Example: the arc end
            // gives q = (0.1, 0, 0), whose radius 0.1 misses by 0.
            Vector3 p = world - PartAt;
            double line = p.Distance(new Vector3(Math.Max(0, Math.Min(0.2, p.x)), 0, 0));
            Vector3 q = p - new Vector3(0.2, 0.1, 0);
            double arc = q.x >= -1e-9 && q.y <= 1e-9 ? Math.Sqrt(Math.Pow(Math.Sqrt(q.x * q.x + q.y * q.y) - 0.1, 2) + q.z * q.z) : 1;
            return Math.Min(line, arc);
        }

        /// <summary>
        /// The tolerance is 1e-6 m. The failure message prints both vectors.
        /// </summary>
        private static void Near(Vector3 expected, Vector3 actual) => Assert.True(expected.Distance(actual) < 1e-6, expected + " != " + actual);

        [Fact]
        public void SelectedCurveBecomesLinearPathOnTheCurveInWorld()
        {
            // A track of the task, at 0.5 m: its logical axis 7 is every target's eax_a (mm).
            var track = new Mechanism(MechanismType.ExternalAxis, JointType.Linear) { Name = "Track", Task = _task };
            // The joint is set in metres. The 0.5 here is expected back below as eax_a 500 in
            // every target.
            track.SetJointValues(new[] { 0.5 }, false);
            ((RsIrc5Controller)_task.Parent).MechanicalUnits.Add(new RsMechanicalUnit { Name = "TRACK", Mechanism = track, MechanicalUnitType = MechanicalUnitType.Single });
            Open(_wire);
            // Because the wire was selected before opening, each of its two coedges is listed as
            // an edge.
            Assert.Equal(new[] { "Edge_1 (From curve)", "Edge_2 (From curve)" }, Edges.Items.Cast<string>());

            RsMoveInstruction[] moves = Create();
            // The line's two ends and the arc cut into three chords (chord deviation 5 mm).
            Assert.Equal(5, moves.Length);
            Assert.All(moves, m => Assert.Equal("MoveL", m.Name));
            Assert.All(moves, m => Assert.Equal("wobj1", m.InstructionArguments["WObj"].Value));
            // Every target must lie within 1e-6 m of the line or the arc in world coordinates.
            Assert.All(moves, m => Assert.True(OffCurve(World(m).Translation) < 1e-6));
            Assert.All(moves, m => Assert.Equal(500, _task.Targets[m.InstructionArguments["ToPoint"].Value].RobTarget.GetExternalAxes(false).Eax_a, 6));
            // The first target is at the line's start and the last at the arc's end, (0.3, 0.1, 0)
            // from PartAt.
            Near(PartAt, World(moves[0]).Translation);
            Near(PartAt + new Vector3(0.3, 0.1, 0), World(moves[4]).Translation);
            // Tool Z into the part, X along the travel.
            Near(-Vector3.ZVector, World(moves[0]).GetAxisVector(Axis.Z));
            Near(Vector3.XVector, World(moves[0]).GetAxisVector(Axis.X));
            // At the arc's end the travel has turned 90° to +Y, and the tool's X axis has turned
            // with it.
            Near(Vector3.YVector, World(moves[4]).GetAxisVector(Axis.X));
            // A successful Create clears the edge list.
            Assert.Empty(Edges.Items);
        }

        [Fact]
        public void CircularArcIsOneMoveCAndApproachAndDepartAddTargetsOffAlongTheApproachAxis()
        {
            Open(_wire);
            Find<RadioButton>("radioButtonCircular").Checked = true;
            // The values are metres: 50 mm of approach and 30 mm of depart, as the z offsets below
            // show.
            Find<NumericTextBox>("numericTextBoxApproach").Value = 0.05;
            Find<NumericTextBox>("numericTextBoxDepart").Value = 0.03;
            // The preview shows the approach and depart points with a line and a sphere each.
            Assert.Equal(4, GraphicControl.ActiveGraphicControl.TemporaryGraphics.Items.Count);

            RsMoveInstruction[] moves = Create();
            // The moves are approach, line start, line end (which is the arc's start), one MoveC
            // for the whole arc, and depart.
            Assert.Equal(new[] { "MoveL", "MoveL", "MoveL", "MoveC", "MoveL" }, moves.Select(m => m.Name));
            // h = 0.1·√0.5 ≈ 0.0707. The arc's 45° midpoint is the centre (0.2, 0.1) plus (h, −h),
            // which is (0.2707, 0.0293, 0), the expected CirPoint.
            double h = 0.1 * Math.Sqrt(0.5);
            Near(PartAt + new Vector3(0.2 + h, 0.1 - h, 0), World(moves[3], "CirPoint").Translation);
            Near(PartAt + new Vector3(0.3, 0.1, 0), World(moves[3]).Translation);
            Assert.Equal("tool0", moves[3].InstructionArguments["Tool"].Value);
            // The tool's Z points down into the part. Backing off 0.05 along −Z of the target
            // therefore lands 0.05 above the first curve point.
            Near(PartAt + new Vector3(0, 0, 0.05), World(moves[0]).Translation);
            Near(PartAt + new Vector3(0.3, 0.1, 0.03), World(moves[4]).Translation);
            // Off the curve along the target's own -Z (its approach axis), orientation kept.
            Near(World(moves[1]).GetAxisVector(Axis.Z), World(moves[0]).GetAxisVector(Axis.Z));
            Near(World(moves[1]).Translation - World(moves[1]).GetAxisVector(Axis.Z) * 0.05, World(moves[0]).Translation);
        }

        [Fact]
        public void FramesThatTurnOppositeAreFlippedSoTheToolDoesNotSpin()
        {
            // Out along +X for 100 mm, then back 50 mm.
            Wire back = NewWire(Coedge.Line(new Vector3(), new Vector3(0.1, 0, 0)), Coedge.Line(new Vector3(0.1, 0, 0), new Vector3(0.05, 0, 0)));
            Open(back);
            RsMoveInstruction[] moves = Create();
            // Out and back gives three points: the start, the turn at 0.1 and the end at 0.05.
            Assert.Equal(3, moves.Length);
            Near(PartAt + new Vector3(0.05, 0, 0), World(moves[2]).Translation);
            // Even on the return leg every tool X stays +X, so the frames were flipped instead of
            // turning half round.
            Assert.All(moves, m => Near(Vector3.XVector, World(m).GetAxisVector(Axis.X)));
        }

        [Fact]
        public void PickedEdgesJoinTheChainAndTheFirstOrLastCanBeRemoved()
        {
            Open(null);
            // With no edges, Create is disabled, and the click below adds no path.
            Assert.False(_tool.CreateButton.Enabled);
            _tool.CreateButton.PerformClick();
            Assert.Empty(_task.PathProcedures);

            // The arc, reversed so that it ends where the line ends; the line joins it turned round.
            GraphicPickEventArgs pick = GraphicPicker.Pick(_wire, PartAt + new Vector3(0.3, 0.1, 0));
            // The tool takes the pick. CancelSelection keeps the host from selecting the wire
            // itself.
            Assert.True(pick.CancelSelection);
            Assert.Empty(Selection.SelectedObjects);
            Find<CheckBox>("checkBoxReverse").Checked = true;
            GraphicPicker.Pick(_wire, PartAt + new Vector3(0.1, 0, 0));
            // The reversed line has joined the arc, so the chain now has two entries.
            Assert.Equal(2, Edges.Items.Count);
            // The same edge again does not join.
            Assert.Same(CustomCursors.Blocked, GraphicPicker.PickPreview(_wire, PartAt + new Vector3(0.1, 0, 0)).Cursor);
            // Create is enabled once the chain is not empty.
            Assert.True(_tool.CreateButton.Enabled);

            Button remove = Find<Button>("buttonRemove");
            Edges.SelectedIndex = 0;
            Assert.True(remove.Enabled);
            remove.PerformClick();
            // Names are not renumbered: the line that remains keeps Edge_2.
            Assert.Equal(new[] { "Edge_2 (From curve)" }, Edges.Items.Cast<string>());
            RsMoveInstruction[] moves = Create();
            // The turned-round line alone gives two moves, from (0.2, 0, 0) back to the part
            // origin.
            Assert.Equal(2, moves.Length);
            Near(PartAt + new Vector3(0.2, 0, 0), World(moves[0]).Translation);
            Near(PartAt, World(moves[1]).Translation);

            // Numbering carries on after Create. The line picked here becomes Edge_3, and removing
            // the last entry, the arc, leaves only the line.
            GraphicPicker.Pick(_wire, PartAt + new Vector3(0.1, 0, 0));
            GraphicPicker.Pick(_wire, PartAt + new Vector3(0.3, 0.1, 0));
            Edges.SelectedIndex = 1;
            remove.PerformClick();
            Assert.Equal(new[] { "Edge_3 (From curve)" }, Edges.Items.Cast<string>());
            Edges.SelectedIndex = 0;
            remove.PerformClick();
            Assert.Empty(Edges.Items);
            Assert.False(_tool.CreateButton.Enabled);

            // The reference surface box shows the face picked last.
            TextBox surface = Find<TextBox>("textBoxReferenceSurface");
            // Each click on the box starts a face pick, and the later pick replaces the earlier
            // one.
            foreach (string face in new[] { "Face_1", "Face_2" })
            {
                Invoke(surface, "OnClick");
                GraphicPicker.Pick(new Face { Name = face }, PartAt);
            }
            Assert.Equal("Face_2", surface.Text);
            // Edges picked before the tool was left are gone when it is back.
            GraphicPicker.Pick(_wire, PartAt + new Vector3(0.1, 0, 0));
            // Raising Deactivate and then Activate imitates leaving the tool and coming back.
            Raise("Deactivate");
            Raise("Activate");
            Assert.Empty(Edges.Items);
            Assert.False(_tool.CreateButton.Enabled);
            // A closed tool leaves the picker of a new view alone.
            _tool.CloseTool();
            // Nulling the field keeps Dispose from closing the tool a second time.
            _tool = null;
            GraphicControl view = GraphicControl.ActiveGraphicControl;
            GraphicControl.ActiveGraphicControl = new GraphicControl();
            // The new view's picker keeps its default selection mode, so the closed tool no longer
            // sets it.
            Assert.Equal(default(SelectionModes), GraphicControl.ActiveGraphicControl.Picker.SelectionMode);
            GraphicControl.ActiveGraphicControl = view;
        }

        [Fact]
        public void JointMotionTemplateGivesTheMotionTypeWarning()
        {
            var definition = new RsProcessDefinition { Name = "Default" };
            // The template's active motion type is Joint, which the tool does not accept for a
            // path from a curve.
            var template = new RsProcessTemplate { Name = "Default", ActiveMotionType = MotionType.Joint };
            definition.ProcessTemplates.Add(template);
            definition.ActiveProcessTemplate = template;
            _task.ActiveProcessDefinition = definition;
            Open(_wire);
            Create();
            // The first target is made before the move fails; the path stays empty.
            Assert.Single(_task.Targets);
            Assert.Empty(_task.PathProcedures.Last().Instructions);
            // The warning is found among the logger's messages as a Warning whose text contains
            // these words.
            Assert.Contains(Logger.Messages, m => m.Severity == LogMessageSeverity.Warning && m.Text.Contains("linear or circular"));
            // The edge list is cleared even though creation failed.
            Assert.Empty(Edges.Items);
        }
    }
}
