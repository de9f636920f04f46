/*
 * Provides the base form for panels: it hosts a table in list2, builds a shared context menu of
 * view, filter, grouping, export and layout-template commands, and forwards panel-opening actions
 * to the TradePanel singleton. The Detached and floatState setters keep three placements apart and
 * mirror them in PanelState: MDI child of the main window, detached top-level window, or
 * docking-manager content. Saving combines table settings, the DynProperty list of Properties and
 * optional locking info into one XML element. Loading applies locking info, then properties
 * through callBack, then table settings. destroy runs on close and on disposal and drops the app,
 * menu and title bar.
 */
using System;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Collections;
using Crownwood.DotNetMagic.Docking;
using com.bravoro.zendetro.util;
using static com.bravoro.zendetro.util.XmlSaverLoader;
using com.bravoro.zendetro.gui;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.gui.panel;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.gui.screen;
using NetTrader.controls.screen.filter;
using NetTrader.controls.screen;
using com.bravoro.zendetro.controls.table.setupscreen;

namespace com.bravoro.zendetro.controls.panels
{
	/// <summary>
	/// ApplicationPanel
	/// </summary>
	public class ApplicationPanelNew : Form, ICaller, IApplicationPanel, IMessageListener, IQuoteListener
	{
		/// <summary>
		/// Symbol not linked to any other panel.
		/// </summary>
		public const int NotLinked = 1;
		/// <summary>
		/// Symbol linked 
		/// </summary>
		public const int LinkedAll = 0;

		/// <summary>
		/// Extended styles that CreateParams assigns whole, replacing any extended bits the base
		/// set: the tool-window value for attached panels and the app-window value for detached
		/// ones. RestoreAfterLayout writes the same number as the tool-window value, 128, back
		/// through SetWindowLong.
		/// </summary>
		private const int WS_EX_TOOLWINDOW = 0x80;
		private const int WS_EX_APPWINDOW = 0x40000;

		/// <summary>
		/// Orders items by a saved list of item strings while manual sorting is on. callBack
		/// refills its indexes from the "manualSorting" property. destroy sets it to null, and
		/// AllowManualSorting re-creates it when switched on again.
		/// </summary>
		protected ItemComparator itemComparator = new ItemComparator();

		/// <summary>
		/// Backing flag for LockFilter. setFilterMenu_DropDownOpening and show_Popup read it
		/// directly to hide the filter commands and to swap the lock item's caption.
		/// </summary>
		protected bool lockFilter;

		public bool LockFilter
		{
			get { return lockFilter; }
			set
			{
				lockFilter = value;
				if (list2 != null)
					list2.LockFilter = lockFilter;
			}
		}

		/// <summary>
		/// Allowing user to sort raws with drag'n'drop raws in table.
		/// </summary>
		public bool AllowManualSorting
		{
			get { return allowManualSorting; }
			set
			{
				allowManualSorting = value;
				// The comparator is only null after destroy, so turning manual sorting on again
				// gives the panel an empty order list.
				if (value && itemComparator == null)
					itemComparator = new ItemComparator();
			}
		}

		/// <summary>
		/// Is panel content sorted manualy, with drag'n'drop
		/// </summary>
		public bool ManualSorting
		{
			get { return manualSorting; }
			set
			{
				manualSorting = value;
			}
		}

		/// <summary>
		/// When true, DoActivate returns at once, so activation and focus events neither make this
		/// panel the workspace's active panel nor move focus to it.
		/// </summary>
		public bool NoActivation;

		private bool allowManualSorting = false;
		private bool manualSorting = false;
		/// <summary>
		/// Guard that makes a ClosePanel call issued while another one is running return at once.
		/// It is cleared after the hide or close step finishes.
		/// </summary>
		protected bool inClosingNow = false;


		/// <summary>
		/// Size and position as fractions of the main window. CreateRelation sets it when Locked
		/// turns on and UpdateSize reads it. XmlSettings writes it as its own element and the
		/// XmlSettings setter restores it from a "LockingInfo" child. Null means no relation is
		/// kept and the panel is not resized with the main window.
		/// </summary>
		public RelationCoord lockingInfo = null;

		/// <summary>
		/// Stays true until the XmlSettings setter runs, so it tells a freshly created panel apart
		/// from one restored from saved settings.
		/// </summary>
		public virtual bool NewCreatedPanel { get { return newCreatedPanel; } set { newCreatedPanel = value; } }
		private bool newCreatedPanel = true;

		/// <summary>
		/// callBack sets it when a "renamed" property is present. Properties writes that property
		/// only when this is true, so a restored custom name survives the next save.
		/// </summary>
		public bool Renamed;

		/// <summary>
		/// Custom title bar created by EnableAdvancedTitleBar; IsAdvancedTitleBarMode tests it for
		/// null, and null means the plain form caption is in use.
		/// </summary>
		public TitleToolStrip titleToolStrip;

		/// <summary>
		/// Position and size of the normal window state, kept by OnMove and OnResize only while
		/// WindowState is Normal, so saved settings hold the restored bounds even when the panel is
		/// maximized or minimized.
		/// </summary>
		public int _Left;
		public int _Top;
		public int _Width;
		public int _Height;
		/// <summary>
		/// Width and height read from saved properties by callBack. They are reduced by a border
		/// allowance before being applied and copied into _Width and _Height.
		/// </summary>
		public int docWidth;
		public int docHeight;

		private HotKeysBase hotKeysBase;
		private NetTrader.controls.screen.TextSearcherScreen findDlg;

		public ToolStripMenuItem floatItem;
		public ToolStripMenuItem headerItem;
		public ToolStripMenuItem OEitem;
		public ToolStripMenuItem L2item;
		public ToolStripMenuItem itemDetails;
		public ToolStripMenuItem itemGroupBy;
		public ToolStripMenuItem itemGroupBy2;
		public ToolStripMenuItem itemGroupBy3;
		public ToolStripMenuItem detachItem;
		protected ToolStripMenuItem itemAutosize;
		protected ToolStripMenuItem itemSort;
		protected ToolStripMenuItem itemGrid;
		protected ToolStripMenuItem itemScrolls;
		protected ToolStripMenuItem item;
		protected ToolStripMenuItem itemScin;
		protected ToolStripMenuItem itemAutomaticLayout;
		private ToolStripMenuItem itemFilter;
		private ToolStripMenuItem itemFilterSel;
		private ToolStripMenuItem itemFilterNonSel;
		private ToolStripMenuItem itemFilterShowAll;
		private ToolStripMenuItem filterLock;

		/// <summary>
		/// The group-by submenus are built from the table's columns on the first opening only.
		/// Later openings just update visibility and check marks, so columns added afterwards get
		/// no entries.
		/// </summary>
		private bool itemGroupByInitialized = false;

		/// <summary>
		/// Backing delegates for the ChangeAttachMode and ChangeDockMode events. The Detached
		/// setter raises the first through RaiseChangeAttachMode, and callBack raises the second
		/// after restoring the float flag.
		/// </summary>
		private EventHandler eventAttach;
		private EventHandler eventDock;

		protected BaseApplication FApp;

		/// <summary>
		/// Together with LinkingEnabled and Utils.useLinking, decides in UpdateTotal whether the
		/// title bar offers its link menu.
		/// </summary>
		public bool UserLinkingEnabled = true;
		/// <summary>
		/// Link group code. NotLinked (1) isolates the panel, LinkedAll (0) matches any code other
		/// than NotLinked, and any other value matches only the same code, as isLinked checks.
		/// </summary>
		private int _link = NotLinked;

		#region Change panel state event
		/// <summary>
		/// Make panel topmost
		/// </summary>
		public void ActivatePanel()
		{
			// Without docking content the form itself is activated. Otherwise only a floating host
			// window is brought forward; a docked panel whose parent form is not a FloatingForm is
			// left as it is.
			if (DockMgrContent == null)
			{
				Activate();
				return;
			}
			FloatingForm fwindow = null;
			if (DockMgrContent.ParentWindowContent != null && ((ContainerControl)DockMgrContent.ParentWindowContent).ParentForm != null)
			{
				fwindow = ((ContainerControl)DockMgrContent.ParentWindowContent).ParentForm as FloatingForm;
			}
			if (fwindow != null)
				fwindow.Activate();
		}

		public virtual void ClosePanel()
		{
			// A docked panel is hidden through its docking manager instead of closed, so the form
			// and its content object stay alive. Only panels outside the docking manager are
			// actually closed.
			if (inClosingNow)
				return;
			inClosingNow = true;
			if (DockMgrContent != null)
				DockMgrContent.DockingManager.HideContent(DockMgrContent);
			else
				Close();
			inClosingNow = false;
		}
		public void CheckMouse()
		{
			
			// Converts the screen cursor position into client coordinates and hands the check to
			// the title bar only when the cursor lies within the bar's bounds.
			if (titleToolStrip == null)
				return;
			if (titleToolStrip.Bounds.Contains(this.PointToClient(Cursor.Position)))
				titleToolStrip.CheckMouse();
		}
		/// <summary>
		/// Calculates size and position relative to the main window.
		/// </summary>
		private void CreateRelation()
		{
			// Each value is a fraction of the main window. For example, a 400-pixel-wide panel in
			// a 1600-pixel-wide main window stores width 0.25, which UpdateSize turns back into
			// 400 pixels, or into 500 after the main window grows to 2000.
			lockingInfo = new RelationCoord();
			if (!floatState && !Detached)
			{
				// Width and left are divided by the main window's Width, while height and top are
				// divided by its ClientHeight. UpdateSize multiplies by the same pairs, so the two
				// methods must stay in step.
				lockingInfo.width = (double)Width / (double)com.bravoro.zendetro.gui.NetTrader.getInstance().Width;
				lockingInfo.heigth = (double)Height / (double)com.bravoro.zendetro.gui.NetTrader.getInstance().ClientHeight;
				lockingInfo.left = (double)Left / (double)com.bravoro.zendetro.gui.NetTrader.getInstance().Width;
				lockingInfo.top = (double)Top / (double)com.bravoro.zendetro.gui.NetTrader.getInstance().ClientHeight;
				return;
			}
			// A dockable panel that sits in a dock zone stores only the zone's size, with no
			// position. A floating one, or one without a zone, falls through and keeps no
			// relation.
			if (floatState && DockMgrContent.ParentWindowContent != null && DockMgrContent.ParentWindowContent.State != Crownwood.DotNetMagic.Docking.State.Floating && DockMgrContent.ParentWindowContent.ParentZone != null)
			{
				lockingInfo.width = (double)DockMgrContent.ParentWindowContent.ParentZone.Width / (double)com.bravoro.zendetro.gui.NetTrader.getInstance().Width;
				lockingInfo.heigth = (double)DockMgrContent.ParentWindowContent.ParentZone.Height / (double)com.bravoro.zendetro.gui.NetTrader.getInstance().ClientHeight;
				return;
			}
			// Reached for detached panels and for dockable panels that are floating or outside a
			// zone. With no relation kept, UpdateSize leaves them unchanged.
			lockingInfo = null;
		}

		/// <summary>
		/// Restores size and position from the stored relative size.
		/// </summary>
		public void UpdateSize(double xK, double yK)
		{
		
			// The new bounds come from the main window's current size times the stored fractions,
			// rounded to whole pixels. Any exception is swallowed, so a failure part way through
			// leaves whatever bounds were already assigned.
			try
			{
				if (lockingInfo != null)
				{
					if (!floatState && !Detached)
					{
						Width = (int)Math.Round((double)com.bravoro.zendetro.gui.NetTrader.getInstance().Width * lockingInfo.width);
						Height = (int)Math.Round((double)(com.bravoro.zendetro.gui.NetTrader.getInstance().ClientHeight) * lockingInfo.heigth);
						Left = (int)Math.Round((double)com.bravoro.zendetro.gui.NetTrader.getInstance().Width * lockingInfo.left);
						Top = (int)Math.Round((double)com.bravoro.zendetro.gui.NetTrader.getInstance().ClientHeight * lockingInfo.top);
					}
					
					else if (floatState && DockMgrContent.ParentWindowContent.State != Crownwood.DotNetMagic.Docking.State.Floating && DockMgrContent.ParentWindowContent.ParentZone != null)
					{
						DockMgrContent.ParentWindowContent.ParentZone.Width = (int)Math.Round((double)com.bravoro.zendetro.gui.NetTrader.getInstance().Width * lockingInfo.width);
						DockMgrContent.ParentWindowContent.ParentZone.Height = (int)Math.Round((double)com.bravoro.zendetro.gui.NetTrader.getInstance().ClientHeight * lockingInfo.heigth);
					}
				}
			}
			catch 
			{
			}
		}

		public PanelState PanelState
		{
			set
			{
				// Pushes the underlying flags toward the requested mode before storing it. Normal
				// clears Detached and floatState, Detach clears floatState and then sets Detached,
				// and Dockable only sets floatState. Those setters assign PanelState themselves,
				// so listeners can receive intermediate states before the final value is stored
				// and raised here.
				switch (value)
				{
					case PanelState.Normal:
						if (Detached)
							Detached = false;
						if (floatState)
							floatState = false;
						break;
					case PanelState.Detach:
						if (floatState)
							floatState = false;
						if (!Detached)
							Detached = true;
						break;
					case PanelState.Dockable:
						if (!floatState)
							floatState = true;
						break;
				}
				panelState = value;
				if (panelStateChanged != null)
					panelStateChanged(panelState);
			}
			get { return panelState; }
		}

		private PanelState panelState;
		private PanelStateChangeHandler panelStateChanged;

		/// <summary>
		/// Raised after the panel state has changed.
		/// </summary>
		public event PanelStateChangeHandler PanelStateChanged
		{
			add { panelStateChanged += value; }
			remove { panelStateChanged -= value; }
		}
		#endregion

		bool locked = false;
		/// <summary>
		/// Isn't allowed size changes, location changes. WindowState
		/// </summary>
		public virtual bool Locked
		{
			get
			{
				return locked;
			}
			set
			{
				// Locking an attached, non-floating panel swaps to a fixed tool-window border so
				// it can't be resized, and unlocking restores the sizable border. Detached and
				// floating panels keep their border. Locking records the relative size once
				// through CreateRelation, and unlocking drops it, which stops UpdateSize from
				// resizing the panel.
				locked = value;
                if (titleToolStrip != null)
                    titleToolStrip.LockedMode = value;
				if (!Detached)
				{
					if (locked && !floatState)
						this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
					else if (!floatState)
						this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
				}
				if (locked)
				{
					if (lockingInfo == null)
						CreateRelation();
				}
				else
					lockingInfo = null;
			}
		}

		/// <summary>
		/// Gives subclasses the Form's own creation parameters without the caption and
		/// extended-style changes applied by the override below.
		/// </summary>
		protected CreateParams BaseCreateParams
		{
			get { return base.CreateParams; }
		}
		/// <summary>
		/// WinForms reads this whenever the window handle is created. Attached panels lose the
		/// WS_CAPTION bits and get only the tool-window extended style; detached panels get only
		/// the app-window extended style.
		/// </summary>
		protected override System.Windows.Forms.CreateParams CreateParams
		{
			get
			{
				System.Windows.Forms.CreateParams @params;
				@params = base.CreateParams;
				if(!Detached)
				{
					@params.Style = @params.Style & ~WS_CAPTION;
					@params.ExStyle = WS_EX_TOOLWINDOW;
				}
				else
					@params.ExStyle = WS_EX_APPWINDOW;
				
				return @params;
			}
		}
		/// <summary>
		/// Only a resize in the Normal state updates _Width and _Height, so maximizing keeps the
		/// restored size for saving. Every resize marks the panel as changed.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			if (WindowState == FormWindowState.Normal)
			{
				_Width = Width;
				_Height = Height;
			}
			wasChanged = true;
			lastWindowState = WindowState;
			base.OnResize(e);
		}

