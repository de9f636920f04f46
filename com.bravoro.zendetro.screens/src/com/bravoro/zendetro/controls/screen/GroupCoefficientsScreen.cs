/*
 * Modal dialog that splits one order amount across accounts, per symbol, and lets the user review
 * and edit the split before pressing OK. The constructor works out each account's amounts from its
 * group's allocation type, applies multi-instrument weights, clamps and rounds the amounts, then
 * builds one tab per group plus a Non-group tab. Changing tabs refills the table with that group's
 * accounts. Table edits write straight back into each AccountInfo's symbolsAmount, and a timer
 * keeps the total label current. When lots are not shown, amounts are held in units while the
 * dialog is open and converted back to lots on OK.
 */
namespace com.bravoro.zendetro.controls.screen
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;
	using com.bravoro.zendetro.cache;
	using com.bravoro.zendetro.controls.element;
	using com.bravoro.zendetro.gui.element;
	using com.bravoro.zendetro.util;
	using Crownwood.DotNetMagic.Controls;

	public class GroupCoefficientsScreen : Form
	{
		#region Variables

		private System.ComponentModel.IContainer components;
		private Button cancelButton;
		private Button okButton;
		private Crownwood.DotNetMagic.Controls.TabControl groupsTabControl;
		private Crownwood.DotNetMagic.Controls.TabPage tabPage1;
		private Crownwood.DotNetMagic.Controls.TabPage tabPage2;
		private System.Windows.Forms.Panel tablePanel;
		private Label baseAmountLabel;
		private AdvancedPanel advancedPanel1;
		private Label totalAmountlabel;
		private Label baseAmountMessage;
		private Label totalAmountMessage;
		/// <summary>
		/// Distinct groups of the passed accounts, in the order they are first seen; the tab order
		/// follows this list.
		/// </summary>
		private List<AccountsGroup> groups;
		private SelectedTableNew selectedOrdersTable;
		/// <summary>
		/// The same list that was passed to the constructor; every computed and edited amount is
		/// stored in its entries.
		/// </summary>
		private List<AccountInfo> orders;
		private bool isGroup = false;
		/// <summary>
		/// The constituent symbols of a multi-instrument, or otherwise just the one symbol. Every
		/// amount loop runs over this array.
		/// </summary>
		private string[] symbols;
		private MultiInstrument multiInstrument;
		private string symbol = "";
		private string amountSuffix = "";
		#endregion

		#region Dispose
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}
		#endregion
		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.cancelButton = new Button();
			this.okButton = new Button();
			this.groupsTabControl = new Crownwood.DotNetMagic.Controls.TabControl();
			this.tabPage1 = new Crownwood.DotNetMagic.Controls.TabPage();
			this.tabPage2 = new Crownwood.DotNetMagic.Controls.TabPage();
			this.tablePanel = new System.Windows.Forms.Panel();
			this.baseAmountLabel = new Label();
			this.advancedPanel1 = new AdvancedPanel();
			this.totalAmountlabel = new Label();
			this.baseAmountMessage = new Label();
			this.totalAmountMessage = new Label();
			this.groupsTabControl.SuspendLayout();
			this.advancedPanel1.SuspendLayout();
			this.SuspendLayout();
			//
			// cancelButton
			//
            this.cancelButton.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(321, 320);
			this.cancelButton.Name = "button2";
			this.cancelButton.Size = new System.Drawing.Size(118, 27);
			this.cancelButton.TabIndex = 17;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			//
			// okButton
			//
            this.okButton.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.okButton.Location = new System.Drawing.Point(197, 320);
			this.okButton.Name = "button1";
			this.okButton.Size = new System.Drawing.Size(118, 27);
			this.okButton.TabIndex = 16;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new EventHandler(this.okButton_Click);
			//
			// groupsTabControl
			//
			this.groupsTabControl.Appearance = Crownwood.DotNetMagic.Controls.VisualAppearance.MultiDocument;
			this.groupsTabControl.Location = new System.Drawing.Point(2, 1);
			this.groupsTabControl.Name = "groupsTab";
			this.groupsTabControl.OfficeDockSides = false;
			this.groupsTabControl.SelectedIndex = 0;
			this.groupsTabControl.ShowArrows = false;
			this.groupsTabControl.ShowClose = false;
			this.groupsTabControl.ShowDropSelect = false;
			this.groupsTabControl.Size = new System.Drawing.Size(426, 24);
			this.groupsTabControl.Style = Crownwood.DotNetMagic.Common.VisualStyle.Plain;
			this.groupsTabControl.TabIndex = 18;
			this.groupsTabControl.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] {
																								  this.tabPage1,
																								  this.tabPage2});
			this.groupsTabControl.TextTips = true;
			this.groupsTabControl.SelectionChanged += new Crownwood.DotNetMagic.Controls.SelectTabHandler(groupsTabControl_SelectionChanged);
			//
			// tabPage1
			//
			this.tabPage1.InactiveBackColor = Color.Empty;
			this.tabPage1.InactiveTextBackColor = Color.Empty;
			this.tabPage1.InactiveTextColor = Color.Empty;
			this.tabPage1.Location = new System.Drawing.Point(1, 24);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.SelectBackColor = Color.Empty;
			this.tabPage1.SelectTextBackColor = Color.Empty;
			this.tabPage1.SelectTextColor = Color.Empty;
			this.tabPage1.Size = new System.Drawing.Size(424, 0);
			this.tabPage1.TabIndex = 4;
			this.tabPage1.TitleRec = new Rectangle(2, 7, 32, 15);
			this.tabPage1.ToolTip = "Page";
			//
			// tabPage2
			//
			this.tabPage2.InactiveBackColor = Color.Empty;
			this.tabPage2.InactiveTextBackColor = Color.Empty;
			this.tabPage2.InactiveTextColor = Color.Empty;
			this.tabPage2.Location = new System.Drawing.Point(1, 24);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.SelectBackColor = Color.Empty;
			this.tabPage2.Selected = false;
			this.tabPage2.SelectTextBackColor = Color.Empty;
			this.tabPage2.SelectTextColor = Color.Empty;
			this.tabPage2.Size = new System.Drawing.Size(424, 0);
			this.tabPage2.TabIndex = 5;
			this.tabPage2.TitleRec = new Rectangle(39, 7, 29, 15);
			this.tabPage2.ToolTip = "Page";
			//
			// tablePanel
			//
			this.tablePanel.Location = new System.Drawing.Point(1, 25);
			this.tablePanel.Name = "tablePanel";
			this.tablePanel.Size = new System.Drawing.Size(428, 222);
			this.tablePanel.TabIndex = 19;
			//
			// baseAmountLabel
			//
			this.baseAmountLabel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(204)));
			this.baseAmountLabel.ForeColor = System.Drawing.Color.Black;
			this.baseAmountLabel.Location = new System.Drawing.Point(9, 268);
			this.baseAmountLabel.Name = "baseAmountLabel";
			this.baseAmountLabel.Size = new System.Drawing.Size(98, 16);
			this.baseAmountLabel.TabIndex = 20;
			this.baseAmountLabel.Text = "Base amount:";
			//
			// advancedPanel1
			//
			this.advancedPanel1.BorderColor = System.Drawing.Color.Gray;
			this.advancedPanel1.Controls.Add(this.groupsTabControl);
			this.advancedPanel1.Controls.Add(this.tablePanel);
			this.advancedPanel1.Location = new System.Drawing.Point(10, 11);
			this.advancedPanel1.Name = "advancedPanel1";
			this.advancedPanel1.Size = new System.Drawing.Size(430, 248);
			this.advancedPanel1.TabIndex = 21;
			//
			// totalAmountlabel
			//
			this.totalAmountlabel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(204)));
			this.totalAmountlabel.ForeColor = System.Drawing.Color.Black;
			this.totalAmountlabel.Location = new System.Drawing.Point(9, 287);
			this.totalAmountlabel.Name = "totalAmountlabel";
			this.totalAmountlabel.Size = new System.Drawing.Size(98, 16);
			this.totalAmountlabel.TabIndex = 22;
			this.totalAmountlabel.Text = "Total amount:";
			//
			// baseAmountMessage
			//
			this.baseAmountMessage.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(204)));
			this.baseAmountMessage.ForeColor = System.Drawing.Color.Maroon;
			this.baseAmountMessage.Location = new System.Drawing.Point(97, 268);
			this.baseAmountMessage.Name = "baseAmountValue";
			this.baseAmountMessage.Size = new System.Drawing.Size(98, 16);
			this.baseAmountMessage.TabIndex = 23;
			this.baseAmountMessage.Text = " ";
			//
			// totalAmountMessage
			//
			this.totalAmountMessage.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(204)));
			this.totalAmountMessage.ForeColor = System.Drawing.Color.Maroon;
			this.totalAmountMessage.Location = new System.Drawing.Point(97, 287);
			this.totalAmountMessage.Name = "totalAmountValue";
			this.totalAmountMessage.Size = new System.Drawing.Size(98, 16);
			this.totalAmountMessage.TabIndex = 24;
			this.totalAmountMessage.Text = " ";
			//
			// GroupCoefficientsScreen
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(451, 362);
			this.Controls.Add(this.totalAmountMessage);
			this.Controls.Add(this.baseAmountMessage);
			this.Controls.Add(this.totalAmountlabel);
			this.Controls.Add(this.advancedPanel1);
			this.Controls.Add(this.baseAmountLabel);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "GroupCoefficientsScreen";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Amounts Confirmation";
			this.groupsTabControl.ResumeLayout(false);
			this.advancedPanel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		public GroupCoefficientsScreen()
		{
			InitializeComponent();
		}

		#region Constructors
		public GroupCoefficientsScreen(List<AccountInfo> accounts, string symbol, double amount)
		{
			InitializeComponent();

			orders = accounts;
			this.symbol = symbol;

			// A multi-instrument expands into its symbols, and each symbol's amount is later
			// scaled by that symbol's weight.
			if (BaseApplication.App.MultiDataCache.IsMultiInstrument(symbol))
			{
				isGroup = true;
				multiInstrument = BaseApplication.App.MultiDataCache.GetMultiInstrument(symbol);
				symbols = multiInstrument.Symbols.ToArray();
			}
			else
				symbols = new string[] { symbol };

			selectedOrdersTable = new SelectedTableNew(new AccountSymbolItem(null, null, -1), null);
			selectedOrdersTable.Dock = System.Windows.Forms.DockStyle.Fill;
			selectedOrdersTable.table.AutoShrink = true;
			selectedOrdersTable.AfterEditItem += new SelectedTableNew.EditItemHandler(selectedOrdersTable_AfterEditItem);
			tablePanel.Controls.Add(this.selectedOrdersTable);
			#region Count Amount

			groups = new List<AccountsGroup>();
			for (int i = 0; i < accounts.Count; i++)
			{
				if (accounts[i].group != null && !groups.Contains(accounts[i].group))
				{
					groups.Add(accounts[i].group);
				}
			}

			IInstrument instrument = BaseApplication.App.MultiDataCache.getInstrumentByName(symbol);
			// The minimum amount serves both as the lower clamp and as the step used for rounding
			// below.
			decimal ModOfAmount = (decimal)(float)BaseApplication.App.MultiDataCache.getMinAmount(symbol, null);
			decimal max = (decimal)(float)BaseApplication.App.MultiDataCache.getMaxAmount(symbol, null);

			amountSuffix = BaseApplication.App.Settings.ShowLots ? " lots" : "";
			// amount is in lots. When lots are not shown it is displayed in units; for example, 2
			// lots with a LotSize of 100000 displays 200000.
			baseAmountMessage.Text = (BaseApplication.App.Settings.ShowLots ? amount : amount * instrument.LotSize)
				+ amountSuffix;

			List<AccountInfo> list = new List<AccountInfo>();
			for (int i = 0; i < groups.Count; i++)
			{
				// The same list is reused for each group and refilled with that group's accounts.
				list.Clear();
				for (int j = 0; j < accounts.Count; j++)
				{
					if (accounts[j].group == groups[i])
					{
						list.Add(accounts[j]);
					}
				}
				if (groups[i].AllocationType == AllocationType.Equally)
				{
					for (int j = 0; j < list.Count; j++)
					{
						for (int l = 0; l < symbols.Length; l++)
						{
							// Equally: each symbol gets the amount times the account's factor; for
							// example, amount 10 with factor 1 gives 10.
							list[j].symbolsAmount[symbols[l]] = amount * list[j].group.GetAmountFactor(list[j].account);
						}
					}
				}
				else if (groups[i].AllocationType == AllocationType.Proportional)
				{
					// Accounts missing from the cache add nothing to the total and keep whatever
					// amount they held before. If the balances sum to zero each account gets zero
					// before clamping.
					double totalBalance = 0;
					List<Account> accs = new List<Account>(list.Count);
					for (int j = 0; j < list.Count; j++)
					{
						accs.Add(BaseApplication.App.MultiDataCache.GetAccountById(list[j].account));
						if (accs[j] != null)
							totalBalance += accs[j].Balance;
					}

					for (int j = 0; j < list.Count; j++)
					{
						if (accs[j] != null)
							for (int l = 0; l < symbols.Length; l++)
							{
								// Proportional: each account gets its share of the group's total
								// balance; for example, balances 3000 and 1000 with amount 8 give
								// 6 and 2.
								list[j].symbolsAmount[symbols[l]] = totalBalance != 0 ? accs[j].Balance / totalBalance * amount : 0;
							}
					}
					accs.Clear();
					accs = null;
				}
				else
				{
					for (int j = 0; j < list.Count; j++)
					{
						for (int l = 0; l < symbols.Length; l++)
						{
							// Any other allocation type treats the factor as a percentage; for
							// example, factor 25 with amount 8 gives 2.
							list[j].symbolsAmount[symbols[l]] = amount * (
								list[j].group.GetAmountFactor(list[j].account) / 100);
						}
					}
				}
			}

			list.Clear();
			for (int i = 0; i < orders.Count; i++)
			{
				if (orders[i].group == null)
				{
					list.Add(orders[i]);
				}
			}

			bool isNotGroup = false;
			for (int i = 0; i < list.Count; i++)
			{
				isNotGroup = true;
				for (int l = 0; l < symbols.Length; l++)
				{
					// Accounts without a group get the full amount, and any such account causes a
					// Non-group tab to be added.
					list[i].symbolsAmount[symbols[l]] = amount;
				}
			}

			//Apply multi instrument weights
			if (isGroup)
			{
				for (int i = 0; i < accounts.Count; i++)
				{
					for (int j = 0; j < symbols.Length; j++)
					{
						// Weights are applied after allocation and before clamping, to grouped and
						// ungrouped accounts alike.
						accounts[i].symbolsAmount[symbols[j]] = accounts[i].symbolsAmount[symbols[j]] * multiInstrument.GetWeight(symbols[j]);
					}
				}
			}
			#endregion

			#region Round amount
			//Round amount
			for (int i = 0; i < accounts.Count; i++)
			{
				for (int l = 0; l < symbols.Length; l++)
				{
					// Each amount is clamped to the instrument's minimum and maximum, then rounded
					// by PFNumeric.RoundTo with the minimum as the step.
					if ((decimal)accounts[i].symbolsAmount[symbols[l]] < ModOfAmount)
						accounts[i].symbolsAmount[symbols[l]] = (double)ModOfAmount;
					if ((decimal) accounts[i].symbolsAmount[symbols[l]] > max)
						accounts[i].symbolsAmount[symbols[l]] = (double) max;


					// Rounding is done in lots. Only afterwards, when units are shown, is each
					// amount multiplied by its symbol's lot size; okButton_Click reverses this
					// conversion.
					accounts[i].symbolsAmount[symbols[l]] = (double)PFNumeric.RoundTo(
						(decimal)accounts[i].symbolsAmount[symbols[l]],
						ModOfAmount);
					//To units
					if (!BaseApplication.App.Settings.ShowLots)
						accounts[i].symbolsAmount[symbols[l]] *= BaseApplication.App.MultiDataCache.getLotSize(symbols[l], null);
				}
			}
			#endregion

			#region Draw tabs
			// The designer's tab pages are removed. Each group tab carries its group in Tag, which
			// the selection handler compares with each order's group.
			this.groupsTabControl.TabPages.Clear();
			for (int i = 0; i < groups.Count; i++)
			{
				Crownwood.DotNetMagic.Controls.TabPage page = new Crownwood.DotNetMagic.Controls.TabPage(groups[i].Name);
				page.Tag = groups[i];
				groupsTabControl.TabPages.Add(page);
			}

			if (isNotGroup)
			{
				Crownwood.DotNetMagic.Controls.TabPage page = new Crownwood.DotNetMagic.Controls.TabPage("Non-group");
				// A null Tag makes the selection handler list the accounts whose group is null.
				page.Tag = null;
				groupsTabControl.TabPages.Add(page);
				groupsTabControl.SelectedIndex = 0;
			}
			#endregion

			// Every 500 ms the table totals and the total label are refreshed, so edits show up
			// without waiting for any other event.
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 500;
			timer.Tick += new System.EventHandler(timer_Tick);
			timer.Enabled = true;

			this.baseAmountLabel.Text = Resources.getResource("baseAmount");
			this.totalAmountlabel.Text = Resources.getResource("totalAmount");
			this.okButton.Text = Resources.getResource("Ok");
			this.cancelButton.Text = Resources.getResource("Cancel");
			this.Text = Resources.getResource("amountsConfirmation");
		}

		#endregion

		#region Event handlers
		private void timer_Tick(object sender, EventArgs e)
		{
			if (selectedOrdersTable != null)
				selectedOrdersTable.table.UpdateTotals();

			double result = 0;
			// Sums every account and symbol, not just those on the visible tab; missing keys are
			// skipped.
			for (int i = 0; i < orders.Count; i++)
			{
				for (int j = 0; j < symbols.Length; j++)
				{
					if (orders[i].symbolsAmount.ContainsKey(symbols[j]))
						result += orders[i].symbolsAmount[symbols[j]];
				}
			}

			totalAmountMessage.Text = result.ToString() + amountSuffix;
		}

		private void selectedOrdersTable_AfterEditItem(ITableItem item, int column, object val, int pos)
		{
			((AccountSymbolItem)item).Account.symbolsAmount[((AccountSymbolItem)item).Symbol] = (double)val;
			selectedOrdersTable.updateItem(item);
		}

		private void groupsTabControl_SelectionChanged(Crownwood.DotNetMagic.Controls.TabControl sender, Crownwood.DotNetMagic.Controls.TabPage oldTab, Crownwood.DotNetMagic.Controls.TabPage newTab)
		{
			if (newTab == null || selectedOrdersTable == null)
				return;
			// The as cast yields null for the Non-group tab, which then matches the ungrouped
			// orders.
			AccountsGroup group = newTab.Tag as AccountsGroup;

			selectedOrdersTable.clearAll();
			for (int i = 0; i < orders.Count; i++)
			{
				if (orders[i].group == group)
				{
					if (isGroup)
					{
						// Multi-instrument accounts get one row per symbol carrying that symbol's
						// weight; a single symbol gets one row with -1.
						for (int j = 0; j < symbols.Length; j++)
						{
							selectedOrdersTable.addItem(new AccountSymbolItem(orders[i], symbols[j],
								multiInstrument.GetWeight(symbols[j])));
						}
					}
					else
					{
						selectedOrdersTable.addItem(new AccountSymbolItem(orders[i], this.symbol, -1));
					}
				}
			}
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			// Converts units back to lots so the caller receives lots whatever the display
			// setting.
			if (!BaseApplication.App.Settings.ShowLots)
			{
				for (int i = 0; i < orders.Count; i++)
				{
					for (int l = 0; l < symbols.Length; l++)
					{
						double lSize = BaseApplication.App.MultiDataCache.getLotSize(symbols[l], null);
						orders[i].symbolsAmount[symbols[l]] /= lSize;
					}
				}
			}
			// Setting DialogResult closes the modal dialog with an OK result.
			this.DialogResult = DialogResult.OK;
		}
		#endregion
	}
}
