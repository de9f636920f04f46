/*
 * Hosts at most one child control inside an inner panel that fills the area, within an
 * ExpandablePanel. Each AddToPanel call replaces whatever child was there before, and Roomer reads
 * that child back. CollapsedPanel exposes the collapsePanel field that this class does not
 * declare.
 */
using System.Windows.Forms;
using com.bravoro.zendetro.gui.element;

namespace com.bravoro.zendetro.controls.panels
{
    public class LinkingCompositPanelElement : ExpandablePanel 
    {

        /**
		 * Create the panel.
		 */
        public LinkingCompositPanelElement()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the collapsePanel field typed as CollapserPanel, without creating or changing
        /// it.
        /// </summary>
        public com.bravoro.zendetro.gui.element.CollapserPanel CollapsedPanel
        {
            get { return collapsePanel; }
        }

        #region Form code
        /** clean up any resources being used.*/
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /** Required method for Designer support - do not modify
		 * the contents of this method with the code editor. */
        private void InitializeComponent()
        {
            this.placePanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // placePanel
            // 
            this.placePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.placePanel.Location = new System.Drawing.Point(0, 17);
            this.placePanel.Name = "placePanel";
            this.placePanel.Size = new System.Drawing.Size(300, 283);
            this.placePanel.TabIndex = 1;
            // 
            // LinkingCompositPanelElement
            // 
            this.Controls.Add(this.placePanel);
            this.Name = "LinkingCompositPanelElement";
            this.Size = new System.Drawing.Size(300, 300);
            this.Controls.SetChildIndex(this.placePanel, 0);
            this.ResumeLayout(false);

        }

        public Control Roomer
        {
            get
            {
                // When the host panel is empty this returns null instead of indexing into an empty
                // collection.
                if (placePanel.Controls.Count > 0)
                {
                    return placePanel.Controls[0];
                }
                return null;
            }
        }

        public void AddToPanel(System.Windows.Forms.Control control)
        {
            // Layout is suspended so the clear and the add settle in one pass, and
            // ResumeLayout(true) then forces that layout.
            placePanel.SuspendLayout();

            if (placePanel.Controls.Count > 0)
            {
                placePanel.Controls.Clear();
            }

            // Passing null just empties the host, so Roomer returns null afterwards.
            if (control != null)
            {
                placePanel.Controls.Add(control);
                // Docking to Fill makes the hosted control take the whole host area.
                control.Dock = System.Windows.Forms.DockStyle.Fill;
            }

            placePanel.ResumeLayout(true);
        }

        /** Required designer variable.*/
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Panel placePanel;
        #endregion
    }
}
