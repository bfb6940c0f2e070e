using System;

namespace ZALNERO.Common.CommonTools.CeTools
{
    /// <summary>
    /// Class that provides automatic time measuring.
    /// Measures only in milliseconds!
    /// <example>
    /// int time =  AccurateStopwatch.MeasureTime(() => doSomething());
    /// OR
    /// AccurateStopwatch sw = new AccurateStopwatch();
    /// sw.Start();
    /// doSomething();
    /// doMoreThings();
    /// sw.Stop();
    /// </example>
    /// </summary>
    public class AccurateStopwatch
    {
        /// <summary>
        /// Set at construction, so Stop without Start measures from when the object was made.
        /// </summary>
        private int startTime = Environment.TickCount;

        /// <summary>
        /// Gets or sets the elapsed milliseconds.
        /// </summary>
        /// <value>The elapsed milliseconds.</value>
        public int ElapsedMilliseconds { get; set; }

        /// <summary>
        /// Mesaures the time taken for the specified action.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <returns></returns>
        public static int MeasureTime(Action action)
        {
            var sw = new AccurateStopwatch();
            sw.Start();
            // If the action throws, Stop is skipped and the exception propagates.
            action();
            sw.Stop();
            return sw.ElapsedMilliseconds;
        }

        /// <summary>
        /// Starts this instance.
        /// </summary>
        public void Start()
        {
            startTime = Environment.TickCount;
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>
        public void Stop()
        {
            // Adds to earlier intervals rather than replacing them; only the setter resets the
            // total. Resolution is the system timer tick, and the int subtraction stays correct
            // across TickCount wrap for intervals under about 24.9 days.
            ElapsedMilliseconds += (Environment.TickCount - startTime);
        }
    }
}
