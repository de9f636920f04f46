/*
 * Shows the strategies held in the application's multi-data cache as rows of a docked table, and
 * lets the user add, set up, remove and edit them inline. Edits made here are not applied to the
 * rows directly: they go to the cache through OnStrategyEdit. While connected to the core, the
 * panel listens to the cache's StrategyEdit event, and setup2 updates the rows from it.
 * XmlSettings saves every cached strategy under an "items" element and, on load, replaces the
 * cache contents with the parsed ones. jbInit has to run before the table is used, because it
 * builds the table, the popup menu and all their handlers.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Docking;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.controls.table.setupscreen;
using static com.bravoro.zendetro.util.XmlSaverLoader;


namespace com.bravoro.zendetro.controls.panels
{
	public class StrategPanel : LinkingCompositPanel
	{
		public ImageList imageList1;
		private System.ComponentModel.IContainer components;
		StrategyResult strategies;
		ToolStripMenuItem setup;
		ToolStripMenuItem remove;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container ();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager (typeof(StrategPanel));
			this.imageList1 = new System.Windows.Forms.ImageList (this.components);
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageList1.ImageSize = new System.Drawing.Size (16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject ("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.AutoScaleBaseSize = new System.Drawing.Size (5, 13);
			this.ClientSize = new System.Drawing.Size (292, 273);
			this.Name = "Strategies";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
		}
		/// <summary>
		/// Any exception from jbInit is only written to the error stream, so construction goes on
		/// with whatever part of the table and menu was built. The title, bottom-dock state and
		/// autosize are then applied.
		/// </summary>
		public StrategPanel (BaseApplication application) : base(application)
		{
			this.Icon = Resources.getIcon("resources.panels.icons.strategy.ico");
			try
			{
				jbInit ();
			}
			catch (Exception e)
			{
				Utils.WriteStackTrace (e, Console.Error);
			}


			this.VisName = Resources.getResource("panel.strategies");

			this.dockState = State.DockBottom;
			this._floatState = false;
			clickAutosize (null, null);
		}

		protected override void OnConnectToCore()
		{
			// The handler added here is removed on disconnect and again in destroy. A fresh
			// delegate instance still removes the earlier one, because delegate equality compares
			// target and method. Removing a handler that was never added does nothing.
			FApp.MultiDataCache.StrategyEdit += new EditCollectDelegate (setup2);

			base.OnConnectToCore ();
		}

		protected override void OnDisconnectFromCore()
		{
			FApp.MultiDataCache.StrategyEdit -= new EditCollectDelegate (setup2);
			base.OnDisconnectFromCore ();
		}

		public override void destroy ()
		{
			if (FApp != null)
			{
				FApp.MultiDataCache.StrategyEdit -= new EditCollectDelegate (setup2);
			}

			base.destroy ();
		}


		public override void jbInit()
		{
			this.InitializeComponent ();

			strategies = new StrategyResult(FApp.MultiDataCache);
			this.AddBottomPanel(strategies);

			this.LeftPanelVisible = false;
			this.RightPanelVisible = false;
			this.TopPanelVisible = false;
			this.MainPanel.HeaderVisible = false;
			this.BottomPanelExpanded = false;
			this.BottomPanel.Text = "Trade details";
			this.BottomPanelVisible = false;



			ToolStripMenuItem tmp;

			tmp = new ToolStripMenuItem(Resources.getResource("strategy.popup.add"));
			tmp.Click += new EventHandler(addNewStrategy);
			tmp.Image = Resources.getBmp("resources.main.scriptNew.gif");
			popupMenu1.Items.Add(tmp);
			this.remove = tmp;

			tmp = new ToolStripMenuItem(Resources.getResource("strateg.popup.setup"));
			tmp.Click += delegate
			{
				setupStrategy(null, null);
			};
			tmp.Image = Resources.getBmp("resources.main.scriptEdit.gif");
			popupMenu1.Items.Add(tmp);
			this.setup = tmp;

			tmp = new ToolStripMenuItem(Resources.getResource("strateg.popup.remove"));
			tmp.Click += delegate
			{
				removeStrategy(null, null);
			};
			tmp.Image = Resources.getBmp("resources.main.scriptDelete.gif");
			popupMenu1.Items.Add(tmp);
			this.remove = tmp;


			addMenusToEnd(true);
			this.list2 = new SelectedTableNew(new StrategyItem(), popupMenu1);
			this.Bounds = new System.Drawing.Rectangle(0, 0, 795, 207);
			// The drop types are the base singleTypes with StrategyItem appended. For example,
			// three single types give a four-element array whose last entry is StrategyItem.
			Type[] st = new Type[singleTypes.Length + 1];
			for(int i = 0; i < singleTypes.Length; i++)
			{
				st[i] = singleTypes[i];
			}
			st[st.Length - 1] = typeof(StrategyItem);
			this.list2.TypesOfItems = st;
			this.list2.DropOperation += new Const.OnDropOperation (list1_DropOperation);
			this.list2.AfterEditItem += new SelectedTableNew.EditItemHandler(
				list2_AfterEditItem);
			this.list2.ItemMouseDoubleClick += new SelectedTableNew.ItemMouseDoubleClickHandler(
				delegate(ITableItem item)
			{
				setupStrategy(null, null);
			});

			this.list2.table.SelectionChanged += new EventHandler(
				delegate
			{
			});
			this.list2.table.HiddenTotal = true;
			this.list2.table.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
			this.Controls.Add(this.list2);
			this.list2.Dock = DockStyle.Fill;
			this.list2.BringToFront();
		}
		/// <summary>
		/// The subindex picks the edited column. oldvalue is what gets written into the strategy,
		/// so it carries the value to store. For the enabled and direction columns, the integer col
		/// is used instead. Any subindex, including one not listed, ends with an Update notice to
		/// the cache.
		/// </summary>
		void list2_AfterEditItem (ITableItem selectedItem, int subindex, object oldvalue, int col)
		{
			StrategyItem si = (StrategyItem)selectedItem;
			switch (subindex)
			{
				case 2:
					{
						// An empty symbol returns before the Update notice. A name the cache
						// doesn't know leaves the symbol unchanged, but the notice is still sent.
						if (oldvalue == null || string.IsNullOrEmpty((oldvalue as string)))
							return;
						if (FApp.MultiDataCache.getInstrumentByName(oldvalue.ToString()) != null)
							si.Strategy.Symbol = oldvalue.ToString();
						break;
					}
				case 3:
					{
						// The period is looked up by name. A strategy with no parent is treated as
						// not custom.
						si.Strategy.Period = Periods.getTicByName(oldvalue.ToString(), si.Strategy.Parent != null ? si.Strategy.Parent.IsCustom : false);
						break;
					}
				case 4:
					{
						si.Strategy.Enabled = col;
						break;
					}
				case 5:
					{
						// The cell value arrives as a boxed double, so it must be unboxed to
						// double before the int cast; a direct int unbox would throw. The cast
						// truncates, so 2.7 becomes 2.
						si.Strategy.Amount = (int)(double)oldvalue;
						break;
					}
				case 6:
					{
						si.Strategy.Direction = (StrategyTradeKinds)col;
						break;
					}
				case 7:
					{
						si.Strategy.Account = (string)oldvalue;
						break;
					}
				case 8:
					{
						si.Strategy.Route = (string)oldvalue;
						break;
					}
				case 9:
					{
						// Trading round the clock locks the start and end time columns, and
						// turning it off unlocks them again.
						si.Strategy.TradeRoundClock = (bool)oldvalue;
						list2.SetSubItemProperty(selectedItem, 10, SelectedTableNew.PropertyCode.Editable, !si.Strategy.TradeRoundClock);
						list2.SetSubItemProperty(selectedItem, 11, SelectedTableNew.PropertyCode.Editable, !si.Strategy.TradeRoundClock);
						break;
					}
				case 10:
					{
						// Times from the editor are stored as UTC.
						si.Strategy.StartTime = ((DateTime)oldvalue).ToUniversalTime();
						break;
					}
				case 11:
					{
						si.Strategy.EndTime = ((DateTime)oldvalue).ToUniversalTime();
						break;
					}
			}
			this.FApp.MultiDataCache.OnStrategyEdit(si.Strategy, EditActions.Update);
		}

		public override XmlElement XmlSettings
		{
			get
			{
				XmlElement root = base.XmlSettings;
				// The name attribute is set from ToString, so it is always "STRATEGPANEL". This
				// relies on the base element already having a "name" attribute.
				root.Attributes["name"].Value = ToString();
				XmlElement items = XMLCreator.CreateElement("items");
				List<Strategy> strats = FApp.MultiDataCache.Strategies;
				foreach (Strategy strategy in strats)
				{
					items.AppendChild(strategy.ToXml());
				}
				root.AppendChild(items);
				return root;
			}
			set
			{
				// Only the first "items" child is read. If there is none, the cache is left as it
				// is. Otherwise Clear is sent first, so the loaded set replaces the current one
				// instead of merging with it. Entries that FromXml turns into null are skipped.
				XmlNode items = null;
				foreach (XmlNode child in value.ChildNodes)
				{
					if (child.Name == "items")
					{
						items = child;
						break;
					}
				}
				if (items != null)
				{
					FApp.MultiDataCache.OnStrategyEdit(null, EditActions.Clear);
					foreach (XmlNode strat in items.ChildNodes)
					{
						Strategy strategy = Strategy.FromXml(FApp, strat);
						if (strategy != null)
						{
							FApp.MultiDataCache.OnStrategyEdit(strategy, EditActions.Insert);
						}
					}
				}
				base.XmlSettings = value;
			}
		}

		/// <summary>
		/// Setup and remove are shown only while a row is selected.
		/// </summary>
		public override void preparePopup()
		{
			if (setup != null)
			{
				this.setup.Visible = (list2.SelectedItem != null);
			}
			if (remove != null)
			{
				this.remove.Visible = (list2.SelectedItem != null);
			}
		}

		protected override void list1_DropOperation (object[] droppedItems)
		{
			foreach (object item in droppedItems)
			{
				if (item is StrategyItem)
				{


					// A dropped StrategyItem swaps row data at the current cursor position. Other
					// dropped objects are ignored here.
					this.list2.table.SwapRowData (Cursor.Position);
				}
			}

		}

		/// <summary>
		/// The table is rebuilt from the cache list in that list's order.
		/// </summary>
		public override void populate()
		{
			this.list2.clearAll ();
			List<Strategy> strats = FApp.MultiDataCache.Strategies;
			foreach (Strategy strategy in strats)
			{
				this.list2.addItem(new StrategyItem (strategy));
			}
			base.populate ();
		}

		public override string ToString ()
		{
			return "STRATEGPANEL";
		}

		/// <summary>
		/// Insert first removes any row with the same id, so re-inserting a strategy never leaves a
		/// duplicate row. Update only redraws a row that already exists; an unknown id is ignored.
		/// </summary>
		void setup2 (object sender, EditActions action, object editeItem)
		{
			Strategy strategy = (Strategy)editeItem;
			switch (action)
			{
				case EditActions.Insert:
					this.list2.removeItem (strategy.Id.ToString());
					this.list2.addItem (new StrategyItem (strategy));
					this.list2.Refresh ();
					break;
				case EditActions.Delete:
					this.list2.removeItem (strategy.Id.ToString());
					break;
				case EditActions.Clear:
					this.list2.clearAll ();
					break;
				case EditActions.Update:
					StrategyItem item = (StrategyItem)this.list2.rows[strategy.Id.ToString()];
					if (item != null)
					{
						this.list2.updateItem (item);
					}
					break;


			}
		}
		/// <summary>
		/// The strategy is disabled while its properties dialog is open. The earlier Enabled value
		/// is put back only when editProperties returns false.
		/// </summary>
		public static void EditStratParameters(Strategy strat)
		{
			ArrayList Properties = strat.Properties;
			int enabled = strat.Enabled;
			strat.Enabled = 0;
			if (!TradePanel.TradePanelInstance.editProperties(Properties, (ICaller)strat, strat.Name, false, false))
			{
				strat.Enabled = enabled;
			}
		}

		/// <summary>
		/// Setup and remove act only when exactly one row is selected; any other selection count
		/// does nothing.
		/// </summary>
		void setupStrategy (object sender, EventArgs e)
		{
			if (this.list2.SelectedItems.Count == 1)
			{
				StrategyItem item = (StrategyItem)this.list2.SelectedItems[0];
				if (item != null)
				{
					EditStratParameters (item.Strategy);
					this.FApp.MultiDataCache.OnStrategyEdit(item.Strategy, EditActions.Update);
				}
			}
		}
		void removeStrategy (object sender, EventArgs e)
		{
			if (this.list2.SelectedItems.Count == 1)
			{
				StrategyItem item = (StrategyItem)this.list2.SelectedItems[0];
				this.FApp.MultiDataCache.OnStrategyEdit(item.Strategy, EditActions.Delete);
			}
		}

		void addNewStrategy (object sender, EventArgs e)
		{
			// A null result from the lookup means nothing was chosen, so nothing is added. The
			// symbol is the default symbol if one is set, otherwise the first sorted instrument
			// name. With no instruments at all, the method returns without adding a strategy.
			string direcive = ScriptsLookupPanel.ShowScriptsLookupModal(ScriptLookupMode.STRATEGIES);
			if (direcive != null)
			{
				string symbol = Utils.defaultSymbol;
				if (string.IsNullOrEmpty(symbol))
				{
					string[] temp = FApp.MultiDataCache.getSortedInstrumNames();
					if (temp.Length > 0)
						symbol = temp[0];
				}
				if (string.IsNullOrEmpty(symbol))
					return;
				Strategy newItem = BaseApplication.App.MultiDataCache.AddStrategy(direcive, symbol, 1, false);
				if (newItem != null)
				{
					ArrayList Properties = newItem.Properties;
					DynProperty dp = DynProperty.getPropertyByName(Properties, "Mode");
					if (dp != null)
					{
						// The Mode property, if present, is set to this resource text before the
						// setup screen opens.
						dp.Value = Resources.getResource("<strategy_setup_scr_mode>2");
					}
					PropertySetupScreen.DynPropScr(Properties, newItem, newItem.Name, false, false);
				}

			}
		}
	}
}
