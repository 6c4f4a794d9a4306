/*
 * Shows one numeric field per active joint of the mechanism that Setup.getMech returns for a
 * single selected object, and writes each edit straight back to that mechanism. On every selection
 * change the old rows are removed and new ones are built from the mechanism's active joints, joint
 * types, values and limits. An edit is converted from display units (mm or degrees) back to metres
 * or radians, put into the mechanism's current joint values, and set as a whole.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using ValleTia.ElementToolControls;

namespace ValleTia.ObjectToolControls
{
    /// <summary>
    /// Jogs the joints of the mechanism of the selection, one control per active joint (the
    /// mechanism's joint values and types are listed per active joint). Linear joints are shown in
    /// mm, revolute joints in degrees.
    /// </summary>
    public class MechanismJointJogTool : ToolControlBase
    {
        private Mechanism _mechanism;
        /// <summary>
        /// Starts empty so that the first selection change has no rows to remove.
        /// </summary>
        private NumericUpDown[] _jointControls = new NumericUpDown[0];
        /// <summary>
        /// Set only while the rows are being built; JointControl_ValueChanged ignores every event
        /// while it is true.
        /// </summary>
        private bool _updating;

        public MechanismJointJogTool()
        {
            this.Caption = "Joint Jog";
            this.ShowCloseButton = true;
            this.SelectionChanged += new EventHandler(MechanismJointJogTool_SelectionChanged);
        }

        private void MechanismJointJogTool_SelectionChanged(object sender, EventArgs e)
        {
            // A selection of zero objects or of more than one object passes null to Setup.getMech.
            _mechanism = Setup.getMech(Selection.Length == 1 ? Selection[0] : null);
            // Each field sits in its own row panel, and the panel is what was added to Controls,
            // so the parent is removed rather than the field.
            foreach (NumericUpDown ctl in _jointControls) Controls.Remove(ctl.Parent);
            if (_mechanism == null)
            {
                _jointControls = new NumericUpDown[0];
                return;
            }

            int[] activeJoints = _mechanism.GetActiveJoints();
            JointType[] jointTypes = _mechanism.GetJointTypes();
            double[] jointValues = _mechanism.GetJointValues();
            _jointControls = new NumericUpDown[activeJoints.Length];
            _updating = true;
            // Rows are docked to the top, and the last one added ends up topmost, so adding them
            // in reverse puts the first active joint at the top.
            for (int i = activeJoints.Length - 1; i >= 0; i--)
            {
                bool linear = jointTypes[i] == JointType.Linear;
                // The joint types, values and limits are all read at position i of the
                // active-joint list, and limits[0] and limits[1] become the field's lower and
                // upper bounds.
                double[] limits = _mechanism.Limits[i];
                // Example: a revolute limit of -3.1416..3.1416 rad gives -180.00..180.00, and a
                // value of 1.5708 rad shows as 90.00. The arrows step 1 mm or 1 degree. Tag keeps
                // the position i for the value handler.
                NumericUpDown ctl = new NumericUpDown
                {
                    DecimalPlaces = 2,
                    Minimum = (decimal)ToDisplay(limits[0], linear),
                    Maximum = (decimal)ToDisplay(limits[1], linear),
                    Value = (decimal)ToDisplay(jointValues[i], linear),
                    Increment = 1,
                    Left = 90,
                    Width = 120,
                    Tag = i,
                };
                ctl.ValueChanged += new EventHandler(JointControl_ValueChanged);
                Panel row = new Panel { Dock = DockStyle.Top, Height = 28 };
                // The label shows the joint number from the active-joint list, while Tag holds the
                // row's position in that list.
                row.Controls.Add(new Label { Text = "Joint " + activeJoints[i] + (linear ? " (mm)" : " (deg)"), Width = 85, Top = 3 });
                row.Controls.Add(ctl);
                Controls.Add(row);
                _jointControls[i] = ctl;
            }
            _updating = false;
        }

        /// <summary>
        /// Reads all current joint values, replaces only the edited one and sets them all again, so
        /// the other joints keep their present positions. Example: field with Tag 2 on a revolute
        /// joint set to 45 gives jointValues[2] = 0.7854.
        /// </summary>
        private void JointControl_ValueChanged(object sender, EventArgs e)
        {
            if (_updating || _mechanism == null) return;
            NumericUpDown ctl = (NumericUpDown)sender;
            int joint = (int)ctl.Tag;
            double[] jointValues = _mechanism.GetJointValues();
            jointValues[joint] = FromDisplay((double)ctl.Value, _mechanism.GetJointTypes()[joint] == JointType.Linear);
            _mechanism.SetJointValues(jointValues, true);
        }

        /// <summary>
        /// Converts metres to mm (0.25 gives 250) or radians to degrees. FromDisplay below is its
        /// exact inverse.
        /// </summary>
        private static double ToDisplay(double value, bool linear)
        {
            return linear ? value * 1000.0 : value * 180.0 / Math.PI;
        }

        private static double FromDisplay(double value, bool linear)
        {
            return linear ? value / 1000.0 : value * Math.PI / 180.0;
        }
    }
}
