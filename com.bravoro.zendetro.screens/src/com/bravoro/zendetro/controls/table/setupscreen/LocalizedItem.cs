/*
 * Pairs a raw value's string with its text from Resources.getResource. ToString returns the
 * translation, so a list control shows the translated text while Value keeps the raw one. A null
 * value leaves both as "".
 */
using System;

using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.table.setupscreen {
    public class LocalizedItem {
        public string Value = "";
        public string Translation = "";
        public LocalizedItem(Object value) {            
            if (value != null) {
                Value = value.ToString();
                Translation = Resources.getResource(Value);
            }
        }

        public override String ToString() {
            return Translation;
        }
    }
}
