using System;

namespace ValleTia.StationLogic
{
    /// <summary>
    /// An error of a station operation: the message, and the name of the data it concerns when
    /// there is one.
    /// </summary>
    public class CommonException : Exception
    {
        public CommonException(string message)
            : base(message)
        {
        }

        public CommonException(string message, string name)
            : base(string.Format("{0}: {1}", message, name))
        {
        }
    }
}
