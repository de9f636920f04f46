/*
 * Level-2 quote message that adds size, side, volume, market type, price, time, a closed flag,
 * MMID, source and route to QuoteMessage. CopyMessageTo copies its fields onto another
 * Quote2Message after the base copy, and GetClone uses it to fill a new instance.
 */
using System;
namespace com.bravoro.zendetro.message
{
	[Serializable]
	public class Quote2Message : QuoteMessage
	{
		/// <summary>
		/// The quote service (and Type) this message carries; subscriptions are made per service.
		/// </summary>
		public const int Service = QUOTE_LEVEL2;

        /// <summary>
        /// The three level-2 kinds: by price, by regular order and by special order.
        /// </summary>
        public const int LEVEL2_BYPRICE = 1;
        public const int LEVEL2_BYORDER_REGULAR = 2;
        public const int LEVEL2_BYORDER_SPECIAL = 3;

        /// <summary>
        /// Each _START value is the negative of its matching kind constant.
        /// </summary>
        public const int LEVEL2_BYPRICE_START = -1;
        public const int LEVEL2_BYORDER_REGULAR_START = -2;
        public const int LEVEL2_BYORDER_SPECIAL_START = -3;

        public int size;
        public int Side;
        public int Volume;
        public int MarketType;
        public float Price;
        public DateTime Time;
        public bool Closed;
        public string MMID;
        public string Source;
        private string route = "";

        /// <summary>
        /// Every new instance gets Code 102, Type 2 and MarketType 0.
        /// </summary>
        public Quote2Message()
		{
            Code = 102;
            Type = 2;
            MarketType = 0;
		}

		#region Properties:
        virtual public string Route
		{
			get
			{
                return route;
			}
			set
			{
                route = value;
			}
		}

        public int Size
        {
            get { return size; }
            set { size = value; }
        }

		#endregion

        public override void CopyMessageTo(Message msg)
        {
            // The cast throws InvalidCastException when msg is not a Quote2Message.
            Quote2Message msg2 = (Quote2Message)msg;
            base.CopyMessageTo(msg);
            msg2.Size = size;
            msg2.Side = Side;
            msg2.Volume = Volume;
            msg2.MarketType = MarketType;
            msg2.Price = Price;
            // Rebuilding from Ticks gives the copy DateTimeKind.Unspecified, whatever the source's
            // kind.
            msg2.Time = new DateTime(Time.Ticks);
            msg2.Closed = Closed;
            msg2.MMID = MMID;
            msg2.Source = Source;
            msg2.Symbol = Symbol;
        }
        /// <summary>
        /// Returns a separate instance, so changes to the clone do not affect this message.
        /// </summary>
        public override QuoteMessage GetClone()
        {
            Quote2Message msg = new Quote2Message();
            CopyMessageTo(msg);
            return msg;
        }
	}
}
