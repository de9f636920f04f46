/*
 * Hosts one swappable order-entry panel inside a dockable application panel, rebuilding it
 * whenever the template changes and carrying its symbol across the swap. The set of templates
 * offered comes from the order screen types returned by Const.getOrderScreenType, filtered by
 * option mode, and feeds both a right-click menu and the title tool strip. Symbol, account and
 * route changes reported by the inner panel are re-raised as this panel's events and pushed to
 * linked panels, either directly or through a composite parent. Saved layouts round-trip the
 * template and symbol through hidden DynProperty entries. The same source also defines a chat text
 * box that colours sender headers, a chat target record, a button that cycles through a value
 * list, and a text box that passes on only Left and Right arrow messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using com.bravoro.zendetro.cache;
using Crownwood.DotNetMagic.Docking;
using com.bravoro.zendetro.util;
using System.Drawing;
namespace com.bravoro.zendetro.controls.panels
{    
    /// <summary>
    /// Wraps an OrderEntryBase child that can be replaced at run time. When a composite parent is
    /// given, the child is handed to that parent's bottom area instead of being added to this
    /// panel's own controls.
    /// </summary>
    public class OETemplatesBasisPanel : ApplicationPanelNew
    {
        /// <summary>
        /// Application whose MultiDataCache and Settings are passed to every inner order-entry
        /// panel built by SetTemplate.
        /// </summary>
        private BaseApplication ibApp;

        /// <summary>
        /// Current inner panel; it is replaced, not mutated, on each template switch, and stays
        /// null if no allowed template was ever applied.
        /// </summary>
        public OrderEntryBase oePanel;

        /// <summary>
        /// Optional parent; when set, SetTemplate and the symbol handler cast it to
        /// LinkingCompositPanel, so any other type here would throw on those paths.
        /// </summary>
        ApplicationPanelNew ibBaseCompositPanel;
        /// <summary>
        /// Re-entrancy guard for OnResize: changing orientation or minimum height on the inner
        /// panel can resize this panel and call OnResize again while it is still running.
        /// </summary>
        bool ibIsAutoSizing = false;
        bool ibIsResizeing = false;
        /// <summary>
        /// In option mode only OptionsPlus and Default templates are offered, and Default panels
        /// are switched into options mode.
        /// </summary>
        bool ibIsOptionMode;

        /// <summary>
        /// Menu listing the allowed templates; it is attached to both this panel and the inner
        /// panel so a right-click anywhere offers a template switch.
        /// </summary>
        private ContextMenuStrip contextMenu = new ContextMenuStrip();
        private bool mAllowChangingPanel = true;

        /// <summary>
        /// Turning this off detaches the template menu from the inner panel, so the user can no
        /// longer switch templates from it; SetTemplate reads the same flag when wiring each new
        /// panel.
        /// </summary>
        public bool AllowChangingPanel
        {
            get
            {
                return mAllowChangingPanel;
            }
            set
            {
                mAllowChangingPanel = value;
                if (value)
                {
                    if (oePanel != null)
                    {
                        oePanel.ContextMenuStrip = contextMenu;
                    }
                }
                else
                {
                    if (oePanel != null)
                    {
                        oePanel.ContextMenuStrip = null;
                    }
                }
            }
        }
        /// <summary>
        /// Templates the user may pick; filled by updateAllowedTemplates and, if that leaves it
        /// empty, given one fallback entry in the constructor.
        /// </summary>
        public List<OrderEntryTemplatesID> AllowedTemplates = new List<OrderEntryTemplatesID>();

        /// <summary>
        /// Reads the template ID from the live inner panel, or None while no panel exists;
        /// contextMenu_Opening and the saved Template property both rely on it.
        /// </summary>
        public OrderEntryTemplatesID CurrentTemplate
        {
            get
            {
                if (oePanel != null)
                {
                    return oePanel.OrderEntryTemplateID;
                }
                else
                {
                    return OrderEntryTemplatesID.None;
                }
            }
        }

        /// <summary>
        /// Instrument last found by changeSymbol; mouseMoved drags it, so it may be null when the
        /// last symbol had no match in the cache.
        /// </summary>
        private IInstrument mInstrument;
        /// <summary>
        /// Backing delegates for the custom event accessors further down, so the change handlers
        /// can invoke them directly.
        /// </summary>
        AccountChangeDelegate AccountChangeChanged;
        AccountChangeDelegate SymbolChangeChanged;
        AccountChangeDelegate RouteChangeChanged;
        AccountChangeDelegate DynPropertyAccountChangeChanged;
        AccountChangeDelegate DynPropertyRouteChangeChanged;

        /// <summary>
        /// Builds the template list and menu before choosing the first panel, because SetTemplate
        /// refuses any ID not already in AllowedTemplates.
        /// </summary>
        public OETemplatesBasisPanel(BaseApplication app, ApplicationPanelNew baseCompositPanel, bool optionMode, OrderEntryTemplatesID template)
            : base(app)
        {
            ibIsOptionMode = optionMode;
            this.ibBaseCompositPanel = baseCompositPanel;
            this.ibApp = app;
            this.ContextMenuStrip = this.contextMenu;

            this.VisName = Resources.getResource("Order Entry");
            this.Icon = Resources.getIcon("resources.panels.icons.neworder.ico");

            this.contextMenu.ItemClicked += new ToolStripItemClickedEventHandler(contextMenu_ItemClicked);
            this.contextMenu.Opening += new System.ComponentModel.CancelEventHandler(contextMenu_Opening);

            // The menu is built from the configured list only, so a fallback entry added below
            // does not appear in it.
            updateAllowedTemplates();
            updateContextMenu();

            // An empty list happens for screen types 1 or 3, or when the option-mode filter
            // removes every entry; e.g. type 0 in option mode yields OldStyle, which the filter
            // drops.
            if (AllowedTemplates.Count == 0)
            {
                if (template == OrderEntryTemplatesID.None)
                {
                    AllowedTemplates.Add(optionMode ? OrderEntryTemplatesID.OptionsPlus : OrderEntryTemplatesID.Standard);
                }
                else
                {
                    AllowedTemplates.Add(template);
                }
            }

            // An explicit template wins; otherwise Standard is preferred when allowed, else the
            // first allowed entry. If the explicit template is not allowed, SetTemplate ignores it
            // and oePanel stays null.
            if (!optionMode)
            {
                if (template != OrderEntryTemplatesID.None)
                {
                    this.SetTemplate(template);
                }
                else
                {
                    this.SetTemplate(AllowedTemplates.Contains(OrderEntryTemplatesID.Standard) ? OrderEntryTemplatesID.Standard : AllowedTemplates[0]);
                }
            }
            else
            {
                if (template != OrderEntryTemplatesID.None)
                {
                    this.SetTemplate(template);
                }
                else
                {
                    this.SetTemplate(OrderEntryTemplatesID.OptionsPlus);
                }
                // Option mode also forces options mode on a Default panel; SetTemplate already
                // does this, so this repeats it for the panel just built.
                if (oePanel is DefaultOrderEntryPanel)
                {
                    ((DefaultOrderEntryPanel)oePanel).OptionsMode = true;
                }
            }
        }

        public override void populate(BaseDataCache dataCache)
        {
            base.populate(dataCache);
        }

        /// <summary>
        /// Replaces the inner panel with a new one of the requested type. Level2 is accepted even
        /// when not in AllowedTemplates; every other ID must be allowed or the call does nothing.
        /// </summary>
        public void SetTemplate(OrderEntryTemplatesID name)
        {
            if (!(AllowedTemplates.Contains(name) || name == OrderEntryTemplatesID.Level2))
                return;

            // The symbol is read from the old panel before it is replaced so the new panel can
            // open on the same instrument.
            string symb = oePanel == null ? null : oePanel.Symbol;
            OrderEntryBase oldPanel = oePanel;


            if (name == OrderEntryTemplatesID.Standard)
            {
                oePanel = new StandartOrderEntryPanel(ibApp.MultiDataCache, ibApp.Settings);
            }
            else if (name == OrderEntryTemplatesID.Default)
            {
                oePanel = new DefaultOrderEntryPanel(ibApp.MultiDataCache, ibApp.Settings);
                // Inside a composite parent the Default panel sits in a wide bottom strip, so it
                // starts horizontal and sizes itself.
                if (ibBaseCompositPanel != null)
                {
                    ((DefaultOrderEntryPanel)oePanel).PanelOrientation = Orientation.Horizontal;
                    ((DefaultOrderEntryPanel)oePanel).Autosizing();
                }

                if (ibIsOptionMode)
                {
                    ((DefaultOrderEntryPanel)oePanel).OptionsMode = true;
                }
            }
            else if (name == OrderEntryTemplatesID.TTO)
            {
                oePanel = new TTOOrderEntryPanel(ibApp.MultiDataCache, ibApp.Settings);
            }
            else if (name == OrderEntryTemplatesID.PriceVSSpeed)
            {
                oePanel = new PriceVSSpeedOEPanel(ibApp.MultiDataCache, ibApp.Settings);
            }
            else if (name == OrderEntryTemplatesID.Plus)
            {
                oePanel = new PlusOrderEntryPanel(ibApp.MultiDataCache, ibApp.Settings);
            }
            else if (name == OrderEntryTemplatesID.Compact)
            {
                oePanel = new CompactOrderEntryPanel(ibApp.MultiDataCache, ibApp.Settings);
            }
            else if (name == OrderEntryTemplatesID.Options)
            {
                oePanel = new OptionOrderEntryPanel(ibApp.MultiDataCache, ibApp.Settings);
            }
            else if (name == OrderEntryTemplatesID.OptionsPlus)
            {
                oePanel = new OptionPlusOrderEntryPanel(ibApp.MultiDataCache, ibApp.Settings);
            }
            else if (name == OrderEntryTemplatesID.OldStyle)
            {
                oePanel = new OldStyleOrderEntryPanel(ibApp.MultiDataCache, ibApp.Settings);
            }
            else if (name == OrderEntryTemplatesID.Level2)
            {
                oePanel = new Level2OrderEntryPanel(ibApp.MultiDataCache, ibApp.Settings);
            }
            else
            {
                oePanel = new ExtendedOrderEntryPanel(ibApp.MultiDataCache, ibApp.Settings);
            }

            // Mirrors AllowChangingPanel onto the new panel, since a freshly built panel has no
            // menu of its own.
            if (mAllowChangingPanel)
            {
                oePanel.ContextMenuStrip = contextMenu;
            }
            else
            {
                oePanel.ContextMenuStrip = null;
            }
            oePanel.Dock = DockStyle.Fill;
            // Subscribing here routes the new panel's size and parameter changes into this panel's
            // handlers and events.
            oePanel.HeightChanged += new OrderEntryBase.OEHeigthChanged(orderEntryPanel_HeightChanged);
            oePanel.AccountChanged += new OEParamChangedHandle(orderEntryPanel_AccountChanged);
            oePanel.RouteChanged += new OEParamChangedHandle(orderEntryPanel_RouteChanged);
            oePanel.SymbolChanged += new OEParamChangedHandle(orderEntryPanel_SymbolChanged);


            // Drops onto the inner panel are accepted and handled by the drag handlers below,
            // which feed list1_DropOperation.
            oePanel.AllowDrop = true;
            oePanel.DragEnter += new DragEventHandler(orderEntryPanel_DragEnter);
            oePanel.DragDrop += new DragEventHandler(orderEntryPanel_DragDrop);
            oePanel.MouseMove += new MouseEventHandler(mouseMoved);
            oePanel.IWantClose += new System.Threading.ThreadStart(oePanel_IWantClose);

            // Applies the panel's preferred size before it is populated and shown, through the
            // same path used when its height later changes.
            orderEntryPanel_HeightChanged(oePanel.GetDefaultHeight());

            // Populate runs before SetSymbol so the restored symbol is applied to a filled panel.
            oePanel.Populate();
            if (symb != null)
            {
                oePanel.SetSymbol(symb);
            }
            // A composite parent takes the panel into its bottom area; otherwise the old child is
            // removed and the new one added and brought to front so its Fill docking takes the
            // client area.
            if (ibBaseCompositPanel != null)
            {
                ((LinkingCompositPanel)ibBaseCompositPanel).AddBottomPanel(oePanel);
            }
            else
            {
                if (oldPanel != null)
                {
                    this.Controls.Remove(oldPanel);
                }

                this.Controls.Add(oePanel);
                oePanel.BringToFront();
            }

            // Runs the resize logic once so a new Default panel gets an orientation matching the
            // current dock state and size.
            if (oePanel is DefaultOrderEntryPanel)
            {
                OnResize(new EventArgs());
            }

            // The old panel is destroyed only after the new one is in place, so the host never
            // sits empty.
            if (oldPanel != null)
            {
                oldPanel.Destroy();
            }
        }

        /// <summary>
        /// Lets the inner panel ask for the whole host panel to close.
        /// </summary>
        private void oePanel_IWantClose()
        {
            ClosePanel();            
        }

        /// <summary>
        /// Adds a 30-pixel bottom strip with a Cancel button and a hint label, then lets the inner
        /// panel switch to dialog mode if it supports it.
        /// </summary>
        public void ActivateDialogMode()
        {
            Panel p = new Panel();
            p.Dock = DockStyle.Bottom;
            p.Height = 30; 
            this.Controls.Add(p);
            Button b = new Button();
            b.Text = Resources.getResource("Cancel");
            b.Anchor = AnchorStyles.Right;
            b.Height = 24;
            b.Width = 120;
            b.Top = 2;
            // Anchoring to the right keeps the button's distance from the strip's right edge when
            // the strip is resized.
            b.Left = p.Width-125;

            Label l = new Label();
            l.Text = Resources.getResource("orderentry.clickbuyorsell");
            // Anchored left and right, the label stretches with the strip and keeps the space
            // beside the button.
            l.Anchor = AnchorStyles.Left | AnchorStyles.Right;            
            l.Left = 2;
            l.Top = 2;
            l.Width = p.Width-130;
            l.ForeColor = Color.DimGray;
            l.TextAlign = ContentAlignment.MiddleCenter;
            l.Height = 27;
            p.Controls.Add(b);
            p.Controls.Add(l);

            // When the host form is shown modally, clicking a button with a DialogResult closes
            // that form with Cancel.
            b.DialogResult = DialogResult.Cancel;

            if (oePanel is IDialogModeForOrderEntryPanel)
            {
                ((IDialogModeForOrderEntryPanel)oePanel).ActivateDialogMode();
            }
        }

        /// <summary>
        /// Returns display names for the configured template list, or null when the first code is
        /// one of the special values 0 to 3. Codes without a name in OrderEntryTemplateIDToString,
        /// such as Level2, give null entries.
        /// </summary>
        public static string[] GetAllowedOEScinNames()
        {
            string[] res = null;

            int[] oeScreenTypes = Const.getOrderScreenType();
            if (oeScreenTypes[0] == 0 ||
                oeScreenTypes[0] == 1 ||
                oeScreenTypes[0] == 3 ||
                oeScreenTypes[0] == 2)
            {
                return null;
            }

            res = new string[oeScreenTypes.Length];
            for (int i = 0; i < oeScreenTypes.Length; i++)
            {
                res[i] = OrderEntryTemplateIDToString((OrderEntryTemplatesID)oeScreenTypes[i]);
            }
            return res;
        }

        /// <summary>
        /// Rebuilds AllowedTemplates from configuration. The first code selects a mode: 1 or 3
        /// leave the list empty, 2 expands to a fixed set of eight templates, 0 means OldStyle
        /// only, and any other value means the array itself lists the templates.
        /// </summary>
        private void updateAllowedTemplates()
        {
            AllowedTemplates.Clear();

            int[] oeScreenTypes = Const.getOrderScreenType();
            if (oeScreenTypes[0] == 1 || oeScreenTypes[0] == 3)
            {
                return;
            }

            if (oeScreenTypes[0] == 2)
            {
                oeScreenTypes = new int[] { (int)OrderEntryTemplatesID.Compact, (int)OrderEntryTemplatesID.Default, 
                    (int)OrderEntryTemplatesID.Extended, (int)OrderEntryTemplatesID.OptionsPlus, 
                    (int)OrderEntryTemplatesID.Plus, (int)OrderEntryTemplatesID.PriceVSSpeed,
                    (int)OrderEntryTemplatesID.Standard, (int)OrderEntryTemplatesID.TTO};
            }
            else if (oeScreenTypes[0] == 0)
            {
                oeScreenTypes = new int[] { (int)OrderEntryTemplatesID.OldStyle };
            }

            // Option mode keeps only OptionsPlus and Default; otherwise everything except
            // OptionsPlus is kept. With code 2 this gives Default and OptionsPlus in option mode,
            // or the seven others in order otherwise.
            for (int i = 0; i < oeScreenTypes.Length; i++)
            {
                if (ibIsOptionMode)
                {
                    if (oeScreenTypes[i] == (int)OrderEntryTemplatesID.OptionsPlus ||
                        oeScreenTypes[i] == (int)OrderEntryTemplatesID.Default)                    
                    {
                        AllowedTemplates.Add((OrderEntryTemplatesID)oeScreenTypes[i]);
                    }
                }
                else
                {
                    if (oeScreenTypes[i] != (int)OrderEntryTemplatesID.OptionsPlus)
                    {
                        AllowedTemplates.Add((OrderEntryTemplatesID)oeScreenTypes[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Forwards the lots display setting to the inner panel after the base class applies it.
        /// </summary>
        public override void UpdateSettings(bool showLots)
        {
            base.UpdateSettings(showLots);
            if (oePanel != null)
            {
                oePanel.UpdateLots(showLots);
            }
        }
        /// <summary>
        /// Re-initialising re-applies settings with lots shown.
        /// </summary>
        public override void ReInitialize()
        {
            UpdateSettings(true);
        }
        /// <summary>
        /// Nothing is populated when cache loading is off; otherwise the inner panel fills before
        /// the base class.
        /// </summary>
        public override void populate()
        {
            if (!Utils.LoadCache)
            {
                return;
            }
            if (oePanel != null)
            {
                oePanel.Populate();
            }
            base.populate();
        }

        /// <summary>
        /// Looks up the trimmed symbol; on a match the title becomes the company name plus a comma
        /// before the order entry caption, or the caption alone if the company name is empty. Base
        /// linking only happens for a non-empty symbol.
        /// </summary>
        public override void changeSymbol(string newName, bool notifyLinkingPanels)
        {
            newName = newName.Trim();
            mInstrument = BaseApplication.App.MultiDataCache.getInstrumentByName(newName);
            if (mInstrument != null)
            {
                string companyName = "";
                if (mInstrument.getCompanyName().Length > 0)
                {
                    companyName = mInstrument.getCompanyName()+", ";
                }
                VisName = companyName + Resources.getResource("panel.neworder");
                // Assumes oePanel exists; the inner panel is only told the symbol when the
                // instrument lookup succeeds.
                oePanel.SetSymbol(newName);
            }
            if (newName.Length > 0)
            {
                base.changeSymbol(newName, notifyLinkingPanels);
            }
        }

        /// <summary>
        /// The inner panel gets the account before linked panels are notified by the base class.
        /// </summary>
        public override void changeAccount(string newName, bool notifyLinkingPanels)
        {
            oePanel.SetAccount(newName);
            base.changeAccount(newName, notifyLinkingPanels);
        }

        /// <summary>
        /// Fixed identifier string rather than a display name.
        /// </summary>
        public override string ToString()
        {            
            return "NAME_ORDERCOMPOSIT_PANEL";
        }

        /// <summary>
        /// Empty string, not null, when no inner panel exists, so callers can test with
        /// IsNullOrEmpty.
        /// </summary>
        public override string getSymbol()
        {
            if (oePanel != null)
            {
                return oePanel.Symbol;
            }
            return "";
        }
        //properties
        public override System.Collections.ArrayList Properties
        {
            // Builds the saved layout: base properties, or a fresh list if the base getter throws,
            // then the hidden Template and Symbol entries, then the inner panel's own properties.
            get
            {
                ArrayList list = null;
                try
                {
                    list = base.Properties;
                }catch(Exception){ list = new ArrayList(); }
                
                if (list != null)
                {                
                    // The template is stored as its integer value; callBack casts it back to the
                    // enum.
                    list.Add(new DynProperty("Template", (int)CurrentTemplate, 0, "hidden"));
                }
                if (list != null && !String.IsNullOrEmpty(getSymbol()))
                {
                    list.Add(new DynProperty("Symbol", getSymbol(), 3, "hidden"));
                }
                // Dereferences oePanel, so saving requires an inner panel to exist.
                list.AddRange(oePanel.Properties);
                return list;
            }
            set
            {
                base.Properties = value;
            }
        }

        /// <summary>
        /// Restores a saved layout in dependency order: template first so the right panel exists,
        /// then symbol without notifying linked panels, then the inner panel's own properties, then
        /// the base, whose exceptions are swallowed.
        /// </summary>
        public override void callBack(System.Collections.ArrayList properties)
        {
            DynProperty templProp = DynProperty.getPropertyByName(properties, "Template");
            if (templProp != null)
            {
                OrderEntryTemplatesID template = (OrderEntryTemplatesID)(int)templProp.Value;
                // A saved template that is no longer allowed is ignored by SetTemplate, leaving
                // the current panel in place.
                SetTemplate(template);
            }

            templProp = DynProperty.getPropertyByName(properties, "Symbol");
            if (templProp != null)
            {
                string newName = (string)templProp.Value;
                changeSymbol(newName, false);
            }

            if (oePanel != null)
            {
                oePanel.callBack(properties);
            }
            try
            {
                base.callBack(properties);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Inside a composite parent, drops are handed to the shared TradePanel with the parent as
        /// target, so the whole composite reacts; a standalone panel uses the base handling.
        /// </summary>
        protected override void list1_DropOperation(Object[] droppedItems)
        {
            if (ibBaseCompositPanel != null)
            {
                if (TradePanel.TradePanelInstance != null)
                {
                    TradePanel.TradePanelInstance.ProcessPanelDropOperaion(ibBaseCompositPanel, droppedItems);
                }
            }
            else
            {
                base.list1_DropOperation(droppedItems);
            }
        }

        /// <summary>
        /// Accepts three payloads in priority order: a string, an object array, or a tree node
        /// whose Tag is turned into a string, where a null Tag becomes an empty string through
        /// concatenation.
        /// </summary>
        void orderEntryPanel_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(String)))
            {
                Object ps = e.Data.GetData(typeof(String));
                if (ps != null)
                {                    
                    list1_DropOperation(new object[] { ps});                    
                }
            }
            else if (e.Data.GetDataPresent(typeof(Object[])))
            {
                Object[] ps = (Object[])e.Data.GetData(typeof(Object[]));
                if (ps != null)
                {
                    list1_DropOperation(ps);
                }
            }
            else if (e.Data.GetDataPresent(typeof(Crownwood.DotNetMagic.Controls.Node)))
            {
                Crownwood.DotNetMagic.Controls.Node ps = (Crownwood.DotNetMagic.Controls.Node)e.Data.GetData(typeof(Crownwood.DotNetMagic.Controls.Node));
                if (ps != null)
                {
                    list1_DropOperation(new object[] { ps.Tag + "" });                    
                }
            }
        }

        /// <summary>
        /// Drag-enter processing is delegated to the shared TradePanel with this panel as target;
        /// with no TradePanel instance nothing is done here.
        /// </summary>
        void orderEntryPanel_DragEnter(object sender, DragEventArgs e)
        {
            if (TradePanel.TradePanelInstance != null)
            {
                TradePanel.TradePanelInstance.ProcessPanelDragEnter(this, e);
            }
        }
        /// <summary>
        /// Tears down the base panel first, then the current inner panel.
        /// </summary>
        public override void destroy()
        {
            base.destroy();
            if (oePanel != null)
            {
                oePanel.Destroy();
            }
        }

        /// <summary>
        /// Maps IDs to menu and property names; OldStyle is shown as Default FX. IDs not listed,
        /// such as Level2, map to null.
        /// </summary>
        public static string OrderEntryTemplateIDToString(OrderEntryTemplatesID id)
        {
            switch (id)
            {
                case OrderEntryTemplatesID.None: return "None";
                case OrderEntryTemplatesID.Compact: return "Compact";
                case OrderEntryTemplatesID.Default: return "Default";
                case OrderEntryTemplatesID.Extended: return "Extended";
                case OrderEntryTemplatesID.Options: return "Options";
                case OrderEntryTemplatesID.OptionsPlus: return "OptionsPlus";
                case OrderEntryTemplatesID.Plus: return "Plus";
                case OrderEntryTemplatesID.PriceVSSpeed: return "Price vs Speed";
                case OrderEntryTemplatesID.Standard: return "Standard";
                case OrderEntryTemplatesID.TTO: return "TTO";
                case OrderEntryTemplatesID.OldStyle: return "Default FX";
            }
            return null;
        }
        /// <summary>
        /// Inverse of OrderEntryTemplateIDToString using exact, case-sensitive matches; any other
        /// string, including null, gives None.
        /// </summary>
        public static OrderEntryTemplatesID StringToOrderEntryTemplateID(string id)
        {
            switch (id)
            {
                case "None": return OrderEntryTemplatesID.None;
                case "Compact": return OrderEntryTemplatesID.Compact;
                case "Default": return OrderEntryTemplatesID.Default;
                case "Extended": return OrderEntryTemplatesID.Extended;
                case "Options": return OrderEntryTemplatesID.Options;
                case "OptionsPlus": return OrderEntryTemplatesID.OptionsPlus;
                case "Plus": return OrderEntryTemplatesID.Plus;
                case "Price vs Speed": return OrderEntryTemplatesID.PriceVSSpeed;
                case "Standard": return OrderEntryTemplatesID.Standard;
                case "TTO": return OrderEntryTemplatesID.TTO;
                case "Default FX": return OrderEntryTemplatesID.OldStyle;
            }
            return OrderEntryTemplatesID.None;
        }

        /// <summary>
        /// Each menu item keeps its template ID in Tag, which the click and opening handlers read
        /// back.
        /// </summary>
        private void updateContextMenu()
        {
            contextMenu.Items.Clear();
            for (int i = 0; i < AllowedTemplates.Count; i++)
            {
                ToolStripMenuItem item = new ToolStripMenuItem(OrderEntryTemplateIDToString(AllowedTemplates[i]));
                item.Tag = AllowedTemplates[i];
                contextMenu.Items.Add(item);
            }
        }

        /// <summary>
        /// Switching goes through SetTemplate, so the guard against disallowed templates still
        /// applies.
        /// </summary>
        void contextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            SetTemplate((OrderEntryTemplatesID)e.ClickedItem.Tag);
        }

        /// <summary>
        /// Re-checks the items every time the menu opens so the tick always follows
        /// CurrentTemplate, including after switches made through callBack.
        /// </summary>
        void contextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            for (int i = 0; i < contextMenu.Items.Count; i++)
            {
                if (CurrentTemplate == (OrderEntryTemplatesID)contextMenu.Items[i].Tag)
                {
                    ((ToolStripMenuItem)contextMenu.Items[i]).Checked = true;
                }
                else
                {
                    ((ToolStripMenuItem)contextMenu.Items[i]).Checked = false;
                }
            }
        }

        /// <summary>
        /// Applies the inner panel's preferred size only while the panel is not docking-manager
        /// content. A composite parent resizes its bottom panel instead; a standalone panel adds 15
        /// pixels to the height, so 200 becomes 215, and ignores zero or negative sizes.
        /// </summary>
        void orderEntryPanel_HeightChanged(Size newSize)
        {
            if (DockMgrContent == null)
            {                
                if (ibBaseCompositPanel != null && ibBaseCompositPanel is LinkingCompositPanel)
                {
                    ((LinkingCompositPanel)ibBaseCompositPanel).BottomPanel.SetHeight(newSize.Height);
                }
                else
                {
                    if (newSize.Height > 0)
                    {
                        this.Height = newSize.Height + 15;
                    }
                    if (newSize.Width > 0)
                    {
                        this.Width = newSize.Width;
                    }
                }
            }
        }

        /// <summary>
        /// Only a Default inner panel is reshaped. Docked top or bottom, it turns horizontal when
        /// the width exceeds the height by more than 110: 500x300 gives horizontal (500 &gt; 410),
        /// 400x300 gives vertical. In any other dock state it is forced vertical.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (!ibIsAutoSizing)
            {
                if (oePanel is DefaultOrderEntryPanel)
                {
                    ibIsAutoSizing = true;

                    if (this.dockState == State.DockBottom || this.dockState == State.DockTop)
                    {
                        if (Width > Height + 110)
                        {
                            ((DefaultOrderEntryPanel)oePanel).PanelOrientation = Orientation.Horizontal;
                        }
                        else
                        {
                            ((DefaultOrderEntryPanel)oePanel).PanelOrientation = Orientation.Vertical;
                        }
                    }
                    else if (((DefaultOrderEntryPanel)oePanel).PanelOrientation != Orientation.Vertical)
                    {
                        ((DefaultOrderEntryPanel)oePanel).PanelOrientation = Orientation.Vertical;
                    }

                    // Minimum height is recalculated after the orientation is settled, because the
                    // layout changed.
                    if (oePanel is DefaultOrderEntryPanel)
                    {
                        ((DefaultOrderEntryPanel)oePanel).RecalcMinHeight();
                    }

                    ibIsAutoSizing = false;
                }
            }
        }

        /// <summary>
        /// The resizing flag is raised only when a Default panel is hosted.
        /// </summary>
        protected override void OnResizeBegin(EventArgs e)
        {
            if (oePanel is DefaultOrderEntryPanel)
            {
                ibIsResizeing = true;
            }
            base.OnResizeBegin(e);
        }

        /// <summary>
        /// Always clears the flag, whatever panel type is hosted.
        /// </summary>
        protected override void OnResizeEnd(EventArgs e)
        {
            //resizing finished
            ibIsResizeing = false;

            base.OnResizeEnd(e);
        }

        /// <summary>
        /// Empty symbols are ignored. Otherwise this panel's SymbolChanged event is raised, then
        /// the symbol is spread to linked panels via the composite parent or the base class.
        /// </summary>
        void orderEntryPanel_SymbolChanged(string newVal)
        {
            if (String.IsNullOrEmpty(newVal))
            {
                return;
            }

            if (SymbolChangeChanged != null)
            {
                SymbolChangeChanged(newVal);
            }

            if (ibBaseCompositPanel != null)
            {
                //call changeSymbol for compositPanel
                ((LinkingCompositPanel)ibBaseCompositPanel).changeSymbol(newVal, true);
            }
            else
            {
                // Calls the base method rather than this override, so the symbol is not pushed
                // back into the inner panel that just reported it.
                base.changeSymbol(newVal, true);
            }
        }
        /// <summary>
        /// Route changes are only re-raised as this panel's RouteChanged event; no linking is done.
        /// </summary>
        void orderEntryPanel_RouteChanged(string newVal)
        {
            if (RouteChangeChanged != null)
            {
                RouteChangeChanged(newVal);
            }
        }

        /// <summary>
        /// Re-raises the account and links it through the base class, again skipping this override
        /// so SetAccount is not re-applied to the inner panel.
        /// </summary>
        void orderEntryPanel_AccountChanged(string newVal)
        {
            if (AccountChangeChanged != null)
            {
                AccountChangeChanged(newVal);
            }
            base.changeAccount(newVal, true);
        }


        /// <summary>
        /// Holding the left button while moving over the inner panel starts a copy drag of the
        /// current instrument, wrapped in an object array, the format the drop handler also
        /// accepts.
        /// </summary>
        private void mouseMoved(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Object[] objs = new Object[] { mInstrument };
                this.oePanel.DoDragDrop(objs, DragDropEffects.Copy);
            }
        }

        /// <summary>
        /// Custom accessors store handlers in the private delegate fields so the change handlers
        /// above can invoke them.
        /// </summary>
        public event AccountChangeDelegate AccountChanged
        {
            add
            {
                AccountChangeChanged += value;
            }
            remove
            {
                AccountChangeChanged -= value;
            }
        }

        public event AccountChangeDelegate SymbolChanged
        {
            add
            {
                SymbolChangeChanged += value;
            }
            remove
            {
                SymbolChangeChanged -= value;
            }
        }

        public event AccountChangeDelegate RouteChanged
        {
            add
            {
                RouteChangeChanged += value;
            }
            remove
            {
                RouteChangeChanged -= value;
            }
        }

        /// <summary>
        /// Stored in fields separate from AccountChanged, so handlers added here do not receive
        /// calls made through AccountChangeChanged.
        /// </summary>
        public event AccountChangeDelegate OnAccountChanged
        {
            add
            {
                DynPropertyAccountChangeChanged += value;
            }
            remove
            {
                DynPropertyAccountChangeChanged -= value;
            }
        }

        public event AccountChangeDelegate OnRouteChanged
        {
            add
            {
                DynPropertyRouteChangeChanged += value;
            }
            remove
            {
                DynPropertyRouteChangeChanged -= value;
            }
        }

        /// <summary>
        /// Option and option-plus panels receive the limit price, price, expiry date parts and
        /// put/call flag; any other panel only gets the limit price.
        /// </summary>
        public void SetOptionPriceSymbol(string symbol, float limitPrice, float price, int year, int month, int day, int putCall, string prefMMID, double amount)
        {
            if (oePanel is OptionOrderEntryPanel)
            {
                ((OptionOrderEntryPanel)oePanel).SetOptionSymbol(limitPrice, price, year, month, day, putCall);
            }
            else if (oePanel is OptionPlusOrderEntryPanel)
            {
                ((OptionPlusOrderEntryPanel)oePanel).SetOptionSymbol(limitPrice, price, year, month, day, putCall);                
            }
            else
            {
                oePanel.SetLimitPrice(limitPrice);
            }
        }

        /// <summary>
        /// Forwards an order parameter table to the inner panel; ignored when no panel exists.
        /// </summary>
        public void SetParams(Hashtable orderParams)
        {
            if (oePanel != null)
            {
                oePanel.SetParams(orderParams);
            }
        }

        /// <summary>
        /// Adjusts a Default inner panel to its docking: undocked it shows its change button and
        /// autosizes; docked top or bottom it goes horizontal, left or right vertical, and in both
        /// cases hides the button and fills the host.
        /// </summary>
        public override Crownwood.DotNetMagic.Docking.Content DockMgrContent
        {
            get
            {
                return base.DockMgrContent;
            }
            set
            {
                base.DockMgrContent = value;
                if (oePanel is DefaultOrderEntryPanel)
                {
                    if (value == null)
                    {
                        ((DefaultOrderEntryPanel)oePanel).ShowChangeButton = true;
                        ((DefaultOrderEntryPanel)oePanel).Autosizing();
                    }
                    else
                    {
                        if (dockState == State.DockBottom || dockState == State.DockTop)
                        {
                            ((DefaultOrderEntryPanel)oePanel).PanelOrientation = Orientation.Horizontal;
                            // In WinForms a Size of 0 by 0 removes the minimum and maximum limits,
                            // so the docking manager can size the panel freely.
                            MinimumSize = new Size(0, 0);
                            MaximumSize = new Size(0, 0);

                            ((DefaultOrderEntryPanel)oePanel).ShowChangeButton = false;
                            oePanel.Dock = DockStyle.Fill;
                        }
                        else if (dockState == State.DockLeft || dockState == State.DockRight)
                        {
                            ((DefaultOrderEntryPanel)oePanel).PanelOrientation = Orientation.Vertical;
                            MinimumSize = new Size(0, 0);
                            MaximumSize = new Size(0, 0);

                            ((DefaultOrderEntryPanel)oePanel).ShowChangeButton = false;
                            oePanel.Dock = DockStyle.Fill;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Always returns Default.
        /// </summary>
        public static OrderEntryTemplatesID GetTemplateByDefault()
        {
            return OrderEntryTemplatesID.Default;
        }
        /// <summary>
        /// Offers the allowed templates to the title tool strip when one exists.
        /// </summary>
        public void FillTemplates()
        {
            if (titleToolStrip != null)
            {
                titleToolStrip.TemplateMode(AllowedTemplates.ToArray());
            }
        }

        /// <summary>
        /// Signature shared by all five change delegates; the argument is the new account, symbol
        /// or route string.
        /// </summary>
        public delegate void AccountChangeDelegate(string newAccount);

    }
}
namespace com.bravoro.zendetro.gui.element
{
    /// <summary>
    /// Rich text chat log whose header colour depends on whether a line was sent by the local user.
    /// </summary>
    [Serializable]
    public class WrapTextArea : RichTextBox
    {
        private System.Drawing.Color thisUser = System.Drawing.Color.Blue;
        private System.Drawing.Color otherUser = System.Drawing.Color.Red;

        public WrapTextArea()
        {
            WordWrap = true;
            this.BulletIndent = 3;
        }
        public System.Drawing.Color thisUserColor
        {
            get
            {
                return thisUser;
            }
            set
            {
                thisUser = value;
            }
        }
        public System.Drawing.Color otherUserColor
        {
            get
            {
                return otherUser;
            }
            set
            {
                otherUser = value;
            }
        }

        /// <summary>
        /// Places the caret at the end so writes through SelectedText append there. The header
        /// "from (time): " uses the local-user colour when from equals thisLogin exactly, and the
        /// other-user colour otherwise; the message follows in ForeColor and ends with CRLF.
        /// </summary>
        public void append(string from, string time, string text, string thisLogin)
        {
            SelectionStart = Text.Length;
            ScrollToCaret();

            if (from == thisLogin)
            {
                SelectionColor = thisUserColor;
            }
            else
            {
                SelectionColor = otherUserColor;
            }
            SelectedText = from+" ("+time + "): ";
            // Resetting the colour keeps the message body from inheriting the header colour.
            SelectionColor = ForeColor;
            SelectedText = text + "\r\n";
            ScrollToCaret();
        }
    }
}
namespace com.bravoro.zendetro.controls.element
{
    /// <summary>
    /// One conversation: either a single user, or, with user null and isBroadcast set, a broadcast
    /// channel.
    /// </summary>
    class ChatTarget
    {
        //if user == null && isBroadcast == true - we are in broadcast mode
        public User user;
        /// <summary>
        /// Created empty by both constructors, so callers can append without a null check.
        /// </summary>
        public List<MessageInfo> messages;

        public bool isSelected;
        public bool isBroadcast;
        public bool isHidden;
        public List<User> users;         

        public ChatTarget(User user)
        {
            this.user = user;
            messages = new List<MessageInfo>();
        }

        public ChatTarget(bool IsBroadCast)
        {
            this.user = null;
            messages = new List<MessageInfo>();
            this.isBroadcast = IsBroadCast;
        }
    }
}
namespace com.bravoro.zendetro.gui.element
{
    /// <summary>
    /// Button whose text cycles through a list of values on left click, with a right-click menu for
    /// picking a value directly.
    /// </summary>
    public class ButtonList : Button
    {
        private ContextMenuStrip contextMenu;
        private int index = 0;
        /// <summary>
        /// values, numbers and popupNames are parallel lists kept in step by addString and
        /// resetContent; the same index addresses one entry in all three.
        /// </summary>
        public ArrayList values = new ArrayList();
        public ArrayList numbers = new ArrayList();
        public ArrayList popupNames = new ArrayList();
        private String popupValue = "";

        public ButtonList()
        {

            this.MouseDown += new MouseEventHandler(ButtonList_MouseDown);

            // The classic ContextMenu serves only to catch the right-click; its Popup handler
            // shows the ContextMenuStrip built by setIndex.
            ContextMenu cm = new ContextMenu();
            this.ContextMenu = cm;
            cm.Popup += new EventHandler(cm_Popup);
            this.FlatStyle = FlatStyle.System;

        }

        public void resetContent()
        {
            values.Clear();
            numbers.Clear();
            popupNames.Clear();
        }

        /// <summary>
        /// Appends one entry to all three parallel lists at once, keeping their indexes aligned.
        /// </summary>
        public void addString(String val, String popupName, int num)
        {
            values.Add(val);
            numbers.Add(num);
            popupNames.Add(popupName);
        }

        /// <summary>
        /// Rebuilds the pick menu and finds the entry matching the current Text; if none matches,
        /// index stays 0 and setValue resets Text to the first value.
        /// </summary>
        public void setIndex()
        {
            index = 0;
            contextMenu = new ContextMenuStrip();
            int count = 0;
            
            ToolStripMenuItem plusContainer = null;
            for (int i = 0; i < popupNames.Count; i++)
            {
                String popup = (String)popupNames[i];
                String value = (String)values[i];
                ToolStripMenuItem item = new ToolStripMenuItem(popup);
                item.Tag = value;

                if (this.Text.Equals(value))
                {
                    index = count;
                    item.Checked = true;
                }
                item.Click += new EventHandler(cm_Click);
                // Entries whose popup name contains a plus sign go into one submenu, added after a
                // separator at the end.
                if (popup.IndexOf("+") == -1)
                {
                    contextMenu.Items.Add(item);
                }
                else
                {
                    if (plusContainer == null)
                    {
                        plusContainer = new ToolStripMenuItem("Plus (combination) orders");
                    }
                    plusContainer.DropDownItems.Add(item);
                }
                // Counts every entry, including those in the submenu, so index stays a position in
                // the parallel lists.
                count++;
            }
            if (plusContainer != null)
            {
                contextMenu.Items.Add(new ToolStripSeparator());
                contextMenu.Items.Add(plusContainer);
            }
            setValue();
        }

        

        /// <summary>
        /// Copies the entry at index into Text and popupValue; an index past the end, as with empty
        /// lists, leaves both unchanged.
        /// </summary>
        public void setValue()
        {
            if (index >= values.Count)
            {
                return;
            }            
            Text = (String)values[index];
            popupValue = (String)popupNames[index];
        }

        public String getValue()
        {
            return this.Text;
        }

        public String getPopupValue()
        {
            return popupValue;
        }

        /// <summary>
        /// Returns the number of the first entry whose value equals the current Text, or -1 when
        /// none matches.
        /// </summary>
        public int getNumber()
        {
            String val = getValue();
            int count = 0;
            foreach (String str in values)
            {
                if (str.Equals(val))
                {
                    return (int)numbers[count];
                }
                count++;
            }
            return -1;

        }

        /// <summary>
        /// Left press steps to the next value and wraps: with three values, index 2 goes to 3,
        /// which resets to 0.
        /// </summary>
        void ButtonList_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                index++;
                if (index >= values.Count)
                {
                    index = 0;
                }
                setValue();
            }
        }

        /// <summary>
        /// Sets Text from the item's Tag, rebuilds the menu so the tick moves, then raises Click so
        /// listeners see the pick.
        /// </summary>
        void cm_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            this.Text = (String)item.Tag;
            setIndex();
            OnClick(e);
        }

        /// <summary>
        /// Shows the menu at the cursor; before setIndex has run there is no menu to show.
        /// </summary>
        void cm_Popup(object sender, EventArgs e)
        {
            if (contextMenu != null)
            {
                contextMenu.Show(System.Windows.Forms.Cursor.Position);
            }
        }
    }
}
namespace com.bravoro.zendetro.controls.element
{

    /// <summary>
    /// Text box that reports every message it preprocesses as handled unless its WParam equals the
    /// Left or Right key code.
    /// </summary>
    public class BlockedTextBox : TextBox
    {
        public override bool PreProcessMessage(ref Message msg)
        {
            // Returning true marks the message as processed, so it goes no further; only Left and
            // Right reach the base handling.
            if ((Int32)msg.WParam != (Int32)Keys.Left && (Int32)msg.WParam != (Int32)Keys.Right)
                return true;

            return base.PreProcessMessage(ref msg);
        }
    }
}
