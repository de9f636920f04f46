/*
 * Hosts a ManualPriceElement as the only visible content of a linking composite panel and keeps
 * its symbol in step with linked panels in both directions. A symbol chosen in the element is
 * forwarded to the base with notification on. A symbol arriving through changeSymbol is first
 * pushed into the element. populate fills the element's symbols and routes, and UpdateSettings
 * refreshes its quote before the base update.
 */
using com.bravoro.zendetro;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.util;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace com.bravoro.zendetro.gui.panel
{
    public class ManualPricePanel : LinkingCompositPanel
    {
        private ManualPriceElement manualPriceElement;
        private IContainer components;

        public ManualPricePanel(BaseApplication app) : base(app)
        {
            this.Icon = Resources.getIcon("resources.panels.icons.informers.ico");
            this.jbInit();
            base.VisName = Resources.getResource("Manual Price Manager");
            base.titleToolStrip.EnableViewMode = true;
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Text = "ManualPricePanel";
        }

        public override void UpdateSettings(bool showLots)
        {
            this.manualPriceElement.RefreshQuote();
            base.UpdateSettings(showLots);
        }

        /// <summary>
        /// Clears the element's symbol before base teardown.
        /// </summary>
        public override void destroy()
        {
            if (this.manualPriceElement != null)
            {
                this.manualPriceElement.SelectedSymbol = null;
            }
            base.destroy();
        }

        /// <summary>
        /// The element must exist before the panel size is derived from it: height is its height
        /// less 0x1a and width is its width plus 20. base.jbInit runs last, after the element is
        /// added and localized.
        /// </summary>
        public override void jbInit()
        {
            this.InitializeComponent();
            base.LeftPanelVisible = false;
            base.RightPanelVisible = false;
            base.TopPanelVisible = false;
            base.BottomPanelVisible = false;
            base.MainPanel.HeaderVisible = false;
            this.manualPriceElement = new ManualPriceElement(base.FApp);
            this.manualPriceElement.OnChangeSymbool += new EventHandler(this.manualPriceElement_OnChangeSymbol);
            base.Height = this.manualPriceElement.Height - 0x1a;
            base.Width = this.manualPriceElement.Width + 20;
            this.manualPriceElement.HeaderVisible = false;
            this.manualPriceElement.Dock = DockStyle.Fill;
            base.AddMainPanel(this.manualPriceElement);
            this.manualPriceElement.Localize();
            base.jbInit();
        }

        /// <summary>
        /// Notification is on, so a symbol picked in the element reaches the linked panels.
        /// </summary>
        private void manualPriceElement_OnChangeSymbol(object sender, EventArgs e)
        {
            base.changeSymbol(this.manualPriceElement.SelectedSymbol, true);
        }

        /// <summary>
        /// Sets the element first so that it shows the new symbol before the base forwards the
        /// change.
        /// </summary>
        public override void changeSymbol(string newName, bool notifyLinkingPanels)
        {
            this.manualPriceElement.SelectedSymbol = newName;
            base.changeSymbol(newName, notifyLinkingPanels);
        }

        public override void populate()
        {
            this.manualPriceElement.PopulateSymbols();
            this.manualPriceElement.PopulateRoutes();
            base.populate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
