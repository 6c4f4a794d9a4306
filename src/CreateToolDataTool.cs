/*
 * Offers a tool window where the user edits a new tool data declaration in a property grid and, on
 * Apply, adds it to a task of the active station. The constructor builds the grid and a
 * ToolDataTarget filled with defaults, a reserved unique name and the storage type and module name
 * last saved in Options. Apply validates the target through ValidateToolData and copies it into an
 * RsToolData. It then writes the two settings back to Options, adds the data to the task,
 * optionally makes it the active tool, selects it and closes. Deactivating without a successful
 * Apply releases the reserved name, and the window closes itself when the active task changes.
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
	/// CreateToolDataTool Class
	/// </summary>
	public class CreateToolDataTool : ToolControlBase
	{
        #region Members 
        private IContainer _components;
        private PropertyGrid _propertyGrid;
        private Panel panel1;

        /// <summary>
        /// Editable model bound to the property grid; it holds the user's values until
        /// CreateToolDataFromUserData copies them into a new RsToolData.
        /// </summary>
        private ToolDataTarget _toolDataTarget;
        private ValidateToolData _validate;

        // Used for undo if the Apply is not sucessful
        private bool _undoTooldataName = true;

        // Default values
        private double _cog_z_init = 0.001; // 1mm
        /// <summary>
        /// Default load mass; with _cog_z_init a new tool starts with mass 1.0 and centre of
        /// gravity (0, 0, 0.001).
        /// </summary>
        private double _weight_init = 1.0; // 1kg
        #endregion Members

        #region Constructors
        /// <summary>
        /// Default ToolData Constructor
        /// </summary>
		public CreateToolDataTool()
		{
			InitializeComponent();
            _validate = new ValidateToolData();
            this.Apply += new EventHandler(CreateToolDataTool_Apply);
            // ProjectObjectChanged is reached through the type, so this subscription outlives the
            // control unless removed; Close and Dispose both remove it.
            ProjectObject.ProjectObjectChanged += new ProjectObjectChangedEventHandler(ProjectObject_ProjectObjectChanged);

            //
            // configPropertyGrid
            //
            _propertyGrid = new PropertyGrid();
            // panel1 exists only after InitializeComponent has run, so the grid can be added to it
            // from here on.
            this.panel1.Controls.Add(this._propertyGrid);
            _propertyGrid.Dock = DockStyle.Fill;
            _propertyGrid.ToolbarVisible = false;
            _propertyGrid.HelpVisible = false;
            _propertyGrid.PropertySort = PropertySort.Categorized;

            //
            // new ToolData target
            //
            _toolDataTarget = new ToolDataTarget();
            // InitToolDataTarget calls _propertyGrid.Refresh, so both the grid and the target must
            // exist before it runs.
            InitToolDataTarget();
            _propertyGrid.SelectedObject = _toolDataTarget;
        }
        #endregion Constructors

        #region Event Handlers
        // Close the tool window if the task is not the ActiveTask anymore
        private void ProjectObject_ProjectObjectChanged(object sender,
                                                        ProjectObjectChangedEventArgs e)
        {
            // Is the ActiveTask changed?
            if( e.ChangeType == ProjectObjectChangeType.Moved &&
                e.ChangedObject is RsTask &&
                _toolDataTarget != null )
            {
                // A Moved change on an RsTask is taken as a switch of active task; the window
                // closes when its target's task is no longer the active one, e.g. when the user
                // activates another task while the form is open.
                Station station = Station.ActiveStation;
                if( station != null &&
                    _toolDataTarget.TaskContainer.Task != station.ActiveTask )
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

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The grid is created in the constructor, so it already exists when the colour is
            // applied here.
            this._propertyGrid.LineColor = UIEnvironment.VisualStyle.GetThemeColor(ThemeColor.ActiveControl);
        }
        #endregion Event Handlers

        #region Methods
        /// <summary>
        /// Storage type and module name are read from Options when the target is set up and written
        /// back in CreateToolDataFromUserData, so each new window starts with the last values used;
        /// the storage type is written back as an int.
        /// </summary>
        private RapidStorageType GetStorageTypeForTool()
        {
            return (RapidStorageType)Options.GetValue("RobotStudio", "CreateToolDataTool.ToolStorageType");
        }

        private string GetModuleNameForTool()
        {
            return (string)Options.GetValue("RobotStudio", "SyncDataToolData.ModuleName");
        }

        private bool ToolAsActive()
        {
            return (bool)Options.GetValue("RobotStudio", "CreateToolDataTool.SetToolAsActive");
        }

        /// <summary>
        /// Initiate ToolDataTarget
        /// </summary>
        private void InitToolDataTarget()
        {
            _toolDataTarget.BeginDefaultValuesSetupMode();
            
            // Reserves a unique name in the active task; the Deactivate handler gives it back
            // unless creation succeeded. Station.ActiveStation must be non-null when the window is
            // built.
            _toolDataTarget.Name = NamingManager.GetUniqueNameForType(typeof(RsToolData), Station.ActiveStation.ActiveTask);

            // Create Position and Orientation 
            Vector3 initPos = new Vector3(0, 0, 0);
            Vector3 initOrient = new Vector3(0, 0, 0);
            PositionWrapper toolFramePos = new PositionWrapper(initPos);
            OrientationWrapper toolFrameOrient = new OrientationWrapper(initOrient);

            // The centre of gravity starts at z = _cog_z_init, so the load position defaults to
            // (0, 0, 0.001) while the tool frame stays at the origin.
            Vector3 initPosLoadData = new Vector3(0, 0, _cog_z_init);
            Vector3 initOrientLoadData = new Vector3(0, 0, 0);
            PositionWrapper loadPos = new PositionWrapper(initPosLoadData);
            InertiaWrapper inertia = new InertiaWrapper(initOrientLoadData);

            _toolDataTarget.ToolFramePosition = toolFramePos;
            _toolDataTarget.ToolFrameRotation = toolFrameOrient;
            _toolDataTarget.LoadDataPosition = loadPos;
            _toolDataTarget.LoadDataMomentsOfInertia = inertia;
            _toolDataTarget.ToolMass = _weight_init;
            _toolDataTarget.RobotHold = true;
            _toolDataTarget.StorageType = this.GetStorageTypeForTool();
            // Captures the task active at opening; the ProjectObjectChanged handler compares
            // against it and the new data is added to it.
            _toolDataTarget.TaskContainer = new TaskContainer(Station.ActiveStation.ActiveTask);
            _toolDataTarget.ModuleName = this.GetModuleNameForTool();

            _toolDataTarget.EndDefaultValuesSetupMode();

            _propertyGrid.Refresh(); // Need to be called after init to get readble names
        }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(_components != null)
				{
					_components.Dispose();
				}

                // Removing the static handler here as well detaches it when the control is
                // disposed without Close.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ValleTia.ElementToolControls.CreateToolDataTool));
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // CreateToolDataTool
            // 
            this.AdjustableHeight = true;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panel1);
            this.Name = "CreateToolDataTool";
            this.ShowCloseButton = true;
            this.ShowCreateButton = true;
            this.Deactivate += new System.EventHandler(this.CreateToolDataTool_Deactivate);
            this.ResumeLayout(false);

		}
		#endregion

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
        #endregion
        #endregion Methods

        #region Create ToolData
        // Check if data is valid and should be created
        // Creates if valid and opens the next step
        private void CreateToolDataTool_Apply(object sender, EventArgs e)
        {
            // On failure the window stays open with the user's values, so they can be corrected
            // and Apply pressed again.
            if (!_validate.CheckToolDataUserData(_toolDataTarget.TaskContainer.Task, null, _toolDataTarget))
            {
                _undoTooldataName = true; // Make sure the name can be undone
                return;
            }

            CreateToolDataFromUserData();
            // Clearing the flag before Close keeps the Deactivate handler from releasing the name
            // now used by the created data.
            _undoTooldataName = false;          
            Close();
        }

        private void CreateToolDataFromUserData()
        {
            // Builds the RsToolData from the target's current values, stores the chosen settings,
            // then adds, optionally activates and selects the data.
            RsToolData toolData = new RsToolData();
            toolData.Name = _toolDataTarget.Name;

            Matrix4 transformation; 
            transformation = new Matrix4();
            // Starts from identity, then sets the rotation as Euler ZYX angles and the translation
            // from the target, so the frame is that rotation plus that offset.
            transformation = Matrix4.Identity;
            transformation.EulerZYX = _toolDataTarget.ToolFrameRotation.Orientation;
            transformation.Translation = _toolDataTarget.ToolFramePosition.Position;

            RsLoadData loadData;
            loadData = new RsLoadData();
            // Aom is fixed to the identity quaternion; only centre of gravity, inertia and mass
            // come from the grid.
            loadData.Aom = new Quaternion(1.0, 0.0, 0.0, 0.0);
            loadData.Cog = _toolDataTarget.LoadDataPosition.Position;
            loadData.Inertia = _toolDataTarget.LoadDataMomentsOfInertia.Inertia;
            loadData.Mass = _toolDataTarget.ToolMass;        
            
            toolData.Frame.Matrix = transformation;
            toolData.LoadData = loadData;
            toolData.RobotHold = _toolDataTarget.RobotHold;
            toolData.ModuleName = _toolDataTarget.ModuleName;
            toolData.StorageType = _toolDataTarget.StorageType;

            // Save current setting for later use
            Options.SetValue("RobotStudio", "CreateToolDataTool.ToolStorageType", (int)_toolDataTarget.StorageType);
            Options.SetValue("RobotStudio", "SyncDataToolData.ModuleName", _toolDataTarget.ModuleName);
          
            // The settings above are stored even when one of the checks below returns early and
            // nothing is added.
            Station station = Station.ActiveStation;

            if (station == null)
            {
                return;
            }

            if (_toolDataTarget.TaskContainer.Task == null)
            {
                return;
            }

            // Making the target's task active first means the task read below is that task, so the
            // declaration and the active tool change land there.
            station.ActiveTask = _toolDataTarget.TaskContainer.Task;
            RsTask task = station.ActiveTask;
            task.DataDeclarations.Add(toolData);          
            Logger.AddMessage(new LogMessage(String.Format(ElementToolControl.TOOLDATA_CREATED_MESSAGE, toolData.Name), LogMessageSeverity.Information));
            
            if (this.ToolAsActive())
            {
                task.ActiveTool = toolData;
            }

            Selection.SelectedObjects.Clear();
            Selection.SelectedObjects.Add(toolData, SelectionReason.UserSelected);
        }

        // Undo if the Apply is not sucessful
        private void CreateToolDataTool_Deactivate(object sender, EventArgs e)
        {
            // Runs on every deactivation, but the flag is cleared after the first undo, so each
            // reserved name is released at most once.
            if (_undoTooldataName)
            {
                NamingManager.UndoGetUniqueNameForType(typeof(RsToolData));
                _undoTooldataName = false;
            }          
        }
        #endregion
    }
}
