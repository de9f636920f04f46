/*
 * Refreshes the main window's menus each time one drops down, so entries reflect the active
 * workspace's panels, permissions from the multi-data cache, configured URLs and files beside the
 * executable. Dynamic items carry their target in Tag: a panel for window items, and a URL string
 * or an AllowedReport for report items. The shared click handlers read that Tag back. The rest
 * opens dialogs and panels, exposes toolbar state, and lets UpdateButtons set toolbar button
 * visibility and IsAccess from the same permission checks. Each opening handler rebuilds or
 * re-flags its items, so menu state is recomputed on every open rather than kept.
 */
using com.bravoro.zendetro.controls;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.controls.screen;
using com.bravoro.zendetro.gui.panel;
using com.bravoro.zendetro.util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Drawing.Design;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Forms;
using com.bravoro.zendetro;
namespace com.bravoro.zendetro.gui
{
	public partial class NetTrader : DotNetMagicForm, ICaller, IDataStreamHolder, IMessageFilter
	{
		/// <summary>
		/// Rebuilds the Windows menu on every open: first the six fixed entries, then one item per
		/// panel of the active workspace, with the panel as Tag for OnPanelMenuItemClick.
		/// </summary>
		protected virtual void menuWindows_DropDownOpening(object sender, EventArgs e)
		{
			// Tags are cleared before removal so the dropped dynamic items no longer reference
			// their panels.
			for (int i = 0; i < this.menuWindows.DropDownItems.Count; i++)
			{
				this.menuWindows.DropDownItems[i].Tag = null;
			}
			this.menuWindows.DropDownItems.Clear();
			// Clear also removed the fixed entries, so they are re-added in this order, with the
			// separator last and directly before any panel items.
			this.menuWindows.DropDownItems.AddRange(new ToolStripItem[]
			{
				this.menuWindows_restore,
				this.menuWindows_cascade,
				this.menuWindows_tilehor,
				this.menuWindows_tilevert,
				this.menuWindows_closeall,
				this.menuWindows_separator2
			});
			if (this.ActiveWorkSpace != null && this.ActiveWorkSpace.Panels.Count > 0)
			{
				ArrayList items = new ArrayList();
				// Build into a scratch list and drop the panel entries if enumerating the panel
				// collection throws, so the menu never shows a half-built list.
				try
				{
					foreach (ApplicationPanelNew current in this.ActiveWorkSpace.Panels)
					{
						CustomToolStripMenuItem value = new CustomToolStripMenuItem(current.Text);
						value.Tag = current;
						value.Click += new EventHandler(this.OnPanelMenuItemClick);
						// Only the workspace's active panel is checked; with three panels and the
						// second active, only the second item gets a check mark.
						value.Checked = (this.ActiveWorkSpace.ActivePanel == current);
						items.Add(value);
					}
				}
				catch (Exception)
				{
					items.Clear();
				}
				foreach (ToolStripItem toolStripItem in items)
				{
					this.menuWindows.DropDownItems.Add(toolStripItem);
				}
				// The separator shows only when at least one panel item was added; if enumeration
				// threw, items was emptied and the separator is hidden.
				this.menuWindows_separator2.Visible = items.Count > 0;
				return;
			}
			// With no workspace or an empty one, only the fixed entries remain and the separator
			// is hidden.
			this.menuWindows_separator2.Visible = false;
		}

		/// <summary>
		/// Rebuilds the Reports menu: a configured web report URL wins and yields a single item;
		/// otherwise one item is listed per allowed report.
		/// </summary>
		protected virtual void mainMenu_reports_DropDownOpening(object sender, EventArgs e)
		{
			this.mainMenu_reports.DropDownItems.Clear();
			// Any non-null result short-circuits the per-report list below.
			string reportURL = Const.getReportURL("", "");
			if (reportURL != null)
			{
				CustomToolStripMenuItem customToolStripMenuItem = new CustomToolStripMenuItem();
				customToolStripMenuItem.Text = Resources.getResource("Get web report");
				customToolStripMenuItem.Click += new EventHandler(this.tsMenuItem_Click);
				customToolStripMenuItem.Tag = reportURL;
				this.mainMenu_reports.DropDownItems.Add(customToolStripMenuItem);
				return;
			}
			ArrayList allowedReports = this.App.MultiDataCache.AllowedReports;
			foreach (AllowedReport allowedReport in allowedReports)
			{
				string vendorName = allowedReport.DataCache.VendorName;
				// With a single connection no vendor suffix is used; otherwise the vendor name is
				// appended directly to the report text, so report text "R" from vendor "V" reads
				// "RV".
				string text = this.App.MultiDataCache.IsSingleConnection ? "" : vendorName;
				CustomToolStripMenuItem customToolStripMenuItem2 = new CustomToolStripMenuItem();
				// Reports whose vendor connection state is not "connected.ok" are still listed but
				// disabled; the vendor name is the ConnectionList key.
				customToolStripMenuItem2.Enabled = (this.App.ConnectionList[vendorName].Connected == "connected.ok");
				customToolStripMenuItem2.Text = allowedReport.ToString() + text;
				customToolStripMenuItem2.Tag = allowedReport;
				this.mainMenu_reports.DropDownItems.Add(customToolStripMenuItem2);
				customToolStripMenuItem2.Click += new EventHandler(this.tsMenuItem_Click);
			}
		}

