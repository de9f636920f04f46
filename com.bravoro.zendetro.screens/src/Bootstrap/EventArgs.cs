/*
 * This file holds event data for script modules. ModuleEventArgs keeps a module name and a source
 * line, exposes both read-only, and has a writable Enabled flag that starts true.
 * ScriptErrorEventArgs adds an error message and records -1 as the line when it is built without
 * one.
 */
using System;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.cash.indicators;

namespace Bootstrap
{
    class ModuleEventArgs : System.EventArgs
    {
        protected string ModuleName;
        protected int Line;

        /// <summary>
        /// Protected, so only derived classes can create instances; the fields stay protected so
        /// subclasses can set Line after construction.
        /// </summary>
        protected ModuleEventArgs(string moduleName, int line)
        {
            ModuleName = moduleName;
            Line = line;
        }

        /// <summary>The module (script) the event is about.</summary>
        internal string Module
        {
            get { return ModuleName; }
        }

        /// <summary>The source line, -1 when there is none.</summary>
        internal int StartLine
        {
            get { return Line; }
        }

        /// <summary>Whether the breakpoint or error applies (a disabled one is only reported).</summary>
        internal bool Enabled = true;
    }
}
namespace Testing
{
    class ScriptErrorEventArgs : Bootstrap.ModuleEventArgs
    {
        string errorMessage;
        internal ScriptErrorEventArgs(string message, string moduleName)
            : base(moduleName, -1)
        {
            errorMessage = message;
        }
        /// <summary>
        /// Chains to the two-argument constructor, which sets the line to -1, then overwrites it
        /// with the given line.
        /// </summary>
        internal ScriptErrorEventArgs(string message, string moduleName, int line)
            : this(message, moduleName)
        {
            Line = line;
        }

        internal string Message
        {
            get { return errorMessage; }
        }

        /// <summary>
        /// Returns the same text as the Message property.
        /// </summary>
        internal string getText()
        {
            return errorMessage;
        }
    }
}
