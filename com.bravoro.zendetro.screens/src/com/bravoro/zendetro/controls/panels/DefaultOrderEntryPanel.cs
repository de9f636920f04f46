/*
 * Builds an order entry form from expandable sections: account/symbol, order parameters, order
 * info and level 2, plus an options pair created on first use. Account, symbol and route changes
 * raised by the account/symbol element fan out to the other elements. The mySetAccountOrSymbol
 * flag stops those changes being raised again as panel events when they came in through SetSymbol,
 * SetAccount or Populate. Choosing the "Options" or "Bets" route swaps the order sections for the
 * option sections. Changes to orientation, visibility or expansion end in RecalcMinHeight, and
 * each section's expanded state persists through Properties and callBack.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.gui.panel;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.gui;

namespace com.bravoro.zendetro.controls.panels
{
	public class DefaultOrderEntryPanel : OrderEntryBase,
		IDialogModeForOrderEntryPanel
	{
		private System.ComponentModel.IContainer components = null;
		private MultiDataCache app;

		#region children element

		/// <summary>
		/// These strings are the keys of the saved expanded states; changing one stops previously
		/// saved layouts from restoring that section.
		/// </summary>
		private const string ACCOUNT_SYMBOL_ELEMENT = "AccountSymbolPanel";
		private const string ORDER_PARAMS_ELEMENT = "OrderParamsPanel";
		private const string ORDER_INFO_ELEMENT = "OrderInfolPanel";
		private const string OPTION_PARAMS_ELEMENT = "OptionParamsPanel";
		private const string OPTION_INFO_ELEMENT = "OptionInfoPanel";
		private const string LEVEL2_ELEMENT = "Level2Panel";

		private AccountSymbolOEElement accountSymbolOE;
		private OrderParamsOEElement orderParamsOE;
		private OrderInfoOEElement orderInfoOE;

		private Level2Panel level2Panel;

		#endregion

		#region sections

		private ExpandablePanel accountSymbolSection;
		private ExpandablePanel orderParamsSection;
		private ExpandablePanel orderInfoSection;
		private ExpandablePanel level2Section;

		#endregion

		private Orientation _panelOrientation;
		private System.Windows.Forms.Button changeButton;
		private System.Windows.Forms.Panel level2SwitchpanelTop;
		/// <summary>
		/// Set by the collapse/expand handlers just before RecalcMinHeight, which clears it again.
		/// While it is true, an info section counts as collapsed when Expanded is true and as full
		/// height when Expanded is false.
		/// </summary>
		private bool sectionsWasChanged = false;
		/// <summary>
		/// True while a change is applied from outside, so the handlers update the child elements
		/// but do not raise OnSymbolChanged or OnAccountChanged back.
		/// </summary>
		private bool mySetAccountOrSymbol = false;

		private bool optionsMode = false;
		private OptionParamsOEElement optionParamsOE;
		private ExpandablePanel optionParamsSection;
		private OptionInfoOEElement optionInfoOE;
		private ExpandablePanel optionInfoSection;

		private bool dialogMode = false;
		private Hashtable _orderParams;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// DefaultOrderEntryPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.Name = "DefaultOrderEntryPanel";
			this.Size = new System.Drawing.Size(217, 173);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Falls back to 200 pixels until the order parameters element exists.
		/// </summary>
		private int getCollapsedHeight()
		{
			if (orderParamsOE == null)
			{
				//default height
				return 200;
			}
			else return orderParamsOE.DefaultHeigth;
		}

		/// <summary>
		/// The field starts at the enum's zero value, Horizontal, while the constructor docks the
		/// sections vertically. The first assignment of Horizontal therefore returns early and
		/// changes nothing. Horizontal lays the sections out left to right with 250-pixel side
		/// elements. Vertical stacks them with 386-pixel elements. The option sections are adjusted
		/// only once they have been created.
		/// </summary>
		public Orientation PanelOrientation
		{
			get { return _panelOrientation; }
			set
			{
				if (_panelOrientation == value) return;
				_panelOrientation = value;
				SuspendLayout();

				if (value == Orientation.Horizontal)
				{
					accountSymbolOE.PanelOrientation = Orientation.Horizontal;
					orderInfoOE.PanelOrientation = Orientation.Horizontal;

					accountSymbolSection.Dock = DockStyle.Left;
					orderParamsSection.Dock = DockStyle.Fill;
					orderInfoSection.Dock = DockStyle.Right;
					orderInfoSection.collapsePanel.Dock = DockStyle.Left;
					level2Section.Dock = DockStyle.Right;
					level2Section.collapsePanel.Dock = DockStyle.Left;

					accountSymbolOE.Width = 250;
					orderInfoOE.Width = 250;

					if (optionParamsSection != null)
					{
						optionParamsSection.Dock = DockStyle.Fill;
						optionInfoSection.Dock = DockStyle.Right;
						optionInfoSection.collapsePanel.Dock = DockStyle.Left;
						optionInfoOE.PanelOrientation = Orientation.Horizontal;
						optionInfoOE.Width = 320;
					}
				}
				else
				{
					accountSymbolOE.PanelOrientation = Orientation.Vertical;
					orderInfoOE.PanelOrientation = Orientation.Vertical;

					accountSymbolSection.Dock = DockStyle.Top;
					orderParamsSection.Dock = DockStyle.Fill;
					orderInfoSection.Dock = DockStyle.Bottom;
					orderInfoSection.collapsePanel.Dock = DockStyle.Top;
					level2Section.Dock = DockStyle.Bottom;
					level2Section.collapsePanel.Dock = DockStyle.Top;

					accountSymbolOE.Width = 386;
					orderInfoOE.Width = 386;

					if (optionParamsSection != null)
					{
						optionParamsSection.Dock = DockStyle.Fill;
						optionInfoSection.Dock = DockStyle.Bottom;
						optionInfoSection.collapsePanel.Dock = DockStyle.Top;
						optionInfoOE.PanelOrientation = Orientation.Vertical;
						optionInfoOE.Width = 386;
						// Docking runs from the back of the z-order, so this section claims the
						// bottom edge before the others.
						optionInfoSection.SendToBack();
					}
				}

				// MinimumSize is recalculated after layout resumes, so section sizes reflect the
				// new docking.
				ResumeLayout();

				RecalcMinHeight();
			}
		}

		/// <summary>
		/// Vertically the minimum height is the account section, plus the active params element,
		/// plus the info section (its full height, or 20 for the collapsed header), plus level 2
		/// when it is shown. For example, 60 + 200 + 20 = 280, with the width fixed at 340.
		/// Horizontally the width is the account section, plus 340, plus the visible info section,
		/// and the height is the order params height. In options mode the option elements must
		/// already exist; the OptionsMode setter creates them before calling this method.
		/// </summary>
		public void RecalcMinHeight()
		{
			if (_panelOrientation == Orientation.Vertical)
			{
				int h = 0;
				h += accountSymbolSection.Height;
				if (optionsMode)
				{
					h += optionParamsOE.GetActualHeight();

					if (sectionsWasChanged)
					{
						if (optionInfoSection.Expanded)
						{
							h += 20;
						}
						else
						{
							h += optionInfoOE.GetActualHeight();
						}
					}
					else
					{
						if (optionInfoSection.Expanded)
						{
							h += optionInfoOE.GetActualHeight();
						}
						else
						{
							h += 20;
						}
					}
				}
				else
				{
					h += orderParamsOE.GetActualHeight();

					if (sectionsWasChanged)
					{
						if (orderInfoSection.Expanded)
						{
							h += 20;
						}
						else
						{
							h += orderInfoOE.GetActualHeight();
						}
					}
					else
					{
						if (orderInfoSection.Expanded)
						{
							h += orderInfoOE.GetActualHeight();
						}
						else
						{
							h += 20;
						}
					}

					if (level2Section.Visible)
					{
						h += level2Section.Height;
					}
				}

				// Level 2 is only counted outside options mode, where it can be visible.
				MinimumSize = new Size(340, h);
			}
			else
			{
				int w = 0;
				w += accountSymbolSection.Width;
				w += 340;
				if (optionInfoSection != null && optionInfoSection.Visible)
				{
					w += optionInfoSection.Width;
				}
				else
				{
					w += orderInfoSection.Width;
				}
				MinimumSize = new Size(w, orderParamsOE.GetActualHeight());
			}
			// Cleared so that recalculations not triggered by a toggle read Expanded directly.
			sectionsWasChanged = false;
		}

		public bool ShowChangeButton
		{
			set
			{
				level2SwitchpanelTop.Visible = value;
			}
		}

		/// <summary>
		/// Each section gets 20 extra pixels for its header, the same 20 that RecalcMinHeight
		/// counts for a collapsed section.
		/// </summary>
		public DefaultOrderEntryPanel(MultiDataCache app, SessionSettings sessionSettings)
			: base(app, sessionSettings)
		{
			this.app = app;

			// This call is required by the Windows Form Designer.
			InitializeComponent();

			SuspendLayout();

			//General info
			accountSymbolSection = new ExpandablePanel();
			accountSymbolOE = new AccountSymbolOEElement(app, sessionSettings);
			accountSymbolSection.Size = new System.Drawing.Size(accountSymbolOE.Width, accountSymbolOE.Height + 20);
			accountSymbolSection.AddControl(accountSymbolOE);
			// Route changes from the account/symbol element switch modes through
			// this_RouteChanged2. Route changes from the params element go through
			// this_RouteChanged.
			accountSymbolOE.MultyAccountChanged += new MarketChangedHandler(this_MultyAccountChanged);
			accountSymbolOE.SymbolChanged +=new InstrumentChangedHandler(accountSymbolOE_SymbolChanged);
			accountSymbolOE.MarketChanged +=new MarketChangedHandler(this_RouteChanged2);
			accountSymbolOE.AllowOptions = true;
			accountSymbolSection.Dock = DockStyle.Top;
			accountSymbolSection.AutoSize = true;
			accountSymbolSection.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			accountSymbolSection.HeaderVisible = false;

			//OrderParams
			orderParamsSection = new ExpandablePanel();
			orderParamsOE = new OrderParamsOEElement(app, sessionSettings);
			orderParamsSection.Size = new System.Drawing.Size(orderParamsOE.Width, orderParamsOE.Height + 20);
			orderParamsSection.AddControl(orderParamsOE);
			orderParamsOE.AmountChanged +=new AmountChangedHandler(this_AmountChanged);
			orderParamsOE.RouteChanged += new MarketChangedHandler(this_RouteChanged);
			orderParamsOE.Dock = DockStyle.Fill;
			orderParamsSection.Dock = DockStyle.Fill;
			orderParamsOE.IWantClose += new System.Threading.ThreadStart(OnIWantClose);
			orderParamsSection.HeaderVisible = false;

			//OrderInfo
			orderInfoSection = new ExpandablePanel();
			orderInfoOE = new OrderInfoOEElement(app, sessionSettings);
			orderInfoOE.OnNewQuote += new NewQuoteHandler(OrderInfoOE_NewQuote);
			orderInfoSection.Size = new System.Drawing.Size(orderInfoOE.Width, orderInfoOE.Height + 20);
			orderInfoSection.AddControl(orderInfoOE);
			orderInfoSection.Dock = DockStyle.Bottom;
			orderInfoSection.AutoSize = true;
			orderInfoSection.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			orderInfoSection.collapsePanel.Dock = DockStyle.Top;

			//Level2 section
			level2Section = new ExpandablePanel();
			// Needs at least one active connection, because index 0 is read.
			this.level2Panel = new Level2Panel(BaseApplication.App.ConnectionList.ActiveConnection[0].OrdersVendorId, null);
			this.level2Panel.ClickSymbolPrice +=new EventHandler(Level2Panel_ClickSymbolPrice);
			this.level2Panel.ClickSymbol += new EventHandler(level2SwitchPanel_ClickSymbol);
			level2Section.Size = new System.Drawing.Size(orderInfoOE.Width, orderInfoOE.Height + 20);
			// Level 2 shows only when the global flag and the FUNCTION_LEVEL2 permission both
			// allow it.
			level2Section.Visible = IsLevel2OEVisible;
			level2Section.AddControl(this.level2Panel);
			level2Section.Dock = DockStyle.Bottom;
			level2Section.AutoSize = true;
			level2Section.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			level2Section.collapsePanel.Dock = DockStyle.Top;
			level2Section.Expanded = false;


			//event handlers
			accountSymbolSection.OnCollapse += new EventHandler(this_FitExpandedState);
			accountSymbolSection.OnExpand += new EventHandler(this_FitExpandedState);
			orderParamsSection.OnCollapse += new EventHandler(accountSymbolSection_OnCollapse);
			orderParamsSection.OnExpand += new EventHandler(accountSymbolSection_OnCollapse);
			orderInfoSection.OnCollapse += new EventHandler(OrderInfoOE_OnCollapse);
			orderInfoSection.OnExpand += new EventHandler(OrderInfoOE_OnCollapse);

			// AddRange puts level 2 at the front of the z-order and the account section at the
			// back.
			Controls.AddRange(new Control[] { this.level2Section, this.orderInfoSection, this.orderParamsSection, this.accountSymbolSection });

			changeButton = new System.Windows.Forms.Button();
			level2SwitchpanelTop = new Panel();

			LOCALIZE();

			ResumeLayout();
			// These SendToBack calls reorder docking so level 2 takes the very bottom, order info
			// sits above it, and the Fill params section docks last into the remaining space.
			orderInfoSection.SendToBack();
			orderInfoSection.collapsePanel.SendToBack();
			level2Section.SendToBack();
		}

		/// <summary>
		/// Forwards only level-1 quotes, and only once the option elements exist; other quote types
		/// are dropped.
		/// </summary>
		void OrderInfoOE_NewQuote(QuoteMessage quote)
		{
			if (optionParamsOE == null) return;

			Quote1Message quote1 = quote as Quote1Message;
			if (quote1 != null)
			{
				optionParamsOE.SetLevel1Quote(quote1);
			}
		}

		void level2SwitchPanel_ClickSymbol(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// A price click on level 2 fills in the price, market amount and route, and forces a limit
		/// order type.
		/// </summary>
		void Level2Panel_ClickSymbolPrice(object sender, EventArgs e)
		{
			PriceClickArgs args = e as PriceClickArgs;
			if (args != null)
			{
				Hashtable ht = new Hashtable(3);
				ht.Add(OrderEntryBase.VALUE_PRICE, args.Price);
				ht.Add(OrderEntryBase.VALUE_AMOUNT, args.MarketAmount);
				ht.Add(OrderEntryBase.VALUE_ROUTE, args.Route);
				ht.Add(OrderEntryBase.VALUE_ORDERTYPE, Const.VALUE_LIMIT);
				orderParamsOE.SetParams(ht);
			}
		}

		private bool IsLevel2OEVisible
		{
			get
			{
				return Utils.showLevel2OE && app.isAllowed("FUNCTION_LEVEL2", null);
			}
		}

		public override bool CloseAfterFirstTrading
		{
			get
			{
				return base.CloseAfterFirstTrading;
			}
			set
			{
				// Forwarded so that the params element, which places orders, follows the same
				// setting.
				base.CloseAfterFirstTrading = value;
				if (orderParamsOE != null)
				{
					orderParamsOE.CloseAfterFirstTrading = value;
				}
			}
		}

		private void LOCALIZE()
		{
			accountSymbolSection.Text = Resources.getResource("orderentry.general");
			orderParamsSection.Text = Resources.getResource("orderentry.createorder");
			orderInfoSection.Text = Resources.getResource("orderentry.orderdetails");
			level2Section.Text = Resources.getResource("panel.level2");
		}

		public override void Populate()
		{
			// Raised in a block with the flag set, so the resulting account and symbol events are
			// not sent back out.
			mySetAccountOrSymbol = true;
			accountSymbolOE.Populate();
			orderInfoOE.UpdateInfo();
			mySetAccountOrSymbol = false;
		}

		public override void UpdateLots(bool showLots)
		{
			orderParamsOE.UpdateLots(showLots);
			if (optionParamsOE != null)
			{
				optionParamsOE.UpdateLots(showLots);
			}
			// Options mode keeps level 2 hidden, so its visibility is refreshed only outside it.
			if (!optionsMode)
			{
				level2Section.Visible = IsLevel2OEVisible;
			}
			RecalcMinHeight();
			orderInfoOE.UpdateInfo();
		}

		public override void SetSymbol(string symbol)
		{
			mySetAccountOrSymbol = true;
			if (accountSymbolOE != null)
			{
				accountSymbolOE.SetSymbol(symbol);
				// The handler is called explicitly with SelectedSymbol, so the other elements get
				// whatever the element actually selected, which may be null.
				accountSymbolOE_SymbolChanged(accountSymbolOE.SelectedSymbol);
			}
			mySetAccountOrSymbol = false;
		}

		public override string Symbol
		{
			get
			{
				if (accountSymbolOE.SelectedSymbol == null)
				{
					return null;
				}
				return accountSymbolOE.SelectedSymbol.ToString();
			}
			set
			{
				SetSymbol(value);
			}
		}

		public override void SetAccount(string account)
		{
			// "All" is ignored and the current account stays selected.
			if (account == "All") return;
			mySetAccountOrSymbol = true;
			accountSymbolOE.SetAccount(account);
			this_MultyAccountChanged(account);
			mySetAccountOrSymbol = false;
		}

		public override void SetLimitPrice(float limitPrice)
		{
			orderParamsOE.SetLimitPrice(limitPrice);
		}

		public override void SetParams(Hashtable orderParams)
		{
			orderParamsOE.SetParams(orderParams);
		}

		public override ArrayList Properties
		{
			get
			{
				// The list is cleared and refilled on every read, so callers always get the same
				// list instance. Option entries appear only once the option sections exist.
				properties.Clear();
				if (accountSymbolSection != null)
				{
					properties.Add(new DynProperty(ACCOUNT_SYMBOL_ELEMENT, accountSymbolSection.Expanded, 4, "hidden"));
				}
				if (orderParamsSection != null)
				{
					properties.Add(new DynProperty(ORDER_PARAMS_ELEMENT, orderParamsSection.Expanded, 4, "hidden"));
				}
				if (orderInfoSection != null)
				{
					properties.Add(new DynProperty(ORDER_INFO_ELEMENT, orderInfoSection.Expanded, 4, "hidden"));
				}
				if (optionParamsSection != null)
				{
					properties.Add(new DynProperty(OPTION_PARAMS_ELEMENT, optionParamsSection.Expanded, 4, "hidden"));
				}
				if (optionInfoSection != null)
				{
					properties.Add(new DynProperty(OPTION_INFO_ELEMENT, optionInfoSection.Expanded, 4, "hidden"));
				}
				if (level2Section != null)
				{
					properties.Add(new DynProperty(LEVEL2_ELEMENT, level2Section.Expanded, 4, "hidden"));
				}
				return properties;
			}
		}

		/// <summary>
		/// A state is restored only when its key is present and its section exists. Option section
		/// states saved earlier are skipped if options mode has not yet been entered. Each value
		/// must be a boxed bool.
		/// </summary>
		public override void callBack(ArrayList properties)
		{
			DynProperty property = DynProperty.getPropertyByName(properties, ACCOUNT_SYMBOL_ELEMENT);
			if (property != null && accountSymbolSection != null)
			{
				accountSymbolSection.Expanded = (bool)property.Value;
			}
			property = DynProperty.getPropertyByName(properties, ORDER_PARAMS_ELEMENT);
			if (property != null && orderParamsSection != null)
			{
				orderParamsSection.Expanded = (bool)property.Value;
			}
			property = DynProperty.getPropertyByName(properties, ORDER_INFO_ELEMENT);
			if (property != null && orderInfoSection != null)
			{
				orderInfoSection.Expanded = (bool)property.Value;
			}
			property = DynProperty.getPropertyByName(properties, OPTION_PARAMS_ELEMENT);
			if (property != null && optionParamsSection != null)
			{
				optionParamsSection.Expanded = (bool)property.Value;
			}
			property = DynProperty.getPropertyByName(properties, OPTION_INFO_ELEMENT);
			if (property != null && optionInfoSection != null)
			{
				optionInfoSection.Expanded = (bool)property.Value;
			}
			property = DynProperty.getPropertyByName(properties, LEVEL2_ELEMENT);
			if (property != null && level2Section != null)
			{
				level2Section.Expanded = (bool)property.Value;
			}
		}

		public override OrderEntryTemplatesID OrderEntryTemplateID
		{
			get
			{
				return OrderEntryTemplatesID.Default;
			}
		}

		public override void OnAddInstrumentDelegate(IInstrument instr)
		{
			if (accountSymbolOE != null)
			{
				accountSymbolOE.OnAddInstrumentDelegate(instr);
			}
		}

		private void accountSymbolOE_SymbolChanged(IInstrument instrument)
		{
			// The route is tried first, so order info reads the route that the params element
			// settled on.
			orderParamsOE.TrySelectRoute(accountSymbolOE.SelectedRoute);
			orderParamsOE.SelectedInstrument = instrument;
			orderInfoOE.Symbol = instrument;
			orderInfoOE.Route = orderParamsOE.Route;

			if (optionInfoOE != null)
			{
				optionInfoOE.Symbol = instrument;
			}

			if (optionParamsOE != null)
			{
				optionParamsOE.SelectedInstrument = instrument;
			}

			level2Panel.Instrument = instrument;
			
			// Sections whose Expanded is false get their summary titles refreshed.
			if (!accountSymbolSection.Expanded) this_UpdateAccountSymbolText();
			if (!orderInfoSection.Expanded) OrderInfoOE_OnCollapse();
			if (optionInfoSection != null && optionInfoOE != null && !optionInfoSection.Expanded) OptionsInfoOE_OnCollapse();
			if (orderInfoOE != null) orderInfoOE.UpdateInfo();

			// The change is raised only when it came from the user inside the panel.
			if (!mySetAccountOrSymbol)
			{
				if (instrument != null)
				{
					OnSymbolChanged(instrument.Name);
				}
				else
				{
					OnSymbolChanged(null);
				}
			}
		}

		//select account from accountSymbolOE
		private void this_MultyAccountChanged(string account)
		{
			orderParamsOE.SelectedAccount = accountSymbolOE.SelectedAccount;
			orderInfoOE.Account = accountSymbolOE.SelectedAccount;
			orderInfoOE.Route = orderParamsOE.Route;

			if (optionParamsOE != null)
			{
				optionParamsOE.SelectedAccount = accountSymbolOE.SelectedAccount;
			}

			if (optionInfoOE != null)
			{
				optionInfoOE.Account = accountSymbolOE.SelectedAccount;
			}

			// MultyAccount is set after SelectedAccount in both params elements.
			orderParamsOE.MultyAccount = account;

			if (optionParamsOE != null)
			{
				optionParamsOE.MultyAccount = account;
			}
			
			if (!accountSymbolSection.Expanded) this_UpdateAccountSymbolText();
			if (!orderInfoSection.Expanded) OrderInfoOE_OnCollapse();
			if (optionInfoSection != null && optionInfoOE != null && !optionInfoSection.Expanded) OptionsInfoOE_OnCollapse();
			if (orderInfoOE != null) orderInfoOE.UpdateInfo();
			
			if (!mySetAccountOrSymbol) OnAccountChanged(account);
		}

		private void this_RouteChanged(string route)
		{
			OnRouteChanged(route);
			accountSymbolOE.TrySelectRoute(route);
		}

		/// <summary>
		/// "Options" enters options mode without bets, "Bets" enters it with bets, and any other
		/// route returns to normal orders. setBetsMode runs after OptionsMode, so the option
		/// elements exist by then.
		/// </summary>
		private void this_RouteChanged2(string route)
		{
			if (route == "Options")
			{
				OptionsMode = true;
				setBetsMode(false);
			}
			else if (route == "Bets")
			{
				OptionsMode = true;
				setBetsMode(true);
			}
			else
			{
				OptionsMode = false;
			}
		}

		private void OptionsInfoOE_NewQuote(QuoteMessage quote)
		{
			optionInfoOE.newQuote(quote);
		}

		private void this_AmountChanged(double amount)
		{
			orderInfoOE.Amount = amount;
		}

		private void OptionParamsOE_AmountChanged(double amount)
		{
			if (optionInfoOE != null)
			{
				optionInfoOE.Amount = amount;
			}
		}


		public void Autosizing()
		{
		}

		/// <summary>
		/// Shared handler for collapse and expand: it marks the change so RecalcMinHeight reads the
		/// toggled section's Expanded flag inverted.
		/// </summary>
		private void accountSymbolSection_OnCollapse(object sender, EventArgs e)
		{
			Autosizing();
			sectionsWasChanged = true;
			RecalcMinHeight();
		}

		public override Size GetDefaultHeight()
		{
			if(Utils.showCommissionsOE)
				return new Size(390, 440);
			else
				return new Size(390, 370);
		}

		/// <summary>
		/// Recalculates the size, then shows the generic title or the account/symbol summary.
		/// </summary>
		private void this_FitExpandedState(object sender, EventArgs e)
		{
			accountSymbolSection_OnCollapse(sender, e);
			if (!accountSymbolSection.Expanded)
			{
				accountSymbolSection.Text = Resources.getResource("orderentry.general");
			}
			else
			{
				this_UpdateAccountSymbolText();
			}
		}
		/// <summary>
		/// When Expanded is false the title is the generic label; otherwise it shows the order info
		/// summary.
		/// </summary>
		private void OrderInfoOE_OnCollapse(object sender, EventArgs e)
		{
			accountSymbolSection_OnCollapse(sender, e);
			if (!orderInfoSection.Expanded)
			{
				orderInfoSection.Text = Resources.getResource("orderentry.orderdetails");
			}
			else
			{
				OrderInfoOE_OnCollapse();
			}
		}
		private void OptionsInfoOE_OnCollapse(object sender, EventArgs e)
		{
			accountSymbolSection_OnCollapse(sender, e);
			if (!optionInfoSection.Expanded)
			{
				optionInfoSection.Text = Resources.getResource("oepanel.optionsInfo");
			}
			else
			{
				OptionsInfoOE_OnCollapse();
			}
		}


		private void this_UpdateAccountSymbolText()
		{
			// The title is left unchanged until both an account and a symbol are selected.
			if (accountSymbolOE.SelectedAccount != null && accountSymbolOE.SelectedSymbol != null)
			accountSymbolSection.Text = "Account: " + accountSymbolOE.SelectedAccount.ToString() + " Symbol: " + accountSymbolOE.SelectedSymbol;
		}

		private void OrderInfoOE_OnCollapse()
		{
			orderInfoSection.Text = orderInfoOE.GetShortInfo();
		}

		private void OptionsInfoOE_OnCollapse()
		{
			if (optionInfoSection != null && optionInfoOE != null)
			{
				optionInfoSection.Text = optionInfoOE.GetShortInfo();
			}
		}

		private bool getBetsMode()
		{
			return optionParamsOE != null && optionParamsOE.BetsMode;
		}

		/// <summary>
		/// Bets mode hides the option info section. Leaving bets mode shows it again only while
		/// options mode is on. The minimum size is then recalculated.
		/// </summary>
		private void setBetsMode(bool value)
		{
			SuspendLayout();
			if (optionParamsOE != null)
			{
				optionParamsOE.BetsMode = value;
			}
			if (value)
			{
				if (optionInfoSection != null)
				{
					optionInfoSection.Visible = false;
				}
			}
			else
			{
				if (optionsMode && optionInfoSection != null)
				{
					optionInfoSection.Visible = true;
				}
			}
			RecalcMinHeight();
			ResumeLayout();
		}

		public bool OptionsMode
		{
			get
			{
				return optionsMode;
			}
			// The current set of sections is hidden, the option sections are built on first use,
			// and then the target set is shown. Level 2 returns according to IsLevel2OEVisible.
			// Turning the mode off before options were ever built skips hiding them.
			set
			{
				SuspendLayout();
				optionsMode = value;
				if (value)
				{
					orderParamsSection.Visible = false;
					orderInfoSection.Visible = false;
					level2Section.Visible = false;
				}
				else
				{
					if (optionParamsOE != null)
					{
						optionParamsSection.Visible = false;
						optionInfoSection.Visible = false;
					}
				}

				if (value && optionParamsOE == null)
				{
					createOptionSections();
				}

				if (value)
				{
					optionParamsSection.Visible = true;
					optionInfoSection.Visible = true;
				}
				else
				{
					orderParamsSection.Visible = true;
					orderInfoSection.Visible = true;
					level2Section.Visible = IsLevel2OEVisible;
				}
				ResumeLayout();
				RecalcMinHeight();
			}
		}

		/// <summary>
		/// The new sections dock by the current orientation and start with the current account,
		/// symbol and MultyAccount before SetLastOption runs.
		/// </summary>
		private void createOptionSections()
		{
			SuspendLayout();
			//Option params
			optionParamsSection = new ExpandablePanel();
			optionParamsOE = new OptionParamsOEElement(app, sessionSettings);
			optionParamsSection.Size = new System.Drawing.Size(optionParamsOE.Width, optionParamsOE.Height + 20);
			optionParamsSection.AddControl(optionParamsOE);
			optionParamsOE.OnNewQuote += new NewQuoteHandler(OptionsInfoOE_NewQuote);
			optionParamsOE.AmountChanged += new AmountChangedHandler(OptionParamsOE_AmountChanged);
			optionParamsSection.HeaderVisible = false;
			optionParamsSection.Text = Resources.getResource("oepanel.optionsParam");
			optionParamsOE.Dock = DockStyle.Fill;
			optionParamsSection.Dock = DockStyle.Fill;

			//Option info
			optionInfoSection = new ExpandablePanel();
			optionInfoOE = new OptionInfoOEElement(app, sessionSettings);
			optionInfoSection.Size = new System.Drawing.Size(optionInfoOE.Width, optionInfoOE.Height + 20);
			optionInfoSection.AddControl(optionInfoOE);
			optionInfoOE.Dock = DockStyle.Fill;
			optionInfoSection.Text = Resources.getResource("oepanel.optionsInfo");
			if (PanelOrientation == Orientation.Vertical)
			{
				optionInfoSection.Dock = DockStyle.Bottom;
				optionInfoSection.collapsePanel.Dock = DockStyle.Top;
			}
			else
			{
				optionInfoSection.Dock = DockStyle.Right;
				optionInfoSection.collapsePanel.Dock = DockStyle.Left;
			}
			optionInfoSection.AutoSize = true;
			optionInfoSection.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;

			//fill options controls with current params
			optionInfoOE.Account = accountSymbolOE.SelectedAccount;
			optionInfoOE.Symbol = accountSymbolOE.SelectedSymbol;
			optionParamsOE.SelectedAccount = accountSymbolOE.SelectedAccount;
			optionParamsOE.SelectedInstrument = accountSymbolOE.SelectedSymbol;
			optionParamsOE.MultyAccount = orderParamsOE.MultyAccount;

			optionParamsOE.SetLastOption();

			optionParamsSection.OnCollapse += new EventHandler(accountSymbolSection_OnCollapse);
			optionParamsSection.OnExpand += new EventHandler(accountSymbolSection_OnCollapse);
			optionInfoSection.OnCollapse += new EventHandler(OptionsInfoOE_OnCollapse);
			optionInfoSection.OnExpand += new EventHandler(OptionsInfoOE_OnCollapse);

			optionInfoSection.Visible = false;
			optionParamsSection.Visible = false;

			// AddRange appends them at the back of the z-order.
			Controls.AddRange(new Control[] { this.optionInfoSection, this.optionParamsSection });

			ResumeLayout();
			optionInfoSection.Visible = true;
			optionParamsSection.Visible = true;
			// Sending the account section and then option info to the back makes option info dock
			// first at the edge, then the account section, then the Fill sections.
			accountSymbolSection.SendToBack();
			optionInfoSection.SendToBack();
		}

		public override void Destroy()
		{
			// The base is destroyed first, then the params, option params, account/symbol and
			// order info elements, each only if it was created.
			base.Destroy();

			if (orderParamsOE != null)
			{
				orderParamsOE.Destroy();
			}

			if (optionParamsOE != null)
			{
				optionParamsOE.Destroy();
			}

			if (accountSymbolOE != null)
			{
				accountSymbolOE.Destroy();
			}

			if (orderInfoOE != null)
			{
				orderInfoOE.Destroy();
			}
		}
		
		#region IDialogModeForOrderEntryPanel Members

		/// <summary>
		/// From now on, placing an order in the params element ends the dialog instead.
		/// </summary>
		public void ActivateDialogMode()
		{
			orderParamsOE.OnPlaceOrder+=new OnPlaceOrderDelegate(DefaultOrderEntryPanel_OnPlaceOrder);
			dialogMode = true;
		}

		private void DefaultOrderEntryPanel_OnPlaceOrder(object sender, Hashtable ht)
		{
			_orderParams = ht;
			// Setting DialogResult closes a form shown modally, so ParentForm must not be null
			// here.
			ParentForm.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Get returns the parameters of the placed order, or null until one is placed. Set ignores
		/// null and applies the account and symbol when present. It then runs the symbol handler
		/// without the suppression flag, so OnSymbolChanged is raised, and finally passes all
		/// values to the params element.
		/// </summary>
		public Hashtable OrderParams
		{
			get
			{
				return _orderParams;
			}
			set
			{
				if(value == null) return;
				if (value.ContainsKey(OrderEntryBase.VALUE_ACCOUNT))
				{
					accountSymbolOE.SetAccount((string)value[OrderEntryBase.VALUE_ACCOUNT]);
				}
				if (value.ContainsKey(OrderEntryBase.VALUE_SYMBOL))
				{
					accountSymbolOE.SetSymbol((string)value[OrderEntryBase.VALUE_SYMBOL]);
				}
				accountSymbolOE_SymbolChanged(accountSymbolOE.SelectedSymbol);
				orderParamsOE.SetParams(value);
			}
		}
		#endregion
	}
}
