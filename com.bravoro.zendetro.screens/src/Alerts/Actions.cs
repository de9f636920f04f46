/*
 * Defines the alert actions that an alert fires on a table item, along with how each one saves its
 * settings to XML and reads them back. An alert calls Run when it fires and AntiRun to undo the
 * effect, such as clearing a cell colour or reversing a hide. Each subclass adds its own
 * attributes to the element the base XmlSettings builds, including an ActionCode taken from
 * GetActionCode. CreateActionByCode maps those same codes back to new instances. Most Run methods
 * write to the event log through SendMessageToEventLog. The fill and hiding actions instead reach
 * the grid through handlers that outside code supplies.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Media;
using System.Drawing;
using System.Drawing.Design;
using System.Collections;
using System.Windows.Forms;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.xmlmessage;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.controls.screen;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.commons.connection;
using ExternalComponents;
using App.Descriptions;
using App.HashtableConverters;
using App.Designers;
using BaseApplication = com.bravoro.zendetro.BaseApplication;
using XmlSaverLoader = com.bravoro.zendetro.util.XmlSaverLoader;

namespace Alerts
{
    /// <summary>
    /// Base for every alert action: holds the enabled state, the run-once flag and the owning
    /// alert, and leaves the code, Run and AntiRun to subclasses.
    /// </summary>
    public abstract class Action : ICloneable
    {
        /// <summary>
        /// Action type codes returned by GetActionCode and written as the ActionCode attribute, so
        /// CreateActionByCode can turn a saved code back into the matching subclass.
        /// </summary>
        public const int MessageAction = 1;
        public const int SoundAction = 2;
        public const int EmailAction = 3;
        public const int FillAction = 4;
        public const int HidingAction = 5;
        public const int OrderAction = 6;
        public const int CancelOrderAction = 7;
        public const int ClosePositionAction = 8;

        /// <summary>
        /// When true, Run sets Enabled to false as its first step, so the action fires once and
        /// then stays off until a user turns it back on.
        /// </summary>
        protected bool disableAfterRun = false;
        private bool enabled = true;
        /// <summary>
        /// Owning alert; SendMessageToEventLog reads its Name and FillAction reaches its
        /// alertCollection, so it must not be null by the time Run is called.
        /// </summary>
        public Alert alert;
        protected string name = "";

        [Browsable(false)]
        public virtual XmlElement XmlSettings
        {
            get
            {
                XmlElement res = XmlSaverLoader.XMLCreator.CreateElement("Action");
                res.SetAttribute("Enabled", enabled.ToString());
                res.SetAttribute("DisableAfterRun", disableAfterRun.ToString());
                return res;
            }
            set
            {
                // Both attributes must be present, or reading Value on a null attribute throws;
                // bool.Parse accepts the "True"/"False" text that the getter's ToString writes.
                enabled = bool.Parse(value.Attributes["Enabled"].Value);
                disableAfterRun = bool.Parse(value.Attributes["DisableAfterRun"].Value);
            }
        }        

        [Category("General"), TypeConverter(typeof(EnabledStateConverter)), DisplayName("Enabled")]
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        [Category("General"), DisplayName("Disable after run once")]
        public virtual bool DisableAfterRun
        {
            get { return disableAfterRun; }
            set { disableAfterRun = value; }
        }

        /// <summary>
        /// Gives the display name with a trailing marker, e.g. "Sound " when enabled and "Sound
        /// (Disabled)" when disabled.
        /// </summary>
        public override string ToString()
        {
            return name + " " + (enabled ? "" : "(Disabled)");
        }        

        /// <summary>
        /// Factory that is the inverse of GetActionCode: for example, code 4 gives a new FillAction
        /// bound to the given alert, with every setting at its constructor default.
        /// </summary>
        public static Action CreateActionByCode(int code, Alert alert)
        {
            switch (code)
            {
                case MessageAction:
                    return new MessageAction(alert);
                case SoundAction:
                    return new SoundAction(alert);
                case EmailAction:
                    return new EmailAction(alert);
                case FillAction:
                    return new FillAction(alert);
                case HidingAction:
                    return new HidingAction(alert);
                case OrderAction:
                    return new OrderAction(alert);
                case CancelOrderAction:
                    return new CancelOrderAction(alert);
                case ClosePositionAction:
                    return new ClosePositionAction(alert);
                // Any code outside 1 to 8, such as 0 or 9, is rejected with an exception instead
                // of returning null.
                default:
                    throw new System.Exception("CreateActionByCode(): Illegal code");
            }            
        }

        /// <summary>
        /// Wraps the text as a report message stamped with the current local time and named after
        /// the owning alert, then hands it to the application's data cache with no sender.
        /// </summary>
        protected void SendMessageToEventLog(string text)
        {
            //send message to events log
            ReportMessage msg = new ReportMessage();
            msg.Name = "Alert: " + alert.Name;
            msg.Time = System.DateTime.Now;
            msg.isSearched = 0;
            // The message data is a table of one row with one cell that holds the text.
            msg.Data = new String[1][] { new String[] { text } };

            BaseApplication.App.MultiDataCache.newMessage(null, msg);
        }

        public Action(Alert alert)
        {
            this.alert = alert;
        }

        /// <summary>
        /// The base returns null; each subclass overrides this to build a fresh instance with the
        /// same alert and copy its own fields.
        /// </summary>
        public virtual object Clone()
        {
            return null;
        }

        public abstract int GetActionCode();
        /// <summary>
        /// Called when the alert fires for the given item; subclasses that honour DisableAfterRun
        /// switch themselves off before doing any other work.
        /// </summary>
        public abstract void Run(ITableItem item);
        /// <summary>
        /// Undoes what Run did for the item; only the fill and hiding actions do anything here.
        /// </summary>
        public abstract void AntiRun(ITableItem item);
    }

    /// <summary>
    /// Logs the configured text to the event log and shows it in a confirmation screen titled with
    /// the alert's name.
    /// </summary>
    public class MessageAction : Action
    {
        private string text = "";
        public string alertName = "";

        [Browsable(false)]
        public override XmlElement XmlSettings
        {
            get
            {
                XmlElement res = base.XmlSettings;                
                res.SetAttribute("ActionCode", GetActionCode().ToString());
                res.SetAttribute("Text", text);
                return res;                
            }
            set
            {
                base.XmlSettings = value;
                text = value.Attributes["Text"].Value;
            }
        }

        [Category("Parameters"), DisplayName("Text")]
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        public MessageAction(Alert alert)
            : base(alert)
        {
            name = "Message";
        }

        public override int GetActionCode()
        {
            return MessageAction;
        }

        /// <summary>
        /// Disabling happens before logging and showing the screen, so the action is already off
        /// even if the screen call throws.
        /// </summary>
        public override void Run(ITableItem item)
        {
            if (disableAfterRun)
                Enabled = false;

            // The log entry is written first, then the confirmation screen shows a single row
            // pairing the label "Message" with the text.
            SendMessageToEventLog(text);
            //show confirmation screen
            ConfirmationScreen.Show(this.alert.Name, DateTime.Now, new string[][] { new string[] { "Message", text } }, BaseApplication.App.Settings,
                BaseApplication.App.MultiDataCache.DCache, false);
        }

        public override void AntiRun(ITableItem item)
        {
            
        }

        /// <summary>
        /// Copies the enabled flag, text and run-once flag into a new instance tied to the same
        /// alert.
        /// </summary>
        public override object Clone()
        {
            MessageAction res = new MessageAction(alert);
            res.Enabled = Enabled;
            res.text = text;
            res.DisableAfterRun = DisableAfterRun;            
         
            return res;
        }
    }

    /// <summary>
    /// Plays a sound file when the alert fires.
    /// </summary>
    public class SoundAction : Action
    {
        /// <summary>
        /// One player is created in the static constructor and shared by every SoundAction, so each
        /// Run overwrites the SoundLocation that the last one set.
        /// </summary>
        private static SoundPlayer player;

        static SoundAction()
        {
            player = new SoundPlayer();
        }


        private string soundPath = "";

        [Browsable(false)]
        public override XmlElement XmlSettings
        {
            get
            {
                XmlElement res = base.XmlSettings;                
                res.SetAttribute("ActionCode", GetActionCode().ToString());
                res.SetAttribute("SoundPath", soundPath);                
                return res;
            }
            set
            {
                base.XmlSettings = value;
                soundPath = value.Attributes["SoundPath"].Value;
            }
        }

        [Category("Parameters"), DisplayName("Path to sound file"), Editor(typeof(WavFileNameEditor), typeof(UITypeEditor))]
        public string SoundPath
        {
            get { return soundPath; }
            set { soundPath = value; }
        }

        public SoundAction(Alert alert)
            : base(alert)
        {
            name = "Sound";
        }

        public override int GetActionCode()
        {
            return SoundAction;
        }

        /// <summary>
        /// Points the shared player at this action's path and starts playback.
        /// </summary>
        public override void Run(ITableItem item)
        {
            if (disableAfterRun)
                Enabled = false;

            player.SoundLocation = soundPath;
            // Any exception from Play, for example from an empty or missing path, is caught and
            // dropped, so Run returns normally either way.
            try
            {
                player.Play();
            }
            catch
            {
                return;
            }
        }

        public override void AntiRun(ITableItem item)
        {
            
        }

        public override object Clone()
        {
            SoundAction res = new SoundAction(alert);
            res.Enabled = Enabled;
            res.DisableAfterRun = DisableAfterRun;
            res.soundPath = soundPath;
            
            return res;
        }
    }

    /// <summary>
    /// Sends a mail with the configured address, subject and body when the alert fires.
    /// </summary>
    public class EmailAction : Action
    {
        private string text = "";
        private string subject = "";
        private string email = "";

        [Browsable(false)]
        public override XmlElement XmlSettings
        {
            get
            {
                XmlElement res = base.XmlSettings;
                res.SetAttribute("ActionCode", GetActionCode().ToString());
                res.SetAttribute("Email", email);
                res.SetAttribute("Subject", subject);
                res.SetAttribute("Text", text);
                return res;
            }
            set
            {
                base.XmlSettings = value;                
                email = value.Attributes["Email"].Value;
                subject = value.Attributes["Subject"].Value;
                text = value.Attributes["Text"].Value;
            }
        }

        [Category("Parameters"), DisplayName("Text")]
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        [Category("Parameters"), DisplayName("Subject")]
        public string Subject
        {
            get { return subject; }
            set { subject = value; }
        }

        [Category("Parameters"), DisplayName("Email address")]
        public string Email
        {
            get { return email; }
            set { email = value; }
        }

        /// <summary>
        /// Unlike the message and sound actions, an email action starts with run-once turned on, so
        /// by default it sends only one mail before it disables itself.
        /// </summary>
        public EmailAction(Alert alert)
            : base(alert)
        {
            name = "Email";
            disableAfterRun = true;
        }

        public override int GetActionCode()
        {
            return EmailAction;
        }

        /// <summary>
        /// Turns itself off if run-once is set, logs that sending has started, then passes the
        /// message to Mailer.
        /// </summary>
        public override void Run(ITableItem item)
        {
            if (disableAfterRun)
                Enabled = false;

            SendMessageToEventLog("Sending email...");

            // The address goes in as a one-element recipient array; both trailing arguments are
            // null.
            Mailer.BeginSend(new string[] { email }, subject, text, (string)null, null);
        }       

        public override void AntiRun(ITableItem item)
        {
            
        }

        public override object Clone()
        {
            EmailAction res = new EmailAction(alert);
            res.Enabled = Enabled;
            res.DisableAfterRun = DisableAfterRun;
            res.text = text;
            res.subject = subject;
            res.email = email;
            
            return res;
        }
    }

    /// <summary>
    /// Colours one column of the triggering item's row through the fill handler on the alert's
    /// collection, and clears that colour again in AntiRun.
    /// </summary>
    public class FillAction : Action
    {
        public delegate void FillHandler(ITableItem item, Color color, int columnIndex);
        private Color color = Color.Empty;
        private int columnIndex = 0;
        /// <summary>
        /// Column names shared by all FillAction instances; ColumnName indexes into this list, so
        /// it must be assigned before the property grid reads or sets a column by name.
        /// </summary>
        private static List<string> columns;

        [Browsable(false)]
        public override XmlElement XmlSettings
        {
            get
            {
                XmlElement res = base.XmlSettings;                
                res.SetAttribute("ActionCode", GetActionCode().ToString());                
                res.SetAttribute("ColumnIndex", columnIndex.ToString());
                // The colour is stored as its signed ARGB integer; Color.Empty gives 0, while
                // opaque black gives -16777216.
                res.SetAttribute("Color", color.ToArgb().ToString());
                return res;
            }
            set
            {
                base.XmlSettings = value;                
                columnIndex = Int32.Parse(value.Attributes["ColumnIndex"].Value);
                int clrARGB = Int32.Parse(value.Attributes["Color"].Value);
                // A stored 0 maps back to Color.Empty rather than to a transparent black, which
                // keeps the "no colour" state intact through a save and load.
                color = (clrARGB == 0 ? Color.Empty : Color.FromArgb(clrARGB));
            }
        }

        [Category("Parameters"), DisplayName("Color")]
        public Color Color
        {
            get { return color; }
            set { color = value; }
        }

        [Browsable(false)]
        public int ColumnIndex
        {
            get { return columnIndex; }
            set { columnIndex = value; }
        }

        public static List<string> Columns
        {
            get { return columns; }
            set { columns = value; }
        }

        /// <summary>
        /// Shown in the grid as a name picked from Columns; the getter looks up columnIndex in that
        /// list, and the setter stores the position that IndexOf finds for the chosen name.
        /// </summary>
        [Category("Parameters"), DisplayName("Column"), TypeConverter(typeof(StandardListConverter))]
        public string ColumnName
        {
            get { return columns[columnIndex].ToString(); }
            set { columnIndex = columns.IndexOf(value); }
        }

        public FillAction(Alert alert)
            : base(alert)
        {
            name = "Coloring";
        }

        public override int GetActionCode()
        {
            return FillAction;
        }

        /// <summary>
        /// Runs the fill only when a handler is attached and a colour has been chosen; an action
        /// whose colour is still Empty leaves the cell as it is.
        /// </summary>
        public override void Run(ITableItem item)
        {
            if (this.disableAfterRun)
                Enabled = false;

            if (alert.alertCollection.fillHandler != null && color != Color.Empty)
                alert.alertCollection.fillHandler(item, color, columnIndex);
        }

        /// <summary>
        /// Calls the handler with Color.Empty for the same column to remove the fill, whatever
        /// colour was set and whether or not the action is enabled.
        /// </summary>
        public override void AntiRun(ITableItem item)
        {
            if (alert.alertCollection.fillHandler != null)
                alert.alertCollection.fillHandler(item, Color.Empty, columnIndex);
        }

        public override object Clone()
        {
            FillAction res = new FillAction(alert);
            res.Enabled = Enabled;
            res.DisableAfterRun = DisableAfterRun;
            res.color = color;
            res.columnIndex = columnIndex;
            return res;
        }
    }

    /// <summary>
    /// Tells subscribers to hide or show the triggering item through a static event that all hiding
    /// actions share.
    /// </summary>
    public class HidingAction : Action
    {
        public delegate void HidingHandler(ITableItem item, bool state);
        /// <summary>
        /// Static backing delegate for ItemHiding, so one subscription covers every HidingAction
        /// instance.
        /// </summary>
        private static HidingHandler hidingHandler;

        [Browsable(false)]
        public override XmlElement XmlSettings
        {
            get
            {
                XmlElement res = base.XmlSettings;                
                res.SetAttribute("ActionCode", GetActionCode().ToString());
                return res;
            }
            set
            {
                base.XmlSettings = value;
            }
        }

        public static event HidingHandler ItemHiding
        {
            add { hidingHandler += value; }
            remove { hidingHandler -= value; }
        }

        public HidingAction(Alert alert)
            : base(alert)
        {
            name = "Hiding";
        }

        public override int GetActionCode()
        {
            return HidingAction;
        }

        /// <summary>
        /// Raises the event with state false; this Run does not look at disableAfterRun, so a
        /// hiding action keeps firing on every run.
        /// </summary>
        public override void Run(ITableItem item)
        {
            if (hidingHandler != null)
                hidingHandler(item, false);
        }

        /// <summary>
        /// Raises the event with state true for the same item, the reverse of Run.
        /// </summary>
        public override void AntiRun(ITableItem item)
        {
            if (hidingHandler != null)
                hidingHandler(item, true);
        }

        public override object Clone()
        {
            HidingAction res = new HidingAction(alert);
            res.Enabled = Enabled;
            res.DisableAfterRun = DisableAfterRun;
            return res;
        }
    }

    /// <summary>
    /// Places an order built from a parameter table that an editor fills in, using one order-entry
    /// object that the action keeps.
    /// </summary>
    public class OrderAction : Action
    {
        private Hashtable hashTable;

        [TypeConverter(typeof(HashtableSummaryConverter)), DisplayName("Order"), Editor(typeof(PropertyGridUtils.OrderEditor), typeof(UITypeEditor))]
        [Category("Parameters")]
        public Hashtable ParamTable
        {
            get { return hashTable; }
            set { hashTable = value; }
        }

        /// <summary>
        /// Created in the constructor with confirmation turned off, so Run submits orders without
        /// showing a confirmation screen.
        /// </summary>
        OrderEntryBase ordEntry;

        [Category("General"), DisplayName("Disable after run once")]
        public override bool DisableAfterRun
        {
            get
            {
                return base.DisableAfterRun;
            }
            set
            {
                base.DisableAfterRun = value;
            }
        }

        /// <summary>
        /// Run-once is on by default, so an alert places at most one order unless the user clears
        /// the flag.
        /// </summary>
        public OrderAction(Alert alert)
            : base(alert)
        {
            name = "Place order";
            disableAfterRun = true;
            ordEntry = new OrderEntryBase(BaseApplication.App.MultiDataCache, BaseApplication.App.Settings);
            ordEntry.showConfirmation = false;
        }

        /// <summary>
        /// Disables itself first, logs, and stops with a log message if no parameters were ever
        /// set.
        /// </summary>
        public override void Run(ITableItem item)
        {
            if (disableAfterRun)
                Enabled = false;

            SendMessageToEventLog("Place order...");

            if (hashTable == null)
            {
                SendMessageToEventLog("Theren't order params. Order placing canceled!");
                return;
            }

            // Each value is unboxed with an exact-type cast: lBuySell, lOrdType and lTif must be
            // boxed ints, and lVolume and dPrice must be boxed doubles. A wrong type or a missing
            // value-type key throws, lands in the catch below and is logged as not placed.
            try
            {
                ordEntry.Operation = (int)hashTable["lBuySell"];
                ordEntry.Amount = (double)hashTable["lVolume"];
                ordEntry.Symbol = (string)hashTable["bstrSymbol"];
                ordEntry.OrderType = (int)hashTable["lOrdType"];
                ordEntry.Duration = (int)hashTable["lTif"];
                ordEntry.Price = (double)hashTable["dPrice"];
                ordEntry.Route = (string)hashTable["bstrMarket"];
                ordEntry.Account = (string)hashTable["pAcc"];
                ordEntry.BoundOrder = (string)hashTable["bstrBoundTo"];

                // The order entry is prepared after all its fields are set, and only then
                // submitted; an exception from either step is also caught below.
                ordEntry.PrepareData(null, BaseApplication.App.Settings);
                ordEntry.SubmitOrder();
            }
            catch (System.Exception)
            {
                SendMessageToEventLog("Error occured during placing order. Order is not placed!");
                return;
            }
        }

        public override int GetActionCode()
        {
            return OrderAction;
        }

        public override void AntiRun(ITableItem item)
        {
            
        }

        /// <summary>
        /// Copies the parameter table into a new Hashtable, so editing the clone's table doesn't
        /// change this action's table.
        /// </summary>
        public override object Clone()
        {
            OrderAction res = new OrderAction(alert);
            res.Enabled = Enabled;
            if (hashTable != null)
            {
                Hashtable hash = new Hashtable(hashTable);
                res.hashTable = hash;
            }
            res.DisableAfterRun = DisableAfterRun;            
            
            return res;
        }

        [Browsable(false)]
        public override XmlElement XmlSettings
        {
            // Writes the required order fields only when a table exists, with the same exact-type
            // casts as Run; the stop price, confirm message, stop-loss and take-profit are written
            // only when their keys hold a value.
            get
            {
                XmlElement res = base.XmlSettings;                
                res.SetAttribute("ActionCode", GetActionCode().ToString());
                if (hashTable != null)
                {                    
                    res.SetAttribute("Account", (string)hashTable["pAcc"]);
                    res.SetAttribute("Symbol", (string)hashTable["bstrSymbol"]);
                    res.SetAttribute("Route", (string)hashTable["bstrMarket"]);
                    res.SetAttribute("Operation", ((int)hashTable["lBuySell"]).ToString());
                    res.SetAttribute("Duration", ((int)hashTable["lTif"]).ToString());
                    res.SetAttribute("OrderType", ((int)hashTable["lOrdType"]).ToString());
                    res.SetAttribute("Amount", ((double)hashTable["lVolume"]).ToString());
                    res.SetAttribute("Price", ((double)hashTable["dPrice"]).ToString());
                    res.SetAttribute("BoundOrder", (string)hashTable["bstrBoundTo"]);
                    // These four keys are optional, so a table built without them saves without
                    // the attributes, and the setter leaves them out when it loads.
                    if (hashTable["dStopPrice"] != null)
                        res.SetAttribute("StopPrice", ((double)hashTable["dStopPrice"]).ToString());
                    if (hashTable["confirmMessage"] != null)
                        res.SetAttribute("ConfirmMessage", hashTable["confirmMessage"].ToString());
                    if (hashTable["slPrice"] != null)
                        res.SetAttribute("StopLoss", ((double)hashTable["slPrice"]).ToString());                         
                    if (hashTable["tpPrice"] != null)
                        res.SetAttribute("TakeProfit", ((double)hashTable["tpPrice"]).ToString());
                }
                return res;
            }
            set
            {
                base.XmlSettings = value;
                // The presence of Symbol is taken to mean that a parameter table was saved;
                // without it the existing table is left unchanged.
                if (value.HasAttribute("Symbol"))
                {
                    // An existing table is cleared and refilled in place rather than replaced, so
                    // any code holding the same Hashtable sees the loaded values.
                    if (hashTable == null)
                        hashTable = new Hashtable();
                    else
                        hashTable.Clear();

                    hashTable["pAcc"] = value.Attributes["Account"].Value;
                    hashTable["bstrSymbol"] = value.Attributes["Symbol"].Value;
                    hashTable["bstrMarket"] = value.Attributes["Route"].Value;
                    hashTable["lBuySell"] = Int32.Parse(value.Attributes["Operation"].Value);
                    hashTable["lTif"] = Int32.Parse(value.Attributes["Duration"].Value);
                    hashTable["lOrdType"] = Int32.Parse(value.Attributes["OrderType"].Value);
                    hashTable["lVolume"] = double.Parse(value.Attributes["Amount"].Value);
                    hashTable["dPrice"] = double.Parse(value.Attributes["Price"].Value);
                    hashTable["bstrBoundTo"] = value.Attributes["BoundOrder"].Value;
                    
                    if (value.HasAttribute("StopPrice"))
                        hashTable["dStopPrice"] = double.Parse(value.Attributes["StopPrice"].Value);
                    if (value.HasAttribute("ConfirmMessage"))
                        hashTable["confirmMessage"] = value.Attributes["ConfirmMessage"].Value;
                    if (value.HasAttribute("StopLoss"))
                        hashTable["slPrice"] = double.Parse(value.Attributes["StopLoss"].Value);
                    if (value.HasAttribute("TakeProfit"))
                        hashTable["tpPrice"] = double.Parse(value.Attributes["TakeProfit"].Value);
                }
            }
        }
    }
    
    /// <summary>
    /// Cancels one order, found by its ID in the data cache, and logs the broker's reply when it
    /// comes back.
    /// </summary>
    public class CancelOrderAction : Action
    {
        private string orderId = "";

        [Category("Parameters"), DisplayName("Order ID"), TypeConverter(typeof(OrderNumberConverter))]
        public string OrderID
        {
            get { return orderId; }
            set { orderId = value; }
        }

        public CancelOrderAction(Alert alert)
            : base(alert)
        {
            name = "Cancel order";
            disableAfterRun = true;
        }

        public override int GetActionCode()
        {
            return CancelOrderAction;
        }

        /// <summary>
        /// Every failure path logs a message and returns, so the alert that fired the action never
        /// sees an exception from it.
        /// </summary>
        public override void Run(ITableItem item)
        {
            if (disableAfterRun)
                Enabled = false;

            SendMessageToEventLog("Cancel order started...");

            if (String.IsNullOrEmpty(orderId))
            {
                SendMessageToEventLog("Order ID not set!");
                return;
            }

            // A lookup that throws and a lookup that returns null are both reported as an order
            // that cannot be found.
            Order cachOrder;
            try
            {
                cachOrder = BaseApplication.App.MultiDataCache.getOrderById(orderId);
            }
            catch
            {
                SendMessageToEventLog("Cann't find order with this ID");
                return;
            }

            // The cancel request goes to the executor of the cache that owns the order, and the
            // result arrives later through receiveCancelAnswer.
            if (cachOrder == null)
            {
                SendMessageToEventLog("Cann't find order with this ID");
                return;
            }

            try
            {
                cachOrder.DataCache.OrderExecutor.CancelOrder(cachOrder.OrderNumber, cachOrder.Symbol, new OrderStreamCallback(receiveCancelAnswer));
            }
            catch
            {
                SendMessageToEventLog("Error occured during cancel order");
            }
        }

        /// <summary>
        /// Runs on the GUI thread: if it is called from another thread, it re-invokes itself
        /// through MainGUIInvoker and returns, and the second call does the logging.
        /// </summary>
        private void receiveCancelAnswer(string reply)
        {
            if (BaseApplication.App.MainGUIInvoker != null && BaseApplication.App.MainGUIInvoker.InvokeRequired)
            {
                BaseApplication.App.MainGUIInvoker.Invoke(new OrderStreamCallback(receiveCancelAnswer), new Object[] { reply });
                return;
            }

            // A null reply is ignored; a reply containing "<error code" logs the text of its error
            // tag, and any other reply is logged as a success.
            if (reply != null)
                if (reply.IndexOf("<error code") > -1)
                    SendMessageToEventLog("Cancel order: " + Utils.getTagValue(reply, "error"));
                else
                    SendMessageToEventLog("Order canceled successfully");
        }

        public override void AntiRun(ITableItem item)
        {
            
        }

        public override object Clone()
        {
            CancelOrderAction res = new CancelOrderAction(alert);
            res.Enabled = Enabled;
            res.orderId = orderId;
            res.DisableAfterRun = DisableAfterRun;            
            return res;
        }
    
        [Browsable(false)]
        public override XmlElement XmlSettings
        {
            get
            {
                XmlElement res = base.XmlSettings;                
                res.SetAttribute("ActionCode", GetActionCode().ToString());                
                res.SetAttribute("OrderID", orderId);
                return res;
            }
            set
            {
                base.XmlSettings = value;
                orderId = value.Attributes["OrderID"].Value;
            }
        }
    }

    /// <summary>
    /// Closes every position that matches a symbol and an operation, for one account or for all of
    /// them, using the settings in a parameter table.
    /// </summary>
    public class ClosePositionAction : Action
    {
        private Hashtable hashTable;
        						
        [TypeConverter(typeof(HashtableDetailConverter)), DisplayName("Order"), Editor(typeof(PropertyGridUtils.ClosePositionEditor), typeof(UITypeEditor))]
        [Category("Parameters")]
        public Hashtable ParamTable
        {
            get { return hashTable; }
            set { hashTable = value; }
        }

        /// <summary>
        /// Hidden from the property grid, so users can't change this action's run-once flag, which
        /// the constructor turns on.
        /// </summary>
        [Browsable(false)]
        public override bool DisableAfterRun
        {
            get
            {
                return base.DisableAfterRun;
            }
            set
            {
                base.DisableAfterRun = value;
            }
        }

        public ClosePositionAction(Alert alert)
            : base(alert)
        {
            name = "Close positions";
            disableAfterRun = true;
        }

        public override int GetActionCode()
        {
            return ClosePositionAction;
        }

        /// <summary>
        /// Disables itself first, logs, then stops with a message if no table was ever set.
        /// </summary>
        public override void Run(ITableItem item)
        {
            if (disableAfterRun)
                Enabled = false;

            SendMessageToEventLog("Close positions...");

            if (hashTable == null)
            {
                SendMessageToEventLog("There aren't params for closing positions. Closing is not available!");
                return;
            }

            // acc stays null when the account is "ALL", missing, or not known to the cache; null
            // is what CloseAllPositions receives in those cases.
            Account acc = null;
            if (((string)hashTable["account"]) != "ALL" && hashTable["account"] != null && 
                BaseApplication.App.MultiDataCache.DCache.GetAccountById((string)hashTable["account"]) != null)
                acc = BaseApplication.App.MultiDataCache.DCache.GetAccountById((string)hashTable["account"]);
            
            // The symbol and operation come from the table unchecked, and operation must be a
            // boxed int; each reply is passed to receiveCancelAnswer.
            BaseApplication.App.MultiDataCache.DCache.OrderExecutor.CloseAllPositions(acc, (string)hashTable["symbol"], (int)hashTable["operation"],
                new OrderStreamCallback(receiveCancelAnswer));
        }

        /// <summary>
        /// Marshals onto the GUI thread like the cancel action's handler does, then writes any
        /// non-null reply to the event log without change.
        /// </summary>
        private void receiveCancelAnswer(string reply)
        {
            if (BaseApplication.App.MainGUIInvoker != null && BaseApplication.App.MainGUIInvoker.InvokeRequired)
            {
                BaseApplication.App.MainGUIInvoker.Invoke(new OrderStreamCallback(receiveCancelAnswer), new Object[] { reply });
                return;
            }

            if (reply != null)
                SendMessageToEventLog(reply);
        }

        public override void AntiRun(ITableItem item)
        {
            
        }

        /// <summary>
        /// Copies the table into a new Hashtable, so the clone and this action never share one
        /// parameter table.
        /// </summary>
        public override object Clone()
        {
            ClosePositionAction res = new ClosePositionAction(alert);
            res.Enabled = Enabled;
            if (hashTable != null)
            {
                Hashtable hash = new Hashtable(hashTable);
                res.hashTable = hash;
            }
            res.DisableAfterRun = DisableAfterRun;
            return res;
        }

        [Browsable(false)]
        public override XmlElement XmlSettings
        {
            get
            {
                XmlElement res = base.XmlSettings;                
                res.SetAttribute("ActionCode", GetActionCode().ToString());
                if (hashTable != null)
                {
                    res.SetAttribute("Account", (string)hashTable["account"]);                    
                    res.SetAttribute("Symbol", (string)hashTable["symbol"]);                    
                    res.SetAttribute("Operation", ((int)hashTable["operation"]).ToString());
                }
                return res;
            }
            set
            {
                base.XmlSettings = value;
                // Account, Symbol and Operation are written together, so the presence of Account
                // is taken to mean all three exist and the table is refilled in place.
                if (value.HasAttribute("Account"))
                {
                    if (hashTable == null)
                        hashTable = new Hashtable();
                    else
                        hashTable.Clear();

                    hashTable["account"] = value.Attributes["Account"].Value;
                    hashTable["symbol"] = value.Attributes["Symbol"].Value;
                    hashTable["operation"] = Int32.Parse(value.Attributes["Operation"].Value);
                }
            }
        }
    }
}
