/*
 * Message with Code 17 describing one position: id, account, symbol and route, quantities and
 * pending shares, open and close order ids with prices and times, stop-loss and take-profit ids
 * and limits, swaps, commission, realised result, and expiry, strike and put/call values. It is a
 * plain field holder: properties read and write their fields directly, and the class declares no
 * CopyMessageTo override.
 */
namespace com.bravoro.zendetro.message
{

    using System;

    public class PositionMessage : Message
    {
        /// <summary>
        /// The expiry date is held as three separate ints, each 0 until set, and nothing checks
        /// that they form a real date, so ExpMonth 13 is accepted.
        /// </summary>
        public int ExpDay
        {
            get
            {
                return expDay;
            }
            set
            {
                this.expDay = value;
            }
        }
        public int ExpYear
        {
            get
            {
                return expYear;
            }
            set
            {
                this.expYear = value;
            }
        }
        public int ExpMonth
        {
            get
            {
                return expMonth;
            }
            set
            {
                this.expMonth = value;
            }
        }
        /// <summary>
        /// Stored as float, which keeps about seven significant digits, so a strike like 12345.678
        /// is held only approximately; the other float prices and amounts here share this limit.
        /// </summary>
        public float StrikePrice
        {
            get
            {
                return strikePrice;
            }
            set
            {
                this.strikePrice = value;
            }
        }
        /// <summary>
        /// A plain int with no range check; any value passed in is stored.
        /// </summary>
        public int PutCall
        {
            get
            {
                return putCall;
            }
            set
            {
                this.putCall = value;
            }
        }
        /// <summary>
        /// Backed by the id field, which starts as an empty string rather than null.
        /// </summary>
        public string PositionId
        {
            get
            {
                return id;
            }
            set
            {
                this.id = value;
            }
        }
        /// <summary>
        /// Account and Symbol are null until assigned.
        /// </summary>
        public string Account
        {
            get
            {
                return account;
            }
            set
            {
                this.account = value;
            }
        }
        /// <summary>
        /// CloseableShares, and Amount below, are floats while PendingBuyShares and
        /// PendingSellShares are ints, so only the float ones can hold fractional quantities.
        /// </summary>
        public float CloseableShares
        {
            get
            {
                return closeableShares;
            }
            set
            {
                this.closeableShares = value;
            }
        }
        /// <summary>
        /// MMRPct and MMRUsed are two independent floats; neither is computed from the other here.
        /// </summary>
        public float MMRPct
        {
            get
            {
                return mmrPct;
            }
            set
            {
                this.mmrPct = value;
            }
        }
        public float MMRUsed
        {
            get
            {
                return mmrUsed;
            }
            set
            {
                this.mmrUsed = value;
            }
        }
        /// <summary>
        /// OvernightPosition is an int and OvernightPrice a float; they are separate fields and
        /// neither is derived from the other.
        /// </summary>
        public int OvernightPosition
        {
            get
            {
                return overnightPosition;
            }
            set
            {
                this.overnightPosition = value;
            }
        }
        public float OvernightPrice
        {
            get
            {
                return overnightPrice;
            }
            set
            {
                this.overnightPrice = value;
            }
        }
        public int PendingBuyShares
        {
            get
            {
                return pendingBuyShares;
            }
            set
            {
                this.pendingBuyShares = value;
            }
        }
        public int PendingSellShares
        {
            get
            {
                return pendingSellShares;
            }
            set
            {
                this.pendingSellShares = value;
            }
        }
        /// <summary>
        /// Stored as given; this class does not compute it from open and close prices.
        /// </summary>
        public float RealisedPNL
        {
            get
            {
                return realisedPNL;
            }
            set
            {
                this.realisedPNL = value;
            }
        }
        public string Symbol
        {
            get
            {
                return symbol;
            }
            set
            {
                this.symbol = value;
            }
        }

