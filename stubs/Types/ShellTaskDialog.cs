// Stand-in of the host program's message dialogs; a test may answer the next one beforehand.
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace ABB.Robotics.RobotStudio
{
    public static partial class ShellTaskDialog
    {
        private static readonly Queue<DialogResult> _answers = new Queue<DialogResult>();

        public static List<string> Messages { get; } = new List<string>();

        /// <summary>Answers the next dialog without showing it.</summary>
        public static void Answer(DialogResult result) => _answers.Enqueue(result);

        public static void ShowErrorMessage(string message) => Show(message, MessageBoxButtons.OK, MessageBoxIcon.Error);

        private static DialogResult Show(string message, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            Messages.Add(message);
            if (_answers.Count > 0) return _answers.Dequeue();
            return MessageBox.Show(Form.ActiveForm, message, "Robot station", buttons, icon);
        }

        private static readonly Queue<KeyValuePair<DialogResult, bool>> _warningAnswers = new Queue<KeyValuePair<DialogResult, bool>>();

        /// <summary>The warnings shown so far.</summary>
        public static List<string> Warnings { get; } = new List<string>();

        /// <summary>Answers the next warning without showing it, with the check box set or not.</summary>
        public static void AnswerWarning(DialogResult result, bool verificationChecked) =>
            _warningAnswers.Enqueue(new KeyValuePair<DialogResult, bool>(result, verificationChecked));

        /// <summary>Shows the warning with OK and Cancel; verificationChecked returns the check box state.</summary>
        public static DialogResult ShowWarning(string caption, string message, string verificationText, ref bool verificationChecked)
        {
            Warnings.Add(message);
            if (_warningAnswers.Count > 0)
            {
                KeyValuePair<DialogResult, bool> answer = _warningAnswers.Dequeue();
                verificationChecked = answer.Value;
                return answer.Key;
            }
            using (Form form = new Form { Text = caption, Size = new Size(440, 200), FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent })
            {
                CheckBox check = new CheckBox { Text = verificationText, Checked = verificationChecked, AutoSize = true, Location = new Point(12, 100) };
                form.Controls.Add(new Label { Text = message, Location = new Point(12, 12), Size = new Size(400, 80) });
                form.Controls.Add(check);
                form.Controls.Add(new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(250, 130) });
                form.Controls.Add(new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(335, 130) });
                DialogResult result = form.ShowDialog(Form.ActiveForm);
                verificationChecked = check.Checked;
                return result;
            }
        }
    }
}
