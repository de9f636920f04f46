/*
 * Links one DynProperty to a list of related properties and two EmptyHandler callbacks. All four
 * are public fields that the constructor sets from its arguments in one step.
 */
using System;
using System.Collections;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.controls.element;

namespace com.bravoro.zendetro.controls.table.setupscreen {   
    public class DynPropertyRelation: Object {                
        public ArrayList Properties;
        public DynProperty Prop;        
        public EmptyHandler UpdateRelationFunc;
        public EmptyHandler ValueChangedFunc;

        public DynPropertyRelation(DynProperty prop, ArrayList properties, EmptyHandler UpdateRelationFunc, EmptyHandler ValueChangedFunc) {            
            this.Prop = prop;
            this.Properties = properties;
            this.UpdateRelationFunc = UpdateRelationFunc;            
            this.ValueChangedFunc = ValueChangedFunc;
        }
    }
}
