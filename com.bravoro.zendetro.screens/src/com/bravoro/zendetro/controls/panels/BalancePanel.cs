/*
 * Shows one aggregated PositionBalance row per instrument symbol for the positions in the
 * application's MultiDataCache. populate rebuilds the positions table and the list2 grid by
 * feeding each cached position through orderAdd. The cache's add and remove events keep the rows
 * current until destroy detaches them. Rows are narrowed by account through comparers on column
 * 14, built by changeAccount or by dropped accounts. For admin users a UserSelector also picks
 * accounts, and the updatingSelector and fireChanging flags stop it and changeAccount from
 * triggering each other.
 */
#region Using directives

using System;
using System.Xml;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.controls.screen;
using NetTrader.controls.screen.filter;

#endregion

namespace com.bravoro.zendetro.controls.panels
{
	public class BalancePanel: ApplicationPanelNew
	{
		private UserSelector userSelector;
		/// <summary>
		/// Maps symbol to its PositionBalance; the same symbol string is the key used to remove the
		/// row from list2.
		/// </summary>
		private Hashtable positions;
		/// <summary>
		/// True while this code itself changes the selector, so selectedUserChanged ignores the
		/// resulting event.
		/// </summary>
		private bool updatingSelector = false;
		/// <summary>
		/// True while changeAccount runs on behalf of the selector, so it does not write the value
		/// back to it.
		/// </summary>
		private bool fireChanging = false;
		public BalancePanel(BaseApplication app):base(app)
		{
			positions = new Hashtable();
			Icon = Resources.getIcon("resources.panels.icons.balance.ico");
			initComponent(); 
			LinkingEnabled = true;

			ToolStripMenuItem line = new ToolStripMenuItem(Resources.getResource("pos.popup.closeall"));
			line.Click += new EventHandler(closeAllPositions);
			line.Tag = "pos.popup.closeall";
			popupMenu1.Items.Add(line);
			line.Visible = !FApp.MultiDataCache.isAllowed("FUNCTION_CLOSE_POSITIONS_DISABLE", null);

			addMenusToEnd(true);

			list2 = new SelectedTableNew(new PositionBalance(), popupMenu1);
			Bounds = new Rectangle(0, 0, 795, 300);


			Controls.Add(list2);
			list2.TypesOfItems = new Type[] { typeof(User), typeof(AccountItem), typeof(PositionBalance) };
			list2.DropOperation += new Const.OnDropOperation(list1_DropOperation);
			list2.FilterOperation += new OnFilterOperation(populate);
			list2.AmountChanged += new SelectedTableNew.AmountChangeHandler(SetAmountText);
			list2.Dock = DockStyle.Fill;
			list2.BringToFront();
			VisName = Resources.getResource("Balance");
			this.dockState = Crownwood.DotNetMagic.Docking.State.DockBottom;
			// setFilter registers column 14 before the first population, because isShown and the
			// account comparers rely on it.
			setFilter();
			clickAutosize(null, null);
			ReInitialize();

			jbInit();


			BaseApplication.App.MultiDataCache.AddPositionEvent += new OnAddPositionDelegate(orderAdd);
			BaseApplication.App.MultiDataCache.RemovePositionEvent += new OnRemovePositionDelegate(orderRemove);
			((AdvancedDataGridViewTextBoxColumn)(object)list2.table.Columns[0]).TotalText = Resources.getResource("Total:");

			EnableAdvancedTitleBar();
			titleToolStrip.EnableViewMode = true;
			list2.CellClass = typeof(BalanceCell);
			ShowAmountText = true;
		}

		public override void ReInitialize()
		{
			if (FApp.MultiDataCache.IsUserAdmin() && FApp != null)
			{
				if (userSelector == null)
				{
					// The selector is built only once. PopulateUsers runs with updatingSelector
					// set so its events do not refilter the panel, and the handler is attached
					// only after "All" is selected.
					userSelector = new UserSelector(FApp.MultiDataCache);
					updatingSelector = true;
					userSelector.PopulateUsers();
					updatingSelector = false;
					userSelector.Dock = DockStyle.Top;
					userSelector.SelectedUser = "All";
					userSelector.UserChanged += new EventHandler(selectedUserChanged);
					Controls.Add(userSelector);
				}
				userSelector.Visible = true;
				// Sending the title strip to the back makes it dock first, so it stays above the
				// selector at the top.
				if (titleToolStrip != null)
					titleToolStrip.SendToBack();
			}
			else
				if (userSelector != null)
					userSelector.Visible = false;
		}

