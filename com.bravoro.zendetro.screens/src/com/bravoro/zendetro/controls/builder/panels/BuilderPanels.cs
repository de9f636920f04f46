/*
 * Builds a docked "find results" panel that shows text in a read-only, non-wrapping rich text box
 * and sends double-clicks to findResults_MouseDoubleClick. FindResult holds an editor panel, line,
 * column, length and context text, and items holds a list of them.
 */
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.controls.table;
using com.bravoro.zendetro.gui.element;
using System.Collections.Generic;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.gui;

namespace com.bravoro.zendetro.controls.builder.panels
{
    partial class FindResultsPanel : ApplicationPanelNew
    {
        #region widgets
        RichTextBox rtb;
        #endregion
        List<FindResult> items;
        /// <summary>
        /// Sets a 700×300 size before jbInit builds the controls.
        /// </summary>
        public FindResultsPanel(BaseApplication app)
            : base(app)
        {
            this.Bounds = new Rectangle(0, 0, 700, 300);
            jbInit();
        }

        public override void jbInit()
        {
            this.rtb = new RichTextBox();
            this.rtb.Dock = DockStyle.Fill;
            this.rtb.ReadOnly = true;
            this.rtb.WordWrap = false;
            this.rtb.BackColor = Color.White;
            this.rtb.MouseDoubleClick += new MouseEventHandler(findResults_MouseDoubleClick);
            this.rtb.Font = new Font("Tahoma", 8, FontStyle.Regular);
            this.rtb.Cursor = Cursors.Hand;
            // Keeps the highlighted selection visible after the box loses focus.
            this.rtb.HideSelection = false;
            this.rtb.AutoWordSelection = false;
            this.Controls.Add(this.rtb);

            Icon = Resources.getIcon("resources.builder.icons.Find.ico");
            VisName = Resources.getResource("builder.mainform.menu.findresults");
            // Opens docked at the bottom, not floating or detached, with linking turned off.
            dockState = Crownwood.DotNetMagic.Docking.State.DockBottom;
            base._floatState = false;
            Detached = false;
            UserLinkingEnabled = false;
            LinkingEnabled = false;
            this.EnableAdvancedTitleBar();
        }

        /// <summary>
        /// Fixed identifier string for this panel type.
        /// </summary>
        public override string ToString()
        {
            return "BUILDERFINDRESULTSPANEL";
        }
    }
    class FindResult
    {
        public EditorsPanel Panel;
        public int Line;
        public int Column;
        public int Length;
        public string Context;
    }
}
