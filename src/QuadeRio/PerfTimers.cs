using System.Diagnostics;
using System.Text;
using App.Icons;

namespace QuadeRio
{
    /// <summary>
    /// Timings of loading one folder's items into the grid: each phase timer adds up the time of
    /// its step over all items. StartTimers runs when a view is opened, ReportTimings writes the
    /// totals to the log when the progress display closes.
    /// </summary>
    internal static class PerfTimers
    {
        public static readonly Stopwatch Phase2Timer = new Stopwatch();
        public static readonly Stopwatch Phase3Timer = new Stopwatch();
        public static readonly Stopwatch Phase4Timer = new Stopwatch();
        public static readonly Stopwatch Phase5Timer = new Stopwatch();
        public static readonly Stopwatch Phase6Timer = new Stopwatch();
        public static readonly Stopwatch Phase7Timer = new Stopwatch();

        /// <summary>Items whose body was rebuilt from the DXL export.</summary>
        public static int PassCount;

        /// <summary>Items whose DXL body was dropped for the plain item text.</summary>
        public static int SkipCount;

        private static int itemCount;
        private static readonly Stopwatch totalTimer = new Stopwatch();

        public static void StartTimers()
        {
            foreach (Stopwatch timer in Timers()) timer.Reset();
            PassCount = 0;
            SkipCount = 0;
            itemCount = 0;
            totalTimer.Restart();
        }

        /// <summary>Counts one item shown in the grid.</summary>
        public static void Tick()
        {
            itemCount++;
        }

        public static void ReportTimings()
        {
            try
            {
                totalTimer.Stop();
                StringBuilder line = new StringBuilder(nameof(PerfTimers));
                line.Append(" items=" + itemCount + " total=" + totalTimer.ElapsedMilliseconds + "ms");
                Stopwatch[] timers = Timers();
                for (int i = 0; i < timers.Length; i++)
                    line.Append(" phase" + (i + 2) + "=" + timers[i].ElapsedMilliseconds + "ms");
                line.Append(" dxl=" + PassCount + " fallback=" + SkipCount);
                FileLogger.WriteLine(line.ToString());
            }
            catch { }
        }

        private static Stopwatch[] Timers()
        {
            return new Stopwatch[] { Phase2Timer, Phase3Timer, Phase4Timer, Phase5Timer, Phase6Timer, Phase7Timer };
        }
    }
}
