/*
 * A dockable panel that fills its client area with a ScriptsLookup restricted to one kind of
 * script. The kind comes from the caller's mode through LookupType. populate and UpdateTotal
 * forward to the lookup's Populate and Tick. ShowScriptsLookupModal reuses the panel as a modal
 * picker: when the lookup raises DialogModeResult, the handler copies the result into
 * DialogResult, which ends ShowDialog. The picker then reads the selection and destroys the panel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.util;
using Crownwood.DotNetMagic.Docking;
using com.bravoro.zendetro.gui.element;

namespace com.bravoro.zendetro.controls.panels
{
    /// <summary>
    /// Scripts lookup panel (indicators, strategies, auto-brokers): hosts a ScriptsLookup filling
    /// the client area and, through ShowScriptsLookupModal, serves as the script picker dialog.
    /// </summary>
    public class ScriptsLookupPanel : ApplicationPanelNew
    {
        /// <summary>
        /// This field is public so the static picker can switch it to dialog mode and read
        /// SelectedItems.
        /// </summary>
        public ScriptsLookup scriptsLookup;

        public ScriptsLookupPanel(ScriptLookupMode mode, BaseApplication app)
            : base(app)
        {
            StartPosition = FormStartPosition.CenterScreen;
            Bounds = new Rectangle(0, 0, 317, 450);
            Icon = Resources.getIcon("resources.panels.icons.scripts.ico");
            FApp = app;
            // The panel starts docked at the bottom rather than floating.
            dockState = State.DockBottom;
            _floatState = false;
            EnableAdvancedTitleBar(false);

            VisName = "Scripts Lookup";

            scriptsLookup = new ScriptsLookup();
            scriptsLookup.SetType(LookupType(mode));
            scriptsLookup.Dock = DockStyle.Fill;
            // Copying the lookup's result into DialogResult is what ends a modal ShowDialog.
            scriptsLookup.DialogModeResult += scriptsLookup_DialogModeResult;
            Controls.Add(scriptsLookup);
            scriptsLookup.BringToFront();
            scriptsLookup.TabIndex = 0;
        }

        /// <summary>The section of the lookup a caller's mode asks for.</summary>
        private static ScriptLookupMode LookupType(ScriptLookupMode mode)
        {
            // Several caller modes collapse into one section. For example, both Indicator and
            // AddToChart give ScriptLookupIndicatorOnly. Any other mode falls through to
            // ScriptLookupUndefined.
            switch (mode)
            {
                case ScriptLookupMode.Indicator:
                case ScriptLookupMode.AddToChart:
                    return ScriptLookupMode.ScriptLookupIndicatorOnly;
                case ScriptLookupMode.Strategy:
                case ScriptLookupMode.StrategyLookup:
                    return ScriptLookupMode.ScriptLookupStrategyOnly;
                case ScriptLookupMode.Autobrocker:
                    return ScriptLookupMode.ScriptLookupAutoBrokerOnly;
            }
            return ScriptLookupMode.ScriptLookupUndefined;
        }

        public override void populate()
        {
            scriptsLookup.Populate();
        }

        /// <summary>
        /// Each total update advances the lookup through Tick.
        /// </summary>
        public override void UpdateTotal()
        {
            scriptsLookup.Tick();
        }

        void scriptsLookup_DialogModeResult(DialogResult res)
        {
            DialogResult = res;
        }

        public override string ToString()
        {
            return "SCRIPTEXPLORER";
        }

        /// <summary>
        /// Shows a modal picker of the scripts of mode and returns the chosen script, or null when
        /// the dialog ends other than OK.
        /// </summary>
        public static string ShowScriptsLookupModal(ScriptLookupMode mode)
        {
            // Before ShowDialog, the lookup is switched to dialog mode and filled, and the title
            // strip is put in dialog mode with window mode off.
            ScriptsLookupPanel p = new ScriptsLookupPanel(mode, BaseApplication.App);
            p.scriptsLookup.DialogMode();
            p.populate();
            p.titleToolStrip.DialogMode = true;
            p.titleToolStrip.EnableWindowMode = false;
            if (p.ShowDialog() == DialogResult.OK)
            {
                // The selection is read before destroy, and destroy runs on both the OK and non-OK
                // paths.
                string res = p.scriptsLookup.SelectedItems;
                p.destroy();
                return res;
            }
            p.destroy();
            return null;
        }
    }
}
