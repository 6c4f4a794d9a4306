// Stand-in for the host program's message dialog. It shows a real modal dialog over the active
// window, unless a test has answered the next dialog beforehand (AnswerNext); every message is
// kept in Messages.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ABB.Robotics.RobotStudio
{
    public static partial class ShellTaskDialog
    {
        private static readonly Queue<DialogResult> _answers = new Queue<DialogResult>();

        /// <summary>The texts of the dialogs shown, oldest first.</summary>
        public static List<string> Messages { get; } = new List<string>();

        /// <summary>Answers the next dialog as a user would, so it is not shown.</summary>
        public static void AnswerNext(DialogResult answer) => _answers.Enqueue(answer);

        public static void ShowErrorMessage(string text) => Show(text, "Error");

        private static DialogResult Show(string text, string caption)
        {
            Messages.Add(text);
            if (_answers.Count > 0) return _answers.Dequeue();
            using (Form form = new Form { Text = caption, FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false, StartPosition = FormStartPosition.CenterParent, ClientSize = new Size(360, 110) })
            {
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(270, 75) };
                form.Controls.Add(new Label { Text = text, Location = new Point(12, 12), Size = new Size(336, 56) });
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                return form.ShowDialog(Form.ActiveForm);
            }
        }
    }
}
