/*
 * Hosts a text editor in a docking panel that edits either a project module or a plain file,
 * choosing the mode from the file's extension. A file is opened through SetFileName, either
 * directly or from the XmlSettings setter when a saved layout is restored. A language file is
 * added to the solution and goes through SetProjectModule into CODE mode; any other file is loaded
 * straight into the editor in TEXT mode. Both paths then call jbInit, which builds the context
 * menu only once, and Localize, which labels it. Menu clicks, hot keys and editor commands go to
 * the editor, to the Builder singleton or to the OnRunStrategy event. ClosePanel offers to save a
 * changed module, and destroy detaches the module from the solution and drops the editor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Docking;
using System.Windows.Forms;
using System.Xml;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.util;
using PTLCompilerServices.ProjectDescriptors;
using com.bravoro.zendetro.gui.element;
using PTLCompilerServices.Languages;

namespace com.bravoro.zendetro.controls.builder.panels
{
    public class EditorsPanel : LinkingCompositPanel, IApplicationPanel2, IHotKeyPanel
    {
        /// <summary>
        /// Created in the constructor and set to null only by destroy. Many members use it without
        /// a null check, so they must not run after destroy. CanExecuteCommand and the edit
        /// handlers do check for null.
        /// </summary>
        private Editor editor;            // главный экран для висуализации
        /// <summary>
        /// Comes from the constructor. It receives the opened module in SetFileName and gives it up
        /// again in destroy, after which it is null.
        /// </summary>
        private Solution solution;                 // разрабатываемое решение
        /// <summary>
        /// Assigned at most once, because SetProjectModule ignores a new module while one is
        /// already set. Cleared in destroy.
        /// </summary>
        private ProjectModule module;              // редактируемый в данный момент модуль.
        /// <summary>
        /// In CODE mode this first takes module.FileName, then SetFileName overwrites it with the
        /// path the caller passed.
        /// </summary>
        private string originFileName;             // имя файла в том виде, как он записан в свойствах документа
        private ErrorsControl ecMessages;          // окно для отображения ошибок.
        /// <summary>
        /// Starts as TEXT and becomes CODE only in SetProjectModule. jbInit reads it to decide
        /// which menu and panels to build.
        /// </summary>
        private EditorMode mode = EditorMode.TEXT;  // режим редактирования: модуль или простой текст
        public int Period=0;                       // default period for Drone Panel
        /// <summary>
        /// Sent together with Module and Period as the payload of OnRunStrategy when the external
        /// Run command fires.
        /// </summary>
        public string Symbol = "";
        /// <summary>
        /// Passes straight through to the editor. It must be set before the first jbInit, because
        /// the menu is built only once. When true, Save and a confirmed close compile the module,
        /// and Run raises OnRunStrategy.
        /// </summary>
        public bool ExternalMode
        {
            get { return editor.ExternalMode; }
            set { editor.ExternalMode = value; }
        }

        internal EditorMode Mode
        {
            get { return mode; }
        }

        [Browsable(false)]
        internal ProjectModule Module
        {
            get
            {
                return module;
            }
        }

        /// <summary>
        /// Accepts only the first non-null module; null and every later call are ignored. The order
        /// matters: the editor gets the module and mode becomes CODE before jbInit runs, so jbInit
        /// builds the code menu and the error panel. The module's Editor is then pointed back at
        /// this panel's editor.
        /// </summary>
        internal void SetProjectModule(ProjectModule value)
        {
            if ((value != null) && (module == null))
            {
                module = value;
                // если используем компилятор и модуль задан - тогда заполняем переменную с инструментом компиляции.
                editor.SetProjectModule(module);
                originFileName = module.FileName;
                mode = EditorMode.CODE;
                jbInit();
               module.Editor = EditorText;
                Localize();
            }
        }

        [Browsable(false)]
        internal string FileName
        {
            get { return originFileName; }
        }

        /// <summary>
        /// Opens a path in one of two ways. An existing file whose extension is in the language
        /// descriptor's list is added to the solution and opened as a module. Any other existing
        /// file is loaded as plain text. A null or missing path, a language file when there is no
        /// solution, or a null module from AddModule tears the panel down through destroy and
        /// Close. If a module was already set, SetProjectModule ignores the new one, but Module is
        /// still non-null, so the open still counts as loaded.
        /// </summary>
        internal void SetFileName(string value)
        {
            bool loaded = false;
            // первый случай - работаем с заготовленным проектом или решением.
            if ((value != null) && (File.Exists(value)))
            {
                string extension = Path.GetExtension(value);
                if(LanguagesDesciptor.Instance.Extensions.Contains(extension))
                {
                    // этот файл уже создан в проекте - готовимся к его компиляции.
                    if (solution != null)
                    {
                        SetProjectModule(solution.AddModule(value) as ProjectModule);
                        loaded = Module!=null;
                    }
                }
                else
                {
                    loaded = true;
                    mode = EditorMode.TEXT;
                    // если это не `пл-файл
                    // просто загружаем файл.
                    editor.SetSourceFile(value);
                }
            }
            // A failed open returns before originFileName is assigned and before jbInit runs, so
            // no menu is built for a panel that is closing.
            if (!loaded)
            {
                destroy();
                Close();
                return;
            }
            // In CODE mode SetProjectModule has already run jbInit and Localize. The jbInit call
            // here then returns at once, and Localize only reassigns the same captions.
            originFileName = value;
            jbInit();
            Localize();
        }

        // формирование интерфейса панели.
        internal EditorsPanel(BaseApplication application, Solution solution)
            : base(application)
        {
            // This must come first, because it creates the menu items that jbInit and Localize
            // later fill in.
            InitializeComponent();
            this.solution = solution;
            // All side panels start hidden. jbInit shows the bottom one again in CODE mode to hold
            // the error list.
            LeftPanelVisible = false;
            RightPanelVisible = false;
            TopPanelVisible = false;
            BottomPanelVisible = false;
            MainPanel.HeaderVisible = false;
            // The editor's change event drives the " *" marker in the title through _updateLabel.
            // Its external command strings are routed to _OnExternalComnmand.
            editor = new Editor(this);
            editor.Dock = DockStyle.Fill;
            editor.AddChanged(new EventHandler(_updateLabel));
            editor.OnExternalCommand+=new StringHandler(_OnExternalComnmand);
            AddMainPanel(editor);
            editor.BringToFront();
            Icon = Resources.getIcon("resources.builder.icons.Program.ico");
            // The panel starts docked at the bottom, not floating, not detached, and with every
            // form of linking turned off.
            dockState = State.DockBottom;
            _floatState = false;
            Detached = false;
            LinkingEnabled = false;
            UserLinkingEnabled = false;
            titleToolStrip.EnableWindowMode = false;
        }

        /// <summary>
        /// Maps the editor's command strings to actions and ignores any other string. In external
        /// mode "Save" goes through the save handler and therefore compiles. "Run" saves first,
        /// then raises OnRunStrategy with an array of Module, Symbol and Period as the sender and
        /// null as the event arguments. With no subscriber, Run only saves.
        /// </summary>
        void _OnExternalComnmand(string ArgS)
        {
            if (ArgS == "Save")
                saveToolStripMenuItem_Click(null, null);
            else if (ArgS == "Settings")
                settingsToolStripMenuItem_Click(null, null);
            else if (ArgS == "Run" ) 
            {
                saveToolStripMenuItem_Click(null, null);
                if (OnRunStrategy != null)
                    OnRunStrategy(new object[]{Module, Symbol, Period}, null);
            }
        }

        /// <summary>
        /// Subscribers receive object[] { Module, Symbol, Period } in the sender parameter, not in
        /// the event arguments.
        /// </summary>
        public event EventHandler OnRunStrategy;
        #region Встраиваемое меню
        private ToolStripMenuItem compileToolStripMenuItem;
        private ToolStripMenuItem buildToolStripMenuItem;
        /// <summary>
        /// Public, unlike the other items. In external mode jbInit adds it to the menu but hides
        /// it.
        /// </summary>
        public ToolStripMenuItem runToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem cutToolStripMenuItem;
        private ToolStripMenuItem copyToolStripMenuItem;
        private ToolStripMenuItem pasteToolStripMenuItem;
        private ToolStripMenuItem delToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem selectAllToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem3;
        private ToolStripMenuItem newBreakpointToolStripMenuItem;
        private ToolStripMenuItem findToolStripMenuItem;
        private ToolStripMenuItem replaceToolStripMenuItem;
        private ToolStripMenuItem saveToolStripMenuItem;
        private ToolStripMenuItem saveAsToolStripMenuItem;
        private ToolStripMenuItem settingsToolStripMenuItem;    // настройки текущего решения!
        
        /// <summary>
        /// Set on the first jbInit so that the Opening handler is subscribed and the menu items are
        /// added to popupMenu1 only once for each panel.
        /// </summary>
        private Boolean jbInitted = false;        // Инициализация была или нет!

        /// <summary>
        /// Builds the context menu once, choosing its items by mode. TEXT mode gets save and edit
        /// items and names the tab after the file. CODE mode first creates the error panel bound to
        /// the module and names the tab after the module. It then picks the short external menu or
        /// the full compile, build, find and breakpoint menu depending on ExternalMode.
        /// </summary>
        public override void jbInit()
        {
            if (jbInitted)
                return;
            jbInitted = true;
            popupMenu1.Opening += _visibleMenu;
            compileToolStripMenuItem.Image = (Bitmap)Resources.getIcon("resources.builder.icons.Compile.ico").ToBitmap();
            buildToolStripMenuItem.Image = (Bitmap)Resources.getIcon("resources.builder.icons.Build.ico").ToBitmap();
            runToolStripMenuItem.Image = (Bitmap)Resources.getIcon("resources.builder.icons.Run.ico").ToBitmap();
            cutToolStripMenuItem.Image = (Bitmap)Resources.getIcon("resources.builder.icons.Cut.ico").ToBitmap();
            copyToolStripMenuItem.Image = (Bitmap)Resources.getIcon("resources.builder.icons.Copy.ico").ToBitmap();
            pasteToolStripMenuItem.Image = (Bitmap)Resources.getIcon("resources.builder.icons.Paste.ico").ToBitmap();
            delToolStripMenuItem.Image = (Bitmap)Resources.getIcon("resources.builder.icons.Delete.ico").ToBitmap();
            findToolStripMenuItem.Image = (Bitmap)Resources.getIcon("resources.builder.icons.Find.ico").ToBitmap();
            replaceToolStripMenuItem.Image = (Bitmap)Resources.getIcon("resources.builder.icons.Replace.ico").ToBitmap();
            newBreakpointToolStripMenuItem.Image = (Bitmap)Resources.getIcon("resources.builder.icons.NewBreakPoint.ico").ToBitmap();
            settingsToolStripMenuItem.Image = (Bitmap)Resources.getIcon("resources.builder.icons.Settings.ico").ToBitmap();
            saveToolStripMenuItem.Image = (Bitmap)Resources.getIcon("resources.builder.icons.Settings.ico").ToBitmap();
            saveAsToolStripMenuItem.Image = (Bitmap)Resources.getIcon("resources.builder.icons.Settings.ico").ToBitmap();

            // если редактируем простой файл - то отображаем функциональность редактирования файла.
            if (mode == EditorMode.TEXT)
            {
                // SetFileName assigns originFileName just before calling jbInit, so the tab shows
                // the loaded file's name without its directory.
                FileInfo fi = new FileInfo(originFileName);
                VisName = fi.Name;
                popupMenu1.Items.AddRange(new ToolStripItem[] {                              
                                                        saveToolStripMenuItem,
                                                        toolStripMenuItem1,
                                                        cutToolStripMenuItem,
                                                        copyToolStripMenuItem,
                                                        pasteToolStripMenuItem,
                                                        delToolStripMenuItem,
                                                        selectAllToolStripMenuItem,
                                                        toolStripMenuItem2,
                                                        findToolStripMenuItem,
                                                        replaceToolStripMenuItem});
                BottomPanelExpanded = false;
                return;
            }
            // The error panel is bound to the current module. Its collapse, go-to and text events
            // drive the bottom panel and the editor caret through the handlers further down.
            ecMessages = new ErrorsControl(Module);
            ecMessages.Dock = DockStyle.Bottom;

            ecMessages.ChangeCollapse += new ChangeCollapseHandler(_changeCollapse);
            ecMessages.WantGoto += new WantGotoHandler(_wantGoto);
            ecMessages.ChangeText += new ChangeTextHandler(_changeText);
            AddBottomPanel(ecMessages);
            BottomPanelExpanded = false;
            BottomPanelVisible = true;
            VisName = module.Name;
            if (ExternalMode)
            {
                // In external mode the save and settings icons set above are replaced by entries
                // of the main toolbar image list at indices 2 and 6.
                ImageLists il = new ImageLists();
                saveToolStripMenuItem.Image = il.imageList_MainToolBar.Images[2];
                settingsToolStripMenuItem.Image = il.imageList_MainToolBar.Images[6];
                il = null;
                popupMenu1.Items.AddRange(new ToolStripItem[] {
                                                        saveToolStripMenuItem,
                                                        runToolStripMenuItem,
                                                        toolStripMenuItem1,
                                                        cutToolStripMenuItem,
                                                        copyToolStripMenuItem,
                                                        pasteToolStripMenuItem,
                                                        delToolStripMenuItem,
                                                        selectAllToolStripMenuItem,
                                                        toolStripMenuItem3,
                                                        settingsToolStripMenuItem});
                runToolStripMenuItem.Visible = false;
            }
            else
            {
                popupMenu1.Items.AddRange(new ToolStripItem[] {
                                                        compileToolStripMenuItem,
                                                        buildToolStripMenuItem,
                                                        runToolStripMenuItem,
                                                        toolStripMenuItem1,
                                                        cutToolStripMenuItem,
                                                        copyToolStripMenuItem,
                                                        pasteToolStripMenuItem,
                                                        delToolStripMenuItem,
                                                        selectAllToolStripMenuItem,
                                                        toolStripMenuItem2,
                                                        findToolStripMenuItem,
                                                        replaceToolStripMenuItem,
                                                        toolStripMenuItem3,
                                                        settingsToolStripMenuItem,
                                                        newBreakpointToolStripMenuItem});
            }
        }

        /// <summary>
        /// showLots is ignored; only the editor reloads its settings.
        /// </summary>
        public override void UpdateSettings(bool showLots)
        {
            editor.UpdateSettings();
        }

        /// <summary>
        /// Embedded editor for solution text
        /// </summary>
        [Browsable(false)]
        internal Editor EditorText
        {
            get { return editor; }
        }

        /// <summary>
        /// GetEditor, GetTextEditor and EditorText all return the same editor instance.
        /// </summary>
        internal Editor GetEditor()
        {
            return editor;
        }

        internal Editor GetTextEditor()
        {
            return editor;
        }

        internal string GetFileName()
        {
            return originFileName;
        }

        internal EditorMode GetEditorMode()
        {
            return mode;
        }

        /// <summary>
        /// Reads the current solution from the Builder singleton and returns null when there is no
        /// Builder. It does not use the solution field.
        /// </summary>
        private Solution getSolution()
        {
            if (Builder.Instance == null)
                return null;
            return Builder.Instance.CurrentSolution;
        }

        /// <summary>
        /// This constant also serves as PanelName for the hot-key interface.
        /// </summary>
        public override string ToString()
        {
            return "BUILDEREDITORSPANEL";
        }
        #endregion
        #region Работа с ConfigManager
        /// <summary>
        /// Работа с конфигурацией данных окон!
        /// </summary>
        public override XmlElement XmlSettings
        {
            get
            {
                XmlElement el = base.XmlSettings;
                XmlElement el2 = XmlSaverLoader.XMLCreator.CreateElement("fileName");
                string relativePath = FileName;
                if (Builder.Instance != null)
                {
                    if (Builder.Instance.CurrentSolution != null)
                        relativePath = Builder.Instance.GetCompilerSettings().GetAbstractPath(FileName);
                }
                el2.InnerText = relativePath;
                el.AppendChild(el2);
                System.Drawing.Point pnt = editor.CaretPosition;
                el2 = XmlSaverLoader.XMLCreator.CreateElement("position");
                el2.InnerText = editor.FirstVisibleLine + @"x" + pnt.X + @"x" + pnt.Y;
                el.AppendChild(el2);
                return el;
            }
            // Reads the children in document order, so fileName must come before position for the
            // caret to land in the loaded file. Every child must be an element, because the
            // foreach casts each node to XmlElement. The file name is turned back into a real
            // path, and SetFileName may destroy the panel. The base setter runs last with the
            // whole element.
            set
            {
                foreach (XmlElement item in value.ChildNodes)
                {
                    if (item.Name == "fileName")
                    {
                        string realName = item.InnerText;
                        if(Builder.Instance!=null)
                        {
                            if (Builder.Instance.CurrentSolution != null)
                                realName = Builder.Instance.GetCompilerSettings().GetRealPath(realName);
                        }
                        SetFileName(realName);
                    }
                    else if (item.Name == "position")
                    {
                        string[] sizeInfo = item.InnerText.Split(new char[] { 'x' });
                        // A position is applied only if the editor still exists and it has exactly
                        // three parts. Non-numeric parts make int.Parse throw.
                        if ((sizeInfo.Length == 3) && (editor != null))
                        {
                            editor.GoToLine(int.Parse(sizeInfo[0]));
                            Point pt = new Point(int.Parse(sizeInfo[1]), int.Parse(sizeInfo[2]));
                            editor.SetCaretPosition(pt);
                        }
                    }
                }
                base.XmlSettings = value;
            }
        }
        #endregion

        /// <summary>
        /// A nested ClosePanel call made while the prompt or the save is still running returns at
        /// once, without closing anything.
        /// </summary>
        bool inClosingNow = false;
        /// <summary>
        /// Asks about saving only when a module has changes; plain text files close here without a
        /// prompt. Yes compiles in external mode and saves the module otherwise. No closes without
        /// saving. The flag is cleared before base.ClosePanel, so that call is no longer guarded.
        /// </summary>
        public override void ClosePanel()
        {
            if (inClosingNow)
                return;
            inClosingNow = true;
            if ((Module != null) && Module.IsChanged)
            {
                DialogResult dr =
                    MessageBox.Show(Resources.getResource("builder.mainform.savepr") + @" " + Module.Name + @"?",
                                    Resources.getResource("builder.mainform.confirm"), MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Question,
                                    MessageBoxDefaultButton.Button1);
                if (dr == DialogResult.Yes)
                    if(ExternalMode)
                        compileToolStripMenuItem_Click(null, null);
                    else
                        Module.Save();
            }
            inClosingNow = false;
            base.ClosePanel();
        }

        #region Реализация IDestroyable
        /// <summary>
        /// The module teardown runs only when a solution is present: the module is removed from the
        /// solution and the editor is released. The change handler is then detached and the editor
        /// dropped regardless of the solution. Detaching with a newly built delegate works because
        /// delegates to the same method and target compare equal.
        /// </summary>
        public override void destroy()
        {
            if (solution != null)
            {
                if (Module != null)
                    solution.RemoveModule(Module);
                if (editor != null)
                    editor.Release();
                module = null;
                solution = null;
            }

            if (editor != null)
            {
                editor.RemoveChanged(new EventHandler(_updateLabel));
                editor = null;
            }
            base.destroy();
        }
        #endregion

        /// <summary>
        /// Sets every menu caption from a resource key, including Save and Save As, which
        /// InitializeComponent leaves blank. Repeated calls just reassign the same text.
        /// </summary>
        public void Localize()
        {
            compileToolStripMenuItem.Text = Resources.getResource("builder.mainform.menu.compile");
            buildToolStripMenuItem.Text = Resources.getResource("builder.mainform.menu.compileall");
            runToolStripMenuItem.Text = Resources.getResource("builder.mainform.menu.run");
            cutToolStripMenuItem.Text = Resources.getResource("builder.mainform.menu.cut");
            copyToolStripMenuItem.Text = Resources.getResource("builder.mainform.menu.copy");
            pasteToolStripMenuItem.Text = Resources.getResource("builder.mainform.menu.paste");
            delToolStripMenuItem.Text = Resources.getResource("builder.mainform.menu.delete");
            selectAllToolStripMenuItem.Text = Resources.getResource("builder.mainform.menu.select");
            findToolStripMenuItem.Text = Resources.getResource("builder.mainform.menu.find");
            replaceToolStripMenuItem.Text = Resources.getResource("builder.mainform.menu.replace");
            newBreakpointToolStripMenuItem.Text = Resources.getResource("builder.mainform.menu.break");
            settingsToolStripMenuItem.Text = Resources.getResource("builder.mainform.menu.settings");

            saveToolStripMenuItem.Text = Resources.getResource("builder.mainform.menu.save");
            saveAsToolStripMenuItem.Text = Resources.getResource("builder.mainform.menu.saveas");
        }

        /// <summary>
        /// Keeps a " *" suffix on the title in step with the editor's changed flag. For example,
        /// "Main" becomes "Main *" after an edit and returns to "Main" after saving, because
        /// TrimEnd strips trailing spaces and asterisks. A title that already contains "*" anywhere
        /// gets no second marker.
        /// </summary>
        private void _updateLabel(object _sender, EventArgs e)
        {
            if (editor.IsChanged)
            {
                if (!VisName.Contains("*"))
                    VisName += @" *";
            }
            else if (VisName.Contains("*"))
                VisName = VisName.TrimEnd(new char[] { ' ', '*' });
        }

        /// <summary>
        /// Prefixes each message with the current local time, for example "  [14:05:09] text". The
        /// time format follows the current culture.
        /// </summary>
        private void _changeText(string _text)
        {
            BottomPanel.Text = @"  [" + DateTime.Now.ToLongTimeString() + @"] " + _text;
        }

        /// <summary>
        /// The name argument is ignored, and the jump always happens in this panel's editor.
        /// </summary>
        private void _wantGoto(string name, int line, int column)
        {
            editor.GoToLineColumn(line, column);
        }

        /// <summary>
        /// The error list reports whether it is collapsed, and the bottom panel is expanded when it
        /// is not.
        /// </summary>
        private void _changeCollapse(bool collapsed)
        {
            BottomPanelExpanded = !collapsed;
        }

        private void _modOnCompiled(ProjectModule _s, CompilationEventArgs _e)
        {
        }

        #region NEW ПОДМЕНЮ
        /// <summary>
        /// Undo, redo, paste and the selection-based commands follow the editor's own state. Select
        /// all, find, replace and new breakpoint need only an editor. Any command not listed
        /// returns false.
        /// </summary>
        internal bool CanExecuteCommand(EditMenuCommand _cmd) 
        {
            switch ( _cmd ) {
                case EditMenuCommand.Undo : return (EditorText != null) && EditorText.CanUndo;
                case EditMenuCommand.Redo: return (EditorText != null) && EditorText.CanRedo;
                case EditMenuCommand.Copy :
                case EditMenuCommand.Delete:
                case EditMenuCommand.Cut :
                    return (EditorText != null) && EditorText.HasSelection;
                case EditMenuCommand.Paste :
                    return (EditorText != null) && EditorText.CanPaste;
                case EditMenuCommand.SelectAll :
                case EditMenuCommand.Find :
                case EditMenuCommand.Replace :
                case EditMenuCommand.NewBreakpoint :
                    return EditorText!=null;
                case EditMenuCommand.ClearBreakpoints :
                    // ClearBreakpoints uses editor directly. It is enabled only when at least one
                    // breakpoint exists.
                    return (editor != null) && (editor.BreakPointCount > 0);
            }
            return false;
        }

        /// <summary>
        /// Toggles a breakpoint at the caret. The New Breakpoint item and its F9 shortcut call
        /// this.
        /// </summary>
        internal void RunModule()
        {
            if (EditorText != null)
                EditorText.ToggleBreakpointAtCaret();
        }

        /// <summary>
        /// Removes every breakpoint. It must not be called after destroy, because editor is then
        /// null.
        /// </summary>
        internal void ClearEditorState()
        {
            editor.ClearBreakpoints();
        }
       
        /// <summary>
        /// Compiles the current module through the Builder when one exists, otherwise through the
        /// solution given to the constructor. Without a module nothing happens.
        /// </summary>
        void compileToolStripMenuItem_Click(object sender, EventArgs _e)
        {
            if((Builder.Instance == null)&&(Module != null))
                solution.Build(Module);
            else if ((Builder.Instance != null) && (Module != null))
                Builder.Instance.BuildModule(Module);
        }

        /// <summary>
        /// Does nothing without a Builder instance. The panel's own solution field is not used
        /// here.
        /// </summary>
        void buildToolStripMenuItem_Click(object sender, EventArgs _e)
        {
            if (Builder.Instance != null)
                Builder.Instance.BuildSolution(true);
        }

        /// <summary>
        /// In external mode the Run command saves first and raises OnRunStrategy instead of using
        /// the Builder.
        /// </summary>
        void runToolStripMenuItem_Click(object sender, EventArgs _e)
        {
            if (ExternalMode)
            {
                _OnExternalComnmand("Run");
                return;
            }
            // A run stopped at a breakpoint goes on, as the Builder's Run does.
            if (Builder.Instance != null && Builder.Instance.Runner != null && Builder.Instance.Runner.IsPaused())
                Builder.Instance.Runner.SetStep(PTLRuntime.Shared.DebuggingStep.Run);
            else if (Builder.Instance != null)
                Builder.Instance.RunModule(EditorText.ProjectModule);
        }
        /// <summary>
        /// Opens the properties window for the editor's module and does nothing when the editor has
        /// no module.
        /// </summary>
        void settingsToolStripMenuItem_Click(object sender, EventArgs _e)
        {
            if (EditorText != null && EditorText.ProjectModule != null) { 
                Builder.ShowPropertiesWindow(EditorText.ProjectModule);                
            }            
        }
        void saveAsToolStripMenuItem_Click(object sender, EventArgs _e)
        {
        }
        /// <summary>
        /// In external mode, saving means compiling the module through the compile handler.
        /// Otherwise the editor writes its own file.
        /// </summary>
        public void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (ExternalMode)
            {
                compileToolStripMenuItem_Click(null, null);
                return;
            }
            editor.Save(false);
        }
        public string PanelName
        {
            get { return ToString(); }
        }
        /// <summary>
        /// Builds a new list on every read, holding only the compile item, so Ctrl+F6 is the only
        /// hot key this panel exposes.
        /// </summary>
        public List<HotKeyActionBase> PanelHotKeys
        {
            get
            {
                List<HotKeyActionBase> actions = new List<HotKeyActionBase>();
                actions.Add(new MenuItemHotKeyAction(compileToolStripMenuItem));
                return actions;
            }
        }
        /// <summary>
        /// Handles only Ctrl+F6 itself, by comparing KeyData with the compile shortcut and then
        /// marking the event handled. F6 alone does not match Control|F6 and is forwarded to the
        /// Builder with every other key. Events already handled elsewhere are skipped.
        /// </summary>
        public void Panel_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Handled)
                return;
            if (e.KeyData == compileToolStripMenuItem.ShortcutKeys)
            {
                compileToolStripMenuItem_Click(sender, e);
                e.Handled = true;
                return;
            }
            if (Builder.Instance != null)
                Builder.Instance.Panel_KeyUp(sender, e);
        }
        #endregion

        #region Создание меню
        /// <summary>
        /// Creates every menu item and wires its click handler and shortcut key. The items are not
        /// placed in popupMenu1 here; jbInit adds them according to the mode.
        /// </summary>
        private void InitializeComponent()
        {
            this.compileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.buildToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.runToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.cutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.delToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.newBreakpointToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.findToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.replaceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SuspendLayout();

            // 
            // compileToolStripMenuItem
            // 
            this.compileToolStripMenuItem.Name = "compileToolStripMenuItem";
            this.compileToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.compileToolStripMenuItem.Text = "Compile Module";
            this.compileToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.F6;
            this.compileToolStripMenuItem.Click += new System.EventHandler(this.compileToolStripMenuItem_Click);
            // 
            // buildToolStripMenuItem
            // 
            this.buildToolStripMenuItem.Name = "buildToolStripMenuItem";
            this.buildToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.buildToolStripMenuItem.Text = "Build Project";
            this.buildToolStripMenuItem.ShortcutKeys = Keys.F6;
            this.buildToolStripMenuItem.Click += new System.EventHandler(this.buildToolStripMenuItem_Click);
            // 
            // runToolStripMenuItem
            // 
            this.runToolStripMenuItem.Name = "runToolStripMenuItem";
            this.runToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.runToolStripMenuItem.Text = "Run";
            this.runToolStripMenuItem.ShortcutKeys = Keys.F5;
            this.runToolStripMenuItem.Click += new System.EventHandler(this.runToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(157, 6);
            // 
            // cutToolStripMenuItem
            // 
            this.cutToolStripMenuItem.Name = "cutToolStripMenuItem";
            this.cutToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.cutToolStripMenuItem.Text = "Cut";
            this.cutToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.X;
            this.cutToolStripMenuItem.Click += new System.EventHandler(this.cutToolStripMenuItem_Click);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.copyToolStripMenuItem.Text = "Copy";
            this.copyToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.C;
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // pasteToolStripMenuItem
            // 
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            this.pasteToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.pasteToolStripMenuItem.Text = "Paste";
            this.pasteToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.V;
            this.pasteToolStripMenuItem.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            // 
            // delToolStripMenuItem
            // 
            this.delToolStripMenuItem.Name = "delToolStripMenuItem";
            this.delToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.delToolStripMenuItem.Text = "Del";
            this.delToolStripMenuItem.ShortcutKeys = Keys.Delete;
            this.delToolStripMenuItem.Click += new System.EventHandler(this.delToolStripMenuItem_Click);
            // 
            // selectAllToolStripMenuItem
            // 
            this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            this.selectAllToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.selectAllToolStripMenuItem.Text = "Select All";
            this.selectAllToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.A;
            this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.selectAllToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(157, 6);
            // 
            // findtoolStripMenuItem
            // 
            this.findToolStripMenuItem.Name = "findToolStripMenuItem";
            this.findToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.findToolStripMenuItem.Text = "find";
            this.findToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.F;
            this.findToolStripMenuItem.Click += new System.EventHandler(this.findtoolStripMenuItem_Click);
            // 
            // replaceToolStripMenuItem
            // 
            this.replaceToolStripMenuItem.Name = "replaceToolStripMenuItem";
            this.replaceToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.replaceToolStripMenuItem.Text = "replace";
            this.replaceToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.H;
            this.replaceToolStripMenuItem.Click += new System.EventHandler(this.replaceToolStripMenuItem_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(157, 6);
            // 
            // newBreakpointToolStripMenuItem
            // 
            this.newBreakpointToolStripMenuItem.Name = "newBreakpointToolStripMenuItem";
            this.newBreakpointToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.newBreakpointToolStripMenuItem.Text = "New Breakpoint";
            this.newBreakpointToolStripMenuItem.ShortcutKeys = Keys.F9;
            this.newBreakpointToolStripMenuItem.Click += new System.EventHandler(this.newBreakpointToolStripMenuItem_Click);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
            // 
            // settingsToolStripMenuItem
            // 
            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            this.settingsToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.settingsToolStripMenuItem.Text = "Settings";
            this.settingsToolStripMenuItem.Click += new System.EventHandler(this.settingsToolStripMenuItem_Click);

            this.Name = "EditorsPanel";
            this.ResumeLayout(false);
        }

        private void _visibleMenu(object _sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Opens the Builder's shared find panel; false asks for find, and the replace handler
        /// below passes true.
        /// </summary>
        private void findtoolStripMenuItem_Click(object _sender, EventArgs e)
        {
            if (Builder.Instance != null)
                Builder.Instance.ShowFindPanel(false);
        }
        private void replaceToolStripMenuItem_Click(object _sender, EventArgs e)
        {
            if (Builder.Instance != null)
                Builder.Instance.ShowFindPanel(true);
        }

        /// <summary>
        /// Each edit handler from here down forwards to the editor when it exists and does nothing
        /// once destroy has cleared it.
        /// </summary>
        private void selectAllToolStripMenuItem_Click(object _sender, EventArgs e)
        {
            if (EditorText != null)
                EditorText.SelectAll();
        }

        private void delToolStripMenuItem_Click(object _sender, EventArgs e)
        {
            if (EditorText != null)
                EditorText.ExecuteDelete();
        }

        private void pasteToolStripMenuItem_Click(object _sender, EventArgs e)
        {
            if(EditorText!=null)
                EditorText.Paste();
        }

        private void copyToolStripMenuItem_Click(object _sender, EventArgs e)
        {
            if (EditorText != null)
                EditorText.Copy();
        }

        private void cutToolStripMenuItem_Click(object _sender, EventArgs e)
        {
            if (EditorText != null)
                EditorText.Cut();
        }

        void newBreakpointToolStripMenuItem_Click(object _sender, EventArgs e)
        {
            RunModule();
        }
        #endregion
    }
}
