/*
 * Keeps one shared registry that maps keyboard-combination strings to actions run against an
 * application panel. The constructor fills a fixed list of built-in actions with default
 * combinations. User-defined order actions are added later, from XML or through AddUserAction.
 * CreateHotkeyTable rebuilds the lookup dictionary from both lists, so combinations changed on the
 * actions only take effect after it runs. CheckKeys turns a key event into a string such as
 * "CTRL+SHIFT+G" and either forwards the event to a registered panel or runs the matching action.
 * XmlSettings saves and restores built-in combinations by action ID, and user actions with their
 * order parameters, which place an order through OrderEntryBase and report the outcome to the
 * event log.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using static com.bravoro.zendetro.BaseApplication;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.util;
using static com.bravoro.zendetro.util.XmlSaverLoader;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.xmlmessage;

namespace com.bravoro.zendetro.gui.element {
    /// <summary>
    /// Registry of hot-key actions; GetInstance lazily creates the instance that the rest of the
    /// code, including MenuItemHotKeyAction, shares.
    /// </summary>
    public class HotKeysBase {
        
        /// <summary>
        /// Panels that get the key event themselves instead of the table lookup. GetKeyUpHandlers
        /// hands out this same list, so adding to it is how a panel registers.
        /// </summary>
        private List<IHotKeyPanel> panels;
        /// <summary>
        /// Combination string to action, filled only by CreateHotkeyTable, so it lags behind
        /// HotKeyCode changes until that method is called again.
        /// </summary>
        private Dictionary<string, HotKeyActionBase> keys = new Dictionary<string, HotKeyActionBase>();
        /// <summary>
        /// Built-in actions in the order createActionsList adds them. InstalledActions returns this
        /// same list object, not a copy.
        /// </summary>
        private List<HotKeyActionBase> commonKeys = new List<HotKeyActionBase>();
        /// <summary>
        /// User-defined order actions, replaced wholesale by the XmlSettings setter or edited
        /// through AddUserAction and RemoveUserAction.
        /// </summary>
        private List<HotKeyAction_CreateOrder> allowedUsersActions = new List<HotKeyAction_CreateOrder>();
        public List<HotKeyActionBase> InstalledActions {
            get { return this.commonKeys; }
        }
        
        /// <summary>
        /// Returns the live panel list, so callers can add or remove handler panels.
        /// </summary>
        internal List<IHotKeyPanel> GetKeyUpHandlers() {
            return this.panels;
        }

        static HotKeysBase instance;

        /// <summary>
        /// The order matters: the action list must exist before CreateHotkeyTable, so the table
        /// starts out holding the default combinations.
        /// </summary>
        public HotKeysBase() {
            this.panels = new List<IHotKeyPanel>();
            createActionsList();
            this.CreateHotkeyTable();
        }
        
        
        /// <summary>
        /// Default combinations for the built-in actions. The list holds 17 entries, or 18 when
        /// triggers are allowed.
        /// </summary>
        private void createActionsList() {
            this.commonKeys.Add(new HotKeyAction_HideHeader("CTRL+H"));
            this.commonKeys.Add(new HotKeyAction_Detach("CTRL+A"));
            this.commonKeys.Add(new HotKeyAction_Dockable("CTRL+D"));
            this.commonKeys.Add(new HotKeyAction_ViewMode("CTRL+M"));
            this.commonKeys.Add(new HotKeyAction_ShowGrid("CTRL+G"));
            this.commonKeys.Add(new HotKeyAction_ShowScroll("CTRL+S"));
            this.commonKeys.Add(new HotKeyAction_ClickFind("CTRL+F"));           
            this.commonKeys.Add(new HotKeyAction_ColumnsManager("CTRL+L"));
            // The triggers manager is installed only when Const.isAllowTriggers() is true, so its
            // ID may be missing from InstalledActions.
            if (Const.isAllowTriggers()) {
                this.commonKeys.Add(new HotKeyAction_TriggersManager("CTRL+T"));
            }
            this.commonKeys.Add(new HotKeyAction_Filter("SHIFT+F"));
            this.commonKeys.Add(new HotKeyAction_Settings("SHIFT+S"));
            this.commonKeys.Add(new HotKeyAction_ColorSettings("SHIFT+C"));
            this.commonKeys.Add(new HotKeyAction_Details("SHIFT+D"));
            this.commonKeys.Add(new HotKeyAction_Font("ALT+F"));
            this.commonKeys.Add(new HotKeyAction_IncFont("k"));
            this.commonKeys.Add(new HotKeyAction_DecFont("m"));
            this.commonKeys.Add(new HotKeyAction_CloseAllPos("CTRL+Q"));
            this.commonKeys.Add(new HotKeyAction_CancelAllOrder("CTRL+W"));
        }
        
        /// <summary>
        /// Linear search of the built-in actions first, then the user actions; the first match
        /// wins. A null code matches the first action whose combination has been cleared, because
        /// == on two null strings is true.
        /// </summary>
        private HotKeyActionBase getHotkey(string hotKeyCode) {
            for (int i = 0; i < this.commonKeys.Count; i++) {
                if (this.commonKeys[i].HotKeyCode == hotKeyCode) {
                    return this.commonKeys[i];
                }
            }
            for (int i = 0; i < this.allowedUsersActions.Count; i++) {
                if (this.allowedUsersActions[i].HotKeyCode == hotKeyCode) {
                    return this.allowedUsersActions[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Only clears the action's field; the old entry stays in the lookup table until
        /// CreateHotkeyTable runs.
        /// </summary>
        public void ClearCombination(HotKeyActionBase action) {
            action.HotKeyCode = null;
        }

        /// <summary>
        /// Returns true when the combination is free or already held by this same action. Otherwise
        /// it shows a message naming the owner, returns false and leaves the action unchanged. For
        /// example, giving CTRL+H to the filter action is refused while the hide-header action
        /// holds it. The lookup table is not rebuilt here.
        /// </summary>
        public bool SetCombination(HotKeyActionBase action, string hotKeyCode) {
            HotKeyActionBase existedAction = this.getHotkey(hotKeyCode);
            if (existedAction == null) {
                action.HotKeyCode = hotKeyCode;
                return true;
            }
            else if (action == existedAction) {
                return true;
            }
            // ToString gives GetName for built-in actions, or the order summary for a user action.
            MessageBox.Show("This combination already used for '" + existedAction.ToString() + "' action!");
            return false;
        }

        /// <summary>
        /// Returns true when the key was consumed. A panel that is not an ApplicationPanelNew is
        /// rejected before anything else happens.
        /// </summary>
        public virtual Boolean CheckKeys(KeyEventArgs e, object panel) {
            string keydown = BuildKeyCombination(e);

            ApplicationPanelNew p = panel as ApplicationPanelNew;
            if (p == null) {
                return false;
            }
            IHotKeyPanel p2 = panel as IHotKeyPanel;
            if (p2 != null && this.panels.Contains(p2)) { //we collect panel as action user if the panel is implement this updater. (for order entry panel)
                p2.Panel_KeyUp(this, e);
                if (e.Handled) {
                    return true;
                }
            } else if (this.keys.ContainsKey(keydown)) {
                // The action receives the panel, so actions such as view mode or detach work on
                // the panel that had focus.
                this.keys[keydown].Action(p);
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Prefixes are always added in the order CTRL, SHIFT, ALT, so stored codes must use that
        /// order. For example, Ctrl+Shift+G gives "CTRL+SHIFT+G", because Keys.G has KeyValue 71,
        /// the character 'G'.
        /// </summary>
        internal String BuildKeyCombination(KeyEventArgs args) {
            string keydown = "";
            if (args.Control) {
                keydown += "CTRL+";
            }
            if (args.Shift) {
                keydown += "SHIFT+";
            }
            if (args.Alt) {
                keydown += "ALT+";
            }
            // Arrow keys use their enum names, for example "ALT+Up". Their key values would
            // otherwise convert to punctuation; Up is 38, which would become "&".
            if (args.KeyCode == Keys.Up || args.KeyCode == Keys.Down || args.KeyCode == Keys.Left || args.KeyCode == Keys.Right) {
                keydown += args.KeyCode.ToString();
            } else {
                // Other keys use the character whose code point equals KeyValue, so letters come
                // out in upper case.
                keydown += Char.ConvertFromUtf32(args.KeyValue);
            }
            return keydown;
        }

        /// <summary>
        /// Lazy creation with no locking. The first call builds the defaults and the lookup table.
        /// </summary>
        public static HotKeysBase GetInstance() {
            if (instance == null) {
                instance = new HotKeysBase();
            }
            return instance;
        }

        /// <summary>
        /// Rebuilds the table from scratch: built-in actions first, then user actions, skipping
        /// actions with no combination. Dictionary.Add throws if two actions carry the same code,
        /// so codes must stay unique across both lists. SetCombination enforces this for
        /// combinations assigned through it.
        /// </summary>
        public void CreateHotkeyTable() {
            this.keys.Clear();
            for (int i = 0; i < this.commonKeys.Count; i++) {
                if (this.commonKeys[i].HotKeyCode != null) {
                    this.keys.Add(this.commonKeys[i].HotKeyCode, this.commonKeys[i]);
                }
            }
            for (int i = 0; i < this.allowedUsersActions.Count; i++) {
                if (this.allowedUsersActions[i].HotKeyCode != null) {
                    this.keys.Add(this.allowedUsersActions[i].HotKeyCode, this.allowedUsersActions[i]);
                }
            }
        }

        /// <summary>
        /// Same first-match search as getHotkey, but over whichever list the caller supplies.
        /// </summary>
        private HotKeyActionBase getHotkeyFromActionsList(string hotKeyCode, List<HotKeyActionBase> actions) {
            foreach (HotKeyActionBase action in actions) {
                if (action.HotKeyCode == hotKeyCode) {
                    return action;
                }
            }
            return null;
        }
        
        /// <summary>
        /// The getter produces a Hotkeys element holding one Combination element for each built-in
        /// action that has a code, for example Action="1" Code="CTRL+H", followed by a single
        /// UserActions element. Built-in actions without a code are simply not written.
        /// </summary>
        public XmlNode XmlSettings
        {
			get {
				XmlElement root = XMLCreator.CreateElement("Hotkeys");
				XmlElement hotkey = null;

				for (int i = 0; i < this.commonKeys.Count; i++) {
					if (this.commonKeys[i].HotKeyCode != null) {
						hotkey = XMLCreator.CreateElement("Combination");
						hotkey.SetAttribute("Action", this.commonKeys[i].GetID().ToString());
						hotkey.SetAttribute("Code", this.commonKeys[i].HotKeyCode);
						root.AppendChild(hotkey);
					}
				}
				// Every user action is written, including those with no combination, and
				// UserActions is appended even when it is empty.
				XmlElement usersActions = XMLCreator.CreateElement("UserActions");
				for (int i = 0; i < this.allowedUsersActions.Count; i++) {
					usersActions.AppendChild(this.allowedUsersActions[i].XmlSettings);	
				}
				root.AppendChild(usersActions);

				return root;
			}
			// A null node leaves all current settings untouched.
			set {
				if (value == null) {
					return;
				}
				try {
					for (int i = 0; i < this.commonKeys.Count - 2; i++) {
						this.commonKeys[i].HotKeyCode = null;
					}
				} catch { }
				// User actions are cleared before reading, so loading replaces them rather than
				// adding to them.
				this.allowedUsersActions.Clear();

				if (value.ChildNodes.Count == 0) {
					return;
				}
				XmlNode child = null;
				// Combinations keyed by action ID. A duplicated Action ID, a non-numeric ID or a
				// missing Action or Code attribute throws while parsing.
				Dictionary<int, string> hotkeys = new Dictionary<int, string>(value.ChildNodes.Count);
				for (int i = 0; i < value.ChildNodes.Count; i++) {
					child = value.ChildNodes[i];
					// Children named UserActions each become a new create-order action. Every
					// other child is read as a combination, whatever its name.
					if (child.Name == "UserActions") {
						for (int j = 0; j < child.ChildNodes.Count; j++) {
							HotKeyAction_CreateOrder action = new HotKeyAction_CreateOrder();
							action.XmlSettings = child.ChildNodes[j];
							this.allowedUsersActions.Add(action);
						}
					} else {
						hotkeys.Add(int.Parse(child.Attributes["Action"].Value),
								child.Attributes["Code"].Value);
					}
				}
				// Combinations are matched to actions by GetID, not by position. Saved IDs for
				// actions that are not installed, such as the triggers manager when triggers are
				// off, are ignored.
				for (int i = 0; i < this.commonKeys.Count; i++) {
					if (hotkeys.ContainsKey(this.commonKeys[i].GetID())) {
						this.commonKeys[i].HotKeyCode = hotkeys[this.commonKeys[i].GetID()];
					}
				}
				// Rebuilds the table so the loaded combinations take effect immediately.
				CreateHotkeyTable();
			}
		}
        
        /// <summary>
        /// Returns the live list rather than a copy.
        /// </summary>
        public List<HotKeyAction_CreateOrder> GetAllowedUsersActions() {
            return this.allowedUsersActions;
        }
        
        /// <summary>
        /// Does not check for duplicates and does not rebuild the table; the new action's
        /// combination fires only after CreateHotkeyTable.
        /// </summary>
        public void AddUserAction(HotKeyAction_CreateOrder createOrderAction) {
            this.allowedUsersActions.Add(createOrderAction);
        }
        
        /// <summary>
        /// Removes by reference. The table keeps the removed action's combination until
        /// CreateHotkeyTable runs.
        /// </summary>
        public void RemoveUserAction(HotKeyAction_CreateOrder createOrderAction) {
            this.allowedUsersActions.Remove(createOrderAction);
        }
    }

	/// <summary>
	/// Base for all hot-key actions. A null HotKeyCode means no combination is assigned. Every
	/// action kept in the registry must override GetID, because saving, loading and the conflict
	/// check all use it or ToString.
	/// </summary>
	public class HotKeyActionBase {

		/// <summary>
		/// These IDs are written as the Action attribute in saved settings, so changing a value
		/// breaks the match when older settings are loaded.
		/// </summary>
		public const int HIDE_HEADER = 1;
		public const int SEARCH = 2;
		public const int COLUMNS_MANAGER = 3;
		public const int TRIGGER_MANAGER = 4;
		public const int VIEW_MODE = 5;
		public const int FILTER = 6;
		public const int SETTINGS = 7;
		public const int COLORS = 8;
		public const int DETACH = 9;
		public const int DOCKABLE = 10;
		public const int SHOW_GRID = 11;
		public const int SHOW_SCROLL = 12;
		public const int DETAILS = 13;
		public const int FONT = 14;
		public const int INC_FONT = 15;
		public const int DEC_FONT = 16;
		public const int CLOSE_POS = 17;
		public const int CANCEL_ORDER = 18;
		/// <summary>
		/// Every user-defined order action shares this ID; they differ only by their order
		/// parameters.
		/// </summary>
		public const int CREATE_ORDER = 100;

		/// <summary>
		/// Holds a string in the format BuildKeyCombination produces, so stored codes compare equal
		/// to pressed keys.
		/// </summary>
		public string HotKeyCode;

		public HotKeyActionBase(string hotKeyCode) {
			this.HotKeyCode = hotKeyCode;
		}

		public HotKeyActionBase() {
		}

		/// <summary>
		/// By default a key press does nothing.
		/// </summary>
		public virtual void Action(ApplicationPanelNew panel) {			
		}

		public virtual string GetDescription() {
			return "";
		}

		public virtual string GetName() {
			return "";
		}

		/// <summary>
		/// Throws, so an action without an override fails during saving and loading.
		/// </summary>
		public virtual int GetID() {
			throw new Exception("Hotkey action does not have an ID!");
		}

		/// <summary>
		/// Used by the conflict message in SetCombination.
		/// </summary>
		public override string ToString() {
			return this.GetName();
		}
	}

}


namespace com.bravoro.zendetro.gui.element
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Windows.Forms;

	/// <summary>
	/// Wraps a menu item so its shortcut can take part in the registry. Name, description and ID
	/// come from the menu item.
	/// </summary>
	internal class MenuItemHotKeyAction : HotKeyActionBase {

		private ToolStripMenuItem menuItem;

		internal MenuItemHotKeyAction(ToolStripMenuItem menuItem) {
			this.menuItem = menuItem;
			// The menu shortcut is passed through BuildKeyCombination so the code matches the
			// key-press format. A Ctrl+O shortcut becomes "CTRL+O". Calling GetInstance here
			// creates the registry if it does not exist yet.
			this.HotKeyCode = HotKeysBase.GetInstance().BuildKeyCombination(new KeyEventArgs(menuItem.ShortcutKeys));
		}

		public override string GetName() {
			return this.menuItem.Text;
		}

		public override string GetDescription() {
			return this.menuItem.ToolTipText;
		}

		/// <summary>
		/// The ID is the menu item's hash code rather than one of the fixed constants in
		/// HotKeyActionBase.
		/// </summary>
		public override int GetID() {
			return this.menuItem.GetHashCode();
		}
    }
}

namespace com.bravoro.zendetro.gui.element {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;


    using com.bravoro.zendetro.controls.panels;
    using com.bravoro.zendetro.controls.screen;

    using com.bravoro.zendetro.cache;
    using com.bravoro.zendetro.message;
    using com.bravoro.zendetro.util;
    using static com.bravoro.zendetro.util.XmlSaverLoader;
    using com.bravoro.zendetro.xmlmessage;
    using static com.bravoro.zendetro.BaseApplication;
    using com.bravoro.zendetro.commons.connection;

    using System.Xml;

    /// <summary>
    /// Each built-in action stores its default code, takes its name and description from resource
    /// keys, returns a fixed ID, and calls a panel handler with null sender and event arguments.
    /// </summary>
    public class HotKeyAction_HideHeader : HotKeyActionBase {

        public HotKeyAction_HideHeader(string hotKeyCode) {
            this.HotKeyCode = hotKeyCode;
        }

        public override void Action(ApplicationPanelNew panel) {
            panel.ChangeHeaderShow(null, null);
        }

        public override string GetDescription() {
            return Resources.getResource("hotkey.hideHeaderDescr");
        }

        public override string GetName() {
            return Resources.getResource("hotkey.hideHeader");
        }

        public override int GetID() {
            return HotKeyActionBase.HIDE_HEADER;
        }
    }    
    
    public class HotKeyAction_ClickFind : HotKeyActionBase {

        public HotKeyAction_ClickFind(string hotKeyCode) {
            this.HotKeyCode = hotKeyCode;
        }

        public override void Action(ApplicationPanelNew panel) {
            panel.clickFind(null, null);
        }

        public override string GetName() {
            return Resources.getResource("hotkey.search");
        }

        public override int GetID() {
            return HotKeyActionBase.SEARCH;
        }

        public override string GetDescription() {
            return Resources.getResource("hotkey.searchDescr");
        }

    }
    public class HotKeyAction_ColumnsManager : HotKeyActionBase {

        public HotKeyAction_ColumnsManager(string hotKeyCode) {
            this.HotKeyCode = hotKeyCode;
        }

        public override void Action(ApplicationPanelNew panel) {
            panel.clickColumnManager(null, null);
        }

        public override string GetName() {
            return Resources.getResource("hotkey.columnsManager");
        }

        public override int GetID() {
            return HotKeyActionBase.COLUMNS_MANAGER;
        }

        public override string GetDescription() {
            return Resources.getResource("hotkey.columnsManagerDescr");
        }

    }
    public class HotKeyAction_TriggersManager : HotKeyActionBase {

        public HotKeyAction_TriggersManager(string hotKeyCode) {
            this.HotKeyCode = hotKeyCode;
        }

        public override void Action(ApplicationPanelNew panel) {
            panel.clickAlertsManager(null, null);
        }

        public override string GetName() {
            return Resources.getResource("hotkey.triggersManager");
        }

        public override int GetID() {
            return HotKeyActionBase.TRIGGER_MANAGER;
        }

        public override string GetDescription() {
            return Resources.getResource("hotkey.triggersManagerDescr");
        }

    }
    public class HotKeyAction_ViewMode : HotKeyActionBase {

        public HotKeyAction_ViewMode(string hotKeyCode) {
            this.HotKeyCode = hotKeyCode;
        }

        /// <summary>
        /// Flips the panel's list between table and cells view. A panel with no list is ignored.
        /// </summary>
        public override void Action(ApplicationPanelNew panel) {
            if (panel.list2 != null) {
                if (panel.list2.ViewMode == SelectedTableViewMode.Table) {
                    panel.list2.ViewMode = SelectedTableViewMode.Cells;
                } else {
                    panel.list2.ViewMode = SelectedTableViewMode.Table;
                }
            }
        }

        public override string GetName() {
            return Resources.getResource("hotkey.viewMode");
        }

        public override int GetID() {
            return HotKeyActionBase.VIEW_MODE;
        }

        public override string GetDescription() {
            return Resources.getResource("hotkey.viewModeDescr");
        }

    }
    public class HotKeyAction_Filter : HotKeyActionBase {

        public HotKeyAction_Filter(string hotKeyCode) {
            this.HotKeyCode = hotKeyCode;
        }

        public override void Action(ApplicationPanelNew panel) {
            panel.clickFilter(null, null);
        }

        public override string GetName() {
            return Resources.getResource("hotkey.filter");
        }

        public override int GetID() {
            return HotKeyActionBase.FILTER;
        }

        public override string GetDescription() {
            return Resources.getResource("hotkey.filterDescr");
        }

    }
    public class HotKeyAction_Settings : HotKeyActionBase {

        public HotKeyAction_Settings(string hotKeyCode) {
            this.HotKeyCode = hotKeyCode;
        }

        public override void Action(ApplicationPanelNew panel) {
            panel.clickProperties(null, null);
        }

        public override string GetName() {
            return Resources.getResource("hotkey.settings");
        }

        public override int GetID() {
            return HotKeyActionBase.SETTINGS;
        }

        public override string GetDescription() {
            return Resources.getResource("hotkey.settingsDescr");
        }

    }
    public class HotKeyAction_ColorSettings : HotKeyActionBase {

        public HotKeyAction_ColorSettings(string hotKeyCode) {
            this.HotKeyCode = hotKeyCode;
        }

        public override void Action(ApplicationPanelNew panel) {
            panel.clickColorsSettings(null, null);
        }

        public override string GetName() {
            return Resources.getResource("hotkey.colorSettings");
        }

        public override int GetID() {
            return HotKeyActionBase.COLORS;
        }

        public override string GetDescription() {
            return Resources.getResource("hotkey.colorSettingsDescr");
        }

    }
    public class HotKeyAction_Detach : HotKeyActionBase {

        public HotKeyAction_Detach(string hotKeyCode) {
            this.HotKeyCode = hotKeyCode;
        }

        public override void Action(ApplicationPanelNew panel) {
            // Toggles the detached state on every press.
            panel.Detached = !panel.Detached;
        }

        public override string GetName() {
            return Resources.getResource("hotkey.detachAttach");
        }

        public override int GetID() {
            return HotKeyActionBase.DETACH;
        }

        public override string GetDescription() {
            return Resources.getResource("hotkey.detachAttachDescr");
        }

    }
    public class HotKeyAction_Dockable : HotKeyActionBase {

        public HotKeyAction_Dockable(string hotKeyCode) {
            this.HotKeyCode = hotKeyCode;
        }

        public override void Action(ApplicationPanelNew panel) {
            // Hands the dockable toggle to the panel's window-state handler.
            panel.ChangeWindowState(null, null);
        }

        public override string GetName() {
            return Resources.getResource("hotkey.dockable");
        }

        public override int GetID() {
            return HotKeyActionBase.DOCKABLE;
        }

        public override string GetDescription() {
            return Resources.getResource("hotkey.dockableDescr");
        }

    }
    public class HotKeyAction_ShowGrid : HotKeyActionBase {

        public HotKeyAction_ShowGrid(string hotKeyCode) {
            this.HotKeyCode = hotKeyCode;
        }

        public override void Action(ApplicationPanelNew panel) {
            panel.clickGrid(null, null);
        }

        public override string GetName() {
            return Resources.getResource("hotkey.grid");
        }

        public override int GetID() {
            return HotKeyActionBase.SHOW_GRID;
        }

        public override string GetDescription() {
            return Resources.getResource("hotkey.gridDescr");
        }

    }
    public class HotKeyAction_ShowScroll : HotKeyActionBase {

        public HotKeyAction_ShowScroll(string hotKeyCode) {
            this.HotKeyCode = hotKeyCode;
        }

        public override void Action(ApplicationPanelNew panel) {
            panel.clickScrolls(null, null);
        }

        public override string GetName() {
            return Resources.getResource("hotkey.scroll");
        }

        public override int GetID() {
            return HotKeyActionBase.SHOW_SCROLL;
        }

        public override string GetDescription() {
            return Resources.getResource("hotkey.scrollDescr");
        }

    }

    public class HotKeyAction_Details : HotKeyActionBase {

        public HotKeyAction_Details(string hotKeyCode) {
            this.HotKeyCode = hotKeyCode;
        }

        public override void Action(ApplicationPanelNew panel) {

        }

        public override string GetName() {
            return Resources.getResource("hotkey.detail");
        }

        public override int GetID() {
            return HotKeyActionBase.DETAILS;
        }

        public override string GetDescription() {
            return Resources.getResource("hotkey.detailDescr");
        }

    }

    public class HotKeyAction_Font : HotKeyActionBase {

        public HotKeyAction_Font(string hotKeyCode) {
            this.HotKeyCode = hotKeyCode;
        }

        public override void Action(ApplicationPanelNew panel) {
            panel.clickFont(null, null);
        }

        public override string GetName() {
            return Resources.getResource("hotkey.font");
        }

        public override int GetID() {
            return HotKeyActionBase.FONT;
        }

        public override string GetDescription() {
            return Resources.getResource("hotkey.fontDescr");
        }
    }

    public class HotKeyAction_IncFont : HotKeyActionBase {

        public HotKeyAction_IncFont(string hotKeyCode) {
            this.HotKeyCode = hotKeyCode;
        }

        public override void Action(ApplicationPanelNew panel) {
            // true enlarges the panel font; HotKeyAction_DecFont passes false.
            panel.ChangeFont(true);
        }

        public override string GetName() {
            return Resources.getResource("hotkey.increaseFont");
        }

        public override int GetID() {
            return HotKeyActionBase.INC_FONT;
        }

        public override string GetDescription() {
            return Resources.getResource("hotkey.increaseFontDescr");
        }
    }

    public class HotKeyAction_DecFont : HotKeyActionBase {
        public HotKeyAction_DecFont(string hotKeyCode) {
            this.HotKeyCode = hotKeyCode;
        }

        public override void Action(ApplicationPanelNew panel) {
            panel.ChangeFont(false);
        }

        public override string GetName() {
            return Resources.getResource("hotkey.decreaseFont");
        }

        public override int GetID() {
            return HotKeyActionBase.DEC_FONT;
        }

        public override string GetDescription() {
            return Resources.getResource("hotkey.decreaseFontDescr");
        }
    }

    public class HotKeyAction_CloseAllPos : HotKeyActionBase {
        public HotKeyAction_CloseAllPos(string hotKeyCode) {
            this.HotKeyCode = hotKeyCode;
        }

        /// <summary>
        /// Ignores the panel and works on the global data cache. The close-positions screen opens
        /// only when there is a cache with at least one position. The null account and false select
        /// closing positions for all accounts rather than cancelling orders.
        /// </summary>
        public override void Action(ApplicationPanelNew panel) {
            if (BaseApplication.App.MultiDataCache.DCache != null && BaseApplication.App.MultiDataCache.DCache.PositionsCount > 0) {
                ClosePosScr.ShowForm(BaseApplication.App.MultiDataCache.DCache, (Account)null, false);
            }
        }

        public override string GetName() {
            return Resources.getResource("closeAllPositionScreen.Title");
        }

        public override int GetID() {
            return HotKeyActionBase.CLOSE_POS;
        }

        public override string GetDescription() {
            return Resources.getResource("closeAllPositionScreen.Title");
        }
    }

    public class HotKeyAction_CancelAllOrder : HotKeyActionBase {
        public HotKeyAction_CancelAllOrder(string hotKeyCode) {
            this.HotKeyCode = hotKeyCode;
        }

        /// <summary>
        /// Shares the close-positions screen; true switches it to cancelling orders, and it opens
        /// only when at least one order exists.
        /// </summary>
        public override void Action(ApplicationPanelNew panel) {
            if (BaseApplication.App.MultiDataCache.DCache != null && BaseApplication.App.MultiDataCache.DCache.OrdersCount > 0) {
                ClosePosScr.ShowForm(BaseApplication.App.MultiDataCache.DCache, (Account)null, true);
            }
        }

        public override string GetName() {
            return Resources.getResource("closeAllPositionScreenOrder.Title");
        }

        public override int GetID() {
            return HotKeyActionBase.CANCEL_ORDER;
        }

        public override string GetDescription() {
            return Resources.getResource("closeAllPositionScreenOrder.Title");
        }
    }




    /// <summary>
    /// User-defined action that places an order from stored parameters. It has no code-taking
    /// constructor, so its combination comes from XML or SetCombination.
    /// </summary>
    public class HotKeyAction_CreateOrder : HotKeyActionBase {
        /// <summary>
        /// Order parameters keyed by names such as lBuySell (int), lVolume (double), bstrSymbol
        /// (string) and dPrice (double), plus optional keys such as dStopPrice, slPrice, tpPrice
        /// and confirmMessage. Values are unboxed with exact casts, so each must be stored with the
        /// type its reader expects.
        /// </summary>
        private Hashtable paramTable = null;

        public System.Collections.Hashtable ParamTable {
            get { return this.paramTable; }
            set { this.paramTable = value; }
        }

        /// <summary>
        /// Ignores the panel. It logs the start, stops when no parameters are set, copies the
        /// parameters onto the shared order entry and submits it.
        /// </summary>
        public override void Action(ApplicationPanelNew panel) {
            this.SendMessageToEventLog("Place order...");
            if (this.paramTable == null) {
                this.SendMessageToEventLog("Theren't order params. Order placing canceled!");
                return;
            }
            try {
				// A missing key or a value of another type throws during these casts and ends in
				// the catch below, which logs that no order was placed.
				this.orderEntry.Operation = (int) this.paramTable["lBuySell"];
				this.orderEntry.Amount = (double) this.paramTable["lVolume"];
				this.orderEntry.Symbol = (String) this.paramTable["bstrSymbol"];
				this.orderEntry.OrderType = (int) this.paramTable["lOrdType"];
				this.orderEntry.Duration = (int) this.paramTable["lTif"];
				this.orderEntry.Price = (double) this.paramTable["dPrice"];
				this.orderEntry.Route = (string) this.paramTable["bstrMarket"];
				this.orderEntry.Account = (string) this.paramTable["pAcc"];
				this.orderEntry.BoundOrder = (string) this.paramTable["bstrBoundTo"];
				this.orderEntry.StopPrice = (double) this.paramTable["dStopPrice"];
				this.orderEntry.SlOffset = (double) this.paramTable["slPrice"];
				this.orderEntry.TpOffset = (double) this.paramTable["tpPrice"];
                // PrepareData runs before SubmitOrder, so the order entry is prepared with the
                // current application settings before it is sent.
                orderEntry.PrepareData(null, BaseApplication.App.Settings);
                orderEntry.SubmitOrder();
			} catch(Exception) {
				this.SendMessageToEventLog("Error occured during placing order. Order is not placed!");
			}
        }

        public override string GetName() {
            return "CreateOrder";
        }

        public override int GetID() {
            return HotKeyActionBase.CREATE_ORDER;
        }

        public override string GetDescription() {
            return "Create order";
        }

        /// <summary>
        /// Summary used in log entry names and in the conflict message. A confirmMessage takes
        /// precedence. Otherwise it reads side text, symbol and volume, for example "&lt;side&gt;
        /// EURUSD: 1.5" for symbol EURUSD and volume 1.5.
        /// </summary>
        public override string ToString() {
            if (this.paramTable == null)
                return "<Empty order params>";
            if (this.paramTable.ContainsKey("confirmMessage")) {
                return this.paramTable["confirmMessage"].ToString();
            }
            StringBuilder sb = new StringBuilder();
            sb.Append(Const.getBuySellStr((int) this.paramTable["lBuySell"]));
            sb.Append(" ");
            sb.Append((String) this.paramTable["bstrSymbol"]);
            sb.Append(": ");
            sb.Append((double) this.paramTable["lVolume"]);
            
            return sb.ToString();
        }

        /// <summary>
        /// The getter writes a UserAction element whose Action is always CREATE_ORDER. Code is
        /// written only when set. The required parameters are cast unconditionally, the optional
        /// ones only when present. Numbers use current-culture formatting, which the setter's
        /// current-culture parsing reads back.
        /// </summary>
        public XmlNode XmlSettings { 
            get {
                XmlElement element = XMLCreator.CreateElement("UserAction");
                element.SetAttribute("Action", this.GetID().ToString());
                if (this.HotKeyCode != null) {
                    element.SetAttribute("Code", this.HotKeyCode);
                }
                if (this.paramTable != null) {
					element.SetAttribute("Account", (string) this.paramTable["pAcc"]);
					element.SetAttribute("Symbol", (string) this.paramTable["bstrSymbol"]);
					element.SetAttribute("Route", (string) this.paramTable["bstrMarket"]);
					element.SetAttribute("Operation", ((int) this.paramTable["lBuySell"]).ToString());
					element.SetAttribute("Duration", ((int) this.paramTable["lTif"]).ToString());
					element.SetAttribute("OrderType", ((int) this.paramTable["lOrdType"]).ToString());
					element.SetAttribute("Amount", ((double) this.paramTable["lVolume"]).ToString());
					element.SetAttribute("Price", ((double) this.paramTable["dPrice"]).ToString());
					element.SetAttribute("BoundOrder", (string) this.paramTable["bstrBoundTo"]);
					if (this.paramTable.ContainsKey("dStopPrice")) {
						element.SetAttribute("StopPrice", ((double) this.paramTable["dStopPrice"]).ToString());
                    }
					if (this.paramTable.ContainsKey("confirmMessage")) {
						element.SetAttribute("ConfirmMessage", this.paramTable["confirmMessage"].ToString());
                    }
					if (this.paramTable.ContainsKey("slPrice")) {
						element.SetAttribute("StopLoss", ((double) this.paramTable["slPrice"]).ToString());
                    }
					if (this.paramTable.ContainsKey("tpPrice")) {
						element.SetAttribute("TakeProfit", ((double) this.paramTable["tpPrice"]).ToString());
					}
                }
                return element;
            }
            // A missing Code clears the combination. Parameters are replaced only when a Symbol
            // attribute exists; otherwise the current table is kept, which is null for a new
            // action. The node must be an XmlElement, or the cast at the first check throws.
            set {
                if (value == null) {
                    return;
                }
                if (((XmlElement) value).HasAttribute("Code")) {
                    this.HotKeyCode = value.Attributes["Code"].Value;
                } else {
                    this.HotKeyCode = null;
                }
                if (((XmlElement) value).HasAttribute("Symbol")) {
                    // The existing table is reused and cleared, so optional keys from earlier
                    // settings do not survive a reload.
                    if (this.paramTable == null) {
                        this.paramTable = new Hashtable();
                    } else {
                        this.paramTable.Clear();
                    }
					// With Symbol present, Account, Route, Operation, Duration, OrderType, Amount,
					// Price and BoundOrder must also exist, or reading them throws.
					this.paramTable["pAcc"] = value.Attributes["Account"].Value;
					this.paramTable["bstrSymbol"] = value.Attributes["Symbol"].Value;
					this.paramTable["bstrMarket"] = value.Attributes["Route"].Value;
					this.paramTable["lBuySell"] = int.Parse(value.Attributes["Operation"].Value);
					this.paramTable["lTif"] = int.Parse(value.Attributes["Duration"].Value);
					this.paramTable["lOrdType"] = int.Parse(value.Attributes["OrderType"].Value);
					this.paramTable["lVolume"] = double.Parse(value.Attributes["Amount"].Value);
					this.paramTable["dPrice"] = double.Parse(value.Attributes["Price"].Value);
					this.paramTable["bstrBoundTo"] = value.Attributes["BoundOrder"].Value;
	                // Optional attributes are copied only when present, so their keys stay absent
	                // otherwise.
	                System.Xml.XmlElement node = value as System.Xml.XmlElement;
                    if (node != null) {
                        if (node.HasAttribute("StopPrice")) {
							this.paramTable["dStopPrice"] = double.Parse(value.Attributes["StopPrice"].Value);
                        }
                        if (node.HasAttribute("ConfirmMessage")) {
							this.paramTable["confirmMessage"] = value.Attributes["ConfirmMessage"].Value;
                        }
                        if (node.HasAttribute("StopLoss")) {
							this.paramTable["slPrice"] = double.Parse(value.Attributes["StopLoss"].Value);
                        }
                        if (node.HasAttribute("TakeProfit")) {
							this.paramTable["tpPrice"] = double.Parse(value.Attributes["TakeProfit"].Value);
						}
                    }
                }
            }
        }

        /// <summary>
        /// If called off the GUI thread, it re-invokes itself on that thread with the same message
        /// and returns. A null message is ignored.
        /// </summary>
        private void ProcessOrdersMessage(String message) {
            if (BaseApplication.App.MainGUIInvoker != null && BaseApplication.App.MainGUIInvoker.InvokeRequired) {
                BaseApplication.App.MainGUIInvoker.Invoke(new OrderStreamCallback(ProcessOrdersMessage), new Object[] { message });
                return;
            }
            if (message != null){
                // A reply containing an error tag is checked by its code: the two success codes
                // log completion, and every other code logs the server's text.
                if (message.IndexOf("<error code") > -1) {
                    String text = Utils.getTagValue(message, "error");
                    String answerCode = Utils.getAttribute(message, "error", "code");

                    // A missing or non-numeric code is logged with the server's error text.
                    int code;
                    if (!int.TryParse(answerCode, out code)) {
                        this.SendMessageToEventLog("Sending order: " + text);
                        return;
                    }
                    switch (code) {
                        case (int)EnumerateErrorCode.ERROR_CODE_SUCCESS:
                        case (int) EnumerateErrorCode.ERROR_CODE_PE_SUCCESS:
                            this.SendMessageToEventLog("Sending order completed successfully");
                            break;
                        case 21:
                        case (int)EnumerateErrorCode.ERROR_CODE_BAD_STOP_LIMIT:
                        case (int)EnumerateErrorCode.ERROR_CODE_BAD_ADDITIONAL_PARAMS:
                        default:
                            this.SendMessageToEventLog("Sending order: " + text);
                            break;
                    }
                } else {	// success
                    this.SendMessageToEventLog("Sending order completed successfully");
                }
            }
        }

        /// <summary>
        /// Event-log entry named after ToString, so it shows the order summary or confirm message.
        /// It is stamped with the current local time and carries the text as a single one-by-one
        /// data cell.
        /// </summary>
        protected void SendMessageToEventLog(String text) {
            ReportMessage message = new ReportMessage();
            message.Name = "HotKey Action: " + this.ToString();
            message.Time = DateTime.Now;
            message.isSearched = 0;
            message.Data = new String[1][];
            message.Data[0] = new String[1];
            message.Data[0][0] = text;
            BaseApplication.App.MultiDataCache.newMessage(null, message);
        }

        /// <summary>
        /// One order entry per action, created in the constructor from BaseApplication.App, so App
        /// must be set before any create-order action is built. It is reused for every press, and
        /// each press overwrites its fields.
        /// </summary>
        private OrderEntryBase orderEntry = new OrderEntryBase(BaseApplication.App.MultiDataCache, BaseApplication.App.Settings);


    }

}
