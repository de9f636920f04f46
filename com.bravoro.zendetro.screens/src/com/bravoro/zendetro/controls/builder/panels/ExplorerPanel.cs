/*
 * Shows the working folder as a tree of folders and files and opens the chosen file in the builder
 * or, for a history file, in the tester. populate clears the tree and the `files` name set, then
 * addDirectoryAndChildren walks the folder depth first and keeps only listed extensions and
 * history files. Files in the history folder whose extension is a number are merged into one node
 * per base name. The working folder is saved through Properties as a hidden value and restored in
 * callBack, which rebuilds the tree. The constructor subscribes to the solution's ModuleAddedEvent
 * and destroy unsubscribes from it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using System.IO;
using System.Drawing;
using Crownwood.DotNetMagic.Docking;
using System.ComponentModel;
using com.bravoro.zendetro.util;
using System.Collections;
using PTLCompilerServices.ProjectDescriptors;
using PTLRuntime.Shared;

using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.controls.panels;

namespace com.bravoro.zendetro.controls.builder.panels
{
    public class ExplorerPanel : ApplicationPanelNew, IApplicationPanel2, IHotKeyPanel
    {
        private enum FontRole { Solution, Properties, Property, ProjectModule, MainModule };

        /// <summary>
        /// Base names of history files already given a node during the current populate; it is
        /// cleared together with the tree, so a name seen in an earlier build does not hide a node
        /// in the next one.
        /// </summary>
        Dictionary<string, bool> files = new Dictionary<string, bool>();
        private string _workingDirectory;

        /// <summary>
        /// Extensions that get a node of their own. The lookup uses the dictionary's default
        /// ordinal comparer, so ".PTL" is not matched even though setIconFromExtension lowercases
        /// before choosing an icon.
        /// </summary>
        Dictionary<string, bool> _supportedFileEXtensions;
        /// <summary>
        /// Last tooltip text set on the tree; MouseMove compares against it so SetToolTip runs only
        /// when the hovered node's text changes.
        /// </summary>
        string tooltipHandler;

        internal ExplorerPanel(Solution solution, BaseApplication application)
            : base(application)
        {
            // Initialize runs before _workingDirectory is read, and populate runs last because it
            // needs both the extension set and the folder.
            Initialize();

            _workingDirectory = Builder.Instance.BParam.StrategyFolder;

            // A project the new-project screens add lands in the working folder, so the tree is
            // read again then.
            _solution = solution;
            if (_solution != null)
                _solution.ModuleAddedEvent += solution_ModuleAdded;

            // Builds the tree right away, so the panel shows the folder as soon as it is created.
            populate();
        }

        private void solution_ModuleAdded(object sender, ModuleEventArgs e)
        {
            // Any module added to the solution rebuilds the whole tree rather than inserting one
            // node.
            populate();
        }

        #region Controls Processing

        private System.Windows.Forms.ToolTip explorerToolTip;
        private System.Windows.Forms.ToolStripMenuItem compileModuleToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem buildProjectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rebuildProjectToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem addNewModuleToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addExistToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem setAsMainModuleToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem propertiesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem refreshToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem changeWorkingDirectoryToolStripMenuItem;
        /// <summary>
        /// Container that owns the image list and tooltip created in InitializeComponent.
        /// </summary>
        private IContainer components;
        private Solution _solution;
        private Crownwood.DotNetMagic.Controls.TreeControl treeControl1;
        private ImageList explorerImageList;

        protected void Initialize()
        {
            InitializeComponent();

            treeControl1.SetTreeControlStyle(TreeControlStyles.StandardThemed);

            _supportedFileEXtensions = new Dictionary<string, bool>();
            _supportedFileEXtensions[".ptl"] = true;
            _supportedFileEXtensions[".mql"] = true;
            _supportedFileEXtensions[".mq4"] = true;
            _supportedFileEXtensions[".els"] = true;
            _supportedFileEXtensions[".txt"] = true;
            _supportedFileEXtensions[".ini"] = true;
            _supportedFileEXtensions[".xml"] = true;
            _supportedFileEXtensions[".txt"] = true;
            _supportedFileEXtensions[".bmp"] = true;
            _supportedFileEXtensions[".jpg"] = true;

            popupMenu1.Opening += new System.ComponentModel.CancelEventHandler(popupMenu1_Opening);
            // The context menu shows the refresh and change-folder commands; popupMenu1_Opening
            // updates item state each time it opens.
            popupMenu1.Items.AddRange(new ToolStripItem[] { refreshToolStripMenuItem, changeWorkingDirectoryToolStripMenuItem });

            // Automatic label editing is off; editing starts only through BeginEdit on F2 in
            // treeControl1_KeyDown.
            treeControl1.AutoEdit = false;

            compileModuleToolStripMenuItem.Image = Resources.getIcon("resources.builder.icons.Compile.ico").ToBitmap();
            buildProjectToolStripMenuItem.Image = Resources.getIcon("resources.builder.icons.Build.ico").ToBitmap();
            addNewModuleToolStripMenuItem.Image = Resources.getIcon("resources.builder.icons.AddNew.ico").ToBitmap();
            addExistToolStripMenuItem.Image = Resources.getIcon("resources.builder.icons.AddExist.ico").ToBitmap();
            removeToolStripMenuItem.Image = Resources.getIcon("resources.builder.icons.Delete.ico").ToBitmap();
            propertiesToolStripMenuItem.Image = Resources.getIcon("resources.builder.icons.Settings.ico").ToBitmap();
            addBottomMenu();

            Icon = Resources.getIcon("resources.builder.icons.ProExplor.ico");
            dockState = State.DockBottom;
            _floatState = false;
            Detached = false;
            UserLinkingEnabled = false;
            // Panel chrome set up once at creation: docked at the bottom, not floating, not
            // attached, with the advanced title bar.
            EnableAdvancedTitleBar();
            VisName = Resources.getResource("builder.mainform.menu.pexpl");

            Localize();
        }

        private void clearContent()
        {
            treeControl1.Nodes.Clear();
            files.Clear();
        }

        /// <summary>
        /// Заполняет дерево документами
        /// </summary>
        public override void populate()
        {
            // Clearing `files` here matters: without it, history base names from the previous
            // build would block their nodes in this one.
            clearContent();

            // The whole tree is built off-screen and added with one call at the end.
            Node root = addDirectoryAndChildren(_workingDirectory);

            root.Expand();
            root.ImageIndex = 0;
            // The root shows a fixed caption instead of the folder's own name, which
            // addDirectoryAndChildren gave it.
            root.Text = "Working directory";

            treeControl1.Nodes.Add(root);
        }

        /// <summary>
        /// Рекурсивное добавление подразделов и файлов в текущий
        /// </summary>
        private Node addDirectoryAndChildren(string directoryInfo)
        {
            // Each call takes one folder path and returns a node holding its subfolders, then its
            // files, built recursively.
            DirectoryInfo dirInfo = new DirectoryInfo(directoryInfo);
            Node halfParent = new Node(dirInfo.Name);

            // Plain string equality, so the history folder is recognized only when the path is
            // spelled exactly like HistoryFolder, including case and trailing separator.
            if (directoryInfo == Builder.Instance.BParam.HistoryFolder)
            {
                // Index 8 is historyfolder.gif in explorerImageList; setIconFromExtension leaves 8
                // in place for folders.
                halfParent.ImageIndex = 8;
            }

            Node child;

            DirectoryInfo[] childDirectoryesInfo = null;
            FileInfo[] childFilesInfo = null;

            try
            {
                // An unreadable folder, for example one where access is denied, yields no children
                // here; the empty catch keeps the walk going and the folder appears as an empty
                // node.
                childDirectoryesInfo = dirInfo.GetDirectories();
            }
            catch (Exception) { }

            if (childDirectoryesInfo != null)
            {
                for (int i = 0; i < childDirectoryesInfo.Length; ++i)
                {
                    // Depth-first recursion; a deep folder tree means a deep call stack and a full
                    // disk walk on every populate.
                    child = addDirectoryAndChildren(childDirectoryesInfo[i].FullName);

                    child.Tag = childDirectoryesInfo[i];
                    // A null extension marks a folder: it gets folder.gif (0) unless the recursion
                    // already gave it the history icon (8).
                    setIconFromExtension(ref child, null);

                    halfParent.Nodes.Add(child);
                }
            }

            try
            {
                childFilesInfo = dirInfo.GetFiles();
            }
            catch (Exception) { }

            if (childFilesInfo != null)
            {
                for (int i = 0; i < childFilesInfo.Length; i++)
                {
                    // A file in the history folder with a listed extension, such as a .txt, takes
                    // this branch and shows under its full name.
                    if (isCompilied(childFilesInfo[i].Extension))
                    {
                        child = new Node(childFilesInfo[i].Name);
                        child.Tag = childFilesInfo[i];

                        setIconFromExtension(ref child, childFilesInfo[i].Extension);

                        halfParent.Nodes.Add(child);
                    }
                    else if (isHistory(childFilesInfo[i]))
                    {
                        // Example: history files run.1 and run.2 both reduce to "run"; only the
                        // first one GetFiles returns gets a node and becomes its tag.
                        string hfs = Path.GetFileNameWithoutExtension(childFilesInfo[i].Name);

                        if (!files.ContainsKey(hfs))
                        {
                            child = new Node(hfs);
                            child.Tag = childFilesInfo[i];
                            setIconFromExtension(ref child, childFilesInfo[i].Extension);
                            // Overrides the icon setIconFromExtension just chose (a numeric
                            // extension falls to the default, 2) with index 6, 31.png.
                            child.ImageIndex = 6;

                            halfParent.Nodes.Add(child);

                            files[hfs] = true;
                        }
                    }
                }
            }
            return halfParent;
        }

        private bool isCompilied(string ext)
        {
            return _supportedFileEXtensions.ContainsKey(ext);
        }

        private bool isHistory(FileInfo fileInfo)
        {
            // Only files directly inside the history folder qualify; the same exact path
            // comparison as for folders applies.
            if (fileInfo.DirectoryName == Builder.Instance.BParam.HistoryFolder)
            {
                // The extension without its dot must parse as an int: ".15" and ".-3" qualify,
                // while ".log" and a missing extension (empty string) do not.
                return int.TryParse(fileInfo.Extension.TrimStart(new char[] { '.' }), out int cc);
            }
            return false;
        }

        private void treeControl1_BeforeExpand(TreeControl sender, CancelNodeEventArgs e)
        {
            // Swaps only between folder.gif (0) and folder_open.gif (1); the history folder (8)
            // and file icons are untouched.
            if (e.Node.ImageIndex == 0)
            {
                e.Node.ImageIndex = 1;
            }
        }

        private void treeControl1_BeforeCollapse(TreeControl sender, CancelNodeEventArgs e)
        {
            if (e.Node.ImageIndex == 1)
            {
                e.Node.ImageIndex = 0;
            }
        }

        private void startTesterOrBuilder()
        {
            Node selectedNode = treeControl1.SelectedNode;

            // Folder nodes carry a DirectoryInfo tag and the root node built by populate gets no
            // tag, so neither opens anything.
            if (selectedNode == null || selectedNode.Tag == null || !(selectedNode.Tag is FileInfo))
            {
                return;
            }

            FileInfo file = selectedNode.Tag as FileInfo;

            if (isHistory(file))
            {
                // The tester receives only the file name without its folder; other files pass
                // their full path to OpenFile.
                Builder.Instance.OpenTesterFromHistory(file.Name);
            }
            else
            {
                Builder.Instance.OpenFile(file.FullName);
            }
        }

        private void treeControl1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            startTesterOrBuilder();
        }

        private void setIconFromExtension(ref Node x, string ext)
        {
            if (ext != null)
            {
                // Lowercasing makes ".TXT" and ".txt" pick the same icon, though isCompilied has
                // already filtered with case-sensitive keys.
                ext = ext.ToLower();
            }

            switch (ext)
            {
                case ".txt":
                    x.ImageIndex = 3;
                    break;
                case ".ini":
                case ".xml":
                    x.ImageIndex = 4;
                    break;
                case ".mql":
                case ".els":
                case ".ptl":
                case ".mq4":
                    x.ImageIndex = 5;
                    break;
                // Reached for folders, which are passed a null extension.
                case null:
                    if (x.ImageIndex != 8)
                        x.ImageIndex = 0;
                    break;
                default:
                    // Any other listed extension (.bmp, .jpg) and numeric history extensions get
                    // file.gif.
                    x.ImageIndex = 2;
                    break;
            }
        }

        public string WorkingDirectory
        {
            get { return _workingDirectory; }
            set
            {
                // Setting the folder does not rebuild the tree; populate must be called
                // afterwards, as callBack and the folder dialog do.
                _workingDirectory = value;
            }
        }

        private void treeControl1_KeyDown(object sender, KeyEventArgs e)
        {
            if (treeControl1.SelectedNode == null) return;

            if (e.KeyCode == Keys.F2)
            {
                // Only nodes tagged with a ProjectModule or Solution can be renamed; folder and
                // file nodes from populate carry DirectoryInfo or FileInfo tags and never enter
                // edit mode.
                if (treeControl1.SelectedNode.Tag is ProjectModule || treeControl1.SelectedNode.Tag is Solution)
                {
                    treeControl1.SelectedNode.BeginEdit();
                }
            }

            if (e.KeyCode == Keys.Return)
            {
                // Enter does the same as a double-click on the selected node.
                startTesterOrBuilder();
            }
        }

        public override System.Collections.ArrayList Properties
        {
            get
            {
                ArrayList __returnValue = base.Properties;
                // Adds the working folder to the base properties as a hidden entry, so it is saved
                // with the panel and read back by callBack.
                __returnValue.Add(new DynProperty("WorkingDirectory", _workingDirectory, 3, "hidden"));

                return __returnValue;
            }
            set
            {
                base.Properties = value;
            }
        }

        public override void callBack(System.Collections.ArrayList properties)
        {
            base.callBack(properties);
            DynProperty wd = DynProperty.getPropertyByName(properties, "WorkingDirectory");
            if (wd != null)
            {
                // Without a WorkingDirectory entry the current folder and tree are kept as they
                // are.
                _workingDirectory = wd.Value.ToString();
                populate();
            }
        }
        public override void destroy()
        {
            if (_solution != null)
                _solution.ModuleAddedEvent -= solution_ModuleAdded;
            base.destroy();
        }

        public override string ToString()
        {
            return "BUILDEREXPLORERPANEL";
        }
        #endregion Controls Processing

        private void treeControl1_StartDrag(TreeControl sender, StartDragEventArgs e)
        {
            // Only history files can be dragged, and the payload is their FileInfo; any other node
            // cancels the drag.
            if (e.Node.Tag is FileInfo && isHistory((FileInfo)e.Node.Tag))
            {
                e.Object = e.Node.Tag;
            }
            else
            {
                e.Cancel = true;
            }
        }

        private void treeControl1_MouseMove(object sender, MouseEventArgs e)
        {
            Node node = treeControl1.GetNodeAt(e.X, e.Y);
            // The tooltip is the text of the hovered node's tag; no node or no tag gives a null
            // tip, which clears it.
            string tt = (node != null && node.Tag != null) ? node.Tag.ToString() : null;
            if (tt != tooltipHandler)
            {
                explorerToolTip.SetToolTip(treeControl1, tt);
                tooltipHandler = tt;
            }
        }

        #region PopupMenu Events Processing
        private void popupMenu1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // getSelectedModule walks up from the selection, so a property leaf under a module
            // also enables Compile, provided the module reports NeedCompilation.
            compileModuleToolStripMenuItem.Enabled = (getSelectedModule() == null) ? false : getSelectedModule().NeedCompilation;
            buildProjectToolStripMenuItem.Enabled = (_solution == null) ? false : _solution.NeedCompilation;

            // Rebuild and the add commands depend only on a solution being present, not on the
            // selection.
            rebuildProjectToolStripMenuItem.Enabled = addNewModuleToolStripMenuItem.Enabled = addExistToolStripMenuItem.Enabled = (_solution == null) ? false : true;
            setAsMainModuleToolStripMenuItem.Enabled = removeToolStripMenuItem.Enabled = propertiesToolStripMenuItem.Enabled =
                (getSelectedModule() == null) ? false : true;

            // The add and remove items stay hidden whatever the enabled state computed above.
            addNewModuleToolStripMenuItem.Visible = addExistToolStripMenuItem.Visible = removeToolStripMenuItem.Visible = false;
        }

        private void compileModuleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Builder.Instance != null && getSelectedModule() != null)
            {
                // `as ProjectModule` yields null when the found Module is another kind, and that
                // null is passed to BuildModule.
                Builder.Instance.BuildModule(getSelectedModule() as ProjectModule);
            }
        }

        private void buildProjectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Builder.Instance != null)
            {
                // false asks for a normal build; the rebuild handler below passes true.
                Builder.Instance.BuildSolution(false);
            }
        }

        private void rebuildProjectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Builder.Instance != null)
            {
                Builder.Instance.BuildSolution(true);
            }
        }

        private void addNewModuleToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void addExistToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void setAsMainModuleToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void removeToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void propertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Module module = getSelectedModule();
            if (module != null)
            {
                // Passes null to the properties window when the selected module is not a
                // ProjectModule.
                Builder.ShowPropertiesWindow(module as ProjectModule);
            }
        }

        private void refreshToolStripMenuItem_Click(object sender, EventArgs e)
        {
            populate();
        }

        private void changeWorkingDirectoryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            dlg.ShowNewFolderButton = true;
            // The dialog opens on My Computer with the current working folder preselected.
            dlg.RootFolder = Environment.SpecialFolder.MyComputer;
            dlg.SelectedPath = _workingDirectory;

            // Only an OK result changes the folder and rebuilds; cancelling keeps the tree as it
            // is.
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                _workingDirectory = dlg.SelectedPath;
                populate();
            }
            else
            {
                dlg.Dispose();
            }
        }
        #endregion PopupMenu Events Processing

        #region Solution
        private void addSolution(Solution newSolution)
        {
            if (newSolution == null) return;

            string cs = "";

            Node solution = new Node(cs);

            solution.Icon = Icon;

            solution.NodeFont = getTreeFont(FontRole.Solution);

            solution.Tag = newSolution;

            // One node per project module, each with a Properties child; the icon follows the
            // module type, e.g. Library loads "resources.builder.bitmaps.2.bmp" and any unlisted
            // type loads number 23.
            foreach (ProjectModule st in _solution.ProjectModules)
            {
                Node n = new Node(st.Name);
                int mod = 0;
                switch (st.ModuleType)
                {
                    case ProjectType.Indicator:
                        mod = 0; break;
                    case ProjectType.Experter:
                        mod = 1; break;
                    case ProjectType.Library:
                        mod = 2; break;
                    case ProjectType.Script:
                        mod = 3; break;
                    default:
                        mod = 23;
                        break;
                }

                n.Image = Resources.getBmp("resources.builder.bitmaps." + mod + ".bmp");

                n.NodeFont = getTreeFont(FontRole.ProjectModule);

                n.Nodes.Add(getPropertesAsNodes(st));

                n.Tag = st;

                solution.Nodes.Add(n);
            }
            // The solution node is expanded before it is added, so its modules show at once.
            solution.Expand();

            treeControl1.Nodes.Add(solution);
        }

        private void clearSolution()
        {
            // Removes every node, including the folder tree built by populate, and drops the
            // solution reference.
            treeControl1.Nodes.Clear();

            VisName = "Project Explorer";

            _solution = null;
        }
        #endregion Solution

        #region Helpers
        private Font getTreeFont(FontRole nav)
        {
            // Returns a new Font on every call, so each node gets its own instance; Property text
            // is slightly smaller (8.5) than the others (8.75).
            switch (nav)
            {
                case FontRole.Solution: return new Font("Tahoma", 8.75F, FontStyle.Underline);
                case FontRole.ProjectModule: return new Font("Tahoma", 8.75F, FontStyle.Regular);
                case FontRole.MainModule: return new Font("Tahoma", 8.75F, FontStyle.Bold);
                case FontRole.Properties: return new Font("Tahoma", 8.75F, FontStyle.Regular);
                case FontRole.Property: return new Font("Tahoma", 8.5F, FontStyle.Regular);
                default: return new Font("Tahoma", 8.25F, FontStyle.Regular);
            }
        }
        private Crownwood.DotNetMagic.Controls.Node getPropertesAsNodes(IInformation information)
        {
            // Builds thirteen leaf nodes in a fixed order, from name through output folder, under
            // one "Properties" parent.
            Node name = new Node();
            name.Text = "name: " + information.Name;
            Node type = new Node();
            type.Text = $"type: {information.ModuleType}";
            Node lang = new Node();
            lang.Text = $"lang: {information.ModuleLanguage}";
            Node vers = new Node();
            vers.Text = "version: " + information.Version;
            Node mauth = new Node();
            mauth.Text = "author: " + information.Author;
            Node comp = new Node();
            comp.Text = "company: " + information.Company;
            Node comm = new Node();
            comm.Text = "comments: " + information.Comments;
            Node copy = new Node();
            copy.Text = "copyright: " + information.Copyright;
            Node dema = new Node();
            // Ticks of 0, the default DateTime, shows "unlimited"; any later date shows "valid
            // until" with that date.
            dema.Text = "demo: " + ((information.ExpirationDate.Ticks > 0) ? $"valid until {information.ExpirationDate}" : "unlimited");
            Node pass = new Node();
            pass.Text = "pass: " + information.Password;
            Node date = new Node();
            date.Text = $"created: {information.DateOfCreation}";
            Node link = new Node();
            link.Text = "fileName: " + information.FileName;
            Node outp = new Node();
            outp.Text = "output: " + information.OutputDirectory;

            Node parent = new Node("Properties");
            parent.Nodes.AddRange(new Node[] { name, type, lang, vers, mauth, comp, comm, copy, dema, pass, date, link, outp });

            foreach (Node n in parent.Nodes)
            {
                n.NodeFont = getTreeFont(FontRole.Property);
                n.Image = Resources.getBmp("resources.builder.bitmaps.16.bmp");
            }

            parent.NodeFont = getTreeFont(FontRole.Properties);
            parent.Image = Resources.getBmp("resources.builder.bitmaps.16.bmp");

            return parent;
        }

        private Module getSelectedModule()
        {
            // Walks from the selection up through its parents and returns the first Module tag, so
            // a property leaf resolves to the module two levels up; null when no ancestor holds
            // one.
            Node parentNode = treeControl1.SelectedNode;

            while (parentNode != null)
            {
                if (parentNode.Tag != null && parentNode.Tag is Module)
                {
                    return parentNode.Tag as Module;
                }
                parentNode = parentNode.Parent;
            }

            return null;
        }
        #endregion Helpers

        #region Localization
        public void Localize()
        {
        }
        #endregion Localization

        /// <summary>
        /// Creates the tree, image list, tooltip and menu items and wires the tree events to the
        /// handlers above; the key order of explorerImageList fixes the ImageIndex numbers used
        /// throughout, from folder.gif at 0 to historyfolder.gif at 8.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExplorerPanel));
            this.treeControl1 = new Crownwood.DotNetMagic.Controls.TreeControl();
            this.explorerImageList = new System.Windows.Forms.ImageList(this.components);
            this.explorerToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.compileModuleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.refreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.changeWorkingDirectoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.buildProjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rebuildProjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.addNewModuleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addExistToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setAsMainModuleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.propertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SuspendLayout();
            // 
            // imageList2
            // 
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.Images.SetKeyName(0, "");
            this.imageList2.Images.SetKeyName(1, "");
            this.imageList2.Images.SetKeyName(2, "");
            this.imageList2.Images.SetKeyName(3, "");
            this.imageList2.Images.SetKeyName(4, "");
            this.imageList2.Images.SetKeyName(5, "");
            this.imageList2.Images.SetKeyName(6, "");
            this.imageList2.Images.SetKeyName(7, "");
            // 
            // treeControl1
            // 
            this.treeControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeControl1.FocusNode = null;
            this.treeControl1.HotBackColor = System.Drawing.Color.Empty;
            this.treeControl1.HotForeColor = System.Drawing.Color.Empty;
            this.treeControl1.ImageList = this.explorerImageList;
            this.treeControl1.LabelEdit = false;
            this.treeControl1.Location = new System.Drawing.Point(0, 0);
            this.treeControl1.Name = "treeControl1";
            this.treeControl1.SelectedNode = null;
            this.treeControl1.SelectedNoFocusBackColor = System.Drawing.SystemColors.Control;
            this.treeControl1.SelectMode = Crownwood.DotNetMagic.Controls.SelectMode.Row;
            this.treeControl1.Size = new System.Drawing.Size(292, 273);
            this.treeControl1.TabIndex = 1;
            this.treeControl1.Text = "treeControl1";
            this.treeControl1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeControl1_KeyDown);
            this.treeControl1.NodeDrag += new Crownwood.DotNetMagic.Controls.StartDragEventHandler(this.treeControl1_StartDrag);
            this.treeControl1.AfterLabelEdit += new Crownwood.DotNetMagic.Controls.LabelEditEventHandler(this.treeControl1_AfterLabelEdit);
            this.treeControl1.BeforeCollapse += new Crownwood.DotNetMagic.Controls.CancelNodeEventHandler(this.treeControl1_BeforeCollapse);
            this.treeControl1.BeforeExpand += new Crownwood.DotNetMagic.Controls.CancelNodeEventHandler(this.treeControl1_BeforeExpand);
            this.treeControl1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.treeControl1_MouseDoubleClick);
            this.treeControl1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.treeControl1_MouseMove);
            // 
            // explorerImageList
            // 
            this.explorerImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("explorerImageList.ImageStream")));
            this.explorerImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.explorerImageList.Images.SetKeyName(0, "folder.gif");
            this.explorerImageList.Images.SetKeyName(1, "folder_open.gif");
            this.explorerImageList.Images.SetKeyName(2, "file.gif");
            this.explorerImageList.Images.SetKeyName(3, "text.png");
            this.explorerImageList.Images.SetKeyName(4, "41s.png");
            this.explorerImageList.Images.SetKeyName(5, "strategy.gif");
            this.explorerImageList.Images.SetKeyName(6, "31.png");
            this.explorerImageList.Images.SetKeyName(7, "46.png");
            this.explorerImageList.Images.SetKeyName(8, "historyfolder.gif");
            // 
            // compileModuleToolStripMenuItem
            // 
            this.compileModuleToolStripMenuItem.Name = "compileModuleToolStripMenuItem";
            this.compileModuleToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
            this.compileModuleToolStripMenuItem.Text = "Compile module";
            this.compileModuleToolStripMenuItem.Click += new System.EventHandler(this.compileModuleToolStripMenuItem_Click);
            // 
            // refreshToolStripMenuItem
            // 
            this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
            this.refreshToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
            this.refreshToolStripMenuItem.Text = "Refresh";
            this.refreshToolStripMenuItem.Click += new System.EventHandler(this.refreshToolStripMenuItem_Click);
            // 
            // changeWorkingDirectoryToolStripMenuItem
            // 
            this.changeWorkingDirectoryToolStripMenuItem.Name = "changeWorkingDirectoryToolStripMenuItem";
            this.changeWorkingDirectoryToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
            this.changeWorkingDirectoryToolStripMenuItem.Text = "Change working directory";
            this.changeWorkingDirectoryToolStripMenuItem.Click += new System.EventHandler(this.changeWorkingDirectoryToolStripMenuItem_Click);
            // 
            // buildProjectToolStripMenuItem
            // 
            this.buildProjectToolStripMenuItem.Name = "buildProjectToolStripMenuItem";
            this.buildProjectToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
            this.buildProjectToolStripMenuItem.Text = "Build Project";
            this.buildProjectToolStripMenuItem.Click += new System.EventHandler(this.buildProjectToolStripMenuItem_Click);
            // 
            // rebuildProjectToolStripMenuItem
            // 
            this.rebuildProjectToolStripMenuItem.Name = "rebuildProjectToolStripMenuItem";
            this.rebuildProjectToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
            this.rebuildProjectToolStripMenuItem.Text = "Rebuild Project";
            this.rebuildProjectToolStripMenuItem.Click += new System.EventHandler(this.rebuildProjectToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(178, 6);
            // 
            // addNewModuleToolStripMenuItem
            // 
            this.addNewModuleToolStripMenuItem.Name = "addNewModuleToolStripMenuItem";
            this.addNewModuleToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
            this.addNewModuleToolStripMenuItem.Text = "Add New Module";
            this.addNewModuleToolStripMenuItem.Click += new System.EventHandler(this.addNewModuleToolStripMenuItem_Click);
            // 
            // addExistToolStripMenuItem
            // 
            this.addExistToolStripMenuItem.Name = "addExistToolStripMenuItem";
            this.addExistToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
            this.addExistToolStripMenuItem.Text = "Add Existing Module";
            this.addExistToolStripMenuItem.Click += new System.EventHandler(this.addExistToolStripMenuItem_Click);
            // 
            // setAsMainModuleToolStripMenuItem
            // 
            this.setAsMainModuleToolStripMenuItem.Name = "setAsMainModuleToolStripMenuItem";
            this.setAsMainModuleToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
            this.setAsMainModuleToolStripMenuItem.Text = "Set As Main Module";
            this.setAsMainModuleToolStripMenuItem.Click += new System.EventHandler(this.setAsMainModuleToolStripMenuItem_Click);
            // 
            // removeToolStripMenuItem
            // 
            this.removeToolStripMenuItem.Name = "removeToolStripMenuItem";
            this.removeToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
            this.removeToolStripMenuItem.Text = "Remove";
            this.removeToolStripMenuItem.Click += new System.EventHandler(this.removeToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(178, 6);
            // 
            // propertiesToolStripMenuItem
            // 
            this.propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
            this.propertiesToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
            this.propertiesToolStripMenuItem.Text = "Properties...";
            this.propertiesToolStripMenuItem.Click += new System.EventHandler(this.propertiesToolStripMenuItem_Click);
            // 
            // ExplorerPanel
            // 
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.Controls.Add(this.treeControl1);
            this.Name = "ExplorerPanel";
            this.ResumeLayout(false);

        }



        public string PanelName
        {
            // The name is the fixed string from ToString.
            get { return this.ToString(); }
        }

        public List<HotKeyActionBase> PanelHotKeys
        {
            // A new empty list on every call: the panel defines no hotkeys of its own.
            get { return new List<HotKeyActionBase>(); }
        }

        public void Panel_KeyUp(object sender, KeyEventArgs e)
        {
            // Key releases go to the builder, which handles hotkeys for all panels.
            if (Builder.Instance != null) Builder.Instance.Panel_KeyUp(sender, e);
        }

        private void treeControl1_AfterLabelEdit(TreeControl sender, Crownwood.DotNetMagic.Controls.LabelEditEventArgs e)
        {
            // An empty or null label cancels the edit, so a node never ends up with a blank name.
            if (String.IsNullOrEmpty(e.Label))
            {
                e.Cancel = true;
                return;
            }

            // Only a ProjectModule is renamed, through its IEditableInformation Name; other tags
            // keep the edited text on the node only.
            if (e.Node.Tag is ProjectModule)
            {
                (e.Node.Tag as IEditableInformation).Name = e.Label;
            }
        }
    }
}
