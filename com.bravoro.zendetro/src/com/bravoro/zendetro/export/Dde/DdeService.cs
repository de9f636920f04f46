using System;
using System.Collections;
using System.Resources;

using com.bravoro.zendetro.export.Dde;

namespace com.bravoro.zendetro.export.Dde
{
	/// <summary>
	/// The DdeService class represent a DDE service.
	/// A DDE service is much like an ODBC datasource, but for DDE.
	/// </summary>
	/// <exception cref="System.ArgumentException"/>
	/// <exception cref="DdeException"/>
	internal partial class DdeService : IDisposable
    {
        #region Support types

        #region Protected types

        #region DdeCode struct
        protected struct DdeCode
        {
            private int code;

            private DdeCode(int code)
            {
                this.code = code;
            }

            /// <summary>
            /// Equality and hash use only the code.
            /// </summary>
            public override bool Equals(object o)
            {
                if (o is DdeCode)
                {
                    DdeCode other = (DdeCode)o;
                    return code == other.code;
                }
                return false;
            }

            public override int GetHashCode()
            {
                return code.GetHashCode();
            }

            public static readonly DdeCode Code1 = new DdeCode(1);
            public static readonly DdeCode Code2 = new DdeCode(2);
            public static readonly DdeCode Code3 = new DdeCode(3);
        }
        #endregion

        #region Result code definitions
        protected struct DdeResultCode
        {
            private int code;

            private DdeResultCode(int code)
            {
                this.code = code;
            }

            public override bool Equals(object o)
            {
                if (o is DdeResultCode)
                {
                    DdeResultCode other = (DdeResultCode)o;
                    return code == other.code;
                }
                return false;
            }

            public override int GetHashCode()
            {
                return code.GetHashCode();
            }

            public static readonly DdeResultCode Code1 = new DdeResultCode(1);
            public static readonly DdeResultCode Code2 = new DdeResultCode(2);
            public static readonly DdeResultCode Code3 = new DdeResultCode(3);
        }
        #endregion

        #region Data state definitions
        protected struct DdeDataState
        {
            private int code;
            private byte[] data;

            private DdeDataState(int code)
            {
                this.code = code;
                // Only code 1 gets an empty array. The other codes get null.
                data = code == 1 ? new byte[0] : null;
            }

            /// <summary>
            /// Any non-null array gives code 1 and null gives code 2, so the value compares equal
            /// to Kind1 or Kind2.
            /// </summary>
            public DdeDataState(byte[] data)
            {
                code = data != null ? 1 : 2;
                this.data = data;
            }

            /// <summary>
            /// The data is ignored, so two states with different bytes but the same code are equal.
            /// A default struct has code 0 and matches none of the named values.
            /// </summary>
            public override bool Equals(object o)
            {
                if (o is DdeDataState)
                {
                    DdeDataState other = (DdeDataState)o;
                    return code == other.code;
                }
                return false;
            }

            public override int GetHashCode()
            {
                return code.GetHashCode();
            }

            internal static readonly DdeDataState Kind1 = new DdeDataState(1);
            public static readonly DdeDataState Kind2 = new DdeDataState(2);
            public static readonly DdeDataState Kind3 = new DdeDataState(3);
        }
        #endregion

        #endregion

        #endregion
        private uint idInst = 0;
        #region Variables
        private string service = "";
        private IntPtr hszService = System.IntPtr.Zero;
        private DdeContext context;
        private System.Collections.IDictionary transactions = new System.Collections.Hashtable();
        private bool registered;
        #endregion

        #region Constructor/destructor
        /// <summary>
        /// Create an instance of class DdeService with a specified service name.
        /// </summary>
        /// <param name="service">A String containing the service name for the new service.</param>
        /// <param name="context">A DdeContext instance containing the context of the service.</param>
        /// <exception cref="System.ArgumentException">Throw when the service parameter is larger than 255 character.</exception>
        /// <exception cref="DdeException">Throw when the service could not be registered.</exception>
        /// <exception cref="System.ArgumentNullException">Throw when the service or context parameters is a null reference.</exception>
        public DdeService(string service, DdeContext context)
        {
            #region Input validation
            // validate service
            if (service==null)
			{
				throw new System.ArgumentNullException("service");
			}
            // Names of up to 255 characters are accepted.
            if (service.Length>255)
			{
				string sError = DdeResources.GetString("Exception.StringParameterInvalid");

				throw new System.ArgumentException(sError, "service");
			}
            // validate context
            if (context==null)
			{
				throw new System.ArgumentNullException("context");
			}
            #endregion

            #region Construction
            // register the service with DDE component
			this.service = service;
			this.context = context;

			// The instance id from the context must be obtained before any string handle or name
			// registration, since both calls take it.
			this.idInst = this.context.GetInstanceId();

			this.hszService = Ddeml.DdeCreateStringHandle(
				this.idInst, this.service, 1004);

            IntPtr rc = Ddeml.DdeNameService(idInst,
                hszService,System.IntPtr.Zero,1u);
            // A zero result means registration failed. The string handle is freed first, so a
            // failed constructor leaves no handle behind.
            if (rc==System.IntPtr.Zero)
            {
                // release the handle that was allocated above
                Ddeml.DdeFreeStringHandle(idInst, hszService);
                // throw an exception

                string sError = DdeResources.GetString("Exception.RegisterFailed");
				// The message template's "${service}" placeholder is replaced with the requested
				// name.
				sError = sError.Replace("${service}", this.service);
                throw new DdeException(sError);
            }
            // attach new service to context
            this.context.RegisterService(this);
            #endregion
        }
        /// <summary>
        /// The finalizer passes false so that only unmanaged cleanup runs when the object is
        /// collected without Dispose.
        /// </summary>
        ~DdeService()
        {
            Dispose(false);
        }
        #endregion

        #region IDisposable Members
        public void Dispose()
        {
            Dispose(true);
            // After an explicit Dispose the finalizer is suppressed, so cleanup does not run a
            // second time.
            System.GC.SuppressFinalize(this);
        }
        #endregion

    }
}
