/*
 * Holds the string fields and flags for one file entry, plus a numeric reading of its size text
 * that never throws.
 */
using System;

namespace AutomaticUpdateAgent
{
    public class FileGroup
    {
        public string Name;
        public string Uri;
        public string SubGroupID;
        public string Group;
        public string SubGroup;
        public string Size;
        public string Description;
        public string Path;

        /// <summary>
        /// Parses Size on each read; text that is not a number or is outside Int32 range yields 0
        /// (for example "abc" gives 0, while "2048" gives 2048).
        /// </summary>
        public int IntSize
        {
            get
            {
                try
                {
                    return Convert.ToInt32(Size);
                }
                catch
                {
                    return 0;
                }
            }
        }

        public bool IsRequired = false;
        public bool IsRun = false;
        public int SortIndex = 0;

        /// <summary>
        /// Leaves Uri and Path unset (null), so callers must assign them directly.
        /// </summary>
        public FileGroup(string name, string subGroupID, string group, string subGroup, bool isRequired, string size, string description)
        {
            Name = name;
            SubGroupID = subGroupID;
            Group = group;
            SubGroup = subGroup;
            IsRequired = isRequired;
            Size = size;
            Description = description;
        }

        public FileGroup()
        {
        }
    }
}
