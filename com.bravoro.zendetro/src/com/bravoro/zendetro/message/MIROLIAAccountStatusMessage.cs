/*
 * Extends the account-status message with bank and branch identification, daily trade, share and
 * cancel counters, equity and excess amounts, permission flags and a routing id. Its main
 * behaviour is a four-part account string bank:branch:customer:account, produced and parsed by the
 * FullAccString override and printed by ToString. Because the base Login getter falls back to the
 * virtual FullAccString, an instance with no explicit login reports this four-part form as its
 * login. CopyMessageTo lays this class's fields over the base copy, and the code stays 44 from the
 * base constructor.
 */
using System;
using com.bravoro.zendetro.cache;

namespace com.bravoro.zendetro.message
{
    /// <summary>
    /// Also declared as IMBTAccount, so instances can be used through that interface as well as
    /// through Message.
    /// </summary>
    public class MIROLIAAccountStatusMessage : AccountStatusMessage, IMBTAccount
    {
        #region Constructors and introductories
        public MIROLIAAccountStatusMessage()
            : base()
        {            
        }
        #endregion

        #region Copying
        public override void CopyMessageTo(Message msg)
        {
            // msg must be a MIROLIAAccountStatusMessage or a subclass; otherwise the cast throws
            // InvalidCastException before anything is copied.
            MIROLIAAccountStatusMessage msg_ = (MIROLIAAccountStatusMessage)msg;
            // The base copy brings BstrCustomer and BstrAccount across, and Bank and Branch below
            // complete the four-part identity used by FullAccString.
            base.CopyMessageTo(msg_);
            msg_.fAcctType = this.fAcctType; 
            msg_.fBank = this.fBank; 
            msg_.fBranch = this.fBranch; 
            msg_.fCancelsToday = this.fCancelsToday; 
            msg_.fCredit = this.fCredit; 
            msg_.fCurrentEquity = this.fCurrentEquity; 
            msg_.fCurrentExcess = this.fCurrentExcess; 
            msg_.fDailyRealizedPL = this.fDailyRealizedPL; 
            msg_.fMMRMultiplier = this.fMMRMultiplier; 
            msg_.fMMRUsed = this.fMMRUsed; 
            msg_.fMorningCash = this.fMorningCash; 
            msg_.fMorningEquity = this.fMorningEquity; 
            msg_.fMorningExcess = this.fMorningExcess; 
            msg_.fOvernightExcess = this.fOvernightExcess; 
            msg_.fPermedForCADEquities = this.fPermedForCADEquities; 
            msg_.fPermedForEquities = this.fPermedForEquities; 
            msg_.fPermedForForex = this.fPermedForForex; 
            msg_.fPermedForFutures = this.fPermedForFutures; 
            msg_.fPermedForOptions = this.fPermedForOptions; 
            msg_.fRoutingID = this.fRoutingID; 
            msg_.fSemiDelimited = this.fSemiDelimited; 
            msg_.fSharesToday = this.fSharesToday; 
            msg_.fTradesToday = this.fTradesToday; 
        }

        /// <summary>
        /// Unlike FullAccString this always emits three colons, with null parts printed as empty
        /// text: Bank "B", Branch null, customer "C" and account "7" give "B::C:7", while
        /// FullAccString gives "B:C:7".
        /// </summary>
        public override string ToString()
        {
           return Bank + ":" + Branch + ":" + BstrCustomer + ":" + BstrAccount;
        }
        #endregion

        #region Properties

        private int fAcctType; 
        private string fBank; 
        private string fBranch; 
        private int fCancelsToday; 
        private double fCredit; 
        private double fCurrentEquity; 
        private double fCurrentExcess; 
        private double fDailyRealizedPL; 
        private double fMMRMultiplier; 
        private double fMMRUsed; 
        private double fMorningCash; 
        private double fMorningEquity; 
        private double fMorningExcess; 
        private double fOvernightExcess; 
        private bool fPermedForCADEquities; 
        private bool fPermedForEquities; 
        private bool fPermedForForex; 
        private bool fPermedForFutures; 
        private bool fPermedForOptions; 
        private string fRoutingID; 
        private string fSemiDelimited; 
        private int fSharesToday; 
        private int fTradesToday;

