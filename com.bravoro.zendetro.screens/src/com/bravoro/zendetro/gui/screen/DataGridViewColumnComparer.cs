/*
 * Orders DataGridView columns by ascending DisplayIndex, returning -1, 0 or 1, so sorting lists
 * them in on-screen order.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace com.bravoro.zendetro.gui.screen
{
    public class DataGridViewColumnComparer : IComparer<DataGridViewColumn>
    {
        #region IComparer<DataGridViewColumn> Members

        public int Compare(DataGridViewColumn x, DataGridViewColumn y)
        {
            if (x.DisplayIndex > y.DisplayIndex) return 1;
            if (x.DisplayIndex < y.DisplayIndex) return -1;
            return 0;
        }

        #endregion
    }
}
