/*
 * Declares, as a COM import, the application-level events a spreadsheet host can raise: new and
 * opened workbooks, sheet activation, clicks, edits, recalculation, hyperlinks, pivot tables,
 * windows, add-ins, and workbook close, print and save. After the interface comes one managed
 * delegate type per event. The interface fixes what a sink object must accept from the COM side,
 * with raw object parameters for workbooks, sheets, ranges and windows. The delegates restate the
 * same argument lists with descriptive names, so managed handlers can be declared for each event.
 * None of these types holds state.
 */
namespace com.bravoro.zendetro.export.excel
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ComImport with this Guid makes the runtime treat the interface as an existing COM interface
    /// with that identifier, not a new managed one. The GUID, the attribute arguments and every
    /// DispId must therefore match what the COM host expects, or events will not reach the sink.
    /// </summary>
    [ComImport, InterfaceType((short) 2), Guid("00024413-0000-0000-C000-000000000046"), TypeLibType((short) 0x1010)]
    public interface AppEvents
    {
        /// <summary>
        /// Each DispId identifies its event to the COM caller. Methods are listed by name, while
        /// the ids are not in sequence, so it is the id, not the listed order, that decides which
        /// call arrives where; editing an id redirects or loses that event.
        /// </summary>
        [DispId(0x61d)]
        void NewWorkbook([In, MarshalAs(UnmanagedType.Interface)] object Wb);
        [DispId(0x619)]
        void SheetActivate([In, MarshalAs(UnmanagedType.IDispatch)] object Sh);
        [DispId(0x617)]
        void SheetBeforeDoubleClick([In, MarshalAs(UnmanagedType.IDispatch)] object Sh, [In, MarshalAs(UnmanagedType.Interface)] object Target, [In] ref bool Cancel);
        [DispId(0x618)]
        void SheetBeforeRightClick([In, MarshalAs(UnmanagedType.IDispatch)] object Sh, [In, MarshalAs(UnmanagedType.Interface)] object Target, [In] ref bool Cancel);
        [DispId(0x61b)]
        void SheetCalculate([In, MarshalAs(UnmanagedType.IDispatch)] object Sh);
        [DispId(0x61c)]
        void SheetChange([In, MarshalAs(UnmanagedType.IDispatch)] object Sh, [In, MarshalAs(UnmanagedType.Interface)] object Target);
        [DispId(0x61a)]
        void SheetDeactivate([In, MarshalAs(UnmanagedType.IDispatch)] object Sh);
        [DispId(0x73e)]
        void SheetFollowHyperlink([In, MarshalAs(UnmanagedType.IDispatch)] object Sh, [In, MarshalAs(UnmanagedType.Interface)] object Target);
        [DispId(0x86d)]
        void SheetPivotTableUpdate([In, MarshalAs(UnmanagedType.IDispatch)] object Sh, [In, MarshalAs(UnmanagedType.Interface)] object Target);
        [DispId(0x616)]
        void SheetSelectionChange([In, MarshalAs(UnmanagedType.IDispatch)] object Sh, [In, MarshalAs(UnmanagedType.Interface)] object Target);
        [DispId(0x614)]
        void WindowActivate([In, MarshalAs(UnmanagedType.Interface)] object Wb, [In, MarshalAs(UnmanagedType.Interface)] object Wn);
        [DispId(0x615)]
        void WindowDeactivate([In, MarshalAs(UnmanagedType.Interface)] object Wb, [In, MarshalAs(UnmanagedType.Interface)] object Wn);
        [DispId(0x612)]
        void WindowResize([In, MarshalAs(UnmanagedType.Interface)] object Wb, [In, MarshalAs(UnmanagedType.Interface)] object Wn);
        [DispId(0x620)]
        void WorkbookActivate([In, MarshalAs(UnmanagedType.Interface)] object Wb);
        [DispId(0x626)]
        void WorkbookAddinInstall([In, MarshalAs(UnmanagedType.Interface)] object Wb);
        [DispId(0x627)]
        void WorkbookAddinUninstall([In, MarshalAs(UnmanagedType.Interface)] object Wb);
        [DispId(0x622)]
        void WorkbookBeforeClose([In, MarshalAs(UnmanagedType.Interface)] object Wb, [In] ref bool Cancel);
        [DispId(0x624)]
        void WorkbookBeforePrint([In, MarshalAs(UnmanagedType.Interface)] object Wb, [In] ref bool Cancel);
        /// <summary>
        /// This is the only member with a by-value bool, SaveAsUI, placed ahead of its by-reference
        /// Cancel; the matching delegate calls that parameter save.
        /// </summary>
        [DispId(0x623)]
        void WorkbookBeforeSave([In, MarshalAs(UnmanagedType.Interface)] object Wb, [In] bool SaveAsUI, [In] ref bool Cancel);
        [DispId(0x621)]
        void WorkbookDeactivate([In, MarshalAs(UnmanagedType.Interface)] object Wb);
        [DispId(0x625)]
        void WorkbookNewSheet([In, MarshalAs(UnmanagedType.Interface)] object Wb, [In, MarshalAs(UnmanagedType.IDispatch)] object Sh);
        [DispId(0x61f)]
        void WorkbookOpen([In, MarshalAs(UnmanagedType.Interface)] object Wb);
        [DispId(0x870)]
        void WorkbookPivotTableCloseConnection([In, MarshalAs(UnmanagedType.Interface)] object Wb, [In, MarshalAs(UnmanagedType.Interface)] object Target);
        [DispId(0x871)]
        void WorkbookPivotTableOpenConnection([In, MarshalAs(UnmanagedType.Interface)] object Wb, [In, MarshalAs(UnmanagedType.Interface)] object Target);
    }

    /// <summary>
    /// The delegates keep each event's argument count and order but rename the parameters: the
    /// sheet or new workbook becomes sender, Target becomes Range, Hyperlink or PivotTable, and Wb
    /// and Wn become Workbook and Window.
    /// </summary>
    public delegate void AppEvents_NewWorkbookEventHandler(object sender);
    public delegate void AppEvents_SheetActivateEventHandler(object sender);
    /// <summary>
    /// Cancel is a plain ref parameter here. If several handlers are combined into one multicast
    /// instance, they share the same variable: each sees what the previous one left, and the
    /// invoker reads the last value.
    /// </summary>
    public delegate void AppEvents_SheetBeforeDoubleClickEventHandler(object sender, object Range, ref bool Cancel);
    public delegate void AppEvents_SheetBeforeRightClickEventHandler(object sender, object Range, ref bool Cancel);
    public delegate void AppEvents_SheetCalculateEventHandler(object sender);
    public delegate void AppEvents_SheetChangeEventHandler(object sender, object Range);
    public delegate void AppEvents_SheetDeactivateEventHandler(object sender);
    public delegate void AppEvents_SheetFollowHyperlinkEventHandler(object sender, object Hyperlink);
    public delegate void AppEvents_SheetPivotTableUpdateEventHandler(object sender, object PivotTable);
    public delegate void AppEvents_SheetSelectionChangeEventHandler(object sender, object Range);
    public delegate void AppEvents_WindowActivateEventHandler(object Workbook, object Window);
    public delegate void AppEvents_WindowDeactivateEventHandler(object Workbook, object Window);
    public delegate void AppEvents_WindowResizeEventHandler(object Workbook, object Window);
    public delegate void AppEvents_WorkbookActivateEventHandler(object Workbook);
    public delegate void AppEvents_WorkbookAddinInstallEventHandler(object Workbook);
    public delegate void AppEvents_WorkbookAddinUninstallEventHandler(object Workbook);
    public delegate void AppEvents_WorkbookBeforeCloseEventHandler(object Workbook, ref bool Cancel);
    public delegate void AppEvents_WorkbookBeforePrintEventHandler(object Workbook, ref bool Cancel);
    public delegate void AppEvents_WorkbookBeforeSaveEventHandler(object Workbook, bool save, ref bool Cancel);
    public delegate void AppEvents_WorkbookDeactivateEventHandler(object Workbook);
    public delegate void AppEvents_WorkbookNewSheetEventHandler(object Workbook, object sheet);
    public delegate void AppEvents_WorkbookOpenEventHandler(object Workbook);
    public delegate void AppEvents_WorkbookPivotTableCloseConnectionEventHandler(object Workbook, object PivotTable);
    public delegate void AppEvents_WorkbookPivotTableOpenConnectionEventHandler(object Workbook, object PivotTable);
}
