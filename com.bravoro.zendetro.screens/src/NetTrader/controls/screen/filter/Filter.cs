/*
 * Holds a screen's list of column comparers and decides, for each table row, whether the row
 * passes them. IsFiltered takes each enabled comparer's column index and reads the row's label for
 * that column. It picks a comparison mode from that column's sort rule in the indexer and combines
 * the results under the And or Or rule. The enable flag, the rule and the whole evaluation lock on
 * the instance. xmlSettings saves the flag, the rule and the comparers to a "filter" element and
 * rebuilds them from one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using com.bravoro.zendetro;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;

namespace NetTrader.controls.screen.filter
{
    /**
     * Each screen has a filter instance implementing the filtering logic
     * @param indexer contains binding between column name and column.
     */
    public class Filter {
        /// <summary>
        /// Holds NewComparer objects. It is public and also returned by getFilterCollection, so
        /// callers share and can change this same list.
        /// </summary>
        public ArrayList FNewComparerCollection = new ArrayList();            
        private bool                    FFilterEnabled = true;
        /// <summary>
        /// Saved to and restored from the XML settings; IsFiltered does not read it.
        /// </summary>
        public bool IsNewItemsFiltered = true;
        /// <summary>
        /// Maps a column index, used as the key, to its grid column. It is used only to choose the
        /// comparison mode in IsFiltered, and a missing key gives null, which falls back to text
        /// mode.
        /// </summary>
        private Hashtable               FIndexer;
        private FilteringRule            FFilterignRyle;

        public Filter(Hashtable indexer) {
            FIndexer  = indexer;
        }

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public ArrayList getFilterCollection() {
            return FNewComparerCollection;
        }

        /// <summary>
        /// Replaces the list reference, so the caller's list becomes the filter's own. Its items
        /// must be NewComparer, or the casts in the indexer and IsFiltered throw.
        /// </summary>
        public void setFilterCollection(ArrayList rules) {
            FNewComparerCollection = rules;
        }


        public NewComparer this[int index]
        {
            get
            {
                return (NewComparer)FNewComparerCollection[index];
            }

            set
            {
                FNewComparerCollection[index] = value;
            }
        }

        public int Count {
            get
            {
                return FNewComparerCollection.Count;
            }
        }

        /// <summary>
        /// Returns the position the comparer was added at, as ArrayList.Add does.
        /// </summary>
        public int Add(NewComparer comparer)
        {
            return FNewComparerCollection.Add(comparer);
        }

        public void Remove(NewComparer comparer)
        {
            FNewComparerCollection.Remove(comparer);
        }

        public void Clear()
        {
            FNewComparerCollection.Clear();
        }

        public bool FilterEnabled
        {
            get
            {
                lock (this)
                {
                    return FFilterEnabled;
                }
            }
            set
            {
                lock (this)
                {
                    FFilterEnabled = value;
                }
            }
        }

        public FilteringRule FilteringRule
        {
            get
            {
                lock (this)
                {
                    return FFilterignRyle;
                }
            }
            set
            {
                lock (this)
                {
                    FFilterignRyle = value;
                }
            }
        }

        /**
         * Depending on filtering rule finds if item is possigle to show in based by the filter of current screen
         * filterAndImplemetnation - when && is possible
         * otherwise ||
         * @param item  - current item 
         * @return filtering result
         */
        public bool IsFiltered(ITableItem item) {
            // The lock is held for the whole check, so the enabled flag and the rule, whose
            // properties lock on the same object, cannot change through them part way through.
            lock (this)
            {
                try
                {
                    // With the filter off or no comparers, every item is shown.
                    if (FFilterEnabled && FNewComparerCollection.Count > 0)
                    {
                        bool returnValue=false;
                        // The start value is the result when no comparer decides early. Under And
                        // every enabled comparer passed, so it is true; under Or none matched, so
                        // it is false. If all comparers are disabled, And shows the item and Or
                        // hides it.
                        switch(FFilterignRyle) {
                        case FilteringRule.And:
                            returnValue = true;
                            break;
                        case FilteringRule.Or:
                            returnValue = false;
                            break;
                        }
                        for (int i = 0; i < FNewComparerCollection.Count; i++)
                        {
                            NewComparer comparer = (NewComparer)FNewComparerCollection[i];

                            // Disabled comparers are skipped and affect neither rule.
                            if (comparer.Enabled)
                            {
                                int columnIndex = comparer.ColIndex;

                                // A comparer aimed past the row's last column ends the check at
                                // once and shows the item, whatever the rule and the comparers
                                // after it.
                                if (columnIndex >= item.ColumnCount(null))
                                    return true;

                                // Get the column value
                                object columnId;

                                string column = item.getColumnLabel(columnIndex, null, out columnId);

                                // Get the comparer type
                                int comparerType = 1;

                                // Mode 1 is the default when the indexer has no entry or the entry
                                // is another column type. Example: a column whose sort rule is
                                // Numeric makes Compare run in mode 2.
                                if (FIndexer[columnIndex] is AdvancedDataGridViewTextBoxColumn)
                                {
                                    AdvancedDataGridViewTextBoxColumn myColumn = (AdvancedDataGridViewTextBoxColumn)FIndexer[columnIndex];

                                    switch (myColumn.SortRule)
                                    {
                                        case AdvancedDataGridViewTextBoxColumnSortRule.Text:
                                            comparerType = 1;
                                            break;
                                        case AdvancedDataGridViewTextBoxColumnSortRule.Numeric:
                                            comparerType = 2;
                                            break;
                                        case AdvancedDataGridViewTextBoxColumnSortRule.Data:
                                            comparerType = 3;
                                            break;
                                    }
                                }
                                // Or stops at the first match: with comparer A failing and B
                                // matching, the item is shown as soon as B is reached.
                                if (FFilterignRyle==FilteringRule.Or && comparer.Compare(column, comparerType))
                                {
                                    return true;
                                }
                                // And stops at the first failure: with A matching and B failing,
                                // the item is hidden at B.
                                if (FFilterignRyle == FilteringRule.And && !comparer.Compare(column, comparerType))
                                {
                                    return false;
                                }

                            }
                        }
                        return returnValue;
                    }
                    return true;
                }
                catch (Exception)
                {
                    // Any exception during the check, such as a failed cast or comparison, is
                    // logged and the item is shown.
                    Utils.writeToLog("Filter Exception!!");
                    // if comparing is not possibly /eg different types/ we can show this item 
                    return true;
                }
            }
        }


        /// <summary>
        /// Returns the What value of every comparer on the given column, enabled or not, in list
        /// order. The capacity is sized to all comparers, not just the matching ones.
        /// </summary>
        public List<string> GetFilteredValues(int columnIndex) {
            List<string> allValues = new List<string>(FNewComparerCollection.Count);
            for (int i = 0; i < FNewComparerCollection.Count; i++)
            {
                NewComparer comparer = (NewComparer)FNewComparerCollection[i];
                if (comparer.ColIndex == columnIndex) {
                    allValues.Add(comparer.What);
                }
            }
            return allValues;
        }

        #region XML
 
        public XmlElement xmlSettings
        {
            get
            {
                // Elements come from the shared XmlSaverLoader.XMLCreator document, so the result
                // belongs to that document.
                XmlElement result = XmlSaverLoader.XMLCreator.CreateElement("filter");
                result.Attributes.Append(XmlSaverLoader.XMLCreator.CreateAttribute("table"));
                result.Attributes.Append(XmlSaverLoader.XMLCreator.CreateAttribute("enabled"));
                result.Attributes.Append(XmlSaverLoader.XMLCreator.CreateAttribute("IsNewItemsFiltered"));
                result.Attributes.Append(XmlSaverLoader.XMLCreator.CreateAttribute("rule"));

                result.Attributes["enabled"].Value = FilterEnabled.ToString();
                result.Attributes["IsNewItemsFiltered"].Value = IsNewItemsFiltered.ToString();
                FilteringRule value = FilteringRule;
                
                // The rule is written as lower-case "or" or "and", the form the setter reads back.
                if (value == FilteringRule.Or) {
                    result.Attributes["rule"].Value = "or";
                }

                if (value == FilteringRule.And) {
                    result.Attributes["rule"].Value = "and";
                }

                // Each comparer serializes itself as a child element, and the setter reads back
                // children named "filter".
                for (int i = 0; i < FNewComparerCollection.Count; i++)
                {
                    NewComparer comparer = (NewComparer)FNewComparerCollection[i];
                    result.AppendChild(comparer.xmlSettings);
                }

                return result;
            }
            set
            {
                try
                {
                    // The filter is switched off first so it stays off if loading fails partway.
                    // The saved enabled value is applied only after the comparers and the rule are
                    // read.
                    this.FilterEnabled = false;

                    FNewComparerCollection.Clear();

                    for (int i = 0; i < value.ChildNodes.Count; i++)
                    {
                        XmlNode rule = value.ChildNodes[i];

                        // Only element children named "filter" become comparers; text, comments
                        // and other elements are skipped.
                        if (rule.Name == "filter" && rule.NodeType == XmlNodeType.Element)
                        {
                            NewComparer comparer = new NewComparer();
                            comparer.xmlSettings = (XmlElement)rule;
                            FNewComparerCollection.Add(comparer);
                        }
                    }
                    // The value is trimmed and lower-cased, so " OR " also counts, and any other
                    // value keeps the current rule. A missing rule attribute makes Attributes
                    // return null, which throws here and ends in the outer catch.
                    string FilteringRyleString = value.Attributes["rule"].Value.Trim().ToLower();
                    if (FilteringRyleString == "or") {
                        FilteringRule =  FilteringRule.Or;
                    }
                    else if (FilteringRyleString == "and") {
                        FilteringRule = FilteringRule.And;
                    }

                    // Only "true", in any case, enables the filter; anything else leaves it off.
                    this.FilterEnabled = value.Attributes["enabled"].Value.Trim().ToLower() == "true";
                    try
                    {
                        // Kept in its own try so that settings without this attribute still load,
                        // keeping the previous value.
                        IsNewItemsFiltered = value.Attributes["IsNewItemsFiltered"].Value.Trim().ToLower() == "true";
                    }
                    catch { }
                }
                catch {
                    // On any failure the comparers read so far remain, but the filter is left
                    // disabled.
                    FilterEnabled = false;
                }
            }
        }
        #endregion
    }
}
