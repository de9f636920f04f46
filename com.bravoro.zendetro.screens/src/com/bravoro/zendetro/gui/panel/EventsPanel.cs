/*
 * Dockable panel, docked at the bottom by default, that lists application events as table rows.
 * populate fills the table from the events cache in one batched update. Once OnConnectToCore
 * subscribes to the cache's add, remove and clear events, those events keep the table in step
 * until OnDisconnectFromCore unsubscribes them. Each handler checks InvokeRequired and, when
 * called from another thread, re-posts itself to the table's thread with BeginInvoke before
 * touching rows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using System.Xml.Schema;
using System.Resources;

using Crownwood.DotNetMagic.Docking;

using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.controls;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.controls.screen;

using com.bravoro.zendetro.gui.element;

using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.gui.panel
{
    /// <summary>
    /// Panel listing the application events
    /// </summary>
    public class EventsPanel :ApplicationPanelNew
    {     

        /// <summary>
        /// Sets the icon, localized title and default bottom docking before jbInit builds the
        /// table, then enables the advanced title bar.
        /// </summary>
        public EventsPanel(BaseApplication app):base(app)
        {
            this.Icon = Resources.getIcon("resources.panels.icons.events.ico");
            this.VisName =  Resources.getResource("Events");
            dockState = State.DockBottom;
            jbInit();
            this.EnableAdvancedTitleBar();
        }

        #region Event handling
        /// <summary>
        /// Called by the events cache's AddEvent. Returns without showing the event if the table is
        /// not built; off the UI thread it re-posts itself with BeginInvoke and returns, so the row
        /// is added only on the table's thread.
        /// </summary>
        private void add_event(Event e)
        {
            if (list2 == null || list2.table == null)
                return;
            if (this.list2.table.InvokeRequired)
            {				
                this.list2.table.BeginInvoke(new AddEventHandler( add_event),
                    new Object[] {e});
                return;
            }
            list2.addItem(new EventItem(e, FApp.Settings, BaseApplication.App.MultiDataCache.DCache));
        }

        /// <summary>
        /// Same thread handling as add_event; str is the key passed to the table's removeItem.
        /// </summary>
        private void remove_event(String str)
        {
            if (list2 == null || list2.table == null)
                return;
            if (this.list2.table.InvokeRequired)
            {
                this.list2.table.BeginInvoke(new RemoveEventHandler(
                        remove_event), 
                    new Object[] { str });
                return;
            }
            list2.removeItem(str);
        }

        /// <summary>
        /// Same thread handling as add_event, then empties the whole table.
        /// </summary>
        private void clear_event()
        {
            if (list2 == null || list2.table == null)
                return;
            if (this.list2.table.InvokeRequired)
            {
                this.list2.table.BeginInvoke(new ClearEventsHandler(clear_event));
                return;
            }
            list2.clearAll();
        }
        #endregion

        /// <summary>
        /// Builds the table with this panel's popup menu, adds a clear-all entry and sets the
        /// accepted item types before docking the table to fill the panel.
        /// </summary>
        public override void jbInit() 
        {
            initializeComponent();

            
            list2 = new SelectedTableNew(new EventItem(), popupMenu1);
		    ToolStripMenuItem itemClear = new ToolStripMenuItem( Resources.getResource("popup.clearall"));
	        itemClear.Click+=new EventHandler(clickClearall);
		    ((ToolStrip)popupMenu1).Items.Add(itemClear);

		    this.Bounds = new Rectangle(0,0,795,207);

                // Copies the inherited singleTypes and appends EventItem; with two inherited types
                // the array has three entries, with EventItem last.
                Type[] c = new Type[singleTypes.Length + 1];
                for (int i = 0; i < singleTypes.Length; i++)
                {
                    c[i] = singleTypes[i];
                }
		    c[c.Length-1] = typeof(EventItem);
		    list2.TypesOfItems = c;


		    list2.DropOperation+=new com.bravoro.zendetro.util.Const.OnDropOperation(list1_DropOperation);

		    this.Controls.Add(list2);
		    list2.Dock = DockStyle.Fill;
		    // Brought to front so the filling table is not covered by other child controls.
		    list2.BringToFront();

		    this.addMenusToEnd(true);
		    clickAutosize(null, null);
        }
 

        /// <summary>
        /// Skipped entirely when Utils.LoadCache is false. Otherwise rebuilds the table from the
        /// events cache: clearing first avoids duplicate rows on repeated calls, BeginUpdate and
        /// EndUpdate batch the adds, and Resort reapplies the ordering at the end.
        /// </summary>
        public override void populate()
        {
            if (!Utils.LoadCache)
                return;
            base.populate();
            this.list2.BeginUpdate();
            list2.clearAll();
            List<Event> events = FApp.MultiDataCache.EventsCache.GetEvents();
            for (int i = 0; i < events.Count; i++)
            {
                this.list2.addItem(new EventItem(events[i], FApp.Settings, FApp.MultiDataCache.DCache));
            }
            this.list2.EndUpdate(NewCreatedPanel);
            list2.Resort();
        }

        public override void UpdateSettings(bool showLots)
        {
            if (this.list2 != null)
            {   
                // Refreshes every row, retrying the whole pass up to five times if any exception
                // is thrown; the loop breaks after the first pass that completes, and after five
                // failed passes it gives up without reporting an error.
                for(int i=0;i<5;i++){
                    try
                    {
                        foreach (ITableItem item in this.list2.rows.Values)
                        {
                            this.list2.updateItemLight(item);
                        }
                    }
                    catch (Exception) {
                        continue;
                    }
                    break;
                }
            }
            base.UpdateSettings(showLots);
        }

     

        protected override void OnConnectToCore()
        {
            base.OnConnectToCore();

            // Attached here and detached in OnDisconnectFromCore, so the cache stops calling into
            // this panel after a disconnect.
            this.FApp.MultiDataCache.EventsCache.AddEvent += new AddEventHandler(this.add_event);
            this.FApp.MultiDataCache.EventsCache.RemoveEvent += new RemoveEventHandler(this.remove_event);
            this.FApp.MultiDataCache.EventsCache.ClearEvents += new ClearEventsHandler(this.clear_event);

        }

        protected override void OnDisconnectFromCore()
        {
            base.OnDisconnectFromCore();
            if (this.FApp != null)
            {
                // Removing a new delegate instance works because delegates compare equal when they
                // share the same target and method.
                this.FApp.MultiDataCache.EventsCache.AddEvent -= new AddEventHandler(this.add_event);
                this.FApp.MultiDataCache.EventsCache.RemoveEvent -= new RemoveEventHandler(this.remove_event);
                this.FApp.MultiDataCache.EventsCache.ClearEvents -= new ClearEventsHandler(this.clear_event);
            }
        }

        /// <summary>
        /// Swaps row data at the current cursor position once for each EventItem among the dropped
        /// objects; other objects are ignored.
        /// </summary>
        protected override void list1_DropOperation(object[] droppedItems){
		   foreach (object o in droppedItems)
		   {
			   if (o is EventItem)
			   {
				   this.list2.table.SwapRowData(System.Windows.Forms.Cursor.Position);
			   }
		   }
        }

		
		/// <summary>
		/// see IApplicationPanel.ToString()
		/// </summary>
		override public String ToString()
		{
			return "EVENTSPANEL";
		}


        private void clickAdd(object source, EventArgs args)
        {
            this.FApp.MultiDataCache.EventsCache.SendLog();
        }

        #region Component Designer generated code

        /// <summary>
        /// Sets only the panel's name and a manual start position; the table and menus are added
        /// later in jbInit.
        /// </summary>
        private void initializeComponent()
        {
            //
            // EventsPanel
            //
            this.Name = "Logs";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;

        }
        #endregion



    }
}
