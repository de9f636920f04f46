using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using com.bravoro.zendetro;
using com.bravoro.zendetro.controls.builder.panels;
using com.bravoro.zendetro.controls.builder.screens;
using com.bravoro.zendetro.gui.element;
using ICSharpCode.TextEditor.Document;
using PTLCompilerServices.Languages;
using PTLCompilerServices.ProjectDescriptors;
using PTLCompilerServices.ProjectDescriptors.Interfaces;
using PTLRuntime;
using PTLRuntime.Shared;
using Xunit;

namespace ProTrader.Tests.Screens
{
    /// <summary>
    /// The Builder's editor panel: a script file is opened into a module of the solution (its
    /// base information is the new-project screen), and a failed build lists its error in the
    /// panel's errors control.
    /// </summary>
    public class BuilderEditorsTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "builder-editors-" + Guid.NewGuid().ToString("N"));

        internal class Settings : ICompilerSettings
        {
            internal string Root;
            public string GetAbstractPath(string path) { return path; }
            public string GetRealPath(string path) { return path.Replace("[%PROGRAM%]", Root); }
            public string GetOutputDirectory(ProjectType type) { return Path.Combine(Root, "out"); }
        }

        static BuilderEditorsTests()
        {
            PTLRuntime.PTLSystem.PTLSystem system = new PTLRuntime.PTLSystem.PTLSystem(true);
            LanguagesDesciptor.SetExecutors(system, system);
        }

        public BuilderEditorsTests()
        {
            Directory.CreateDirectory(Path.Combine(root, "Packages"));
        }

        public void Dispose()
        {
            try { Directory.Delete(root, true); } catch (Exception) { }
        }

        private static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
        }

        private static object Field(object target, string name)
        {
            return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        /// <summary>A new editor panel of the application on the solution, made by its non-public constructor.</summary>
        private static EditorsPanel NewEditorsPanel(BaseApplication app, Solution solution)
        {
            return (EditorsPanel)Activator.CreateInstance(typeof(EditorsPanel),
                BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { app, solution }, null);
        }

        /// <summary>The script file opened in a new editor panel of the application, as File › Open does.</summary>
        private EditorsPanel Open(string file, out Solution solution)
        {
            Branding.Load();
            BaseApplication app = new BaseApplication();
            app.InitMultiAppBase();
            MainWindow.Get();
            solution = new Solution(new Settings { Root = root }, new CreateProjectScreen(null));
            EditorsPanel panel = NewEditorsPanel(app, solution);
            Call(panel, "SetFileName", file);
            return panel;
        }

        [Fact]
        public void OpenedScriptBuildErrorIsListed()
        {
            string file = Path.Combine(root, "Broken.ptl");
            File.WriteAllText(file, "global int n = 0;\nfunction void OnQuote() entry\n{\n  if (n > 1 n = 2;\n};\n");
            Solution solution;
            EditorsPanel panel = Open(file, out solution);
            ProjectModule module = (ProjectModule)solution.GetModuleByName("Broken");
            Assert.NotNull(module);
            Assert.Same(module, panel.GetType().GetProperty("Module", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel, null));

            Assert.False(solution.Build(module));

            ErrorsControl errors = (ErrorsControl)Field(panel, "ecMessages");
            SelectedTableNew table = (SelectedTableNew)Field(errors, "selectedTable");
            Assert.Single(table.rowsList);
            object ignored;
            ITableItem error = table.rowsList[0];
            // Line 3 and column 12 from the compiler are shown one-based.
            Assert.Equal("4", error.getColumnLabel(2, null, out ignored));
            Assert.Equal("13", error.getColumnLabel(3, null, out ignored));
            Assert.Contains(")", error.getColumnLabel(1, null, out ignored));
        }

        /// <summary>
        /// A saved editor layout restored after its file was deleted: the panel closes without an
        /// error instead of placing the caret in an editor that no longer exists.
        /// </summary>
        [Fact]
        public void LayoutOfADeletedFileIsRestoredWithoutError()
        {
            string file = Path.Combine(root, "Gone.ptl");
            File.WriteAllText(file, "global int n = 0;\nfunction void OnQuote() entry\n{\n  n = n + 1;\n};\n");
            Solution solution;
            EditorsPanel panel = Open(file, out solution);
            System.Xml.XmlElement layout = panel.XmlSettings;
            File.Delete(file);

            EditorsPanel restored = NewEditorsPanel(BaseApplication.App, solution);
            restored.XmlSettings = layout;

            Assert.Null(Call(restored, "GetEditor"));
        }

        /// <summary>
        /// A script opened in the editor panel, edited there (a line commented) and
        /// saved with File › Save: the file holds the edited text.
        /// </summary>
        [Fact]
        public void ScriptIsEditedAndSavedInTheEditor()
        {
            string file = Path.Combine(root, "Edit.ptl");
            File.WriteAllText(file, "global int n = 0;\nfunction void OnQuote() entry\n{\n  n = n + 1;\n};\n");
            Solution solution;
            EditorsPanel panel = Open(file, out solution);
            object editor = Call(panel, "GetEditor");
            Call(editor, "GoToLineColumn", 3, 2);
            Call(editor, "Comment");
            ((ProjectModule)solution.GetModuleByName("Edit")).Save(); // File › Save: the active editor's module

            // The module's file is its metadata header, then the source.
            Assert.EndsWith("</metadata>\nglobal int n = 0;\nfunction void OnQuote() entry\n{\n//  n = n + 1;\n};\n", File.ReadAllText(file).Replace("\r\n", "\n"));
        }

        private class FindOptions : IFindOptions
        {
            public bool MatchCase { get { return true; } }
            public bool WholeWord { get; set; }
            public bool SearchUp { get { return true; } }
            public bool SelectionOnly { get { return false; } }
            public FindPlaces FindPlace { get { return FindPlaces.CurrentDocument; } }
            public bool Replacing { get { return false; } }
            public bool FindAll { get; set; }
        }

        /// <summary>
        /// Find upward, repeated from the end of the document: every occurrence is found, also one
        /// that lies right before the last hit, as plain text and as a whole word.
        /// </summary>
        [Fact]
        public void SearchUpFindsEveryOccurrence()
        {
            string file = Path.Combine(root, "Find.ptl");
            File.WriteAllText(file, "abab ab ab\n");
            Solution solution;
            Editor editor = (Editor)Call(Open(file, out solution), "GetEditor");
            foreach (bool wholeWord in new[] { false, true })
            {
                FindOptions options = new FindOptions { WholeWord = wholeWord };
                editor.ResetCurrentSearchIndex(options);
                List<int> found = new List<int>();
                for (int position; (position = editor.Search("ab", options, true)) != -1 && found.Count < 5; )
                    found.Add(position);
                int at = editor.SourceText.IndexOf("abab ab ab");
                Assert.Equal(wholeWord ? new[] { at + 8, at + 5 } : new[] { at + 8, at + 5, at + 2, at }, found);
            }
        }

        /// <summary>
        /// Breakpoints on lines 1 and 12 while the debugger stops on the other one: each keeps the
        /// length of its own line.
        /// </summary>
        [Fact]
        public void StopLineLeavesOtherBreakpointsTheirLines()
        {
            string file = Path.Combine(root, "Stop.ptl");
            File.WriteAllText(file, "a\nb\nc\nd\ne\nf\ng\nh\ni\nj\nk\nl\nmmmm\n");
            Solution solution;
            object editor = Call(Open(file, out solution), "GetEditor");
            Call(editor, "RemoveIconBarBreakPointStopLine", 12); // the debugger stops on line 12
            Call(editor, "AddIconBarBreakPointStopLine", 1);
            Assert.Equal(new[] { 1 }, ((Hashtable)Field(editor, "hashTable")).Values.Cast<TextMarker>().Select(m => m.Length));
            Call(editor, "ClearStopLine");
            Call(editor, "AddIconBarBreakPointStopLine", 12);
            Call(editor, "RemoveIconBarBreakPointStopLine", 1); // then on line 1, and goes on
            Call(editor, "ClearStopLine");
            Assert.Equal(new[] { 1, 4 }, ((Hashtable)Field(editor, "hashTable")).Values.Cast<TextMarker>().Select(m => m.Length).OrderBy(l => l));
        }

        /// <summary>
        /// The debugger: a breakpoint set in the editor (New Breakpoint), a build, and a run through
        /// the debugging controller stops at that line with the variables of that point; Run goes on.
        /// </summary>
        [Fact]
        public void RunStopsAtTheEditorsBreakpointAndGoesOn()
        {
            string file = Path.Combine(root, "Dbg.ptl");
            File.WriteAllText(file, "global double cnt = 0;\nfunction void OnQuote() entry\n{\n  double x = 1;\n  x = x + 2;\n  cnt = cnt + x;\n};\n");
            Solution solution;
            EditorsPanel panel = Open(file, out solution);
            ProjectModule module = (ProjectModule)solution.GetModuleByName("Dbg");
            Call(Call(panel, "GetEditor"), "GoToLine", 5);
            Call(panel, "RunModule"); // the New Breakpoint command: a breakpoint on the caret's line
            Assert.True(solution.Build(module));

            object controller = Activator.CreateInstance(typeof(EditorsPanel).Assembly.GetType("Bootstrap.StartupController"),
                BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { null }, null);
            Call(controller, "SetModule", module);
            object runner = Call(controller, "GetTestRunner");
            Processor script = (Processor)Field(runner, "processor");
            Thread thread = new Thread(() => script.Invoke("OnQuote"));
            thread.IsBackground = true;
            thread.Start();
            for (int i = 0; i < 500 && !(bool)Call(runner, "IsPaused"); i++)
                Thread.Sleep(10);

            Assert.True((bool)Call(runner, "IsPaused"));
            Assert.Equal(5, Field(runner, "line"));
            Assert.Equal("3", ((Dictionary<string, string>)Call(runner, "getVarsIds"))["local.x"]);
            Call(runner, "SetStep", DebuggingStep.Run);
            Assert.True(thread.Join(5000));
            Assert.False((bool)Call(runner, "IsPaused"));
        }
    }
}
