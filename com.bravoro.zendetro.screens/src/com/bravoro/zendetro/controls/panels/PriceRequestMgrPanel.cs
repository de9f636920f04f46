/*
 * Lists the broker dialog entries from the application's MultiDataCache in a SelectedTableNew
 * grid, one BrokerDialogItem per entry, with row colour and editable columns chosen by the entry's
 * state. populate rebuilds the whole list and hides states 9 and 10 when ShowClosed is off. Cache
 * add events replace any row with the same "#"+DialogId. Cell edits in columns 3, 6, 8 and 10 are
 * written back to the entry. Buttons in columns 9 and 11 close it through Confirm or Refuse on its
 * DataCache. ShowClosed is saved through Properties and callBack and toggled from a view-menu
 * item.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using com.bravoro.zendetro.gui;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.panels
{
	public class PriceRequestMgrPanel : ApplicationPanelNew
	{

		TradePanel tradePanel;
		/// <summary>
		/// True by default, so closed and refused entries are shown until the user or saved
		/// properties turn them off.
		/// </summary>
		bool showClosed=true;

		public PriceRequestMgrPanel(BaseApplication app)
			:base(app)
		{
			
			
			jbInit();

			this.Icon = Resources.getIcon("resources.panels.icons.requests.ico");
			this.VisName = Resources.getResource("panel.requests");
			this.EnableAdvancedTitleBar();
		}

		public TradePanel TradePanel
		{
			get
			{
				return tradePanel;
			}
			set
			{
				tradePanel = value;
			}
		}


		public override string ToString()
		{
			return "REQUESTSPANEL";
		}



		public override void jbInit()
		{
			
			this.item=new System.Windows.Forms.ToolStripMenuItem(Resources.getResource("popup.clearall"));
			this.item.Click+=new EventHandler(clickClearall);
			this.popupMenu1.Items.Add(this.item);

			addMenusToEnd(true);

		
			this.list2=new SelectedTableNew(new com.bravoro.zendetro.cache.BrokerDialogItem(null,null,FApp.Settings),popupMenu1);

			this.Bounds=new Rectangle(0,0,795,207);

			
			// Plain updates and edit updates share one handler, so both recolour the row and apply
			// the closed-entry filter.
			this.list2.ItemUpdate+=new OnItemUpdateDelegate(list_updateItem2);
			this.list2.ItemUpdateEdit+=new OnItemUpdateDelegate(list_updateItem2);
			this.list2.AfterButtonItem+=new SelectedTableNew.ButtonClickedItemHandler(list_AfterButtonItem);
			this.list2.AfterEditItem+=new SelectedTableNew.EditItemHandler(list_afterEditItem);


			this.Controls.Add(this.list2);
			this.list2.Dock=DockStyle.Fill;
			this.list2.BringToFront();
            this.list2.addToEnd = false;

			this.list2.table.AutoSizeRowsMode=DataGridViewAutoSizeRowsMode.AllCells;
			this.list2.table.AlternatingRowsDefaultCellStyle=null;

			clickAutosize(null,null);

			this.list2.table.Visible=true;

		
			ToolStripMenuItem showClosedItem=new ToolStripMenuItem(Resources.getResource("ShowClosed"));
			// This Tag is the id that preparePopup looks up to set the check mark, so the two
			// strings must match.
			showClosedItem.Tag="PriceRequestPanel.refusereason";
			showClosedItem.Click+=new EventHandler(showHideClosed);


			ToolStripMenuItem viewMenu=this.GetMenuCommandById("popup.view");

			// Without a view menu the item is never added, and preparePopup then finds nothing to
			// check.
			if(viewMenu!=null)
				viewMenu.DropDownItems.Insert(0,showClosedItem);


			
		}

		protected override void OnConnectToCore()
		{
			base.OnConnectToCore();
			// Subscribed on connect and removed on disconnect; removal with a new delegate works
			// because delegates with the same target and method compare equal.
			FApp.MultiDataCache.OnAddBrokerDialogEvent+=new OnAddBrokerDialogDelegate(Cache_onAddBrokerDialog);
	
		}

		protected override void OnDisconnectFromCore()
		{
			base.OnDisconnectFromCore();
			FApp.MultiDataCache.OnAddBrokerDialogEvent-=new OnAddBrokerDialogDelegate(Cache_onAddBrokerDialog);

		}



		private void Cache_onAddBrokerDialog(BaseDataCache cache,com.bravoro.zendetro.cache.BrokerDialogEntry entry)
		{

			// Cache events may come on another thread; BeginInvoke queues the same call on the UI
			// thread and returns at once.
			if(this.InvokeRequired)
			{
				object[] args=new object[]{cache,entry};

				this.BeginInvoke(new OnAddBrokerDialogDelegate(Cache_onAddBrokerDialog),args);

				return;


			}
			

			// An existing row for the same dialog id is removed first, so a re-announced entry
			// replaces its row instead of adding a second one.
			com.bravoro.zendetro.cache.BrokerDialogItem i=this.list2.getItemById("#"+entry.DialogId) as com.bravoro.zendetro.cache.BrokerDialogItem;

			if(i!=null)
				this.list2.removeItem(i.ItemId);

			i=new com.bravoro.zendetro.cache.BrokerDialogItem(entry,cache,FApp.Settings);
			this.list2.addItem(i);

			this.formatRow(i,true);

			this.list2.Refresh();
		}


		public override void callBack(ArrayList properties)
		{
			
			
			try
			{
				// A missing or non-bool value throws and is ignored, leaving ShowClosed as it was;
				// a successful set rebuilds the list.
				this.ShowClosed=(bool)DynProperty.getPropValue(properties,"ShowClosed");
			}
			catch(Exception)
			{}
			base.callBack (properties);
		}

		public override ArrayList Properties
		{
			get
			{
				ArrayList l=base.Properties;

				l.Add(new DynProperty("ShowClosed",this.ShowClosed,(int)DynProperty.eDataType.Logical,"General"));

				return l;
			}
			set
			{
				base.Properties=value;
			}
		}

		public bool ShowClosed
		{
			get{return this.showClosed;}
			// Every set rebuilds the list, even when the value does not change.
			set{this.showClosed=value;populate();}

		}


		
		public override void populate()
		{

			// An entry that throws is logged and skipped, so the remaining entries are still
			// listed.
			list2.BeginUpdate();

			list2.clearAll();

			

			foreach(com.bravoro.zendetro.cache.BrokerDialogEntry e in this.FApp.MultiDataCache.BrokerDialogs)
			{
				try
				{

					// Keeps an entry when closed entries are shown or when its state is neither 9
					// nor 10.
					if (showClosed || (!showClosed && (e.State != 10 && e.State!=9)))
					{

						com.bravoro.zendetro.cache.BrokerDialogItem item=new com.bravoro.zendetro.cache.BrokerDialogItem(e,e.DataCache,FApp.Settings);

						list2.addItem(item);

						formatRow(item,false);
					}
				}
				catch(Exception e1)
				{
					Utils.log("PriceRequestMgrPanel::Populate() erro:"+e1.Message);
				}


			}

			base.populate();

			list2.EndUpdate(this.NewCreatedPanel);
			list2.Resort();


		}


		public override void destroy()
		{

			if(list2!=null)
			{
				// Each row item is disposed before the base panel is destroyed.
				foreach(com.bravoro.zendetro.cache.BrokerDialogItem i in list2.rows.Values)
				{
					i.Dispose();
				}

			}


			base.destroy();
		}


		private void enableEditColumns(com.bravoro.zendetro.gui.element.ITableItem item,bool b)
		{

			// Sets columns 3, 5, 6, 8, 9, 10 and 11 to the same editable flag.
			list2.SetSubItemProperty(item,3,SelectedTableNew.PropertyCode.Editable,b);
			list2.SetSubItemProperty(item,5,SelectedTableNew.PropertyCode.Editable,b);
			list2.SetSubItemProperty(item,6,SelectedTableNew.PropertyCode.Editable,b);
			list2.SetSubItemProperty(item,8,SelectedTableNew.PropertyCode.Editable,b);
			list2.SetSubItemProperty(item,9,SelectedTableNew.PropertyCode.Editable,b);
			list2.SetSubItemProperty(item,10,SelectedTableNew.PropertyCode.Editable,b);
			list2.SetSubItemProperty(item,11,SelectedTableNew.PropertyCode.Editable,b);
		}

		private void formatRow(com.bravoro.zendetro.gui.element.ITableItem item,bool refresh)
		{

			// Rows are found by ItemId; with no row for the item nothing is changed.
			DataGridViewRow row=(DataGridViewRow)this.list2.rowItems[item.ItemId];
			com.bravoro.zendetro.cache.BrokerDialogEntry bd=((com.bravoro.zendetro.cache.BrokerDialogItem)item).BrokerDialog;

	
			if(row!=null)
			{
				// Closed entries are locked: state 10 gray, state 9 tomato, any other closed state
				// light sky blue.
				if(bd.Closed)
				{
					if(bd.State==10)
					{
						row.DefaultCellStyle.BackColor=Color.Gray;
						enableEditColumns(item,false);
					}
					else if(bd.State==9)
					{
						row.DefaultCellStyle.BackColor=Color.Tomato;
						enableEditColumns(item,false);
					}
					else
					{
						row.DefaultCellStyle.BackColor=Color.LightSkyBlue;
						enableEditColumns(item,false);
					}

				}
				else
				{
					// Open entries are green and editable, except that columns 6 and 8 stay
					// editable only in states 1 or 3; for state 2, columns 3, 5, 9, 10 and 11 are
					// editable and 6 and 8 are not.
					row.DefaultCellStyle.BackColor=Color.PaleGreen;

					bool b=bd.State==1 ||
							bd.State==3;

					enableEditColumns(item,true);
					list2.SetSubItemProperty(item,6,SelectedTableNew.PropertyCode.Editable,b);
					list2.SetSubItemProperty(item,8,SelectedTableNew.PropertyCode.Editable,b);

				}

				if(refresh)
					this.list2.Refresh();
			}

		}

		private void list_updateItem2(com.bravoro.zendetro.gui.element.ITableItem item,ref bool refresh)
		{
			
			com.bravoro.zendetro.cache.BrokerDialogEntry bd=((com.bravoro.zendetro.cache.BrokerDialogItem)item).BrokerDialog;

			formatRow(item,true);

			// An entry that reaches state 9 or 10 disappears at once when closed entries are
			// hidden.
			if(bd.State==10 ||
				bd.State==9)
			{
				if(!showClosed)
				{
					list2.removeItem(item.ItemId);
					list2.Refresh();
				}
			}
		}

	
		private void list_AfterButtonItem(com.bravoro.zendetro.gui.element.ITableItem item ,int colIndex)
		{
			
			com.bravoro.zendetro.cache.BrokerDialogItem bditem=(com.bravoro.zendetro.cache.BrokerDialogItem)item;

			switch(colIndex)
			{
				// Column 9 closes the entry through Confirm and locks both buttons.
				case 9:

					bditem.BrokerDialog.Closed = true;
					bditem.BrokerDialog.DataCache.Confirm(bditem.BrokerDialog);
					list2.updateEditItem(bditem);
					list2.SetSubItemProperty(item, 9, SelectedTableNew.PropertyCode.Editable, false);
					list2.SetSubItemProperty(item, 11, SelectedTableNew.PropertyCode.Editable, false);

					break;

				case 11:


					// Commits a pending edit first, so a refuse reason still being typed in column
					// 10 is stored before Refuse is called.
					this.list2.table.CompleteEditing(true);
					bditem.BrokerDialog.Closed=true;
					bditem.BrokerDialog.DataCache.Refuse(bditem.BrokerDialog);
					list2.updateEditItem(bditem);

					list2.SetSubItemProperty(item,9,SelectedTableNew.PropertyCode.Editable,false);
					list2.SetSubItemProperty(item,11,SelectedTableNew.PropertyCode.Editable,false);


					break;


			}

		}

		private void list_afterEditItem(com.bravoro.zendetro.gui.element.ITableItem item,int colIndex,object newValue,int state)
		{

			com.bravoro.zendetro.cache.BrokerDialogItem bditem=((com.bravoro.zendetro.cache.BrokerDialogItem)item);

			if(bditem!=null)
			{
				switch(colIndex)
				{
						

					case 3:
							bditem.BrokerDialog.BstrMarket=(string)newValue;
							this.list2.updateItem(item);
							break;

					case 6:
						
							// The new value has to be a boxed double; it is unboxed and then
							// narrowed to float, and any other boxed type throws.
							bditem.BrokerDialog.Price=(float)(double)newValue;
							this.list2.updateItem(item);
							
							break;

					case 8:

							string val=(string)newValue;

							// Any text other than "Market" or "Limit" leaves OrderType unchanged.
							if(val=="Market") bditem.BrokerDialog.OrderType=Const.VALUE_MARKET;
							if(val=="Limit")  bditem.BrokerDialog.OrderType=Const.VALUE_LIMIT;

							this.list2.updateItem(item);
							break;

					case 10:
						
						bditem.BrokerDialog.RefuseReason=(string)newValue;

						this.list2.updateItem(item);

						

						break;


				}

			}

	


		}

		public override void preparePopup()
		{
			base.preparePopup ();

			ToolStripMenuItem showClosedItem=this.GetMenuCommandById("PriceRequestPanel.refusereason");

			if(showClosedItem!=null)
				showClosedItem.Checked=this.ShowClosed;
		}



		private void showHideClosed(object sender,System.EventArgs e)
		{
			ShowClosed=!ShowClosed;
		}


		
	}
}
