/*
 * Runs a modal dialog for editing a list or hashtable of DynProperty settings on a private copy,
 * and hands the edited copy back only on OK or Apply. The constructors clone the input, build one
 * PropertyGroupItem per group in treePanel and select the first group. ShowSelectedGroup then
 * shows the matching editor: a generated table of label and control rows, the hotkey editor, the
 * cell-skin editor, or a key/value grid for hashtable groups. Each generated control carries a
 * DynPropertyRelation in its Tag. Its change handler writes the new value into the DynProperty,
 * marks the dialog changed and re-evaluates dependent properties. The static entry points build
 * the screen, show it, and pass the result to an ICaller or return it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using App.HashtableConverters;
using com.bravoro.zendetro.util;
using static com.bravoro.zendetro.util.XmlSaverLoader;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.gui;
using Crownwood.DotNetMagic.Controls;
using Resources = com.bravoro.zendetro.util.Resources;

namespace com.bravoro.zendetro.controls.table.setupscreen
{
	using NetTrader = com.bravoro.zendetro.gui.NetTrader;
	/// <summary>
	/// Summary description for PropertySetupScreen.
	/// </summary>
	public partial class PropertySetupScreen : Form, VELBEREL.Lokalizator.ILocalizible
	{
        /// <summary>
        /// Folder for saved default templates: the user's application-data folder plus
        /// Const.defaultDirTrader, with a trailing backslash so a file name can be appended
        /// directly.
        /// </summary>
        public static string defDir = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + Const.defaultDirTrader + "\\";

		/// <summary>
		/// Type codes are compared against DynProperty.Type to choose the editing control and the
		/// conversion between stored and displayed values. The numbers are not contiguous, so each
		/// code must match exactly.
		/// </summary>
		private const int TYPE_INTEGER			= 0;
		private const int TYPE_DOBLE			= 1;
		private const int TYPE_COLOR			= 2;
		private const int TYPE_STRING			= 3;
		private const int TYPE_BOOLEAN			= 4;
		private const int TYPE_DATETIME			= 5;
		private const int TYPE_SYMBOL			= 6;
		private const int TYPE_DATE				= 7;
		private const int TYPE_TIME				= 8;
		private const int TYPE_LINE_STYLE		= 11;
		private const int TYPE_LINE_WIDTH		= 12;
		private const int TYPE_LINE_TYPE_COMBO	= 14;
		private const int TYPE_GRAD_TYPE_COMBO	= 15;
		private const int TYPE_FILE				= 17;
		private const int TYPE_LANGNAME_COMBO	= 25;
		private const int TYPE_FONT				= 26;
		private const int TYPE_COMB_TRADE_MODE	= 27;
		private const int TYPE_HOTKEY			= 29;
		private const int TYPE_PASSWORD			= 50;
		private const int TYPE_HASH				= 52;
		private const int TYPE_SMART_CHECKBOX	= 53;
		private const int TYPE_CHART_COMBO		= 57;
		private const int TYPE_PERIOD_COMBO		= 58;
		private const int TYPE_BOOLEAN_TYPE		= 60;
		private const int TYPE_OBJECT			= 61;
		private const int TYPE_ORDER_PARAMS		= 63;
		private const int TYPE_LOC_COMBO		= 127;
		private const int TYPE_FOLDER			= 170;

		/// <summary>
		/// Records which shape the caller passed in. GetProperties returns the matching collection,
		/// and FillTree picks its fill routine from it.
		/// </summary>
		private enum DataSource
		{
			Array = 0,
			Hash  = 1
		};

		/// <summary>
		/// Set once by the list or hashtable constructor. A screen built only through the
		/// parameterless constructor keeps the default Array.
		/// </summary>
		DataSource dataStructureType;
		/// <summary>
		/// The working list of properties edited in place by every generated control. In hash mode
		/// FillTreeByHash fills it with the top-level entries that are not hashtable groups.
		/// </summary>
		ArrayList DynSettings_Array;
		/// <summary>
		/// Cloned top-level hashtable in hash mode; it is what GetProperties returns when
		/// dataStructureType is Hash.
		/// </summary>
		Hashtable DynSettings_Hash;
		/// <summary>
		/// Receiver of callBack for Apply and for the static entry points. The entry points assign
		/// this field directly rather than the Caller property, so the property's toggling of
		/// applyButton visibility does not run there.
		/// </summary>
		internal ICaller CallerTarget = null;
		/// <summary>
		/// Set by the "Apply to all" menu item together with an OK result; DynPropScr returns it
		/// when that option was offered.
		/// </summary>
		public bool ApplyToAll = false;
		/// <summary>
		/// NodeInfo of the group currently shown. ShowSelectedGroup and the grid handlers read its
		/// GroupName, GroupHash and Defaults.
		/// </summary>
		private NodeInfo nodeInfo;
		private HotkeyManager HKmanager;
		private CellScinManager cellScinManager;
		/// <summary>
		/// Remembered so that selecting another group clears the highlight on the previous item.
		/// </summary>
		private PropertyGroupItem selectedGroupItem;
		/// <summary>
		/// Shared by every line-style combo. CreateControl refills it for each TYPE_LINE_STYLE
		/// property, and CSSTYLE_DrawItem reads it while painting.
		/// </summary>
		public static LineStyles lineStyles;
		/// <summary>
		/// Backing flag for HaveChanges. Cancel reads it directly to decide whether to ask about
		/// unsaved changes.
		/// </summary>
		private bool HaveChanges_;
		private bool AdvancedMode_ = true;
		/// <summary>
		/// Vertical position for the next group item in treePanel, in pixels. FillTree resets it to
		/// 50, and each added item advances it.
		/// </summary>
		private int helpPanelDefaultTop = 20;
		/// <summary>
		/// Static, so the last group shown by the common-properties dialog survives between
		/// openings of that dialog within the process.
		/// </summary>
		private static string lastViewedNode = null;
		
		/// <summary>
		/// Shared setup for every screen: designer layout, application name in the footer, fixed
		/// pixel fonts and the hashtable grid columns. The other constructors chain here before
		/// filling groups.
		/// </summary>
		public PropertySetupScreen()
		{
			InitializeComponent();
			
			companyLabel.Text = Const.getAppName();			
			// Scaling is switched off after InitializeComponent because the fonts below are given
			// in pixels and the code positions panels at fixed pixel offsets.
			AutoScaleMode = AutoScaleMode.None;						

			helpStr.Font			= new Font("Tahoma", 11, FontStyle.Regular, GraphicsUnit.Pixel );
			okButton.Font			= new Font("Tahoma", 11, FontStyle.Regular, GraphicsUnit.Pixel );
			cancelButton.Font		= new Font("Tahoma", 11, FontStyle.Regular, GraphicsUnit.Pixel );
			applyButton.Font		= new Font("Tahoma", 11, FontStyle.Regular, GraphicsUnit.Pixel );
			companyLabel.Font		= new Font("Tahoma", 9, FontStyle.Regular, GraphicsUnit.Pixel );
			captionLabel.Font		= new Font("Tahoma", 15, FontStyle.Bold, GraphicsUnit.Pixel );

			// The grid is configured once here even if no hashtable group is ever shown, because
			// ShowSelectedGroup and LocalizeGrid index its columns 0 to 2.
			SetupDataGrid(grid);
		}

		
		/// <summary>
		/// List mode. The input list is cloned so that Cancel leaves the caller's objects
		/// untouched, and all edits go to DynSettings_Array until they are handed back.
		/// </summary>
		public PropertySetupScreen(string title, ArrayList array): this()
		{
			Text						= title;
			Icon						= Resources.getIcon("resources.main.icons.settings.ico");
			dataStructureType			= DataSource.Array;
			// объект копируется, чтобы не менять исходные свойства по ссылке
			DynSettings_Array			= CloneDynProperties(array);
			// FillTree already selects and renders the first group, before the relation pass below
			// has run.
			FillTree();
			
			// Every property with dependents has its relation re-evaluated against the whole list.
			// This brings dependent values into step with the starting values before the user
			// edits anything.
			for (int i=0; i<DynSettings_Array.Count; i++)
			{
				DynProperty Prop = (DynProperty)DynSettings_Array[i];
				if (Prop.AssignedProperty.Count > 0)
				{
					DynProperty.UpdatePropertyRelation(DynSettings_Array, Prop);
				}
			}	

			// Localize appends the localized screen title to the caption passed in, so Text ends
			// up as "caption + space + title".
			Localize(VELBEREL.Lokalizator.Resources.GetInstance());
			if (tree.Nodes.Count > 0)
			{
				tree.Nodes[0].Select();
			}
			// Cleared last because the setup steps above can fire change handlers. This leaves
			// Apply and the apply-menu button disabled until the user really edits something.
			HaveChanges = false;
		}

		/// <summary>
		/// Hash mode: top-level entries whose type is TYPE_HASH become hashtable groups shown in
		/// the grid, and the remaining DynProperty entries are gathered into DynSettings_Array and
		/// shown as ordinary groups.
		/// </summary>
		public PropertySetupScreen(string title, Hashtable hash): this()
		{
			Text						= title;
			Icon						= Resources.getIcon("resources.main.icons.settings.ico");
			dataStructureType			= DataSource.Hash;
			DynSettings_Hash			= CloneDynHashProperties(hash);
			// Must exist before FillTree, because FillTreeByHash clears it and adds the
			// non-hashtable properties to it.
			DynSettings_Array			= new ArrayList();
			FillTree();
			Localize(VELBEREL.Lokalizator.Resources.GetInstance());
			// Only this constructor assigns node images. Node entries without a group name listed
			// in SetTreeNodeImages keep whatever image they already have.
			SetTreeNodeImages();
			if (tree.Nodes.Count > 0)
			{
				tree.Nodes[0].Select();
			}
			HaveChanges = false;
		}

		/// <summary>
		/// Вызываем диалоговое окно редактирования свойств
		/// </summary>
		public static bool DynPropScr(System.Collections.ArrayList properties, ICaller caller, string caption, bool applyToAllOption, bool allowDafaults) 
		{
			return DynPropScr(properties, caller, caption, applyToAllOption, allowDafaults, true);
		}

		/// <summary>
		/// Shows the list editor modally and, on OK, passes the edited clone to caller.callBack.
		/// The result is true on OK. When applyToAllOption is set, the result is ApplyToAll
		/// instead, which is true only if "Apply to all" was chosen.
		/// </summary>
		public static bool DynPropScr(System.Collections.ArrayList properties, ICaller caller, string caption, bool applyToAllOption, bool allowDafaults, bool allowApply) 
		{
			PropertySetupScreen screen	= new PropertySetupScreen(caption, properties);	
			// Assigned before the buttons are configured, so ApplyClicked has a target the first
			// time Apply is pressed.
			screen.CallerTarget			= caller;
			screen.AllowApplyToAll		= applyToAllOption;
			screen.AllowDefault			= allowDafaults;
			screen.AllowApply			= allowApply;
			// Apply raises the Apply event; this subscription makes it send the current working
			// list to the caller without closing the dialog.
			screen.Apply				+= new ApplyEventHandler(screen.ApplyClicked);
			bool flg = false;
			// The cast below holds because the list constructor set dataStructureType to Array, so
			// GetProperties returns DynSettings_Array.
			if (screen.ShowDialog() == DialogResult.OK) 
			{
				System.Collections.ArrayList props = (System.Collections.ArrayList)screen.GetProperties();
				caller.callBack(props);
				flg = true;
			} 

			// The flag is returned even after Cancel; it stays false unless the "Apply to all"
			// item closed the dialog.
			if (applyToAllOption) 
				return screen.ApplyToAll;

			return flg;
		}

		/// <summary>
		/// Returns the edited clone of the list on OK, or null on Cancel or close. The caller's
		/// original list is never changed by this call.
		/// </summary>
		public static System.Collections.ArrayList ShowPropScreen(System.Collections.ArrayList properties, ICaller caller, string caption, bool allowDafaults) 
		{
			PropertySetupScreen screen	= new PropertySetupScreen(caption, properties);	
			screen.CallerTarget			= caller;
			screen.AllowApplyToAll		= false;
			screen.AllowDefault			= allowDafaults;

			System.Collections.ArrayList ret;
			// Any dialog result other than OK, including closing the window, yields null.
			if (screen.ShowDialog() == DialogResult.OK) 
			{
				ret = (System.Collections.ArrayList)screen.GetProperties();
			} 
			else 
			{
				ret = null;
			}
			return ret;

		}

		/// <summary>
		/// Hashtable variant: returns the cloned hashtable, with each nested group list also
		/// cloned, on OK, or null otherwise. The nested property editor in
		/// settingsTable_OpenHashWindowClick uses this overload.
		/// </summary>
		public static System.Collections.Hashtable ShowPropScreen(System.Collections.Hashtable properties, ICaller caller, string caption, bool allowDafaults) 
		{
			PropertySetupScreen screen	= new PropertySetupScreen(caption, properties);	
			screen.CallerTarget			= caller;
			screen.AllowApplyToAll		= false;
			screen.AllowDefault			= allowDafaults;

			System.Collections.Hashtable ret;
			
			if (screen.ShowDialog() == DialogResult.OK) 
			{
				ret = (System.Collections.Hashtable)screen.GetProperties();
			} 
			else 
			{
				ret = null;
			}
			return ret;
		}

		/// <summary>
		/// Edits the application-wide properties of the NetTrader instance, plus a synthetic
		/// "Hotkeys" entry. On OK the edited list goes back through the instance's callBack.
		/// </summary>
		public static void ShowPropScreenForCommonProperties()
		{
			ICaller caller						= NetTrader.getInstance();
			// Cloned here, and cloned once more by the constructor, so nothing reaches the
			// caller's properties until callBack.
			System.Collections.ArrayList props	= CloneDynProperties(caller.Properties);
			// Добавляем хоткеи
			props.Add(new DynProperty("Hotkeys", HotKeysBase.GetInstance(), TYPE_HOTKEY, "Hotkeys"));

			// An empty caption means the window title is only the localized title that Localize
			// appends.
			PropertySetupScreen screen			= new PropertySetupScreen("", props);	
			screen.CallerTarget					= caller;
			screen.AllowApplyToAll				= false;
			screen.AllowDefault					= false;
			screen.AllowApply					= false;
			// Restores the group shown last time. A null value is ignored by the ViewedNode
			// setter, so the first opening keeps the default first group.
			screen.ViewedNode					= lastViewedNode;
	
			// The "Hotkeys" entry is taken out of the result and its hotkey table rebuilt before
			// callBack, so the caller receives only its own properties.
			if (screen.ShowDialog() == DialogResult.OK) 
			{
				System.Collections.ArrayList ret		= (System.Collections.ArrayList)screen.GetProperties();
				// Удаляем хоткеи из параметров
				DynProperty hotkeys						= DynProperty.removeProp(ret, "Hotkeys");
				((HotKeysBase)hotkeys.Value).CreateHotkeyTable();
				// Only reached on OK; on Cancel nothing is passed back and only the viewed group
				// is remembered.
				screen.CallerTarget.callBack(ret);
			}

			// Read after the dialog has closed, so whichever group was open at closing, by OK or
			// Cancel, is reopened next time.
			lastViewedNode								= screen.ViewedNode;
		}

		/// <summary>
		/// Sets up the grid used for hashtable groups. It has three columns, key, value and delete
		/// image, at fixed indices that grid_CellEndEdit, grid_DeleteRowNeed and SetAdvancedMode
		/// depend on.
		/// </summary>
		private void SetupDataGrid(AdvancedDataGridView grid)
		{
			grid.RowHeadersVisible = false;
			grid.BackgroundColor = Color.White;
			grid.BorderStyle = BorderStyle.None;
			grid.AllowUserToResizeRows = false;
			grid.AllowUserToAddRows = false;
			grid.AllowUserToOrderColumns = false;
			grid.AllowUserToDeleteRows = false;
			grid.RowTemplate.Height = 18;
			grid.DefaultCellStyle.Font = guiHelper.FONT_DEFAULT;
			grid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
			grid.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(245, 245, 255);
			grid.GridColor = Color.FromArgb(205, 207, 226);
			grid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			grid.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(230, 230, 230);
			grid.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.True;
			// Header height is fixed at 20 pixels with resizing disabled, which overrides the
			// AutoSize mode set in the designer.
			grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			grid.DefaultCellStyle.SelectionBackColor = Color.FromArgb(191, 216, 255);
			grid.DefaultCellStyle.SelectionForeColor = Color.Black;
			grid.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
			grid.ColumnHeadersHeight = 20;
			grid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.MultiSelect = false;
            grid.AutoShrink = true;
            grid.ScrollBars = ScrollBars.Both;
            grid.BlockSorting = true;
			grid.propertyFlag = true;
			grid.AllowColumnFiltering=false;
			// The column names and header texts are localization keys; LocalizeGrid later replaces
			// the header texts with the translations of these keys.
			AdvancedDataGridViewTextBoxColumn key = new AdvancedDataGridViewTextBoxColumn();
			key.Name = "<parameter>";
			key.HeaderText = "<parameter>";
			// NullValue makes an empty key cell display a prompt instead of a blank.
			key.DefaultCellStyle.NullValue = "<Enter key>";
			key.DefaultCellStyle.WrapMode=DataGridViewTriState.True;

			grid.Columns.Add(key);
			
			AdvancedDataGridViewTextBoxColumn val = new AdvancedDataGridViewTextBoxColumn();
			val.Name = "<value>";
			val.HeaderText = "<value>";
			val.DefaultCellStyle.WrapMode=DataGridViewTriState.True;
			grid.Columns.Add(val);

			new ImageLists();

			// The delete column starts hidden; SetAdvancedMode(true) reveals it for hashtable
			// groups, where rows can be removed.
			DataGridViewImageColumn del = new DataGridViewImageColumn();
			del.Name = "delete";
			del.HeaderText = "";
			del.Width = 20;
			del.Visible = false;
			del.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
			del.ReadOnly = false;
			grid.Columns.Add(del);
			// Edits are committed through these handlers. Ending an edit writes into the group
			// hashtable, the delete request removes a key, and the check-box click forces an
			// immediate commit.
			grid.CellEndEdit += 
				new DataGridViewCellEventHandler(grid_CellEndEdit);
			grid.DeleteRowNeed += 
				new AdvancedDataGridView.DeleteRowHandler(grid_DeleteRowNeed);
			grid.CellCheckBoxClick += 
				new AdvancedDataGridView.CellCheckBoxClickHandler(grid_CellCheckBoxClick);

			// Template cells mirror the three columns, so rows added by the user get an editable
			// key cell, a read-only value cell and a delete cell.
			grid.RowTemplate.Cells.Add(new AdvancedDataGridViewTextBoxCell());
			grid.RowTemplate.Cells.Add(new AdvancedDataGridViewTextBoxCell());
			grid.RowTemplate.Cells.Add(new DeleteRowCell());

			// The key is editable but the value is read-only until grid_CellEndEdit accepts a new
			// unique key and swaps in an editable value cell.
			grid.RowTemplate.Cells[0].ReadOnly = false;
			grid.RowTemplate.Cells[1].ReadOnly = true;
			grid.RowTemplate.Cells[2].ReadOnly = false;
		}

		/// <summary>
		/// Switches the grid between read-only browsing and editing of the hashtable. True allows
		/// new rows, shows the delete column and lets the Delete key remove rows; false turns all
		/// three off.
		/// </summary>
		private void SetAdvancedMode(bool mode)
		{
			grid.AllowUserToAddRows = mode;
			grid.Columns[2].Visible = mode;
			grid.DelRowByDelKey		= mode;
		}

		#region AdvancedMode
		/// <summary>
		/// Флаг - открыт ли диалог в продвинутом режиме
		/// </summary>
		public bool AdvancedMode
		{
			// Returns the stored flag only; the layout changes happen in the setter.
			get
			{
				return AdvancedMode_;
			}
			// Advanced mode shows the group list on the left and widens the form to 675 pixels.
			// Standard mode hides the list, shrinks the form to 458 and moves controlPanel to the
			// left edge. The difference, 675 - 458 = 217, is close to the 221-pixel list width.
			set
			{
				AdvancedMode_ = value;

				if (AdvancedMode_)
				{
					Width		= 675;
					controlPanel.Left	= 221;
					treePanel.Visible = true;
					switcher.Text = "Switch to standart mode";
				}
				else
				{
					Width		= 458;
					controlPanel.Left	= 1;
					treePanel.Visible = false;
					switcher.Text = "Switch to advanced mode";
				}
				// Re-renders the current group because FillPanelSettings takes the current mode as
				// a parameter.
				ShowSelectedGroup();
			}
		}
		#endregion AdvancedMode

		/// <summary>
		/// Builds the group list, selects the first group and switches to standard mode when there
		/// is only one group to choose from.
		/// </summary>
		private void FillTree()
		{
			// Items start 50 pixels down, below the space kept at the top of treePanel.
			helpPanelDefaultTop = 50;
			if (dataStructureType == DataSource.Array)
			{
				FillTreeByArray();
			}
			else
			{
				FillTreeByHash();
			}

			// Index 1, not 0, is the first group item, because the designer adds companyLabel to
			// treePanel before any group item.
			if ((treePanel.Controls.Count > 1) && (treePanel.Controls[1] is PropertyGroupItem))
			{
				nodeClicked(treePanel.Controls[1] as PropertyGroupItem, null);
			}

			// A count of 2 means the footer label plus exactly one group, so the list is hidden
			// since there is nothing to switch between.
			if (treePanel.Controls.Count == 2)
			{
				AdvancedMode = false;
			}
		}

		/// <summary>
		/// Click handler for group items, also called directly by FillTree and the ViewedNode
		/// setter. It moves the highlight, updates caption, image and help text, and re-renders the
		/// chosen group.
		/// </summary>
		private void nodeClicked(object sender, EventArgs e)
		{
			if (!(sender is PropertyGroupItem))
			{
				return;
			}
			PropertyGroupItem item = (PropertyGroupItem)sender;
			// Only one item is highlighted at a time; the previous one is cleared first.
			if (selectedGroupItem != null)
			{
				selectedGroupItem.Selected = false;
			}
			item.Selected		= true;
			captionLabel.Text	= item.GetText;
			captionImage.Image	= item.GeImage;
			selectedGroupItem	= item;
			nodeInfo			= (NodeInfo)item.Tag;
			// The help line wraps the localized group name, for example "Viewing parameters of
			// group 'General'.".
			helpStr.Text		= GetHelp(((NodeInfo)item.Tag).GroupName);
			ShowSelectedGroup();
			LocalizeGrid();
		}

		/// <summary>
		/// Chooses and fills the editor for nodeInfo. Groups without a hashtable go to the
		/// cell-skin editor ("FX Cell"), the hotkey editor ("Hotkeys") or the generated table.
		/// Hashtable groups go to the grid. It does nothing before any group has been chosen.
		/// </summary>
		private void ShowSelectedGroup()
		{
			if (nodeInfo == null)
			{
				return;
			}

			// panel1 sits first in AdvancedSetting's controls, so it lies in front of the table
			// and grid while they are rebuilt. It is hidden again at the end.
			panel1.Visible = true;
			// A null GroupHash marks a group built from DynSettings_Array; hashtable groups from
			// FillTreeByHash carry their own table.
			if (nodeInfo.GroupHash == null)
			{
				// The group name string decides the editor. These names must match
				// DynProperty.Group exactly, case included.
				if (nodeInfo.GroupName == "FX Cell")
				{
					grid.Hide();
					if (HKmanager != null)
					{
						HKmanager.Visible = false;
					}
            
					if (dynTable != null)
					{
						dynTable.Visible = false;
					}
            
					ArrayList curr_set = new ArrayList();
					for (int i = 0; i < DynSettings_Array.Count; i++)
					{
						if (((DynProperty)DynSettings_Array[i]).Group == nodeInfo.GroupName)
						{
							curr_set.Add(DynSettings_Array[i]);
						}
					}
            
					// The cell-skin editor is created and filled only once per screen. Later
					// visits show the same instance with its edited state kept.
					if (cellScinManager == null)
					{
						cellScinManager = new CellScinManager();
						cellScinManager.Dock = DockStyle.Fill;
						cellScinManager.FillSettings(curr_set);
						AdvancedSetting.Controls.Add(cellScinManager);
					}
					cellScinManager.Visible = true;
				}
				else if (nodeInfo.GroupName == "Hotkeys")
				{
					// The hotkey editor binds to the Value of the first property in the "Hotkeys"
					// group, which must be a HotKeysBase. It too is created once and reused.
					grid.Hide();
					if (cellScinManager != null)
					{
						cellScinManager.Visible = false;
					}
            
					if (dynTable != null)
					{
						dynTable.Visible = false;
					}

					DynProperty group = null;
					for (int i = 0; i < DynSettings_Array.Count; i++)
					{
						if (((DynProperty)DynSettings_Array[i]).Group == nodeInfo.GroupName)
						{
							group = (DynProperty) DynSettings_Array[i];
							break;
						}
					}
					// A "Hotkeys" group with no matching property would leave group null here;
					// ShowPropScreenForCommonProperties always adds one.
					if (HKmanager == null)
					{
						HKmanager = new HotkeyManager((HotKeysBase)group.Value);
						HKmanager.Dock = DockStyle.Fill;
						AdvancedSetting.Controls.Add(HKmanager);
					}
            
					HKmanager.Visible = true;

				}
				else
				{
					// Ordinary group: the two dedicated editors and the grid are hidden so only
					// the generated table shows.
					if (HKmanager != null)
					{
						HKmanager.Visible = false;
					}
            
					if (cellScinManager != null)
					{
						cellScinManager.Visible = false;
					}
            
					if (grid != null)
					{
						grid.Visible = false;
					}

					// Locks the grid against adding and deleting rows; it matters once a hashtable
					// group has switched it on.
					SetAdvancedMode(false);

					// Collects the group's own properties, the properties whose ParentGroup is
					// this group, and every "hidden" property. The hidden ones become part of the
					// list each control's relation works over, while FillPanelSettings skips
					// drawing them.
					ArrayList curr_set = new ArrayList();
					for (int i = 0; i < DynSettings_Array.Count; i++)
					{
						DynProperty prop = ((DynProperty) DynSettings_Array[i]);
						if ((prop.Group == nodeInfo.GroupName)||(prop.ParentGroup==nodeInfo.GroupName)||(prop.Group=="hidden"))
						{
							curr_set.Add(DynSettings_Array[i]);
						}
					}
					// Sorting keeps properties of one group together, so FillPanelSettings emits
					// each separator once per run of equal group names.
					curr_set.Sort(new DynPropertyGroupComparer());
                    // Rebuilds dynTable from scratch. Relation changes re-enable controls through
                    // settingsTable_UpdatePropertyRelation, and any value change marks the dialog
                    // changed.
                    FillPanelSettings(dynTable, curr_set, new EmptyHandler(settingsTable_UpdatePropertyRelation), new EmptyHandler(SetHaveChanges), AdvancedMode_);

					if (dynTable != null)
					{
						dynTable.Visible = true;
					}
				}
			}
			else
			{
				// Hashtable group: one grid row per key, with a read-only key cell, an editable
				// PropertiesCell holding the value, and a delete cell.
				grid.Rows.Clear();
				foreach(DictionaryEntry d in nodeInfo.GroupHash)
				{
					// The "__INIT__" entry holds the defaults for new keys and is kept out of the
					// rows so it cannot be edited or deleted.
					if((string)d.Key=="__INIT__")
						continue;

					DataGridViewRow row = new DataGridViewRow();
					AdvancedDataGridViewTextBoxCell cell = new AdvancedDataGridViewTextBoxCell();
					row.Cells.Add(cell);
					cell.Value = d.Key;
					cell.ReadOnly = true;

					// Each value cell keeps the group hashtable in its Tag; grid_CellEndEdit and
					// grid_DeleteRowNeed write through this reference.
					DataGridViewCell val = new PropertiesCell(d.Key.ToString());
					row.Cells.Add(val);
					val.ReadOnly = false;
					val.Value = d.Value;
					val.Tag = nodeInfo.GroupHash;

					DeleteRowCell del = new DeleteRowCell();
					row.Cells.Add(del);

					grid.AddRow(row);
				}

				// Turns on row adding and the delete column, since hashtable groups accept new and
				// removed keys.
				SetAdvancedMode(true);

				dynTable.Visible = false;
				grid.Visible = true;
			}
			panel1.Visible = false;
		}

		/// <summary>
		/// Returns the working collection itself, not a copy. Edits made after the call are visible
		/// to whoever holds it, which is how Apply reaches the caller repeatedly.
		/// </summary>
		public object GetProperties() 	
		{
			if (dataStructureType == DataSource.Array) 
			{
				return DynSettings_Array;
			} 
			return DynSettings_Hash;
		}

		/// <summary>
		/// Returns a new list with GetClone of each DynProperty, in order. Entries of any other
		/// type are dropped, so a list of 3 entries holding one string comes back with 2.
		/// </summary>
		public static ArrayList CloneDynProperties(ArrayList array)
		{
			// Capacity is the input count; the result can be shorter when entries are dropped.
			ArrayList result = new ArrayList(array.Count);
			for (int i = 0; i < array.Count; i++)
			{
				if (array[i] is DynProperty)
				{
					result.Add(((DynProperty)array[i]).GetClone());
				}
			}
			return result;
		}

		/// <summary>
		/// Clones a property hashtable under the same keys. TYPE_HASH properties also get a new
		/// inner table whose values, each an ArrayList, are cloned with CloneDynProperties. Values
		/// that are not DynProperty are added as they are.
		/// </summary>
		public static Hashtable CloneDynHashProperties(Hashtable hash)
		{
			Hashtable result = new Hashtable(hash.Count);
			foreach (DictionaryEntry entry in hash)
			{
				if (entry.Value is DynProperty)
				{
					DynProperty prop = (DynProperty)entry.Value;
					// The inner table of a TYPE_HASH property maps each key to an ArrayList of
					// DynProperty. A value of any other type here fails the cast.
					if (prop.Type == TYPE_HASH)
					{
						Hashtable source = (Hashtable)prop.Value;
						Hashtable copy = new Hashtable(source.Count);
						foreach (DictionaryEntry item in source)
						{
							copy.Add(item.Key, CloneDynProperties((ArrayList)item.Value));
						}
						// The clone's Value is replaced with the new inner table, so edits in the
						// grid change only the copy.
						DynProperty clone = prop.GetClone();
						clone.Value = copy;
						result.Add(entry.Key, clone);
					}
					else
					{
						result.Add(entry.Key, prop.GetClone());
					}
				}
				else
				{
					// Non-DynProperty entries are kept but not cloned. FillTreeByHash skips them,
					// but they still return through GetProperties.
					result.Add(entry.Key, entry.Value);
				}
			}
			return result;
		}

		//------------------------------------------------------------------------
		#region TreeFill
		private string GetHelp(string name)
		{
			return "Viewing parameters of group '" + Resources.getResource(name) + "'.";
		}
		
		/// <summary>
		/// Picks the main image for a group item by group name, from picture boxes that the
		/// designer places hidden and that only hold images. Unknown groups get the pictureBox3
		/// image.
		/// </summary>
		private System.Drawing.Image GetPropImage(DynProperty Prop)
		{
			switch (Prop.Group)
			{
				case "sounds_param": 
					return pictureBox9.Image;
					
				case "Layout Manager":
					return pictureBox11.Image;					
					
				case "General":
					return pictureBox3.Image;					
					
				case "Instrument Types":
					return pictureBox7.Image;					
					
				case "Mail Server":
					return pictureBox2.Image;					
					
				case "Trading Defaults":
					return pictureBox4.Image;					
					
				case "Parameters":
				case "Panels Settings":
					return pictureBox10.Image;					
					
				case "Hotkeys":
					return pictureBox3.Image;					
					
				case "appearance":
					return pictureBox3.Image;
					
				case "Emulator":
					return pictureBox5.Image;					
					
				case "Account Coefficient":
					return pictureBox8.Image;					
					
				case "Main Indicator":
					return pictureBox6.Image;					

				case "FX Cell":
					return pictureBox12.Image;	

				default:
					{
						return pictureBox3.Image;					
					}
			}
		}

		/// <summary>
		/// Second image for a group item, from the "a" row of hidden picture boxes, chosen by the
		/// same group names as GetPropImage.
		/// </summary>
		private System.Drawing.Image GetPropImage1(DynProperty Prop)
		{
			switch (Prop.Group)
			{
				case "sounds_param": 
					return pictureBox9a.Image;

				case "Layout Manager":
					return pictureBox11a.Image;					

				case "General":
					return pictureBox3a.Image;					

				case "Instrument Types":
					return pictureBox7a.Image;					

				case "Mail Server":
					return pictureBox2a.Image;					

				case "Trading Defaults":
					return pictureBox4a.Image;					

				case "Parameters":
				case "Panels Settings":
					return pictureBox10a.Image;					

				case "Hotkeys":
					return pictureBox3a.Image;					

				case "appearance":
					return pictureBox3a.Image;					

				case "Emulator":
					return pictureBox5a.Image;					

				case "Account Coefficient":
					return pictureBox8a.Image;					

				case "Main Indicator":
					return pictureBox6a.Image;					

				case "FX Cell":
					return pictureBox12a.Image;	

				default:
					{
						return pictureBox3.Image;					
					}
			}
		}

		/// <summary>
		/// Gives top-level tree nodes an image chosen by group name from ImageLists. Only these
		/// listed names are handled; any other node keeps its current image.
		/// </summary>
		private void SetTreeNodeImages()
		{
			// A fresh ImageLists instance is created for the lookups below; the indices refer to
			// positions in its two image lists.
			ImageLists imgs = new ImageLists();
			for (int i = 0; i < tree.Nodes.Count; i++)
			{
				// The cast assumes each node's Tag is a NodeInfo.
				switch (((NodeInfo)tree.Nodes[i].Tag).GroupName)
				{
					case "sounds_param":
						tree.Nodes[i].Image = imgs.imageList_MainToolBar.Images[11];
						break;
					case "Layout Manager":
						tree.Nodes[i].Image = imgs.imageList_MainToolBar.Images[13];
						break;
					case "General":
						tree.Nodes[i].Image = imgs.imageList_MainToolBar.Images[9];
						break;
					case "Instrument Types":
						tree.Nodes[i].Image = imgs.imageList_PanelsToolBar.Images[4];
						break;
					case "Mail Server":
						tree.Nodes[i].Image = imgs.imageList_MainToolBar.Images[10];
						break;
					case "Trading Defaults":
						tree.Nodes[i].Image = imgs.imageList_PanelsToolBar.Images[9];
						break;
					case "Panels Settings":
						tree.Nodes[i].Image = imgs.imageList_MainToolBar.Images[14];
						break;
					case "Hotkeys":
						tree.Nodes[i].Image = imgs.imageList_MainToolBar.Images[12];
						break;
					case "appearance":
						tree.Nodes[i].Image = imgs.imageList_MainToolBar.Images[9];
						break;
					case "Emulator":
						tree.Nodes[i].Image = imgs.imageList_MainToolBar.Images[10];
						break;
					case "Account Coefficient":
						tree.Nodes[i].Image = Resources.getBmp("resources.main.group.gif");
						break;
				}
			}
		}
		
		/// <summary>
		/// Splits the cloned hashtable. TYPE_HASH entries become grid-backed group items; other
		/// DynProperty entries go into DynSettings_Array and are then added as ordinary groups by
		/// FillTreeByArray.
		/// </summary>
		private void FillTreeByHash()
		{
			// An empty table adds no groups, so FillTree selects nothing and nodeInfo stays null.
			if (DynSettings_Hash.Count == 0) 
			{
				return;
			}

			// Cleared so the array holds only what this pass finds.
			DynSettings_Array.Clear();
            
			foreach (DictionaryEntry prop in DynSettings_Hash) 
			{
                
				if (!(prop.Value is DynProperty)) 
				{
					continue;
				}

				DynProperty Prop = (DynProperty)prop.Value;                
				// A TYPE_HASH property's Group is the section name shown in the list, and its
				// Value is the table of keys shown in the grid.
				if (Prop.Type == TYPE_HASH) 
				{
                    
					string Section = Prop.Group;					

					Hashtable settings = (Hashtable)Prop.Value;
					object defaultSettings = null;
					// Failures in reading the "__INIT__" defaults are turned into one Exception,
					// which stops the screen from being built.
					try 
					{
						defaultSettings = settings["__INIT__"];
					} 
					catch 
					{
						throw new Exception("PropertySetupScreen::FillTreeByHash()::Невозможно определить элемент содежащий параметры по умолчанию (JDoe)");
					}

                    // The group label is the localized section name.
                    PropertyGroupItem panel = new PropertyGroupItem(Resources.getResource(Section), GetPropImage(Prop), pictureBox1a.Image, GetPropImage1(Prop));
                
					treePanel.Controls.Add(panel);
					panel.ClickProperty += new EventHandler( nodeClicked );
					panel.Left = 10;
					panel.Top = helpPanelDefaultTop;
					// Hashtable group items are spaced 27 pixels apart; array groups added
					// afterwards use 35.
					helpPanelDefaultTop += 27;
					// NodeInfo carries the section's own table and its defaults, so
					// ShowSelectedGroup shows this group in the grid instead of the table.
					panel.Tag = new NodeInfo(Section, settings, defaultSettings);
				} 
				else 
				{
					// Collected here and shown as ordinary groups by FillTreeByArray, which
					// appends its items below the hashtable groups.
					DynSettings_Array.Add(Prop);
				}
			}
			// Runs even when no plain properties were found; FillTreeByArray returns early on an
			// empty list.
			FillTreeByArray();
		}
		
		/// <summary>
		/// Adds one group item per distinct top-level group, in sorted order, to treePanel below
		/// any items already there.
		/// </summary>
		private void FillTreeByArray()
		{

			treePanel.SuspendLayout();
			if (DynSettings_Array.Count == 0) 
			{
				return;
			}

			// Sorting here also reorders DynSettings_Array itself, which is the list later
			// returned to the caller.
			DynSettings_Array.Sort(new DynPropertyGroupComparer());
			string prevGroup = null;
			for (int i=0; i<DynSettings_Array.Count; i++) 
			{

				DynProperty prop = (DynProperty)DynSettings_Array[i];
				// "hidden" properties never get a group item.
				if(prop.Group=="hidden")continue;
				// Properties with a ParentGroup are shown inside their parent's group, not as
				// separate groups. For groups A, A, B starting at top 50, items are placed at 50
				// and 85.
				if ((prop.ParentGroup == null) 
					&& (prevGroup != prop.Group))
				{
					prevGroup = prop.Group;
					PropertyGroupItem panel = new PropertyGroupItem(Resources.getResource(prevGroup), GetPropImage(prop), pictureBox1a.Image, GetPropImage1(prop));

					treePanel.Controls.Add(panel);
					panel.ClickProperty += new EventHandler( nodeClicked );
					panel.Left = 10;
					panel.Top = helpPanelDefaultTop;
					helpPanelDefaultTop += 35;
					// A name-only NodeInfo, with no hashtable, sends ShowSelectedGroup to the
					// table-based editors.
					panel.Tag = new NodeInfo(prop.Group);
				}
			}
			// Pairs with the SuspendLayout at the start, once all items are placed.
			treePanel.ResumeLayout();

		}
		#endregion
		//------------------------------------------------------------------------

		public static LineStyles GetProChartLineStyles(bool all)
		{
			// Builds either 7 or 9 line styles. The names come from guiHelper.csStyle under keys
			// "0" to "8", and translations come from Resources. Indexes 7 and 8 use DashDotDot
			// like index 6.
			int count = all ? 9 : 7;
			LineStyles styles = new LineStyles();
			styles.Names = new string[count];
			styles.Translations = new string[count];
			styles.Style = new DashStyle[count];

			styles.Names[0] = (string)guiHelper.csStyle[0.ToString()];
			styles.Style[0] = DashStyle.Solid;
			styles.Names[1] = (string)guiHelper.csStyle[1.ToString()];
			styles.Style[1] = DashStyle.Dot;
			styles.Names[2] = (string)guiHelper.csStyle[2.ToString()];
			styles.Style[2] = DashStyle.Custom;
			styles.Names[3] = (string)guiHelper.csStyle[3.ToString()];
			styles.Style[3] = DashStyle.Dot;
			styles.Names[4] = (string)guiHelper.csStyle[4.ToString()];
			styles.Style[4] = DashStyle.Dash;
			styles.Names[5] = (string)guiHelper.csStyle[5.ToString()];
			styles.Style[5] = DashStyle.DashDot;
			styles.Names[6] = (string)guiHelper.csStyle[6.ToString()];
			styles.Style[6] = DashStyle.DashDotDot;
			if (all)
			{
				styles.Names[7] = (string)guiHelper.csStyle[7.ToString()];
				styles.Style[7] = DashStyle.DashDotDot;
				styles.Names[8] = (string)guiHelper.csStyle[8.ToString()];
				styles.Style[8] = DashStyle.DashDotDot;
			}

			// Translations follow the names one-to-one, so CSSTYLE_DrawItem can use one index for
			// both the dash style and the label.
			for (int i = 0; i < styles.Names.Length; i++)
			{
				styles.Translations[i] = Resources.getResource(styles.Names[i]);
			}
			return styles;
		}

		/// <summary>
		/// Relation refresh after a dependency changed: each table control tagged with a
		/// DynPropertyRelation takes its Enabled state from its property. Captions of file and
		/// folder rows share their control's Tag, so they follow as well.
		/// </summary>
		void settingsTable_UpdatePropertyRelation()
		{
			for (int i=0; i<dynTable.Controls.Count; i++)
			{
				if (dynTable.Controls[i].Tag is DynPropertyRelation)
				{
					dynTable.Controls[i].Enabled = ((DynPropertyRelation)dynTable.Controls[i].Tag).Prop.Enabled;
				}
			}
		}

		/// <summary>
		/// Passed to FillPanelSettings as the value-changed callback, so any edit in the table
		/// enables the Apply buttons.
		/// </summary>
		private void SetHaveChanges()
		{
			HaveChanges = true;
		}

		/// <summary>
		/// Rebuilds a two-column TableLayoutPanel from a property list: a label in column 0 and a
		/// control in column 1, or a single row spanning both columns for expandable types. Static,
		/// so other panels can reuse it with their own callbacks. The advancedMode argument is not
		/// read here.
		/// </summary>
		public static void FillPanelSettings(TableLayoutPanel settingsTable, ArrayList properties, EmptyHandler UpdatePropertyRelation, EmptyHandler valueChangedFunc, bool advancedMode) 
		{
			
			// Hidden and suspended while all rows are replaced, and shown again only at the end.
			settingsTable.Visible=false;
			settingsTable.SuspendLayout();
			settingsTable.Controls.Clear();
			settingsTable.RowCount = 0;
			settingsTable.RowStyles.Clear();

			DynProperty Prop;
			string prevGroup = null;


			// First pass: stop as soon as a second visible group is found, because separators are
			// only useful when more than one group is shown.
			ArrayList groups = new ArrayList();
			bool needGroupCords = false;
			for (int i=0; i<properties.Count; i++) 
			{
				if (!(properties[i] is DynProperty)) continue;

				Prop = (DynProperty)properties[i];
				if(Prop.Group=="hidden") continue;
				if (String.IsNullOrEmpty(Prop.Name)) continue;

				if (!groups.Contains(Prop.Group)) 
				{
					groups.Add(Prop.Group);
				}

				// Example: visible groups General, General, Sounds end this pass at the third
				// property with needGroupCords set.
				if (groups.Count>1) 
				{
					needGroupCords = true;
					break;
				}

			}

			// Second pass builds rows in list order. Each row first adds a RowStyle, and every
			// cell position uses RowStyles.Count - 1, which is the index of the row just added.
			for (int i=0; i<properties.Count; i++) 
			{
				if (!(properties[i] is DynProperty)) 
				{
					continue;
				}
				Prop = (DynProperty)properties[i];
				if(Prop.Group=="hidden")continue;
				if (String.IsNullOrEmpty(Prop.Name)) continue;


				// A separator row is inserted at each change of group name, but only when the
				// first pass found more than one group.
				if (Prop.Group != prevGroup)
				{
					if (needGroupCords)
					{
						settingsTable.RowStyles.Add(new RowStyle(SizeType.AutoSize));

						GroupSeparator separator = new GroupSeparator();
						separator.Text = Resources.getResource(Prop.Group);
						// The top margin is 10 for every separator except the first, which starts
						// flush at the top.
						separator.Margin = new Padding(3, (prevGroup != null) ? 10 : 0, 3, 3);
						separator.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) 
							| AnchorStyles.Left) | AnchorStyles.Right;


						settingsTable.Controls.Add(separator);
						// The separator spans both columns.
						settingsTable.SetCellPosition(separator, new TableLayoutPanelCellPosition(0, settingsTable.RowStyles.Count - 1));
						settingsTable.SetColumnSpan(separator, 2);
						prevGroup = Prop.Group;
					}
				}

				// Expandable types add their own rows. Everything else gets a caption label in
				// column 0 and the editor from CreateControl in column 1, on one new row.
				if (!InsertExpandableControl(settingsTable, Prop, properties, UpdatePropertyRelation, valueChangedFunc))
				{
					settingsTable.RowStyles.Add(new RowStyle(SizeType.AutoSize));

					// The caption is PropertyComment when one is set, otherwise the localized Name
					// followed by a colon.
					Label prop = new Label();
					if (String.IsNullOrEmpty(Prop.PropertyComment))
						prop.Text = Resources.getResource(Prop.Name) + ":";
					else
						prop.Text = Prop.PropertyComment;

					prop.Font = new Font("Tahoma", 11, FontStyle.Regular, GraphicsUnit.Pixel );
					prop.ForeColor = Color.FromArgb(40, 40, 40);
					prop.TextAlign = ContentAlignment.MiddleLeft;
					
					prop.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) 
						| AnchorStyles.Left) | AnchorStyles.Right;
					prop.AutoSize=true;
					
					settingsTable.Controls.Add(prop);
					settingsTable.SetCellPosition(prop, new TableLayoutPanelCellPosition(0, settingsTable.RowStyles.Count - 1));
				
					Control control = CreateControl(Prop, properties, UpdatePropertyRelation, valueChangedFunc);
					settingsTable.Controls.Add(control);
					// Same row index as the caption, so caption and editor stay side by side.
					settingsTable.SetCellPosition(control, new TableLayoutPanelCellPosition(1, settingsTable.RowStyles.Count - 1));
				}
			}
			// A zero-height trailing row holding an empty label closes the table after the last
			// property row.
			settingsTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 0));

			Label lastString=new Label();
			settingsTable.Controls.Add(lastString);
			settingsTable.SetCellPosition(lastString, new TableLayoutPanelCellPosition(0,settingsTable.RowStyles.Count - 1));	
			// AutoScroll is switched off around ResumeLayout and back on after it, so the scroll
			// range is worked out once from the finished table.
			settingsTable.AutoScroll=false;
			settingsTable.ResumeLayout();
			settingsTable.AutoScroll=true;

			// Applies the Enabled states right away, so controls that depend on other values start
			// greyed out when they should.
			if (UpdatePropertyRelation != null)
			{
				UpdatePropertyRelation();
			}

			settingsTable.Visible=true;
		}

		/// <summary>
		/// Handles the types that take two full-width rows or one full-width check box, and returns
		/// true when it added them. It returns false so the caller adds a normal caption and editor
		/// row.
		/// </summary>
		private static bool InsertExpandableControl(
			TableLayoutPanel settingsTable,
			DynProperty a, 
			ArrayList properties,
			EmptyHandler updateRelationFunc,
			EmptyHandler valueChangedFunc)
		{
			if ((a.Type == TYPE_COMB_TRADE_MODE) 
				|| (a.Type == TYPE_LOC_COMBO))
			{
				// Trade-mode and localized combos with 2 or 3 variants become a MultyChoicePanel.
				// A combo with 1, 4 or more variants, or null variants, falls through to the
				// normal combo row.
				if ((a.Variants != null) && (a.Variants.Length < 4)&&(a.Variants.Length>1)) 
				{
					settingsTable.RowStyles.Add(new RowStyle(SizeType.AutoSize));

					Label prop = new Label();
					if (String.IsNullOrEmpty(a.PropertyComment))
						prop.Text = Resources.getResource(a.Name);
					else
						prop.Text = a.PropertyComment;

					prop.Font = new Font("Tahoma", 11, FontStyle.Bold, GraphicsUnit.Pixel );
					prop.ForeColor = Color.FromArgb(40, 40, 40);
					prop.TextAlign = ContentAlignment.MiddleLeft;
					
					prop.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) 
						| AnchorStyles.Left) | AnchorStyles.Right;
					prop.AutoSize=true;
					prop.Margin = new Padding(3,3,3,0);
					settingsTable.Controls.Add(prop);
					settingsTable.SetCellPosition(prop, new TableLayoutPanelCellPosition(0, settingsTable.RowStyles.Count - 1));
					settingsTable.SetColumnSpan(prop, 2);
					// A second row holds the choice panel, indented by a 30-pixel left margin
					// under the bold caption.
					settingsTable.RowStyles.Add(new RowStyle(SizeType.AutoSize));

					// The panel starts at the property's current value; its ValueChanged handler
					// writes the choice back through the Tag relation.
					MultyChoicePanel mode2 = new MultyChoicePanel(
						(object[])a.Variants, 
						a.Value);
					mode2.Tag = new DynPropertyRelation(a, properties, updateRelationFunc, valueChangedFunc);
					mode2.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) 
						| AnchorStyles.Left) | AnchorStyles.Right;
					mode2.Margin = new Padding(30, 3, 3, 5);            
					mode2.ValueChanged += 
						new EventHandler(settingsTable_MultyModeValueChanged);
					settingsTable.Controls.Add(mode2);
					settingsTable.SetCellPosition(mode2, new TableLayoutPanelCellPosition(0, settingsTable.RowStyles.Count - 1));
					settingsTable.SetColumnSpan(mode2, 2);
					return true;
				}
			}
			// File and folder selectors take a caption row and a full-width selector row.
			if ((a.Type == TYPE_FILE) 
				|| (a.Type == TYPE_FOLDER))
			{
				settingsTable.RowStyles.Add(new RowStyle(SizeType.AutoSize));

				Label prop = new Label();


				if (String.IsNullOrEmpty(a.PropertyComment))
					prop.Text = Resources.getResource(a.Name);
				else
					prop.Text = a.PropertyComment;

				prop.Font = new Font("Tahoma", 11, FontStyle.Bold, GraphicsUnit.Pixel );
				prop.ForeColor = Color.FromArgb(40, 40, 40);
				prop.TextAlign = ContentAlignment.MiddleLeft;
				
				prop.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) 
					| AnchorStyles.Left) | AnchorStyles.Right;
				prop.AutoSize=true;

				prop.Margin = new Padding(3,2,3,0);
				
				settingsTable.Controls.Add(prop);
				
				settingsTable.SetCellPosition(prop, new TableLayoutPanelCellPosition(0, settingsTable.RowStyles.Count - 1));
				settingsTable.SetColumnSpan(prop, 2);
				settingsTable.RowStyles.Add(new RowStyle(SizeType.AutoSize));

				Control control = CreateControl(a, properties, updateRelationFunc, valueChangedFunc);
				settingsTable.Controls.Add(control);
				settingsTable.SetCellPosition(control, new TableLayoutPanelCellPosition(0, settingsTable.RowStyles.Count - 1));
				settingsTable.SetColumnSpan(control, 2);

				// The caption shares the selector's relation, so
				// settingsTable_UpdatePropertyRelation enables or disables both together.
				prop.Tag = control.Tag;
				return true;
			}

			// Two-state property shown as a choice between the texts Variants[0] and Variants[1].
			// Variants needs at least two entries, and Value must be a bool.
			if (a.Type == TYPE_BOOLEAN_TYPE)
			{
				settingsTable.RowStyles.Add(new RowStyle(SizeType.AutoSize));

				Label prop = new Label();
				if (String.IsNullOrEmpty(a.PropertyComment))
					prop.Text = Resources.getResource(a.Name);
				else
					prop.Text = a.PropertyComment;

				prop.Font = new Font("Tahoma", 11, FontStyle.Bold, GraphicsUnit.Pixel );
				prop.ForeColor = Color.FromArgb(40, 40, 40);
				prop.TextAlign = ContentAlignment.MiddleLeft;
				
				prop.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) 
					| AnchorStyles.Left) | AnchorStyles.Right;
				prop.AutoSize=true;

				prop.Margin = new Padding(3, 3, 3, 0);
				settingsTable.Controls.Add(prop);
				settingsTable.SetCellPosition(prop, new TableLayoutPanelCellPosition(0, settingsTable.RowStyles.Count - 1));
				settingsTable.SetColumnSpan(prop, 2);
				settingsTable.RowStyles.Add(new RowStyle(SizeType.AutoSize));

				// This overload takes two labels and a bool; the resulting Value is written back
				// as the property value.
				MultyChoicePanel mode2 = new MultyChoicePanel(
					a.Variants[0], 
					a.Variants[1], 
					(bool)a.Value);
				mode2.Tag = new DynPropertyRelation(a, properties, updateRelationFunc, valueChangedFunc);
				mode2.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) 
					| AnchorStyles.Left) | AnchorStyles.Right;
				mode2.Margin = new Padding(30, 3, 3, 5);            
				mode2.ValueChanged += 
					new EventHandler(settingsTable_MultyModeValueChanged);
				settingsTable.Controls.Add(mode2);
				settingsTable.SetCellPosition(mode2, new TableLayoutPanelCellPosition(0, settingsTable.RowStyles.Count - 1));
				settingsTable.SetColumnSpan(mode2, 2);
				return true;
			}
			
			// Plain and smart booleans become one check box spanning both columns, with the name
			// as the box text instead of a separate caption.
			if ((a.Type == TYPE_BOOLEAN)
				|| (a.Type == TYPE_SMART_CHECKBOX))
			{
				settingsTable.RowStyles.Add(new RowStyle(SizeType.AutoSize));

				// The text gets a leading space so it does not touch the box.
				CheckBox prop = new CheckBox();
				if (String.IsNullOrEmpty(a.PropertyComment))
					prop.Text = " " + Resources.getResource(a.Name);
				else
					prop.Text = " " + a.PropertyComment;

				prop.Font=new Font("Tahoma", 11, FontStyle.Regular, GraphicsUnit.Pixel );
				prop.ForeColor=Color.FromArgb(40, 40, 40);
				prop.AutoSize=false;
				prop.Height=18;
				prop.Anchor= ((AnchorStyles.Top | AnchorStyles.Bottom) 
					| AnchorStyles.Left) | AnchorStyles.Right;
				prop.AutoEllipsis=true;
				prop.TextAlign=ContentAlignment.MiddleLeft;
				prop.Cursor = Cursors.Hand;
				prop.Margin = new Padding(3,3,3,3);
				prop.Tag=new DynPropertyRelation(a, properties, updateRelationFunc, valueChangedFunc);
				// The state is set before CheckedChanged is hooked, so building the row does not
				// count as a change.
				prop.Checked=(bool)a.Value;
				prop.CheckedChanged+=new EventHandler(settingsTable_CheckBoxValueChanged);
				settingsTable.Controls.Add(prop);
				settingsTable.SetCellPosition(prop, new TableLayoutPanelCellPosition(0, settingsTable.RowStyles.Count - 1));
				settingsTable.SetColumnSpan(prop, 2);
				return true;
			}
			// false tells FillPanelSettings to add the standard caption and editor row.
			return false;
		}

		/// <summary>
		/// Creates the editor for one property by type code, loads the current value, and hooks a
		/// change handler that writes back to prop. In every case the value is set before the
		/// handler is hooked, so filling the table raises no change notifications. Unknown types
		/// show a label with the type number.
		/// </summary>
		public static Control CreateControl(DynProperty prop, ArrayList properties, EmptyHandler updateRelationFunc, EmptyHandler valueChangedFunc)
		{
			Control control = null;
			// valValue and variants start as the stored value and variants. Some combo types
			// replace them with display forms.
			object valValue = prop.Value;
			object[] variants   = prop.Variants;

			switch (prop.Type)
			{
				// Value.ToString is called directly, so a string property needs a non-null value.
				case TYPE_STRING:
					{
						control = new TextBox();
						control.Text = prop.Value.ToString();
						control.Font = new Font("Tahoma", 11, FontStyle.Regular, GraphicsUnit.Pixel );
						((TextBox)control).TextChanged += new EventHandler(settingsTable_EditControlValueChanged);
						break;
					}
				case TYPE_PASSWORD:
					{
						control = new TextBox();
						((TextBox)control).PasswordChar = '*';
						control.Text = prop.Value.ToString();
						control.Font = new Font("Tahoma", 11, FontStyle.Regular, GraphicsUnit.Pixel );
						((TextBox)control).TextChanged += new EventHandler(settingsTable_EditControlValueChanged);
						break;
					}            
				// Limits, precision and step come from the property. The stored value must be a
				// boxed double for the cast to succeed.
				case TYPE_DOBLE:
					{
						control = new PFNumeric();
						((PFNumeric)control).Minimum    = (decimal)prop.Minimal;
						((PFNumeric)control).Maximum    = (decimal)prop.Maximal;
						((PFNumeric)control).DecimalPlaces    = prop.DecimalPlaces;
						((PFNumeric)control).Increment    = (decimal)prop.Increment;
						Utils.SetNumericValue((NumericUpDown)(PFNumeric)control, (decimal)(double)prop.Value);
						control.Font = new Font("Tahoma", 11, FontStyle.Regular, GraphicsUnit.Pixel );
						((PFNumeric)control).ValueChanged += (
							new EventHandler(settingsTable_NumericValueChanged));
						break;
					}
				// Integer editor: no decimals and a step of at least 1. A configured increment of
				// 0.5 becomes 1, while 5 stays 5.
				case TYPE_INTEGER:
					{
						control = new PFNumeric();
						((PFNumeric)control).Minimum    = (decimal)prop.Minimal;
						((PFNumeric)control).Maximum    = (decimal)prop.Maximal;
						((PFNumeric)control).DecimalPlaces    = 0;
						((PFNumeric)control).Increment    = (decimal)prop.Increment;
						if (((PFNumeric)control).Increment < 1)
						{
							((PFNumeric)control).Increment = 1;
						}
						control.Font = new Font("Tahoma", 11, FontStyle.Regular, GraphicsUnit.Pixel );
						// The stored value must be a boxed int.
						Utils.SetNumericValue((NumericUpDown)(PFNumeric)control, (decimal)(int)prop.Value);
						((PFNumeric)control).ValueChanged += 
							new EventHandler(settingsTable_NumericValueChanged);
						break;
					}
				// Date and time values are stored as a double holding UTC ticks. They are shown in
				// local time, and settingsTable_DateControlValueChanged stores them back as UTC
				// ticks.
				case TYPE_DATETIME: 
				case TYPE_DATE: 
				case TYPE_TIME:
				{
					control = new DateTimePicker();
					if (prop.Type == TYPE_TIME) 
					{
						((DateTimePicker)control).Format = DateTimePickerFormat.Time;
						((DateTimePicker)control).ShowUpDown = true;
					} 
					else 
					{
						((DateTimePicker)control).Format = DateTimePickerFormat.Custom;
						if (prop.Type == TYPE_DATE) 
						{
							((DateTimePicker)control).CustomFormat = "dd/MM/yy";
						} 
						else if (prop.Type == TYPE_DATETIME) 
						{
							((DateTimePicker)control).CustomFormat = "dd/MM/yy HH:mm:ss";
						} 
					}
					((DateTimePicker)control).Value = new DateTime((long)(double)prop.Value).ToLocalTime();
					control.Font = new Font("Tahoma", 11, FontStyle.Regular, GraphicsUnit.Pixel );
					((DateTimePicker)control).ValueChanged += new EventHandler(settingsTable_DateControlValueChanged);
					break;
				}
				// A TYPE_HASH property is edited in a nested property screen opened by this
				// button.
				case TYPE_HASH:
				{
					control = new Button();
					((Button)control).Click += 
						new EventHandler(settingsTable_OpenHashWindowClick);
					((Button)control).Text = Resources.getResource(prop.Name);
					control.Margin = new Padding(3, 2, 3, 1);
					control.Font = new Font("Tahoma", 11, FontStyle.Regular, GraphicsUnit.Pixel );
					break;
				}
				// Order parameters are edited in a separate order-entry dialog; the button text is
				// a summary of the current parameter table.
				case TYPE_ORDER_PARAMS:
					{
						control = new Button();
						((Button)control).Click +=
							new EventHandler(settingsTable_OpenNextWindowClick);
						((Button)control).Text = HashtableSummaryConverter.GetSummary(prop.Value as Hashtable);
						control.Margin = new Padding(3,2,3,1);
						control.Font = new Font("Tahoma", 11, FontStyle.Regular, GraphicsUnit.Pixel);
						break;
					}
				case TYPE_BOOLEAN:
				case TYPE_SMART_CHECKBOX:
				{
					control = new CheckBox();
					((CheckBox)control).Checked	= (bool)prop.Value;
					control.Cursor = Cursors.Hand;
					((CheckBox)control).AutoSize=true;
					control.Font = new Font("Tahoma", 11, FontStyle.Regular, GraphicsUnit.Pixel );
					((CheckBox)control).CheckedChanged += (
						new EventHandler(settingsTable_CheckBoxValueChanged));
					break;
				}
				// All combo-based types share one ComboBox. The blocks below replace the variants
				// with display texts or numeric indices, and map the stored value to the matching
				// display item.
				case TYPE_SYMBOL:
				case TYPE_LINE_STYLE:
				case TYPE_LINE_WIDTH:
				case TYPE_LINE_TYPE_COMBO:
				case TYPE_GRAD_TYPE_COMBO:
				case TYPE_LANGNAME_COMBO:
				case TYPE_COMB_TRADE_MODE:
				case TYPE_CHART_COMBO:
				case TYPE_PERIOD_COMBO:
				case TYPE_LOC_COMBO:
				{
					control = new ComboBox();
                    // EnableEditVariant allows typed entries. The line-style, line-width and
                    // symbol types force a fixed list further down regardless.
                    if (prop.EnableEditVariant)
                    {
                        ((ComboBox)control).DropDownStyle = ComboBoxStyle.DropDown;
                    }
                    else
                    {
                        ((ComboBox)control).DropDownStyle = ComboBoxStyle.DropDownList;
                    }

					// Stored as a locale, shown as a language name; settingsTable_ItemSelected
					// maps the name back.
					if (prop.Type == TYPE_LANGNAME_COMBO) 
					{
						variants = Resources.getAllLangNames();						
						valValue = Resources.getLangNameByLocale(valValue.ToString());
					}
					if (prop.Type == TYPE_PERIOD_COMBO)
					{
						variants = Periods.GetPeriodNames();						
						valValue = Periods.getTicName((int)valValue, false);
					}
					if (prop.Type == TYPE_CHART_COMBO)
					{
						variants = Periods.getChartTypeNames();						
						valValue = Periods.getChartTypeName((int)valValue);
					}
					// Line types show the five texts in guiHelper.grLineStickText under keys "0"
					// to "4", and the stored int selects the text under its own key.
					if(prop.Type==TYPE_LINE_TYPE_COMBO)
					{
						variants	= new string[5];
						for(int i=0;i<5;i++)
						{
							variants[i]=(string)guiHelper.grLineStickText[i.ToString()];
						}
						valValue= guiHelper.grLineStickText[((int)prop.Value).ToString()];	
					}
					// Each variant is wrapped in a LocalizedItem. The wrapper whose text equals
					// the stored value becomes the selection, since the raw value would not match
					// any wrapped item.
					if (prop.Type == TYPE_LOC_COMBO) 
					{
						object[] items = new object[variants.Length];
						for (int j=0;j<variants.Length;j++)
						{
							LocalizedItem ke = new LocalizedItem(variants[j]);
							if (variants[j].ToString() == prop.Value.ToString())
							{
								valValue = ke;
							}
							items[j] = ke;
						}
						variants = items;
					}
					// Gradient types show the three texts in guiHelper.grGradType under keys "0"
					// to "2", chosen by the stored int.
					if(prop.Type==TYPE_GRAD_TYPE_COMBO)
					{
						variants	= new string[3];
						for(int i=0;i<3;i++)
						{
							variants[i]=(string)guiHelper.grGradType[i.ToString()];
						}
						valValue= guiHelper.grGradType[((int)prop.Value).ToString()];	
					}
					// Items are style indices 0 to 6, or 0 to 8 when Variants is non-null, painted
					// by CSSTYLE_DrawItem as dashed lines with their names.
					if (prop.Type == TYPE_LINE_STYLE)
					{
						// Overwrites the shared static lineStyles, which the owner-draw handler
						// reads.
						lineStyles = GetProChartLineStyles(prop.Variants != null);
						variants = new object[lineStyles.Names.Length];
						((ComboBox)control).DropDownStyle = ComboBoxStyle.DropDownList;
						for (int i = 0; i < lineStyles.Names.Length; i++)
						{
							variants[i] = i;
						}
						((ComboBox)control).DrawMode = DrawMode.OwnerDrawFixed;
						((ComboBox)control).DrawItem +=
							new DrawItemEventHandler(CSSTYLE_DrawItem);
					}
					// Items are widths 1 to 10, painted as lines of that thickness by
					// settingsTable_DrawItemLineWidth.
					if (prop.Type == TYPE_LINE_WIDTH)
					{    
						variants    = new object[10];
						((ComboBox)control).DropDownStyle = ComboBoxStyle.DropDownList;
						for (int i = 1; i < 11; i++)
						{
							variants[i - 1] = i;
						}
						((ComboBox)control).DrawMode = DrawMode.OwnerDrawFixed;
						((ComboBox)control).DrawItem +=
							new DrawItemEventHandler(settingsTable_DrawItemLineWidth);
					}    
					// Items are indices 0 to 113; each is painted with its symbol bitmap from
					// getNameRes and getBitmap.
					if (prop.Type == TYPE_SYMBOL)
					{
						variants    = new object[114];
						((ComboBox)control).DropDownStyle = ComboBoxStyle.DropDownList;
						for (int i = 0; i < 114; i++)
						{
							variants[i] = i;
						}
						((ComboBox)control).DrawMode = DrawMode.OwnerDrawFixed;
						((ComboBox)control).DrawItem +=
							new DrawItemEventHandler(settingsTable_DrawItemSymbol);
					}     
					if (variants != null)
					{
						((ComboBox)control).Items.AddRange(variants);
					}
					// A current value missing from the items is added, so the combo can still show
					// it.
					if ((valValue != null) && !((ComboBox)control).Items.Contains(valValue)) 
					{
						((ComboBox)control).Items.Add(prop.Value);
					}
					((ComboBox)control).SelectedItem = valValue;
					((ComboBox)control).SelectedValueChanged +=
						new EventHandler(settingsTable_ItemSelected);
					// Hooked after SelectedItem is set, so the initial selection does not mark the
					// dialog as changed.
					control.Margin = new Padding(3, 2, 3, 2);
					control.Font = new Font("Tahoma", 11, FontStyle.Regular, GraphicsUnit.Pixel );
					break;
				}
				// CheckRadioButton shows the localized texts of Variants[0] for true and
				// Variants[1] for false.
				case TYPE_BOOLEAN_TYPE:
				{
					control = new CheckRadioButton();
					((CheckRadioButton)control).TrueStr = Resources.getResource(prop.Variants[0]);
					((CheckRadioButton)control).FalseStr = Resources.getResource(prop.Variants[1]);
					((CheckRadioButton)control).Value = (bool)prop.Value;
					((CheckRadioButton)control).ValueChanged +=
						new EventHandler(settingsTable_BoolModeValueChanged);
					control.Margin = new Padding(0, 3, 3, 3);
					control.Font = new Font("Tahoma", 11, FontStyle.Regular, GraphicsUnit.Pixel );
					break;
				}
				case TYPE_FILE:
				case TYPE_FOLDER:
				{
					control = new FileSelector();
					if (prop.Type == TYPE_FILE)
					{
						((FileSelector)control).SelectorType = FileFolderSelectorType.File;
					}
					else
					{
						((FileSelector)control).SelectorType = FileFolderSelectorType.Folder;
					}
					if (prop.Value != null)
					{
						((FileSelector)control).Value = prop.Value.ToString();
					}
					// WAV-type file properties restrict the file dialog filter to .wav files, with
					// an all-files fallback.
					if ((prop.Type == TYPE_FILE) && (prop.FileType == FileTypesClassifier.WAV))
					{
						((FileSelector)control).filter = "Wav files (*.wav)|*.wav|All files|*.*";
					}
					((FileSelector)control).ValueChanged +=
						new EventHandler(settingsTable_FileValueChanged);
					control.Margin = new Padding(30, 0, 3, 4);
					control.Font = new Font("Tahoma", 11, FontStyle.Regular, GraphicsUnit.Pixel );
					break;
				}
				// Colors are stored as an int.
				case TYPE_COLOR:
				{
					control = new ColorSelector();
					((ColorSelector)control).Value = (int)prop.Value;
					((ColorSelector)control).ValueChanged +=
						new EventHandler(settingsTable_ColorValueChanged);
					break;
				}
				case TYPE_FONT:
				{
					control = new FontSelector();
					((FontSelector)control).Value = (Font)prop.Value;
					((FontSelector)control).ValueChanged +=
						new EventHandler(settingsTable_FontValueChanged);
					break;
				}
				// Generic objects are edited as text; the handler stores the typed text, so the
				// value becomes a string after editing.
				case TYPE_OBJECT:
				{
					OLETextBox textBox = new OLETextBox();
					control = textBox;
					control.Text = prop.Value.ToString();
					control.Font = new Font("Tahoma", 11, FontStyle.Regular, GraphicsUnit.Pixel );
					textBox.TextChanged += 
						new EventHandler(OLETextBoxValueChanged);    
					break;
				}        
				// Unknown type codes still get a control, so the table layout does not break. Its
				// text, for example "Unknown type+99", shows the code.
				default:
				{
					control = new Label();
					((Label)control).Text = "Unknown type+" + prop.Type;
					break;
				}         
			}
			

			// Every control, including the unknown-type label, carries the relation that the
			// handlers and settingsTable_UpdatePropertyRelation use to reach the property.
			control.Tag = new DynPropertyRelation(prop, properties, updateRelationFunc, valueChangedFunc);
			control.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			return control;
		}

		#region DrawItem
		/// <summary>
		/// Owner-draw for symbol combos: draws the item's small symbol bitmap centred horizontally
		/// in the item bounds.
		/// </summary>
		private static void settingsTable_DrawItemSymbol(object sender, DrawItemEventArgs e)
		{
			// Index -1 occurs when there is no item to paint, such as an empty selection area.
			if ((e.Index == -1) || !(sender is ComboBox)) 
			{
				return;
			}

			e.DrawBackground();
			e.DrawFocusRectangle();

			Rectangle rect = e.Bounds;
			if (e.Index >= 0)
			{
				string name = getNameRes(e.Index);
				Bitmap bmp = getBitmap(name, "small");
				// Centring: a 100-pixel-wide item with a 16-pixel bitmap gives an offset of 50 - 8
				// = 42.
				int offset = rect.Width / 2 - bmp.Width / 2;
				e.Graphics.DrawImage(bmp, rect.Left + offset, rect.Top);
			}
		}

		/// <summary>
		/// Turns a zero-based index into a three-digit, one-based resource file name. 0 gives
		/// "001.BMP", 9 gives "010.BMP", and 113 gives "114.BMP".
		/// </summary>
		public static string getNameRes(int i)
		{
			string name = (i + 1).ToString();
			if (name.Length == 1)
			{
				name = "00" + name;
			}
			else if (name.Length == 2)
			{
				name = "0" + name;
			}
			return name + ".BMP";
		}

		/// <summary>
		/// Loads the symbol bitmap from the "resources.symbols.&lt;size&gt;.&lt;name&gt;" resource.
		/// The size is lower-cased, so "Small" and "small" find the same image.
		/// </summary>
		public static Bitmap getBitmap(string s, string size)
		{
			Bitmap bmp = Resources.getBmp("resources.symbols." + size.ToLower() + "." + s);
			// White pixels become transparent, so the symbol shows on the highlighted item
			// background.
			Color transparent = Color.FromArgb(255, 255, 255);
			bmp.MakeTransparent(transparent);
			return bmp;
		}

		/// <summary>
		/// Owner-draw for line-width combos: a black line as thick as the item value across the
		/// left half, and "N px" in the right half.
		/// </summary>
		private static void settingsTable_DrawItemLineWidth(object sender, DrawItemEventArgs e) 
		{
			if ((e.Index == -1) || !(sender is ComboBox)) 
			{
				return;
			}

			e.DrawBackground();
			e.DrawFocusRectangle();

			Rectangle rect = e.Bounds; 
			Pen brush=new Pen(Color.Black);
			StringFormat stringFormat = new StringFormat();
			stringFormat.Alignment = StringAlignment.Near;
			stringFormat.LineAlignment = StringAlignment.Center;

			// Items are boxed ints from 1 to 10, so the cast to int and then float gives the pen
			// width directly.
			brush.Width=(float)(int)((ComboBox)sender).Items[e.Index];
			e.Graphics.DrawLine(brush, rect.X+5, rect.Y+rect.Height/2, rect.X+rect.Width/2, rect.Y+rect.Height/2);
			// After halving, the text rectangle starts 3 pixels past the middle. For a 120-pixel
			// item, the line ends at x+60 and the text starts at x+63.
			rect.Width/=2; 
			rect.X+=rect.Width+3;
			e.Graphics.DrawString(((ComboBox)sender).Items[e.Index].ToString()+" px",new Font(FontFamily.GenericSansSerif, 8),new SolidBrush(e.ForeColor), rect, stringFormat);
			brush = null;
			stringFormat = null;
		}

		/// <summary>
		/// Owner-draw for line-style combos: a 2-pixel line in the style's dash pattern across the
		/// left half and the translated name in the right. It uses the shared lineStyles that
		/// CreateControl set.
		/// </summary>
		public static void CSSTYLE_DrawItem(object sender, DrawItemEventArgs e)
		{
			if ((e.Index == -1) || !(sender is ComboBox))
			{
				return;
			}

			e.DrawBackground();
			e.DrawFocusRectangle();

			Rectangle rect = e.Bounds;
			Pen pen = new Pen(Color.Black);
			pen.Width = 2;
			StringFormat stringFormat = new StringFormat();
			stringFormat.Alignment = StringAlignment.Near;
			stringFormat.LineAlignment = StringAlignment.Center;
			stringFormat.FormatFlags = StringFormatFlags.NoWrap;

			int index = (int)((ComboBox)sender).Items[e.Index];
			// Guards against an index beyond the current style set; such an item is drawn with
			// background only.
			if (index < lineStyles.Style.Length)
			{
				pen.DashStyle = lineStyles.Style[index];
				e.Graphics.DrawLine(pen, rect.X + 5, rect.Y + rect.Height / 2, rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
				rect.Width /= 2;
				rect.X += rect.Width + 3;
				e.Graphics.DrawString(lineStyles.Translations[index], new Font(FontFamily.GenericSansSerif, 8), new SolidBrush(e.ForeColor), rect, stringFormat);
			}
			pen = null;
			stringFormat = null;
		}
		#endregion

		#region event handlers
		/// <summary>
		/// Stores the typed text as the property value and then runs the shared change
		/// notification. Controls without a relation Tag are ignored.
		/// </summary>
		private static void OLETextBoxValueChanged(object sender, EventArgs e)
		{
			OLETextBox item = sender as OLETextBox;
			if ((item == null) || !(item.Tag is DynPropertyRelation)) 
			{
				return;
			}
			((DynPropertyRelation)item.Tag).Prop.Value = item.Text;
			
			settingsTable_ValueChanged((DynPropertyRelation)item.Tag);
		}

		/// <summary>
		/// Text and password boxes store their text verbatim, an empty string included.
		/// </summary>
		private static void settingsTable_EditControlValueChanged(object sender, EventArgs e)
		{
			TextBox text = sender as TextBox;
			if ((text == null) || !(text.Tag is DynPropertyRelation)) 
			{
				return;
			}
			((DynPropertyRelation)text.Tag).Prop.Value = text.Text;
			
			settingsTable_ValueChanged((DynPropertyRelation)text.Tag);
		}

		/// <summary>
		/// Converts the decimal back to the property's own stored type: int for TYPE_INTEGER and
		/// double for TYPE_DOBLE. Other types only get the notification.
		/// </summary>
		private static void settingsTable_NumericValueChanged(object sender, EventArgs e)
		{
			PFNumeric num = sender as PFNumeric;
			if ((num == null) || !(num.Tag is DynPropertyRelation)) 
			{
				return;
			}

			DynProperty prop = ((DynPropertyRelation)num.Tag).Prop;
			if (prop.Type == TYPE_INTEGER)
			{
				prop.Value = (int)num.Value;
			} 
			else if (prop.Type == TYPE_DOBLE)
			{
				prop.Value = (double)num.Value;
			} 
			
			settingsTable_ValueChanged((DynPropertyRelation)num.Tag);
		}

		/// <summary>
		/// Stores the picked local time back as UTC ticks in a double, the same form CreateControl
		/// read.
		/// </summary>
		private static void settingsTable_DateControlValueChanged(object sender, EventArgs e)
		{
			DateTimePicker picker = sender as DateTimePicker;
			if ((picker == null) || !(picker.Tag is DynPropertyRelation)) 
			{
				return;
			}
			((DynPropertyRelation)picker.Tag).Prop.Value = 
				(double)picker.Value.ToUniversalTime().Ticks;

			settingsTable_ValueChanged((DynPropertyRelation)picker.Tag);
		}

		/// <summary>
		/// Stores the two-state control's bool as the property value.
		/// </summary>
		private static void settingsTable_BoolModeValueChanged(object sender, EventArgs e)
		{
			CheckRadioButton mode = sender as CheckRadioButton;
			if ((mode == null) || !(mode.Tag is DynPropertyRelation)) 
			{
				return;
			}
			((DynPropertyRelation)mode.Tag).Prop.Value = mode.Value;

			settingsTable_ValueChanged((DynPropertyRelation)mode.Tag);
		}


		/// <summary>
		/// Converts the selected display item back into the stored form before assigning it, using
		/// the reverse of each mapping done in CreateControl.
		/// </summary>
		private static void settingsTable_ItemSelected( 
			object sender, EventArgs e)
		{
			
			ComboBox list = sender as ComboBox;
			if ((list == null) || !(list.Tag is DynPropertyRelation)) 
			{
				return;
			}

			DynProperty Prop = ((DynPropertyRelation)list.Tag).Prop;

			// A null selection, such as a cleared combo, leaves the property unchanged and raises
			// no notification.
			object valueForTag=list.SelectedItem;
			if (valueForTag == null) 
			{
				return;
			}
			// Language names go back to locales, period and chart names go back to their codes,
			// and LocalizedItem gives up its wrapped Value.
			if (Prop.Type == TYPE_LANGNAME_COMBO) 
			{
				valueForTag = Resources.getLocaleByLangName(valueForTag.ToString());
			}
			if (Prop.Type == TYPE_PERIOD_COMBO)
			{
				valueForTag = Periods.getTicByName(valueForTag.ToString(), false);
			}
			if (Prop.Type == TYPE_CHART_COMBO)
			{
				valueForTag = Periods.getChartTypeByName(valueForTag.ToString());
			}
			if (Prop.Type == TYPE_LOC_COMBO) 
			{
				valueForTag = ((LocalizedItem)valueForTag).Value;
			}

			// Reverse lookup in the text table: the key whose text equals the selection is parsed
			// as the int to store. If no text matches, the display string itself is stored.
			if (Prop.Type == TYPE_LINE_TYPE_COMBO) 
			{
				foreach (DictionaryEntry i in guiHelper.grLineStickText) 
				{
					if ((string)i.Value == valueForTag.ToString()) 
					{
						valueForTag = int.Parse((string)i.Key);
						break;
					}
				}
			}
			if (Prop.Type == TYPE_GRAD_TYPE_COMBO) 
			{
				foreach (DictionaryEntry i in guiHelper.grGradType) 
				{
					if ((string)i.Value == valueForTag.ToString()) 
					{
						valueForTag = int.Parse((string)i.Key);
						break;
					}
				}
			}

			// Other combo types store the selected item as it is, such as the style index or the
			// line width.
			Prop.Value = valueForTag;
			settingsTable_ValueChanged((DynPropertyRelation)list.Tag);
		}

		/// <summary>
		/// Stores the check state as a bool. Both full-width check boxes and column check boxes
		/// from CreateControl use this handler.
		/// </summary>
		private static void settingsTable_CheckBoxValueChanged(object sender, EventArgs e)
		{
			CheckBox chbox = sender as CheckBox;
			if ((chbox == null) || !(chbox.Tag is DynPropertyRelation))
			{
				return;
			}
			((DynPropertyRelation)chbox.Tag).Prop.Value = chbox.Checked;
			settingsTable_ValueChanged((DynPropertyRelation)chbox.Tag);
		}

		//событие наступает при изменении значения параметра - типа Multy
		private static void settingsTable_MultyModeValueChanged(
			object sender, EventArgs e)
		{
			// Stores the choice panel's Value; the same handler serves trade-mode, localized and
			// two-state panels.
			MultyChoicePanel mode = sender as MultyChoicePanel;
			if ((mode == null) || !(mode.Tag is DynPropertyRelation)) 
			{
				return;
			}
			((DynPropertyRelation)mode.Tag).Prop.Value = mode.Value;
			settingsTable_ValueChanged((DynPropertyRelation)mode.Tag);
		}

		/// <summary>
		/// Stores the chosen path as the file or folder property value.
		/// </summary>
		private static void settingsTable_FileValueChanged(object sender, EventArgs e)
		{
			FileSelector file = sender as FileSelector;
			if ((file == null) || !(file.Tag is DynPropertyRelation)) 
			{
				return;
			}
			((DynPropertyRelation)file.Tag).Prop.Value = file.Value;
			settingsTable_ValueChanged((DynPropertyRelation)file.Tag);
		}

		/// <summary>
		/// Stores the selected color as the property value.
		/// </summary>
		private static void settingsTable_ColorValueChanged(object sender, EventArgs e)
		{
			ColorSelector control = sender as ColorSelector;
			if ((control == null) || !(control.Tag is DynPropertyRelation)) 
			{
				return;
			}
			((DynPropertyRelation)control.Tag).Prop.Value = control.Value;
			settingsTable_ValueChanged((DynPropertyRelation)control.Tag);
		}

		/// <summary>
		/// Stores the selected Font object as the property value.
		/// </summary>
		private static void settingsTable_FontValueChanged(object sender, EventArgs e)
		{
			FontSelector control = sender as FontSelector;
			if ((control == null) || !(control.Tag is DynPropertyRelation)) 
			{
				return;
			}
			((DynPropertyRelation)control.Tag).Prop.Value = control.Value;
			settingsTable_ValueChanged((DynPropertyRelation)control.Tag);
		}

		/// <summary>
		/// Shared tail of every change handler. It first marks the owning screen changed, then
		/// re-evaluates properties that depend on this one, and refreshes Enabled states when the
		/// relation update returns true.
		/// </summary>
		private static void settingsTable_ValueChanged(DynPropertyRelation ent)
		{
			if (ent == null)
			{
				return;
			}

			// Runs before the relation check, so any edit enables Apply, even on properties
			// without dependents.
			if (ent.ValueChangedFunc != null)
			{
				ent.ValueChangedFunc();
			}

			if (ent.Properties == null) 
			{
				return;
			}

			// Only properties with assigned dependents trigger the relation pass over the row's
			// property list.
			if ((ent.Prop.AssignedProperty.Count > 0) && (ent.Properties != null))
			{
				if (DynProperty.UpdatePropertyRelation(ent.Properties, ent.Prop))
				{
					if (ent.UpdateRelationFunc != null)
					{
						ent.UpdateRelationFunc();
					}
				}
			}
		}

		/// <summary>
		/// Opens the order-entry template panel as a modal dialog loaded with the property's
		/// parameter table. On OK the edited table replaces the value and the button caption is
		/// refreshed.
		/// </summary>
		private static void settingsTable_OpenNextWindowClick(object sender, EventArgs e)
		{
			DynProperty Prop = null;
			if ((sender is Control) && (((Control)sender).Tag is DynPropertyRelation))
			{
				Prop = ((DynPropertyRelation)((Control)sender).Tag).Prop;
			}
			else
			{
				return;
			}

			// The panel is limited to the default template and cannot be switched to another
			// panel.
			OETemplatesBasisPanel panel = new OETemplatesBasisPanel(BaseApplication.App, null, false, OETemplatesBasisPanel.GetTemplateByDefault());
			panel.AllowedTemplates.Clear();
			panel.AllowedTemplates.Add(OrderEntryTemplatesID.Default);
			panel.SetTemplate(OrderEntryTemplatesID.Default);
			panel.AllowChangingPanel = false;
			panel.EnableAdvancedTitleBar();
			panel.populate();
			panel.DialogMode(true);
			panel.titleToolStrip.EnableViewMode = false;
			panel.titleToolStrip.EnableLinkMenu = false;
			panel.StartPosition = FormStartPosition.CenterScreen;

			// The panel's inner order-entry panel receives the parameters only if it implements
			// the dialog-mode interface; otherwise it opens with its own defaults.
			IDialogModeForOrderEntryPanel oePanel = panel.oePanel as IDialogModeForOrderEntryPanel;
			if (oePanel != null)
			{
				oePanel.OrderParams = Prop.Value as Hashtable;
			}
			
			panel.ActivateDialogMode();
			// Cancel leaves the property value and the button text unchanged.
			if (panel.ShowDialog()==DialogResult.OK)
			{
				IDialogModeForOrderEntryPanel resultPanel = panel.oePanel as IDialogModeForOrderEntryPanel;
				if (resultPanel != null)
				{
					Prop.Value = resultPanel.OrderParams;
				}

				((Button)sender).Text = HashtableSummaryConverter.GetSummary(Prop.Value as Hashtable);
			}
		}

		/// <summary>
		/// Opens a nested property screen for one TYPE_HASH property. The property is wrapped in a
		/// one-entry hashtable keyed by its Name, which puts the screen in hash mode with this
		/// property as its only group.
		/// </summary>
		private static void settingsTable_OpenHashWindowClick(object sender, EventArgs e)
		{
			Button button = (Button)sender;
			PropertyButtonCaller caller = new PropertyButtonCaller(button, ((DynPropertyRelation)button.Tag).Prop);
			Hashtable hash = new Hashtable();
			hash.Add(caller.Property.Name, caller.Property);

			// The nested screen edits a clone. Only after OK is the clone's table copied back into
			// this row's property.
			Hashtable result = ShowPropScreen(hash, caller, Resources.getResource(caller.Property.Name), false);
			// null means Cancel, and an empty result holds nothing to copy back.
			if ((result != null) && (result.Count > 0))
			{
				DynProperty prop = (DynProperty)result[caller.Property.Name];
				((DynPropertyRelation)button.Tag).Prop.Value = prop.Value;
			}
		}

		#endregion

		/// <summary>
		/// Commits grid edits for hashtable groups. In the key column it registers a new key with
		/// the group's defaults. In the value column it writes the value into the group hashtable,
		/// or converts it for a DynProperty stored in the Tag.
		/// </summary>
		private void grid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			// Column 0 is only editable on a new row, because accepted keys are made read-only
			// below.
			if (e.ColumnIndex == 0)
			{
				if (grid[e.ColumnIndex, e.RowIndex].Value == null)
				{
					return;
				}
 
				string key = grid[e.ColumnIndex, e.RowIndex].Value.ToString();
				Hashtable hash = nodeInfo.GroupHash;
				// A duplicate key is refused with a message, row adding is turned off, and the
				// same cell is put back into edit so the user must change the name.
				if (hash.ContainsKey(key))
				{
					grid.AllowUserToAddRows = false;
					((AdvancedDataGridViewTextBoxCell)grid[e.ColumnIndex, e.RowIndex]).AllowUpDownKey = false;
                    MessageBox.Show("This name already exists");
                    grid.ClearSelection();
					grid.CurrentCell = grid[e.ColumnIndex, e.RowIndex];
					grid.BeginEdit(true);
				} 
				else 
				{
					// A new key starts with the group's defaults, the value of its "__INIT__"
					// entry, in both the hashtable and the grid.
					hash.Add(key, nodeInfo.Defaults);
					grid.AllowUserToAddRows = true;
					((AdvancedDataGridViewTextBoxCell)grid[e.ColumnIndex, e.RowIndex]).AllowUpDownKey = false;
					// Once accepted, a key cannot be renamed; deleting the row is the only way to
					// change it.
					grid[e.ColumnIndex, e.RowIndex].ReadOnly = true;

					// The editable PropertiesCell replaces the template's read-only value cell
					// and, like rows built by ShowSelectedGroup, keeps the group hashtable in its
					// Tag.
					DataGridViewCell val = new PropertiesCell(key);
					val.Value = nodeInfo.Defaults;
					val.Tag = nodeInfo.GroupHash;
					grid[1, e.RowIndex] = val;
					grid[1, e.RowIndex].ReadOnly = false;
				}
			} 
			else 
			{
				// Value cells of hashtable rows write straight into the group table under the
				// row's key.
				if (grid[e.ColumnIndex, e.RowIndex].Tag is Hashtable)
				{
					Hashtable hash = (Hashtable)grid[e.ColumnIndex, e.RowIndex].Tag;
					hash[grid[0, e.RowIndex].Value.ToString()] = grid[e.ColumnIndex, e.RowIndex].Value;
				}
				else 
				{
					// A DynProperty in the Tag gets its value converted from the cell's display
					// form by type, mirroring the conversions in settingsTable_ItemSelected.
					if (grid[e.ColumnIndex, e.RowIndex].Tag is DynProperty)
					{
						DynProperty Prop = (DynProperty)grid[e.ColumnIndex, e.RowIndex].Tag;
						if (Prop.Type == TYPE_LANGNAME_COMBO) 
						{
							Prop.Value = Resources.getLocaleByLangName((string)grid[e.ColumnIndex, e.RowIndex].Value);
						}
						else if (Prop.Type == TYPE_GRAD_TYPE_COMBO) 
						{
							foreach (DictionaryEntry i in guiHelper.grGradType) 
							{
								if ((string)i.Value ==
									(string)grid[e.ColumnIndex, e.RowIndex].Value) 
								{
									Prop.Value = int.Parse((string)i.Key);
									break;
								}
							}
						}
						else if (Prop.Type == TYPE_LINE_TYPE_COMBO) 
						{
							foreach (DictionaryEntry i in guiHelper.grLineStickText) 
							{
								if ((string)i.Value ==
									(string)grid[e.ColumnIndex, e.RowIndex].Value) 
								{
									Prop.Value = int.Parse((string)i.Key);
									break;
								}
							}
						}
						else if (Prop.Type == TYPE_PERIOD_COMBO)
						{
							Prop.Value = Periods.getTicByName((string)grid[e.ColumnIndex, e.RowIndex].Value, false);
						}
						else if (Prop.Type == TYPE_CHART_COMBO)
						{
							Prop.Value = Periods.getChartTypeByName((string)grid[e.ColumnIndex, e.RowIndex].Value);
						}
						else if (Prop.Type == TYPE_INTEGER)
						{
							// The grid holds numbers as double, so an integer property truncates.
							// A cell value of 3.9 stores 3.
							Prop.Value = (int)(double)grid[e.ColumnIndex, e.RowIndex].Value;
						} 
						else if (Prop.Type == TYPE_DATETIME 
							|| Prop.Type == TYPE_TIME 
							|| Prop.Type == TYPE_DATE)
						{
							// Dates go back as UTC ticks in a double, the stored form used by
							// CreateControl.
							Prop.Value = (double)((DateTime)grid[e.ColumnIndex, e.RowIndex].Value).ToUniversalTime().Ticks;
						}
						else if (Prop.Type == TYPE_STRING
							|| Prop.Type == TYPE_FILE
							|| Prop.Type == TYPE_PASSWORD
							|| Prop.Type == TYPE_FOLDER)
						{
							// A cleared text cell stores an empty string, not null.
							Prop.Value = grid[e.ColumnIndex, e.RowIndex].Value;
							if (Prop.Value == null)
							{
								Prop.Value = "";
							}
						}
						else if (Prop.Type == TYPE_LOC_COMBO) 
						{
							// Localized combos store the wrapped Value of the LocalizedItem.
							Prop.Value = ((LocalizedItem)grid[e.ColumnIndex, e.RowIndex].Value).Value;
							// When dependents changed, the whole group is re-rendered and the grid
							// headers and keys are localized again.
							if ((Prop.AssignedProperty.Count > 0) && (DynSettings_Array != null)&& DynProperty.UpdatePropertyRelation(DynSettings_Array, Prop))
							{
								ShowSelectedGroup();
								LocalizeGrid();	
							}

						}
						else
						{
							Prop.Value = grid[e.ColumnIndex, e.RowIndex].Value;

							if ((Prop.AssignedProperty.Count > 0) && (DynSettings_Array != null))
							{
								if (DynProperty.UpdatePropertyRelation(DynSettings_Array, Prop))
								{
									ShowSelectedGroup();
									LocalizeGrid();	
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// For boolean properties with dependents, ending the edit at once commits the click, so
		/// grid_CellEndEdit updates the dependents without waiting for focus to leave the cell.
		/// </summary>
		private void grid_CellCheckBoxClick(int ColumnIndex, int RowIndex, bool IsChecked)
		{
			if ((grid[ColumnIndex, RowIndex].Tag is DynProperty) 
				&& (DynSettings_Array != null)
				&& (((DynProperty)grid[ColumnIndex, RowIndex].Tag).Type == TYPE_BOOLEAN)
				&& (((DynProperty)grid[ColumnIndex, RowIndex].Tag).AssignedProperty.Count > 0))
			{
				grid.EndEdit();
			}
		}

		/// <summary>
		/// Deleting a row removes its key from the group hashtable held in the value cell's Tag,
		/// then removes the row itself.
		/// </summary>
		private void grid_DeleteRowNeed(DataGridViewRow row)
		{
			// The key comes from column 0; the new-row placeholder has no key and is not expected
			// here.
			Hashtable hash = (Hashtable)row.Cells[1].Tag;
			string key = row.Cells[0].Value.ToString();
			hash.Remove(key);
			grid.Rows.Remove(row);
		}

		/// <summary>
		/// Apply event handler attached by DynPropScr. It sends the current working list to
		/// CallerTarget, and the dialog stays open. With no caller it does nothing.
		/// </summary>
		private void ApplyClicked(object Sender, ApplyEventArgs e)
		{
			if (CallerTarget != null)
			{
				ArrayList props = (ArrayList)GetProperties();
				CallerTarget.callBack(props);
			}
		}


		//------------------------------------------------------------------------
		public event ApplyEventHandler Apply;
		#region OnApply
		/// <summary>
		/// Standard event raise; with no subscribers, Apply only resets the changed flag in the
		/// caller of this method.
		/// </summary>
		protected virtual void OnApply(ApplyEventArgs e) 
		{
			if (this.Apply != null) 
			{
				this.Apply(this, e);
			}
		}
		#endregion

		/// <summary>
		/// Click handler for the Apply button and the "Apply" menu item. It raises Apply with the
		/// working list, then clears HaveChanges, which disables both apply controls until the next
		/// edit.
		/// </summary>
		private void radioButton3_CheckedChanged(object sender, 
			EventArgs e) 
		{
			OnApply(new ApplyEventArgs(DynSettings_Array));
			HaveChanges = false;
		}     
		//------------------------------------------------------------------------

		public bool HaveChanges
		{
			get
			{
				return HaveChanges_;
			}
			// Both apply controls follow the flag. FillPanelSettings reaches this setter through
			// SetHaveChanges on every edit.
			set
			{
				HaveChanges_	= value;
				applyButton.Enabled		= HaveChanges_;
				applySubButton.Enabled	= HaveChanges_;
			}
		}
		

		//------------------------------------------------------------------------

		private void defaultSubButton_Click(object sender, EventArgs e)
		{
			defaultContextMenu.Show(defaultSubButton, 0, 0);
		}

		/// <summary>
		/// Saves the current visible properties as an XML template. The file is named after the
		/// window title, which already includes the localized title suffix added by Localize.
		/// </summary>
		private void saveToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Example: with Text "MA Properties" the path is defDir + "MA Properties." +
			// Const.indicatorShemExt.
			String path = defDir + this.Text + "." + Const.indicatorShemExt;

			if (!FilesHelper.saveShemToFile(XmlSettingsTemplate, path)) 
			{
				Utils.log("Error: saving default template of indicator");
			}

		}

		/// <summary>
		/// Loads the template saved under the same title-based path and feeds it to
		/// XmlSettingsTemplate. The properties it contains are appended to DynSettings_Array.
		/// </summary>
		private void useDefaultsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			String path = defDir + this.Text + "." + Const.indicatorShemExt;

			// делаем запрос на загрузку шаблона

			System.Xml.XmlElement xml = (System.Xml.XmlElement)FilesHelper.loadShemFromFile("tool", path);

			// A missing or unreadable template is logged and nothing is changed.
			if(xml==null)
			{
				Utils.log ("Error: loading default template of indicator");
				return;
			}
			XmlSettingsTemplate = xml;
		}
		
		/// <summary>
		/// Template form of the screen: a "tool" element with a name attribute wrapping the
		/// "properties" element from xmlProperties.
		/// </summary>
		public virtual System.Xml.XmlElement XmlSettingsTemplate
		{            
			get
			{
				System.Xml.XmlElement xml = XMLCreator.CreateElement("tool");
				xml.Attributes.Append(XMLCreator.CreateAttribute("name"));
				xml.AppendChild(xmlProperties);
				xml.Attributes["name"].Value = this.ToString();                
				return xml;
			}
			// Looks for the first child element named "properties", ignoring surrounding spaces in
			// the name, and passes it to xmlProperties. Without one nothing is loaded.
			set
			{
				for (int i=0;i<value.ChildNodes.Count;i++)
				{
					if (value.ChildNodes[i].NodeType == System.Xml.XmlNodeType.Element
						&& value.ChildNodes[i].Name.Trim() == "properties")
					{
						xmlProperties = (System.Xml.XmlElement)value.ChildNodes[i];
						return;
					}
				}
			}
		}        

		/// <summary>
		/// XML form of the editable list. Reading serializes every property not in the "hidden"
		/// group. Writing builds a DynProperty from each "property" child and appends it.
		/// </summary>
		public virtual  System.Xml.XmlNode xmlProperties
		{            
			get
			{
				System.Xml.XmlElement xml = XMLCreator.CreateElement("properties"); 
				for (int i=0;i<DynSettings_Array.Count;i++)
				{
					// "hidden" properties stay out of saved templates, matching their absence from
					// the table.
					if(((DynProperty)DynSettings_Array[i]).Group!="hidden")
						xml.AppendChild(XMLCreator.ImportNode(((DynProperty)DynSettings_Array[i]).ToXml(), true));
				}
				return xml;
			}            
			set
			{                
				for (int i=0;i<value.ChildNodes.Count;i++)
				{
					// Child nodes with other names, such as whitespace or comments, are skipped.
					if (value.ChildNodes[i].Name == "property")
					{
						DynProperty prop = new DynProperty(value.ChildNodes[i]);
						DynSettings_Array.Add(prop);
					} 
				}
			}
		}

		#region ILocalizible Members
		/// <summary>
		/// Appends the localized screen title to the current caption and translates button and menu
		/// texts. It is called once per constructor, so the caption gets the suffix only once.
		/// </summary>
		public void Localize(VELBEREL.Lokalizator.Resources localizator) 
		{
			Text = Text + " " + localizator.GetString("<parameter_screen_title>");
			apply.Text = localizator.GetString("applyToAll");
			applyMenuItem.Text = localizator.GetString("<apply>");
			okButton.Text = localizator.GetString("<ok>");
			cancelButton.Text = localizator.GetString("<cancel>");
			applyButton.Text = localizator.GetString("<apply>");

			useDefaultsToolStripMenuItem.Text = localizator.GetString("useDefault");
			saveToolStripMenuItem.Text = localizator.GetString("saveAsDefault");

			// Translates the tree nodes recursively, with each node's current text used as the
			// lookup key.
			LocalizeTree(localizator);
		}
		#endregion

		/// <summary>
		/// Translates the grid headers and every key in column 0. The new-row placeholder is
		/// skipped because it has no value to translate.
		/// </summary>
		private void LocalizeGrid()
		{
			VELBEREL.Lokalizator.Resources localizator = VELBEREL.Lokalizator.Resources.GetInstance();
			grid.Columns[0].HeaderText = localizator.GetString("<parameter>");
			grid.Columns[1].HeaderText = localizator.GetString("<value>");
			for (int i=0; i<grid.Rows.Count; i++)
			{
				DataGridViewRow row = grid.Rows[i];
				if (!row.IsNewRow)
				{
					// Keys are looked up as localization keys and replaced by their translation.
					row.Cells[0].Value = localizator.GetString(row.Cells[0].Value.ToString());
				}
			}
		}

		private void LocalizeTree(VELBEREL.Lokalizator.Resources localizator)
		{
			foreach (Node node in tree.Nodes)
			{
				LocalizeNode(node, localizator);
			}
		}

		/// <summary>
		/// Depth-first: each node is translated before its children.
		/// </summary>
		private void LocalizeNode(Node node, VELBEREL.Lokalizator.Resources localizator)
		{
			node.Text = localizator.GetString(node.Text);
			for (int i = 0; i < node.Nodes.Count; i++)
			{
				LocalizeNode(node.Nodes[i], localizator);
			}
		}

		private void settingsTable_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
		{
		}

		#region Buttons events
		/// <summary>
		/// Opens the menu holding "Apply" and "Apply to all" at the small arrow button.
		/// </summary>
		private void applySubButton_Click(object sender, EventArgs e)
		{
			applyContextMenu.Show(applySubButton, 0, 0);
		}

		/// <summary>
		/// Ends the dialog as OK with ApplyToAll set, so DynPropScr both passes the properties to
		/// the caller and reports the flag.
		/// </summary>
		private void applyToAllMenuItem_Click(object sender, EventArgs e)
		{
			ApplyToAll      = true;
			DialogResult    = DialogResult.OK;
		}

		/// <summary>
		/// Setting DialogResult closes the modal dialog; DynPropScr and ShowPropScreen then read
		/// the properties.
		/// </summary>
		private void okButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Asks for confirmation when there are unapplied changes. Answering No keeps the dialog
		/// open. Otherwise the cell-skin editor discards its edits and the dialog closes as Cancel.
		/// </summary>
		private void cancelButton_Click(object sender, EventArgs e)
		{
			// The unsaved-changes prompt appears only while HaveChanges_ is set, so no prompt
			// follows an Apply with no later edits.
			if (HaveChanges_)
			{
				if (MessageBox.Show(Resources.getResource("unsavedChanges"), Text, MessageBoxButtons.YesNo) == DialogResult.No)
				{
					return;
				}
			}
			// The cell-skin editor exists only if its group was visited, and its edits are the
			// only ones rolled back explicitly here.
			if (cellScinManager != null)
			{
				cellScinManager.CancelChanges();
			}
            
			DialogResult = DialogResult.Cancel;
		}

		#endregion

		/// <summary>
		/// Toggles between the layout with the group list and the compact one; the AdvancedMode
		/// setter resizes the form and re-renders the group.
		/// </summary>
		private void switcher_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			AdvancedMode = !AdvancedMode;
		}

	}
}
