using System;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.util;
using Crownwood.DotNetMagic.Docking;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.controls.panels;

namespace com.bravoro.zendetro.controls.screen
{
    /// <summary>
    /// Instruments lookup panel: hosts an InstrumentsLookup filling the client area (as
    /// UsersLookupPanel does for users) and, through ShowScriptsLookupModal, serves as the symbol
    /// picker dialog of the lookups, the chart and the panels.
    /// </summary>
    public class InstrumentLookupPanel : ApplicationPanelNew
    {
        public InstrumentsLookup instrumentsLookup;

        public InstrumentLookupPanel(BaseApplication app)
            : base(app)
        {
            StartPosition = FormStartPosition.CenterScreen;
            Bounds = new Rectangle(0, 0, 317, 450);
            Icon = Resources.getIcon("resources.panels.icons.instruments.ico");
            FApp = app;
            dockState = State.DockBottom;
            _floatState = false;
            EnableAdvancedTitleBar(false);

            VisName = "Instruments Lookup";

            instrumentsLookup = new InstrumentsLookup();
            instrumentsLookup.Dock = DockStyle.Fill;
            instrumentsLookup.DialogModeResult += instrumentsLookup_DialogModeResult;
            Controls.Add(instrumentsLookup);
            instrumentsLookup.BringToFront();
            instrumentsLookup.TabIndex = 0;
        }

        public override void populate()
        {
            instrumentsLookup.Populate();
        }

        public override void UpdateTotal()
        {
            instrumentsLookup.Tick();
        }

        public override void destroy()
        {
            instrumentsLookup.Destroy();
            base.destroy();
        }

        void instrumentsLookup_DialogModeResult(DialogResult res)
        {
            DialogResult = res;
        }

        public override string ToString()
        {
            return "INSTRUMENTEXPLORER";
        }

        /// <summary>
        /// Shows a modal picker with selectedSymbol selected and returns the chosen symbols
        /// (comma-joined when multiplySelection), or null when the dialog ends other than OK.
        /// </summary>
        public static string ShowScriptsLookupModal(string selectedSymbol, bool multiplySelection)
        {
            InstrumentLookupPanel p = new InstrumentLookupPanel(BaseApplication.App);

            p.instrumentsLookup.DialogMode();
            p.instrumentsLookup.NeedToSelect = selectedSymbol;
            p.instrumentsLookup.AllowMultiplySelection = multiplySelection;

            p.populate();
            p.titleToolStrip.DialogMode = true;
            p.titleToolStrip.EnableWindowMode = false;
            if (p.ShowDialog() == DialogResult.OK)
            {
                string res = p.instrumentsLookup.SelectedItems;
                p.destroy();
                return res;
            }
            p.destroy();
            return null;
        }
    }
}
