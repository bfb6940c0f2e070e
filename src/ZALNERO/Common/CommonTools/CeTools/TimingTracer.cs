using System;
using System.Diagnostics;

namespace ZALNERO.Common.CommonTools.CeTools
{
    /// <summary>
    /// Object that creates timing trace to Console based on usage of "using" statement.
    /// Should be removed from project in release version.
    /// </summary>
    public class TimingTracer : IDisposable
    {
        private readonly string header;
        /// <summary>
        /// Captured at construction, so the traced span runs from construction to Dispose.
        /// </summary>
        private readonly int start = Environment.TickCount;

        /// <summary>
        /// Initializes a new instance of the
        /// <see
        ///     cref="TimingTracer" />
        /// class.
        /// </summary>
        /// <param name="header">The header text that will be printed to Console.
        /// It is possible to add the elapsed milliseconds to printed message via adding {0} to header param.</param>
        public TimingTracer(string header)
        {
            this.header = header;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // header is a composite format string: literal braces must be doubled or
            // FormatException is thrown. Each Dispose call writes another line.
            Trace.WriteLine(string.Format(this.header, Environment.TickCount - this.start));
        }
    }
}
