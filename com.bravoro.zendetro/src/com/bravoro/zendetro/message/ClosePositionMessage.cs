/*
 * Carries the details of a closed position under message code 18: the position, its symbol, the
 * opening and closing order ids, the close price and the close time. CopyMessageTo moves these
 * values onto another instance of the same type.
 */
using System;

using com.bravoro.zendetro;
using com.bravoro.zendetro.cache;

using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

namespace com.bravoro.zendetro.message
{
	/// <summary>
	/// Closing position info
	/// </summary>
	public class ClosePositionMessage : Message
	{
	    private Position position;
    
	    public Position Position {
	        get { return position; }
	        set { position = value; }
	    }
    
	    /// <summary>
	    /// Starts empty rather than null, as the close price starts at 0.
	    /// </summary>
	    private String symbol = "";
    
	    public String Symbol {
	        get { return symbol; }
	        set { symbol = value; }
	    }
    
	    private String openOrderId;
    
	    public virtual String OpenOrderId {
	        get { return openOrderId; }
	        set { openOrderId = value; }
	    }
    
	    private String closeOrderId;
    
	    public virtual String CloseOrderId {
	        get { return closeOrderId; }
	        set { closeOrderId = value; }
	    }
    
	    private float closePrice = 0;
    
	    public virtual float ClosePrice {
	        get { return closePrice; }
	        set { closePrice = value; }
	    }
    
	    private DateTime closeTime;
    
	    public virtual DateTime CloseTime {
	        get { return closeTime; }
	        set { closeTime = value; }
	    }

	    
		public ClosePositionMessage()
		{
			this.Code = 18;
		}
		/// <summary>
		/// The target must be a ClosePositionMessage, or the cast throws. Position is not among the
		/// copied fields, so the target keeps its own; the order ids, price, time and symbol
		/// overwrite the target's values.
		/// </summary>
		public override void CopyMessageTo (Message msg)
		{
			ClosePositionMessage cpmsg = (ClosePositionMessage) msg;
			cpmsg.openOrderId = openOrderId;
			cpmsg.closeOrderId = closeOrderId;
			cpmsg.closePrice = closePrice;
			cpmsg.closeTime = closeTime;
			cpmsg.Symbol = Symbol;
		}
	}
}
