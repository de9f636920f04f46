/*
 * Builds a WinForms panel that enters option orders on one underlying symbol, in three modes: a
 * single option, a straddle or a strangle. Assigning SymbolOption moves the quote listener to the
 * new symbol and rebuilds four hashtables of put and call quotes, keyed by expiry text and strike
 * text. It also refills the expiry and strike combo boxes and resets numeric limits, routes and
 * order types. Option quotes arriving through newQuote extend the same tables, and the combo-box
 * handlers look up strike plus expiry there to show the option symbol. In straddle mode each side
 * mirrors the other, with four bool flags breaking the echo. Submitting finds the quotes by the
 * shown symbol text, asks for confirmation and sends either one order of the chosen type or two
 * market buys, one for the call and one for the put.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.xmlmessage;

namespace com.bravoro.zendetro.controls.panels
{
	/// <summary>
	/// Order entry panel for single, straddle and strangle option orders.
	/// </summary>
	public class OptionOrderEntryPanel : OrderEntryBase, IQuoteListener
	{
		/// <summary>
		/// Operation codes for Const.getBuySellStr and the order executor; combined orders always
		/// send BuyOperation whatever operCombobox shows.
		/// </summary>
		private const int BuyOperation				= 10000;
		private const int SellOperation				= 10002;

		/// <summary>
		/// Order type codes. IsAllowableOrderType lists only these five, and UpdateControls
		/// switches on them to decide which price fields are shown.
		/// </summary>
		private const int LimitOrderType			= 10030;
		private const int MarketOrderType			= 10031;
		private const int StopOrderType				= 10032;
		private const int StopLimitOrderType		= 10033;
		private const int TrailingStopOrderType		= 10034;

		/// <summary>
		/// Both values are passed unchanged to every SubmitOrder call the panel makes.
		/// </summary>
		private const int OptionTransactionType		= 10011;
		private const int DayTimeInForce			= 1;

		/// <summary>
		/// Values of Quote4Message.PutCall. getOptionQuote and newQuote ignore any quote whose
		/// PutCall is neither of these.
		/// </summary>
		private const int PutOption					= 1;
		private const int CallOption				= 0;

		/// <summary>
		/// Message type used both to register the quote listener and to filter messages in
		/// newQuote.
		/// </summary>
		private const int OptionMessageType			= 8;

		// constructor of the class
		public OptionOrderEntryPanel(MultiDataCache app, SessionSettings sessionSettings) : base (app, sessionSettings)
		{
			// Must run first, because every statement below touches controls that
			// InitializeComponent creates.
			InitializeComponent();

			clxButton.BackColor			= Color.FromArgb(255, 255, 145);

			// The mode texts "Single", "Straddle" and "Strangle" are compared literally throughout
			// the panel, so renaming an item here breaks those checks.
			singleStraddleCombobox.Items.Clear();
			singleStraddleCombobox.Items.Add("Single");
			singleStraddleCombobox.Items.Add("Straddle");
			singleStraddleCombobox.Items.Add("Strangle");
			// Index 0 is selected before the mode handler is attached further down, so
			// UpdateControls is not run from inside the constructor.
			singleStraddleCombobox.SelectedIndex = 0;


			// The texts come from Const.getBuySellStr; submitButton_Click turns the selected text
			// back into a code with Const.getBuySell.
			operCombobox.Items.Clear();
			operCombobox.Items.Add(Const.getBuySellStr(BuyOperation));
			operCombobox.Items.Add(Const.getBuySellStr(SellOperation));
			operCombobox.SelectedIndex = 0;


			// put comboboxes
			putExpDateCombobox.SelectedIndexChanged += new EventHandler(putExpDateCombobox_SelectedIndexChanged);
			putStrikePriceCombobox.SelectedIndexChanged += new EventHandler(putStrikePriceCombobox_SelectedIndexChanged);

			// call comboboxes
			callExpDateCombobox.SelectedIndexChanged += new EventHandler(callExpDateCombobox_SelectedIndexChanged);
			callStrikePriceCombobox.SelectedIndexChanged += new EventHandler(callStrikePriceCombobox_SelectedIndexChanged);

			// The mode handler is attached only here, after the first selection has been made.
			this.singleStraddleCombobox.SelectedIndexChanged += new EventHandler(singleStraddleCombobox_SelectedIndexChanged);
			Localize();
		}

		/// <summary>
		/// Replaces the designer's placeholder texts with resource strings and appends a colon to
		/// the field captions.
		/// </summary>
		public void Localize()
		{
			accountLabel.Text		= Resources.getResource("Account");

			routeLabel.Text			= Resources.getResource("Route");

			// An empty option symbol label means no single option is chosen; UpdateControls
			// disables the single panel while it is empty.
			optSymbolLabel.Text		= "";

			nameExpDateLabel.Text	= Resources.getResource("Exp date")+":";
			nameStrikePriceLabel.Text	= Resources.getResource("Strike price") + ":";
			ordTypeLabel.Text		= Resources.getResource("Type")+":";

			limitPriceLabel.Text	= Resources.getResource("Limit price")+":";
			stopPriceLabel.Text		= Resources.getResource("Stop price")+":";
			trlStopLabel.Text		= Resources.getResource("Trail. Offset")+":";

			submitButton.Text		= Resources.getResource("Submit");
			clxButton.Text	= Resources.getResource("Cxl");

		}

		#region Overriden methods
		/// <summary>
		/// Width is returned as -1 and height is fixed at 135, a little taller than the designer
		/// size of 129.
		/// </summary>
		public override Size GetDefaultHeight()
		{
			return new Size(-1, 135);
		}

		/// <summary>
		/// Sets the underlying symbol whose options are offered by the panel.
		/// </summary>
		/// <param name="symbol" type="string">
		///   <para>
		///      the underlying symbol
		///   </para>
		/// </param>
		public override void SetSymbol(string symbol)
		{
			// set the symbol data member
					SymbolOption = symbol;
				
		}


		/// <summary>
		/// The getter returns the option underlying, while the setter only writes base.Symbol;
		/// writing this property neither changes symbolOption nor reloads the option tables, which
		/// only SymbolOption's setter does.
		/// </summary>
		public override string Symbol 
		{
			get
				{
					return symbolOption;
				}

			set
				{
					base.Symbol = value;
				}
		}
		#endregion

		#region  Combobox event handler

		/// <summary>
		/// Shows the put option symbol for the selected strike and expiry, and in straddle mode
		/// copies the strike to the call side.
		/// </summary>
		private void putStrikePriceCombobox_SelectedIndexChanged (object sender, EventArgs e)
		{
			// putStrikeUpdate is cleared only while this handler pushes its strike to the call
			// combo, so a re-entry during that push skips the lookup.
			if ( putStrikeUpdate )
			{
				// Both texts are keys built by GetKey, so concatenating them reproduces the flat
				// putHashMap key: strike 25 gives "25.0000", followed directly by the expiry key
				// with no separator.
				string lX = (string)putStrikePriceCombobox.SelectedItem;
				string lY = (string)putExpDateCombobox.SelectedItem;

				if ( lX != null && lY != null )
				{
					// A missing key makes the Hashtable return null, which the next check turns
					// into an empty label.
					Quote4Message message = (Quote4Message)putHashMap[lX+lY] ;

					// A blank label makes findMessage fail later, so SubmitOptionsOrder stops
					// before sending anything.
					if ( message != null && message.Symbol != null )
					{
						optPutLabel.Text = message.Symbol;
					}
					else
					{
						optPutLabel.Text =  "";
					}
				}else
				{
					optPutLabel.Text = "";
				}				
			}// end if ( putStrikeUpdate )
			
			// In straddle mode the call strike is forced to equal the put strike. Assigning the
			// same item to the other combo leaves its index unchanged, which ends the round trip.
			if ((string)singleStraddleCombobox.SelectedItem == "Straddle" )
			{	
				putStrikeUpdate = false;

				callStrikePriceCombobox.SelectedItem = putStrikePriceCombobox.SelectedItem;

				putStrikeUpdate = true;
			}
		}

		/// <summary>
		/// Rebuilds the put strike list for the chosen expiry. The strike handler then runs through
		/// the combo's selection change and refreshes the put label.
		/// </summary>
		private void putExpDateCombobox_SelectedIndexChanged (object sender, EventArgs e)
		{
			if ( putExpDateUpdate )
			{
				// The expiry key is used to pick that expiry's inner table of strike key to quote.
				string lX		= (string)putExpDateCombobox.SelectedItem;

				if ( lX != null )
				{					
					Hashtable map = (Hashtable)putMapHashMap[lX];

					if ( map != null )
					{	
						// Keeps the previous strike when the new expiry has it; otherwise the
						// first strike is selected.
						PopulateStrikePriceCombobox(putStrikePriceCombobox, map);
					}
				}			
			}
					

			// In straddle mode the call expiry is set to match, with putExpDateUpdate cleared
			// while the call side reacts.
			if ((string)singleStraddleCombobox.SelectedItem == "Straddle" )
			{
				putExpDateUpdate = false;

				callExpDateCombobox.SelectedItem = putExpDateCombobox.SelectedItem;

				putExpDateUpdate = true;
			}

		}

		/// <summary>
		/// Call-side twin of the put strike handler: it looks the quote up in callHashMap and, in
		/// straddle mode, pushes the strike to the put combo.
		/// </summary>
		private void callStrikePriceCombobox_SelectedIndexChanged (object sender, EventArgs e)
		{
			// Cleared only while this handler mirrors its strike to the put side.
			if ( callStrikeUpdate )
			{
				string lX = (string)callStrikePriceCombobox.SelectedItem;
				string lY = (string)callExpDateCombobox.SelectedItem;

				if ( lX != null && lY != null )
				{
					Quote4Message message = (Quote4Message)callHashMap[lX+lY] ;

					if ( message != null && message.Symbol != null )
					{
						optCallLabel.Text = message.Symbol;
					}
					else
					{
						optCallLabel.Text =  "";
					}
				}else
				{
					optCallLabel.Text = "";
				}				
			}// end if ( callStrikeUpdate )
			
			// Straddle keeps both strikes equal, whichever side changed first.
			if ((string)singleStraddleCombobox.SelectedItem == "Straddle" )
			{	
				callStrikeUpdate = false;

				putStrikePriceCombobox.SelectedItem = callStrikePriceCombobox.SelectedItem;

				callStrikeUpdate = true;
			}
		}

		/// <summary>
		/// Refills the call strike list for the chosen expiry and then copies the expiry to the put
		/// side, in every mode.
		/// </summary>
		private void callExpDateCombobox_SelectedIndexChanged (object sender, EventArgs e)
		{	
			// Cleared while the put expiry is being set below, so a re-entry from the put side
			// does not rebuild the call strikes again.
			if ( callExpDateUpdate )
			{
				string lX		= (string)callExpDateCombobox.SelectedItem;

				if ( lX != null )
				{					
					Hashtable map = (Hashtable)callMapHashMap[lX];

					if ( map != null )
					{	
						PopulateStrikePriceCombobox(callStrikePriceCombobox, map);
					}
				}			
			}
			
			// the put expiration date always follows the call expiration date
			callExpDateUpdate = false;

			putExpDateCombobox.SelectedItem = callExpDateCombobox.SelectedItem;

			callExpDateUpdate = true;
		}

		/// <summary>
		/// Switching among single, straddle and strangle only re-lays out the controls; the option
		/// tables stay as they are.
		/// </summary>
		private void singleStraddleCombobox_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateControls();
		}
		#endregion

		#region private methods

		#region Override methods
		/// <summary>
		/// The order matters: selecting the first account fires the account handler that sets
		/// Account, which PopulateRoutes reads, and the route chosen there decides which order
		/// types are allowed.
		/// </summary>
		public override void Populate()
		{
			PopulateAccounts();
			PopulateRoutes();
			PopulateOrderTypes();


		}


		/// <summary>
		/// Lists every account by FullAccString, sorted by the cache, and selects the first.
		/// </summary>
		public void PopulateAccounts()
		{
			// Grab sorted accounts
			Account[] accounts = BaseApplication.App.MultiDataCache.getSortedAccounts();

			// Reload account combobox
			accountCombobox.Items.Clear();
			// With no accounts the combo stays empty and nothing is selected, so Account is not
			// updated here.
			if (accounts != null)
			{
				foreach (Account account in accounts)
				{
					accountCombobox.Items.Add(account.FullAccString);
				}
				// Selecting index 0 fires accountCombobox_SelectedIndexChanged, which copies the
				// text into Account.
				if (accountCombobox.Items.Count > 0)
					accountCombobox.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Const.allTypes and Const.allTypesNames are parallel arrays: index i pairs an order type
		/// code with its display name.
		/// </summary>
		public void PopulateOrderTypes()
		{
			// get available order types for the route
			orderType.Items.Clear();
			for(int i=0; i < Const.allTypes.Length; i++)
			{
				int type = Const.allTypes[i];
				string name = Const.allTypesNames[i];
				// Only the five order types this panel knows, and only those the selected route
				// accepts, are listed.
				if (IsAllowableOrderType(type))
					orderType.Items.Add(name);
			}
			// Selecting the first type fires orderType_SelectedIndexChanged, which runs
			// UpdateControls.
			if (orderType.Items.Count > 0)
				orderType.SelectedIndex = 0;
		}

		/// <summary>
		/// Lists routes whose IsExchangeSupported accepts the market of the underlying's last
		/// quote, or "" when the instrument has no quote yet.
		/// </summary>
		public void PopulateRoutes()
		{
			routeCombobox.Items.Clear();
			string symbol = SymbolOption;
			// symbolOption starts as "", not null, so an empty symbol passes this check and simply
			// finds no instrument.
			if ( symbol == null) return;
			Account account = BaseApplication.App.MultiDataCache.GetAccountById(Account);
			if ( account != null )
			{
				// An unknown instrument leaves the route list empty, so SelectedRoute returns null
				// and every listed order type is allowed.
				IInstrument instr = account.DataCache.getInstrumentByName(symbol);
				
				if ( instr != null ) 
				{
					ArrayList routes = account.DataCache.RoutesCollection;
					
					foreach (Route route in routes)
					{
						if (route.IsExchangeSupported(instr.LastQuote != null ? instr.LastQuote.Market : ""))
						{
							routeCombobox.Items.Add(route.Name);
						}
					}
				}
				// Selecting the first route fires routeCombobox_SelectedIndexChanged, which
				// rebuilds the order types and the layout.
				if (routeCombobox.Items.Count > 0)
					routeCombobox.SelectedIndex = 0;

			}			
		}

		/// <summary>
		/// Fetches the underlying's option cache through the account's QuoteController. If the app,
		/// symbol, account or cache item is missing, null is passed on, which still clears every
		/// table and combo.
		/// </summary>
		private void PopulateOptions(string symbol)
		{
			Hashtable options = null;

			if (BaseApplication.App != null && symbol != null)
			{				
				Account account = BaseApplication.App.MultiDataCache.GetAccountById(Account);
				if ( account != null )
				{
					OptionCashItem cashItem = account.DataCache.QuoteController.GetOptionCash(symbol);
				
					if (cashItem != null)
						options = cashItem.GetCash();
				}
			}

			// The Hashtable overload does the actual rebuild, including when options is null.
			PopulateOptions(options);
		
		}

		/// <summary>
		/// The outer table's values are themselves tables of OptionChainRing, and the outer keys
		/// are not used. Each ring's put and call go into a nested table (expiry key to strike key
		/// to quote) and a flat table (strike key plus expiry key to quote).
		/// </summary>
		private void PopulateOptions(Hashtable options)
		{
			// Initialize put and call maps to facilitate quick lookup when user selects a strike price.
			putMapHashMap.Clear();
			// All four tables are cleared first, so quotes from the previous underlying cannot be
			// selected.
			callMapHashMap.Clear();

			putHashMap.Clear();
			callHashMap.Clear();


			// Create maps of put and call
			if (options != null)
			{
				// When two rings share a strike and expiry, the later one overwrites the earlier
				// in both tables.
				foreach(DictionaryEntry o in options)
				{
					Hashtable _optionStruct = (Hashtable)o.Value;		// struct with all information
					foreach (OptionChainRing chainRing in _optionStruct.Values)
					{
						// put aside properties from put selection
						// because sometimes all eval in hash may not have put
						// and have only call
						if ( chainRing.OptionPut != null )
						{
							// The strike is keyed as text with four decimals and the expiry by its
							// day, month-name and year text; these must match the keys used by
							// newQuote and getOptionQuote.
							string strikePrice	= GetKey(chainRing.OptionPut.StrikePrice);
							string expDate			= GetKey(chainRing.OptionPut);

							// The inner table for an expiry is created the first time a put with
							// that expiry is seen.
							if ( !putMapHashMap.ContainsKey(expDate) )
							{
								putMapHashMap[expDate] = new Hashtable();
							}

							Hashtable tmp = (Hashtable)putMapHashMap[expDate];
							tmp[strikePrice] = chainRing.OptionPut;

							// Flat key example: strike 25 gives "25.0000" followed by the expiry
							// key, which the strike handlers and getOptionQuote look up.
							putHashMap[strikePrice+expDate] = chainRing.OptionPut;

						}// end if ( chainRing.OptionPut != null )

						// put aside properties from call selection
						// because sometimes all eval in hash may not have call
						// and have only put
						if ( chainRing.OptionCall != null )
						{
							// Same keys as for puts, stored in the call-side tables.
							string strikePrice		= GetKey(chainRing.OptionCall.StrikePrice);
							string expDate			= GetKey(chainRing.OptionCall);

							if ( !callMapHashMap.ContainsKey(expDate) )
							{
								callMapHashMap[expDate] = new Hashtable();
							}

							Hashtable tmp = (Hashtable)callMapHashMap[expDate];
							tmp[strikePrice] = chainRing.OptionCall;

							// Calls share the key format with puts, so a strike and expiry can be
							// looked up on either side.
							callHashMap[strikePrice+expDate] = chainRing.OptionCall;

						}// end if ( chainRing.OptionCall != null )

					}// end foreach (OptionChainRing chainRing in _optionStruct.Values)
				}// end 	foreach(DictionaryEntry o in options)
			}// end if (options != null)

			// Puts are filled before calls, and the call fill pushes its first expiry onto the put
			// combo, so the put expiry ends up matching the call's where both exist.
			PopulateSinglePutStrikes();
			PopulateSingleCallStrikes();
	
		}

		/// <summary>
		/// Rebuilds the put expiry list from putMapHashMap keys. Hashtable order is arbitrary, so
		/// the list is sorted by date before the first entry is chosen.
		/// </summary>
		private void PopulateSinglePutStrikes()
		{
			// create a collection of the keys
			putExpDateCombobox.Items.Clear();
			putStrikePriceCombobox.Items.Clear();
			
			// Clearing the label means no put symbol from the previous underlying remains when the
			// new one has no puts.
			optPutLabel.Text = "";

			// Reload combo
			foreach (string key in putMapHashMap.Keys) 
			{
				putExpDateCombobox.Items.Add(key);
			}
			if (putExpDateCombobox.Items.Count > 0)
			{
				// ExpiryKeyComparer orders the keys by the integer that
				// OrderEntryBase.getExpDateKey derives from each.
				this.Sort(putExpDateCombobox, new ExpiryKeyComparer(), 0, putExpDateCombobox.Items.Count-1);
				putExpDateCombobox.SelectedIndex = 0;
				// The handler is also called directly, so the strike list for the first expiry is
				// filled as part of this rebuild.
				putExpDateCombobox_SelectedIndexChanged(putExpDateCombobox, null);
			}
		}



		/// <summary>
		/// Call-side twin of PopulateSinglePutStrikes. Its direct handler call also copies the
		/// first call expiry to the put combo.
		/// </summary>
		private void PopulateSingleCallStrikes()
		{
			// create a collection of the keys
			callExpDateCombobox.Items.Clear();
			callStrikePriceCombobox.Items.Clear();
			
			optCallLabel.Text = "";

			// Reload combo
			foreach (string key in callMapHashMap.Keys) 
			{
				callExpDateCombobox.Items.Add(key);
			}
			if (callExpDateCombobox.Items.Count > 0)
			{
				this.Sort(callExpDateCombobox, new ExpiryKeyComparer(), 0, callExpDateCombobox.Items.Count-1);
				callExpDateCombobox.SelectedIndex = 0;
				// Besides filling the call strikes, this call sets putExpDateCombobox to the same
				// expiry.
				callExpDateCombobox_SelectedIndexChanged(callExpDateCombobox, null);
			}
		}




			
		#region Strikes Utils
		/// <summary>
		/// Refills a strike combo from one expiry's inner table, sorted numerically, and selects a
		/// strike.
		/// </summary>
		private  void PopulateStrikePriceCombobox(ComboBox cmb, Hashtable map)
		{
			// The previous strike text is saved before Clear, because clearing the items drops the
			// selection.
			string old = (string) cmb.SelectedItem;

			cmb.Items.Clear();
			foreach (string strike in map.Keys) 
			{
				cmb.Items.Add(strike);
			}

			// StrikeValueComparer sorts by number, not text: with "5.0000" and "25.0000", text
			// order would put 25 first, numeric order puts 5 first.
			if (cmb.Items.Count > 2)
				this.Sort(cmb,new StrikeValueComparer(), 0, cmb.Items.Count-1);
			
			if (cmb.Items.Count > 0)
			{
				// Example: moving from one expiry to another that also lists "25.0000" keeps 25
				// selected; if it is absent, the first strike after sorting is selected.
				if (old != null && map.ContainsKey(old))
				{	
					cmb.SelectedItem = old;
				}
				else
				{
					cmb.SelectedIndex = 0;
				}			
			}


		}
		#endregion
		#endregion



		// for some order combinations it is not allowed order types to be available
		// for others it is...
		private bool IsAllowableOrderType(int type)
		{
			// With no selected route, because there is no account or no route chosen, any of the
			// five known types is allowed.
			Route route = SelectedRoute();
			
			// Route rules can only narrow the list; types other than the five constants are
			// rejected either way.
			bool routeTypeAllowed = (route != null) ? route.IsAllowableOrderType(type) : true;

			if(		type == LimitOrderType 
				||	type == MarketOrderType 
				||	type == StopLimitOrderType 
				||	type == StopOrderType
				||	type == TrailingStopOrderType)
					return routeTypeAllowed;
			else
					return false;
		}

		// update controls acording with oper type
		public void UpdateControls()
		{

			// order type
			string _optItem = (string)singleStraddleCombobox.SelectedItem;
			
			//Single
			if (_optItem == "Single")
			{
				// Single mode shows the single-option group box and hides the combined one; both
				// occupy the same location.
				optionSinglePanel.Visible			= true;
				optionCombinePanel.Visible			= false;

				// order type
				int type = this.SelectedOrderType;

				// The buy/sell choice is shown only in single mode; combined mode hides it and
				// forces buy.
				operCombobox.Visible				= true;

				submitButton.Text					= Resources.getResource("Submit");

				// The single panel stays disabled until a symbol is set in the label, as
				// SetOptionSymbol does.
				optionSinglePanel.Enabled			= optSymbolLabel.Text != "";

				// Shows only the price inputs the order type needs. Any other value, such as
				// having no type selected, leaves the fields as they were.
				switch (type) 
				{
					//Limit - LMT
					case LimitOrderType :
						// Set bounds
						limitPriceLabel.Visible = true;
						limitPriceNumeric.Visible = true;
						limitPriceLabel.Enabled = true;
						limitPriceNumeric.Enabled  = true;
						
						// Positions are inside the single group box: the first price field sits at
						// 98/101 and a second one at 193/196.
						limitPriceLabel.Left = 98;
						limitPriceNumeric.Left = 101;

						// Hide stop price fields 
						stopPriceLabel.Visible = false;
						stopPriceNumeric.Visible  = false;
						stopPriceLabel.Enabled = false;
						stopPriceNumeric.Enabled  = false;
						
						//Hide trail offset fields
						trlStopNumeric.Visible = false;
						trlStopLabel.Visible = false;
						trlStopNumeric.Enabled = false;
						trlStopLabel.Enabled = false;

						break;

					//Market
					case MarketOrderType :
						//Hide every field except symbol and quantity.

						limitPriceLabel.Visible = false;
						limitPriceNumeric.Visible = false;
						limitPriceLabel.Enabled = false;
						limitPriceNumeric.Enabled  = false;
												
						stopPriceLabel.Visible = false;
						stopPriceNumeric.Visible  = false;
						stopPriceLabel.Enabled = false;
						stopPriceNumeric.Enabled  = false;
						
						trlStopNumeric.Visible = false;
						trlStopLabel.Visible = false;
						trlStopNumeric.Enabled = false;
						trlStopLabel.Enabled = false;

						break;
					//Stop & Limit - LST
					case StopLimitOrderType :
						// Set bounds
						limitPriceLabel.Visible = true;
						limitPriceNumeric.Visible = true;
						limitPriceLabel.Enabled = true;
						limitPriceNumeric.Enabled  = true;
						limitPriceLabel.Left = 98;
						limitPriceNumeric.Left = 101;


						// Show stop price fields 
						stopPriceLabel.Visible = true;
						stopPriceNumeric.Visible  = true;
						stopPriceLabel.Enabled = true;
						stopPriceNumeric.Enabled  = true;
						// Stop-limit is the only type showing two price fields, so the stop moves
						// to the second slot beside the limit.
						stopPriceLabel.Left = 193;
						stopPriceNumeric.Left = 196;
						
						//Hide trail offset fields
						trlStopNumeric.Visible = false;
						trlStopLabel.Visible = false;
						trlStopNumeric.Enabled = false;
						trlStopLabel.Enabled = false;

						break;
					//Stop - STP
					case StopOrderType :
						// Hide limit price fields
						limitPriceLabel.Visible = false;
						limitPriceNumeric.Visible = false;
						limitPriceLabel.Enabled = false;
						limitPriceNumeric.Enabled  = false;
						

						// Show stop price fields 
						stopPriceLabel.Visible = true;
						stopPriceNumeric.Visible  = true;
						stopPriceLabel.Enabled = true;
						stopPriceNumeric.Enabled  = true;
						// A plain stop order takes the first slot that limit would otherwise use.
						stopPriceLabel.Left = 98;
						stopPriceNumeric.Left = 101;
						
						//Hide trail offset fields
						trlStopNumeric.Visible = false;
						trlStopLabel.Visible = false;
						trlStopNumeric.Enabled = false;
						trlStopLabel.Enabled = false;

						break;
					//Trail Stop - TRAIL
					case TrailingStopOrderType :
						// Hide limit price fields
						limitPriceLabel.Visible			= false;
						limitPriceNumeric.Visible		= false;
						limitPriceLabel.Enabled			= false;
						limitPriceNumeric.Enabled		= false;						

						// Hide stop price fields 
						stopPriceLabel.Visible			= false;
						stopPriceNumeric.Visible  		= false;
						stopPriceLabel.Enabled			= false;
						stopPriceNumeric.Enabled  		= false;
						
						// Show trail offset fields
						trlStopNumeric.Visible			= true;
						trlStopLabel.Visible			= true;
						trlStopNumeric.Enabled			= true;
						trlStopLabel.Enabled			= true;
						// The trailing offset also takes the first slot, since it is the only
						// price field shown.
						trlStopLabel.Left				= 98;
						trlStopNumeric.Left				= 101;
						
						break;
					default:
						break;				
				}
			}
			else // Strangle, straddle
			{
				// Straddle and strangle share the combined group box with put and call rows.
				optionSinglePanel.Visible			= false;
				optionCombinePanel.Visible			= true;	
				
				// Forces buy so that the verb in the confirmation text matches the buy orders
				// SubmitOptionsOrder sends for combinations.
				operCombobox.SelectedItem			= Const.getBuySellStr(BuyOperation);
				operCombobox.Visible				= false;

				submitButton.Text					= Const.getBuySellStr(BuyOperation);


				if ( _optItem == "Straddle" )
				{
					// In straddle mode the whole put row is disabled, because the mirroring
					// handlers copy the call expiry and strike onto it.
					putExpDateCombobox.Enabled		= false;
					putStrikePriceCombobox.Enabled  = false;
					optPutLabel.Enabled				= false;
					putLabel.Enabled				= false;

					callExpDateCombobox.Enabled		= true;
					callStrikePriceCombobox.Enabled = true;
					optCallLabel.Enabled			= true;
					callLabel.Enabled				= true;

					// Put handler first, then call, so the call expiry and strike are pushed onto
					// the put side last.
					putExpDateCombobox_SelectedIndexChanged(putExpDateCombobox, null);
					callExpDateCombobox_SelectedIndexChanged(callExpDateCombobox, null);

				}
				else //Strangle
				{
					// In strangle mode only the put expiry is locked, because it follows the call
					// expiry; the put strike can differ from the call strike.
					putExpDateCombobox.Enabled		= false;
					putStrikePriceCombobox.Enabled  = true;
					optPutLabel.Enabled				= true;
					putLabel.Enabled				= true;

					callExpDateCombobox.Enabled		= true;
					callStrikePriceCombobox.Enabled = true;
					optCallLabel.Enabled			= true;
					callLabel.Enabled				= true;

					// Re-syncs both rows under strangle rules; the put expiry is reset from the
					// call expiry.
					putExpDateCombobox_SelectedIndexChanged(putExpDateCombobox, null);
					callExpDateCombobox_SelectedIndexChanged(callExpDateCombobox, null);

				}
			} // end union optPanel elements 
		}

		/// <summary>
		/// Does nothing here; being virtual, it lets a derived class supply its own behaviour.
		/// </summary>
		public virtual void UpdateLots(bool showLots)
		{

		}

		/// <summary>
		/// Applies the symbol's price precision and increment to the three price inputs, and its
		/// amount limits and increment to the contracts input.
		/// </summary>
		public void UpdateNumerics(string symbol)
		{
			// Uses Account, not the combo text; if the account is not found, every numeric is left
			// unchanged.
			Account account = BaseApplication.App.MultiDataCache.GetAccountById(Account);
			if ( account != null )
			{
				int	precision	= account.DataCache.getPricePrecision(symbol);					
				decimal inc		= (decimal)(float)account.DataCache.getPriceIncrement(symbol);
				decimal min		= (decimal)(float)account.DataCache.getMinAmount(symbol, sessionSettings);
				decimal max		= (decimal)(float)account.DataCache.getMaxAmount(symbol, sessionSettings);
				decimal ainc	= (decimal)(float)account.DataCache.getAmountIncrement(symbol);
				decimal defaultAmount = (decimal)(float)account.DataCache.getDefaultAmount(symbol);
				decimal lotSize = (decimal)account.DataCache.getLotSize(symbol, (Hashtable)null);
				
				int amountPrecision	= account.DataCache.getAmountPrecision(symbol, sessionSettings);
				
				// Without ShowLots, amounts are entered in units rather than lots. For example, a
				// minimum of 1, an increment of 1 and a lot size of 100 become a minimum of 100
				// and an increment of 100.
				if (!sessionSettings.ShowLots) //real numbers
				{
					min = min * lotSize;
					max = max * lotSize;
					ainc = ainc * lotSize;
					defaultAmount = defaultAmount * lotSize;
				}
				
				
				// All three price inputs share precision and increment, because they all hold
				// prices of the same option underlying.
				limitPriceNumeric.DecimalPlaces = precision;
				stopPriceNumeric.DecimalPlaces = precision;
				trlStopNumeric.DecimalPlaces = precision;

				limitPriceNumeric.Increment = inc;
				stopPriceNumeric.Increment = inc; 
				trlStopNumeric.Increment = inc;

				// Decimal places come from the amount precision, not from the price precision.
				numberContrNumeric.DecimalPlaces	= amountPrecision;				
				numberContrNumeric.Increment		= ainc;				
				numberContrNumeric.Maximum			= max;
				numberContrNumeric.Minimum			= min;
				Utils.SetNumericValue(numberContrNumeric, defaultAmount);
			}
		}

		/// <summary>
		/// Recursive in-place quicksort over ComboBox.Items between left and right inclusive, with
		/// the middle item as pivot. Callers pass 0 and Count-1 and need at least one item.
		/// </summary>
		private void Sort(ComboBox cb, IComparer myComparer, int left, int right)
		{
			int lowptr = left;
			int highptr = right;
			// The pivot is held as an object, so swaps that move it do not change its value.
			object mid = cb.Items[(left+right)/2];
			do
			{
				while(myComparer.Compare(cb.Items[lowptr], mid) < 0) lowptr++;
				while(myComparer.Compare(cb.Items[highptr], mid) > 0) highptr--;
				// Example with StrikeValueComparer and ["30","10","20"]: the pivot is "10", so the
				// first pass swaps items 0 and 1, giving ["10","30","20"]. Recursing on index 1 to
				// 2 swaps them, giving ["10","20","30"].
				if (lowptr <= highptr) 
				{
					if (lowptr != highptr) 
					{
						object temp = cb.Items[lowptr];
						cb.Items[lowptr] = cb.Items[highptr];
						cb.Items[highptr] = temp;
					}
					lowptr++;
					highptr--;
				}
			}while (lowptr <= highptr);
			// Each half is sorted only if it holds more than one item, which ends the recursion.
			if (highptr > left)
				Sort(cb,myComparer, left, highptr);
			if (lowptr < right)
				Sort(cb, myComparer, lowptr, right);

		}
		#endregion

		#region private properties

		public string SymbolOption
		{
			get
			{
				return symbolOption;
			}

			// Order of steps: stop listening for the old symbol, store the new one, rebuild the
			// option tables, then numerics, routes and order types. Listening starts last, so
			// quotes for the new symbol extend tables that have already been rebuilt.
			set
			{
				// removeQuote ignores an empty or null old symbol, so the first assignment, made
				// while symbolOption is "", unregisters nothing.
				removeQuote(symbolOption);
				symbolOption = value;
				PopulateOptions(symbolOption);
				UpdateNumerics(symbolOption);
				PopulateRoutes();
				this.PopulateOrderTypes();
				addQuote(symbolOption);	
			}

		}

		/// <summary>
		/// Converts between the order type combo's display name and its code through Const.
		/// </summary>
		public int SelectedOrderType
		{
			get
			{
				return Const.getOrderTypeByName((string)orderType.SelectedItem);
			}

			set
			{
				string name = Const.getOrderTypeStr(value);
				// A code Const cannot name leaves the current selection unchanged.
				if (name != null)
					orderType.SelectedItem = name;
			}
		}

		public string SelectedMarket
		{
			get
			{
				// Reads the account from the combo text (SelectedAccount) and returns "" when the
				// account, instrument or last quote is missing.
				Account account = BaseApplication.App.MultiDataCache.GetAccountById(SelectedAccount);
				if ( account != null )
				{
					IInstrument instr = account.DataCache.getInstrumentByName(SymbolOption);
					if (instr == null || instr.LastQuote == null) return "";
					return instr.LastQuote.Market;
				}
				return "";
			}

		}


		/// <summary>
		/// Gets the selected <see cref="Route"/> for the current account.
		/// </summary>
		private Route SelectedRoute()
		{
			// Returns null when no account is selected, the account is unknown or no route is
			// selected; otherwise the route is found by its displayed name.
			if (SelectedAccount == null || SelectedAccount.Equals(""))
				return null;

			Account account = BaseApplication.App.MultiDataCache.GetAccountById(SelectedAccount);
			if ( account != null )
			{
				string selectedRouteName = (string)routeCombobox.SelectedItem;
				if (selectedRouteName == null) return null;
				return account.DataCache.getRouteByName(selectedRouteName);
			}
			return null;
		}


		/// <summary>
		/// The combo text is the account's FullAccString, which the account handler copies into
		/// Account.
		/// </summary>
		public string SelectedAccount
		{
			get
			{
				if (accountCombobox.SelectedItem == null)
					return null;
				return (string)accountCombobox.SelectedItem;
			}
		}
		#endregion

		#region private methods

		/// <summary>
		/// Linear search by option symbol, puts first and then calls; the first quote whose Symbol
		/// equals the key is returned, otherwise null.
		/// </summary>
		private Quote4Message findMessage(string key)
		{
			// put
			foreach (Quote4Message message in putHashMap.Values)
			{
				if (message.Symbol == key)
					return message;
			}

			// call
			foreach (Quote4Message message in callHashMap.Values)
			{
				if (message.Symbol == key)
					return message;
			}

			return null;
		}


		/// <summary>
		/// Rebuilds the flat key exactly as PopulateOptions does, strike text then expiry text, so
		/// both must format values the same way.
		/// </summary>
		private Quote4Message getOptionQuote(float price, int year, int month, int day, int putcall)
		{
			string strikepPrice	= GetKey(price);
			// The arguments follow GetKey's (month, year, day) order, not the order of this
			// method's parameters.
			string expDate = GetKey(month,year, day);

			if (putcall == PutOption)
				return (Quote4Message)putHashMap[strikepPrice+expDate];
			else if (putcall == CallOption)
				return (Quote4Message)callHashMap[strikepPrice+expDate];

			// Reached when putcall is neither PutOption nor CallOption.
			return null;
		}

		/// <summary>
		/// Selects one option by strike, expiry and side. In single mode it goes into the symbol
		/// label with a limit order; in combined modes the matching combos are set.
		/// </summary>
		public void SetOptionSymbol(float limitPrice, float price, int year, int month, int day, int putCall)
		{
			// find the message
			Quote4Message message = getOptionQuote(price, year, month, day, putCall);
			// If no known quote matches the strike, expiry and side, nothing in the panel changes.
			if (message == null)
				return;

			// single
			if ((string)singleStraddleCombobox.SelectedItem == "Single")
			{				
				optSymbolLabel.Text = message.Symbol;

				// A limit price of zero or less leaves the limit input as it was.
				if (limitPrice > 0 )
					Utils.SetNumericValue(limitPriceNumeric, limitPrice);

				// single - set order type as limit
				this.SelectedOrderType = LimitOrderType;
				this.UpdateControls();
			} // end if ((string)singleStraddleCombobox.SelectedItem == "Single")
			else
			{
				string strikePrice	= GetKey(price);
				string expDate = GetKey(month,year, day);

				if (putCall == PutOption)
				{
					// The expiry is set before the strike because the expiry handler rebuilds the
					// strike list, which would otherwise replace the strike just chosen.
					putExpDateCombobox.SelectedItem = expDate;
					putStrikePriceCombobox.SelectedItem = strikePrice;
				}
				else if (putCall == CallOption)
				{
					callExpDateCombobox.SelectedItem = expDate;
					callStrikePriceCombobox.SelectedItem = strikePrice;
				}
			}
		}

		/// <summary>
		/// Four fixed decimals in the current culture: 25 gives "25.0000" and 2.5 gives "2.5000". A
		/// comma separator is handled by StrikeValueComparer.
		/// </summary>
		public static string GetKey(float strikePrice)
		{
			return strikePrice.ToString("f4");
		}

		public static string GetKey(int expMonth, int expYear, int expDay)
		{
			// An all-zero date maps to the text "Null" rather than a formatted date.
			if (expMonth == 0 && expYear == 0 && expDay == 0)
				return "Null";
			// Day, month name and year are joined by single spaces; GetExpDateFromKey splits on
			// those spaces to recover the parts.
			return Const.getExpDay(expYear, expMonth, expDay) + " " + Const.getMonthName(expMonth) + " " + expYear;
		}

		public static string GetKey(Quote4Message optQuote)
		{
			return GetKey(optQuote.ExpMonth, optQuote.ExpYear, optQuote.ExpDay);
		}




		/// <summary>
		/// Both helpers do nothing without an application or with a null or empty symbol; they
		/// register this panel for option messages on the underlying.
		/// </summary>
		private void removeQuote(string symbol)
		{
			if (BaseApplication.App != null && symbol != null && symbol.Length > 0)
				BaseApplication.App.MultiDataCache.removeListener(symbol, this, OptionMessageType);
		}

		private void addQuote(string symbol)
		{
			if (BaseApplication.App != null && symbol != null && symbol.Length > 0)
				BaseApplication.App.MultiDataCache.addListener(symbol, this, OptionMessageType);
		}

		/// <summary>
		/// Adds or replaces one live option quote in the tables, and extends the expiry combo when
		/// the quote brings a new expiry.
		/// </summary>
		public void newQuote(QuoteMessage message)
		{
			// Messages of any other type are ignored.
			if (message.Type == OptionMessageType)
			{
				Quote4Message q = (Quote4Message) message;
				string strikePrice	= GetKey(q.StrikePrice);
				string expDate = GetKey(q);

				if (q.PutCall == PutOption)
				{
					// The flat entry is always overwritten, so the newest quote for a strike and
					// expiry wins.
					putHashMap[strikePrice+expDate] = q;
					if(!putMapHashMap.ContainsKey(expDate))
					{
						putMapHashMap[expDate] = new Hashtable();
						// A new expiry is added to the combo and the list is re-sorted into date
						// order.
						putExpDateCombobox.Items.Add(expDate);
						if (putExpDateCombobox.Items.Count > 2)
							Sort(putExpDateCombobox,new ExpiryKeyComparer(), 0, putExpDateCombobox.Items.Count-1);

						// When this is the first expiry, it is selected and its handler run so the
						// strike combo and label respond.
						if (putExpDateCombobox.Items.Count == 1)
						{
							putExpDateCombobox.SelectedIndex = 0;
							putExpDateCombobox_SelectedIndexChanged(putExpDateCombobox, null);
						}
					}
						// The strike enters the expiry's inner table, but the strike combo picks
						// it up only the next time that expiry's handler runs.
						Hashtable tmp = (Hashtable)putMapHashMap[expDate];
						tmp[strikePrice] = q;
				}
				else if (q.PutCall == CallOption)
				{
					// Call-side twin of the put branch above, using the call tables and combo.
					callHashMap[strikePrice+expDate] = q;
					if(!callMapHashMap.ContainsKey(expDate))
					{
						callMapHashMap[expDate] = new Hashtable();
						callExpDateCombobox.Items.Add(expDate);
						if (callExpDateCombobox.Items.Count > 2)
							Sort(callExpDateCombobox,new ExpiryKeyComparer(), 0, callExpDateCombobox.Items.Count-1);

						if (callExpDateCombobox.Items.Count == 1)
						{
							callExpDateCombobox.SelectedIndex = 0;
							callExpDateCombobox_SelectedIndexChanged(callExpDateCombobox, null);
						}
					}
						Hashtable tmp = (Hashtable)callMapHashMap[expDate];
						tmp[strikePrice] = q;
				}
			}
		}


		/// <summary>
		/// Reverses GetKey's day, month-name and year text. Each part is parsed on its own, and a
		/// part that fails leaves its ref value as passed; with "Null" all three fail, so the
		/// values stay unchanged.
		/// </summary>
		public static void GetExpDateFromKey(string key, ref int month, ref int year, ref int day)
		{
			string[] tmpArray = key.Split(' ');
			try
			{
				month = Const.getMonthNum(tmpArray[1]);
			}
			catch (Exception) {} 
			try
			{
				year = Int32.Parse(tmpArray[2]);
			}
			catch (Exception) {} 
			try
			{
				day = Int32.Parse(tmpArray[0]);				
			}
			catch (Exception) {} 
		}

		/// <summary>
		/// Sends the order built from the panel's inputs. It returns quietly when the account, the
		/// underlying symbol or its instrument is missing.
		/// </summary>
		public void SubmitOptionsOrder(int lBuySell)
		{
			Account account = BaseApplication.App.MultiDataCache.GetAccountById(Account);
			if ( account == null ) return;

			if(		symbolOption == null 
				||	symbolOption == "") return;

			IInstrument instr = account.DataCache.getInstrumentByName(symbolOption);
			if (instr == null) return;


			float limitPrice		= 0;
			float stopPrice			= 0;
			float trailOffset		= 0;
			long expirationType		= 0;
			// Single orders pass the instrument's PriceVsSpeed; combined orders pass -1 in that
			// position instead.
			long priceVsSpeed		= instr.getInstrumentTypeSttings().PriceVsSpeed;	
			long conditionType		= 0;
			long conditionOperator	= 0;
			double conditionValue	= 0;
			string routeName		= null;
			string ret				= "";
			int amountPr = 0;

			limitPrice				= (float)limitPriceNumeric.Value;
			stopPrice				= (float)stopPriceNumeric.Value;
			trailOffset				= (float)trlStopNumeric.Value;
			// With no selected route the order goes out with an empty route name.
			routeName				= (SelectedRoute() != null) ? SelectedRoute().Name : "";
				
			int orderType			= this.SelectedOrderType;

			// ProcessAmount converts the entered number for the executor, and the int cast then
			// drops any fraction.
			amountPr = (int) account.DataCache.ProcessAmount((double)numberContrNumeric.Value, this.symbolOption, BaseApplication.App.Settings);
			// single
			if ((string)singleStraddleCombobox.SelectedItem == "Single")
			{
				DialogResult dresult = DialogResult.Yes;

				// The warning also fires at equality: with QtyWarn 100, entering 100 asks for
				// confirmation.
				if (numberContrNumeric.Value >= instr.getInstrumentTypeSttings().QtyWarn)
				{
					dresult = MessageBox.Show("Your quantity [" + numberContrNumeric.Value + "] exceeds the currently configured quantity " +
						"warning theshold of [" + instr.getInstrumentTypeSttings().QtyWarn + "]. Would you still like to continue submitting this order?",
						Const.getAppName(), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
				}

				if (dresult != DialogResult.Yes)
					return;		

				// The single option is identified by the text of optSymbolLabel, so it must match
				// the Symbol of a quote in the put or call tables.
				Quote4Message message = findMessage(optSymbolLabel.Text);
				if ( message == null ) return;

                    // Put resulting message together to confirm order parameters and submit.
                string confMessageAppend = Utils.getConfirmMessage(orderType, lBuySell, 
                    (double)numberContrNumeric.Value, routeName, Const.getOrderTypeStr(SelectedOrderType), 
                    "", message.Symbol, 
                    instr.formatPrice(limitPrice),
                    instr.formatPrice(stopPrice),
                    0, 
                    DateTime.Now, DateTime.Now,
                    DateTime.Now, false, false, 0,
                    trailOffset, false, false, null, 
                    null, -2, false);

				DialogResult result = DialogResult.Yes;
				// With Utils.confirmOrderCreate off, the order is sent without a confirmation
				// dialog.
				if (Utils.confirmOrderCreate)
				{
					result = MessageBox.Show(confMessageAppend, Const.getAppName(), 
													MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            
				}	

				if ( result == DialogResult.Yes )
				{
					// ret keeps the executor's reply text, which is parsed for a token or an error
					// at the end.
					ret = account.DataCache.OrderExecutor.SubmitOrder
						(
					 		message.Symbol,
							lBuySell,
							 (double)amountPr,
							limitPrice, stopPrice,
							OptionTransactionType,
							orderType,
							DayTimeInForce,
						 	account,
							routeName,
							"",
							0,
							0,
							conditionType,
							conditionOperator,
							message.ExpMonth,
							message.ExpYear,
							message.ExpDay,
							message.StrikePrice,
							(int)expirationType,
							(int)priceVsSpeed,
							"",
							"",
							"",
							conditionValue,
							0,
							true,
							-1,
							-2);		    				    
				}// end if ( result == DialogResult.Yes )

			} // end if ((string)singleStraddleCombobox.SelectedItem == "Single")
			else
			{
				// Combined orders share the quantity warning but build their own confirmation
				// text.
				bool straddle = ((string)singleStraddleCombobox.SelectedItem == "Straddle");

				DialogResult dresult = DialogResult.Yes;

				if (numberContrNumeric.Value >= instr.getInstrumentTypeSttings().QtyWarn)
				{
					dresult = MessageBox.Show("Your quantity [" + numberContrNumeric.Value + "] exceeds the currently configured quantity " +
						"warning theshold of [" + instr.getInstrumentTypeSttings().QtyWarn + "]. Would you still like to continue submitting this order?",
						Const.getAppName(), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
				}

				if (dresult != DialogResult.Yes)
					return;		


				// The text names the verb, the mode and the same amount for each leg, call first
				// and then put, using the symbols shown in the labels.
				string msg = Const.getBuySellStr(lBuySell) + " " + (straddle ? "Straddle" : "Strangle") + 
					" " + amountPr + " " + optCallLabel.Text + " plus " +
					amountPr + " " + optPutLabel.Text +
					"?";

				DialogResult result = DialogResult.Yes;

				if (Utils.confirmOrderCreate)
				{
					result = MessageBox.Show(msg, Const.getAppName(), 
						MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

				}	

				if ( result == DialogResult.Yes )
				{
					// Both legs are looked up by label text after confirmation; if either is
					// missing, neither order is sent.
					Quote4Message call = findMessage(optCallLabel.Text);
					Quote4Message put = findMessage(optPutLabel.Text);
					if (call == null || put == null) return;

					// Call leg: a market buy priced at the call's Ask. Only this reply is stored
					// in ret.
					ret = account.DataCache.OrderExecutor.SubmitOrder
						(
						 	call.Symbol,
						 	BuyOperation,
							(double)amountPr,
							call.Ask,
							stopPrice,
							OptionTransactionType,
							MarketOrderType, // the user defined order type is ignored for combined orders
							DayTimeInForce,
						 	account,
							routeName,
							"",
							0,
							0,
							conditionType,
							conditionOperator,
							call.ExpMonth,
							call.ExpYear,
							call.ExpDay,
							call.StrikePrice,
							(int)expirationType,
							-1,
							"",
							"",
							"",
							conditionValue,
							0,
							true,
							-1,
							-2);		    				    

					// Put leg: sent right after the call with the same amount and route; its reply
					// is not stored.
					account.DataCache.OrderExecutor.SubmitOrder
						(
						 	put.Symbol,
						 	BuyOperation,
							(double)amountPr,
							put.Ask,
							stopPrice,
							OptionTransactionType,
							MarketOrderType, // the user defined order type is ignored for combined orders
							DayTimeInForce,
						 	account,
							routeName,
							"",
							0,
							0,
							conditionType,
							conditionOperator,
							put.ExpMonth,
							put.ExpYear,
							put.ExpDay,
							put.StrikePrice,
							(int)expirationType,
							-1,
							"",
							"",
							"",
							conditionValue,
							0,
							true,
							-1,
							-2);		    				    

				}// end if ( result == DialogResult.Yes )

			}

			// The reply is classified by substring. Text containing "token" after its first
			// character counts as a created order, "<error code" shows the error element's text,
			// and anything else, including the "" left by a cancelled dialog, shows nothing.
			if (ret.IndexOf("token") > 0)
			{
				if (Utils.showConfirms)
				{
					string tokenStr	= ResponseProcessor.getAttribute(ret, "order-created", "token");

					// Stays empty, so the success message shows only the token.
					string clOrderID = "";
					
					MessageBox.Show(this as IWin32Window, Resources.getResource("Order was opened successfully") + " : " + tokenStr + clOrderID, Const.getAppName());
				}
			}
			else if (ret.IndexOf("<error code") > -1 )
			{
				string resultMessage = ResponseProcessor.getTagValue(ret, "error");
				MessageBox.Show(this as IWin32Window, resultMessage, Const.getAppName());
			}


		}

		#endregion
		#region events

		/// <summary>
		/// A change of order type only re-lays out the price fields.
		/// </summary>
		private void orderType_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateControls();
		}

		/// <summary>
		/// Order types are filtered again for the new route before the layout is refreshed.
		/// </summary>
		private void routeCombobox_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.PopulateOrderTypes();
			UpdateControls();
		}

		
		private void submitButton_Click(object sender, EventArgs e)
		{
			// The operation combo's text is turned back into the code that SubmitOptionsOrder
			// passes on.
			SubmitOptionsOrder(Const.getBuySell((string)operCombobox.SelectedItem));
		}


		private void accountCombobox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Only Account is updated here; routes and option tables are rebuilt only by Populate
			// or by setting SymbolOption.
			Account = SelectedAccount;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Identifies this panel as the options order entry template.
		/// </summary>
		public override OrderEntryTemplatesID OrderEntryTemplateID 
		{
			get 
			{
				return OrderEntryTemplatesID.Options;
			}
		}

		#endregion

		#region Dispose
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Unregisters the quote listener for the current underlying before disposal, so the
			// cache stops calling newQuote on this panel.
			if( disposing )
			{
				removeQuote(symbolOption);
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.numbContractLabel = new System.Windows.Forms.Label();
			this.trlStopLabel = new System.Windows.Forms.Label();
			this.trlStopNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
			this.ordTypeLabel = new System.Windows.Forms.Label();
			this.limitPriceLabel = new System.Windows.Forms.Label();
			this.optSymbolLabel = new System.Windows.Forms.Label();
			this.stopPriceNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
			this.stopPriceLabel = new System.Windows.Forms.Label();
			this.limitPriceNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
			this.orderType = new System.Windows.Forms.ComboBox();
			this.callLabel = new System.Windows.Forms.Label();
			this.putLabel = new System.Windows.Forms.Label();
			this.nameStrikePriceLabel = new System.Windows.Forms.Label();
			this.nameExpDateLabel = new System.Windows.Forms.Label();
			this.callStrikePriceCombobox = new System.Windows.Forms.ComboBox();
            this.callExpDateCombobox = new System.Windows.Forms.ComboBox();
			this.optCallLabel = new System.Windows.Forms.Label();
			this.putStrikePriceCombobox = new System.Windows.Forms.ComboBox();
			this.putExpDateCombobox = new System.Windows.Forms.ComboBox();
			this.optPutLabel = new System.Windows.Forms.Label();
			this.clxButton = new System.Windows.Forms.Button();
			this.routeLabel = new System.Windows.Forms.Label();
			this.singleStraddleCombobox = new System.Windows.Forms.ComboBox();
			this.routeCombobox = new System.Windows.Forms.ComboBox();
			this.submitButton = new System.Windows.Forms.Button();
			this.accountLabel = new System.Windows.Forms.Label();
			this.operCombobox = new System.Windows.Forms.ComboBox();
			this.accountCombobox = new System.Windows.Forms.ComboBox();
			this.numberContrNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
			this.optionSinglePanel = new System.Windows.Forms.GroupBox();
			this.optionCombinePanel = new System.Windows.Forms.GroupBox();
			((System.ComponentModel.ISupportInitialize)(this.trlStopNumeric)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.stopPriceNumeric)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.limitPriceNumeric)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numberContrNumeric)).BeginInit();
			this.optionSinglePanel.SuspendLayout();
			this.optionCombinePanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// numbContractLabel
			// 
			this.numbContractLabel.Location = new System.Drawing.Point(3, 28);
			this.numbContractLabel.Name = "numbContractLabel";
			this.numbContractLabel.Size = new System.Drawing.Size(89, 23);
			this.numbContractLabel.TabIndex = 21;
			this.numbContractLabel.Text = "#Contract";
			this.numbContractLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// trlStopLabel
			// 
			this.trlStopLabel.Location = new System.Drawing.Point(202, 37);
			this.trlStopLabel.Name = "trlStopLabel";
			this.trlStopLabel.Size = new System.Drawing.Size(89, 17);
			this.trlStopLabel.TabIndex = 15;
			this.trlStopLabel.Text = "stop price";
			this.trlStopLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// trlStopNumeric
			// 
			this.trlStopNumeric.AltInc = new System.Decimal(new int[] {
																		  1,
																		  0,
																		  0,
																		  0});
			this.trlStopNumeric.CtrlInc = new System.Decimal(new int[] {
																		   1,
																		   0,
																		   0,
																		   0});
			this.trlStopNumeric.Location = new System.Drawing.Point(202, 58);
			this.trlStopNumeric.Name = "trlStopNumeric";
			this.trlStopNumeric.Size = new System.Drawing.Size(86, 20);
			this.trlStopNumeric.TabIndex = 14;
			this.trlStopNumeric.ThousandsSeparator = true;
			this.trlStopNumeric.ValueDescription = null;
			// 
			// ordTypeLabel
			// 
			this.ordTypeLabel.Location = new System.Drawing.Point(12, 37);
			this.ordTypeLabel.Name = "ordTypeLabel";
			this.ordTypeLabel.Size = new System.Drawing.Size(89, 17);
			this.ordTypeLabel.TabIndex = 3;
			this.ordTypeLabel.Text = "ordertype";
			this.ordTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// limitPriceLabel
			// 
			this.limitPriceLabel.Location = new System.Drawing.Point(107, 37);
			this.limitPriceLabel.Name = "limitPriceLabel";
			this.limitPriceLabel.Size = new System.Drawing.Size(89, 17);
			this.limitPriceLabel.TabIndex = 4;
			this.limitPriceLabel.Text = "limit price";
			this.limitPriceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// optSymbolLabel
			// 
			this.optSymbolLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.optSymbolLabel.Location = new System.Drawing.Point(12, 14);
			this.optSymbolLabel.Name = "optSymbolLabel";
			this.optSymbolLabel.Size = new System.Drawing.Size(146, 23);
			this.optSymbolLabel.TabIndex = 6;
			this.optSymbolLabel.Text = "optPut";
			this.optSymbolLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// stopPriceNumeric
			// 
			this.stopPriceNumeric.AltInc = new System.Decimal(new int[] {
																			1,
																			0,
																			0,
																			0});
			this.stopPriceNumeric.CtrlInc = new System.Decimal(new int[] {
																			 1,
																			 0,
																			 0,
																			 0});
			this.stopPriceNumeric.Location = new System.Drawing.Point(201, 58);
			this.stopPriceNumeric.Name = "stopPriceNumeric";
			this.stopPriceNumeric.Size = new System.Drawing.Size(86, 20);
			this.stopPriceNumeric.TabIndex = 13;
			this.stopPriceNumeric.ThousandsSeparator = true;
			this.stopPriceNumeric.ValueDescription = null;
			// 
			// stopPriceLabel
			// 
			this.stopPriceLabel.Location = new System.Drawing.Point(202, 37);
			this.stopPriceLabel.Name = "stopPriceLabel";
			this.stopPriceLabel.Size = new System.Drawing.Size(89, 23);
			this.stopPriceLabel.TabIndex = 5;
			this.stopPriceLabel.Text = "stop price";
			this.stopPriceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// limitPriceNumeric
			// 
			this.limitPriceNumeric.AltInc = new System.Decimal(new int[] {
																			 1,
																			 0,
																			 0,
																			 0});
			this.limitPriceNumeric.CtrlInc = new System.Decimal(new int[] {
																			  1,
																			  0,
																			  0,
																			  0});
			this.limitPriceNumeric.Location = new System.Drawing.Point(107, 57);
			this.limitPriceNumeric.Name = "limitPriceNumeric";
			this.limitPriceNumeric.Size = new System.Drawing.Size(86, 20);
			this.limitPriceNumeric.TabIndex = 12;
			this.limitPriceNumeric.ThousandsSeparator = true;
			this.limitPriceNumeric.ValueDescription = null;
			// 
			// orderType
			// 
			this.orderType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.orderType.FormattingEnabled = true;
			this.orderType.Location = new System.Drawing.Point(12, 57);
			this.orderType.Name = "ordTypeCombobox";
			this.orderType.Size = new System.Drawing.Size(89, 21);
			this.orderType.TabIndex = 11;
			this.orderType.SelectedIndexChanged += new System.EventHandler(this.orderType_SelectedIndexChanged);
			// 
			// callLabel
			// 
			this.callLabel.Location = new System.Drawing.Point(6, 29);
			this.callLabel.Name = "cLabel";
			this.callLabel.Size = new System.Drawing.Size(29, 23);
			this.callLabel.TabIndex = 10;
			this.callLabel.Text = "Call:";
			this.callLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// putLabel
			// 
			this.putLabel.Location = new System.Drawing.Point(6, 54);
			this.putLabel.Name = "pLabel";
			this.putLabel.Size = new System.Drawing.Size(29, 23);
			this.putLabel.TabIndex = 9;
			this.putLabel.Text = "Put:";
			this.putLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// nameStrikePriceLabel
			// 
			this.nameStrikePriceLabel.Location = new System.Drawing.Point(287, 9);
			this.nameStrikePriceLabel.Name = "nameStrikePriceLabel";
			this.nameStrikePriceLabel.Size = new System.Drawing.Size(86, 16);
			this.nameStrikePriceLabel.TabIndex = 8;
			this.nameStrikePriceLabel.Text = "strikePrice";
			this.nameStrikePriceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// nameExpDateLabel
			// 
			this.nameExpDateLabel.Location = new System.Drawing.Point(133, 9);
			this.nameExpDateLabel.Name = "nameExpDateLabel";
			this.nameExpDateLabel.Size = new System.Drawing.Size(86, 16);
			this.nameExpDateLabel.TabIndex = 7;
			this.nameExpDateLabel.Text = "expDate";
			this.nameExpDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// callStrikePriceCombobox
			// 
			this.callStrikePriceCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.callStrikePriceCombobox.FormattingEnabled = true;
			this.callStrikePriceCombobox.Location = new System.Drawing.Point(290, 29);
			this.callStrikePriceCombobox.Name = "callStrikePriceCombobox";
			this.callStrikePriceCombobox.Size = new System.Drawing.Size(86, 21);
			this.callStrikePriceCombobox.TabIndex = 5;
			this.callStrikePriceCombobox.SelectedIndexChanged += new System.EventHandler(this.callStrikePriceCombobox_SelectedIndexChanged);
			// 
			// callExpDateCombobox
			// 
			this.callExpDateCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.callExpDateCombobox.FormattingEnabled = true;
			this.callExpDateCombobox.Location = new System.Drawing.Point(136, 29);
			this.callExpDateCombobox.Name = "callExpDateCombobox";
			this.callExpDateCombobox.Size = new System.Drawing.Size(148, 21);
			this.callExpDateCombobox.TabIndex = 4;
			this.callExpDateCombobox.SelectedIndexChanged += new System.EventHandler(this.callExpDateCombobox_SelectedIndexChanged);
			// 
			// optCallLabel
			// 
			this.optCallLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.optCallLabel.Location = new System.Drawing.Point(40, 28);
			this.optCallLabel.Name = "callOptionLabel";
			this.optCallLabel.Size = new System.Drawing.Size(92, 23);
			this.optCallLabel.TabIndex = 3;
			this.optCallLabel.Text = "optPut";
			this.optCallLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// putStrikePriceCombobox
			// 
			this.putStrikePriceCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.putStrikePriceCombobox.FormattingEnabled = true;
			this.putStrikePriceCombobox.Location = new System.Drawing.Point(290, 56);
			this.putStrikePriceCombobox.Name = "putStrikePriceCombobox";
			this.putStrikePriceCombobox.Size = new System.Drawing.Size(86, 21);
			this.putStrikePriceCombobox.TabIndex = 2;
			this.putStrikePriceCombobox.SelectedIndexChanged += new System.EventHandler(this.putStrikePriceCombobox_SelectedIndexChanged);
			// 
			// putExpDateCombobox
			// 
			this.putExpDateCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.putExpDateCombobox.FormattingEnabled = true;
			this.putExpDateCombobox.Location = new System.Drawing.Point(136, 56);
			this.putExpDateCombobox.Name = "putExpDateCombobox";
			this.putExpDateCombobox.Size = new System.Drawing.Size(148, 21);
			this.putExpDateCombobox.TabIndex = 1;
			this.putExpDateCombobox.SelectedIndexChanged += new System.EventHandler(this.putExpDateCombobox_SelectedIndexChanged);
			// 
			// optPutLabel
			// 
			this.optPutLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.optPutLabel.Location = new System.Drawing.Point(40, 52);
			this.optPutLabel.Name = "putOptionLabel";
			this.optPutLabel.Size = new System.Drawing.Size(92, 23);
			this.optPutLabel.TabIndex = 0;
			this.optPutLabel.Text = "optPut";
			this.optPutLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// clxButton
			// 
			this.clxButton.Location = new System.Drawing.Point(98, 57);
			this.clxButton.Name = "clxButton";
			this.clxButton.Size = new System.Drawing.Size(75, 23);
			this.clxButton.TabIndex = 32;
			this.clxButton.Text = "button1";
			this.clxButton.UseVisualStyleBackColor = true;
			// 
			// routeLabel
			// 
			this.routeLabel.Location = new System.Drawing.Point(312, 3);
			this.routeLabel.Name = "routeLabel";
			this.routeLabel.Size = new System.Drawing.Size(86, 23);
			this.routeLabel.TabIndex = 22;
			this.routeLabel.Text = "route";
			this.routeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// singleStraddleCombobox
			// 
			this.singleStraddleCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.singleStraddleCombobox.FormattingEnabled = true;
			this.singleStraddleCombobox.Location = new System.Drawing.Point(98, 30);
			this.singleStraddleCombobox.Name = "singleStraddleCombobox";
			this.singleStraddleCombobox.Size = new System.Drawing.Size(75, 21);
			this.singleStraddleCombobox.TabIndex = 31;
			// 
			// routeCombobox
			// 
			this.routeCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.routeCombobox.FormattingEnabled = true;
			this.routeCombobox.Location = new System.Drawing.Point(414, 3);
			this.routeCombobox.Name = "routeCombobox";
			this.routeCombobox.Size = new System.Drawing.Size(86, 21);
			this.routeCombobox.TabIndex = 23;
			this.routeCombobox.SelectedIndexChanged += new System.EventHandler(this.routeCombobox_SelectedIndexChanged);
			// 
			// submitButton
			// 
			this.submitButton.BackColor = System.Drawing.Color.DarkGray;
			this.submitButton.Location = new System.Drawing.Point(98, 86);
			this.submitButton.Name = "submitButton";
			this.submitButton.Size = new System.Drawing.Size(75, 23);
			this.submitButton.TabIndex = 30;
			this.submitButton.Text = "button1";
			this.submitButton.UseVisualStyleBackColor = false;
			this.submitButton.Click += new System.EventHandler(this.submitButton_Click);
			// 
			// accountLabel
			// 
			this.accountLabel.Location = new System.Drawing.Point(6, 3);
			this.accountLabel.Name = "accountLabel";
			this.accountLabel.Size = new System.Drawing.Size(86, 23);
			this.accountLabel.TabIndex = 24;
			this.accountLabel.Text = "account";
			this.accountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// operCombobox
			// 
			this.operCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.operCombobox.FormattingEnabled = true;
			this.operCombobox.Location = new System.Drawing.Point(6, 86);
			this.operCombobox.Name = "operCombobox";
			this.operCombobox.Size = new System.Drawing.Size(86, 21);
			this.operCombobox.TabIndex = 29;
			// 
			// accountCombobox
			// 
			this.accountCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.accountCombobox.FormattingEnabled = true;
			this.accountCombobox.Location = new System.Drawing.Point(98, 3);
			this.accountCombobox.Name = "accountCombobox";
			this.accountCombobox.Size = new System.Drawing.Size(182, 21);
			this.accountCombobox.TabIndex = 25;
			this.accountCombobox.SelectedIndexChanged += new System.EventHandler(this.accountCombobox_SelectedIndexChanged);
            // 
            // numberContrNumeric
            // 
            this.numberContrNumeric.AltInc = new System.Decimal(new int[] {
																			  1,
																			  0,
																			  0,
																			  0});
            this.numberContrNumeric.CtrlInc = new System.Decimal(new int[] {
																			   1,
																			   0,
																			   0,
																			   0});
			this.numberContrNumeric.Location = new System.Drawing.Point(6, 60);
			this.numberContrNumeric.Name = "numberContrNumeric";
			this.numberContrNumeric.Size = new System.Drawing.Size(86, 20);
			this.numberContrNumeric.TabIndex = 26;
			this.numberContrNumeric.ThousandsSeparator = true;
			this.numberContrNumeric.ValueDescription = null;
			// 
			// optionSinglePanel
			// 
			this.optionSinglePanel.Controls.Add(this.trlStopLabel);
			this.optionSinglePanel.Controls.Add(this.orderType);
			this.optionSinglePanel.Controls.Add(this.trlStopNumeric);
			this.optionSinglePanel.Controls.Add(this.limitPriceNumeric);
			this.optionSinglePanel.Controls.Add(this.ordTypeLabel);
			this.optionSinglePanel.Controls.Add(this.stopPriceLabel);
			this.optionSinglePanel.Controls.Add(this.limitPriceLabel);
			this.optionSinglePanel.Controls.Add(this.stopPriceNumeric);
			this.optionSinglePanel.Controls.Add(this.optSymbolLabel);
			this.optionSinglePanel.Location = new System.Drawing.Point(179, 25);
			this.optionSinglePanel.Name = "singleOptionPanel";
			this.optionSinglePanel.Size = new System.Drawing.Size(321, 84);
			this.optionSinglePanel.TabIndex = 33;
			this.optionSinglePanel.TabStop = false;
			// 
			// optionCombinePanel
			// 
			this.optionCombinePanel.Controls.Add(this.callLabel);
			this.optionCombinePanel.Controls.Add(this.callExpDateCombobox);
			this.optionCombinePanel.Controls.Add(this.putLabel);
			this.optionCombinePanel.Controls.Add(this.optPutLabel);
			this.optionCombinePanel.Controls.Add(this.nameStrikePriceLabel);
			this.optionCombinePanel.Controls.Add(this.putExpDateCombobox);
			this.optionCombinePanel.Controls.Add(this.nameExpDateLabel);
			this.optionCombinePanel.Controls.Add(this.putStrikePriceCombobox);
			this.optionCombinePanel.Controls.Add(this.callStrikePriceCombobox);
			this.optionCombinePanel.Controls.Add(this.optCallLabel);
			this.optionCombinePanel.Location = new System.Drawing.Point(179, 25);
			this.optionCombinePanel.Name = "combineOptionPanel";
			this.optionCombinePanel.Size = new System.Drawing.Size(382, 84);
			this.optionCombinePanel.TabIndex = 34;
			this.optionCombinePanel.TabStop = false;
			// 
			// OptionOrderEntryPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.numbContractLabel);
			this.Controls.Add(this.clxButton);
			this.Controls.Add(this.routeLabel);
			this.Controls.Add(this.singleStraddleCombobox);
			this.Controls.Add(this.routeCombobox);
			this.Controls.Add(this.submitButton);
			this.Controls.Add(this.accountLabel);
			this.Controls.Add(this.operCombobox);
			this.Controls.Add(this.accountCombobox);
			this.Controls.Add(this.numberContrNumeric);
			this.Controls.Add(this.optionSinglePanel);
			this.Controls.Add(this.optionCombinePanel);
			this.Name = "OptionOrderEntryPanel";
			this.Size = new System.Drawing.Size(611, 129);
			((System.ComponentModel.ISupportInitialize)(this.trlStopNumeric)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.stopPriceNumeric)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.limitPriceNumeric)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numberContrNumeric)).EndInit();
			this.optionSinglePanel.ResumeLayout(false);
			this.optionCombinePanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region private variables
		// Containers for put and call option quotes
		private Hashtable putMapHashMap				=	new Hashtable();
		/// <summary>
		/// Nested tables, one per side: expiry key to a table of strike key to Quote4Message. They
		/// feed the expiry combos and the strike lists.
		/// </summary>
		private Hashtable callMapHashMap			=	new Hashtable();
		/// <summary>
		/// Flat tables keyed by strike key plus expiry key, for example "25.0000" followed by the
		/// expiry text. They are used for label lookups, getOptionQuote and findMessage.
		/// </summary>
		private Hashtable putHashMap				=	new Hashtable();
		private Hashtable callHashMap				=	new Hashtable();

		/// <summary>
		/// Echo guards for the mirroring handlers: a flag is false only while its own handler is
		/// setting the opposite combo.
		/// </summary>
		private bool putStrikeUpdate				= true;
		private bool putExpDateUpdate				= true;
		private bool callStrikeUpdate				= true;
		private bool callExpDateUpdate				= true;

		// option symbol
		string symbolOption							= "";

		#endregion

		#region private UI components

		private IContainer components;

		private Label numbContractLabel;
		private Label trlStopLabel;
		private PFNumeric trlStopNumeric;
		private Label ordTypeLabel;
		private Label limitPriceLabel;
		private Label optSymbolLabel;
		private PFNumeric stopPriceNumeric;
		private Label stopPriceLabel;
		private PFNumeric limitPriceNumeric;
		private ComboBox orderType;
		private Label callLabel;
		private Label putLabel;
		private Label nameStrikePriceLabel;
		private Label nameExpDateLabel;
		private ComboBox callStrikePriceCombobox;
		private ComboBox callExpDateCombobox;
		private Label optCallLabel;
		private ComboBox putStrikePriceCombobox;
		private ComboBox putExpDateCombobox;
		private Label optPutLabel;
		private Button clxButton;
		private Label routeLabel;
		/// <summary>
		/// Holds the mode texts that UpdateControls, the handlers and SubmitOptionsOrder compare
		/// against.
		/// </summary>
		private ComboBox singleStraddleCombobox;
		private ComboBox routeCombobox;
		private Button submitButton;
		private Label accountLabel;
		private ComboBox operCombobox;
		private ComboBox accountCombobox;
		private PFNumeric numberContrNumeric;
		/// <summary>
		/// Both group boxes sit at the same location; UpdateControls makes exactly one of them
		/// visible.
		/// </summary>
		private GroupBox optionSinglePanel;
		private GroupBox optionCombinePanel;
		#endregion

		#region private classes
		/// <summary>
		/// Orders expiry keys by the integers that OrderEntryBase.getExpDateKey returns, giving
		/// Sort a date order for the expiry combos.
		/// </summary>
		private class ExpiryKeyComparer : IComparer
		{				
			public int Compare(Object x, Object y) 
			{    		
				int first;
				int second;
				
				first = OrderEntryBase.getExpDateKey((string)x);
				second = OrderEntryBase.getExpDateKey((string)y);
				
				return first - second;
			}
			

		}

		// compares strike price keys numerically
		private class StrikeValueComparer : IComparer
		{
			/// <summary>
			/// Compares strike keys as numbers. Commas are turned into dots and parsed with a dot
			/// separator, so "5,0000" against "25.0000" gives 5 &lt; 25 and returns -1.
			/// </summary>
			public int Compare(Object x, Object y)
			{
				System.Globalization.NumberFormatInfo provider = new System.Globalization.NumberFormatInfo();
				provider.NumberDecimalSeparator = ".";
				
				float f1 = (float.Parse(((string)x).Replace(',', '.'), provider));
				float f2 = (float.Parse(((string)y).Replace(',', '.'), provider));
				
				if (f1 > f2) return 1;
				if (f1 < f2) return -1;
				return 0;
			}
		}

		#endregion

	}

}
