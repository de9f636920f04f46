using System;
using System.Collections;

using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

using com.bravoro.zendetro.gui;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.panels {
    public class BrowserPanel : ApplicationPanelNew {

        private WebBrowser webBrowser1;
        private Label statusLabel;

        public BrowserPanel(BaseApplication app)
            : base(app) {
            Icon = Resources.getIcon("resources.panels.icons.web.ico");

            // Creates webBrowser1 and statusLabel, so it must run before any line below that uses
            // the browser control.
            jbInit();

            VisName = Resources.getResource("panel.browser");
            dockState = Crownwood.DotNetMagic.Docking.State.Workspace;
            _floatState = false;
            ToolStripMenuItem m = new ToolStripMenuItem(Resources.getResource("Refresh"));
            // The popup menu's Refresh item reloads the current document through the refresh
            // handler.
            m.Click += new EventHandler(refresh);
            popupMenu1.Items.Add(m);
            addMenusToEnd(true);
            EnableAdvancedTitleBar();
            UserLinkingEnabled = false;

        }

        /// <summary>
        /// Only calls InitializeComponent; being virtual, a subclass can replace how the controls
        /// are built.
        /// </summary>
        internal virtual void jbInit() {

            InitializeComponent();

        }

        public override String ToString() {
            return "BROWSERPANEL";
        }
        /// <summary>
        /// Null or empty input gives "", and each "\n" becomes "&lt;BR&gt;" while any "\r" stays,
        /// so "a\r\nb" becomes "a\r&lt;BR&gt;b".
        /// </summary>
        private string replaceBrTags(string s) {
            if (string.IsNullOrEmpty(s))
                return "";
            return s.Replace("\n", "<BR>");
        }

        public void setUrl(String url) {
            if (url.IndexOf(@"http://") > -1 && url.IndexOf(@"http://") < 6) {
                // isto é um URL
                webBrowser1.Url = new Uri(url);
            } else if (url.IndexOf(@"https://") > -1 && url.IndexOf(@"https://") < 6) {
                // isto é um URL
                webBrowser1.Url = new Uri(url);

            } else if (url.IndexOf(@"www.") > -1 && url.IndexOf(@"www.") < 6) {
                // isto é um URL
                webBrowser1.Url = new Uri(@"http://" + url);
            } else {
                // assume que é html
                webBrowser1.DocumentText = replaceBrTags(url);
            }
        }

        /// <summary>
        /// With the external browser setting on, a string that WebLink rejects does nothing, and
        /// any exception from starting the process is swallowed. Otherwise a new 785 by 500 panel
        /// is opened, or nothing happens when there is no TradePanel instance.
        /// </summary>
        public static void ProcessLink(String url) {
            if (BaseApplication.App.Settings.UseExternalBrowser) {
                try {
                    string link = WebLink(url);
                    if (link != null) {
                        System.Diagnostics.ProcessStartInfo startInfo =
                            new System.Diagnostics.ProcessStartInfo(link);
                        System.Diagnostics.Process.Start(startInfo);
                    }
                } catch (Exception) {
                }
            } else {
                if (TradePanel.TradePanelInstance != null) {
                    BrowserPanel p = TradePanel.TradePanelInstance.addBrowserPanel(true, true);
                    p.Size = new System.Drawing.Size(785, 500);
                    p.setUrl(url);
                }
            }
        }

        /// <summary>
        /// The link for an external browser: url itself when it is an absolute http or https link,
        /// a www. address with http:// put in front, otherwise null.
        /// </summary>
        internal static string WebLink(String url) {
            string link = url;
            if (!IsWebLink(link) && url.IndexOf(@"www.") > -1 && url.IndexOf(@"www.") < 6)
                link = @"http://" + url;
            return IsWebLink(link) ? link : null;
        }

        private static bool IsWebLink(String url) {
            Uri uri;
            return Uri.TryCreate(url, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        public override ArrayList Properties {
            get {
                ArrayList list = base.Properties;
                // Setting DocumentText leaves the control at about:blank, so that address counts
                // as having no URL, and the HTML text itself is saved under "url".
                if (webBrowser1.Url != null && !string.Equals(webBrowser1.Url.OriginalString, "about:blank", StringComparison.OrdinalIgnoreCase))
                    list.Add(new DynProperty("url", webBrowser1.Url.OriginalString, DynProperty.PropertyType.HIDDEN, "hidden"));
                else if (webBrowser1.DocumentText != null)
                    list.Add(new DynProperty("url", webBrowser1.DocumentText, DynProperty.PropertyType.HIDDEN, "hidden"));
                return list;
            }
        }

        /// <summary>
        /// A missing or non-string "url" property throws, and the catch swallows it. An empty
        /// string is skipped. base.callBack runs in every case.
        /// </summary>
        public override void callBack(ArrayList properties) {
            try {
                String url = (String)DynProperty.getPropValue(properties, "url");
                if (url.Length > 0)
                    setUrl(url);
            } catch (Exception) { }

            base.callBack(properties);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BrowserPanel));
            this.statusLabel = new System.Windows.Forms.Label();
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();

            // statusLabel
            this.statusLabel.BackColor = SystemColors.Control;
            this.statusLabel.Dock = DockStyle.Bottom;
            this.statusLabel.ForeColor = SystemColors.InfoText;
            this.statusLabel.Location = new System.Drawing.Point(0, 270);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(488, 16);
            this.statusLabel.TabIndex = 3;

            //webBrowser
            webBrowser1.Dock = DockStyle.Fill;
            this.webBrowser1.Location = new System.Drawing.Point(0, 0);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Size = new System.Drawing.Size(488, 286);
            this.webBrowser1.TabIndex = 1;

            //TradePanel
            this.ClientSize = new System.Drawing.Size(488, 286);
            this.Controls.Add(this.webBrowser1);
            this.Name = "BrowserPanel";

            wasChanged = true;

            this.ResumeLayout(false);

        }

        /// <summary>
        /// Mirrors the browser's status text into statusLabel.
        /// </summary>
        private void TradePanel_StatusTextChanged(object sender, EventArgs e) {
            statusLabel.Text = webBrowser1.StatusText;
        }

        /// <summary>
        /// The panel title becomes the page title followed by ", " and the localized browser panel
        /// name.
        /// </summary>
        void TradePanel_DocumentTitleChanged(object sender, EventArgs e) {
            VisName = webBrowser1.DocumentTitle + ", " + Resources.getResource("panel.browser");
        }

        public WebBrowser WebBrowser {
            get {
                return webBrowser1;
            }
        }

        /// <summary>
        /// Reloads whatever the browser currently shows, whether a URL or DocumentText.
        /// </summary>
        private void refresh(object sender, EventArgs e) {
            webBrowser1.Refresh();
        }
    }
}
