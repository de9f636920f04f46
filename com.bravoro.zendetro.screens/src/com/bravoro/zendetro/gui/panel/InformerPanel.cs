/*
 * Drives a watchlist panel. A grid (list2, a SelectedTableNew) holds one Infor row per instrument.
 * It shows 41 fixed quote columns, then one column for each line of each attached indicator. Rows
 * come either from every instrument in the data cache (show-all mode) or from a user list saved as
 * a "symbols" property of "Name#Comments#Basis#Quantity" entries separated by ';'; callBack stores
 * that list and populate later turns it into rows. Adding or removing an indicator recomputes the
 * extra headers; when they change, a new table is built and rows, column visibility and grouping
 * are copied into it. Edits, clicks and the Sell/Buy columns lead to symbol changes, a price
 * handed to the bottom panel, and one-click orders through one shared OrderEntryBase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.cash.indicators;

using com.bravoro.zendetro.util;

using com.bravoro.zendetro.gui.element;

using com.bravoro.zendetro.controls;

using com.bravoro.zendetro.controls.panels;

using com.bravoro.zendetro.controls.screen;

using com.bravoro.zendetro.controls.table.setupscreen;

using com.bravoro.zendetro.controls.element;

using com.bravoro.zendetro.controls.element.Cell_Scins;

using Crownwood.DotNetMagic.Docking;

using System.Reflection;

using System.IO;

using System.Text;

using PTLRuntime.Shared;




namespace com.bravoro.zendetro.gui.panel
{
    /// <summary> Класс для панели "Список котировок" </summary>
    public class InformerPanel : LinkingCompositPanel
    {
        /// <summary>
        /// Stays false until the first populate. Before then, the ShowAllSymbols setter only
        /// records the flag and never touches rows; populate acts on it later.
        /// </summary>
        private bool firstPopulate = false;
        /// <summary>
        /// Kept so preparePopup can set its Enabled state again; jbInit enables it only when at
        /// least one indicator name was listed.
        /// </summary>
        private ToolStripMenuItem addIndicatorMenuItem;

        /// <summary> Отображаются все котировки или только пользовательские </summary>
        private bool showAllSymbols;

        /// <summary> Overrided data </summary>
        public string Account, Route;
        /// <summary> Если определен, список будет использовать установленный роут </summary>
        private string _FExternalRoute;
        /// <summary> Роут, указанный пользователем </summary>
        public string FExternalRoute
        {
            get { return this._FExternalRoute; }
            set { this._FExternalRoute = value; }
        }
        /// <summary> Если определен, список будет использовать установленный счет </summary>
        private string _FExternalAccount;
        /// <summary> Счет, указанный пользователем </summary>
        public string FExternalAccount
        {
            get { return this._FExternalAccount; }
            set { this._FExternalAccount = value; }
        }

        /// <summary>
        /// Extra header texts of the table shown now, one per indicator line. isHeadersValuesEqual
        /// compares new header sets against this list to decide whether the table must be rebuilt.
        /// </summary>
        private ArrayList additionalHeaders = new ArrayList();
        /// <summary>
        /// Saved panel properties from which populate rebuilds the user's symbol list and
        /// indicators; callBack fills it with a copy of the loaded properties.
        /// </summary>
        private ArrayList userInstruments = new ArrayList();

        /// <summary>
        /// Runs when the grid's DataChanged flag flips. Any user change to the rows turns show-all
        /// mode off and unchecks the menu item at index 2, so the panel is then saved with the
        /// user's own list.
        /// </summary>
        private void list2_DataChangedChanged(object sender, EventArgs e)
        {
            if (list2.DataChanged)
            {
                showAllSymbols = false;
                ((ToolStripMenuItem)popupMenu1.Items[2]).Checked = false;
            }
        }

        /// <summary> Отображение всех котировок/ пользоватлеьских  </summary>
        public bool ShowAllSymbols
        {
            get
            {
                return showAllSymbols;
            }
            // Setting the flag rebuilds rows only after the first populate. True replaces every
            // row with all instruments from the data cache; false just empties the grid. Before
            // the first populate the value is only stored for populate to act on. Exceptions are
            // logged and swallowed, so a failure before the last step leaves the menu check
            // unchanged.
            set
            {
                //Для того что бы не перегружать таблицу данными, 
                //если таблица не готова для работы, переменная выставляется только  
                //под конец 
                try
                {
                    showAllSymbols = value;

                    if (firstPopulate == true)
                    {
                        if (showAllSymbols)
                        {
                            // Calls remove on each row object first; clearAll then drops the grid
                            // rows themselves.
                            removeAllItems();
                            list2.clearAll();
                            // StartTransaction and EndTransaction bracket the bulk insert of one
                            // row per instrument, in the order getSortedInstruments returns them.
                            // A null array leaves the grid empty.
                            list2.StartTransaction();
                            IInstrument[] scripts = this.FApp.MultiDataCache.getSortedInstruments();
                            if (scripts != null)
                            {
                                for (int i = 0; i < scripts.Length; ++i)
                                {
                                    AddInstrumentRow(scripts[i]);
                                }
                            }

                            list2.EndTransaction();
                            // Filling the grid may raise DataChanged, and its handler switches
                            // show-all off. Clearing the flag and setting the field back to true
                            // undoes that.
                            list2.ClearDataChanged();
                            showAllSymbols = true;
                        }
                        else
                        {
                            removeAllItems();
                            list2.clearAll();
                        }
                    }

                    // Cleared again whenever show-all ends up on, including the case where no rows
                    // were rebuilt because populate has not run yet.
                    if (showAllSymbols)
                    {
                        list2.ClearDataChanged();
                    }

                    ((ToolStripMenuItem)popupMenu1.Items[2]).Checked = value;
                }
                catch (Exception ex)
                {
                    Utils.log("Informer panel::ShowAllSymbols error: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Wired to Click of a CheckOnClick item, so Checked already holds the toggled state when
        /// this runs. Going through the property is what rebuilds the rows.
        /// </summary>
        private void miAllSymbols_CheckedChanged(object sender, EventArgs e)
        {
            ToolStripMenuItem m1 = (ToolStripMenuItem)sender;
            ShowAllSymbols = m1.Checked;
        }

        private ArrayList indicatorList = new ArrayList();
        /// <summary>
        /// Indicators attached to the panel, in the order added. Their lines become the extra
        /// columns, and Properties saves them.
        /// </summary>
        public ArrayList IndicatorList
        {
            get { return indicatorList; }
        }

        /// <summary>
        /// Appends one entry per indicator line to each of the four lists in step, so entry n in
        /// every list describes the same column. Example: an indicator with lines "A" and "B" adds
        /// the headers "&lt;FullName&gt; A" and "&lt;FullName&gt; B", its Name twice, its Key with
        /// every occurrence of Name removed twice, and the indexes 0 and 1.
        /// </summary>
        public void GetAdditionalColumns(ArrayList colList, ArrayList namesList, ArrayList keysList, ArrayList indexList)
        {
            foreach (PTLIndicator ind in indicatorList)
            {
                string[] lineNames = ind.LineNames;

                for (int i = 0; (i < lineNames.Length); ++i)
                {
                    colList.Add(ind.FullName + " " + lineNames[i]);
                    namesList.Add(ind.Name);
                    keysList.Add(ind.Key.Replace(ind.Name, ""));
                    indexList.Add(i);
                }
            }
        }

        /// <summary>
        /// Attaches the indicator to every existing row, then rebuilds the header lists from all
        /// indicators. The table is recreated only when the resulting header set differs from the
        /// current one.
        /// </summary>
        private void addIndicator(PTLIndicator indicator)
        {
            indicatorList.Add(indicator);

            foreach (Infor infItem in list2.rows.Values)
            {
                infItem.AddIndicator(indicator);
            }

            ArrayList additionalHeaders = new ArrayList();
            ArrayList addNames = new ArrayList();
            ArrayList addKeys = new ArrayList();
            ArrayList addIndexes = new ArrayList();

            GetAdditionalColumns(additionalHeaders, addNames, addKeys, addIndexes);

            // Equal header sets, compared without regard to order, keep the current table.
            // Otherwise a new table with the new extra columns replaces it.
            if (!isHeadersValuesEqual(additionalHeaders))
            {
                recreateInformer(additionalHeaders, addNames, addKeys, addIndexes);
            }
        }

        /// <summary>
        /// Reverse of addIndicator: detaches the indicator from every row, recomputes the headers
        /// and rebuilds the table when they changed.
        /// </summary>
        private void removeIndicator(PTLIndicator indicator)
        {
            indicatorList.Remove(indicator);

            foreach (Infor infItem in list2.rows.Values)
            {
                infItem.RemoveIndicator(indicator);
            }
            ArrayList additionalHeaders = new ArrayList();
            ArrayList addNames = new ArrayList();
            ArrayList addKeys = new ArrayList();
            ArrayList addIndexes = new ArrayList();

            GetAdditionalColumns(additionalHeaders, addNames, addKeys, addIndexes);

            if (!isHeadersValuesEqual(additionalHeaders))
            {
                recreateInformer(additionalHeaders, addNames, addKeys, addIndexes);
            }
        }

        /// <summary>
        /// Detaches each indicator from each row before clearing the list. With no indicators left
        /// the header list is empty, so the table is rebuilt only if extra columns were showing.
        /// </summary>
        private void removeAllIndicators()
        {
            foreach (PTLIndicator ind in indicatorList)
            {
                foreach (Infor infItem in list2.rows.Values)
                {
                    infItem.RemoveIndicator(ind);
                }
            }

            indicatorList.Clear();

            ArrayList additionalHeaders = new ArrayList();
            ArrayList addNames = new ArrayList();
            ArrayList addKeys = new ArrayList();
            ArrayList addIndexes = new ArrayList();

            GetAdditionalColumns(additionalHeaders, addNames, addKeys, addIndexes);

            if (!isHeadersValuesEqual(additionalHeaders))
            {
                recreateInformer(additionalHeaders, addNames, addKeys, addIndexes);
            }
        }

        /// <summary>
        /// The clicked item's Tag decides the source. "#lookup" asks for a key in the indicator
        /// lookup dialog; any other Tag is itself the module key. The indicator is added only if
        /// the module exists and the property dialog returns true, and its Period is reset to 0
        /// first. A click on an item without a Tag does nothing.
        /// </summary>
        public virtual void actionPerformedIndicator(object event_sender, System.EventArgs e)
        {
            ToolStripMenuItem clickedItem = (ToolStripMenuItem)event_sender;
            if (clickedItem.Tag == null) return;

            if (clickedItem.Tag.ToString() == "#lookup")
            {
                string key = ScriptsLookupPanel.ShowScriptsLookupModal(ScriptLookupMode.Indicator);
                if (key != null)
                {
                    PTLIndicator m0 = (PTLIndicator)App.MultiDataCache.GetIndicatorModule(key);
                    if (m0 != null)
                    {
                        if (PropertySetupScreen.DynPropScr(m0.Properties, m0, m0.Name, false, true))
                        {
                            m0.Period = 0;
                            addIndicator(m0);
                        }
                    }
                }
            }
            else
            {
                PTLIndicator m1 = (PTLIndicator)App.MultiDataCache.GetIndicatorModule((string)clickedItem.Tag);
                if (m1 != null)
                {
                    if (PropertySetupScreen.DynPropScr(m1.Properties, m1, m1.Name, false, true))
                    {
                        m1.Period = 0;
                        addIndicator(m1);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new grid with the 41 standard columns followed by one column per entry of
        /// _additional. Extra columns default to width 60, description "" and visual index code 1.
        /// Standard columns get fixed display rules: bar view, price formatting, option and forex
        /// columns hidden by permission, and a cell class chosen from the FX board type. Every
        /// panel handler is wired to the new grid, so a rebuilt table behaves like the first one.
        /// </summary>
        private SelectedTableNew _prepareTable(ArrayList _additional)
        {
            //.Define standard headers and disctiptions
            string[] stdHeaders =
            {
				Resources.getResource("inf.instrum"),
				Resources.getResource("inf.Company"),
				Resources.getResource("inf.Market"),
				Resources.getResource("inf.Last"),
				Resources.getResource("inf.LastSize"),
				Resources.getResource("inf.date"),
				Resources.getResource("inf.Time"),
				Resources.getResource("inf.volume"),
				Resources.getResource("inf.bid"),  Resources.getResource("inf.BidSize"),
				Resources.getResource("inf.ask"), Resources.getResource("inf.AskSize"),
				Resources.getResource("inf.change"),
				Resources.getResource("inf.changepr"),
				Resources.getResource("inf.open"), Resources.getResource("inf.hight"),
				Resources.getResource("inf.low"), Resources.getResource("inf.PrevClose"),
				Resources.getResource("inf.Flags"), Resources.getResource("inf.ContractSize"),
				Resources.getResource("inf.MarginMult"),
				Resources.getResource("inf.PutCall"),
				Resources.getResource("inf.ExpMonth"), Resources.getResource("inf.ExpYear"),
				Resources.getResource("inf.Underlier"), Resources.getResource("inf.Comments"),
				Resources.getResource("inf.Basis"), Resources.getResource("inf.Quantity"),
				Resources.getResource("inf.Tick"),		Resources.getResource("inf.TradeTrend"),
				Resources.getResource("inf.Range"),
				Resources.getResource("inf.RangePr"),
				Resources.getResource("inf.Profit"),
				Resources.getResource("inf.ProfitPr"),
				Resources.getResource("inf.TotProfit"),
				Resources.getResource("inf.PipValPetLot"),
                Resources.getResource("inf.strike"),
                Resources.getResource("inf.Sell"),
                Resources.getResource("inf.Buy"),
				Resources.getResource("inf.Descr"), Resources.getResource("inf.type")
			};
            // Tooltip texts passed to SetColumnsToolTip; positions match stdHeaders one for one.
            string[] stdDescriptions =
            {
				Resources.getResource("inf.instrum.descr"),
				Resources.getResource("inf.Company.descr"),
				Resources.getResource("inf.Market.descr"),
				Resources.getResource("inf.Last.descr"),
				Resources.getResource("inf.LastSize.descr"),
				Resources.getResource("inf.date.descr"),
				Resources.getResource("inf.Time.descr"),
				Resources.getResource("inf.volume.descr"),
				Resources.getResource("inf.bid.descr"),
				Resources.getResource("inf.BidSize.descr"),
				Resources.getResource("inf.ask.descr"),
				Resources.getResource("inf.AskSize.descr"),
				Resources.getResource("inf.change.descr"),
				Resources.getResource("inf.changepr.descr"),
				Resources.getResource("inf.open.descr"), Resources.getResource("inf.hight.descr"),
				Resources.getResource("inf.low.descr"), Resources.getResource("inf.PrevClose.descr"),
				Resources.getResource("inf.Flags.descr"), Resources.getResource("inf.ContractSize.descr"),
				Resources.getResource("inf.MarginMult.descr"),
				Resources.getResource("inf.PutCall.descr"),
				Resources.getResource("inf.ExpMonth.descr"), Resources.getResource("inf.ExpYear.descr"),
				Resources.getResource("inf.Underlier.descr"), Resources.getResource("inf.Comments.descr"),
				Resources.getResource("inf.Basis.descr"), Resources.getResource("inf.Quantity.descr"),
				Resources.getResource("inf.Tick.descr"), Resources.getResource("inf.TradeTrend.descr"),
				Resources.getResource("inf.Range.descr"),
				Resources.getResource("inf.RangePr.descr"),
				Resources.getResource("inf.Profit.descr"),
				Resources.getResource("inf.ProfitPr.descr"),
				Resources.getResource("inf.TotProfit.descr"),
				Resources.getResource("inf.PipValPetLot.descr"),
                Resources.getResource("inf.strike.descr"),
                Resources.getResource("inf.strike.descr"),
                Resources.getResource("inf.strike.descr"),
				Resources.getResource("inf.Descr.descr"), Resources.getResource("inf.type.descr"),
			};
            // Untranslated resource keys in the same column order. They become the grid's
            // descriptions; extra columns get "" instead.
            string[] stdHeaders_l =
            {
				"inf.instrum",
				"inf.Company",
				"inf.Market",
				"inf.Last",
				"inf.LastSize",
				"inf.date",
				"inf.Time",
				"inf.volume",
				"inf.bid",	"inf.BidSize",
				"inf.ask", "inf.AskSize",
				"inf.change",
				"inf.changepr",
				"inf.open",	"inf.hight",
				"inf.low", "inf.PrevClose",
				"inf.Flags", "inf.ContractSize",
				"inf.MarginMult",
				"inf.PutCall",
				"inf.ExpMonth", "inf.ExpYear",
				"inf.Underlier", "inf.Comments",
				"inf.Basis", "inf.Quantity",
				"inf.Tick",	"inf.TradeTrend",
				"inf.Range",
				"inf.RangePr",
				"inf.Profit",
				"inf.ProfitPr",
				"inf.TotProfit",
				"inf.PipValPetLot",
                "inf.strike",
                "inf.Sell",
                "inf.Buy",
				"inf.Descr", "inf.type",
			};
            //.

            //. Merge std headers and additionals headers
            int headersCount = stdHeaders.Length + _additional.Count;
            // Example: with 41 standard headers and 2 indicator lines, headers has 43 entries, and
            // the indicator headers sit at 41 and 42.
            string[] headers = new string[headersCount];
            int i;
            for (i = 0; (i < headers.Length) && (i < stdHeaders.Length); ++i)
            {
                headers[i] = stdHeaders[i];
            }
            for (int j = stdHeaders.Length, k = 0; j < headers.Length; ++j)
            {
                headers[j] = (string)_additional[k++];
            }
            //.

            double[] widths =
            {
				// std
				60.0, 110.0, 40.0, 60.0, 60.0, 60.0, 60.0, 60.0, 60.0, 70.0, 70.0, 70.0,
				70.0, 70.0, 70.0, 70.0, 70.0, 70.0, 70.0, 70.0, 70.0, 70.0,
				70.0, 70.0, 70.0, 70.0, 70.0, 70.0, 70.0, 70.0, 70.0, 70.0,
				70.0, 70.0, 70.0, 70.0, 70.0, 70.0, 70.0, 100.0, 70.0
				// std
			};
            // Widths for extra columns beyond the 41 standard ones are set to 60.
            double[] widths1 = new double[headersCount];
            for (i = 0; (i < widths1.Length) && (i < widths.Length); ++i)
            {
                widths1[i] = widths[i];
            }
            for (int j = widths.Length; j < widths1.Length; ++j)
            {
                widths1[j] = 60.0;
            }

            //. Define descriptions
            string[] descriptions = new string[headersCount];
            for (i = 0; (i < descriptions.Length) && (i < stdHeaders_l.Length); ++i)
            {
                descriptions[i] = stdHeaders_l[i];
            }
            for (int j = stdHeaders_l.Length; j < descriptions.Length; ++j)
            {
                descriptions[j] = "";
            }

            //. Define grouping possibilities
            bool[] grouping = new bool[headersCount];
            // All entries start false. Six standard columns are then set true before the array
            // goes to the constructor: instrument (0), volume (7), bid size (9), ask size (11),
            // quantity (27) and total profit (34).
            for (i = 0; (i < grouping.Length); ++i)
            {
                grouping[i] = false;
            }
            grouping[0] = true;
            grouping[7] = true;
            grouping[9] = true;
            grouping[11] = true;
            grouping[27] = true;
            grouping[34] = true;

            // One code per standard column, 41 in all; extra columns get 1. The codes go straight
            // to the SelectedTableNew constructor.
            int[] stdIndexByVisual = new int[] { 0, 0, 0, 1, 1, 10, 12, 3, 1, 1, 1, 1, 2, 2, 3, 3, 3, 3, 0, 0, 0, 0, 0, 0, 0, 0, 0, 3, 102, 102, 0, 0, 2, 2, 3, 0, 0, 0, 0, 0, 0 };
            int[] indexByVisual = new int[headersCount];
            for (i = 0; (i < indexByVisual.Length) && (i < stdIndexByVisual.Length); ++i)
            {
                indexByVisual[i] = stdIndexByVisual[i];
            }
            for (int j = stdIndexByVisual.Length; j < indexByVisual.Length; ++j)
            {
                indexByVisual[j] = 1;
            }
            //.

            SelectedTableNew newList = new SelectedTableNew(popupMenu1, headers,
                widths1, true, indexByVisual, grouping, -1, descriptions);
            // Prototype row item handed to the table as AssociatedItem.
            newList.AssociatedItem = new Infor(this.FApp, this, this.FApp.Settings);
            ((AdvancedDataGridViewTextBoxColumn)newList.table.Columns[4]).ViewMode = AdvancedDataGridViewTextBoxColumnViewModes.Data_bar;
            ((AdvancedDataGridViewTextBoxColumn)newList.table.Columns[7]).ViewMode = AdvancedDataGridViewTextBoxColumnViewModes.Data_bar;
            ((AdvancedDataGridViewTextBoxColumn)newList.table.Columns[9]).ViewMode = AdvancedDataGridViewTextBoxColumnViewModes.Data_bar;
            ((AdvancedDataGridViewTextBoxColumn)newList.table.Columns[11]).ViewMode = AdvancedDataGridViewTextBoxColumnViewModes.Data_bar;

            ((AdvancedDataGridViewTextBoxColumn)newList.table.Columns[3]).FormatPrice = true;
            ((AdvancedDataGridViewTextBoxColumn)newList.table.Columns[8]).FormatPrice = true;
            ((AdvancedDataGridViewTextBoxColumn)newList.table.Columns[10]).FormatPrice = true;
            ((AdvancedDataGridViewTextBoxColumn)newList.table.Columns[14]).FormatPrice = true;
            ((AdvancedDataGridViewTextBoxColumn)newList.table.Columns[15]).FormatPrice = true;
            ((AdvancedDataGridViewTextBoxColumn)newList.table.Columns[16]).FormatPrice = true;
            ((AdvancedDataGridViewTextBoxColumn)newList.table.Columns[17]).FormatPrice = true;

            newList.SetColumnsToolTip(stdDescriptions);

            // Extra indicator columns are forced visible.
            for (i = stdHeaders.Length; i < headers.Length; ++i)
            {
                newList.table.Columns[i].Visible = true;
            }

            newList.addToEnd = true;

            // Company (1), market (2), last size (4), bid size (9) and ask size (11) start
            // undisplayed.
            newList.BeginUpdate();
            newList.setDisplayed(1, false);
            newList.setDisplayed(2, false);
            newList.setDisplayed(4, false);
            newList.setDisplayed(9, false);
            newList.setDisplayed(11, false);
            newList.EndUpdate(false);
            newList.setDisplayed(18, 19, false);
            // ================
            // allow grouping for :

            newList.setAllowGrouping(0, 40, false);

            // After grouping is turned off across the table, it is allowed again for market (2),
            // contract size (19), put/call (21), expiry month (22) and expiry year (23).
            newList.setAllowGrouping(2, 1, true);
            newList.setAllowGrouping(19, 1, true);
            newList.setAllowGrouping(21, 1, true);
            newList.setAllowGrouping(22, 1, true);
            newList.setAllowGrouping(23, 1, true);


            newList.BeginUpdate();
            // Without the options permission, the put/call, expiry month, expiry year, underlier
            // and strike columns are hidden.
            if (!(this.FApp.MultiDataCache.isAllowed("FUNCTION_OPTIONS", null)))
            {
                newList.setHidden(21, true);
                newList.setHidden(22, true);
                newList.setHidden(23, true);
                newList.setHidden(24, true);
                newList.setHidden(36, true);
            }

            // The result of isAllowed for forex mode is used directly as the hide flag. Granting
            // forex mode hides the runs starting at bid size, ask size, flags and margin
            // multiplier.
            newList.setHidden(9, 1, this.FApp.MultiDataCache.isAllowed("FUNCTION_FOREX_MODE", null));
            newList.setHidden(11, 1, this.FApp.MultiDataCache.isAllowed("FUNCTION_FOREX_MODE", null));
            newList.setHidden(18, 1, this.FApp.MultiDataCache.isAllowed("FUNCTION_FOREX_MODE", null));

            newList.setHidden(20, 17, this.FApp.MultiDataCache.isAllowed("FUNCTION_FOREX_MODE", null));

            // Quantity (27) is forced unhidden and displayed; ShowOneClickEntry reads the order
            // volume from this column.
            newList.setHidden(27, false);
            newList.setDisplayed(27, true);

            // Closes the update batch; right afterwards the description column (39) is hidden.
            newList.EndUpdate(NewCreatedPanel);
            ((AdvancedDataGridViewTextBoxColumn)newList.table.Columns[39]).Visible = false;
            //

            Type[] subTypes = new Type[singleTypes.Length + 1];
            // The allowed item types are singleTypes plus Infor as the last entry.
            for (int i0 = 0; i0 < singleTypes.Length; ++i0)
            {
                subTypes[i0] = singleTypes[i0];
            }
            subTypes[subTypes.Length - 1] = typeof(Infor);
            newList.TypesOfItems = subTypes;
            // Drops go to list1_DropOperation, which swaps row data at the cursor.
            newList.DropOperation += new Const.OnDropOperation(list1_DropOperation);

            newList.Dock = DockStyle.Fill;
            newList.BringToFront();

            // Lets the user type into a blank last row; NewRowNeeded supplies an empty Infor for
            // it.
            newList.table.AllowUserAddRows = true;
            newList.table.MouseClick += new MouseEventHandler(list2_MouseClick);
            newList.table.MouseDoubleClick += new MouseEventHandler(list2_MouseDoubleClick);
            newList.table.KeyDown += new KeyEventHandler(list2_KeyDown);
            newList.table.NewRowNeeded += new AdvancedDataGridView.Handler(list2_NewRowNeeded);
            newList.AfterEditItem += new SelectedTableNew.EditItemHandler(this.newList_AfterEditItem);
            newList.BeforeEditItem += new SelectedTableNew.EditItemHandler(this.newList_BeforeEditItem);
            // Selecting a row calls ShowOneClickEntry with Keys.None (0).
            newList.SelectedItemChanged += delegate(ITableItem item) { this.ShowOneClickEntry(item, (int)Keys.None); };
            newList.DataChangedChanged += new System.EventHandler(this.list2_DataChangedChanged);
            // The Sell (37) and Buy (38) buttons send a one-click market order; the column is the side.
            newList.AfterButtonItem += new SelectedTableNew.ButtonClickedItemHandler(this.ShowOneClickEntry);
            // Order requests raised by the table pass through SubmitHashtable to the shared order
            // entry.
            newList.SubmitOrder += new SubmitOrderHandler(this.SubmitHashtable);

            itemAutosize.Checked = true;
            newList.table.AutoShrink = true;
            newList.table.ScrollShow = true;
            // The cell class for the cells view depends on the board type; any type not listed
            // falls back to InformerCellOld.
            switch (Const.getFXBoardType())
            {
                case cFXBoardType.Integrall:
                    newList.CellClass = typeof(InformerCell);
                    break;
                case cFXBoardType.Scin:
                    newList.CellClass = typeof(InformerCellScin);
                    break;
				case cFXBoardType.Fonts:
					newList.CellClass = typeof(InformerCellIntegrall);
                    break;
                default:
                    newList.CellClass = typeof(InformerCellOld);
                    break;
            }

            newList.AmountChanged += new SelectedTableNew.AmountChangeHandler(this.SetAmountText);
            ((AdvancedDataGridViewTextBoxColumn)newList.table.Columns[0]).TotalText
                = Resources.getResource("Total:");
            return newList;
        }

        #region OrderEntryBase
        /// <summary>
        /// Shared order builder created in the constructor. SubmitOrder overwrites its account and
        /// route before every order.
        /// </summary>
        OrderEntryBase itemEntry;
        /// <summary> 
        ///オーダー送信
        /// </summary>
        /// <param name="dicParams"></param>
        private void SubmitOrder(Hashtable dicParams)
        {
            // Account and Route come from the panel fields set by changeAccount,
            // SetNewAccountToAll and SetNewRouteToAll. An account string with a comma, such as
            // "A1,A2", is also passed as MultyAccount. Otherwise MultyAccount is cleared, so an
            // earlier multi-account value does not carry over.
            this.itemEntry.Account = this.Account;

            if (Account != null && Account.Contains(","))
            {
                itemEntry.MultyAccount = this.Account;
            }
            else
            {
                itemEntry.MultyAccount = null;
            }

            this.itemEntry.Route = this.Route;

            // Parse loads the hashtable fields, and the order is sent only when PrepareData
            // returns non-null. A hashtable without an "oneClickTrading" key yields null from the
            // indexer, which is the case for orders built by ShowOneClickEntry.
            this.itemEntry.Parse(dicParams);
            if (this.itemEntry.PrepareData(null, this.FApp.Settings) != null)
            {
                this.itemEntry.SubmitOrder(dicParams["oneClickTrading"]);
            }
        }

        /// <summary> 
        /// Блокировка панели
        /// </summary>
        /// <param name="block"></param>
        private void Block(bool block)
        {
            // When called from a thread other than the UI thread, it re-posts itself with
            // BeginInvoke and returns, so the cells are only touched on the UI thread. Nothing
            // happens while the grid has no cells panel.
            if (this.InvokeRequired)
            {
                BlockControlHandle handle = new BlockControlHandle(this.Block);
                object[] args = new object[] { block };
                this.BeginInvoke(handle, args);
                return;
            }

            if (this.list2 != null && this.list2.cellsPanel != null)
            {
                if (block)
                {
                    this.list2.BlockCells();
                }
                else
                {
                    this.list2.UnblockCells();
                }
            }
        }

        /// <summary> 
        /// Отправка приказа
        /// </summary>
        /// <param name="args"></param>
        private void SubmitHashtable(Hashtable args)
        {
            SubmitOrder(args);
        }

        #endregion

        /// <summary> 
        /// Отправка рыночного приказа по нажатой клавише
        /// </summary>
        /// <param name="item"></param>
        /// <param name="side"></param>
        private void ShowOneClickEntry(ITableItem item, int side)
        {
            // The side arrives as a Keys value. Keys.Up (38) means buy and Keys.Left (37) means
            // sell, which lines up with the Buy (38) and Sell (37) column indexes. Any other value
            // returns without an order. Rows without an instrument or a last quote are ignored.
            Infor Inforitem = item as Infor;
            if (Inforitem != null && Inforitem.instrument != null && Inforitem.instrument.LastQuote != null)
            {
                Hashtable h = new Hashtable();
                if (side == (int)Keys.Up)
                {
                    h.Add("lBuySell", Const.VALUE_BUY);
                }
                else if (side == (int)Keys.Left)
                {
                    h.Add("lBuySell", Const.VALUE_SELL);
                }
                else return;

                // The volume is the row's Quantity column (27), unboxed as a double. Zero or a
                // negative value shows a message and sends nothing.
                h.Add("lVolume", (double)Inforitem.getValue(27, null));
                if ((double)h["lVolume"] <= 0) { MessageBox.Show("Illegal amount!"); return; }
                h.Add("bstrSymbol", Inforitem.instrument.Name);
                h.Add("lOrdType", 10031);
                h.Add("lTif", 10011);

                // The range comes from the instrument's VALUE_MARKET_RANGE rule, truncated to int,
                // or is -2 when the rule is absent.
                RulesSet selectedItemRuleSet = ((Infor)item).instrument.DataCache.RuleSet;
                if (selectedItemRuleSet.IsRuleExists("VALUE_MARKET_RANGE"))
                    h.Add("range", (int)(selectedItemRuleSet.getRuleFloatValue("VALUE_MARKET_RANGE", null)));
                else
                    h.Add("range", -2);

                // A sell is priced at the last Bid, a buy at the last Ask.
                h.Add("dPrice", (double)(((int)h["lBuySell"] == Const.VALUE_SELL) ? Inforitem.instrument.LastQuote.Bid : Inforitem.instrument.LastQuote.Ask));

                // The market key is added only when the row's route is non-empty and known to the
                // instrument's data cache. Otherwise only the panel Route set in SubmitOrder is
                // given.
                if (!string.IsNullOrEmpty(((Infor)item).Route)
                    && ((Infor)item).instrument.DataCache.routes.ContainsKey(((Infor)item).Route))
                {
                    h.Add("bstrMarket", ((Infor)item).Route);
                }

                this.SubmitOrder(h);
                
            }
        }

        /// <summary>
        /// Pushes the account to every row and stores it for later orders.
        /// </summary>
        public void SetNewAccountToAll(string newAccount)
        {
            if (list2 != null)
                list2.SetNewAccount(newAccount);
            Account = newAccount;
        }

        /// <summary>
        /// Only stores the route; existing rows are not updated.
        /// </summary>
        public void SetNewRouteToAll(string route)
        {
            Route = route;
        }

        /// <summary> Link Infor and some actions </summary>
        private void newList_BeforeEditItem(ITableItem item, int column, object value, int comboIndex)
        {
            // Seeds the editor with the row's current value. Column 0 gets the instrument name
            // plus ":route" when a route is set, e.g. "AAA:R1", and rows without an instrument get
            // "". Comments (25) are shown as text. Basis (26) and quantity (27) are parsed through
            // decimal into double, so "1.5" becomes 1.5.
            Infor currentItem = (Infor)item;
            if (currentItem != null)
            {
                switch (column)
                {
                    case 0:
                        // Change instrument
                        if (currentItem.instrument != null)
                        {
                            list2.SetSubItemProperty(item, column, SelectedTableNew.PropertyCode.Value, currentItem.instrument.Name
                            + (string.IsNullOrEmpty(currentItem.Route) ? "" : ":" + currentItem.Route));
                        }
                        else
                        {
                            list2.SetSubItemProperty(item, column, SelectedTableNew.PropertyCode.Value, "");
                        }
                        break;
                    case 25:
                        // comments
                        list2.SetSubItemProperty(item, column, SelectedTableNew.PropertyCode.Value, value.ToString());
                        break;
                    case 26:
                        // Basis
                        list2.SetSubItemProperty(item, column, SelectedTableNew.PropertyCode.Value, (double)System.Convert.ToDecimal(value.ToString()));
                        break;
                    case 27:
                        // Quantity
                        list2.SetSubItemProperty(item, column, SelectedTableNew.PropertyCode.Value, (double)System.Convert.ToDecimal(value.ToString()));
                        break;
                }
            }
        }

        /// <summary> Link Infor and some actions </summary>
        private void newList_AfterEditItem(ITableItem item, int column, object value, int comboIndex)
        {
            // Writes edited values back to the Infor. Any exception is logged and the edit is then
            // dropped.
            Infor currentItem = (Infor)item;
            if (currentItem != null)
            {
                try
                {
                    switch (column)
                    {

                        case 0:
                            // Change instrument
                            if (value == null) value = "";
                            // Symbol text is upper-cased. Blank input removes the row from the
                            // grid and the item itself.
                            string s = ((string)value).ToUpper();
                            if (s.Trim().Length == 0)
                            {
                                list2.removeItem(currentItem.ItemId);
                                currentItem.remove();
                            }
                            else
                            {
                                string newRoute = "";


                                // A colon splits symbol and route. The route comes from
                                // Utils.ExcludeRoute on the original text, and the symbol keeps
                                // everything before the last colon, so "aaa:r1" gives the symbol
                                // "AAA".
                                if (((string)value).Contains(":"))
                                {
                                    newRoute = Utils.ExcludeRoute((string)value);
                                    s = s.Substring(0, s.LastIndexOf(":"));
                                }

                                // A new row whose symbol is not available is removed. An existing
                                // row with an unavailable symbol keeps its old instrument and
                                // route. An accepted symbol always replaces the route, with ""
                                // when none was typed.
                                if (currentItem.instrument == null)
                                {
                                    if (FApp.MultiDataCache.CheckInstrumentAvailable(s))
                                    {
                                        if (!String.IsNullOrEmpty(newRoute))
                                        {
                                            currentItem.Route = newRoute;
                                        }
                                        else
                                        {
                                            currentItem.Route = "";
                                        }

                                        // After changeSymbol, the grid is told about the changed
                                        // item through UpdateItemParams and updateItem, then
                                        // repainted.
                                        currentItem.changeSymbol(s);
                                        list2.UpdateItemParams(currentItem);
                                        list2.updateItem(currentItem);
                                        list2.table.Refresh();
                                    }
                                    else
                                    {
                                        list2.removeItem(currentItem.ItemId);
                                        currentItem.remove();
                                    }

                                }
                                else
                                {
                                    if (FApp.MultiDataCache.CheckInstrumentAvailable(s))
                                    {
                                        if (!String.IsNullOrEmpty(newRoute))
                                        {
                                            currentItem.Route = newRoute;
                                        }
                                        else
                                        {
                                            currentItem.Route = "";
                                        }

                                        currentItem.changeSymbol(s);
                                        list2.UpdateItemParams(currentItem);
                                        list2.updateItem(currentItem);
                                        list2.table.Refresh();
                                    }
                                }

                            }
                            break;
                        case 25:
                            // comments
                            currentItem.changeComment((string)value);
                            break;

                        case 26:
                            // Basis
                            currentItem.changeBase((decimal)(double)value);
                            break;

                        case 27:
                            // Quantity
                            if (currentItem.instrument != null)
                            {
                                // When lots are not shown, the entered value is divided by
                                // LotSize: 1000 with a LotSize of 100 stores 10. Rows without an
                                // instrument ignore the edit.
                                currentItem.changeQuantity(!FApp.Settings.ShowLots ? (double)value / currentItem.instrument.LotSize : (double)value);
                            }

                            break;
                    }
                }
                catch (Exception e)
                {
                    Utils.log("Error in newList_AfterEditItem: " + e.Message);
                }
            }
        }
        /// <summary>
        /// Handles one entry of the Remove indicator submenu built by preparePopup; the entry's Tag
        /// holds the indicator to detach. The Tag is then set to "", and preparePopup rebuilds the
        /// entries before the menu shows again.
        /// </summary>
        private void indicatorColorSchemeSelected(Object sender, EventArgs e)
        {
            ToolStripMenuItem selectedMenu = (ToolStripMenuItem)sender;
            PTLIndicator ind = (PTLIndicator)selectedMenu.Tag;
            if (ind != null)
            {
                removeIndicator(ind);
                selectedMenu.Tag = "";
            }
        }

        /// <summary>
        /// Handles the Remove all indicators entry; nothing happens when no indicator is attached.
        /// </summary>
        private void removeIndicatorSelected(Object sender, EventArgs e)
        {
            ToolStripMenuItem selectedMenu = (ToolStripMenuItem)sender;
            if (indicatorList.Count > 0)
            {
                removeAllIndicators();
            }
            selectedMenu.Tag = "";
        }

        /// <summary>
        /// A click on a row with an instrument makes it the panel's instrument and notifies linked
        /// panels. If the clicked cell holds a float, the bottom panel is expanded. When that panel
        /// is an OETemplatesBasisPanel, it receives the value as "dPrice", e.g. 1.25f as 1.25.
        /// </summary>
        private void list2_MouseClick(object sender, MouseEventArgs e)
        {
            DataGridView.HitTestInfo test = list2.table.HitTest(e.X, e.Y);
            if (test.Type == DataGridViewHitTestType.Cell)
            {
                int col = test.ColumnIndex;

                // Rows map to items through the row Tag, which serves as the item id.
                Infor info = (Infor)list2.getItemById(list2.table.Rows[test.RowIndex].Tag + "");
                if (info != null && info.instrument != null)
                {
                    this.instrument = info.instrument;
                    changeSymbol(info.instrument.Name, true);

                    object value = info.getValue(col, null);
                    if (value is float)
                    {

                        if (this.BottomPanel != null)
                            if (!this.BottomPanel.Expanded)
                                this.BottomPanel.Expanded = true;


                        OETemplatesBasisPanel templatesPanel = this.BottomPanelForm as OETemplatesBasisPanel;
                        {
                            if (templatesPanel != null)
                            {
                                System.Collections.Hashtable data = new System.Collections.Hashtable(3);
                                data.Add("dPrice", (double)(float)value);
                                templatesPanel.SetParams(data);
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Creates an empty Infor with no instrument for the user's new row and returns the grid
        /// row index it got. The instrument is set later, when column 0 is edited.
        /// </summary>
        private int list2_NewRowNeeded()
        {
            Infor _Infor = new Infor(null, FApp, this, this.FApp.Settings);
            list2.addItem(_Infor, false);

            DataGridViewRow row = (DataGridViewRow)list2.rowItems[_Infor.ItemId];

            return row.Index;
        }

        private void list2_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Ctrl+Delete removes the selected rows; a plain Delete is left to the grid.
            if ((e.KeyCode == Keys.Delete) && (e.Modifiers == Keys.Control))
            {
                removeSymbol(null, null);
            }
        }

        /// <summary>
        /// A double-click opens a chart of the row's instrument through the trade panel.
        /// </summary>
        private void list2_MouseDoubleClick(object sender, MouseEventArgs e)
        {

            DataGridView.HitTestInfo test = list2.table.HitTest(e.X, e.Y);
            if (test.Type == DataGridViewHitTestType.Cell)
            {
                Infor info = (Infor)list2.getItemById(list2.table.Rows[test.RowIndex].Tag + "");
                if ((info != null) && (info.instrument != null))
                {
                    TradePanel.TradePanelInstance.addChart(info.instrument.Name, true, true);
                }
            }
        }

        public override bool Locked
        {
            get
            {
                return base.Locked;
            }
            set
            {
                base.Locked = value;
            }
        }

        /// <summary> Constructor </summary>
        public InformerPanel(BaseApplication app)
            : base(app)
        {
            // jbInit builds the menu and the grid first. The order entry is created afterwards,
            // and its BlockControl event is tied to Block so the order entry can block and unblock
            // the cells.
            this.Icon = Resources.getIcon("resources.panels.icons.informers.ico");

            jbInit();

            this.VisName = Resources.getResource("Watchlist");

            titleToolStrip.EnableViewMode = true;
            dockState = State.DockBottom;

            this.itemEntry = new OrderEntryBase(app.MultiDataCache, app.Settings);
            this.itemEntry.BlockControl += new BlockControlHandle(this.Block);
        }

        // On close
        public override void destroy()
        {
            // Releases every row item before the base tears the panel down; the grid rows
            // themselves are not removed here.
            removeAllItems();
            base.destroy();
        }

        // To update UI depend settings
        public override void UpdateSettings(bool showLots)
        {
            // After the base applies the settings, the lots display is refreshed and each row is
            // redrawn. Rows are copied to an array first, so updateItem never runs inside an
            // enumeration of list2.rows. A failed copy is ignored.
            base.UpdateSettings(showLots);
            this.list2.UpdateLots();
            object[] collection = new object[list2.rows.Count];

            try
            {
                list2.rows.Values.CopyTo(collection, 0);
            }
            catch (System.Exception) { }

            foreach (ITableItem item in collection)
            {
                list2.updateItem(item);
            }
        }

        // Update Totals for grid
        public override void UpdateTotal()
        {
            list2.table.UpdateTotals();
            base.UpdateTotal();
        }

        /// <summary> Fill grid with instument items </summary>
        public override void populate()
        {
            // Does nothing while Utils.LoadCache is false. With a saved user list and show-all
            // off, the list is filtered to known instruments and loaded along with its indicators.
            // Otherwise the grid is filled with all instruments only when show-all is on.
            // Everything runs inside BeginUpdate and a transaction, and the grid is resorted at
            // the end.
            if (!Utils.LoadCache)
                return;

            // A later populate (a reconnect) rebuilds the rows shown now, not the loaded workspace's.
            if (firstPopulate)
                userInstruments = Properties;
            firstPopulate = true;
            this.list2.BeginUpdate();
            this.list2.StartTransaction();

            const string DEFAULT_SYMBOLS = "";

            list2.clearAll();

            if (userInstruments != null && userInstruments.Count > 0 && !showAllSymbols)
            {
                // Known names are collected once so SymbolsIntersect can test each saved entry
                // against them.
                IInstrument[] scripts = FApp.MultiDataCache.getSortedInstruments();

                List<string> scriptsNames = new List<string>();
                foreach (IInstrument inst in scripts)
                {
                    scriptsNames.Add(inst.Name);
                }

                DynProperty symbolsProperty = null;
                try
                {
                    // Saved entries whose instrument no longer exists are dropped before any rows
                    // are made. A missing or unreadable symbols property is replaced by an empty
                    // hidden one.
                    symbolsProperty = DynProperty.getPropertyByName(userInstruments, "symbols");
                    if (symbolsProperty != null)
                    {
                        string[] symb = symbolsProperty.Value.ToString().Split(new char[] { ';' });

                        string newSymbols = SymbolsIntersect(scriptsNames, symb);
                        symbolsProperty.Value = newSymbols;
                    }
                    else
                    {
                        userInstruments.Add(new DynProperty("symbols", DEFAULT_SYMBOLS, DynProperty.STRING, "hidden"));
                    }

                }
                catch (Exception )
                {
                    userInstruments.Add(new DynProperty("symbols", DEFAULT_SYMBOLS, DynProperty.STRING, "hidden"));
                }


                // callBackIndicators adds the rows and the saved indicators. DataChanged is then
                // cleared, so the loaded list does not count as a user change.
                callBackIndicators(userInstruments);
                list2.ClearDataChanged();
            }
            else
            {
                // Show-all is read through the property, and the field is written back unchanged
                // afterwards.
                bool tempShowAllSymbols = ShowAllSymbols;

                if (ShowAllSymbols)
                {
                    IInstrument[] scripts = FApp.MultiDataCache.getSortedInstruments();

                    ArrayList instrumentsList = new ArrayList();
                    instrumentsList.AddRange(scripts);

                    // When a symbols property exists, all instruments are ordered by their
                    // position in that saved list; instruments not in it get position 100 in the
                    // comparer.
                    DynProperty symbolsProperty = DynProperty.getPropertyByName(userInstruments, "symbols");

                    if (symbolsProperty != null)
                    {
                        string[] symb = symbolsProperty.Value.ToString().Split(new char[] { ';' });
                        try
                        {
                            // Each entry is cut to the name before its first '#'. An entry without
                            // '#' makes Substring throw; the catch ends the loop, leaving that
                            // entry and every later one whole.
                            for (int z = 0; z < symb.Length; z++)
                            {
                                symb[z] = symb[z].Substring(0, symb[z].IndexOf('#'));
                            }
                        }
                        catch { }
                        //Sorting
                        SymbolOrderComparer _scriptNameComparator = new SymbolOrderComparer();
                        _scriptNameComparator.symbolOrder = new List<string>();
                        _scriptNameComparator.symbolOrder.AddRange(symb);
                        instrumentsList.Sort(_scriptNameComparator);
                    }

                    foreach (IInstrument inst in instrumentsList)
                    {
                        list2.addItem(new Infor(inst, BaseApplication.App, this, this.FApp.Settings));
                    }
                }

                showAllSymbols = tempShowAllSymbols;

                list2.ClearDataChanged();
                ((ToolStripMenuItem)popupMenu1.Items[2]).Checked = ShowAllSymbols;
            }

            // base.populate runs inside the transaction, after the rows exist.
            base.populate();

            this.list2.EndTransaction();

            if (showAllSymbols)
            {
                list2.ClearDataChanged();
            }

            // EndUpdate receives NewCreatedPanel; Resort then reapplies the grid's sort to the new
            // rows.
            this.list2.EndUpdate(NewCreatedPanel);
            this.list2.Resort();
        }

        #region jb init
        /// <summary>
        /// Menu items are added in a fixed order that other code relies on. Counting from the first
        /// item added here: 0 add symbol, 1 remove symbol, 2 show all symbols, 3 manual price
        /// manager, 4 separator. Then come add indicator, remove indicator, a separator, export and
        /// import, and finally the table's own items. The grid is built last.
        /// </summary>
        public override void jbInit()
        {
            MyInitializeComponent();

            ToolStripMenuItem menuEdit = null;
            menuEdit = new ToolStripMenuItem(Resources.getResource("subscr.popup.add_symbol"));
            menuEdit.Click += new EventHandler(OnAddSymbolClick);
            popupMenu1.Items.Add(menuEdit);
            menuEdit = new ToolStripMenuItem(Resources.getResource("subscr.popup.remove_symbol"));
            menuEdit.Click += new EventHandler(removeSymbol);
            popupMenu1.Items.Add(menuEdit);

            menuEdit = new ToolStripMenuItem(Resources.getResource("subscr.popup.show_all_symbols"));
            menuEdit.Click += new EventHandler(miAllSymbols_CheckedChanged);
            menuEdit.CheckOnClick = true;
            // Show-all starts from the AutofillInformer setting, in both the menu check and the
            // field, before any saved properties are applied.
            menuEdit.Checked = FApp.Settings.AutofillInformer;
            showAllSymbols = FApp.Settings.AutofillInformer;
            popupMenu1.Items.Add(menuEdit);

            menuEdit = new ToolStripMenuItem(Resources.getResource("subscr.popup.symbol_to_favorites"));
            menuEdit.Click += new EventHandler(symbolToFavorites);

            menuEdit = new ToolStripMenuItem(Resources.getResource("Manual Price Manager"));
            menuEdit.Click += this.ManualPricesAction;
            menuEdit.Tag = "Manual Price Manager";
            // The manual price manager item is shown only with the cache-admin permission.
            menuEdit.Visible = this.FApp.MultiDataCache.isAllowed("FUNCTION_CACHEADMIN", null);
            popupMenu1.Items.Add(menuEdit);
            popupMenu1.Items.Add(new ToolStripSeparator());

            addIndicatorMenuItem = new ToolStripMenuItem();
            addIndicatorMenuItem.Text = Resources.getResource("Add indicator");
            // Stays disabled unless at least one indicator name gets listed below the lookup
            // entry.
            addIndicatorMenuItem.Enabled = false;

            ToolStripMenuItem lookupIndicator = null;
            lookupIndicator = new ToolStripMenuItem(Resources.getResource("Indicator Lookup"));
            lookupIndicator.Tag = "#lookup";
            lookupIndicator.Click += new EventHandler(actionPerformedIndicator);

            addIndicatorMenuItem.DropDownItems.Add(lookupIndicator);
            addIndicatorMenuItem.DropDownItems.Add(new ToolStripSeparator());

            string[] keys = null;
            string[] names = null;
            // Names and keys are parallel arrays. Each item's Tag holds the key that
            // actionPerformedIndicator loads.
            App.MultiDataCache.GetNames(ref keys, ref names, ProjectType.Indicator);

            if (keys != null && names != null)
            {
                for (int i = 0; i < keys.Length; i++)
                {
                    lookupIndicator = new ToolStripMenuItem();
                    lookupIndicator.Text = names[i];
                    lookupIndicator.Tag = keys[i];
                    lookupIndicator.Click += new EventHandler(actionPerformedIndicator);

                    addIndicatorMenuItem.DropDownItems.Add(lookupIndicator);
                    addIndicatorMenuItem.Enabled = true;
                }
            }

            popupMenu1.Items.Add(addIndicatorMenuItem);

            // Its drop-down is filled by preparePopup each time the menu opens; preparePopup looks
            // it up by the id "Remove indicator".
            menuEdit = new ToolStripMenuItem(Resources.getResource("Remove indicator"));
            menuEdit.Tag = "Remove indicator";
            popupMenu1.Items.Add(menuEdit);

            popupMenu1.Items.Add(new ToolStripSeparator());

            menuEdit = new ToolStripMenuItem(Resources.getResource("subscr.popup.export_list"));
            menuEdit.Click += new EventHandler(exportList);
            popupMenu1.Items.Add(menuEdit);

            menuEdit = new ToolStripMenuItem(Resources.getResource("subscr.popup.import_list"));
            menuEdit.Click += new EventHandler(importList);
            popupMenu1.Items.Add(menuEdit);

            addMenusToEnd(true);

            ArrayList list = new ArrayList();

            // The first table has no extra columns. The same empty list becomes additionalHeaders,
            // so adding the first indicator line makes the header sets differ.
            list2 = _prepareTable(list);

            additionalHeaders = list;

            this.Bounds = new Rectangle(0, 0, 800, 307);

            AddMainPanel(list2);
        }

        /// <summary> 
        /// 手動プライス管理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ManualPricesAction(object sender, EventArgs e)
        {
            // 選択アイテムからコントロールのアイテムを取得
            ArrayList vectorItems = this.list2.SelectedItems;
            // Acts only when exactly one row is selected and the trade panel exists.
            if (vectorItems != null && vectorItems.Count == 1 && TradePanel.TradePanelInstance != null)
            {
                Infor selectedItems = ((Infor)vectorItems[0]);
                TradePanel.TradePanelInstance.ManualPricesAction(selectedItems.InstrumentName);
            }
        }

        /// <summary>
        /// Adds the symbol as a row if it is missing, with a redraw, before the base handles
        /// linking.
        /// </summary>
        public override void changeSymbol(string newName, bool notifyLinked)
        {
            AddSymbol(newName, true);
            base.changeSymbol(newName, notifyLinked);
        }

        public override void changeAccount(string newName, bool notifyLinkingPanels)
        {
            // Trailing commas are trimmed, so "A1,A2," becomes "A1,A2"; SubmitOrder then treats
            // that as a multi-account.
            Account = newName.TrimEnd(new char[] { ',' });
        }

        /// <summary>
        /// Popup menu series
        /// </summary>

        public override void preparePopup()
        {
            // Rebuilds the Remove indicator submenu from indicatorList each time. It gets one
            // entry per indicator, tagged with that indicator, then a separator and a Remove all
            // entry. With no indicators the item is hidden.
            ToolStripMenuItem clipMenu = this.GetMenuCommandById("Remove indicator");
            if (clipMenu != null)
            {
                if (indicatorList.Count == 0)
                {
                    clipMenu.Visible = false;
                }
                else
                {
                    clipMenu.Visible = true;
                    clipMenu.DropDownItems.Clear();
                    foreach (PTLIndicator ind in indicatorList)
                    {
                        ToolStripMenuItem clip = new ToolStripMenuItem();
                        clip.Tag = ind;
                        clip.Text = ind.FullName;
                        clip.Click += new EventHandler(indicatorColorSchemeSelected);
                        clipMenu.DropDownItems.Add(clip);
                    }

                    //Separator*****
                    clipMenu.DropDownItems.Add(new ToolStripSeparator());

                    ToolStripMenuItem rem = new ToolStripMenuItem();
                    rem.Tag = "";
                    rem.Text = Resources.getResource("Remove all indicators");
                    rem.Click += new EventHandler(removeIndicatorSelected);
                    clipMenu.DropDownItems.Add(rem);
                }
            }

            base.preparePopup();
            {
                // With no selection, items from index 5 up to the start of the table's own items
                // are disabled; with a selection every item is enabled. Add symbol (0) and show
                // all (2) are then enabled either way.
                if (list2.SelectedItems.Count < 1)
                {
                    for (int i = 5; (i < (this.popupMenu1.Items.Count - this.tableMenuSize)); ++i)
                    {
                        ToolStripItem mi = this.popupMenu1.Items[i];
                        mi.Enabled = false;
                    }
                }
                else
                    foreach (ToolStripItem mi in this.popupMenu1.Items)
                    {
                        mi.Enabled = true;
                    }

                this.popupMenu1.Items[0].Enabled = true;
                this.popupMenu1.Items[2].Enabled = true;
                
                // Add indicator follows its drop-down count, which overrides the disable loop
                // above. The lookup entry and its separator make that count at least 2.
                if (this.addIndicatorMenuItem != null)
                {
                    this.addIndicatorMenuItem.Enabled = this.addIndicatorMenuItem.DropDownItems.Count > 0;
                }

            }
        }

        /// <summary>
        /// Copy rows and column settings to the new table
        /// </summary>
        /// <param name="source">Old table</param>
        /// <param name="target">New table</param>
        private void getData(SelectedTableNew source, SelectedTableNew target)
        {
            // Copies rows by reference, column visibility by index, and the grouped column into
            // the new table. Index i names the same standard column in both tables, and columns
            // that are null on either side are skipped.
            foreach (ITableItem item in source.rows.Values)
            {
                target.addItem(item);
            }

            for (int i = 0; i < source.table.Columns.Count; ++i)
            {
                AdvancedDataGridViewTextBoxColumn oldColumn = (AdvancedDataGridViewTextBoxColumn)source.FColIndexer[i];
                AdvancedDataGridViewTextBoxColumn newColumn = (AdvancedDataGridViewTextBoxColumn)target.FColIndexer[i];
                if (oldColumn != null && newColumn != null)
                {
                    newColumn.Visible = oldColumn.Visible;
                }
            }
            target.GroupedIndex = source.GroupedIndex;
        }

        /// <summary>
        /// Recreate informer with new indicators
        /// </summary>
        /// <param name="headers">Headers columns</param>
        /// <param name="names">Names</param>
        private void recreateInformer(ArrayList headers, ArrayList names, ArrayList keys, ArrayList indexes)
        {
            // Builds the replacement table, records the new column lists, moves rows and settings
            // over, empties the old table and swaps the new one in. Focus-click wiring is removed
            // from the old grid before the swap and added to the new one after it.
            SelectedTableNew tabl = _prepareTable(headers);
            this.additionalHeaders = headers;
            this.addNames = names;
            this.addKeys = keys;
            this.addIndexes = indexes;

            getData(list2, tabl);
            this.list2.clearAll();

            SetFocuseClickOnEachControl(list2, false);
            this.list2 = tabl;
            SetFocuseClickOnEachControl(list2, true);

            this.AddMainPanel(tabl);
        }

        public ArrayList AdditionalHeaders
        {
            get { return this.additionalHeaders; }
        }

        /// <summary>
        /// Runs parallel to additionalHeaders. For each extra column it holds the indicator Key
        /// without its Name, the indicator Name and the line index, as produced by
        /// GetAdditionalColumns.
        /// </summary>
        private ArrayList addKeys = new ArrayList();
        public ArrayList AddKeys
        {
            get { return this.addKeys; }
        }

        private ArrayList addNames = new ArrayList();
        public ArrayList AddNames
        {
            get { return this.addNames; }
        }

        private ArrayList addIndexes = new ArrayList();
        public ArrayList AddIndexes
        {
            get { return this.addIndexes; }
        }

        /// <summary>
        /// Equality that ignores order: the counts must match, then sorted copies are compared
        /// entry by entry. Example: current ["X L1","X L2"] and new ["X L2","X L1"] count as equal,
        /// so there is no rebuild.
        /// </summary>
        private bool isHeadersValuesEqual(ArrayList headers)
        {
            if (additionalHeaders.Count != headers.Count) return false;

            ArrayList newHeaders = new ArrayList();
            foreach (object item in additionalHeaders)
            {
                newHeaders.Add(item);
            }

            ArrayList recievedHeaders = new ArrayList();
            foreach (object item in headers)
            {
                recievedHeaders.Add(item);
            }

            //Sorting
            TextComparer comparer = new TextComparer();

            newHeaders.Sort(comparer);
            recievedHeaders.Sort(comparer);

            for (int i = 0; i < newHeaders.Count; ++i)
            {
                if ((string)newHeaders[i] != (string)recievedHeaders[i]) return false;
            }

            return true;
        }

        /// <summary>
        /// For each dropped Infor, the grid swaps row data at the cursor position; the base then
        /// handles the drop.
        /// </summary>
        protected override void list1_DropOperation(object[] droppedItems)
        {
            foreach (object item in droppedItems)
            {
                if (item is Infor)
                {
                    list2.table.SwapRowData(Cursor.Position);
                }
            }
            base.list1_DropOperation(droppedItems);
        }
        #endregion

        /// <summary>
        /// Keeps each "Name#..." entry whose name is among the listed instruments or resolves
        /// through getInstrumentByName, and joins the kept entries, each followed by ';'. Example:
        /// ["AAA#c#0#1", "ZZZ##0#0"] with only AAA known gives "AAA#c#0#1;".
        /// </summary>
        private string SymbolsIntersect(List<string> scriptsString, string[] strArr)
        {
            string res = "";
            for (int i = 0; i < strArr.Length; ++i)
            {

                string[] insthr = strArr[i].Split(new char[] { '#' });
                string temp = insthr[0];
                if (scriptsString.Contains(temp) || FApp.MultiDataCache.getInstrumentByName(temp) != null)
                {
                    res += strArr[i] + ";";
                }
            }
            return res;
        }

        public override string ToString()
        {
            return "INFORMERPANEL";
        }

        /// <summary>
        /// Calls remove on each selected item and takes its row out of the grid; a null ItemId is
        /// passed as "".
        /// </summary>
        public virtual void removeSymbol(object sender, EventArgs e)
        {
            if (list2 != null)
            {
                foreach (Infor item in list2.SelectedItems)
                {
                    if (item != null)
                    {
                        item.remove();
                        list2.removeItem(item.ItemId ?? "");
                    }
                }
            }
        }

        /// <summary> 
        /// To favorites items 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void symbolToFavorites(object sender, EventArgs e)
        {
            // Appends "Name;" to the favorites setting for each selected row whose "Name;" text is
            // not already in it.
            if (list2 != null)
            {
                foreach (Infor item in list2.SelectedItems)
                {
                    if (item != null && this.FApp.Settings.favoriteSymbols.IndexOf(item.instrument.Name + ";") == -1)
                    {
                        this.FApp.Settings.favoriteSymbols += item.instrument.Name + ";";
                    }
                }
            }
        }

        /// <summary>
        /// Writes the names of all rows with a non-blank instrument name as "AAA;BBB;" in UTF-8;
        /// comments, basis and quantity are not exported. A new dialog's InitialDirectory is empty,
        /// so the dialog starts in the executable's folder.
        /// </summary>
        public void exportList(object sender, EventArgs e)
        {
            SaveFileDialog fileDialog = new SaveFileDialog();
            fileDialog.Filter = Const.wlShemExtension; ;
            fileDialog.Title = Resources.getResource("wl_saveFileAs");

            if (fileDialog.InitialDirectory == "")
            {
                string dir = new FileInfo(Assembly.GetEntryAssembly().Location).Directory.FullName + "\\";
                fileDialog.InitialDirectory = dir;
            }

            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                string strToSave = "";
                foreach (Infor info in list2.AlItemsV)
                {
                    if (info.instrument != null)
                    {
                        if (info.instrument.Name.Trim().Length > 0)
                            strToSave += info.instrument.Name + ";";
                    }
                }

                // File.Create overwrites an existing file; the stream is closed after the single
                // write.
                FileStream fileStream = File.Create(fileDialog.FileName);
                byte[] info1 = new UTF8Encoding().GetBytes(strToSave);
                fileStream.Write(info1, 0, info1.Length);
                fileStream.Close();

            }

        }

        /// <summary>
        /// Reads the format exportList writes: the whole file as UTF-8, split on ';'. Each
        /// non-blank piece goes to AddSymbol, which returns the existing row for a name already
        /// listed.
        /// </summary>
        public void importList(object sender, EventArgs e)
        {
            OpenFileDialog openAsDialog = new OpenFileDialog();
            openAsDialog.Filter = Const.wlShemExtension;
            openAsDialog.Title = Resources.getResource("wl_openFileAs");

            if (openAsDialog.InitialDirectory == "")
            {
                string dir = new FileInfo(Assembly.GetEntryAssembly().Location).Directory.FullName + "\\";
                openAsDialog.InitialDirectory = dir;
            }

            if (openAsDialog.ShowDialog() == DialogResult.OK)
            {
                // The whole file is read with one Read call into a buffer the length of the file.
                FileStream fileStream = File.OpenRead(openAsDialog.FileName);
                byte[] info = new byte[fileStream.Length];
                fileStream.Read(info, 0, info.Length);
                fileStream.Close();

                string toolbarSymbols = new UTF8Encoding().GetString(info, 0, info.Length);

                string[] synsr = toolbarSymbols.Split(';');
                foreach (string item in synsr)
                {
                    if (item.Trim().Length > 0)
                        AddSymbol(item, false);
                }
            }
        }

        /// <summary>
        /// Remove all items
        /// </summary>
        private void removeAllItems()
        {
            // Only calls remove on each row item; the rows stay in the grid until the caller
            // clears it.
            if (list2 != null)
            {
                foreach (Infor item in list2.AlItemsV)
                {
                    if (item != null)
                    {
                        item.remove();
                    }
                }
            }
        }

        /// <summary>
        /// Add symbols chosen in the lookup
        /// </summary>
        internal virtual void OnAddSymbolClick(object sender, EventArgs e)
        {
            // The lookup may return several symbols separated by commas. Empty pieces are dropped,
            // and each name is added without a redraw.
            string symbol = InstrumentLookupPanel.ShowScriptsLookupModal(null, true);

            if (symbol != null)
            {
                string[] symbols = symbol.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (string sym in symbols)
                {
                    AddSymbol(sym, false);
                }
            }
        }

        /// <summary>
        /// Add items to informer
        /// </summary>
        /// <param name="instrument">Script object</param>
        /// <returns></returns>
        internal void AddInstrumentRow(IInstrument instrument)
        {
            // Adds without checking for duplicates, unlike AddSymbol; the ShowAllSymbols setter
            // uses it to fill the grid with every instrument.
            Infor newInfor = new Infor(instrument, this.FApp, this, this.FApp.Settings);
            list2.addItem(newInfor);
        }

        /// <summary>
        /// Add items to informer
        /// </summary>
        /// <param name="key">String key parameter</param>
        /// <param name="forceRedraw">action, to reneder informer </param>
        /// <returns></returns>
        internal virtual Infor AddSymbol(string key, bool forceRedraw)
        {
            // Returns the existing row when a row's instrument name equals key exactly, case
            // included. Only after that check are an empty key or a null FApp rejected with null.
            // A new row wraps whatever getInstrumentByName returns for key.
            foreach (Infor item in list2.AlItemsV)
            {
                if (item.instrument != null)
                    if (item.instrument.Name == key)
                    {
                        return item;
                    }
            }
            if (string.IsNullOrEmpty(key) || this.FApp == null)
                return null;
            Infor newInfor = new Infor(this.FApp.MultiDataCache.getInstrumentByName(key), this.FApp, this, this.FApp.Settings);
            list2.addItem(newInfor);
            if (forceRedraw)
                this.Refresh();
            return newInfor;
        }

        public override string getSymbol()
        {
            // Returns the name of the first selected row's instrument, or "" when nothing is
            // selected or that row has no instrument.
            if (list2.SelectedItems.Count > 0)
            {
                if (((Infor)list2.SelectedItems[0]).instrument != null)
                {
                    return ((Infor)list2.SelectedItems[0]).instrument.Name;
                }
            }
            return "";
        }

        /// <summary>
        /// Extends the base properties with the panel state. Each indicator is saved as
        /// "__indicator__N" holding its Name, followed by its own properties renamed with
        /// "__additional__N". Then come "indicCount", "ShowAllSymbols" and "symbols".
        /// callBackIndicators reads the same names back. Errors are logged, and the properties
        /// gathered so far are returned.
        /// </summary>
        public override ArrayList Properties
        {
            get
            {
                ArrayList data = base.Properties;
                try
                {
                    //Indicators
                    int indCount = 0;
                    foreach (PTLIndicator ind in indicatorList)
                    {
                        data.Add(new DynProperty("__indicator__" + indCount, ind.Name, DynProperty.STRING, "hidden"));
                        ArrayList list = ind.Properties;
                        foreach (DynProperty prop in list)
                        {
                            // Renames the DynProperty objects the indicator returns by appending
                            // the suffix, so "X" becomes "X__additional__0" for the first
                            // indicator.
                            prop.Name = prop.Name + "__additional__" + indCount;
                            data.Add(prop);
                        }
                        ++indCount;
                    }
                    data.Add(new DynProperty("indicCount", indCount, DynProperty.INTEGER, "hidden"));
                    //. End Indicators

                    //. User Symbols
                    data.Add(new DynProperty("ShowAllSymbols", showAllSymbols, DynProperty.BOOLEAN, "hidden"));

                    //get symbols
                    string symbols = "";
                    // Symbols are read in display order: grid rows in table views, cells in the
                    // cells view. Each entry is "Name#Comments#Basis#Quantity", e.g.
                    // "AAA#note#0#5;BBB##0#0" once the trailing ';' is cut. No symbols property is
                    // written when no row has an instrument.
                    if (list2 != null)
                    {
                        if (list2.ViewMode != SelectedTableViewMode.Cells)
                        {
                            for (int i = 0; i < list2.table.Rows.Count; ++i)
                            {
                                if (list2.table.Rows[i].Tag != null)
                                {
                                    Infor info = list2.getItemById(list2.table.Rows[i].Tag.ToString()) as Infor;
                                    if (info != null && info.instrument != null)
                                    {
                                        symbols += info.instrument.Name + "#" + info.Comments + "#" + info.Basis + "#" + info.Quantity + ";";

                                    }
                                }
                            }
                        }
                        else if (list2.cellsPanel != null)
                        {

                            for (int i = 0; i < list2.cellsPanel.cells.Count; ++i)
                            {
                                if (list2.cellsPanel.cells[i] != null && list2.cellsPanel.cells[i] is Cell)
                                {
                                    Infor info = ((Cell)list2.cellsPanel.cells[i]).Item as Infor;
                                    if (info != null && info.instrument != null)
                                    {
                                        symbols += info.instrument.Name + "#" + info.Comments + "#" + info.Basis + "#" + info.Quantity + ";";
                                    }
                                }
                            }
                        }
                        if (symbols.Length > 0)
                        {
                            symbols = symbols.Substring(0, symbols.Length - 1);
                        }
                        if (symbols.Length > 0)
                        {
                            data.Add(new DynProperty("symbols", symbols, DynProperty.STRING, "hidden"));
                        }
                    }
                    //. End User Symbols
                }
                catch (Exception e)
                {
                    Utils.log(e.Message);
                }

                return data;
            }
        }

        /// <summary>
        /// Restores rows from "symbols", then replaces all indicators with the saved ones. For
        /// "AAA#note#1.5#10" it finds or adds AAA and sets Comments "note", Basis 1.5 and Quantity
        /// 10; absent fields leave the row's values as they are, and Basis and Quantity are reset
        /// to 0 before parsing. Each "__indicator__i" below indicCount gets its "__additional__i"
        /// properties with the suffix removed, Period 0 and Symbol "". A failing indicator is
        /// skipped; any other failure ends the method silently.
        /// </summary>
        private void callBackIndicators(ArrayList data)
        {
            try
            {
                string symbols = (string)DynProperty.getPropValue(data, "symbols");

                if (symbols != null && symbols.Length > 0)
                {
                    string[] indics = symbols.Split(new char[] { ';' });
                    foreach (string indic in indics)
                    {
                        string[] tok = indic.Split(new char[] { '#' });
                        if (tok[0].Trim().Length > 0)
                        {
                            Infor info = AddSymbol(tok[0], false);
                            if (info != null)
                            {
                                if (tok.Length >= 2) info.Comments = tok[1];
                                if (tok.Length >= 3)
                                {
                                    info.Basis = 0;
                                    CommonLib.Utils.TryParseFloat(tok[2], ref info.Basis);
                                }
                                if (tok.Length >= 4)
                                {
                                    info.Quantity = 0;
                                    CommonLib.Utils.TryParseDouble(tok[3], ref info.Quantity);
                                }
                            }
                        }
                    }
                }

                removeAllIndicators();

                int indicatorsCount = 0;
                try
                {
                    indicatorsCount = (int)DynProperty.getPropValue(data, "indicCount");
                }
                catch (Exception )
                {
                    indicatorsCount = 0;
                }

                ArrayList list = new ArrayList();
                for (int i = 0; i < indicatorsCount; ++i)
                {
                    try
                    {
                        string indicator = (string)DynProperty.getPropValue(data, "__indicator__" + i);
                        indicator = indicator.Replace("__indicator__" + i, "");

                        PTLIndicator ind = (PTLIndicator)App.MultiDataCache.GetIndicatorModule(indicator);
                        if (ind != null)
                        {
                            ArrayList addedProp = new ArrayList();
                            foreach (DynProperty prop in data)
                            {
                                if (prop.Name.IndexOf("__additional__" + i) != -1)
                                {
                                    addedProp.Add(prop);
                                }
                            }
                            foreach (DynProperty prop in addedProp)
                            {
                                prop.Name = prop.Name.Replace("__additional__" + i, "");
                            }

                            ind.callBack(addedProp);
                            ind.Period = 0;
                            ind.Symbol = "";
                            list.Add(ind);
                        }
                    }
                    catch (Exception )
                    {
                    }
                }

                foreach (PTLIndicator ind in list)
                {
                    addIndicator(ind);
                }
            }
            catch (Exception )
            {
            }

        }

        /// <summary>
        /// Applies loaded properties. A ShowAllSymbols value without a symbols property goes
        /// through the property setter. Otherwise a missing or "False" value only clears the field
        /// and the menu check, and any other value goes through the setter. In that case a copy of
        /// all properties is also kept in userInstruments, from which populate builds the list.
        /// </summary>
        public override void callBack(ArrayList properties)
        {
            base.callBack(properties);

            object isshowAll = DynProperty.getPropValue(properties, "ShowAllSymbols");
            object customScript = DynProperty.getPropValue(properties, "symbols");

            if (isshowAll != null && customScript == null)
            {
                ShowAllSymbols = bool.Parse(isshowAll.ToString());
                ((ToolStripMenuItem)popupMenu1.Items[2]).Checked = ShowAllSymbols;
            }
            else
            {
                if (isshowAll == null || isshowAll.ToString() == "False")
                {
                    showAllSymbols = false;
                    //unchecked because different menu for different group policy
                    ((ToolStripMenuItem)popupMenu1.Items[2]).Checked = false;
                }
                else
                {
                    ShowAllSymbols = bool.Parse(isshowAll.ToString());
                    ((ToolStripMenuItem)popupMenu1.Items[2]).Checked = ShowAllSymbols;
                }

                userInstruments = new ArrayList();
                foreach (object item in properties)
                {
                    userInstruments.Add(item);
                }
            }
        }

        #region Component Initialization
        /// <summary>
        /// Sets the panel's base size, client size, name and manual start position; jbInit calls it
        /// first.
        /// </summary>
        private void MyInitializeComponent()
        {

            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(792, 273);
            this.Name = "Watchlist";


            this.StartPosition = FormStartPosition.Manual;
        }
        #endregion

        #region for OrderEntry
        /// <summary>
        /// Orders instruments by their index in symbolOrder; names not found get 100. Example: with
        /// order ["B","A"], instruments A, B and C sort as B (0), A (1), C (100). Arguments that
        /// are not instruments compare equal.
        /// </summary>
        private class SymbolOrderComparer : IComparer
        {
            public List<string> symbolOrder;

            public int Compare(Object x, Object y)
            {
                if (!(x is IInstrument) || !(y is IInstrument))
                {
                    return 0;
                }

                int first = symbolOrder.IndexOf(((IInstrument)x).Name);
                int second = symbolOrder.IndexOf(((IInstrument)y).Name);

                if (first == -1) first = 100;
                if (second == -1) second = 100;

                return first - second;
            }
        }

        /// <summary>
        /// Compares the ToString texts with String.Compare, which uses the current culture;
        /// isHeadersValuesEqual uses it to sort header lists before comparing them.
        /// </summary>
        private class TextComparer : IComparer
        {

            public int Compare(Object x, Object y)
            {
                return String.Compare(x.ToString(), y.ToString());
            }
        }
        #endregion
    }
}
