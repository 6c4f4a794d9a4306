/*
 * Lets the user enter an X, Y, Z offset in mm and, on Apply, moves the selected robot's end frame
 * by that offset in world terms. The rows are built once in the constructor and keep their values
 * between applies. On a selection change, the mechanism is kept only when it is a robot, and
 * ValidateToolControl then enables Apply only while one is held. Apply turns the
 * forward-kinematics frame into world terms, shifts it, maps it back into the base frame, and
 * solves inverse kinematics from the current joints. When no solution is found or setting the
 * joints fails, it logs a warning.
 */
using System;
using System.Windows.Forms;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using ValleTia.ElementToolControls;

namespace ValleTia.ObjectToolControls
{
    /// <summary>
    /// Moves the TCP of the selected robot along world X, Y and Z by the entered distance (mm),
    /// through the mechanism's inverse kinematics.
    /// </summary>
    public class MechanismLinearJogTool : ToolControlBase
    {
        /// <summary>
        /// Null unless exactly one object is selected and its mechanism is a robot; Apply does
        /// nothing while it is null.
        /// </summary>
        private Mechanism _mechanism;
        /// <summary>
        /// Index 0 is X, 1 is Y and 2 is Z, matching the Vector3 built in the Apply handler.
        /// </summary>
        private readonly NumericUpDown[] _distance = new NumericUpDown[3];

        public MechanismLinearJogTool()
        {
            this.Caption = "Linear Jog";
            this.ShowApplyButton = true;
            this.ShowCloseButton = true;
            string[] names = { "X (mm)", "Y (mm)", "Z (mm)" };
            // Rows docked to the top stack with the last one added topmost, so filling from Z down
            // to X puts X at the top.
            for (int i = 2; i >= 0; i--)
            {
                // The ±10000 mm range allows moves of up to 10 m along each axis.
                _distance[i] = new NumericUpDown { DecimalPlaces = 2, Minimum = -10000, Maximum = 10000, Left = 90, Width = 120 };
                Panel row = new Panel { Dock = DockStyle.Top, Height = 28 };
                row.Controls.Add(new Label { Text = names[i], Width = 85, Top = 3 });
                row.Controls.Add(_distance[i]);
                Controls.Add(row);
            }
            this.SelectionChanged += new EventHandler(MechanismLinearJogTool_SelectionChanged);
            this.Apply += new EventHandler(MechanismLinearJogTool_Apply);
        }

        private void MechanismLinearJogTool_SelectionChanged(object sender, EventArgs e)
        {
            Mechanism mech = Setup.getMech(Selection.Length == 1 ? Selection[0] : null);
            _mechanism = (mech != null && mech.MechanismType == MechanismType.Robot) ? mech : null;
            // Makes the base class check ValidateToolControl again, so the Apply button follows
            // the new _mechanism.
            ValidateToolControlInternal();
        }

        protected override bool ValidateToolControl()
        {
            return _mechanism != null;
        }

        private void MechanismLinearJogTool_Apply(object sender, EventArgs e)
        {
            if (_mechanism == null) return;
            double[] jointValues = _mechanism.GetJointValues();
            ForwardKinematicsResult result;
            Matrix4 baseFrame = _mechanism.Transform.GlobalMatrix;
            // Forward kinematics gives the frame relative to the mechanism's base; multiplying by
            // the base's global matrix brings it into world coordinates.
            Matrix4 tcp = baseFrame * _mechanism.CalculateForwardKinematics(jointValues, out result);
            // If forward kinematics fails, nothing is moved and nothing is logged.
            if (result != ForwardKinematicsResult.Success) return;

            // Dividing by 1000 turns the entered mm into metres; for example, X = 100 moves the
            // frame 0.1 along world X.
            tcp.Translate(new Vector3((double)_distance[0].Value, (double)_distance[1].Value, (double)_distance[2].Value) / 1000.0);
            double[] newValues;
            // baseFrame.Inverse() * tcp brings the shifted world frame back into base coordinates,
            // where the kinematics work. The current joint values are passed in as the starting
            // configuration for the solve.
            if (!_mechanism.CalculateInverseKinematics(baseFrame.Inverse() * tcp, jointValues, null, Matrix4.Identity, false, out newValues)
                || !_mechanism.SetJointValues(newValues, true))
            {
                // The same warning covers both an unsolvable target and a refused SetJointValues;
                // the fields keep their values so the user can change them and apply again.
                Logger.AddMessage(new LogMessage("Linear jog: the position is out of reach of " + _mechanism.Name, LogMessageSeverity.Warning));
            }
        }
    }
}
