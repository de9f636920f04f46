using System.Runtime.InteropServices;

namespace DalriRia
{
    /// <summary>
    /// The objects MiroliaComVendor.DoLogin advises on the manager's, the quotes' and the order
    /// client's connection points; the COM source calls their members through IDispatch.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    internal class ComMgrEventSink : MiroliaComVendorCallbacks
    {
        public ComMgrEventSink(MiroliaComVendor miroliaInterface) : base(miroliaInterface) { }
    }

    [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    internal class QuotesEventSink : miroliaQuotesEvents
    {
        public QuotesEventSink(MiroliaComVendor miroliaInterface) : base(miroliaInterface) { }
    }

    [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    internal class OrderClientEventSink : MiroliaOrderClientEvents
    {
        public OrderClientEventSink(MiroliaComVendor miroliaInterface) : base(miroliaInterface) { }
    }
}
