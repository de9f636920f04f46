using System;
using System.Globalization;
using System.Reflection;
using System.Collections;

namespace com.bravoro.zendetro.email.mime
{
    /// <summary>
    ///  Registry of the handlers for MIME media subtypes.
    /// </summary>
    [Serializable]
    public sealed class SubtypeHandlers
    {
        #region Fields

        /// <summary>
        /// Static table keyed by "type/subtype" in lower case, for example "text/plain".
        /// </summary>
        private static Hashtable _subtypeHandlers;
        private static SubtypeHandlers _instance;
        #endregion

        #region Constructors

        /// <summary>
        ///  Creates the registry with the default handler.
        /// </summary>
        private SubtypeHandlers()
        {
            // The octet-stream default is registered here. Unregister refuses to remove it.
            _subtypeHandlers = new Hashtable();
            _subtypeHandlers.Add(
                "application/octet-stream",
                new Subtype(
                    null,
                    "cpSphere.Mail.Mime.DefaultSubtypeHandler",
                    null
                    )
                );
        }
        #endregion

        /// <summary>
        ///  Returns the single instance of the registry.
        /// </summary>
        /// <returns>The registry instance.</returns>
        public static SubtypeHandlers GetInstance()
        {
            // Lazy singleton without locking; two threads calling first at the same time may each
            // create an instance and reset the table.
            if (_instance == null)
            {
                _instance = new SubtypeHandlers();
            }
            return _instance;
        }

        /// <summary>
        ///  Registers a handler for a media subtype.
        /// </summary>
        /// <param name="mediaType">The media type.</param>
        /// <param name="subtype">The subtype.</param>
        /// <param name="assemblyName">The assembly holding the handler type.</param>
        /// <param name="typeName">The full name of the handler type.</param>
        /// <param name="constructorArgs">The arguments for the handler constructor.</param>
        public void Register(MimeMediaType mediaType, string subtype, string assemblyName, string typeName, object[] constructorArgs)
        {
            // A fixed culture keeps lower-casing stable across user locales, so keys stay
            // consistent.
            CultureInfo usCulture = new CultureInfo("en-US");
            string key = mediaType.ToString().ToLower(usCulture) + "/" + subtype.ToLower(usCulture);

            Subtype handler = new Subtype(assemblyName, typeName, constructorArgs);
            // The indexer replaces an existing entry rather than throwing on a duplicate.
            _subtypeHandlers[key] = handler;
        }

        /// <summary>
        ///  Removes the handler of a media subtype.
        /// </summary>
        /// <param name="mediaType">The media type.</param>
        /// <param name="subtype">The subtype.</param>
        public void Unregister(MimeMediaType mediaType, string subtype)
        {
            CultureInfo usCulture = new CultureInfo("en-US");
            string key = mediaType.ToString().ToLower(usCulture) + "/" + subtype.ToLower(usCulture);
            if (key != "application/octet-stream")
            {
                _subtypeHandlers.Remove(key);
            }
        }

        /// <summary>
        ///  Returns the handler of a media subtype.
        /// </summary>
        /// <param name="mediaType">The media type.</param>
        /// <param name="subtype">The subtype.</param>
        /// <returns>The registered handler, or the default handler.</returns>
        public ISubtypeHandler GetHandler(MimeMediaType mediaType, string subtype)
        {
            CultureInfo usCulture = new CultureInfo("en-US");
            string key = mediaType.ToString().ToLower(usCulture) + "/" + subtype.ToLower(usCulture);
            Subtype handlerInfo = (Subtype)_subtypeHandlers[key];

            // An unregistered subtype gets a new default handler.
            if (handlerInfo == null)
                return new DefaultSubtypeHandler();

            Assembly assembly;
            // A null assembly name means the handler type is looked up in this library's own
            // assembly.
            if (handlerInfo.AssemblyName == null)
            {
                assembly = this.GetType().Assembly;
            }
            else
            {
                // A load failure here is not caught and reaches the caller.
                assembly = Assembly.Load(handlerInfo.AssemblyName);
            }

            Type handlerType;
            try
            {
                handlerType = assembly.GetType(handlerInfo.FullyQualifiedTypeName,
                                               true, // indicate to throw on error.
                                               true);// ignore case
            }
            catch
            {
                // the assembly refers to a type that couldn't be loaded, use
                // the default instead
                return new DefaultSubtypeHandler();
            }

            Object result = Activator.CreateInstance(handlerType, handlerInfo.ConstructorArgs);
            return (ISubtypeHandler)result;
        }
    }
}
