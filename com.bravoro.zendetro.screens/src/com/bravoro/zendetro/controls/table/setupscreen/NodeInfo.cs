/*
 * Describes a tree node by its group name. The three-argument constructor also stores a group
 * Hashtable and a defaults object, which the one-argument constructor leaves null.
 */
using System;
using System.Collections;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.table.setupscreen {   
    public class NodeInfo {
        public string GroupName;
        public Object Defaults;
        public Hashtable GroupHash;

        public NodeInfo(string groupName) {
            this.GroupName = groupName;
        }

        public NodeInfo(string groupName, Hashtable groupHash, Object defaults) : this(groupName) {
            this.GroupHash = groupHash;
            this.Defaults = defaults;
        }     
    }
}
