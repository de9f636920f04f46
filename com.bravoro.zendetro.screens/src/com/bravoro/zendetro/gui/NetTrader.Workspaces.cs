/*
 * Implements the main trading window's workspace tabs, each holding a WorkSpace in its Tag, and
 * the window-level reactions that keep them in step. Workspaces are created, loaded from .wrk
 * files or streams, saved, closed and switched here, and the list of open workspace files is
 * written to and restored from an XML node that save() bundles with the other settings. Window
 * messages and resize events capture the current toolbar layout into the active workspace before
 * the window state changes, and they rescale its panels. A message filter is registered in OnLoad
 * and removed in OnClosed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.Xml;
using Crownwood.DotNetMagic.Forms;
using Crownwood.DotNetMagic.Controls;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.controls;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.controls.screen;
using com.bravoro.zendetro;
using TabPage = Crownwood.DotNetMagic.Controls.TabPage;
using TabControl = Crownwood.DotNetMagic.Controls.TabControl;
namespace com.bravoro.zendetro.gui
{
    public partial class NetTrader : DotNetMagicForm, ICaller, IDataStreamHolder , IMessageFilter
    {
        /// <summary>
        /// Writes the current resource locale into the node's "locale" attribute in place and
        /// returns the same node, so it can be used inline. A null node, or one without that
        /// attribute, is returned unchanged.
        /// </summary>
        public System.Xml.XmlNode PrepareXmlConnectionSettings(System.Xml.XmlNode node)
        {
            if (node != null && node.Attributes["locale"] != null)
            {
                node.Attributes["locale"].Value = Resources.locale;
            }
            return node;
        }

        /// <summary>
        /// Gathers the connection settings (with the current locale written in), the form
        /// properties, the open-workspace list and the connection list into XmlSaverLoader after
        /// Init, then hands off to FilesHelper.Save; the show flag is passed through and the result
        /// is whatever that call returns.
        /// </summary>
        public virtual bool save(bool show)
        {
            XmlSaverLoader.Init();

            XmlSaverLoader.Add(PrepareXmlConnectionSettings(Utils.xmlConnectionSettings));
            XmlSaverLoader.Add(xmlProperties);
            XmlSaverLoader.Add(XmlWorkSpaceSettings);
            XmlSaverLoader.Add(App.ConnectionList.XmlSettings);

            return FilesHelper.Save(show);
        }

        #region Magic commands

        void OnRestoreWindowsClick(object sender, EventArgs e)
        {
            ActiveWorkSpace.restoreWindows();
        }
        void OnCascadeWindowsClick(object sender, EventArgs e)
        {
            cascadeWin();
        }
        void OnTileWindowsHorizontalClick(object sender, EventArgs e)
        {
            tileWinHor();
        }
        void OnTileWindowsVerticalClick(object sender, EventArgs e)
        {
            tileWinVert();
        }
        void OnAddChartClick(object sender, EventArgs e)
        {
            com.bravoro.zendetro.controls.panels.TradePanel.TradePanelInstance.addChart(true);
        }
        #endregion
        #region statusBar
        /// <summary>
        /// Unpacks an int holding 0xRRGGBB into an opaque color, ignoring the top byte: for
        /// 0x00FF8000, 16744448 % 16777216 stays 16744448, /65536 gives red 255, the remainder
        /// 32768 /256 gives green 128, and the remainder is blue 0. A negative value such as -1
        /// becomes 0xFFFFFFFF as a uint, so dropping the top byte yields white. Alpha is always
        /// 255. The brush is rebuilt and the status bar is repainted so the new color shows.
        /// </summary>
        public void setStatusTextColor(int clor)
        {
            uint uic = 0;
            uic |= (uint)clor;
            int alfA = 0XFF;
            uic %= 16777216;
            int red = (int)Math.Abs(uic / 65536);
            uic %= 65536;
            int green = (int)Math.Abs(uic / 256);
            uic %= 256;
            int blue = (int)Math.Abs(uic);
            statusColor = Color.FromArgb(alfA, red, green, blue);
            statusBrush = new SolidBrush(statusColor);
            statusBar.Refresh();
        }
        /// <summary>
        /// Returns the text that was shown before this call, so a caller can restore it later. A
        /// null argument leaves the status bar unchanged and simply returns the current text.
        /// </summary>
        public String setStatusText(String txt)
        {
            String old = lastStatusText;
            if (txt != null)
            {
                lastStatusText = txt;
                statusBar.MessagePanel.Text = txt;
            }
            return old;
        }
        #endregion

        #region Reactions to application events

        protected override void OnShown(EventArgs e)
        {
            // Shown once, whatever window is activated first: the one-time startup fills the panels
            // on a worker thread (the form took the GUI invoker role in initialize).
            Utils.started = true;
            SeparateThread.QueueUserWorkItem(delegate(object state) { PopulateAllPanels((BaseDataCache)state); });
            if (ActiveWorkSpace != null)
            {
                ActiveWorkSpace.Reactivate();
            }
            base.OnShown(e);
        }
        /// <summary>
        /// Toolbar layout is stored into the workspace only while the window is maximized, so a
        /// layout from a smaller window does not overwrite the maximized one.
        /// </summary>
        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            if (ActiveWorkSpace != null)
            {
                if (WindowState == FormWindowState.Maximized)
                    ActiveWorkSpace.ToolBarSettings = this.ToolBarProperties;
            }
        }
        /// <summary>
        /// isActivated stays true for the whole interactive drag, so OnResize skips rebuilding the
        /// toolbars on every intermediate size. OnResizeEnd clears it and rescales the panels once
        /// the user releases the border.
        /// </summary>
        protected override void OnResizeBegin(EventArgs e)
        {
            base.OnResizeBegin(e);
            isActivated = true;
        }
        protected override void OnResizeEnd(EventArgs e)
        {
            base.OnResizeEnd(e);
            isActivated = false;
            if (AutoSizePanels && ActiveWorkSpace != null)
                ActiveWorkSpace.UpdatePanelsSize();
        }
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // Toolbars are reactivated only for resizes outside a user drag and never while
            // minimized, because a minimized window has no meaningful client area.
            if (!isActivated && WindowState != FormWindowState.Minimized && ActiveWorkSpace != null)
            {
                ActiveWorkSpace.ReactivateToolBars();
            }
            ApplyPanelsSizeIfDue();
        }
        /// <summary>
        /// Throttles panel rescaling to at most once every 1,000,000 ticks (100 ms, at 100 ns per
        /// tick), so a burst of resize events rescales the panels only once per interval. The
        /// timestamp is updated only when a rescale actually runs.
        /// </summary>
        private void ApplyPanelsSizeIfDue()
        {
            DateTime dtime = DateTime.Now;
            if (dtime.Ticks - lastAutoSizeTicks > 1000000 && AutoSizePanels && ActiveWorkSpace != null)
            {
                ActiveWorkSpace.UpdatePanelsSize();

                lastAutoSizeTicks = DateTime.Now.Ticks;
            }
        }
        /// <summary>
        /// The three OnBefore hooks run from WndProc before Windows changes the window state, so
        /// the toolbar layout saved into the workspace is the one for the state being left. The
        /// maximize and restore hooks skip this while minimized, when the current layout is not the
        /// visible one.
        /// </summary>
        protected virtual void OnBeforeMinimize()
        {
            if (ActiveWorkSpace != null)
                ActiveWorkSpace.ToolBarSettings = this.ToolBarProperties;
        }
        protected virtual void OnBeforeMaximize()
        {
            if (WindowState != FormWindowState.Minimized && ActiveWorkSpace != null)
                ActiveWorkSpace.ToolBarSettings = this.ToolBarProperties;
        }
        protected virtual void OnBeforeRestore()
        {
            if (WindowState != FormWindowState.Minimized && ActiveWorkSpace != null)
                ActiveWorkSpace.ToolBarSettings = this.ToolBarProperties;
        }

        /// <summary>
        /// Inspects system-menu commands and caption double-clicks before the base handler acts on
        /// them. Any exception from the hooks is logged and swallowed, and base.WndProc always runs
        /// afterwards, so window behaviour itself is never blocked.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            try
            {
                switch (m.Msg)
                {
                    case 0x0112: //WM_SYSCOMMAND
                        switch (m.WParam.ToInt32())
                        {
                            case 0xF020: //SC_MINIMIZE
                                OnBeforeMinimize();
                                break;
                            case 0xF030: //SC_MAXIMIZE
                                OnBeforeMaximize();
                                break;
                            case 0xF120: //SC_RESTORE 
                                OnBeforeRestore();
                                break;
                            default:
                                break;
                        }
                        break;
                    case 0Xa3: //WM_NCLBUTTONDBLCLK
                        // A caption double-click toggles between maximized and restored, so the
                        // hook chosen depends on the state the window is leaving.
                        if (m.WParam.ToInt32() == 2) // double click on caption
                        {
                            {
                                if (WindowState == FormWindowState.Maximized)
                                    OnBeforeRestore();
                                else
                                    OnBeforeMaximize();

                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                Utils.log("NetTrader::WndProc() Message: {0}", e.Message);
            }
            base.WndProc(ref m);
        }
        #endregion

        #region Workspaces management

        /// <summary>
        /// The base implementation has no preferred folder and discards assignments. SaveWorkSpace
        /// still assigns it after each Save As, so an override that stores the value makes the
        /// dialog reopen in the last used folder. An empty path fails Directory.Exists, so the
        /// dialog falls back to its own default.
        /// </summary>
        protected virtual string WorkspaceSaveDirectory
        {
            get { return string.Empty; }
            set { }
        }
        /// <summary>
        /// Owner tag written into saved workspaces and compared on load. It also selects the rule
        /// set passed to Resources.IsPathForbiddenToWS.
        /// </summary>
        protected virtual WorkSpaceOwnerApp OwnerApp
        {
            get { return WorkSpaceOwnerApp.ProTraderNetStation; }
        }

        /// <summary>
        /// This method and the two after it apply one operation to every tab whose Tag is a
        /// WorkSpace and skip any other tab.
        /// </summary>
        protected void UpdateLotsVisible(bool showLots)
        {
            for (int i = 0; i < tabControl1.TabPages.Count; i++)
            {
                WorkSpace ws = tabControl1.TabPages[i].Tag as WorkSpace;
                if (ws != null)
                    ws.UpdateLotsVisible(showLots); 
            }
        }
        protected void ReInitializePanels()
        {
            for (int i = 0; i < tabControl1.TabPages.Count; i++)
            {
                WorkSpace ws = tabControl1.TabPages[i].Tag as WorkSpace;
                if (ws != null)
                    ws.ReInitialize();
            }
        }

        /// <summary>
        /// Runs on the worker thread queued from OnShown, with the cache that was handed to that
        /// work item.
        /// </summary>
        private void PopulateAllPanels(BaseDataCache cache)
        {
            for (int i = 0; i < tabControl1.TabPages.Count; i++)
            {
                WorkSpace ws = tabControl1.TabPages[i].Tag as WorkSpace;
                if (ws != null)
                    ws.populateAllPanel(cache);
            }
        }

        /// <summary>
        /// A panel is removed from every workspace, not only the active one. Each workspace's
        /// ActivePanel is cleared when it pointed at the removed panel, so no workspace keeps a
        /// reference to it.
        /// </summary>
        public void RemovePanel(com.bravoro.zendetro.controls.panels.ApplicationPanelNew p)
        {
            for (int i = 0; i < tabControl1.TabPages.Count; i++)
            {
                com.bravoro.zendetro.controls.WorkSpace ws = tabControl1.TabPages[i].Tag as com.bravoro.zendetro.controls.WorkSpace;
                if (ws != null)
                {
                    ws.RemovePanel(p);
                    if (ws.ActivePanel == p)
                    {
                        ws.ActivePanel = null;
                    }
                }
            }
        }

        /// <summary>
        /// Acts only while isStatusVisible is set. If the tab being left hosts a control, the
        /// selection is put back on it. The flag is cleared around that reassignment so a change
        /// event raised by it is ignored by this handler. Otherwise the old workspace is
        /// deactivated and the new one activated between WhitePanel(true) and WhitePanel(false).
        /// </summary>
        void OnSelectedTabChanged(TabControl sender, TabPage oldTab, TabPage newTab)
        {
            if (isStatusVisible)
            {
                if (oldTab != null && oldTab.Control != null)
                {
                    isStatusVisible = false;
                    tabControl1.SelectedTab = oldTab;
                    isStatusVisible = true;
                }
                else
                {
                    WhitePanel(true);
                    if (oldTab != null)
                    {
                        WorkSpace tmOld = oldTab.Tag as WorkSpace;
                        if (tmOld != null)
                        {
                            tmOld.Active = false;
                        }
                    }

                    if (newTab != null)
                    {
                        WorkSpace tmNew = newTab.Tag as WorkSpace;
                        if (tmNew != null)
                        {
                            tmNew.Active = true;
                        }
                    }
                    WhitePanel(false);                    
                }                
            }
        }

        /// <summary>
        /// Refreshes the Save and Save As menu items just before the menu opens. Save is disabled
        /// when the active workspace's file lies in a path forbidden for this owner, and both items
        /// are disabled when no workspace is selected.
        /// </summary>
        void UpdateSaveMenuState(object sender, global::System.ComponentModel.CancelEventArgs e)
        {
            WorkSpace ws = ActiveWorkSpace;
            if (ws != null)
            {
                cMenu_saveWorkspace.Enabled = !Resources.IsPathForbiddenToWS(ws.FileName, OwnerApp == WorkSpaceOwnerApp.ProTraderNetStation);
                cMenu_saveAsWorkspace.Enabled = true;
            }
            else
            {
                cMenu_saveWorkspace.Enabled = false;
                cMenu_saveAsWorkspace.Enabled = false;
            }
        }

        void OnNoOpClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The constructed TabPageWindow is not kept, so the constructor itself must attach or show
        /// it.
        /// </summary>
        void ShowTabPageWindow(TabPage theTab)
        {
            new TabPageWindow(theTab, tabControl1);
        }

        /// <summary>
        /// The menu text is treated as a file name relative to the default workspaces folder and
        /// loaded from the stream Resources.getWorkspace returns, asking first. Panels are filled
        /// with a null cache only when the active workspace actually changed, so cancelling the
        /// prompt triggers no reload.
        /// </summary>
        protected virtual void LoadDefault(String fileName)
        {
            fileName = Resources.DefaultWorkspacesPath + fileName;
            WorkSpace oldW = ActiveWorkSpace;
            LoadWorkSpace(Resources.getWorkspace(fileName, (OwnerApp == WorkSpaceOwnerApp.ProTraderNetStation)), fileName, true, true);
            if (oldW != ActiveWorkSpace && ActiveWorkSpace != null)
            {
                ActiveWorkSpace.populateAllPanel(null);
            }
        }
        /// <summary>
        /// Shows the confirmation dialog and returns false if the user cancels. If the user chose
        /// to replace the active tab, the current workspace is optionally saved through Save As,
        /// then disposed, and newTab is set to the tab that still holds it, which callers reuse
        /// instead of adding a new tab. newTab stays null when a new tab is wanted.
        /// </summary>
        protected bool AskForCurrentSave(String caption, ref TabPage newTab)
        {
            NewLoadWSScr sc = new NewLoadWSScr(Resources.getResource("Confirmation"), caption, maxWorkspaceCount < tabControl1.TabPages.Count - 1);
            DialogResult res = sc.ShowDialog();
            if (res == DialogResult.OK)
            {
                WorkSpace curr = ActiveWorkSpace;
                if (sc.ReplaceActiveTab)
                {
                    if (curr != null)
                    {
                        if (sc.SavePreviousAs)
                        {
                            SaveWorkSpace(curr, true, false);
                        }
                        curr.Dispose();
                    }
                    newTab = FindTabPage(curr);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reading this property shows a message box as a side effect whenever the open tab count
        /// has reached maxWorkspaceCount, so each read may show that box again.
        /// </summary>
        protected bool TooManyWorkspaces
        {
            get
            {
                if (tabControl1.TabPages.Count >= maxWorkspaceCount)
                {
                    MessageBox.Show(Resources.getResource("The number of open workspaces exceeds the maximum allowed"), Resources.getResource("Information"),
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Title comparison is exact and case-sensitive.
        /// </summary>
        protected bool CheckTabNameExist(String name)
        {
            for (int i = 0; i < tabControl1.TabPages.Count; i++)
            {
                TabPage tab = tabControl1.TabPages[i];
                if (tab.Title == name)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Either fills the tab freed by AskForCurrentSave or adds a new tab, subject to the
        /// workspace limit. Both branches give the workspace an empty FileName, so its first save
        /// goes through the Save As dialog.
        /// </summary>
        protected void NewWorkSpace(bool ask)
        {
            TabPage newTab = null;
            if (ask)
            {
                if (!AskForCurrentSave(Resources.getResource("loadWorcspaceScreen.createNewWorkspace"), ref newTab))
                {
                    return;
                }
            }
            if (newTab == null)
            {
                if (TooManyWorkspaces)
                {
                    return;
                }
                // The new title is one more than the highest number following "New" in any
                // existing title. For tabs "New1", "New3" and "New" the suffixes are "1", "3" and
                // "", the empty one fails TryParse, so the maximum is 3 and the tab becomes
                // "New4". A title like "Newer" yields "er" and is ignored.
                List<String> titles = new List<string>();
                foreach (TabPage tab in tabControl1.TabPages)
                {
                    if (tab.Title.StartsWith("New"))
                    {
                        titles.Add(tab.Title.Remove(0, 3));
                    }
                }
                int maxIdx = 0;
                foreach (String title in titles)
                {
                    try
                    {
                        int idx = 0;
                        if (int.TryParse(title, out idx))
                        {
                            maxIdx = Math.Max(maxIdx, idx);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                maxIdx = maxIdx + 1;
                newTab = new TabPage("New" + maxIdx);
                WorkSpace ws = new WorkSpace();
                ws.Name = newTab.Title;
                ws.FileName = "";
                ws.ToolBarSettings = WorkSpace.DefaultToolbarSettings;

                newTab.Tag = ws;
                tabControl1.TabPages.Add(newTab);
                this.ActiveWorkSpace = ws;
            }
            else
            {
                WorkSpace ws = new WorkSpace();
                ws.Name = newTab.Title;
                ws.FileName = "";
                ws.ToolBarSettings = WorkSpace.DefaultToolbarSettings;

                newTab.Tag = ws;
                this.ActiveWorkSpace = ws;
            }
            ActiveWorkSpace.SetVisualStyle(Style);
        }
        /// <summary>
        /// Inserts a counter before the extension, starting at 1, until no file exists with that
        /// name. For C:\w\a.wrk, when a1.wrk exists but a2.wrk does not, the result is C:\w\a2.wrk.
        /// The counter is always added, even when the original name is free.
        /// </summary>
        protected string AutoRename(String oldName)
        {
            int i = 1;
            String newName = oldName;
            bool exist = true;
            do
            {
                exist = true;
                newName = Path.GetDirectoryName(oldName) + @"\" + Path.GetFileNameWithoutExtension(oldName) + i +Path.GetExtension(oldName);
                if (File.Exists(newName))
                {
                    exist = false;
                    i++;
                }
            } while (!exist);
            return newName;
        }
        /// <summary>
        /// Two workspaces count as the same when their FileName strings match exactly, so different
        /// spellings of one path are not detected.
        /// </summary>
        private bool IsWorkSpaceOpen(WorkSpace ws)
        {
            for (int i = 0; i < tabControl1.TabPages.Count; i++)
            {
                TabPage tab = tabControl1.TabPages[i];
                if (tab.Tag is WorkSpace && (((WorkSpace)tab.Tag).FileName == ws.FileName))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Loads from the stream when one is given, otherwise from fileName. A workspace saved by a
        /// different owner app is rejected with an error before any tab changes. Loading a file
        /// that is already open saves a renamed copy first, so two tabs never share a file, and the
        /// load stops if that save fails. The workspace is then placed in a reused or new tab,
        /// activated, and its XML settings applied when applyXml is set. A failed load disposes the
        /// workspace and reports an error only when ask is true.
        /// </summary>
        protected virtual void LoadWorkSpace(Stream stream, String fileName, bool ask, bool applyXml) 
        {
            WorkSpace newW = new WorkSpace();
            newW.Name = Path.GetFileNameWithoutExtension(fileName);
            newW.FileName = fileName;
            bool success = false;
            if (stream == null)
            {
                success = newW.Load(fileName);
            }
            else
            {
                success = newW.Load(stream, fileName);
            }
            if (success)
            {
                if (newW.Owner != OwnerApp)
                {
                    MessageBox.Show(Resources.getResource("loadWorcspaceScreen.workspaceSavedByAnotherApplication") + "!",
                            Resources.getResource("Cannot apply workspace"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                TabPage newTab = null;
                if (ask)
                {
                    if (!AskForCurrentSave(Resources.getResource("loadWorcspaceScreen.applyWorkspace") + " " + newW.Name + "?", ref newTab))
                    {
                        return;
                    }
                }

                if (newTab == null)
                {
                    if (TooManyWorkspaces)
                    {
                        return;
                    }
                    // To avoid copies //
                    if (IsWorkSpaceOpen(newW))
                    {
                        String oldName = newW.FileName;
                        String newName = AutoRename(oldName);
                        newW.FileName = newName;
                        newW.Name = Path.GetFileNameWithoutExtension(newW.FileName);
                        if (!SaveWorkSpace(newW, false, false))
                        {
                            return;
                        }
                    }
                    newTab = new TabPage(newW.Name);
                    newTab.Tag = newW;
                    tabControl1.TabPages.Add(newTab);
                }
                else
                {
                    newTab.Tag = newW;
                    newTab.Title = newW.Name;
                }
                ActiveWorkSpace = newW;
                newW.Active = true;
                if (applyXml)
                {
                    newW.ApplyXmlSettings();
                    // Re-runs the resize logic and repaints so the newly applied layout fits the
                    // current window size.
                    OnResize();
                }

                newW.SetVisualStyle(mainProgramStyle);
            }
            else
            {
                newW.Dispose();
                if (ask)
                {
                    MessageBox.Show(Resources.getResource("errorLoadingFile"), "Error", MessageBoxButtons.OK);
                }
            }
        }

        /// <summary>
        /// The last remaining tab is never removed. Its workspace is emptied and renamed "New1"
        /// instead, and the selection-change handler is invoked by hand, because the selected tab
        /// does not change. Otherwise the workspace is disposed and its tab removed. The selection
        /// stays at the same index, or moves back one when the last tab was closed: closing index 2
        /// of three tabs selects index 1.
        /// </summary>
        private void CloseWorkSpace(WorkSpace ws)
        {
            DialogResult res = MessageBox.Show(Resources.getResource("save_ask"), "Close workspace",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            if (res == DialogResult.Yes)
            {
                SaveWorkSpace(ws, false, false);
            }

            if (tabControl1.TabPages.Count == 1)
            {
                ws.closeAll();
                try
                {
                    ws.ToolBarSettings = WorkSpace.DefaultToolbarSettings;
                }
                catch (Exception)
                {
                }
                ws.Name = "New1";
                ws.FileName = "";
                tabControl1.TabPages[0].Title = ws.Name;
                tabControl1.TabPages[0].Tag = ws;
                OnSelectedTabChanged(tabControl1, null, tabControl1.TabPages[0]);
            }
            else
            {
                ws.Dispose();
                TabPage tab = FindTabPage(ws);
                int indexx = 0;
                if (tab != null)
                {
                    indexx = tabControl1.TabPages.IndexOf(tab);
                    if (indexx == tabControl1.TabPages.Count - 1)
                    {
                        indexx--;
                    }
                    tabControl1.TabPages.Remove(tab);
                    tabControl1.SelectedIndex = indexx;
                }
            }
        }
        /// <summary>
        /// Saves workspace into a file.
        /// </summary>
        /// <param name="ws">workspace to be saved</param>
        /// <param name="saveAs">should save as new file</param>
        protected virtual bool SaveWorkSpace(WorkSpace ws, bool saveAs, bool quietMode)
        {
            // Save As is forced when the workspace's folder does not exist, when its path is
            // forbidden for this owner, or when the path cannot be examined at all, so a workspace
            // is never written to an unusable location without asking.
            try {
                string wsDirName = Path.GetDirectoryName(ws.FileName);
                if (Directory.Exists(wsDirName) == false)
                    saveAs = true;
                else
                    saveAs |= Resources.IsPathForbiddenToWS(ws.FileName, (OwnerApp == WorkSpaceOwnerApp.ProTraderNetStation));
            }
            catch (Exception) {
                saveAs = true;
            }

            if (saveAs)
            {
                System.Windows.Forms.SaveFileDialog fd = new System.Windows.Forms.SaveFileDialog();
                fd.Filter = "Workspace Files (*.wrk)|*.wrk";
                fd.Title = Resources.getResource("saveFile");
                try
                {
                    // The dialog starts in the workspace's own folder, in the user's documents
                    // folder if that folder is forbidden, or in WorkspaceSaveDirectory for a
                    // workspace with no usable path.
                    if (ws != null && ws.FileName != null && ws.FileName != "" && Directory.Exists(Path.GetDirectoryName(ws.FileName)))
                    {
                        if (Resources.IsPathForbiddenToWS(ws.FileName, (OwnerApp == WorkSpaceOwnerApp.ProTraderNetStation)))
                        {
                            fd.RestoreDirectory = true;
                            fd.InitialDirectory = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                        }
                        else
                        { 
                            fd.InitialDirectory = Path.GetDirectoryName(ws.FileName);
                        }
                    }
                    else if (Directory.Exists(WorkspaceSaveDirectory))
                        fd.InitialDirectory = WorkspaceSaveDirectory;
                }
                catch (Exception)
                {
                }
                fd.RestoreDirectory = true;
                fd.FileName = ws.Name;
                // The dialog reopens after each choice of a forbidden location, and cancelling
                // returns false without saving. Only an allowed path breaks out of the loop.
                do
                {
                    if (fd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        if (Resources.IsPathForbiddenToWS(fd.FileName, OwnerApp == WorkSpaceOwnerApp.ProTraderNetStation))
                        {
                            string message = Resources.getResource("default_workspace_dir_error_message", new string[] { ws.Name, fd.FileName });
                            string caption = Resources.getResource("default_workspace_dir_error_caption", ws.Name);
                            MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                            break;
                    }
                    else
                        return false;
                }
                while (true);
                ws.FileName = fd.FileName;
                WorkspaceSaveDirectory = Path.GetDirectoryName(fd.FileName);
            }
            // quietMode suppresses only the error box on a failed write; it does not suppress the
            // Save As dialog.
            if (!ws.Save(OwnerApp))
            {
                if (!quietMode)
                {
                    MessageBox.Show(Resources.getResource("errorSavingFile"), "Error", MessageBoxButtons.OK);
                }
                return false;
            }
            return true;
        }
        /// <summary>
        /// Chooses the startup workspace in priority order: a workspace file given for opening,
        /// then the previously open set from FWSMgrSettings, then the configured specific
        /// workspace, and otherwise a blank one. A command-line workspace is cleared after use so
        /// it is not reopened. Errors in the previous-set branch fall back to a blank workspace,
        /// and any other error is logged rather than stopping startup.
        /// </summary>
        protected virtual void LoadLastWorkspace()
        {
            try {

                if (!string.IsNullOrEmpty(BaseApplication.WrkToOpen))
                {
                    try
                    {
                        LoadWorkSpace(null, BaseApplication.WrkToOpen, false, true);
                    }
                    catch { 
                        //ignore error with workspace loading
                    }
                    BaseApplication.WrkToOpen = null;
                }
                else if (Utils.isLoadPreviose()) {   
                    try {
                        if (FWSMgrSettings != null)
                        {
                            XmlWorkSpaceSettings = FWSMgrSettings;
                        }
                        // Ensures at least one tab exists when restoring the previous set produced
                        // none.
                        if (tabControl1.TabPages.Count == 0)
                        {
                            NewWorkSpace(false);
                        }
					} catch (Exception) {
                        // ignore xml workspace errors
						NewWorkSpace(false);
					}
                }
                else if (Utils.isLoadSpecific() && !string.IsNullOrEmpty(Utils.specificWorkspace)) {
                    LoadWorkSpace(null, Utils.specificWorkspace, false, true);
                } else {
                    NewWorkSpace(false);
                }

               
                Reinitialize();
            } catch (Exception ex) {
                Utils.log("Error during LoadLastWorkspace. Error message: " + ex.Message);
            }
        }

        /// <summary>
        /// Registers this form as an application-wide message filter; OnClosed removes it, so the
        /// two must stay paired. Toolbars of every workspace are reloaded before the base load
        /// runs.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            
            System.Windows.Forms.Application.AddMessageFilter(this);

            foreach (TabPage tab in tabControl1.TabPages)
            {
                WorkSpace ws = tab.Tag as WorkSpace;

                if (ws != null)
                    ws.ReloadToolBars();
            }

            base.OnLoad(e);
        }
        protected override void OnClosed(EventArgs e)
        {
            System.Windows.Forms.Application.RemoveMessageFilter(this);

            base.OnClosed(e);
        }
        /// <summary>
        /// Does nothing while the form is hidden. Otherwise it re-runs the resize handling and
        /// forces an immediate repaint.
        /// </summary>
        public void OnResize()
        {
            if (Visible)
            {
                OnResize(EventArgs.Empty);
                this.Refresh();
            }
        }
        /// <summary>
        /// Relies on the sender being a ToolStripMenuItem whose Text is the default workspace file
        /// name.
        /// </summary>
        protected void menuDef_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem mi = sender as ToolStripMenuItem;
            LoadDefault(mi.Text);
        }
        public void menuWorkSpaceClick(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Every tab's Tag is cast to WorkSpace. Saving is quiet for write errors, but a workspace
        /// without a usable path still opens the Save As dialog.
        /// </summary>
        public void SaveAllWorkSpaces()
        {
            foreach (TabPage tab in tabControl1.TabPages)
            {
                WorkSpace wst = (WorkSpace)tab.Tag;
                SaveWorkSpace(wst, false, true);
            }
        }
        /// <summary>
        /// Workspaces are returned in tab order.
        /// </summary>
        public List<WorkSpace> GetAllWS()
        {
            List<WorkSpace> res = new List<WorkSpace>(tabControl1.TabPages.Count);
            foreach (TabPage tab in tabControl1.TabPages)
            {
                res.Add((WorkSpace)tab.Tag);
            }
            return res;
        }

        /// <summary>
        /// The getter records the limit, the active workspace's name, the tab count and one "fileN"
        /// entry per tab that has a file. Unsaved tabs are skipped while the numbering stays
        /// contiguous, so countCUR can exceed the number of file entries. For three tabs with one
        /// unsaved, countCUR is 3 with entries file0 and file1. The getter reads
        /// ActiveWorkSpace.Name, so it expects a selected workspace.
        /// </summary>
        public System.Xml.XmlNode XmlWorkSpaceSettings
        {
            get
            {
                XmlNode res = XmlSaverLoader.XMLCreator.CreateElement("workspaseMgr");
                res.AppendChild(new DynProperty("countMAX", maxWorkspaceCount, DynProperty.INTEGER, "hidden").ToXml());
                res.AppendChild(new DynProperty("selectedWS", ActiveWorkSpace.Name, DynProperty.STRING, "hidden").ToXml());
                res.AppendChild(new DynProperty("countCUR", tabControl1.TabPages.Count, DynProperty.INTEGER, "hidden").ToXml());
                int ind = 0;
                foreach (TabPage tab in tabControl1.TabPages)
                {
                    WorkSpace ws = (WorkSpace)tab.Tag;
                    if (ws.FileName != "")
                        res.AppendChild(new DynProperty("file" + ind++, ws.FileName, DynProperty.STRING, "hidden").ToXml());
                }
                return res;
            }
            // The setter reads every child into a name-keyed map, where a later duplicate name
            // replaces an earlier one. A missing or unreadable countMAX sets the limit to 5. Files
            // file0 up to min(countCUR, limit) are loaded in order; the first missing key throws,
            // which is logged and stops further loading, while files already loaded stay open. In
            // the three-tab example, i = 2 finds no file2. The selectedWS lookup sits outside both
            // try blocks, so a missing entry propagates to the caller.
            set
            {
                Dictionary<String, DynProperty> dynSettings = new Dictionary<string, DynProperty>();
                foreach (XmlNode node in value.ChildNodes)
                {
                    DynProperty maxCName = new DynProperty(node);
                    dynSettings[maxCName.Name] = maxCName;
                }
                try
                {
                    maxWorkspaceCount = (int)dynSettings["countMAX"].Value;
                }
                catch (Exception e)
                {
                    maxWorkspaceCount = 5;
                    Utils.log("WorkSpaceMgr::callBack() Reading max count. Exception {0}. MaxCount is set to {1}; ", e.Message, maxWorkspaceCount);
                }
                int count = 0;

                Utils.GetAppDataDir();
                try
                {
                    count = (int)dynSettings["countCUR"].Value;

                    // Loads happen without prompts and with XML settings applied, each adding its
                    // own tab.
                    for (int i = 0; i < count && i < maxWorkspaceCount; i++)
                    {
                        string pathFile = (string)dynSettings["file" + i].Value;
                        pathFile = Utils.GetPathParameter(pathFile);
                        LoadWorkSpace(null, pathFile, false, true);
                    }
                }
                catch (Exception e)
                {
                    Utils.log("WorkSpaceMgr::callBack() Reading filenames Exception {0} ", e.Message);
                }
                {
                    String selectedWS = (String)dynSettings["selectedWS"].Value;
                    for (int i = 0; i < tabControl1.TabPages.Count; i++)
                    {
                        // The saved selection is matched against tab titles, not file names, so it
                        // is reselected only if a tab still carries that title.
                        if (selectedWS == tabControl1.TabPages[i].Title)
                        {
                            this.ActiveWorkSpace = (WorkSpace)tabControl1.TabPages[i].Tag;
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Matches by reference, so only the exact WorkSpace instance stored in a tab's Tag is
        /// found.
        /// </summary>
        private TabPage FindTabPage(WorkSpace wsSearch)
        {
            for (int i = 0; i < tabControl1.TabPages.Count; i++)
            {
                TabPage tab = tabControl1.TabPages[i];
                if ((tab.Tag is WorkSpace) && (tab.Tag as WorkSpace) == wsSearch)
                {
                    return tab;
                }
            }
            return null;
        }

        /// <summary>
        /// The getter returns null when the tab control is not yet created, nothing is selected, or
        /// the selected tab holds no WorkSpace. The setter ignores null and any workspace that no
        /// tab holds.
        /// </summary>
        public WorkSpace ActiveWorkSpace
        {
            get
            {
                if (tabControl1 == null)
                {
                    return null;
                }

                TabPage tab = tabControl1.SelectedTab;
                if (tab == null)
                {
                    return null;
                }

                return tab.Tag as WorkSpace;
            }
            set
            {
                if (value != null)
                {
                    TabPage tab = FindTabPage(value);
                    if (tab != null)
                    {
                        tabControl1.SelectedTab = tab;
                    }
                }
            }
        }
        #endregion
    }
}
