/*
 * Measures elapsed time with the Windows performance counter. The constructor reads the counter
 * frequency, Start records one counter value, and Stop records a second value and turns the
 * difference into seconds. Duration reports that span in milliseconds. Start and Stop must
 * alternate: calling either one out of turn, or reading Duration between them, throws.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace AlmeNia
{
    class HighResTimer
    {
        /// <summary>
        /// Ticks per second. It is shared by all instances and refreshed by each constructor.
        /// </summary>
        static long freq;
        long startTime;
        long endTime;
        double duration;

        bool timerStarted;


        [DllImport("kernel32.dll")]
        extern static bool QueryPerformanceCounter(out long lpPerformanceCount);

        [DllImport("kernel32.dll")]
        static extern bool QueryPerformanceFrequency(out long lpPerformanceFreq);

        public HighResTimer()
        {
            if (!QueryPerformanceFrequency(out freq))
            {
                throw new Win32Exception();
            }
        }

        public void Start()
        {
            if (timerStarted)
            {
                throw new ApplicationException("Cant' start, already started");
            }

            timerStarted = true;
            QueryPerformanceCounter(out startTime);
        }
        public void Stop()
        {
            // The counter is read before the started check, so the check falls outside the
            // measured span.
            QueryPerformanceCounter(out endTime);

            if (!timerStarted)
            {
                throw new ApplicationException("Cant' start, already started");
            }

            duration = ((double)(endTime - startTime)) / freq;
            timerStarted = false;
        }

        public double Duration
        {
            get
            {
                if (timerStarted)
                {
                    throw new ApplicationException("Must call Stop() first");
                }
                // Converts seconds to milliseconds: 30,000 ticks at 10,000,000 per second gives
                // 0.003 s, returned as 3.
                return duration * 1000;
            }
        }
    }
}
