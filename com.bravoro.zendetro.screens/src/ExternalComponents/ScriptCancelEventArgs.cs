using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using PTLCompilerServices;

using com.bravoro.zendetro.controls.builder.panels;
using com.bravoro.zendetro.cash.indicators;


namespace ExternalComponents
{
    /// <summary>
    /// Starts not cancelled; the script is held for handlers of ScriptEventHandler.
    /// </summary>
    class ScriptCancelEventArgs : CancelEventArgs
    {
        List<Testing.ScriptBinding> bindings = new List<Testing.ScriptBinding>();
        bool isActive;
        ArrayList items;
        PTLIndicator script;

        /// <summary>
        /// Always sets isActive to true; the items list stays null.
        /// </summary>
        internal ScriptCancelEventArgs(PTLIndicator script) : base(false)
        {
            isActive = true;
            this.script = script;
        }

        /// <summary>The script (indicator) the event is about.</summary>
        internal PTLIndicator Result
        {
            get { return script; }
        }

        /// <summary>A chart (cash item and tester panel) the script is run on.</summary>
        internal void Add(Testing.ScriptBinding binding)
        {
            bindings.Add(binding);
        }

        /// <summary>The charts the handlers bound the script to (a strategy is tested on the first).</summary>
        internal List<Testing.ScriptBinding> Bindings
        {
            get { return bindings; }
        }
    }
}
