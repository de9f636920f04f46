/*
 * Holds one instrument's settings and market values as a serializable data object: symbol and
 * ticker, a discount with its step, precision and bounds, a formula list with a selected entry,
 * bid/ask/last prices with their display decimals, and two status strings and a flag. Each
 * property reads or writes its field directly, with no checks, events or links between fields, so
 * for example a Discount outside DiscountMinimum..DiscountMaximum is stored unchanged.
 */
using System;

namespace RemotingObjects
{
	/// <summary>
	/// Serialization carries the private fields, so the initial values below describe a newly
	/// constructed object; a deserialized one has whatever values were serialized.
	/// </summary>
	[Serializable]
	public class Instrument
	{
		private string m_Symbol;
		private string m_Ticker;
		private decimal m_Discount;
		private decimal m_DiscountIncrement;
		private int m_DiscountDecimalPlaces;
		private decimal m_DiscountMinimum;
		private decimal m_DiscountMaximum;
		/// <summary>
		/// Starts at -1 until Type is assigned.
		/// </summary>
		private int m_Type=-1;
		private string m_Average = "No Formula";
		/// <summary>
		/// The default Average, "No Formula", is the first of these two entries; nothing keeps
		/// Average within this list.
		/// </summary>
		private string[] m_AvgVariants = new string[2]{"No Formula", "Average"};
		/// <summary>
		/// Bid, ask and last prices each default to 4 decimal places.
		/// </summary>
		private int m_BidDecPlaces = 4;
		private int m_AskDecPlaces = 4;
		private int m_LastDecPlaces = 4;
		/// <summary>
		/// Null until Formulas is set; CurrentFormula starts at 0 and is never checked against this
		/// array's length.
		/// </summary>
		private InstrumentFormula [] m_Formulas;
		private int m_CurrentFormula;
		private decimal m_Bid;
		private decimal m_Ask;
		private decimal m_LastPrice;
		private string m_Holded;
		private string m_Blocked;
		private bool m_Allerted;
		public string Symbol
		{
			get{		return m_Symbol;			}
			set{		m_Symbol = value;}
		}
		public string Ticker
		{
			get{		return m_Ticker;			}
			set{		m_Ticker = value;}
		}
		public decimal Discount
		{
			get{		return m_Discount;			}
			set{		m_Discount = value;}
		}
		public decimal DiscountIncrement
		{
			get{		return m_DiscountIncrement;			}
			set{		m_DiscountIncrement = value;}
		}
		public int DiscountDecimalPlaces
		{
			get{		return m_DiscountDecimalPlaces;			}
			set{		m_DiscountDecimalPlaces = value;}
		}
		public decimal DiscountMinimum
		{
			get{		return m_DiscountMinimum;			}
			set{		m_DiscountMinimum = value;}
		}
		public decimal DiscountMaximum
		{
			get{		return m_DiscountMaximum;			}
			set{		m_DiscountMaximum = value;}
		}
		public int Type
		{
			get{		return m_Type;			}
			set{		m_Type = value;}
		}
		public string Average
		{
			get{		return m_Average;			}
			set{		m_Average = value;}
		}
		/// <summary>
		/// Returns the stored array itself, so changing an element through this property changes
		/// this instance's variants.
		/// </summary>
		public string[] AverageVariants
		{
			get{		return m_AvgVariants;			}
			set{		m_AvgVariants = value;}
		}
		public int BidDecPlaces
		{
			get{		return m_BidDecPlaces;			}
			set{		m_BidDecPlaces = value;}
		}
		public int AskDecPlaces
		{
			get{		return m_AskDecPlaces;			}
			set{		m_AskDecPlaces = value;}
		}
		public int LastDecPlaces
		{
			get{		return m_LastDecPlaces;			}
			set{		m_LastDecPlaces = value;}
		}
		public InstrumentFormula [] Formulas
		{
			get{		return m_Formulas;			}
			set{		m_Formulas = value;}
		}
		public int CurrentFormula
		{
			get{		return m_CurrentFormula;			}
			set{		m_CurrentFormula = value;}
		}
		public decimal Bid
		{
			get{		return m_Bid;			}
			set{		m_Bid = value;}
		}
		public decimal Ask
		{
			get{		return m_Ask;			}
			set{		m_Ask = value;}
		}
		public decimal LastPrice
		{
			get{		return m_LastPrice;			}
			set{		m_LastPrice = value;}
		}
		public string Holded
		{
			get{		return m_Holded;			}
			set{		m_Holded = value;}
		}
		public string Blocked
		{
			get{		return m_Blocked;			}
			set{		m_Blocked = value;}
		}
		public bool Allerted
		{
			get{		return m_Allerted;			}
			set{		m_Allerted = value;}
		}
	}
}
