using System.Drawing;
using System.Windows.Forms;

namespace ValleTia.GUISupport
{
    /// <summary>
    /// A borderless drop-down window holding an editor control, with OK and Cancel below it when
    /// asked for. Show waits until the user closes it; DialogResult then tells which way.
    /// </summary>
    public class DropDownForm : Form
    {
        public DropDownForm(Control control, bool showOkCancel)
        {
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            control.Location = new Point(0, 0);
            Controls.Add(control);
            Size client = control.Size;
            if (showOkCancel)
            {
                Button ok = new Button { Name = "buttonOK", Text = "OK", DialogResult = DialogResult.OK, Size = new Size(60, 23) };
                Button cancel = new Button { Name = "buttonCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Size = new Size(60, 23) };
                cancel.Location = new Point(client.Width - cancel.Width - 4, client.Height + 4);
                ok.Location = new Point(cancel.Left - ok.Width - 4, cancel.Top);
                Controls.Add(ok);
                Controls.Add(cancel);
                AcceptButton = ok;
                CancelButton = cancel;
                client.Height = cancel.Bottom + 4;
            }
            ClientSize = client;
        }

        /// <summary>Shows the window with its top left corner at location, kept on the screen, until it closes.</summary>
        public void Show(Point location)
        {
            Rectangle screen = Screen.FromPoint(location).WorkingArea;
            Location = new Point(System.Math.Max(screen.Left, System.Math.Min(location.X, screen.Right - Width)),
                                 System.Math.Max(screen.Top, System.Math.Min(location.Y, screen.Bottom - Height)));
            ShowDialog();
        }
    }
}
