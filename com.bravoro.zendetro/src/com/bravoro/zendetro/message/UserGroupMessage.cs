/*
 * Carries one user group's id, parent id and name, and uses an attached data cache to find the
 * group's ancestors. Depth and the indented display text both come from walking superGroupId links
 * through the cache. The walk ends at a group that is its own parent or at an id the cache can't
 * find.
 */
namespace com.bravoro.zendetro.message
{
	using System;

	/// <summary> Class represent user group answer message.
	/// 
	/// </summary>
    public class UserGroupMessage:Message
    {
        /// <summary>
        /// CopyMessageTo does not copy this field. Without it, depth is 0 and ToString gives no
        /// indent or vendor suffix.
        /// </summary>
        private BaseDataCache dataCache = null;
        private int superGroupId = 0;
        private int groupId = 0;
        private System.String groupName;

        public virtual int SuperGroupId
        {
            get
            {
                return superGroupId;
            }

            set
            {
                this.superGroupId = value;
            }

        }
        public virtual int GroupId
        {
            get
            {
                return groupId;
            }

            set
            {
                this.groupId = value;
            }

        }
        public virtual System.String GroupName
        {
            get
            {
                return groupName;
            }

            set
            {
                this.groupName = value;
            }

        }
        public BaseDataCache DataCache
        {
            get
            {
                return dataCache;
            }
            set
            {
                this.dataCache = value;
            }
        }
        
        public UserGroupMessage()
        {
            Code = (int)MessageCode.Msg.UserGroupAnswer;
        }
        public UserGroupMessage(int superGroupId, int groupId, System.String groupName, BaseDataCache dc)
        {
            this.superGroupId = superGroupId;
            this.groupId = groupId;
            this.groupName = groupName;
            this.dataCache = dc;

            Code = (int)MessageCode.Msg.UserGroupAnswer;
        }

        /// <summary> Make a copy of itself.
        /// 
        /// </summary>
        public override void  CopyMessageTo(Message msg)
        {
            // Throws InvalidCastException for any other message type; the target keeps its own
            // dataCache.
            UserGroupMessage um = (UserGroupMessage) msg; //value copy needed
            um.superGroupId = superGroupId;
            um.groupId = groupId;
            um.groupName = groupName;
        }

        /// <summary>
        /// Adds two spaces per level, counted the same way as IerarhyInt.
        /// </summary>
        private System.String getSpaces()
        {
            System.String result = "";
            if (dataCache != null)
            {
                UserGroupMessage um = dataCache.getUserGroupById(superGroupId);
                while (um != null && um.superGroupId != um.groupId)
                {
                    result += "  ";
                    um = dataCache.getUserGroupById(um.superGroupId);
                }
            }

            return result;
        }

        public int IerarhyInt
        {
            get
            {
                // Counting starts at the parent and stops at a self-parented group, so the root
                // and its direct children both get 0. Example: C is under B, B is under A, and A
                // is its own parent. For C the walk finds B (parent A, not itself) and counts 1,
                // then finds A and stops, giving 1.
                int result = 0;
                if (dataCache != null)
                {
                    UserGroupMessage um = dataCache.getUserGroupById(superGroupId);
                    // The parent chain must end at a self-parented group or an unknown id, or this
                    // loop doesn't end.
                    while (um != null && um.superGroupId != um.groupId)
                    {
                        result = result + 1;
                        um = dataCache.getUserGroupById(um.superGroupId);
                    }
                }

                return result;
            }
        }
        
        public override string ToString()
        {
            string vstr = "";
            if (dataCache != null && dataCache.ParentMultiCache!=null && !dataCache.ParentMultiCache.IsSingleConnection)
            {
                vstr = "(" + dataCache.VendorName + ")";
            }

            return getSpaces() + groupName + vstr;
        }
    }
}