		/// <summary>
		/// Shared click handler for report items. A string Tag is a URL passed to
		/// BrowserPanel.ProcessLink; any other Tag is cast to AllowedReport, so items wired here
		/// must carry one of those two types.
		/// </summary>
		public void tsMenuItem_Click(object sender, EventArgs e)
		{
			CustomToolStripMenuItem customToolStripMenuItem = (CustomToolStripMenuItem)sender;
			if (customToolStripMenuItem.Tag is string)
			{
				BrowserPanel.ProcessLink((string)customToolStripMenuItem.Tag);
				return;
			}
			AllowedReport allowedReport = (AllowedReport)customToolStripMenuItem.Tag;
			ReportViewPanel.ShowReport(allowedReport, null);
		}

		/// <summary>
		/// Sets Tools menu visibility on each open from permissions and configured URLs.
		/// </summary>
		protected virtual void menuTools_DropDownOpening(object sender, EventArgs e)
		{
			try
			{
				// The builder entry needs builder.exe next to the executable and FUNCTION_BUILDER
				// permission; if this throws, its visibility is left as it was and the remaining
				// checks still run.
				string directoryName = Path.GetDirectoryName(Application.ExecutablePath);
				string path = directoryName + "\\builder.exe";
				this.menuHelp_ptl.Visible = (File.Exists(path) && this.App.MultiDataCache.isAllowed("FUNCTION_BUILDER", null));
			}
			catch
			{
			}
			this.mainMenuPtlExplorer.Visible = this.App.MultiDataCache.isAllowed("FUNCTION_BUILDER", null);
			// The reports entry and the spare tools entry are hidden on every open, whatever the
			// permissions.
			this.ReportsMenuItem.Visible = false;
			this.RoutesAdminMenuItem.Visible = this.App.MultiDataCache.isAllowed("FUNCTION_ROUTESADMIN", null);
			// Deposit, withdraw, analysis and calendar entries appear only when their URL is
			// neither null nor empty.
			this.DepositMenuItem.Visible = (Const.getDepositUrl("") != null && Const.getDepositUrl("") != "");
			this.WithdrawMenuItem.Visible = (Const.WithdrawUrl != null && Const.WithdrawUrl != "");
			this.menuAnalysis.Visible = (Const.getAnalysisURL("") != null && Const.getAnalysisURL("") != "");
			this.menuCalender.Visible = (Const.getCalenderURL("") != null && Const.getCalenderURL("") != "");
			bool visible = this.App.MultiDataCache.isAllowed("FUNCTION_CACHEADMIN", null);
			this.CacheAdminMenuItem.Visible = visible;
			this.SpareToolsMenuItem.Visible = false;
		}

		/// <summary>
		/// Chat entries depend only on their URL being non-null; the separator shows if either chat
		/// entry is visible, so it never appears with no chat entry below it.
		/// </summary>
		protected virtual void menuHelp_DropDownOpening(object sender, EventArgs e)
		{
			this.menuHelp_chat.Visible = (Const.getChatURL("") != null);
			this.menuHelp_chatone.Visible = (Const.getChatOneURL("") != null);
			this.menuHelp_separator2.Visible = (this.menuHelp_chat.Visible || this.menuHelp_chatone.Visible);
			this.menuHelp_home.Visible = (Const.mainURL != null);
			try
			{
				// If resolving the path or checking the file throws, the service entry is hidden.
				string directoryName = Path.GetDirectoryName(Application.ExecutablePath);
				this.menuHelp_service.Visible = File.Exists(directoryName + "\\AtYourService.exe");
			}
			catch (Exception)
			{
				this.menuHelp_service.Visible = false;
			}
		}

		/// <summary>
		/// Checks only the style item whose VisualStyle Tag equals mainProgramStyle; every sub-item
		/// must be a CustomToolStripMenuItem with a VisualStyle Tag or the casts throw.
		/// </summary>
		protected virtual void menuStyles_DropDownOpening(object sender, EventArgs e)
		{
			CustomToolStripMenuItem customToolStripMenuItem = (CustomToolStripMenuItem)sender;
			foreach (CustomToolStripMenuItem customToolStripMenuItem2 in customToolStripMenuItem.DropDownItems)
			{
				customToolStripMenuItem2.Checked = ((VisualStyle)customToolStripMenuItem2.Tag == this.mainProgramStyle);
			}
		}

