/*
 * Shows the builder's compiler output in a docked text panel. The constructor hooks the panel to
 * the builder's compiler: each compiler diagnostic is added as a line, BeforeCompilation writes a
 * start banner and AfterCompilation writes a result banner. destroy detaches those handlers again.
 * One context menu with a Clear item (Ctrl+X) is shared by the panel and its output control. The
 * same item is also offered through PanelHotKeys and matched in Panel_KeyUp.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

using com.bravoro.zendetro.util;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.controls.panels;

using System.Drawing;

using PTLCompilerServices.ProjectDescriptors;

namespace com.bravoro.zendetro.controls.builder.panels
{
    /// <summary>
    /// This user control is a output panel for builder
    /// </summary>
    public class OutputPanel : ApplicationPanelNew, IApplicationPanel2, IHotKeyPanel
    {
        private OutputControl outputControl;

        private ToolStripMenuItem mitemClearOutput;

        /// <summary>
        /// jbInit must run before Localize, because Localize sets the text of the menu item that
        /// jbInit creates. The compiler handlers are attached only when a Builder instance exists;
        /// without one, nothing is ever written to the panel.
        /// </summary>
        internal OutputPanel(BaseApplication application)
            : base(application)
        {
            this.jbInit();
            this.Localize();

            // Join to the Builder's events
            if (Builder.Instance != null)
            {
                Builder.Instance.GetCompiler().AddErrorHandler(new Diagnostics2.DiagnosticErrorHandler(this.OnAddToOutput));
                Builder.Instance.GetCompiler().BeforeCompilation += this.OnBeforeCompilation;
                Builder.Instance.GetCompiler().AfterCompilation += this.Builder_AfterCompilation;
            }
        }

        public override void jbInit()
        {
            //create a popup menu
            popupMenu1 = new LockableMenu();
            // Each time the menu opens, popupMenu1_Opening enables or disables Clear to match the
            // current output.
            popupMenu1.Opening += new System.ComponentModel.CancelEventHandler(this.popupMenu1_Opening);

            mitemClearOutput = new System.Windows.Forms.ToolStripMenuItem();
            mitemClearOutput.Click += new EventHandler(this.mitemClearOutput_Click);
            // Panel_KeyUp compares incoming keys with this value, so changing it here also changes
            // the key handled there.
            mitemClearOutput.ShortcutKeys =
                System.Windows.Forms.Keys.X | System.Windows.Forms.Keys.Control;

            //add menu items to the popup menu
            popupMenu1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                mitemClearOutput
            });

            //Создаем текстовое окно за позиции под названием 'output'
            this.outputControl = new OutputControl();
            this.outputControl.Dock = DockStyle.Fill;
            this.outputControl.Clear();
            // The same menu is set on the output control and on the panel itself, so
            // right-clicking either one shows it.
            this.outputControl.ContextMenuStrip = popupMenu1;
            this.Controls.Add(this.outputControl);

            // We set the same popup menu for the panel
            this.ContextMenuStrip = popupMenu1;
            
            this.Icon = Resources.getIcon("resources.builder.icons.Output.ico");
            // By default the panel is docked at the bottom and is not floating.
            this.dockState = Crownwood.DotNetMagic.Docking.State.DockBottom;
            this._floatState = false;
            this.Detached = false;
            this.UserLinkingEnabled = false;

            this.EnableAdvancedTitleBar();
        }

        public override string ToString()
        {
            return "BUILDEROUTPUTPANEL";
        }

        public void Localize()
        {
            this.VisName = Resources.getResource("builder.outputform.output");
            this.mitemClearOutput.Text = Resources.getResource("builder.outputform.clear");
        }

        public override void destroy()
        {
            // Disconnect from the Builder's events
            if (Builder.Instance != null)
            {
                // Mirrors the constructor: the same three handlers are removed, again only when a
                // Builder instance exists.
                Builder.Instance.GetCompiler().RemoveErrorHandler(new Diagnostics2.DiagnosticErrorHandler(this.OnAddToOutput));
                Builder.Instance.GetCompiler().BeforeCompilation -= this.OnBeforeCompilation;
                Builder.Instance.GetCompiler().AfterCompilation -= this.Builder_AfterCompilation;
            }

            base.destroy();
        }

        private void popupMenu1_Opening(object sender, CancelEventArgs e)
        {
            // Clear is offered only when there is output to remove.
            this.mitemClearOutput.Enabled = !this.outputControl.IsEmpty();
        }

        private void mitemClearOutput_Click(object sender, EventArgs e)
        {
            this.outputControl.Clear();
        }

        private void AddLineToOutput(string line)
        {
            this.outputControl.AddLine(line);
        }

        public string PanelName
        {
            get { return this.VisName; }
        }

        /// <summary>
        /// Keys already handled elsewhere are ignored. Ctrl+X clears the output directly, even when
        /// it is empty, and marks the key handled. Any other key is passed on to the Builder.
        /// </summary>
        public void Panel_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Handled)
                return;
            if (e.KeyData == this.mitemClearOutput.ShortcutKeys)
            {
                this.mitemClearOutput_Click(sender, e);
                e.Handled = true;
                return;
            }
            if (Builder.Instance != null)
            {
                Builder.Instance.Panel_KeyUp(sender, e);
            }
        }

        public List<HotKeyActionBase> PanelHotKeys
        {
            get
            {
                // A new list is built on each call, holding one action for the Clear item.
                List<HotKeyActionBase> list = new List<HotKeyActionBase>();

                list.Add(new MenuItemHotKeyAction(this.mitemClearOutput));
                return list;
            }
        }

        private void Builder_AfterCompilation(PTLCompilerServices.ProjectDescriptors.ProjectModule sender,
            PTLCompilerServices.ProjectDescriptors.CompilationEventArgs e)
        {
            // On failure the error text is written before the banner. The banner uses the
            // localized built or not-built text. sender is cast to Module, so it must be one.
            // Example for a failed module Main: "Error: ..." followed by "====== <not-built text>
            // Module: Main, Time: <time> ======".
            string key = e.Successful ? "builder.mainform.builded" : "builder.mainform.unbuilded";

            if (!e.Successful)
                this.AddLineToOutput("Error: " + e.ErrorText);

            this.AddLineToOutput("====== " + Resources.getResource(key)
                                            + " Module: " + ((Module)sender).Name + ", " +
                                          "Time: " + DateTime.Now.ToLongTimeString() + " ======");
        }

        private void OnBeforeCompilation(object sender, EventArgs e)
        {
            // Senders that are not a ProjectModule are ignored, and nothing is written for them.
            ProjectModule module = sender as ProjectModule;
            if (module != null)
            {
                string moduleName = ((Module)module).Name;

                // Establish all inactive nodes
                this.outputControl.SetAllInactive();
                // Two empty lines separate this run from earlier output, which SetAllInactive has
                // just been applied to.
                this.AddLineToOutput(String.Empty);
                this.AddLineToOutput(String.Empty);

                this.AddLineToOutput("------ Compiling started: " +
                                     "Module: " + moduleName + ", " +
                                     "Time: " + DateTime.Now.ToLongTimeString() + " ------");
                // Example for module Main: the line "------ Compiling started: Module: Main, Time:
                // <time> ------", then the localized compiling text followed by " Main...".
                this.AddLineToOutput(Resources.getResource("builder.mainform.compiling") + " " + moduleName + "...");
            }
        }

        private void OnAddToOutput(object sender, Testing.ScriptErrorEventArgs e)
        {
            this.AddLineToOutput(e.getText());
        }
    }
}
