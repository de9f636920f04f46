/*
 * Each test works in its own temporary folder, which the constructor creates and Dispose deletes,
 * and hands that folder to the Solution through Settings. The first test drives one project
 * through all four jobs in order: the screen's private OK handler and fields are reached by
 * reflection, and AddModule writes the .ptl. Build then produces the .pcm whose path the Run and
 * Merge steps reuse. The other two tests skip the screen: they build a pack with
 * SharedHelper.EncryptString and then check what UnPackFiles leaves on disk.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using com.bravoro.zendetro.controls.builder.screens;
using PTLCompilerServices.Languages;
using PTLCompilerServices.ProjectDescriptors;
using PTLCompilerServices.ProjectDescriptors.Interfaces;
using PTLRuntime.Shared;
using Xunit;

namespace ProTrader.Tests.BuilderJobs
{
    /// <summary>
    /// The Builder's project jobs as its menu handlers call them: File > New project (the screen's
    /// OK, then Solution.AddModule), Build (Solution.Build to a .pcm), Run (the StartupController
    /// loads the built .pcm) and Merge Packages (Solution.PackFiles).
    /// </summary>
    public class BuilderJobsTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own unique folder.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "hbuild-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Leaves paths unchanged, except that "[%PROGRAM%]" is replaced by Root and output goes to
        /// Root/out, so nothing is written outside the temporary folder.
        /// </summary>
        private class Settings : ICompilerSettings
        {
            internal string Root;
            public string GetAbstractPath(string path) { return path; }
            public string GetRealPath(string path) { return path.Replace("[%PROGRAM%]", Root); }
            public string GetOutputDirectory(ProjectType type) { return Path.Combine(Root, "out"); }
        }

        /// <summary>
        /// Runs once, before the first test, and gives the languages descriptor the same PTLSystem
        /// for both of its executor arguments.
        /// </summary>
        static BuilderJobsTests()
        {
            PTLRuntime.PTLSystem.PTLSystem system = new PTLRuntime.PTLSystem.PTLSystem(true);
            LanguagesDesciptor.SetExecutors(system, system);
        }

        public BuilderJobsTests()
        {
            // Creating Packages also creates root, so both exist before any Solution is made.
            Directory.CreateDirectory(Path.Combine(root, "Packages"));
        }

        public void Dispose()
        {
            // A failed delete, for example of a file that is still open, is swallowed so that it
            // cannot fail a test that already passed.
            try { Directory.Delete(root, true); } catch (Exception) { }
        }

        [Fact]
        public void NewProjectIsBuiltRunAndPacked()
        {
            Solution solution = new Solution(new Settings { Root = root }, new CreateProjectScreen(null));
            BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            string pcm;
            using (CreateProjectScreen screen = new CreateProjectScreen(solution))
            {
                ((TextBox)typeof(CreateProjectScreen).GetField("nameTextBox", flags).GetValue(screen)).Text = "MyStrategy";
                ((TextBox)typeof(CreateProjectScreen).GetField("folderTextBox", flags).GetValue(screen)).Text = root;
                // Invoked as a click would invoke it, with a null sender; the OK result shows that
                // the name and folder were accepted.
                typeof(CreateProjectScreen).GetMethod("ok_Click", flags).Invoke(screen, new object[] { null, EventArgs.Empty });
                Assert.Equal(DialogResult.OK, screen.DialogResult);
                Assert.True(solution.AddModule(screen));
            }
            ProjectModule module = (ProjectModule)solution.GetModuleByName("MyStrategy");
            Assert.True(File.Exists(Path.Combine(root, "MyStrategy.ptl")));

            Assert.True(solution.Build(module));
            // ExeFileName is the built .pcm, which is the file both Run and Merge Packages use.
            pcm = module.ExeFileName;
            Assert.True(File.Exists(pcm));

            // Run: the tester's controller loads the built module as the script it runs.
            MethodInfo load = typeof(com.bravoro.zendetro.controls.builder.Builder).Assembly.GetType("Bootstrap.StartupController").GetMethod("Load", BindingFlags.Static | BindingFlags.NonPublic);
            // Load is static and non-public; a non-null result means the module was loaded as a
            // script.
            Assert.NotNull(load.Invoke(null, new object[] { module }));

            string pack = Path.Combine(root, "default.pack");
            Assert.True(solution.PackFiles(new[] { pcm }, pack));
            // A non-empty file only shows that something was written; its contents are not
            // checked.
            Assert.True(new FileInfo(pack).Length > 0);
        }

        [Fact]
        public void PackedModulesUnpackWithTheirTextIntact()
        {
            // A pack as PackFiles writes it: each module's XML saved in turn, then encrypted.
            string comment = "\u0418\u043d\u0434\u0438\u043a\u0430\u0442\u043e\u0440 ??? \u20ac";
            // Each Save appends a whole document with its own declaration, so the stream holds the
            // documents back to back.
            MemoryStream parts = new MemoryStream();
            foreach (string name in new[] { "Alpha", "Beta" })
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                // The comment holds non-ASCII characters, so the comparison at the end shows that
                // the text survived encryption and unpacking.
                doc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><module><generalInfo><projectName>" + name
                            + "</projectName><projectComments>" + comment + "</projectComments></generalInfo></module>");
                doc.Save(parts);
            }
            string pack = Path.Combine(root, "text.pack");
            File.WriteAllBytes(pack, SharedHelper.EncryptString(parts.ToArray()));

            Solution solution = new Solution(new Settings { Root = root }, new CreateProjectScreen(null));
            Assert.True(solution.UnPackFiles(pack, true));
            foreach (string name in new[] { "Alpha", "Beta" })
            {
                System.Xml.XmlDocument doc = null;
                // GetXmlFromFile returns 0 when it reads the file and fills doc through ref; each
                // part was unpacked to root under its project name with a .pcm extension.
                Assert.Equal(0, SharedHelper.GetXmlFromFile(Path.Combine(root, name + ".pcm"), ref doc));
                Assert.Equal(comment, doc.GetElementsByTagName("projectComments")[0].InnerText);
            }
        }

        [Fact]
        public void APackWithABrokenPartIsReportedAndKept()
        {
            // The second part was cut short: the pack is not taken as unpacked and stays for the next start.
            byte[] parts = System.Text.Encoding.UTF8.GetBytes("<?xml version=\"1.0\"?><module><generalInfo><projectName>Alpha</projectName></generalInfo></module>"
                                                              + "<?xml version=\"1.0\"?><module><generalInfo><projectName>Beta</projectName>");
            string pack = Path.Combine(root, "cut.pack");
            File.WriteAllBytes(pack, SharedHelper.EncryptString(parts));

            Solution solution = new Solution(new Settings { Root = root }, new CreateProjectScreen(null));
            // False means the truncated second part was reported rather than ignored.
            Assert.False(solution.UnPackFiles(pack, true));
            Assert.True(File.Exists(pack));
        }
    }
}
