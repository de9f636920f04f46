/*
 * Wraps a parsed XML document as a read-only table row of eight columns. The constructor reads
 * each value once from the first element with a given tag name. getValue returns the raw field for
 * a column index, and getColumnLabel turns the same values into display text. The creation date is
 * shown as a long date, and the expiry as "UNLIMITED", a good-till date or "EXPIRED". The
 * listener, editing, sorting and column-parameter members do nothing beyond returning fixed
 * values.
 */
using System;
using System.Collections;
using System.Xml;
using com.bravoro.zendetro.util;

using com.bravoro.zendetro.gui.element;

namespace com.bravoro.zendetro.cache
{
    public class IndicatorItem : ITableItem
    {
        private XmlDocument xmlDoc;
        public XmlDocument XmlDoc { get { return xmlDoc; } }
        private Object tag;
        private String projectName;
        private String version;
        private String author;
        private String company;
        private String comments;
        private String copyrights;
        private DateTime dateOfCreation;
        /// <summary>
        /// Expiry stored as DateTime ticks, with 0 meaning no expiry. With a null document it stays
        /// 0 and the label reads "UNLIMITED".
        /// </summary>
        private Int64 expDate;

        public IndicatorItem(XmlDocument xmlDoc)
        {
            // Every tag must be present: an empty node list yields a null item at index 0, and
            // reading InnerText from it throws. Only the first match anywhere in the document is
            // used. A non-integer expDate makes Int64.Parse throw a FormatException.
            if (xmlDoc != null)
            {
                this.xmlDoc = xmlDoc;
                projectName = xmlDoc.GetElementsByTagName("projectName")[0].InnerText;
                version = xmlDoc.GetElementsByTagName("version")[0].InnerText;
                comments = xmlDoc.GetElementsByTagName("comments")[0].InnerText;
                author = xmlDoc.GetElementsByTagName("author")[0].InnerText;
                company = xmlDoc.GetElementsByTagName("company")[0].InnerText;
                copyrights = xmlDoc.GetElementsByTagName("copyrights")[0].InnerText;
                dateOfCreation = PTLRuntime.Shared.SharedHelper.ParseDateOfCreation(xmlDoc.GetElementsByTagName("dateOfCreation")[0].InnerText);
                expDate = Int64.Parse(xmlDoc.GetElementsByTagName("expDate")[0].InnerText);
            }
        }

        /// <summary>
        /// Установить Tag
        /// </summary>
        public Object Tag { get { return tag; } set { tag = value; } }

        private String[] headerValues = {""};

        public void addItemListener(IItemListener listener){}

        public int ColumnCount(Hashtable rulesTable) {return 8;}

        /// <summary>
        /// The project name doubles as the row id, so two documents with the same name give equal
        /// ids. A null document gives a null id.
        /// </summary>
        public string ItemId { get { return projectName; } }

        public Object getValue(int column, Hashtable rulesTable)
        {
            switch (column)
            {
                case 0: return projectName;
                case 1: return version;
                case 2: return author;
                case 3: return company;
                case 4: return comments;
                case 5: return copyrights;
                case 6: return dateOfCreation;
                case 7: return expDate;
                default: return "";
            }
        }

        public String getColumnLabel(int column, Hashtable rulesTable, out Object o)
        {
            o = null;
            switch (column)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                    // Columns 0–5 hold strings read from the document, so the cast holds; they are
                    // null if the constructor got a null document.
                    return (String) getValue(column, rulesTable);
                case 6:
                    DateTime time = (DateTime) getValue(column, rulesTable);
                    return time.ToLongDateString();
                case 7:
                    if (expDate.Equals(0)) return "UNLIMITED";
                    DateTime today = System.DateTime.Now;
                    today = today.Date;
                    // Midnight today is compared with the raw expiry ticks, so an expiry later
                    // today (for example 15:00) still counts as good. It then shows only today's
                    // date, because the time part is dropped before formatting.
                    if (today.Ticks <= expDate)
                    {
                        DateTime expTime = new DateTime(expDate);
                        expTime = expTime.Date;
                        return " GOOD TILL " + expTime.ToLongDateString();
                    }
                    else
                    {
                        return "EXPIRED";
                    }
                default: return null;
            }
        }

        public bool getEditable(int column,
                                 ref Object initValue,
                                 ref int dynPropType,
                                 ref String[] variants,
                                 ref bool enableEditVariants,
                                 ref int presicion,
                                 ref decimal increment,
                                 ref bool isButton,
                                 ref decimal min,
                                 ref decimal max,
                                 ref bool autoApply,
                                 Hashtable rulesTable)
        {
            return false;
        }

        public void removeItemListener(IItemListener listener){}

        public int compareTo(int column, object obj) {return 0;}

        protected virtual String GetHeaderValue(int column)
        {
            return headerValues[column];
        }

        protected virtual String GetHeaderColumnLabel(int column)
        {
            // The header label is the resource found under the key that GetHeaderValue returns, so
            // a subclass overriding GetHeaderValue changes the label as well.
            return Resources.getResource(GetHeaderValue(column));
        }

        private bool isHeader;

        public bool IsHeader
        {
            get { return isHeader; }
            set { isHeader = value; }
        }

        public ColumnParams GetColumnParams(int i, Hashtable rulesTable)
        {
            return null;
        }
    }
}
