/*
 * Models alert conditions as a three-level tree: a Condition holds one column-and-value test, a
 * ConditionList groups Conditions, and Conditions groups ConditionLists. Each level has an
 * XmlSettings property. Its getter writes an element with one child per item, and its setter
 * rebuilds the items from such an element, so a tree round-trips through XML with item order kept.
 * Lookups go through indexers that range-check and then delegate to the level below.
 */
using System;
using System.Collections.Generic;
using com.bravoro.zendetro.util;
using System.Xml;
using static com.bravoro.zendetro.util.XmlSaverLoader;

namespace Alerts
{
    public class Condition
    {
        public int ColumnIndex2;
        public ConditionCheckingType checkingType;
        /// <summary>
        /// The initializer sets -1, but both constructors overwrite it, so a constructed Condition
        /// never keeps -1.
        /// </summary>
        public int ColumnIndex = -1;
        public ConditionType type;
        public string value;
        public bool Enabled = true;

        /// <summary>
        /// Defaults are column 0, Equal, an empty value and enabled; ColumnIndex2 and checkingType
        /// keep their zero defaults. ConditionList uses this constructor and then lets the
        /// XmlSettings setter overwrite every field.
        /// </summary>
        public Condition()
        {
            ColumnIndex = 0;
            type = ConditionType.Equal;
            value = "";
        }

        /// <summary>
        /// Enabled stays true, ColumnIndex2 stays 0 and checkingType keeps its zero value.
        /// </summary>
        public Condition(int ColumnIndex, ConditionType Type, string Value)
        {
            this.ColumnIndex = ColumnIndex;
            this.type = Type;
            this.value = Value;

        }

        /// <summary>
        /// Lists only four of the eight operators that GetConditionTypeName can render; the &gt;=,
        /// &lt;=, PRESENT and NOT PRESENT forms are absent here.
        /// </summary>
        public static string[] GetConditionTypes()
        {
            return new string[] { "=", "!=", ">", "<" };
        }

        public static string GetConditionTypeName(ConditionType Type)
        {

            switch (Type)
            {
                case ConditionType.Equal:
                    return "=";

                case ConditionType.NonEqual:
                    return "!=";

                // The word operators carry a space on each side, unlike the symbols.
                case ConditionType.Present:
                    return " PRESENT ";

                case ConditionType.NotPresent:
                    return " NOT PRESENT ";

                case ConditionType.More:
                    return ">";

                case ConditionType.MoreEqual:
                    return ">=";

                case ConditionType.Less:
                    return "<";

                case ConditionType.LessEqual:
                    return "<=";
                // Any value outside the eight named members yields an empty string. That can
                // happen because the XML setter casts a raw integer to the enum.
                default:
                    return "";

            }

        }

        public virtual XmlElement XmlSettings
        {
            // Reads all six attributes in order. A missing attribute makes .Value throw
            // NullReferenceException, and a malformed number or boolean throws FormatException;
            // either way, fields assigned before the failure stay changed. Enums are cast from
            // their stored integers without a range check.
            set
            {
                this.ColumnIndex = int.Parse(value.Attributes["ColumnIndex"].Value);
                this.type = (ConditionType)int.Parse(value.Attributes["ConditionType"].Value);
                this.value = value.Attributes["Value"].Value;
                this.Enabled = bool.Parse(value.Attributes["Enabled"].Value);
                this.ColumnIndex2 = int.Parse(value.Attributes["ColumnIndex2"].Value);
                this.checkingType = (ConditionCheckingType)int.Parse(value.Attributes["CheckingType"].Value);


            }
            get
            {
                // Writes enums as their integer values, the form the setter parses back. value
                // must be non-null here, since ToString is called on it.
                XmlElement storage = XMLCreator.CreateElement("Condition");

                storage.SetAttribute("ColumnIndex", ColumnIndex.ToString());
                storage.SetAttribute("ConditionType", ((int)type).ToString());
                storage.SetAttribute("Value", value.ToString());
                storage.SetAttribute("Enabled", Enabled.ToString());
                storage.SetAttribute("ColumnIndex2", ColumnIndex2.ToString());
                storage.SetAttribute("CheckingType", ((int)checkingType).ToString());


                return storage;
            }
        }
    }

