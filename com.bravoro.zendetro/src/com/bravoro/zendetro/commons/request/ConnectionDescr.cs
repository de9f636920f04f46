/*
 * Immutable description of how to connect: an optional proxy address with credentials, plus an SSL
 * flag. The single-flag constructor fills every proxy field with an empty string, and Empty
 * returns that form with SSL off.
 */
using System;

namespace com.bravoro.zendetro.commons.request
{
    public struct ConnectionDescr
    {
        public readonly string ProxyAddress;
        public readonly string ProxyUser;
        public readonly string ProxyPassword;
        public readonly bool UseSSL;
        public ConnectionDescr(string proxyAddress, string proxyUser, string proxyPassword, bool useSSL)
        {
            ProxyAddress = proxyAddress;
            ProxyPassword = proxyPassword;
            ProxyUser = proxyUser;
            UseSSL = useSSL;
        }
        public ConnectionDescr(bool useSSL)
            : this(String.Empty, String.Empty, String.Empty, useSSL)
        { }
        /// <summary>
        /// Builds a new value on each read, with the proxy fields set to empty strings rather than
        /// null.
        /// </summary>
        public static ConnectionDescr Empty
        {
            get
            {
                return new ConnectionDescr(false);
            }
        }
    }
}