        /// <summary>
        /// Route and OrderGroupId are public fields, not properties, so unlike the virtual
        /// properties below a subclass cannot override them; Route is null and OrderGroupId 0 until
        /// set.
        /// </summary>
        public string Route;
        private string account;
        private float closeableShares;
        private int expDay;
        private int expYear;
        private int expMonth;
        private float strikePrice;
        private int putCall;
        private float mmrPct;
        private float mmrUsed;
        private int overnightPosition;
        private float overnightPrice;
        private int pendingBuyShares;
        private int pendingSellShares;
        private float realisedPNL;
        private string symbol;

        private String id = "";
        /// <summary>
        /// Both order ids start as "-1", not null or empty, so they read as "-1" until assigned.
        /// </summary>
        private String stopLossOrderId = "-1";
        private String takeProfitOrderId = "-1";

        public int OrderGroupId;

        private int operationType;
        private float amount;
        private string comment;

        private String openOrderId;
        private float openPrice;
        /// <summary>
        /// OpenTime and CloseTime hold DateTime.MinValue until set; the constructor does not stamp
        /// them.
        /// </summary>
        private DateTime openTime;

        private String closeOrderId;
        private float closePrice;
        private DateTime closeTime;

        private float stopLossLimit;
        private float takeProfitLimit;
        private float swaps;
        private float commission;

        /// <summary>
        /// Sets only the message code; every other field keeps its initializer or default value.
        /// </summary>
        public PositionMessage()
        {
            Code = 17;
        }

        /// <summary>
        /// OperationType is not virtual, while Amount and the properties after it are, so
        /// subclasses can override only the latter.
        /// </summary>
        public int OperationType
        {
            set
            {
                operationType = value;
            }
            get
            {
                return operationType;
            }

        }

        public virtual float Amount
        {
            set
            {
                amount = value;
            }
            get
            {
                return amount;
            }

        }

        /// <summary>
        /// OpenOrderId and CloseOrderId are null until set, unlike the stop-loss and take-profit
        /// ids.
        /// </summary>
        public virtual String OpenOrderId
        {
            set
            {
                openOrderId = value;
            }
            get
            {
                return openOrderId;
            }

        }

        public virtual float OpenPrice
        {
            set
            {
                openPrice = value;
            }
            get
            {
                return openPrice;
            }

        }

        public virtual DateTime OpenTime
        {
            set
            {
                openTime = value;
            }
            get
            {
                return openTime;
            }

        }

        public virtual String CloseOrderId
        {
            set
            {
                closeOrderId = value;
            }
            get
            {
                return closeOrderId;
            }

        }

        public virtual float ClosePrice
        {
            set
            {
                closePrice = value;
            }
            get
            {
                return closePrice;
            }

        }

        public virtual DateTime CloseTime
        {
            set
            {
                closeTime = value;
            }
            get
            {
                return closeTime;
            }

        }

        public virtual String StopLossOrderId
        {
            set
            {
                stopLossOrderId = value;
            }
            get
            {
                return stopLossOrderId;
            }
        }

        public virtual float StopLossLimit
        {
            set
            {
                stopLossLimit = value;
            }
            get
            {
                return stopLossLimit;
            }

        }

        public virtual String TakeProfitOrderId
        {
            set
            {
                takeProfitOrderId = value;
            }
            get
            {
                return takeProfitOrderId;
            }
        }

        public virtual float TakeProfitLimit
        {
            set
            {
                takeProfitLimit = value;
            }
            get
            {
                return takeProfitLimit;
            }

        }

        public virtual float Swaps
        {
            set
            {
                swaps = value;
            }
            get
            {
                return swaps;
            }

        }

        public virtual float Commission
        {
            set
            {
                commission = value;
            }
            get
            {
                return commission;
            }

        }

        /// <summary>
        /// Null until set.
        /// </summary>
        public virtual String Comment
        {
            set
            {
                comment = value;
            }
            get
            {
                return comment;
            }

        }
    }
}
