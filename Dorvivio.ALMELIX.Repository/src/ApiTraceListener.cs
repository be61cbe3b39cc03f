namespace Dorvivio.ALMELIX.Repository
{
    using System.Diagnostics;

    /// <summary>
    /// Sends the service's trace output to the log of the native repository library.
    /// </summary>
    internal class ApiTraceListener : TraceListener
    {
        public override void Write(string message)
        {
            NativeMethods.WriteLog(message);
        }

        public override void WriteLine(string message)
        {
            NativeMethods.WriteLogLine(message);
        }
    }
}
