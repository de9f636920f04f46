/*
 * Drives the Builder's project handling through its real screens and hooks. It covers three cases:
 * a project made on the new-project screen and reopened by a second Solution under en-US, a new
 * project listed in the explorer panel's tree inside a separate AppDomain, and the debugger's Step
 * Over choice taken through the startup controller's debug hook. The static constructor sets the
 * language executors once, before any test uses the class. NewProject follows the menu's path: it
 * fills the screen's private boxes, runs its OK handler, then hands the screen to
 * Solution.AddModule. Private members are reached by name, so a renamed member fails at run time,
 * not at compile time.
 */
using System;
using System.Collections;
using System.Threading.Tasks;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using com.bravoro.zendetro.controls.builder.panels;
using com.bravoro.zendetro.controls.builder.screens;
using ProTrader.Tests.Programs;
using Settings = ProTrader.Tests.Screens.BuilderEditorsTests.Settings;
using PTLCompilerServices.Languages;
using PTLCompilerServices.ProjectDescriptors;
using PTLCompilerServices.ProjectDescriptors.Interfaces;
using PTLRuntime;
using PTLRuntime.Shared;
using Xunit;

namespace ProTrader.Tests.BuilderProjectFiles
{
    /// <summary>
    /// More of the Builder's project jobs: a saved project reopened under the machine's locale,
    /// and the explorer showing a project the new-project screen adds.
    /// </summary>
    public class BuilderProjectFilesTests
    {
        /// <summary>
        /// Runs once before the class is first used, so every test finds the executors already set;
        /// one PTLSystem instance is passed as both arguments of SetExecutors.
        /// </summary>
        static BuilderProjectFilesTests()
        {
            PTLRuntime.PTLSystem.PTLSystem system = new PTLRuntime.PTLSystem.PTLSystem(true);
            LanguagesDesciptor.SetExecutors(system, system);
        }

        /// <summary>File > New project as the menu does it: the screen's OK, then Solution.AddModule.</summary>
        private static void NewProject(Solution solution, string name, string folder)
        {
            // Instance with NonPublic is needed to reach the screen's private text boxes and its
            // private ok_Click; with other flags GetField or GetMethod returns null and the call
            // after it throws.
            BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            using (CreateProjectScreen screen = new CreateProjectScreen(solution))
            {
                ((TextBox)typeof(CreateProjectScreen).GetField("nameTextBox", flags).GetValue(screen)).Text = name;
                ((TextBox)typeof(CreateProjectScreen).GetField("folderTextBox", flags).GetValue(screen)).Text = folder;
                // The OK handler gets a null sender and empty args, as a click would pass. It runs
                // before the screen is handed to AddModule, the same order the menu uses.
                typeof(CreateProjectScreen).GetMethod("ok_Click", flags).Invoke(screen, new object[] { null, EventArgs.Empty });
                solution.AddModule(screen);
            }
        }

