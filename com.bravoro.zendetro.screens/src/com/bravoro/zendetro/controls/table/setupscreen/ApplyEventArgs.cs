/*
 * Carries a list of dynamic properties for an apply event, storing the result of
 * PropertySetupScreen.CloneDynProperties for the list it is given.
 */
using System.Collections;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.table.setupscreen {
    public class ApplyEventArgs {           
        private ArrayList _list;
        public ArrayList List {
            get {
                return this._list;
            }
        }
        public ApplyEventArgs(ArrayList list) {                               
            this._list = PropertySetupScreen.CloneDynProperties(list);
        }
    }
}
