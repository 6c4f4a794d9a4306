// Stand-in for the licence runtime. It holds no licence: every licensed call is refused.
using System;

namespace Microsoft.Licensing
{
    public class LicenseException : Exception
    {
        public LicenseException(string message) : base(message) { }
    }

    public static class SLMRuntime
    {
        /// <summary>Always refuses: the stand-in has no licence to run the method under.</summary>
        public static object ExecuteMethod(object instance, string methodKey, string signature, object[] args, Type[] genericTypeArgs, Type[] genericMethodArgs)
        {
            throw new LicenseException("No valid licence: the licensed method " + methodKey + " was refused.");
        }
    }
}
