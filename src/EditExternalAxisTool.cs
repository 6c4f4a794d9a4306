/*
 * A RobotStudio tool control that shows and edits the six external axis values Eax_a to Eax_f of
 * the selected targets, and shows and jogs the mechanism joints mapped to those axes.
 * UpdateFilteredSelection turns the raw selection into robtargets and joint targets, including
 * those named by selected move instructions. Selection changes, Apply, Clear, target edits and
 * unit activation changes only set _needUpdateEaxControls. Application_Idle then rebuilds the
 * control in one pass: reset the slots, fill _arrayMechUnitInfo, write the numeric boxes, write
 * the joint boxes. Buttons find their slot from the last character of their name, so every such
 * control name must end in a digit from 1 to 6.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using ABB.Robotics.RobotStudio.UI;
using ABB.Robotics.RobotStudio.Diagnostics;
using ABB.Robotics.RobotStudio.Environment;
using RobotStudio.API.Internal;
using System.Threading.Tasks;

namespace ValleTia.ElementToolControls
{
    public class EditExternalAxisTool : ABB.Robotics.RobotStudio.Stations.Forms.ToolControlBase
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// 1-based slot of the axis being jogged, parsed from the button name by the MouseDown
        /// handlers and read by JogOneStep on each step.
        /// </summary>
        private int _nJogIndex;
        /// <summary>
        /// Sign of each jog step, -1 for the D buttons and +1 for the U buttons.
        /// </summary>
        private int _nDir;
        /// <summary>
        /// True while a D button is held; checked after the first awaited step so the timer is not
        /// started once the button is already up.
        /// </summary>
        private bool _bJogLeftDown;
        private Quantity _quantityAngle;
        private Quantity _quantityLength;
        /// <summary>
        /// Controller owning the task of the first filtered object, refreshed on every rebuild;
        /// JogConveyor looks up conveyor connections on it.
        /// </summary>
        private RsIrc5Controller _irc5ctrl;
        /// <summary>
        /// Dirty flag consumed by Application_Idle, so a burst of events causes a single rebuild.
        /// </summary>
        private bool _needUpdateEaxControls;
        /// <summary>
        /// When set, the next rebuild also records the original joint and eax values that Clear
        /// restores.
        /// </summary>
        private bool _needUpdateEaxControls_GetOriginalValues;

        /// <summary>
        /// State of one external axis slot: which unit and joint drive it, and its value in the
        /// targets.
        /// </summary>
        private struct EaxInfo
        {
            public ValueState ValState;
            public string MechUnitName;
            public Mechanism Mechanism;
            public int JointIndex;
            /// <summary>
            /// In degrees or millimetres, scaled from the SI joint value; only filled when original
            /// values are requested.
            /// </summary>
            public double OriginalJointValue;
            public double OriginalEaxValue;
            public double EaxValue;
            public JointType JointType;
            public bool IsConveyor;
        }

        /// <summary>
        /// Six slots, slot index = logical axis - 7, so Eax_a is slot 0 and Eax_f is slot 5.
        /// </summary>
        private EaxInfo[] _arrayMechUnitInfo;
        System.Windows.Forms.Button buttonD1;
        System.Windows.Forms.Button buttonU1;
        System.Windows.Forms.Label label1;
        System.Windows.Forms.Label label2;
        System.Windows.Forms.TextBox textBoxJ1;
        System.Windows.Forms.Button buttonR1;
        System.Windows.Forms.Button buttonL1;
        System.Windows.Forms.Button buttonR2;
        System.Windows.Forms.Button buttonL2;
        System.Windows.Forms.Button buttonU2;
        System.Windows.Forms.Button buttonD2;
        System.Windows.Forms.TextBox textBoxJ2;
        System.Windows.Forms.Button buttonR3;
        System.Windows.Forms.Button buttonL3;
        System.Windows.Forms.TextBox textBoxJ3;
        System.Windows.Forms.Button buttonU3;
        System.Windows.Forms.Button buttonD3;
        System.Windows.Forms.Button buttonR4;
        System.Windows.Forms.Button buttonL4;
        System.Windows.Forms.TextBox textBoxJ4;
        System.Windows.Forms.Button buttonU4;
        System.Windows.Forms.Button buttonD4;
        System.Windows.Forms.Button buttonR5;
        System.Windows.Forms.Button buttonL5;
        System.Windows.Forms.TextBox textBoxJ5;
        System.Windows.Forms.Button buttonU5;
        System.Windows.Forms.Button buttonD5;
        System.Windows.Forms.Button buttonR6;
        System.Windows.Forms.Button buttonL6;
        System.Windows.Forms.TextBox textBoxJ6;
        System.Windows.Forms.Button buttonU6;
        System.Windows.Forms.Button buttonD6;
        /// <summary>
        /// Fires every 50 ms while a jog button is held; each tick does one jog step.
        /// </summary>
        System.Windows.Forms.Timer timer1;
        System.Windows.Forms.ToolTip toolTip1;

        NumericTextBox numericTextBox1;
        NumericTextBox numericTextBox2;
        NumericTextBox numericTextBox3;
        NumericTextBox numericTextBox4;
        NumericTextBox numericTextBox5;
        NumericTextBox numericTextBox6;

        /// <summary>
        /// The code treats any value above UNDEF_LIMIT as undefined and shows UNDEF_STR for it;
        /// UNDEF is also the placeholder value of an unfilled slot.
        /// </summary>
        const double UNDEF = 9e9;
        const double UNDEF_LIMIT = 8.9e9;
        const string UNDEF_STR = "9E+9";

        /// <summary>
        /// Flag values combined with | in GetEaxValue and tested with &amp;, so a slot can be valid
        /// and ambiguous at once.
        /// </summary>
        private enum ValueState
        {
            invalid   = 1,    // Mechanical Unit not available within ToolControl
            valid     = 2,    // The respective eax value can be set/read
            undefined = 4,    // The respective eax value is not defined
            ambiguous = 8,    // (multi selection) The joint and eax values of the targets are ambiguous 
        };

        private RsTask m_SelObjectTask;
        /// <summary>
        /// Set only by UpdateFilteredSelection; it can hold null entries for instruction arguments
        /// that did not resolve to a target.
        /// </summary>
        private List<object> FilteredSelection { get; set; }
        /// <summary>
        /// Shown in an eax box when the selected targets disagree; SetExternalAxisValues leaves an
        /// axis untouched while its box still shows this text.
        /// </summary>
        private string ambiguous_STR = "......";

        /// <summary>
        /// Subscribes to static events here; Dispose removes each one, since a static event would
        /// otherwise keep the control alive.
        /// </summary>
        public EditExternalAxisTool()
        {
            InitializeComponent();

            this.ValidateNumericTextBoxes = false;

            // One slot per external axis; filled on the first rebuild.
            _arrayMechUnitInfo = new EaxInfo[6];

            // Register event handlers
            ProjectObject.ProjectObjectChanged += new ProjectObjectChangedEventHandler(ProjectObject_ProjectObjectChanged);

            _quantityAngle = Quantity.Angle;
            _quantityAngle.ActiveMeasuringUnitChanged += new EventHandler(Quantity_ActiveMeasuringUnitChanged);

            _quantityLength = Quantity.Length;
            _quantityLength.ActiveMeasuringUnitChanged += new EventHandler(Quantity_ActiveMeasuringUnitChanged);

            RsMechanicalUnit.ActivationModeChanged += RsMechanicalUnit_ActivationModeChanged;

            // The idle handler performs the deferred rebuild requested by the event handlers.
            ABB.Robotics.RobotStudio.Environment.UIEnvironment.Idle += new EventHandler(Application_Idle);
        }
        /// <summary>
        /// Rebuilds only when a handler has set the flag; both flags are cleared after the rebuild,
        /// so the next rebuild needs a new request.
        /// </summary>
        private void Application_Idle(object sender, EventArgs e)
        {
            if (!_needUpdateEaxControls) { return; }
            
            UpdateEaxControls();
            _needUpdateEaxControls = false;
            _needUpdateEaxControls_GetOriginalValues = false;
        }
        /// <summary>
        /// Removal with new delegate instances works because delegates compare equal by target and
        /// method.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                UIEnvironment.Idle -= new EventHandler(Application_Idle);

                // Unregister event handlers
                ProjectObject.ProjectObjectChanged -= new ProjectObjectChangedEventHandler(ProjectObject_ProjectObjectChanged);

                _quantityAngle.ActiveMeasuringUnitChanged -= new EventHandler(Quantity_ActiveMeasuringUnitChanged);
                _quantityLength.ActiveMeasuringUnitChanged -= new EventHandler(Quantity_ActiveMeasuringUnitChanged);

                RsMechanicalUnit.ActivationModeChanged -= RsMechanicalUnit_ActivationModeChanged;

                FilteredSelection.Clear();

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// True only when the base check passes, the filtered selection is non-empty and every
        /// entry has the same runtime type; one RsRobTarget plus one RsJointTarget gives false.
        /// </summary>
        protected override bool ValidateToolControl()
        {
            if (!base.ValidateToolControl() || FilteredSelection.Count == 0) return false;
            Type type = FilteredSelection.First()?.GetType();
            return FilteredSelection.All(s => s?.GetType() == type);
        }

        /// <summary>
        /// Designer setup: D buttons go to jogLeft, U buttons to jogRight, R buttons to arrowRight
        /// and L buttons to arrowLeft, and each handler reads the slot from the trailing digit of
        /// the sender's name.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditExternalAxisTool));
            this.buttonD1 = new System.Windows.Forms.Button();
            this.buttonU1 = new System.Windows.Forms.Button();
            this.textBoxJ1 = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonR1 = new System.Windows.Forms.Button();
            this.buttonL1 = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.buttonR2 = new System.Windows.Forms.Button();
            this.buttonL2 = new System.Windows.Forms.Button();
            this.textBoxJ2 = new System.Windows.Forms.TextBox();
            this.buttonU2 = new System.Windows.Forms.Button();
            this.buttonD2 = new System.Windows.Forms.Button();
            this.buttonR3 = new System.Windows.Forms.Button();
            this.buttonL3 = new System.Windows.Forms.Button();
            this.textBoxJ3 = new System.Windows.Forms.TextBox();
            this.buttonU3 = new System.Windows.Forms.Button();
            this.buttonD3 = new System.Windows.Forms.Button();
            this.buttonR4 = new System.Windows.Forms.Button();
            this.buttonL4 = new System.Windows.Forms.Button();
            this.textBoxJ4 = new System.Windows.Forms.TextBox();
            this.buttonU4 = new System.Windows.Forms.Button();
            this.buttonD4 = new System.Windows.Forms.Button();
            this.buttonR5 = new System.Windows.Forms.Button();
            this.buttonL5 = new System.Windows.Forms.Button();
            this.textBoxJ5 = new System.Windows.Forms.TextBox();
            this.buttonU5 = new System.Windows.Forms.Button();
            this.buttonD5 = new System.Windows.Forms.Button();
            this.buttonR6 = new System.Windows.Forms.Button();
            this.buttonL6 = new System.Windows.Forms.Button();
            this.textBoxJ6 = new System.Windows.Forms.TextBox();
            this.buttonU6 = new System.Windows.Forms.Button();
            this.buttonD6 = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.numericTextBox1 = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.numericTextBox2 = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.numericTextBox3 = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.numericTextBox4 = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.numericTextBox5 = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.numericTextBox6 = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.SuspendLayout();
            // 
            // buttonD1
            // 
            resources.ApplyResources(this.buttonD1, "buttonD1");
            this.buttonD1.Name = "buttonD1";
            this.buttonD1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.jogLeft_MouseDown);
            this.buttonD1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.jogLeft_MouseUp);
            // 
            // buttonU1
            // 
            resources.ApplyResources(this.buttonU1, "buttonU1");
            this.buttonU1.Name = "buttonU1";
            this.buttonU1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.jogRight_MouseDown);
            this.buttonU1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.jogRight_MouseUp);
            // 
            // textBoxJ1
            // 
            this.textBoxJ1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.textBoxJ1, "textBoxJ1");
            this.textBoxJ1.Name = "textBoxJ1";
            this.textBoxJ1.ReadOnly = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // buttonR1
            // 
            resources.ApplyResources(this.buttonR1, "buttonR1");
            this.buttonR1.Name = "buttonR1";
            this.buttonR1.Click += new System.EventHandler(this.arrowRight_Click);
            // 
            // buttonL1
            // 
            resources.ApplyResources(this.buttonL1, "buttonL1");
            this.buttonL1.Name = "buttonL1";
            this.buttonL1.Click += new System.EventHandler(this.arrowLeft_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // buttonR2
            // 
            resources.ApplyResources(this.buttonR2, "buttonR2");
            this.buttonR2.Name = "buttonR2";
            this.buttonR2.Click += new System.EventHandler(this.arrowRight_Click);
            // 
            // buttonL2
            // 
            resources.ApplyResources(this.buttonL2, "buttonL2");
            this.buttonL2.Name = "buttonL2";
            this.buttonL2.Click += new System.EventHandler(this.arrowLeft_Click);
            // 
            // textBoxJ2
            // 
            this.textBoxJ2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.textBoxJ2, "textBoxJ2");
            this.textBoxJ2.Name = "textBoxJ2";
            this.textBoxJ2.ReadOnly = true;
            // 
            // buttonU2
            // 
            resources.ApplyResources(this.buttonU2, "buttonU2");
            this.buttonU2.Name = "buttonU2";
            this.buttonU2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.jogRight_MouseDown);
            this.buttonU2.MouseUp += new System.Windows.Forms.MouseEventHandler(this.jogRight_MouseUp);
            // 
            // buttonD2
            // 
            resources.ApplyResources(this.buttonD2, "buttonD2");
            this.buttonD2.Name = "buttonD2";
            this.buttonD2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.jogLeft_MouseDown);
            this.buttonD2.MouseUp += new System.Windows.Forms.MouseEventHandler(this.jogLeft_MouseUp);
            // 
            // buttonR3
            // 
            resources.ApplyResources(this.buttonR3, "buttonR3");
            this.buttonR3.Name = "buttonR3";
            this.buttonR3.Click += new System.EventHandler(this.arrowRight_Click);
            // 
            // buttonL3
            // 
            resources.ApplyResources(this.buttonL3, "buttonL3");
            this.buttonL3.Name = "buttonL3";
            this.buttonL3.Click += new System.EventHandler(this.arrowLeft_Click);
            // 
            // textBoxJ3
            // 
            this.textBoxJ3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.textBoxJ3, "textBoxJ3");
            this.textBoxJ3.Name = "textBoxJ3";
            this.textBoxJ3.ReadOnly = true;
            // 
            // buttonU3
            // 
            resources.ApplyResources(this.buttonU3, "buttonU3");
            this.buttonU3.Name = "buttonU3";
            this.buttonU3.MouseDown += new System.Windows.Forms.MouseEventHandler(this.jogRight_MouseDown);
            this.buttonU3.MouseUp += new System.Windows.Forms.MouseEventHandler(this.jogRight_MouseUp);
            // 
            // buttonD3
            // 
            resources.ApplyResources(this.buttonD3, "buttonD3");
            this.buttonD3.Name = "buttonD3";
            this.buttonD3.MouseDown += new System.Windows.Forms.MouseEventHandler(this.jogLeft_MouseDown);
            this.buttonD3.MouseUp += new System.Windows.Forms.MouseEventHandler(this.jogLeft_MouseUp);
            // 
            // buttonR4
            // 
            resources.ApplyResources(this.buttonR4, "buttonR4");
            this.buttonR4.Name = "buttonR4";
            this.buttonR4.Click += new System.EventHandler(this.arrowRight_Click);
            // 
            // buttonL4
            // 
            resources.ApplyResources(this.buttonL4, "buttonL4");
            this.buttonL4.Name = "buttonL4";
            this.buttonL4.Click += new System.EventHandler(this.arrowLeft_Click);
            // 
            // textBoxJ4
            // 
            this.textBoxJ4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.textBoxJ4, "textBoxJ4");
            this.textBoxJ4.Name = "textBoxJ4";
            this.textBoxJ4.ReadOnly = true;
            // 
            // buttonU4
            // 
            resources.ApplyResources(this.buttonU4, "buttonU4");
            this.buttonU4.Name = "buttonU4";
            this.buttonU4.MouseDown += new System.Windows.Forms.MouseEventHandler(this.jogRight_MouseDown);
            this.buttonU4.MouseUp += new System.Windows.Forms.MouseEventHandler(this.jogRight_MouseUp);
            // 
            // buttonD4
            // 
            resources.ApplyResources(this.buttonD4, "buttonD4");
            this.buttonD4.Name = "buttonD4";
            this.buttonD4.MouseDown += new System.Windows.Forms.MouseEventHandler(this.jogLeft_MouseDown);
            this.buttonD4.MouseUp += new System.Windows.Forms.MouseEventHandler(this.jogLeft_MouseUp);
            // 
            // buttonR5
            // 
            resources.ApplyResources(this.buttonR5, "buttonR5");
            this.buttonR5.Name = "buttonR5";
            this.buttonR5.Click += new System.EventHandler(this.arrowRight_Click);

            // 
            // buttonL5
            // 
            resources.ApplyResources(this.buttonL5, "buttonL5");
            this.buttonL5.Name = "buttonL5";
            this.buttonL5.Click += new System.EventHandler(this.arrowLeft_Click);
            // 
            // textBoxJ5
            // 
            this.textBoxJ5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.textBoxJ5, "textBoxJ5");
            this.textBoxJ5.Name = "textBoxJ5";
            this.textBoxJ5.ReadOnly = true;
            // 
            // buttonU5
            // 
            resources.ApplyResources(this.buttonU5, "buttonU5");
            this.buttonU5.Name = "buttonU5";
            this.buttonU5.MouseDown += new System.Windows.Forms.MouseEventHandler(this.jogRight_MouseDown);
            this.buttonU5.MouseUp += new System.Windows.Forms.MouseEventHandler(this.jogRight_MouseUp);
            // 
            // buttonD5
            // 
            resources.ApplyResources(this.buttonD5, "buttonD5");
            this.buttonD5.Name = "buttonD5";
            this.buttonD5.MouseDown += new System.Windows.Forms.MouseEventHandler(this.jogLeft_MouseDown);
            this.buttonD5.MouseUp += new System.Windows.Forms.MouseEventHandler(this.jogLeft_MouseUp);
            // 
            // buttonR6
            // 
            resources.ApplyResources(this.buttonR6, "buttonR6");
            this.buttonR6.Name = "buttonR6";
            this.buttonR6.Click += new System.EventHandler(this.arrowRight_Click);
            // 
            // buttonL6
            // 
            resources.ApplyResources(this.buttonL6, "buttonL6");
            this.buttonL6.Name = "buttonL6";
            this.buttonL6.Click += new System.EventHandler(this.arrowLeft_Click);
            // 
            // textBoxJ6
            // 
            this.textBoxJ6.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.textBoxJ6, "textBoxJ6");
            this.textBoxJ6.Name = "textBoxJ6";
            this.textBoxJ6.ReadOnly = true;
            // 
            // buttonU6
            // 
            resources.ApplyResources(this.buttonU6, "buttonU6");
            this.buttonU6.Name = "buttonU6";
            this.buttonU6.MouseDown += new System.Windows.Forms.MouseEventHandler(this.jogRight_MouseDown);
            this.buttonU6.MouseUp += new System.Windows.Forms.MouseEventHandler(this.jogRight_MouseUp);
            // 
            // buttonD6
            // 
            resources.ApplyResources(this.buttonD6, "buttonD6");
            this.buttonD6.Name = "buttonD6";
            this.buttonD6.MouseDown += new System.Windows.Forms.MouseEventHandler(this.jogLeft_MouseDown);
            this.buttonD6.MouseUp += new System.Windows.Forms.MouseEventHandler(this.jogLeft_MouseUp);
            // 
            // timer1
            // 
            this.timer1.Interval = 50;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // numericTextBox1
            // 
            resources.ApplyResources(this.numericTextBox1, "numericTextBox1");
            this.numericTextBox1.CausesValidation = false;
            this.numericTextBox1.ErrorProviderControl = null;
            this.numericTextBox1.MaxValue = 1E+09D;
            this.numericTextBox1.MinValue = -1E+09D;
            this.numericTextBox1.Name = "numericTextBox1";
            this.numericTextBox1.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.None;
            this.numericTextBox1.ReadOnly = false;
            this.numericTextBox1.ShowLabel = false;
            this.numericTextBox1.StepSize = 1D;
            this.numericTextBox1.UserEdited = false;
            this.numericTextBox1.Value = 0D;
            // 
            // numericTextBox2
            // 
            resources.ApplyResources(this.numericTextBox2, "numericTextBox2");
            this.numericTextBox2.CausesValidation = false;
            this.numericTextBox2.ErrorProviderControl = null;
            this.numericTextBox2.MaxValue = 1E+09D;
            this.numericTextBox2.MinValue = -1E+09D;
            this.numericTextBox2.Name = "numericTextBox2";
            this.numericTextBox2.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.None;
            this.numericTextBox2.ReadOnly = false;
            this.numericTextBox2.ShowLabel = false;
            this.numericTextBox2.StepSize = 1D;
            this.numericTextBox2.UserEdited = false;
            this.numericTextBox2.Value = 0D;
            // 
            // numericTextBox3
            // 
            resources.ApplyResources(this.numericTextBox3, "numericTextBox3");
            this.numericTextBox3.CausesValidation = false;
            this.numericTextBox3.ErrorProviderControl = null;
            this.numericTextBox3.MaxValue = 1E+09D;
            this.numericTextBox3.MinValue = -1E+09D;
            this.numericTextBox3.Name = "numericTextBox3";
            this.numericTextBox3.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.None;
            this.numericTextBox3.ReadOnly = false;
            this.numericTextBox3.ShowLabel = false;
            this.numericTextBox3.StepSize = 1D;
            this.numericTextBox3.UserEdited = false;
            this.numericTextBox3.Value = 0D;
            // 
            // numericTextBox4
            // 
            resources.ApplyResources(this.numericTextBox4, "numericTextBox4");
            this.numericTextBox4.CausesValidation = false;
            this.numericTextBox4.ErrorProviderControl = null;
            this.numericTextBox4.MaxValue = 1E+09D;
            this.numericTextBox4.MinValue = -1E+09D;
            this.numericTextBox4.Name = "numericTextBox4";
            this.numericTextBox4.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.None;
            this.numericTextBox4.ReadOnly = false;
            this.numericTextBox4.ShowLabel = false;
            this.numericTextBox4.StepSize = 1D;
            this.numericTextBox4.UserEdited = false;
            this.numericTextBox4.Value = 0D;
            // 
            // numericTextBox5
            // 
            resources.ApplyResources(this.numericTextBox5, "numericTextBox5");
            this.numericTextBox5.CausesValidation = false;
            this.numericTextBox5.ErrorProviderControl = null;
            this.numericTextBox5.MaxValue = 1E+09D;
            this.numericTextBox5.MinValue = -1E+09D;
            this.numericTextBox5.Name = "numericTextBox5";
            this.numericTextBox5.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.None;
            this.numericTextBox5.ReadOnly = false;
            this.numericTextBox5.ShowLabel = false;
            this.numericTextBox5.StepSize = 1D;
            this.numericTextBox5.UserEdited = false;
            this.numericTextBox5.Value = 0D;
            // 
            // numericTextBox6
            // 
            resources.ApplyResources(this.numericTextBox6, "numericTextBox6");
            this.numericTextBox6.CausesValidation = false;
            this.numericTextBox6.ErrorProviderControl = null;
            this.numericTextBox6.MaxValue = 1E+09D;
            this.numericTextBox6.MinValue = -1E+09D;
            this.numericTextBox6.Name = "numericTextBox6";
            this.numericTextBox6.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.None;
            this.numericTextBox6.ReadOnly = false;
            this.numericTextBox6.ShowLabel = false;
            this.numericTextBox6.StepSize = 1D;
            this.numericTextBox6.UserEdited = false;
            this.numericTextBox6.Value = 0D;
            // 
            // EditExternalAxisTool
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.numericTextBox6);
            this.Controls.Add(this.numericTextBox5);
            this.Controls.Add(this.numericTextBox4);
            this.Controls.Add(this.numericTextBox3);
            this.Controls.Add(this.numericTextBox2);
            this.Controls.Add(this.numericTextBox1);
            this.Controls.Add(this.buttonR6);
            this.Controls.Add(this.buttonL6);
            this.Controls.Add(this.textBoxJ6);
            this.Controls.Add(this.buttonU6);
            this.Controls.Add(this.buttonD6);
            this.Controls.Add(this.buttonR5);
            this.Controls.Add(this.buttonL5);
            this.Controls.Add(this.textBoxJ5);
            this.Controls.Add(this.buttonU5);
            this.Controls.Add(this.buttonD5);
            this.Controls.Add(this.buttonR4);
            this.Controls.Add(this.buttonL4);
            this.Controls.Add(this.textBoxJ4);
            this.Controls.Add(this.buttonU4);
            this.Controls.Add(this.buttonD4);
            this.Controls.Add(this.buttonR3);
            this.Controls.Add(this.buttonL3);
            this.Controls.Add(this.textBoxJ3);
            this.Controls.Add(this.buttonU3);
            this.Controls.Add(this.buttonD3);
            this.Controls.Add(this.buttonR2);
            this.Controls.Add(this.buttonL2);
            this.Controls.Add(this.textBoxJ2);
            this.Controls.Add(this.buttonU2);
            this.Controls.Add(this.buttonD2);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.buttonR1);
            this.Controls.Add(this.buttonL1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBoxJ1);
            this.Controls.Add(this.buttonU1);
            this.Controls.Add(this.buttonD1);
            this.Name = "EditExternalAxisTool";
            this.NeedsSelection = true;
            this.ShowApplyButton = true;
            this.ShowClearButton = true;
            this.ShowCloseButton = true;
            this.Apply += new System.EventHandler(this.EditExternalAxisTool_Apply);
            this.Clear += new System.EventHandler(this.EditExternalAxisTool_Clear);
            this.SelectionChanged += new System.EventHandler(this.EditExternalAxisTool_SelectionChanged);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Writes the six numeric box values into the external axes of every filtered target, so
        /// several targets can be edited at once.
        /// </summary>
        private void SetExternalAxisValues()
        {
            foreach (object selection in FilteredSelection)
            {
                // Each target starts from its own values: a box that still shows ambiguous_STR was
                // not edited and keeps them, the other boxes are written to every target.
                ExternalAxisValues eax = (selection as RsRobTarget)?.GetExternalAxes(false) ?? (selection as RsJointTarget)?.GetExternalAxes(false) ?? new ExternalAxisValues();
                if (numericTextBox1.InnerTextBox.Text != ambiguous_STR) eax.Eax_a = numericTextBox1.Value;
                if (numericTextBox2.InnerTextBox.Text != ambiguous_STR) eax.Eax_b = numericTextBox2.Value;
                if (numericTextBox3.InnerTextBox.Text != ambiguous_STR) eax.Eax_c = numericTextBox3.Value;
                if (numericTextBox4.InnerTextBox.Text != ambiguous_STR) eax.Eax_d = numericTextBox4.Value;
                if (numericTextBox5.InnerTextBox.Text != ambiguous_STR) eax.Eax_e = numericTextBox5.Value;
                if (numericTextBox6.InnerTextBox.Text != ambiguous_STR) eax.Eax_f = numericTextBox6.Value;

                // Only robtargets and joint targets are written back; a null entry passes both
                // as-casts, gets a fresh value set and is never written.
                if (selection is RsRobTarget)
                {
                    ((RsRobTarget)selection).SetExternalAxes(eax, false);
                }
                else if (selection is RsJointTarget)
                {
                    ((RsJointTarget)selection).SetExternalAxes(eax, false);
                }
            }



        }

        /// <summary>
        /// First seeds every slot with the targets' value for logical axis i + 7 and no mechanism,
        /// then overwrites the slots of active units in the shown task with their joint data.
        /// bGetOriginalValues also records the current joint and eax values for Clear.
        /// </summary>
        private void UpdateMechanicalUnitInfo(bool bGetOriginalValues)
        {
            _irc5ctrl = GetController();
            if (_irc5ctrl == null)
            {
                // No controller means the first entry is not directly under a task; the control is
                // disabled and EnableControls is skipped, so the slots keep the values
                // ResetMechUnitInfo gave them.
                base.Enabled = false;
                return;
            }


            for (int i = 0; i < 6; i++)
            {
                EaxInfo ei;
                ei = new EaxInfo();

                ei.MechUnitName = string.Empty;
                ei.Mechanism = null;
                ei.JointIndex = 0;
                ei.JointType = JointType.Undefined;
                // i + 1 + 6 maps slot 0..5 to logical axes 7..12, the same numbering GetEaxValue
                // uses.
                ei.ValState = GetEaxValue(i + 1 + 6, out ei.EaxValue);

                this._arrayMechUnitInfo[i] = ei;
            }


            foreach (RsMechanicalUnit mu in _irc5ctrl.MechanicalUnits)
            {
                // Check available mechanical units of controller (whether activated and within task of first selected object)
                if (mu.ActivationMode == MechanicalUnitActivationMode.Active && IsInShownTask(mu))
                {
                    double[] jointValues = null;
                    int[] activeJoints = null;
                    int[] logicalAxes = null;
                    int[] mechJointIdx = null;
                    JointType[] jointTypes = null;

                    // A conveyor has no mechanism, so it is modelled as one linear joint with
                    // active joint 1, mechanism joint index 0 and joint value 0; other units
                    // without a mechanism are skipped.
                    if (mu.Mechanism == null)
                    {
                        if (!mu.IsConveyor()) { continue; }
                        // Synthesize "dummy" mechanism with one joint
                        jointValues = new double[1];
                        activeJoints = new int[1] { 1 };
                        logicalAxes = mu.GetLogicalAxis();
                        mechJointIdx = new int[1];
                        jointTypes = new JointType[1] { JointType.Linear };
                    }
                    else
                    {
                        jointValues = mu.Mechanism.GetJointValues();
                        activeJoints = mu.Mechanism.GetActiveJoints();
                        logicalAxes = mu.GetLogicalAxis();
                        mechJointIdx = mu.GetMechanismJointIndex();
                        jointTypes = mu.Mechanism.GetJointTypes();
                    }

                    // jointnr walks the logical axes and k advances only when activeJoints[k]
                    // equals jointnr + 1, so inactive joints are skipped. With activeJoints {1,3}
                    // and logicalAxes {7,8,9}, axes 7 and 9 are used and axis 8 is dropped.
                    // jointValues and jointTypes are indexed by k.
                    for (int k = 0, jointnr = 0; jointnr < logicalAxes.Length && k < activeJoints.Length; jointnr++)
                    {
                        EaxInfo ei;
                        ei = new EaxInfo();

                        ei.MechUnitName = mu.Name;
                        ei.Mechanism = mu.Mechanism;
                        ei.JointIndex = mechJointIdx[jointnr];
                        ei.IsConveyor = mu.IsConveyor();


                        if (activeJoints[k] == jointnr + 1)
                        {
                            ei.JointType = jointTypes[k];

                            if (bGetOriginalValues)
                            {
                                // SI to display units: radians to degrees, or metres to
                                // millimetres for linear joints, so 0.5 m becomes 500.
                                double scfTrans = 180.0 / Math.PI;
                                if (ei.JointType == JointType.Linear)
                                {
                                    scfTrans = 1000;        // m -> mm
                                }
                                ei.OriginalJointValue = scfTrans * jointValues[k];
                            }

                            ei.ValState = GetEaxValue(logicalAxes[jointnr], out ei.EaxValue);
                            if (bGetOriginalValues)
                            {
                                ei.OriginalEaxValue = ei.EaxValue;
                            }

                            // Fill array with external axes only
                            if (logicalAxes[jointnr] >= 7 && logicalAxes[jointnr] <= 12)
                            {
                                this._arrayMechUnitInfo[logicalAxes[jointnr] - 7] = ei;
                            }

                            k++;
                        }
                    }
                }
            }

            // Runs after every slot is final, because enabling depends on each slot's state and
            // mechanism.
            EnableControls();
        }

        /// <summary>
        /// With one task every unit qualifies. With several, a unit qualifies when it is the only
        /// unit of its task, or when its task is the task of the first selected object.
        /// </summary>
        private bool IsInShownTask(RsMechanicalUnit mu)
        {
            if (_irc5ctrl.Tasks.Count > 1)
            {
                // A unit without a mechanism, such as a conveyor, is excluded when there are several
                // tasks, because the task lookup below needs mu.Mechanism.
                if (mu.Mechanism == null) { return false; }
                RsMechanicalUnit[] unitsOfTask = RsIrc5Controller.FindMechanicalUnitsByTask(mu.Mechanism.Task);

                if (unitsOfTask.Length == 1) { return true; }
                else if (unitsOfTask.Length > 1)
                {
                    if (m_SelObjectTask == mu.Mechanism.Task)
                    {
                        return true;
                    }
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Enables the whole control only when all entries share one type. Each button, text box
        /// and numeric box is enabled when its slot is valid and has a mechanism or is a conveyor.
        /// Labels are not matched, so their names need no trailing digit.
        /// </summary>
        private void EnableControls()
        {
            Type type = FilteredSelection.First().GetType();
            base.Enabled = FilteredSelection.All(s => s?.GetType() == type);
            foreach (System.Windows.Forms.Control ctl in base.Controls)
            {
                if (ctl is System.Windows.Forms.Button
                    || ctl is System.Windows.Forms.TextBox
                    || ctl is NumericTextBox)
                {
                    // The trailing digit 1..6 picks the slot; a new matched control whose name
                    // lacks one would make Convert.ToInt32 throw.
                    int nIndex = Convert.ToInt32(ctl.Name[ctl.Name.Length - 1].ToString());
                    EaxInfo ei = _arrayMechUnitInfo[nIndex - 1];

                    // Tests only the valid bit, so a valid slot that is also ambiguous stays
                    // enabled.
                    bool enabled = (ei.ValState & ValueState.valid) > 0 && (ei.Mechanism != null || ei.IsConveyor);

                    if (ctl.Enabled != enabled)
                    {
                        ctl.Enabled = enabled;
                    }
                }
            }
        }

        /// <summary>
        /// Follows target -&gt; task -&gt; controller from the first entry; null when that entry is
        /// null or its parent is not a task.
        /// </summary>
        private RsIrc5Controller GetController()
        {
            ProjectObject firstSelected = FilteredSelection.FirstOrDefault() as ProjectObject;
            if (firstSelected != null)
            {
                RsTask t = firstSelected.Parent as RsTask;
                if (t != null) { return t.Parent as RsIrc5Controller; }
            }
            return null;
        }

        /// <summary>
        /// Clears every TextBox child and marks all six slots invalid with UNDEF, so slots of units
        /// that are no longer shown do not keep stale data.
        /// </summary>
        private void ResetMechUnitInfo()
        {
            foreach (Control ctl in base.Controls)
            {
                if (ctl is System.Windows.Forms.TextBox) { ((System.Windows.Forms.TextBox)ctl).Clear(); }
            }

            for (int i = 0; i < 6; i++)
            {
                EaxInfo ei;
                ei = new EaxInfo();

                ei.ValState = ValueState.invalid;
                ei.MechUnitName = "";
                ei.Mechanism = null;
                ei.JointIndex = -1;
                ei.OriginalJointValue = 0;
                ei.EaxValue = UNDEF;

                this._arrayMechUnitInfo[i] = ei;
            }
        }

        /// <summary>
        /// Reads one logical axis from every entry and ORs the per-entry states. Each value is
        /// compared with the one before it, and a difference above 1E-3 adds ambiguous and stops.
        /// With 100, 100, 101 the third entry makes it ambiguous and eaxVal holds 101.
        /// </summary>
        private ValueState GetEaxValue(int index, out double eaxVal)
        {
            eaxVal = UNDEF;
            // Empty selection or any null entry gives invalid with eaxVal UNDEF.
            if (FilteredSelection.Count == 0 || FilteredSelection.Any(s => s == null)) { return ValueState.invalid; }

            double lastEaxValue = UNDEF;
            bool first = true;
            // The default enum value is 0, which has no flag set.
            ValueState eaxValState = new ValueState();
            foreach (object selection in FilteredSelection)
            {
                if (selection is RsRobTarget)
                {
                    eaxValState |= GetEaxValue(((RsRobTarget)selection).GetExternalAxes(false), index, out eaxVal);
                }
                else if (selection is RsJointTarget)
                {
                    eaxValState |= GetEaxValue(((RsJointTarget)selection).GetExternalAxes(false), index, out eaxVal);
                }

                if (first) { lastEaxValue = eaxVal; }
                first = false;
                if (Math.Abs(eaxVal - lastEaxValue) > 1E-3)
                {
                    eaxValState |= ValueState.ambiguous;
                    return eaxValState;
                }
                lastEaxValue = eaxVal;
            }
            return eaxValState;
        }

        /// <summary>
        /// Maps logical axes 7..12 to Eax_a..Eax_f; any other index gives undefined and UNDEF.
        /// </summary>
        private ValueState GetEaxValue(ExternalAxisValues eax, int index, out double eaxVal)
        {
            eaxVal = UNDEF;
            switch (index)
            {
                case 7:
                    eaxVal = eax.Eax_a;
                    break;
                case 8:
                    eaxVal = eax.Eax_b;
                    break;
                case 9:
                    eaxVal = eax.Eax_c;
                    break;
                case 10:
                    eaxVal = eax.Eax_d;
                    break;
                case 11:
                    eaxVal = eax.Eax_e;
                    break;
                case 12:
                    eaxVal = eax.Eax_f;
                    break;
                default:
                    return ValueState.undefined;
            }
            return ValueState.valid;
        }

        /// <summary>
        /// Writes each slot into its numeric box. Ambiguous shows ambiguous_STR and leaves Value
        /// unchanged, undefined or above-limit values show UNDEF_STR, anything else shows the
        /// number. A box is read-only unless the slot is valid.
        /// </summary>
        private void SetEaxValues()
        {
            Boolean enabled = false;
            string strOut = null;


            for (int i = 0; i < 6; i++)
            {
                double? eaxVal = null;
                EaxInfo ei = this._arrayMechUnitInfo[i];

                ValueState vs = ei.ValState;
                enabled = (vs & ValueState.valid) == ValueState.valid;

                // Ambiguous is checked first, so a valid and ambiguous slot still shows the
                // placeholder that SetExternalAxisValues relies on to skip it.
                if ((vs & ValueState.ambiguous) > 0)
                {
                    strOut = ambiguous_STR;
                }
                else if ((vs & ValueState.undefined) > 0)
                {
                    strOut = UNDEF_STR;
                    eaxVal = UNDEF;
                }
                else if (ei.EaxValue > UNDEF_LIMIT)
                {
                    strOut = UNDEF_STR;
                    eaxVal = UNDEF;
                }
                else
                {
                    eaxVal = ei.EaxValue;
                    strOut = eaxVal.ToString();
                }

                NumericTextBox ntb = null;
                string axisLabel = "";
                if (i == 0)
                {
                    ntb = numericTextBox1;
                    axisLabel = "Eax_a: ";
                }
                if (i == 1)
                {
                    ntb = numericTextBox2;
                    axisLabel = "Eax_b: ";
                }
                if (i == 2)
                {
                    ntb = numericTextBox3;
                    axisLabel = "Eax_c: ";
                }
                if (i == 3)
                {
                    ntb = numericTextBox4;
                    axisLabel = "Eax_d: ";
                }
                if (i == 4)
                {
                    ntb = numericTextBox5;
                    axisLabel = "Eax_e: ";
                }
                if (i == 5)
                {
                    ntb = numericTextBox6;
                    axisLabel = "Eax_f: ";
                }

                if (ntb != null)
                {
                    ntb.ReadOnly = !enabled;

                    if (eaxVal.HasValue)
                    {
                        ntb.Value = eaxVal.Value;
                    }

                    if (strOut != null)
                    {
                        // Set after Value so the chosen string, including a placeholder, replaces
                        // whatever text setting Value produced.
                        ntb.InnerTextBox.Text = strOut;
                    }
                    // The tooltip names the axis letter, the unit name and mm or deg, matching the
                    // scaling used when the value was captured.
                    string unitStr = (ei.JointType == JointType.Linear) ? " (mm)" : " (deg)";
                    toolTip1.SetToolTip(ntb, axisLabel + ei.MechUnitName + unitStr);
                }
            }
        }

        /// <summary>
        /// Fills the read-only joint boxes for slots that have a mechanism or a conveyor. It uses
        /// either the recorded originals or the live joint values, and shows the arm angle instead
        /// for a multi-axis robot when every entry is a robtarget.
        /// </summary>
        private void SetJointValues(Boolean bUseOriginal)
        {
            string strOut = "";
            for (int i = 0; i < 6; i++)
            {
                EaxInfo ei = this._arrayMechUnitInfo[i];
                if (ei.Mechanism != null || ei.IsConveyor)
                {
                    MeasuringUnit unit = Quantity.Angle.ActiveMeasuringUnit;
                    // Linear joints switch to the length unit but keep the angle unit's decimal
                    // count; rotational joints use two decimals.
                    int digitsAfterComma = unit.DisplayDecimals;

                    if (ei.JointType == JointType.Linear)
                    {
                        unit = Quantity.Length.ActiveMeasuringUnit;
                    }
                    else
                    {
                        digitsAfterComma = 2;
                    }

                    if (bUseOriginal)
                    {
                        // The original value is stored in deg or mm: it goes back to SI for the unit.
                        strOut = ((ei.ValState & ValueState.valid) > 0) ? unit.ConvertFromSIToDisplayString(ei.OriginalJointValue / (ei.JointType == JointType.Linear ? 1000 : 180.0 / Math.PI), digitsAfterComma) : "";
                    }
                    else
                    {
                        // A conveyor has no live joint array, so it reads as a single 0; an index
                        // past the array leaves that box untouched.
                        double[] jointValues = (ei.Mechanism != null) ? ei.Mechanism.GetJointValues() : new double[1];
                        if (ei.JointIndex >= jointValues.Length) { continue; }

                        strOut = ((ei.ValState & ValueState.valid) > 0) ? unit.ConvertFromSIToDisplayString(jointValues[ei.JointIndex], digitsAfterComma) : "";

                        // Determine arm angle for seven-axis robots
                        if (ei.Mechanism != null && ei.Mechanism.MultiAxisRobot)
                        {
                            // The box stays empty when the arm plane data cannot be read.
                            if (FilteredSelection.All(t => t is RsRobTarget))
                            {
                                strOut = "";
                                Matrix4 baseToArmFrame = new Matrix4();
                                Matrix4 baseToTCP = new Matrix4();
                                double armAngle = 0;
                                double armOffset = 0;
                                int turns = 0;

                                if (ControllerHelper.GetArmPlaneInfo(ei.Mechanism, out baseToArmFrame, out baseToTCP,
                                        out armAngle, out armOffset, out turns))
                                {
                                    strOut = ((ei.ValState & ValueState.valid) > 0) ? unit.ConvertFromSIToDisplayString(armAngle, digitsAfterComma) : "";
                                }
                            }
                        }
                    }
                    System.Windows.Forms.TextBox textBox = null;
                    if (i == 0) { textBox = textBoxJ1; }
                    if (i == 1) { textBox = textBoxJ2; }
                    if (i == 2) { textBox = textBoxJ3; }
                    if (i == 3) { textBox = textBoxJ4; }
                    if (i == 4) { textBox = textBoxJ5; }
                    if (i == 5) { textBox = textBoxJ6; }

                    textBox.Text = strOut;
                    // The tooltip shows the mechanism joint as 1-based, JointIndex + 1.
                    string tooltipText = ((ei.Mechanism != null) ? ei.Mechanism.Name : "") + " J" + (ei.JointIndex + 1).ToString();
                    toolTip1.SetToolTip(textBox, tooltipText);

                    toolTip1.ShowAlways = true;     // fix bug of visibility of toolTip within this control
                }
            }
        }

        /// <summary>
        /// Moves the jogged slot by one step of _nDir * pi/180 in SI units: one degree for a
        /// rotational joint, about 0.0175 m for a linear one. A multi-axis robot with only
        /// robtargets selected steps its arm angle instead, and a conveyor is jogged by _nDir *
        /// 0.1. Returns whether the move was applied.
        /// </summary>
        private async Task<bool> JogOneStep()
        {
            EaxInfo ei = _arrayMechUnitInfo[_nJogIndex - 1];
            double[] jv = ei.Mechanism != null ? ei.Mechanism.GetJointValues() : new double[1];

            if (ei.Mechanism != null && ei.Mechanism.MultiAxisRobot)
            {
                if (FilteredSelection.All(t => t is RsRobTarget))
                {
                    Matrix4 baseToArmFrame = new Matrix4();
                    Matrix4 baseToTCP = new Matrix4();
                    double armAngle = 0;
                    double armOffset = 0;
                    int turns = 0;

                    if (ControllerHelper.GetArmPlaneInfo(ei.Mechanism, out baseToArmFrame, out baseToTCP,
                            out armAngle, out armOffset, out turns))
                    {
                        armAngle += _nDir * Math.PI / 180.0;
                        return JogMultiAxisArm(ei.Mechanism, jv, armAngle);
                    }
                    else { return false; }
                }
            }

            // Changes only the one joint; the other joint values are written back unchanged.
            jv[ei.JointIndex] = jv[ei.JointIndex] + _nDir * Math.PI / 180.0;
            if (ei.Mechanism != null)
            {
                return await ei.Mechanism.SetJointValuesAsync(jv, false);
            }
            else if (ei.IsConveyor)
            {
                return await JogConveyor(ei.MechUnitName, _nDir * 0.1);
            }
            return false;
        }

        /// <summary>
        /// Moves the slot's joint, or the arm angle for a multi-axis robot with only robtargets
        /// selected, to the absolute SI value val. Any exception gives false.
        /// </summary>
        private Boolean JogMechanism(int index, double val)
        {
            EaxInfo ei = _arrayMechUnitInfo[index - 1];
            if (ei.Mechanism == null) { return false; }

            try
            {
                double[] jv = ei.Mechanism.GetJointValues();
                if (ei.Mechanism.MultiAxisRobot)
                {
                    if (FilteredSelection.All(t => t is RsRobTarget))
                    {
                        return JogMultiAxisArm(ei.Mechanism, jv, val);
                    }
                }
                jv[ei.JointIndex] = val;
                return ei.Mechanism.SetJointValues(jv, false);
            }
            catch
            {
                return false;
            }
        }



        /// <summary>
        /// Finds the conveyor through its connection on _irc5ctrl, returning false when either is
        /// missing. A failed jog is logged once and still returns true.
        /// </summary>
        private async Task<bool> JogConveyor(string mechUnitName, double val)
        {
            ConveyorConnection connection = ApiServices.Conveyor.GetConnection(_irc5ctrl, mechUnitName);
            if (connection == null) { return false; }
            Conveyor conveyor = connection.Parent as Conveyor;
            if (conveyor == null) { return false; }

            try
            {
                await conveyor.Layout.JogConveyor(val);
            }
            catch (Exception e1)
            {
                ApplicationLogger.LogExceptionOnce(e1, true);
            }
            return true;
        }

        /// <summary>
        /// Opens an undo step and does one step at once, then repeats on each timer tick;
        /// jogLeft_MouseUp closes the undo step. On failure the step is cancelled with the backup
        /// restored.
        /// </summary>
        private async void jogLeft_MouseDown(object sender, MouseEventArgs e)
        {
            _nDir = -1;

            string buttonName = ((System.Windows.Forms.Button)sender).Name;
            _nJogIndex =
                   Convert.ToInt32(buttonName[buttonName.Length - 1].ToString());

            // An out-of-range index returns before any undo step or timer start.
            if (_nJogIndex < 1 || _nJogIndex > 6) { return; }

            Project.UndoContext.BeginUndoStep(ElementToolControl.UNDOSTEP_JOGEAX);
            _bJogLeftDown = true;
            try
            {
                await JogOneStep();
                // The button may have been released while the first step was pending.
                if (_bJogLeftDown) timer1.Start();
            }
            catch (Exception exc1)
            {
                timer1.Stop();
                Project.UndoContext.CancelUndoStep(CancelUndoStepType.RestoreBackup);
                ABB.Robotics.RobotStudio.Diagnostics.ApplicationLogger.LogException(exc1);
            }
        }

        private void jogLeft_MouseUp(object sender, MouseEventArgs e)
        {
            _bJogLeftDown = false;
            timer1.Stop();
            Project.UndoContext.EndUndoStep();
        }

        /// <summary>
        /// Unlike the D buttons, no immediate step is taken; the first move comes with the first
        /// tick, 50 ms later.
        /// </summary>
        private void jogRight_MouseDown(object sender, MouseEventArgs e)
        {
            _nDir = +1;

            string buttonName = ((System.Windows.Forms.Button)sender).Name;
            _nJogIndex =
                   Convert.ToInt32(buttonName[buttonName.Length - 1].ToString());

            if (_nJogIndex < 1 || _nJogIndex > 6) { return; }

            Project.UndoContext.BeginUndoStep(ElementToolControl.UNDOSTEP_JOGEAX);
            timer1.Start();
        }

        private void jogRight_MouseUp(object sender, MouseEventArgs e)
        {
            timer1.Stop();
            Project.UndoContext.EndUndoStep();
        }

        /// <summary>
        /// Copies the displayed joint value into the slot's eax box: the text is parsed to SI with
        /// the active unit, then scaled to degrees or millimetres. With a millimetre display, "500"
        /// becomes 0.5 m and then 500.
        /// </summary>
        private void arrowRight_Click(object sender, EventArgs e)
        {
            string buttonName = ((System.Windows.Forms.Button)sender).Name;
            int index = Convert.ToInt32(buttonName[buttonName.Length - 1].ToString());
            if (index < 1 || index > 6) { return; }

            EaxInfo ei = this._arrayMechUnitInfo[index - 1];
            MeasuringUnit unit = Quantity.Angle.ActiveMeasuringUnit;
            double scfTrans = 180.0 / Math.PI;

            if (ei.JointType == JointType.Linear)
            {
                unit = Quantity.Length.ActiveMeasuringUnit;
                scfTrans = 1000;
            }

            if (index == 1) numericTextBox1.Value = scfTrans * unit.ConvertToSIFromDisplayString(textBoxJ1.Text);
            if (index == 2) numericTextBox2.Value = scfTrans * unit.ConvertToSIFromDisplayString(textBoxJ2.Text);
            if (index == 3) numericTextBox3.Value = scfTrans * unit.ConvertToSIFromDisplayString(textBoxJ3.Text);
            if (index == 4) numericTextBox4.Value = scfTrans * unit.ConvertToSIFromDisplayString(textBoxJ4.Text);
            if (index == 5) numericTextBox5.Value = scfTrans * unit.ConvertToSIFromDisplayString(textBoxJ5.Text);
            if (index == 6) numericTextBox6.Value = scfTrans * unit.ConvertToSIFromDisplayString(textBoxJ6.Text);
        }

        /// <summary>
        /// Moves the joint to the eax box value, converting degrees to radians or millimetres to
        /// metres (90 becomes pi/2), inside its own undo step.
        /// </summary>
        private void arrowLeft_Click(object sender, EventArgs e)
        {
            string buttonName = ((System.Windows.Forms.Button)sender).Name;
            int index = Convert.ToInt32(buttonName[buttonName.Length - 1].ToString());

            double eaxTarget;
            if (index < 1 || index > 6) { return; }

            EaxInfo ei = this._arrayMechUnitInfo[index - 1];
            double scfTrans = Math.PI / 180.0;

            if (ei.JointType == JointType.Linear)
            {
                scfTrans = 0.001;
            }
            try
            {
                eaxTarget = 0;
                if (index == 1) eaxTarget = scfTrans * numericTextBox1.Value;
                if (index == 2) eaxTarget = scfTrans * numericTextBox2.Value;
                if (index == 3) eaxTarget = scfTrans * numericTextBox3.Value;
                if (index == 4) eaxTarget = scfTrans * numericTextBox4.Value;
                if (index == 5) eaxTarget = scfTrans * numericTextBox5.Value;
                if (index == 6) eaxTarget = scfTrans * numericTextBox6.Value;
            }
            catch
            {
                return;
            }
            Project.UndoContext.BeginUndoStep(ElementToolControl.UNDOSTEP_JOGEAX);
            this.JogMechanism(index, eaxTarget);
            Project.UndoContext.EndUndoStep();
        }

        /// <summary>
        /// Refreshes the joint boxes before each step. On failure it stops the timer and cancels
        /// the open undo step with the backup restored, so a partial jog is undone.
        /// </summary>
        private async void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                SetJointValues(false);
                await JogOneStep();
            }
            catch (Exception exc1)
            {
                timer1.Stop();
                Project.UndoContext.CancelUndoStep(CancelUndoStepType.RestoreBackup);
                ABB.Robotics.RobotStudio.Diagnostics.ApplicationLogger.LogException(exc1);
                ABB.Robotics.RobotStudio.Diagnostics.ApplicationLogger.LogExceptionOnce(exc1, true);
            }
        }

        /// <summary>
        /// After writing, the rebuild records fresh originals, so a later Clear returns to the
        /// applied values.
        /// </summary>
        private void EditExternalAxisTool_Apply(object sender, EventArgs e)
        {
            SetExternalAxisValues();
            _needUpdateEaxControls = true;
            _needUpdateEaxControls_GetOriginalValues = true;
        }

        /// <summary>
        /// Redisplays the stored slot values and recorded joint originals, then asks for a full
        /// rebuild with fresh originals.
        /// </summary>
        private void EditExternalAxisTool_Clear(object sender, EventArgs e)
        {
            // Update Eax from selected values
            SetEaxValues();
            // Update mech joints from selected values
            SetJointValues(true);
            _needUpdateEaxControls = true;
            _needUpdateEaxControls_GetOriginalValues = true;

        }

        /// <summary>
        /// Changes to targets or instructions schedule a rebuild. A change to anything inside a
        /// mechanism refreshes the joint boxes at once; the walk goes up the parents while they are
        /// graphic components.
        /// </summary>
        private void ProjectObject_ProjectObjectChanged(object sender, ProjectObjectChangedEventArgs e)
        {
            ProjectObject po = e.ChangedObject;

            if (po is RsRobTarget || po is RsPathProcedure || po is RsMoveInstruction || po is RsJointTarget)
            {
                _needUpdateEaxControls = true;
            }

            while (po is GraphicComponent)
            {
                if (po is Mechanism)
                {
                    SetJointValues(false);
                    return;
                }
                po = po.Parent;
            }
        }

        /// <summary>
        /// Reset comes before the fill so that slots whose unit is no longer shown revert to
        /// invalid; layout is suspended while all boxes change.
        /// </summary>
        private void UpdateEaxControls()
        {
            this.SuspendLayout();
            ResetMechUnitInfo();
            UpdateMechanicalUnitInfo(this._needUpdateEaxControls_GetOriginalValues);
            SetEaxValues();
            SetJointValues(false);
            this.ResumeLayout();
        }

        /// <summary>
        /// When the first entry is null, m_SelObjectTask keeps its previous task.
        /// </summary>
        private void EditExternalAxisTool_SelectionChanged(object sender, EventArgs e)
        {
            UpdateFilteredSelection();
            ProjectObject prjObj = FilteredSelection.FirstOrDefault() as ProjectObject;
            // The task of the first selected object decides which units qualify when several tasks
            // exist. See IsInShownTask.
            if (prjObj != null) { m_SelObjectTask = prjObj.Parent as RsTask; }
            _needUpdateEaxControls = true;
            _needUpdateEaxControls_GetOriginalValues = true;
        }

        /// <summary>
        /// Only reformats the boxes in the new unit; no slot data is reread.
        /// </summary>
        private void Quantity_ActiveMeasuringUnitChanged(object sender, EventArgs e)
        {
            SetEaxValues();
            SetJointValues(false);
        }
        /// <summary>
        /// Activation decides which units fill slots, so the slots must be rebuilt.
        /// </summary>
        void RsMechanicalUnit_ActivationModeChanged(object sender, EventArgs e)
        {
            _needUpdateEaxControls = true;
        }
        /// <summary>
        /// Keeps the TCP pose and changes only the arm angle: forward kinematics of jv gives the
        /// TCP frame, and inverse kinematics with the requested angle gives the new joints. False
        /// when arm plane data, forward or inverse kinematics fails.
        /// </summary>
        private bool JogMultiAxisArm(Mechanism mech, double[] jv, double val)
        {
            ABB.Robotics.Math.Matrix4 baseToArmFrame = new Matrix4();
            ABB.Robotics.Math.Matrix4 baseToTCP = new Matrix4();
            double armAngle = 0;
            double armOffset = 0;
            int turns = 0;

            if (ControllerHelper.GetArmPlaneInfo(mech, out baseToArmFrame, out baseToTCP,
                    out armAngle, out armOffset, out turns))
            {
                double[] armAngles = new double[1] { val };
                ForwardKinematicsResult result;
                Matrix4 tcpFrame = mech.CalculateForwardKinematics(jv, out result);

                if (result != ForwardKinematicsResult.Success) { return false; }

                if (mech.CalculateInverseKinematics(tcpFrame, jv, armAngles, Matrix4.Identity, false, out double[] jointSolution))
                {
                    return mech.SetJointValues(jointSolution, false);
                }
            }

            return false;
        }

        /// <summary>
        /// Collects selected joint targets, the robtargets behind selected targets, and the targets
        /// named by selected move instructions or by the move instructions of selected path
        /// procedures.
        /// </summary>
        private void UpdateFilteredSelection()
        {
            List<RsDataDeclaration> selRsObjects = new List<RsDataDeclaration>(
                base.Selection.OfType<RsJointTarget>().Cast<RsDataDeclaration>()
                .Concat(
                    base.Selection.OfType<RsTarget>().Select(t => t.RobTarget)
                    )
                );

            // Add RsRobtargets from Robtarget argument of trajectory instructions of a given list
            foreach (RsMoveInstruction inst in new List<RsMoveInstruction>(
                                   base.Selection.OfType<RsMoveInstruction>()
                                   .Concat(base.Selection.OfType<RsPathProcedure>().SelectMany(p => p.Instructions.OfType<RsMoveInstruction>()))
                                   ))
            {
                RsPathProcedure pp = inst.Parent as RsPathProcedure;
                RsTask task = (pp != null) ? pp.Parent as RsTask : null;
                // Instructions whose parent is not a procedure directly under a task are skipped.
                if (task != null)
                {
                    // To Point
                    RsInstructionArgument argTarget = inst.GetToPointArgument();
                    // The argument text is resolved by name in the module scope of the procedure's
                    // task.
                    RsRobTarget argTargetData = (argTarget != null) ? task.FindDataDeclarationFromModuleScope(argTarget.Value, pp.ModuleName) as RsRobTarget : null;
                    if (argTargetData != null)
                    {
                        selRsObjects.Add(argTargetData);
                    }
                    else if (argTarget != null)
                    {
                        // A named argument that does not resolve adds null, which makes
                        // GetEaxValue report invalid for every slot.
                        selRsObjects.Add(null);
                    }

                    // Via point
                    argTarget = inst.GetViaPointArgument();
                    argTargetData = (argTarget != null) ? task.FindDataDeclarationFromModuleScope(argTarget.Value, pp.ModuleName) as RsRobTarget : null;
                    if (argTargetData != null)
                    {
                        selRsObjects.Add(argTargetData);
                    }
                    else if (argTarget != null)
                    {
                        selRsObjects.Add(null);
                    }

                    // CirPoint
                    argTarget = inst.GetCirPointArgument();
                    argTargetData = (argTarget != null) ? task.FindDataDeclarationFromModuleScope(argTarget.Value, pp.ModuleName) as RsRobTarget : null;
                    if (argTargetData != null)
                    {
                        selRsObjects.Add(argTargetData);
                    }
                    else if (argTarget != null)
                    {
                        selRsObjects.Add(null);
                    }

                    // ToJointPos
                    argTarget = inst.GetToJointPosArgument();
                    RsJointTarget argTargetJoint = (argTarget != null) ? task.FindDataDeclarationFromModuleScope(argTarget.Value, pp.ModuleName) as RsJointTarget : null;
                    if (argTargetJoint != null)
                    {
                        selRsObjects.Add(argTargetJoint);
                    }
                    else if (argTarget != null)
                    {
                        selRsObjects.Add(null);
                    }
                }
            }

            // Distinct keeps a target referenced by several instructions only once, and several
            // nulls become one.
            FilteredSelection = new List<object>(selRsObjects.Distinct());
        }

    }

}