        public override string FullAccString
        {
            get
            {
                string s = "";
                // Each part is appended only when non-empty, so a missing part drops out with its
                // colon; with only customer "C" and account "7" set the result is "C:7", and with
                // nothing set it is "".
                if (fBank != null && fBank != "")
                {
                    s = s + fBank + ":";
                }
                if (fBranch != null && fBranch != "")
                {
                    s = s + fBranch + ":";
                }
                if (base.BstrCustomer != null && base.BstrCustomer != "")
                {
                    s = s + base.BstrCustomer + ":";
                }
                if (base.BstrAccount != null && base.BstrAccount != "")
                {
                    s = s + base.BstrAccount;
                }
                return s;
            }
            set
            {
                string newValue = value;
                // A null value throws NullReferenceException at Split; nothing is changed in that
                // case.
                string[] items = newValue.Split(':');
                // Exactly four parts replace bank, branch, customer and account; "B1:BR2:C3:1,234"
                // stores account "1234" because commas are removed from the last part only.
                if (items.Length == 4)
                {
                    fBank = items[0];
                    fBranch = items[1];
                    base.BstrCustomer = items[2];
                    base.BstrAccount = items[3].Replace(",", "");
                }
                else
                {
                    // Any other part count keeps only the first part as the account and leaves
                    // bank, branch and customer unchanged; "X:Y" stores account "X", and "" stores
                    // an empty account.
                    base.BstrAccount = items[0].Replace(",", "");
                }
            }
        }

        /// <summary>
        /// Read-only alias of BstrAccount; change it through BstrAccount or FullAccString.
        /// </summary>
        public string Account
        {
            get { return base.BstrAccount; }
        }
        /// <summary>
        /// Read-only alias of BstrCustomer; change it through BstrCustomer or FullAccString.
        /// </summary>
        public string Customer
        {
            get { return base.BstrCustomer; }
        }
        public int AcctType
        {
            get { return fAcctType; }
            set { fAcctType = value; }
        }
        public string Bank
        {
            get { return fBank; }
            set { fBank = value; }
        }
        public string Branch
        {
            get { return fBranch; }
            set { fBranch = value; }
        }
        public int CancelsToday
        {
            get { return fCancelsToday; }
            set { fCancelsToday = value; }
        }
        public double Credit
        {
            get { return fCredit; }
            set { fCredit = value; }
        }
        public double CurrentEquity
        {
            get { return fCurrentEquity; }
            set { fCurrentEquity = value; }
        }
        public double CurrentExcess
        {
            get { return fCurrentExcess; }
            set { fCurrentExcess = value; }
        }
        public double DailyRealizedPL
        {
            get { return fDailyRealizedPL; }
            set { fDailyRealizedPL = value; }
        }
        public double MMRMultiplier
        {
            get { return fMMRMultiplier; }
            set { fMMRMultiplier = value; }
        }
        public double MMRUsed
        {
            get { return fMMRUsed; }
            set { fMMRUsed = value; }
        }
        public double MorningCash
        {
            get { return fMorningCash; }
            set { fMorningCash = value; }
        }
        public double MorningEquity
        {
            get { return fMorningEquity; }
            set { fMorningEquity = value; }
        }
        public double MorningExcess
        {
            get { return fMorningExcess; }
            set { fMorningExcess = value; }
        }
        public double OvernightExcess
        {
            get { return fOvernightExcess; }
            set { fOvernightExcess = value; }
        }
        /// <summary>
        /// Permission flags are false on a new instance; nothing in this class checks them.
        /// </summary>
        public bool PermedForCADEquities
        {
            get { return fPermedForCADEquities; }
            set { fPermedForCADEquities = value; }
        }
        public bool PermedForEquities
        {
            get { return fPermedForEquities; }
            set { fPermedForEquities = value; }
        }
        public bool PermedForForex
        {
            get { return fPermedForForex; }
            set { fPermedForForex = value; }
        }
        public bool PermedForFutures
        {
            get { return fPermedForFutures; }
            set { fPermedForFutures = value; }
        }
        public bool PermedForOptions
        {
            get { return fPermedForOptions; }
            set { fPermedForOptions = value; }
        }
        public string RoutingID
        {
            get { return fRoutingID; }
            set { fRoutingID = value; }
        }
        /// <summary>
        /// Stored as given; this class never splits or parses it.
        /// </summary>
        public string SemiDelimited
        {
            get { return fSemiDelimited; }
            set { fSemiDelimited = value; }
        }
        public int SharesToday
        {
            get { return fSharesToday; }
            set { fSharesToday = value; }
        }
        public int TradesToday
        {
            get { return fTradesToday; }
            set { fTradesToday = value; }
        }
        #endregion
    }
}
