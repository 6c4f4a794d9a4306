// Stand-in of the host's progress bar (in its status bar): set up, advanced, removed.
namespace ABB.Robotics.RobotStudio.Environment
{
    public static class ProgressPane
    {
        public static bool IsShown { get; private set; }
        public static string Caption { get; private set; }
        /// <summary>Progress from 0 to 1.</summary>
        public static double Progress { get; private set; }

        public static void SetupProgressBar(string caption, bool canCancel)
        {
            IsShown = true;
            Caption = caption;
            Progress = 0;
        }

        public static void OnProgress(double ratio) => Progress = System.Math.Max(0, System.Math.Min(1, ratio));

        public static void RemoveProgressBar()
        {
            IsShown = false;
            Progress = 0;
        }
    }
}
