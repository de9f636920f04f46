/*
 * Receives events from the running spreadsheet application over COM. The object implements the
 * AppEvents source interface so the application can call into it. It keeps the connection point
 * and cookie from Connect until Dispose, and forwards only the workbook-before-close event to one
 * assignable delegate. Every other event method is empty, so those events arrive and are ignored.
 * Dispose must hand back the exact cookie that Advise returned.
 */
namespace com.bravoro.zendetro.export.excel
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    /// <summary>
    /// Event sink for the running spreadsheet application (late bound through its ProgID): Connect
    /// advises this object on the application's AppEvents connection point, Dispose unadvises it.
    /// Only the workbook-close event is passed on, through OnWorkbookBeforeCloseDelegate.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class AppEvents_SinkHelper : AppEvents, IDisposable
    {
        /// <summary>
        /// A public field rather than an event, so assigning it replaces any earlier handler.
        /// Dispose sets it back to null.
        /// </summary>
        public AppEvents_WorkbookBeforeCloseEventHandler OnWorkbookBeforeCloseDelegate;

        /// <summary>
        /// Non-null only after a successful Connect. Dispose uses it as the sign that Unadvise is
        /// needed.
        /// </summary>
        private IConnectionPoint connectionPoint;
        /// <summary>
        /// The token returned by Advise; Unadvise needs the same value to detach this sink.
        /// </summary>
        private int cookie;

        /// <summary>
        /// Advises the sink on the running application; false when none runs or it has no
        /// AppEvents connection point.
        /// </summary>
        public bool Connect()
        {
            try
            {
                // GetActiveObject attaches only to an instance already registered in the running
                // object table; it never starts one. When none is running it throws COMException,
                // and Connect returns false.
                object application = Marshal.GetActiveObject("Excel.Application");
                IConnectionPointContainer container = (IConnectionPointContainer)application;
                // The connection point is looked up by the GUID of the AppEvents interface this
                // class implements. That way the application calls back through exactly these
                // methods.
                Guid guid = typeof(AppEvents).GUID;
                container.FindConnectionPoint(ref guid, out this.connectionPoint);
                this.connectionPoint.Advise(this, out this.cookie);
                return true;
            }
            catch (COMException)
            {
                // Clearing the field makes Dispose skip Unadvise when FindConnectionPoint or
                // Advise failed partway.
                this.connectionPoint = null;
                return false;
            }
        }

        public void Dispose()
        {
            if (this.connectionPoint != null)
            {
                // Unadvise runs before ReleaseComObject because the release drops the wrapper that
                // the Unadvise call goes through.
                this.connectionPoint.Unadvise(this.cookie);
                Marshal.ReleaseComObject(this.connectionPoint);
                this.connectionPoint = null;
            }
            // Dropping the delegate releases the handler's target object even if this sink itself
            // stays referenced.
            this.OnWorkbookBeforeCloseDelegate = null;
        }

        /// <summary>
        /// These event methods do nothing, so the application can raise them with no effect here.
        /// </summary>
        public void NewWorkbook(object Wb) { }
        public void SheetActivate(object Sh) { }
        public void SheetBeforeDoubleClick(object Sh, object Target, ref bool Cancel) { }
        public void SheetBeforeRightClick(object Sh, object Target, ref bool Cancel) { }
        public void SheetCalculate(object Sh) { }
        public void SheetChange(object Sh, object Target) { }
        public void SheetDeactivate(object Sh) { }
        public void SheetFollowHyperlink(object Sh, object Target) { }
        public void SheetPivotTableUpdate(object Sh, object Target) { }
        public void SheetSelectionChange(object Sh, object Target) { }
        public void WindowActivate(object Wb, object Wn) { }
        public void WindowDeactivate(object Wb, object Wn) { }
        public void WindowResize(object Wb, object Wn) { }
        public void WorkbookActivate(object Wb) { }
        public void WorkbookAddinInstall(object Wb) { }
        public void WorkbookAddinUninstall(object Wb) { }
        public void WorkbookBeforeClose(object Wb, ref bool Cancel)
        {
            // Copying the field to a local first means a Dispose that clears it between the null
            // test and the call cannot cause a null invocation. Cancel is passed by reference, so
            // a handler that sets it to true is seen by the application, which then keeps the
            // workbook open.
            AppEvents_WorkbookBeforeCloseEventHandler handler = this.OnWorkbookBeforeCloseDelegate;
            if (handler != null)
                handler(Wb, ref Cancel);
        }

        public void WorkbookBeforePrint(object Wb, ref bool Cancel) { }
        public void WorkbookBeforeSave(object Wb, bool SaveAsUI, ref bool Cancel) { }
        public void WorkbookDeactivate(object Wb) { }
        public void WorkbookNewSheet(object Wb, object Sh) { }
        public void WorkbookOpen(object Wb) { }
        public void WorkbookPivotTableCloseConnection(object Wb, object Target) { }
        public void WorkbookPivotTableOpenConnection(object Wb, object Target) { }
        /// <summary>
        /// These handler-named methods are empty as well.
        /// </summary>
        public void AppEvents_NewWorkbookEventHandler(object sender) { }
        public void AppEvents_SheetActivateEventHandler(object sender) { }
        public void AppEvents_SheetBeforeDoubleClickEventHandler(object sender, object Range, ref bool Cancel) { }
        public void AppEvents_SheetBeforeRightClickEventHandler(object sender, object Range, ref bool Cancel) { }
        public void AppEvents_SheetCalculateEventHandler(object sender) { }
        public void AppEvents_SheetChangeEventHandler(object sender, object Range) { }
        public void AppEvents_SheetDeactivateEventHandler(object sender) { }
        public void AppEvents_SheetFollowHyperlinkEventHandler(object sender, object Hyperlink) { }
        public void AppEvents_SheetPivotTableUpdateEventHandler(object sender, object PivotTable) { }
        public void AppEvents_SheetSelectionChangeEventHandler(object sender, object Range) { }
        public void AppEvents_WindowActivateEventHandler(object Workbook, object Window) { }
        public void AppEvents_WindowDeactivateEventHandler(object Workbook, object Window) { }
        public void AppEvents_WindowResizeEventHandler(object Workbook, object Window) { }
        public void AppEvents_WorkbookActivateEventHandler(object Workbook) { }
        public void AppEvents_WorkbookAddinInstallEventHandler(object Workbook) { }
        public void AppEvents_WorkbookAddinUninstallEventHandler(object Workbook) { }
        /// <summary>
        /// Unlike WorkbookBeforeClose, this method does not forward to
        /// OnWorkbookBeforeCloseDelegate.
        /// </summary>
        public void AppEvents_WorkbookBeforeCloseEventHandler(object Workbook, ref bool Cancel) { }
        public void AppEvents_WorkbookBeforePrintEventHandler(object Workbook, ref bool Cancel) { }
        public void AppEvents_WorkbookBeforeSaveEventHandler(object Workbook, bool save, ref bool Cancel) { }
        public void AppEvents_WorkbookDeactivateEventHandler(object Workbook) { }
        public void AppEvents_WorkbookNewSheetEventHandler(object Workbook, object sheet) { }
        public void AppEvents_WorkbookOpenEventHandler(object Workbook) { }
        public void AppEvents_WorkbookPivotTableCloseConnectionEventHandler(object Workbook, object PivotTable) { }
        public void AppEvents_WorkbookPivotTableOpenConnectionEventHandler(object Workbook, object PivotTable) { }
    }
}
