/*
 * A form that lists the chart's available programs of the ELanguage project type beside a list of
 * active ones. The constructor keeps the chart panel, builds the controls and runs IndicatorSetup.
 * It then fills the available list from the panel's data cache and finally calls
 * AddInitialPrograms.
 */
using System;
using System.Windows.Forms;

namespace com.bravoro.zendetro.gui.panel
{
    /// <summary>
    /// Summary description for ProgramPickerForm.
    /// </summary>
    partial class ProgramPickerForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ListBox availableProgramsList;
        private System.Windows.Forms.ListBox activeProgramsList;
        private System.Windows.Forms.Button addButton;
        private System.Windows.Forms.Button deleteButton;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private com.bravoro.zendetro.chart.ChartPanel caller;

        public ProgramPickerForm(com.bravoro.zendetro.chart.ChartPanel p)
        {
            this.caller = p;
            InitializeComponent();
            IndicatorSetup();
            // Get all programm
            String[] names = null;
            String[] descs = null;

            // Both arrays arrive through ref; when either stays null, the available list is left
            // empty.
            p.DataCache.GetNames(ref names, ref descs, PTLRuntime.Shared.ProjectType.ELanguage);
            if (names != null && descs != null)
            {
                // descs is indexed by the length of names, so it must be at least as long.
                for (int i = 0; i < names.Length; i++)
                {
                    // names[i] becomes the item's program and descs[i] its name, so the list shows
                    // the description.
                    this.availableProgramsList.Items.Add(new ProgramItem(names[i], descs[i]));
                }
            }

            AddInitialPrograms();
        }

        class ProgramItem
        {
            private string program;
            private string name;

            public ProgramItem(string prog, string name)
            {
                this.program = prog;
                this.name = name;
            }

            /// <summary>
            /// The ListBox shows this text, which is the description passed as the second
            /// constructor argument.
            /// </summary>
            public override string ToString()
            {
                return name;
            }
        }
    }
}
