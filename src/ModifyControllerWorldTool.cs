/*
 * A RobotStudio tool window for moving the task frames of the selected IRC5 controller. Frames are
 * entered as a position and Euler ZYX angles relative to a chosen reference: World, UCS or Local,
 * where Local means the task frame itself. A selection change runs HandleChangedController, which
 * picks the controller and reads its multi-move type; in SingleMotionTask mode it fills the task
 * combo. UpdateValues then loads the chosen task's frame into the editors. Edits set m_bModified,
 * and Apply composes the reference matrix with the entered transform and moves the frames inside
 * one undo step.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio.Stations.Forms;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Project;
using RobotStudio.API.Internal;
using ValleTia.Controller;
using VcConfigurationData = RobotStudio.Services.Controller.VcConfigurationData;

namespace ValleTia.ElementToolControls
{
  public class ModifyControllerWorldTool : ToolControlBase
  {
    #region Member variables
    private PositionControl positionControl1;
    private OrientationControl orientationControl1;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label label1;
    private ReferenceComboBox referenceComboBox;
    private System.Windows.Forms.Label labelReference;
    private RefCoordSys refCoordSys;
    private WorldRefCoordSys worldRefCoordSys;
    private UcsRefCoordSys ucsRefCoordSys;
    private LocalRefCoordSys localRefCoordSys;
    /// <summary>
    /// Set by both value-changed handlers and cleared at the end of Apply, which does nothing while
    /// it is false.
    /// </summary>
    private bool m_bModified=false;
    private ComboBox comboBoxTasks;
    /// <summary>
    /// Null when the selection yields no controller; most methods check for null before using it.
    /// </summary>
    private RsIrc5Controller m_controller = null;
    /// <summary>
    /// Reset on every controller change; only SingleMotionTask mode uses the task combo.
    /// </summary>
    private VcConfigurationData.MultiMoveOptionType m_MultiMoveType;
    #endregion
    #region public methods

    public ModifyControllerWorldTool()
    {
      // This call is required by the designer.
      InitializeComponent();
      // Must run after InitializeComponent, because label1 does not exist before it.
      Init();
    }
    #endregion
    #region protected methods

    // Clean up any resources being used.
    protected override void Dispose( bool disposing )
      {
      if( disposing )
        {
        if ( components != null )
          {
          components.Dispose();
          }
        }
      base.Dispose( disposing );
      }

    #endregion
    #region Private methods

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModifyControllerWorldTool));
      this.positionControl1 = new ABB.Robotics.RobotStudio.Stations.Forms.PositionControl();
      this.refCoordSys = new ABB.Robotics.RobotStudio.Stations.Forms.RefCoordSys();
      this.worldRefCoordSys = new ABB.Robotics.RobotStudio.Stations.Forms.WorldRefCoordSys("World");
      this.ucsRefCoordSys = new ABB.Robotics.RobotStudio.Stations.Forms.UcsRefCoordSys("UCS");
      this.localRefCoordSys = new ABB.Robotics.RobotStudio.Stations.Forms.LocalRefCoordSys("Local");
      this.orientationControl1 = new ABB.Robotics.RobotStudio.Stations.Forms.OrientationControl();
      this.label1 = new System.Windows.Forms.Label();
      this.referenceComboBox = new ABB.Robotics.RobotStudio.Stations.Forms.ReferenceComboBox();
      this.labelReference = new System.Windows.Forms.Label();
      this.comboBoxTasks = new System.Windows.Forms.ComboBox();
      this.SuspendLayout();
      // 
      // positionControl1
      // 
      resources.ApplyResources(this.positionControl1, "positionControl1");
      this.positionControl1.ErrorProviderControl = null;
      this.positionControl1.LabelQuantity = ((ABB.Robotics.RobotStudio.BuiltinQuantity)(0));
      this.positionControl1.Name = "positionControl1";
      this.positionControl1.NumTextBoxes = 3;
      this.positionControl1.ReadOnly = false;
      this.positionControl1.RefCoordSys = this.refCoordSys;
      this.positionControl1.ShowLabel = true;
      this.positionControl1.VerticalLayout = false;
      this.positionControl1.ValueChanged += new System.EventHandler(this.positionControl1_ValueChanged);
      // 
      // refCoordSys
      // 
      this.refCoordSys.Current = this.worldRefCoordSys;
      this.refCoordSys.Items.Add(this.worldRefCoordSys);
      this.refCoordSys.Items.Add(this.ucsRefCoordSys);
      this.refCoordSys.Items.Add(this.localRefCoordSys);
      // 
      // worldRefCoordSys
      // 
      resources.ApplyResources(this.worldRefCoordSys, "worldRefCoordSys");
      // 
      // ucsRefCoordSys
      // 
      resources.ApplyResources(this.ucsRefCoordSys, "ucsRefCoordSys");
      // 
      // localRefCoordSys
      // 
      resources.ApplyResources(this.localRefCoordSys, "localRefCoordSys");
      // 
      // orientationControl1
      // 
      resources.ApplyResources(this.orientationControl1, "orientationControl1");
      this.orientationControl1.EnableModeChange = true;
      this.orientationControl1.ErrorProviderControl = null;
      this.orientationControl1.LabelQuantity = ((ABB.Robotics.RobotStudio.BuiltinQuantity)(3));
      this.orientationControl1.Name = "orientationControl1";
      this.orientationControl1.NumTextBoxes = 3;
      this.orientationControl1.QuaternionMode = false;
      this.orientationControl1.ReadOnly = false;
      this.orientationControl1.ShowLabel = true;
      this.orientationControl1.VerticalLayout = false;
      this.orientationControl1.ValueChanged += new System.EventHandler(this.orientationControl1_ValueChanged);
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // referenceComboBox
      // 
      resources.ApplyResources(this.referenceComboBox, "referenceComboBox");
      this.referenceComboBox.GraphicalFrameSize = 0.25D;
      this.referenceComboBox.GraphicalFrameWidth = 5;
      this.referenceComboBox.Name = "referenceComboBox";
      this.referenceComboBox.RefCoordSys = this.refCoordSys;
      this.referenceComboBox.ShowGraphicalFrame = true;
      this.referenceComboBox.SelectionChanged += new System.EventHandler(this.referenceComboBox_SelectionChanged);
      // 
      // labelReference
      // 
      resources.ApplyResources(this.labelReference, "labelReference");
      this.labelReference.Name = "labelReference";
      // 
      // comboBoxTasks
      // 
      resources.ApplyResources(this.comboBoxTasks, "comboBoxTasks");
      this.comboBoxTasks.FormattingEnabled = true;
      this.comboBoxTasks.Name = "comboBoxTasks";
      this.comboBoxTasks.SelectionChangeCommitted += new System.EventHandler(this.comboBoxTasks_SelectionChangeCommitted);
      // 
      // ModifyControllerWorldTool
      // 
      this.AppendSelectionNameToCaption = false;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.comboBoxTasks);
      this.Controls.Add(this.referenceComboBox);
      this.Controls.Add(this.labelReference);
      this.Controls.Add(this.positionControl1);
      this.Controls.Add(this.orientationControl1);
      this.Controls.Add(this.label1);
      this.Name = "ModifyControllerWorldTool";
      this.NeedsSelection = true;
      this.ShowApplyButton = true;
      this.ShowCloseButton = true;
      this.ShowHelpButton = true;
      this.Apply += new System.EventHandler(this.ModifyControllerWorldTool_Apply);
      this.SelectionChanged += new System.EventHandler(this.ModifyControllerWorldTool_SelectionChanged);
      this.ResumeLayout(false);

    }
    private void Init()
    {
      label1.Text = ElementToolControl.MODIFY_TASK_FRAMES_RELATIVE_STATION_WORLD;
    }
    private void HandleChangedController()
    {
      // The selection is used only when it is exactly one controller; otherwise the controller
      // comes from VcUtils.GetSelectedController.
      m_controller = Selection.Length==1 ? Selection[0] as RsIrc5Controller : null;
      if (m_controller == null)
      {
        m_controller = VcUtils.GetSelectedController();
      }

      // The combo is hidden first, so a controller in any other mode shows no task list.
      comboBoxTasks.Visible = false;
      label1.Visible = true;
      label1.Text = ElementToolControl.MODIFY_TASK_FRAMES_RELATIVE_STATION_WORLD;
      // Failures are swallowed, leaving the combo hidden if they occur before the mode check, and
      // the mode at its start value, not at the last controller's.
      m_MultiMoveType = default(VcConfigurationData.MultiMoveOptionType);
      try
      {
        RobotStudio.Services.Controller.VcConfigurationData configData = RobotStudio.Services.Controller.VcManager.GetConfigData(m_controller);
        m_MultiMoveType = configData.MultiMoveType;
        if (m_MultiMoveType == VcConfigurationData.MultiMoveOptionType.SingleMotionTask)
        {
          comboBoxTasks.Visible = true;

          comboBoxTasks.Items.Clear();
          // Index 0 is the all-tasks entry, so task i sits at combo index i+1; GetTask and Apply
          // subtract one.
          comboBoxTasks.Items.Add(ElementToolControl.ALL_TASK_FRAMES);
          foreach (RsTask task in m_controller.Tasks)
          {
            comboBoxTasks.Items.Add(task.Name);
          }
          comboBoxTasks.SelectedIndex = 0;
          HandleAmbiguousValues();
        }
      }
      catch(Exception )
      {
      }
    }
    private async void ModifyControllerWorldTool_Apply(object sender, System.EventArgs e)
    {
      if (!m_bModified || m_controller == null)
      {
        return;
      }

      RsTask selectedTask = GetTask();

      Matrix4 NewReferenceJogMatrix;
      // Local refers to the current task frame; any other choice, or having no task, uses the
      // reference's global matrix.
      if (refCoordSys.Current==localRefCoordSys && selectedTask!=null)
      {
        NewReferenceJogMatrix = selectedTask.Frame;
      }
      else
      {
        NewReferenceJogMatrix = refCoordSys.Current.Transform.GlobalMatrix;
      }
      // The return value is ignored; when a mechanism moves the single task's frame, the reference
      // is replaced by identity.
      GetNonCoordMotionRefMatrix(ref NewReferenceJogMatrix);
      Matrix4 NewTaskFrameMatrix = new Matrix4(positionControl1.Value, orientationControl1.Value);

      string sSystemName = VcUtils.GetSystemNameFromController(m_controller);
      UndoContext.BeginUndoStep(ElementToolControl.TASK_FRAMES);
      try
      {
        // Unlike GetTask, this resolves to null when the all-tasks entry is selected or the mode
        // is not SingleMotionTask.
        selectedTask = null;
        if (m_MultiMoveType == VcConfigurationData.MultiMoveOptionType.SingleMotionTask)
        {
          selectedTask = comboBoxTasks.SelectedIndex > 0 ? m_controller.Tasks[comboBoxTasks.SelectedIndex - 1] : null;
        }
        // The reference is multiplied on the left, so the entered values are read in the reference
        // frame. With an identity reference, the entered values are the absolute frame.
        await TaskFrameServices.MoveTaskFrameAsync(m_controller, selectedTask, NewReferenceJogMatrix * NewTaskFrameMatrix);
        Logger.AddMessage(new LogMessage(ElementToolControl.TASK_FRAMES_UPDATED + " <" + sSystemName + ">", LogMessageSeverity.Information));
      }
      catch (Exception)
      {
        // Cancelling does not skip the finally block, so EndUndoStep still closes the step.
        UndoContext.CancelUndoStep(CancelUndoStepType.Silent);

        Logger.AddMessage(new LogMessage(ElementToolControl.TASK_FRAMES_UPDATE_FAILED + " <" + sSystemName + ">", LogMessageSeverity.Error));
      }
      finally
      {
        UndoContext.EndUndoStep();
      }
      // Cleared even after a failure, so a second Apply without new edits does nothing.
      m_bModified = false;
    }

    private void ModifyControllerWorldTool_SelectionChanged(object sender, System.EventArgs e)
    {
      HandleChangedController();
      UpdateValues();
    }

    /// <summary>
    /// Fills the editors and the caption from GetTask; with no task, the whole tool is disabled.
    /// </summary>
    private void UpdateValues()
    {
      RsTask selectedTask = GetTask();
      if (selectedTask!=null)
      {
        Enabled = true;
        Caption = ElementToolControl.MODIFY_TASK_FRAMES_CAPTION + " : " + VcUtils.GetSystemNameFromController(m_controller);
        positionControl1.Value = selectedTask.Frame.Translation;
        orientationControl1.Value = selectedTask.Frame.EulerZYX;
        // When the all-tasks entry is selected and the frames differ, this overwrites the values
        // just loaded with zeros.
        HandleAmbiguousValues();
        //if this task frame is one of the mechanisms jointmovers do not let the user change it
        Matrix4 NonCoordMotionRefMatrix= new Matrix4();
        // The method supplies identity, so Inverse() * Frame still equals the frame, while the
        // same call also updates the label and the enabled state.
        if (GetNonCoordMotionRefMatrix(ref NonCoordMotionRefMatrix))
        {
          NonCoordMotionRefMatrix = NonCoordMotionRefMatrix.Inverse() * selectedTask.Frame;
          positionControl1.Value = NonCoordMotionRefMatrix.Translation;
          orientationControl1.Value = NonCoordMotionRefMatrix.EulerZYX;
        }
      }
      else
      {
        Enabled=false;
        Caption=ElementToolControl.MODIFY_TASK_FRAMES_CAPTION + " : ";
      }
    }
    /// <summary>
    /// Re-expresses the stored task frame in the newly chosen reference, replacing any pending
    /// edits. Example: a reference at (100,0,0) with no rotation and a frame at (300,0,0) shows
    /// (200,0,0). Choosing Local shows zeros, because Frame⁻¹·Frame is identity.
    /// </summary>
    private void referenceComboBox_SelectionChanged(object sender, System.EventArgs e)
    {
      Matrix4 RefMatrix;
      RsTask selectedTask = GetTask();
      if (refCoordSys.Current == localRefCoordSys && selectedTask != null )
      {
        RefMatrix = selectedTask.Frame;
      }
      else
      {
        // The reference is rebuilt only from its translation and Euler ZYX angles.
        RefMatrix = new Matrix4(refCoordSys.Current.Transform.GlobalMatrix.Translation,
                                refCoordSys.Current.Transform.GlobalMatrix.EulerZYX);
      }

      // With no task, identity is used, so the editors show the inverse of the reference.
      Matrix4 TaskJog = RefMatrix.Inverse() * (selectedTask != null ? selectedTask.Frame : Matrix4.Identity);

      positionControl1.Value = TaskJog.Translation;
      orientationControl1.Value = TaskJog.EulerZYX;
      
    }
    private void positionControl1_ValueChanged(object sender, System.EventArgs e)
    {
      m_bModified = true;
    }
    private void orientationControl1_ValueChanged(object sender, System.EventArgs e)
    {
      m_bModified = true;
    }
    /// <summary>
    /// Returns true and sets identity only when a mechanism moves the single task's frame.
    /// Otherwise, or if an exception is thrown, it returns false and leaves the matrix unchanged.
    /// </summary>
    private bool GetNonCoordMotionRefMatrix(ref Matrix4 NewReferenceMatrix)
    {
      if (m_controller == null)
      {
        return false;
      }
      // Is this non-coordinated motion where the external axes absolute jog's frame of reference should be the uMonitoringSpace of the divice for which its defined.
      // In that case disable modifyTaskFrameControll and make sure that the jogFrame is the mechs MonitoringSpace (=Identity).
      try
      {
        // Editors are re-enabled on each call, so a previous controller's state does not persist
        // into the false path.
        positionControl1.Enabled = true;
        orientationControl1.Enabled = true;
        if (GetMechMovingTaskFrame() == null)
        {
          label1.Text = ElementToolControl.MODIFY_TASK_FRAMES_RELATIVE_STATION_WORLD;
          if (m_MultiMoveType == VcConfigurationData.MultiMoveOptionType.SingleMotionTask)
          {
            label1.Text = GetMMITaskLabel();
          }
          referenceComboBox.Visible = true;
          labelReference.Visible = true;
          return false;
        }
        else
        {
          label1.Text = ElementToolControlResource.NonCoord_DisableModifyTaskFrame;
          // Disables the whole tool, not just the editors.
          Enabled = false;
          NewReferenceMatrix = Matrix4.Identity;
          return true;
        }
      }
      catch (Exception)
      {
      }
      return false;
    }

    private void comboBoxTasks_SelectionChangeCommitted(object sender, System.EventArgs e)
    {
      UpdateValues();
    }
    /// <summary>
    /// Defaults to the first task. In SingleMotionTask mode the all-tasks entry also maps to
    /// Tasks[0], which acts as the representative. Example: SelectedIndex 2 gives Tasks[1].
    /// </summary>
    private RsTask GetTask()
    {
      RsTask selectedTask = (m_controller!=null && m_controller.Tasks.Count>0) ? m_controller.Tasks[0] : null;
      if (m_controller != null && m_MultiMoveType == VcConfigurationData.MultiMoveOptionType.SingleMotionTask)
      {
        selectedTask = comboBoxTasks.SelectedIndex > 0 ? m_controller.Tasks[comboBoxTasks.SelectedIndex - 1] : m_controller.Tasks[0];
      }
      return selectedTask;
    }
    /// <summary>
    /// Compares every task frame with the first using AlmostEquals; any difference clears both
    /// editors to zero. Example: with three tasks, only the second differing is enough to clear
    /// them.
    /// </summary>
    private void HandleAmbiguousValues()
    {
      if (m_MultiMoveType==VcConfigurationData.MultiMoveOptionType.SingleMotionTask && comboBoxTasks.SelectedIndex==0)
      { // AllTasks is selected, evaluate if values are ambiguous when More than one task is in the system
        Matrix4 taskframe1 = m_controller.Tasks[0].Frame;
        for (int i=1; i<m_controller.Tasks.Count; i++)
        {
          if (!taskframe1.AlmostEquals(m_controller.Tasks[i].Frame))
          {
            positionControl1.Value = new Vector3(0,0,0);
            orientationControl1.Value = new Vector3(0, 0, 0);
          }
        }
      }
    }
    private string GetMMITaskLabel()
    {
      if (comboBoxTasks.SelectedIndex>0)
      {
        return ElementToolControl.MODIFY_MMI_TASK_FRAME;
      }
      else
      {
        return ElementToolControl.MODIFY_TASK_FRAMES_RELATIVE_STATION_WORLD;
      }
    }
    // Function to check if the single task's task frame is defined at a mechanism that is currently moving it
    private Mechanism GetMechMovingTaskFrame()
    {
      if (m_controller==null)
      {
        return null;
      }
      // Only SingleTasks mode with exactly one task can have a mechanism-moved frame.
      if (m_MultiMoveType!=VcConfigurationData.MultiMoveOptionType.SingleTasks || m_controller.Tasks.Count!=1)
      {
        return null;
      }
      Mechanism MechMovingTF = TaskHelper.GetMechanismMovingTaskFrame(m_controller.Tasks[0]);
      if (MechMovingTF == null)
      {
        return null;
      }
      // A mechanism from another project than the controller's is ignored.
      if (MechMovingTF.ContainingProject == m_controller.ContainingProject)
      {
        return MechMovingTF;
      }
      else
      {
        return null;
      }
    }
      #endregion
    }
}
