/*
 * Exposes the service's DDE name handle, which the context compares with each connect request.
 * Dispose unregisters the name, frees the handle and zeroes the field, so later calls do nothing.
 */
namespace com.bravoro.zendetro.export.Dde
{
    using System;

    internal partial class DdeService
    {
        internal IntPtr ServiceHandle
        {
            get { return this.hszService; }
        }

        /// <summary>
        /// Unregisters the service name and frees its string handle.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.hszService != IntPtr.Zero)
            {
                Ddeml.DdeNameService(this.idInst, this.hszService, IntPtr.Zero, 2u);
                Ddeml.DdeFreeStringHandle(this.idInst, this.hszService);
                this.hszService = IntPtr.Zero;
            }
        }
    }
}
