/*
 * Builds the main window's full list of editable settings as DynProperty entries, each holding a
 * key, the current value, an editor kind and a group, sometimes with a category and a list of
 * choices. Values are read at the time of the call from App.Settings, static fields on Utils and
 * Mailer, the multi data cache and the window's saved bounds. Permission checks through
 * MultiDataCache.isAllowed decide whether an entry is added at all, or whether its group is set to
 * "hidden". Entries with group "hidden" still travel in the list. The list ends with the
 * properties of a freshly created FX board cell and an optional linking entry. A small helper
 * strips a spread label from text.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.controls.panels;

#endregion

namespace com.bravoro.zendetro.gui
{
    public partial class NetTrader : Crownwood.DotNetMagic.Forms.DotNetMagicForm, ICaller, IDataStreamHolder, IMessageFilter
    {
        /// <summary>
        /// Settings list for the main window. The getter builds a new list on every read. The
        /// setter only stores the given list in cachedProperties, so that list lasts only until the
        /// next read replaces it.
        /// </summary>
        public virtual ArrayList Properties
        {
            get
            {
                // Starts from an empty list each time, so repeated reads never duplicate entries
                // and always reflect the current values.
                cachedProperties = new ArrayList();

                // The language entry uses the dedicated LANGUAGE editor kind with Resources.locale
                // as its value and is flagged Important.
                DynProperty dynProp = new DynProperty("Language",
                                                      Resources.locale, DynProperty.LANGUAGE, "General");
                dynProp.Important = true;
                cachedProperties.Add(dynProp);

                // Radio choice between two localized labels, offset first and absolute second,
                // built from the current Utils.sltpOffsetMode.
                cachedProperties.Add(new DynProperty("sltpOffsetMode", Utils.sltpOffsetMode, DynProperty.RADIO_BUTTON, "General", new object[] { Resources.getResource("sltpOffsetMode.Offset"), Resources.getResource("sltpOffsetMode.Absolute") }));

                // Boolean flags use the FormArgsBooleans editor kind cast to int. Group "General"
                // entries are shown, while group "hidden" entries carry stored state without being
                // presented in that group.
                cachedProperties.Add(new DynProperty("general.showAlertBox", this.App.Settings.ShowReports, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsBooleans), "General"));
                dynProp = new DynProperty("general.showLotsFX", this.App.Settings.ShowLots, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsBooleans), "General");
                dynProp.Important = true;
                cachedProperties.Add(dynProp);
                dynProp = new DynProperty("general.showLocalTime", this.App.Settings.ShowLocalTime, (int)DefaultableBasisPanel.DefaultFlags.FormArgsBooleans, "General");
                dynProp.Important = true;
                cachedProperties.Add(dynProp);
                // The confirm flag and serial string are kept in the list under the hidden group
                // alongside the visible ones.
                cachedProperties.Add(new DynProperty("general.showConfirms", Utils.showConfirms, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsBooleans), "hidden"));
                cachedProperties.Add(new DynProperty("general.serial", Utils.Serial, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsStrs), "hidden"));
                cachedProperties.Add(new DynProperty("general.automaticReconnection", this.App.Settings.AutoReconnect, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsBooleans), "General"));
                cachedProperties.Add(new DynProperty("general.favoriteSymbols", this.App.Settings.favoriteSymbols, (int)DefaultableBasisPanel.DefaultFlags.FormArgsStrs, "hidden"));
                cachedProperties.Add(new DynProperty("general.favoriteUsers", this.App.Settings.favoriteUsers, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsStrs), "hidden"));
                cachedProperties.Add(new DynProperty("general.favoriteScripts", this.App.Settings.favoriteScripts, (int)DefaultableBasisPanel.DefaultFlags.FormArgsStrs, "hidden"));
                // Account groups and multi-instrument settings are taken as the values the cache
                // returns at this moment.
                cachedProperties.Add(new DynProperty("general.accountgroups", this.App.MultiDataCache.AccountsGroupManager.GetSettings(), (int)(DefaultableBasisPanel.DefaultFlags.FormArgsStrs), "hidden"));
                cachedProperties.Add(new DynProperty("general.multiSymbols", this.App.MultiDataCache.MutliInstrumentSettings, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsStrs), "hidden"));
                dynProp = new DynProperty("general.defaultSymbol", Utils.defaultSymbol, (int)DefaultableBasisPanel.DefaultFlags.FormArgsStrs, "General");
                dynProp.Important = true;
                cachedProperties.Add(dynProp);
                cachedProperties.Add(new DynProperty("general.expertMode", Utils.expertMode, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsBooleans), "General"));
                cachedProperties.Add(new DynProperty("general.showLevelsAsBalance", Utils.showLevelsAsBalance, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsBooleans), "hidden"));
                // The stored offline directory is the value after Utils.SetPathParameter has
                // processed App.OfflineDataDir, not the raw path.
                string path = this.App.OfflineDataDir;
                path = Utils.SetPathParameter(path);
                cachedProperties.Add(new DynProperty("general.offlineDirectory", path, (int)DefaultableBasisPanel.DefaultFlags.FormArgsPath, "General"));
                // The authentication flag names the login and password entries in
                // AssignedProperty. SortIndex 1, 2 and 3 keep the flag, login and password in that
                // order within "Mail Server".
                dynProp = new DynProperty("smtpauthenticate", Mailer.UseAutentication, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsBooleans), "Mail Server");
                dynProp.SortIndex = 1;
                dynProp.AssignedProperty.Add("smtplogin");
                dynProp.AssignedProperty.Add("smtpassword");
                cachedProperties.Add(dynProp);
                dynProp = new DynProperty("smtplogin", Mailer.Login, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsStrs), "Mail Server");
                dynProp.SortIndex = 2;
                cachedProperties.Add(dynProp);
                // The SMTP password uses the PASSWORD editor kind instead of the plain string kind
                // used for the login.
                dynProp = new DynProperty("smtpassword", Mailer.Password, DynProperty.PASSWORD, "Mail Server");
                dynProp.SortIndex = 3;
                cachedProperties.Add(dynProp);
                cachedProperties.Add(new DynProperty("smtpserver", Mailer.SmtpServer, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsStrs), "Mail Server"));
                cachedProperties.Add(new DynProperty("smtpport", Mailer.Port, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsInts), "Mail Server"));
                cachedProperties.Add(new DynProperty("smtpmailfrom", Mailer.From, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsStrs), "Mail Server"));
                cachedProperties.Add(new DynProperty("smtpusessl", Mailer.UseSSL, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsBooleans), "Mail Server"));
                cachedProperties.Add(new DynProperty("smtpsendtimeout", Mailer.TimeOut, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsInts), "Mail Server"));
                // Window state and the saved left, top, width and height are hidden entries taken
                // from base.WindowState and the saved* fields, not from the live bounds.
                cachedProperties.Add(new DynProperty("windowState", base.WindowState, DynProperty.WINDOWSTATE, "hidden"));
                cachedProperties.Add(new DynProperty("x", savedLeft, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsInts), "hidden"));
                cachedProperties.Add(new DynProperty("y", savedLocationY, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsInts), "hidden"));
                cachedProperties.Add(new DynProperty("w", savedWidth, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsInts), "hidden"));
                cachedProperties.Add(new DynProperty("h", savedHeight, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsInts), "hidden"));

                // Load type is a localized combo over Utils.loadTypes. It names
                // layout.specificWorkspace as assigned to it, and SortIndex 101 and 102 keep the
                // two together.
                dynProp = new DynProperty("layout.loadType", Utils.loadType, DynProperty.COMBOBOX_LOCALIZED, "Layout Manager", Utils.loadTypes);
                dynProp.SortIndex = 101;
                dynProp.Important = true;
                dynProp.AssignedProperty.Add("layout.specificWorkspace");
                cachedProperties.Add(dynProp);
                dynProp.Important = true;
                // Workspace file picker restricted to the FileTypesClassifier.all filter passed as
                // its single choice argument.
                dynProp = new DynProperty("layout.specificWorkspace", Utils.specificWorkspace, DynProperty.FILENAME, "Layout Manager", new object[1] { FileTypesClassifier.all });
                dynProp.SortIndex = 102;
                cachedProperties.Add(dynProp);

                cachedProperties.Add(new DynProperty("layout.autoSaveWorkspace", Utils.autoSaveWorkspace, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsBooleans), "Layout Manager"));
                cachedProperties.Add(new DynProperty("layout.useDefaultLayout", this.App.Settings.LoadDefaults, (int)DefaultableBasisPanel.DefaultFlags.FormArgsBooleans, "Layout Manager"));

                cachedProperties.Add(new DynProperty("layout.useBindDetails", Utils.useBindDetails, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsBooleans), "hidden"));
                cachedProperties.Add(new DynProperty("layout.bindOE", Utils.useBindOE, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsBooleans), "hidden"));


                dynProp = new DynProperty("layout.linking", Utils.useLinking, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsBooleans), "Layout Manager");
                cachedProperties.Add(dynProp);

                // Five-argument form: the fourth argument is the group ("Option Chain") and the
                // fifth the category ("Panels Settings").
                cachedProperties.Add(new DynProperty("layout.openBothOptions", Utils.OpenBothOptions, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsBooleans), "Option Chain", "Panels Settings"));
                cachedProperties.Add(new DynProperty("layout.showNewsContent", Utils.ShowNewsContent, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsBooleans), "News", "Panels Settings"));
                cachedProperties.Add(new DynProperty("layout.defaultWrkDirecctory", Utils.defaultWrkDirecctory, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsPath), "Layout Manager"));
                // New panel state is a localized combo over Utils.panelStates and is flagged
                // Important.
                dynProp = new DynProperty("layout.newPanelState", Utils.newPanelState, DynProperty.COMBOBOX_LOCALIZED, "Layout Manager", Utils.panelStates);
                dynProp.Important = true;
                cachedProperties.Add(dynProp);


                // Empty-named string entry whose group matches the "Trading Defaults" category
                // used by the entries after it.
                cachedProperties.Add(new DynProperty("", "", DynProperty.STRING, "Trading Defaults"));
                cachedProperties.Add(new DynProperty("oe.confirmOrderCreate", Utils.confirmOrderCreate, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsBooleans), "Order entry defaults", "Trading Defaults"));
                cachedProperties.Add(new DynProperty("oe.confirmOrderCancel", Utils.confirmOrderCancel, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsBooleans), "Order entry defaults", "Trading Defaults"));
                cachedProperties.Add(new DynProperty("oe.confirmOrderChange", Utils.confirmOrderChange, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsBooleans), "Order entry defaults", "Trading Defaults"));
                cachedProperties.Add(new DynProperty("oe.confirmClosePosition", Utils.confirmClosePosition, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsBooleans), "Order entry defaults", "Trading Defaults"));

                cachedProperties.Add(new DynProperty("oe.warnOrdersOnExit", Utils.warnOrdersOnExit, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsBooleans), "Order entry defaults", "Trading Defaults"));
                cachedProperties.Add(new DynProperty("oe.warnPositionsOnExit", Utils.warnPositionsOnExit, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsBooleans), "Order entry defaults", "Trading Defaults"));
                // Margin display is a radio with two localized labels, "newAll" first and "new"
                // second.
                cachedProperties.Add(new DynProperty("oe.showFullMarginInOE", Utils.showFullMarginInOE, DynProperty.RADIO_BUTTON, "Order Entry", "Panels Settings", new object[2] { Resources.getResource("oe.showFullMarginInOE.newAll"), Resources.getResource("oe.showFullMarginInOE.new") }));
                cachedProperties.Add(new DynProperty("showCommissionsOE", Utils.showCommissionsOE, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsBooleans), "Order Entry", "Panels Settings"));

                // The Level 2 order-entry option is added only when the FUNCTION_LEVEL2 permission
                // is allowed. Without it, the entry is absent rather than hidden.
                if (this.App.MultiDataCache.isAllowed("FUNCTION_LEVEL2", null))
                    cachedProperties.Add(new DynProperty("showLevel2OE", Utils.showLevel2OE,
                                               (int)(DefaultableBasisPanel.DefaultFlags.FormArgsBooleans), "Order Entry",
                                               "Panels Settings"));

                // Builds the account choices from the sorted accounts. A null slot becomes an
                // empty string, so the array keeps the same length and order. Example: accounts
                // [A, null, B] give ["A-full", "", "B-full"].
                Account[] accs = App.MultiDataCache.getSortedAccounts();
                string[] accList = new string[accs.Length];
                for (int n = 0; n < accs.Length; n++)
                {
                    accList[n] = accs[n] == null ? "" : accs[n].FullAccString;
                }
                cachedProperties.Add(new DynProperty("routing.account", Utils.defAccount, DynProperty.COMBOBOX, "Order routing defaults", "Trading Defaults", accList));
                // In forex mode the order type and expiration entries are still added, but with
                // group "hidden" instead of "Order routing defaults".
                cachedProperties.Add(new DynProperty("routing.orderType", Utils.defOrderType, DynProperty.COMBOBOX, App.MultiDataCache.isAllowed("FUNCTION_FOREX_MODE", null) ? "hidden" : "Order routing defaults", "Trading Defaults", Const.allTypesNames));
                cachedProperties.Add(new DynProperty("routing.expiration", Utils.defExpiration, DynProperty.COMBOBOX, App.MultiDataCache.isAllowed("FUNCTION_FOREX_MODE", null) ? "hidden" : "Order routing defaults", "Trading Defaults", Const.allTifsNames));
                // Placement and closing route combos both offer the same RoutesArray from the
                // cache.
                cachedProperties.Add(new DynProperty("routing.placement", Utils.defPlacementRoute, DynProperty.COMBOBOX, "Order routing defaults", "Trading Defaults", App.MultiDataCache.RoutesArray));
                cachedProperties.Add(new DynProperty("routing.closing", Utils.defClosingRoute, DynProperty.COMBOBOX, "Order routing defaults", "Trading Defaults", App.MultiDataCache.RoutesArray));
                cachedProperties.Add(new DynProperty("saveloadOffline", Utils.saveloadOffline, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsBooleans), "General"));

                // Per-instrument-type section. The empty-named entry carries the category name as
                // its group, and every entry in the loop uses the type's name as group and this
                // string as category.
                string typesCategory = "Instrument Types";
                cachedProperties.Add(new DynProperty("", "", DynProperty.STRING, typesCategory));
                foreach (InstrumentTypeSettings ts in this.App.MultiDataCache.InstrumentTypesSettingsCollection)
                {
                    // In forex mode only the type whose name lower-cases to "forex" is processed.
                    // Every other type is skipped entirely.
                    if (App.MultiDataCache.isAllowed("FUNCTION_FOREX_MODE", null) && ts.Name.ToLower() != "forex") continue;

                    // Keys are built as "instrType" + type name + suffix. A type named "Forex"
                    // yields "instrTypeForexQty", "instrTypeForexQtyShow" and so on. Each quantity
                    // entry shares the type's lot step as increment, its amount precision, and its
                    // minimal and maximal amounts as bounds.
                    dynProp = new DynProperty("instrType" + ts.Name + "Qty", (double)ts.Qty, DynProperty.DOUBLE, ts.Name, typesCategory);
                    dynProp.Increment = (double)ts.LotStep;
                    dynProp.DecimalPlaces = ts.GetAmountPrecision();
                    dynProp.Minimal = (double)ts.MinimalAmount;
                    dynProp.Maximal = (double)ts.MaximalAmount;

                    // SortIndex orders the section: useDefaultQty 0, QtyInc 1, Qty 2, QtyShow 3,
                    // QtyWarn 4, then the price increments at 101–103.
                    dynProp.SortIndex = 2;
                    cachedProperties.Add(dynProp);

                    dynProp = new DynProperty("instrType" + ts.Name + "QtyShow", ts.QtyShow, DynProperty.DOUBLE, ts.Name, typesCategory);
                    dynProp.Increment = (double)ts.LotStep;
                    dynProp.DecimalPlaces = ts.GetAmountPrecision();
                    dynProp.Minimal = (double)ts.MinimalAmount;
                    dynProp.Maximal = (double)ts.MaximalAmount;
                    dynProp.SortIndex = 3;
                    // The QtyShow entry is built in every case but added only outside forex mode.
                    if (!App.MultiDataCache.isAllowed("FUNCTION_FOREX_MODE", null)) cachedProperties.Add(dynProp);

                    dynProp = new DynProperty("instrType" + ts.Name + "QtyWarn", (double)ts.QtyWarn, DynProperty.DOUBLE, ts.Name, typesCategory);
                    dynProp.Increment = (double)ts.LotStep;
                    dynProp.DecimalPlaces = ts.GetAmountPrecision();
                    dynProp.Minimal = (double)ts.MinimalAmount;
                    dynProp.Maximal = (double)ts.MaximalAmount;
                    dynProp.SortIndex = 4;
                    cachedProperties.Add(dynProp);

                    dynProp = new DynProperty("instrType" + ts.Name + "QtyInc", (double)ts.QtyInc, DynProperty.DOUBLE, ts.Name, typesCategory);
                    dynProp.Increment = (double)ts.LotStep;
                    dynProp.DecimalPlaces = ts.GetAmountPrecision();
                    dynProp.Minimal = (double)ts.MinimalAmount;
                    dynProp.Maximal = (double)ts.MaximalAmount;
                    dynProp.SortIndex = 1;
                    cachedProperties.Add(dynProp);


                    // Price increment values are cast to int and use the INTEGER editor kind,
                    // unlike the double quantity entries.
                    dynProp = new DynProperty("instrType" + ts.Name + "PriceInc", (int)ts.PriceIncKoef, DynProperty.INTEGER, ts.Name, typesCategory);
                    dynProp.SortIndex = 101;
                    cachedProperties.Add(dynProp);

                    dynProp = new DynProperty("instrType" + ts.Name + "PriceIncCtrl", (int)ts.PriceIncCtrl, DynProperty.INTEGER, ts.Name, typesCategory);
                    dynProp.SortIndex = 102;
                    cachedProperties.Add(dynProp);

                    dynProp = new DynProperty("instrType" + ts.Name + "PriceIncAlt", (int)ts.PriceIncAlt, DynProperty.INTEGER, ts.Name, typesCategory);
                    dynProp.SortIndex = 103;
                    cachedProperties.Add(dynProp);

                    // The trailing offset entry is always added for each processed type. Its group
                    // is the type name only when FUNCTION_TRAILING_STOP is allowed, otherwise
                    // "hidden".
                    bool base_sw = BaseApplication.App.MultiDataCache.isAllowed("FUNCTION_TRAILING_STOP", null);
                    string ts_sw = base_sw ? ts.Name : "hidden";

                    cachedProperties.Add(new DynProperty("instrType" + ts.Name + "TrailOffset", ts.TrailOffset, DynProperty.INTEGER, ts_sw, typesCategory));
                    // The TTO upper and lower offsets are grouped under the type name only when
                    // the type allows TTO parameters. In forex mode they are not added at all.
                    ts_sw = ts.AllowTTOParam ? ts.Name : "hidden";
                    if (!App.MultiDataCache.isAllowed("FUNCTION_FOREX_MODE", null))
                    {
                        cachedProperties.Add(new DynProperty("instrType" + ts.Name + "TTOUpperOffset", ts.TTOUpperOffset, DynProperty.INTEGER, ts_sw, typesCategory));
                        cachedProperties.Add(new DynProperty("instrType" + ts.Name + "TTOLowerOffset", ts.TTOLowerOffset, DynProperty.INTEGER, ts_sw, typesCategory));
                    }
                    // The key "useDefaultQty" is the same for every type, and only its group
                    // differs. It names this type's QtyInc entry as assigned and sorts first with
                    // index 0.
                    dynProp = new DynProperty("useDefaultQty", ts.UseSpecifyQTYInc, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsBooleans), ts.Name, typesCategory);
                    dynProp.AssignedProperty.Add("instrType" + ts.Name + "QtyInc");
                    dynProp.SortIndex = 0;
                    cachedProperties.Add(dynProp);
                }

                // If mainProgramStyle.ToString() throws, for example on null, the catch leaves the
                // "style" entry out and the build continues.
                try
                {
                    cachedProperties.Add(new DynProperty("style", mainProgramStyle.ToString(), (int)(DefaultableBasisPanel.DefaultFlags.FormArgsStrs), "hidden"));
                }
                catch (Exception) { }

                // Master sound switch. AssignedProperty names the six fixed sound entries, and the
                // report sounds are appended to it further down.
                dynProp = new DynProperty("Enable Sounds", Utils.soundon, (int)(DefaultableBasisPanel.DefaultFlags.FormArgsBooleans), "sounds_param");
                dynProp.Important = true;
                dynProp.AssignedProperty.AddRange(new string[] { "newsound", "alertsound", "requestsound", "newStatussound", "disconnectsound", "newmessagesound" });
                cachedProperties.Add(dynProp);


                // Each sound entry holds a file name and uses the FormArgsFile editor kind, with
                // the wav filter as its only choice.
                cachedProperties.Add(new DynProperty("newsound", Utils.playNewSoundFileName, (int)DefaultableBasisPanel.DefaultFlags.FormArgsFile, "sounds_param", new object[1] { FileTypesClassifier.wav }));
                cachedProperties.Add(new DynProperty("alertsound", Utils.playAlertSoundFileName, (int)DefaultableBasisPanel.DefaultFlags.FormArgsFile, "sounds_param", new object[1] { FileTypesClassifier.wav }));
                cachedProperties.Add(new DynProperty("requestsound", Utils.playRequestSoundFileName, (int)DefaultableBasisPanel.DefaultFlags.FormArgsFile, "sounds_param", new object[1] { FileTypesClassifier.wav }));
                cachedProperties.Add(new DynProperty("newStatussound", Utils.playNewStatusSoundFileName, (int)DefaultableBasisPanel.DefaultFlags.FormArgsFile, "sounds_param", new object[1] { FileTypesClassifier.wav }));
                cachedProperties.Add(new DynProperty("disconnectsound", Utils.playDisconnectSoundFileName, (int)DefaultableBasisPanel.DefaultFlags.FormArgsFile, "sounds_param", new object[1] { FileTypesClassifier.wav }));
                cachedProperties.Add(new DynProperty("newmessagesound", Utils.playNewMessageSoundFileName, (int)DefaultableBasisPanel.DefaultFlags.FormArgsFile, "sounds_param", new object[1] { FileTypesClassifier.wav }));

                // report sound settings
                IEnumerator ie = Utils.playReportSoundFileNames.Keys.GetEnumerator();
                // Walks the report sound dictionary. Each key becomes an entry name with its
                // mapped file name as value, and entries appear in the dictionary's enumeration
                // order.
                ie.Reset();
                while (ie.MoveNext())
                {
                    string str = (string)ie.Current;
                    string fileName = (string)Utils.playReportSoundFileNames[str];
                    cachedProperties.Add(new DynProperty(str, fileName, (int)DefaultableBasisPanel.DefaultFlags.FormArgsFile, "sounds_param", new object[1] { FileTypesClassifier.wav }));
                    // dynProp still refers to the "Enable Sounds" entry, because the six fixed
                    // sound entries above were added without reassigning it. Each report sound key
                    // is therefore linked to the master switch.
                    dynProp.AssignedProperty.Add(str);
                }


                // Empty-named entry whose group matches the "Panels Settings" category used by the
                // panel entries after it.
                cachedProperties.Add(new DynProperty("", "", DynProperty.STRING, "Panels Settings"));
                cachedProperties.Add(new DynProperty("autofillInstr", App.Settings.AutofillInformer,
                                       (int)DefaultableBasisPanel.DefaultFlags.FormArgsBooleans,
                                       "Watchlist / FX Board", "Panels Settings"));

                cachedProperties.Add(new DynProperty("reloadCharts", Utils.reloadCharts,
                                           (int)DefaultableBasisPanel.DefaultFlags.FormArgsBooleans,
                                           "Chart", "Panels Settings"));


                cachedProperties.Add(new DynProperty("defaultChartBars", App.Settings.DefaultChartBars, (int)DefaultableBasisPanel.DefaultFlags.FormArgsInts, "Chart", "Panels Settings"));
                // Chart period and chart type use their own editor kinds, CHARTPERIOD and
                // CHARTTYPE, rather than a generic combo.
                cachedProperties.Add(new DynProperty("defaultChartPeriod", App.Settings.DefaultChartPeriod, DynProperty.CHARTPERIOD, "Chart", "Panels Settings"));
                cachedProperties.Add(new DynProperty("defaultChartType", App.Settings.DefaultChartType, DynProperty.CHARTTYPE, "Chart", "Panels Settings"));

                // The list of allowed order-entry template names is the set of choices for both
                // order-entry template combos below.
                string[] oeApps = OETemplatesBasisPanel.GetAllowedOEScinNames();


                // Both template entries are added only when an external template ID above zero is
                // set and names are available; otherwise neither appears. Stored integer IDs are
                // cast to OrderEntryTemplatesID and shown as their template names.
                if (this.App.Settings.DefaultExternalOEScin > 0 && oeApps != null)
                {
                    // The internal template entry is added with group "hidden", while the external
                    // one below is shown under "Order Entry".
                    cachedProperties.Add(new DynProperty("defaultInternalOEScin", (string)OETemplatesBasisPanel.OrderEntryTemplateIDToString((OrderEntryTemplatesID)App.Settings.DefaultInternalOEScin),
    DynProperty.COMBOBOX, "hidden", "Panels Settings", oeApps));

                    cachedProperties.Add(new DynProperty("defaultExternalOEScin", (string)OETemplatesBasisPanel.OrderEntryTemplateIDToString((OrderEntryTemplatesID)App.Settings.DefaultExternalOEScin),
    DynProperty.COMBOBOX, "Order Entry", "Panels Settings", oeApps));
                }

                // Order book replacement mode is a radio with the "asHistory" label first and the
                // "asLastStatus" label second.
                cachedProperties.Add(new DynProperty("replaceLiveOrdersInOrderbook", App.Settings.ReplaceLiveOrdersInOrderbook, DynProperty.RADIO_BUTTON, "Order Book", "Panels Settings", new object[2] { Resources.getResource("replaceLiveOrdersInOrderbook.asHistory"), Resources.getResource("replaceLiveOrdersInOrderbook.asLastStatus") }));

                cachedProperties.Add(new DynProperty("useExternalBrowser", App.Settings.UseExternalBrowser, (int)DefaultableBasisPanel.DefaultFlags.FormArgsBooleans, "Browser", "Panels Settings"));

                // Chooses the FX board cell class from Const.getFXBoardType(): 1 gives
                // InformerCell, 0 gives InformerCellScin, 3 gives InformerCellIntegrall, and any
                // other value, such as 2, gives InformerCellOld.
                Type cellCls = null;
                if (Const.getFXBoardType() == 1)
                {
                    cellCls = typeof(InformerCell);
                }
                else if (Const.getFXBoardType() == 0)
                {
                    cellCls = typeof(InformerCellScin);
                }
                else if (Const.getFXBoardType() == 3)
                {
                    cellCls = typeof(com.bravoro.zendetro.controls.element.Cell_Scins.InformerCellIntegrall);
                }
                else
                {
                    cellCls = typeof(InformerCellOld);
                }
                // Creates the cell through its one-argument constructor with a null argument, only
                // to read its property list.
                Cell cell = (Cell)Activator.CreateInstance(cellCls, new object[] { null });



                ArrayList cellProps = cell.Properties;
                foreach (DynProperty p in cellProps)
                {
                    // Every cell property not already hidden is moved into the single "FX Cell"
                    // group before the whole list is appended.
                    if (p.Group != "hidden") p.Group = "FX Cell";
                }
                cachedProperties.AddRange(cellProps);

                // The linking entry is added only when linking is on and the toolbar button
                // exists. Its value is the button's Tag cast to int, and if that cast or access
                // throws, the entry is left out.
                try
                {
                    if (Utils.useLinking && GroupsToolBarButton1 != null)
                    {
                        cachedProperties.Add(new DynProperty("MainActiveLink",
                                                           (int)GroupsToolBarButton1.Tag,
                                                           DynProperty.INTEGER, "hidden"));
                    }
                }
                catch { }

                return cachedProperties;
            }
            set
            {
                cachedProperties = value;
            }
        }

        /// <summary>
        /// Removes every occurrence of the exact, case-sensitive text "Spread: ", not only a
        /// leading one. For example, "Spread: 12" becomes "12", while "spread: 12" is returned
        /// unchanged.
        /// </summary>
        private string RemoveSpreadPrefix(string text)
        {
            return text.Replace("Spread: ", "");
        }
    }
}