		/// <summary>
		/// Mirrors each toolbar's current visibility into its menu item's check mark; items whose
		/// Tag is not a CustomToolStrip are left untouched.
		/// </summary>
		protected virtual void menuView_toolBar_DropDownOpening(object sender, EventArgs e)
		{
			CustomToolStripMenuItem customToolStripMenuItem = (CustomToolStripMenuItem)sender;
			foreach (CustomToolStripMenuItem customToolStripMenuItem2 in customToolStripMenuItem.DropDownItems)
			{
				CustomToolStrip customToolStrip = customToolStripMenuItem2.Tag as CustomToolStrip;
				if (customToolStrip != null)
				{
					customToolStripMenuItem2.Checked = customToolStrip.Visible;
					// The groups controller toolbar entry is shown only when Utils.useLinking is
					// set.
					if ((string)customToolStrip.Tag == "toolbar.groups_controller")
					{
						customToolStripMenuItem2.Visible = Utils.useLinking;
					}
				}
			}
		}

		/// <summary>
		/// Passes ClosingHandler subscribers a CancelEventArgs that starts uncancelled; with no
		/// subscribers nothing happens.
		/// </summary>
		private void RaiseClosing(object sender, EventArgs a)
		{
			if (this.ClosingHandler != null)
			{
				CancelEventArgs e = new CancelEventArgs(false);
				this.ClosingHandler(sender, e);
			}
		}

		/// <summary>
		/// ModalState is set for the dialog's lifetime and reset in finally, so it is cleared even
		/// when creating or showing the dialog throws; such exceptions are swallowed.
		/// </summary>
		private void ShowAccountGroups(object sender, EventArgs e)
		{
			try
			{
				this.ModalState(true);
				AccountGroups accountGroups = new AccountGroups(this.App.MultiDataCache.AccountsGroupManager);
				accountGroups.ShowDialog();
			}
			catch (Exception)
			{
			}
			finally
			{
				this.ModalState(false);
			}
		}

		private void ShowConnectionsManager(object sender, EventArgs e)
		{
			new ConnectionsManager(this.App).ShowDialog();
		}

		/// <summary>
		/// Does nothing when no TradePanel instance exists yet; the exporter handler below follows
		/// the same rule.
		/// </summary>
		private void AddRemotePanel(object sender, EventArgs e)
		{
			if (TradePanel.TradePanelInstance != null)
			{
				TradePanel.TradePanelInstance.addVELBERELRemotePanel();
			}
		}

		private void AddExporterPanel(object sender, EventArgs e)
		{
			if (TradePanel.TradePanelInstance != null)
			{
				TradePanel.TradePanelInstance.addExporterPanel(true, true);
			}
		}

		/// <summary>
		/// A WithdrawUrl without "http" opens the in-app withdrawal screen, one containing "http"
		/// is opened as a link, and null does nothing.
		/// </summary>
		private void ShowWithdrawal(object sender, EventArgs e)
		{
			if (Const.WithdrawUrl != null)
			{
				if (!Const.WithdrawUrl.Contains("http"))
				{
					new WithdrawalOperationScr(this.App).Show();
				}
				else
				{
					BrowserPanel.ProcessLink(Const.WithdrawUrl);
				}
			}
		}

		/// <summary>
		/// Setting stores the flag and pushes it to every control in controlsToToggle; getting
		/// returns the stored flag, not the controls' current Enabled state.
		/// </summary>
		public bool EnabledToolbars
		{
			get
			{
				return this.isToolStripVisible;
			}
			set
			{
				this.isToolStripVisible = value;
				foreach (Control control in this.controlsToToggle)
				{
					control.Enabled = value;
				}
			}
		}

