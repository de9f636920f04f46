/*
 * Presents one RemotingObjects.Instrument as an eleven-column table row for viewing and editing
 * its settings. getColumnLabel gives formatted text and getValue gives typed values for the same
 * columns. getEditable describes the editor for the formula, discount, average, held, blocked and
 * force-calc columns. Column metadata comes from the static m_colParams, one entry per column
 * index. The parameterless constructor leaves m_instrument null, so members that read it rely on
 * the other constructor.
 */
using System;
using com.bravoro.zendetro.gui.element;
using System.Collections;
using com.bravoro.zendetro.util;
using RemotingObjects;

namespace com.bravoro.zendetro.cache
{
	partial class InstrumentTableItem : ITableItem
	{
		private RemotingObjects.Instrument m_instrument;
		public InstrumentTableItem(RemotingObjects.Instrument instr)
		{
			m_instrument = instr;	
		}

		private bool m_isHeader = false;

		public InstrumentTableItem()
		{
		}

		public string ItemId
		{
			// The row id is the instrument's ticker, while column 0 shows its Symbol.
			get { return m_instrument.Ticker; }
		}

		public int ColumnCount(Hashtable rulesTable)
		{
			// Fixed at 11, matching the number of entries in m_colParams.
			return 11;
		}


		/// <summary>
		/// Single listener: a new add replaces the old one, and remove clears it only for the same
		/// listener.
		/// </summary>
		IItemListener m_listener;
		public void addItemListener(IItemListener listener)
		{
			m_listener = listener;
		}

		public void removeItemListener(IItemListener listener)
		{
			if(m_listener == listener)
				m_listener = null;
		}
		/// <summary>
		/// Time column text, starting at "00:00:00"; getValue parses it back into a DateTime.
		/// </summary>
		private string m_time = "00:00:00";

		public string getColumnLabel(int column, Hashtable  rulesTable, out object o)
		{
			o = null;
			switch(column)
			{
				case 0:
					return m_instrument.Symbol;
				case 1:
                    // An instrument with no formula shows an empty cell.
                    InstrumentFormula rez = GetFormula(m_instrument);
                    if (rez == null)
                        return "";
                    else 
					    return rez.ToString();
				case 2:
					// Each price uses its own decimal-place count, so a bid of 1.23456 with
					// BidDecPlaces 3 shows "1.235".
					return m_instrument.Discount.ToString("F" + m_instrument.DiscountDecimalPlaces);
				case 3:
					return m_instrument.Average;
				case 4:
					return m_instrument.Bid.ToString("F" + m_instrument.BidDecPlaces);
				case 5:
					return m_instrument.Ask.ToString("F" + m_instrument.AskDecPlaces);
				case 6:
					return m_instrument.LastPrice.ToString("F" + m_instrument.LastDecPlaces);
				case 7:
                    return m_time;
				case 8:
					return m_instrument.Holded;
				case 9:
					return m_instrument.Blocked;
				default:
					// Column 10, force calc, has no text.
					return "";
			}
		}

		/// <summary>
		/// Typed counterparts of the labels: prices come back as double, held and blocked as
		/// booleans that are true when the name string is non-empty, and column 10 as false.
		/// </summary>
		public object getValue(int column, Hashtable rulesTable)
		{
			switch(column)
			{
				case 0:
					return m_instrument.Symbol;
				case 1:
                    RemotingObjects.InstrumentFormula fr = GetFormula(m_instrument);
                    if (fr == null)
                        return "";
                    else
                        return fr.ToString();
				case 2:
					return (double)m_instrument.Discount;
				case 3:
					return m_instrument.Average;
				case 4:
					return (double)m_instrument.Bid;
				case 5:
					return (double)m_instrument.Ask;
				case 6:
					return (double)m_instrument.LastPrice;
				case 7:
                    // Parsed with the exact pattern "hh:mm:ss"; the null provider means the
                    // current culture is used.
                    return DateTime.ParseExact(m_time, "hh:mm:ss", null);
				case 8:
					return (m_instrument.Holded != "");
				case 9:
					return (m_instrument.Blocked != "");
				case 10:
					return false;
				default:
					return null;
			}
		}

