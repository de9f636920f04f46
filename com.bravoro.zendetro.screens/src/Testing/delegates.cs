/*
 * Declares delegate types for strategy results, ids, parameterless actions, script events, errors
 * and warnings, plus warning event data and a set of static keyword lookup tables.
 */
using PTLCompilerServices;
using Testing;
using App.Designers;
using ExternalComponents;

namespace Testing
{
    internal delegate void StrategyResultHandler(Bootstrap.TradeReport strategyResult);
}

namespace App.Designers
{
    internal delegate void IdHandler(string id);
}

namespace ExternalComponents
{
    internal delegate void ActionHandler2();
}

namespace Testing
{
    /// <summary>
    /// Handlers get a cancelable args object, which they can fill with chart bindings or mark with
    /// Cancel.
    /// </summary>
    internal delegate void ScriptEventHandler(object sender, ExternalComponents.ScriptCancelEventArgs sea);
}

namespace App.Designers
{
    internal delegate void SimpleHandler();
}

namespace Bootstrap
{
    /// <summary>
    /// Errors are raised with the StartupController as sender, and the args carry the module, the
    /// line and the message.
    /// </summary>
    internal delegate void DiagnosticErrorHandler(StartupController sender, Testing.ScriptErrorEventArgs eea);
}

namespace Testing
{
    internal delegate void ScriptWarningHandler(Bootstrap.StartupController sender, App.Descriptions.ScriptWarningEventArgs eea);
}

namespace App.Descriptions
{
    internal class ScriptWarningEventArgs : Bootstrap.ModuleEventArgs
    {
        /// <summary>
        /// Adds nothing to ModuleEventArgs, so a warning is identified only by its module and line.
        /// </summary>
        internal ScriptWarningEventArgs(string moduleName, int line) : base(moduleName, line) { }
    }
}

namespace Bootstrap
{
    /// <summary>
    /// Static string-to-int tables, one per token category, shared by the whole program rather than
    /// per instance. The fields have no initializers, so each one is null until it is assigned.
    /// </summary>
    internal class KeywordTables
    {
        internal static System.Collections.Generic.Dictionary<string, int> Keywords;
        internal static System.Collections.Generic.Dictionary<string, int> Functions;
        internal static System.Collections.Generic.Dictionary<string, int> Constants;
        internal static System.Collections.Generic.Dictionary<string, int> Types;
        internal static System.Collections.Generic.Dictionary<string, int> Operators;
        internal static System.Collections.Generic.Dictionary<string, int> Directives;
        internal static System.Collections.Generic.Dictionary<string, int> Properties;
        internal static System.Collections.Generic.Dictionary<string, int> Events;
        internal static System.Collections.Generic.Dictionary<string, int> Identifiers;
        internal static System.Collections.Generic.Dictionary<string, int> Comments;
        internal static System.Collections.Generic.Dictionary<string, int> Literals;
        internal static System.Collections.Generic.Dictionary<string, int> Separators;
        internal static System.Collections.Generic.Dictionary<string, int> Modifiers;
    }
}
