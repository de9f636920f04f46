/*
 * Hosts an option chain panel inside a linking panel, with a vertical scrollbar beside it whose
 * range follows the values the chain reports and whose position, from scroll or mouse wheel, is
 * passed back to the chain. jbInit builds the popup menu with put and call toggles, hides a set of
 * inherited commands, then creates the chain and wraps it with the scrollbar. Changing the symbol
 * looks up the instrument in the cache and points the chain at it. Symbol clicks open a chart,
 * price clicks fill the bottom order-entry panel, and a header right-click routes the next popup
 * and the column manager to that grid. The put and call grid layouts are saved and loaded as Puts
 * and Calls children of the panel's XML settings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using static com.bravoro.zendetro.util.XmlSaverLoader;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.gui.screen;
using Crownwood.DotNetMagic.Docking;
using com.bravoro.zendetro;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.gui;

namespace com.bravoro.zendetro.gui.panel
{
#pragma warning disable 0114, 0108, 0162, 0219, 0414
	
	public class OptionsPanel : com.bravoro.zendetro.controls.panels.LinkingCompositPanel
	{
		private Panel pnlChainWrapper = new Panel();
		
		private OptionChainPanel mgrChain;
		
		private VScrollBar scUpDown;
		
		private ToolStripMenuItem miPUTS;
		
		private ToolStripMenuItem miCALLS;
		
		private AdvancedDataGridView headerGrid;
		
		private AdvancedDataGridView menuGrid;
		

		public OptionsPanel(com.bravoro.zendetro.BaseApplication app):base(app)
		{
			this.Icon = Resources.getIcon("resources.panels.icons.options.ico");
			jbInit();
			VisName = Resources.getResource("panel.options");
			dockState = Crownwood.DotNetMagic.Docking.State.DockLeft;
			_floatState = false ;
			// Must follow jbInit, because mgrChain is only created there; setting it earlier would
			// throw a null reference.
			mgrChain.TypesOfItems = singleTypes;
			mgrChain.DropOperation += new Const.OnDropOperation(list1_DropOperation);
		}
		
		/// <summary>
		/// On set, the first child of each Puts or Calls element goes to the matching grid. Any
		/// exception is logged with its message and swallowed, so a bad element leaves the layout
		/// applied up to that point.
		/// </summary>
		public override System.Xml.XmlElement XmlSettings
		{
			set
			{
				try
				{
					base.XmlSettings = value;
					for(int i=0 ; i < value.ChildNodes.Count ; i++)
					{
						if(value.ChildNodes[i].NodeType == System.Xml.XmlNodeType.Element && value.ChildNodes[i].Name == "Puts")
						{
							mgrChain.FPutGrid.XmlSettings = (value.ChildNodes[i] as System.Xml.XmlElement).ChildNodes[0] as System.Xml.XmlElement;
						}
						if(value.ChildNodes[i].NodeType == System.Xml.XmlNodeType.Element && value.ChildNodes[i].Name == "Calls")
						{
							mgrChain.FCallGrid.XmlSettings = (value.ChildNodes[i] as System.Xml.XmlElement).ChildNodes[0] as System.Xml.XmlElement;
						}
					}
				}
				catch (System.Exception e)
				{
					Utils.log("NewOptionPanel::XMLSettings::Set = " + e.Message);
				}
			}
			
			get
			{
				// When mgrChain is null, only the base settings are returned, without Puts or
				// Calls.
				System.Xml.XmlElement root = base.XmlSettings;
				
				if (mgrChain != null)
				{
					System.Xml.XmlElement puts = XMLCreator.CreateElement("Puts");
					puts.AppendChild(mgrChain.FPutGrid.XmlSettings);
					root.AppendChild(puts);
					
					System.Xml.XmlElement calls = XMLCreator.CreateElement("Calls");
					calls.AppendChild(mgrChain.FCallGrid.XmlSettings);
					root.AppendChild(calls);
 				}
				return root;
			}
		}
		
		private void  miSHOW_PUTS_Click(System.Object sender, System.EventArgs e)
		{
			ToolStripMenuItem menuItem = (ToolStripMenuItem) sender;
			// The items do not use CheckOnClick, so the handler flips Checked itself and passes
			// the new state to the chain.
			menuItem.Checked = !menuItem.Checked;
			mgrChain.PutsVisible = menuItem.Checked;
		}
		
		private void  miSHOW_CALLS_Click(System.Object sender, System.EventArgs e)
		{
			ToolStripMenuItem menuItem = (ToolStripMenuItem) sender;
			menuItem.Checked = !menuItem.Checked;
			mgrChain.CallsVisible = menuItem.Checked;
		}
		
		public override void  UpdateSettings(bool showLots)
		{
			base.UpdateSettings(showLots);
			// The chain is rebuilt only after the base has applied the new settings.
			mgrChain.Repopulate();
		}
		
		public override void  jbInit()
		{
            this.InitializeFramwork();
			miCALLS = new ToolStripMenuItem(Resources.getResource("options.popup.show_CALLS"));
			miCALLS.Click += new EventHandler(miSHOW_CALLS_Click);
			miCALLS.Checked = true;
			this.popupMenu1.Items.Add(miCALLS);

			miPUTS = new ToolStripMenuItem(Resources.getResource("options.popup.show_PUTS"));
			miPUTS.Click += new EventHandler(miSHOW_PUTS_Click);
			miPUTS.Checked = true;
			this.popupMenu1.Items.Add(miPUTS);

            this.addMenusToEnd(true);
			this.tableMenuSize = 15 ;
            // Inherited commands are hidden rather than removed, and each lookup tolerates a
            // missing item.
            ToolStripMenuItem mView = this.GetMenuCommandById("popup.view");
			if(mView != null)
			{
				mView.Visible = false;
                int index = this.popupMenu1.Items.IndexOf(mView);
				// The check index-1 > 0 already implies index > 0, so the separator above View is
				// hidden only when View is at index 2 or later. For example, View at index 3 with
				// a separator at index 2 hides both, but a separator at index 0 is never hidden.
				if(index > 0 && index-1 > 0 && this.popupMenu1.Items[index-1] is ToolStripSeparator)
				{
					this.popupMenu1.Items[index-1].Visible = false;
				}
			}
			mView = this.GetMenuCommandById("popup.set_filter");
			if(mView != null)
			{
				mView.Visible = false;
			}
			mView = this.GetMenuCommandById("popup.export");
			if(mView != null)
			{
				mView.Visible = false;
			}
			mView = this.GetMenuCommandById("popup.layout");
			if(mView != null)
			{
				mView.Visible = false;
			}
			mView = this.GetMenuCommandById("popup.find");
			if(mView != null)
			{
				mView.Visible = false;
			}
			mView = this.GetMenuCommandById("popup.details");
			if(mView != null)
			{
				mView.Visible = false;
			}
			mView = this.GetMenuCommandById("popup.alerts_manager");
			if(mView != null)
			{
				mView.Visible = false;
			}
			mView = this.GetMenuCommandById("popup.column_manager");
			if(mView != null)
			{
				mView.Visible = false;
			}
			mView = this.GetMenuCommandById("popup.group_by");
			if(mView != null)
			{
				mView.Visible = false;
			}
			
			// The chain is built after the menus, using the panel's current instrument. Its events
			// drive the scrollbar range, the chart, the price entry and the header-menu routing.
			this.mgrChain = new OptionChainPanel(this.instrument);
            this.mgrChain.Dock = DockStyle.Fill;
            this.mgrChain.BringToFront();
			this.mgrChain.OnUpdateTable += new OnUpdateDelegate(OnUpdateTable);
            this.mgrChain.ClickSymbol += new System.EventHandler(this.mgrChain_Click);
			this.mgrChain.ClickSymbolPrice += new System.EventHandler(this.mgrChain_PriceClick);
            this.mgrChain.GridHeaderContextMenuClick += new EventHandler(this.mgrChain_GridHeaderContextMenuClick);
            this.mgrChain.MouseWheel += new MouseEventHandler(this.wheel_event);

            this.scUpDown = new VScrollBar();
            this.scUpDown.Dock = DockStyle.Right;
            // Both changes are 1, so an arrow click and a track click each move Value by one.
            this.scUpDown.SmallChange = 1;
            this.scUpDown.LargeChange = 1;
            this.scUpDown.Scroll += new ScrollEventHandler(this.vScrollBar1_Scroll);

            pnlChainWrapper.SuspendLayout();
            pnlChainWrapper.Controls.Clear();
            pnlChainWrapper.Controls.Add(mgrChain);
            pnlChainWrapper.Controls.Add(scUpDown);
            pnlChainWrapper.ResumeLayout(true);
            AddMainPanel(pnlChainWrapper);

            mgrChain.FPutGrid.Visible = true;
            // Growing the height by one pixel raises a size change after the chain has been added.
            Height = Height + 1;
		}

        private void wheel_event(Object sender, MouseEventArgs e)
        {
            // Wheel Delta comes in multiples of 120 per notch, so one notch up gives a step of 1
            // and lowers Value by one, while a partial delta under 120 gives 0. Values outside
            // 0..Maximum are ignored; for example, Value 0 with a notch up gives -1 and nothing
            // changes. Setting Value in code does not raise Scroll, so the handler is called
            // directly.
            int step = e.Delta / 120;
            int newValue = scUpDown.Value - step;
            if (newValue > -1 && newValue <= scUpDown.Maximum)
            {
                scUpDown.Value = newValue;
                vScrollBar1_Scroll(scUpDown, null);
            }
        }

        private void vScrollBar1_Scroll(Object sender, ScrollEventArgs e)
        {
            this.mgrChain.SetScroll(this.scUpDown.Value);
        }

        public override String ToString()
        {
            return "OPTIONSPANEL";
        }
		
		private void  InitializeFramwork()
		{
            this.SuspendLayout();
            this.AutoScaleBaseSize = new Size(5, 13);
            this.ClientSize = new Size(900, 500);
            this.Name = "Options";
            this.StartPosition = FormStartPosition.Manual;
            this.ResumeLayout(false);
        }
		
		public override void  changeSymbol(System.String newName, bool notifyLinked)
		{
			// The field is overwritten even when the lookup fails, but the chain, title and linked
			// notification are updated only for a found instrument.
			instrument = FApp.MultiDataCache.getInstrumentByName(newName);
			
			if (instrument != null)
			{
				mgrChain.Instrument = instrument;
				String label = "";
				if (instrument.getCompanyName().Length > 0)
				{
					label = instrument.getCompanyName() + ", ";
				}
				// For example, a company name X gives "X, " followed by the options title, and an
				// empty name leaves just the title.
				VisName = label + Resources.getResource("panel.options");
				base.changeSymbol(newName, notifyLinked);
			}
		}
		
		public override void  destroy()
		{
			if (mgrChain != null)
			{
				mgrChain.Instrument = null;
			}
			base.destroy();
		}
		
		private void  OnUpdateTable(Object sender, int valCallS, int valPutS)
		{
			// The larger value, floored at 0, sets the range. Value is clamped first so it never
			// exceeds the new Maximum; for example, calls 10 and puts 7 give Maximum 12, while
			// both at 0 or below give Maximum 0 and Value 0.
			int numS = valCallS > valPutS?valCallS:valPutS;
			if (numS < 0)
			{
				numS = 0;
			}
			if (scUpDown.Value > numS)
			{
				scUpDown.Value = numS;
			}
            if (numS > 0)
            {
                scUpDown.Maximum = numS + 2;
            }
            else
            {
                scUpDown.Maximum = 0;
            }
		}
		
		private void  mgrChain_GridHeaderContextMenuClick(Object sender, System.EventArgs e)
		{
            // Records which grid's header was right-clicked, so the show_Popup call that follows
            // can open that grid's menu.
            this.headerGrid = (AdvancedDataGridView)sender;
		}
		
		public override void  show_Popup(Object sender, System.EventArgs e)
		{
            // A recorded header grid gets its own header menu once and is then cleared, while
            // menuGrid keeps it as the target for clickColumnManager. Otherwise the panel's own
            // menu opens at the cursor.
            if (this.headerGrid != null)
            {
                this.menuGrid = this.headerGrid;
                this.headerGrid.ColumnHeaderContextMenu.Show(Cursor.Position);
                this.headerGrid = null;
                return;
            }
            this.popupMenu1.Show(Cursor.Position);
        }
        
        private void  mgrChain_Click(Object sender, System.EventArgs e)
		{
			this.showChart(null, null);
		}
		
		public override void  clickColumnManager(Object sender, System.EventArgs e)
		{
			// Does nothing until a header menu has been shown, since only show_Popup sets
			// menuGrid. Column changes apply only when the dialog returns OK.
			if (this.menuGrid != null)
			{
				ColumnsManagerScreen ColumnsManagerScreen = new ColumnsManagerScreen(this.menuGrid.Columns, this.VisName);
				if (ColumnsManagerScreen.ShowDialog() == DialogResult.OK)
				{
                    this.menuGrid.SetColumnsProperties(ColumnsManagerScreen.GetColumnCollection);
				}
			}
			return;
		}
		
		private void  mgrChain_PriceClick(Object sender, System.EventArgs e)
		{
			// Only PriceClickArgs are handled. The bottom panel is expanded first, and the price
			// is passed on only when that panel is an OETemplatesBasisPanel, with the price cast
			// to float and an empty string and 0 as the last two arguments.
			PriceClickArgs pa = e as PriceClickArgs;
			if (pa != null)
			{
				if (!BottomPanel.Expanded)
				{
					BottomPanel.Expanded = true;
				}
				OETemplatesBasisPanel panel = this.BottomPanelForm as OETemplatesBasisPanel ;
				if (panel != null)
				{
					panel.SetOptionPriceSymbol(pa.Symbol, pa.LimitPrice, (float) pa.Price, pa.Year, pa.Month, pa.Day, pa.PutCall, "", 0);
				}
			}
		}
	}
}