		public void closeAllPositions(Object event_sender, EventArgs e)
		{
			PositionBalance positionBalance = list2.SelectedItem as PositionBalance;
			// Does nothing unless the selected row is a PositionBalance with an instrument.
			if (positionBalance != null && positionBalance.instrument != null)
				ClosePosScr.ShowForm(positionBalance.instrument.DataCache, positionBalance.instrument.Name, false);
		}

		private void orderRemove(BaseDataCache dataCache, Position position)
		{
			if (!Utils.LoadCache)
				return;
			if (list2 == null || list2.table == null)
				return;

			// The event may come from another thread; Invoke runs the handler synchronously on the
			// grid's thread.
			if (list2.table.InvokeRequired)
			{
				list2.table.Invoke((OnRemovePositionDelegate)orderRemove, dataCache, position);
				return;
			}
			// Keys are collected first because a Hashtable cannot be changed while it is being
			// enumerated.
			ArrayList removed = new ArrayList();
			foreach (DictionaryEntry entry in positions)
			{
				PositionBalance positionBalance = (PositionBalance)entry.Value;
				// Only balances holding this order number are touched, and a row is dropped only
				// when removePosition reports true.
				if (positionBalance.ContainsPosition(position.OrderNumber))
					if (positionBalance.removePosition(position))
					{
						removed.Add(entry.Key);
					}
			}
			foreach (Object key in removed)
			{
				list2.removeItem(key.ToString());
				positions.Remove(key);
			}
		}

		private void orderAdd(BaseDataCache dataCache, Position position)
		{
			if (!Utils.LoadCache)
				return;
			if (list2 == null || list2.table == null)
				return;

			if (list2.table.InvokeRequired)
			{
				list2.table.Invoke((OnAddPositionDelegate)orderAdd, dataCache, position);
				return;
			}
			// Positions of hidden accounts and option positions never reach the table.
			if (isShown(position) && !position.isOption())
			{
				string symbol = position.Symbol;
				PositionBalance positionBalance = (PositionBalance)positions[symbol];
				if (positionBalance == null)
				{
					// A balance is created for the first position of a symbol; if the cache knows
					// no such instrument, the position is skipped.
					com.bravoro.zendetro.cache.IInstrument instrument = dataCache.getInstrumentByName(symbol);
					if (instrument != null)
					{
						positionBalance = new PositionBalance(instrument, 0.0f, 0.0f, FApp.Settings);
						positions[symbol] = positionBalance;
						positionBalance.addPosition(position);
						list2.addItem(positionBalance);
					}
					else
						return;
				}
				else
				{
					positionBalance.addPosition(position);
				}
				// SelectedUser decides whose positions the balance reflects. With no filter, an
				// admin gets null and other users get the active user. With a filter and a
				// selector, a single login such as "u1" gives that user, while "u1,u2" gives null.
				if (!list2.filter.FilterEnabled)
				{
					if (FApp.MultiDataCache.IsUserAdmin())
						positionBalance.SelectedUser = null;
					else
						positionBalance.SelectedUser = FApp.MultiDataCache.ActiveUser;
				}
				else
					if (userSelector != null)
					{
						string[] users = userSelector.SelectedUser.Split(new char[] { ','}, StringSplitOptions.RemoveEmptyEntries);
						if (users.Length == 1)
							positionBalance.SelectedUser = FApp.MultiDataCache.getUserByLogin(users[0]);
						else
							positionBalance.SelectedUser = null;
					}
					else
						positionBalance.SelectedUser = null;
				positionBalance.fireUpdate();
			}
		}

		private void initComponent()
		{
			AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			ClientSize = new System.Drawing.Size(450, 300);
			Name = "Balance";
			StartPosition = FormStartPosition.Manual;
		}

		private void clickAutosize()
		{
			// Grouping is saved and restored around the rebuild so clearing the grid does not lose
			// it.
			list2.table.SaveGroupingState();
				list2.clearAll();
				populate();
			list2.table.RestoreGroupingState();
		}

		public override void UpdateTotal()
		{
			foreach (PositionBalance pb in positions.Values)
			{
				pb.recalcProfit();
			}
			list2.table.UpdateTotals();
			base.UpdateTotal();
		}