		FormWindowState lastWindowState;

		/// <summary>
		/// Writes 64 into the index -20 window slot, adds the WS_CAPTION bits to the style, then
		/// moves Height up and back by one pixel to force a resize with the new styles in place.
		/// RestoreAfterLayout undoes both by writing 128 and clearing WS_CAPTION. The Detached
		/// setter calls this before it drops the MDI parent.
		/// </summary>
		public void PrepareForLayout()
		{
			int lProps = GetWindowLong(this.Handle, -20);
			SetWindowLong(this.Handle, -20, 64);

			int curr = GetWindowLong(this.Handle, GWL_STYLE);
			SetWindowLong(this.Handle, GWL_STYLE, curr | WS_CAPTION);
			this.Height += 1;
			this.Height -= 1;
		}

		public void RestoreAfterLayout()
		{
			int lProps = GetWindowLong(this.Handle, -20);
			SetWindowLong(this.Handle, -20, 128);

			int curr = GetWindowLong(this.Handle, GWL_STYLE);
			SetWindowLong(this.Handle, GWL_STYLE, curr & ~WS_CAPTION );
		}

		/// <summary>
		/// Caption bits removed from attached and detached panels and temporarily restored by
		/// PrepareForLayout. GWL_STYLE is the index of the main style slot passed to GetWindowLong
		/// and SetWindowLong.
		/// </summary>
		protected int WS_CAPTION = 0xC00000;
		protected int GWL_STYLE = -16;

		// Mono's user32 has no window-style calls: the window then goes on with the style it has.
		public static int SetWindowLong(IntPtr hWnd,int nIndex,int dwNewLong)
		{
			try { return SetWindowLongUser32(hWnd, nIndex, dwNewLong); } catch (EntryPointNotFoundException) { return 0; }
		}

		public static int GetWindowLong(IntPtr hWnd,int nIndex)
		{
			try { return GetWindowLongUser32(hWnd, nIndex); } catch (EntryPointNotFoundException) { return 0; }
		}

		/// <summary>
		/// Raw user32 imports. Code in this class calls them only through the wrappers above, so a
		/// missing entry point yields 0 instead of an exception.
		/// </summary>
		[DllImport("USER32.DLL", EntryPoint = "SetWindowLong")]
		private static extern int SetWindowLongUser32(IntPtr hWnd,int nIndex,int dwNewLong);

		[DllImport("USER32.DLL", EntryPoint = "GetWindowLong")]
		private static extern int GetWindowLongUser32(IntPtr hWnd,int nIndex);

		#region Header management
		/// <summary>
		/// Сhange mode of panels
		/// </summary>
		/// <param name="mode">New view mode</param>
		public virtual void SetViewMode(SelectedTableViewMode mode)
		{
			// Keeps the table and the title bar in the same view mode. callBack restores the saved
			// mode through this virtual method, so an override also takes effect when settings are
			// loaded.
			if (list2 != null)
				list2.ViewMode = mode;
			if (titleToolStrip != null)
				titleToolStrip.SetViewMode(mode);
		}

		/// <summary>
		/// Where panel show all its content.
		/// </summary>
		public virtual SelectedTableNew list2
		{
			get { return _list2; }
			set { _list2 = value; }
		}
		private SelectedTableNew _list2;

		/// <summary>
		/// Whether a row of the account passes list2's filter on the account column. Without a
		/// filter, or with no comparer on that column, everything shows. Or needs one comparer
		/// equal to the account, and And needs all of them. The account is read only when a
		/// comparer on the column asks for it.
		/// </summary>
		protected bool IsAccountShown(int column, Func<string> account)
		{
			// Example: with rule Or and comparers for accounts A and B on the column, a row of B
			// gives false||false||true and shows, while a row of C stays false and hides. With
			// rule And both comparers must equal the account. Once res is settled,
			// short-circuiting skips the remaining account() calls.
			if (!list2.filter.FilterEnabled)
				return true;
			bool res = true;
			if (list2.filter.FilteringRule == FilteringRule.Or)
				res = false;
			bool have = false;
			foreach (NewComparer nc in list2.filter.getFilterCollection())
			{
				if (nc.ColIndex == column)
				{
					have = true;
					if (list2.filter.FilteringRule == FilteringRule.Or)
						res = res || nc.What == account();
					else
						res = res && nc.What == account();
				}
			}
			// have stays false when no comparer targets this column; the row then shows whatever
			// res holds, e.g. false for an Or filter on other columns only.
			return res || !have;
		}

		/// <summary>
		/// Title bar color of the active panel.
		/// </summary>
		public Color ActiveCaptionColor
		{
			get { return activeCaptionColor; }
			set { activeCaptionColor = value; }
		}
		private Color activeCaptionColor = System.Drawing.Color.FromArgb(((byte)(183)), ((byte)(206)), ((byte)(255)));
		#endregion

		/// <summary>
		/// Name of panel, that user see.
		/// </summary>
		public virtual string VisName
		{
			get { return visName; }
			// Propagates the name to every place it appears: form Text, the custom caption when
			// there is one, and the docking content's title, host window text and full title. The
			// DockMgrContent setter also copies visName into FullTitle, so setting the name before
			// the content exists still reaches it.
			set
			{
				visName = value;
				Text = value;
				
				if (IsAdvancedTitleBarMode)
					titleToolStrip.Caption = value;
				
				if (DockMgrContent != null)
				{
					DockMgrContent.Title = VisName;
					if (DockMgrContent.ParentWindowContent != null)
						((System.Windows.Forms.Control)DockMgrContent.ParentWindowContent).Text = VisName;
					DockMgrContent.FullTitle = VisName;
				}
			}
		}
		private string visName = "";
		/// <summary>
		/// Folder under the user's application-data path, built in the constructor with backslash
		/// separators. The layout template dialogs start there, and default templates are stored in
		/// it.
		/// </summary>
		protected string defDir;
	
		#region Title management
		/// <summary>
		/// Text in amount part of title toolstrip in panel
		/// </summary>
		public virtual string AmountText
		{
			// Reads return an empty string when there is no title bar. Writes are dropped unless
			// the title bar exists and ShowAmountText is on, so ShowAmountText has to be on before
			// values that should appear are set.
			get
			{
				if (titleToolStrip != null)
                    return titleToolStrip.AmountText;
				return "";
			}
			set 
			{
				if (titleToolStrip != null && ShowAmountText)
					titleToolStrip.AmountText = value;
			}
		}

		public void SetAmountText(string text)
		{
			AmountText = text;
		}

		public bool ShowAmountText
		{
			get { return showAmountText; }
			set { showAmountText = value; }
		}
		private bool showAmountText;
		#endregion

		/// <summary>
		/// Was value in panel changed, after last recalculating.
		/// </summary>
		public bool wasChanged
		{
			get { return _wasChanged;}
			set { _wasChanged = value; }
		}
		private bool _wasChanged = false;

		/// <summary>
		/// Hides Form.Icon so that a new icon also reaches the custom title bar. Code that holds
		/// the panel as a plain Form sets only the base icon.
		/// </summary>
		public new System.Drawing.Icon Icon
		{
			get { return base.Icon; }
			set
			{
				base.Icon = value;
				if (IsAdvancedTitleBarMode)
					titleToolStrip.Icon = value;
			}
		}

		/// <summary>
		/// Panel is represented in separated window.
		/// </summary>
		public bool Detached
		{
			// A dockable panel can't be detached, so the call is ignored while floatState is true.
			// Attaching makes the form an MDI child of the main window only if it has no parent
			// yet. Detaching prepares the window styles, drops the MDI parent and strips
			// WS_CAPTION again. The attach event fires before PanelState changes, and assigning an
			// unchanged value reruns all these steps.
			get { return _detached; }
			set
			{
				if (floatState)
					return;
				_detached = value;
				if (!_detached)
				{
					if (MdiParent == null)
					{
						MdiParent = com.bravoro.zendetro.gui.NetTrader.getInstance();
						this.BringToFront();
					}
				}
				else
				{
					PrepareForLayout();
					MdiParent = null;

					int curr = GetWindowLong(this.Handle, GWL_STYLE);
					SetWindowLong(this.Handle, GWL_STYLE, curr & ~WS_CAPTION);
				}
                RaiseChangeAttachMode();
                if (_detached)
					PanelState = PanelState.Detach;
				else
					PanelState = PanelState.Normal;
			}
		}
		private bool _detached = false;

		/// <summary>
		/// Shows the header in thin mode.
		/// </summary>
		public bool ThinHeader
		{
			// Stored in _linkedShow and saved as the "captionVisible" property. Only the title
			// bar's thin mode changes; the form itself is untouched.
			get { return _linkedShow; }
			set
			{
				_linkedShow = value;
				if (titleToolStrip != null)
					titleToolStrip.ThinMode = _linkedShow;
			}
		}
		bool _linkedShow = false;

		/// <summary>
		/// Context menu shared by all panels. Subclasses and addMenusToEnd fill it, the constructor
		/// hooks its prepare and opening events, and destroy empties it and sets it to null.
		/// </summary>
		public LockableMenu popupMenu1 = new LockableMenu();

		#region Contructors
		/// <summary>
		/// By the time TradePanel processes the new panel, the designer components, hot-key
		/// registration, defDir and menu hooks are in place. FApp is still null, because the public
		/// constructor assigns it only after this one returns. The panel is registered as a hot-key
		/// handler only if it implements IHotKeyPanel.
		/// </summary>
		protected ApplicationPanelNew()
		{
			InitializeComponent();

			StartPosition = FormStartPosition.Manual;

			this.AllowDrop = true;
			this.KeyPreview = true;
			AddFormHotKeys();

			defDir = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\" + Const.defaultDirTrader + @"\";
            this.SetStyle(ControlStyles.Selectable, true);
			this.AutoScaleMode = AutoScaleMode.None;

			popupMenu1.OnPrepare += new EventHandler(popupMenu1_OnPrepare);
            popupMenu1.Opening += new CancelEventHandler(popupMenu1_Opening);

            // An otherwise empty legacy ContextMenu is attached for its Popup event.
            // Right-clicking the form runs show_Popup, which then decides whether to show
            // popupMenu1 or the column-header menu.
            System.Windows.Forms.ContextMenu contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.ContextMenu = contextMenu1;
			contextMenu1.Popup += new System.EventHandler(this.show_Popup);

			if (TradePanel.TradePanelInstance != null)
				TradePanel.TradePanelInstance.ProcessInitAppPanel(this);
			
            MinimumSize = new Size(200, 30);

			hotKeysBase = new HotKeysBase();
		}
		/// <summary>
		/// Contructor
		/// </summary>
		/// <param name="app"></param>
		public ApplicationPanelNew(BaseApplication app): this()
		{
			// FApp is assigned only here. Without it the image-list getters return null, so menu
			// builders that index into those lists need a panel created through this constructor.
			FApp = app;
			StartPosition = FormStartPosition.Manual;
		}

		#region Componnet Designer Region

		private System.ComponentModel.IContainer components;
		public ImageList imageList2;

