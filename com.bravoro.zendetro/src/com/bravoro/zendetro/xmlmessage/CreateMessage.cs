/*
 * Mutable holder for the fields of an order-creation request, built on XMLMessage. The constructor
 * sets the inherited Code to CODE_XML_CREATE. The other fields keep their defaults (0, 0f, null;
 * Symbol is the empty string) until a caller sets them.
 */
using com.bravoro.zendetro.message;
namespace com.bravoro.zendetro.xmlmessage
{
	/**<summary>
	 CreateMessage wrapper.
	</summary>
	*/
	public class CreateMessage:XMLMessage
	{
		/// <summary>
		/// BstrMarket is the only property here that is not virtual, so a subclass cannot override
		/// it.
		/// </summary>
		private string m_bstrMarket;
		public string BstrMarket
		{
			get
			{
				return m_bstrMarket;
			}
			
			set
			{
				m_bstrMarket = value;
			}
			
		}
		/// <summary>
		/// Symbol starts as an empty string, while the other string fields start as null.
		/// </summary>
		private string m_strSymbol = "";
		private int m_iDialogId;
		private string m_OrderId;
		private int m_iOperationType;
		private int m_iOrderType;
		private float m_fAmount;
		private float m_fPrice;
		private string m_openOrderId;
		public virtual int DialogId
		{
			get
			{
				return m_iDialogId;
			}
			
			set
			{
				m_iDialogId = value;
			}
			
		}
		public virtual string OrderId
		{
			get
			{
				return m_OrderId;
			}
			
			set
			{
				m_OrderId = value;
			}
			
		}
		public virtual string Symbol
		{
			get
			{
				return m_strSymbol;
			}
			
			set
			{
				m_strSymbol = value;
			}
			
		}
		public virtual int OperationType
		{
			get
			{
				return m_iOperationType;
			}
			
			set
			{
				m_iOperationType = value;
			}
			
		}
		public virtual int OrderType
		{
			get
			{
				return m_iOrderType;
			}
			
			set
			{
				m_iOrderType = value;
			}
			
		}
		public virtual float Amount
		{
			get
			{
				return m_fAmount;
			}
			
			set
			{
				m_fAmount = value;
			}
			
		}
		public virtual float Price
		{
			get
			{
				return m_fPrice;
			}
			
			set
			{
				m_fPrice = value;
			}
			
		}
		public virtual string OpenOrderId
		{
			get
			{
				return m_openOrderId;
			}
			
			set
			{
				m_openOrderId = value;
			}
			
		}
		
		/// <summary>
		/// Setting the create code is the only work done here, so every other field must be filled
		/// in afterwards.
		/// </summary>
		public CreateMessage()
		{
			base.Code = CODE_XML_CREATE;
		}
	}
}