		/// <summary>
		/// Recomputes toolbar buttons from permissions: Visible shows or hides each button, then
		/// IsAccess marks whether it may be used, each keyed to the same permission name.
		/// </summary>
		public void UpdateButtons()
		{
			this.HomeButton.Visible = true;
			this.ChartButton.Visible = this.App.MultiDataCache.isAllowed("FUNCTION_CHART", null);
			this.PanelsToolBarButton4.Visible = this.App.MultiDataCache.isAllowed("FUNCTION_QUOTES", null);
			this.PanelsToolBarButton5.Visible = this.App.MultiDataCache.isAllowed("FUNCTION_QUOTES", null);
			this.PanelsToolBarButton6.Visible = this.App.MultiDataCache.isAllowed("FUNCTION_QUOTES", null);
			this.AlertsButton.Visible = this.App.MultiDataCache.isAllowed("FUNCTION_ALERTS", null);
			this.NewsButton.Visible = this.App.MultiDataCache.isAllowed("FUNCTION_NEWS", null);
			this.PanelsToolBarButton9.Visible = this.App.MultiDataCache.isAllowed("FUNCTION_USERSADMIN", null);
			this.ChatButton.Visible = this.App.MultiDataCache.isAllowed("FUNCTION_CHAT", null);
			this.LockButton.Visible = this.App.MultiDataCache.isAllowed("FUNCTION_LOCK", null);
			this.PanelsToolBarButton12.Visible = this.App.MultiDataCache.isAllowed("FUNCTION_TRADING", null);
			this.PanelsToolBarButton13.Visible = this.App.MultiDataCache.isAllowed("FUNCTION_SHOW_POSITIONS", null);
			this.AccountsButton.Visible = this.App.MultiDataCache.isAllowed("FUNCTION_ACCOUNTS", null);
			this.PanelsToolBarButton9.Visible = this.App.MultiDataCache.isAllowed("FUNCTION_ACCOUNTS", null);
			this.OrdersButton.Visible = this.App.MultiDataCache.isAllowed("FUNCTION_SHOW_ORDERS", null);
			this.OrdersGridButton.Visible = this.App.MultiDataCache.isAllowed("FUNCTION_SHOW_ORDERS", null);
			this.PanelsToolBarButton16.Visible = this.App.MultiDataCache.isAllowed("FUNCTION_TRADING", null);
			this.OptionsButton.Visible = this.App.MultiDataCache.isAllowed("FUNCTION_OPTIONS", null);
			this.BasketButton.Visible = this.App.MultiDataCache.isAllowed("FUNCTION_BASKET", null);
			this.Level2Button.Visible = this.App.MultiDataCache.isAllowed("FUNCTION_LEVEL2", null);
			// Home is always visible and accessible; the last two lines of the method set IsAccess
			// true for AccountsButton and AccessOnlyButton, replacing the permission result
			// assigned to AccountsButton earlier.
			this.HomeButton.IsAccess = true;
			this.ChartButton.IsAccess = this.App.MultiDataCache.isAllowed("FUNCTION_CHART", null);
			this.PanelsToolBarButton4.IsAccess = this.App.MultiDataCache.isAllowed("FUNCTION_QUOTES", null);
			this.PanelsToolBarButton5.IsAccess = this.App.MultiDataCache.isAllowed("FUNCTION_QUOTES", null);
			this.PanelsToolBarButton6.IsAccess = this.App.MultiDataCache.isAllowed("FUNCTION_QUOTES", null);
			this.AlertsButton.IsAccess = this.App.MultiDataCache.isAllowed("FUNCTION_ALERTS", null);
			this.NewsButton.IsAccess = this.App.MultiDataCache.isAllowed("FUNCTION_NEWS", null);
			this.PanelsToolBarButton9.IsAccess = this.App.MultiDataCache.isAllowed("FUNCTION_USERSADMIN", null);
			this.ChatButton.IsAccess = this.App.MultiDataCache.isAllowed("FUNCTION_CHAT", null);
			this.LockButton.IsAccess = this.App.MultiDataCache.isAllowed("FUNCTION_LOCK", null);
			this.PanelsToolBarButton12.IsAccess = this.App.MultiDataCache.isAllowed("FUNCTION_TRADING", null);
			this.PanelsToolBarButton13.IsAccess = this.App.MultiDataCache.isAllowed("FUNCTION_SHOW_POSITIONS", null);
			this.AccountsButton.IsAccess = this.App.MultiDataCache.isAllowed("FUNCTION_ACCOUNTS", null);
			this.PanelsToolBarButton9.IsAccess = this.App.MultiDataCache.isAllowed("FUNCTION_ACCOUNTS", null);
			this.OrdersButton.IsAccess = this.App.MultiDataCache.isAllowed("FUNCTION_SHOW_ORDERS", null);
			this.OrdersGridButton.IsAccess = this.App.MultiDataCache.isAllowed("FUNCTION_SHOW_ORDERS", null);
			this.PanelsToolBarButton16.IsAccess = this.App.MultiDataCache.isAllowed("FUNCTION_TRADING", null);
			this.OptionsButton.IsAccess = this.App.MultiDataCache.isAllowed("FUNCTION_OPTIONS", null);
			this.BasketButton.IsAccess = this.App.MultiDataCache.isAllowed("FUNCTION_BASKET", null);
			this.Level2Button.IsAccess = this.App.MultiDataCache.isAllowed("FUNCTION_LEVEL2", null);
			this.AccountsButton.IsAccess = true;
			this.AccessOnlyButton.IsAccess = true;
		}

		/// <summary>
		/// Read-only access to the toolbar's image lists.
		/// </summary>
		public ImageLists ImageListsToolbar
		{
			get
			{
				return this.imageLists;
			}
		}
	}
}
