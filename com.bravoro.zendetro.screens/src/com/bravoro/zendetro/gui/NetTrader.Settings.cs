/*
 * Applies a list of named settings to the main trading window and to static settings holders,
 * reads and writes those settings as XML "property" elements, arranges docked panels in MDI
 * layouts, and handles closing. The xmlProperties setter parses child "property" nodes into
 * DynProperty objects, keeps them in cachedProperties and hands them to callBack, while the getter
 * serializes this.Properties instead. callBack writes each named value over its current setting,
 * keeping the current value as the default when a name is absent. The closing handler asks about
 * live orders, open positions and saving workspaces, then saves settings, disconnects and disposes
 * the application.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Common;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.controls;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;
using VELBERELRemoteClientSide;
using static com.bravoro.zendetro.util.XmlSaverLoader;
using Crownwood.DotNetMagic.Forms;
using System.Drawing;


namespace com.bravoro.zendetro.gui
{
	public partial class NetTrader : DotNetMagicForm, ICaller, IDataStreamHolder, IMessageFilter
	{
		#region Methods
		/// <summary>
		/// Each getPropValue call with a third argument passes the current value as the default, so
		/// an absent name leaves that setting as it is. The unboxing cast then needs the stored
		/// value to have exactly that type: an int unboxed as bool throws InvalidCastException.
		/// Settings are grouped into separate try blocks, so a failure skips only the rest of its
		/// own group and the later groups still run.
		/// </summary>
		public virtual void callBack(ArrayList properties)
		{
			try
			{
				try
				{
					// A failed cast anywhere in this group skips every later line in it, including
					// the locale and the style. Example: if "general.showConfirms" held a string,
					// everything from that line through the style parse is skipped and one error
					// is logged.
					App.Settings.LoadDefaults = (bool)DynProperty.getPropValue(properties, "layout.useDefaultLayout", App.Settings.LoadDefaults);
					App.Settings.ShowReports = (bool)DynProperty.getPropValue(properties, "general.showAlertBox", App.Settings.ShowReports);
					Utils.showConfirms = (bool)DynProperty.getPropValue(properties, "general.showConfirms", Utils.showConfirms);
					App.Settings.ShowLots = (bool)DynProperty.getPropValue(properties, "general.showLotsFX", App.Settings.ShowLots);
					Utils.defaultSymbol = (string)DynProperty.getPropValue(properties, "general.defaultSymbol", Utils.defaultSymbol);
					try
					{
						// If reading or resolving this path throws, the offline directory falls
						// back to the application data folder plus "\\offline\\".
						string offlineDir = (string)DynProperty.getPropValue(properties, "general.offlineDirectory", Utils.DefaultAppOfflineDir);
						offlineDir = Utils.GetPathParameter(offlineDir);
						App.OfflineDataDir = offlineDir;
					}
					catch (Exception)
					{
						App.OfflineDataDir = Utils.GetAppDataDir() + "\\offline\\";
					}
					Utils.sltpOffsetMode = (bool)DynProperty.getPropValue(properties, "sltpOffsetMode", Utils.sltpOffsetMode);
					App.Settings.ShowLocalTime = (bool)DynProperty.getPropValue(properties, "general.showLocalTime", App.Settings.ShowLocalTime);
					App.Settings.favoriteSymbols = (string)DynProperty.getPropValue(properties, "general.favoriteSymbols", App.Settings.favoriteSymbols);
					App.Settings.favoriteUsers = (string)DynProperty.getPropValue(properties, "general.favoriteUsers", App.Settings.favoriteUsers);
					App.Settings.favoriteScripts = (string)DynProperty.getPropValue(properties, "general.favoriteScripts", App.Settings.favoriteScripts);
					Utils.expertMode = (bool)DynProperty.getPropValue(properties, "general.expertMode", Utils.expertMode);
					Utils.showLevelsAsBalance = (bool)DynProperty.getPropValue(properties, "general.showLevelsAsBalance", Utils.showLevelsAsBalance);
					Utils.useBindOE = (bool)DynProperty.getPropValue(properties, "layout.bindOE", Utils.useBindOE);
					Utils.useBindDetails = (bool)DynProperty.getPropValue(properties, "layout.useBindDetails", Utils.useBindDetails);
					Utils.useLinking = (bool)DynProperty.getPropValue(properties, "layout.linking", Utils.useLinking);
					Utils.OpenBothOptions = (bool)DynProperty.getPropValue(properties, "layout.openBothOptions", Utils.OpenBothOptions);
					Utils.ShowNewsContent = (bool)DynProperty.getPropValue(properties, "layout.showNewsContent", Utils.ShowNewsContent);

					Utils.loadType = (string)DynProperty.getPropValue(properties, "layout.loadType", Utils.loadType);
					Utils.specificWorkspace = (string)DynProperty.getPropValue(properties, "layout.specificWorkspace", Utils.specificWorkspace);
					Utils.autoSaveWorkspace = (bool)DynProperty.getPropValue(properties, "layout.autoSaveWorkspace", Utils.autoSaveWorkspace);
					Utils.defaultWrkDirecctory = (string)DynProperty.getPropValue(properties, "layout.defaultWrkDirecctory", Utils.defaultWrkDirecctory);
					Utils.newPanelState = (string)DynProperty.getPropValue(properties, "layout.newPanelState", Utils.newPanelState);

					Utils.confirmOrderCreate = (bool)DynProperty.getPropValue(properties, "oe.confirmOrderCreate", Utils.confirmOrderCreate);
					Utils.confirmOrderCancel = (bool)DynProperty.getPropValue(properties, "oe.confirmOrderCancel", Utils.confirmOrderCancel);
					Utils.confirmOrderChange = (bool)DynProperty.getPropValue(properties, "oe.confirmOrderChange", Utils.confirmOrderChange);
					Utils.confirmClosePosition = (bool)DynProperty.getPropValue(properties, "oe.confirmClosePosition", Utils.confirmClosePosition);
					Utils.defAccount = (string)DynProperty.getPropValue(properties, "routing.account", Utils.defAccount);
					Utils.defOrderType = (string)DynProperty.getPropValue(properties, "routing.orderType", Utils.defOrderType);
					Utils.defExpiration = (string)DynProperty.getPropValue(properties, "routing.expiration", Utils.defExpiration);
					Utils.defPlacementRoute = (string)DynProperty.getPropValue(properties, "routing.placement", Utils.defPlacementRoute);
					Utils.defClosingRoute = (string)DynProperty.getPropValue(properties, "routing.closing", Utils.defClosingRoute);
					Utils.warnOrdersOnExit = (bool)DynProperty.getPropValue(properties, "oe.warnOrdersOnExit", Utils.warnOrdersOnExit);
					Utils.warnPositionsOnExit = (bool)DynProperty.getPropValue(properties, "oe.warnPositionsOnExit", Utils.warnPositionsOnExit);
					Utils.showFullMarginInOE = (bool)DynProperty.getPropValue(properties, "oe.showFullMarginInOE", Utils.showFullMarginInOE);

					// These keys use no dotted prefix and must match the stored names exactly.
					Utils.soundon = (bool)DynProperty.getPropValue(properties, "Enable Sounds", Utils.soundon);
					Utils.playNewSoundFileName = (string)DynProperty.getPropValue(properties, "newsound", Utils.playNewSoundFileName);
					Utils.playAlertSoundFileName = (string)DynProperty.getPropValue(properties, "alertsound", Utils.playAlertSoundFileName);
					Utils.playRequestSoundFileName = (string)DynProperty.getPropValue(properties, "requestsound", Utils.playRequestSoundFileName);
					Utils.playNewStatusSoundFileName = (string)DynProperty.getPropValue(properties, "newStatussound", Utils.playNewStatusSoundFileName);
					Utils.playDisconnectSoundFileName = (string)DynProperty.getPropValue(properties, "disconnectsound", Utils.playDisconnectSoundFileName);
					Utils.playNewMessageSoundFileName = (string)DynProperty.getPropValue(properties, "newmessagesound", Utils.playNewMessageSoundFileName);

					// The port and the send timeout are unboxed as int, so a value stored under
					// another numeric type throws here and skips the remaining mail and locale
					// settings.
					Mailer.SmtpServer = (string)DynProperty.getPropValue(properties, "smtpserver", Mailer.SmtpServer);
					Mailer.Port = (int)DynProperty.getPropValue(properties, "smtpport", Mailer.Port);
					Mailer.From = (string)DynProperty.getPropValue(properties, "smtpmailfrom", Mailer.From);
					Mailer.UseAutentication = (bool)DynProperty.getPropValue(properties, "smtpauthenticate", Mailer.UseAutentication);
					Mailer.Login = (string)DynProperty.getPropValue(properties, "smtplogin", Mailer.Login);
					Mailer.Password = (string)DynProperty.getPropValue(properties, "smtpassword", Mailer.Password);
					Mailer.UseSSL = (bool)DynProperty.getPropValue(properties, "smtpusessl", Mailer.UseSSL);
					Mailer.TimeOut = (int)DynProperty.getPropValue(properties, "smtpsendtimeout", Mailer.TimeOut);

					// The current locale is the default, so a missing "Language" entry re-applies
					// the current locale and refreshes RightToLeft.
					setLocale((string)DynProperty.getPropValue(properties, "Language", Resources.locale));

					Utils.Serial = (string)DynProperty.getPropValue(properties, "general.serial", Utils.Serial);
					App.Settings.AutoReconnect = (bool)DynProperty.getPropValue(properties, "general.automaticReconnection", App.Settings.AutoReconnect);

					// There is no default here, and only a non-null name is parsed. Enum.Parse
					// throws for a name that is not a VisualStyle member, and the catch below logs
					// it.
					string styleName = (string)DynProperty.getPropValue(properties, "style");
					if (styleName != null)
						this.Style = (VisualStyle)Enum.Parse(typeof(VisualStyle), styleName);
				}
				catch (Exception ex)
				{
					Utils.log("Error during loading properties Net Trader.callBack:" + ex.Message);
				}
				try
				{
					// None of these reads has a default. If windowState or any of x, y, w, h is
					// absent or mistyped, the catch maximizes the window. The state is set before
					// the bounds.
					this.WindowState = (FormWindowState)DynProperty.getPropValue(properties, "windowState");

					int X = (int)DynProperty.getPropValue(properties, "x");
					int Y = (int)DynProperty.getPropValue(properties, "y");
					int W = (int)DynProperty.getPropValue(properties, "w");
					int H = (int)DynProperty.getPropValue(properties, "h");
					this.Location = new System.Drawing.Point(X, Y);
					this.Width = W;
					this.Height = H;
					// The loaded bounds are also copied into the saved* fields, so those fields
					// and the form start out equal.
					savedWidth = W;
					savedHeight = H;
					savedLeft = X;
					savedLocationY = Y;
				}
				catch (Exception)
				{
					this.WindowState = FormWindowState.Maximized;
				}
				try
				{
					// saveloadOffline has no default, so a missing entry throws and also skips the
					// account-group settings on the next line, because both share one try.
					Utils.saveloadOffline = (bool)DynProperty.getPropValue(properties, "saveloadOffline");
					App.MultiDataCache.AccountsGroupManager.SetSettings((string)DynProperty.getPropValue(properties, "general.accountgroups", App.MultiDataCache.AccountsGroupManager.GetSettings()));
				}
				catch (Exception)
				{
				}
				try
				{
					App.MultiDataCache.MutliInstrumentSettings = (string)DynProperty.getPropValue(properties, "general.multiSymbols", App.MultiDataCache.MutliInstrumentSettings);
				}
				catch
				{
				}
				int index;
				DynProperty soundProperty;
				string reportName;
				try
				{
					// Every property name, with its spread prefix removed, is checked against the
					// existing keys of playReportSoundFileNames. Only keys already present get a
					// new file name; none are added. The first exception ends the scan for all
					// remaining entries.
					for (index = 0; index < properties.Count; index++)
					{
						soundProperty = properties[index] as DynProperty;
						reportName = RemoveSpreadPrefix(soundProperty.Name);
						if (Utils.playReportSoundFileNames.ContainsKey(reportName))
							Utils.playReportSoundFileNames[reportName] = (string)soundProperty.Value;
					}
				}
				catch (Exception)
				{

				}
				// Keys are built as "instrType" + type name + suffix. For a type named "Forex" the
				// quantity key is "instrTypeForexQty". A failure inside one instrument skips that
				// instrument's remaining fields only.
				foreach (InstrumentTypeSettings instrument in App.MultiDataCache.InstrumentTypesSettingsCollection)
				{
					try
					{
						// The stored value is unboxed as double and then converted to decimal. The
						// decimal default is converted to double for the call.
						instrument.Qty = (decimal)(double)DynProperty.getPropValue(properties, "instrType" + instrument.Name + "Qty", (double)instrument.Qty);
						instrument.QtyInc = (decimal)(double)DynProperty.getPropValue(properties, "instrType" + instrument.Name + "QtyInc", (double)instrument.QtyInc);
						instrument.QtyShow = (double)DynProperty.getPropValue(properties, "instrType" + instrument.Name + "QtyShow", instrument.QtyShow);
						instrument.QtyWarn = (decimal)(double)DynProperty.getPropValue(properties, "instrType" + instrument.Name + "QtyWarn", (double)instrument.QtyWarn);

						// The increments are stored as int. A decimal default is truncated toward
						// zero when cast, so 2.7m passes in as 2 and comes back as 2m when the
						// name is absent.
						instrument.PriceIncKoef = (decimal)(int)DynProperty.getPropValue(properties, "instrType" + instrument.Name + "PriceInc", (int)instrument.PriceIncKoef);
						instrument.PriceIncCtrl = (decimal)(int)DynProperty.getPropValue(properties, "instrType" + instrument.Name + "PriceIncCtrl", (int)instrument.PriceIncCtrl);
						instrument.PriceIncAlt = (decimal)(int)DynProperty.getPropValue(properties, "instrType" + instrument.Name + "PriceIncAlt", (int)instrument.PriceIncAlt);

						instrument.TrailOffset = (int)DynProperty.getPropValue(properties, "instrType" + instrument.Name + "TrailOffset", instrument.TrailOffset);
						instrument.TTOUpperOffset = (int)DynProperty.getPropValue(properties, "instrType" + instrument.Name + "TTOUpperOffset", instrument.TTOUpperOffset);
						instrument.TTOLowerOffset = (int)DynProperty.getPropValue(properties, "instrType" + instrument.Name + "TTOLowerOffset", instrument.TTOLowerOffset);

						instrument.PriceVsSpeed = (int)DynProperty.getPropValue(properties, "instrType" + instrument.Name + "PriceVsSpeed", instrument.PriceVsSpeed);

                        // "useDefaultQty" is a single key without the per-type prefix, so every
                        // instrument type receives the same value.
                        DynProperty dp = DynProperty.getPropertyByName(properties, "useDefaultQty");
                        if (dp != null)
                            instrument.UseSpecifyQTYInc = (bool)dp.Value;
					}
					catch (Exception ex) { Utils.log("Error NetTrder.callBack " + ex.Message); }
				}

				// Hotkeys are rebuilt from scratch: the list is cleared, then every property typed
				// Hotkey is added. Appending "" turns a null value into an empty string. This loop
				// has no try of its own, so an exception here goes to the outer catch and skips
				// internationalize and Reinitialize.
				Utils.Hotkeys.Clear();
				foreach (DynProperty dynProperty in properties)
				{
					if (dynProperty.Type == DynPropertyType.Hotkey)
					{
						Utils.Hotkeys.Add(new Hotkey(dynProperty.Name, dynProperty.Value + ""));
					}
				}

				// Both run after the locale and the settings above are applied, so they see the
				// new values. The settings read after this point are not yet set when these run.
				internationalize();
				Reinitialize();
				try
				{
					App.Settings.AutofillInformer = (bool)DynProperty.getPropValue(properties, "autofillInstr", App.Settings.AutofillInformer);
					Utils.reloadCharts = (bool)DynProperty.getPropValue(properties, "reloadCharts", Utils.reloadCharts);
					Utils.showCommissionsOE = (bool)DynProperty.getPropValue(properties, "showCommissionsOE", Utils.showCommissionsOE);
					Utils.showLevel2OE = (bool)DynProperty.getPropValue(properties, "showLevel2OE", Utils.showLevel2OE);
					App.Settings.ReplaceLiveOrdersInOrderbook = (bool)DynProperty.getPropValue(properties, "replaceLiveOrdersInOrderbook", App.Settings.ReplaceLiveOrdersInOrderbook);
					App.Settings.UseExternalBrowser = (bool)DynProperty.getPropValue(properties, "useExternalBrowser", App.Settings.UseExternalBrowser);
				}
				catch (Exception) { }

				DynProperty prop;

				{
					try
					{
						// getPropertyByName yields null when the name is absent, and each field is
						// only overwritten when its entry exists. The template names are turned
						// into IDs before being stored as int.
						prop = DynProperty.getPropertyByName(properties, "defaultInternalOEScin");
						if (prop != null)
							App.Settings.DefaultInternalOEScin = (int)com.bravoro.zendetro.controls.panels.OETemplatesBasisPanel.StringToOrderEntryTemplateID((string)prop.Value);

						prop = DynProperty.getPropertyByName(properties, "defaultExternalOEScin");
						if (prop != null)
							App.Settings.DefaultExternalOEScin = (int)com.bravoro.zendetro.controls.panels.OETemplatesBasisPanel.StringToOrderEntryTemplateID((string)prop.Value);

						prop = DynProperty.getPropertyByName(properties, "defaultChartBars");
						if (prop != null)
							App.Settings.DefaultChartBars = (int)prop.Value;

						prop = DynProperty.getPropertyByName(properties, "defaultChartPeriod");
						if (prop != null)
							App.Settings.DefaultChartPeriod = (int)prop.Value;

						prop = DynProperty.getPropertyByName(properties, "defaultChartType");
						if (prop != null)
							App.Settings.DefaultChartType = (int)prop.Value;
					}
					catch (Exception)
					{
					}
					{
						try
						{
							// The informer cell instance receives the same property list, so it
							// can read its own entries.
							InformerCellBase informerCell = InformerCellBase.GetCellInstance(null);
							if (informerCell != null)
								informerCell.callBack(properties);
						}
						catch { }


						// An absent "MainActiveLink" resets lastSelectedIndex to -1 rather than
						// keeping the old index.
						prop = DynProperty.getPropertyByName(properties, "MainActiveLink");
						if (prop != null)
							this.lastSelectedIndex = (int)prop.Value;
						else
							this.lastSelectedIndex = -1;
						this.UpdateLotsVisible(App.Settings.ShowLots);
					}
				}
			}
			catch (Exception ex)
			{
				// Refresh below runs even when this catch fires, so the form repaints with
				// whatever was applied.
				Utils.log("Error NetTrder.callBack(main)" + ex.Message);
			}
			this.Refresh();
		}
		/// <summary>
		/// A null or empty name leaves the locale unchanged. Otherwise the new locale decides the
		/// window's RightToLeft through Resources.isRightToLeft.
		/// </summary>
		public void setLocale(string name)
		{
			if (string.IsNullOrEmpty(name)) return;
			Resources.locale = name;
			if (Resources.isRightToLeft())
				this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			else
				this.RightToLeft = System.Windows.Forms.RightToLeft.No;
		}
		/// <summary>
		/// Only the "Language" entry is read. If the lookup yields null or an empty string,
		/// setLocale returns without changing anything.
		/// </summary>
		public void callBackForLocalize(ArrayList properties)
		{
			this.setLocale((string)DynProperty.getPropValue(properties, "Language"));
		}

		/// <summary>
		/// Only child nodes named "property" are parsed. A node whose DynProperty construction
		/// throws is skipped silently, and the rest are still read. The result goes through the
		/// language-only path, not the full callBack.
		/// </summary>
		public void setLocale(XmlNode node)
		{
			if (node == null) return;
			ArrayList propertiesNode = new ArrayList();

			try
			{
				for (int i = 0; i < node.ChildNodes.Count; i++)
				{
					try
					{
						if (node.ChildNodes[i].Name == "property")
							propertiesNode.Add(new DynProperty(node.ChildNodes[i]));
					}
					catch
					{ }
				}
			}
			catch
			{ }

			this.callBackForLocalize(propertiesNode);
		}

		public virtual XmlNode xmlProperties
		{
			get
			{
				// The current Properties are snapshotted into cachedProperties. ImportNode with
				// deep set to true copies each property's XML, including its children, into the
				// XMLCreator document so it can be appended to root.
				XmlElement root = XmlSaverLoader.XMLCreator.CreateElement("properties");
				this.cachedProperties = this.Properties;

				for (int i = 0; i < this.cachedProperties.Count; i++)
				{
					root.AppendChild(XmlSaverLoader.XMLCreator.ImportNode((this.cachedProperties[i] as DynProperty).ToXml(), true));
				}
				return root;
			}
			set
			{
				// A new synchronized list replaces cachedProperties. Nodes that are not "property"
				// or that fail to parse are dropped before the whole list is applied through
				// callBack.
				this.cachedProperties = ArrayList.Synchronized(new ArrayList());
				try
				{
					for (int i = 0; i < value.ChildNodes.Count; i++)
					{
						try
						{
							if (value.ChildNodes[i].Name == "property")
								this.cachedProperties.Add(new DynProperty(value.ChildNodes[i]));
						}
						catch
						{ }
					}
				}
				catch
				{ }
				this.callBack(this.cachedProperties);
			}
		}
		#endregion

		#region Action Methods
		#region Layout
		/// <summary>
		/// Each non-floating panel is prepared, the MDI children are tiled, and then the same set
		/// of panels is restored. Floating panels are left out of both steps.
		/// </summary>
		public virtual void tileWinHor()
		{
			foreach (ApplicationPanelNew apNew in this.ActiveWorkSpace.Panels)
			{
				if (!apNew.floatState)
				{
					apNew.PrepareForLayout();
				}
			}
			this.LayoutMdi(MdiLayout.TileHorizontal);
			foreach (ApplicationPanelNew apNew in this.ActiveWorkSpace.Panels)
			{
				if (!apNew.floatState)
				{
					apNew.RestoreAfterLayout();
				}
			}
		}

		/// <summary>
		/// Same prepare, arrange and restore sequence as the horizontal tiling, arranged
		/// vertically.
		/// </summary>
		public virtual void tileWinVert()
		{
			foreach (ApplicationPanelNew apNew in this.ActiveWorkSpace.Panels)
			{
				if (!apNew.floatState)
				{
					apNew.PrepareForLayout();
				}
			}
			this.LayoutMdi(MdiLayout.TileVertical);
			foreach (ApplicationPanelNew apNew in this.ActiveWorkSpace.Panels)
			{
				if (!apNew.floatState)
				{
					apNew.RestoreAfterLayout();
				}
			}
		}

		/// <summary>
		/// Same prepare, arrange and restore sequence, with the MDI children cascaded.
		/// </summary>
		public virtual void cascadeWin()
		{
			foreach (ApplicationPanelNew apNew in this.ActiveWorkSpace.Panels)
			{
				if (!apNew.floatState)
				{
					apNew.PrepareForLayout();
				}
			}
			this.LayoutMdi(MdiLayout.Cascade);
			foreach (ApplicationPanelNew apNew in this.ActiveWorkSpace.Panels)
			{
				if (!apNew.floatState)
				{
					apNew.RestoreAfterLayout();
				}
			}
		}
		#endregion Layout
		#endregion Action Methods

		#region Another Methods

		/// <summary>
		/// Returns false here, so OnClosing does not veto closing unless a subclass overrides this.
		/// </summary>
		protected virtual bool CancelClosing { get { return false; } }

		/// <summary>
		/// e.Cancel is set before base.OnClosing raises the Closing event, so handlers such as
		/// MainFrame_Closing still see the value and can change it.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			e.Cancel = CancelClosing;
			base.OnClosing(e);
		}

		/// <summary>
		/// A warning is due only when its flag is on and its book is non-empty. Example: 3 live
		/// orders, 0 positions and warnOrdersOnExit on give the orders-only message. The flag goes
		/// to the dialog by ref, so the dialog can switch that warning off.
		/// </summary>
		protected virtual void MainFrame_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			bool warnOrders = false;
			bool warnPositions = false;
			if (Utils.warnOrdersOnExit && App.MultiDataCache.OrdersInBook.Count > 0)
				warnOrders = true;
			if (Utils.warnPositionsOnExit && App.MultiDataCache.OpenPositionComplexBook.Count > 0)
				warnPositions = true;
			if (warnOrders || warnPositions)
			{
				DialogResult dr;
				if (warnOrders && !warnPositions)
				{
					dr = AdvancedMessageBox.ShowMessage(Resources.getResource("You have outstanding live orders.") + Const.nl + Resources.getResource("Are you sure you would like to exit?"), Const.getAppName(), MessageBoxButtons.YesNo, ref Utils.warnOrdersOnExit);
				}
				else if (!warnOrders && warnPositions)
				{
					dr = AdvancedMessageBox.ShowMessage(Resources.getResource("You have open positions.") + Const.nl + Resources.getResource("Are you sure you would like to exit?"), Const.getAppName(), MessageBoxButtons.YesNo, ref Utils.warnPositionsOnExit);
				}
				else
				{
					// The combined message writes only warnOrdersOnExit through ref, so the next
					// line copies the result into warnPositionsOnExit to keep the two flags equal.
					dr = AdvancedMessageBox.ShowMessage(Resources.getResource("You have outstanding live orders and open positions.") + Const.nl + Resources.getResource("Are you sure you would like to exit?"), Const.getAppName(), MessageBoxButtons.YesNo, ref Utils.warnOrdersOnExit);
					Utils.warnPositionsOnExit = Utils.warnOrdersOnExit;
				}
				// Answering No cancels the close and restores the cursor before anything is saved
				// or disconnected.
				if (dr == DialogResult.No)
				{
					this.Cursor = Cursors.Default;
					e.Cancel = true;
					return;
				}
			}
			// With autosave on, all workspaces are saved without asking. Otherwise the question is
			// asked only when an active workspace exists: Cancel aborts closing, and No continues
			// without saving workspaces.
			if (Utils.autoSaveWorkspace)
			{
				this.Cursor = Cursors.WaitCursor;
				this.SaveAllWorkSpaces();
				this.Cursor = Cursors.Default;
			}
			else
			{
				WorkSpace wrk = this.ActiveWorkSpace;
				if (wrk != null)
				{
					DialogResult result = MessageBox.Show(
						Resources.getResource("Save all workspaces?"),
						Const.getAppName(), MessageBoxButtons.YesNoCancel,
						MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
					if (result == DialogResult.Cancel)
					{
						e.Cancel = true;
						return;
					}
					if (result == DialogResult.Yes)
					{
						this.Cursor = Cursors.WaitCursor;
						this.SaveAllWorkSpaces();
						this.Cursor = Cursors.Default;
					}
				}
			}
			// Settings are saved on every path that is not cancelled above, including when
			// workspaces were not saved.
			this.save(false);
			try
			{
				// Disconnect errors are ignored so that disposal below still runs.
				RemoteClient.Disconnect();
			}
			catch (Exception)
			{ }
            App.DisposeMultiApp();
		}

		#endregion
	}
}
