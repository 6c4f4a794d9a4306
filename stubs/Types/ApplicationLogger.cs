// Stand-in of the host SDK's diagnostics: exceptions go to the host's log as errors.
using System;
using System.Collections.Generic;

namespace ABB.Robotics.RobotStudio.Diagnostics
{
    public static partial class ApplicationLogger
    {
        private static readonly HashSet<string> _loggedOnce = new HashSet<string>();

        public static void LogException(Exception e) =>
            Logger.AddMessage(new LogMessage(e.GetType().Name + ": " + e.Message, LogMessageSeverity.Error));

        /// <summary>Logs an exception of the same type and message only the first time.</summary>
        public static void LogExceptionOnce(Exception e, bool showInLog)
        {
            if (_loggedOnce.Add(e.GetType().FullName + e.Message) && showInLog) LogException(e);
        }

        /// <summary>Logs the exception under a heading (the stand-in never shows a dialog).</summary>
        public static void LogException(string heading, Exception exception, bool showDialog) =>
            Logger.AddMessage(new LogMessage(heading + ": " + exception.GetType().Name + ": " + exception.Message, LogMessageSeverity.Error));
    }
}