		protected override void list1_DropOperation(object[] droppedItems)
		{
			Filter filter = new Filter(list2.FColIndexer);
			filter.FilterEnabled = true;
			filter.FilteringRule = FilteringRule.Or;
			// Each dropped AccountItem adds a column-14 comparer for its login to one Or filter; a
			// dropped PositionBalance swaps grid rows at the cursor, and other items are ignored.
			foreach (Object o in droppedItems)
			{
				if (o is AccountItem)
				{
					AccountItem ai = (AccountItem)o;
					filter.Add(new NetTrader.controls.screen.filter.NewComparer(14, FiltrationType.NotEquals, ai.User.Login));
					list2.filter = filter;
				}
				else if (o is PositionBalance)
				{
					list2.table.SwapRowData(System.Windows.Forms.Cursor.Position);
				}
			}


		}
		public override void changeAccount(string newName, bool notifyLinkingPanels)
		{
			Filter filter = new Filter(list2.FColIndexer);
			// "All" leaves the new filter disabled and empty. Otherwise names are comma-separated,
			// and a bracketed entry names a group: "a,[g]" adds a comparer for a and one for each
			// account of group g.
			if (newName != "All")
			{
				filter.FilterEnabled = true;
				filter.FilteringRule = FilteringRule.Or;
				string[] users = newName.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				string[] accountsFromGroup;
				for (int i = 0; i < users.Length; i++)
				{
					if (users[i].StartsWith("["))
					{
						accountsFromGroup = FApp.MultiDataCache.AccountsGroupManager.GetAccountsFromGroup((users[i].TrimStart(new char[] { '[' }).TrimEnd(new char[] { ']' })));
						for (int j = 0; j < accountsFromGroup.Length; j++)
						{
							filter.Add(new NetTrader.controls.screen.filter.NewComparer(14, FiltrationType.NotEquals, accountsFromGroup[j]));
						}
					}
					else
						filter.Add(new NetTrader.controls.screen.filter.NewComparer(14, FiltrationType.NotEquals, users[i]));
				}
			}
			list2.filter = filter;
			// The selector is updated under updatingSelector so its event is ignored, and is left
			// alone when the change came from the selector.
			if (userSelector != null && !fireChanging)
			{
				updatingSelector = true;
				userSelector.SelectedUser = newName;
				updatingSelector = false;
			}
			base.changeAccount(newName, notifyLinkingPanels);
		}
		private void selectedUserChanged(object sender, EventArgs e)
		{
			if (!updatingSelector)
			{
				fireChanging = true;
				changeAccount(userSelector.SelectedUser, true);
				fireChanging = false;
			}
		}

		public override void destroy()
		{
			BaseApplication.App.MultiDataCache.AddPositionEvent -= new OnAddPositionDelegate(orderAdd);
			BaseApplication.App.MultiDataCache.RemovePositionEvent -= new OnRemovePositionDelegate(orderRemove);
			base.destroy();
		}
		public bool isShown(Position p)
		{
			// The account is compared with the column-14 comparers.
			return IsAccountShown(14, () => p.Account.ToString());
		}

		public override void populate()
		{
			// Nothing is loaded until Utils.LoadCache is true; orderAdd applies the same check to
			// live events.
			if (!Utils.LoadCache)
				return;
			list2.BeginUpdate();
			positions.Clear();
			list2.clearAll();
			ArrayList orders = FApp.MultiDataCache.PositionsList;
			foreach (Position p in orders)
			{
				orderAdd(p.DataCache, p);
			}
			list2.EndUpdate(NewCreatedPanel);
			base.populate();
			list2.Resort();
		}

		public void setFilter()
		{
			// Adding key 14 throws if it is already present, so this runs once per panel; column
			// 14 also gets an empty dictionary entry.
			Hashtable colIndexer = list2.FColIndexer;
			colIndexer.Add(14, new AdvancedDataGridViewTextBoxColumn(Resources.getResource("events.user"), Resources.getResource("events.user"), AdvancedDataGridViewTextBoxColumnSortRule.Text));
			Filter filter = new Filter(colIndexer);

			Hashtable foo = new Hashtable();
			list2.dictionary[14] = foo;

			list2.SetFilter(filter);
		}

		public override System.Xml.XmlElement XmlSettings
		{
			get
			{
				// The base settings must carry a name attribute, which is overwritten with the
				// ToString value.
				XmlElement settings = base.XmlSettings;
				settings.Attributes["name"].Value = this.ToString();
				return settings;
			}
			set
			{
				base.XmlSettings = value;
			}
		}

		public override string ToString()
		{
			return "BALANCEPANEL";
		}
		public override string getSymbol()
		{
			// Only the first selected row counts; with none selected, the base symbol is returned.
			IEnumerator i = list2.SelectedItems.GetEnumerator();
			if (i.MoveNext())
			{
				PositionBalance selectedAccount = (PositionBalance)i.Current;
				return selectedAccount.instrument.Name;
			}
			return base.getSymbol();
		}
	}
}
