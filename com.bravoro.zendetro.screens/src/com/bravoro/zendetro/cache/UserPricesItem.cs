/*
 * Keeps one instrument's user price settings as a table row: spread mode, spread, bid shift and
 * ask shift. The constructor gives each item a sequential id, subscribes it to the instrument's
 * quotes and seeds the current bid and ask. newQuote then refreshes those fields and notifies
 * every registered listener, and Dispose removes the subscription. Settings arrive through
 * FillData or the property setters and leave through GetData. ResultBid and ResultAsk derive the
 * adjusted prices on each read from the instrument's last quote, following the spread mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;


namespace com.bravoro.zendetro.cache
{
    public class UserPricesItem : BaseItem, ITableItem, IDisposable, IQuoteListener
    {
        /// <summary>
        /// Column indices. They must match the order of columnParams and the count of 10 returned
        /// by ColumnCount.
        /// </summary>
        private const int COL_SELECTED = 0;
        private const int COL_INSTRUMENT = 1;
        private const int COL_BID = 2;
        private const int COL_ASK = 3;
        private const int COL_SPREAD_MODE = 4;
        private const int COL_SPREAD = 5;
        private const int COL_BID_SHIFT = 6;
        private const int COL_ASK_SHIFT = 7;
        private const int COL_BID_RESULT = 8;
        private const int COL_ASK_RESULT = 9;

        /// <summary>
        /// Counter shared by every instance. Ids are its value before increment, so the first item
        /// created in the process gets "0", the next "1", and so on.
        /// </summary>
        private static int idsource = 0;
        /// <summary>
        /// Maps keys of the form instrumentName$login to last-update strings, as read by
        /// GetLastUpdate. The setter replaces the whole table.
        /// </summary>
        private Hashtable lastUpdateTable = new Hashtable();
        /// <summary>
        /// "-1" is the same value GetLastUpdate returns for an unknown login, so both mean no
        /// recorded update.
        /// </summary>
        private String lastUpdateValue = "-1";
        private String id = "";
        private bool changed;
        private bool enabled = false;
        private IInstrument instrument;

        private List<IItemListener> listeners = new List<IItemListener>();

        private double currentBid;
        private double currentAsk;

        private int spreadMode = 0;
        private double spread;
        private double bidShift = 0;
        private double askShift = 0;

        /// <summary>
        /// Indexed by the column constants above. Each entry gives a key, a label and a description
        /// looked up from resources, a width in pixels and a column type. Bid, ask and both result
        /// columns are price columns; the rest are strings. Being static, the labels are looked up
        /// once, when the type is first used.
        /// </summary>
        private static ColumnParams[] columnParams = new ColumnParams[]{
            new ColumnParams("", Resources.getResource(""), Resources.getResource(""), 23, Const.ROW_COLUMN_TYPE_STRING, false, true, true),
            new ColumnParams("userprice.instrument", Resources.getResource("userprice.instrument"), Resources.getResource("userprice.instrument.descr"), 75, Const.ROW_COLUMN_TYPE_STRING, false, true, true),
            new ColumnParams("userprice.bid", Resources.getResource("userprice.bid"), Resources.getResource("userprice.bid.descr"), 50, Const.ROW_COLUMN_TYPE_PRICE, false, true, true),
            new ColumnParams("userprice.ask", Resources.getResource("userprice.ask"), Resources.getResource("userprice.ask.descr"), 50, Const.ROW_COLUMN_TYPE_PRICE, false, true, true),
            new ColumnParams("userprice.spreadmode", Resources.getResource("userprice.spreadmode"), Resources.getResource("userprice.spreadmode.descr"), 75, Const.ROW_COLUMN_TYPE_STRING, false, true, true),
            new ColumnParams("userprice.spread", Resources.getResource("userprice.spread"), Resources.getResource("userprice.spread.descr"), 50, Const.ROW_COLUMN_TYPE_STRING, false, true, true),
            new ColumnParams("userprice.bidshift", Resources.getResource("userprice.bidshift"), Resources.getResource("userprice.bidshift.descr"), 50, Const.ROW_COLUMN_TYPE_STRING, false, true, true),
            new ColumnParams("userprice.askshift", Resources.getResource("userprice.askshift"), Resources.getResource("userprice.askshift.descr"), 50, Const.ROW_COLUMN_TYPE_STRING, false, true, true),
            new ColumnParams("userprice.bidresult", Resources.getResource("userprice.bidresult"), Resources.getResource("userprice.bidresult.descr"), 50, Const.ROW_COLUMN_TYPE_PRICE, false, true, true),
            new ColumnParams("userprice.askresult", Resources.getResource("userprice.askresult"), Resources.getResource("userprice.askresult.descr"), 50, Const.ROW_COLUMN_TYPE_PRICE, false, true, true)
            };

        public UserPricesItem(IInstrument instr, SessionSettings settings) : base(settings)
        {
            id = (idsource++).ToString();
            instrument = instr;
            if (instrument != null)
            {
                // The listener is registered under the instrument name with the argument 1, and
                // Dispose must remove it with the same pair. Seeding through newQuote happens
                // while the listener list is still empty, so it only sets the fields.
                instrument.DataCache.QuoteController.addListener(instrument.Name, this, 1);
                Quote1Message m = instrument.LastQuote;
                if (m != null)
                    newQuote(m);
            }
        }

        /// <summary>
        /// Each attribute must exist, or reading Value throws a NullReferenceException. spreadmode
        /// must also parse as an int. The other numbers go through TryParseDouble, and lastUpdate
        /// is copied as text. The instrument and the enabled flag are not touched here.
        /// </summary>
        public void FillData(XmlNode xmlNode)
        {
            spreadMode = int.Parse(xmlNode.Attributes["spreadmode"].Value);
            CommonLib.Utils.TryParseDouble(xmlNode.Attributes["spread"].Value, ref spread);
            CommonLib.Utils.TryParseDouble(xmlNode.Attributes["bidshift"].Value, ref bidShift);
            CommonLib.Utils.TryParseDouble(xmlNode.Attributes["askshift"].Value, ref askShift);
            lastUpdateValue = xmlNode.Attributes["lastUpdate"].Value;
        }

        public Hashtable LastUpdateTable
        {
            get
            {
                return lastUpdateTable;
            }
            set
            {
                lastUpdateTable = value;
            }
        }

        /// <summary>
        /// Builds the same key shape as lastUpdateTable; for example, instrument "ABC" and login
        /// "u1" give "ABC$u1". It needs a non-null instrument and returns "-1" when the key is
        /// absent.
        /// </summary>
        public string GetLastUpdate(string login)
        {
            string key = instrument.Name + "$" + login;
            if (!lastUpdateTable.ContainsKey(key))
                return "-1";
            else
                return (string)lastUpdateTable[key];
        }

        /// <summary>
        /// The spread mode is stored as its int code, while spread and shifts are stored as display
        /// strings from getColumnLabel. With an instrument, those strings come from formatPrice;
        /// without one, from "F4" (0.5 becomes "0.5000"). The out value is not used.
        /// </summary>
        public Hashtable GetData()
        {
            Hashtable h = new Hashtable();
            object o;
            h["instrument"] = (instrument != null ? instrument.Name : "");
            h["spreadmode"] = spreadMode;
            h["spread"] = getColumnLabel((int)COL_SPREAD, null, out o);
            h["bidshift"] = getColumnLabel((int)COL_BID_SHIFT, null, out o);
            h["askshift"] = getColumnLabel((int)COL_ASK_SHIFT, null, out o);
            return h;
        }

        public string LastUpdate
        {
            get
            {
                return lastUpdateValue;
            }
            set
            {
                lastUpdateValue = value;
            }
        }

        public string ItemId
        {
            get { return id; }
        }

        public bool Changed
        {
            get { return changed; }
            set
            {
                changed = value;
            }
        }

        public int ColumnCount(System.Collections.Hashtable ruleTable)
        {
            return 10;
        }

        public void addItemListener(IItemListener listener)
        {
            // The list allows duplicates, so a listener added twice receives updateItem twice.
            // Remove drops only one occurrence.
            if (listeners != null)
                listeners.Add(listener);
        }

        public void removeItemListener(IItemListener listener)
        {
            if (listeners != null)
                listeners.Remove(listener);
        }

        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
            }
        }

        public IInstrument Instrument
        {
            get
            {
                return instrument;
            }
        }

        public int SpreadMode
        {
            get
            {
                return spreadMode;
            }
            set
            {
                spreadMode = value;
            }
        }

        public double Spread
        {
            get
            {
                return spread;
            }
            set
            {
                spread = value;
            }
        }

        public double BidShift
        {
            get
            {
                return bidShift;
            }
            set
            {
                bidShift = value;
            }
        }

        public double AskShift
        {
            get
            {
                return askShift;
            }
            set
            {
                askShift = value;
            }
        }

        /// <summary>
        /// Returns raw values, which compareTo uses for sorting. Bid, ask, spread and shifts are
        /// doubles, the results are floats computed on each call, the selection is a bool, and the
        /// spread mode comes back as its display string.
        /// </summary>
        public object getValue(int column, System.Collections.Hashtable ruleTable)
        {
            switch (column)
            {
                case (int)COL_SELECTED:
                    return enabled;
                case (int)COL_INSTRUMENT:
                    return (instrument == null ? "" : instrument.Name);
                case (int)COL_BID:
                    return currentBid;
                case (int)COL_ASK:
                    return currentAsk;
                case (int)COL_SPREAD_MODE:
                    return Const.GetSpreadModeStr(spreadMode);
                case (int)COL_SPREAD:
                    return spread;
                case (int)COL_BID_SHIFT:
                    return bidShift;
                case (int)COL_ASK_SHIFT:
                    return askShift;
                case (int)COL_BID_RESULT:
                    return ResultBid;
                case (int)COL_ASK_RESULT:
                    return ResultAsk;
                default:
                    return "";
            }
        }

        /// <summary>
        /// Adjusted bid from instrument.LastQuote, not from the cached currentBid. Both fixed modes
        /// give Bid + bidShift, and the asymmetric mode gives Ask + askShift − spread. The
        /// symmetric mode gives the mid-price minus half the spread. Example: bid 1.1000, ask
        /// 1.1004, zero shifts and spread 0.0006 give a mid of 1.1002 and a result of 1.0999. No
        /// instrument, no quote or an unknown mode gives 0.
        /// </summary>
        public float ResultBid
        {
            get
            {
                Quote1Message q = (instrument != null ? instrument.LastQuote : null);
                if (q != null)
                {
                    switch (spreadMode)
                    {
                        case Const.SPREAD_MODE_FIXED_ON_BID:
                            return (float)(q.Bid + bidShift);
                        case Const.SPREAD_MODE_FIXED_ON_ASK:
                            return (float)(q.Bid + bidShift);
                        case Const.SPREAD_MODE_DISTRIBUTED_ASYMMETRIC_ON_BID:
                            return (float)(q.Ask + askShift - spread);
                        case Const.SPREAD_MODE_DISTRIBUTED_SYMMETRIC:
                            return (float)((q.Bid + bidShift + q.Ask + askShift) / 2.0d - spread / 2.0d);
                        default:
                            return 0;
                    }
                }
                else
                    return 0;
            }
        }

        /// <summary>
        /// Adjusted ask, built the same way. Fixed on bid gives Ask + askShift. Fixed on ask gives
        /// Bid + bidShift + spread, so bid 1.1000 with spread 0.0003 gives 1.1003. The asymmetric
        /// mode gives Ask + askShift, and the symmetric mode gives the mid-price plus half the
        /// spread (1.1005 in the ResultBid example). The same cases return 0.
        /// </summary>
        public float ResultAsk
        {
            get
            {
                Quote1Message q = (instrument != null ? instrument.LastQuote : null);
                if (q != null)
                {
                    switch (spreadMode)
                    {
                        case Const.SPREAD_MODE_FIXED_ON_BID:
                            return (float)(q.Ask + askShift);
                        case Const.SPREAD_MODE_FIXED_ON_ASK:
                            return (float)(q.Bid + bidShift + spread);
                        case Const.SPREAD_MODE_DISTRIBUTED_ASYMMETRIC_ON_BID:
                            return (float)(q.Ask + askShift);
                        case Const.SPREAD_MODE_DISTRIBUTED_SYMMETRIC:
                            return (float)((q.Bid + bidShift + q.Ask + askShift) / 2.0d + spread / 2.0d);
                        default:
                            return 0;
                    }
                }
                else
                    return 0;
            }
        }

        /// <summary>
        /// Price-like columns use the instrument's formatPrice on a float. Without an instrument,
        /// they fall back to four fixed decimals. The selection column has no text, and o is always
        /// null.
        /// </summary>
        public string getColumnLabel(int column, System.Collections.Hashtable ruleTable, out object o)
        {
            o = null;
            switch (column)
            {
                case (int)COL_SELECTED:
                    return "";
                case (int)COL_INSTRUMENT:
                    return (instrument != null ? instrument.Name : "");
                case (int)COL_BID:
                    if (instrument == null)
                        return currentBid.ToString("F4");
                    return instrument.formatPrice((float)currentBid);
                case (int)COL_ASK:
                    if (instrument == null)
                        return currentAsk.ToString("F4");
                    return instrument.formatPrice((float)currentAsk);
                case (int)COL_SPREAD_MODE:
                    return Const.GetSpreadModeStr(spreadMode);
                case (int)COL_SPREAD:
                    if (instrument == null)
                        return spread.ToString("F4");
                    return instrument.formatPrice((float)spread);
                case (int)COL_BID_SHIFT:
                    if (instrument == null)
                        return bidShift.ToString("F4");
                    return instrument.formatPrice((float)bidShift);
                case (int)COL_ASK_SHIFT:
                    if (instrument == null)
                        return askShift.ToString("F4");
                    return instrument.formatPrice((float)askShift);
                case (int)COL_BID_RESULT:
                    float bidResult = (float)ResultBid;
                    if (instrument == null)
                        return bidResult.ToString("F4");
                    return instrument.formatPrice(bidResult);
                case (int)COL_ASK_RESULT:
                    float askResult = ResultAsk;
                    if (instrument == null)
                        return askResult.ToString("F4");
                    return instrument.formatPrice(askResult);
                default:
                    return "";
            }
        }

        public bool getEditable(int column, ref object initValue, ref int dynPropType, ref string[] variants, ref bool enableEditVariants, ref int presicion, ref decimal increment, ref bool isButton, ref decimal min, ref decimal max, ref bool autoApply, System.Collections.Hashtable ruleTable)
        {
            switch (column)
            {
                case (int)COL_SELECTED:
                    // SELECTED
                    dynPropType = Const.ROW_COLUMN_TYPE_BOOLEAN;
                    // The checkbox is offered as editable even when the row is disabled, so a user
                    // can enable it. Its initial editor value is always false, whatever enabled
                    // holds.
                    initValue = false;
                    return true;
                case (int)COL_SPREAD_MODE:
                    // SPREADMODE
                    dynPropType = Const.ROW_COLUMN_TYPE_CHOOSE_1_ROW;
                    variants = Const.SpreadModes;
                    initValue = Const.GetSpreadModeStr(spreadMode);
                    enableEditVariants = false;
                    // Editing the mode, spread and shifts is allowed only while the row is
                    // selected (enabled).
                    return enabled;
                case (int)COL_SPREAD:
                    // SPREAD
                    dynPropType = Const.ROW_COLUMN_TYPE_PROPORTION_CONTROL;
                    initValue = spread;
                    if (instrument != null)
                    {
                        // The step and precision come from the instrument's data cache. Without an
                        // instrument, the defaults are a 0.0001 step and 4 decimals. The minimum
                        // of 0 means the editor offers no negative values. The shift cases below
                        // use the same limits.
                        increment = (decimal)instrument.DataCache.getPriceIncrement(instrument.Name);
                        min = 0.0m;
                        max = 1000000000.0m;
                        presicion = instrument.DataCache.getPricePrecision(instrument.Name);
                    }
                    else
                    {
                        increment = 0.0001m;
                        min = 0.0m;
                        max = 1000000000.0m;
                        presicion = 4;
                    }
                    return enabled;
                case (int)COL_BID_SHIFT:
                    // BID_SHIFT
                    dynPropType = Const.ROW_COLUMN_TYPE_PROPORTION_CONTROL;
                    initValue = bidShift;
                    if (instrument != null)
                    {
                        increment = (decimal)instrument.DataCache.getPriceIncrement(instrument.Name);
                        min = 0.0m;
                        max = 1000000000.0m;
                        presicion = instrument.DataCache.getPricePrecision(instrument.Name);
                    }
                    else
                    {
                        increment = 0.0001m;
                        min = 0.0m;
                        max = 1000000000.0m;
                        presicion = 4;
                    }
                    return enabled;
                case (int)COL_ASK_SHIFT:
                    // ASK_SHIFT
                    dynPropType = Const.ROW_COLUMN_TYPE_PROPORTION_CONTROL;
                    initValue = askShift;
                    if (instrument != null)
                    {
                        increment = (decimal)instrument.DataCache.getPriceIncrement(instrument.Name);
                        min = 0.0m;
                        max = 1000000000.0m;
                        presicion = instrument.DataCache.getPricePrecision(instrument.Name);
                    }
                    else
                    {
                        increment = 0.0001m;
                        min = 0.0m;
                        max = 1000000000.0m;
                        presicion = 4;
                    }
                    return enabled;
                default:
                    return false;
            }
        }

        /// <summary>
        /// obj must be an ITableItem, or the cast throws. The branch is chosen by the type of this
        /// item's value, and the other value is cast to that same type. Bool selection values fall
        /// to the last branch and compare as "False" before "True". Double columns use CompareTo,
        /// and the result columns take the float branch.
        /// </summary>
        public int compareTo(int column, object obj)
        {
            ITableItem i = (ITableItem)obj;
            object o1 = getValue(column, null);
            object o2 = i.getValue(column, null);
            if (o1 is string)
            {
                return ((string)o1).CompareTo((string)o2);
            }
            else if (o1 is int)
            {
                return (int)o1 - (int)o2;
            }
            else if (o1 is float)
            {
                // Float differences below 0.001 truncate to 0 and sort as equal.
                return (int)(((float)o1 - (float)o2) * 1000);
            }
            else if (o1 is DateTime)
            {
                DateTime dt2 = (DateTime)o2;
                long t2 = dt2.Ticks;
                DateTime dt1 = (DateTime)o1;
                long t1 = dt1.Ticks;
                if (t2 > t1)
                    return -1;
                else if (t2 < t1)
                    return 1;
                else
                    return 0;
            }
            else if (o1 is double)
            {
                return ((double)o1).CompareTo((double)o2);
            }
            else
            {
                return o1.ToString().CompareTo(o2.ToString());
            }
        }

        public ColumnParams GetColumnParams(int i, Hashtable rulesTable)
        {
            // Returns the shared static entry, so every item hands out the same instance for a
            // column. An index outside 0–9 throws.
            return columnParams[i];
        }

        public void Dispose()
        {
            // Uses the same name and argument 1 as the constructor's addListener. After this call,
            // newQuote is no longer driven by the controller.
            if (instrument != null)
                instrument.DataCache.QuoteController.removeListener(instrument.Name, this, 1);
        }

        public void newQuote(QuoteMessage message)
        {
            // Only the cached bid and ask change here; the result columns still read LastQuote
            // when asked.
            currentBid = message.cBid;
            currentAsk = message.cAsk;
            // Listeners run in registration order on the calling thread. An updateItem that adds
            // or removes listeners changes the list during enumeration, which makes List throw.
            foreach (IItemListener l in listeners)
            {
                l.updateItem(this);
            }
        }
    }
}
