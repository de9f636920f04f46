/*
 * Hosts a manual price element in a fixed-size window and keeps a static, lock-guarded list of
 * every open window. Construction adds a window to that list and Dispose removes it, so the static
 * refresh reaches only registered windows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using com.bravoro.zendetro.controls.panels;

namespace com.bravoro.zendetro.controls.screen
{
	public class ManualPriceScr : Form
	{
		/// <summary>
		/// Shared by all instances; every access locks the list itself, in the constructor, Dispose
		/// and UpdateLots.
		/// </summary>
		static List<ManualPriceScr> manualPriceScrs = new List<ManualPriceScr>();
		
		private IContainer components;
		private ManualPriceElement manualPriceElement1;

		protected override void Dispose(bool disposing)
		{
			manualPriceElement1.SelectedSymbol = null;
			lock(manualPriceScrs) manualPriceScrs.Remove(this);
			if(disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.manualPriceElement1 = new com.bravoro.zendetro.controls.panels.ManualPriceElement();
			this.SuspendLayout();
			// 
			// manualPriceElement1
			// 
			this.manualPriceElement1.App = null;
			this.manualPriceElement1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.manualPriceElement1.Expanded = true;
			this.manualPriceElement1.HeaderVisible = false;
			this.manualPriceElement1.Location = new System.Drawing.Point(0, 0);
			this.manualPriceElement1.Name = "manualPriceElement1";
			this.manualPriceElement1.Padding = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.manualPriceElement1.ReversedArrows = false;
			this.manualPriceElement1.ReversedHeader = false;
			this.manualPriceElement1.SelectedSymbol = "";
			this.manualPriceElement1.Size = new System.Drawing.Size(792, 141);
			this.manualPriceElement1.TabIndex = 0;
			this.manualPriceElement1.Load += new System.EventHandler(this.ManualPriceElement1Load);
			// 
			// ManualPriceScr
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(792, 141);
			this.Controls.Add(this.manualPriceElement1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ManualPriceScr";
			this.Text = "ManualPriceScr";
			this.ResumeLayout(false);
		}

		protected ManualPriceScr()
		{
			InitializeComponent();;
			this.Icon = util.Resources.getIcon("resources.panels.icons.informers.ico");
			Text = util.Resources.getResource("Manual Price Manager");
			manualPriceElement1.Localize();
			manualPriceElement1.OnCancel+=this.Cancel_Click;
			lock (manualPriceScrs) manualPriceScrs.Add(this);
		}
		
		void Cancel_Click(object sender, EventArgs a)
		{
			Close();
		}

		/// <summary>
		/// Chains to the protected constructor, so the element is built and the window registered
		/// before App is assigned.
		/// </summary>
		public ManualPriceScr(BaseApplication app) : this()
		{
			manualPriceElement1.App=app;
		}

		public virtual void populate()
		{
			manualPriceElement1.PopulateSymbols();
			manualPriceElement1.PopulateRoutes();
		}

		/// <summary>
		/// Refreshes the quote of each registered window's element while holding the list lock.
		/// </summary>
		public static void UpdateLots(bool showLots)
		{
			int i;
			
			lock(manualPriceScrs)
			{
				for(i = 0; i < manualPriceScrs.Count; i++)
				{
					manualPriceScrs[i].manualPriceElement1.RefreshQuote();
				}
			}
		}

		public string SelectedSymbol
		{
			get
			{
				return manualPriceElement1.SelectedSymbol;
			}
			set
			{
				manualPriceElement1.SelectedSymbol = value;
			}
		}
		
		void ManualPriceElement1Load(object sender, EventArgs e)
		{
		
		}
	}
}
