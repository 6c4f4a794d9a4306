namespace ValleTia.ElementToolControls
{
    using ABB.Robotics.RobotStudio;
    using ABB.Robotics.RobotStudio.Stations.Forms;

    partial class AutoPath
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ListBox listBoxEdges;
        private System.Windows.Forms.CheckBox checkBoxReverse;
        private System.Windows.Forms.Button buttonRemove;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.TextBox textBoxReferenceSurface;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Label labelHelpText;
        private System.Windows.Forms.Button buttonToggleMore;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private NumericTextBox numericTextBoxApproach;
        private NumericTextBox numericTextBoxDepart;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.RadioButton radioButtonLinear;
        private System.Windows.Forms.RadioButton radioButtonCircular;
        private System.Windows.Forms.RadioButton radioButtonConstant;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private NumericTextBox numericChoordDev2;
        private NumericTextBox numericMinDist2;
        private NumericTextBox numericMaxRadius2;
        private System.Windows.Forms.GroupBox groupBox1;
        private NumericTextBox numericEndOffset;
        private NumericTextBox numericStartOffset;
        private System.Windows.Forms.Label label1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoPath));
            this.listBoxEdges = new System.Windows.Forms.ListBox();
            this.checkBoxReverse = new System.Windows.Forms.CheckBox();
            this.buttonRemove = new System.Windows.Forms.Button();
            this.panel6 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.numericEndOffset = new NumericTextBox();
            this.numericStartOffset = new NumericTextBox();
            this.textBoxReferenceSurface = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.labelHelpText = new System.Windows.Forms.Label();
            this.buttonToggleMore = new System.Windows.Forms.Button();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.numericTextBoxApproach = new NumericTextBox();
            this.numericTextBoxDepart = new NumericTextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.radioButtonLinear = new System.Windows.Forms.RadioButton();
            this.radioButtonCircular = new System.Windows.Forms.RadioButton();
            this.radioButtonConstant = new System.Windows.Forms.RadioButton();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.numericChoordDev2 = new NumericTextBox();
            this.numericMinDist2 = new NumericTextBox();
            this.numericMaxRadius2 = new NumericTextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panel6.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.panel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // listBoxEdges
            // 
            resources.ApplyResources(this.listBoxEdges, "listBoxEdges");
            this.listBoxEdges.FormattingEnabled = true;
            this.listBoxEdges.Name = "listBoxEdges";
            this.listBoxEdges.SelectedIndexChanged += new System.EventHandler(this.listBoxEdges_SelectedIndexChanged);
            // 
            // checkBoxReverse
            // 
            resources.ApplyResources(this.checkBoxReverse, "checkBoxReverse");
            this.checkBoxReverse.Name = "checkBoxReverse";
            this.checkBoxReverse.UseVisualStyleBackColor = true;
            this.checkBoxReverse.CheckedChanged += new System.EventHandler(this.checkBoxReverse_CheckedChanged);
            // 
            // buttonRemove
            // 
            resources.ApplyResources(this.buttonRemove, "buttonRemove");
            this.buttonRemove.Name = "buttonRemove";
            this.toolTip.SetToolTip(this.buttonRemove, resources.GetString("buttonRemove.ToolTip"));
            this.buttonRemove.UseVisualStyleBackColor = true;
            this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.tableLayoutPanel2);
            this.panel6.Controls.Add(this.textBoxReferenceSurface);
            this.panel6.Controls.Add(this.buttonRemove);
            this.panel6.Controls.Add(this.checkBoxReverse);
            this.panel6.Controls.Add(this.label1);
            resources.ApplyResources(this.panel6, "panel6");
            this.panel6.Name = "panel6";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.numericEndOffset, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.numericStartOffset, 0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // numericEndOffset
            // 
            resources.ApplyResources(this.numericEndOffset, "numericEndOffset");
            this.numericEndOffset.ErrorProviderControl = null;
            this.numericEndOffset.MaxValue = 999999999D;
            this.numericEndOffset.MinValue = -999999999D;
            this.numericEndOffset.Name = "numericEndOffset";
            this.numericEndOffset.Quantity = BuiltinQuantity.Length;
            this.numericEndOffset.ReadOnly = false;
            this.numericEndOffset.ShowLabel = true;
            this.numericEndOffset.StepSize = 1D;
            this.numericEndOffset.UserEdited = false;
            this.numericEndOffset.Value = 0D;
            this.numericEndOffset.ValueChanged += new System.EventHandler(this.numericEndOffset_ValueChanged);
            this.numericEndOffset.Enter += new System.EventHandler(this.numericEndOffset_Enter);
            this.numericEndOffset.Leave += new System.EventHandler(this.numericEndOffset_Leave);
            // 
            // numericStartOffset
            // 
            resources.ApplyResources(this.numericStartOffset, "numericStartOffset");
            this.numericStartOffset.ErrorProviderControl = null;
            this.numericStartOffset.MaxValue = 999999999D;
            this.numericStartOffset.MinValue = -999999999D;
            this.numericStartOffset.Name = "numericStartOffset";
            this.numericStartOffset.Quantity = BuiltinQuantity.Length;
            this.numericStartOffset.ReadOnly = false;
            this.numericStartOffset.ShowLabel = true;
            this.numericStartOffset.StepSize = 1D;
            this.numericStartOffset.UserEdited = false;
            this.numericStartOffset.Value = 0D;
            this.numericStartOffset.ValueChanged += new System.EventHandler(this.numericStartOffset_ValueChanged);
            this.numericStartOffset.Enter += new System.EventHandler(this.numericStartOffset_Enter);
            this.numericStartOffset.Leave += new System.EventHandler(this.numericStartOffset_Leave);
            // 
            // textBoxReferenceSurface
            // 
            resources.ApplyResources(this.textBoxReferenceSurface, "textBoxReferenceSurface");
            this.textBoxReferenceSurface.Name = "textBoxReferenceSurface";
            this.textBoxReferenceSurface.Click += new System.EventHandler(this.textBoxReferenceSurface_Click);
            this.textBoxReferenceSurface.TextChanged += new System.EventHandler(this.textBoxReferenceSurface_TextChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // labelHelpText
            // 
            resources.ApplyResources(this.labelHelpText, "labelHelpText");
            this.labelHelpText.BackColor = System.Drawing.SystemColors.Window;
            this.labelHelpText.ForeColor = System.Drawing.SystemColors.GrayText;
            this.labelHelpText.Name = "labelHelpText";
            // 
            // buttonToggleMore
            // 
            resources.ApplyResources(this.buttonToggleMore, "buttonToggleMore");
            this.buttonToggleMore.Name = "buttonToggleMore";
            this.buttonToggleMore.UseVisualStyleBackColor = true;
            this.buttonToggleMore.Click += new System.EventHandler(this.buttonToggleMore_Click);
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.numericTextBoxApproach, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.numericTextBoxDepart, 0, 0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // numericTextBoxApproach
            // 
            resources.ApplyResources(this.numericTextBoxApproach, "numericTextBoxApproach");
            this.numericTextBoxApproach.ErrorProviderControl = null;
            this.numericTextBoxApproach.MaxValue = 999999999D;
            this.numericTextBoxApproach.MinValue = 0D;
            this.numericTextBoxApproach.Name = "numericTextBoxApproach";
            this.numericTextBoxApproach.Quantity = BuiltinQuantity.Length;
            this.numericTextBoxApproach.ReadOnly = false;
            this.numericTextBoxApproach.ShowLabel = true;
            this.numericTextBoxApproach.StepSize = 1D;
            this.numericTextBoxApproach.UserEdited = false;
            this.numericTextBoxApproach.Value = 0D;
            this.numericTextBoxApproach.ValueChanged += new System.EventHandler(this.numericTextBoxApproach_ValueChanged);
            // 
            // numericTextBoxDepart
            // 
            resources.ApplyResources(this.numericTextBoxDepart, "numericTextBoxDepart");
            this.numericTextBoxDepart.ErrorProviderControl = null;
            this.numericTextBoxDepart.MaxValue = 999999999D;
            this.numericTextBoxDepart.MinValue = 0D;
            this.numericTextBoxDepart.Name = "numericTextBoxDepart";
            this.numericTextBoxDepart.Quantity = BuiltinQuantity.Length;
            this.numericTextBoxDepart.ReadOnly = false;
            this.numericTextBoxDepart.ShowLabel = true;
            this.numericTextBoxDepart.StepSize = 1D;
            this.numericTextBoxDepart.UserEdited = false;
            this.numericTextBoxDepart.Value = 0D;
            this.numericTextBoxDepart.ValueChanged += new System.EventHandler(this.numericTextBoxDepart_ValueChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.buttonToggleMore);
            this.panel1.Controls.Add(this.tableLayoutPanel4);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this.radioButtonLinear);
            this.flowLayoutPanel1.Controls.Add(this.radioButtonCircular);
            this.flowLayoutPanel1.Controls.Add(this.radioButtonConstant);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // radioButtonLinear
            // 
            resources.ApplyResources(this.radioButtonLinear, "radioButtonLinear");
            this.radioButtonLinear.Checked = true;
            this.radioButtonLinear.Name = "radioButtonLinear";
            this.radioButtonLinear.TabStop = true;
            this.radioButtonLinear.UseVisualStyleBackColor = true;
            this.radioButtonLinear.CheckedChanged += new System.EventHandler(this.radioButtonLinear_CheckedChanged);
            // 
            // radioButtonCircular
            // 
            resources.ApplyResources(this.radioButtonCircular, "radioButtonCircular");
            this.radioButtonCircular.Name = "radioButtonCircular";
            this.radioButtonCircular.TabStop = true;
            this.radioButtonCircular.UseVisualStyleBackColor = true;
            this.radioButtonCircular.CheckedChanged += new System.EventHandler(this.radioButtonCircular_CheckedChanged);
            // 
            // radioButtonConstant
            // 
            resources.ApplyResources(this.radioButtonConstant, "radioButtonConstant");
            this.radioButtonConstant.Name = "radioButtonConstant";
            this.radioButtonConstant.TabStop = true;
            this.radioButtonConstant.UseVisualStyleBackColor = true;
            this.radioButtonConstant.CheckedChanged += new System.EventHandler(this.radioButtonConstant_CheckedChanged);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.numericChoordDev2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.numericMinDist2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.numericMaxRadius2, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.SetColumnSpan(this.numericChoordDev2, 2);
            // 
            // numericChoordDev2
            // 
            resources.ApplyResources(this.numericChoordDev2, "numericChoordDev2");
            this.numericChoordDev2.ErrorProviderControl = null;
            this.numericChoordDev2.MaxValue = 1000000000D;
            this.numericChoordDev2.MinValue = 1E-05D;
            this.numericChoordDev2.Name = "numericChoordDev2";
            this.numericChoordDev2.Quantity = BuiltinQuantity.Length;
            this.numericChoordDev2.ReadOnly = false;
            this.numericChoordDev2.ShowLabel = true;
            this.numericChoordDev2.StepSize = 1D;
            this.numericChoordDev2.UserEdited = false;
            this.numericChoordDev2.Value = 0.005D;
            this.numericChoordDev2.ValueChanged += new System.EventHandler(this.numericChoordDev2_ValueChanged);
            // 
            // numericMinDist2
            // 
            resources.ApplyResources(this.numericMinDist2, "numericMinDist2");
            this.numericMinDist2.ErrorProviderControl = null;
            this.numericMinDist2.MaxValue = 1D;
            this.numericMinDist2.MinValue = 0.0001D;
            this.numericMinDist2.Name = "numericMinDist2";
            this.numericMinDist2.Quantity = BuiltinQuantity.Length;
            this.numericMinDist2.ReadOnly = false;
            this.numericMinDist2.ShowLabel = true;
            this.numericMinDist2.StepSize = 1D;
            this.numericMinDist2.UserEdited = false;
            this.numericMinDist2.Value = 0.003D;
            this.numericMinDist2.ValueChanged += new System.EventHandler(this.numericMinDist_ValueChanged);
            // 
            // numericMaxRadius2
            // 
            resources.ApplyResources(this.numericMaxRadius2, "numericMaxRadius2");
            this.numericMaxRadius2.ErrorProviderControl = null;
            this.numericMaxRadius2.MaxValue = 1000D;
            this.numericMaxRadius2.MinValue = 0D;
            this.numericMaxRadius2.Name = "numericMaxRadius2";
            this.numericMaxRadius2.Quantity = BuiltinQuantity.Length;
            this.numericMaxRadius2.ReadOnly = false;
            this.numericMaxRadius2.ShowLabel = true;
            this.numericMaxRadius2.StepSize = 1D;
            this.numericMaxRadius2.UserEdited = false;
            this.numericMaxRadius2.Value = 100D;
            this.numericMaxRadius2.ValueChanged += new System.EventHandler(this.numericRadius_ValueChanged);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.tableLayoutPanel1);
            this.groupBox1.Controls.Add(this.flowLayoutPanel1);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // AutoPath
            // 
            this.AppendSelectionNameToCaption = false;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelHelpText);
            this.Controls.Add(this.listBoxEdges);
            this.Controls.Add(this.panel6);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.panel1);
            this.Name = "AutoPath";
            this.NeedsSelection = true;
            this.ShowClearButton = true;
            this.ShowCloseButton = true;
            this.ShowCreateButton = true;
            this.panel6.ResumeLayout(false);
            this.panel6.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
