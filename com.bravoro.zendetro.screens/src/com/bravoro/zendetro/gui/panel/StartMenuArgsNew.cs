/*
 * Event data that carries a grid row, one of its cells and an integer side, all fixed at
 * construction.
 */
#region Using directives
using System;
using System.Windows.Forms;
#endregion

namespace com.bravoro.zendetro.gui.panel
{
    public class StartMenuArgsNew : EventArgs
    {
        private DataGridViewRow FItem;
        public DataGridViewCell FSubItem;
        private int FSide;
        /// <summary>
        /// cellIndex must be a valid index into row.Cells, or the indexer throws.
        /// </summary>
        public StartMenuArgsNew(DataGridViewRow row, int cellIndex, int side) : base()
        {
            FItem = row;
            FSubItem = row.Cells[cellIndex];
            FSide = side;
        }
        public DataGridViewRow Item
        {
            get { return FItem; }
        }
        public DataGridViewCell SubItem
        {
            get { return FSubItem; }
        }
        public int Side
        {
            get { return FSide; }
        }
    }
}