		/// <summary>
		/// Designer-generated setup that loads imageList2 from the form's resources with empty key
		/// names and sets the initial client size.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ApplicationPanelNew));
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
			// 
			// ApplicationPanelNew
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 273);
			this.Name = "ApplicationPanelNew";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.ResumeLayout(false);

		}
		#endregion
		#endregion

		/// <summary>
		/// preparePopup disables all but the last this-many items of popupMenu1 when no row is
		/// selected. For example, with 15 items and the default 11, the first 4 are disabled.
		/// </summary>
		public int tableMenuSize = 11;

		/// <summary>
		/// Adds a separator only when the menu already has items, then a submenu whose entries open
		/// other panel kinds through TradePanel. Each entry is created but stays hidden unless
		/// MultiDataCache allows the function named beside it. The image indexes pick icons from
		/// the panels toolbar list.
		/// </summary>
		public virtual void addMenusNew()
		{
			ToolStripMenuItem windowMenu = new ToolStripMenuItem();

            if (popupMenu1.Items.Count > 0)
				popupMenu1.Items.Add(new ToolStripSeparator());

			ToolStripMenuItem subscrMenu = new ToolStripMenuItem();
			subscrMenu = new ToolStripMenuItem(Resources.getResource("subscr.popup.new"));
			subscrMenu.Tag = "subscr.popup.new";
			popupMenu1.Items.Add(subscrMenu);

			windowMenu = new ToolStripMenuItem(Resources.getResource("panel.neworder"), GetImageList_PanelsToolBar().Images[9], new System.EventHandler(showOrder));
			windowMenu.Tag = "panel.neworder";
			subscrMenu.DropDownItems.Add(windowMenu);
			windowMenu.Visible = FApp.MultiDataCache.isAllowed("FUNCTION_TRADING", null);

			windowMenu = new ToolStripMenuItem(Resources.getResource("panel.chart"), GetImageList_PanelsToolBar().Images[1], new System.EventHandler(showChart));
			windowMenu.Tag = "panel.chart";
			subscrMenu.DropDownItems.Add(windowMenu);
			windowMenu.Visible = FApp.MultiDataCache.isAllowed("FUNCTION_CHART", null);

			windowMenu = new ToolStripMenuItem(Resources.getResource("panel.level2"), GetImageList_PanelsToolBar().Images[26], new System.EventHandler(showL2));
			windowMenu.Tag = "panel.level2";
			subscrMenu.DropDownItems.Add(windowMenu);
			windowMenu.Visible = FApp.MultiDataCache.isAllowed("FUNCTION_LEVEL2", null);

			windowMenu = new ToolStripMenuItem(Resources.getResource("panel.quotes"), GetImageList_PanelsToolBar().Images[14], new System.EventHandler(showQuotes));
			windowMenu.Tag = "panel.quotes";
			subscrMenu.DropDownItems.Add(windowMenu);
			windowMenu.Visible = FApp.MultiDataCache.isAllowed("FUNCTION_QUOTES", null);

			windowMenu = new ToolStripMenuItem(Resources.getResource("panel.options"), GetImageList_PanelsToolBar().Images[11], new System.EventHandler(showOption));
			windowMenu.Tag = "panel.options";
			subscrMenu.DropDownItems.Add(windowMenu);
			windowMenu.Visible = FApp.MultiDataCache.isAllowed("FUNCTION_OPTIONS", null);

			windowMenu = new ToolStripMenuItem(Resources.getResource("panel.trades"), GetImageList_PanelsToolBar().Images[29], new System.EventHandler(showTimes));
			windowMenu.Tag = "panel.trades";
			subscrMenu.DropDownItems.Add(windowMenu);
			windowMenu.Visible = FApp.MultiDataCache.isAllowed("FUNCTION_LEVEL2", null);
		}

		/// <summary>
		/// Builds the common tail of the menu: View with layout templates, colors, font and table
		/// toggles; Set filter; Export; Group by; Columns Manager; and Trigger Manager when
		/// triggers are allowed. Subclasses then append through addBottomMenu. Items are tagged
		/// with their resource keys for GetMenuCommandById, and toggle items are kept in fields so
		/// preparePopup and callBack can read and set their checks.
		/// </summary>
		public void addMenusToEnd(bool addMnNew)
		{
			if (addMnNew)
				addMenusNew();

            if (popupMenu1.Items.Count > 0)
                popupMenu1.Items.Add(new ToolStripSeparator());

            ToolStripMenuItem pop1 = new ToolStripMenuItem(Resources.getResource("popup.view"), GetImageList_ActionToolbar().Images[5]);
			pop1.Tag = "popup.view";
            popupMenu1.Items.Add(pop1);

			ToolStripMenuItem layoutMenu = new ToolStripMenuItem(Resources.getResource("popup.layout"));
			layoutMenu.Tag = "popup.layout";
			pop1.DropDownItems.Add(layoutMenu);

			// Clicking an entry passes its visible text straight to list2.SetStyle, so the entry
			// texts double as the style names.
			itemScin = new System.Windows.Forms.ToolStripMenuItem("Cell scin");
			itemScin.DropDownItems.Add("Default");
			itemScin.DropDownItems.Add("FXBoard");
			itemScin.DropDownItems.Add("FXBoardOld");
			itemScin.DropDownItemClicked += new ToolStripItemClickedEventHandler(itemScin_DropDownItemClicked);

			item = new ToolStripMenuItem(Resources.getResource("popup.loadshem"));
			item.Click += new EventHandler(loadshem);
			item.Tag = "popup.loadshem";
			layoutMenu.DropDownItems.Add(item);

			item = new ToolStripMenuItem(Resources.getResource("popup.saveshem"));
			item.Click += new EventHandler(saveshem);
			item.Tag = "popup.saveshem";
			layoutMenu.DropDownItems.Add(item);

			layoutMenu.DropDownItems.Add(new ToolStripSeparator());

			item = new ToolStripMenuItem(Resources.getResource("popup.loadshemdef"));
			item.Click += new EventHandler(loadshemdef);
			item.Tag = "popup.loadshemdef";
			layoutMenu.DropDownItems.Add(item);

			item = new ToolStripMenuItem(Resources.getResource("popup.saveshemdef"));
			item.Click += new EventHandler(saveshemdef);
			item.Tag = "popup.saveshemdef";
			layoutMenu.DropDownItems.Add(item);
		
			item = new ToolStripMenuItem(Resources.getResource("popup.colors"));
			item.Click += new System.EventHandler(this.clickColorsSettings);
			item.Tag = "popup.colors";
			pop1.DropDownItems.Add(item);

			item = new ToolStripMenuItem(Resources.getResource("popup.font"));
			item.Click += new EventHandler(clickFont);
			item.Tag = "popup.font";
			pop1.DropDownItems.Add(item);

			// Initial checks assume autosize off and grid and scrollbars on; callBack later syncs
			// these checks with the saved table flags.
			itemAutosize = new ToolStripMenuItem(Resources.getResource("popup.autosize"));
			itemAutosize.Click += new System.EventHandler(clickAutosize);
			itemAutosize.Tag = "popup.autosize";
			itemAutosize.Checked = false;
			pop1.DropDownItems.Add(itemAutosize);

			itemAutomaticLayout = new ToolStripMenuItem("Automatic layout");
			itemAutomaticLayout.Click += new EventHandler(itemAutomaticLayout_Click);
			itemAutomaticLayout.Tag = "popup.automaticLayout";
			itemAutomaticLayout.Checked = false;
			pop1.DropDownItems.Add(itemAutomaticLayout);

			itemSort = new ToolStripMenuItem(Resources.getResource("popup.sort"));
			itemSort.Click += new System.EventHandler(this.clickSort);
			itemSort.Tag = "popup.sort";
			pop1.DropDownItems.Add(itemSort);

			itemGrid = new ToolStripMenuItem(Resources.getResource("popup.grid"));
			itemGrid.Click += new System.EventHandler(this.clickGrid);
			itemGrid.Checked = true;
			itemGrid.Tag = "popup.grid";
			pop1.DropDownItems.Add(itemGrid);

			itemScrolls = new ToolStripMenuItem(Resources.getResource("popup.scrolls"));
			itemScrolls.Click += new System.EventHandler(this.clickScrolls);
			itemScrolls.Checked = true;
			itemScrolls.Tag = "popup.scrolls";
			pop1.DropDownItems.Add(itemScrolls);

			item = new ToolStripMenuItem(Resources.getResource("popup.settings"));
			item.Click += new System.EventHandler(this.clickProperties);
			item.Tag = "popup.settings";
			pop1.DropDownItems.Add(item);

			ToolStripMenuItem setFilterMenu = new ToolStripMenuItem(Resources.getResource("popup.set_filter"), GetImageList_ActionToolbar().Images[2]);
			setFilterMenu.Tag = "popup.set_filter";
			setFilterMenu.DropDownOpening += new EventHandler(setFilterMenu_DropDownOpening);
            popupMenu1.Items.Add(setFilterMenu);

			item = new ToolStripMenuItem(Resources.getResource("popup.filter"));
			item.Click += new System.EventHandler(this.clickFilter);
			item.Tag = "popup.filter";
			setFilterMenu.DropDownItems.Add(item);
			itemFilter = item;

			item = new ToolStripMenuItem(Resources.getResource("popup.filter_sel"));
			item.Click += new System.EventHandler(this.showSel);
			item.Tag = "popup.filter_sel";
			setFilterMenu.DropDownItems.Add(item);
			itemFilterSel = item;

			item = new ToolStripMenuItem(Resources.getResource("popup.filter_nonsel"));
			item.Click += new System.EventHandler(this.showNonSel);
			item.Tag = "popup.filter_nonsel";
			setFilterMenu.DropDownItems.Add(item);
			itemFilterNonSel = item;

			ToolStripMenuItem showAllItem = new ToolStripMenuItem(Resources.getResource("popup.filter_showall"));
			showAllItem.Click += new System.EventHandler(this.showAll);
			showAllItem.Tag = "popup.filter_showall";
			setFilterMenu.DropDownItems.Add(showAllItem);
			itemFilterShowAll = showAllItem;

			// Disabled two-line note, shown only while the filter is locked, in place of the
			// hidden filter commands.
			filterComments = new ToolStripLabel(Resources.getResource("popup.filter_comment1") + "\n" + Resources.getResource("popup.filter_comment2"));
			filterComments.TextAlign = ContentAlignment.MiddleLeft;
			filterComments.Font = new Font("Arial", 7f, FontStyle.Regular);
			filterComments.Enabled = false;
			setFilterMenu.DropDownItems.Add(filterComments);

			// The caption set here is replaced each time the submenu opens, depending on whether
			// the filter is locked.
			item = new ToolStripMenuItem(Resources.getResource("Lock filter"));
			item.Click += new System.EventHandler(lockFilterItem_Click);
			item.Tag = "popup.filter_lock";
			setFilterMenu.DropDownItems.Add(item);
			filterLock = item;

			setFilterMenu.DropDownItems.Add(new ToolStripSeparator());

			item = new ToolStripMenuItem(Resources.getResource("popup.find"), GetImageList_ActionToolbar().Images[26], new System.EventHandler(clickFind));
			item.Tag = "popup.find";
			setFilterMenu.DropDownItems.Add(item);

			ToolStripMenuItem exportItem = new ToolStripMenuItem(Resources.getResource("popup.export"), GetImageList_ActionToolbar().Images[11]);
			exportItem.Tag = "popup.export";
            popupMenu1.Items.Add(exportItem);

			item = new ToolStripMenuItem(Resources.getResource("popup.printer"), GetImageList_ActionToolbar().Images[4], new System.EventHandler(this.clickPrint));
			item.Tag = "popup.printer";
			exportItem.DropDownItems.Add(item);

			item = new ToolStripMenuItem(Resources.getResource("popup.excel"), GetImageList_ActionToolbar().Images[23], new System.EventHandler(this.clickExport));
			item.Tag = "popup.excel";
			exportItem.DropDownItems.Add(item);

			item = new ToolStripMenuItem(Resources.getResource("popup.html"), null, new System.EventHandler(this.clickHTML));
			item.Tag = "popup.html";
			exportItem.DropDownItems.Add(item);

			item = new ToolStripMenuItem(Resources.getResource("popup.clipboard"), GetImageList_ActionToolbar().Images[25], new System.EventHandler(this.copyToClipboard));
			item.Tag = "popup.clipboard";
			exportItem.DropDownItems.Add(item);

			item = new ToolStripMenuItem(Resources.getResource("popup.makeshot"), GetImageList_ActionToolbar().Images[24], new EventHandler(makeShot));
			item.Tag = "popup.makeshot";
			exportItem.DropDownItems.Add(item);

			item = new ToolStripMenuItem(Resources.getResource("popup.makeshot_email"), GetImageList_ActionToolbar().Images[27], new EventHandler(emailShot));
			item.Tag = "popup.makeshot_email";
			exportItem.DropDownItems.Add(item);

			// Starts with only the None entry, tagged level 0 and column -1. Column entries and
			// the nested then-group-by menus are added by show_Popup2 the first time the submenu
			// opens.
			itemGroupBy = new ToolStripMenuItem(Resources.getResource("group_by"));
			itemGroupBy.Tag = "popup.group_by";
			itemGroupBy.DropDownOpening += new EventHandler(show_Popup2);
			itemGroupBy.DropDownItemClicked += new ToolStripItemClickedEventHandler(itemGroupBy_DropDownItemClicked);
            popupMenu1.Items.Add(itemGroupBy);
			ToolStripMenuItem t = new ToolStripMenuItem(Resources.getResource("None"));
			t.CheckOnClick = true;
			t.Tag = new GroupLevelTag(0, -1);
			itemGroupBy.DropDownItems.Add(t);

			item = new ToolStripMenuItem(Resources.getResource("Columns Manager") + "...");
			item.Click += new EventHandler(clickColumnManager);
			item.Tag = "popup.column_manager";
            popupMenu1.Items.Add(item);

			item = new ToolStripMenuItem(Resources.getResource("Trigger Manager") + "...");
			item.Click += new EventHandler(clickAlertsManager);
			item.Tag = "popup.alerts_manager";
            // clickAlertsManager checks Const.isAllowTriggers again, so the manager stays closed
            // even when it is reached without this menu item.
            if (Const.isAllowTriggers())
                popupMenu1.Items.Add(item);

			addBottomMenu();
		}
		private ToolStripLabel filterComments;
		/// <summary>
		/// Toggles through the LockFilter property rather than the field, so list2 receives the new
		/// lock state as well.
		/// </summary>
		public void lockFilterItem_Click(object sender, EventArgs e)
		{
			this.LockFilter = !this.LockFilter;
		}

		/// <summary>
		/// While the filter is locked, the four filter commands are hidden, the note appears and
		/// the lock item offers unlocking; when unlocked, the reverse applies. The state is
		/// recomputed on every opening, so nothing else has to keep these items in sync.
		/// </summary>
		void setFilterMenu_DropDownOpening(object sender, EventArgs e)
		{
			if (lockFilter)
			{
				itemFilter.Visible = itemFilterSel.Visible = itemFilterNonSel.Visible = itemFilterShowAll.Visible = false;
				filterLock.Text = Resources.getResource("popup.filter_unlock");
				filterComments.Visible = true;
			}
			else
			{
				itemFilter.Visible = itemFilterSel.Visible = itemFilterNonSel.Visible = itemFilterShowAll.Visible = true;
				filterLock.Text = Resources.getResource("popup.filter_lock");
				filterComments.Visible = false;
			}
		}

		/// <summary>
		/// Toggles the cells panel's own flag only when list2 reports that panel as initialised.
		/// The menu check is refreshed from that flag by preparePopup on the next opening.
		/// </summary>
		void itemAutomaticLayout_Click(object sender, EventArgs e)
		{
			if (list2 != null && list2.CellsPanelInit)
				list2.cellsPanel.AutomaticLayout = !list2.cellsPanel.AutomaticLayout;
		}
		void itemScin_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			if (list2 == null)
				return;
			list2.SetStyle(e.ClickedItem.Text);
		}
		public virtual void addBottomMenu() { }

		/// <summary>
		/// popupMenu1_OnPrepare calls this, and the Opening handler asks the menu to fire that
		/// prepare step. When itemDetails exists and nothing is selected, every item except the
		/// last tableMenuSize is disabled; a selection, or no list2, re-enables all. It then syncs
		/// checks with ThinHeader, floatState and Detached and shows only the toggles that suit the
		/// current view mode.
		/// </summary>
		public virtual void preparePopup()
		{ 
			if (itemDetails != null)
			{
				if (list2 != null && list2.SelectedItems.Count < 1)
				{
					for (int i = 0; i < popupMenu1.Items.Count-tableMenuSize; i++)
					{
						ToolStripItem mnitem = popupMenu1.Items[i];
						mnitem.Enabled = false;
					}
					itemDetails.Enabled = false;
				}
				else
				{
					foreach (ToolStripItem mnitem in popupMenu1.Items)
						mnitem.Enabled = true;
					itemDetails.Enabled = true;
				}
			}
			if (headerItem != null)
				headerItem.Checked = ThinHeader;
			if (floatItem != null)
				floatItem.Checked = floatState;
			if (detachItem != null)
            {
                detachItem.Checked = Detached;
				// The Detached setter ignores changes while the panel is floating, so the detach
				// item is disabled rather than left clickable.
				if(floatState)
					detachItem.Enabled = false;
				else
					detachItem.Enabled = true;
			}

			if (list2 != null)
			{
				// Table mode shows the grid, scroll, sort and autosize toggles. Cells mode shows
				// only the skin list and automatic layout, with the check read from the cells
				// panel. Any other mode is treated like Table but without the sort toggle.
				if (list2.ViewMode == SelectedTableViewMode.Table)
				{
					itemGrid.Visible = true;
					itemScrolls.Visible = true;
					itemSort.Visible = true;
					itemAutosize.Visible = true;
					itemScin.Visible = false;
					itemAutomaticLayout.Visible = false;
				}
				else if (list2.ViewMode == SelectedTableViewMode.Cells)
				{
					itemGrid.Visible = false;
					itemScrolls.Visible = false;
					itemSort.Visible = false;
					itemAutosize.Visible = false;
					itemScin.Visible = true;
					itemAutomaticLayout.Visible = true;
					itemAutomaticLayout.Checked = list2.cellsPanel.AutomaticLayout;
				}
				else
				{
					itemGrid.Visible = true;
					itemScrolls.Visible = true;
					itemSort.Visible = false;
					itemAutosize.Visible = true;
					itemScin.Visible = false;
					itemAutomaticLayout.Visible = false;
				}
			}
		}
		/// <summary>
		/// Handles the legacy ContextMenu's Popup event. The table first gets the chance to show
		/// its own menu, receiving the filter and trigger handlers keyed by menu tag; if it handles
		/// the request, nothing else opens. Otherwise popupMenu1 opens at the cursor when there is
		/// no table or at least one column is visible, and the column-header menu opens when every
		/// column is hidden.
		/// </summary>
		public virtual void show_Popup(object sender, EventArgs e)
		{
			Dictionary<string, EventHandler> additionalItems = new Dictionary<string, EventHandler>();
			// While locked, the lock toggle is the only filter action offered; unlocked, all four
			// filter commands are offered together with the lock toggle.
			if (lockFilter)
			{

				additionalItems.Add("popup.filter_lock", new EventHandler(lockFilterItem_Click));
				filterLock.Text = Resources.getResource("popup.filter_unlock");
			}
			else
			{

				additionalItems.Add("popup.filter", new EventHandler(clickFilter));
				additionalItems.Add("popup.filter_sel", new EventHandler(showSel));
				additionalItems.Add("popup.filter_nonsel", new EventHandler(showNonSel));
				additionalItems.Add("popup.filter_showall", new EventHandler(showAll));
				additionalItems.Add("popup.filter_lock", new EventHandler(lockFilterItem_Click));
			}
			
            additionalItems.Add("popup.trigger_enableAll", new EventHandler(ClickEnableAllAlerts));
            additionalItems.Add("popup.trigger_disableAll", new EventHandler(ClickDisableAllAlerts));
			additionalItems.Add("popup.trigger_show", new EventHandler(clickAlertsManager));

			if (list2 != null && list2.table != null && list2.table.ProcessContextMenu(popupMenu1, additionalItems))
			{
				return;
			}
			if (list2 == null || list2.table.IsHaveAnyvisibleColumn)
			{
				if (floatItem != null)
					floatItem.Checked = floatState;
                popupMenu1.Show(System.Windows.Forms.Cursor.Position);
            }
			else
				list2.table.ColumnHeaderContextMenu.Show(Cursor.Position);
		}
		/// <summary>
		/// Shared by all three group-by levels. The clicked item's GroupLevelTag gives the level (0
		/// to 2) and the column index, with -1 meaning None. Separators and the nested submenu
		/// items carry no such tag, so clicking them does nothing.
		/// </summary>
		void itemGroupBy_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			GroupLevelTag data = e.ClickedItem.Tag as GroupLevelTag;
			if (data != null)
			{
				list2.SetGrouping(data.Level, data.Index);
				list2.Regroup();
			}
		}
		/// <summary>
		/// The first opening builds three parallel lists: level 0 directly in itemGroupBy, level 1
		/// in itemGroupBy2 nested at its end, and level 2 in itemGroupBy3 nested inside that. Each
		/// list is None followed by one entry per column in column order, so entry i+1 belongs to
		/// column i at every level.
		/// </summary>
		void show_Popup2(object sender, EventArgs e)
		{
			if (list2 == null || list2.table == null)
				return;
			if (!itemGroupByInitialized)
			{
			
				foreach (AdvancedDataGridViewTextBoxColumn column in list2.table.Columns)
				{
					ToolStripMenuItem Titem = new ToolStripMenuItem(column.HeaderText);
					Titem.CheckOnClick = true;
					Titem.Tag = new GroupLevelTag(0, column.Index);
					itemGroupBy.DropDownItems.Add(Titem);
				}
				itemGroupBy.DropDownItems.Add(new ToolStripSeparator());
				itemGroupBy2 = new ToolStripMenuItem(Resources.getResource("thenGroupBy"));
				itemGroupBy2.DropDownItemClicked+=new ToolStripItemClickedEventHandler(itemGroupBy_DropDownItemClicked);
				ToolStripMenuItem Titem2 = new ToolStripMenuItem("None");
				Titem2.Tag = new GroupLevelTag(1, -1);
				itemGroupBy2.DropDownItems.Add(Titem2);
				foreach (AdvancedDataGridViewTextBoxColumn column in list2.table.Columns)
				{
					ToolStripMenuItem Titem3 = new ToolStripMenuItem(column.HeaderText);
					Titem3.CheckOnClick = true;
					Titem3.Tag = new GroupLevelTag(1, column.Index);
					itemGroupBy2.DropDownItems.Add(Titem3);
				}
				itemGroupBy.DropDownItems.Add(itemGroupBy2);
				itemGroupBy2.DropDownItems.Add(new ToolStripSeparator());
				itemGroupBy3 = new ToolStripMenuItem(Resources.getResource("thenGroupBy"));
				itemGroupBy3.DropDownItemClicked+=new ToolStripItemClickedEventHandler(itemGroupBy_DropDownItemClicked);
				ToolStripMenuItem Titem4 = new ToolStripMenuItem("None");
				Titem4.Tag = new GroupLevelTag(2, -1);
				itemGroupBy3.DropDownItems.Add(Titem4);
				foreach (AdvancedDataGridViewTextBoxColumn column in list2.table.Columns)
				{
					ToolStripMenuItem Titem5 = new ToolStripMenuItem(column.HeaderText);
					Titem5.CheckOnClick = true;
					Titem5.Tag = new GroupLevelTag(2, column.Index);
					itemGroupBy3.DropDownItems.Add(Titem5);
				}
				itemGroupBy2.DropDownItems.Add(itemGroupBy3);
				itemGroupByInitialized = true;
			}
			// Entry i+1 is hidden for hidden or non-groupable columns. A column grouped at level 0
			// is hidden from levels 1 and 2, and one grouped at level 1 from level 2. Example:
			// GroupIndex {2, -1, -1} checks column 2 at level 0, hides it at the deeper levels,
			// and leaves the None entries of levels 1 and 2 checked.
			for (int i = 0; i < list2.table.Columns.Count; i++)
			{
				AdvancedDataGridViewTextBoxColumn column = list2.table.Columns[i] as AdvancedDataGridViewTextBoxColumn;
				ToolStripMenuItem tiItem_1 = itemGroupBy.DropDownItems[i + 1] as ToolStripMenuItem;
				ToolStripMenuItem tiItem_2 = itemGroupBy2.DropDownItems[i + 1] as ToolStripMenuItem;
				ToolStripMenuItem tiItem_3 = itemGroupBy3.DropDownItems[i + 1] as ToolStripMenuItem;
				if (column.Hidden || !column.AllowGrouping)
				{
					tiItem_1.Visible = false;
					tiItem_2.Visible = false;
					tiItem_3.Visible = false;
				}
				else
				{
					tiItem_1.Visible = true;
					tiItem_2.Visible = true;
					tiItem_3.Visible = true;
				}
				if (list2.table.groupsInfo.GroupIndex[0] == i) 
				{
					tiItem_2.Visible = false;
					tiItem_3.Visible = false;
				}
				if (list2.table.groupsInfo.GroupIndex[1] == i)
				{
					tiItem_3.Visible = false;
				}
				tiItem_1.Checked = list2.table.GroupsInfo.GroupIndex[0] == column.Index;
				tiItem_2.Checked = list2.table.GroupsInfo.GroupIndex[1] == column.Index;
				tiItem_3.Checked = list2.table.GroupsInfo.GroupIndex[2] == column.Index;
			}
			// itemGroupBy2 appears when GroupLevel is at least 1 and itemGroupBy3 when it is at
			// least 2; the None checks follow GroupIndex being -1 at each level.
			itemGroupBy2.Visible = list2.table.GroupsInfo.GroupLevel > 0;
			itemGroupBy3.Visible = list2.table.GroupsInfo.GroupLevel > 1;
			((ToolStripMenuItem)itemGroupBy.DropDownItems[0]).Checked = list2.table.GroupsInfo.GroupIndex[0] == -1;
			((ToolStripMenuItem)itemGroupBy2.DropDownItems[0]).Checked = list2.table.GroupsInfo.GroupIndex[1] == -1;
			((ToolStripMenuItem)itemGroupBy3.DropDownItems[0]).Checked = list2.table.GroupsInfo.GroupIndex[2] == -1;
		}

		public virtual ToolStripMenuItem GetMenuCommandById(string commandId)
		{
            return GetMenuCommandById(popupMenu1.Items, commandId);
		}


		/// <summary>
		/// Depth-first search in which an item's submenu is searched before the item's own tag is
		/// compared, so a parent and a child with the same id yield the child. Only string tags are
		/// compared, so GroupLevelTag items never match. Null means no item carries the id.
		/// </summary>
		public virtual ToolStripMenuItem GetMenuCommandById(ToolStripItemCollection subCommands, string commandId)
		{
            ToolStripMenuItem item;
            for (int i = 0; i < subCommands.Count; i++)
            {
                item = subCommands[i] as ToolStripMenuItem;
                if (item != null)
                {
                    if (item.DropDownItems.Count > 0)
                    {
                        item = GetMenuCommandById(item.DropDownItems, commandId);
                        if (item != null)
                            return item;
                    }
                }
                if (item == null)
                    item = subCommands[i] as ToolStripMenuItem;
                if (item != null)
                {
                    if (item.Tag is string && (string)item.Tag == commandId)
                        return item;
                }
            }
            return null;
		}

        protected virtual void menu_TrackingPopup(object sender, EventArgs e)
        {
            popupMenu1.firePrepare();
        }
		protected virtual void popupMenu1_OnPrepare(object sender, EventArgs e)
		{
			preparePopup();
		}

		private void popupMenu1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			menu_TrackingPopup(sender, (EventArgs)e);
		}

		/// <summary>
		/// Toggles Detached and mirrors the result in detachItem. While floatState is true the
		/// Detached setter ignores the change, so the check simply keeps its old value.
		/// </summary>
		void itemClickFloatState(object sender, System.EventArgs e)
		{
			Detached = !Detached;
			detachItem.Checked = Detached;
		}

		public virtual void clickPrint(object sender, EventArgs e)
		{
			if (list2 != null)
				list2.PrintPreview(Text);
		}

		public virtual void clickFilter(object sender, EventArgs e)
		{
            if (list2 != null)
			    list2.ShowFilter(visName);
		}

		public virtual void clickSelectall(object sender, EventArgs e)
		{
            if(list2 != null)
                list2.selectAll();
		}

		/// <summary>
		/// Any exception from building or showing the export dialog is swallowed, so a failed
		/// export shows nothing to the user.
		/// </summary>
		public virtual void clickExport(object sender, EventArgs e)
		{
			try
			{
                if (list2 != null)
                    new ExportPanelScr(list2).ShowDialog();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// The panel name is suggested as the file name and used as the title of both outcome
		/// messages. Any exception, including one from the save dialog itself, is reported as an
		/// export error.
		/// </summary>
		public virtual void clickHTML(object sender, EventArgs e)
		{
			try
			{
                if (list2 != null)
                {
                    SaveFileDialog d = new SaveFileDialog();
                    d.DefaultExt = "htm";
                    d.Filter = "HTM files(*.htm)|*.htm|All files(*.*)|*.*";
                    d.FileName = VisName;
                    if (d.ShowDialog() == DialogResult.OK)
                    {
                        ReportViewPanel.SaveToHtml(list2.table, d.FileName, VisName);
                        MessageBox.Show("Data was exported sucessfully.", VisName);
                    }
                }
			}
			catch (Exception)
			{
				MessageBox.Show("An error occured during exporting!", VisName);
			}
		}

		/// <summary>
		/// Whatever the table's GetClipboardContent returns is placed on the clipboard as one data
		/// object.
		/// </summary>
		public virtual void copyToClipboard(object sender, EventArgs e)
		{
            if (list2 != null)
            {
			    DataObject content = list2.table.GetClipboardContent();
			    System.Windows.Forms.Clipboard.SetDataObject(content);
			}
		}
		/// <summary>
		/// The manager edits the table's columns in its own dialog. Only on OK are the results
		/// pushed back through SetTableProperties; Cancel leaves the table untouched.
		/// </summary>
		public virtual void clickColumnManager(object sender, EventArgs e)
		{
			if (list2 != null)
			{
				ColumnsManagerScreen cm = new ColumnsManagerScreen(list2.table.Columns, visName, list2 == null ? null : list2.AssociatedItem);
				if (cm.ShowDialog() == DialogResult.OK)
					list2.SetTableProperties(cm.GetColumnCollection);
			}
		}
        /// <summary>
        /// Enables each alert in place without refreshing the table or updating the title bar's
        /// trigger count; ClickDisableAllAlerts does the same with false.
        /// </summary>
        public void ClickEnableAllAlerts(object sender, EventArgs e)
        {
            if (list2 == null)
			    return;
			for (int i = 0; i < list2.alerts.alerts.Count; i++)
				list2.alerts.alerts[i].Enabled = true;
        }
        public void ClickDisableAllAlerts(object sender, EventArgs e)
        {
            if (list2 == null)
                return;
            for (int i = 0; i < list2.alerts.alerts.Count; i++)
                list2.alerts.alerts[i].Enabled = false;
        }
		/// <summary>
		/// Opens the trigger manager with the table's headers and dictionary. On OK the user
		/// decides whether triggers apply to existing rows: Yes undoes the old triggers' effects,
		/// swaps in the new list and applies it, while No only swaps the list. The title bar then
		/// shows the number of triggers and the table is repainted.
		/// </summary>
		public virtual void clickAlertsManager(object sender, EventArgs e)
		{
			if (list2 != null)
			{
				if (!Const.isAllowTriggers())
					return;
				List<string> headers = new List<string>(list2.headers.Length);
				headers.AddRange(list2.headers);
				Alerts.AlertManager am = new Alerts.AlertManager(list2.alerts.alerts, headers, list2.dictionary, visName, FApp.Settings);
				if (am.ShowDialog() == DialogResult.OK)
				{
					if (MessageBox.Show("Apply triggers to existing rows?", "Trigger", MessageBoxButtons.YesNo) == DialogResult.Yes)
					{
						list2.UndoAlert();
						list2.alerts.alerts = am.GetAlerts;
						list2.ApplyAlert();
					}
					else
						list2.alerts.alerts = am.GetAlerts;
					if (list2 != null && list2.table != null)
					{
                        if (titleToolStrip != null)
                        {
                            titleToolStrip.HasTrigger = list2.alerts.Count > 0;
                            titleToolStrip.triggerStr = list2.alerts.Count.ToString();
                        }
						list2.table.Refresh();
					}
				}
			}
		}

		public virtual void clickClearall(object sender, EventArgs e)
		{
            if (list2 != null)
            {
                wasChanged = true;
			    list2.clearAll();
            }
		}

		/// <summary>
		/// Removes each selected item by its ItemId, using an empty id when ItemId is null; null
		/// entries in the selection are skipped.
		/// </summary>
		public virtual void clickClearrow(object sender, EventArgs e)
		{
			if (list2 != null)
			{
                System.Collections.IEnumerator enumerator = list2.SelectedItems.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    ITableItem item = (ITableItem)enumerator.Current;
                    if (item != null)
                        list2.removeItem(item.ItemId ?? "");
                }
			}
		}

		/// <summary>
		/// Opens the generic property screen over a ColorsSettingsNew wrapper built from this
		/// panel, titled with the panel name.
		/// </summary>
		public virtual void clickColorsSettings(object sender, EventArgs e)
		{
			if (list2 == null)
				return;
			ColorsSettingsNew a = new ColorsSettingsNew(this);
			PropertySetupScreen.DynPropScr(a.Properties, a, VisName.ToString() + ", Color ", false, false);
		}

		/// <summary>
		/// The chosen font goes to the table, its default cell style and list2. Header height and
		/// row heights are then recalculated and the detail panel re-applies its column properties,
		/// the same sequence ChangeFont uses.
		/// </summary>
		public virtual void clickFont(object sender, EventArgs e)
		{
            if (list2 != null)
            {
                FontDialog fontDialog = new FontDialog();
                fontDialog.Font = list2.table.Font;
                if (fontDialog.ShowDialog() == DialogResult.OK)
                {
                    list2.table.Font = fontDialog.Font;
                    list2.table.DefaultCellStyle.Font = fontDialog.Font;
                    list2.Font = fontDialog.Font;
                    list2.table.AutoResizeColumnHeadersHeight();
                    list2.table.RecalcRowsHeight();
                    if (list2.detailPanel != null)
                        list2.detailPanel.ApplyColumnsProperties();
                }
            }
		}
		/// <summary>
		/// Steps the table font by one size unit. Shrinking stops below 3: size 3 can go to 2, but
		/// 2 can't shrink further. Growing has no upper limit.
		/// </summary>
		public void ChangeFont(bool increase)
		{
			if (list2 == null || list2.table == null)
				return;
			Font newFont;
			Font fontDialog = list2.table.Font;
			if (fontDialog.Size < 3 && !increase)
				return;
			newFont = new Font(fontDialog.FontFamily, increase ? fontDialog.Size + 1 : fontDialog.Size - 1, fontDialog.Style);

			list2.table.Font = newFont;
			list2.table.DefaultCellStyle.Font = newFont;
			list2.Font = newFont;
			list2.table.AutoResizeColumnHeadersHeight();
			list2.table.RecalcRowsHeight();
			if (list2.detailPanel != null)
				list2.detailPanel.ApplyColumnsProperties();
			
		}

		public virtual void clickAutosize(object sender, EventArgs e)
		{
            if (list2 != null && list2.ViewMode == SelectedTableViewMode.Table && itemAutosize != null)
            {
                if (!itemAutosize.Checked)
                {
                    itemAutosize.Checked = true;
                    list2.table.AutoShrink = true;
                    if (list2.detailPanel != null)
                        list2.detailPanel.DetailGrid.AutoShrink = true;
                }
                else
                {
                    itemAutosize.Checked = false;
                    list2.table.AutoShrink = false;
                    if (list2.detailPanel != null)
                        list2.detailPanel.DetailGrid.AutoShrink = false;
                }
            }

		}

		/// <summary>
		/// A checked item means sorting is blocked. The menu check and BlockSorting are flipped
		/// together, and callBack restores the check from the saved "sortLocked" value.
		/// </summary>
		public virtual void clickSort(object sender, EventArgs e)
		{
			if (list2 != null)
			{
				if (!itemSort.Checked)
				{
					itemSort.Checked = true;
					list2.table.BlockSorting = true;
				}
				else
				{
					itemSort.Checked = false;
					list2.table.BlockSorting = false;
				}
			}
		}

		public virtual void clickGrid(object sender, EventArgs e)
		{
            if (list2 != null)
            {
                if (!itemGrid.Checked)
                {
                    itemGrid.Checked = true;
                    list2.table.ShowGrid = true;
                    if (list2.detailPanel != null)
                        list2.detailPanel.DetailGrid.ShowGrid = true;
                }
                else
                {
                    itemGrid.Checked = false;
                    list2.table.ShowGrid = false;
                    if (list2.detailPanel != null)
                        list2.detailPanel.DetailGrid.ShowGrid = false;
                }
            }
		}

		/// <summary>
		/// Flips the table's scrollbars and the detail grid's together with the menu check; errors
		/// are logged instead of shown.
		/// </summary>
		public virtual void clickScrolls(object sender, EventArgs e)
		{
            if (itemScrolls == null || list2 == null || list2.table == null) return;
            try
            {
                if (!itemScrolls.Checked)
                {
                    if (list2 != null)
                    {
                        itemScrolls.Checked = true;
                        list2.table.ScrollShow = true;
                        if (list2.detailPanel != null)
                            list2.detailPanel.DetailGrid.ScrollShow = true;
                    }
                }
                else if (list2 != null)
                {
                    itemScrolls.Checked = false;
                    list2.table.ScrollShow = false;
                    if (list2.detailPanel != null)
                        list2.detailPanel.DetailGrid.ScrollShow = false;
                }
            }
            catch (Exception ex)
            {
                Utils.log("ApplicationPanelBase::clickScrolls() error: " + ex.Message);
            }
		}

		/// <summary>
		/// Each click opens a new non-modal search window over the table; findDlg keeps only the
		/// latest one.
		/// </summary>
		public virtual void clickFind(object sender, EventArgs e)
		{
            if (list2 != null)
            {
                findDlg = new NetTrader.controls.screen.TextSearcherScreen(list2.table);
                findDlg.Show();
            }
		}

        /// <summary>
        /// Disables and empties the filter, then populate connects to the core on its first call
        /// and refreshes the table.
        /// </summary>
        public virtual void showAll(object sender, EventArgs e)
        {
            if (list2 != null)
            {
                list2.filter.FilterEnabled = false;
                list2.filter.Clear();
                populate();
            }
        }

		/// <summary>
		/// Builds one comparer per selected row on that row's id column from getIdColumn, holding
		/// the row's label there, and joins them with Or so rows matching any selected id remain.
		/// For example, two selected orders give two comparers on column 1. Nothing happens when no
		/// row is selected.
		/// </summary>
		public virtual void showSel(object sender, EventArgs e)
		{
			IEnumerator ie = null;
			if (list2 != null && list2.SelectedItems.Count > 0)
			{
				ArrayList list = new ArrayList();
				ie = list2.SelectedItems.GetEnumerator();
				while (ie.MoveNext())
				{
					ITableItem tSelected = (ITableItem)ie.Current;
					int column = getIdColumn(tSelected);
					object name;
					list.Add(new NetTrader.controls.screen.filter.NewComparer(column, 0, tSelected.getColumnLabel(column, null, out name)));
				}
				Filter f = list2.filter;
				f.FilterEnabled = true;
				f.FilteringRule = FilteringRule.Or;
				f.setFilterCollection(list);
				list2.filter = f;
			}
		}

		/// <summary>
		/// Same construction as showSel, but each comparer is created with 1 instead of 0 as its
		/// second argument and the comparers are joined with And, so a row must satisfy all of
		/// them.
		/// </summary>
		public virtual void showNonSel(object sender, EventArgs e)
		{
			IEnumerator ie = null;
			if (list2 != null && list2.SelectedItems.Count > 0)
			{
				ArrayList list = new ArrayList();
				ie = list2.SelectedItems.GetEnumerator();
				while (ie.MoveNext())
				{
					ITableItem tSelected = (ITableItem)ie.Current;
					int column = getIdColumn(tSelected);
					object name;
					list.Add(new NetTrader.controls.screen.filter.NewComparer(column, 1, tSelected.getColumnLabel(column, null, out name)));
				}
				Filter f = list2.filter;
				f.FilterEnabled = true;
				f.FilteringRule = FilteringRule.And;
				f.setFilterCollection(list);
				list2.filter = f;
			}
		}

		/// <summary>
		/// Like OnResize: only moves in the Normal state update _Left and _Top, and every move
		/// marks the panel as changed.
		/// </summary>
		protected override void OnMove(EventArgs e)
		{
			if (WindowState == FormWindowState.Normal)
			{
				_Left = Left;
				_Top = Top;
			}
			wasChanged = true;
			base.OnMove(e);
		}
		
		/// <summary>
		/// A dockable panel becomes the workspace's active panel when focus enters it. The caption
		/// highlight is applied only to panels that are not floating.
		/// </summary>
		protected override void OnEnter(EventArgs e)
		{
			if (floatState)
				DoActivate();
			
			base.OnEnter(e);
			if (titleToolStrip != null && !floatState)
				titleToolStrip.BackColor = activeCaptionColor;
		}
		
		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			if (titleToolStrip != null)
				titleToolStrip.BackColor = System.Drawing.Color.Empty;
		}
		
		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			if (titleToolStrip != null && !floatState)
				titleToolStrip.BackColor = activeCaptionColor;
		}

		/// <summary>
		/// Registers this panel as the workspace's active panel before taking focus, so handlers of
		/// that change already see it active.
		/// </summary>
		protected virtual void DoActivate()
		{
			if (NoActivation)
				return;
			
			com.bravoro.zendetro.gui.NetTrader.getInstance().ActiveWorkSpace.ActivePanel = this;
			Focus();

		}

		protected override void OnActivated(EventArgs e)
		{
			DoActivate();

			if (titleToolStrip != null && !floatState)
				titleToolStrip.BackColor = activeCaptionColor;

			base.OnActivated(e);
		}
		
		protected override void OnDeactivate(EventArgs e)
		{
			base.OnDeactivate(e);
			if (titleToolStrip != null)
				titleToolStrip.BackColor = System.Drawing.Color.Empty;
		}
		/// <summary>
		/// Serves as the panel type name: XmlSettings writes it into the name attribute, and the
		/// default template file name includes it. A subclass that overrides it therefore gets its
		/// own default template file.
		/// </summary>
		public override string ToString()
		{
			return "MAIN";
		}

		/// <summary>
		/// Hot keys are skipped while the innermost focused control is a TextBox or a Lookup, so
		/// keys typed there are not checked as hot keys. Otherwise the shared HotKeysBase instance
		/// checks the key.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			Control cntrlr = GetActiveControl();
			if (cntrlr is TextBox)
				return;
			if (cntrlr is Lookup)
				return;
			HotKeysBase.GetInstance().CheckKeys(e, this);
		}

		/// <summary>
		/// Follows the ActiveControl chain through nested containers down to the innermost focused
		/// control. It stops at a Lookup even though a Lookup is a container, and returns null when
		/// a container in the chain has no active control.
		/// </summary>
		protected Control GetActiveControl()
		{
			Control cntrlr = this.ActiveControl;
			if (cntrlr == null)
				return cntrlr;
			while (cntrlr is ContainerControl)
			{
				if (cntrlr is Lookup)
					return cntrlr;
				cntrlr = ((ContainerControl)cntrlr).ActiveControl;
			}
			return cntrlr;
		}

        /// <summary>
        /// Adds the custom title bar as a child control at the back of the z-order and copies the
        /// current icon and visName into it. Later changes reach it through the Icon and VisName
        /// setters. Each call creates a new bar.
        /// </summary>
        public virtual void EnableAdvancedTitleBar(bool enableLinked, bool minimizeBox, bool maximizeBox)
        {
            this.SuspendLayout();
            titleToolStrip = new TitleToolStrip(this, enableLinked);
            titleToolStrip.Icon = this.Icon;
            titleToolStrip.Caption = visName;
            Controls.Add(titleToolStrip);
            titleToolStrip.SendToBack();
            titleToolStrip.MinimizeBox = minimizeBox;
            titleToolStrip.MaximizeBox = maximizeBox;
            this.ResumeLayout(false);
        }
		/// <summary>
		/// Assumes the advanced title bar already exists, since titleToolStrip is used without a
		/// null check.
		/// </summary>
		public void DialogMode(bool val)
		{
			titleToolStrip.DialogMode = val;
		}
		public void EnableAdvancedTitleBar(bool enableLinked)
		{
			EnableAdvancedTitleBar(enableLinked, true, true);
		}
		public void EnableAdvancedTitleBar()
		{
			EnableAdvancedTitleBar(false, true, true);
		}

        public bool IsAdvancedTitleBarMode
        {
            get
            {
                return titleToolStrip != null;
            }
        }
		#region XML Settings
		/// <summary>
		/// XML settings of panel
		/// </summary>
		public virtual XmlElement XmlSettings
		{
			// Builds a panel element named after ToString, containing the table settings when
			// list2 exists, then the properties element, then the locking info when present.
			get
			{
				XmlElement panel = XMLCreator.CreateElement("panel");
				panel.Attributes.Append(XMLCreator.CreateAttribute("name"));
				
				if(list2 != null)
					panel.AppendChild(list2.xmlSettings);
				
				panel.AppendChild(xmlProperties);
				if (lockingInfo != null)
					panel.AppendChild(lockingInfo.XmlSettings);
				
				panel.Attributes["name"].Value = ToString();
				
				return panel;
			}
			// Three passes over the children, in a fixed order: locking info, then properties,
			// then table settings. Assigning xmlProperties runs callBack, which restores size,
			// placement and table flags, so locking info is already set by then. Every "table"
			// child is applied, not only the first.
			set
			{
				newCreatedPanel = false;
				for (int i = 0; i < value.ChildNodes.Count; ++i)
				{
					// If reading locking info throws, the exception is swallowed and the loop
					// moves on to later children.
					try
					{
						if (value.ChildNodes[i].NodeType == XmlNodeType.Element && value.ChildNodes[i].Name.Trim() == "LockingInfo")
						{
							lockingInfo = new RelationCoord();
							lockingInfo.XmlSettings = value.ChildNodes[i] as XmlElement;
							break;
						}
					}
					catch { }
				}
				for (int i = 0; i < value.ChildNodes.Count; ++i)
				{
					if (value.ChildNodes[i].NodeType == XmlNodeType.Element && value.ChildNodes[i].Name.Trim() == "properties")
					{
						xmlProperties = (XmlElement)value.ChildNodes[i];
						break;
					}
				}
				for (int i = 0; i < value.ChildNodes.Count; ++i)
				{
					if (value.ChildNodes[i].NodeType == XmlNodeType.Element && value.ChildNodes[i].Name.Trim() == "table"  && list2 != null)
					{
						list2.xmlSettings = (XmlElement)value.ChildNodes[i];
					}
				}
			}
		}

		/// <summary>
		/// XML template of panel columns and style settings
		/// </summary>
		public virtual XmlElement XmlSettingsTemplate
		{
			// A template holds only the table's column and style settings under a panel element,
			// with no position or properties. The setter hands the first child to list2, so a
			// template must put the table element first.
			get
			{
				XmlElement panel = XMLCreator.CreateElement("panel");
				panel.Attributes.Append(XMLCreator.CreateAttribute("name"));
				panel.Attributes["name"].Value = ToString();
				if (list2 != null)
					panel.AppendChild(list2.xmlSettingsTemplate);
				
				return panel;
			}
			set
			{
				if(list2 != null)
					list2.xmlSettingsTemplate = (XmlElement)value.ChildNodes[0];
			}
		}

		/// <summary>
		/// Config properties of panel (DynProperty instances)
		/// </summary>
		private ArrayList props = new ArrayList();

		/// <summary>
		/// Get config properties of panel(DynProperty instances)
		/// </summary>
		public virtual ArrayList Properties
		{
			// Rebuilds the list on every read and stores it in props. Position and size come from
			// _Left, _Top, _Width and _Height, so a maximized panel saves its restored bounds.
			// "renamed" and "symbol" are written only when set, and table entries only when list2
			// exists.
			get
			{
				props = new ArrayList();

				props.Add(new DynProperty("panel name", VisName, 3, "appearance"));
				if (Renamed)
					props.Add(new DynProperty("renamed", Renamed, 4, "hidden"));
				props.Add(new DynProperty("internal name", InternalName, 3, "hidden"));
				props.Add(new DynProperty("x", _Left, 0, "hidden"));
				props.Add(new DynProperty("y", _Top, 0, "hidden"));
				props.Add(new DynProperty("w", _Width, 0, "hidden"));
				props.Add(new DynProperty("h", _Height, 0, "hidden"));
                props.Add(new DynProperty("windowState", WindowState, 19, "hidden"));
				props.Add(new DynProperty("floatState", floatState, 4, "hidden"));
				props.Add(new DynProperty("Detach", Detached, 4, "hidden"));
				props.Add(new DynProperty("linkState", getLinked(), 0, "hidden"));
				props.Add(new DynProperty("captionVisible", _linkedShow, 4, "hidden"));
				props.Add(new DynProperty("lockFilter", lockFilter, 4, "hidden"));

				
				if (list2 != null)
				{
					object[] v = list2.table.GetColumnHeaderLists();
					props.Add(new DynProperty("GroupedColumn", list2.table.GetColumnHeaderGrouped(), 27, "hidden", v));
					props.Add(new DynProperty("header height", list2.table.ColumnHeadersHeight, 0, "hidden"));
					props.Add(new DynProperty("show header", list2.table.ColumnHeadersVisible, 4, "hidden"));
					props.Add(new DynProperty("autoshrink", list2.table.AutoShrink, 4, "hidden"));
					props.Add(new DynProperty("sortLocked", list2.table.BlockSorting, 4, "hidden"));
					props.Add(new DynProperty("scrollShow", list2.table.ScrollShow, 4, "hidden"));
					props.Add(new DynProperty("gridShow", list2.table.ShowGrid, 4, "hidden"));
					props.Add(new DynProperty("viewMode", (int)list2.ViewMode, 0, "hidden"));
					if (list2.cellsPanel != null)
					{
						props.Add(new DynProperty("cellWidth", list2.cellsPanel.CellSize.Width, 0, "hidden"));
						props.Add(new DynProperty("cellHeight", list2.cellsPanel.CellSize.Height, 0, "hidden"));
					}
				}

				props.AddRange(getColors("hidden"));
				string symb;
				if (instrument != null)
				{
					symb = instrument.Name;
					props.Add(new DynProperty("symbol", symb, 3, "hidden"));
				}
				// The manual order is saved when manual sorting is on, or in Cells view whenever
				// manual sorting is allowed. It is the item strings joined with ';', e.g. three
				// rows give "A;B;C;", taken from table rows through their Tag ids or from the
				// cells panel in cell order. ItemComparator matches on the same strings.
				if ((allowManualSorting && manualSorting && list2 != null) || (allowManualSorting && list2 != null && list2.ViewMode == SelectedTableViewMode.Cells))
				{
					try
					{
						string idString = "";
						ITableItem item = null;
						if (list2.ViewMode != SelectedTableViewMode.Cells)
						{
							for (int i = 0; i < list2.table.Rows.Count; i++)
							{
								if (list2.table.Rows[i].Tag != null)
								{
									item = list2.getItemById(list2.table.Rows[i].Tag.ToString());
									if (item != null)
										idString += item.ToString() + ";";
								}
							}
						}
						else
						{
							if (list2.cellsPanel != null)
							{
								for (int i = 0; i < list2.cellsPanel.cells.Count; i++)
								{
									if (list2.cellsPanel.cells[i]!= null && list2.cellsPanel.cells[i] is Cell)
									{
										item = ((Cell)list2.cellsPanel.cells[i]).Item;
										if (item != null)
											idString += item.ToString() + ";";
									}
								}
							}
						}
						props.Add(new DynProperty("manualSorting", idString, 3, "hidden"));
					}
					catch (Exception ex)
					{
						Utils.log("ApplicationPanelNew::Properties()::ManualSorting saving error. Message: " + ex.Message);
					}
				}
				return props;
			}
			set
			{
				props = value;
			}
		}


		/// <summary>
		/// Applies a property list to the panel. The symbol comes first, then name, position, float
		/// flag, link, header, detach and window state, table settings and colors. PanelState is
		/// recomputed only after both floatState and Detached are restored. Optional entries sit in
		/// try blocks, while "x", "y", "w", "h" and "floatState" are cast without a guard.
		/// </summary>
		public virtual void callBack(ArrayList properties)
		{

			try
			{
				string symb = (string)DynProperty.getPropValue(properties, "symbol");
				if (symb != null && symb.Length > 0)
					changeSymbol(symb, false);
			}
			catch (Exception) { }

			DynProperty p = DynProperty.getPropertyByName(properties, "renamed");
			if (p != null)
			{
				Renamed = true;
				string panelName = (string)DynProperty.getPropValue(properties, "panel name");
				if (panelName != null)
					VisName = panelName;
			}
			
			InternalName = (string)DynProperty.getPropValue(properties, "internal name");
			this.Left = (int)DynProperty.getPropValue(properties, "x");
			this.Top = (int)DynProperty.getPropValue(properties, "y");
			docWidth = (int)DynProperty.getPropValue(properties, "w");
			docHeight = (int)DynProperty.getPropValue(properties, "h");
			// Writes the field directly, so the floatState setter's reattach and workspace re-show
			// don't run here; RaiseChangeDockMode then tells listeners about the restored flag.
			_floatState = (bool)DynProperty.getPropValue(properties, "floatState");
            RaiseChangeDockMode();
			try
			{
				setLinked((int)DynProperty.getPropValue(properties, "linkState"));
			}
			catch (Exception) { }

			try
			{
				ThinHeader = (bool)DynProperty.getPropValue(properties, "captionVisible");
			}
			catch (Exception) { }
			
			try
			{
				// Restored after the float flag, so for a dockable panel the Detached setter
				// ignores this value.
				Detached = (bool)DynProperty.getPropValue(properties, "Detach");
			}
			catch (Exception) { }
			
			try
			{
                WindowState = (FormWindowState)DynProperty.getPropValue(properties, "windowState");
            }
			catch (Exception) 
			{
                WindowState = FormWindowState.Normal;
			}
			
			if (list2 != null && list2.table != null)
			{
				DynProperty propCellSizeX = DynProperty.getPropertyByName(properties, "cellWidth");
				if (propCellSizeX != null)
					list2.LoadedSize.Width = (int)propCellSizeX.Value;
				
				DynProperty propCellSizeY = DynProperty.getPropertyByName(properties, "cellHeight");
				if (propCellSizeY != null)
					list2.LoadedSize.Height = (int)propCellSizeY.Value;
				
				try
				{
					SetViewMode((SelectedTableViewMode)((int)DynProperty.getPropValue(properties, "viewMode")));
				}
				catch (Exception ex) { Console.Out.WriteLine(ex.StackTrace); }
				try
				{
					list2.table.SetGroupedColumnByHeaderText((string)DynProperty.getPropValue(properties, "GroupedColumn"));
				}
				catch (Exception) { }
				
				try
				{
					// The visibility, autoshrink, sorting, grid and scroll entries are nested
					// inside this try, so a missing or bad header height skips all of them. Each
					// restored flag also updates its menu check and the detail grid.
					list2.table.ColumnHeadersHeight = (int)DynProperty.getPropValue(properties, "header height");

					try
					{
						list2.table.ColumnHeadersVisible = (bool)DynProperty.getPropValue(properties, "show header");
					}
					catch (Exception) { }

					try
					{
						list2.table.AutoShrink = (bool)DynProperty.getPropValue(properties, "autoshrink");
						if (list2.detailPanel != null)
							list2.detailPanel.DetailGrid.AutoShrink = list2.table.AutoShrink;
						itemAutosize.Checked = list2.table.AutoShrink;
					}
					catch (Exception) { }

					try
					{
						list2.table.BlockSorting = (bool)DynProperty.getPropValue(properties, "sortLocked");
						itemSort.Checked = list2.table.BlockSorting;
					}
					catch (Exception) { }

					try
					{
						list2.table.ShowGrid = (bool)DynProperty.getPropValue(properties, "gridShow");
						if (list2.detailPanel != null)
							list2.detailPanel.DetailGrid.ShowGrid = list2.table.ShowGrid;
						itemGrid.Checked = list2.table.ShowGrid;
					}
					catch (Exception) { }

					try
					{
						list2.table.ScrollShow = (bool)DynProperty.getPropValue(properties, "scrollShow");
						if (list2.detailPanel != null)
							list2.detailPanel.DetailGrid.ScrollShow = list2.table.ScrollShow;
						itemScrolls.Checked = list2.table.ScrollShow;
					}
					catch (Exception) { }
				}
				catch (Exception ex)
				{
					Console.Out.WriteLine(ex.StackTrace);
				}
			}

			// setColors casts each color entry without a guard, so a list lacking them throws
			// here.
			setColors(properties);
		
			if (floatState)
				PanelState = PanelState.Dockable;
			else if (Detached)
				PanelState = PanelState.Detach;
			else
				PanelState = PanelState.Normal;

			//fix resize bug by correcting window size with default border size accountings:
			if (docHeight > 30)
			{
				// Border allowance: when the height is above 30, it loses 24 pixels where the OS
				// major version is 6 and 20 elsewhere; a width above 3 loses 2. For example, a
				// saved 300×200 becomes 298×176 on version 6. The corrected size is applied only
				// in the Normal state but is always copied into _Width and _Height.
				if (System.Environment.OSVersion.Version.Major == 6)
					docHeight -= 24;
				else
					docHeight -= 20;
			}
			if (docWidth > 3)
				docWidth -= 2;
			if (WindowState == FormWindowState.Normal)
			{
				Height = docHeight;
				Width = docWidth;
			}
			_Width = docWidth;
			_Height = docHeight;
			
			// A saved manual order switches ManualSorting on and replaces the comparator's list;
			// empty parts from the trailing ';' are dropped by the split.
			DynProperty prop = DynProperty.getPropertyByName(properties, "manualSorting");
			if (prop != null)
			{
				try
				{
					ManualSorting = true;
					String idString = prop.Value.ToString();
					string[] ids = idString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
					if (itemComparator != null)
					{
						itemComparator.indexes.Clear();
						itemComparator.indexes.AddRange(ids);
					}
				}
				catch (Exception ex)
				{
					Utils.log("ApplicationPanelNew::Callback()::ManualSorting loading error. Message: " + ex.Message);
				}
			}
			// Falls back to the current lock state when the entry is missing, and goes through the
			// property so list2 is updated too.
			LockFilter = (bool)DynProperty.getPropValue(properties, "lockFilter", LockFilter);

			this.Refresh();
		}

		public event EventHandler ChangeAttachMode
		{
			add { eventAttach += value; }
			remove { eventAttach -= value; }
		}

		public event EventHandler ChangeDockMode
		{
			add { eventDock += value; }
			remove { eventDock -= value; }
		}

		#endregion


		/// <summary>
		/// The screenshot and its header and footer are made before the save dialog opens, so the
		/// dialog isn't in the picture. Only a failed save is reported.
		/// </summary>
		public virtual void makeShot(object sender, EventArgs e)
		{
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.RestoreDirectory = true;
			dlg.Filter = "Bitmap files (*.bmp)|*.bmp|All files (*.*)|*.*";
			System.Drawing.Bitmap bitmap = MakeScreenShot();
			bitmap = applyHeaderFooter(bitmap);
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				try
				{
					bitmap.Save(dlg.FileName, System.Drawing.Imaging.ImageFormat.Bmp);
				}
				catch (Exception)
				{
					MessageBox.Show(Resources.getResource("file_store_error"));
				}
			}
		}
		/// <summary>
		/// Stacks, top to bottom: header text in a 20-pixel band, the shot, footer text in a
		/// 20-pixel band, then the resource bitmap with 10 spare pixels. Example: a 400×300 shot
		/// with header, footer and a 40-pixel bitmap gives 400×390, with the shot at y=20, footer
		/// text at 325 and the bitmap at 340. Empty texts and a missing bitmap take no space.
		/// </summary>
		Bitmap applyHeaderFooter(Bitmap bitmap)
		{
			Font f = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Regular);
			int additionalHeight = 0;
			string header = Const.HeaderImageText;
			string footer = Const.FooterImageText;
			Bitmap headerImage = Resources.getBmp("resources.whitelabel.loginlogo.bmp");
			if (!String.IsNullOrEmpty(header))
				additionalHeight += 20;
			if (!String.IsNullOrEmpty(footer))
				additionalHeight += 20;
			if (headerImage != null)
				additionalHeight += headerImage.Height + 10;
			Bitmap resultimg = new Bitmap(bitmap.Width, bitmap.Height + additionalHeight);
			Graphics g = Graphics.FromImage(resultimg);
			g.Clear(Color.White);
			int height = 0;
			if (!String.IsNullOrEmpty(header))
			{
				g.DrawString(header, f, Brushes.Black, 5, 5);
				height += 20;
			}
			g.DrawImageUnscaled(bitmap, 0, height);
			height += bitmap.Height;
			if (!String.IsNullOrEmpty(footer))
			{
				g.DrawString(footer, f, Brushes.Black, 5, height + 5);
				height += 20;
			}
			if (headerImage != null)
				g.DrawImageUnscaled(headerImage, 5, height);
			return resultimg;
		}

		public virtual void emailShot(object sender, EventArgs e)
		{
			Bitmap bitmap = MakeScreenShot();
			bitmap = applyHeaderFooter(bitmap);
            EmailScr es = new EmailScr("", "", "", bitmap);
			es.Show();
		}


		/// <summary>
		/// Update processes pending paints first, so the capture shows the panel's current
		/// contents.
		/// </summary>
		public virtual Bitmap MakeScreenShot()
		{
			this.Update();
			return CaptureMaker.Control(this, false, false);
		}

		public virtual void addAlertAction(object event_sender, EventArgs e)
		{
		}

		public virtual void addStrategyAction(object event_sender, EventArgs e)
		{
            if (TradePanel.TradePanelInstance != null)
                TradePanel.TradePanelInstance.addStrategyAction(this, e);
		}

		/// <summary>
		/// These handlers forward to the TradePanel singleton with this panel as sender and do
		/// nothing when it doesn't exist. showL2 and showOption pass EventArgs.Empty instead of the
		/// incoming arguments.
		/// </summary>
		public virtual void showOrder(object sender, EventArgs e)
		{
			if (TradePanel.TradePanelInstance != null)
				TradePanel.TradePanelInstance.showOrderAction(this, e);
		}

		public virtual void showChart(object sender, EventArgs e)
		{
			if (TradePanel.TradePanelInstance != null)
				TradePanel.TradePanelInstance.showChartAction(this, e);
		}

		public virtual void showTimes(object sender, EventArgs e)
		{
			if (TradePanel.TradePanelInstance != null)
                TradePanel.TradePanelInstance.showTimesAction(this, e);
		}

		public virtual void showQuotes(object sender, EventArgs e)
		{
			if (TradePanel.TradePanelInstance != null)
                TradePanel.TradePanelInstance.showQuotesAction(this, e);
		}

		public virtual void showL2(object sender, EventArgs e)
		{
			if (TradePanel.TradePanelInstance != null)
				TradePanel.TradePanelInstance.showL2Action(this, EventArgs.Empty);
		}

		public virtual void showOption(object sender, EventArgs e)
		{
			if (TradePanel.TradePanelInstance != null)
				TradePanel.TradePanelInstance.showOptionAction(this, EventArgs.Empty);
		}

		public virtual void showNews(object sender, EventArgs e)
		{
            if (TradePanel.TradePanelInstance != null)
                TradePanel.TradePanelInstance.addNewsPanel(true, true);
		}

		#region Especial methods for override
		/// <summary>
		/// Init all componetns and schem of panel
		/// </summary>
		public virtual void jbInit()
		{
		}

		public virtual void clickOE(object sender, EventArgs e){}
		#region Lists of menu images and icons
		/// <summary>
		/// Return null when FApp is null, e.g. after destroy, and otherwise the lists held by
		/// TradePanel; the menu builders index into the result directly.
		/// </summary>
		protected virtual ImageList GetImageList_MainToolBar()
		{
			if (FApp == null)
				return null;
            return TradePanel.TradePanelInstance.GetImageList_MainToolBar();
		}

		protected virtual ImageList GetImageList_ActionToolbar()
		{
			if (FApp == null)
				return null;
            return TradePanel.TradePanelInstance.GetImageList_ActionToolbar();
		}

		protected virtual ImageList GetImageList_PanelsToolBar()
		{
			if (FApp == null)
				return null;
            return TradePanel.TradePanelInstance.GetImageList_PanelsToolBar();
		}
		#endregion
		public virtual void clickSetup(object sender, EventArgs e)
		{
            if (TradePanel.TradePanelInstance != null)
                TradePanel.TradePanelInstance.clickSetup(this, e);
		}
		public virtual void clickProperties(object sender, EventArgs e)
		{
            if (TradePanel.TradePanelInstance != null)
			    TradePanel.TradePanelInstance.clickProperties(this, e);
		}

		protected virtual void list1_DropOperation(object[] droppedItems)
		{
            if (TradePanel.TradePanelInstance != null)
                TradePanel.TradePanelInstance.ProcessPanelDropOperaion(this, droppedItems);
        }
		
		public virtual void clickL2(object sender, EventArgs e)
        {
        }

		/// <summary>
		/// Cases: NotLinked on either side never links; a panel set to LinkedAll links to any code
		/// except NotLinked; otherwise the codes must be equal. For example, this panel on 3 links
		/// to l=3 but not to l=0, so the check is not symmetric.
		/// </summary>
		public virtual bool isLinked(int l)
		{
			if (l == NotLinked  || _link == NotLinked)
				return false;

			if (_link == LinkedAll)
				return true;
            
            return (l == _link);
		}

		/// <summary>
		/// Whether linking is enabled for the panel.
		/// </summary>
		public virtual bool LinkingEnabled
		{
			get { return isLinkingEnabled; }
			set { isLinkingEnabled = value; }
		}
		private bool isLinkingEnabled = false;

		/// <summary>
		/// Stores the code and shows it on the title bar. If the workspace links an account to that
		/// code, the panel adopts it without notifying other panels. Switching to NotLinked while a
		/// filter is active clears it through showAll.
		/// </summary>
		public virtual void setLinked(int l)
		{
			_link = l;
			if(titleToolStrip != null)
				titleToolStrip.SetLinkCode(l);
			if (com.bravoro.zendetro.gui.NetTrader.getInstance().ActiveWorkSpace.GetAcoountLink(l) != null)
				changeAccount(com.bravoro.zendetro.gui.NetTrader.getInstance().ActiveWorkSpace.GetAcoountLink(l), false);
			if (l == NotLinked && list2 != null && list2.filter != null && list2.filter.FilterEnabled)
				showAll(null, null);
		}

		public virtual int getLinked()
		{
			return _link;
		}
		#endregion

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			if (list2 != null && list2.detailPanel != null)
				list2.detailPanel.ApplyColumnsProperties();
		}

		/// <summary>
		/// Adds the panel to the shared key-up handler list or removes it, never adding it twice. A
		/// null hotKey, meaning the panel does not implement IHotKeyPanel, changes nothing.
		/// </summary>
		private void setHotKey(IHotKeyPanel hotKey, bool newVal)
		{
			if (hotKey != null)
			{
				HotKeysBase hkb = HotKeysBase.GetInstance();
				if (hkb != null && hkb.GetKeyUpHandlers() != null)
				{
					List<IHotKeyPanel> results = HotKeysBase.GetInstance().GetKeyUpHandlers();
					if (newVal && !results.Contains(hotKey))
					{
						results.Add(hotKey);
						return;
					}
					if (!newVal && results.Contains(hotKey))
						results.Remove(hotKey);
				}
			}
		}

		private void AddFormHotKeys()
		{
			setHotKey(this as IHotKeyPanel, true);
		}

		/// <summary>
		/// Removes the form from the hot key handlers.
		/// </summary>
		private void RemoveFormHotKeys()
		{
			setHotKey(this as IHotKeyPanel, false);
		}

		#region Table Style settings region

		/// <summary>
		/// Reassigns column 0's FillWeight to its own value, the same step the DockMgrContent
		/// setter performs; an empty table is left alone.
		/// </summary>
		public void RefreshTable()
		{
			if (list2 != null && list2.table != null && list2.table.Columns.Count > 0)
			{
				list2.table.Columns[0].FillWeight = list2.table.Columns[0].FillWeight;
			}
		}
		#endregion

		public virtual void AddMainPanel(Control control)
		{
		}

		#region IMessageListener Members

		public virtual void newMessage(com.bravoro.zendetro.message.Message message)
		{
		}

		#endregion

		#region IQuoteListener Members

		public virtual void newQuote(QuoteMessage message)
		{
		}

		#endregion
		public virtual void UpdateSettings(bool showLots)
		{
		}

		public virtual void ReInitialize() { }

		public virtual void addIndicator(IndicatorItem newIndicator)
		{
		}

		public virtual void addMainPanel(Control panel)
		{
			Controls.Add(list2);
		}

		/// <summary>
		/// Runs from OnClosed and from Dispose(bool) unless DoNotDispose is set. It disconnects
		/// from the core, unregisters hot keys, destroys the table and title bar, and drops
		/// references to the app, docking content, menu and comparator. Afterwards, members that
		/// use FApp, popupMenu1 or itemComparator find null.
		/// </summary>
		public virtual void destroy()
		{
			OnDisconnectFromCore();
			RemoveFormHotKeys();
			if (list2 != null)
				list2.Destroy();
			try
			{
				if (WindowState == FormWindowState.Maximized && panelState == PanelState.Normal)
					WindowState = FormWindowState.Normal;
			}
			catch { }
			FApp = null;
			if (titleToolStrip != null)
			{
				titleToolStrip.Destroy();
				titleToolStrip = null;
			}
			_dockMgrContent = null;
			_parentTradePanel = null;
			hotKeysBase = null;
			imageList2 = null;
			itemComparator = null;
			if (popupMenu1 != null)
			{
				popupMenu1.Items.Clear();
				popupMenu1 = null;
			}
			singleTypes = null;
		}

		public virtual void clear()
		{
			if (list2 != null && list2.table != null)
			{
				list2.clearAll();
				list2.table.Refresh();
			}
		}

		/// <summary>
		/// Hooks for subclasses: populate calls OnConnectToCore once, guarded by ConnectedToCore,
		/// and destroy calls OnDisconnectFromCore.
		/// </summary>
		protected virtual void OnConnectToCore()
		{
		}

		protected virtual void OnDisconnectFromCore()
		{
		}

		public bool ConnectedToCore
		{
			get { return connectedToCore; }
			set { connectedToCore = value; }
		}
		private bool connectedToCore;

		public BaseApplication App { get { return FApp; } }

		#region IDisposable Members

		/// <summary>
		/// This parameterless Dispose closes the form; closing a non-modal WinForms form then
		/// disposes it through Dispose(bool).
		/// </summary>
		public void Dispose()
		{
			this.Close();
		}
		protected override void OnClosing(CancelEventArgs e)
		{
			// Clears any cancel request made before this override runs; handlers of the Closing
			// event raised by the base call can still set it again.
			e.Cancel = false;
			base.OnClosing(e);
		}
		/// <summary>
		/// Tears the panel down first, then clears the workspace's active-panel reference if it
		/// still points here.
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{
			destroy();
			if ((object)com.bravoro.zendetro.gui.NetTrader.getInstance().ActiveWorkSpace.ActivePanel == (object)this)
				com.bravoro.zendetro.gui.NetTrader.getInstance().ActiveWorkSpace.ActivePanel = null;
			base.OnClosed(e);
		}
		#endregion

		public TradePanel ParentTradePanel
		{
			get { return _parentTradePanel; }
			set { _parentTradePanel = value; }
		}
		private TradePanel _parentTradePanel = null;

		public bool DoNotDispose
		{
			get { return doNotDispose; }
			set { doNotDispose = value; }
		}

		private bool doNotDispose = false;

		/// <summary>
		/// With DoNotDispose set, the whole disposal is skipped, base included, so the form stays
		/// usable. Otherwise destroy, removal from the main window's panel list and the base
		/// disposal run in that order, with errors from the first and last swallowed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!doNotDispose)
			{
				try
				{
					this.destroy();
				}
				catch { }
				com.bravoro.zendetro.gui.NetTrader.getInstance().RemovePanel(this);
				try
				{
					base.Dispose(disposing);
				}
				catch { }
			}
		}

		/// <summary>
		/// Infers a floating host window's state from its geometry. "Maximized" means at (0,0) with
		/// exactly the primary working-area size, and "minimized" means exactly 250×34, matching
		/// what MaximizeDockableForm and MinimizeDockableForm set. Without a floating host it
		/// returns false; any other state returns true.
		/// </summary>
		private bool CheckWindowState(FormWindowState state)
		{
			FloatingForm window = null;
			
			try
			{
				window = ((ContainerControl)_dockMgrContent.ParentWindowContent).ParentForm as FloatingForm;
			} 
			catch { }
			if (window == null)
				return false;
			switch (state)
			{
				case FormWindowState.Maximized:
					Point loc = ((Form)window).Location;
					if (loc.X == 0)
						if (((Form)window).Location.Y == 0)
							if (((Form)window).Width == System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width)
								if (((Form)window).Height == System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height)
									return true;
					return false;
				case FormWindowState.Minimized:
					Size size = ((Form)window).Size;
					if (size.Width == 250)
						if (((Form)window).Size.Height == 34)
							return true;

					return false;
				default:
					return true;
			}
		}

		/// <summary>
		/// Puts the floating host back to the bounds saved before a maximize or minimize and
		/// forgets them. It does nothing when no bounds are saved.
		/// </summary>
		private void DeleteFloatDisplaySize()
		{
			FloatingForm window = null;

			try
			{
				window = ((ContainerControl)_dockMgrContent.ParentWindowContent).ParentForm as FloatingForm;
			} 
			catch { }
			if (window == null)
				return;
			
			if (_boundsRect != System.Drawing.Rectangle.Empty)
			{
				((Control)window).Bounds = _boundsRect;
				_boundsRect = System.Drawing.Rectangle.Empty;
			}
		}

		/// <summary>
		/// Acts as a toggle. A floating host already filling the primary working area goes back to
		/// its saved bounds; otherwise its bounds are saved and it is moved to (0,0) and sized to
		/// the working area. A panel without a floating host has its auto-hide toggled instead.
		/// </summary>
		public void MaximizeDockableForm()
		{
			if (_dockMgrContent != null)
			{
				FloatingForm window = null;
				
				try
				{
					window = ((ContainerControl)_dockMgrContent.ParentWindowContent).ParentForm as FloatingForm;
				} 
				catch { }

				if (window != null)
				{
					
					if (CheckWindowState(FormWindowState.Maximized))
					{
						DeleteFloatDisplaySize();
						return;
					}
					_boundsRect = ((Control)window).Bounds;
					((Form)window).Location = new System.Drawing.Point(0, 0);
					((Form)window).Size = new Size(System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width, System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height);
				}
				else
				{
					_dockMgrContent.DockingManager.ToggleContentAutoHide(_dockMgrContent);
				}
			}
		}

		/// <summary>
		/// Host bounds saved before a maximize or minimize, with Empty meaning nothing to restore.
		/// Both operations share it, so minimizing a maximized host saves the maximized bounds.
		/// </summary>
		Rectangle _boundsRect = System.Drawing.Rectangle.Empty;

		/// <summary>
		/// Same toggle as MaximizeDockableForm, with the fixed 250×34 size in place of the working
		/// area and the location left where it is.
		/// </summary>
		public void MinimizeDockableForm()
		{
			if (_dockMgrContent != null)
			{
				FloatingForm window = null;
				
				try
				{
					window = ((ContainerControl)_dockMgrContent.ParentWindowContent).ParentForm as FloatingForm;
				} 
				catch { }

				if (window != null)
				{
					if (CheckWindowState(FormWindowState.Minimized))
					{
						DeleteFloatDisplaySize();
						return;
					}
					_boundsRect = ((Control)window).Bounds;
					((Form)window).Size = new Size(250, 34);
				}
				else
				{
					_dockMgrContent.DockingManager.ToggleContentAutoHide(_dockMgrContent);
				}
			}
		}

		private Content _dockMgrContent;
		private Crownwood.DotNetMagic.Docking.State _dockState;
		private System.Drawing.Point displayLocation = new System.Drawing.Point(0, 0);
		public Size FFloatDisplaySize = new Size(0, 0);

		/// <summary>
		/// Takes a snapshot of the content's dock state, floating location and floating size when
		/// assigned, and pushes visName into its full title; later changes to the content are not
		/// tracked by these fields. Assigning null only clears the reference, and any exception is
		/// swallowed.
		/// </summary>
		public virtual Content DockMgrContent
		{
			get
			{
				return _dockMgrContent;
			}
			set
			{
				try
				{
					_dockMgrContent = value;
					if (value != null)
					{
						if (value.ParentWindowContent != null)
							_dockState = value.ParentWindowContent.State;
						displayLocation = value.DisplayLocation;
						FFloatDisplaySize = value.FloatingSize;
						value.FullTitle = visName;
					}
					if (list2 != null && list2.table != null && list2.table.Columns.Count > 0)
					{
						list2.table.Columns[0].FillWeight = list2.table.Columns[0].FillWeight;
					}
				}
				catch (Exception) { }
			}
		}
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                try
                {
                    base.Text = value;
                }
                catch (Exception e)
                {
                    Utils.log("Error ApplicationPanel.Text " + e.Message);
                }
            }
        }

		/// <summary>
		/// Creates a GUID string lazily on first read, so a panel keeps one id for its lifetime
		/// unless callBack restores a saved one. Setting null makes the next read create a new
		/// GUID.
		/// </summary>
		public string InternalName
		{
			get
			{
				if (internalName == null)
					internalName = getUnicalName();
				return internalName; 
			}
			set { internalName = value; }
		}
		private string internalName;

		public string getUnicalName()
		{
			return Guid.NewGuid().ToString();
		}

		/// <summary>
		/// Location of panel, while it floating.
		/// </summary>
		public System.Drawing.Point FloatDisplayLocation
		{
			get
			{
				return displayLocation;
			}
			set
			{
				displayLocation = value;
			}
		}
		/// <summary>
		/// Size of panel, while it floating.
		/// </summary>
		public Size FloatDisplaySize
		{
			get { return FFloatDisplaySize; }
		}

		public Crownwood.DotNetMagic.Docking.State dockState
		{
			get { return _dockState; }
			set { _dockState = value; }
		}

		protected bool _floatState;

		/// <summary>
		/// Is panel represented in separate window.
		/// </summary>
		public bool floatState
		{
			get { return _floatState; }
			set
			{
                if (_floatState != value)
                {
                    if (value)
                    {
                        if (Detached)
                            Detached = false;
                        if (WindowState != FormWindowState.Normal)
                            WindowState = FormWindowState.Normal;
                    }

                    TradePanel.TradePanelInstance.SuspendLayout();

                    _floatState = value;
                    if (TradePanel.TradePanelInstance != null)
                        com.bravoro.zendetro.gui.NetTrader.getInstance().ActiveWorkSpace.reShowPanel(this);

                    TradePanel.TradePanelInstance.ResumeLayout(true);
                    if (floatState)
                        PanelState = PanelState.Dockable;
                    else
                        PanelState = PanelState.Normal;
                }
			}
		}


		#region IT methods

        public virtual XmlElement getXMLforCheckSum()
		{
			return XmlSettings;
		}

        /// <param name="c"> </param>
        /// <param name="setUnset">set/unset setFocuse events</param>
        public virtual void SetFocuseClickOnEachControl(Control c, bool setUnset)
		{
			for (int i = 0; i < c.Controls.Count; i++)
				SetFocuseClickOnEachControl(c.Controls[i], setUnset);
			
			if (setUnset)
			{
                c.MouseDown += new MouseEventHandler(setFocuseSelfOnClick);
				c.Enter += new EventHandler(select);
				c.GotFocus += new EventHandler(select);
				c.Click += new EventHandler(select);
				c.MouseClick += new MouseEventHandler(select);
			}
			else
			{
                c.MouseDown -= new MouseEventHandler(setFocuseSelfOnClick);
				c.Enter -= new EventHandler(select);
				c.GotFocus -= new EventHandler(select);
				c.Click -= new EventHandler(select);
				c.MouseClick -= new MouseEventHandler(select);
			}
		}

		private void setFocuseSelfOnClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			select(sender, e);
		}

		/// <summary>
		/// Only panels with an MDI parent that aren't already active become active here; detached
		/// panels, which have no MDI parent, are left alone.
		/// </summary>
		private void select(object sender, System.EventArgs e)
		{
			if (TradePanel.TradePanelInstance != null && this.MdiParent != null && (object)com.bravoro.zendetro.gui.NetTrader.getInstance().ActiveWorkSpace.ActivePanel != (object)this)
			{
                com.bravoro.zendetro.gui.NetTrader.getInstance().ActiveWorkSpace.ActivePanel = this;
                this.Focus();
			}
		}

		/// <summary>
		/// Column that holds a row's identifying label for the selection filters: 1 for OrderItem
		/// and AccountItem rows, 6 for Report rows, 0 for anything else.
		/// </summary>
		public virtual int getIdColumn(ITableItem item)
		{
			int ret = 0;
			if (item is OrderItem || item is AccountItem)
				ret = 1;
			else if (item is Report)
				ret = 6;
			return ret;
		}

		/// <summary>
		/// Builds a new menu on each call. Hide Header is checked whenever the panel is not
		/// floating, and Dockable is checked when it is.
		/// </summary>
		public virtual ContextMenuStrip getStatePopupMenu()
		{
			ContextMenuStrip menu = new ContextMenuStrip();
			ToolStripMenuItem itemRename = new ToolStripMenuItem(Resources.getResource("Rename..."), null, new EventHandler(Rename));
			menu.Items.Add(itemRename);
			ToolStripMenuItem itemHideHeader = new ToolStripMenuItem(Resources.getResource("Hide Header"), null, new EventHandler(ChangeHeaderShow));
			if (!floatState)
				itemHideHeader.Checked = true;
			menu.Items.Add(itemHideHeader);

			ToolStripMenuItem itemDockable = new ToolStripMenuItem(Resources.getResource("Dockable"), null, new EventHandler(ChangeWindowState));
			if (floatState)
				itemDockable.Checked = true;
			menu.Items.Add(itemDockable);

			return menu;
		}

		public void ChangeWindowState(object sender, EventArgs args)
		{
			_ChangeWindowState(this);
		}
		/// <summary>
		/// Flipping floatState re-shows the panel through the workspace and updates PanelState
		/// before the menu check is set.
		/// </summary>
		protected static void _ChangeWindowState(ApplicationPanelNew appPanel)
		{
			appPanel.floatState = !appPanel.floatState;
			if (appPanel.floatItem != null)
                appPanel.floatItem.Checked = !appPanel.floatState;
		}
		public void ChangeHeaderShow(object sender, EventArgs args)
		{
			ThinHeader = !ThinHeader;
			if (headerItem != null)
				headerItem.Checked = ThinHeader;
		}
		public virtual void Rename(object sender, EventArgs args)
		{
			clickProperties(null, null);
		}

		public virtual Control MainPanelRoomer { get { return null; } }

		#endregion

		/// <summary>
		/// Making and saving shem(template for panel setups)
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public virtual void saveshem(object sender, EventArgs e)
		{
			// Saves only the template, not position or properties. A new dialog's initial
			// directory is empty, so it always starts in defDir.
			SaveFileDialog fileDialog = new SaveFileDialog();
			fileDialog.Filter = templateExtension;
			fileDialog.Title = Resources.getResource("table_saveFileAs");
			if (fileDialog.InitialDirectory == "")
				fileDialog.InitialDirectory = defDir;
			if (fileDialog.ShowDialog() == DialogResult.OK)
			{

				if (!FilesHelper.saveShemToFile(XmlSettingsTemplate, fileDialog.FileName))
					MessageBox.Show(Resources.getResource("errorSavingFile"), "Error", MessageBoxButtons.OK);
			}
		}

        protected string templateExt = Const.tableShemExt;
        protected string templateExtension = Const.tableShemExtension;

		/// <summary>
		/// FilesHelper looks up the element named by shemPanelName in the chosen file. A null
		/// result is reported as a load error; otherwise the template setter passes its first child
		/// to list2.
		/// </summary>
		public virtual void loadshem(object sender, EventArgs e)
		{
			OpenFileDialog openFileDlg = new OpenFileDialog();
			openFileDlg.Filter = templateExtension;
			openFileDlg.Title = Resources.getResource("table_openFileAs");
			if (openFileDlg.InitialDirectory == "")
				openFileDlg.InitialDirectory = defDir;
			if (openFileDlg.ShowDialog() == DialogResult.OK)
			{
				XmlElement shem = (XmlElement)FilesHelper.loadShemFromFile(shemPanelName, openFileDlg.FileName);
				if (shem == null)
				{
					MessageBox.Show(Resources.getResource("errorLoadingFile"), "Error", MessageBoxButtons.OK);
					return;
				}
				XmlSettingsTemplate = shem;
			}
		}

		protected virtual string shemPanelName
		{
			get
			{
				return "panel";
			}
		}

		/// <summary>
		/// Making and saving shem(template for panel setups) to default shem file
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public virtual void saveshemdef(object sender, EventArgs e)
		{
            // The default file sits in defDir and is named "default.", then ToString(), then "."
            // and templateExt, so this base class uses "default.MAIN." followed by the extension
            // and each panel type keeps its own default.
            string defaultFile = defDir + "default." + this.ToString() + "." + templateExt;
			if (!FilesHelper.saveShemToFile(XmlSettingsTemplate, defaultFile))
				MessageBox.Show(Resources.getResource("errorSavingFile"), "Error", MessageBoxButtons.OK);
		}

		public virtual void loadDefLayout()
		{
			if(App.Settings.LoadDefaults)
				loadshemdef(null, null);
		}

		/// <summary>
		/// Load column, style template from default shem file.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public virtual void loadshemdef(object sender, EventArgs e)
		{
			// A missing default file is silently skipped, and any other error is only logged, so
			// panel creation continues without the template.
			try
			{
				string defaultFile = defDir + "default." + this.ToString() + "." + templateExt;
				if (!File.Exists(defaultFile))
					return;
				XmlElement shem = (XmlElement)FilesHelper.loadShemFromFile(shemPanelName, defaultFile);
				if (shem != null)
					XmlSettingsTemplate = shem;
			}
			catch (Exception)
			{
				Utils.log("Error: loading default template of layout");
			}
		}

		public virtual XmlNode xmlProperties
		{
			get
			{
				XmlElement props = XMLCreator.CreateElement("properties");
				this.props = Properties;
				for (int i = 0; i < this.props.Count; i++)
					props.AppendChild(XMLCreator.ImportNode(((DynProperty)this.props[i]).ToXml(), true));
				return props;
			}
			// Starts from the current Properties and then replaces or adds each saved "property"
			// child by name, so entries missing from the XML keep the panel's current values. The
			// merged list goes to callBack, which is why its unguarded reads always find position,
			// size and float entries here.
			set
			{
				props = Properties;
				for (int i = 0; i < value.ChildNodes.Count; i++)
				{
					if (value.ChildNodes[i].Name == "property")
					{
						DynProperty dprop = new DynProperty(value.ChildNodes[i]);
						DynProperty.removeProp(props, dprop.Name);
						props.Add(dprop);
					}
				}
				callBack(props);
			}
		}

		/// <summary>
		/// Change symbol in table
		/// </summary>
		/// <param name="newName"></param>
		/// <param name="notifyLinkingPanels"></param>
		public virtual void changeSymbol(string newName, bool notifyLinkingPanels)
		{
			// The base only passes the new symbol on to linked panels when asked; callBack
			// restores a saved symbol with notification off.
			if (notifyLinkingPanels)
                if (TradePanel.TradePanelInstance != null)
                    TradePanel.TradePanelInstance.changeSymbolLinked(this, newName, getLinked());
		}

		public virtual void changeAccount(string newName, bool notifyLinkingPanels)
		{
			if (notifyLinkingPanels)
                if (TradePanel.TradePanelInstance != null)
                    TradePanel.TradePanelInstance.changeAccountLinked(this, newName, getLinked());
		}

        public virtual Type[] singleTypes
        { 
            get { return _singleTypes; }
            set { _singleTypes = value; }
        }
        private Type[] _singleTypes = null;
        protected IInstrument _instrument = null;

        /// <summary>
        /// Current instrument of the panel.
        /// </summary>
        public virtual IInstrument instrument
        {
            get { return _instrument; }
            set 
            {
                if (value == null)
                    return;
                if (_instrument == null || _instrument.Name != value.Name)
                    _instrument = value;
            }
        }

        public virtual string getSymbol()
		{
			if (instrument != null)
				return instrument.Name;
			return Utils.defaultSymbol;
		}

		void IApplicationPanel.Close()
		{
			Close();
		}

		#region Operations to be implemented by subclasses
		/// <summary>
		/// Fill all data (be carefull with updating to don't block app on huge amounts of data)
		/// </summary>
		public virtual void populate(BaseDataCache dataCache)
		{
			populate();
		}
		#endregion

		/// <summary>
		/// Connects to the core on the first call only, through OnConnectToCore and the
		/// ConnectedToCore flag, then repaints the table.
		/// </summary>
		public virtual void populate()
		{
			if (!this.ConnectedToCore)
			{
				this.OnConnectToCore();
				this.ConnectedToCore = true;
			}
			if (this.list2 != null && this.list2.table != null)
				list2.table.Refresh();
		}

		/// <summary>
		/// Applies up/down colors from the properties list to the table.
		/// </summary>
		/// <param name="properties"></param>
		public virtual void setColors(ArrayList properties)
		{
			// Reads the five colors as ARGB integers, as written by getColors; each entry must be
			// present, since the casts are unguarded.
			if (list2 != null)
			{
			    list2.table.ValueUpForeColor = System.Drawing.Color.FromArgb((int)DynProperty.getPropValue(properties, "increase fore color"));
			    list2.table.ValueDownForeColor = System.Drawing.Color.FromArgb((int)DynProperty.getPropValue(properties, "decrease fore color"));
			    list2.table.ValueNoChangeForeColor = System.Drawing.Color.FromArgb((int)DynProperty.getPropValue(properties, "equal fore color"));

			    list2.table.ValueUpBackColor = System.Drawing.Color.FromArgb((int)DynProperty.getPropValue(properties, "increase back color"));
			    list2.table.ValueDownBackColor = System.Drawing.Color.FromArgb((int)DynProperty.getPropValue(properties, "decrease back color"));
			}
		}

		/// <summary>
		/// Returns up/down colors of the table as properties.
		/// </summary>
		public virtual ArrayList getColors(string group)
		{
			// Colors are stored as ARGB integers so setColors can rebuild them with
			// Color.FromArgb; opaque red, for example, is stored as -65536.
			ArrayList props = new ArrayList();
			if (list2 != null)
			{
				props.Add(new DynProperty("increase fore color", list2.table.ValueUpForeColor.ToArgb(), 2, group));
				props.Add(new DynProperty("decrease fore color", list2.table.ValueDownForeColor.ToArgb(), 2, group));
				props.Add(new DynProperty("equal fore color", list2.table.ValueNoChangeForeColor.ToArgb(), 2, group));
				props.Add(new DynProperty("increase back color", list2.table.ValueUpBackColor.ToArgb(), 2, group));
				props.Add(new DynProperty("decrease back color", list2.table.ValueDownBackColor.ToArgb(), 2, group));
			}
			return props;
		}

		public virtual void UpdateTotal()
		{

			// The title bar's link menu is enabled when the panel or the user allows linking and
			// Utils.useLinking is on. Absolute values are then recomputed and the total row is
			// passed to the detail panel.
			if (titleToolStrip != null)
				titleToolStrip.EnableLinkMenu = (isLinkingEnabled || UserLinkingEnabled) && Utils.useLinking;
            
			if (list2 != null)
			{
				list2.table.UpdateAbsoluteValue();
				if (list2.detailPanel != null)
					list2.detailPanel.UpdateTotal(list2.table.TotalRow);
			}
		}
		public virtual void UpdateItems()
		{ 
			if(list2!= null)
				list2.UpdateItems();
		}

        internal virtual void RaiseChangeDockMode()
        { 
            if(eventDock != null)
				eventDock(this,EventArgs.Empty);
        }

        internal virtual void RaiseChangeAttachMode()
        {
            if (eventAttach != null) 
				eventAttach(this, EventArgs.Empty); 
        }

		/// <summary>
		/// Orders items by their position in indexes, matched on ToString(). Items not in the list
		/// get 10000 and sort after every listed one, comparing equal among themselves. Example:
		/// indexes [B, A] give B 0, A 1 and C 10000, so the order is B, A, C. Values that aren't
		/// ITableItem compare equal.
		/// </summary>
		public class ItemComparator : IComparer
		{
			public List<string> indexes = new List<string>();
			#region IComparer Members
			public int Compare(object x, object y)
			{
				if (!(x is ITableItem) || !(y is ITableItem))
					return 0;
				int x_Index = indexes.IndexOf(((ITableItem)x).ToString());
				int y_Index = indexes.IndexOf(((ITableItem)y).ToString());
				if (x_Index == -1)
					x_Index = 10000;
				if (y_Index == -1)
					y_Index = 10000;
				return x_Index - y_Index;
			}
			#endregion
		}
	}
}
