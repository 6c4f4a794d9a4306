/*
 * A drop-down panel for editing one orientation vector in an OrientationControl. Two radio buttons
 * switch the control between Euler and quaternion display. The initial radio state comes from the
 * RobotStudio option Orientation.AsQuaternions, and the Orientation property reads and writes the
 * control's value directly.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio.Stations.Forms;
using RobotStudio.API.Internal;

namespace ValleTia.ElementToolControls
{
  public class OrientationEditorUI : System.Windows.Forms.UserControl
  {
    private System.Windows.Forms.RadioButton radioButtonEuler;
    private System.Windows.Forms.RadioButton radioButtonQuat;
    private OrientationControl m_orientationControl;
    private System.ComponentModel.Container components = null;

    public OrientationEditorUI()
    {
      InitializeComponent();
      // Must follow InitializeComponent, because it sets the radio buttons created there.
      CreateAndInitiateRotationControls();
    }

    private void CreateAndInitiateRotationControls()
    {
      m_orientationControl = new OrientationControl();
      // Only the location is DPI-adjusted; the size is fixed.
      m_orientationControl.Location = DpiSupport.Adjust(new System.Drawing.Point(8, 60));
      m_orientationControl.ShowLabel = true;
      m_orientationControl.LabelText = ElementToolControlResource.Rotation;
      m_orientationControl.Size = new System.Drawing.Size(120, 86);
      m_orientationControl.TabIndex = 0;
      m_orientationControl.VerticalLayout = true;
      m_orientationControl.EnableModeChange=false;
      object AsQuats = ABB.Robotics.RobotStudio.Options.GetValue("RobotStudio", "Orientation.AsQuaternions");
      // Counts as quaternion mode only when the option is a boxed true bool; a missing value or
      // any other type selects Euler.
      bool bAsQuat = ((AsQuats is System.Boolean) && ((System.Boolean)AsQuats)==true);
      // The radios are set before the handlers are attached, so this does not run them or change
      // QuaternionMode.
      radioButtonQuat.Checked = bAsQuat;
      radioButtonEuler.Checked = !bAsQuat;
      radioButtonQuat.CheckedChanged += new System.EventHandler(radioButtonQuat_CheckedChanged);
      radioButtonEuler.CheckedChanged += new System.EventHandler(radioButtonEuler_CheckedChanged);
      this.Controls.Add(m_orientationControl);
    }
    public ABB.Robotics.Math.Vector3 Orientation
    {
      get
      {
        return m_orientationControl.Value;
      }
      set
      {
        m_orientationControl.Value = value;
      }
    }

    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if (components != null) 
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }
    private void InitializeComponent()
    {
      this.radioButtonEuler = new System.Windows.Forms.RadioButton();
      this.radioButtonQuat = new System.Windows.Forms.RadioButton();
      this.SuspendLayout();
      // 
      // radioButtonEuler
      // 
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OrientationEditorUI));
      resources.ApplyResources(this.radioButtonEuler, "radioButtonEuler");
      this.radioButtonEuler.Name = "radioButtonEuler";
      // 
      // radioButtonQuat
      // 
      resources.ApplyResources(this.radioButtonQuat, "radioButtonQuat");
      this.radioButtonQuat.Name = "radioButtonQuat";
      // 
      // OrientationEditorUI
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.radioButtonQuat);
      this.Controls.Add(this.radioButtonEuler);
      this.Name = "OrientationEditorUI";
      this.ResumeLayout(false);

    }
    private void radioButtonQuat_CheckedChanged(object sender, System.EventArgs e)
    {
      // Both radios raise CheckedChanged when one turns off, so only the one becoming checked
      // acts.
      if (radioButtonQuat.Checked)
      {
        m_orientationControl.QuaternionMode = true;
      }
    }

    private void radioButtonEuler_CheckedChanged(object sender, System.EventArgs e)
    {
      if (radioButtonEuler.Checked)
      {
        m_orientationControl.QuaternionMode = false;
      }
    }
  }
}
