/*
 * Shows backtest trade reports from the strategy tester in a docked panel: an upper table lists
 * one row per report, and a lower "Trade details" table lists the trade rows of whichever report
 * is selected. The panel subscribes to the tester's result store in the constructor and
 * unsubscribes in destroy. It changes its upper table only when the store reports an addition, a
 * removal or a clear; its Remove and Clear menu items act on the store rather than on the table.
 * Each report row is a ReportResultItem, and each detail row is a ReportRowItem built from one
 * "tr" element of the report's XML.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.gui.element;
using PTLCompilerServices.ProjectDescriptors;
using com.bravoro.zendetro.util;
using Bootstrap;

namespace com.bravoro.zendetro.controls.builder.panels
{
    public class StrategyResultsPanel : LinkingCompositPanel
    {
        Solution solution;
        /// <summary>
        /// Bottom table of the panel; it is cleared and refilled each time the selection in list2
        /// changes, so it never holds rows of more than one report.
        /// </summary>
        private SelectedTableNew selTable;
        public StrategyResultsPanel(BaseApplication app, Solution solution)
            : base(app)
        {
            this.solution = solution;
            // These subscriptions run before jbInit creates list2, which is why the add and remove
            // handlers below check list2 for null.
            Builder.Instance.GetTester().GetResults().AddResultAdded(Results_NewResultAdded);
            Builder.Instance.GetTester().GetResults().AddResultRemoved(Results_ResultRemoved);
            Builder.Instance.GetTester().GetResults().AddResultsCleared(Results_ResultsCleared);
            jbInit();
        }

        #region Event handling region
        void Results_NewResultAdded(object sender, SolutionEventArgs a)
        {
            // Reacts to a new result by asking the store to clear all results, not by adding a
            // row.
            clearAll_Click(null, null);
        }
        public override void jbInit()
        {
            // The empty ReportRowItem and ReportResultItem instances have no report behind them
            // and are passed only to set up their tables; both tables share popupMenu1.
            selTable = new SelectedTableNew(new ReportRowItem(), popupMenu1);
            selTable.addToEnd = true;
            selTable.table.AutoShrink = true; 
            AddBottomPanel(selTable);
            
            LeftPanelVisible = false;
            
            RightPanelVisible = false;
            
            TopPanelVisible = false;
            
            MainPanel.HeaderVisible=false;
            
            BottomPanelExpanded = false;
            
            BottomPanel.Text = "Trade details";
            
            // The panel's own entries are inserted at positions 0, 1 and 2, so Remove, Clear and a
            // separator sit above whatever items the base class has already put in the menu.
            addMenusToEnd(false);
            ToolStripMenuItem tsmi = new ToolStripMenuItem(Resources.getResource("Remove"));
            tsmi.Click += removeResult_Click;
            popupMenu1.Items.Insert(0, tsmi);

            tsmi = new ToolStripMenuItem(Resources.getResource("Clear"));
            tsmi.Click += clearAll_Click;
            popupMenu1.Items.Insert(1, tsmi);

            popupMenu1.Items.Insert(2, new ToolStripSeparator());
            
            
            list2 = new SelectedTableNew(new ReportResultItem(), popupMenu1);
            
            // All three table events route to one refresh of the details table.
            list2.AfterEditItem += list2_SelectedItemChanged;
            list2.SelectedItemChanged += list2_SelectedItemChanged;
            list2.table.SelectionChanged += list2_SelectedItemChanged;
            
            Controls.Add(list2);
            
            // WinForms lays out docked controls from the back of the z-order to the front.
            // Bringing the Fill-docked list to the front makes it take only the space left after
            // the bottom panel is placed.
            list2.Dock = DockStyle.Fill;
            
            list2.BringToFront();
            
            clickAutosize(null, null);
            
            Icon = Resources.getIcon("resources.builder.icons.Output.ico");
            VisName = Resources.getResource("builder.mainform.menu.strategyResults");
            
            dockState = Crownwood.DotNetMagic.Docking.State.DockBottom;
            _floatState = false;
            Detached = false;
            UserLinkingEnabled = false;
            LinkingEnabled = false;
        }
        #region updating details table:
        void list2_SelectedItemChanged(object sender, EventArgs a)
        {
            ITableItem selectedItem = list2.SelectedItem;
            list2_SelectedItemChanged(selectedItem);
        }
        void list2_SelectedItemChanged(ITableItem selectedItem)
        {
            // Clearing comes before the null check, so deselecting everything also empties the
            // details table.
            selTable.clearAll();
            if (selectedItem == null)
                return;
            // The cast holds because every item added to list2 in this file is a ReportResultItem.
            // The first child of the first "report" element is taken as the table whose rows
            // follow.
            XmlNode node = ((ReportResultItem)selectedItem).Result.GetDocument().GetElementsByTagName("report")[0].ChildNodes[0];
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                // Header rows ("th") are skipped and only "tr" rows become detail items; children
                // with any other name are ignored.
                if (node.ChildNodes[i].Name == "th")
                    continue;
                else if (node.ChildNodes[i].Name == "tr")
                {
                    selTable.addItem(new ReportRowItem(node.ChildNodes[i]));
                }
            }
        }
        #endregion
        void list2_SelectedItemChanged(ITableItem item, int column, object o, int comboIndex)
        {
            // Column 1 (the title) is the only column ReportResultItem marks as editable. The
            // edited text is written back to the report itself, and then only that row is redrawn.
            if (column == 1)
            {
                ReportResultItem resultItem = item as ReportResultItem;
                resultItem.Result.Title = o.ToString();
                list2.updateItemLight(item);
            }
        }
        public override void destroy()
        {
            // This must remove the same three handlers the constructor added, so the result store
            // no longer calls into a destroyed panel.
            Builder.Instance.GetTester().GetResults().RemoveResultAdded(Results_NewResultAdded);
            Builder.Instance.GetTester().GetResults().RemoveResultRemoved(Results_ResultRemoved);
            Builder.Instance.GetTester().GetResults().RemoveResultsCleared(Results_ResultsCleared);
            base.destroy();
        }
        #endregion

        public override void populate()
        {
            // Appends one row per report currently held by the store. It does not clear list2
            // first, so rows already present stay.
            List<TradeReport> res = Builder.Instance.GetTester().GetResults().GetReports();
            for (int i = 0; i < res.Count; i++)
            {
                list2.addItem(new ReportResultItem(res[i]));
            }
        }
        public override String ToString()
        {
            return "BUILDERSTRATEGYRESULTSPANEL";
        }
        #region event listeners region
        void Results_ResultsCleared() { list2.clearAll(); }

        /// <summary>
        /// The argument is matched against row ItemIds, which for ReportResultItem is the report's
        /// Comment text.
        /// </summary>
        void Results_ResultRemoved(string abr)
        {
            if (list2 != null)
                list2.removeItem(abr);
        }
        void Results_NewResultAdded(TradeReport result)
        {
            if (list2 != null)
                list2.addItem(new ReportResultItem(result));
        }
        #endregion
        #region Menu handling region
        void removeResult_Click(object sender, EventArgs a)
        {
            // The click only asks the store to remove the selected report by its ItemId. The row
            // itself leaves list2 only through Results_ResultRemoved.
            if (list2 != null && list2.SelectedItem != null)
                Builder.Instance.GetTester().GetResults().RemoveResult(list2.SelectedItem.ItemId);
        }

        void clearAll_Click(object sender, EventArgs a)
        {
            Builder.Instance.GetTester().GetResults().ClearAll();
        }
        #endregion
    }

    #region List2 item
    partial class ReportResultItem : ITableItem
    {
        /// <summary>
        /// Report this row stands for. Column 0 shows its creation time, column 1 its title, and
        /// the title can be edited in place.
        /// </summary>
        public TradeReport Result;
        List<int> propertyTypes = new List<int>();
        /// <summary>
        /// Holds the values for columns 2 and above: column c reads values[c - 2], so column 5
        /// shows values[3].
        /// </summary>
        List<object> values = new List<object>();
        List<String> titles = new List<String>();

        #region Constructors region
        public ReportResultItem() { }
        public ReportResultItem(TradeReport res)
        {
            Result = res;
            // Parses the first child of the first "report" element of the report document.
            XmlNode node = res.GetReport().GetElementsByTagName("report")[0].ChildNodes[0];
            parseXml(node);
        }
        #endregion
        #region Properties region
        public String ItemId
        {
            get
            {
                // The report's Comment is the row id, so the removal handlers match rows by that
                // text.
                return Result.Comment.ToString();
            }
        }
        #endregion
        #region Methods region
        public int ColumnCount(Hashtable ruleTable)
        {
            // Fixed at 20, matching the 20 entries of columnParams: two columns from the report
            // itself plus 18 from values.
            return 20;
        }
        public void addItemListener(IItemListener listener) { }

        public void removeItemListener(IItemListener listener) { }

        public string getColumnLabel(int column, Hashtable ruleTable, out object o)
        {
            o = null;
            // Column 0 shows only the long time string of CreatedAt, while getValue returns the
            // full DateTime.
            if (column == 0)
                return Result.CreatedAt.ToLongTimeString();
            else if (column == 1)
                return Result.Title;
            else
                return values[column - 2].ToString();
        }

        public object getValue(int column, Hashtable ruleTable)
        {
            if (column == 0)
                return Result.CreatedAt;
            else if (column == 1)
                return Result.Title;
            else
                return values[column - 2];
        }


        public bool getEditable(int column, ref object initValue, ref int dynPropType, ref string[] variants, ref bool enableEditVariants, ref int presicion, ref decimal increment, ref bool isButton, ref decimal min, ref decimal max, ref bool autoApply, System.Collections.Hashtable ruleTable)
        {
            // Sets dynPropType to 3 for every column, but returns true only for the title column.
            dynPropType = 3;
            if (column == 1)
                return true;
            return false;
        }
        public int compareTo(int column, Object obj)
        {
            // Reports every pair of rows as equal for every column.
            return 0;
        }
        public ColumnParams GetColumnParams(int i, Hashtable ruleTable)
        {
            // Indexes the 20-entry array directly, so an i outside 0–19 throws
            // IndexOutOfRangeException.
            return columnParams[i];
        }
        #endregion
        #region Constants
        /// <summary>
        /// Entry order must match the column order used by getColumnLabel and getValue: Time, then
        /// Description (the title), then the statistics in the order they sit in values.
        /// </summary>
        private static ColumnParams[] columnParams = new ColumnParams[]{
			new ColumnParams("Time",Resources.getResource("news.received"),"News received",70,10,false,true,false),
			new ColumnParams("Description",Resources.getResource("news.source"),"News source",200,0,false,true,false),
			new ColumnParams("builder.strategytester.initdep",Resources.getResource("news.received"),"News received",100,0,false,true,false),
			new ColumnParams("builder.strategytester.profit",Resources.getResource("news.source"),"News source",100,0,false,true,true),
			new ColumnParams("builder.strategytester.absdrawdown",Resources.getResource("news.subject"),"News subject",100,0,false,true,false),
			new ColumnParams("builder.strategytester.deals",Resources.getResource("news.content"),"News content",100,0,false,true,false),
			new ColumnParams("builder.strategytester.sumprofit",Resources.getResource("news.category"),"News category",100,0,false,true,false),
			new ColumnParams("builder.strategytester.sumloss",Resources.getResource("news.received"),"News received",100,0,false,true,false),
			new ColumnParams("builder.strategytester.longs",Resources.getResource("news.source"),"News source",100,0,false,true,false),
			new ColumnParams("builder.strategytester.shorts",Resources.getResource("news.subject"),"News subject",100,0,false,false,false),
			new ColumnParams("builder.strategytester.wins",Resources.getResource("news.content"),"News content",100,0,false,false,false),
			new ColumnParams("builder.strategytester.losses",Resources.getResource("news.category"),"News category",100,0,false,false,false),
			new ColumnParams("builder.strategytester.largwin",Resources.getResource("news.received"),"News received",100,0,false,false,false),
			new ColumnParams("builder.strategytester.largloss",Resources.getResource("news.source"),"News source",100,0,false,false,false),
			new ColumnParams("builder.strategytester.averwin",Resources.getResource("news.subject"),"News subject",100,0,false,false,false),
			new ColumnParams("builder.strategytester.averloss",Resources.getResource("news.content"),"News content",100,0,false,false,false),
			new ColumnParams("builder.strategytester.maxwinprof",Resources.getResource("news.category"),"News category",100,0,false,false,false),
			new ColumnParams("builder.strategytester.maxlossprof",Resources.getResource("news.symbol"),"News symbol",100,0,false,false,false),
			new ColumnParams("builder.strategytester.maxwincount",Resources.getResource("news.priority"),"News priority",100,0,false,false,false),
			new ColumnParams("builder.strategytester.maxlosscount",Resources.getResource("news.link"),"",100,0,false,false,false)
			};
        #endregion
    }
    class ReportRowItem : ITableItem
    {
        private String itemId;
        List<object> values = new List<object>();
        List<String> titles = new List<String>();

        /// <summary>
        /// Shared by all instances and never reset, so each row built from XML gets an id that
        /// differs from every earlier one in the process.
        /// </summary>
        static int idCnt = 0;
        #region Constructors region
        public ReportRowItem() { }
        public ReportRowItem(XmlNode xmlNode)
        {
            // Only the XML constructor advances the counter. The parameterless one leaves itemId
            // null.
            ++idCnt;
            for (int i = 0; i < xmlNode.ChildNodes.Count; i++)
            {
                // Each child cell's text goes through Resources.getReportString, and the result is
                // stored as both the title and the value of that column.
                titles.Add(Resources.getReportString(xmlNode.ChildNodes[i].InnerText));
                values.Add(titles[i]);
            }
            itemId = idCnt + "";
        }
        #endregion
        #region Properties region
        public String ItemId
        {
            get
            {
                return itemId;
            }
        }
        #endregion
        #region Methods region
        public int ColumnCount(Hashtable ruleTable)
        {
            // Fixed at 8, matching columnParams. A "tr" row with fewer than 8 cells makes
            // values[column] throw for the missing columns.
            return 8;
        }
        public void addItemListener(IItemListener listener) { }

        public void removeItemListener(IItemListener listener) { }

        public string getColumnLabel(int column, Hashtable ruleTable, out object o)
        {
            o = null;
            return values[column].ToString();
        }

        public object getValue(int column, Hashtable ruleTable)
        {
            return values[column];
        }


        public bool getEditable(int column, ref object initValue, ref int dynPropType, ref string[] variants, ref bool enableEditVariants, ref int presicion, ref decimal increment, ref bool isButton, ref decimal min, ref decimal max, ref bool autoApply, Hashtable ruleTable)
        {
            // Sets dynPropType to 3, but marks every column as read-only.
            dynPropType = 3;
            return false;
        }
        public int compareTo(int column, Object obj)
        {
            // Reports every pair of detail rows as equal for every column.
            return 0;
        }
        public ColumnParams GetColumnParams(int i, Hashtable ruleTable)
        {
            return columnParams[i];
        }
        #endregion
        #region Constants
        private static ColumnParams[] columnParams = new ColumnParams[]{
			new ColumnParams("login",Resources.getResource("news.received"),"News received",100,0,false,false,false),
			new ColumnParams("createdat",Resources.getResource("news.source"),"News source",100,0,false,true,true),
			new ColumnParams("accountoperationid",Resources.getResource("news.subject"),"News subject",50,0,false,true,false),
			new ColumnParams("operation",Resources.getResource("news.content"),"News content",300,0,false,true,false),
			new ColumnParams("debit",Resources.getResource("news.category"),"News category",100,0,false,true,false),
			new ColumnParams("credit",Resources.getResource("news.received"),"News received",100,0,false,true,false),
			new ColumnParams("balance",Resources.getResource("news.source"),"News source",100,0,false,true,false),
			new ColumnParams("allbalance",Resources.getResource("news.subject"),"News subject",100,0,false,false,false)
			};
        #endregion
    }
    #endregion
}
