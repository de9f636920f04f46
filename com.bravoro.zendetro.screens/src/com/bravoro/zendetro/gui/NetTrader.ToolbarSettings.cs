/*
 * Saves and restores the main form's toolbar layout, and also builds the link-color menu, lock
 * mode and a number of toolbar and menu handlers. ToolBarProperties flattens the four panel sizes,
 * each strip's visibility, position and docking panel, and each item's visibility into a list of
 * DynProperty entries. XmlToolBarSettings wraps that list in a "toolBarMgr" element, and its
 * setter parses the children back and hands them to ToolBarCallBack, which rebuilds all four strip
 * panels. Hidden strips are detached from their panel and their former parent is kept in
 * workspaceCache, so SetToolBarVisible can reattach them later; ToolBarCallBack clears and refills
 * that cache on every restore. A nested TextBox lets a workspace tab be renamed in place.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Collections.Generic;
using Crownwood.DotNetMagic.Forms;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.controls;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.controls.screen;
using com.bravoro.zendetro.util;


namespace com.bravoro.zendetro.gui
{
	public partial class NetTrader : DotNetMagicForm, ICaller, IDataStreamHolder,IMessageFilter
	{		
		public void InitColorMenu()
		{
			// The panel is stored in applicationPanel, and its imageList2 supplies every icon used
			// below, so that list must hold at least eight images.
			applicationPanel = new ApplicationPanelNew(TradePanel.TradePanelInstance.App);
			ScreensMenuItem3 = new CustomToolStripMenuItem(
				Resources.getResource("Link to All"),applicationPanel.imageList2.Images[0]);
			ScreensMenuItem3.Click += new EventHandler(OnColorMenuItemClick);

			ScreensMenuItem6 = new CustomToolStripMenuItem(
				Resources.getResource("Unlink"),applicationPanel.imageList2.Images[1]);
			ScreensMenuItem6.Click += new EventHandler(OnColorMenuItemClick);

			ScreensMenuItem1 = new CustomToolStripMenuItem(
				Resources.getResource("Red Link"),applicationPanel.imageList2.Images[2]);
			ScreensMenuItem1.Click += new EventHandler(OnColorMenuItemClick);

			ScreensMenuItem7 = new CustomToolStripMenuItem(
				Resources.getResource("Yellow Link"),applicationPanel.imageList2.Images[3]);
			ScreensMenuItem7.Click += new EventHandler(OnColorMenuItemClick);

			ScreensMenuItem2 = new CustomToolStripMenuItem(
				Resources.getResource("Green Link"),applicationPanel.imageList2.Images[4]);
			ScreensMenuItem2.Click += new EventHandler(OnColorMenuItemClick);

			ScreensMenuItem4 = new CustomToolStripMenuItem(
				Resources.getResource("Black Link"),applicationPanel.imageList2.Images[5]);
			ScreensMenuItem4.Click += new EventHandler(OnColorMenuItemClick);

			ScreensMenuItem5 = new CustomToolStripMenuItem(
				Resources.getResource("Blue Link"),applicationPanel.imageList2.Images[6]);
			ScreensMenuItem5.Click += new EventHandler(OnColorMenuItemClick);

			ScreensMenuItem8 = new CustomToolStripMenuItem(
				Resources.getResource("Brown Link"),applicationPanel.imageList2.Images[7]);
			ScreensMenuItem8.Click += new EventHandler(OnColorMenuItemClick);

			PanelContextMenu = new ContextMenuStrip();
			PanelContextMenu.Items.Add(ScreensMenuItem3);
			PanelContextMenu.Items.Add(ScreensMenuItem6);
			PanelContextMenu.Items.Add(ScreensMenuItem1);
			PanelContextMenu.Items.Add(ScreensMenuItem7);
			PanelContextMenu.Items.Add(ScreensMenuItem2);
			PanelContextMenu.Items.Add(ScreensMenuItem4);
			PanelContextMenu.Items.Add(ScreensMenuItem5);
			PanelContextMenu.Items.Add(ScreensMenuItem8);

			// Each item's position i becomes its Tag, and it matches the index of the imageList2
			// image the item was created with, so a Tag value can also pick the matching image, as
			// GroupsToolBarButton1 does below.
			for (int i = 0; i < PanelContextMenu.Items.Count; i++)
			{
				PanelContextMenu.Items[i].Tag = i;
			}

			// The group button defaults to index 1, the "Unlink" entry and its image, until a
			// previous selection is restored.
			GroupsToolBarButton1.Tag = 1;
			GroupsToolBarButton1.Image = applicationPanel.imageList2.Images[1];
			
			// A lastSelectedIndex of -1 means there was no earlier choice. An index outside
			// imageList2 throws and is swallowed, which leaves Tag already set to that index but
			// the image still at the Unlink default.
			try
			{
			  if (lastSelectedIndex != -1)
			  {
				GroupsToolBarButton1.Tag = lastSelectedIndex;
				GroupsToolBarButton1.Image = applicationPanel.imageList2.Images[lastSelectedIndex];
			  }
			}
			catch
			{
			}
		}
		/// <summary>
		/// Returns a new ArrayList holding the same objects as controlsToToggle, so callers can add
		/// or remove entries without changing the form's own list; the strips themselves are
		/// shared.
		/// </summary>
		public ArrayList ToolBarsList
		{
			get
			{
				ArrayList v = new ArrayList();
				foreach (Object arrayObject in this.controlsToToggle)
				{
					v.Add(arrayObject);
				}
				return v;
			}
		}
		/// <summary>
		/// Appends the XML of every entry in v to e, in list order, and returns e itself; the
		/// entries are expected to be DynProperty objects.
		/// </summary>
		private XmlElement AppendDynProperties(XmlElement e, ArrayList v)
		{
			for (int i = 0; i < v.Count; i++)
			{
				DynProperty z = v[i] as DynProperty;
				e.AppendChild(z.ToXml());
			}
			return e;
		}
		/// <summary>
		/// The getter wraps ToolBarProperties in a "toolBarMgr" element. The setter turns each
		/// child node back into a DynProperty and applies the whole list at once through
		/// ToolBarCallBack, so a saved element round-trips into a rebuilt layout.
		/// </summary>
		public XmlElement XmlToolBarSettings
		{
			get
			{
				XmlElement e = XmlSaverLoader.XMLCreator.CreateElement("toolBarMgr");
				AppendDynProperties(e, this.ToolBarProperties);
				return e;
			}
			set
			{
				ArrayList v = new ArrayList();
				for (int i = 0; i < value.ChildNodes.Count; i++)
				{
					v.Add(new DynProperty(value.ChildNodes[i]));
				}
				this.ToolBarCallBack(v);
			}
		}
		/// <summary>
		/// All entries are marked "hidden". The panel sizes come first, then, for each tagged
		/// CustomToolStrip in controlsToToggle, its visibility and location, the visibility of each
		/// of its items, and its docking panel. For a strip tagged "Orders" the keys are
		/// toolBar_Orders_Visibility, toolBar_Orders_tsX, toolBar_Orders_tsY and
		/// toolBar_Orders_DocStyle.
		/// </summary>
		public ArrayList ToolBarProperties
		{
			get
			{
				ArrayList v = new ArrayList();
				if (this.LeftStripPanel != null)
				{
					v.Add(new DynProperty("LeftPanel_Width", this.LeftStripPanel.Width, DynProperty.INTEGER, "hidden"));
				}
				if (this.RightStripPanel != null)
				{
					v.Add(new DynProperty("RightPanel_Width", this.RightStripPanel.Width, DynProperty.INTEGER, "hidden"));
				}
				if (this.TopStripPanel != null)
				{
					v.Add(new DynProperty("TopPanel_Height", this.TopStripPanel.Height, DynProperty.INTEGER, "hidden"));
				}
				if (this.BottomStripPanel != null)
				{
					v.Add(new DynProperty("BottomPanel_Height", this.BottomStripPanel.Height, DynProperty.INTEGER, "hidden"));
				}
				
				for (int i = 0; i < this.controlsToToggle.Count; i++)
				{
					CustomToolStrip ts = this.controlsToToggle[i] as CustomToolStrip;
					// Strips without a Tag are skipped entirely, because the Tag text is what
					// names their keys.
					if (ts != null && ts.Tag!=null)
					{
						String toolBarName = ts.Tag.ToString();
						v.Add(new DynProperty("toolBar_" + toolBarName + "_Visibility", ts.Visible, DynProperty.BOOLEAN, "hidden"));
						v.Add(new DynProperty("toolBar_" + toolBarName + "_tsX", ts.Location.X, DynProperty.INTEGER, "hidden"));
						v.Add(new DynProperty("toolBar_" + toolBarName + "_tsY", ts.Location.Y, DynProperty.INTEGER, "hidden"));
						
						if (controlsToToggle[i]  is CustomToolStrip)
						{
							CustomToolStrip customToolStrip = controlsToToggle[i] as CustomToolStrip;
							// Item keys use only item.Name and not the strip's name, so items that
							// share a name on different strips write the same key. For an
							// AccessToolStripItem the stored flag is IsVisability rather than
							// Visible.
							foreach (ToolStripItem item in customToolStrip.Items)
							{
								v.Add(new DynProperty("toolBarItem_" + item.Name + "_Visibility",item is AccessToolStripItem ? ((AccessToolStripItem) item).IsVisability : item.Visible , DynProperty.BOOLEAN, "hidden"));
							}
						}
						
						// A strip found in no panel, such as one detached by SetToolBarVisible,
						// gets no DocStyle entry, and ToolBarCallBack reads that as "Top".
						if (this.TopStripPanel != null && this.TopStripPanel.Contains(ts))
						{
							v.Add(new DynProperty("toolBar_" + toolBarName + "_DocStyle", "Top", DynProperty.STRING, "hidden"));
						}
						else if (this.BottomStripPanel != null && this.BottomStripPanel.Contains(ts))
						{
							v.Add(new DynProperty("toolBar_" + toolBarName + "_DocStyle", "Bottom", DynProperty.STRING, "hidden"));
						}
						else if (this.LeftStripPanel != null && this.LeftStripPanel.Contains(ts))
						{
							v.Add(new DynProperty("toolBar_" + toolBarName + "_DocStyle", "Left", DynProperty.STRING, "hidden"));
						}
						else if (this.RightStripPanel != null && this.RightStripPanel.Contains(ts))
						{
							v.Add(new DynProperty("toolBar_" + toolBarName + "_DocStyle", "Right", DynProperty.STRING, "hidden"));
						}
					}
				}
				return v;
			}
		}
		
		/// <summary>
		/// Hiding detaches tb and records its current parent, possibly null, in workspaceCache.
		/// Showing reattaches it to that recorded parent, falling back to TopStripPanel when none
		/// was recorded or the cache has since been cleared.
		/// </summary>
		private void SetToolBarVisible(CustomToolStrip tb, bool v)
		{
			if (!v)
			{
				this.workspaceCache[tb] = tb.Parent;
				if (tb.Parent != null)
				{
					tb.Parent.Controls.Remove(tb);
				}
				tb.Visible = false;
			}
			else
			{
				Control parent = this.workspaceCache[tb] as Control;
				if (parent == null)
					parent = this.TopStripPanel;
				parent.Controls.Add(tb);
				tb.Visible = true;
			}
		}
		/// <summary>
		/// The menu item's Tag holds the strip it toggles. After the toggle, the check mark mirrors
		/// the new state, and the active workspace, if there is one, receives a fresh
		/// ToolBarProperties snapshot so the change is stored with it.
		/// </summary>
		private void OnToolBarItemClick(Object sender, EventArgs e)
		{
			CustomToolStripMenuItem menuitem = (CustomToolStripMenuItem)sender;
			CustomToolStrip cs = (CustomToolStrip)menuitem.Tag;
			SetToolBarVisible(cs, !cs.Visible);
			menuitem.Checked = cs.Visible;
			if (this.ActiveWorkSpace != null)
				this.ActiveWorkSpace.ToolBarSettings = this.ToolBarProperties;
		}
		
		/// <summary>
		/// Layout is suspended on the form and on all four panels, and each panel is emptied first.
		/// Strips are then sorted into per-panel lists, panel sizes are restored, visible strips
		/// are added and hidden ones are recorded in workspaceCache, and layout resumes at the end.
		/// Missing or wrongly typed values fall back to visible, "Top" and position 0,0.
		/// </summary>
		public void ToolBarCallBack(ArrayList v)
		{
			this.SuspendLayout();
			if (TopStripPanel != null)
			{
				TopStripPanel.SuspendLayout();
				TopStripPanel.Controls.Clear();
			}
			if (BottomStripPanel != null)
			{
				BottomStripPanel.SuspendLayout();
				BottomStripPanel.Controls.Clear();
			}
			if (LeftStripPanel != null)
			{
				LeftStripPanel.SuspendLayout();
				LeftStripPanel.Controls.Clear();
			}
			if (RightStripPanel != null)
			{
				RightStripPanel.SuspendLayout();
				RightStripPanel.Controls.Clear();
			}
			
			List<CustomToolStrip> topStrips = new List<CustomToolStrip>();
			List<CustomToolStrip> bottomStrips = new List<CustomToolStrip>();
			List<CustomToolStrip> leftStrips = new List<CustomToolStrip>();
			List<CustomToolStrip> rightStrips = new List<CustomToolStrip>();	
			
			List<string> hiddenItems = new List<string>();
			
			foreach (object obj in v)
			{
				if (obj is DynProperty)
				{
				  // The key is split on '_' and the middle parts are rejoined, so item names
				  // containing underscores survive: "toolBarItem_buy_button_Visibility" gives the
				  // name "buy_button". Only keys whose first part is toolBarItem are read, and
				  // their Value is cast to bool.
				  string [] s1=((DynProperty) obj).Name.Split('_');
				  if (s1[0] == "toolBarItem" && ! (bool) ((DynProperty) obj).Value)
				  {
				  	string name = s1[1];
 				  	for (int i = 2; i < s1.Length-1; i++ )
 				  	{
 				  		name += "_" + s1[i];
 				  	}
				  	hiddenItems.Add(name);
				  }			  
				}
			}			
			
			// Every item is first reset to visible, then hidden again if it is an
			// AccessToolStripItem without IsAccess, or if its non-empty name is in hiddenItems.
			// Items with no entry in v therefore end up shown.
			for (int i = 0; i < controlsToToggle.Count; i++)
			{
				if (controlsToToggle[i]  is CustomToolStrip)
				{
					CustomToolStrip customToolStrip = controlsToToggle[i] as CustomToolStrip;
					foreach (ToolStripItem item in customToolStrip.Items)
					{
						if (item is AccessToolStripItem)
						{
							((AccessToolStripItem) item).IsVisability = true;
						}
						else
						{
							item.Visible = true;
						}

						if (item is AccessToolStripItem && !((AccessToolStripItem) item).IsAccess)
						{
							((AccessToolStripItem) item).IsVisability = false;
						}
						
						if (item is AccessToolStripItem && hiddenItems.Contains(item.Name) && item.Name!=null && item.Name!="")
						{
							((AccessToolStripItem) item).IsVisability = false;
						}
						else if (hiddenItems.Contains(item.Name) && item.Name!=null && item.Name!="")
						{
							item.Visible = false;
						}
					}
				}
				CustomToolStrip ts = this.controlsToToggle[i] as CustomToolStrip;
				
				// Strips without a Tag are neither positioned nor re-added, so they stay out of
				// every panel after the Controls.Clear calls above.
				if (ts != null && ts.Tag!=null)
				{				
					String toolBarName = ts.Tag.ToString();
					try
					{
						object d = DynProperty.getPropValue(v, "toolBar_" + toolBarName + "_Visibility");
					    // A missing or non-bool value leaves the strip visible.
					    ts.Visible = d != null && d is bool ? (bool)d : true;
					}
					catch (Exception ex)
					{
						ts.Visible = true;
						Utils.log("ToolbarContainer::callBack -> toolBar_{0}_Visibility failed with message {1}", toolBarName, ex.Message);
					}
				
					String targetPanel = "Top"; 
					try
					{
						// A non-string value makes the cast throw; the catch logs it and
						// targetPanel stays "Top".
						Object c = (String) DynProperty.getPropValue(v, "toolBar_" + toolBarName + "_DocStyle");
					    targetPanel = c != null && c is string ? (String)c : "Top";
					}
					catch (Exception ex)
					{
						Utils.log("ToolbarContainer::callBack -> toolBar_{0}_DocStyle failed with message {1}", toolBarName, ex.Message);
					}

					int posX = 0;
					int posY = 0;					
					try
					{
						Object op = DynProperty.getPropValue(v, "toolBar_" + toolBarName + "_tsX");
						posX = op != null && op is int ? (int)op : 0;
					}
					catch (Exception ex)
					{
						Utils.log("ToolbarContainer::callBack -> toolBar_{0}_tsX failed with message {1}", toolBarName, ex.Message);
					}
					
					try
					{
						Object op = DynProperty.getPropValue(v, "toolBar_" + toolBarName + "_tsY");
						posY = op != null && op is int ? (int)op : 0;
					}
					catch (Exception ex)
					{
						Utils.log("ToolbarContainer::callBack -> toolBar_{0}_tsY failed with message {1}", toolBarName, ex.Message);
					}
					
					ts.Location = new Point(posX,posY);

					// Any DocStyle text other than Bottom, Left or Right lands in the top list.
					switch (targetPanel)
					{
						case "Bottom":
							bottomStrips.Add(ts);
							break;
						
						case "Left":
							leftStrips.Add(ts);
							break;

						case "Right":
							rightStrips.Add(ts);
							break;

						case "Top":
						default:
							topStrips.Add(ts);
							break;
					}
				}
			}
			
			// sorting
			HorToolsripComparer horComparer = new HorToolsripComparer();
			// Top and bottom lists are ordered with HorToolsripComparer, and left and right lists
			// with VertToolStripComparer, so each panel receives its strips in comparer order
			// rather than in controlsToToggle order.
			topStrips.Sort(horComparer);
			bottomStrips.Sort(horComparer);
			
			VertToolStripComparer vertComparer = new VertToolStripComparer();
			leftStrips.Sort(vertComparer);
			rightStrips.Sort(vertComparer);
			
			// The cache is emptied here and refilled below only for strips restored as hidden, so
			// any parent recorded before this call is forgotten.
			this.workspaceCache.Clear();
			try
			{
				// Each panel size is applied only when its key holds an int. A failure is logged,
				// and the remaining sizes are still tried.
				if (LeftStripPanel != null)
				{
					object d = DynProperty.getPropValue(v, "LeftPanel_Width");
					if (d!=null && d is int) LeftStripPanel.Width = (int) d;
				}
			}		
			catch (Exception ex)
			{
				Utils.log("ToolbarContainer::callBack -> FToolStripContailer.LeftStripPanel.Width failed with message {0}", ex.Message);
			}
			
			try
			{
				if (RightStripPanel != null)
				{
					Object d = DynProperty.getPropValue(v, "RightPanel_Width");
					if (d!=null && d is int) RightStripPanel.Width = (int) d;
				}
			}		
			catch (Exception ex)
			{
				Utils.log("ToolbarContainer::callBack -> FToolStripContailer.RightStripPanel.Width failed with message {0}", ex.Message);
			}
			
			try
			{
				if (TopStripPanel != null)
				{
					Object d = DynProperty.getPropValue(v, "TopPanel_Height");
					if (d!=null && d is int) TopStripPanel.Height = (int) d;
				}
			}
			catch (Exception ex)
			{
				Utils.log("ToolbarContainer::callBack -> FToolStripContailer.TopPanel_Height.Width failed with message {0}", ex.Message);
			}
			
			try
			{
				if (BottomStripPanel != null)
				{
					Object d = DynProperty.getPropValue(v, "BottomPanel_Height");
					if (d!=null && d is int) BottomStripPanel.Height = (int) d;
				}
			}
			catch (Exception ex)
			{
				Utils.log("ToolbarContainer::callBack -> FToolStripContailer.BottomPanel_Height.Width failed with message {0}", ex.Message);
			}
			

			
			// do layout
			if (TopStripPanel != null)
			{
				// Visible strips are placed in their panel. Hidden ones stay detached, and their
				// target panel is stored in workspaceCache so SetToolBarVisible puts them back
				// where the settings placed them. When a target panel is null, its strips are
				// neither added nor cached.
				for (int i = 0; i < topStrips.Count; i++)
				{
					if (topStrips[i].Visible)
					{
						TopStripPanel.Controls.Add(topStrips[i]);
					}
					else
					{
						this.workspaceCache[topStrips[i]] = TopStripPanel;
					}
				}
			}

			if (BottomStripPanel != null)
			{
				for (int i = 0; i < bottomStrips.Count; i++)
				{
					if (bottomStrips[i].Visible)
					{
						BottomStripPanel.Controls.Add(bottomStrips[i]); 
					}
					else
					{
						this.workspaceCache[bottomStrips[i]] = BottomStripPanel;
					}
				}
			}

			if (LeftStripPanel != null)
			{
				for (int i = 0; i < leftStrips.Count; i++)
				{
					if (leftStrips[i].Visible)
					{
						LeftStripPanel.Controls.Add(leftStrips[i]);
					}
					else
					{
						this.workspaceCache[leftStrips[i]] = LeftStripPanel;
					}
				}
			}

			if (RightStripPanel != null)
			{
				for (int i = 0; i < rightStrips.Count; i++)
				{
					if (rightStrips[i].Visible)
					{
						RightStripPanel.Controls.Add(rightStrips[i]);
					}
					else
					{
						this.workspaceCache[rightStrips[i]] = RightStripPanel;
					}
				}
			}

			// ResumeLayout(false) followed by PerformLayout runs a single layout pass per panel
			// once all strips are in place.
			if (TopStripPanel != null)
			{
				TopStripPanel.ResumeLayout(false);
				TopStripPanel.PerformLayout();
			}
			if (BottomStripPanel != null)
			{
				BottomStripPanel.ResumeLayout(false);
				BottomStripPanel.PerformLayout();
			}
			if (LeftStripPanel != null)
			{
				LeftStripPanel.ResumeLayout(false);
				LeftStripPanel.PerformLayout();
			}
			
			if (RightStripPanel != null)
			{
				RightStripPanel.ResumeLayout(false);
				RightStripPanel.PerformLayout();
			}
			
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// RightStripPanel returns BottomToolStripPanel and BottomStripPanel returns
		/// WorkspaceToolStripPanel. The Left, Right, Top and Bottom names in saved keys follow
		/// these properties, not the field names.
		/// </summary>
		public ToolStripPanel TopStripPanel
		{
			get { return this.TopToolStripPanel; }
		}

		public ToolStripPanel BottomStripPanel
		{
			get { return this.WorkspaceToolStripPanel; }
		}

		public ToolStripPanel LeftStripPanel
		{
			get { return this.LeftToolStripPanel; }
		}

		public ToolStripPanel RightStripPanel
		{
			get { return this.BottomToolStripPanel; }
		}
		
		/// <summary>
		/// Reads and writes isSizeSaved.
		/// </summary>
		public bool Connected
		{
			get { return isSizeSaved; }
			set { isSizeSaved = value; }
		}
		
		public bool StatusBarVisible
		{
			get { return statusBar.Visible; }
			set { statusBar.Visible = value; }
		}
		private delegate void ExceptionCallback(Exception ex);
		/// <summary>
		/// Saves the offline data of app first; a null app skips this, and errors are only logged,
		/// so the launch still proceeds. It then starts builder.exe from the running executable's
		/// directory, with that directory as the working directory and parameters as the command
		/// line. If the file is absent, a message box is shown instead.
		/// </summary>
		internal static void LaunchBuilder(BaseApplication app, string parameters)
		{
			if (app != null)
			{
				try
				{
					app.SaveOfflineData(); 
				}
				catch (Exception ex)
				{
					Utils.log("Error {0} during saving the datacaches", ex.Message);
				}
				
			}
			
			string dir = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
			string filename = System.IO.Path.Combine(dir, "builder.exe");
			if (File.Exists(filename))
			{
				System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo(filename);
				info.WorkingDirectory = dir;
				info.Arguments = parameters;
				System.Diagnostics.Process.Start(info);
			} else
			{
				System.Windows.Forms.MessageBox.Show(Const.getBuilderName()+Resources.getResource("PTL Builder cannot be found"),Const.getAppName());
			}
		}

		/// <summary>
		/// Uses the login of the first account from getSortedAccounts. Any failure, such as an
		/// empty account list, leaves an empty string, which is still passed to Const.getDepositUrl
		/// and opened.
		/// </summary>
		private void OnDepositClick(Object sender, EventArgs e)
		{
			String address = "";
			try
			{
				address = ((DataCacheBusinessObject)App.MultiDataCache.getSortedAccounts()[0]).DataCache.Login;
			} catch
			{
			}
			BrowserPanel.ProcessLink(Const.getDepositUrl(address));
		}
		
		

		/// <summary>
		/// Toggles the active workspace's lock; does nothing when there is no active workspace.
		/// </summary>
		private void OnLockToggleClick(object sender, EventArgs e)
		{
			if (ActiveWorkSpace != null)
				ActiveWorkSpace.Locked = !ActiveWorkSpace.Locked;
		}

		/// <summary>
		/// The lock state is kept in isLocationSaved and copied into AutoSizePanels. While locked,
		/// the window, screen and style menus and the toolbar and status-bar menu entries are
		/// hidden. toolBar_Panels and toolBar_Windows are detached through SetToolBarVisible, which
		/// remembers their panels for unlocking, and the tab control is repainted.
		/// </summary>
		public bool Locked
		{
			get { return isLocationSaved; }
			set
			{
				isLocationSaved = value;
				AutoSizePanels = isLocationSaved;
				this.menuWindows.Visible = !isLocationSaved;
				this.menuScreens.Visible = !isLocationSaved;
				this.menuStyles.Visible = !isLocationSaved;
				menuView_toolBar.Visible = !isLocationSaved;
				mainView_statusbar.Visible = !isLocationSaved;
				this.SetToolBarVisible(toolBar_Panels, !isLocationSaved);
				this.SetToolBarVisible(toolBar_Windows, !isLocationSaved);

				this.tabControl1.Invalidate();
			}
		}
		
		/// <summary>
		/// Command 0 toggles the active workspace's lock and command 1 closes it; other values, or
		/// a missing workspace, do nothing.
		/// </summary>
		private void RunWorkSpaceCommand(int command)
		{
			switch (command)
			{
				case 0:
					if (ActiveWorkSpace != null)
						ActiveWorkSpace.Locked = !ActiveWorkSpace.Locked;
					break;

				case 1:
					if (ActiveWorkSpace != null)
						CloseWorkSpace(ActiveWorkSpace);
					break;
			}
		}
		
		private void ReservedHook()
		{
		}

		/// <summary>
		/// Backed by isLoading; the Locked setter writes it.
		/// </summary>
		public bool AutoSizePanels
		{
			get { return isLoading; }
			set { isLoading = value; }
		}

		/// <summary>
		/// Subtracts the heights of the visible tab control, top strip panel and status bar, plus
		/// 32 more pixels, from the client height. For example, 800 - 30 - 50 - 22 - 32 = 666; a
		/// small window can give a negative result.
		/// </summary>
		public int ClientHeight
		{
			get
			{
				return this.ClientRectangle.Height - (tabControl1.Visible ? tabControl1.Height : 0) - (TopToolStripPanel.Visible ? TopToolStripPanel.Height : 0) - (statusBar.Visible ? statusBar.Height : 0) - 32;
			}
		}

		/// <summary>
		/// A CustomToolStrip is switched as a whole. Other strips have each item switched, and the
		/// strip itself is only turned on when enabling, so disabling leaves the strip enabled with
		/// its items disabled.
		/// </summary>
		protected void setToolBarEnability(ToolStrip toolStrip, bool enable)
		{
			if (toolStrip is CustomToolStrip)
			{
				((CustomToolStrip) toolStrip).Enabled = enable;
			} else
			{
				for (int i = 0; i < toolStrip.Items.Count; i++)
				{
					toolStrip.Items[i].Enabled = enable;
				}
				if (enable) toolStrip.Enabled = true;
			}
		}

		/// <summary>
		/// The Tag of GroupsToolBarButton1 holds the chosen menu index as an int, set in
		/// InitColorMenu, and it is applied to all panels of the active workspace. A non-empty
		/// account selection is then re-applied through OnAccountsSelectionChanged.
		/// </summary>
		private void OnLinkToAllClick(object sender, EventArgs e)
		{
			if (ActiveWorkSpace != null)
			{
				ActiveWorkSpace.ApplyLinkToAllPanels((int) GroupsToolBarButton1.Tag);
			}
			if (accountGroupLookup.SelectedItems != "")
			{
				OnAccountsSelectionChanged(null);
			}
		}

		/// <summary>
		/// Passes the login of the current data cache to the trade panel; does nothing when no
		/// trade panel instance exists.
		/// </summary>
		private void OnUserPriceClick(object sender, EventArgs e)
		{
			if (TradePanel.TradePanelInstance != null)
			{
				TradePanel.TradePanelInstance.UserPriceAction(App.MultiDataCache.DCache.Login);
			}
		}

		private void OnManualPricesClick(object sender, EventArgs e)
		{
			if (TradePanel.TradePanelInstance != null)
			{
				TradePanel.TradePanelInstance.ManualPricesAction(getLookupSymbol());
			}
		}

		private void OnPlaceholderClick(object sender, EventArgs e)
		{
		}
		
		public void WhitePanel(bool state)
		{
		}

		/// <summary>
		/// Returns isUpdating, which PreFilterMessage keeps current.
		/// </summary>
		public bool LMouseButtonPressed
		{
			get { return isUpdating; }
		}

		public bool RMouseButtonPressed
		{
			get { return isInitialized; }
		}

		/// <summary>
		/// Messages 161 and 513 are the Windows left-button-down messages for the non-client and
		/// client areas, and they set isUpdating; 514 is left-button-up and clears it. Returning
		/// false lets every message continue to its target.
		/// </summary>
		public bool PreFilterMessage(ref Message m)
		{
			if (m.Msg == 161 || m.Msg == 513)
			{
				isUpdating = true;
			} else if (m.Msg == 514)
			{
				isUpdating = false;
			}
			return false;
		}

		private void OnBugsReportClick(object sender, EventArgs e)
		{
			BugsReportScreen.ShowScreen();
		}
		
		/// <summary>
		/// In-place editor for a workspace tab's title. The constructor makes itself the tab's
		/// Control, covers the title rectangle and starts with the current title text.
		/// </summary>
		private class TabPageWindow : TextBox
		{
			private Crownwood.DotNetMagic.Controls.TabPage tp;
			private Crownwood.DotNetMagic.Controls.TabControl tabControl;

			public TabPageWindow(Crownwood.DotNetMagic.Controls.TabPage tb, Crownwood.DotNetMagic.Controls.TabControl tabControl)
			{
				this.tp = tb;
				this.tabControl = tabControl;
				this.tp.Control = this;
				this.Text = tb.Title;
				this.SetBounds(tb.TitleRec.Left, tb.TitleRec.Top, tb.TitleRec.Width, tb.Height);
				this.BorderStyle = BorderStyle.None;
				this.Focus();
			}

			/// <summary>
			/// Return with non-blank trimmed text renames both the tab and its WorkSpace (held in
			/// the tab's Tag), unless another tab already uses that title. In that case a warning
			/// is shown and editing continues with the trimmed text. Setting tp.Control to null
			/// removes the editor; blank text leaves it open, and Escape removes it without
			/// renaming. The key is always passed on to the base handler.
			/// </summary>
			protected override void OnKeyDown(KeyEventArgs e)
			{
				if (e.KeyCode == Keys.Return)
				{
					string nm = this.Text.Trim();
					if (nm != "")
					{
						foreach (Crownwood.DotNetMagic.Controls.TabPage tpp in this.tabControl.TabPages)
						{
							if ((object)tpp != (object)this.tp && tpp.Title == nm)
							{
								MessageBox.Show(Resources.getResource("А workspace named  " + nm + " already exist! ", "Warning"));
								this.Text = nm;
								this.Focus();
								return;
							}
						}
						this.tp.Title = nm;
						((WorkSpace) this.tp.Tag).Name = nm;
						this.tp.Control = null;
					}
				} else if (e.KeyCode == Keys.Escape)
				{
					this.tp.Control = null;
				}
				base.OnKeyDown(e);
			}
		}
	}
}
