/*
 * OrderHistoryMessage is a plain data carrier for one order's fields, with each value read and
 * written through a matching property and no validation in any setter. Its constructor sets the
 * message code. String fields start as empty strings, so they are not null unless a caller assigns
 * null.
 */
using System;

namespace com.bravoro.zendetro.message {
	/// <summary>
	/// Cообщение со списком заявок, в конторые могут входить заявки для разных инструментов
	/// </summary>
	public class OrderHistoryMessage : Message {
		/// <summary>
		/// String fields default to empty strings, while numeric and date fields keep their type
		/// defaults (0 and DateTime.MinValue) until set.
		/// </summary>
		private string account = "";
		private int buySell;
		private int capacity;
		private DateTime date;
		private float discPrice;
		private int displayQuantity;
		/// <summary>
		/// Named with a leading underscore because event is a C# keyword; exposed as Event.
		/// </summary>
		private string _event = "";
		private string message = "";
		private string orderNumber = "";
		private int orderType;
		private string prefMMID = "";
		private float price;
		private float quantity;
		private string route = "";
		private string remoteId = "";
		private float stopLimit;
		private string symbol = "";
		private DateTime time;
		private DateTime utcDateTime;
		private int timeInForce;
		private string traderId = "";
		private string token = "";
		private int volumeType;


		/// <summary>
		/// Конструктор. По умолчанию код сообщения равен 106 - сообщение со списком заявок, в конторые могут входить заявки для разных инструментов
		/// </summary>
		public OrderHistoryMessage()
		{
			// Assigned to the inherited Code property, which identifies the message kind; a caller
			// may assign another code after construction.
			Code = 106;
		}

		public string Account
		{
			get
			{
				return this.account;
			}

			set
			{
				this.account = value;
			}
		}

		/// <summary>
		/// BuySell, OrderType, TimeInForce, Capacity and VolumeType are plain integers; the setters
		/// accept any value, and this class does not interpret them.
		/// </summary>
		public int BuySell
		{
			get
			{
				return this.buySell;
			}

			set
			{
				this.buySell = value;
			}
		}

		public int Capacity
		{
			get
			{
				return this.capacity;
			}

			set
			{
				this.capacity = value;
			}
		}

		/// <summary>
		/// Date, Time and UTCDateTime are stored independently, and no property derives one from
		/// another.
		/// </summary>
		public DateTime Date
		{
			get
			{
				return this.date;
			}

			set
			{
				this.date = value;
			}
		}

		public float DiscPrice
		{
			get
			{
				return this.discPrice;
			}

			set
			{
				this.discPrice = value;
			}
		}

		public int DisplayQuantity
		{
			get
			{
				return this.displayQuantity;
			}

			set
			{
				this.displayQuantity = value;
			}
		}

		public string Event
		{
			get
			{
				return this._event;
			}

			set
			{
				this._event = value;
			}
		}

		public string Message
		{
			get
			{
				return this.message;
			}

			set
			{
				this.message = value;
			}
		}

		public string OrderNumber
		{
			get
			{
				return this.orderNumber;
			}

			set
			{
				this.orderNumber = value;
			}
		}

		public int OrderType
		{
			get
			{
				return this.orderType;
			}

			set
			{
				this.orderType = value;
			}
		}

		public string PrefMMID
		{
			get
			{
				return this.prefMMID;
			}

			set
			{
				this.prefMMID = value;
			}
		}

		/// <summary>
		/// Price, Quantity, DiscPrice and StopLimit are float, so their values carry
		/// single-precision rounding.
		/// </summary>
		public float Price
		{
			get
			{
				return this.price;
			}

			set
			{
				this.price = value;
			}
		}

		public float Quantity
		{
			get
			{
				return this.quantity;
			}

			set
			{
				this.quantity = value;
			}
		}

		public string Route
		{
			get
			{
				return this.route;
			}

			set
			{
				this.route = value;
			}
		}

		public string RemoteId
		{
			get
			{
				return this.remoteId;
			}

			set
			{
				this.remoteId = value;
			}
		}

		public float StopLimit
		{
			get
			{
				return this.stopLimit;
			}

			set
			{
				this.stopLimit = value;
			}
		}

		public string Symbol
		{
			get
			{
				return this.symbol;
			}

			set
			{
				this.symbol = value;
			}
		}

		public DateTime Time
		{
			get
			{
				return this.time;
			}

			set
			{
				this.time = value;
			}
		}

		public DateTime UTCDateTime
		{
			get
			{
				return this.utcDateTime;
			}

			set
			{
				this.utcDateTime = value;
			}
		}

		public int TimeInForce
		{
			get
			{
				return this.timeInForce;
			}

			set
			{
				this.timeInForce = value;
			}
		}

		public string TraderId
		{
			get
			{
				return this.traderId;
			}

			set
			{
				this.traderId = value;
			}
		}

		public string Token
		{
			get
			{
				return this.token;
			}

			set
			{
				this.token = value;
			}
		}

		public int VolumeType
		{
			get
			{
				return this.volumeType;
			}

			set
			{
				this.volumeType = value;
			}
		}


		/// <summary>
		/// Calls only the base implementation, so this override copies none of the fields declared
		/// in this class to msg; only what the base copies is transferred.
		/// </summary>
		public override void CopyMessageTo(Message msg) {
			base.CopyMessageTo(msg);
		}
	}
}