        [Fact]
        public void SavedProjectReopensUnderEnglishLocale()
        {
            // Each run gets its own folder, named with a GUID in "N" format (32 hex digits, no
            // hyphens), so repeated runs do not share files; a Packages subfolder is made inside
            // it.
            string root = Path.Combine(Path.GetTempPath(), "hreopen-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "Packages"));
            // The thread's culture is saved and forced to en-US for the whole test, then restored
            // in finally. This way the reopened project is read under a known locale, and later
            // tests on this thread keep their own culture.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                Solution solution = new Solution(new Settings { Root = root }, new CreateProjectScreen(null));
                NewProject(solution, "Saved", root);
                // The created project's text is kept for comparison; the cast to ProjectModule
                // throws if the name finds nothing of that type.
                string text = ((ProjectModule)solution.GetModuleByName("Saved")).Text;

                // Reopened in a new session: the expiry date written as dd.MM.yyyy is read back.
                PTLCompilerServices.ProjectDescriptors.Module reopened = new Solution(new Settings { Root = root }, new CreateProjectScreen(null)).AddModule(Path.Combine(root, "Saved.ptl"));
                // A second Solution opens Saved.ptl from the root by path. A null result means
                // nothing was read back; equal text means the reopened project matches what the
                // first session produced.
                Assert.NotNull(reopened);
                Assert.Equal(text, ((ProjectModule)reopened).Text);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                // Errors while deleting the folder are ignored, so a file still held open cannot
                // replace the test's own result.
                try { Directory.Delete(root, true); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Built inside the separate AppDomain the explorer test creates, so the Builder it starts
        /// goes away when that domain is unloaded; it reuses ProgramsTests.Program's non-public
        /// Start.
        /// </summary>
        public class Probe : ProgramsTests.Program
        {
            static object Call(object target, string method, params object[] args)
            {
                // Looks up the method by name among public and non-public instance members of the
                // target's runtime type. An overloaded name makes GetMethod throw
                // AmbiguousMatchException; a missing name makes Invoke fail on null.
                return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
            }

            /// <summary>The Builder's explorer, then a new project: the names under the working folder.</summary>
            public string Explorer()
            {
                // Start is called with BuilderStarter's type before the Builder is created and
                // initialized with no arguments.
                typeof(ProgramsTests.Program).GetMethod("Start", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, new object[] { typeof(BuilderStarter) });
                com.bravoro.zendetro.controls.builder.Builder builder = com.bravoro.zendetro.controls.builder.Builder.Create();
                builder.initialize(new BuilderStarter(), new string[0]);
                // The explorer is created and shown through the Builder's own method, so its
                // WorkingDirectory and tree are the ones the Builder uses.
                ExplorerPanel explorer = (ExplorerPanel)Call(builder, "CreateAndShowExplorerPanel");
                // The GUID suffix keeps the project name distinct from anything already in the
                // working folder.
                string name = "Listed" + Guid.NewGuid().ToString("N");
                // CreateDirectory leaves an existing folder as it is, so this only makes sure the
                // folder exists before the project is written there.
                Directory.CreateDirectory(explorer.WorkingDirectory);
                NewProject((Solution)Call(builder, "getSolution"), name, explorer.WorkingDirectory);
                Crownwood.DotNetMagic.Controls.TreeControl tree = (Crownwood.DotNetMagic.Controls.TreeControl)typeof(ExplorerPanel).GetField("treeControl1", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(explorer);
                string names = "";
                // Only the direct children of the tree's first root are read; each node's text is
                // appended with a trailing semicolon, e.g. "A.ptl;B.ptl;".
                foreach (Crownwood.DotNetMagic.Controls.Node node in tree.Nodes[0].Nodes)
                    names += node.Text + ";";
                // The project file is deleted before returning, so repeated runs do not pile up
                // projects in the working folder.
                File.Delete(Path.Combine(explorer.WorkingDirectory, name + ".ptl"));
                // Matching with the ".ptl;" suffix stops a longer name that merely starts with
                // this one from counting. On a miss, the whole list is returned, so the failed
                // assertion shows what the tree held.
                return names.Contains(name + ".ptl;") ? "listed" : names;
            }
        }

        [Fact]
        public void NewProjectShowsInTheExplorer()
        {
            // The new domain copies this domain's setup with shadow copying off. Unload in finally
            // releases it even when the assertion fails.
            AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ShadowCopyFiles = "false";
            AppDomain domain = AppDomain.CreateDomain("builder-explorer", null, setup);
            try
            {
                // CreateInstanceAndUnwrap builds the Probe in the new domain; Explorer runs there,
                // and only its string result is checked here.
                Assert.Equal("listed", ((Probe)domain.CreateInstanceAndUnwrap(typeof(Probe).Assembly.FullName, typeof(Probe).FullName)).Explorer());
            }
            finally
            {
                ProgramsTests.Unload(domain);
            }
        }

        /// <summary>
        /// The debugger's Step Over, as the Builder's menu sets it on a run stopped at a statement:
        /// statements of a called function (a deeper call level) run on, the next statement of the
        /// stopped call stops.
        /// </summary>
        [Fact(Timeout = 30000)]
        public async Task StepOverRunsThroughCalledFunctions()
        {
            // The whole scenario runs on a pool thread, so the 30-second timeout can end the test
            // if a stop never returns.
            await Task.Run(() =>
            {
                BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
                Type type = typeof(com.bravoro.zendetro.controls.builder.Builder).Assembly.GetType("Bootstrap.StartupController");
                // The controller type is found by name in the Builder's assembly and built through
                // a non-public constructor with one null argument; running is then set to true by
                // hand.
                object controller = Activator.CreateInstance(type, flags, null, new object[] { null }, null);
                type.GetField("running", flags).SetValue(controller, true);
                object runner = type.GetMethod("GetTestRunner").Invoke(controller, null);
                // A run has begun (TestRunner.Begin): a stop waits for the chosen step, not 10 ms.
                runner.GetType().GetField("disposed", flags).SetValue(runner, false);
                object tester = type.GetProperty("Tester").GetValue(controller, null);
                // Starting on StepInto makes the first statement reached stop; SetStep then
                // replaces the step with the one the test chooses.
                tester.GetType().GetField("Step").SetValue(tester, DebuggingStep.StepInto);
                // Reports one statement at the given call level to Processor_Debug and returns the
                // step it settled on. The step is read from args[3] after Invoke, so that
                // parameter is passed back by reference. When a stop is expected, the call runs on
                // its own task, because it waits there until choose sets a step.
                Func<int, DebuggingStep> statement = level =>
                {
                    // The runtime's variables of a stop list one "FP n" slot per call level.
                    GetDataSnapShot snapshot = () => { Hashtable h = new Hashtable(); for (int i = 0; i < level; i++) h["FP " + i] = i; return h; };
                    object[] args = { null, "4$0$OnQuote", snapshot, null };
                    type.GetMethod("Processor_Debug").Invoke(controller, args);
                    return (DebuggingStep)args[3];
                };
                Func<bool> paused = () => (bool)runner.GetType().GetMethod("IsPaused").Invoke(runner, null);
                Action<DebuggingStep> choose = next =>
                {
                    // Polls up to 1000 times at 10 ms, about 10 seconds, until the runner is
                    // paused, so SetStep answers the stop that is actually waiting.
                    for (int i = 0; i < 1000 && !paused(); i++) Thread.Sleep(10);
                    Assert.True(paused());
                    runner.GetType().GetMethod("SetStep").Invoke(runner, new object[] { next });
                };

                // First stop at level 2: choosing StepOver releases it, and the call returns
                // StepOver.
                Task<DebuggingStep> stop = Task.Run(() => statement(2));
                choose(DebuggingStep.StepOver);
                Assert.Equal(DebuggingStep.StepOver, stop.Result);
                // Level 3 is one deeper than the stopped call, so under StepOver it returns at
                // once; the next line checks that no pause was left behind.
                Assert.Equal(DebuggingStep.StepOver, statement(3)); // inside a called function: no stop
                Assert.False(paused());
                // Back at level 2 the run stops again; Stop releases it and is the step returned.
                stop = Task.Run(() => statement(2)); // the next statement of the stopped call
                choose(DebuggingStep.Stop);
                Assert.Equal(DebuggingStep.Stop, stop.Result);
            });
        }
    }
}
