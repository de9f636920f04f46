using System;

namespace com.bravoro.zendetro.message
{
    /// <summary>
    /// Broker-neutral account snapshot. The derived broker messages extend CopyMessageTo and
    /// FullAccString.
    /// </summary>
    public class AccountStatusMessage : Message
    {
        #region Constructors and introductories
        /// <summary>
        /// ctor default
        /// </summary>
        public AccountStatusMessage()
        {
            // Code 44 is shared by all the derived account messages, since their constructors do
            // not change it.
            Code = 44;
        }
        #endregion
        #region Private fields
        
        protected string FBstrAccount;
        protected string FBaseCurrency;
        protected string FBstrCustomer;
        private int fLevel = 5;
        private float FCurrencyMinChange = 0.01f;
        private string fCrossSymbolFirst = "";
        

        private float fBalance;
        private float fBlockedSum;
        private int fTradingLevel;
        private int fWarningLevel;
        private int fMarginLevel;
        private int fCommisionId;
        private string pin;
        private string login;
        private string FGroupName = "";
        private byte fStatus = 1;
        private byte FRole;
        #endregion

        #region Account requesting Fields        
        /// <summary>
        /// routing platform unique id
        /// </summary>
        public String BstrAccount
        {
            get { return FBstrAccount; }
            set { FBstrAccount = value; }
        }

        public String BaseCurrency
        {
            get { return FBaseCurrency; }
            set { FBaseCurrency = value; }
        }

        /// <summary>
        /// Routing platform unique id
        /// </summary>
        public String BstrCustomer
        {
            get { return FBstrCustomer; }
            set { FBstrCustomer = value; }
        }

        /// <summary>
        /// Leverage is the inverse of margin requirement;
        /// for instance, a 2% margin requirement is really a 50:1 leverage
        /// </summary>
        private int ffLeverage = 1;
        public int Leverage
        {
            get { return ffLeverage; }
            set { ffLeverage = value; }
        }

        /// <summary>
        /// Balance - current cash only on this account
        /// </summary>
        public virtual float Balance
        {
            get { return fBalance; }
            set { fBalance = value; }
        }

        /// <summary>
        /// forex account currency symbol
        /// </summary>
        public virtual string CrossSymbol
        {
            get { return fCrossSymbolFirst; }
            set { fCrossSymbolFirst = value; }
        }

        /// <summary>
        /// All used for margins PL
        /// </summary>
        public virtual float BlockedSum
        {
            get { return fBlockedSum; }
            set { fBlockedSum = value; }
        }

        /// <summary>
        /// fX account currency minimum change 
        /// </summary>
        public float CurrencyMinChange
        {
            get { return FCurrencyMinChange; }
            set { FCurrencyMinChange = value; }
        }

        public virtual int MarginLevel
        {
            get { return fMarginLevel; }
            set { fMarginLevel = value; }
        }
        
        /// <summary>
        /// Margin call 
        /// </summary>
        public virtual int WarningLevel
        {
            get { return fWarningLevel; }
            set { fWarningLevel = value; }
        }

        /// <summary>
        /// Stop out
        /// </summary>
        public virtual int TradingLevel
        {
            get { return fTradingLevel; }
            set { fTradingLevel = value; }
        }

        /// <summary>
        /// ByTrades or ByAccount or ForexScalp
        /// </summary>
        public virtual int CommisionId
        {
            get { return fCommisionId; }
            set { fCommisionId = value; }
        }

        /// <summary>
        /// client can have 3 positions fxt override all and overcut fx account if set
        /// cross with smart cross 0-none, 1 fx part (use forex account), 2 treated as fx account
        /// </summary>
        public byte CrossType;
      
        #endregion
        /// <summary>
        /// Copies this message into msg param
        /// </summary>
        /// <param name="msg">copy into this message </param>
        /// <remarks>This method does not checks the validity of the message code </remarks>
        public override void CopyMessageTo(Message msg)
        {
            // Pin, Login, ClientType, Status, GroupName, Role and GroupId are not copied, so the
            // target keeps its own values for them.
            AccountStatusMessage m = (AccountStatusMessage)msg;
            base.CopyMessageTo(msg);
            m.FBstrAccount = BstrAccount;
            m.FBstrCustomer = this.BstrCustomer;
            m.FBaseCurrency = this.BaseCurrency;
            m.fBalance = this.Balance;            
            m.Leverage = this.Leverage;            
            m.BlockedSum = this.BlockedSum;
            m.CommisionId = this.CommisionId;
            m.CrossSymbol = this.CrossSymbol;
            m.CrossType = this.CrossType;
            m.CurrencyMinChange = this.CurrencyMinChange;
            m.MarginLevel = this.MarginLevel;
            m.WarningLevel = this.WarningLevel;
            m.TradingLevel = this.TradingLevel;
        }

        /// <summary>
        /// full bstrCustomer:bstrAccount 
        /// </summary>
        public virtual string FullAccString
        {
            get
            {
                string s = "";
                if (FBstrCustomer != null && FBstrCustomer != "")
                {
                    s = s + FBstrCustomer + ":";
                }
                if (FBstrAccount != null && FBstrAccount != "")
                {
                    s = s + FBstrAccount;
                }
                return s;
            }
            set
            {
                string newValue = value;
                // Throws NullReferenceException on null. Only input with exactly one ':' is
                // applied; anything else is silently ignored. Commas are stripped from the
                // account, so "C1:12,345" gives account "12345".
                string[] items = newValue.Split(':');
                if (items.Length == 2)
                {
                    FBstrCustomer = items[0];
                    FBstrAccount = items[1].Replace(",", "");
                }
            }
        }

        public override string ToString()
        {
            return "::" + FBstrCustomer + ":" + FBstrAccount;
        }

        /// <summary>
        /// Falls back to the account id when no pin has been set.
        /// </summary>
        public string Pin
        {
            get {
                if (!string.IsNullOrEmpty(pin))
                {
                    return pin;
                }
                return this.BstrAccount; 
            }
            set { pin = value; }
        }
        public int ClientType
        {
            get { return fLevel; }
            set { fLevel = value; }
        }
        public byte Status
        {
            get { return fStatus; }
            set { fStatus = value; }
        }

        /// <summary>
        /// Falls back to FullAccString when no login has been set.
        /// </summary>
        public string Login
        {
            get {
                if (!string.IsNullOrEmpty(login))
                {
                    return login;
                }
                return FullAccString; }
            set { login = value; }
        }

        public string GroupName
        {
            get { return FGroupName; }
            set { FGroupName = value; }
        }
        public byte Role
        {
            get { return FRole; }
            set { FRole = value; }
        }
        /// <summary>
        /// -1 means no group has been assigned.
        /// </summary>
        private int FGroupId =-1;

        public int GroupId
        {
            get { return FGroupId; }
            set { FGroupId = value; }
        }

    }
}
