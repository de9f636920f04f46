using System;
using System.Collections;
using com.bravoro.zendetro.cash.indicators;
namespace com.bravoro.zendetro.cash.alerts
{
	/// <summary>
	/// An alert is the core class for all type of alerts.
	/// It will indicates the CASH system do somthing when specified event ocurrs.
	/// </summary>
	public class Alert : com.bravoro.zendetro.cash.indicators.IIndicator
	{
		/// <summary>
		/// Set the check mode as real time
		/// </summary>
		public const int CHECK_MODE_REALTIME = 0;

		/// <summary>
		/// Set the check mode as close bar
		/// </summary>
		public const int CHECK_MODE_CLOSEBAR = 1;

		//Store the conditions of alerts
		ArrayList oConds = new ArrayList();

		//Flag of triggered by some event
		bool mTriggered = false;

		OnAlertDelegate mDelegate;

		//Check mode
		int mCheckMode = CHECK_MODE_REALTIME;

		//reference to DataCache
		BaseDataCache mCache;

		//Flag of show popup message
		bool mShowPopupMsg = true;

		//Flag of play sound
		bool mPlaySound = false;

		//Flag of send email
		bool mSendEmail = false;

		//sound file name to be played
		string mSoundFileName = "";

		//Email address
		string mEmailAddress = "";

		//Email Subject
		string mEmailSubject = "";

		//EMail text
		string mEmailText = "";

		//comment
		string mComment = "";

		//exception indicator delegate

		ExceptionDelegate mExceptionDelegate;

		//store the universal symbol
		string mSymbol;

		//store the universal history type
		int mHistoryType;

		//store the universal period
		int mPeriod;

		//store the parent cashitem
		CashItem mCashItem;

		string mName = "";

		/// <summary>
		/// noop construction
		/// </summary>
		public Alert()
		{
		}

		/// <summary>
		/// Add a condition to this alert object.
		/// </summary>
		/// <param name="cond">The condition wanted to be added.</param>
		public AlertCondition AddCondition(AlertCondition cond)
		{
			// A duplicate condition is ignored and null is returned. Otherwise the condition's
			// indicators take this alert's parent, symbol, period and history type.
			if(!oConds.Contains(cond))
			{
				oConds.Add(cond);
				//synchronize the indicator properties.
				cond.Ind1.Parent = this.Parent;
				cond.Ind1.Symbol = this.Symbol;
				cond.Ind1.Period = this.Period;
				cond.Ind1.HistoryType = this.HistoryType;

				cond.Ind2.Parent = this.Parent;
				cond.Ind2.Symbol = this.Symbol;
				cond.Ind2.Period = this.Period;
				cond.Ind2.HistoryType = this.HistoryType;

				cond.Parent = this;
				// The condition number is its list position. Removing an earlier condition does
				// not renumber the ones after it.
				cond.CondNumber = IndexOf(cond);
				return cond;
			}
			return null;
		}

		/// <summary>
		/// Get the index of the condition.
		/// </summary>
		public int IndexOf(AlertCondition cond)
		{
			return oConds.IndexOf(cond);
		}

		/// <summary>
		/// Get the number of conditions.
		/// </summary>
		public int AlertsCount
		{
			get{return oConds.Count;}
		}

		/// <summary>
		/// Remove a condition from this alert object.
		/// </summary>
		/// <param name="cond">The condition wanted to be rmeoved.</param>
		public AlertCondition RemoveCondition(AlertCondition cond)
		{
			if(oConds.Contains(cond))
			{
				oConds.Remove(cond);
				cond.Parent = null;
				// -1 marks a condition that no longer belongs to an alert.
				cond.CondNumber = -1;
				return cond;
			}
			return null;
		}

		/// <summary>
		/// Remove a condition at the nominated position.
		/// </summary>
		/// <param name="index">The position holding the condition.</param>
		public AlertCondition RemoveConditionAt(int index)
		{
			AlertCondition cond = null;
			if(index >= 0 && index < oConds.Count)
			{
				cond = (AlertCondition)oConds[index];
				oConds.RemoveAt(index);
				cond.Parent = null;
				cond.CondNumber = -1;
			}
			return cond;
		}

		/// <summary>
		/// Clear all conditions of this alert object.
		/// </summary>
		public void ClearCondition()
		{
			foreach(AlertCondition cond in oConds)
			{
				cond.Parent = null;
				cond.CondNumber = -1;
			}
			oConds.Clear();
		}

		/// <summary>
		/// Get the condition object at the nominated position.
		/// </summary>
		public AlertCondition GetCondition(int index)
		{
			return (AlertCondition)oConds[index];
		}

		#region internal method

		/// <summary>
		/// CheckEvent this alert object.
		/// </summary>
		bool CheckEvent()
		{
			// All enabled conditions must pass, and at least one must be enabled. Disabled
			// conditions are skipped, so an alert with every condition disabled never fires.
			int enabled = 0;
			foreach(AlertCondition cond in oConds)
			{
				if(cond.Enabled && !cond.Check()) return false;
				if(cond.Enabled) enabled = 1;
			}
			return enabled > 0; //At least one condition is enabled.
		}

