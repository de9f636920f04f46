/*
 * Declares a Session subclass that passes the FIX version and the order-session flag to the base.
 * Its constructor also reads the calling assembly's directory into a local.
 */
using System.Reflection;
using System.IO;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using QuickFix;
using QuickFix42;

namespace TTVendor
{
    internal class HotspotSession : Session
    {
        #region Constructor

        public HotspotSession(string fixVersion, bool isOrderSession) : base(fixVersion, isOrderSession)
        {
            string path = Assembly.GetCallingAssembly().Location;            path = Path.GetDirectoryName(path);
        }

        #endregion
    }
}
