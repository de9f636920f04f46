/*
 * Shows a quote-history table inside an application panel. It runs in one of two modes: one symbol
 * and period fed from a quote cache's cash item, or an ALL mode that lists every new quote from
 * the multi-data cache. The context menus and the properties dialog do not switch the data
 * themselves; they raise SymbolChanged and PeriodChanged or call SetAllMode. SetCashItem then
 * unsubscribes the old cache, rebuilds the table with the tick or bar column layout, subscribes
 * the new cache and loads its rows through RefreshRows. Live quotes then either append a row or
 * rewrite the last one, depending on whether the cash item grew. Table work is marshalled onto the
 * table's UI thread with BeginInvoke, and the updating flag drops quotes while rows are being
 * rebuilt.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;
using Alerts;
using System.Xml;
using NetTrader.controls.screen.filter;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.controls.screen;
using com.bravoro.zendetro.controls.table.setupscreen;
using com.bravoro.zendetro.gui;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using System.Drawing.Design;

namespace com.bravoro.zendetro.gui.panel
{
	public class QuotesPanel: ApplicationPanelNew
	{
		private ToolStripMenuItem timescaleMenuItem;
private ToolStripMenuItem instrumentsMenuItem;
/// <summary>
/// Raised through OnSymbolChanged; the panel itself does not switch data when it fires.
/// </summary>
private StringHandler symbolChanged;
private QuotesPanel.PeriodChangedHandler periodChanged;
/// <summary>
/// Stays false until populate() runs, and until then IsNewQuote rejects every quote.
/// </summary>
private bool populated=false;
private EventHandler controlChanged;
private int maxRows;
/// <summary>
/// Null means no data source, and "ALL" means all-quotes mode; any other value is the symbol whose
/// cash item is shown.
/// </summary>
private string currentSymbol;
/// <summary>
/// A value of 0 selects the tick layout with QuoteRowItem rows; any other tick type selects the bar
/// layout with QuoteRow rows.
/// </summary>
private int period;
private CashItem cashItem=null;
/// <summary>
/// The last quote that IsNewQuote accepted, kept so repeated quotes can be dropped.
/// </summary>
private Quote1Message lastQuote=null;
/// <summary>
/// The row that ProcessQuote rewrites in place while the cash item has not grown.
/// </summary>
private QuoteRowItemBase lastItem;
/// <summary>
/// Set while listeners or rows are being swapped; newQuote ignores quotes while it is true.
/// </summary>
private bool updating;
private void InitializeComponent()
{
AutoScaleBaseSize=new Size(5,13);
ClientSize=new Size(292,273);
this.Name="Quotes History";
StartPosition=FormStartPosition.Manual;
}
/// <summary>
/// The cash item count that the table last matched; -1 means nothing has been loaded, so the next
/// quote adds a row.
/// </summary>
private int itemCount=-1;
		internal QuotesPanel( com.bravoro.zendetro.BaseApplication app, int ticType ): base( app )
{
// The constructor's tick type becomes the starting period, so it decides which column layout
// jbInit builds first.
maxRows=700;period=ticType;
jbInit();
}
		/// <summary>
		/// Adds one comparer carrying the current symbol to a new filter on the table, enabled with
		/// the And rule.
		/// </summary>
		internal void ApplyFilter()
{
Filter filter=new Filter(list2.FColIndexer);
filter.FilterEnabled=true;
filter.FilteringRule=FilteringRule.And;
int num=0;
int col=0;
string value=currentSymbol;
NewComparer item=new NewComparer(num,col,value);
filter.Add(item);
list2.SetFilter(filter);
}
private bool autoShrink=true;
/// <summary>
/// Builds the instruments and timescale submenus on popupMenu1 and then the first table.
/// InitializeComponent runs first so the sizes are set before any controls are added.
/// </summary>
public override void jbInit()
{
InitializeComponent();
ToolStripMenuItem toolStripMenuItem=new ToolStripMenuItem(Resources.getResource("chart.head.instruments"));
ArrayList instrumentListByType=FApp.MultiDataCache.GetInstrumentListByType();
Utils.FillToolstripMenu(toolStripMenuItem,instrumentListByType,new EventHandler(OnInstrumentClick),"");
ToolStripMenuItem toolStripMenuItem2=new ToolStripMenuItem();
toolStripMenuItem2.Text=Resources.getResource("chat.all");
toolStripMenuItem2.Click += new EventHandler(OnAllInstrumentsClick);
toolStripMenuItem2.Checked=true;
// The "all" entry is inserted at position 2 of the instrument list and starts out checked.
toolStripMenuItem.DropDownItems.Insert(2,toolStripMenuItem2);
((ToolStrip)popupMenu1).Items.Add(toolStripMenuItem);
instrumentsMenuItem=toolStripMenuItem;
toolStripMenuItem=new ToolStripMenuItem();
toolStripMenuItem.Text=Resources.getResource("chart.head.timescale");
if(FApp.MultiDataCache.DCache != null)
{
// A "-" entry in the allowed-period list becomes a separator. Every other entry stores its tick
// type in Tag, which OnPeriodClick and OnTimescaleDropDownOpening read back.
string[] array=FApp.MultiDataCache.DCache.AllowedPeriods.AllAllowedPeriodsFullNames(true);
foreach(string text in array)
{
if(text == "-")
{
toolStripMenuItem.DropDownItems.Add(new ToolStripSeparator());
}
else
{
ToolStripMenuItem toolStripMenuItem3=new ToolStripMenuItem();
toolStripMenuItem3.Text=text;
toolStripMenuItem3.Tag=Periods.getTicByName(toolStripMenuItem3.Text,false);
toolStripMenuItem3.Click += new EventHandler(OnPeriodClick);
toolStripMenuItem.DropDownItems.Add(toolStripMenuItem3);
}
}
}
toolStripMenuItem.DropDownOpening += new EventHandler(OnTimescaleDropDownOpening);
((ToolStrip)popupMenu1).Items.Add(toolStripMenuItem);
timescaleMenuItem=toolStripMenuItem;
addMenusToEnd(true);
// BuildTable adds list2 to the panel's controls, so the base setup runs after the table exists.
this.BuildTable(period);
base.jbInit();
}
private void OnAllInstrumentsClick(object sender, EventArgs e)
{
this.SetAllMode();
}
public override void preparePopup()
{
base.preparePopup();
// Timescale has no meaning in ALL mode, because that mode always uses the tick layout.
if(currentSymbol == "ALL")
{
timescaleMenuItem.Visible=false;
}
else
{
timescaleMenuItem.Visible=true;
}
}
/// <summary>
/// Each time the menu opens, the check mark moves to the item whose Tag equals the current period.
/// Separators have no int Tag and are skipped.
/// </summary>
private void OnTimescaleDropDownOpening(object sender, EventArgs e)
{
ToolStripMenuItem toolStripMenuItem=(sender as ToolStripMenuItem);
if(toolStripMenuItem == null)
{
return;
}
int i;
for(i=0;i < toolStripMenuItem.DropDownItems.Count;i++)
{
if(toolStripMenuItem.DropDownItems[i].Tag is int)
{
if((int)toolStripMenuItem.DropDownItems[i].Tag == period)
{
((ToolStripMenuItem)toolStripMenuItem.DropDownItems[i]).Checked=true;
}
else
{
((ToolStripMenuItem)toolStripMenuItem.DropDownItems[i]).Checked=false;
}
}
}
}
private void OnInstrumentClick(object sender, EventArgs e)
{
// A "#lookup" item opens the modal instrument search, and only a non-empty result is passed on.
// Any other item passes its own caption as the symbol.
if(sender is ToolStripMenuItem && ((ToolStripMenuItem)sender).Tag != null && ((ToolStripMenuItem)sender).Tag.ToString() == "#lookup")
{
string text=InstrumentLookupPanel.ShowScriptsLookupModal(currentSymbol,false);
if(!String.IsNullOrEmpty(text))
{
this.OnSymbolChanged(text);
}
}
else
{
// Leaving ALL mode clears the symbol before the event is raised, so nothing still treats the panel
// as ALL.
if(currentSymbol == "ALL")
{
currentSymbol=null;
}
this.OnSymbolChanged(((ToolStripMenuItem)sender).Text);
}
}
public void OnSymbolChanged(string symbol)
{
if(symbolChanged != null)
{
symbolChanged(symbol);
}
}
/// <summary>
/// The Synchronized accessors lock on the panel instance while they combine or remove handlers.
/// </summary>
public event StringHandler SymbolChanged
{
[MethodImpl(MethodImplOptions.Synchronized)]
add
{
symbolChanged=(StringHandler)Delegate.Combine(symbolChanged,value);
}
[MethodImpl(MethodImplOptions.Synchronized)]
remove
{
symbolChanged=(StringHandler)Delegate.Remove(symbolChanged,value);
}
}
public event PeriodChangedHandler PeriodChanged
{
[MethodImpl(MethodImplOptions.Synchronized)]
add
{
periodChanged=(PeriodChangedHandler)Delegate.Combine(periodChanged,value);
}
[MethodImpl(MethodImplOptions.Synchronized)]
remove
{
periodChanged=(PeriodChangedHandler)Delegate.Remove(periodChanged,value);
}
}
public void OnPeriodChanged(int period)
{
if(periodChanged != null)
{
periodChanged(period);
}
}
/// <summary>
/// "ALL" is mapped to the localized caption of the "all" menu entry so it can be found by its text.
/// </summary>
private void CheckSymbolMenu(string text)
{
if(text == "ALL")
{
text=Resources.getResource("chat.all");
}
if(instrumentsMenuItem != null)
{
CheckMenuItem(instrumentsMenuItem,text);
}
}
/// <summary>
/// Walks the whole menu tree: every item whose text equals the given text is checked, and every
/// other item is unchecked.
/// </summary>
private void CheckMenuItem(ToolStripMenuItem menuItem,string text)
{
if(menuItem.Text == text)
{
menuItem.Checked=true;
}
else
{
menuItem.Checked=false;
}
for(int i=0;i < menuItem.DropDownItems.Count;i++)
{
if(menuItem.DropDownItems[i] is ToolStripMenuItem)
{
CheckMenuItem((ToolStripMenuItem)menuItem.DropDownItems[i],text);
}
}
}
private void OnPeriodClick(object sender, EventArgs e)
{
this.OnPeriodChanged((int)((ToolStripMenuItem)sender).Tag);
}
/// <summary>
/// Tear-down order matters. Setting updating first makes newQuote drop quotes, and the listeners
/// are detached before the table is cleared. list2 is set to null only after base.destroy has run.
/// </summary>
public override void destroy()
{
this.updating=true;
this.itemCount=- 1;
this.lastItem=null;
if(list2 != null)
{
list2.DropOperation -= new Const.OnDropOperation(this.list1_DropOperation);
list2.AllowDrop=false;
}
if(FApp != null)
{
FApp.MultiDataCache.RemoveListener(this);
}
if(FApp != null && !String.IsNullOrEmpty(currentSymbol))
{
QuoteCache quoteCache=ResolveQuoteCache(currentSymbol);
// Uses the same cache lookup and listener type (1) as the subscription in SetCashItem, so the
// matching registration is removed.
quoteCache.removeListener(currentSymbol,this,1);
quoteCache.OnReload -= this.OnQuoteCacheReload;
}
this.cashItem=null;
if(popupMenu1 != null)
{
((ToolStrip)popupMenu1).Items.Clear();
popupMenu1=null;
}
if(list2 != null)
{
list2.clearAll();
}
if(list2 != null && list2.table != null)
{
list2.table.AllowDrop=false;
}
base.destroy();
list2=null;
}
public override void populate()
{
this.populated=true;
}
internal void BuildTable(int ticType)
{
// The grid setting is copied over from the table being replaced, so a rebuild keeps what the user
// chose.
bool showGrid=true;
if(list2 != null && list2.table != null)
{
showGrid=list2.table.ShowGrid;
}
switch(ticType)
{
case 0:
list2=new SelectedTableNew(popupMenu1,new string[]
{
Resources.getResource("inf.instrum"),
Resources.getResource("inf.bid"),
Resources.getResource("inf.ask"),
Resources.getResource("inf.Time"),
Resources.getResource("inf.group"),
Resources.getResource("inf.Market")
},new double[]
{
70.0,
80.0,
80.0,
80.0,
130.0,
100.0
},true,new int[]
{
11,
0,
0,
12,
0,
0
},new bool[6],- 1,new string[]
{
"inf.instrum",
"inf.bid",
"inf.ask",
"inf.Time",
"inf.group",
"inf.Market"
});
// Column 4 (group) is hidden in the tick layout, and bid and ask get fixed green and orange-red
// text.
list2.setDisplayed(4,false);
list2.setAllowGrouping(1,3,false);
list2.table.Columns[1].DefaultCellStyle.ForeColor=Color.FromArgb(0,192,0);
list2.table.Columns[2].DefaultCellStyle.ForeColor=Color.FromKnownColor(KnownColor.OrangeRed);
break;
// Any other period uses the bar layout: open, high, low, close, volume and time, with sorting
// blocked so rows stay in arrival order.
default:
list2=new SelectedTableNew(popupMenu1,new string[]
{
Resources.getResource("inf.instrum"),
Resources.getResource("inf.open"),
Resources.getResource("inf.hight"),
Resources.getResource("inf.low"),
Resources.getResource("inf.close"),
Resources.getResource("inf.volume"),
Resources.getResource("inf.Time"),
Resources.getResource("inf.group")
},new double[]
{
70.0,
80.0,
80.0,
80.0,
80.0,
55.0,
115.0,
120.0
},true,new int[]
{
11,
3,
3,
3,
3,
3,
10,
0
},new bool[8],- 1,new string[]
{
"inf.instrum",
"inf.open",
"inf.hight",
"inf.low",
"inf.close",
"inf.volume",
"inf.Time",
"inf.group"
});
// Column 7 (group) is hidden, column filtering is turned off and sorting is blocked.
list2.setDisplayed(7,false);
list2.setAllowGrouping(1,6,false);
list2.table.AllowColumnFiltering=false;
list2.table.BlockSorting=true;
// Alert "1" compares column 1 (open) with column 4 (close) using Less and fills every column with
// ValueUpBackColor. Alert "2" below does the same with More and valueDownBackColor.
Alert alert=new Alert(list2.alerts);
alert.Name="1";
alert.Conditions.ConditionLists.Add(new ConditionList());
Condition condition=new Condition(1,ConditionType.Less,"");
condition.checkingType=ConditionCheckingType.Column;
condition.ColumnIndex2=4;
alert.Conditions.ConditionLists[0].Conditions.Add(condition);
for(int i=0;i < list2.table.Columns.Count;i++)
{
FillAction fillAction=new FillAction(alert);
fillAction.Color=list2.table.ValueUpBackColor;
fillAction.ColumnIndex=i;
alert.AddAction(fillAction);
}
list2.alerts.Add(alert);
alert=new Alert(list2.alerts);
alert.Name="2";
alert.Conditions.ConditionLists.Add(new ConditionList());
condition=new Condition(1,ConditionType.More,"");
condition.checkingType=ConditionCheckingType.Column;
condition.ColumnIndex2=4;
alert.Conditions.ConditionLists[0].Conditions.Add(condition);
for(int i=0;i < list2.table.Columns.Count;i++)
{
FillAction fillAction=new FillAction(alert);
fillAction.Color=list2.table.valueDownBackColor;
fillAction.ColumnIndex=i;
alert.AddAction(fillAction);
}
list2.alerts.Add(alert);
break;
}
// This shared setup runs for both layouts. It applies the row limit, the item types and the drop
// handler that destroy later detaches.
list2.Dock=DockStyle.Fill;
list2.table.ShowGrid=showGrid;
list2.table.AutoShrink=this.autoShrink;
this.Controls.Add(list2);
list2.BringToFront();
list2.table.HiddenTotal=true;
list2.rowsMax=maxRows;
list2.BigDataFlow=true;
list2.TypesOfItems=singleTypes;
list2.DropOperation += new Const.OnDropOperation(this.list1_DropOperation);
SetFocuseClickOnEachControl(list2,true);
}
/// <summary>
/// Clears and detaches list2 but does not null it. A later BuildTable replaces the field.
/// </summary>
internal void RemoveTable()
{
SetFocuseClickOnEachControl(list2,false);
list2.clearAll();
this.Controls.Remove(list2);
}
public bool AutoSize
{
get
{
return this.autoShrink;
}
set
{
this.autoShrink=value;
}
}
public override string ToString()
{
return "QUOTESPANEL";
}
/// <summary>
/// The autoshrink entry is removed and added again as hidden, so it is not duplicated on each read.
/// </summary>
public override ArrayList Properties
{
get
{
ArrayList properties=base.Properties;
DynProperty propertyByName=null;
// Any exception from the lookup is treated as the property not being there.
try
{
propertyByName=DynProperty.getPropertyByName(properties,"autoshrink");
}
catch(Exception)
{
}
if(propertyByName != null)
{
properties.Remove(propertyByName);
}
properties.Add(new DynProperty("autoshrink",this.autoShrink,DynProperty.BOOLEAN,"hidden"));
propertyByName=DynProperty.getPropertyByName(properties,"panel name");
if(propertyByName != null)
{
propertyByName.Group="hidden";
}
ArrayList arrayList=new ArrayList();
IInstrument[] sortedInstruments=FApp.MultiDataCache.getSortedInstruments();
IInstrument[] array=sortedInstruments;
foreach(IInstrument instrument in array)
{
arrayList.Add(instrument.Name);
}
// Offers every sorted instrument name as a choice, with the current symbol selected.
properties.Add(new DynProperty("instrument",currentSymbol,DynProperty.COMBOBOX,"General",arrayList.ToArray()));
arrayList.Clear();
string[] periodNames=Periods.GetPeriodNames();
foreach(string text in periodNames)
{
// Separator markers are dropped, so only real period names can be picked.
if(text != "-")
{
arrayList.Add(text);
}
}
string ticName=Periods.getTicName(period,false);
properties.Add(new DynProperty("chart.head.timescale",ticName,DynProperty.COMBOBOX,"General",arrayList.ToArray()));
properties.Add(new DynProperty("max rows in table",maxRows,DynProperty.INTEGER,"General"));
return properties;
}
}
/// <summary>
/// Reads the properties dialog's values. If any read or cast fails, it falls back to 0 rows, tick
/// period and ALL mode.
/// </summary>
public override void callBack(ArrayList properties)
{
int maxRows=0;
int timeType=0;
string symbol=null;
try
{
maxRows=(int)DynProperty.getPropValue(properties,"max rows in table");
string text=(string)DynProperty.getPropValue(properties,"chart.head.timescale");
timeType=Periods.getTicByName(text,false);
symbol=(string)DynProperty.getPropValue(properties,"instrument");
}
catch(Exception ex)
{
Utils.log("QuotePanel::callBack caused an exception. Message: " + ex.Message,new object[0]);
maxRows=0;
timeType=0;
symbol="ALL";
}
// Amount also pushes the new row limit into the current table.
Amount=maxRows;
period=timeType;
if(symbol == "ALL")
{
this.SetAllMode();
}
else
{
// PeriodChanged is raised before SymbolChanged, and neither rebuilds the table here; their
// subscribers do.
OnPeriodChanged(period);
OnSymbolChanged(symbol);
}
base.callBack(properties);
this.autoShrink=(bool)DynProperty.getPropValue(properties,"autoshrink");
}
public override System.Xml.XmlElement XmlSettings
{
get
{
System.Xml.XmlElement xmlSettings=base.XmlSettings;
// The saved "name" attribute is always overwritten with "QUOTESPANEL" from ToString.
xmlSettings.Attributes["name"].Value=ToString();
return xmlSettings;
}
set
{
base.XmlSettings=value;
}
}
public override void clickProperties(object sender,System.EventArgs e)
{
PropertySetupScreen.DynPropScr(this.Properties,this,this.VisName.ToString() + " General ",false,false);
}
/// <summary>
/// The vendor part parsed from the symbol picks the quote cache. When no cache is registered for
/// it, the default QCache is used.
/// </summary>
private QuoteCache ResolveQuoteCache(string symbol)
{
string text=MultiDataCache.ParseVendorName(symbol);
QuoteCache quoteCache=FApp.MultiDataCache.GetQuoteCache(text);
if(quoteCache == null)
{
quoteCache=FApp.MultiDataCache.QCache;
}
return quoteCache;
}
public event System.EventHandler ControlChanged
{
[MethodImpl(MethodImplOptions.Synchronized)]
add
{
controlChanged=(System.EventHandler)System.Delegate.Combine(controlChanged,value);
}
[MethodImpl(MethodImplOptions.Synchronized)]
remove
{
controlChanged=(System.EventHandler)System.Delegate.Remove(controlChanged,value);
}
}
/// <summary>
/// SetCashItem(null) first unsubscribes and removes the old table. Then the multi-data cache
/// listener is re-added, because SetCashItem removed it, and the table is rebuilt in the tick
/// layout.
/// </summary>
public void SetAllMode()
{
this.SetCashItem(null);
currentSymbol="ALL";
period=0;
FApp.MultiDataCache.AddListener(this);
BuildTable(period);
CheckSymbolMenu(currentSymbol);
if(controlChanged != null && list2 != null && currentSymbol != null)
{
controlChanged(list2,null);
}
}
private delegate void SetCashItemDelegate(CashItem item);
public void SetCashItem(CashItem item)
{
// Off the UI thread, the call is queued with BeginInvoke and returns before the switch has
// happened.
if(list2.table.InvokeRequired)
{
list2.table.BeginInvoke(new QuotesPanel.SetCashItemDelegate(this.SetCashItem),new object[]
{
item
});
}
else
{
// updating stays true until the very end, so quotes arriving on other threads are ignored while
// the listeners and table are swapped.
this.updating=true;
this.lastItem=null;
this.itemCount=- 1;
FApp.MultiDataCache.RemoveListener(this);
if(!String.IsNullOrEmpty(currentSymbol))
{
// The cache is resolved again from the old symbol, because the new symbol may live in a different
// vendor cache.
QuoteCache quoteCache=ResolveQuoteCache(currentSymbol);
quoteCache.removeListener(currentSymbol,this,1);
quoteCache.OnReload -= this.OnQuoteCacheReload;
}
if(item != null)
{
currentSymbol=item.Symbol;
period=item.Period;
}
else
{
currentSymbol=null;
}
if(currentSymbol != null)
{
CheckSymbolMenu(currentSymbol);
}
this.SuspendLayout();
RemoveTable();
// A null item leaves the panel with no table at all until BuildTable is called again.
if(currentSymbol != null)
{
BuildTable(period);
}
this.ResumeLayout(true);
if(controlChanged != null && list2 != null && currentSymbol != null)
{
controlChanged(list2,null);
}
// The listener is added only after the new table exists. RefreshRows then loads every cached entry
// before live quotes are used.
if(!String.IsNullOrEmpty(currentSymbol))
{
QuoteCache quoteCache=ResolveQuoteCache(item.Symbol);
quoteCache.addListener(item.Symbol,this,1);
cashItem=item;
quoteCache.OnReload += this.OnQuoteCacheReload;
RefreshRows();
VisName=Resources.getResource("panel.quotes") + " " + item.Symbol;
}
this.updating=false;
}
}
/// <summary>
/// Rows are rebuilt only for a reload of the current symbol and period at stage 1; every other
/// reload is ignored.
/// </summary>
private void OnQuoteCacheReload(IQuoteListenerController controller, string symbol, int ticType, int stage, int reserved, long ticks, ref ArrayList items, ref bool handled, ref int position, ReloadHistoryParams reloadParams)
{
if(currentSymbol == symbol && ticType == period && stage == 1)
{
this.RefreshRows();
}
}
public int Amount
{
get
{
return maxRows;
}
set
{
maxRows=value;
if(list2 != null)
{
list2.rowsMax=maxRows;
}
}
}
public override string getSymbol()
{
return currentSymbol;
}
public bool IsAllQuotesMode
{
get
{
return currentSymbol == "ALL";
}
}
/// <summary>
/// Rebuilds every row from the cash item inside one table transaction. Entries of a tick-period
/// item become QuoteRowItem rows and other periods become QuoteRow rows, each filled from its
/// index.
/// </summary>
private void RefreshRows()
{
if(list2 == null || list2.table == null)
{
return;
}
if(list2.table.InvokeRequired)
{
list2.table.BeginInvoke(new QuotesPanel.RefreshRowsDelegate(this.RefreshRows));
return;
}
this.updating=true;
this.lastItem=null;
this.itemCount=- 1;
list2.clearAll();
// With no cash item the table is left empty and updating is left true.
if(this.cashItem == null)
{
return;
}
list2.StartTransaction();
try
{
for(int i=0;i < this.cashItem.Count;i++)
{
QuoteRowItemBase rowItem=null;
if(period == 0)
{
QuoteRowItem quoteItem=new QuoteRowItem(App);
quoteItem.SetSymbol(currentSymbol);
rowItem=quoteItem;
}
else
{
QuoteRow quoteRow=new QuoteRow(App);
quoteRow.SetSymbol(currentSymbol);
rowItem=quoteRow;
}
rowItem.UpdateFromMatrix(cashItem,i);
list2.addItem(rowItem);
this.lastItem=rowItem;
}
}
catch
{
}
this.itemCount=cashItem.Count;
list2.EndTransaction();
list2.EndUpdateLight();
list2.Refresh();
this.updating=false;
}
/// <summary>
/// A quote counts as a duplicate when its Date ticks and bid match the previous accepted quote, so
/// a change in ask alone is dropped. For example, two quotes at the same tick with bid 1.2050 keep
/// only the first.
/// </summary>
private bool IsNewQuote(Quote1Message quote)
{
if(list2 == null || !populated || list2.table == null || quote == null)
{
return false;
}
if(lastQuote != null)
{
DateTime date=lastQuote.Date;
if(date.Ticks == quote.Date.Ticks && lastQuote.Bid == quote.Bid)
{
return false;
}
}
lastQuote=quote;
return true;
}
public override void newMessage(com.bravoro.zendetro.message.Message message)
{
Quote1Message quote1Message=message as Quote1Message;
// newMessage only acts in ALL mode, where the panel is registered with the multi-data cache.
if(IsAllQuotesMode && IsNewQuote(quote1Message))
{
this.AddAllModeQuote(quote1Message);
}
}
private delegate void Quote1MessageDelegate(Quote1Message quoteMsg);
/// <summary>
/// Every accepted quote in ALL mode becomes a new row, tagged with its symbol and market; existing
/// rows are never updated.
/// </summary>
private void AddAllModeQuote(Quote1Message quote)
{
if(list2 == null || list2.table == null)
{
return;
}
if(list2.table.InvokeRequired)
{
list2.table.BeginInvoke(new QuotesPanel.Quote1MessageDelegate(this.AddAllModeQuote),new object[]
{
quote
});
return;
}
QuoteRowItem quoteItem=new QuoteRowItem(App);
quoteItem.SetSymbol(quote.Symbol);
quoteItem.SetQuote(quote.Ask,quote.Bid,quote.cTime);
quoteItem.market=quote.Market;
list2.addItem(quoteItem);
}
public override void newQuote(QuoteMessage message)
{
try
{
Quote1Message quote1Message=message as Quote1Message;
// IsNewQuote runs first, so it records a quote as the last one seen even when that quote is then
// dropped for its symbol or because updating is set.
if(IsNewQuote(quote1Message) && quote1Message.Symbol == currentSymbol && !updating)
{
this.ProcessQuote(quote1Message);
}
}
catch
{
}
}
private delegate void RefreshRowsDelegate();
private void ProcessQuote(Quote1Message quote)
{
if(list2 == null || list2.table == null)
{
return;
}
if(this.cashItem == null)
{
return;
}
if(list2.table.InvokeRequired)
{
list2.table.BeginInvoke(new QuotesPanel.Quote1MessageDelegate(this.ProcessQuote),new object[]
{
quote
});
return;
}
// The decision depends on whether the cash item grew since the last sync. For example, with
// itemCount 5 and Count 6, a row bound to the cash item is added and itemCount becomes 6. If the
// next quote finds Count still at 6, the last row is rewritten from index 5 instead.
if(this.lastItem == null || this.cashItem.Count > this.itemCount)
{
QuoteRowItemBase rowItem=null;
if(period == 0)
{
QuoteRowItem quoteItem=new QuoteRowItem(App);
quoteItem.SetSymbol(currentSymbol);
rowItem=quoteItem;
quoteItem.market=quote.Market;
}
else
{
QuoteRow quoteRow=new QuoteRow(App);
quoteRow.SetSymbol(currentSymbol);
rowItem=quoteRow;
}
rowItem.BindCashItem(this.cashItem);
list2.addItem(rowItem);
this.lastItem=rowItem;
this.itemCount=this.cashItem.Count;
}
else
{
if(this.lastItem != null)
{
this.lastItem.UpdateFromMatrix(this.cashItem,this.cashItem.Count - 1);
list2.updateItem(this.lastItem);
}
}
}
public delegate void PeriodChangedHandler(int period);
}
/// <summary>
/// The shared base for table rows. It gives each instance a text id from a static counter, reports
/// no columns as editable, and ignores item listeners.
/// </summary>
internal abstract class QuoteRowItemBase: ITableItem, IDisposable
{
public QuoteRowItemBase( com.bravoro.zendetro.BaseApplication app )
{
this.app=app;
// The counter starts at 1 and is pre-incremented, so the first row gets id "2".
itemId=( ++itemCounter ).ToString();
}
public abstract void BindCashItem(CashItem item);
public abstract void UpdateFromMatrix(IDoubleMatrix matrix, int index);
public abstract int ColumnCount(System.Collections.Hashtable rt);
public abstract object getValue(int column, Hashtable rt);
public abstract string getColumnLabel(int column, System.Collections.Hashtable rt, out object o);
public abstract int compareTo(int column,object obj);

public void addItemListener(IItemListener listener)
{
}
public void removeItemListener(IItemListener listener)
{
}
public bool getEditable(int column, ref object initValue, ref int dynPropType, ref string[] variants, ref bool enableEditVariants, ref int presicion, ref decimal increment, ref bool isButton, ref decimal min, ref decimal max, ref bool autoApply, Hashtable rt)
{
return false;
}
public string ItemId
{
get
{
return itemId;
}
}
private static int itemCounter=1;
protected  com.bravoro.zendetro.BaseApplication app;
private string itemId;
public  ColumnParams GetColumnParams(int i, Hashtable rt)
{
return null;
}
public virtual void Dispose()
 {
app=null;}
}
internal partial class QuoteRowItem: QuoteRowItemBase
{
/// <summary>
/// Six columns in the same order as the tick layout: symbol, bid, ask, time, group, market.
/// </summary>
private IInstrument instrument=null;
private float bid=0f;
private float ask=0f;
private DateTime time=DateTime.Now;
private string group="";
public string market="";
private string symbol;
public QuoteRowItem( com.bravoro.zendetro.BaseApplication app ): base( app )
{
}
public override int ColumnCount(Hashtable rt)
{
return 6;
}
public override string getColumnLabel(int column, Hashtable rt, out object o)
{
o=null;
switch(column)
{
case 0:
return this.symbol;
case 1:
{
IInstrument instrument2=this.instrument;
if(instrument2 == null)
{
// With no instrument, the price shows four decimals, so 1.23456 displays as "1.2346"; otherwise
// the instrument formats it.
return this.bid.ToString("f4");
}
return instrument2.formatPrice(this.bid);
}
case 2:
{
IInstrument instrument=this.instrument;
if(instrument == null)
{
return this.ask.ToString("f4");
}
return instrument.formatPrice(this.ask);
}
case 3:
{
DateTime localTime;
// The time is converted to local time through the instrument's data cache only when an instrument
// is known.
if(this.instrument != null)
localTime=Utils.getLocalTime(this.time,app.Settings,(instrument as IDataCacheBusinessObject).DataCache);
else 
    localTime=this.time;
// The format puts a space before the time, for example " 14:03:07.250".
return string.Format("{0: HH:mm:ss.fff}",localTime);
}
case 4:
return this.group;
case 5:
return this.market;
default:
// Any column outside 0 to 5 throws, both here and in getValue.
throw new ArgumentException("Illegal column number for Alert");
}
}
public override object getValue(int column, Hashtable rt)
{
switch(column)
{
case 0:
return this.symbol;
case 1:
return this.bid;
case 2:
return this.ask;
case 3:
{
DateTime result;
// Returns the same local-time conversion as the label, but as a DateTime, not as formatted text.
if(this.instrument != null)
 result=Utils.getLocalTime(this.time,app.Settings,(instrument as IDataCacheBusinessObject).DataCache);
else
 result=this.time;
return result;
}
case 4:
return this.group;
case 5:
return this.market;
default:
throw new ArgumentException("Illegal column number for Alert");
}
}
public override int compareTo(int column,object obj)
{
// Every row compares as equal on every column.
return 0;
}
public override void Dispose()
{
base.Dispose();
instrument=null;
}
}
}