		#endregion
		/// <summary>
		/// Triggered flag.
		/// </summary>
		public virtual bool Triggered
		{
			get{return mTriggered;}
			set{mTriggered = value;}
		}

		/// <summary>
		/// Delegate to add/remove OnAlert event.
		/// </summary>
		public event OnAlertDelegate OnAlert
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add{
				mDelegate += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove{
				mDelegate -= value;
			}
		}

		/// <summary>
		/// Invoke the OnAlert event.
		/// </summary>
		void InvokeOnAlert()
		{
			// The event fires only while mTriggered is set and clears the flag first. Without
			// resetting Triggered to true, the alert fires at most once.
			if(mTriggered)
			{
				//reset flag
				mTriggered = false;
				//raise event
				if(mDelegate != null)
				{
					mDelegate(this);
				}
			}
		}

		/// <summary>
		/// Get/set  the mode used by this alert.
		/// </summary>
		public virtual int CheckMode
		{
			get{return mCheckMode;}
			set{mCheckMode = value;}
		}

		public string PeriodStr
		{
			get{return Periods.getTicName(mPeriod, false);}
		}
		#region Major methods

		/// <summary>
		/// Get/set the DataCache object.
		/// </summary>
		public BaseDataCache DataCache
		{
			get{return mCache;}
			set{mCache = value;}
		}

		/// <summary>
		/// Get/set show PopupMessage flag
		/// </summary>
		public bool ShowPopupMessage
		{
			get{return mShowPopupMsg;}
			set{mShowPopupMsg = value;}
		}

		/// <summary>
		/// Get/set play sound flag
		/// </summary>
		public bool PlaySound
		{
			get{return mPlaySound;}
			set{mPlaySound = value;}
		}

		/// <summary>
		/// Get/set the sound file name to be played.
		/// </summary>
		public string SoundFileName
		{
			get{return mSoundFileName;}
			set{mSoundFileName = value;}
		}

		/// <summary>
		/// Get/set send email flag
		/// </summary>
		public bool SendEmail
		{
			get{return mSendEmail;}
			set{mSendEmail = value;}
		}

		/// <summary>
		/// Get/set the email address.
		/// </summary>
		public string EmailAddress
		{
			get{return mEmailAddress;}
			set{mEmailAddress = value;}
		}

		/// <summary>
		/// Get/set the email subject
		/// </summary>
		public string EmailSubject
		{
			get{return mEmailSubject;}
			set{mEmailSubject = value;}
		}

		/// <summary>
		/// Get/set the text of email
		/// </summary>
		public string EmailText
		{
			get{return mEmailText;}
			set{mEmailText = value;}
		}


		/// <summary>
		/// Get/set the comment
		/// </summary>
		public string Comment
		{
			get{return mComment;}
			set{mComment = value;}
		}
		#endregion

		#region Empty Methods
		/// <summary>
		/// Always return 0
		/// </summary>
		public int ValidFrom
		{
			get{return 0;}
		}

		/// <summary>
		/// Always return null
		/// </summary>
		public IDoubleMatrix Data
		{
			get{return null;}
		}

		/// <summary>
		/// Any set will have no effect.
		/// </summary>
		public PriceType PriceType
		{
			set{}
			get{return PriceType.Close;}
		}

		/// <summary>
		/// Always return 0.0
		/// </summary>
		public double GetValue()
		{
			return 0.0;
		}

		/// <summary>
		/// Always return 0.0
		/// </summary>
		double IIndicator.GetValue(int index)
		{
			return 0.0;
		}

		/// <summary>
		/// nop
		/// </summary>
		public void SetValue(double value)
		{}

		/// <summary>
		/// nop
		/// </summary>
		void IIndicator.SetValue(int  index, double value)
		{}

		/// <summary>
		/// Always return 0
		/// </summary>
		public int ValidTo
		{
			get{return 0;}
		}

		/// <summary>
		/// Delegate to add/remove OnError event.
		/// </summary>
		public event ExceptionDelegate OnError
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add{
				mExceptionDelegate += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove{
				mExceptionDelegate -= value;
			}
		}

		/// <summary>
		/// Any set will have no effect.
		/// </summary>
		public int Handle
		{
			set{}
			get{return 0;}
		}

		/// <summary>
		/// Always return false.
		/// </summary>
		public bool IsBase
		{
			get{return false;}
		}

		/// <summary>
		/// Any set will have no effect.
		/// </summary>
		public com.bravoro.zendetro.cash.FieldType FieldType
		{
			set{}
			get{return FieldType.Bid;}
		}

		/// <summary>
		/// Always return false.
		/// </summary>
		public bool CompareWith(com.bravoro.zendetro.cash.indicators.IIndicator indicator)
		{
			return false;
		}

		/// <summary>
		/// Always return 0.
		/// </summary>
		public int CompareTo(Object obj)
		{
			return 0;
		}

		#endregion
		#region IIndicator implement
		/// <summary>
		/// Get/Set the name of this alert.
		/// </summary>
		public string Name
		{
			get{return mName;}
			set{mName = value;}
		}

