/*
 * Caches option quotes for one underlier as they arrive through newQuote. Quotes are grouped by an
 * expiry key and then by a four-decimal strike key into OptionChainRing objects that keep the
 * latest vanilla put and call. Quotes with a nonzero expiry day are also stored whole in a
 * dictionary keyed by underlier, message type, expiry, strike and put/call. GetQuote and GetCash
 * read under the same lock and return copies of ring contents, and Clear empties both stores.
 */
using System;
using System.Collections;
using com.bravoro.zendetro.message;
using System.Collections.Generic;

namespace com.bravoro.zendetro.cash
{
	public class OptionCashItem : IQuoteListener
	{
		public const int DayOptions = 99;
		private const int OptionChainType = 8;
		private const int OptionQuoteCode = 104;
		public string Underlier {get {return underlier;}}

		private string underlier = "";
		/// <summary>
		/// Maps an int expiry key to a Hashtable that maps strike key to OptionChainRing.
		/// </summary>
		Hashtable data = new Hashtable();
		Dictionary<string, Quote4Message> dayOptionCash = new Dictionary<string, Quote4Message>();

        object syncRoot = new Object();

		public OptionCashItem(string underlier)
		{
			this.underlier = underlier;
		}
		/// <summary>
		/// Packs year, month and day into one int: year 1, month 2, day 3 gives 10203. Keys stay
		/// distinct only while month and day are below 100.
		/// </summary>
		public static int GetKey(int expMonth, int expYear, int expDay) 
		{
			return expYear * 10000 + expMonth * 100 + expDay;
		}
		public static string GetKey(float strikePrice) 
		{
			// Uses four decimals, so strikes that differ only beyond that digit share a ring.
			return strikePrice.ToString("f4");
		}

		/// <summary>
		/// Accepts exactly four elements: an int equal to DayOptions, a DateTime, a string and an
		/// int.
		/// </summary>
		public static bool IsCorrectDayOptionParams(object[] param)
		{
            if (param == null) return false;
			if (param.Length != 4) return false;
			if (!(param[0] is int) || ((int)param[0]) != DayOptions) return false;
			if (!(param[1] is DateTime)) return false;
			if (!(param[2] is string)) return false;
			if (!(param[3] is int)) return false;
			return true;

		}
		public Hashtable GetCash()
		{
			Hashtable result;

            // Inner tables are rebuilt and every ring is cloned under the lock. The caller can
            // then read the result without the lock, and later quotes do not change it.
            lock (syncRoot)
			{
				result = new Hashtable();
				foreach(DictionaryEntry kvp in data)
				{
					Hashtable wrkTable = new Hashtable();
					Hashtable table = (Hashtable)kvp.Value;
					foreach(DictionaryEntry kvp1 in table)
					{
						wrkTable.Add(kvp1.Key, ((OptionChainRing)kvp1.Value).GetClone());
					}
					result.Add(kvp.Key, wrkTable);
				}
			};
			return result;
		}
		public void GetQuote(int expMonth, int expYear, int expDay, float strukePrice, ref Quote4Message optionPut, ref Quote4Message optionCall,
				ref Quote4Message optionPutBinary, ref Quote4Message optionCallBinary)
		{
            lock (syncRoot)
            {
				// Quotes taken from the ring are clones. The binary outputs are never set here,
				// and any output with no match keeps the caller's value.
				Hashtable table = (Hashtable)data[GetKey(expMonth, expYear, expDay)];
				if(table != null)
				{
					OptionChainRing ring = (OptionChainRing)table[GetKey(strukePrice)];
					if(ring != null)
					{
						optionPut = ring.OptionPut != null ? (Quote4Message)ring.OptionPut.GetClone() : null;
						optionCall = ring.OptionCall != null ? (Quote4Message)ring.OptionCall.GetClone() : null;
					}
				}
				// For day options these four keys follow the layout of
				// GetDayOptionKey(Quote4Message) and differ only in the final put/call value. A
				// match overwrites the result with the stored message itself, not a copy.
				if(expDay != 0)
				{
					string keyPut = underlier + "$" + OptionChainType + "$" + OptionCashItem.GetKey(expMonth, expYear, expDay) + "$" +
					            ((decimal)strukePrice).ToString("f5") + "$" + 1;
					string keyCall = underlier + "$" + OptionChainType + "$" +  OptionCashItem.GetKey(expMonth, expYear, expDay) + "$" +
					                ((decimal)strukePrice).ToString("f5") + "$" + 0;
					string keyPutBinary = underlier + "$" + OptionChainType + "$" +  OptionCashItem.GetKey(expMonth, expYear, expDay) + "$" +
					                ((decimal)strukePrice).ToString("f5") + "$" + 3;
					string keyCallBinary = underlier + "$" + OptionChainType + "$" +  OptionCashItem.GetKey(expMonth, expYear, expDay) + "$" +
						((decimal)strukePrice).ToString("f5") + "$" + 2;
					if(dayOptionCash.ContainsKey(keyPut)) optionPut = dayOptionCash[keyPut];
					if(dayOptionCash.ContainsKey(keyCall)) optionCall = dayOptionCash[keyCall];
					if(dayOptionCash.ContainsKey(keyCallBinary)) optionCallBinary = dayOptionCash[keyCallBinary];
					if(dayOptionCash.ContainsKey(keyPutBinary)) optionPutBinary = dayOptionCash[keyPutBinary];
				}
            }
		}
		
