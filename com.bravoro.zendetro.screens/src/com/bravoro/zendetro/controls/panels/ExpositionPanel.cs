/*
 * Keeps a per-key total of open positions, called expositions, and shows them as rows in a table.
 * Positions are put into a synchronized Hashtable of CurrencyExposition objects, keyed by the
 * instrument's Exp1 and Exp2 values. Cache add and remove events keep this table current, and
 * populate rebuilds it from the cache's position list. Dropping users or account items onto the
 * table filters its rows by login. destroy must be called to unhook the cache events.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;
using NetTrader.controls.screen.filter;
namespace com.bravoro.zendetro.controls.panels
{
	public class ExpositionPanel:ApplicationPanelNew
	{
        /// <summary>
        /// Maps an Exp1 or Exp2 key to its exposition. Each key has one entry and one table row.
        /// </summary>
        private Hashtable Expositions = Hashtable.Synchronized(new Hashtable());
        public ExpositionPanel(BaseApplication app)
            : base(app)
        {
            Icon = Resources.getIcon("resources.panels.icons.exposition.ico");
			initform();
			addMenusToEnd(true);
            // list2 is created before the cache events are subscribed. The handlers also check for
            // null, because they can run on cache threads.
            list2 = new SelectedTableNew(new CurrencyExposition(), popupMenu1);
			Bounds = new System.Drawing.Rectangle(0, 0, 295, 307);
            Controls.Add(list2);

            list2.TypesOfItems = new Type[] { typeof(User), typeof(AccountItem), typeof(Account), typeof(AccountItem), typeof(CurrencyExposition) };
            list2.DropOperation += new Const.OnDropOperation(list2_DropOperation);
            list2.FilterOperation += new OnFilterOperation(list2_DropOperation);
            list2.table.HiddenTotal = true;
            list2.Dock = DockStyle.Fill;
            list2.BringToFront();
			VisName = Resources.getResource("Expositions");
			dockState = Crownwood.DotNetMagic.Docking.State.DockLeft;
			setFilter();
            clickAutosize(null, null);
            BaseApplication.App.MultiDataCache.AddPositionEvent += new OnAddPositionDelegate(initform);
            BaseApplication.App.MultiDataCache.RemovePositionEvent += new OnRemovePositionDelegate(list2_DropOperation);
            EnableAdvancedTitleBar();
        }

        /// <summary>
        /// Called when the cache removes a position. It takes the position out of every exposition
        /// whose positions contain its order number, so both of its keys are updated. The position
        /// must be an Order, or the cast throws.
        /// </summary>
        private void list2_DropOperation(BaseDataCache source, Position position)
        {
            if (!Utils.LoadCache) return;
            if (list2 == null || list2.table == null) return;
            if (list2.table.InvokeRequired)
            {
                // Invoke runs this same method again on the table's UI thread and waits for it.
                // The return stops the body from also running on the calling thread.
                list2.table.Invoke(new OnRemovePositionDelegate(list2_DropOperation), new object[]{source, position});
                return;
            }
            foreach (CurrencyExposition item in Expositions.Values)
            {
                if (item.positions.ContainsKey(((Order)position).OrderNumber))
                {
                    item.removePosition(position);
                    item.fireUpdate();
                }
            }
            
        }

        
        /// <summary>
        /// Called when the cache adds a position, and by populate for each cached position. Option
        /// orders, and positions whose account isShown rejects, are skipped.
        /// </summary>
        void initform(BaseDataCache source, Position position)
        {
            if (!Utils.LoadCache) return;
            if (list2 == null || list2.table == null) return;
            if (list2.table.InvokeRequired)
            {
                list2.table.Invoke(new OnAddPositionDelegate(initform), new object[] { source, position});
                return;
            }
            // Each position counts toward two expositions. If Exp1 is "A" and Exp2 is "B", it is
            // added to both the "A" and the "B" entries. A missing entry is created and added to
            // the table once. An existing entry only fires an update.
            if (isShown(position)&&!((Order)position).isOption())
            {
                CurrencyExposition ex;
                string c1 = ((Order)position).Instrument.Exp1;
                string c2 = ((Order)position).Instrument.Exp2;
                if (Expositions.ContainsKey(c1))
                {
                    ex = (CurrencyExposition)Expositions[c1];
                    ex.addPosition(position);
                    ex.fireUpdate();
                }
                else
                {
                    ex = new CurrencyExposition(c1);
                    ex.addPosition(position);                    
                    Expositions[c1] = ex;
                    list2.addItem(ex);

                }
                if (Expositions.ContainsKey(c2))
                {
                    ex = (CurrencyExposition)Expositions[c2];
                    ex.addPosition(position);
                    ex.fireUpdate();
                }
                else
                {
                    ex = new CurrencyExposition(c2);
                    ex.addPosition(position);
                    Expositions[c2] = ex;
                    list2.addItem(ex);
                }
            }
        }
        /// <summary>
        /// Rebuilds the table from scratch by clearing the rows and repopulating from the cache.
        /// </summary>
        void list2_DropOperation(){
            list2.clearAll();
            populate();
        }

        private void list2_DropOperation(object[] a)
        {
            // Under the Or rule, a row is kept if any comparer matches. Dropping two users keeps
            // the rows of either login.
            Filter filter = new Filter(this.list2.FColIndexer);
            filter.FilterEnabled = true;
            filter.FilteringRule = FilteringRule.Or;
            foreach (object aa in a)
            {
                if ((aa is User))
                {
                    User a2 = (User)aa;
                    filter.Add(new NewComparer(2, 0, a2.Login));
                }
                // An AccountItem filters by its owning user's login, not by the account itself.
                if ((aa is AccountItem))
                {
                    User user = ((AccountItem)aa).User;
                    filter.Add(new NewComparer(2, 0, user.Login));
                }
                if (aa is CurrencyExposition)
                {
                    // Dropping an exposition only reorders rows at the cursor. The return leaves
                    // the current filter in place and discards comparers built from items earlier
                    // in the array.
                    list2.table.SwapRowData(Cursor.Position);
                    return;
                }
            }
            this.list2.filter = filter;
           
        }

        /// <summary>
        /// The account number is compared with the column 2 comparers, as BalancePanel compares
        /// its account column.
        /// </summary>
        public bool isShown(Position p)
        {
            return IsAccountShown(2, () => ((Order)p).Account.AcctNumber);
        }
       

        public override void destroy() {
            // Removing a fresh delegate works because delegates compare by target and method.
            // Without this, the cache would keep calling into a destroyed panel.
            BaseApplication.App.MultiDataCache.AddPositionEvent -= new OnAddPositionDelegate(initform);
            BaseApplication.App.MultiDataCache.RemovePositionEvent -= new OnRemovePositionDelegate(list2_DropOperation);
            base.destroy();
        }

        public override void populate()
        {
            if (!Utils.LoadCache) return;
            // The Hashtable and the rows are both cleared, so the rebuild cannot add positions to
            // stale expositions or duplicate rows.
            Expositions.Clear();
            list2.clearAll();
            ArrayList _poss = FApp.MultiDataCache.PositionsList;
            foreach (Position item in _poss)
            {
                initform(((DataCacheBusinessObject)item).DataCache, item);           
            }

            base.populate();
        }

        public override XmlElement XmlSettings
        {
            get
            {
                XmlElement elem = base.XmlSettings;
                // The element from base.XmlSettings must already have a "name" attribute, or this
                // throws a NullReferenceException.
                elem.Attributes["name"].Value = ToString();
                return elem;
            }
            set
            {
                base.XmlSettings = value;
            }
        }

        public override System.String ToString()
        {
            return "EXPOSITIONPANEL";
        }

		public void setFilter()
		{
		}

        #region Windows Form Designer generated code
        /// <summary>
        /// Sets the form's initial size and placement. The constructor calls it before list2 is
        /// created.
        /// </summary>
        private void initform()
        {
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.Name = "Exposure";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;

        }
        #endregion
    }
}
