/*
 * Declares a parameterless localization interface for builder components and two enums for the
 * script editor: code versus text mode, and the edit-menu commands, including the breakpoint
 * actions.
 */
using System.Windows.Forms;

using Crownwood.DotNetMagic.Common;

using PTLCompilerServices;
using com.bravoro.zendetro.cash;

namespace com.bravoro.zendetro.controls.builder
{
    /// <summary>
    /// Unlike ILocalizible, Localize here takes no resources argument.
    /// </summary>
    interface IBuilderLocalizable
    {
        void Localize();
    }
}

namespace com.bravoro.zendetro.controls.builder.panels
{
    enum EditorMode
    {
        CODE,
        TEXT
    }

    enum EditMenuCommand
    {
        Undo,
        Redo,
        Cut,
        Copy,
        Paste,
        Delete,
        SelectAll,
        Find,
        Replace,
        NewBreakpoint,
        ClearBreakpoints
    }
}
