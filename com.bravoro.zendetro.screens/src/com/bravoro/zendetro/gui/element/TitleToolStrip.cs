using System;
using System.Windows.Forms;
using System.Drawing;

using System.Runtime.InteropServices;

using com.bravoro.zendetro.util;
using com.bravoro.zendetro.controls.panels;

using Crownwood.DotNetMagic.Docking;


using System.Runtime.CompilerServices;
namespace com.bravoro.zendetro.gui.element
{
    /// <summary>
    /// Keeps the owning form in currentForm. Handlers cast it to ApplicationPanelNew, ChartPanel or
    /// OETemplatesBasisPanel and forward the user's action there. The strip itself only keeps
    /// checked states, images and visibility in step with the form.
    /// </summary>
    public class TitleToolStrip : ToolStrip
    {
        /// <summary>
        /// Filled by InitializeComponent with eight images at indices 0 to 7. The link menu items
        /// and linkButton index into it, so it must exist before InitializeItems runs.
        /// </summary>
        public ImageList imageList2;
        private System.ComponentModel.IContainer components;
        private Form currentForm;
        private ToolStripLabel iconLabel;
        private ToolStripLabel captionLabel;
        private ToolStripButton minimizeButton;
        private ToolStripButton maximizeButton;
        private ToolStripButton closeButton;
        private ToolStripDropDownButton linkButton;
        private ToolStripSeparator linkSeparator;
        private ToolStripButton spareButton;
        private ToolStripSeparator chartSeparator;
        private ToolStripButton chartButton;
        private ToolStripSeparator listSeparator;
        private ToolStripButton listButton;
        private ToolStripSeparator boardSeparator;
        private ToolStripButton boardButton;
        private ToolStripSeparator listSeparator2;
        private ToolStripButton detailButton;
        private ToolStripSeparator detailSeparator;
        private ToolStripTextBox renameTextBox;
        private ToolStripSeparator amountSeparator;
        private ToolStripLabel amountLabel;
        private ToolStripButton normalStateButton;
        private ToolStripButton dockableStateButton;
        private ToolStripButton detachStateButton;
        private ToolStripMenuItem dockableMenuItem;
        private ToolStripMenuItem detachMenuItem;
        private ToolStripMenuItem hideHeaderMenuItem;
        private ToolStripMenuItem renameMenuItem;
        private ContextMenuStrip titleContextMenu;
        /// <summary>
        /// toolTip1 only serves as a trigger. It is attached to the strip and panels with
        /// placeholder text so that its Popup event fires, and toolTip1_Popup cancels it and shows
        /// the real text through toolTip2.
        /// </summary>
        private ToolTip toolTip1 = new ToolTip();
        private ToolTip toolTip2 = new ToolTip();
        private ToolStripSeparator captionSeparator;
        private ToolStripDropDownButton templatesButton;
        /// <summary>
        /// Each indicator is an ordinary control wrapped in a ToolStripControlHost so it can sit on
        /// the strip. The panel receives a context menu and the host carries the tooltip text.
        /// </summary>
        private LinkToolStripPanel linkPanel;
        private ToolStripControlHost linkHost;
        private TriggerToolStripPanel triggerPanel;
        private ToolStripControlHost triggerHost;
        private WindowToolStripPanel windowPanel;
        private ToolStripControlHost windowHost;
        private ToolStripControlHost viewHost;
        private ViewToolStripPanel viewPanel;
        private ToolStripControlHost filterHost;
        private FilterToolStripPanel filterPanel;
        private ToolStripSeparator buttonsSeparator;
        private ToolStripSeparator windowSeparator;
        private ToolStripSeparator viewSeparator;
        private ToolStripSeparator linkHostSeparator;
        private ToolStripSeparator filterSeparator;
        private ToolStripSeparator triggerSeparator;
        private ToolStripMenuItem filterItem;
        private ToolStripMenuItem filterSelItem;
        private ToolStripMenuItem filterNonSelItem;
        private ToolStripMenuItem showAll;
        private ToolStripMenuItem lockFilter;
        private ToolStripLabel comment;
        private ContextMenuStrip linkContextMenu;
        private ContextMenuStrip _triggertPopup;
        /// <summary>
        /// These back HasFilter and HasTrigger, whose setters show or hide the matching host and
        /// separator together.
        /// </summary>
        private bool hasFilter;
        private bool hasTrigger;
        /// <summary>
        /// Set by OnMouseDown when a press may start moving the plain form or a locked detached
        /// panel, and read by OnMouseMove. It keeps its value until the next press.
        /// </summary>
        private bool draging;
        /// <summary>
        /// When true, the close button stays visible even in locked mode (see UpdateVisibleItems).
        /// The LockedMode setter resets it to false, so it only takes effect if set after
        /// LockedMode.
        /// </summary>
        public bool CreateInLockWorkspace;
        private bool enableLinkMenu;
        /// <summary>
        /// The window-state indicator is shown by default, while every view-mode flag starts false.
        /// </summary>
        private bool enableWindowMode = true;
        private bool enableViewMode;
        private bool enableViewModeSimple;
        private bool enableViewModeChart;
        private bool lockedMode;
        private bool dialogMode;
        private bool hideHeader;
        private bool isThin;
        /// <summary>
        /// showMax and showMin back MaximizeBox and MinimizeBox. Their setters only store the flag,
        /// so a change appears at the next UpdateVisibleItems.
        /// </summary>
        private bool showMax = true;
        private bool showMin = true;

        /// <summary>
        /// The flags choose whether the link indicator and the minimize and maximize buttons are
        /// shown. currentForm is assigned before InitializeItems because that method builds the
        /// filter and trigger menus only for an ApplicationPanelNew and binds them to its methods.
        /// </summary>
        public TitleToolStrip(Form form, Boolean enableLinkMenu, Boolean minimizeBox, Boolean maximizeBox) 
        {
            this.Dock = DockStyle.Top;
            this.AutoSize = false;
            // Fixed 19-pixel height with AutoSize off; the ThinMode setter later switches between
            // 4 and 19.
            this.Height = 19;
            this.Padding = new Padding(2, 0, 0, 0);
            this.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.currentForm = form;
            // The strip's built-in item tooltips are off, so tooltips come only from the toolTip1
            // and toolTip2 pair set up in InitializeToolTip.
            this.ShowItemToolTips = false;
            // Subscribes to the panel's dock, attach and state events. Destroy removes the same
            // three handlers with newly created delegates, which works because delegates compare
            // equal by target and method.
            if (currentForm is ApplicationPanelNew)
            {
                ((ApplicationPanelNew)currentForm).ChangeDockMode += new EventHandler(this.ChangeWindowUI);
                ((ApplicationPanelNew)currentForm).ChangeAttachMode += new EventHandler(this.ChangeValueOnLabel);
                ((ApplicationPanelNew)currentForm).PanelStateChanged += new PanelStateChangeHandler(this.checkCurrentWindowState);
            }
            this.ImageScalingSize = new Size(16, 16);
            this.GripStyle = ToolStripGripStyle.Hidden;
            // InitializeComponent must come first, because InitializeItems reads
            // imageList2.Images[0] to [7] for the link items and linkButton.
            InitializeComponent();
            InitializeToolTip();
            InitializeItems();

            // Right-clicking the strip opens the title menu; titleMenu_Opening cancels it for
            // forms that are not ApplicationPanelNew.
            ContextMenuStrip = titleContextMenu;
            // The EnableLinkMenu setter ends in UpdateVisibleItems. ChangeWindowUI copies
            // floatState into HideHeader, whose setter refreshes visibility again.
            this.EnableLinkMenu = enableLinkMenu;
            this.ChangeValueOnLabel(null, null);
            this.ChangeWindowUI(null, null);
            // These two assignments only store flags. The EnableViewMode assignment below is what
            // runs UpdateVisibleItems again and applies them.
            this.MinimizeBox = minimizeBox;
            this.MaximizeBox = maximizeBox;
            // Right-aligned items are laid out from the right edge in the order they are added.
            // Close is therefore rightmost, then maximize, minimize and the indicator hosts moving
            // left. The left-aligned icon, rename box and caption fill from the left edge.
            this.SuspendLayout();
            this.Items.Add(this.closeButton);
            this.Items.Add(this.maximizeButton);
            this.Items.Add(this.minimizeButton);
            this.Items.Add(this.buttonsSeparator);
            this.Items.Add(this.windowHost);
            this.Items.Add(this.windowSeparator);
            this.Items.Add(this.viewHost);
            this.Items.Add(this.viewSeparator);
            this.Items.Add(this.linkHost);
            this.Items.Add(this.linkHostSeparator);
            this.Items.Add(this.filterHost);
            this.Items.Add(this.filterSeparator);
            this.Items.Add(this.triggerHost);
            this.Items.Add(this.triggerSeparator);
            this.Items.Add(this.iconLabel);
            this.Items.Add(this.renameTextBox);
            this.Items.Add(this.captionLabel);
            // Assigning false still calls UpdateVisibleItems, which gives the final visibility
            // pass before layout resumes.
            this.EnableViewMode = false;
            this.ResumeLayout();
        }
        public TitleToolStrip(Form form, Boolean enableLinkMenu) : this(form, enableLinkMenu, true, true)
        { 
            
        }
        public TitleToolStrip(Form form) : this(form, false, true, true)
        {
        }
        /// <summary>
        /// Registers the strip with toolTip1 using placeholder text so that hovering raises Popup.
        /// There toolTip1_Popup cancels it and shows toolTip2 with the real text.
        /// </summary>
        private void InitializeToolTip()
        {
            toolTip1.SetToolTip(this, " ");
            toolTip1.Popup += new PopupEventHandler(toolTip1_Popup);
            toolTip2.IsBalloon = false;
        }
        /// <summary>
        /// These bitmaps are field initializers, which run before the constructor body, so they are
        /// already loaded when InitializeItems assigns them to the buttons.
        /// </summary>
        Bitmap closeDark = Resources.getBmp("resources.main.close.gif");// Title application bar with Close Button
        Bitmap maximizeDark = Resources.getBmp("resources.main.maximize.gif");
        Bitmap minimizeDark = Resources.getBmp("resources.main.minimize.gif");
        Bitmap attach = Resources.getBmp("resources.main.attach.gif");
        Bitmap dock = Resources.getBmp("resources.main.dock.bmp");
        
