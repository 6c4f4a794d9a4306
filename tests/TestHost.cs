using System;
using HostStandIn;

namespace Tests
{
    /// <summary>
    /// The example's host window for one test. The previous test's window is closed first and the
    /// finalizers run before the next one opens: Mono's libgdiplus may crash when the finalizer
    /// thread frees fonts while the UI thread draws.
    /// </summary>
    internal static class TestHost
    {
        private static HostWindow _last;

        public static HostWindow Start()
        {
            _last?.Dispose();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            _last = Example.Program.Start();
            _last.Show();
            return _last;
        }
    }
}
