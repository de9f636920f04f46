/*
 * A lookup panel that lists indicator, strategy and auto-broker scripts from the indicator manager
 * as a tree grouped by type, shaped by the search text, the advanced search mode and the user's
 * permissions. Script add and remove events only mark the list for rebuilding. The selected node
 * drives the toolbar and menu state and a description pane built from the project XML. Open looks
 * for the script's source by name in a static cache of files found under the program folder,
 * rescanning once on a miss, and falls back to a file dialog. Dragging yields a chain of indicator
 * or strategy modules, or a single auto-broker.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Crownwood.DotNetMagic.Controls;
using PTLCompilerServices.ProjectDescriptors;
using PTLRuntime.Shared;
using System.Windows.Forms;
using System.Xml;
using com.bravoro.zendetro.util;
using PTLCompilerServices;
using PTLRuntime;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.gui;
using System.IO;
using com.bravoro.zendetro.chart;
namespace com.bravoro.zendetro.gui.element
{
    public class ScriptsLookup : BaseItemLookup
    {
        /// <summary>
        /// Limits which script groups Populate may build; any value other than
        /// ScriptLookupUndefined also makes Populate drop the group header and list that group's
        /// scripts at the top level.
        /// </summary>
        private ScriptLookupMode lookupType;
        /// <summary>
        /// Set from the advanced search control when its criteria change; groups it excludes are
        /// not built, but their script counts still go into totalCount.
        /// </summary>
        private ScriptLookupMode searchMode;
        private AdvancedSearchScriptLookup advancedSearch;
        private ToolStripButton createButton;
        private ToolStripButton openButton;
        private ToolStripMenuItem createMenuItem;
        private ToolStripMenuItem openMenuItem;
        private System.Drawing.Image scriptsImage;
        private System.Drawing.Image indicatorImage;
        private System.Drawing.Image strategyImage;
        private System.Drawing.Image autoBrokerImage;
        /// <summary>
        /// Source file paths found under the program folder, shared by all instances; null means
        /// the folder has not been scanned yet or the cache was cleared for a rescan.
        /// </summary>
        private static string[] projectFiles;
        /// <summary>
        /// Both counters are zeroed by Populate() and grow across groups: totalCount counts every
        /// script name met, shownCount only the nodes actually added, and both feed UpdateStatus.
        /// </summary>
        private int totalCount;
        private int shownCount;
        /// <summary>
        /// Only changes the advanced search control; searchMode follows when that control raises
        /// CriteriaChanged.
        /// </summary>
        public void SetType(ScriptLookupMode mode)
        {
            advancedSearch.Mode = mode;
        }
        /// <summary>
        /// Permission flags read once in the constructor; they decide whether the strategy and
        /// auto-broker groups exist at all, and a group blocked here adds nothing to totalCount
        /// either.
        /// </summary>
        private bool builderAllowed = true;
        private bool lockAllowed = true;
        public ScriptsLookup()
        {
            scriptsImage = Resources.getBmp("resources.main.scripts.gif");
            indicatorImage = Resources.getBmp("resources.main.scripts_indicator.gif");
            strategyImage = Resources.getBmp("resources.main.scripts_strategy.gif");
            autoBrokerImage = Resources.getBmp("resources.main.scripts_autobrocker.gif");
            builderAllowed = BaseApplication.App.MultiDataCache.isAllowed("FUNCTION_BUILDER");
            lockAllowed = BaseApplication.App.MultiDataCache.isAllowed("FUNCTION_LOCK");
            advancedSearch = new AdvancedSearchScriptLookup();
            advancedSearch.CriteriaChanged += AdvancedSearch_CriteriaChanged;
            InitializeAdvancedSearchControl(advancedSearch);
            createButton = new ToolStripButton(Resources.getResource("appendscript.create"));
            createButton.Click += new EventHandler(this.CreateButton_Click);
            createButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            createButton.Image = Resources.getBmp("resources.main.scriptNew.gif");
            toolStrip.Items.Add(createButton);
            openButton = new ToolStripButton(Resources.getResource("appendscript.open"));
            openButton.Click += OpenButton_Click;
            openButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            openButton.Image = Resources.getBmp("resources.main.scriptEdit.gif");
            // Open stays disabled until UpdateToolbar sees a selected item.
            openButton.Enabled = false;
            toolStrip.Items.Add(openButton);
            openMenuItem = new ToolStripMenuItem(Resources.getResource("appendscript.open"));
            openMenuItem.Click += OpenButton_Click;
            openMenuItem.Text = Resources.getResource("appendscript.open");
            openMenuItem.Image = Resources.getBmp("resources.main.scriptEdit.gif");
            openMenuItem.Enabled = false;
            contextMenu.Items.Insert(0, openMenuItem);
            createMenuItem = new ToolStripMenuItem(Resources.getResource("appendscript.create"));
            createMenuItem.Click += new EventHandler(this.CreateButton_Click);
            createMenuItem.Text = Resources.getResource("appendscript.create");
            createMenuItem.Image = Resources.getBmp("resources.main.scriptNew.gif");
            // Both items go in at index 0, open first and create second, so create ends up above
            // open at the top of the context menu.
            contextMenu.Items.Insert(0, createMenuItem);
            // The manager events only flag the list for rebuilding; Destroy removes these
            // handlers, which works with new delegate objects because delegates compare equal by
            // target and method.
            BaseApplication.App.MultiDataCache.IndicatorManager.ScriptAdded += new ScriptHandler(OnScriptAdded);
            BaseApplication.App.MultiDataCache.IndicatorManager.ScriptRemoved += new ScriptHandler(this.OnScriptRemoved);
        }
        void OnScriptRemoved(ScriptLookupMode mode, string name)
        {
            needPopulate = true;
        }
        void OnScriptAdded(ScriptLookupMode mode, string name)
        {
            needPopulate = true;
        }
        public override void Destroy()
        {
            base.Destroy();
            BaseApplication.App.MultiDataCache.IndicatorManager.ScriptAdded -= new ScriptHandler(OnScriptAdded);
            BaseApplication.App.MultiDataCache.IndicatorManager.ScriptRemoved -= new ScriptHandler(this.OnScriptRemoved);
        }
        void CreateButton_Click(object sender, EventArgs e)
        {
            NetTrader.LaunchBuilder(BaseApplication.App, "\\n");
        }
        /// <summary>
        /// Scans the entry assembly's folder and all its subfolders for .ptl, .mql, .mql4 and .els
        /// files, appending them in that order. If any scan throws, the partial list is dropped,
        /// projectFiles keeps its previous value and false is returned.
        /// </summary>
        static bool LoadProjectFiles()
        {
            try
            {
                List<string> files = new List<string>();
                string directory = Path.GetDirectoryName(Utils.EntryAssembly.Location);
                files.AddRange(Directory.GetFiles(directory, "*.ptl", SearchOption.AllDirectories));
                files.AddRange(Directory.GetFiles(directory, "*.mql", SearchOption.AllDirectories));
                files.AddRange(Directory.GetFiles(directory, "*.mql4", SearchOption.AllDirectories));
                files.AddRange(Directory.GetFiles(directory, "*.els", SearchOption.AllDirectories));
                projectFiles = files.ToArray();
                files = null;
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Errer during getting project files: " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Matches the file name without extension exactly and case-sensitively and returns the
        /// first hit in scan order, so Foo.ptl wins over Foo.els. On a miss against a list loaded
        /// by an earlier call, with retry set, the cache is cleared and the search runs once more
        /// with retry off, so files added since the last scan are found; a list loaded by this very
        /// call is not rescanned.
        /// </summary>
        static string FindProjectFile(string name, bool retry)
        {
            bool justLoaded = false;
            if (projectFiles == null)
            {
                if (!LoadProjectFiles())
                {
                    return null;
                }
                justLoaded = true;
            }
            foreach (string file in projectFiles)
            {
                if (Path.GetFileNameWithoutExtension(file) == name)
                {
                    return file;
                }
            }
            if (retry && projectFiles != null && !justLoaded)
            {
                projectFiles = null;
                return FindProjectFile(name, false);
            }
            return null;
        }
        /// <summary>
        /// Also reached from DoubleClickAction with null arguments, which this handler does not
        /// read.
        /// </summary>
        void OpenButton_Click(object sender, EventArgs e)
        {
            string name = SelectedItem;
            if (name == null)
            {
                return;
            }
            EditScript(name);
        }
        /// <summary>
        /// A found source opens in the builder in the active workspace; otherwise the user is told
        /// and may pick a file, starting from the executable's folder, and cancelling the dialog
        /// does nothing.
        /// </summary>
        public static void EditScript(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return;
            }
            string path = FindProjectFile(name, true);
            if (path != null)
            {
                controls.builder.Builder.EditExternal(path, NetTrader.getInstance().ActiveWorkSpace);
                return;
            }
            MessageBox.Show("Cannot find source of the script! Please choose the file.", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.InitialDirectory = Path.GetDirectoryName(Application.ExecutablePath);
            dialog.Filter = "All files (*.*)|*.*|PTL source files(*.ptl)|*.ptl|MQL source files(*.mql,*.mq4)|*.mq?|Easy Language source files(*.els)|*.els";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                controls.builder.Builder.EditExternal(dialog.FileName, NetTrader.getInstance().ActiveWorkSpace);
            }
        }
        /// <summary>
        /// Empty text creates nothing; otherwise the alert and language are wrapped as the metadata
        /// for a new strategy built from the text for the given symbol and period.
        /// </summary>
        public static void GenerateScript(string text, ChartAlert alert, string symbol, int period, string lang)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            controls.builder.Builder.CreateStrategyOnAlert(new ScriptBuilderInfo(alert, lang), text, NetTrader.getInstance().ActiveWorkSpace, symbol, period);
        }
        void AdvancedSearch_CriteriaChanged(object sender, EventArgs e)
        {
            // The mode is copied before rebuilding so that Populate sees the new group selection.
            searchMode = advancedSearch.Mode;
            Populate();
        }
        /// <summary>
        /// Rebuilds the full list with the current search text and no favorites filter. Any
        /// exception is swallowed, leaving the tree as far as it got and skipping the status and
        /// toolbar updates.
        /// </summary>
        public override void Populate()
        {
            try
            {
                totalCount = 0;
                shownCount = 0;
                Populate(treeView, null, SearchFilter, ScriptLookupMode.ScriptLookupUndefined);
                // The overload leaves the grouped view collapsed, so it is expanded again here.
                treeView.ExpandAll();
                UpdateStatus(totalCount, shownCount);
                UpdateToolbar();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Each group is built only when lookupType allows it and, for strategies and auto-brokers,
        /// the permission flag is set; searchMode then decides between building nodes and merely
        /// counting names. Groups with no matching scripts are left out of the tree.
        /// </summary>
        public void Populate(TreeControl treeView, List<string> filter, string pattern, ScriptLookupMode modeFilter)
        {
            treeView.Nodes.Clear();
            if (lookupType == ScriptLookupMode.ScriptLookupUndefined || lookupType == ScriptLookupMode.ScriptLookupIndicatorOnly)
            {
                if (searchMode == ScriptLookupMode.ScriptLookupUndefined || searchMode == ScriptLookupMode.ScriptLookupIndicatorOnly)
                {
                    Node node = new Node(Resources.getResource("panel.indicators"));
                    node.Image = indicatorImage;
                    PopulateNode(ProjectType.ptIndicator, node, filter, pattern);
                    if (node.Nodes.Count > 0)
                    {
                        // The count shows matching scripts only: a group with 5 scripts of which 2
                        // match the search reads "<title> [2]", while totalCount gains 5.
                        node.Text = node.Text + " [" + node.Nodes.Count + "]";
                        treeView.Nodes.Add(node);
                    }
                }
                else
                {
                    // A group excluded by the search mode still adds its full script count to
                    // totalCount, without creating any nodes.
                    totalCount += BaseApplication.App.MultiDataCache.IndicatorManager.GetNames(ProjectType.ptIndicator).Count;
                }
            }
            if (builderAllowed)
            {
                if (lookupType == ScriptLookupMode.ScriptLookupUndefined || lookupType == ScriptLookupMode.ScriptLookupStrategyOnly)
                {
                    if (searchMode == ScriptLookupMode.ScriptLookupUndefined || searchMode == ScriptLookupMode.ScriptLookupStrategyOnly)
                    {
                        Node node = new Node(Resources.getResource("panel.strategies"));
                        node.Image = strategyImage;
                        PopulateNode(ProjectType.ptStrategy, node, filter, pattern);
                        if (node.Nodes.Count > 0)
                        {
                            node.Text = node.Text + " [" + node.Nodes.Count + "]";
                            treeView.Nodes.Add(node);
                        }
                    }
                    else
                    {
                        totalCount += BaseApplication.App.MultiDataCache.IndicatorManager.GetNames(ProjectType.ptStrategy).Count;
                    }
                }
            }
            if (lockAllowed)
            {
                if (lookupType == ScriptLookupMode.ScriptLookupUndefined || lookupType == ScriptLookupMode.ScriptLookupAutoBrokerOnly)
                {
                    if (searchMode == ScriptLookupMode.ScriptLookupUndefined || searchMode == ScriptLookupMode.ScriptLookupAutoBrokerOnly)
                    {
                        Node node = new Node(Resources.getResource("panel.autobrokers"));
                        node.Image = autoBrokerImage;
                        PopulateNode(ProjectType.ptAutoBroker, node, filter, pattern);
                        if (node.Nodes.Count > 0)
                        {
                            node.Text = node.Text + " [" + node.Nodes.Count + "]";
                            treeView.Nodes.Add(node);
                        }
                    }
                    else
                    {
                        totalCount += BaseApplication.App.MultiDataCache.IndicatorManager.GetNames(ProjectType.ptAutoBroker).Count;
                    }
                }
            }
            if (treeView.Nodes.Count == 0)
            {
                return;
            }
            // In the normal grouped view the tree is left collapsed at this point.
            if (lookupType == ScriptLookupMode.ScriptLookupUndefined)
            {
                treeView.CollapseAll();
                return;
            }
            // With a specific lookupType at most one group can have been added, so its header is
            // removed and each of its children is added at the top level in order.
            Node first = treeView.Nodes[0];
            treeView.Nodes.Remove(first);
            int i = 0;
            while (i < first.Nodes.Count)
                treeView.Nodes.Add(first.Nodes[i++]);
            first = null;
            treeView.ExpandAll();
        }
        /// <summary>
        /// Builds one group's children from the manager's names, sorted with the default string
        /// comparison. Each name raises totalCount even when the favorites filter or the search
        /// drops it.
        /// </summary>
        private void PopulateNode(ProjectType type, Node parent, List<string> filter, string pattern)
        {
            Hashtable names = BaseApplication.App.MultiDataCache.IndicatorManager.GetNames(type);
            ArrayList values = new ArrayList(names.Values);
            string[] sorted = (string[])values.ToArray(typeof(string));
            Array.Sort(sorted);
            parent.Nodes.Clear();
            for (int i = 0; i < sorted.Length; i++)
            {
                totalCount++;
                // A null filter keeps every name; a favorites list keeps only exact name matches.
                if (filter == null || filter.Contains(sorted[i]))
                {
                    XmlDocument xml = BaseApplication.App.MultiDataCache.IndicatorManager.GetXml(sorted[i], type);
                    if (!string.IsNullOrEmpty(pattern))
                    {
                        // The search text is tested against the name and the first info line. That
                        // line is the first non-empty field, so it is the author line when there
                        // are no comments, and only the literal text "Comments:" is removed while
                        // the label padding stays.
                        string[] infoLines = GetInfo(xml);
                        string info = infoLines.Length > 0 ? infoLines[0] : "";
                        info = info.Replace("Comments:", "");
                        if (!IsMatch(sorted[i], pattern) && !IsMatch(info, pattern))
                        {
                            xml = null;
                            continue;
                        }
                    }
                    Node child = new Node(sorted[i]);
                    // The node carries the project XML for dragging, the joined GetInfo lines as
                    // its tooltip, and the GetInfo1 label and value pair that UpdateToolbar shows
                    // as the description.
                    child.Tag = new LookupItem(xml, sorted[i]);
                    child.Tooltip = string.Concat(GetInfo(xml));
                    ((LookupItem)child.Tag).Tag = GetInfo1(xml);
                    parent.Nodes.Add(child);
                    shownCount++;
                }
            }
        }
        /// <summary>
        /// Favorites are names separated by semicolons with empty entries dropped, so "A;;B" gives
        /// A and B. No search text is applied, and the counters are neither reset nor reported
        /// here.
        /// </summary>
        public override void PopulateFavorites()
        {
            string favorites = BaseApplication.App.Settings.favoriteScripts;
            string[] names = favorites.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            Populate(treeView, new List<string>(names), null, ScriptLookupMode.ScriptLookupUndefined);
            treeView.ExpandAll();
        }
        /// <summary>
        /// The same semicolon-separated string that PopulateFavorites parses, kept in the
        /// application settings.
        /// </summary>
        public override string Favorites
        {
            get
            {
                return BaseApplication.App.Settings.favoriteScripts;
            }
            set
            {
                BaseApplication.App.Settings.favoriteScripts = value;
            }
        }
        /// <summary>
        /// Selected strategies and indicators are chained onto the first module with AddToEnd, so
        /// selecting X and then Y drags X with Y appended. An auto-broker ends the loop at once and
        /// is dragged alone as a one-element array. A selected node without XML, such as a group
        /// header, sets Cancel while the loop goes on and e.Object is still assigned; with nothing
        /// selected the drag is cancelled.
        /// </summary>
        protected override void ProcessDrag(StartDragEventArgs e)
        {
            PTLIndicator indicator = null;
            if (treeView.SelectedNodes.Count > 0)
            {
                foreach (Node node in treeView.SelectedNodes)
                {
                    XmlDocument xml = node.Tag != null ? (XmlDocument)((LookupItem)node.Tag).Value : null;
                    if (xml != null)
                    {
                        PTLIndicator module = null;
                        string projectType = GetParameter(xml, "projectType");
                        switch (projectType)
                        {
                            case "Strategy":
                                // A strategy is created anew from its XML, while an indicator
                                // module is taken from the data cache by the node's name.
                                module = Strategy.Create(node.Text, xml);
                                break;
                            case "Indicator":
                                module = (PTLIndicator)BaseApplication.App.MultiDataCache.GetIndicatorModule(node.Text);
                                break;
                            case "Autobroker":
                                e.Object = new object[] {
								    AutoBroker.Create(node.Text, xml)
							    };
                                return;
                        }
                        if (indicator == null)
                        {
                            indicator = module;
                        }
                        else
                        {
                            indicator.AddToEnd(module);
                        }
                    }
                    else
                    {
                        e.Cancel = true;
                    }
                }
                e.Object = indicator;
                return;
            }
            e.Cancel = true;
        }
        /// <summary>
        /// The builder permission is read fresh on each call, unlike the flag cached in the
        /// constructor. The description appears only when the selected node holds the GetInfo1
        /// array; script nodes have no image of their own, so the parent group's image is used, and
        /// in the flattened view there is none.
        /// </summary>
        protected override void UpdateToolbar()
        {
            bool allowed = BaseApplication.App.MultiDataCache.isAllowed("FUNCTION_BUILDER");
            base.UpdateToolbar();
            openButton.Enabled = !(SelectedItem == null);
            openButton.Visible = allowed;
            createButton.Visible = allowed;
            if (treeView.SelectedNode != null && treeView.SelectedNode.Tag is LookupItem && ((LookupItem)treeView.SelectedNode.Tag).Tag is string[])
            {
                System.Drawing.Image image = treeView.SelectedNode.Image;
                if (image == null && treeView.SelectedNode.Parent != null)
                {
                    image = treeView.SelectedNode.Parent.Image;
                }
                SetDescription(((string[])((LookupItem)treeView.SelectedNode.Tag).Tag)[0], ((string[])((LookupItem)treeView.SelectedNode.Tag).Tag)[1], treeView.SelectedNode.Text, image);
                return;
            }
            SetDescription("", "", "", null);
        }
        /// <summary>
        /// Copies the button state, so the menu reflects whatever UpdateToolbar last set.
        /// </summary>
        protected override void UpdateMenu()
        {
            base.UpdateMenu();
            openMenuItem.Enabled = openButton.Enabled;
            openMenuItem.Visible = openButton.Visible;
            createMenuItem.Visible = createButton.Visible;
        }
        protected override void DoubleClickAction()
        {
            OpenButton_Click(null, null);
        }
        public static string[] GetInfo1(XmlDocument xmlDoc)
        {
            StringBuilder labels = new StringBuilder();
            StringBuilder values = new StringBuilder();
            string value = GetParameter(xmlDoc, "projectComments");
            string label = Resources.getResource("builder.projectexplorerform.comments") + ": ";
            if (!string.IsNullOrEmpty(value))
            {
                labels.Append(label + "\n");
                values.Append(value + "\n");
            }
            value = GetParameter(xmlDoc, "author");
            label = Resources.getResource("builder.projectexplorerform.author") + ": ";
            if (!string.IsNullOrEmpty(value))
            {
                labels.Append(label + "\n");
                values.Append(value + "\n");
            }
            value = GetParameter(xmlDoc, "copyrights");
            label = Resources.getResource("builder.projectexplorerform.copyrights") + ":";
            if (!string.IsNullOrEmpty(value))
            {
                labels.Append(label + "\n");
                values.Append(value + "\n");
            }
            value = GetParameter(xmlDoc, "company");
            label = Resources.getResource("builder.projectexplorerform.company") + ":";
            if (!string.IsNullOrEmpty(value))
            {
                labels.Append(label + "\n");
                values.Append(value + "\n");
            }
            value = GetParameter(xmlDoc, "dateOfCreation");
            label = Resources.getResource("builder.projectexplorerform.creadate") + ": ";
            if (!string.IsNullOrEmpty(value))
            {
                labels.Append(label + "\n");
                values.Append(value + "\n");
            }
            return new string[] {
			labels.ToString(),
			values.ToString()
		};
        }
        /// <summary>
        /// Returns one line per non-empty field in the same order as GetInfo1, each ending in a
        /// newline, with the label padded to 16 characters so the values align; a longer label is
        /// kept whole. With no fields set the array is empty.
        /// </summary>
        public static string[] GetInfo(XmlDocument xmlDoc)
        {
            List<string> lines = new List<string>();
            int width = 16;
            string value = GetParameter(xmlDoc, "projectComments");
            string label = Resources.getResource("builder.projectexplorerform.comments") + ": ";
            label = label.PadRight(width);
            if (!string.IsNullOrEmpty(value))
            {
                lines.Add(label + value + "\n");
            }
            value = GetParameter(xmlDoc, "author");
            label = Resources.getResource("builder.projectexplorerform.author") + ": ";
            label = label.PadRight(width);
            if (!string.IsNullOrEmpty(value))
            {
                lines.Add(label + value + "\n");
            }
            value = GetParameter(xmlDoc, "copyrights");
            label = Resources.getResource("builder.projectexplorerform.copyrights") + ":";
            label = label.PadRight(width);
            if (!string.IsNullOrEmpty(value))
            {
                lines.Add(label + value + "\n");
            }
            value = GetParameter(xmlDoc, "company");
            label = Resources.getResource("builder.projectexplorerform.company") + ":";
            label = label.PadRight(width);
            if (!string.IsNullOrEmpty(value))
            {
                lines.Add(label + value + "\n");
            }
            value = GetParameter(xmlDoc, "dateOfCreation");
            label = Resources.getResource("builder.projectexplorerform.creadate") + ": ";
            label = label.PadRight(width);
            if (!string.IsNullOrEmpty(value))
            {
                lines.Add(label + value + "\n");
            }
            return lines.ToArray();
        }
        /// <summary>
        /// Delegates to ProcManager and casts the result to string, so a non-null result of another
        /// type throws InvalidCastException.
        /// </summary>
        public static string GetParameter(XmlDocument strat, string paramName)
        {
            return (string)ProcManager.GetParameter(strat, paramName, false);
        }
        /// <summary>
        /// Describes a strategy generated from a chart alert for the builder: the name and comments
        /// come from the alert, the type is always a strategy, and the date fields are computed
        /// from the current time on every read, with expiry ten years on.
        /// </summary>
        private class ScriptBuilderInfo : IInformation
        {
            private ChartAlert alert;
            private string language = "";
            public ScriptBuilderInfo(ChartAlert alert, string lang)
            {
                this.alert = alert;
                language = lang;
            }
            public string Name
            {
                get
                {
                    return alert.Name;
                }
            }
            /// <summary>
            /// Returns the startup folder, not the path of a file.
            /// </summary>
            public string FileName
            {
                get
                {
                    return Application.StartupPath;
                }
            }
            /// <summary>
            /// Maps the language code: PTL, MQL4, MQLII and EL each have their own value, and any
            /// other code falls back to PTL.
            /// </summary>
            public ProgramLanguage ModuleLanguage
            {
                get
                {
                    switch (language)
                    {
                        case "PTL":
                            return ProgramLanguage.plPtl;
                        case "MQL4":
                            return ProgramLanguage.plMetaTrader4;
                        case "MQLII":
                            return ProgramLanguage.plMetaTrader;
                        case "EL":
                            return ProgramLanguage.plEasyLanguage;
                        default:
                            return ProgramLanguage.plPtl;
                    }
                }
            }
            public ProjectType ModuleType
            {
                get
                {
                    return ProjectType.ptStrategy;
                }
            }
            public string ModuleTypeName
            {
                get
                {
                    // Only MQL4 uses the type name Advisor; every other language reports Strategy.
                    if (language == "MQL4")
                    {
                        return "Advisor";
                    }
                    return "Strategy";
                }
            }
            public string Comments
            {
                get
                {
                    return "Automatically generated on '" + alert.Name + "' advisor";
                }
            }
            public string Version
            {
                get
                {
                    return "";
                }
            }
            public string Author
            {
                get
                {
                    return "";
                }
            }
            public string Company
            {
                get
                {
                    return "";
                }
            }
            public string Copyright
            {
                get
                {
                    return "";
                }
            }
            public DateTime DateOfCreation
            {
                get
                {
                    return DateTime.Now;
                }
            }
            public DateTime ExpirationDate
            {
                get
                {
                    return DateTime.Now.AddYears(10);
                }
            }
            public string Password
            {
                get
                {
                    return "";
                }
            }
            public string OutputDirectory
            {
                get
                {
                    // Generated strategies go to a Strategies subfolder of the startup folder.
                    return Application.StartupPath + "\\Strategies\\";
                }
            }
        }
    }
}
