using System.Windows.Forms;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls
{
    /// <summary>
    /// Identifies which application owns a workspace.
    /// </summary>
    public enum WorkSpaceOwnerApp
    {
        ProTraderNetStation,
        PTLBuilder,
        /// <summary>The trading terminal (the same owner as ProTraderNetStation).</summary>
        ProTrader = ProTraderNetStation,
        /// <summary>A workspace file that names no owner.</summary>
        Application
    }
}
