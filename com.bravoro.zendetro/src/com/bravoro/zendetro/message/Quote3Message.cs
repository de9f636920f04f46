/*
 * Quote message for a single trade print: price, size, exchange, UTC time and a last-type value,
 * tagged with code 103 and type 4. The UTCTime, Price and Size setters also write the inherited
 * cTime, cBid, cAsk and cSize fields, so code reading the generic quote fields sees the trade
 * values.
 */
using System;
using com.bravoro.zendetro.cache;

namespace com.bravoro.zendetro.message
{
    [Serializable]
    public class Quote3Message : QuoteMessage
    {
		/// <summary>
		/// The quote service (and Type) this message carries; subscriptions are made per service.
		/// </summary>
		public const int Service = QUOTE_TRADES;

        private string crtUId = "";
        public string Route
        {
            get { return crtUId; }
            set { crtUId = value; }
        }
        private DateTime commTime;
        public DateTime UTCTime
        {
            get { return commTime; }
            set 
            { 
                commTime = value;
                cTime = value;//To be complibant with historyQuoteDownloader
            }
        }
        private string exchange;
        public string Exchange
        {
            get { return exchange; }
            set { exchange = value; }
        }
        private float price;
        public float Price
        {
            get { return price; }
            set 
            { 
                price = value;
                // Bid and ask both take the trade price, so the generic quote shows a zero spread.
                cBid = value;
                cAsk = value;
            }
        }
        private int size;
        public int Size
        {
            get { return size; }
            set 
            { 
                size = value;
                cSize = value;
            }
        }
        private int lType; // last type == regular, pre- or post-market
        public int LType
        {
            get { return lType; }
            set { lType = value; }
        }

        #region Constructors        
        public Quote3Message(){
            Code = 103;
            Type = 4;            
        }
        #endregion
        
        #region Copying
        public override void CopyMessageTo(Message msg)
        {
            Quote3Message that = (Quote3Message) msg;
            base.CopyMessageTo(msg);
            // Backing fields are copied directly, so these lines do not touch the inherited mirror
            // fields, and Route is not among them; new DateTime(Ticks) keeps the instant but
            // yields DateTimeKind.Unspecified.
            that.commTime = new DateTime(this.commTime.Ticks);
            that.exchange = this.exchange;
            that.price = this.price;
            that.size = this.size;
            that.lType = this.lType;
        }

        /// <summary>
        /// Returns a fresh Quote3Message filled by CopyMessageTo, so the clone keeps the runtime
        /// type.
        /// </summary>
        public override QuoteMessage GetClone()
        {
            Quote3Message q = new Quote3Message();
            CopyMessageTo(q);
            return q;
        }
        #endregion
    }    
}
