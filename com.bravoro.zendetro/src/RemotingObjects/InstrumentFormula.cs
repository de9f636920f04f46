/*
 * Describes one formula as a serializable value: name, comment, a hashcode used in its text form,
 * discount settings and a parameter list. Everything is fixed at construction except Discount,
 * which has a setter, and GetClone builds an equal copy through the same constructor.
 */
using System;

namespace RemotingObjects
{
	[Serializable]
	public class InstrumentFormula
	{
		private int m_Hashcode;
		/// <summary>
		/// These initial empty strings are always replaced by the constructor, so Comment and Name
		/// are null if null is passed in.
		/// </summary>
		private string m_Comment="";
		private string m_Name="";
		private decimal m_Discount;
		private string m_DiscountName;
		private decimal m_DiscountIncrement;
		private int m_DiscountDecimalPlaces;
		private decimal m_DiscountMinimum;
		private decimal m_DiscountMaximum;
		private string[] m_Parameters;

		public int Hashcode
		{
			get{		return m_Hashcode;			}
		}
		public string Comment
		{
			get{		return m_Comment;			}
		}
		public string Name
		{
			get{		return m_Name;			}
		}
		public decimal Discount
		{
			get{		return m_Discount;			}
			set{		m_Discount = value;}
		}
		public string DiscountName
		{
			get{		return m_DiscountName;			}
		}
		public decimal DiscountIncrement
		{
			get{		return m_DiscountIncrement;			}
		}
		public int DiscountDecimalPlaces
		{
			get{		return m_DiscountDecimalPlaces;			}
		}
		public decimal DiscountMinimum
		{
			get{		return m_DiscountMinimum;			}
		}
		public decimal DiscountMaximum
		{
			get{		return m_DiscountMaximum;			}
		}
		public string[] Parameters
		{
			get{		return m_Parameters;			}
		}

		public InstrumentFormula(string name,
								string comment,
								int hashCode,
								decimal discount,
								string discountName,
								decimal discountIncrement,
								int discountDecimalPlaces,
								decimal discountMinimum,
								decimal discountMaximum,
								string[] parameters)
		{
			m_Name = name;
			m_Comment = comment;
			m_Hashcode = hashCode;
			m_Discount = discount;
			m_DiscountName = discountName;
			m_DiscountIncrement = discountIncrement;
			m_DiscountDecimalPlaces = discountDecimalPlaces;
			m_DiscountMinimum =discountMinimum;
			m_DiscountMaximum =discountMaximum;
			// The parameters are copied into a new array so later edits to the caller's array do
			// not reach this instance; a null parameters argument throws here.
			m_Parameters = new string[parameters.Length];
			parameters.CopyTo(m_Parameters,0);
		}
		public InstrumentFormula GetClone()
		{
			// Passing Parameters hands this instance's array to the constructor, which copies it
			// again, so the clone owns a separate array.
			return new InstrumentFormula(m_Name,m_Comment,m_Hashcode,m_Discount,m_DiscountName,m_DiscountIncrement,m_DiscountDecimalPlaces,m_DiscountMinimum,m_DiscountMaximum,Parameters);
		}
		public override string ToString()
		{
			// Text form is the hashcode, "@", then the comment; for example hashcode 42 and
			// comment "avg" give "42@avg".
			return m_Hashcode.ToString()+"@"+m_Comment;
		}

	}
}