        Bitmap normal = Resources.getBmp("resources.main.windowStateNormal.gif");
        Bitmap dockable = Resources.getBmp("resources.main.windowStateDockable.gif");
        Bitmap detach = Resources.getBmp("resources.main.windowStateDetach.gif");
        Bitmap gui = Resources.getBmp("resources.main.scin.gif");

        /// <summary>
        /// Creates the items, separators, hosted panels and popup menus and wires their events, but
        /// adds nothing to the strip's Items; the constructor does that. The filter and trigger
        /// popups are built only when currentForm is an ApplicationPanelNew, because their items
        /// bind directly to that panel's handler methods.
        /// </summary>
        private void InitializeItems()
        {
            // Title menu order is Rename, Hide Header, Dockable, Detach. titleMenu_Opening sets
            // the check and enabled states each time the menu opens.
            titleContextMenu = new ContextMenuStrip();
            titleContextMenu.Opening += new System.ComponentModel.CancelEventHandler(titleMenu_Opening);
            hideHeaderMenuItem = new ToolStripMenuItem(com.bravoro.zendetro.util.Resources.getResource("Hide Header"));
            hideHeaderMenuItem.Click += new EventHandler(headerShowClick);
            dockableMenuItem = new ToolStripMenuItem(com.bravoro.zendetro.util.Resources.getResource("Dockable"));
            dockableMenuItem.Click += new EventHandler(dockClick);
            detachMenuItem = new ToolStripMenuItem(com.bravoro.zendetro.util.Resources.getResource("Detach"));
            detachMenuItem.Click += new EventHandler(detachClick);
            renameMenuItem = new ToolStripMenuItem(com.bravoro.zendetro.util.Resources.getResource("Rename..."));
            renameMenuItem.Click += new EventHandler(renameClick);
            titleContextMenu.Items.Add(renameMenuItem);
            titleContextMenu.Items.Add(hideHeaderMenuItem);
            titleContextMenu.Items.Add(dockableMenuItem);
            titleContextMenu.Items.Add(detachMenuItem);

            iconLabel = new ToolStripLabel();
            iconLabel.DisplayStyle = ToolStripItemDisplayStyle.Image;
            captionLabel = new ToolStripLabel();
            captionLabel.DisplayStyle = ToolStripItemDisplayStyle.Text;
            captionLabel.Font = new Font(FontFamily.GenericSansSerif, 11, FontStyle.Regular, GraphicsUnit.Pixel);
            amountLabel = new ToolStripLabel();
            amountLabel.DisplayStyle = ToolStripItemDisplayStyle.Text;
            amountLabel.Alignment = ToolStripItemAlignment.Left;
            amountLabel.Font = new Font(FontFamily.GenericSansSerif, 11, FontStyle.Regular, GraphicsUnit.Pixel);
            amountLabel.Text = "";

            //
            // linkSeparator
            //
            linkSeparator = new ToolStripSeparator();
            linkSeparator.Alignment = ToolStripItemAlignment.Right;
            amountSeparator = new ToolStripSeparator();
            amountSeparator.Alignment = ToolStripItemAlignment.Left;

            captionSeparator = new ToolStripSeparator();
            captionSeparator.Alignment = ToolStripItemAlignment.Right;

            // The rename box shares the caption's left-side slot and font. It stays hidden until
            // showRenameBox swaps it in for the caption label.
            renameTextBox = new ToolStripTextBox();
            renameTextBox.Alignment = ToolStripItemAlignment.Left;
            renameTextBox.Font = new Font(FontFamily.GenericSansSerif, 11, FontStyle.Regular, GraphicsUnit.Pixel);
            renameTextBox.Visible = false;
            // KeyDown and LostFocus both end the edit, through the two rename_Finish overloads
            // chosen by their delegate types.
            renameTextBox.KeyDown += new KeyEventHandler(rename_Finish);
            renameTextBox.LostFocus += new EventHandler(rename_Finish);

            // The caption buttons are fixed at 17x17 with AutoSize off and ImageScaling None, so
            // their bitmaps are drawn at their own size inside the 19-pixel strip.
            minimizeButton = new ToolStripButton();
            minimizeButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            minimizeButton.Click += new EventHandler(minimize);
            minimizeButton.Alignment = ToolStripItemAlignment.Right;
            minimizeButton.ImageScaling = ToolStripItemImageScaling.None;
            minimizeButton.Image = minimizeDark;
            minimizeButton.AutoSize = false;
            minimizeButton.Size = new System.Drawing.Size(17, 17);
            minimizeButton.ToolTipText = "Minimize window";

            maximizeButton = new ToolStripButton();
            maximizeButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            maximizeButton.Click += new EventHandler(maximize);
            maximizeButton.Alignment = ToolStripItemAlignment.Right;
            maximizeButton.ImageScaling = ToolStripItemImageScaling.None;
            maximizeButton.Image = maximizeDark;
            maximizeButton.AutoSize = false;
            maximizeButton.Size = new System.Drawing.Size(17, 17);
            maximizeButton.ToolTipText = "Maximize window";
            closeButton = new ToolStripButton();
            closeButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            closeButton.Click += new EventHandler(close);
            closeButton.Alignment = ToolStripItemAlignment.Right;
            closeButton.ImageScaling = ToolStripItemImageScaling.None;
            closeButton.Image = closeDark;
            closeButton.AutoSize = false;
            closeButton.ToolTipText = "Close window";
            closeButton.Size = new System.Drawing.Size(17, 17);
            //
            // normalStateButton
            //
            normalStateButton = new ToolStripButton();
            normalStateButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            normalStateButton.Click += new EventHandler(windowState);
            normalStateButton.Alignment = ToolStripItemAlignment.Right;
            normalStateButton.ImageScaling = ToolStripItemImageScaling.None;
            normalStateButton.Image = normal;
            normalStateButton.AutoSize = false;
            normalStateButton.ToolTipText = "Switch window to normal state";
            normalStateButton.Size = new System.Drawing.Size(17, 17);
            normalStateButton.Tag = PanelState.Normal;
            normalStateButton.Enabled = false;
            //
            // dockableStateButton
            //
            dockableStateButton = new ToolStripButton();
            dockableStateButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            dockableStateButton.Click += new EventHandler(windowState);
            dockableStateButton.Alignment = ToolStripItemAlignment.Right;
            dockableStateButton.ImageScaling = ToolStripItemImageScaling.None;
            dockableStateButton.Image = dockable;
            dockableStateButton.AutoSize = false;
            dockableStateButton.ToolTipText = "Switch window to dockable state";
            dockableStateButton.Size = new System.Drawing.Size(17, 17);
            dockableStateButton.Tag = PanelState.Dockable;

            //
            // detachStateButton
            //
            detachStateButton = new ToolStripButton();
            detachStateButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            detachStateButton.Click += new EventHandler(windowState);
            detachStateButton.Alignment = ToolStripItemAlignment.Right;
            detachStateButton.ImageScaling = ToolStripItemImageScaling.None;
            detachStateButton.Image = detach;
            detachStateButton.AutoSize = false;
            detachStateButton.ToolTipText = "Switch window to separate state";
            detachStateButton.Size = new System.Drawing.Size(17, 17);
            detachStateButton.Tag = PanelState.Detach;

            // The four view buttons (chart, list, board, detail) show text rather than images and
            // use Overflow Never, so they are never moved into the overflow drop-down. List starts
            // checked.
            chartButton = new ToolStripButton();
            chartButton.Text = com.bravoro.zendetro.util.Resources.getResource("panelstate.chart");
            chartButton.Alignment = ToolStripItemAlignment.Right;
            chartButton.Click += new EventHandler(chartClick);
            chartButton.Font = new Font(FontFamily.GenericSansSerif, 11, GraphicsUnit.Pixel);
            chartButton.Overflow = ToolStripItemOverflow.Never;
            listButton = new ToolStripButton();
            listButton.Text = com.bravoro.zendetro.util.Resources.getResource("panelstate.list");
            listButton.Alignment = ToolStripItemAlignment.Right;
            listButton.Checked = true;
            listButton.Click += new EventHandler(listClick);
            listButton.Font = new Font(FontFamily.GenericSansSerif, 11, GraphicsUnit.Pixel);
            listButton.Overflow = ToolStripItemOverflow.Never;
             
            boardButton = new ToolStripButton();
            boardButton.Text = com.bravoro.zendetro.util.Resources.getResource("panelstate.board");
            boardButton.Alignment = ToolStripItemAlignment.Right;
            boardButton.Click += new EventHandler(boardClick);
            boardButton.Font = new Font(FontFamily.GenericSansSerif, 11, GraphicsUnit.Pixel);
            boardButton.Overflow = ToolStripItemOverflow.Never;
            listSeparator = new ToolStripSeparator();
            listSeparator.Alignment = ToolStripItemAlignment.Right;
            listSeparator.Overflow = ToolStripItemOverflow.Never;
            boardSeparator = new ToolStripSeparator();
            boardSeparator.Alignment = ToolStripItemAlignment.Right;
            boardSeparator.Overflow = ToolStripItemOverflow.Never;

            listSeparator2 = new ToolStripSeparator();
            listSeparator2.Alignment = ToolStripItemAlignment.Right;
            listSeparator2.Overflow = ToolStripItemOverflow.Never;
            chartSeparator = new ToolStripSeparator();
            chartSeparator.Alignment = ToolStripItemAlignment.Right;
            chartSeparator.Overflow = ToolStripItemOverflow.Never;

            detailSeparator = new ToolStripSeparator();
            detailSeparator.Alignment = ToolStripItemAlignment.Right;
            detailSeparator.Overflow = ToolStripItemOverflow.Never;

            detailButton = new ToolStripButton();
            detailButton.Text = com.bravoro.zendetro.util.Resources.getResource("panelstate.detail");
            detailButton.Alignment = ToolStripItemAlignment.Right;
            detailButton.Checked = false;
            detailButton.Click += new EventHandler(detailClick);
            detailButton.Font = new Font(FontFamily.GenericSansSerif, 11, GraphicsUnit.Pixel);
            detailButton.Overflow = ToolStripItemOverflow.Never;
            // Starts hidden, with the image at index 1, which is the same image the Unlink item
            // uses. SetLinkCode later swaps in the image of the chosen link item.
            linkButton = new ToolStripDropDownButton();
            linkButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            linkButton.ToolTipText = "Link";
            linkButton.Alignment = ToolStripItemAlignment.Right;
            linkButton.ImageTransparentColor = Color.Transparent;
            linkButton.Image = imageList2.Images[1];
            linkButton.Size = new Size(30, 19);
            linkButton.Visible = false;
            linkButton.AutoToolTip = false;
            // Stays hidden until TemplateMode gets at least two templates. Each time the drop-down
            // opens, the current template is re-checked.
            templatesButton = new ToolStripDropDownButton();
            templatesButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            templatesButton.ToolTipText = "Current template";
           
            templatesButton.Image = gui;
            templatesButton.Alignment = ToolStripItemAlignment.Right;
            templatesButton.Size = new Size(30, 19);
            templatesButton.ImageTransparentColor = Color.Transparent;
            templatesButton.Visible = false;
            templatesButton.AutoToolTip = false;
            templatesButton.Enabled = true;
            templatesButton.DropDownOpening += new EventHandler(templatesButton_DropDownOpening);

            // Eight link items with Tag 0 to 7 and images 0 to 7 from imageList2. linkItem_Click
            // passes the Tag to setLinked, and SetLinkCode indexes by position, so Tag and
            // position must stay equal. For example, Green Link sits at position 4 with Tag 4.
            ToolStripMenuItem itme = new ToolStripMenuItem(com.bravoro.zendetro.util.Resources.getResource("Link to All"), imageList2.Images[0]);
            itme.Tag = 0;
            itme.Click += new EventHandler(linkItem_Click);
            linkButton.DropDownItems.Add(itme);
            itme = new ToolStripMenuItem(com.bravoro.zendetro.util.Resources.getResource("Unlink"), imageList2.Images[1]);
            itme.Tag = 1;
            itme.Click += new EventHandler(linkItem_Click);
            linkButton.DropDownItems.Add(itme);

            itme = new ToolStripMenuItem(com.bravoro.zendetro.util.Resources.getResource("Red Link"), imageList2.Images[2]);
            itme.Tag = 2;
            itme.Click += new EventHandler(linkItem_Click);
            linkButton.DropDownItems.Add(itme);

            itme = new ToolStripMenuItem(com.bravoro.zendetro.util.Resources.getResource("Yellow Link"), imageList2.Images[3]);
            itme.Tag = 3;
            itme.Click += new EventHandler(linkItem_Click);
            linkButton.DropDownItems.Add(itme);

            itme = new ToolStripMenuItem(com.bravoro.zendetro.util.Resources.getResource("Green Link"), imageList2.Images[4]);
            itme.Tag = 4;
            itme.Click += new EventHandler(linkItem_Click);
            linkButton.DropDownItems.Add(itme);

            itme = new ToolStripMenuItem(com.bravoro.zendetro.util.Resources.getResource("Black Link"), imageList2.Images[5]);
            itme.Tag = 5;
            itme.Click += new EventHandler(linkItem_Click);
            linkButton.DropDownItems.Add(itme);

            itme = new ToolStripMenuItem(com.bravoro.zendetro.util.Resources.getResource("Blue Link"), imageList2.Images[6]);
            itme.Tag = 6;
            itme.Click += new EventHandler(linkItem_Click);
            linkButton.DropDownItems.Add(itme);

            itme = new ToolStripMenuItem(com.bravoro.zendetro.util.Resources.getResource("Brown Link"), imageList2.Images[7]);
            itme.Tag = 7;
            itme.Click += new EventHandler(linkItem_Click);
            linkButton.DropDownItems.Add(itme);

            // linkContextMenu repeats the same eight entries with the same tags for the link
            // indicator panel. The items are built again because a ToolStripItem belongs to only
            // one collection at a time.
            linkContextMenu = new ContextMenuStrip();
            itme = new ToolStripMenuItem(com.bravoro.zendetro.util.Resources.getResource("Link to All"), imageList2.Images[0]);
            itme.Tag = 0;
            itme.Click += new EventHandler(linkItem_Click);
            linkContextMenu.Items.Add(itme);
            itme = new ToolStripMenuItem(com.bravoro.zendetro.util.Resources.getResource("Unlink"), imageList2.Images[1]);
            itme.Tag = 1;
            itme.Click += new EventHandler(linkItem_Click);
            linkContextMenu.Items.Add(itme);

            itme = new ToolStripMenuItem(com.bravoro.zendetro.util.Resources.getResource("Red Link"), imageList2.Images[2]);
            itme.Tag = 2;
            itme.Click += new EventHandler(linkItem_Click);
            linkContextMenu.Items.Add(itme);

            itme = new ToolStripMenuItem(com.bravoro.zendetro.util.Resources.getResource("Yellow Link"), imageList2.Images[3]);
            itme.Tag = 3;
            itme.Click += new EventHandler(linkItem_Click);
            linkContextMenu.Items.Add(itme);

            itme = new ToolStripMenuItem(com.bravoro.zendetro.util.Resources.getResource("Green Link"), imageList2.Images[4]);
            itme.Tag = 4;
            itme.Click += new EventHandler(linkItem_Click);
            linkContextMenu.Items.Add(itme);

            itme = new ToolStripMenuItem(com.bravoro.zendetro.util.Resources.getResource("Black Link"), imageList2.Images[5]);
            itme.Tag = 5;
            itme.Click += new EventHandler(linkItem_Click);
            linkContextMenu.Items.Add(itme);

            itme = new ToolStripMenuItem(com.bravoro.zendetro.util.Resources.getResource("Blue Link"), imageList2.Images[6]);
            itme.Tag = 6;
            itme.Click += new EventHandler(linkItem_Click);
            linkContextMenu.Items.Add(itme);

            itme = new ToolStripMenuItem(com.bravoro.zendetro.util.Resources.getResource("Brown Link"), imageList2.Images[7]);
            itme.Tag = 7;
            itme.Click += new EventHandler(linkItem_Click);
            linkContextMenu.Items.Add(itme);

            //
            // buttonsSeparator
            //
            buttonsSeparator = new ToolStripSeparator();
            buttonsSeparator.Alignment = ToolStripItemAlignment.Right;

            // Each indicator panel is hosted with AutoSize off and given a fixed width: 59 for
            // window state, 55 (49 + 6) for view and filter, 25 for link and 35 for trigger.
            windowPanel = new WindowToolStripPanel();
            windowHost = new ToolStripControlHost(windowPanel);
            windowHost.Alignment = ToolStripItemAlignment.Right;
            windowHost.AutoSize = false;
            windowPanel.Width = 59;
            //
            // windowSeparator
            // 
            windowSeparator = new ToolStripSeparator();
            windowSeparator.Alignment = ToolStripItemAlignment.Right;

            viewPanel = new ViewToolStripPanel();
            viewHost = new ToolStripControlHost(viewPanel);
            viewHost.Alignment = ToolStripItemAlignment.Right;
            viewHost.AutoSize = false;
            viewPanel.Width = 49 + 6;

            //
            // viewSeparator
            //
            viewSeparator = new ToolStripSeparator();
            viewSeparator.Alignment = ToolStripItemAlignment.Right;
            linkPanel = new LinkToolStripPanel();
            linkHost = new ToolStripControlHost(linkPanel);
            linkHost.Alignment = ToolStripItemAlignment.Right;
            linkHost.AutoSize = false;
            linkPanel.Width = 25;
            //
            // linkHostSeparator
            //
            linkHostSeparator = new ToolStripSeparator();
            linkHostSeparator.Alignment = ToolStripItemAlignment.Right;

            filterPanel = new FilterToolStripPanel();
            filterHost = new ToolStripControlHost(filterPanel);
            filterHost.Alignment = ToolStripItemAlignment.Right;
            filterHost.AutoSize = false;
            filterPanel.Width = 49 + 6;
            // The filter and trigger indicators and their separators start hidden; the HasFilter
            // and HasTrigger setters show them.
            filterHost.Visible = false;

            filterSeparator = new ToolStripSeparator();
            filterSeparator.Alignment = ToolStripItemAlignment.Right;
            filterSeparator.Visible = false;

            triggerPanel = new TriggerToolStripPanel();
            triggerHost = new ToolStripControlHost(triggerPanel);
            triggerHost.Alignment = ToolStripItemAlignment.Right;
            triggerHost.AutoSize = false;
            triggerPanel.Width = 35;
            triggerHost.Visible = false;

            triggerSeparator = new ToolStripSeparator();
            triggerSeparator.Alignment = ToolStripItemAlignment.Right;
            triggerSeparator.Visible = false;

            // The strip does not display these texts itself, because ShowItemToolTips is off.
            // toolTip1_Popup reads them from the item under the cursor and shows them through
            // toolTip2.
            windowHost.ToolTipText = "Display current window state";
            viewHost.ToolTipText = "Display current data view mode";
            linkHost.ToolTipText = "Current link";
            filterHost.ToolTipText = "Display current filter";
            triggerHost.ToolTipText = "Display current trigger state";

            // The hosted panels are separate controls, so each needs its own placeholder
            // registration with toolTip1 to raise Popup while the mouse is over it.
            toolTip1.SetToolTip(windowPanel, "ds");
            toolTip1.SetToolTip(viewPanel, "ds");
            toolTip1.SetToolTip(linkPanel, "ds");
            toolTip1.SetToolTip(filterPanel, "ds");
            toolTip1.SetToolTip(triggerPanel, "ds");

            //
            // chart view item
            //
            ContextMenuStrip _viewPopup = new ContextMenuStrip();
            _viewPopup.Opening += new System.ComponentModel.CancelEventHandler(viewMenu_Opening);
            ToolStripMenuItem toolStripMenuItem3 = new ToolStripMenuItem(com.bravoro.zendetro.util.Resources.getResource("panelstate.chart"));
           
            toolStripMenuItem3.Click += new System.EventHandler(this.chartClick);
            toolStripMenuItem3.Image = global::com.bravoro.zendetro.util.Resources.getBmp("resources.main.chartView.png");
            _viewPopup.Items.Add(toolStripMenuItem3);
            //
            // list view item
            //
            ToolStripMenuItem toolStripMenuItem1 = new ToolStripMenuItem(com.bravoro.zendetro.util.Resources.getResource("panelstate.list"));
            
            toolStripMenuItem1.Click += new System.EventHandler(this.listClick);
            toolStripMenuItem1.Image = global::com.bravoro.zendetro.util.Resources.getBmp("resources.main.tableView.gif");
            _viewPopup.Items.Add(toolStripMenuItem1);
            //
            // board view item
            //
            ToolStripMenuItem toolStripMenuItem2 = new ToolStripMenuItem(com.bravoro.zendetro.util.Resources.getResource("panelstate.board"));
            toolStripMenuItem2.Click += new System.EventHandler(this.boardClick);
            toolStripMenuItem2.Image = global::com.bravoro.zendetro.util.Resources.getBmp("resources.main.cellView.gif");
            _viewPopup.Items.Add(toolStripMenuItem2);
            //
            // detail view item
            //
            ToolStripMenuItem toolStripMenuItem4 = new ToolStripMenuItem(com.bravoro.zendetro.util.Resources.getResource("panelstate.detail"));
           
            toolStripMenuItem4.Click += new System.EventHandler(this.detailClick);
            toolStripMenuItem4.Image = global::com.bravoro.zendetro.util.Resources.getBmp("resources.main.detailView.gif");
            _viewPopup.Items.Add(toolStripMenuItem4);

            viewPanel.contextMenu = _viewPopup;

            // Float, Dock and Detach carry their PanelState in Tag, which windowState reads to set
            // the panel's state.
            ContextMenuStrip _windowPopup = new ContextMenuStrip();
            toolStripMenuItem1 = new ToolStripMenuItem("Float");
            toolStripMenuItem1.Click += new System.EventHandler(this.windowState);
            toolStripMenuItem1.Image = com.bravoro.zendetro.util.Resources.getBmp("resources.main.normal.png");
            _windowPopup.Items.Add(toolStripMenuItem1);
            toolStripMenuItem1.Tag = PanelState.Normal;
            toolStripMenuItem1 = new ToolStripMenuItem("Dock");
            toolStripMenuItem1.Click += new System.EventHandler(this.windowState);
            toolStripMenuItem1.Image = com.bravoro.zendetro.util.Resources.getBmp("resources.main.dockable.png");
            _windowPopup.Items.Add(toolStripMenuItem1);
            toolStripMenuItem1.Tag = PanelState.Dockable;
            toolStripMenuItem1 = new ToolStripMenuItem("Detach");
            toolStripMenuItem1.Click += new System.EventHandler(this.windowState);
            toolStripMenuItem1.Image = com.bravoro.zendetro.util.Resources.getBmp("resources.main.detach.png");
            _windowPopup.Items.Add(toolStripMenuItem1);
            toolStripMenuItem1.Tag = PanelState.Detach;
            windowPanel.contextMenu = _windowPopup;
            
            // The link indicator reuses the eight-item linkContextMenu built above.
            linkPanel.contextMenu = linkContextMenu;

            ContextMenuStrip _filterPopup = new ContextMenuStrip();
            // For forms that are not ApplicationPanelNew, vp is null. The filter popup is then
            // never attached to filterPanel, no trigger popup is created, and filterItem,
            // lockFilter and the related fields stay null.
            ApplicationPanelNew vp = currentForm as ApplicationPanelNew;
            if (vp != null)
            {
                // The Opening handler re-reads LockFilter every time, so the menu always matches
                // the current lock state.
                _filterPopup.Opening += new System.ComponentModel.CancelEventHandler(filterPopup_Opening);
                toolStripMenuItem1 = new ToolStripMenuItem(Resources.getResource("popup.filter"));
                toolStripMenuItem1.Click += new EventHandler(vp.clickFilter);
                toolStripMenuItem1.Tag = "popup.filter";
                _filterPopup.Items.Add(toolStripMenuItem1);
                filterItem = toolStripMenuItem1;

                toolStripMenuItem1 = new ToolStripMenuItem(Resources.getResource("popup.filter_sel"));
                toolStripMenuItem1.Click += new EventHandler(vp.showSel);
                toolStripMenuItem1.Tag = "popup.filter_sel";
                _filterPopup.Items.Add(toolStripMenuItem1);
                filterSelItem = toolStripMenuItem1;

                toolStripMenuItem1 = new ToolStripMenuItem(Resources.getResource("popup.filter_nonsel"));
                toolStripMenuItem1.Click += new EventHandler(vp.showNonSel);
                toolStripMenuItem1.Tag = "popup.filter_nonsel";
                _filterPopup.Items.Add(toolStripMenuItem1);
                filterNonSelItem = toolStripMenuItem1;

                toolStripMenuItem1 = new ToolStripMenuItem(Resources.getResource("popup.filter_showall"));
                toolStripMenuItem1.Click += new EventHandler(vp.showAll);
                toolStripMenuItem1.Tag = "popup.filter_showall";
                _filterPopup.Items.Add(toolStripMenuItem1);
                showAll = toolStripMenuItem1;

                filterPanel.contextMenu = _filterPopup;
                // A disabled label on two lines, built from two resource strings joined by a
                // newline. filterPopup_Opening shows it only while the filter is locked.
                comment = new ToolStripLabel(Resources.getResource("popup.filter_comment1") + "\n" + Resources.getResource("popup.filter_comment2"));
                comment.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                comment.Font = new Font("Arial",  7, FontStyle.Regular);
                comment.Enabled = false;
                _filterPopup.Items.Add(comment);

                // One item serves as both lock and unlock; filterPopup_Opening swaps its text
                // according to LockFilter.
                toolStripMenuItem1 = new ToolStripMenuItem(Resources.getResource("Lock filter"));
                toolStripMenuItem1.Click += new EventHandler(vp.lockFilterItem_Click);
                toolStripMenuItem1.Tag = "popup.filter_lock";
                _filterPopup.Items.Add(toolStripMenuItem1);
                lockFilter = toolStripMenuItem1;

                // Trigger popup entries forward straight to the panel's alert manager and its
                // enable-all and disable-all handlers.
                _triggertPopup = new ContextMenuStrip();

                _triggertPopup.Items.Clear();
                ToolStripMenuItem t1;
                t1 = new ToolStripMenuItem("Trigger Manager");
                t1.Click += new EventHandler(vp.clickAlertsManager);
                _triggertPopup.Items.Add(t1);
                t1 = new ToolStripMenuItem("Enable All");
                t1.Click += new EventHandler(vp.ClickEnableAllAlerts);
                _triggertPopup.Items.Add(t1);
                t1 = new ToolStripMenuItem("Disable All");
                t1.Click += new EventHandler(vp.ClickDisableAllAlerts);
                _triggertPopup.Items.Add(t1);
                triggerPanel.contextMenu = _triggertPopup;
            }
        }


