/*
 * A COM callback interface, bound by its GUID on an IUnknown base, that hands quote, level 2,
 * time-and-sales and options records to managed code by reference.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// interfaces definitions

namespace DalriRia.Structs
{
    [ComImport]
    [GuidAttribute("C8323838-B094-4E3C-B9BE-D08B5C06E6BE")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    public interface IMiroliaQuotesNotify
    {
        /// <summary>
        /// For a ComImport interface, calls go by method slot order, so these methods must stay in
        /// the native order.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void OnQuoteData([In] ref QUOTERECORD pQuote);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void OnLevel2Data([In] ref LEVEL2RECORD pRec);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void OnTSData([In] ref TSRECORD pRec);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void OnOptionsData([In] ref OPTIONSRECORD pRec);
    }
}
