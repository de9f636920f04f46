/*
 * Collects the shared delegate types, enums and interfaces through which panels, charts and their
 * host work together. A chart implements IChartProvider, which extends IGraphObjectProvider for
 * name-addressed drawing objects and declares order-related events typed by the delegates here.
 * The host side is reached through IPanelContext, which edits property lists on behalf of an
 * ICaller. Several enums carry alias members that share a value with another member, so one value
 * can have more than one name.
 */
namespace com.bravoro.zendetro.util
{
    using com.bravoro.zendetro.cache;
    using com.bravoro.zendetro.cash;
    using com.bravoro.zendetro.cash.indicators;
    using com.bravoro.zendetro.message;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Net.Mail;
    using System.Runtime.Serialization.Formatters.Soap;
    using System.Windows.Forms;
    using System.Xml;

    /// <summary>
    /// All four outputs are out parameters, so every handler must assign def, min, max and inc
    /// before returning.
    /// </summary>
    public delegate void AskForAmountParamsDelegate(string orderID, out decimal def, out decimal min, out decimal max, out decimal inc);
    public delegate PTLRuntime.Processor AskForScriptsLookupDelegate(ScriptLookupMode mode);
    public delegate string AskForSymbolDelegate(string symbol);
    /// <summary>
    /// text is by reference, so a handler may replace it; when several handlers are combined, each
    /// sees the previous one's result.
    /// </summary>
    public delegate void AskForVisualOrderBarTextDelegate(object sender, string orderId, ref string text);
    public delegate void ChangeChartNameDelegate();
    /// <summary>
    /// Values run from 0 in declaration order, Add = 0 through add = 16. The lower-case delete,
    /// modify and add are distinct members with their own values (Delete = 13, delete = 14).
    /// Inserting a member shifts every later value.
    /// </summary>
    public enum EditActions
    {
        Add,
        Remove,
        Clear,
        Change,
        Sort,
        Added,
        Removed,
        Changed,
        Cleared,
        AllChanged,
        Enable,
        Update,
        Insert,
        Delete,
        delete,
        modify,
        add
    }

    public delegate void EditCollectDelegate(object sender, EditActions action, object element);
    /// <summary>
    /// The aliases all, wav and WAV map to ftOthers = 0 and ftSounds = 1. Both wav and WAV exist
    /// because enum names are case-sensitive, so each spelling is its own name for the same value.
    /// </summary>
    public enum FileTypesClassifier
    {
        ftOthers,
        ftSounds,
        // Names the screens library uses.
        all = ftOthers,
        wav = ftSounds,
        WAV = ftSounds
    }

    public delegate void IDHandler(string id);

    public interface IApplicationPanel
    {
        void Close();
        void preparePopup();

        Icon Icon { get; set; }

        string InternalName { get; set; }

        string VisName { get; set; }

        string Text { get; set; }

        bool floatState { get; set; }
    }

    /// <summary>
    /// IPanelContext.editProperties and editChartProperties take an ICaller together with a
    /// property ArrayList; callBack takes an ArrayList of the same type.
    /// </summary>
    public interface ICaller
    {
        void callBack(ArrayList v);

        ArrayList Properties { get; }
    }

    /// <summary>
    /// An implementer must also provide every IGraphObjectProvider member and Dispose.
    /// </summary>
    public interface IChartProvider : IGraphObjectProvider, IDisposable
    {
        void addIndicator(string newIndicator);
        void addLinesTool(string toolName);
        void changeChartType(string newType);
        void changeSymbol(string newSymbol);
        void editIndicator(string toolName);
        void ExportHistoryToFile();
        void setCursor(long time);
        void setFocus();
        void setPropertiesToAllWindows(ArrayList prop);
        void ZoomAll();

        /// <summary>
        /// Its (object, EventArgs) signature matches EventHandler, so it can be passed as the
        /// callBack of IQuoteListenerController.BeginGetDataNew.
        /// </summary>
        void LoadHistoryCallback(object sender, EventArgs e);
        string[] GetSortedSymbols();
        void saveHistoryOnClose(string dirName, string type);
        /// <summary>
        /// The event and its delegate type share the name OnGetIndicators; the delegate hands over
        /// an array of PTLIndicator.
        /// </summary>
        event OnGetIndicators OnGetIndicators;

        event Const.OnDropOperation DropOperation;

        string Symbol { get; set; }

        int Period { get; set; }

        /// <summary>
        /// Set-only: callers can assign the item types but cannot read them back through this
        /// interface.
        /// </summary>
        Type[] TypesOfItems { set; }

        ArrayList Indicators { get; }

        int Amount { get; }

        /// <summary>
        /// These events use delegates declared in this namespace: a new price with a ts flag, a new
        /// amount, bar text passed by reference, and amount limits returned through out parameters.
        /// </summary>
        event SetNewOrderDelegate OnSetNewOrderEvent;
        event SetNewOrderAmountDelegate OnSetNewOrderAmountEvent;
        event AskForVisualOrderBarTextDelegate OnAskForVisualOrderBarTextEvent;
        event AskForAmountParamsDelegate OnAskForAmountParamsEvent;
        void addAlert(object alert, bool refresh);
        void addEvent(object report, bool refresh);
        void addNews(object news, bool refresh);
        void addOrder(Order order, bool refresh);
        void addPosition(Position position, bool refresh);
        void addSLOrder(Order order, bool refresh);
        void addText(long time, double price, string text);
        void addTPOrder(Order order, bool refresh);
        void addTrade(object tool);
        void clickPrint(object sender, EventArgs e);
        Control MakeScreenShot();
        object getPopupMenu();
        int getTicType();
        XmlElement getXMLforCheckSum();
        bool loaded();
        void OnLoad();
        void removeAllTrades();
        void removeOrder(Order order, bool refresh);
        void removePosition(Position order, bool refresh);
        void removeSLOrder(Order order, bool refresh);
        void removeTPOrder(Order order, bool refresh);
        void removeTrade(string id);
        void UpdateHistory();
        void applyChartAction(string action);
        string getSymbol();