    public class ConditionList
    {
        private List<Condition> _Conditions = new List<Condition>();

        /// <summary>
        /// Returns the live list itself, so callers can add or remove conditions directly through
        /// it.
        /// </summary>
        public List<Condition> Conditions
        {
            get { return this._Conditions; }
        }

        public Condition this[int index]
        {
            get
            {
                // Negative indexes raise IndexOutOfRangeException here; larger ones are left to
                // the List indexer's own range check.
                if (index < 0 || index > this._Conditions.Count)
                {
                    throw new IndexOutOfRangeException("ConditionList: выход за пределы массива!");
                }
                return this._Conditions[index];
            }

            set
            {
                if (index < 0 || index > this._Conditions.Count)
                {
                    throw new IndexOutOfRangeException("ConditionList: выход за пределы массива!");
                }
                this._Conditions[index] = value;
            }
        }

        
        public virtual XmlElement XmlSettings
        {
            set
            {
                // Appends to any existing items instead of replacing them, so load into a fresh
                // instance. Every child node must be an element: a non-element casts to null, and
                // the Condition setter then throws.
                for (int i = 0; i < value.ChildNodes.Count; i++)
                {
                    Condition cond = new Condition();
                    cond.XmlSettings=value.ChildNodes[i] as XmlElement;
                    this._Conditions.Add(cond);
                }
            }
            get
            {
                XmlElement storage = XMLCreator.CreateElement("ConditionsList");

                for (int i = 0; i < this._Conditions.Count; i++)
                {
                    // Each condition adds a Condition child in list order, the same order the
                    // setter reads back.
                    storage.AppendChild(this._Conditions[i].XmlSettings);
                }

                return storage;

            }
        }
    }
    public class Conditions
    {
        private List<ConditionList> _conditionLists = new List<ConditionList>();

        public List<ConditionList> ConditionLists
        {
            get { return this._conditionLists; }
        }

        public ConditionList this[int index]
        {
            get
            {
                if (index < 0 || index > this._conditionLists.Count)
                {
                    throw new IndexOutOfRangeException("Conditions: выход за пределы массива!");
                }
                return this._conditionLists[index];
            }

            set
            {
                if (index < 0 || index > this._conditionLists.Count)
                {
                    throw new IndexOutOfRangeException("Conditions: выход за пределы массива!");
                }
                this._conditionLists[index] = value;
            }
        }

        public Condition this[int condListindex, int condIndex]
        {
            get
            {
                if (condListindex < 0 || condListindex > this._conditionLists.Count)
                {
                    throw new IndexOutOfRangeException("Conditions: выход за пределы массива!");
                }
                // condIndex is range-checked by the ConditionList indexer, so both levels apply
                // the same rule.
                return this._conditionLists[condListindex][condIndex];
            }
            set
            {
                if (condListindex < 0 || condListindex > this._conditionLists.Count)
                {
                    throw new IndexOutOfRangeException("Conditions: выход за пределы массива!");
                }
                this._conditionLists[condListindex][condIndex] = value;
            }
        }

        public virtual XmlElement XmlSettings
        {
            set
            {
                // Loading appends here too, as in ConditionList: each child element becomes one
                // ConditionList, which in turn reads its own Condition children.
                for (int i = 0; i < value.ChildNodes.Count; i++)
                {
                    ConditionList condList = new ConditionList();
                    condList.XmlSettings = value.ChildNodes[i] as XmlElement;
                    this._conditionLists.Add(condList);
                }
            }
            get
            {
                XmlElement storage = XMLCreator.CreateElement("Conditions");

                for (int i = 0; i < this._conditionLists.Count; i++)
                {
                    storage.AppendChild(this._conditionLists[i].XmlSettings);
                }

                return storage;

            }
        }

    }
}
