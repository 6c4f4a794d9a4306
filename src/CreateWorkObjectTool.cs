/*
 * Offers a tool window where the user edits a new work object in a property grid and, on Apply,
 * adds it to a task of the active station. The grid and the WorkObjectTarget are created in the
 * Load handler rather than the constructor, so the target is null until the control loads.
 * Defaults are a reserved unique name, user and object frames at zero, and the storage type and
 * module name last saved in Options. Apply validates through ValidateWorkObject, builds an
 * RsWorkObject, saves those two settings, adds it to the task, optionally makes it the active work
 * object, selects it and closes. Deactivating without a successful Apply releases the reserved
 * name.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Stations.Forms;
using ValleTia.StationLogic;
using ABB.Robotics.Math;

namespace ValleTia.ElementToolControls
{
	/// <summary>
	/// CreateWorkObjectTool Class
	/// </summary>
	public class CreateWorkObjectTool : ToolControlBase
	{
        #region Members
        private IContainer _components;
        private PropertyGrid _propertyGrid;
        private Panel panel1;

        /// <summary>
        /// Null until CreateWorkObjectTool_Load runs; it then holds the grid's values until
        /// CreateWorkObjectFromUserData copies them.
        /// </summary>
        private WorkObjectTarget _workObjectTarget;
        private ValidateWorkObject _validate;

        // Used for undo if the Apply is not sucessful
        private bool _undoWobjName = true;
        #endregion Members

        #region Constructors
		public CreateWorkObjectTool()
		{
			InitializeComponent();

            _validate = new ValidateWorkObject();
            this.Apply += new EventHandler(CreateWorkObjectTool_Apply);
            // Subscribed before the target exists, which is why the handler checks
            // _workObjectTarget for null; Close and Dispose remove this static subscription.
            ProjectObject.ProjectObjectChanged += new ProjectObjectChangedEventHandler(ProjectObject_ProjectObjectChanged);
		}
        #endregion Constructors

        #region Event Handlers
        // Close the tool window if the task is not the ActiveTask anymore
        private void ProjectObject_ProjectObjectChanged(object sender,
                                                        ProjectObjectChangedEventArgs e)
        {
            // Is the ActiveTask changed?
            if (e.ChangeType == ProjectObjectChangeType.Moved &&
                e.ChangedObject is RsTask &&
                _workObjectTarget != null)
            {
                // A Moved change on an RsTask is taken as a switch of active task; the window
                // closes once its target's task differs from the active one.
                Station station = Station.ActiveStation;
                if (station != null &&
                    _workObjectTarget.TaskContainer.Task != station.ActiveTask)
                {
                    Close();
                }
            }
        }

        /// <summary>
        /// Unsubscribes before closing so the static event no longer calls back into a closed
        /// window.
        /// </summary>
        private void Close()
        {
            // Remove the handler
            ProjectObject.ProjectObjectChanged -= new ProjectObjectChangedEventHandler(ProjectObject_ProjectObjectChanged);
            // Close the tool window
            this.CloseTool();
        }
        #endregion Event Handlers

        #region Methods
        /// <summary>
        /// Storage type and module name are read here at setup and written back in
        /// CreateWorkObjectFromUserData, so each new window starts with the last values used.
        /// </summary>
        private RapidStorageType GetStorageTypeForWobj()
        {
            return (RapidStorageType)Options.GetValue("RobotStudio", "CreateWorkObjectTool.WobjStorageType");
        }

        private string GetModuleNameForWobj()
        {
            return (string)Options.GetValue("RobotStudio", "SyncDataWorkObject.ModuleName");
        }

        /// <summary>
        /// Read at creation time, so the option's value when Apply succeeds decides whether the new
        /// work object becomes active.
        /// </summary>
        private bool WorkobjectAsActive()
        {
            return (bool)Options.GetValue("RobotStudio", "CreateWorkObjectTool.SetWorkobjectAsActive");
        }

        /// <summary>
        /// Initiates the WorkObjectTarget
        /// </summary>
        private void InitWorkObjectTarget()
        {
            _workObjectTarget.BeginDefaultValuesSetupMode();
            // Reserves a unique name in the active task; the Deactivate handler gives it back
            // unless creation succeeded. Station.ActiveStation must be non-null when the control
            // loads.
            _workObjectTarget.Name = NamingManager.GetUniqueNameForType(typeof(RsWorkObject), Station.ActiveStation.ActiveTask);

            // Create Position and Orientation 
            Vector3 initPos = new Vector3(0, 0, 0);
            Vector3 initOrient = new Vector3(0, 0, 0);
            PositionWrapper objFramePos = new PositionWrapper(initPos);
            OrientationWrapper objFrameOrient = new OrientationWrapper(initOrient);
            // Each matrix wrapper is built from the same position and orientation wrapper objects
            // that are also assigned to the target on their own below.
            MatrixWrapper objFrameMatrix = new MatrixWrapper(objFramePos, objFrameOrient);

            PositionWrapper userFramePos = new PositionWrapper(initPos);
            OrientationWrapper userFrameOrient = new OrientationWrapper(initOrient);
            MatrixWrapper userFrameMatrix = new MatrixWrapper(userFramePos, userFrameOrient);

            // Data
            _workObjectTarget.ObjectFramePosition = objFramePos;
            _workObjectTarget.ObjectFrameRotation = objFrameOrient;
            _workObjectTarget.ObjectFrameMatrix = objFrameMatrix;
            _workObjectTarget.UserFramePosition = userFramePos;
            _workObjectTarget.UserFrameRotation = userFrameOrient;
            _workObjectTarget.UserFrameMatrix = userFrameMatrix;
            // Defaults: not held by the robot, user frame programmed, and an empty mechanical unit
            // name for the user frame.
            _workObjectTarget.RobotHold = false;
            _workObjectTarget.UserFrameProgrammed = true;
            _workObjectTarget.UserFrameMechanicalUnit = string.Empty;
            _workObjectTarget.StorageType = this.GetStorageTypeForWobj();
            _workObjectTarget.ModuleName = this.GetModuleNameForWobj();
            // Captures the task active at load; the ProjectObjectChanged handler compares against
            // it and the new work object is added to it.
            _workObjectTarget.TaskContainer = new TaskContainer(Station.ActiveStation.ActiveTask);

            _workObjectTarget.EndDefaultValuesSetupMode();

            _propertyGrid.Refresh(); // Need to be called after init to get readble names
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposing also removes the static handler, so it is detached even when the control
            // is disposed without Close.
            if(disposing)
            {
                if(_components != null)
                {
                    _components.Dispose();
                }

                // Remove the handler
                ProjectObject.ProjectObjectChanged -= new ProjectObjectChangedEventHandler(ProjectObject_ProjectObjectChanged);
            }
            base.Dispose( disposing );
        }

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ValleTia.ElementToolControls.CreateWorkObjectTool));
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // CreateWorkObjectTool
            // 
            this.AdjustableHeight = true;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panel1);
            this.Name = "CreateWorkObjectTool";
            this.ShowCloseButton = true;
            this.ShowCreateButton = true;
            this.Deactivate += new System.EventHandler(this.CreateWorkObjectTool_Deactivate);
            this.Load += new System.EventHandler(this.CreateWorkObjectTool_Load);
            this.ResumeLayout(false);

		}
		#endregion


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // In the Windows Forms pattern base.OnLoad raises Load, which runs
            // CreateWorkObjectTool_Load and creates the grid, so the colour can only be set after
            // that call.
            this._propertyGrid.LineColor = UIEnvironment.VisualStyle.GetThemeColor(ThemeColor.ActiveControl);
        }

        #region Abstract Method Implementations
        /// <summary>
        /// Returns true unconditionally; the data checks are made in the Apply handler through
        /// _validate.
        /// </summary>
        protected override bool ValidateToolControl()
        {
            //	create tool if everything is validated correctly
            return true;
        }
        #endregion Abstract Method Implementations
        #endregion Methods

        #region Create WorkObject
        private void CreateWorkObjectTool_Apply(object sender, EventArgs e)
        {
            // On failure the window stays open with the user's values, so they can be corrected
            // and Apply pressed again.
            if (!_validate.CheckWorkObjectUserData(_workObjectTarget.TaskContainer.Task, null, _workObjectTarget))
            {
                _undoWobjName = true; // Make sure the name can be undone
                return;
            }

            CreateWorkObjectFromUserData();          
            // Clearing the flag before Close keeps the Deactivate handler from releasing the name
            // now used by the created work object.
            _undoWobjName = false;
            Close();
        }

        /// <summary>
        /// Builds the RsWorkObject from the target's current values, stores the chosen settings,
        /// then adds, optionally activates and selects it.
        /// </summary>
        private void CreateWorkObjectFromUserData()
        {
            RsWorkObject workObj = new RsWorkObject();
            workObj.Name = _workObjectTarget.Name;

            // Each frame is built directly from its position and rotation; the user frame comes
            // from the UserFrame properties and the object frame from the ObjectFrame ones.
            Matrix4 userFrameTransformation = new Matrix4(_workObjectTarget.UserFramePosition.Position, _workObjectTarget.UserFrameRotation.Orientation);
            Matrix4 objFrameTransformation = new Matrix4(_workObjectTarget.ObjectFramePosition.Position, _workObjectTarget.ObjectFrameRotation.Orientation);

            workObj.UserFrame.Matrix = userFrameTransformation;
            workObj.ObjectFrame.Matrix = objFrameTransformation;
            workObj.RobotHold = _workObjectTarget.RobotHold;
            workObj.UserFrameMechanicalUnit = _workObjectTarget.UserFrameMechanicalUnit;
            workObj.UserFrameProgrammed = _workObjectTarget.UserFrameProgrammed;

            workObj.ModuleName = _workObjectTarget.ModuleName;
            workObj.StorageType = _workObjectTarget.StorageType;

            // Save current setting for later use
            Options.SetValue("RobotStudio", "CreateWorkObjectTool.WobjStorageType", (int)_workObjectTarget.StorageType);
            Options.SetValue("RobotStudio", "SyncDataWorkObject.ModuleName", _workObjectTarget.ModuleName);

            // The settings above are stored even when one of the checks below returns early and
            // nothing is added.
            Station station = Station.ActiveStation;

            if (station == null)
            {
                return;
            }

            if (_workObjectTarget.TaskContainer.Task == null)
            {
                return;
            }

            // Making the target's task active first means the task read below is that task, so the
            // declaration and the active work object change land there.
            station.ActiveTask = _workObjectTarget.TaskContainer.Task;
            RsTask task = station.ActiveTask;
            task.DataDeclarations.Add(workObj);     
            Logger.AddMessage(new LogMessage(String.Format(ElementToolControl.WORKOBJECT_CREATED_MESSAGE, workObj.Name), LogMessageSeverity.Information));
            

            if (this.WorkobjectAsActive())
            {
                task.ActiveWorkObject = workObj;
            }
            
            // Replaces the current selection so that only the new work object is selected.
            Selection.SelectedObjects.Clear();
            Selection.SelectedObjects.Add(workObj, SelectionReason.UserSelected);
        }

        // Undo if the Apply is not sucessful
        private void CreateWorkObjectTool_Deactivate(object sender, EventArgs e)
        {
            // Runs on every deactivation, but the flag is cleared after the first undo, so each
            // reserved name is released at most once.
            if (_undoWobjName)
            {
                NamingManager.UndoGetUniqueNameForType(typeof(RsWorkObject));
                _undoWobjName = false;
            }
        }
        #endregion

        /// <summary>
        /// Creates the grid inside panel1 before the target, because InitWorkObjectTarget calls
        /// _propertyGrid.Refresh; the initialised target is then bound to the grid.
        /// </summary>
        private void CreateWorkObjectTool_Load(object sender, EventArgs e)
        {
            //
            // configPropertyGrid
            //
            _propertyGrid = new PropertyGrid();
            this.panel1.Controls.Add(this._propertyGrid);
            _propertyGrid.Dock = DockStyle.Fill;
            _propertyGrid.ToolbarVisible = false;
            _propertyGrid.HelpVisible = false;
            _propertyGrid.PropertySort = PropertySort.Categorized;

            //
            // new WorkObject target
            //
            _workObjectTarget = new WorkObjectTarget();
            InitWorkObjectTarget();
            _propertyGrid.SelectedObject = _workObjectTarget;
        }
	}
}