		/// <summary>
		/// Only columns 1, 2, 3, 8, 9 and 10 are editable; the symbol, price and time columns
		/// return false without touching the ref settings.
		/// </summary>
		public bool getEditable(int column, ref object initValue, ref int dynPropType, ref string[] variants, ref bool enableEditVariants, ref int presicion, ref decimal increment, ref bool isButton, ref decimal min, ref decimal max, ref bool autoApply, Hashtable rulesTable)
		{
			switch(column)
			{
				case 1:
                    // The choices are the string forms of all the instrument's formulas, and the
                    // current formula, or "" without one, is the start value.
                    variants = new string[m_instrument.Formulas.Length];
                    for (int i = 0; i < variants.Length; i++)
                    {
                        variants[i] = m_instrument.Formulas[i].ToString();
                    }

                    RemotingObjects.InstrumentFormula ff = GetFormula(m_instrument);
                    initValue = (ff != null) ? ff.ToString() : "";
                    dynPropType = DynProperty.STRING;
					return true;
				case 2:
					// The discount editor takes its bounds, step and decimal places from the
					// instrument.
					initValue = (double)m_instrument.Discount;
					presicion = m_instrument.DiscountDecimalPlaces;
					increment = m_instrument.DiscountIncrement;
					max = m_instrument.DiscountMaximum;
					min = m_instrument.DiscountMinimum;
					dynPropType = DynProperty.DOUBLE; // decimal type;
					return true;
				case 3:
					variants = m_instrument.AverageVariants;
					dynPropType = DynProperty.STRING;
					initValue = m_instrument.Average;
					return true;
				case 8:
					// Held and blocked are edited as boolean text cells whose start state is
					// whether a name is present.
					initValue = (m_instrument.Holded != "");
					dynPropType = DynProperty.BOOLEAN_TEXT; 
					return true;
				case 9:
					initValue = (m_instrument.Blocked != "");
					dynPropType = DynProperty.BOOLEAN_TEXT; 
					return true;
				case 10:
					// Force calc sets no start value, so initValue keeps whatever the caller
					// passed in.
					dynPropType = DynProperty.BOOLEAN_TEXT; 
					return true;
				default:
					return false;
			}
		}
		

		#region ITableItem Members


		/// <summary>
		/// Every pair compares equal, so no column gives these rows an order.
		/// </summary>
		public int compareTo(int column, object obj)
		{
			return 0;
		}
		#endregion

		#region ITableItem Members


		/// <summary>
		/// One entry per column index from 0 to 10; each label and description is looked up in
		/// resources once, at type initialization.
		/// </summary>
		static ColumnParams[] m_colParams = new ColumnParams[] {
			new ColumnParams("Symbol",		Resources.getResource("Symbol"),		Resources.getResource("Symbol descr."),	65, ColumnParams.ALIGN_LEFT, false,  true, true),
			new ColumnParams("Formula",		Resources.getResource("Formula"),		Resources.getResource("Formula descr."),	65, ColumnParams.ALIGN_LEFT, false,  true, true),
			new ColumnParams("Discount",	Resources.getResource("Discount"),	Resources.getResource("Discount descr."),65, ColumnParams.ALIGN_LEFT, false,  true, true),
			new ColumnParams("MA on exit",	Resources.getResource("MA on exit"),	Resources.getResource("MA on exit descr."),65, ColumnParams.ALIGN_LEFT, false,  true, true),
			new ColumnParams("Out bid",		Resources.getResource("Out bid"),		Resources.getResource("Out bid descr."),	65, ColumnParams.ALIGN_RIGHT,false,  true, true),
			new ColumnParams("Out ask",		Resources.getResource("Out ask"),		Resources.getResource("Out ask descr."),	65, ColumnParams.ALIGN_RIGHT,false,  true, true),
			new ColumnParams("Out last price",	Resources.getResource("Out last price"),	Resources.getResource("Out last price descr."),65, ColumnParams.ALIGN_RIGHT,false,  true, true),
			new ColumnParams("Time",		Resources.getResource("Time"),		Resources.getResource("Time descr."),	65, ColumnParams.ALIGN_TIME ,false,  true, true),
			new ColumnParams("Held by",		Resources.getResource("Held by"),		Resources.getResource("Held by descr."),	65, ColumnParams.ALIGN_LEFT, false,  true, true),
			new ColumnParams("Blocked by",		Resources.getResource("Blocked by"),		Resources.getResource("Blocked by descr."),	65, ColumnParams.ALIGN_LEFT, false,  true, true),
			new ColumnParams("Force Calc.",		Resources.getResource("Force Calc."),		Resources.getResource("Force Calc. descr."),	65, ColumnParams.ALIGN_LEFT, false,  true, true)
		};

		public ColumnParams GetColumnParams(int i, Hashtable rulesTable)
		{
			return m_colParams[i];
		}

		#endregion
	}
}
