/*
 * Tracks up to three grouping levels for a grid as column indexes, using -1 for an unused level.
 * Each level also has a sort direction sign, which InvertSortDirection flips and reports as a
 * SortOrder.
 */
using System.Windows.Forms;

namespace com.bravoro.zendetro.gui.element {
    public class GroupsInfo
    {
        /// <summary>
        /// Slot i holds the column grouped at level i+1, or -1 when that level is unused.
        /// </summary>
        public int[] GroupIndex = new int[3];
        /// <summary>
        /// Holds +1 for ascending and -1 for descending, one per slot. Both Clear methods reset
        /// only GroupIndex, so a slot keeps its last direction.
        /// </summary>
        public int[] GroupIndexDirection = new int[3];

        public GroupsInfo(){
            GroupIndex[0] = -1; GroupIndex[1] = -1; GroupIndex[2] = -1;
            GroupIndexDirection[0] = 1; GroupIndexDirection[1] = 1; GroupIndexDirection[2] = 1;
        }

        public bool IsGrouped{
            get{ return (GroupIndex[0] != -1); }
        }

        public int GroupLevel{
            get 
            { 
                // Counts only an unbroken run starting at slot 0. For example, indexes {4, -1, 7}
                // give level 1 because slot 1 is empty.
                if (GroupIndex[2] != -1 && GroupIndex[1] != -1 && GroupIndex[0] != -1)
                    return 3;
                else if (GroupIndex[1] != -1 && GroupIndex[0] != -1)
                    return 2;
                else if (GroupIndex[0] != -1)
                    return 1;
                else
                    return 0;
            }
        }

        public void Clear(){
            GroupIndex[0] = -1; GroupIndex[1] = -1; GroupIndex[2] = -1;
        }
        public void Clear(GroupLevelEnum groupLevel)
        {
            // The enum's numeric value is the first slot cleared; that slot and every later one
            // become -1.
            int startingIndex = (int)groupLevel;
            for (int i = startingIndex; i < 3; i++)
                GroupIndex[i] = -1;
        }

        public SortOrder InvertSortDirection(int columnIndex){
            for (int i = 0; i < 3; i++){
                if (GroupIndex[i] == columnIndex){
                    // Only the first slot that holds columnIndex is flipped. For example, a
                    // direction of 1 becomes -1 and the method returns Descending.
                    GroupIndexDirection[i] = GroupIndexDirection[i] * -1;
                    if (GroupIndexDirection[i] == -1)
                        return SortOrder.Descending; 
                    else
                        return SortOrder.Ascending;
                }
            }
            return SortOrder.None;
        }
    }
}
