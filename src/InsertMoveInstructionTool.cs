/*
 * A RobotStudio tool window collects a list of robot positions and orientations, each entered or
 * picked relative to a chosen reference frame. On Apply it creates targets and, if the check box
 * is set, move instructions in the selected task, work object and path procedure. Nearly all
 * target math, list handling and creation is delegated to m_Helper, which is handed the relevant
 * controls on every call. The constructor fills the controls and subscribes to command, Apply,
 * Clear and project-change events; Deactivate and Dispose unsubscribe. m_ApplyRunning keeps
 * handlers from storing or recalculating positions while the helper changes controls during
 * creation.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using System.Resources;

using ABB.Robotics.RobotStudio;

using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;

using Environment = ABB.Robotics.RobotStudio.Environment;

namespace ValleTia.ElementToolControls
{
	#region InsertMoveInstructionTool

	/// <summary>
	/// Tool window whose Create, Clear and Close buttons are turned on in InitializeComponent;
	/// Create is enabled only while ValidateToolControl holds.
	/// </summary>
	public class InsertMoveInstructionTool : ToolControlBase
	{
		#region Data members

		private System.ComponentModel.IContainer components;
		private Label labelReference;
		private ReferenceComboBox referenceComboBox;
		private OrientationControl orientationControl;
		private PositionControl positionControl;
		private Button addCoordinatesButton;
		private Label labelTargetName;
		private TextBox textBoxTargetName;
		private Label labelCoordinates;
		private ListBox listBoxCoordinates;
		private GroupBox groupBoxLine;
		private Button buttonMoreLess;
		private Label labelWorkObject;
		private ComboBox comboBoxWorkObject;
		private RefCoordSys refCoordSys;
		private WorldRefCoordSys worldRefCoordSys;
		private ParentRefCoordSys parentRefCoordSys;
		private UcsRefCoordSys ucsRefCoordSys;
		/// <summary>
		/// Static, so one name service is shared by every instance; it produces the initial target
		/// name.
		/// </summary>
		private static ElementCommands.ElementNameServices m_Services = new ElementCommands.ElementNameServices();

		/// <summary>
		/// Keeps the list box and name box from construction and carries NewListBoxObject between
		/// calls, which StorePosition sets and the callers reset.
		/// </summary>
		private TargetAndMoveInstructionHelper m_Helper;

		/// <summary>
		/// Created in code and never added to Controls, so it is not shown; it is only passed to
		/// helper calls alongside the visible controls.
		/// </summary>
		private TextBox textBoxNormalToSurfacePartDummy;

		//For long sessions between Apply/Clear, shorter session during Apply
		private bool m_KeepNotificationLifetime = false;

		/// <summary>
		/// True only while CreateTargetsAndMoveInstructions runs, so pick, add, reference and
		/// work-object handlers ignore control changes the helper makes meanwhile.
		/// </summary>
		private bool m_ApplyRunning = false;

		private CheckBox checkBoxAlignTargetWithClosestPart;
		private ComboBox comboBoxTask;
		private Label labelTask;

		/// <summary>
		/// True means panelMore is hidden and the button offers "more"; the value is persisted in
		/// Options.
		/// </summary>
		private bool m_MoreLessButtonShowingMore;

		private ComboBox comboBoxPathProcedure;
		private RsTask m_Task;
		private RsWorkObject m_WorkObject;
		/// <summary>
		/// -1 means no value. Apply stores 1 or 0, and the next constructor copies that to
		/// checkBoxMoveInstr and resets it, so the choice carries over to one new instance only.
		/// </summary>
		private static int s_CreateMoveInstr = -1;
		private CheckBox checkBoxMoveInstr;
		private RsPathProcedure m_Path;
		private Panel panel1;
		private Panel panel2;
		private Panel panel3;
		private Panel panelMore;

		#endregion

		#region Constructor

		public InsertMoveInstructionTool()
		{
			InitializeComponent();

			textBoxNormalToSurfacePartDummy = new TextBox();

			// Registers a default so the bool cast on the next line has a value on first use.
			Options.SetDefaultValue("RobotStudio", "InsertMoveInstruction.MoreLessButton", true);
			m_MoreLessButtonShowingMore = (bool) Options.GetValue("RobotStudio", "InsertMoveInstruction.MoreLessButton");

			// Must exist before SetInitialValuesToControls, which calls into it.
			m_Helper = new TargetAndMoveInstructionHelper(listBoxCoordinates, textBoxTargetName);

			// INITIAL VALUES TO DIALOG CONTROLS
			SetInitialValuesToControls();
			// Runs after SetInitialValuesToControls because that method can clear
			// m_MoreLessButtonShowingMore.
			UpdateMoreLessState();

			Environment.UIEnvironment.ExecutedCommand += new Environment.ExecutedCommandEventHandler(InsertMoveInstructionTool_ExecutedCommand);
			Apply += new EventHandler(InsertMoveInstructionTool_Apply);
			Clear += new EventHandler(InsertMoveInstructionTool_Clear);

			ProjectObject.ProjectObjectChanged += new ProjectObjectChangedEventHandler(ProjectObject_ProjectObjectChanged);

			// Applied after SetInitialValuesToControls, so it overrides the checkbox value chosen
			// there.
			if (s_CreateMoveInstr != -1)
			{
				checkBoxMoveInstr.Checked = (s_CreateMoveInstr == 1);
			}
			s_CreateMoveInstr = -1;
		}

		/// <summary>
		/// Collapsing trims Height to 4 pixels below the toggle button, cutting off panelMore.
		/// Expanding extends Height to 4 pixels below comboBoxPathProcedure, e.g. a bottom of 300
		/// gives a height of 304.
		/// </summary>
		private void UpdateMoreLessState()
		{
			if (m_MoreLessButtonShowingMore)
			{
				Height = buttonMoreLess.Bottom + 4; // Only 4 pixels from the bottom border to the button buttonMoreLess
				buttonMoreLess.Text = ElementToolControls.ElementToolControl.MORE_LESS_BUTTON_MORE;
				panelMore.Visible = false;
			}
			else
			{
				Height = comboBoxPathProcedure.Bottom + 4; // Only 4 pixels from the bottom border to the comboBoxPathProcedure
				buttonMoreLess.Text = ElementToolControls.ElementToolControl.MORE_LESS_BUTTON_LESS;
				panelMore.Visible = true;
			}
		}
		/// <summary>
		/// m_Path becomes null when nothing is selected, and ValidateToolControl then fails while
		/// move instructions are enabled.
		/// </summary>
		private void comboBoxPathProcedure_SelectedIndexChanged(object sender, EventArgs e)
		{
			m_Path = comboBoxPathProcedure.SelectedItem as RsPathProcedure;
		}

		#endregion

		#region Dispose
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);

			if (disposing)
			{
				ProjectObject.ProjectObjectChanged -= new ProjectObjectChangedEventHandler(ProjectObject_ProjectObjectChanged);
			}

			// Unless Apply ran in this instance, the notification suspension set by
			// NotifyChangeOfData is passed false as the tool goes away.
			if (!m_KeepNotificationLifetime)
			{
				ElementCommands.Notifications.Suspend("InsertMoveInstructionTool", false);
			}
		}
		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InsertMoveInstructionTool));
			referenceComboBox = new ABB.Robotics.RobotStudio.Stations.Forms.ReferenceComboBox();
			refCoordSys = new ABB.Robotics.RobotStudio.Stations.Forms.RefCoordSys();
			worldRefCoordSys = new ABB.Robotics.RobotStudio.Stations.Forms.WorldRefCoordSys("World");
			parentRefCoordSys = new ABB.Robotics.RobotStudio.Stations.Forms.ParentRefCoordSys("Workobject");
			ucsRefCoordSys = new ABB.Robotics.RobotStudio.Stations.Forms.UcsRefCoordSys("UCS");
			addCoordinatesButton = new System.Windows.Forms.Button();
			comboBoxWorkObject = new System.Windows.Forms.ComboBox();
			labelWorkObject = new System.Windows.Forms.Label();
			groupBoxLine = new System.Windows.Forms.GroupBox();
			buttonMoreLess = new System.Windows.Forms.Button();
			orientationControl = new ABB.Robotics.RobotStudio.Stations.Forms.OrientationControl();
			positionControl = new ABB.Robotics.RobotStudio.Stations.Forms.PositionControl();
			labelReference = new System.Windows.Forms.Label();
			textBoxTargetName = new System.Windows.Forms.TextBox();
			labelTargetName = new System.Windows.Forms.Label();
			listBoxCoordinates = new System.Windows.Forms.ListBox();
			labelCoordinates = new System.Windows.Forms.Label();
			checkBoxAlignTargetWithClosestPart = new System.Windows.Forms.CheckBox();
			this.comboBoxTask = new System.Windows.Forms.ComboBox();
			this.labelTask = new System.Windows.Forms.Label();
			this.comboBoxPathProcedure = new System.Windows.Forms.ComboBox();
			this.checkBoxMoveInstr = new System.Windows.Forms.CheckBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.panelMore = new System.Windows.Forms.Panel();
			panel2.SuspendLayout();
			panel3.SuspendLayout();
			panelMore.SuspendLayout();
			this.SuspendLayout();
			// 
			// referenceComboBox
			// 
			resources.ApplyResources(referenceComboBox, "referenceComboBox");
			referenceComboBox.GraphicalFrameSize = 0.25;
			referenceComboBox.GraphicalFrameWidth = 5;
			referenceComboBox.Name = "referenceComboBox";
			referenceComboBox.RefCoordSys = this.refCoordSys;
			referenceComboBox.ShowGraphicalFrame = true;
			referenceComboBox.SelectionChanged += new System.EventHandler(this.referenceComboBox_ValueChanged);
			// 
			// refCoordSys
			// 
			this.refCoordSys.Current = this.worldRefCoordSys;
			refCoordSys.Items.Add(this.worldRefCoordSys);
			refCoordSys.Items.Add(this.parentRefCoordSys);
			refCoordSys.Items.Add(this.ucsRefCoordSys);
			// 
			// worldRefCoordSys
			// 
			resources.ApplyResources(this.worldRefCoordSys, "worldRefCoordSys");
			// 
			// parentRefCoordSys
			// 
			resources.ApplyResources(this.parentRefCoordSys, "parentRefCoordSys");
			// 
			// ucsRefCoordSys
			// 
			resources.ApplyResources(this.ucsRefCoordSys, "ucsRefCoordSys");
			// 
			// addCoordinatesButton
			// 
			resources.ApplyResources(addCoordinatesButton, "addCoordinatesButton");
			addCoordinatesButton.Name = "addCoordinatesButton";
			addCoordinatesButton.Click += new System.EventHandler(this.addCoordinatesButton_Click);
			// 
			// comboBoxWorkObject
			// 
			resources.ApplyResources(comboBoxWorkObject, "comboBoxWorkObject");
			comboBoxWorkObject.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			comboBoxWorkObject.Name = "comboBoxWorkObject";
			comboBoxWorkObject.SelectedIndexChanged += new System.EventHandler(this.comboBoxWorkObject_SelectedIndexChanged);
			// 
			// labelWorkObject
			// 
			resources.ApplyResources(labelWorkObject, "labelWorkObject");
			labelWorkObject.Name = "labelWorkObject";
			// 
			// groupBoxLine
			// 
			resources.ApplyResources(groupBoxLine, "groupBoxLine");
			groupBoxLine.Name = "groupBoxLine";
			groupBoxLine.TabStop = false;
			// 
			// buttonMoreLess
			// 
			resources.ApplyResources(buttonMoreLess, "buttonMoreLess");
			buttonMoreLess.Name = "buttonMoreLess";
			buttonMoreLess.Click += new System.EventHandler(this.buttonMoreLess_Click);
			// 
			// orientationControl
			// 
			resources.ApplyResources(orientationControl, "orientationControl");
			orientationControl.ErrorProviderControl = null;
			orientationControl.LabelQuantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Angle;
			orientationControl.Name = "orientationControl";
			orientationControl.NumTextBoxes = 3;
			orientationControl.ReadOnly = false;
			orientationControl.ShowLabel = true;
			orientationControl.VerticalLayout = false;
			// 
			// positionControl
			// 
			resources.ApplyResources(positionControl, "positionControl");
			positionControl.ErrorProviderControl = null;
			positionControl.LabelQuantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
			positionControl.Name = "positionControl";
			positionControl.NumTextBoxes = 3;
			positionControl.ReadOnly = false;
			positionControl.RefCoordSys = this.refCoordSys;
			positionControl.ShowLabel = true;
			positionControl.VerticalLayout = false;
			positionControl.Pick += new System.EventHandler(this.positionControl_Pick);
			// 
			// labelReference
			// 
			resources.ApplyResources(labelReference, "labelReference");
			labelReference.Name = "labelReference";
			// 
			// textBoxTargetName
			// 
			resources.ApplyResources(textBoxTargetName, "textBoxTargetName");
			textBoxTargetName.Name = "textBoxTargetName";
			textBoxTargetName.Leave += new System.EventHandler(this.textBoxTargetName_Leave);
			// 
			// labelTargetName
			// 
			resources.ApplyResources(labelTargetName, "labelTargetName");
			labelTargetName.Name = "labelTargetName";
			// 
			// listBoxCoordinates
			// 
			resources.ApplyResources(listBoxCoordinates, "listBoxCoordinates");
			listBoxCoordinates.Name = "listBoxCoordinates";
			listBoxCoordinates.SelectedIndexChanged += new System.EventHandler(this.listBoxCoordinates_SelectedIndexChanged);
			listBoxCoordinates.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listBoxCoordinates_KeyDown);
			// 
			// labelCoordinates
			// 
			resources.ApplyResources(labelCoordinates, "labelCoordinates");
			labelCoordinates.Name = "labelCoordinates";
			// 
			// checkBoxAlignTargetWithClosestPart
			// 
			resources.ApplyResources(checkBoxAlignTargetWithClosestPart, "checkBoxAlignTargetWithClosestPart");
			checkBoxAlignTargetWithClosestPart.Name = "checkBoxAlignTargetWithClosestPart";
			checkBoxAlignTargetWithClosestPart.UseVisualStyleBackColor = true;
			checkBoxAlignTargetWithClosestPart.CheckedChanged += new System.EventHandler(this.checkBoxAlignTargetWithClosestPart_CheckedChanged);
			// 
			// comboBoxTask
			// 
			resources.ApplyResources(this.comboBoxTask, "comboBoxTask");
			this.comboBoxTask.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxTask.Name = "comboBoxTask";
			this.comboBoxTask.SelectedIndexChanged += new System.EventHandler(this.comboBoxTask_SelectedIndexChanged);
			this.comboBoxTask.DropDown += new System.EventHandler(this.comboBoxTask_DropDown);
			// 
			// labelTask
			// 
			resources.ApplyResources(this.labelTask, "labelTask");
			this.labelTask.Name = "labelTask";
			// 
			// comboBoxPathProcedure
			// 
			resources.ApplyResources(this.comboBoxPathProcedure, "comboBoxPathProcedure");
			this.comboBoxPathProcedure.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPathProcedure.Name = "comboBoxPathProcedure";
			this.comboBoxPathProcedure.SelectedIndexChanged += new System.EventHandler(this.comboBoxPathProcedure_SelectedIndexChanged);
			// 
			// checkBoxMoveInstr
			// 
			resources.ApplyResources(this.checkBoxMoveInstr, "checkBoxMoveInstr");
			this.checkBoxMoveInstr.Name = "checkBoxMoveInstr";
			this.checkBoxMoveInstr.UseVisualStyleBackColor = true;
			this.checkBoxMoveInstr.CheckedChanged += new System.EventHandler(this.checkBoxMoveInstr_CheckedChanged);
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// panel2
			// 
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Controls.Add(addCoordinatesButton);
			this.panel2.Controls.Add(labelCoordinates);
			this.panel2.Name = "panel2";
			// 
			// panel3
			// 
			this.panel3.Controls.Add(buttonMoreLess);
			this.panel3.Controls.Add(groupBoxLine);
			resources.ApplyResources(this.panel3, "panel3");
			this.panel3.Name = "panel3";
			// 
			// panelMore
			// 
			resources.ApplyResources(this.panelMore, "panelMore");
			this.panelMore.Controls.Add(this.comboBoxPathProcedure);
			this.panelMore.Controls.Add(this.checkBoxMoveInstr);
			this.panelMore.Controls.Add(comboBoxWorkObject);
			this.panelMore.Controls.Add(labelWorkObject);
			this.panelMore.Controls.Add(this.comboBoxTask);
			this.panelMore.Controls.Add(this.labelTask);
			this.panelMore.Controls.Add(textBoxTargetName);
			this.panelMore.Controls.Add(labelTargetName);
			this.panelMore.Name = "panelMore";
			// 
			// InsertMoveInstructionTool
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panelMore);
			this.Controls.Add(this.panel3);
			this.Controls.Add(listBoxCoordinates);
			this.Controls.Add(this.panel2);
			this.Controls.Add(orientationControl);
			this.Controls.Add(this.panel1);
			this.Controls.Add(positionControl);
			this.Controls.Add(checkBoxAlignTargetWithClosestPart);
			this.Controls.Add(referenceComboBox);
			this.Controls.Add(labelReference);
			this.Name = "InsertMoveInstructionTool";
			this.ShowClearButton = true;
			this.ShowCloseButton = true;
			this.ShowCreateButton = true;
			this.Deactivate += new System.EventHandler(InsertMoveInstructionTool_Deactivate);
			panel2.ResumeLayout(false);
			panel2.PerformLayout();
			panel3.ResumeLayout(false);
			panelMore.ResumeLayout(false);
			panelMore.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Private methods

		/// <summary>
		/// Uses an exact type test, so only a plain instance of this class starts from a path; any
		/// derived type starts from a work object and leaves move-instruction creation off.
		/// </summary>
		private void SetInitialValuesToControls()
		{
			// Initialize certain text boxes and check boxes.
			m_Helper.ClearValues(listBoxCoordinates, positionControl, orientationControl, referenceComboBox, comboBoxWorkObject, textBoxTargetName, textBoxNormalToSurfacePartDummy);

			if (GetType() == typeof(InsertMoveInstructionTool)) 
			{
				m_Path = m_Helper.GetSelectedOrActivePath(null);
				// Assumes a path was found, since its Parent is read to find the task.
				m_WorkObject = m_Helper.GetSelectedOrActiveWorkObject(m_Path.Parent as RsTask);
				m_Task = TargetAndMoveInstructionHelper.FillTaskComboBox(this.comboBoxTask, m_Path.Parent as RsTask);
				checkBoxMoveInstr.Checked = true;
			} 
			else
			{
				m_Path = null;

				// Can not be right when executing directly from ribbon but right when coming from a model object or station object node 
				Environment.CommandBarControl cbControl = Environment.UIEnvironment.CurrentlyExecutingCommand;

				// The context command supplies the selected work object; otherwise the active
				// task's active work object is used.
				if (cbControl != null && cbControl.Id == "CreateTargetCtx")
				{
					m_WorkObject = m_Helper.GetSelectedOrActiveWorkObject(null);
					m_Task = TargetAndMoveInstructionHelper.FillTaskComboBox(this.comboBoxTask, m_WorkObject.Parent as RsTask);
					// Choosing a non-active work object from the context menu expands the panel so
					// the work-object combo is visible.
					if (m_WorkObject != Station.ActiveStation.ActiveTask.ActiveWorkObject)
					{
						m_MoreLessButtonShowingMore = false;
					}
				}
				else
				{
					RsTask task = Station.ActiveStation.ActiveTask;
					m_WorkObject = task.ActiveWorkObject;
					m_Task = TargetAndMoveInstructionHelper.FillTaskComboBox(this.comboBoxTask, task);
				}
				
				checkBoxMoveInstr.Checked = false;
				// Strips the accelerator marker from the command's caption, e.g. "Create &Target"
				// becomes "Create Target".
				Caption = Environment.CommandBarButton.FromID("CreateTarget").Caption.Replace("&", "");
			}
			m_Helper.UpdateWorkObject(parentRefCoordSys, comboBoxWorkObject);
			textBoxTargetName.Text = m_Services.UpdateTargetName("");

			m_Helper.SetValuesAsDefault(positionControl, orientationControl, referenceComboBox, comboBoxWorkObject, textBoxTargetName, textBoxNormalToSurfacePartDummy);

			// Set focus to the first text box.
			referenceComboBox.SelectedIndex = 0;
			referenceComboBox.Focus();
		}

		/// <summary>
		/// Does nothing without an active station or a chosen task. Otherwise it makes the chosen
		/// task, work object and path active before the helper builds anything.
		/// </summary>
		private void CreateTargetsAndMoveInstructions()
		{
			Station station = Station.ActiveStation;
			if (station == null)
			{
				return;
			}

			if (m_Task == null)
			{
				return;
			}

			m_ApplyRunning = true;

			station.ActiveTask = m_Task;
			if (m_WorkObject != null)
			{
				m_Task.ActiveWorkObject = m_WorkObject;
			}
			if (m_Path != null)
			{
				m_Task.ActivePathProcedure = m_Path;
			}

			bool bPathProcedureMatch = false;
			// A null or multiple selection gives null for both casts, leaving no relative
			// instruction and no match.
			object selObject = ABB.Robotics.RobotStudio.Selection.SelectedObjects.SingleSelectedObject;

			RsInstruction relativeInstruction = selObject as RsInstruction;
			RsPathProcedure selectedProc = selObject as RsPathProcedure;

			// The match is true when the selected path is the active one, or when the selected
			// instruction lives in the active path.
			if (selectedProc != null && m_Task.ActivePathProcedure == selectedProc)
			{
				bPathProcedureMatch = true;
			}

			if (relativeInstruction != null)
			{
				if (m_Task.ActivePathProcedure == (relativeInstruction.Parent as RsPathProcedure))
				{
					bPathProcedureMatch = true;
				}
			}

			// The helper's return value decides whether the Create button stays visible.
			bool showCreateButton = m_Helper.CreateTargetAndMoveInstruction(checkBoxMoveInstr.Checked, parentRefCoordSys, listBoxCoordinates, positionControl, orientationControl, referenceComboBox, comboBoxWorkObject,
				 textBoxTargetName, textBoxNormalToSurfacePartDummy, relativeInstruction, bPathProcedureMatch, false, comboBoxPathProcedure);

			EnableCreateButton(ValidateToolControl());
			ShowCreateButton = showCreateButton;
			m_ApplyRunning = false;
		}

		/// <summary>
		/// Warns at most once per suspension when default data is in use. A missing tool, or a tool
		/// named "tool0" in any case, counts as default, and so does a missing or "wobj0" work
		/// object.
		/// </summary>
		private void NotifyChangeOfData()
		{
			if (!(bool) Options.GetValue("RobotStudio", "Rapid.NotificationDefaultDataUsage")) return;
			if (ElementCommands.Notifications.IsSuspended("InsertMoveInstructionTool")) return;

			string testTool = string.Empty;
			// Example: active tool "Tool0" and work object "wobj1" give testTool "tool0" and
			// testWobj empty, so the notification is shown.
			if (m_Task.ActiveTool == null || string.Compare(m_Task.ActiveTool.Name, "tool0", true) == 0) testTool = "tool0";

			string testWobj = string.Empty;
			if (m_WorkObject == null || string.Compare(m_WorkObject.Name, "wobj0", true) == 0) testWobj = "wobj0";

			if (testTool.Length > 0 || testWobj.Length > 0)
			{
				bool stop = false;
				ElementCommands.Notifications.DefaultDataNotRecommended(Caption, testTool, testWobj, ref stop);
				// Stopping turns the option off globally; otherwise only this tool's notifications
				// are suspended.
				if (stop)
				{
					Options.SetValue("RobotStudio", "Rapid.NotificationDefaultDataUsage", false);
				}
				else
				{
					ElementCommands.Notifications.Suspend("InsertMoveInstructionTool", true);
				}
			}
		}

		protected override bool ValidateToolControl()
		{
			// The last list index is handled as the new-entry slot, so a count of 2 means one real
			// entry before it. A path is required only when move instructions are wanted.
			return listBoxCoordinates.Items.Count > 1 && (!checkBoxMoveInstr.Checked || m_Path != null);
		}

		#endregion

		#region Event handling

		private void checkBoxAlignTargetWithClosestPart_CheckedChanged(object sender, EventArgs e)
		{
			// When targets align with the closest part, orientation comes from that flag in
			// StorePosition, so manual orientation input is disabled.
			orientationControl.Enabled = !checkBoxAlignTargetWithClosestPart.Checked;
		}

		/// <summary>
		/// The helper loads the selected entry into the controls. The button label then reads "add"
		/// for the last slot and "modify" for earlier entries, a step skipped during Apply.
		/// </summary>
		private void listBoxCoordinates_SelectedIndexChanged(object sender, EventArgs e)
		{
			m_Helper.ListBoxSelectionChanged(listBoxCoordinates, positionControl, orientationControl, referenceComboBox);
			if (!m_ApplyRunning)
			{
				ResourceManager resources = new ResourceManager(typeof(InsertMoveInstructionTool));
				// Set new text for createButton depending on whether the selected item is the 
				// last element in the listbox or not.
				if (listBoxCoordinates.SelectedIndex == listBoxCoordinates.Items.Count - 1)
				{
					addCoordinatesButton.Text = resources.GetString("addCoordinatesButton.Text");
				}
				else
				{
					addCoordinatesButton.Text = ElementToolControls.ElementToolControl.TOOLCONTROL_BUTTON_MODIFY;
				}
			}
		}

		private void comboBoxTask_DropDown(object sender, EventArgs e)
		{
			ValleTia.GUISupport.WinFormsUtils.AdjustDropDown((ComboBox)sender);
		}

		private void comboBoxTask_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Assumes every item in the task combo is a TaskContainer.
			m_Task = (comboBoxTask.SelectedItem as TaskContainer).Task;

			// Update work objects and paths comboboxes
			m_WorkObject = TargetAndMoveInstructionHelper.FillWorkObjectComboBox(this.comboBoxWorkObject, m_Task, m_WorkObject);
			m_Path = TargetAndMoveInstructionHelper.FillPathComboBox(this.comboBoxPathProcedure, m_Task, m_Path);

			NotifyChangeOfData();

			EnableCreateButton(ValidateToolControl());
		}

		private void listBoxCoordinates_KeyDown(object sender, KeyEventArgs e)
		{
			// If the key is the delete key, then delete the current selection
			// from the list box.
			if (e.KeyCode == Keys.Delete)
			{
				// Marks the key handled before removal, then revalidates because the item count
				// changed.
				e.Handled = true;
				m_Helper.RemoveListBoxItem(listBoxCoordinates);
				EnableCreateButton(ValidateToolControl());
			}
		}

		private void positionControl_Pick(object sender, EventArgs e)
		{
			// Do nothing during Apply
			if (m_ApplyRunning)
				return;

			// If the helper appended a new entry, selecting the last index moves to the fresh
			// slot; the flag is reset so the next store starts clear.
			m_Helper.StorePosition(listBoxCoordinates, positionControl, orientationControl, referenceComboBox, comboBoxWorkObject, checkBoxAlignTargetWithClosestPart.Checked);

			//Save destination changes
			if (m_Helper.NewListBoxObject)
			{
				listBoxCoordinates.SelectedIndex = listBoxCoordinates.Items.Count - 1;
			}
			m_Helper.NewListBoxObject = false;
		}

		private void addCoordinatesButton_Click(object sender, EventArgs e)
		{
			// Do nothing during Apply
			if (m_ApplyRunning)
				return;

			m_Helper.StorePosition(listBoxCoordinates, positionControl, orientationControl, referenceComboBox, comboBoxWorkObject, checkBoxAlignTargetWithClosestPart.Checked);

			//Save destination changes
			if (m_Helper.NewListBoxObject)
			{
				listBoxCoordinates.SelectedIndex = listBoxCoordinates.Items.Count - 1;
			}
			m_Helper.NewListBoxObject = false;
		}

		/// <summary>
		/// Enter inside the position or orientation control stores the point like the add button,
		/// and returning true consumes the key.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Pressing the Enter key in either positionControl or orientationControl is the same as
			// pushing the button addCoordinatesButton.
			if (keyData == Keys.Enter)
			{
				if (positionControl.ContainsFocus || orientationControl.ContainsFocus)
				{

					// Code copied from addCoordinatesButton_Click
					m_Helper.StorePosition(listBoxCoordinates, positionControl, orientationControl, referenceComboBox, comboBoxWorkObject, checkBoxAlignTargetWithClosestPart.Checked);

					//Save destination changes
					if (m_Helper.NewListBoxObject)
					{
						listBoxCoordinates.SelectedIndex = listBoxCoordinates.Items.Count - 1;
					}
					m_Helper.NewListBoxObject = false;

					return true;
				}
			}
			return base.ProcessDialogKey(keyData);
		}

		private void referenceComboBox_ValueChanged(object sender, EventArgs e)
		{
			// Do nothing during Apply
			if (m_ApplyRunning)
				return;

			// Only existing entries are re-stored in the new frame. With 3 items, index 1 is
			// updated and index 2, the last slot, is not.
			if (listBoxCoordinates.SelectedIndex < listBoxCoordinates.Items.Count-1)
				m_Helper.StorePosition(listBoxCoordinates, positionControl, orientationControl, referenceComboBox, comboBoxWorkObject, checkBoxAlignTargetWithClosestPart.Checked);
		}

		private void comboBoxWorkObject_SelectedIndexChanged(object sender, EventArgs e)
		{
			m_WorkObject = comboBoxWorkObject.SelectedItem as RsWorkObject;
			PerformUpdatesAfterComboBoxWorkObjectChanged();
		}

		/// <summary>
		/// Order matters: list coordinates are converted to the new work object before the parent
		/// frame is updated and the temporary graphics are redrawn.
		/// </summary>
		private void PerformUpdatesAfterComboBoxWorkObjectChanged()
		{
			// do not do this functionality if this function is called by a method as Apply
			if (m_ApplyRunning)
				return;

			//recalculate all coordinates in the coordinate list
			m_Helper.RecalculateCoordinatesToNewWorkobject(listBoxCoordinates, parentRefCoordSys, comboBoxWorkObject);

			//get the current selected position and update
			m_Helper.UpdateWorkObject(parentRefCoordSys, comboBoxWorkObject);

			//update all temporary graphical objects
			m_Helper.UpdateAllTempGraphicalObject(listBoxCoordinates);
		}

		private void buttonMoreLess_Click(object sender, EventArgs e)
		{
			m_MoreLessButtonShowingMore = !m_MoreLessButtonShowingMore;
			UpdateMoreLessState();
			// Persisted so the next tool instance opens in the same state.
			Options.SetValue("RobotStudio", "InsertMoveInstruction.MoreLessButton", m_MoreLessButtonShowingMore);
		}

		private void textBoxTargetName_Leave(object sender, EventArgs e)
		{
			m_Helper.TargetNameLeaveTextBox(textBoxTargetName, comboBoxWorkObject, comboBoxTask);
		}

		private void comboBoxWorkObject_Leave(object sender, EventArgs e)
		{
			comboBoxWorkObject.ForeColor = m_Helper.GetUnconfirmedColor();
		}

		private void textBoxNormalToSurfacePart_TextChanged(object sender, EventArgs e)
		{
			textBoxNormalToSurfacePartDummy.ForeColor = m_Helper.GetUnconfirmedColor();
		}

		private void InsertMoveInstructionTool_Deactivate(object sender, EventArgs e)
		{
			m_Helper.ClearValues(listBoxCoordinates, positionControl, orientationControl, referenceComboBox, comboBoxWorkObject, textBoxTargetName, textBoxNormalToSurfacePartDummy);
			// Removes the subscription made in the constructor.
			Environment.UIEnvironment.ExecutedCommand -= new Environment.ExecutedCommandEventHandler(InsertMoveInstructionTool_ExecutedCommand);
		}

		private void InsertMoveInstructionTool_ExecutedCommand(object sender, Environment.ExecutedCommandEventArgs e)
		{
			// After a teach command, the name box is passed to the helper again with the current
			// work object and task.
			if (e.Control.Id == "TeachMoveInstruction" || e.Control.Id == "TeachTarget")
			{
				m_Helper.TargetNameLeaveTextBox(textBoxTargetName, comboBoxWorkObject, comboBoxTask);
			}
		}

		private void InsertMoveInstructionTool_Apply(object sender, EventArgs e)
		{
			// Keeps the notification suspension past Dispose once Apply has run.
			m_KeepNotificationLifetime = true;
			CreateTargetsAndMoveInstructions();
			s_CreateMoveInstr = checkBoxMoveInstr.Checked ? 1 : 0;
		}

		private void InsertMoveInstructionTool_Clear(object sender, EventArgs e)
		{
			m_Helper.ClearValues(listBoxCoordinates, positionControl, orientationControl, referenceComboBox, comboBoxWorkObject,
				textBoxTargetName, textBoxNormalToSurfacePartDummy);
			EnableCreateButton(ValidateToolControl());
		}

		private void ProjectObject_ProjectObjectChanged(object sender, ProjectObjectChangedEventArgs e)
		{
			if (e.ChangedObject is RsPathProcedure)
			{
				// If the selected path disappears while move instructions are wanted, the tool
				// closes.
				m_Path = TargetAndMoveInstructionHelper.FillPathComboBox(comboBoxPathProcedure, m_Task, m_Path);
				if ((m_Path == null) && checkBoxMoveInstr.Checked)
				{
					CloseTool();
				}
			}
			else 
			if (e.ChangedObject is RsWorkObject)
			{
				m_WorkObject = TargetAndMoveInstructionHelper.FillWorkObjectComboBox(comboBoxWorkObject, m_Task, m_WorkObject);
			}
			else 
			if (e.ChangedObject is RsTask && e.ChangeType == ProjectObjectChangeType.Renamed)
			{
				// Only renames refill the task combo, so the displayed task names stay current.
				m_Task = TargetAndMoveInstructionHelper.FillTaskComboBox(comboBoxTask, m_Task);
			}
		}

		private void checkBoxMoveInstr_CheckedChanged(object sender, EventArgs e)
		{
			// Path choice matters only when move instructions are created.
			comboBoxPathProcedure.Enabled = checkBoxMoveInstr.Checked;
		}

		#endregion
	}

	#endregion
}
