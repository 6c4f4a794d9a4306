// Stand-in for the host program's message dialog. Each message is kept (Messages); a test answers
// the next dialog beforehand (Answer), otherwise a real modal message box is shown.
using System.Collections.Generic;
using System.Windows.Forms;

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
    }
}
