/*
 * Builds a robot path from edges picked on faces and curves in the graphics view, using one shared
 * PathGenerator that holds the chain of picked coedges, the sampling settings and the start and
 * end offsets. Pick and hover events go from the GraphicPicker handlers into the generator. The
 * list box mirrors the generator's chain through names cached per coedge. The numeric fields and
 * radio buttons push settings into the generator, then redraw its graphics and the approach/depart
 * preview. On Apply the generator's matrices and point types become targets and linear or circular
 * move instructions in a new path of the active task, and the chain is cleared; Activate and
 * Deactivate add and remove the pick subscriptions around this.
 */
namespace ValleTia.ElementToolControls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using System.Threading.Tasks;
    using System.Drawing;
    using ABB.Robotics.Math;
    using ABB.Robotics.RobotStudio;
    using ABB.Robotics.RobotStudio.Diagnostics;
    using ABB.Robotics.RobotStudio.Environment;
    using ABB.Robotics.RobotStudio.Stations;
    using ABB.Robotics.RobotStudio.Stations.Forms;
    using ValleTia.ElementCommands;
    using ValleTia.GUISupport;

    public partial class AutoPath : ToolControlBase
    {
        /// <summary>
        /// Every handler works on this generator, and every list edit is mirrored into it: the
        /// list's first and last items match RemoveFirst and RemoveLast, and Reverse and Clear act
        /// on both together.
        /// </summary>
        private RobotStudio.API.Internal.PathGenerator _pathGenerator = new RobotStudio.API.Internal.PathGenerator();

        /// <summary>
        /// Only GetEdgeName increments this counter, when it caches a new name. Numbers are
        /// therefore never reused after an edge is removed or the tool is cleared.
        /// </summary>
        private int _nextEdgeNumber = 1;
        /// <summary>
        /// Names are cached per coedge so that an edge keeps its name when UpdateEdgeList rebuilds
        /// the list after Reverse or AddWire. Nothing here ever removes entries.
        /// </summary>
        private Dictionary<Coedge, string> _edgeNames = new Dictionary<Coedge, string>();
        /// <summary>
        /// This is the control whose picker UpdatePicker last configured. It is kept so that its
        /// SelectionPreview setting can be restored when another control becomes active or the tool
        /// deactivates.
        /// </summary>
        private GraphicControl _activeGraphicControl = null;
        /// <summary>
        /// These are the line and sphere graphics of the approach/depart preview. The tool owns
        /// them and deletes them in ClearTemporaryGraphics before each redraw.
        /// </summary>
        private readonly List<TemporaryGraphic> _temporaryGraphics = new List<TemporaryGraphic>();
        /// <summary>
        /// The field is static, so every instance shares it. Its naming helper is switched on only
        /// for the duration of GenerateTargetsAndPath.
        /// </summary>
        private static ElementNameServices _nameServices = new ElementNameServices();

        public AutoPath()
        {
            this.InitializeComponent();

            // These lines replace the designer's defaults with the generator's own values. The
            // designer has already attached the ValueChanged handlers, so any change event raised
            // here writes the same value back into the generator.
            this.numericMinDist2.Value = this._pathGenerator.MinDistance;
            this.numericChoordDev2.Value = this._pathGenerator.CordaFault;
            this.numericMaxRadius2.Value = this._pathGenerator.MaxRadius;
            // The three radio buttons share one container, so checking Circular or Constant
            // unchecks Linear. If both generator flags are false, the designer's checked Linear
            // remains.
            this.radioButtonCircular.Checked = this._pathGenerator.Circular;
            this.radioButtonConstant.Checked = this._pathGenerator.ConstantLength;

            // The current control's picker is configured at once; the subscription below follows
            // later changes of the active control.
            this.UpdatePicker(GraphicControl.ActiveGraphicControl);
            GraphicControl.ActiveGraphicControlChanged += this.GraphicControl_ActiveGraphicControlChanged;

            // These are the base class's tool-control events. Apply builds the path, Clear empties
            // it, and Activate and Deactivate add and remove the pick handlers.
            this.Apply += this.CreatePathFromCurve2_Apply;
            this.Clear += this.CreatePathFromCurve2_Clear;
            this.Deactivate += this.CreatePathFromCurve2_Deactivate;
            this.Activate += this.CreatePathFromCurve2_Activate;

            this.NeedsSelection = false;

            // If exactly one wire is selected when the tool opens, all its edges are loaded
            // straight into the chain.
            var w = Selection.SelectedObjects.SingleSelectedObject as Wire;
            if (w != null)
            {
                Cursor.Current = Cursors.WaitCursor;
                this.AddWire(w);
                Cursor.Current = Cursors.Default;
            }

            // This mirrors the radio handlers: the radius field is disabled only while Linear is
            // checked.
            this.numericMaxRadius2.Enabled = !this.radioButtonLinear.Checked;

            // Validation is refreshed after the optional wire load, so the tool's valid state
            // matches whether the list now holds edges.
            this.ValidateToolControlInternal();

            // Pressing Delete in the list takes the same path as the Remove button, but without
            // that button's exception logging.
            this.listBoxEdges.KeyUp += (s, e) =>
            {
                if (e.KeyCode == Keys.Delete)
                {
                    this.DeleteSelectedItem();
                }
            };
            // The flag starts true, so this first call hides the approach/depart row and sets the
            // flag to false. The tool therefore opens collapsed, although the designer lays it out
            // expanded.
            this.ToggleMoreView();
        }

        #region selection collapse to object or cursor position

        /// <summary>
        /// This flag is set while the start offset field has focus. While it is set, picks and
        /// hovers are read as a point for the start offset instead of a new edge.
        /// </summary>
        private bool _selectStart = false;
        /// <summary>
        /// The end-offset counterpart of _selectStart, set while the end offset field has focus.
        /// </summary>
        private bool _selectEnd = false;

        #endregion

        /// <summary>
        /// True while the approach/depart row is shown. It starts true only so that the
        /// constructor's ToggleMoreView collapses the row.
        /// </summary>
        bool _isAdvancedOptionsVisible = true;

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // The help label is laid over the list box, inset 2 pixels on each side. For example,
            // a list at (10,10) of size 200x100 gives a label at (12,12) of size 196x96.
            var rectangle = new Rectangle(this.listBoxEdges.Location, this.listBoxEdges.Size);
            rectangle.Inflate(-2, -2);
            this.labelHelpText.Location = rectangle.Location;
            this.labelHelpText.Size = rectangle.Size;

            if (this.groupBox1 != null)
            {
                this.groupBox1.PerformLayout();
            }
        }


        #region Events

        /// <summary>
        /// Runs when the tool becomes active again: it re-validates, re-applies the picker settings
        /// and subscribes the pick and hover handlers.
        /// </summary>
        private void CreatePathFromCurve2_Activate(object sender, EventArgs e)
        {
            this.ValidateToolControlInternal();

            this.UpdatePicker(GraphicControl.ActiveGraphicControl);
            // The constructor has subscribed already: one subscription, which Deactivate removes.
            GraphicControl.ActiveGraphicControlChanged -= this.GraphicControl_ActiveGraphicControlChanged;
            GraphicControl.ActiveGraphicControlChanged += this.GraphicControl_ActiveGraphicControlChanged;
            // The pick handlers are subscribed only here and removed in Deactivate, so picks reach
            // this tool only while it is active.
            GraphicPicker.GraphicPick += this.GraphicPicker_GraphicPick;
            GraphicPicker.GraphicPickPreview += this.GraphicPicker_GraphicPickPreview;
        }

        /// <summary>
        /// Undoes Activate: it removes all subscriptions, restores the picker setting and discards
        /// the picked chain together with its preview.
        /// </summary>
        private void CreatePathFromCurve2_Deactivate(object sender, EventArgs e)
        {
            this.ValidateToolControlInternal();

            GraphicControl.ActiveGraphicControlChanged -= this.GraphicControl_ActiveGraphicControlChanged;
            GraphicPicker.GraphicPick -= this.GraphicPicker_GraphicPick;
            GraphicPicker.GraphicPickPreview -= this.GraphicPicker_GraphicPickPreview;
            // With null, only the previous control's SelectionPreview option is restored; no new
            // control is configured.
            this.UpdatePicker(null);

            // The generator's path is dropped on deactivate, and the list box's names with it.
            this._pathGenerator.Clear();
            this.listBoxEdges.Items.Clear();
            this.ClearTemporaryGraphics();
        }

        /// <summary>
        /// Resets the chain, both offsets and the preview, and shows the help text again over the
        /// now empty list.
        /// </summary>
        private void CreatePathFromCurve2_Clear(object sender, EventArgs e)
        {
            this.listBoxEdges.Items.Clear();
            this._pathGenerator.Clear();
            this.numericStartOffset.Value = 0;
            this.numericEndOffset.Value = 0;
            // Offsets already at zero raise no change, so the preview is cleared here too.
            this.ClearTemporaryGraphics();
            this.labelHelpText.Visible = true;
        }

        private void CreatePathFromCurve2_Apply(object sender, EventArgs e)
        {
            // With no picked edges, Apply creates nothing.
            if (this._pathGenerator.IsEmpty)
            {
                return;
            }

            try
            {
                // The matrices must be generated before they are read. GenerateTargetsAndPath
                // indexes the matrix list and the point-type list in step, so both lists cover the
                // same points.
                this._pathGenerator.GenerateMatrices();
                this.GenerateTargetsAndPath(this._pathGenerator.GetMatrices(), this._pathGenerator.GetMatrixTypeInPath());
            }
            catch (Exception exception)
            {
                //if motion type is not linear or circular then we will get an exception
                Station station = Station.ActiveStation;
                // When the active process template's motion type is neither linear nor circular, a
                // warning is logged in place of the exception. The finally block still runs after
                // this return.
                if (station != null && station.ActiveTask != null)
                {
                    RsProcessDefinition processDefinition = station.ActiveTask.ActiveProcessDefinition;
                    if (processDefinition != null)
                    {
                        if (processDefinition.ActiveProcessTemplate != null)
                        {
                            if (processDefinition.ActiveProcessTemplate.ActiveMotionType != MotionType.Linear && processDefinition.ActiveProcessTemplate.ActiveMotionType != MotionType.Circular)
                            {
                                Logger.AddMessage(new LogMessage(ElementToolControlResource.AutoPathEnsureCorrectMotionType, LogMessageSeverity.Warning));
                                return;
                            }
                        }
                    }
                }
                // Every other failure is logged as an exception.
                ApplicationLogger.LogException(exception);
            }
            finally
            {
                // This runs on success, after the motion-type warning and after a logged failure,
                // so every Apply ends with an empty chain and list.
                this._pathGenerator.Clear();
                this.listBoxEdges.Items.Clear();
            }
        }

        private void GraphicControl_ActiveGraphicControlChanged(object sender, EventArgs e)
        {
            this.UpdatePicker(GraphicControl.ActiveGraphicControl);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Restores the previously configured picker before configuring the new one, so only one
        /// graphic control carries this tool's picker settings at a time.
        /// </summary>
        private void UpdatePicker(GraphicControl gc)
        {
            if (this._activeGraphicControl?.Picker != null)
            {
                // The restored value is read from the application option, not from a value saved
                // before the change. Selection mode and snap mode are not restored here.
                this._activeGraphicControl.Picker.SelectionPreview = (bool)Options.GetValue("RobotStudio", "Graphics.SelectionPreview");
            }
            this._activeGraphicControl = gc;
            if (this._activeGraphicControl?.Picker != null)
            {
                this._activeGraphicControl.Picker.SelectionMode = (SelectionModes)16;
                this._activeGraphicControl.Picker.SnapMode = (SnapMode)5;
                this._activeGraphicControl.Picker.SelectionPreview = true;
            }
        }

        /// <summary>
        /// Runs while the user hovers in the view. It shows the Blocked cursor wherever the
        /// generator rejects the hovered position.
        /// </summary>
        private void GraphicPicker_GraphicPickPreview(object sender, GraphicPickEventArgs e)
        {
            try
            {
                // While an offset field has focus, the hover previews the offset point and never a
                // new edge.
                if (this._selectStart || this._selectEnd)
                {
                    if (!this._pathGenerator.PreviewStartEnd(e.PickedPosition, this._selectStart))
                    {
                        e.Cursor = CustomCursors.Blocked;
                    }

                    return;
                }

                // Holding Shift asks the generator to extend the path, the same rule that
                // GraphicPicker_GraphicPick applies on the actual pick.
                var extend = Control.ModifierKeys == Keys.Shift;
                if (e.PickedObject is Face face)
                {
                    if (!this._pathGenerator.Preview(face, e.PickedPosition, extend))
                    {
                        e.Cursor = CustomCursors.Blocked;
                    }

                    return;
                }

                if (e.PickedObject is Wire wire)
                {
                    if (!this._pathGenerator.Preview(wire, e.PickedPosition, extend))
                    {
                        e.Cursor = CustomCursors.Blocked;
                    }

                    return;
                }

                // Hovering over anything other than a face or a wire drops any leftover preview.
                this._pathGenerator.ClearPreview();

            }
            catch (Exception exception)
            {
                ApplicationLogger.LogException(exception);
            }
        }

        private void GraphicPicker_GraphicPick(object sender, GraphicPickEventArgs e)
        {
            // This is set before the try block, so it holds even when the rest of the handler
            // throws.
            e.CancelSelection = true;

            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // An offset pick is converted by the generator into a length, which is shown in
                // the field; the flag is then cleared so the next pick adds an edge again. Setting
                // the field raises numericStartOffset_ValueChanged, which writes that same length
                // back.
                if (this._selectStart)
                {
                    this._pathGenerator.SetStartOffsetPoint(e.PickedPosition);
                    this.numericStartOffset.Value = this._pathGenerator.StartOffsetLength;
                    this._selectStart = false;
                    this._pathGenerator.UpdateGraphics();
                }
                else if (this._selectEnd)
                {
                    this._pathGenerator.SetEndOffsetPoint(e.PickedPosition);
                    this.numericEndOffset.Value = this._pathGenerator.EndOffsetLength;
                    this._selectEnd = false;
                    this._pathGenerator.UpdateGraphics();
                }
                else
                {
                    // Each of HandleFace and HandleWire returns at once when its cast gives null,
                    // so at most one of them acts on a pick.
                    var extendPath = Control.ModifierKeys == Keys.Shift;

                    this.HandleFace(e.PickedObject as Face, e.PickedPosition, extendPath);
                    this.HandleWire(e.PickedObject as Wire, e.PickedPosition, extendPath);
                }

                // The approach/depart preview is redrawn from the generator's new first and last
                // matrices after any kind of pick.
                this.HandleApproachDepartPreview();

                this.ValidateToolControlInternal();

            }
            catch (Exception exception)
            {
                // If a pick fails, the hover preview is dropped so that it does not show a state
                // that was never applied. The cursor is reset after the catch in either case.
                this._pathGenerator.ClearPreview();
                ApplicationLogger.LogException(exception);
            }
            Cursor.Current = Cursors.Default;
        }

        private void HandleFace(Face face, Vector3 pickedPosition, bool extendPath)
        {
            if (face == null)
            { return; }

            // While a reference surface is being chosen, a face pick sets that surface and adds no
            // edge.
            if (this._isSelectingReferenceSurface)
            {
                // The face goes into Tag first, so the TextChanged check keeps the new name.
                this.textBoxReferenceSurface.Tag = face;
                this.textBoxReferenceSurface.Text = face.ToString();
                this._isSelectingReferenceSurface = false;

                this._pathGenerator.ReferenceSurface = face;
                this._pathGenerator.UseReferenceSurface = true;

                this.UpdateGraphics();
                return;
            }

            // AddFaceEdge can return null. The offset fields are still read back afterwards,
            // whereas HandleWire reads them back only when edges were added.
            var coedges = this._pathGenerator.AddFaceEdge(face, pickedPosition, extendPath);
            if (coedges != null)
            {
                foreach (var newCoEdge in coedges)
                {
                    this.AddToEdgeList(this.GetEdgeName(newCoEdge));
                }
            }

            this.numericStartOffset.Value = this._pathGenerator.StartOffsetLength;
            this.numericEndOffset.Value = this._pathGenerator.EndOffsetLength;
        }

        /// <summary>
        /// The generator's graphics are updated first because the approach/depart preview is
        /// computed from the generator's matrices.
        /// </summary>
        private void UpdateGraphics()
        {
            this._pathGenerator.UpdateGraphics();
            this.HandleApproachDepartPreview();
        }

        private void HandleWire(Wire wire, Vector3 pickedPosition, bool extendPath)
        {
            if (wire == null)
            { return; }

            var coedges = this._pathGenerator.AddWireEdge(wire, pickedPosition, extendPath);
            if (coedges != null)
            {
                foreach (var newCoEdge in coedges)
                {
                    this.AddToEdgeList(this.GetEdgeName(newCoEdge));
                }

                this.numericStartOffset.Value = this._pathGenerator.StartOffsetLength;
                this.numericEndOffset.Value = this._pathGenerator.EndOffsetLength;
            }
        }

        /// <summary>
        /// A whole wire is loaded at once, so the list is rebuilt from the generator's coedges
        /// instead of appended to.
        /// </summary>
        private void AddWire(Wire w)
        {
            this._pathGenerator.AddWire(w);
            this.UpdateEdgeList();
        }

        private string GetEdgeName(Coedge coedge)
        {
            // Example: the first face coedge picked is named with number 1 and no suffix. A later
            // wire coedge gets number 2 plus the FromCurve suffix, and picking the first coedge
            // again returns its cached name with number 1.
            if (!this._edgeNames.TryGetValue(coedge, out var name))
            {
                if (coedge.Parent is Wire)
                {
                    name = $"{ElementToolControlResource.Edge}_{this._nextEdgeNumber} ({ElementToolControlResource.FromCurve})";
                }
                else
                {
                    name = $"{ElementToolControlResource.Edge}_{this._nextEdgeNumber}";
                }

                this._edgeNames.Add(coedge, name);
                this._nextEdgeNumber++;
            }

            return name;
        }

        private void AddToEdgeList(string name)
        {
            this.listBoxEdges.Items.Add(name);
            // Selecting the new last item raises listBoxEdges_SelectedIndexChanged, which enables
            // Remove for it.
            this.listBoxEdges.SelectedIndex = this.listBoxEdges.Items.Count - 1;
            this.labelHelpText.Visible = false;
        }

        protected override bool ValidateToolControl()
        {
            // Apply is valid only when the list holds at least one edge.
            return this.listBoxEdges.Items.Count > 0;
        }

        #endregion

        private void listBoxEdges_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The generator can drop only its first or last coedge, so Remove is enabled only at
            // either end. With three items, index 1 disables Remove; with one item, index 0
            // enables it.
            this.buttonRemove.Enabled = this.listBoxEdges.Items.Count > 0 &&
                                        (this.listBoxEdges.SelectedIndex == 0 ||
                                        this.listBoxEdges.SelectedIndex == this.listBoxEdges.Items.Count - 1);
        }

        private void checkBoxReverse_CheckedChanged(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // Every toggle reverses the chain, whether the box was checked or unchecked. The
                // list is rebuilt from the generator's new order, and the cached names travel with
                // their edges.
                this._pathGenerator.Reverse();
                this.UpdateEdgeList();

                this.HandleApproachDepartPreview();
            }
            catch (Exception exception)
            {
                ApplicationLogger.LogException(exception);
            }
            Cursor.Current = Cursors.Default;
        }

        private void buttonRemove_Click(object sender, EventArgs e)
        {
            try
            {
                this.DeleteSelectedItem();
            }
            catch (Exception exception)
            {
                ApplicationLogger.LogException(exception);
            }
        }

        private void DeleteSelectedItem()
        {
            if (this.listBoxEdges.Items.Count == 0)
                return;

            Cursor.Current = Cursors.WaitCursor;

            // The last item is tested before the first. With a single item, index 0 is also the
            // last index, so the end branch removes it. A selection in the middle, or no
            // selection, removes nothing.
            if (this.listBoxEdges.SelectedIndex == this.listBoxEdges.Items.Count - 1)
            {
                // The end offset is reset to zero before the last edge is removed.
                this.numericEndOffset.Value = 0;
                this._pathGenerator.RemoveLast();
                this.listBoxEdges.Items.RemoveAt(this.listBoxEdges.Items.Count - 1);
                if (this.listBoxEdges.Items.Count > 0)
                {
                    this.listBoxEdges.SelectedIndex = this.listBoxEdges.Items.Count - 1;
                }

                this.UpdateGraphics();
            }
            else if (this.listBoxEdges.SelectedIndex == 0)
            {
                // The start offset is reset to zero before the first edge is removed.
                this.numericStartOffset.Value = 0;
                this._pathGenerator.RemoveFirst();
                this.listBoxEdges.Items.RemoveAt(0);
                if (this.listBoxEdges.Items.Count > 0)
                {
                    this.listBoxEdges.SelectedIndex = 0;
                }

                this.UpdateGraphics();
            }
            this.ValidateToolControlInternal();
            Cursor.Current = Cursors.Default;
        }

        private void numericMinDist_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // The same field holds the constant distance in Constant mode and the minimum
                // distance otherwise. The choice follows the generator's ConstantLength flag,
                // which UpdatePathGenerator keeps in step with the radio buttons.
                if (this._pathGenerator.ConstantLength)
                {
                    this._pathGenerator.ConstantDistance = this.numericMinDist2.Value;
                }
                else
                {
                    this._pathGenerator.MinDistance = this.numericMinDist2.Value;
                }
                this.UpdateGraphics();
                Cursor.Current = Cursors.Default;
            }
            catch (Exception exception)
            {
                ApplicationLogger.LogException(exception);
            }
        }

        private void numericChoordDev2_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                this._pathGenerator.CordaFault = this.numericChoordDev2.Value;
                this.UpdateGraphics();
                Cursor.Current = Cursors.Default;
            }
            catch (Exception exception)
            {
                ApplicationLogger.LogException(exception);
            }
        }

        private void numericRadius_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                this._pathGenerator.MaxRadius = this.numericMaxRadius2.Value;
                this.UpdateGraphics();
                Cursor.Current = Cursors.Default;
            }
            catch (Exception exception)
            {
                ApplicationLogger.LogException(exception);
            }
        }

        /// <summary>
        /// A change of selection raises CheckedChanged on both the unchecked and the newly checked
        /// button. The Checked test lets only the newly checked one act.
        /// </summary>
        private void radioButtonCircular_CheckedChanged(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                if (this.radioButtonCircular.Checked)
                {
                    this.UpdatePathGenerator();
                    this.numericMaxRadius2.Enabled = true;
                    this.numericChoordDev2.Enabled = true;
                    this.numericMinDist2.LabelText = ElementToolControlResource.MinimumDistance;
                    // The field is reloaded only when it differs from the generator by more than
                    // 1e-10. Reloading raises numericMinDist_ValueChanged, which writes the same
                    // minimum distance back.
                    if (Math.Abs(this.numericMinDist2.Value - this._pathGenerator.MinDistance) > 1e-10)
                    {
                        this.numericMinDist2.Value = this._pathGenerator.MinDistance;
                    }

                }
            }
            catch (Exception exception)
            {
                ApplicationLogger.LogException(exception);
            }
            Cursor.Current = Cursors.Default;
        }

        private void radioButtonLinear_CheckedChanged(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                if (this.radioButtonLinear.Checked)
                {
                    this.UpdatePathGenerator();
                    this.numericChoordDev2.Enabled = true;
                    // Linear mode disables the radius field and keeps the chord deviation field
                    // enabled.
                    this.numericMaxRadius2.Enabled = false;
                    this.numericMinDist2.LabelText = ElementToolControlResource.MinimumDistance;
                    if (Math.Abs(this.numericMinDist2.Value - this._pathGenerator.MinDistance) > 1e-10)
                    {
                        this.numericMinDist2.Value = this._pathGenerator.MinDistance;
                    }
                }
            }
            catch (Exception exception)
            {
                ApplicationLogger.LogException(exception);
            }
            Cursor.Current = Cursors.Default;
        }

        private void radioButtonConstant_CheckedChanged(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                if (this.radioButtonConstant.Checked)
                {
                    this.UpdatePathGenerator();
                    // Constant mode disables chord deviation and relabels the shared field, then
                    // loads the generator's constant distance into it.
                    this.numericChoordDev2.Enabled = false;
                    this.numericMaxRadius2.Enabled = true;
                    this.numericMinDist2.Enabled = true;
                    this.numericMinDist2.LabelText = ElementToolControlResource.ConstantDistance;
                    if (Math.Abs(this.numericMinDist2.Value - this._pathGenerator.ConstantDistance) > 1e-10)
                    {
                        this.numericMinDist2.Value = this._pathGenerator.ConstantDistance;
                    }
                }
            }
            catch (Exception exception)
            {
                ApplicationLogger.LogException(exception);
            }
            Cursor.Current = Cursors.Default;
        }

        private void UpdatePathGenerator()
        {
            // Linear mode is the state in which both generator flags are false.
            this._pathGenerator.Circular = this.radioButtonCircular.Checked;
            this._pathGenerator.ConstantLength = this.radioButtonConstant.Checked;
            this.UpdateGraphics();
        }

        private void GenerateTargetsAndPath(List<Matrix4> matrixArray, List<RsPointType> matrixTypeArray)
        {

            // Without an active work object no path is created; Apply's finally block still clears
            // the chain.
            RsWorkObject useWobj = Station.ActiveStation.ActiveTask.ActiveWorkObject;
            if (useWobj == null)
            {
                return;
            }
            // The task is taken from the work object's parent, and both the new path and the
            // active tool come from that task.
            RsTask ParentTask = useWobj.Parent as RsTask;

            // The option indices are mapped to axis directions by GetDirectionFromVectorIndex; any
            // unknown index falls back to +Z.
            int nAppVecIndex = (int)Options.GetValue("RobotStudio", "Mechanism.ApproachVector");
            int nTravelVecIndex = (int)Options.GetValue("RobotStudio", "Mechanism.TravelVector");
            double dAppApproachDelta = this.numericTextBoxApproach.Value;
            double dAppDepartDelta = this.numericTextBoxDepart.Value;
            // Tilt, roll and spin are all zero, so the rotations applied with them below leave the
            // matrix unchanged.
            double dTiltAngleInDegrees = 0.0;
            double dRollAngleInDegrees = 0.0;
            double dSpinAngleInDegrees = 0.0;
            Vector3 PathOffset = new Vector3();

            // Inverting the work object's global frame lets StationMatrix * CurMatrix express each
            // global path frame in work object coordinates.
            Matrix4 StationMatrix = useWobj.ObjectFrame.GlobalMatrix;
            StationMatrix.InvertRigid();

            string strTargetName = "";

            RsPathProcedure path = ElementCommandServices.CreatePath(ParentTask);
            RsToolData useTool = ParentTask.ActiveTool;

            _nameServices.SetUseNamingHelper(true);

            ProgressPane.SetupProgressBar("", false);
            // Progress is reported as progressIndex / pointCount. For example, 10 linear points
            // with no approach or depart give ratios 0.1, 0.2 and so on up to 1.0.
            int pointCount = matrixArray.Count;
            int progressIndex = 0;
            Cursor.Current = Cursors.WaitCursor;

            AxisDirection ApproachDirection = GetDirectionFromVectorIndex(nAppVecIndex);
            AxisDirection TravelDirection = GetDirectionFromVectorIndex(nTravelVecIndex);

            List<Matrix4> TempMatrixArray = new List<Matrix4>();
            List<Matrix4> ToolPositionArray = new List<Matrix4>();

            try
            {

                // pre-process matrices.
                Matrix4 lastMatrix = Matrix4.Identity;
                bool firstrun = true;
                foreach (Matrix4 theMat in matrixArray)
                {
                    Matrix4 CurMatrix = theMat;
                    if (firstrun)
                    {
                        firstrun = false;
                    }
                    else
                    {
                        var lastXAxis = new Vector3(lastMatrix.x.x, lastMatrix.x.y, lastMatrix.x.z);
                        var currentXAxis = new Vector3(CurMatrix.x.x, CurMatrix.x.y, CurMatrix.x.z);

                        // The x axes are unit vectors, so this distance equals 2·sin(θ/2) for the
                        // angle θ between them. It exceeds 1.99 only when θ is above about 168.5
                        // degrees.
                        var distance = (lastXAxis - currentXAxis).Length();
                        if (distance > 1.99)
                        {
                            // A near-reversed frame is turned half a turn about its own z axis.
                            // This keeps z and flips x and y, so consecutive targets do not swap
                            // their tool orientation.
                            CurMatrix.Rotate(CurMatrix.Translation, new Vector3(CurMatrix.z), Math.PI);
                        }
                    }

                    // The adjusted matrix is stored, so the next point is compared with what will
                    // actually be used.
                    lastMatrix = CurMatrix;

                    // This matrix depends only on the two option directions, so it is the same for
                    // every point.
                    var rotatedIdentity = this.GetRotatedIdentityMatrix(ApproachDirection, TravelDirection);
                    var ApproachDirVector = this.GetDirectionVectorFromDirection(ApproachDirection);
                    var TravelDirVector = this.GetDirectionVectorFromDirection(TravelDirection);
                    var SideDirVector = TravelDirVector.Cross(ApproachDirVector);

                    rotatedIdentity.Rotate(rotatedIdentity.Translation, ApproachDirVector, -dSpinAngleInDegrees);
                    rotatedIdentity.Rotate(rotatedIdentity.Translation, TravelDirVector, -dRollAngleInDegrees);
                    rotatedIdentity.Rotate(rotatedIdentity.Translation, SideDirVector, -dTiltAngleInDegrees);
                    rotatedIdentity.CleanRigid();

                    // TempMatrixArray, ToolPositionArray and matrixTypeArray are parallel lists
                    // indexed by k in the loop below.
                    TempMatrixArray.Add(rotatedIdentity);
                    ToolPositionArray.Add(StationMatrix * CurMatrix);
                }

                Matrix4 cirFrameMat = Matrix4.Identity;
                Matrix4 cirRotatedIdentity = Matrix4.Identity;
                // The previous type starts at zero, so a Cir2 at k = 0 is never paired with a
                // Cir1.
                RsPointType prevInstructionType = 0;

                for (int k = 0; k < pointCount; k++)
                {
                    RsPointType curInstructionType = matrixTypeArray[k];
                    Matrix4 rotatedIdentity = TempMatrixArray[k];
                    Matrix4 frameMat = ToolPositionArray[k];

                    // The approach target is created before the first point's own instruction,
                    // offset from that point by the approach value.
                    if (k == 0 && dAppApproachDelta != 0)
                    {
                        strTargetName = this.CreateMoveInstructionInPathWithName(path, rotatedIdentity, frameMat, PathOffset, strTargetName, useWobj, useTool, ApproachDirection, dAppApproachDelta, (((double)(++progressIndex)) / ((double)pointCount)));
                    }

                    if (curInstructionType == RsPointType.Linear)
                    {
                        strTargetName = this.CreateMoveInstructionInPathWithName(path, rotatedIdentity, frameMat, PathOffset, strTargetName, useWobj, useTool, ApproachDirection, 0.0, (((double)(++progressIndex)) / ((double)pointCount)));
                    }
                    else if (curInstructionType == RsPointType.Cir1)
                    {
                        cirRotatedIdentity = rotatedIdentity;
                        cirFrameMat = frameMat;
                    }
                    else if (curInstructionType == RsPointType.Cir2 && prevInstructionType == RsPointType.Cir1)
                    {
                        // The Cir1 and Cir2 points are both counted in one step, because one
                        // circular instruction covers the two points.
                        progressIndex += 2;
                        strTargetName = this.CreateCircularMoveInstructionInPathWithName(path, cirRotatedIdentity, cirFrameMat, rotatedIdentity, frameMat, PathOffset, strTargetName, useWobj, useTool, ApproachDirection, (((double)progressIndex) / ((double)pointCount)));
                        if (path.Instructions.Count > 1)
                        {
                            // The circular instruction takes over the settings of the instruction
                            // before it; CopyInstructionArguments skips the target arguments.
                            this.CopyInstructionArguments((RsMoveInstruction)path.Instructions[path.Instructions.Count - 2], (RsMoveInstruction)path.Instructions[path.Instructions.Count - 1]);
                        }
                    }

                    // The depart target follows the last point's own instruction.
                    if (k == pointCount - 1 && dAppDepartDelta != 0)
                    {
                        strTargetName = this.CreateMoveInstructionInPathWithName(path, rotatedIdentity, frameMat, PathOffset, strTargetName, useWobj, useTool, ApproachDirection, dAppDepartDelta, (((double)(++progressIndex)) / ((double)pointCount)));
                    }

                    prevInstructionType = curInstructionType;
                }

            }
            catch (Exception exception)
            {
                ApplicationLogger.LogException("GenerateTargetsAndPath", exception, false);
                // The exception is logged here and rethrown, so the motion-type check in Apply
                // still sees it. The finally block resets the cursor, the naming helper and the
                // progress bar in every case.
                throw;
            }
            finally
            {
                Cursor.Current = Cursors.Default;
                _nameServices.SetUseNamingHelper(false);
                ProgressPane.RemoveProgressBar();
            }
        }

        /// <summary>
        /// Copies each argument of toInst that has a non-empty value in fromInst, except the
        /// ToPoint, CirPoint and ViaPoint arguments, so the circular move keeps its own targets.
        /// Arguments that fromInst lacks keep their current values.
        /// </summary>
        private void CopyInstructionArguments(RsMoveInstruction fromInst, RsMoveInstruction toInst)
        {
            RsInstructionArgument toPointArg = toInst.GetToPointArgument();
            RsInstructionArgument cirPointArg = toInst.GetCirPointArgument();
            RsInstructionArgument viaPointArg = toInst.GetViaPointArgument();
            RsInstructionArgument fromArg = null;
            foreach (RsInstructionArgument instArg in toInst.InstructionArguments)
            {
                if (toPointArg != null && toPointArg.Name == instArg.Name)
                {
                    continue;
                }

                if (cirPointArg != null && cirPointArg.Name == instArg.Name)
                {
                    continue;
                }

                if (viaPointArg != null && viaPointArg.Name == instArg.Name)
                {
                    continue;
                }

                if (fromInst.InstructionArguments.TryGetInstructionArgument(instArg.Name, ref fromArg) &&
                    !string.IsNullOrEmpty(fromArg.Value))
                {
                    if (fromArg.Value != instArg.Value)
                    {
                        instArg.Value = fromArg.Value;
                    }
                }
            }
        }

        private string CreateCircularMoveInstructionInPathWithName(RsPathProcedure path, Matrix4 cirRotatedIdentity, Matrix4 cirFrameMat, Matrix4 toRotatedIdentity, Matrix4 toFrameMat, Vector3 PathOffset, string strTargetName, RsWorkObject useWobj, RsToolData useTool, AxisDirection ApproachDirection, double ratio)
        {

            Matrix4 cirRotatedIdentityInverse = cirRotatedIdentity;
            cirRotatedIdentityInverse.InvertRigid();
            // Both frames receive the same axis-mapping correction as linear targets, so circular
            // and linear targets share one tool orientation convention.
            Matrix4 circFrameMatTemp = cirFrameMat * cirRotatedIdentityInverse;

            Matrix4 toRotatedIdentityInverse = toRotatedIdentity;
            toRotatedIdentityInverse.InvertRigid();
            Matrix4 toFrameMatTemp = toFrameMat * toRotatedIdentityInverse;

            if (toFrameMatTemp.IsRigid())
                toFrameMatTemp.CleanRigid();
            if (circFrameMatTemp.IsRigid())
                circFrameMatTemp.CleanRigid();

            //this is the CirPoint aka circle point that is used to target the middle of the arc.
            RsRobTarget cirRobTarget = new RsRobTarget();
            circFrameMatTemp.TranslateLocal(PathOffset);
            cirRobTarget.Frame.Matrix = circFrameMatTemp;
            // The circle point is named first, so it takes the earlier name in the sequence and
            // the ToPoint the next one.
            strTargetName = _nameServices.UpdateTargetName(strTargetName);
            RsTarget cirPointTarget = ElementCommandServices.CreateTarget(useWobj, cirRobTarget, strTargetName);
            cirPointTarget.ApproachVector = ApproachDirection;

            //and this is the ToPoint
            RsRobTarget toRobTarget = new RsRobTarget();
            toFrameMatTemp.TranslateLocal(PathOffset);
            toRobTarget.Frame.Matrix = toFrameMatTemp;
            strTargetName = _nameServices.UpdateTargetName(strTargetName);
            RsTarget toPointTarget = ElementCommandServices.CreateTarget(useWobj, toRobTarget, strTargetName);
            toPointTarget.ApproachVector = ApproachDirection;

            //create the actual circular instruction.
            RsMoveInstruction CircularInstruction = ElementCommandServices.CreateCircularMoveInstruction(useWobj, cirPointTarget, toPointTarget, useTool);
            // External axis values are set only when the path's task belongs to an
            // RsIrc5Controller. Any exception from either call is ignored, so the instruction is
            // still added.
            if (path.Parent.Parent is RsIrc5Controller)
            {
                try
                {
                    cirRobTarget.SetExternalAxes(ElementCommandServices.GetExternalAxisValues(path.Parent as RsTask, useWobj), true);
                    toRobTarget.SetExternalAxes(ElementCommandServices.GetExternalAxisValues(path.Parent as RsTask, useWobj), true);
                }
                catch
                {
                    //Ignore AxisMax value exception message.
                }
            }
            //add the instruction to the path.
            path.Instructions.Add(CircularInstruction);
            ProgressPane.OnProgress(ratio);
            return strTargetName;

        }

        private string CreateMoveInstructionInPathWithName(
            RsPathProcedure path, Matrix4 rotatedIdentity, Matrix4 frameMat, Vector3 PathOffset, string strTargetName,
            RsWorkObject useWobj, RsToolData useTool, AxisDirection ApproachDirection, double dApproachDepartOffset, double ratio)
        {
            Matrix4 rotatedIdentityInverse = rotatedIdentity;
            rotatedIdentityInverse.InvertRigid();
            // The path frame is multiplied on the right by the inverse of the axis-mapping matrix
            // from GetRotatedIdentityMatrix. HandleApproachDepartPreview uses the same product.
            var targetFrame = frameMat * rotatedIdentityInverse;
            if (dApproachDepartOffset != 0.0)
                targetFrame.TranslateLocal(0.0, 0.0, -dApproachDepartOffset);
            if (targetFrame.IsRigid())
                targetFrame.CleanRigid();
            RsRobTarget pRobTarget = new RsRobTarget();
            targetFrame.TranslateLocal(PathOffset);
            pRobTarget.Frame.Matrix = targetFrame;
            strTargetName = _nameServices.UpdateTargetName(strTargetName);
            RsTarget PointTarget = ElementCommandServices.CreateTarget(useWobj, pRobTarget, strTargetName);
            PointTarget.ApproachVector = ApproachDirection;
            // Every target made here gets a linear move instruction, including the approach and
            // depart targets.
            RsMoveInstruction MoveInstruction = ElementCommandServices.CreateMoveInstruction(useWobj, PointTarget, useTool, MotionType.Linear);

            try
            {
                if (path.Parent.Parent is RsIrc5Controller)
                {
                    pRobTarget.SetExternalAxes(ElementCommandServices.GetExternalAxisValues(path.Parent as RsTask, useWobj), true);
                }
            }
            catch
            {
                //Ignore Axis Max exception.
            }
            path.Instructions.Add(MoveInstruction);
            ProgressPane.OnProgress(ratio);
            return strTargetName;
        }

        private AxisDirection GetDirectionFromVectorIndex(int nAppVecIndex)
        {
            switch (nAppVecIndex)
            {
                case 0:
                    return AxisDirection.PlusX;
                case 1:
                    return AxisDirection.PlusY;
                case 2:
                    return AxisDirection.PlusZ;
                case 3:
                    return AxisDirection.MinusX;
                case 4:
                    return AxisDirection.MinusY;
                case 5:
                    return AxisDirection.MinusZ;
                default:
                    // Any index outside 0 to 5 falls back to +Z.
                    return AxisDirection.PlusZ;
            }
        }

        private Vector3 GetDirectionVectorFromDirection(AxisDirection dir)
        {
            switch (dir)
            {
                case AxisDirection.PlusX:
                    return Vector3.XVector;
                case AxisDirection.MinusX:
                    return -Vector3.XVector;
                case AxisDirection.PlusY:
                    return Vector3.YVector;
                case AxisDirection.MinusY:
                    return -Vector3.YVector;
                case AxisDirection.PlusZ:
                    return Vector3.ZVector;
                case AxisDirection.MinusZ:
                    return -Vector3.ZVector;
                default:
                    // Any other direction value falls back to +X.
                    return Vector3.XVector;
            }
        }

        private Matrix4 GetRotatedIdentityMatrix(AxisDirection ApproachDirection, AxisDirection TravelDirection)
        {
            var ApproachDirVector = this.GetDirectionVectorFromDirection(ApproachDirection);
            var TravelDirVector = this.GetDirectionVectorFromDirection(TravelDirection);
            // The three vectors are side = travel × approach, then travel, then approach. For
            // example, approach +Z and travel +X give side = X × Z = -Y.
            return new Matrix4(
                new Vector4(TravelDirVector.Cross(ApproachDirVector), 0.0),
                new Vector4(TravelDirVector, 0.0),
                new Vector4(ApproachDirVector, 0.0),
                new Vector4(0.0, 0.0, 0.0, 1.0)
            );
        }

        #region Face reference

        bool _isSelectingReferenceSurface = false;//tracks whether we are actively to select reference surface or not

        /// <summary>
        /// Handles the Click event of the textBoxReferenceSurface control.
        /// starts to select reference surface.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void textBoxReferenceSurface_Click(object sender, EventArgs e)
        {
            _isSelectingReferenceSurface = true;//set that we are selecting face
        }

        /// <summary>
        /// Handles the TextChanged event of the textBoxReferenceSurface control.
        /// Deletes the text typed in to textbox.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void textBoxReferenceSurface_TextChanged(object sender, EventArgs e)
        {
            // Once a face is stored in Tag, any edit that makes the text differ from that face's
            // name drops the reference surface; typed text with no Tag simply stays.
            Face localFace = textBoxReferenceSurface.Tag as Face;//cast as Face
            if (localFace != null)
            {
                if (localFace.ToString() != textBoxReferenceSurface.Text)//if only face name in textbox
                {
                    textBoxReferenceSurface.Text = string.Empty;//empty the textbox
                    textBoxReferenceSurface.Tag = null;//and null the tag
                    _pathGenerator.UseReferenceSurface = false;//and the bool
                }
            }
        }

        #endregion

        #region Helpers


        private void UpdateEdgeList()
        {
            // The hover preview is dropped before the list is rebuilt from the generator's current
            // chain.
            this._pathGenerator.ClearPreview();

            this.listBoxEdges.Items.Clear();

            foreach (var coedge in this._pathGenerator.GetCoedges())
            {
                this.listBoxEdges.Items.Add(this.GetEdgeName(coedge));
            }

            // The help text is hidden after any rebuild.
            this.labelHelpText.Visible = false;
        }

        #endregion

        private void numericStartOffset_Enter(object sender, EventArgs e)
        {
            this._selectStart = true;
        }

        /// <summary>
        /// The flag is cleared 250 ms after focus leaves, so a pick that arrives within that window
        /// is still read as the start offset point.
        /// </summary>
        private async void numericStartOffset_Leave(object sender, EventArgs e)
        {
            await Task.Delay(250);

            this._selectStart = false;
        }

        private void numericStartOffset_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // The generator may store a length other than the one entered. In that case the
                // field is reset to the stored value, and the 1e-10 tolerance stops this
                // write-back from repeating.
                this._pathGenerator.StartOffsetLength = this.numericStartOffset.Value;
                if (Math.Abs(this._pathGenerator.StartOffsetLength - this.numericStartOffset.Value) > 1e-10)
                {
                    this.numericStartOffset.Value = this._pathGenerator.StartOffsetLength;
                }
                this.HandleApproachDepartPreview();
            }
            catch (Exception exception)
            {
                ApplicationLogger.LogException(exception);
            }
        }

        private void numericEndOffset_Enter(object sender, EventArgs e)
        {
            this._selectEnd = true;
        }

        /// <summary>
        /// Like the start field, this keeps the end flag set for 250 ms after focus leaves.
        /// </summary>
        private async void numericEndOffset_Leave(object sender, EventArgs e)
        {
            await Task.Delay(250);
            this._selectEnd = false;
        }

        private void numericEndOffset_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // As with the start offset, the field is reset to the generator's stored length
                // when the two differ by more than 1e-10.
                this._pathGenerator.EndOffsetLength = this.numericEndOffset.Value;
                if (Math.Abs(this._pathGenerator.EndOffsetLength - this.numericEndOffset.Value) > 1e-10)
                {
                    this.numericEndOffset.Value = this._pathGenerator.EndOffsetLength;
                }
                this.HandleApproachDepartPreview();
            }
            catch (Exception exception)
            {
                ApplicationLogger.LogException(exception);
            }
        }

        #region UI mode

        private void buttonToggleMore_Click(object sender, EventArgs e)
        {
            this.ToggleMoreView();
        }

        private void ToggleMoreView()
        {
            // Layout is suspended so that the height, panel and visibility changes are applied in
            // one pass.
            SuspendLayout();

            if (_isAdvancedOptionsVisible)
            {
                buttonToggleMore.Text = ElementToolControl.MORE_LESS_BUTTON_MORE;
                // Collapsed, the panel is 25 high and expanded it is 70. The difference of 45 is
                // the amount by which the whole control shrinks or grows, each value scaled by
                // DpiSupport.Adjust.
                panel1.Height = RobotStudio.API.Internal.DpiSupport.Adjust(25);
                Height -= RobotStudio.API.Internal.DpiSupport.Adjust(45);
                tableLayoutPanel4.Visible = false;
            }
            else
            {
                buttonToggleMore.Text = ElementToolControl.MORE_LESS_BUTTON_LESS;
                Height += RobotStudio.API.Internal.DpiSupport.Adjust(45);
                panel1.Height = RobotStudio.API.Internal.DpiSupport.Adjust(70);
                tableLayoutPanel4.Visible = true;
            }


            ResumeLayout();

            // The flag is flipped only after the change, so it always records which state the next
            // click will leave.
            _isAdvancedOptionsVisible = !_isAdvancedOptionsVisible;
        }

        #endregion

        #region Approach depart vectors

        private void numericTextBoxApproach_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                this.HandleApproachDepartPreview();
            }
            catch (Exception exception)
            {
                ApplicationLogger.LogException(exception);
            }
        }

        private void numericTextBoxDepart_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                this.HandleApproachDepartPreview();
            }
            catch (Exception exception)
            {
                ApplicationLogger.LogException(exception);
            }
        }

        /// <summary>
        /// The old preview is removed first. A preview is then drawn only from the generator's
        /// first and last matrices, and an empty chain draws nothing.
        /// </summary>
        private void HandleApproachDepartPreview()
        {
            this.ClearTemporaryGraphics();

            var originalPoints = this._pathGenerator.GetMatrices();
            if (!originalPoints.Any())
            {
                return;
            }

            this.HandleApproachDepartPreview(this.numericTextBoxApproach.Value, originalPoints.First());
            this.HandleApproachDepartPreview(this.numericTextBoxDepart.Value, originalPoints.Last());
        }

        private void HandleApproachDepartPreview(double offset, Matrix4 originalPoint)
        {
            // A zero approach or depart value draws nothing for that end.
            if (offset == 0)
            {
                return;
            }

            // These are the same option-based directions that GenerateTargetsAndPath uses, so the
            // preview follows the same axis mapping as the created targets.
            int nAppVecIndex = (int)Options.GetValue("RobotStudio", "Mechanism.ApproachVector");
            int nTravelVecIndex = (int)Options.GetValue("RobotStudio", "Mechanism.TravelVector");
            AxisDirection ApproachDirection = this.GetDirectionFromVectorIndex(nAppVecIndex);
            AxisDirection TravelDirection = this.GetDirectionFromVectorIndex(nTravelVecIndex);

            var rotatedIdentityInverse = this.GetRotatedIdentityMatrix(ApproachDirection, TravelDirection);
            var ApproachDirVector = this.GetDirectionVectorFromDirection(ApproachDirection);
            var TravelDirVector = this.GetDirectionVectorFromDirection(TravelDirection);
            var SideDirVector = TravelDirVector.Cross(ApproachDirVector);

            rotatedIdentityInverse.Rotate(rotatedIdentityInverse.Translation, ApproachDirVector, 0);
            rotatedIdentityInverse.Rotate(rotatedIdentityInverse.Translation, TravelDirVector, 0);
            rotatedIdentityInverse.Rotate(rotatedIdentityInverse.Translation, SideDirVector, 0);
            rotatedIdentityInverse.CleanRigid();
            rotatedIdentityInverse.InvertRigid();

            // As in CreateMoveInstructionInPathWithName, the point is multiplied by the inverse
            // mapping, then moved by -offset along its local z.
            Matrix4 departApproachPoint = originalPoint * rotatedIdentityInverse;
            departApproachPoint.TranslateLocal(0.0, 0.0, -offset);

            this.DrawTemporaryGraphics(originalPoint.Translation, departApproachPoint);
        }

        private void ClearTemporaryGraphics()
        {
            foreach (var graphic in this._temporaryGraphics)
            {
                graphic.Delete();
            }
            this._temporaryGraphics.Clear();
        }

        private void DrawTemporaryGraphics(Vector3 originalPathPoint, Matrix4 departApproachPoint)
        {
            var tempGraphics = GraphicControl.ActiveGraphicControl.TemporaryGraphics;
            // Two graphics are tracked per end: a red line of width 5 from the path point to the
            // offset point, and a sphere at the offset point.
            this._temporaryGraphics.Add(tempGraphics.DrawLine(originalPathPoint, departApproachPoint.Translation, 5, Color.Red));
            this._temporaryGraphics.Add(tempGraphics.DrawPart(departApproachPoint, GetSphere()));
        }

        private static Part GetSphere()
        {
            var sphere = new Part();
            // The radius is a tenth of the current frame size option; for example, a frame size of
            // 0.1 gives a radius of 0.01.
            var radius = (double)Options.GetValue("RobotStudio", "Graphics.FrameSize.Current") * 0.1;
            sphere.Bodies.Add(Body.CreateSolidSphere(new Vector3(), radius));
            // Alpha 128 makes the sphere half transparent.
            sphere.Color = Color.FromArgb(128, Color.Yellow);
            return sphere;
        }

        #endregion
    }
}
