using System;
using System.Globalization;
using System.Collections;
using System.Reflection;

using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.email.mime.headers {
    /// <summary>
    /// This class enumerates the supported mime headers, with the appropriate
    /// ContentHeader handlers. To Register a new ContentHeaderHandler, use the
    /// Register method of this class
    /// </summary>
    [Serializable()]
    public sealed class SupportedHeaders {
        /// <summary>
        /// Keys are lowercase header names. Every constructor call reloads this table, which drops
        /// any earlier registrations.
        /// </summary>
        internal static Hashtable headers;
        private static SupportedHeaders instance;

        private SupportedHeaders() {
            LoadHashTable();
        }

        public static SupportedHeaders GetInstance() {
            if (instance == null) {
                instance = new SupportedHeaders();
            }

            return instance;
        }

        private void LoadHashTable() {
            headers = new Hashtable();

            headers.Add("from", new DefferedHeader(null, "cpSphere.Mail.Mime.Headers.EmailListHeader", new object[] { "From" }));
            headers.Add("to", new DefferedHeader(null, "cpSphere.Mail.Mime.Headers.EmailListHeader", new object[] { "To" }));
            headers.Add("cc", new DefferedHeader(null, "cpSphere.Mail.Mime.Headers.EmailListHeader", new object[] { "Cc" }));
            headers.Add("bcc", new DefferedHeader(null, "cpSphere.Mail.Mime.Headers.EmailListHeader", new object[] { "Bcc" }));
            headers.Add("date", new DefferedHeader(null, "cpSphere.Mail.Mime.Headers.DateHeader", new object[] { "Date" }));
            headers.Add("sender", new DefferedHeader(null, "cpSphere.Mail.Mime.Headers.EmailListHeader", new object[] { "Sender" }));

            headers.Add("mime-version", new DefferedHeader(null, "cpSphere.Mail.Mime.Headers.MimeVersionHeader", null));
            headers.Add("content-type", new DefferedHeader(null, "cpSphere.Mail.Mime.Headers.ContentTypeHeader", null));
            headers.Add("content-disposition", new DefferedHeader(null, "cpSphere.Mail.Mime.Headers.ContentDispositionHeader", null));
        }

        /// <summary>
        /// Check to see if a certain Header is Supported.
        /// </summary>
        /// <param name="headerName"></param>
        /// <returns></returns>
        public bool Contains(string headerName) {
            // The match is case-sensitive, so callers must pass lowercase names.
            return headers.ContainsKey(headerName);
        }

        /// <summary>
        /// Gets a certain header
        /// </summary>
        /// <param name="headerName"></param>
        /// <returns></returns>
        public Header GetHeader(string headerName) {
            // A null AssemblyName means the type is looked up in this assembly.
            DefferedHeader dh = (DefferedHeader)headers[headerName];

            if (dh == null) {
                return null;
            }

            Assembly a;
            if (dh.AssemblyName == null) {
                a = GetType().Assembly;
            }
            else {
                a = Assembly.Load(dh.AssemblyName);
            }

            Type t;
            try {
                // The type name is resolved ignoring case. If it can't be loaded, a GenericHeader
                // is returned, but errors from assembly loading or construction still propagate.
                t = a.GetType(dh.TypeName, true, true);
            }
            catch {
                return new GenericHeader(headerName);
            }

            return (Header)Activator.CreateInstance(t, dh.ConstructorParameters, null);
        }

        /// <summary>
        /// Registers a new header parser with the system, assumes that the new
        /// assembly is to load from the same folder that this assembly is currently loading from.
        /// </summary>
        /// <param name="headerName"></param>
        /// <param name="assemblyName"></param>
        /// <param name="typeName"></param>
        /// <param name="constructorArgs"></param>
        public static void Register(string headerName, string assemblyName, string typeName, object[] constructorArgs) {
            if (instance == null) {
                instance = new SupportedHeaders();
            }

            DefferedHeader dh = new DefferedHeader(assemblyName, typeName, constructorArgs);

            //All Keys are always lowercase
            headers.Add(headerName.ToLower(new CultureInfo("en-Us")), dh);
        }

        /// <summary>
        /// UnRegister's a certain header parser.
        /// this can not unregister the following default parsers
        /// to, from, cc, bcc, date, mime-version, content-type and content-disposition
        /// </summary>
        /// <param name="headerName"></param>
        public static void UnRegister(string headerName) {
            if (instance == null) {
                instance = new SupportedHeaders();
            }

            // The built-in parsers throw ArgumentException instead of being ignored, which is
            // unlike MessageBodyEncoding.Unregister.
            switch (headerName.ToLower(new CultureInfo("en-Us"))) {
                case "to":
                case "from":
                case "cc":
                case "bcc":
                case "mime-version":
                case "content-type":
                case "content-disposition":
                case "date": //Don't allow this to be unregistered.
                    throw new ArgumentException("Cannot un register this header parser.");
                default:
                    headers.Remove(headerName.ToLower(new CultureInfo("en-Us")));
                    break;
            }
        }
    }
}
