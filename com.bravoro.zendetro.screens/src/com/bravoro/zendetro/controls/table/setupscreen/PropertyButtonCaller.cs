/*
 * Implements ICaller for a Button bound to a DynProperty. Properties returns a new empty ArrayList
 * on each read, and callBack ignores the list it receives.
 */
using System.Collections;
using System.Windows.Forms;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.table.setupscreen {   
    internal class PropertyButtonCaller : ICaller {
        public Button Button;
        public DynProperty Property;

        public PropertyButtonCaller(Button button, DynProperty prop) {
            this.Button = button;
            this.Property = prop;
        }

        public ArrayList Properties {
            get {
                return new ArrayList();
            }
        }

        public void callBack(ArrayList v) {
        }
    }
}
