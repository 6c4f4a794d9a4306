// Stand-in of the host's exception log: an exception goes to the output log as an error.
using System;

namespace ABB.Robotics.RobotStudio.Diagnostics
{
    public static class ApplicationLogger
    {
        public static void LogException(Exception exception) =>
            Logger.AddMessage(new LogMessage(exception.GetType().Name + ": " + exception.Message, LogMessageSeverity.Error));

        /// <summary>Logs the exception under a heading (the stand-in never shows a dialog).</summary>
        public static void LogException(string heading, Exception exception, bool showDialog) =>
            Logger.AddMessage(new LogMessage(heading + ": " + exception.GetType().Name + ": " + exception.Message, LogMessageSeverity.Error));
    }
}
