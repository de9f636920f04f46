using System;

namespace PTLRuntime.Shared
{
    /// <summary>
    /// Profiling result of one entry point: how often it ran, the steps and the time it took.
    /// </summary>
    public class Profiler
    {
        private string name;
        private int calls;
        private long steps;
        private long startTicks;
        private long totalTicks;

        internal Profiler(string name)
        {
            this.name = name;
        }

        // Starts timing one run.
        internal void Start()
        {
            startTicks = DateTime.Now.Ticks;
        }

        // Ends the run begun by Start(), counting the steps it made.
        internal void Stop(int stepCount)
        {
            calls++;
            steps += stepCount;
            totalTicks += DateTime.Now.Ticks - startTicks;
        }

        public override string ToString()
        {
            return name + ": " + calls + " calls, " + steps + " steps, " + new TimeSpan(totalTicks);
        }
    }
}
