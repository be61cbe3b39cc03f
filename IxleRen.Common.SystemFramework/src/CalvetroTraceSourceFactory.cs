/*
 * Returns one IxleRenTraceSource per name, created on the first request and reused for the rest of
 * the process, so every caller using a name shares its level and listeners.
 */
using System.Collections.Generic;
using IxleRen.Common.Types;

namespace IxleRen.Common.SystemFramework
{
    /// <summary>
    /// Hands out one trace source per name for the whole process.
    /// </summary>
    public static class CalvetroTraceSourceFactory
    {
        private static readonly Dictionary<string, ITraceSource> fSources = new Dictionary<string, ITraceSource>();

        public static ITraceSource GetTraceSource(string name)
        {
            // The lock keeps two threads from both creating a source for the same new name.
            lock (fSources)
            {
                ITraceSource source;
                if (!fSources.TryGetValue(name, out source))
                {
                    source = new IxleRenTraceSource(name);
                    fSources.Add(name, source);
                }
                return source;
            }
        }
    }
}
