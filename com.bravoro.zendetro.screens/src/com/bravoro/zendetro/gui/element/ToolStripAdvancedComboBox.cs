/*
 * Hosts an AdvancedComboBox on a ToolStrip. Items, SelectFirstItem and SetSelectedItems pass
 * straight through to the box, and its MultySelectChanged event is raised again with the same
 * text. The box is created in the constructor and kept for the item's lifetime;
 * AdvancedComboBoxControl returns it for any other settings.
 */
using System.Windows.Forms;
using com.bravoro.zendetro.util;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace com.bravoro.zendetro.gui.element
{
    public class ToolStripAdvancedComboBox : ToolStripControlHost
    {
        AdvancedComboBox advancedComboBox;
        
        public ToolStripAdvancedComboBox() : base(new AdvancedComboBox())
        {
            this.advancedComboBox = base.Control as AdvancedComboBox;
            this.advancedComboBox.MultySelectChanged += new StringHandler(advancedComboBox_MultySelectChanged);
        }

        void advancedComboBox_MultySelectChanged(string text)
        {
            if (MultySelectChanged != null)
                MultySelectChanged(text);
        }

        public event StringHandler MultySelectChanged;

        public AdvancedComboBox AdvancedComboBoxControl
        {
            get { return base.Control as AdvancedComboBox; }
        }

        public System.Windows.Forms.ComboBox.ObjectCollection Items
        {
            get { return advancedComboBox.Items; }
        }

        public void SelectFirstItem()
        {
            advancedComboBox.SelectFirstItem();
        }

        public void SetSelectedItems(string items)
        {
            advancedComboBox.SetSelectedItems(items);
        }
    }
}
