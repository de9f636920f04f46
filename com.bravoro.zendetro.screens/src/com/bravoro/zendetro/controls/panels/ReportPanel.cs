/*
 * Shows report tables built from XML in a scrollable form, and lets the user set up the page and
 * then preview and print all of the tables together. There are two ways to fill it. The static
 * CreateFromMsg builds one panel per "table" element of a message. SetXmlReport adds a header
 * panel from the report hashtable, then one panel per child node, and shows the window. Every
 * inner panel goes through panelSize_ReportsVarietySubChanged, which stacks it in the white screen
 * container, collects its grid into rTable and wires its link and popup events. Printing uses one
 * shared PrintDocument, and the first grid in rTable drives the whole print run.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Drawing.Printing;

using com.bravoro.zendetro.controls.table;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.gui.panel;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.xmlmessage;
using com.bravoro.zendetro.commons.connection;

namespace com.bravoro.zendetro.controls.panels
{
    /// <summary>
    /// Panel for report output.
    /// </summary>
    public class ReportPanel : ApplicationPanelNew
    {
        /// <summary>
        /// Hashtable from the public constructor, used to build the header panel and to resolve row
        /// links. Panels made by CreateFromMsg use the private constructor, so for them it stays
        /// null.
        /// </summary>
        Hashtable htReport;
        ToolStrip rToolStrip;
        /// <summary>
        /// Grids of the table panels, in the order they were added. All of them are printed
        /// together, and the print handlers index element 0 directly, so printing needs at least
        /// one table panel.
        /// </summary>
        List<AdvancedDataGridView> rTable = new List<AdvancedDataGridView>();
        /// <summary>
        /// Container that fills the form below the toolbar. The inner panels are docked to its top.
        /// </summary>
        Panel screen = new Panel();
        /// <summary>
        /// Header panel created by SetXmlReport. It supplies the bitmap drawn at the top of the
        /// printed pages. It stays null for panels built by CreateFromMsg.
        /// </summary>
        ReportTablePanel lastPanel;
        #region Printing
        PageSetupDialog pgSetup = new PageSetupDialog();

        private PrintDocument printdocument = new PrintDocument();
        #endregion

        /// <summary>
        /// Report name that becomes part of the default layout file name. saveshemdef and
        /// loadshemdef do nothing while it is null.
        /// </summary>
        string plName;

        /// <summary>
        /// Shared setup: the white fill container and the toolbar. CreateFromMsg calls this
        /// constructor directly, and the public constructor chains to it.
        /// </summary>
        private ReportPanel()
        {
            Icon = Resources.getIcon("resources.Icon.ico");
            AutoScroll = true;
            screen.BackColor = Color.White;
            screen.Dock = DockStyle.Fill;
            screen.AutoSize = true;
            screen.AutoScroll = true;
            Controls.Add(screen);

            CreateToolStrip();
            EnableAdvancedTitleBar();
        }

        public ReportPanel(Hashtable pTable)
            : this()
        {
            FApp = BaseApplication.App;
            htReport = pTable;

            addMenusToEnd(true);
            hideMenus();
            this.ClientSize = new System.Drawing.Size(976, 653);
            // Without a "report" key, plName stays null until a popup click from a table supplies
            // one.
            if (pTable != null && pTable.ContainsKey("report"))
                plName = pTable["report"].ToString();
        }

        #region screen resize
        /// <summary>
        /// Docks the panel to the top and brings it to the front. WinForms docks front-most
        /// controls last, so each new panel lands below the previous ones and panels read top to
        /// bottom in the order they were added. A table panel also sets list2, so list2 refers to
        /// the latest table until a popup click changes it.
        /// </summary>
        private void panelSize_ReportsVarietySubChanged(ExpandablePanel panel)
        {
            panel.Dock = DockStyle.Top;
            screen.Controls.Add(panel);
            panel.BringToFront();
            if (((ReportTablePanel)panel).IsTable)
            {
                rTable.Add(((ReportTablePanel)panel).FList.table);
                list2 = ((ReportTablePanel)panel).FList;
            }
            if (panel is ReportTablePanel)
            {
                ((ReportTablePanel)panel).LinkClickEvent += new LinkClickDelegate(screen_LinkClickEvent);
                ((ReportTablePanel)panel).PopupClickEvent += new PopupClickDelegate(screen_PopupClickEvent);
            }
        }

        /// <summary>
        /// Makes the clicked table the target of the popup and of layout save/load. A non-null name
        /// replaces plName. The base show_Popup is called because this class's own override is
        /// empty.
        /// </summary>
        void screen_PopupClickEvent(SelectedTableNew table, string plName)
        {
            list2 = table;
            if (plName != null)
                this.plName = plName;
            preparePopup();
            base.show_Popup(this, null);
        }
        #endregion

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ReportPanel
            // 
            this.ClientSize = new System.Drawing.Size(976, 653);
            this.Name = "ReportPanel";
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Builds the toolbar with three buttons, tagged "setup", "preview" and "close", and hooks
        /// them to page setup, print preview and closing the form.
        /// </summary>
        private void CreateToolStrip()
        {
            rToolStrip = new ToolStrip();
            ImageLists imgList = new ImageLists();

            rToolStrip = new ToolStrip();
            this.SuspendLayout();
            rToolStrip.SuspendLayout();
            rToolStrip.ImageScalingSize = new System.Drawing.Size(16, 16);

            ToolStripButton printSetupButton = new ToolStripButton(Resources.getResource("report.button_printer_setup"));
            printSetupButton.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            printSetupButton.ToolTipText = Resources.getResource("report.printer_setup");
            printSetupButton.Tag = "setup";
            printSetupButton.Image = imgList.imageList_MainToolBar.Images[0];
            printSetupButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            printSetupButton.Click += new System.EventHandler(this.ExportPrintPreview_Setup);
            rToolStrip.Items.Add(printSetupButton);

            ToolStripButton previewButton = new ToolStripButton(Resources.getResource("report.button_preview"));
            previewButton.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            previewButton.ToolTipText = Resources.getResource("report.preview");
            previewButton.Tag = "preview";
            previewButton.Image = imgList.imageList_ActionToolbar.Images[4];
            previewButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            previewButton.Click += new System.EventHandler(this.ExportPrintPreview_Preview);
            rToolStrip.Items.Add(previewButton);

            rToolStrip.Items.Add(new ToolStripSeparator());

            ToolStripButton cancelPrintButton = new ToolStripButton(Resources.getResource("Close window"));
            cancelPrintButton.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            cancelPrintButton.ToolTipText = Resources.getResource("report.button_cancel_printing");
            cancelPrintButton.Tag = "close";
            cancelPrintButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            cancelPrintButton.Image = imgList.imageList_WindowsToolBar.Images[1];
            rToolStrip.Items.Add(cancelPrintButton);

            this.ResumeLayout();
            rToolStrip.ResumeLayout();

            Controls.Add(rToolStrip);
            rToolStrip.Dock = DockStyle.Top;
            // Sending the top-docked toolbar to the back makes it dock before the fill container,
            // so the container takes the area beneath it.
            rToolStrip.SendToBack();
            cancelPrintButton.Click += new EventHandler(preds_close);
        }

        #region printing support

        /// <summary>
        /// The dialog starts from the document's current settings. They are copied back only on OK,
        /// so Cancel leaves the document unchanged.
        /// </summary>
        private void ExportPrintPreview_Setup(object Sender, System.EventArgs e)
        {
            pgSetup.PageSettings = printdocument.DefaultPageSettings;
            pgSetup.PrinterSettings = printdocument.PrinterSettings;
            if (pgSetup.ShowDialog() == DialogResult.OK)
            {
                printdocument.PrinterSettings = pgSetup.PrinterSettings;
                printdocument.DefaultPageSettings = pgSetup.PageSettings;
            }
        }

        /// <summary>
        /// The print handlers stay attached only while the preview and the print run. They are
        /// removed on every exit path so that repeated previews don't add handlers twice; removal
        /// with a new delegate works because delegates compare by target and method.
        /// </summary>
        private void ExportPrintPreview_Preview(object Sender, System.EventArgs e)
        {
            try
            {
                PrintPreviewDialog PrntPrvwDlg = new PrintPreviewDialog();
                PrntPrvwDlg.ShowIcon = true;
                PrntPrvwDlg.Icon = Resources.getIcon("resources.main.icons.print.ico");
                PrntPrvwDlg.Document = printdocument;
                if (pgSetup != null)
                {
                    PrntPrvwDlg.Document.DefaultPageSettings = pgSetup.PageSettings;
                    PrntPrvwDlg.Document.PrinterSettings = pgSetup.PrinterSettings;
                }
                printdocument.BeginPrint +=new PrintEventHandler(printMultyTable_BeginPrint);
                printdocument.PrintPage += new PrintPageEventHandler(printMultyTable_Print);
                // Only an OK result from the preview dialog leads to a real print.
                if (PrntPrvwDlg.ShowDialog() != DialogResult.OK)
                {
                    printdocument.BeginPrint -= new PrintEventHandler(printMultyTable_BeginPrint);
                    printdocument.PrintPage -= new PrintPageEventHandler(printMultyTable_Print);
                    return;
                }
                printdocument.Print();
                printdocument.BeginPrint -= new PrintEventHandler(printMultyTable_BeginPrint);
                printdocument.PrintPage -= new PrintPageEventHandler(printMultyTable_Print);
            }
            catch (Exception err)
            {
                // Any failure during preview or printing is reported in a message box instead of
                // propagating.
                MessageBox.Show(err.Message, "Error: previewButton_Click", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void preds_close(object sender, EventArgs e)
        {
            this.Close();

        }

        /// <summary>
        /// Clearing the header bitmap at the start of each run makes the first page of that run
        /// rebuild it.
        /// </summary>
        private void printMultyTable_BeginPrint(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
            rTable[0].PrintDoc_BeginPrint(sender, e);
            rTable[0].HeaderBitmap = null;
        }
        private void printMultyTable_Print(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            // Built once per run, as wide as the page margin bounds and 110 pixels high. With no
            // header panel, no bitmap is set.
            if (rTable[0].HeaderBitmap == null && lastPanel != null)
            {
                rTable[0].HeaderBitmap = lastPanel.GetHeaderBitmap(e.MarginBounds.Width, 110);
            }
            rTable[0].MultyPrintTable(e, rTable);
        }
        #endregion
        #region from Message

        /// <summary>
        /// Returns null when the XML can't be parsed or contains no "table" element. Otherwise it
        /// returns a detached 350 by 250 panel titled with the message name and time, holding one
        /// expanded panel per table. It is not shown here.
        /// </summary>
        public static ReportPanel CreateFromMsg(ReportMessage msg)
        {
            XmlDocument doc = XMLMessage.GetXmlDoc(msg.XMLText);
            if (doc != null)
            {
                XmlNodeList tables = doc.GetElementsByTagName("table");
                if (tables != null && tables.Count > 0)
                {
                    ReportPanel repPan = new ReportPanel();
                    repPan.Size = new Size(350, 250);
                    repPan.Text = msg.Name + " " + msg.Time.ToString();

                    repPan.SuspendLayout();
                    foreach (XmlNode node in tables)
                    {
                        ReportTablePanel innerPanel = new ReportTablePanel();
                        innerPanel.XmlDoc = node;
                        innerPanel.Expanded = true;
                        repPan.panelSize_ReportsVarietySubChanged(innerPanel);
                    }
                    repPan.ResumeLayout(true);
                    repPan.Detached = true;
                    return repPan;
                }
            }
            return null;
        }


        /// <summary>
        /// Setting xml message and show window.
        /// </summary>
        /// <param name="node">xml object</param>
        public void SetXmlReport(XmlNode node)
        {
            // When called from another thread, the call is queued on the UI thread and this one
            // returns at once.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new SetXmlReportDelegate(SetXmlReport), node);
                return;
            }
            this.SuspendLayout();
            ReportTablePanel innerPanel = new ReportTablePanel();
            // The header panel is added first so that it sits at the top. Each child node then
            // becomes its own table panel below it.
            innerPanel.Header(htReport);
            lastPanel = innerPanel;
            innerPanel.Expanded = true;
            panelSize_ReportsVarietySubChanged(innerPanel);
            foreach (XmlNode xn in node.ChildNodes)
            {
                innerPanel = new ReportTablePanel();
                innerPanel.XmlDoc = xn;
                innerPanel.Expanded = true;
                panelSize_ReportsVarietySubChanged(innerPanel);
            }
            this.ResumeLayout(true);
            Detached = true;
            this.StartPosition = FormStartPosition.CenterScreen;
            Show();
        }
        #endregion

        /// <summary>
        /// GetLink builds the request from the report data and the column. A report request is
        /// started only when the result carries a "dataCache" entry, and its "reportCallback" entry
        /// receives the answer.
        /// </summary>
        private void screen_LinkClickEvent(object table, TableRow selectedRow, int col)
        {
            Hashtable ht = selectedRow.GetLink(htReport, col);
            BaseDataCache dataCache = (BaseDataCache)ht["dataCache"];
            if (dataCache != null)
                dataCache.OrderStream.BeginGetReport(ht, (ReportSreamCallback)ht["reportCallback"]);
        }

        /// <summary>
        /// Toggles the print panel of the current table, then repaints.
        /// </summary>
        private void plShowPage(object sender, EventArgs e)
        {
            if (list2 != null)
                list2.PrintPanelVisible = !list2.PrintPanelVisible;
            this.Refresh();
        }
        #region popup support

        public override void saveshemdef(object sender, EventArgs e)
        {
            if ((plName == null) || (list2 == null)) return;

            // Example: plName "trades" gives defDir + "default.trades." + templateExt.
            string path = defDir + "default." + plName + "." + templateExt;
            if (!FilesHelper.saveShemToFile(XmlSettingsTemplate, path))
            {
                MessageBox.Show(Resources.getResource("errorSavingFile"),
                    "Error", MessageBoxButtons.OK);
            }
        }

        public override void loadshemdef(object sender, EventArgs e)
        {
            if ((plName == null) || (list2 == null)) return;

            string path = defDir + "default." + plName + "." + templateExt;
            // If loading fails, the failure is logged and the current template is kept.
            XmlElement xmlDoc = (XmlElement)FilesHelper.loadShemFromFile(shemPanelName, path);
            if (xmlDoc == null)
            {
                Utils.log("Error: loading default template of layout");
                return;
            }
            XmlSettingsTemplate = xmlDoc;
        }

        public override void show_Popup(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The check marks mirror flags of the current table's grid. Nothing happens until a table
        /// has become list2.
        /// </summary>
        public override void preparePopup()
        {
            if (list2 != null)
            {
                item = GetMenuCommandById("popup.sort");

                item = GetMenuCommandById("popup.set_filter");

                item = GetMenuCommandById("popup.autosize");
                item.Checked = list2.table.AutoShrink;

                item = GetMenuCommandById("popup.sort");
                item.Checked = list2.table.BlockSorting;

                item = GetMenuCommandById("popup.grid");
                item.Checked = list2.table.ShowGrid;

                item = GetMenuCommandById("popup.scrolls");
                item.Checked = list2.table.ScrollShow;
            }
        }
        #endregion

        /// <summary>
        /// Hides the float, subscription and details menu items, and shows the layout item. Each
        /// item is null-checked because the lookup may find nothing.
        /// </summary>
        private void hideMenus()
        {
            ToolStripMenuItem itm;

            itm = GetMenuCommandById("Float");
            if (itm != null)
            {
                itm.Visible = false;
            }

            itm = GetMenuCommandById("Float");
            if (itm != null)
            {
                itm.Visible = false;
            }

            itm = GetMenuCommandById("subscr.popup.create_strategy");
            if (itm != null) itm.Visible = false;
            itm = GetMenuCommandById("subscr.popup.create_alert");
            if (itm != null) itm.Visible = false;
            itm = GetMenuCommandById("subscr.popup.new");
            if (itm != null) itm.Visible = false;

            itm = GetMenuCommandById("popup.layout");
            if (itm != null) itm.Visible = true;

            itm = GetMenuCommandById("popup.details");
            if (itm != null) itm.Visible = false;
        }

        private delegate void SetXmlReportDelegate(XmlNode node);
    }
}
