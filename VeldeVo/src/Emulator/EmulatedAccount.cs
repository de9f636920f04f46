/*
 * Holds one emulated trading account and moves its settings between the account and lists of
 * DynProperty items for a property editor. The constructor applies the default list through
 * callBack and then registers the account with its owner under the login. callBack is the only way
 * settings come in: it finds each property by its display name in propertyNames, and while the
 * owner is connected it logs any balance change to the owner's balance history. Properties builds
 * the outgoing list from current values, DefaultProperties from fixed defaults. CashBalanceMsg
 * packs the balance into a status message whose leverage and levels are fixed.
 */
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using System;
using System.Collections;

namespace VeldeVo.Emulator.Accounts
{
	internal class Account : ICaller
	{
		private string login;
		private string pin;
		private string password = "";
		private byte role;
		/// <summary>
		/// The deposit last entered through the properties. balance and equity move away from it
		/// through setCash and setLive.
		/// </summary>
		private double settingsBalance;
		private double balance;
		private double equity;
		private double marginSize;
		private double commission;
		private bool commissionByLot;
		private int maxLossLevel;
		private VeldeVo.Emulator.TradeServerEmulator owner;
		internal string Login {get {return login;}}
		/// <summary>
		/// Login and pin joined by a colon: login "demo" with pin "0" gives "demo:0".
		/// </summary>
		internal string Key {get {return login + ":" + pin;}}
		internal string Pin {get {return this.pin;}}
		internal string Password {get {return this.password;} set {this.password = value;}}
		internal byte Role {get {return role;}}
		internal double SettingsBalance {get {return this.settingsBalance;} set {this.settingsBalance = value;}}
		internal double Balance {get {return this.balance;} set {this.balance = value;}}
		internal double Equity {get {return this.equity;} set {this.equity = value;}}
		internal double MarginSize {get {return this.marginSize;} set {this.marginSize = value;}}
		internal double Commission {get {return this.commission;} set {this.commission = value;}}
		internal bool CommissionByLot {get {return commissionByLot;} set {this.commissionByLot = value;}}
		internal int MaxLossLevel {get {return maxLossLevel;} set {this.maxLossLevel = value;}}
		/// <summary>
		/// An account created from a login alone gets pin "0" and role 0.
		/// </summary>
		internal Account(string login, VeldeVo.Emulator.TradeServerEmulator owner) : this(login, "0", (byte)0, owner) {}
		internal Account(string login, string pin, byte role, VeldeVo.Emulator.TradeServerEmulator owner)
		{
			// Set before callBack runs. The default "Commission by" value, false, also leaves it
			// true.
			this.commissionByLot = true;
			this.login = login;
			this.pin = pin;
			this.role = role;
			this.owner = owner;

			// balance and equity start at 0, so the default 10000 gives a delta of 10000 and both
			// become 10000. If the owner is connected, the deposit is logged.
			callBack(DefaultProperties);

			// Registration comes last, after the defaults have been applied.
			owner.GetUsers()[login] = this;
		}
		internal AccountStatusMessage CashBalanceMsg
		{
			get
			{
				AccountStatusMessage accountStatusMessage = new AccountStatusMessage();

				accountStatusMessage.BstrAccount=pin;
				accountStatusMessage.BstrCustomer=login;
				accountStatusMessage.Login=login;
				// The balance is narrowed to float for the message.
				accountStatusMessage.Balance = (float)this.balance;
				accountStatusMessage.BaseCurrency = "USD";
				accountStatusMessage.Leverage=100;
				// Commission id, leverage and the three levels are constants here and do not
				// follow Commission or MaxLossLevel.
				accountStatusMessage.CommisionId=1;
				accountStatusMessage.MarginLevel=100;
				accountStatusMessage.TradingLevel=80;
				accountStatusMessage.WarningLevel=90;
				
				return accountStatusMessage;
			}
		}
		public System.Collections.ArrayList Properties
		{
			get
			{
				System.Collections.ArrayList myList=new System.Collections.ArrayList();

				// Entries are found by index into propertyNames. Index 1 (margin size) is not
				// offered, so marginSize changes only when a caller passes that property in
				// itself.
				DynProperty dp = new DynProperty(propertyNames[0], this.balance, DynProperty.DOUBLE, "appearance");
				dp.Increment = 1;
				dp.DecimalPlaces = 2;
				myList.Add(dp);

				dp = new DynProperty(propertyNames[2], this.commission, DynProperty.DOUBLE, "appearance");
				dp.SortIndex=4;
				dp.Increment = 1;
				dp.DecimalPlaces = 2;
				myList.Add(dp);

				// The value offered is !commissionByLot, and callBack negates it again, so a round
				// trip keeps the flag.
				dp = new DynProperty(propertyNames[3], !this.commissionByLot, DynProperty.RADIO_BUTTON, "appearance", new object[] {"Lot", "Deal"});
				dp.SortIndex=3;
				myList.Add(dp);

				dp = new DynProperty(propertyNames[4], this.maxLossLevel, DynProperty.INTEGER, "appearance");
				dp.Minimal = 0;
				dp.Maximal = 100;
				myList.Add(dp);

				// The password travels under the plain key "password" in the "hidden" category.
				// DefaultProperties has no such entry, so a new account keeps an empty password.
				myList.Add(new DynProperty("password", this.password, DynProperty.STRING, "hidden"));

				return myList;
			}
		}
		internal static ArrayList DefaultProperties
		{
			get
			{
				System.Collections.ArrayList myList=new System.Collections.ArrayList();

				DynProperty dp = new DynProperty(propertyNames[0], 10000.0d, DynProperty.DOUBLE, "appearance");
				dp.Increment = 1;
				dp.DecimalPlaces = 2;
				myList.Add(dp);

				dp = new DynProperty(propertyNames[2], 1.25d, DynProperty.DOUBLE, "appearance");
				dp.SortIndex=4;
				dp.Increment = 1;
				dp.DecimalPlaces = 2;
				myList.Add(dp);

				dp = new DynProperty(propertyNames[3], false, DynProperty.RADIO_BUTTON, "appearance", new object[] {"Lot", "Deal"});
				dp.SortIndex=3;
				myList.Add(dp);

				dp = new DynProperty(propertyNames[4], 3, DynProperty.INTEGER, "appearance");
				dp.Minimal = 0;
				dp.Maximal = 100;
				myList.Add(dp);

				return myList;
			}
		}
		internal static ArrayList GetDefaultProperties() {return DefaultProperties;}
		internal string getLogin() {return login;}
		internal string getUserName() {return login;}
		internal double getCash() {return balance;}
		internal void setCash(double value) {balance = value;}
		internal double getLive() {return equity;}
		internal void setLive(double value) {equity = value;}
		internal double getDeposit() {return settingsBalance;}
		internal int getMaximumLossLevel() {return maxLossLevel;}
		/// <summary>
		/// The inverse of CommissionByLot.
		/// </summary>
		internal bool isFixedCommission() {return !commissionByLot;}
		internal double getCommission() {return commission;}
		public void callBack(ArrayList props)
		{
			DynProperty dp = DynProperty.getPropertyByName(props, propertyNames[0]);

			if(dp != null)
			{
				// The cast unboxes, so the property must hold a boxed double; an int there throws
				// InvalidCastException.
				this.settingsBalance = (double)dp.Value;
				// Example: balance 10000 and a new setting of 12000 give delta 2000. Balance and
				// equity both rise by 2000, so any gap between them is kept.
				double delta = this.settingsBalance - this.balance;
				// When the setting equals the balance, equity is reset to it, which drops any gap
				// between equity and balance.
				if(delta != 0.0d)
				{
					// The log entry gets the balance from before the change, since the += comes
					// after it.
					if(owner.Connected)
						owner.Balance.AccumulateIn(this.login, "Money was "+ (delta > 0 ? "added to" : "removed from") +" balance", delta, this.balance);
					
					this.balance += delta;
					this.equity+= delta;
				}
				else
					this.equity = this.balance = this.settingsBalance;
			}


			dp = DynProperty.getPropertyByName(props, propertyNames[1]);

			if(dp != null)
				this.marginSize =  Convert.ToDouble( dp.Value ) / 100;

			dp = DynProperty.getPropertyByName(props, propertyNames[2]);

			if(dp != null)
				this.commission =  (double)dp.Value;

			dp = DynProperty.getPropertyByName(props, propertyNames[3]);

			// The property holds the inverse of the flag, as Properties writes it.
			if(dp != null)
				this.commissionByLot = !(bool)dp.Value;

			dp = DynProperty.getPropertyByName(props, propertyNames[4]);

			// Unboxed directly, so the value must be a boxed int.
			if(dp != null)
				this.maxLossLevel = (int)dp.Value;

			dp = DynProperty.getPropertyByName(props, "password");

			if(dp != null)
				this.password = (string)dp.Value;
		}
		//--------------------------------------------------------------
		private static string[] propertyNames = new string[]{"Balance, USD", "Margin size, %", "Brokerage commission, USD", "Commission by", "Maximum loss level, %"};
	}
}
