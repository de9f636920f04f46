using System;

namespace com.bravoro.zendetro.util
{
    /// <summary>
    /// A dockable Builder panel: an application panel that names itself (PanelName is the name
    /// the hot-key settings and the workspace use for it).
    /// </summary>
    public interface IApplicationPanel2 : IApplicationPanel
    {
        string PanelName { get; }
    }
}