        /// <summary>
        /// When the filter is locked, the four filter commands are hidden and only the comment
        /// label and the unlock item remain. When unlocked, the commands come back and the comment
        /// is hidden. It returns early for other forms, whose filter popup is never attached.
        /// </summary>
        private void filterPopup_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ApplicationPanelNew wc = currentForm as ApplicationPanelNew;
            if (wc == null)
                return;
            if (wc.LockFilter)
            {
                filterItem.Visible = filterSelItem.Visible = filterNonSelItem.Visible = showAll.Visible = false;
                lockFilter.Text = com.bravoro.zendetro.util.Resources.getResource("popup.filter_unlock");
                comment.Visible = true;
            }
            else
            {
                filterItem.Visible = filterSelItem.Visible = filterNonSelItem.Visible = showAll.Visible = true;
                lockFilter.Text = Resources.getResource("popup.filter_lock");
                comment.Visible = false;
            }
        }

        /// <summary>
        /// Checks only the drop-down item whose Tag equals the panel's CurrentTemplate and unchecks
        /// the rest. Casting every Tag to OrderEntryTemplatesID relies on all items having been
        /// made by TemplateMode. Does nothing for forms that are not OETemplatesBasisPanel.
        /// </summary>
        private void templatesButton_DropDownOpening(object sender, System.EventArgs e)
        {
            if (currentForm is OETemplatesBasisPanel)
            {
                OrderEntryTemplatesID templateID = ((OETemplatesBasisPanel)currentForm).CurrentTemplate;
                for (int i = 0; i < templatesButton.DropDownItems.Count; ++i)
                {
                    if ((OrderEntryTemplatesID)templatesButton.DropDownItems[i].Tag == templateID)
                    {
                        ((ToolStripMenuItem)templatesButton.DropDownItems[i]).Checked = true;
                    }
                    else
                    {
                        ((ToolStripMenuItem)templatesButton.DropDownItems[i]).Checked = false;
                    }
                }
            }
        }


