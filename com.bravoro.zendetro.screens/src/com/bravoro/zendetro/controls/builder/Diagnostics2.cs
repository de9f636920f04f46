/*
 * Connects builder panels to a Solution's compilation. BeforeCompilation and AfterCompilation
 * listeners are added to and removed from the solution's own events, while error handlers are kept
 * in a private delegate. The constructor subscribes solution_AfterCompilation once, and each
 * unsuccessful compilation then produces one ScriptErrorEventArgs for the error handlers.
 */
using System;
using PTLCompilerServices.ProjectDescriptors;

namespace com.bravoro.zendetro.controls.builder
{
    /// <summary>
    /// The compiler as the Builder's panels see it: the solution's BeforeCompilation and
    /// AfterCompilation events, and error handlers that get one ScriptErrorEventArgs per error of
    /// a failed compilation.
    /// </summary>
    internal class Diagnostics2
    {
        internal delegate void DiagnosticErrorHandler(object sender, Testing.ScriptErrorEventArgs e);

        private readonly Solution solution;
        private DiagnosticErrorHandler errorHandlers;

        internal Diagnostics2(Solution solution)
        {
            this.solution = solution;
            solution.AfterCompilation += new CompilationEventHandler(solution_AfterCompilation);
        }

        internal void AddErrorHandler(DiagnosticErrorHandler handler)
        {
            // This is a multicast delegate: a handler added twice is called twice, and each
            // removal takes off one copy.
            errorHandlers += handler;
        }

        internal void RemoveErrorHandler(DiagnosticErrorHandler handler)
        {
            errorHandlers -= handler;
        }

        internal event EventHandler BeforeCompilation
        {
            add { solution.BeforeCompilation += value; }
            remove { solution.BeforeCompilation -= value; }
        }

        internal event CompilationEventHandler AfterCompilation
        {
            add { solution.AfterCompilation += value; }
            remove { solution.AfterCompilation -= value; }
        }

        private void solution_AfterCompilation(ProjectModule sender, CompilationEventArgs e)
        {
            if (e.Successful || errorHandlers == null)
                return;
            // The error text is e.Message directly followed by e.ExpectedList(). A null sender
            // leaves the module name empty.
            string moduleName = sender != null ? ((Module)sender).Name : "";
            errorHandlers(this, new Testing.ScriptErrorEventArgs(e.Message + e.ExpectedList(), moduleName, e.LineNumber));
        }
    }
}
