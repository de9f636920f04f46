/*
 * Shows a window that hosts a CloseAllPositionsPanel, in positions mode or, when the orders flag
 * is set, in orders mode, with the icon and title chosen by that flag. The ShowForm overloads
 * build the form, fill the panel from a data cache, narrow it by account, symbol or both, copy the
 * shared trade panel's visual style and show it without blocking. ShowFormForParams instead runs
 * the panel modally in a parameter-gathering mode and returns what it collected. The panel's close
 * event closes the form, and closing the form disposes the panel.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.cache;
namespace com.bravoro.zendetro.controls.screen
{
	public class ClosePosScr : Form
	{
		private System.ComponentModel.IContainer components;
		private CloseAllPositionsPanel closeAllPanel;
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // ClosePosScr
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(512, 337);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ClosePosScr";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Close All Positions";
            this.ResumeLayout(false);

        }
		
		/// <summary>
		/// Private, so a form is only obtained through the static methods, which populate the panel
		/// before showing it. The form's minimum size is the panel's minimum with 25 added to the
		/// height; for example, a 400x300 panel minimum gives a 400x325 form minimum.
		/// </summary>
		private ClosePosScr(bool orders)
		{
			InitializeComponent();
			
			if (orders)
			{
				this.Icon = Resources.getIcon("resources.panels.icons.orders.ico");
				this.Text = Resources.getResource("closeAllPositionScreenOrder.Title");
			}
			else
			{
				this.Icon = Resources.getIcon("resources.panels.icons.positions.ico");
				this.Text = Resources.getResource("closeAllPositionScreen.Title");
			}
			
			closeAllPanel = new CloseAllPositionsPanel(BaseApplication.App.MultiDataCache, orders);
			closeAllPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            closeAllPanel.HeaderVisible = false;
            this.MinimumSize = new Size(closeAllPanel.MinimumSize.Width, closeAllPanel.MinimumSize.Height + 25);
			// The panel raises OnCloseEvent to have the hosting form close, which then reaches
			// OnClosed and disposes the panel.
			closeAllPanel.OnCloseEvent += new System.EventHandler(this.btnCLOSE_Activated);

			this.Controls.Add(closeAllPanel);
		}
		
		protected override void OnClosed(System.EventArgs e)
		{
			base.OnClosed(e);
			// The panel is disposed explicitly once the form closes, through its IDisposable, which
			// drops its cache subscriptions (the form disposes the control itself).
			if (closeAllPanel != null)
			{
				((IDisposable)closeAllPanel).Dispose();
			}
		}
		
		private void  btnCLOSE_Activated(System.Object sender, System.EventArgs a)
		{
			this.Close();
		}
		
		public static void ShowForm(BaseDataCache dataCache, Account acc, bool orders)
		{
			// A form is created only when isAllowed returns false for the disable key, or in
			// orders mode whatever that setting is; otherwise the call does nothing.
			if (!BaseApplication.App.MultiDataCache.isAllowed("FUNCTION_CLOSE_POSITIONS_DISABLE", null) || orders)
			{
				ClosePosScr dlg = new ClosePosScr(orders);
				dlg.closeAllPanel.Populate(dataCache);
				dlg.closeAllPanel.Account = acc;
				dlg.closeAllPanel.VisualStyle = TradePanel.TradePanelInstance.VisualStyle;
				dlg.Show();
			}
		}
		
		public static void ShowForm(BaseDataCache dataCache, String symbol, bool orders)
		{
			if (!BaseApplication.App.MultiDataCache.isAllowed("FUNCTION_CLOSE_POSITIONS_DISABLE", null) || orders)
			{
				ClosePosScr dlg = new ClosePosScr(orders);
				dlg.closeAllPanel.Populate(dataCache);
				dlg.closeAllPanel.Symbol = symbol;
				dlg.closeAllPanel.VisualStyle = TradePanel.TradePanelInstance.VisualStyle;
				dlg.Show();
			}
		}
		
		public static void ShowForm(BaseDataCache dataCache, Account acc, String symbol, bool orders)
		{
			if (!BaseApplication.App.MultiDataCache.isAllowed("FUNCTION_CLOSE_POSITIONS_DISABLE", null) || orders)
			{
				ClosePosScr dlg = new ClosePosScr(orders);
				dlg.closeAllPanel.Populate(dataCache);
				dlg.closeAllPanel.Account = acc;
				dlg.closeAllPanel.Symbol = symbol;
				dlg.closeAllPanel.VisualStyle = TradePanel.TradePanelInstance.VisualStyle;
				dlg.Show();
			}
		}
		
		/// <summary>
		/// Skips the permission check and always uses positions mode. UsingForGetParams is set
		/// before Populate, and ShowDialog blocks until the form closes, after which GetParams
		/// reads the values from the panel.
		/// </summary>
		public static Hashtable ShowFormForParams(BaseDataCache dataCache, Hashtable param)
		{
			ClosePosScr dlg = new ClosePosScr(false);
			dlg.closeAllPanel.UsingForGetParams = true;
			dlg.closeAllPanel.Populate(dataCache);
			dlg.closeAllPanel.SetParams(param);
			dlg.closeAllPanel.VisualStyle = TradePanel.TradePanelInstance.VisualStyle;
			dlg.ShowDialog();
			return dlg.closeAllPanel.GetParams();
		}
	}
}
