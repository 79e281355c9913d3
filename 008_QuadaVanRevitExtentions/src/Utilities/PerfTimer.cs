using System;
using System.Diagnostics;

namespace QuadaVan.Revit.Extentions.Utilities
{
    /// <summary>
    /// Measures the time of the block it wraps (in a using statement) and writes it to the trace on Dispose.
    /// </summary>
    public class PerfTimer : IDisposable
    {
        private readonly string _name;
        private readonly Stopwatch _stopwatch = Stopwatch.StartNew();

        public PerfTimer(string name)
        {
            _name = name;
        }

        public void Dispose()
        {
            _stopwatch.Stop();
            Trace.WriteLine(_name + ": " + _stopwatch.ElapsedMilliseconds + " ms");
        }
    }
}