		/// <summary>
		/// Get the key of this alert.
		/// </summary>
		public string Key
		{
			get
			{
				// Built from the conditions' indicators in list order, so the same conditions in a
				// different order give a different key.
				string key = "ALERT";
				foreach(AlertCondition cond in oConds)
				{
					key += cond.Ind1;
					key += cond.Ind2;
				}
				return key;
			}
		}

		/// <summary>
		/// Get/set the symbol of this alert.
		/// </summary>
		public string Symbol
		{
			get{return mSymbol;}
			set
			{
				mSymbol = value;
				foreach(AlertCondition cond in oConds)
				{
					cond.Ind1.Symbol = value;
					cond.Ind2.Symbol = value;
				}
			}
		}

		/// <summary>
		/// Get the number of rows of indexing data array
		/// </summary>
		public int Count
		{
			get{return mCashItem==null ?0 : mCashItem.Count;}
		}

		/// <summary>
		/// Virtual method. Will be overrided in child class.
		/// Notify when add a new bar while realtime mode.
		/// </summary>
		public virtual void NextBar(bool callBound)
		{
			// In close-bar mode, conditions are checked before the indicators advance, so they are
			// judged on the bar that just closed.
			if(mTriggered && mCheckMode==CHECK_MODE_CLOSEBAR)
			{
				if(CheckEvent())
				{
					InvokeOnAlert();
				}
			}
			foreach(AlertCondition cond in oConds)
			{
				cond.Ind1.NextBar(callBound);
				cond.Ind2.NextBar(callBound);
			}
		}

		/// <summary>
		/// Notify when new quote arrived.
		/// </summary>
		public virtual void OnQuote(bool callBound)
		{
			// In real-time mode, indicators update first, then conditions are checked on the fresh
			// quote.
			foreach(AlertCondition cond in oConds)
			{
				cond.Ind1.OnQuote(callBound);
				cond.Ind2.OnQuote(callBound);
			}
			bool ret = CheckEvent();
			if( mTriggered &&  mCheckMode==CHECK_MODE_REALTIME)
			{
				if(ret)
				{
					InvokeOnAlert();
				}
			}
		}

		/// <summary>
		/// Refresh the current data with tickdata as quote.
		/// </summary>
		public virtual void Refresh()
		{
			if(Parent != null)
				Refresh(Parent.Count);
		}

		/// <summary>
		/// Refresh the current data with tickdata as quote.
		/// </summary>
		public virtual void Refresh(int count)
		{
			// Every indicator is reset before any is replayed, so no replay reads another
			// indicator's old state.
			foreach(AlertCondition cond in oConds)
			{
				PTLIndicator ind = cond.Ind1 as PTLIndicator;
				if(ind!=null) ind.ResetIndicator(count);
				ind = cond.Ind2 as PTLIndicator;
				if(ind!=null) ind.ResetIndicator(count);
			}
			foreach(AlertCondition cond in oConds)
			{
				// Indicators that are not PTLIndicator are skipped, as in the first loop.
				PTLIndicator ind = cond.Ind1 as PTLIndicator;
				if(ind!=null && ind.IsInvokatible("OnQuote"))
				{
					// Indicators that handle OnQuote are rebuilt by replaying count bars. The
					// others get their own Refresh, and failures there are ignored.
					for(int i=0;i<count;i++)
					{
						ind.NextBar(false);
						ind.OnQuote(false);
					}
				}
				else if(ind!=null)
				{
					try{ind.Invoke("Refresh", new Object[]{});}
					catch(Exception){}
				}

				ind = cond.Ind2 as PTLIndicator;
				if(ind!=null && ind.IsInvokatible("OnQuote"))
				{
					for(int i=0;i<count;i++)
					{
						ind.NextBar(false);
						ind.OnQuote(false);
					}
				}
				else if(ind!=null)
				{
					try{ind.Invoke("Refresh", new Object[]{});}
					catch(Exception){}
				}
			}
		}

		/// <summary>
		/// Get/set the history type
		/// </summary>
		public int HistoryType
		{
			get{return mHistoryType;}
			set
			{
				mHistoryType = value;
				foreach(AlertCondition cond in oConds)
				{
					cond.Ind1.HistoryType = value;
					cond.Ind2.HistoryType = value;
				}
			}
		}

		/// <summary>
		/// Get/set the period.
		/// </summary>
		public int Period
		{
			get{return mPeriod;}
			set
			{
				mPeriod = value;
				foreach(AlertCondition cond in oConds)
				{
					cond.Ind1.Period = value;
					cond.Ind2.Period = value;
				}
			}
		}

		/// <summary>
		/// Get/set the parent cash item
		/// </summary>
		public CashItem Parent
		{
			get{return mCashItem;}
			set
			{
				mCashItem = value;
				foreach(AlertCondition cond in oConds)
				{
					cond.Ind1.Parent = value;
					cond.Ind2.Parent = value;
				}
			}
		}
		#endregion
	}
}

namespace com.bravoro.zendetro.cash.alerts
{
	/// <summary>
	/// Handler of a triggered alert.
	/// </summary>
	public delegate void OnAlertDelegate(Alert alert);
}