        XmlElement XmlSettings { get; set; }
        XmlElement XmlSettingsTemplate { get; set; }
        List<string> AllowedAccounts { set; }
    }

    public interface IFunc
    {
        double f(double x);
    }

    /// <summary>
    /// Drawing objects are addressed by string name and windows by integer index. Success is
    /// reported as bool, and lookups and counts as int.
    /// </summary>
    public interface IGraphObjectProvider
    {
        /// <summary>
        /// An object is placed by three anchor points, each a long time paired with a double price.
        /// </summary>
        bool ObjectCreate(string name, int type, int window, long time1, double price1, long time2, double price2, long time3, double price3);
        bool ObjectDelete(string name);
        int ObjectFind(string name);
        double ObjectGet(string name, int prop_id);
        string ObjectGetFiboDesciption(string name, int index);
        int ObjectGetShiftByValue(string name, double value);
        double ObjectGetValueByShift(string name, int shift);
        string ObjectName(int index);
        int ObjectsDeleteAll(int window, int type);
        int ObjectsTotal(int type);
        int ObjectType(string name);
        bool ObjectMove(string name, int point, long newTime, double newPrice);
        string ObjectDescription(string name);
        bool ObjectSetText(string name, string text, int fontSize, string fontName, int textColor);
        bool ObjectSet(string name, int prop_id, double value);
        bool ObjectSetFiboDescription(string name, int index, string text);
        int WindowBarsPerChart();
        int WindowBarsTotal();
        int WindowFind(string name);
        int WindowFirstVisibleBar();
        bool WindowIsVisible(int index);
        double WindowPriceMax(int index);
        double WindowPriceMin(int index);
        void WindowRedraw();
        int WindowsTotal();
    }

    public interface IImageList
    {
        ImageList imageList_ActionToolbar { get; }
        ImageList imageList_DrawingToolBar { get; }
        ImageList imageList_IndicatorsToolBar { get; }
        ImageList imageList_MainToolBar { get; }
        ImageList imageList_PanelsGroup { get; }
        ImageList imageList_PanelsToolBar { get; }
        ImageList imageList_TicTypeToolBar { get; }
        ImageList imageList_ChartTypeToolBar { get; }
        ImageList imageList_WindowsToolBar { get; }
    }

    /// <summary>
    /// editProperties returns a bool and, unlike editChartProperties, takes allowDefaults.
    /// </summary>
    public interface IPanelContext
    {
        void clickOnBarActoin(float price);
        bool editProperties(ArrayList Properties, ICaller caller, string name, bool allowDefaults);
        void editChartProperties(ArrayList Properties, ICaller caller, string name);
        void emailShot(object sender, EventArgs e);
        void loadshem();
        void loadshemdef();
        void makeShot(object sender, EventArgs e);
        void saveshem();
        void saveshemdef();
        void symbolChanged(string oldName, string newName);
        void synchCursor(long time);
        void ShowMessage(string header, string text, bool eventLog);
        void EditOrderParams(Hashtable par);
        void OpenOrder(Hashtable par);

        XmlElement BaseXmlSettings { get; set; }
        string[] GetOrdersID(bool pos);
        void CancelOrder(bool isPos, string orderId);
        SessionSettings SessionSettings { get; }

        ContextMenuStrip positionMenu { get; }

        ContextMenuStrip ordersMenu { get; }

        ContextMenuStrip slMenu { get; }

        ContextMenuStrip tpMenu { get; }
    }

    public delegate void OnGetIndicators(object sender, PTLIndicator[] indicators);
    public delegate void SendMailCallbackDelegate(Hashtable args);
    public delegate void SetNewOrderAmountDelegate(string orderId, decimal amount);
    public delegate void SetNewOrderDelegate(object sender, string orderId, double price, bool ts);
    public enum SLTPMode
    {
        Price,
        Offset,
        Profit
    }

    /// <summary>
    /// Base values run from All = 0 through ORDERS = 8 in declaration order, and the aliases reuse
    /// them. So INDICATORS equals AddToChart (4), not Indicator (1), and STRATEGIES equals
    /// StrategyLookup (5), not Strategy (2).
    /// </summary>
    public enum ScriptLookupMode
    {
        All,
        Indicator,
        Strategy,
        Autobrocker,
        // Used by the chart library: script lookups and generated-script requests.
        AddToChart,
        StrategyLookup,
        UpdateChartOnly,
        CODE,
        ORDERS,
        // Names the screens library uses for the same modes.
        ScriptLookupUndefined = All,
        ScriptLookupIndicatorOnly = Indicator,
        ScriptLookupStrategyOnly = Strategy,
        ScriptLookupAutoBrokerOnly = Autobrocker,
        Autobrokers = Autobrocker,
        /// <summary>
        /// Because aliases share values, a switch cannot have case labels for two names of one
        /// value; SCRIPT, ScriptLookupUndefined and All are all 0.
        /// </summary>
        SCRIPT = All,
        INDICATORS = AddToChart,
        STRATEGIES = StrategyLookup
    }

    public delegate void StringHandler(string s);

    public delegate void StringStringHandler(string s, string s2);
}
