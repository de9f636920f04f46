/*
 * Runs two Builder scenarios, each in its own AppDomain with shadow copying off. In the first, a
 * strategy tested twice in a row must give the same profit for the same trade. In the second, a
 * variable edited at a breakpoint must carry into the rest of the run. The Probe extends the debug
 * tests' Probe, reaching its private builder, editor and root fields and its Build and Chart
 * methods by name. The retest reuses the tester tests' Probe. Every domain is unloaded in finally,
 * so no Builder outlives its test.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using PTLCompilerServices.ProjectDescriptors;
using PTLRuntime.Shared;
using Xunit;

namespace ProTrader.Tests.BuilderRetestAndWatch
{
    /// <summary>
    /// The Builder's strategy tester and debugger: a second test of the same strategy, and a
    /// variable edited in the watch at a breakpoint.
    /// </summary>
    public class BuilderRetestAndWatchTests
    {
        public class Probe : BuilderDebug.BuilderDebugTests.Probe
        {
            /// <summary>
            /// Looks up a public or non-public instance method on the target's runtime type by name
            /// and invokes it with the given arguments.
            /// </summary>
            static object Call(object target, string method, params object[] args)
            {
                return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
            }

            object Field(string name)
            {
                // Fields are looked up on the base Probe type, because GetField with NonPublic
                // does not return private fields declared in a base class.
                return typeof(BuilderDebug.BuilderDebugTests.Probe).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(this);
            }

            object Base(string method, params object[] args)
            {
                return typeof(BuilderDebug.BuilderDebugTests.Probe).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, args);
            }

            /// <summary>Stopped at the breakpoint of n = n + 1, the watch sets n to text; Run: n at the next stop.</summary>
            public string EditAndRun(string text)
            {
                // The project Edited starts n at 0, and each OnQuote adds 1 and then 10.
                ProjectModule module = (ProjectModule)Base("Build", "Edited", "global int n = 0;\nfunction void OnQuote() entry\n{\n  n = n + 1;\n  n = n + 10;\n};\n");
                object builder = Field("builder");
                // Splitting the source into lines from zero, index 3 is n = n + 1, the line the
                // summary's breakpoint is on.
                Call(Field("editor"), "AddIconBarBreakPointStopLine", 3);
                Base("Chart", 50);
                object runner = Call(builder, "GetTester");
                Call(builder, "RunModule", module);
                List<string> values = new List<string>();
                // Reads two stops. Each stop waits up to 20 seconds for a pause while pumping
                // messages and records n, or "running" if no pause came. It then resumes with Run
                // and waits up to 5 seconds for the pause to clear.
                for (int stop = 0; stop < 2; stop++)
                {
                    for (DateTime end = DateTime.Now.AddSeconds(20); !(bool)Call(runner, "IsPaused") && DateTime.Now < end; Thread.Sleep(10))
                        Application.DoEvents();
                    values.Add((bool)Call(runner, "IsPaused") ? Call(runner, "VariableAsString", Call(runner, "FindVariableByName", "n")).ToString() : "running");
                    // The edit is made only at the first stop, while n is still 0 before n = n +
                    // 1.
                    if (stop == 0)
                        Call(runner, "setValueById", "n", text); // the watch panel's edited cell
                    Call(runner, "SetStep", DebuggingStep.Run);
                    for (DateTime end = DateTime.Now.AddSeconds(5); (bool)Call(runner, "IsPaused") && DateTime.Now < end; Thread.Sleep(10))
                        Application.DoEvents();
                }
                // Stop ends the session before the project folder is deleted.
                Call(runner, "SetStep", DebuggingStep.Stop);
                System.IO.Directory.Delete((string)Field("root"), true);
                return string.Join(";", values.ToArray());
            }
        }

        /// <summary>
        /// Creates the Probe in a fresh domain and runs the job on it. The job's result is
        /// returned, and the domain is unloaded even if the job throws.
        /// </summary>
        static T InBuilder<T>(Func<Probe, T> job)
        {
            AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ShadowCopyFiles = "false";
            AppDomain domain = AppDomain.CreateDomain("builder-watch", null, setup);
            try
            {
                return job((Probe)domain.CreateInstanceAndUnwrap(typeof(Probe).Assembly.FullName, typeof(Probe).FullName));
            }
            finally
            {
                Programs.ProgramsTests.Unload(domain);
            }
        }

        [Fact]
        public void SecondTestReportsItsOwnProfit()
        {
            AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ShadowCopyFiles = "false";
            AppDomain domain = AppDomain.CreateDomain("builder-retest", null, setup);
            try
            {
                // The tester Probe is created by its own type name and run twice. state[1] is the
                // report count; state[2] and state[3] are the two runs' report XML.
                string[] state = ((BuilderTester.BuilderTesterTests.Probe)domain.CreateInstanceAndUnwrap(typeof(Probe).Assembly.FullName, typeof(BuilderTester.BuilderTesterTests.Probe).FullName)).Run(2);
                Assert.Equal("2", state[1]);
                // Takes the first run's profit row with its value. The empty check makes sure the
                // row exists, since Contains would hold trivially for an empty string.
                string profit = Regex.Match(state[2], "<td>builder.strategytester.profit</td><td>[^<]*</td>").Value;
                Assert.NotEqual("", profit);
                Assert.Contains(profit, state[3]); // the same trade, the same profit
            }
            finally
            {
                Programs.ProgramsTests.Unload(domain);
            }
        }

        [Fact]
        public void AnIntEditedInTheWatchKeepsTheRunGoing()
        {
            // Stopped on n = n + 1 with n = 0; set to 10, the next quote's stop reads 10 + 1 + 10.
            Assert.Equal("0;21", InBuilder(p => p.EditAndRun("10")));
        }
    }
}