		private string GetDayOptionKey(QuoteMessage message) 
		{
			string symbol = message.Symbol;
			// For this message type the underlier, not the symbol, leads the key, which lets
			// GetQuote rebuild the key from the underlier alone.
			if(message.Type == OptionChainType) symbol = ((Quote4Message)message).Underlier;
			return GetDayOptionKey(symbol, message.Type);
		}
		private string GetDayOptionKey(string symbol, int messageType)
		{
			string key = symbol + '$' + messageType;
			return key;
		}

		private string GetDayOptionKey(Quote4Message quoteMessage)
		{
			string key = GetDayOptionKey((QuoteMessage)quoteMessage);
			key += "$" + GetKey(quoteMessage.ExpMonth, quoteMessage.ExpYear, quoteMessage.ExpDay);
			key += "$" + quoteMessage.StrikePrice.ToString("f5");
			key += "$" + quoteMessage.PutCall;
			return key;
		}

		public void newQuote(QuoteMessage message)
		{
			// Only code 104 messages for this underlier are kept. The cast below relies on such
			// messages being Quote4Message.
			if(message.Code != OptionQuoteCode) return;
			Quote4Message quoteMessage = (Quote4Message)message;
			
			// this message is about our option
			if(quoteMessage.Underlier != underlier) return;
			
            lock (syncRoot)
            {
				//in any case update or create cash record
				//see if we have already this in cash
				int key = OptionCashItem.GetKey(quoteMessage.ExpMonth, quoteMessage.ExpYear, quoteMessage.ExpDay);
				Hashtable table = (Hashtable)data[key];
				// The expiry table and the ring are created on the first quote. The ring then
				// copies each quote into its own messages.
				if(table == null) data.Add(key, table = new Hashtable());

				string strikePriceKey = OptionCashItem.GetKey(quoteMessage.StrikePrice);
				OptionChainRing ring = (OptionChainRing)table[strikePriceKey];
				if(ring == null) table.Add(strikePriceKey, ring = new OptionChainRing(quoteMessage.StrikePrice, underlier));
				ring.Update(quoteMessage);
				if(quoteMessage.ExpDay != 0)
				{
					string dayOptionKey = GetDayOptionKey(quoteMessage);
					// Stores the incoming message reference itself, replacing any earlier quote
					// with the same key.
					dayOptionCash[dayOptionKey] = quoteMessage;
				}
            }
		}

		public void Clear()
		{
			lock (syncRoot)
			{
				data.Clear();
				dayOptionCash.Clear();
			}
		}
	}
}
