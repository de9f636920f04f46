/*
 * Builds a report window whose report selector fills a browser view and whose browser context menu
 * saves or prints the result, and keeps the layout template of its table in a default file. The
 * constructor lays out four overlapping panels, with only the information control visible at
 * first, and hooks the selector's events to ShowReportCallback and bindSave. Two static fields
 * carry the selector's advanced mode and data type from one panel to the next: the constructor
 * reads them into the selector and destroy writes them back. init runs only after all child
 * controls exist.
 */
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.cash;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Security;
using System.Security.Permissions;
using System.Drawing.Printing;
using com.bravoro.zendetro;
using com.bravoro.zendetro.controls.screen;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.controls.panels;

namespace com.bravoro.zendetro.gui.panel
{
    partial class ReportViewPanel : ApplicationPanelNew
    {
        // Browser control
        private WebBrowser browser;
        private Panel tablesPanel;
        private XmlDocument reportXml;
        private ReportSelector reportSelector;
        private MultiDataCache dataCache = null;
        private ReportPanelInfoControl infoControl;
        private Hashtable reportTables;
        private List<AdvancedDataGridView> dataGridViews = new List<AdvancedDataGridView>();
        private PageSetupDialog pageSetupDialog = new PageSetupDialog();
        private PrintDocument printDocument = new PrintDocument();
        private static bool advancedMode = false;
        delegate void StateCallback(bool b);
        private Panel statusPanel = null;
        private PictureBox statusPicture = null;
        private Label statusLabel = null;
        private TableLayoutPanel statusLayout = null;
        private Panel messagePanel = null;
        private PictureBox messagePicture = null;
        private Label messageLabel = null;
        private TableLayoutPanel messageLayout = null;
        private Panel alertPanel = null;
        private PictureBox alertPicture = null;
        private Label alertLabel = null;
        private ReportTablePanel reportTablePanel;
        private static ReportDataType lastReportDataType = ReportDataType.HTML;
        private ReportDataType reportDataType;
        private XmlDocument settingsDocument;
        private Hashtable reportData;
        private String templateKey;
        /// <summary>
        /// HTML table template with numbered placeholders {1} to {9}: {1} is the caption, three
        /// label/value rows follow, {8} sits in the third column of the last of them, and {9} is a
        /// centered bold line below.
        /// </summary>
        private string headerTemplate = "<table border='1' width='100%' align='center' class='table' style='border:0px solid #DCDADC;'}><caption class='tableCaption'>{1}</caption><tr height='50px'>\t<td style='border:0px solid #DCDADC;'>\t\t&nbsp \t</td>\t<tD  style='border:0px solid #DCDADC;'> \t\t&nbsp\t</tD>\t<tD width='100%' style='border:0px solid #DCDADC;'>\t\t&nbsp\t</tD>\t</tr><tr>\t<td align='right' style='font-weight: bold; border:0px solid #DCDADC;'><nobr>{2} \t</nobr></td>\t<td class='string_cell' style='border:0px solid #DCDADC;'><nobr>\t\t{3}\t</nobr></td>\t<td style='border:0px solid #DCDADC;'>\t\t&nbsp\t</td></tr><tr>\t<td align='right' style='font-weight: bold; border:0px solid #DCDADC;'><nobr>\t\t{4} \t</nobr></td>\t<td class='string_cell' style='border:0px solid #DCDADC;'><nobr>\t\t{5}\t</nobr></td>\t<td style='border:0px solid #DCDADC;'>\t\t&nbsp\t</td></tr><tr>\t<td align='right' style='font-weight: bold; border:0px solid #DCDADC;'><nobr>\t\t{6} \t</nobr></td>\t<td class='string_cell' style='border:0px solid #DCDADC;'><nobr>\t\t{7}\t</nobr></td>\t<td align='right' style='border:0px solid #DCDADC;'><nobr>\t\t{8}\t</nobr></td></tr><tr>\t<td colspan='3' align='center' style='font-weight: bold;font-size: 18px;padding-top: 10px;padding-bottom: 10px; border:0px solid #DCDADC;'>\t\t{9}\t</td></tr></table>";
        /// <summary>
        /// Shared CSS for generated report HTML, defining the classes that headerTemplate and table
        /// cells refer to, such as table, tableCaption, string_cell and int_cell.
        /// </summary>
        private static string tableStyle = "<style><!-- Стиль таблицы -->    .table{\tfont-size: 11px;\tfont-weight: normal;\tcolor: #454444;\tbackground-color: white;\tfont-family: \"Arial\";\tborder-spacing: 1px;   border-collapse: collapse;   border:1px solid #DCDADC;}<!-- Стиль заголовка -->   .headerRow{\tfont-size: 11px;\tfont-weight: bold;\tcolor: white;\tbackground-color: #989A98;\t\tfont-family: \"Arial\";}.tableCaption\t{\tfont-size: 11px;\tfont-weight: bold;\t\tpadding-top: 5px;\t\tpadding-left: 0px;\t\tpadding-right: 7px;\t\tpadding-bottom: 5px;\t\ttext-align:left;\t\tborder:0px solid #656565;               border-spacing: 0px;\t}           <!-- Стиль заголовка -->  .header_cell{\tpadding-top: 3px;\tpadding-left: 7px;\tpadding-right: 7px;\tpadding-bottom: 3px;\ttext-align:center;   border:1px solid #DCDADC;}        <!-- Стиль заголовка -->     .string_cell{\tpadding-top: 3px;\tpadding-left: 3px;\tpadding-right: 3px;\tpadding-bottom: 3px;\ttext-align:left;   border:1px solid #DCDADC;}  <!-- Стиль заголовка -->     .comment_cell{\tpadding-top: 3px;\tpadding-left: 0px;\tpadding-right: 3px;\tpadding-bottom: 3px;\ttext-align:left;   border:0px solid #DCDADC;}  <!-- Стиль заголовка -->     .int_cell{\tpadding-top: 3px;\tpadding-left: 3px;\tpadding-right: 3px;\tpadding-bottom: 3px;\ttext-align:right;   border:1px solid #DCDADC;}  <!-- Стиль заголовка -->    .alternateRow{\tbackground-color: #F2F2F2;}           </style>";
        public ReportViewPanel() : base()
        {
            FApp = BaseApplication.App;
            Width = 700; Height = 600;
            // The same cache is handed to ReportSelector below, so it must be set before the
            // selector is built.
            dataCache = BaseApplication.App.MultiDataCache;
            // Позволяем окну "расширяться" на весь тайтл бар
            EnableAdvancedTitleBar();
            StartPosition = FormStartPosition.CenterScreen;
            Icon = Resources.getIcon("resources.main.icons.report.ico");
            VisName = Resources.getResource("getReportScr.title");

            // The browser starts hidden, and its own context menu is switched off so that the
            // custom menu below is the one shown.
            browser = new WebBrowser(); browser.Dock = DockStyle.Fill; Controls.Add(browser); browser.Visible = false;
            browser.IsWebBrowserContextMenuEnabled = false;
            ImageLists il = new ImageLists();
            ContextMenuStrip contextMenu = new ContextMenuStrip();
            // All three menu items share the bindSave handler and differ only by Tag: this one
            // carries the localized "save" resource, the others the fixed strings "setup" and
            // "print".
            ToolStripMenuItem menuItem = new ToolStripMenuItem("Save"); menuItem.Tag = Resources.getResource("save"); menuItem.Click += new EventHandler(bindSave);
            contextMenu.Items.Add(menuItem);
            contextMenu.Items.Add(new ToolStripSeparator());
            menuItem = new ToolStripMenuItem(Resources.getResource("report.button_printer_setup")); menuItem.Tag = "setup";
            // Icons are taken from the image lists by fixed index, so changing those lists changes
            // these pictures.
            menuItem.Click += new EventHandler(bindSave); menuItem.Image = il.imageList_MainToolBar.Images[0];
            contextMenu.Items.Add(menuItem);
            menuItem = new ToolStripMenuItem(Resources.getResource("mainmenu.actions.print")); menuItem.Tag = "print"; menuItem.Image = il.imageList_ActionToolbar.Images[4];
            menuItem.Click += new EventHandler(bindSave);
            contextMenu.Items.Add(menuItem);
            browser.ContextMenuStrip = contextMenu;
            il = null;

            infoControl = new ReportPanelInfoControl();
            infoControl.Dock = DockStyle.Fill; infoControl.Visible = true;
            infoControl.Mode = ReportPanelInfoControlMode.Information;
            infoControl.Text = Resources.getResource("reports.infoText");
            Controls.Add(infoControl);

            // The tables panel is created hidden and is not brought to the front here.
            tablesPanel = new Panel();
            tablesPanel.Visible = false;
            tablesPanel.Dock = DockStyle.Fill; tablesPanel.BackColor = Color.White; tablesPanel.AutoScroll = true;
            Controls.Add(tablesPanel);

            reportSelector = new ReportSelector(dataCache);
            reportSelector.Dock = DockStyle.Top;
            // Both ReceiveReport and StartReport go to ShowReportCallback, so the panel reacts the
            // same way whether a report starts or arrives.
            reportSelector.ReceiveReport += ShowReportCallback;
            reportSelector.PrintReport += bindSave;

            // Restores the mode and data type that the last destroyed panel saved; on first use
            // these are false and HTML.
            reportSelector.AdvancedMode = ReportViewPanel.advancedMode;
            reportSelector.ReportDataType = ReportViewPanel.lastReportDataType;
            reportSelector.StartReport += ShowReportCallback;
            Controls.Add(reportSelector); reportSelector.BringToFront();
            // Dock layout goes from back to front, so bringing browser and infoControl in front of
            // the top-docked selector lets their Fill docking take only the space left below it.
            browser.BringToFront(); infoControl.BringToFront();

            addMenusToEnd(true);
            this.Detached = true;
            init();

        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Enter acts like pressing the selector's report button; the null sender and arguments
            // are passed straight through.
            if (e.KeyCode == Keys.Enter && reportSelector != null)
            {
                reportSelector.getReportButton_Click(null, null);
            }
            base.OnKeyDown(e);
        }
        public override void saveshemdef(object sender, EventArgs e)
        {
            // Nothing is saved until a template key and a table are both present.
            if (templateKey == null || list2 == null) return;
            String s;
            // For example, a templateKey of "trades" with templateExt "xml" gives defDir +
            // "default.trades.xml".
            s = defDir + "default." + templateKey + "." + templateExt;
            // On failure only a message box is shown; the in-memory template is kept.
            if (!FilesHelper.saveShemToFile(XmlSettingsTemplate, s))
            {
                MessageBox.Show(Resources.getResource("errorSavingFile"), "Error", MessageBoxButtons.OK);
            }
        }
        public override void loadshemdef(object sender, EventArgs e)
        {
            if (templateKey == null || list2 == null) return;
            String s;
            XmlElement xe;
            s = defDir + "default." + templateKey + "." + templateExt;
            // The result is cast straight to XmlElement, so a node of another type throws
            // InvalidCastException, while null falls through to the check below.
            xe = (XmlElement)FilesHelper.loadShemFromFile(shemPanelName, s);
            // A missing or unreadable file is only logged, and the current XmlSettingsTemplate
            // stays as it was.
            if (xe == null)
            { Utils.log("Error: loading default template of layout"); return; }
            XmlSettingsTemplate = xe;
        }
        public override void show_Popup(object sender, EventArgs e)
        {
        }
        public override void preparePopup()
        {
            if (list2 != null)
            {
                item = GetMenuCommandById("popup.sort");
                item = GetMenuCommandById("popup.set_filter");
                // Each popup check mark mirrors the current state of the table in list2, and the
                // whole step is skipped when no table exists.
                item = GetMenuCommandById("popup.autosize"); item.Checked = list2.table.AutoShrink;
                item = GetMenuCommandById("popup.sort"); item.Checked = list2.table.BlockSorting;
                item = GetMenuCommandById("popup.grid"); item.Checked = list2.table.ShowGrid;
                item = GetMenuCommandById("popup.scrolls"); item.Checked = list2.table.ScrollShow;
            }
        }
        public override void destroy()
        {
            base.destroy();
            // The selector's choices go into the static fields after base.destroy, so the next
            // ReportViewPanel opens with the same advanced mode and data type.
            if (reportSelector != null)
            {
                ReportViewPanel.advancedMode = reportSelector.AdvancedMode;
                ReportViewPanel.lastReportDataType = reportSelector.ReportDataType;
            }
        }
    }
}