        /// <summary>
        /// Focus loss always takes the commit path of rename_Finish(bool).
        /// </summary>
        private void rename_Finish(object sender, System.EventArgs e)
        {
            rename_Finish(true);
        }

        /// <summary>
        /// Enter commits and Escape cancels. Any other key matches neither branch, so editing
        /// simply continues.
        /// </summary>
        private void rename_Finish(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                rename_Finish(true);
            }
            if (e.KeyCode == Keys.Escape)
            {
                rename_Finish(false);
            }
        }

        /// <summary>
        /// Writes back only when the text actually changed, so Renamed is set only by a real edit.
        /// Cancelling leaves VisName untouched and puts it back in the box, so the focus loss as the
        /// box hides commits nothing. Both paths restore the caption label.
        /// </summary>
        private void rename_Finish(bool commit)
        {
            if (commit && ((ApplicationPanelNew)currentForm).VisName != renameTextBox.Text)
            {
                ((ApplicationPanelNew)currentForm).VisName = renameTextBox.Text;
                ((ApplicationPanelNew)currentForm).Renamed = true;
            }
            else if (!commit)
            {
                renameTextBox.Text = ((ApplicationPanelNew)currentForm).VisName;
            }

            // The box is hidden before the caption is shown, so a later UpdateVisibleItems, which
            // shows the caption only while the box is hidden, keeps the caption visible.
            renameTextBox.Visible = false;
            captionLabel.Visible = true;
        }

        /// <summary>
        /// Returns early for forms that are not ApplicationPanelNew, which is what lets
        /// rename_Finish cast without a check. It loads VisName and selects all of it so typing
        /// replaces the name. It then focuses the box so that Enter, Escape and focus loss reach
        /// the finish handlers.
        /// </summary>
        private void showRenameBox()
        {
            if (!(currentForm is ApplicationPanelNew))
                return;
            captionLabel.Visible = false;
            renameTextBox.Visible = true;
            renameTextBox.Text = ((ApplicationPanelNew)currentForm).VisName;
            renameTextBox.SelectAll();
            renameTextBox.Focus();
        }

        /// <summary>
        /// Applies the PanelState stored in the sender's Tag to the panel.
        /// </summary>
        private void windowState(object sender, System.EventArgs e)
        {
            ((ApplicationPanelNew)currentForm).PanelState = (PanelState)((ToolStripMenuItem)sender).Tag;
        }

        /// <summary>
        /// Handles PanelStateChanged. All three state buttons are enabled first, then the one for
        /// the new state is disabled, so only the other two can be pressed. For example, Detach
        /// disables detachStateButton and leaves normal and dockable enabled. Last, the window
        /// indicator is updated.
        /// </summary>
        private void checkCurrentWindowState(PanelState state)
        {
            detachStateButton.Enabled = true;
            dockableStateButton.Enabled = true;
            normalStateButton.Enabled = true;
            {
                PanelState a2 = state;
                switch (a2)
                {
                    case PanelState.Normal:
                        {

                            normalStateButton.Enabled = false;
                            break;
                        }
                    case PanelState.Detach:
                        {

                            detachStateButton.Enabled = false;
                            break;
                        }
                    case PanelState.Dockable:
                        {

                            dockableStateButton.Enabled = false;
                            break;
                        }
                }
            }
            windowPanel.PanelState = state;
        }

        /// <summary>
        /// Runs on the panel's ChangeDockMode event and once from the constructor. It copies
        /// floatState into HideHeader, whose setter refreshes visibility.
        /// </summary>
        private void ChangeWindowUI(object sender, System.EventArgs e)
        {
            if (currentForm is ApplicationPanelNew)
            {
                HideHeader = ((ApplicationPanelNew)currentForm).floatState;
            }
        }


        private void ChangeValueOnLabel(object sender, System.EventArgs e)
        {
        }
        /// <summary>
        /// Toggles the panel's Detached flag. titleMenu_Opening shows the current value as the
        /// Detach check mark.
        /// </summary>
        private void detachClick(object sender, System.EventArgs e)
        {
            ((ApplicationPanelNew)currentForm).Detached = !((ApplicationPanelNew)currentForm).Detached;
        }

        /// <summary>
        /// Passes the Dockable menu command to the panel's ChangeWindowState with no sender or
        /// arguments.
        /// </summary>
        private void dockClick(object sender, System.EventArgs e)
        {
            ((ApplicationPanelNew)currentForm).ChangeWindowState(null, null);
        }

        /// <summary>
        /// Mirrors a view mode into the button checks and the view indicator without changing the
        /// panel's list. The click handlers below go the other way: they change the panel first and
        /// then set the same checks.
        /// </summary>
        public void SetViewMode(SelectedTableViewMode mode)
        {
            SelectedTableViewMode cn = mode;
            switch (cn)
            {
                case SelectedTableViewMode.Table:
                    listButton.Checked = true;
                    boardButton.Checked = false;
                    detailButton.Checked = false;
                    chartButton.Checked = false;
                    break;

                // Cells is also the mode chartClick uses for a ChartPanel. This case checks both
                // the board and the chart button.
                case SelectedTableViewMode.Cells:
                    listButton.Checked = false;
                    boardButton.Checked = true;
                    detailButton.Checked = false;
                    chartButton.Checked = true;
                    break;

                case SelectedTableViewMode.Detail:
                    listButton.Checked = false;
                    boardButton.Checked = false;
                    detailButton.Checked = true;
                    chartButton.Checked = false;
                    break;

            }

            if (viewPanel != null)
            {
                viewPanel.ViewMode = mode;
            }
        }

        /// <summary>
        /// Switches the panel's list2 to Cells, then mirrors the checks and the indicator. If list2
        /// is null, nothing changes at all.
        /// </summary>
        private void boardClick(object sender, System.EventArgs e)
        {
            if (((ApplicationPanelNew)currentForm).list2 != null)
            {
                ((ApplicationPanelNew)currentForm).list2.ViewMode = SelectedTableViewMode.Cells;
                boardButton.Checked = true;
                listButton.Checked = false;
                detailButton.Checked = false;
                chartButton.Checked = false;
                viewPanel.ViewMode = SelectedTableViewMode.Cells;
            }
        }

        /// <summary>
        /// A ChartPanel gets Table through its own SetViewMode, and other panels through list2.
        /// Unlike the board and detail handlers, this one updates the buttons and indicator even
        /// when neither branch applied.
        /// </summary>
        private void listClick(object sender, System.EventArgs e)
        {
            if (currentForm is ChartPanel)
            {
                ((ChartPanel)currentForm).SetViewMode(SelectedTableViewMode.Table);
            }
            else if (((ApplicationPanelNew)currentForm).list2 != null)
            {
                ((ApplicationPanelNew)currentForm).list2.ViewMode = SelectedTableViewMode.Table;
            }
            listButton.Checked = true;
            boardButton.Checked = false;
            detailButton.Checked = false;
            chartButton.Checked = false;
            viewPanel.ViewMode = SelectedTableViewMode.Table;
        }

        /// <summary>
        /// Same pattern as boardClick, for Detail: when list2 is null, the checks and indicator
        /// stay as they were.
        /// </summary>
        private void detailClick(object sender, System.EventArgs e)
        {
            if (((ApplicationPanelNew)currentForm).list2 != null)
            {
                ((ApplicationPanelNew)currentForm).list2.ViewMode = SelectedTableViewMode.Detail;
                listButton.Checked = false;
                boardButton.Checked = false;
                chartButton.Checked = false;
                detailButton.Checked = true;
                viewPanel.ViewMode = SelectedTableViewMode.Detail;
            }
        }

        /// <summary>
        /// The setter repaints the filter panel at once with Refresh. The trigger text setter below
        /// does not.
        /// </summary>
        public String filterStr
        {
            get
            {
                return filterPanel.filterStr;
            }
            set
            {
                filterPanel.filterStr = value;
                filterPanel.Refresh();
            }
        }

        /// <summary>
        /// Showing the filter indicator also shows its separator, so the two never get out of step.
        /// </summary>
        public bool HasFilter
        {
            get
            {
                return hasFilter;
            }
            set
            {
                hasFilter = value;
                filterHost.Visible = hasFilter;
                filterSeparator.Visible = hasFilter;
            }
        }

        public String triggerStr
        {
            get
            {
                return triggerPanel.triggerStr;
            }
            set
            {
                triggerPanel.triggerStr = value;
            }
        }

        /// <summary>
        /// Like HasFilter, toggles the trigger host and its separator together.
        /// </summary>
        public bool HasTrigger
        {
            get
            {
                return hasTrigger;
            }

            set
            {
                hasTrigger = value;
                triggerHost.Visible = value;
                triggerSeparator.Visible = value;
            }
        }

        /// <summary>
        /// A ChartPanel's chart view is chosen with SelectedTableViewMode.Cells, so the view
        /// indicator is set to Cells as well. Does nothing for other forms.
        /// </summary>
        private void chartClick(object sender, System.EventArgs e)
        {
            if (currentForm is ChartPanel)
            {
                ((ChartPanel)currentForm).SetViewMode(SelectedTableViewMode.Cells);
                listButton.Checked = false;
                boardButton.Checked = false;
                detailButton.Checked = false;
                chartButton.Checked = true;
                viewPanel.ViewMode = SelectedTableViewMode.Cells;
            }
        }

        /// <summary>
        /// Always cancels toolTip1's own tip and shows toolTip2 instead. Over a hosted panel, the
        /// tip is attached to that control. Over any other item, it goes on the strip with the
        /// item's ToolTipText. Over no item, an ApplicationPanelNew's VisName is shown, so hovering
        /// blank title space shows the full panel name.
        /// </summary>
        private void toolTip1_Popup(object sender, System.Windows.Forms.PopupEventArgs e)
        {
            e.Cancel = true;
            ToolStripItem wc = GetItemAt(PointToClient(Cursor.Position));
            if (wc != null)
            {
                if (wc is ToolStripControlHost)
                {
                    toolTip2.Show(wc.ToolTipText, ((ToolStripControlHost)wc).Control);
                }
                else
                {
                    toolTip2.Show(wc.ToolTipText, this);
                }
            }
            else if (currentForm is ApplicationPanelNew)
            {
                toolTip2.Show(((ApplicationPanelNew)currentForm).VisName, this);
            }
        }

        /// <summary>
        /// The Tag is the link index 0 to 7 assigned in InitializeItems. The same handler serves
        /// both linkButton's drop-down and linkContextMenu.
        /// </summary>
        private void linkItem_Click(object sender, System.EventArgs e)
        {
            int tag = (int)((ToolStripMenuItem)sender).Tag;
            ((ApplicationPanelNew)currentForm).setLinked(tag);
        }

        /// <summary>
        /// Win32 SendMessage is called synchronously, so settings changed around a call are in
        /// force while the target window handles the message. The uint parameters let MAKELPARAM
        /// results pass straight in.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SendMessage(System.IntPtr hWnd, int Msg, uint wParam, uint lParam);
        /// <summary>
        /// WM_NCLBUTTONDOWN with the HT_CAPTION hit-test value tells a window that its caption was
        /// pressed, so Windows starts a move as if the title bar were dragged.
        /// </summary>
        public const int WM_NCLBUTTONDOWN = 0xA1;
        public const int HT_CAPTION = 0x2;
        private const int WM_MOUSEMOVE = 0x200;
        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();
        /// <summary>
        /// Packs two coordinates into one lParam: low in the lower 16 bits, high shifted into the
        /// upper 16. For example, low 300 and high 200 give (200 &lt;&lt; 16) | 300 = 0x00C8012C. A
        /// negative low is masked to 16 bits, so -5 becomes 0xFFFB.
        /// </summary>
        private uint MAKELPARAM(int low, int high)
        {
            return (uint)((high << 16) | (low & 0xffff));
        }
        /// <summary>
        /// A press at the cursor position closes the panel when it falls on the close button.
        /// Otherwise it starts moving the panel's floating window, if there is one. If the walk to
        /// the floating form throws, it returns before either check.
        /// </summary>
        public void CheckMouse()
        {
            FloatingForm ff = null;
            try
            {
                if (((ApplicationPanelNew)currentForm).DockMgrContent != null)
                    ff = ((ApplicationPanelNew)currentForm).DockMgrContent.ParentWindowContent.ParentForm as FloatingForm;
            }
            catch
            {
                return;
            }
            // Cursor.Position is in screen coordinates. It is converted with PointToClient for the
            // close-button test, and passed unconverted in lParam.
            Point clientXY = Cursor.Position;
            Point pt = PointToClient(clientXY);
            if (closeButton.Bounds.Contains(pt))
            {
                close(null, null);
                return;
            }

            if (ff == null)
            {
                return;
            }
            // AllowMoving is turned on only around the synchronous SendMessage and turned off
            // right after.
            ff.AllowMoving = true;
            if (ff != null)
            {
                SendMessage(ff.Handle, WM_NCLBUTTONDOWN, 0, MAKELPARAM(clientXY.X, clientXY.Y));
                ff.AllowMoving = false;
            }
        }

        /// <summary>
        /// Returns true when loc, in strip client coordinates, falls inside a visible caption,
        /// link, view or state button. OnMouseDown then does not start a drag. Hosted panels,
        /// labels and separators are not checked, so pressing on them can start a drag.
        /// </summary>
        private bool isNotDragable(Point loc)
        {
            if (minimizeButton.Visible)
            {
                Rectangle rc = minimizeButton.Bounds;
                if (rc.Contains(loc))
                {
                    return true;
                }
            }
            if (maximizeButton.Visible)
            {
                Rectangle rc = maximizeButton.Bounds;
                if (rc.Contains(loc))
                {
                    return true;
                }
            }
            if (closeButton.Visible)
            {
                Rectangle rc = closeButton.Bounds;
                if (rc.Contains(loc))
                {
                    return true;
                }
            }

            if (linkButton.Visible)
            {
                Rectangle rc = linkButton.Bounds;
                if (rc.Contains(loc))
                {
                    return true;
                }
            }
            if (listButton.Visible)
            {
                Rectangle rc = listButton.Bounds;
                if (rc.Contains(loc))
                {
                    return true;
                }
            }
            if (boardButton.Visible)
            {
                Rectangle rc = boardButton.Bounds;
                if (rc.Contains(loc))
                {
                    return true;
                }
            }
            if (detailButton.Visible)
            {
                Rectangle rc = detailButton.Bounds;
                if (rc.Contains(loc))
                {
                    return true;
                }
            }
            if (chartButton.Visible)
            {
                Rectangle rc = chartButton.Bounds;
                if (rc.Contains(loc))
                {
                    return true;
                }
            }
            if (normalStateButton.Visible)
            {
                Rectangle rc = normalStateButton.Bounds;
                if (rc.Contains(loc))
                {
                    return true;
                }
            }
            if (detachStateButton.Visible)
            {
                Rectangle rc = detachStateButton.Bounds;
                if (rc.Contains(loc))
                {
                    return true;
                }
            }

            if (dockableStateButton.Visible)
            {
                Rectangle rc = dockableStateButton.Bounds;
                if (rc.Contains(loc))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// First brings the right window forward: the floating form, or else the form itself. Then,
        /// when the press is a left or middle press in unlocked mode away from the buttons, it
        /// starts a move by one of three routes: the floating form, the docking caption, or the
        /// draging flag for the plain form.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs mea)
        {
            base.OnMouseDown(mea);
            // Any exception while walking DockMgrContent, ParentWindowContent and ParentForm
            // leaves wc null, which selects the non-floating branches below.
            FloatingForm wc = null;
            try
            {
                if (currentForm is ApplicationPanelNew && ((ApplicationPanelNew)currentForm).DockMgrContent != null)
                    wc = ((ApplicationPanelNew)currentForm).DockMgrContent.ParentWindowContent.ParentForm as FloatingForm;
            }
            catch
            {
            }
            // A floating window is raised and focused. Otherwise focus goes to the form's first
            // child control, if there is one, and the form is brought to the front and activated.
            if (wc != null)
            {
                wc.BringToFront();
                wc.Focus();
            }
            else
            {
                if (currentForm.Controls.Count > 0)
                {
                    currentForm.Controls[0].Focus();
                }
                currentForm.BringToFront();
                currentForm.Activate();
            }

            Point pt = mea.Location;
            if (!lockedMode && !isNotDragable(pt))
            {
                // A right press never starts a drag.
                if (mea.Button == MouseButtons.Right)
                {
                    return;
                }
                if (wc != null)
                {

                    // Only the first content of a floating window moves the whole floating form
                    // through a caption message at the screen point. Other contents pass the press
                    // to their docking window's WindowDetails[0], if that is a
                    // WindowDetailCaption.
                    if (wc.IsFirstWindowInFloatingWindow(((ApplicationPanelNew)currentForm).DockMgrContent))
                    {
                        wc.AllowMoving = true;
                        Point pt3 = PointToScreen(mea.Location);
                        SendMessage((wc).Handle, WM_NCLBUTTONDOWN, 0, MAKELPARAM(pt3.X, pt3.Y));
                        wc.AllowMoving = false;
                    }
                    else
                    {
                        WindowDetailCaption _captions = ((Window)((ApplicationPanelNew)currentForm).DockMgrContent.ParentWindowContent).WindowDetails[0] as WindowDetailCaption;
                        if (_captions != null)
                        {
                            _captions.OnMouseDown1(mea);
                        }
                    }
                }
                else if (currentForm is ApplicationPanelNew && ((ApplicationPanelNew)currentForm).DockMgrContent != null)
                {
                    WindowDetailCaption _captions = ((Window)((ApplicationPanelNew)currentForm).DockMgrContent.ParentWindowContent).WindowDetails[0] as WindowDetailCaption;
                    if (_captions != null)
                    {
                        _captions.OnMouseDown1(mea);
                    }
                }
                else
                {
                    // For the plain form, capture is released and draging is set. The following
                    // OnMouseMove calls with the left button down then send the caption message
                    // that hands the move to Windows.
                    Capture = false;
                    draging = true;
                }
            }
            else
            {
                    // A locked panel normally cannot be dragged, but a detached one still can,
                    // from anywhere except the close button.
                    if (lockedMode && ((ApplicationPanelNew)currentForm).Detached)
                    {
                        if (!closeButton.Bounds.Contains(pt))
                        {
                            Capture = false;
                            draging = true;
                            return;    
                        }
                    }
               
                draging = false;
            }
        }



        /// <summary>
        /// While draging and the left button is down, moves are passed on. The floating form gets
        /// WM_MOUSEMOVE at the screen point, a docked panel's caption gets OnMouseMove1, and the
        /// plain form gets a caption WM_NCLBUTTONDOWN. The base handler runs afterwards in every
        /// case.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs mea)
        {
            FloatingForm ff = null;
            try

            {
                if (currentForm is ApplicationPanelNew && ((ApplicationPanelNew)currentForm).DockMgrContent != null)
                    ff = ((ApplicationPanelNew)currentForm).DockMgrContent.ParentWindowContent.ParentForm as FloatingForm;
                
            }
            catch
            {
            }
            // IsDisposed is checked so that no message is sent to a form that has already been
            // disposed during the drag.
            if (mea.Button == MouseButtons.Left && draging && !currentForm.IsDisposed)
            { 
                if (currentForm is ApplicationPanelNew && ((ApplicationPanelNew)currentForm).DockMgrContent != null)
                {
                    Point pt3 = PointToScreen(mea.Location);
                    if (ff != null)
                    {
                        SendMessage((ff).Handle, WM_MOUSEMOVE, 0, MAKELPARAM(pt3.X, pt3.Y));
                    }
                    else if (((ApplicationPanelNew)currentForm).DockMgrContent != null)
                    {
                        WindowDetailCaption _captions = ((Window)((ApplicationPanelNew)currentForm).DockMgrContent.ParentWindowContent).WindowDetails[0] as WindowDetailCaption;
                        if (_captions != null)
                        {
                            _captions.OnMouseMove1(mea);
                        }
                    }
                    else
                    {
                        // wParam 2 equals HT_CAPTION, so Windows starts moving currentForm as if
                        // its title bar were pressed; lParam carries no point.
                        SendMessage(currentForm.Handle, WM_NCLBUTTONDOWN, 2, 0);
                    }
                }
                else
                {
                    SendMessage(currentForm.Handle, WM_NCLBUTTONDOWN, 2, 0);
                }
               
            }
            base.OnMouseMove(mea);
        }

        /// <summary>
        /// Sets the text that toolTip1_Popup shows when the mouse is over the filter indicator.
        /// </summary>
        public void SetFilterDesription(String text)
        {
            filterHost.ToolTipText = text;
        }

        /// <summary>
        /// Cancels opening for forms that are not ApplicationPanelNew. Hide Header reflects
        /// ThinMode. Dockable and Detach reflect the panel's floatState and Detached, and Detach is
        /// disabled whenever Dockable is checked.
        /// </summary>
        private void titleMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!(currentForm is ApplicationPanelNew))
            {
                e.Cancel = true;
            }
            hideHeaderMenuItem.Checked = ThinMode;
            if (currentForm is ApplicationPanelNew)
            {
                dockableMenuItem.Checked = ((ApplicationPanelNew)currentForm).floatState;
                detachMenuItem.Checked = ((ApplicationPanelNew)currentForm).Detached;
            }
            if (dockableMenuItem.Checked)
            {
                detachMenuItem.Enabled = false;
            }
            else
            {
                detachMenuItem.Enabled = true;
            }
        }

        private void headerShowClick(object sender, System.EventArgs e)
        {
            ((ApplicationPanelNew)currentForm).ChangeHeaderShow(null, null);
        }

        private void renameClick(object sender, System.EventArgs e)
        {
            showRenameBox();
        }

        /// <summary>
        /// linkCode must be a position 0 to 7 in linkButton's drop-down. For example,
        /// SetLinkCode(2) takes the Red Link item's image and sets the indicator's ColorIndex to 2.
        /// </summary>
        public void SetLinkCode(int linkCode)
        {
            linkButton.Image = linkButton.DropDownItems[linkCode].Image;
            linkPanel.ColorIndex = linkCode;
        }

        /// <summary>
        /// Double-clicking the caption starts a rename unless DialogMode is on. Elsewhere, for an
        /// ApplicationPanelNew that is not in the dock manager, with MaximizeBox on and not locked,
        /// it toggles maximized and swaps the button image the same way maximize does.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            if (!DialogMode && captionLabel.Bounds.Contains(e.Location))
            {
                showRenameBox();
            }
            else if (currentForm is ApplicationPanelNew && ((ApplicationPanelNew)currentForm).DockMgrContent == null && MaximizeBox && !lockedMode)
            {
                if (currentForm.WindowState == FormWindowState.Maximized)
                {
                    maximizeButton.Image = maximizeDark;
                    currentForm.WindowState = FormWindowState.Normal;
                }
                else
                {
                    currentForm.WindowState = FormWindowState.Maximized;
                    maximizeButton.Image = Resources.getBmp("resources.main.maximized.gif");
                }
            }
            base.OnMouseDoubleClick(e);
        }

        /// <summary>
        /// An ApplicationPanelNew closes through ClosePanel; any other form closes through
        /// Form.Close.
        /// </summary>
        private void close(object sender, System.EventArgs e)
        {
            if (currentForm is ApplicationPanelNew)
            {
                ((ApplicationPanelNew)currentForm).ClosePanel();
            }
            else
            {
                currentForm.Close();
            }
        }

        /// <summary>
        /// A panel in the dock manager delegates to MaximizeDockableForm. Any other form toggles
        /// WindowState and swaps the button image between the maximize and maximized bitmaps.
        /// </summary>
        private void maximize(object sender, System.EventArgs e)
        {
            if (currentForm is ApplicationPanelNew && ((ApplicationPanelNew)currentForm).DockMgrContent != null)
            {
                ((ApplicationPanelNew)currentForm).MaximizeDockableForm();
            }
            else if (currentForm.WindowState == FormWindowState.Maximized)
            {
                maximizeButton.Image = maximizeDark;
                currentForm.WindowState = FormWindowState.Normal;
            }
            else
            {
                maximizeButton.Image = Resources.getBmp("resources.main.maximized.gif");
                currentForm.WindowState = FormWindowState.Maximized;
            }
        }

        /// <summary>
        /// Docked panels delegate to MinimizeDockableForm; other forms are minimized directly.
        /// </summary>
        private void minimize(object sender, System.EventArgs e)
        {
            if (currentForm is ApplicationPanelNew && ((ApplicationPanelNew)currentForm).DockMgrContent != null)
            {
                ((ApplicationPanelNew)currentForm).MinimizeDockableForm();
            }
            else
            {
                currentForm.WindowState = FormWindowState.Minimized;
            }
        }

        /// <summary>
        /// Write-only; each assignment converts the icon to a bitmap for the image-only icon label.
        /// </summary>
        public System.Drawing.Icon Icon
        {
            set
            {
                iconLabel.Image = value.ToBitmap();
            }
        }

        public String Caption
        {
            get
            {
                return captionLabel.Text;
            }

            set
            {
                captionLabel.Text = value;
            }
        }

        public String AmountText
        {
            get
            {
                return amountLabel.Text;
            }

            set
            {
                amountLabel.Text = value;
            }
        }

        /// <summary>
        /// This and the following mode properties store their flag and then call
        /// UpdateVisibleItems, so visibility follows right away.
        /// </summary>
        public bool EnableLinkMenu
        {
            get
            {
                return enableLinkMenu;
            }

            set
            {
                enableLinkMenu = value;
                UpdateVisibleItems();
            }
        }

        public bool EnableWindowMode
        {
            get
            {
                return enableWindowMode;
            }

            set
            {
                enableWindowMode = value;
                UpdateVisibleItems();
            }
        }

        public bool EnableViewMode
        {
            get
            {
                return enableViewMode;
            }

            set
            {
                enableViewMode = value;
                UpdateVisibleItems();
            }
        }

        public bool EnableViewModeSimple
        {
            get
            {
                return enableViewModeSimple;
            }

            set
            {
                enableViewModeSimple = value;
                UpdateVisibleItems();
            }
        }

        /// <summary>
        /// Besides storing the flag, it always checks the chart button, unchecks list and sets the
        /// indicator to chart mode with Cells, whether value is true or false.
        /// </summary>
        public bool EnableViewModeChart
        {
            get
            {
                return enableViewModeChart;
            }

            set
            {
                enableViewModeChart = value;
                listButton.Checked = false;
                chartButton.Checked = true;
                viewPanel.chartMode = value;
                viewPanel.ViewMode = SelectedTableViewMode.Cells;
                UpdateVisibleItems();
            }
        }

        /// <summary>
        /// Resets CreateInLockWorkspace to false before recomputing visibility. A caller that wants
        /// the close button kept in lock mode must set that field after this property.
        /// </summary>
        public bool LockedMode
        {
            get
            {
                return lockedMode;
            }

            set
            {
                CreateInLockWorkspace = false;
                lockedMode = value;
                UpdateVisibleItems();
            }
        }
        /// <summary>
        /// Dialog mode hides minimize and maximize and blocks rename by double-click (see
        /// OnMouseDoubleClick). Leaving dialog mode sets both boxes back to true, whatever they
        /// were before.
        /// </summary>
        public bool DialogMode
        {
            get
            {
                return dialogMode;
            }

            set
            {
                dialogMode = value;
                MinimizeBox = !value;
                MaximizeBox = !value;
                UpdateVisibleItems();
            }
        }

        /// <summary>
        /// Private and set only by ChangeWindowUI; its setter refreshes visibility.
        /// </summary>
        private bool HideHeader
        {
            get
            {
                return hideHeader;
            }
            set
            {
                hideHeader = value;
                UpdateVisibleItems();
            }
        }

        /// <summary>
        /// Thin mode shrinks the strip to 4 pixels with a hand cursor and hides the items that
        /// UpdateVisibleItems gates on ThinMode. Turning it off restores the 19-pixel height and
        /// default cursor.
        /// </summary>
        public bool ThinMode
        {
            get
            {
                return isThin;
            }
            set
            {
                isThin = value;
                if (value)
                {
                    Height = 4;
                    this.Cursor = Cursors.Hand;
                }
                else
                {
                    this.Cursor = Cursors.Default;
                    Height = 19;
                }
                UpdateVisibleItems();
            }
        }

        /// <summary>
        /// These only store flags for UpdateVisibleItems and the double-click check; they do not
        /// touch the form's own boxes.
        /// </summary>
        public bool MaximizeBox
        {
            get
            {
                return showMax;
            }
            set
            {
                showMax = value;
            }
        }

        public bool MinimizeBox
        {
            get
            {
                return showMin;
            }
            set
            {
                showMin = value;
            }
        }

        /// <summary>
        /// With fewer than two templates the button is hidden and emptied. With, say, three
        /// templates it is shown and filled with three items in array order, each labelled through
        /// OrderEntryTemplateIDToString and tagged with its enum value, which cboTemplates_Selected
        /// and the drop-down opening read back.
        /// </summary>
        public void TemplateMode(OrderEntryTemplatesID[] templates)
        {
            if (templates.Length > 1)
            {
                templatesButton.Visible = true;
                templatesButton.DropDownItems.Clear();
            }
            else
            {
                templatesButton.Visible = false;
                templatesButton.DropDownItems.Clear();
                return;
            }
            {
                ToolStripMenuItem item;

                for (int i = 0; i < templates.Length; ++i)
                {
                    item = new ToolStripMenuItem(com.bravoro.zendetro.controls.panels.OETemplatesBasisPanel.OrderEntryTemplateIDToString(templates[i]));
                    item.Tag = templates[i];
                    item.Click += new EventHandler(cboTemplates_Selected);
                    templatesButton.DropDownItems.Add(item);
                }
            }
        }

        /// <summary>
        /// Passes the clicked item's template ID to the panel; does nothing for other forms.
        /// </summary>
        private void cboTemplates_Selected(object sender, System.EventArgs e)
        {
            if (currentForm is OETemplatesBasisPanel)
            {
                ((OETemplatesBasisPanel)currentForm).SetTemplate((OrderEntryTemplatesID)((ToolStripMenuItem)sender).Tag);
            }
        }

        /// <summary>
        /// Designer-style setup: creates the components container and loads imageList2's eight
        /// images from the class's resource stream. The empty key names leave the images reachable
        /// only by index.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TitleToolStrip));
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // imageList2
            // 
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList2.Images.SetKeyName(0, "");
            this.imageList2.Images.SetKeyName(1, "");
            this.imageList2.Images.SetKeyName(2, "");
            this.imageList2.Images.SetKeyName(3, "");
            this.imageList2.Images.SetKeyName(4, "");
            this.imageList2.Images.SetKeyName(5, "");
            this.imageList2.Images.SetKeyName(6, "");
            this.imageList2.Images.SetKeyName(7, "");
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Uses the same conditions as UpdateVisibleItems for the chart, list, board and detail
        /// buttons, applied to menu positions 0 to 3, so the popup offers only the views the strip
        /// shows. Any exception, such as a menu with fewer than four items, is swallowed.
        /// </summary>
        private void viewMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                ((ContextMenuStrip)sender).Items[0].Visible =
                       LockedMode == false &&
                       EnableViewModeChart == true &&
                       ThinMode == false;


                ((ContextMenuStrip)sender).Items[1].Visible =
                                LockedMode == false &&
                                EnableViewMode == true &&
                                ThinMode == false
                                || LockedMode == false &&
                                EnableViewModeSimple == true &&
                                ThinMode == false
                                || LockedMode == false &&
                                EnableViewModeChart == true &&
                                ThinMode == false;

                ((ContextMenuStrip)sender).Items[2].Visible =
                                LockedMode == false &&
                                EnableViewMode == true &&
                                ThinMode == false;

                ((ContextMenuStrip)sender).Items[3].Visible =
                                LockedMode == false &&
                                EnableViewMode == true &&
                                ThinMode == false
                                || LockedMode == false &&
                                EnableViewModeSimple == true &&
                                ThinMode == false;
            }
            catch { }
        }


        /// <summary>
        /// Recomputes visibility from LockedMode, ThinMode and the enable flags. Because &amp;&amp;
        /// binds tighter than ||, each || clause is a complete condition of its own. For example,
        /// unlocked and not thin with only EnableViewModeSimple set gives list, detail and the view
        /// host visible, with board and chart hidden.
        /// </summary>
        public void UpdateVisibleItems()
        {
            detachStateButton.Visible = LockedMode == false && ThinMode == false && enableWindowMode;
            dockableStateButton.Visible = LockedMode == false && ThinMode == false && enableWindowMode;
            normalStateButton.Visible = LockedMode == false && ThinMode == false && enableWindowMode;
            windowHost.Visible = LockedMode == false && ThinMode == false && enableWindowMode;

            // Each separator follows the item to its left, so no separator is left standing beside
            // a hidden item.
            windowSeparator.Visible = windowHost.Visible;

            listButton.Visible =
                LockedMode == false &&
                EnableViewMode == true &&
                ThinMode == false
                || LockedMode == false &&
                EnableViewModeSimple == true &&
                ThinMode == false
                || LockedMode == false &&
                EnableViewModeChart == true &&
                ThinMode == false;

            detailButton.Visible =
                LockedMode == false &&
                EnableViewMode == true &&
                ThinMode == false
                || LockedMode == false &&
                EnableViewModeSimple == true &&
                ThinMode == false;

            boardButton.Visible =
                LockedMode == false &&
                EnableViewMode == true &&
                ThinMode == false;

            viewHost.Visible =
                LockedMode == false &&
                EnableViewMode == true &&
                ThinMode == false
                || LockedMode == false &&
                EnableViewModeSimple == true &&
                ThinMode == false
                || LockedMode == false &&
                EnableViewModeChart == true &&
                ThinMode == false;
            viewSeparator.Visible = viewHost.Visible;

            chartButton.Visible =
                LockedMode == false &&
                EnableViewModeChart == true &&
                ThinMode == false;

            listSeparator.Visible = listButton.Visible;
            boardSeparator.Visible = boardButton.Visible;
            listSeparator2.Visible = listButton.Visible;
            detailSeparator.Visible = detailButton.Visible;
            chartSeparator.Visible = chartButton.Visible;

            minimizeButton.Visible = LockedMode == false && showMin == true && ThinMode == false;
            maximizeButton.Visible = LockedMode == false && showMax == true && ThinMode == false;
            // Visible when unlocked and not thin, or whenever CreateInLockWorkspace is true, even
            // in locked or thin mode.
            closeButton.Visible = LockedMode == false && ThinMode == false || CreateInLockWorkspace;

            linkButton.Visible = enableLinkMenu == true && ThinMode == false;
            linkHost.Visible = enableLinkMenu == true && ThinMode == false;
            linkHostSeparator.Visible = enableLinkMenu == true && ThinMode == false;
            // Unlike the other link items, this separator is also hidden in locked mode.
            linkSeparator.Visible = enableLinkMenu == true && ThinMode == false && LockedMode == false;

            // The caption stays hidden while the rename box is shown, so a refresh during renaming
            // does not show both.
            captionLabel.Visible = !ThinMode && !renameTextBox.Visible;
            iconLabel.Visible = !ThinMode;
            amountLabel.Visible = !ThinMode;
            captionSeparator.Visible = !ThinMode && !LockedMode;
        }

        /// <summary>
        /// Removes the three panel event handlers added in the constructor and sets currentForm to
        /// null for ApplicationPanelNew forms. It also drops references to items and menus,
        /// disposes both tooltips and clears the strip's items. Any exception along the way is
        /// swallowed, so later steps are skipped silently.
        /// </summary>
        public void Destroy()
        {
            try
            {
                if (currentForm is ApplicationPanelNew)
                {
                    ((ApplicationPanelNew)currentForm).ChangeDockMode -= new EventHandler(this.ChangeWindowUI);
                    ((ApplicationPanelNew)currentForm).ChangeAttachMode -= new EventHandler(this.ChangeValueOnLabel);
                    ((ApplicationPanelNew)currentForm).PanelStateChanged -= new PanelStateChangeHandler(this.checkCurrentWindowState);
                    currentForm = null;
                }
                iconLabel = null;
                captionLabel = null;
                minimizeButton = null;
                maximizeButton = null;
                closeButton = null;
                linkButton = null;
                linkSeparator = null;
                spareButton = null;
                chartSeparator = null;
                chartButton = null;
                listSeparator = null;
                listButton = null;
                boardSeparator = null;
                boardButton = null;
                listSeparator2 = null;
                detailButton = null;
                detailSeparator = null;
                renameTextBox = null;
                amountSeparator = null;
                amountLabel = null;
                normalStateButton = null;
                dockableStateButton = null;
                detachStateButton = null;
                dockableMenuItem = null;
                detachMenuItem = null;
                hideHeaderMenuItem = null;
                renameMenuItem = null;
                templatesButton = null;
                captionSeparator = null;
                if (titleContextMenu != null)
                {
                    titleContextMenu.Items.Clear();
                }
                if (titleContextMenu != null)
                {
                    titleContextMenu = null;
                }
                if (toolTip2 != null)
                {
                    toolTip2.Dispose();
                    toolTip2 = null;
                }
                if (toolTip1 != null)
                {
                    toolTip1.Dispose();
                    toolTip1 = null;
                }
                imageList2 = null;
                this.Items.Clear();
            }
            catch
            {

            }
        }
    }


}
