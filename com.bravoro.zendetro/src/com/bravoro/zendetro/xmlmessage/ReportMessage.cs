/*
 * XML report message holding a table as header strings and rows of string arrays, plus a name, a
 * type id (-1 by default), an int search flag and a creation time. Both constructors set Code to
 * CODE_XML_REPORT and Time to local DateTime.Now.
 */
using System;

using com.bravoro.zendetro.message;

namespace com.bravoro.zendetro.xmlmessage
{
    public class ReportMessage : XMLMessage
    {
        public int TypeId = -1;
        /// <summary>
        /// Static and shared by all instances: the parameterless constructor gives each new report
        /// the current count as its Id and then increments it, so the first such report gets 0 and
        /// the next gets 1.
        /// </summary>
        private static int id = 0;
        private string[][] data;
        public int isSearched;
        private string[] headers;
        private int id_;
        private string name;
        private DateTime time;

        /// <summary>
        /// Each inner array is one row; this class does not check rows against the length of
        /// Headers or that Data is non-null.
        /// </summary>
        public virtual string[][] Data
        {
            set
            {
                this.data = value;
            }
            get
            {
                return this.data;
            }

        }

        public virtual string[] Headers
        {
            set
            {
                this.headers = value;
            }
            get
            {
                return this.headers;
            }

        }
        public int Id
        {
            get
            {
                return this.id_;
            }

        }
        public virtual string Name
        {
            set
            {
                this.name = value;
            }
            get
            {
                return this.name;
            }

        }
        public virtual DateTime Time
        {
            set
            {
                this.time = value;
            }
            get
            {
                return this.time;
            }

        }

        public ReportMessage()
        {
            Code = CODE_XML_REPORT;
            id_ = id++;
            time = DateTime.Now;
        }
        public ReportMessage(string symbol, string sender, string msg)
        {
            Code = CODE_XML_REPORT;
            time = DateTime.Now;
        }
    }
}
