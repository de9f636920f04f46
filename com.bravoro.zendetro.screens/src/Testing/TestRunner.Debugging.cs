using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Bootstrap;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.interpvariables;
using PTLCompilerServices.ProjectDescriptors;
using PTLRuntime;
using PTLRuntime.Shared;
using App.Designers;

namespace Testing
{
	/// <summary>
	/// The run of one script under the debugger: where it stopped (the breakpoint, the variables
	/// of that point), the step chosen to go on, and the strategy test results.
	/// </summary>
	internal partial class TestRunner
	{
		private readonly ManualResetEvent resume = new ManualResetEvent(false);
		private Hashtable snapshot = new Hashtable();
		private bool paused;
		private bool disposed = true;
		private string module = "";
		private int line = -1;
		private TestResults results;
		private DebugData debugData;

		/// <summary>The editor offers code completion.</summary>
		public bool UseIntellisense = true;

		/// <summary>Raised when the script goes on from a breakpoint (module and line it left).</summary>
		public event ScriptWarningHandler BreakpointReached;
		/// <summary>Raised when the stop line is to be cleared.</summary>
		public event EventHandler BreakpointReset;
		/// <summary>Raised when the script stops at a breakpoint (module and line).</summary>
		public event DiagnosticErrorHandler BreakpointSet;

		private void Initialize()
		{
			variables = new Hashtable();
			haltedStacks = new ArrayList();
			results = new TestResults();
			debugData = new DebugData(this);
			dStep = DebuggingStep.None;
			enabled = true;
		}

		public DebugData DebugData
		{
			get { return debugData; }
		}

		public TestResults GetResults()
		{
			return results;
		}

		/// <summary>A new run of the module's indicator begins.</summary>
		internal void Begin(ProjectModule module, Processor processor)
		{
			projectModule = module;
			this.processor = processor;
			processor.Debug += new DebugEventDelegate(tester.Processor_Debug);
			processor.Exception += new ExceptionEventDelegate(tester.Processor_Exception);
			this.module = module.Name;
			disposed = false;
			dStep = DebuggingStep.None;
			snapshot = new Hashtable();
		}

		/// <summary>The run ends: a waiting script is released with Stop.</summary>
		internal void End()
		{
			if (processor != null)
			{
				processor.Debug -= new DebugEventDelegate(tester.Processor_Debug);
				processor.Exception -= new ExceptionEventDelegate(tester.Processor_Exception);
			}
			disposed = true;
			dStep = DebuggingStep.Stop;
			resume.Set();
			debugData.OnClear();
		}

		/// <summary>The line of a breakpoint text ("line$lexem$function"), -1 when there is none.</summary>
		internal static int LineOf(string breakPoint)
		{
			int result;
			if (breakPoint != null && int.TryParse(breakPoint.Split('$')[0], out result))
				return result;
			return -1;
		}

		/// <summary>The editor line of a breakpoint text: its line in the compiled text mapped back through the module's code lines.</summary>
		internal int SourceLineOf(string breakPoint)
		{
			int result = LineOf(breakPoint);
			PTLCompilerServices.SourceCodeCollection.ICodeLines lines = projectModule != null ? projectModule.CodeLinesCollection : null;
			if (result >= 0 && lines != null)
			{
				PTLCompilerServices.Executing.IBreakPointInfo info = PTLCompilerServices.Executing.BreakPointInfo.Parse(breakPoint);
				if (lines.VirtualToReal(info))
					result = info.LineMark;
			}
			return result;
		}

		/// <summary>True when the module's editor holds a breakpoint on the line of breakPoint.</summary>
		internal bool IsBreakPoint(string breakPoint)
		{
			com.bravoro.zendetro.controls.builder.panels.Editor editor = projectModule != null ? projectModule.Editor as com.bravoro.zendetro.controls.builder.panels.Editor : null;
			if (editor == null)
				return false;
			// Asked at every statement of a run: the line is mapped only when the editor has breakpoints.
			ArrayList lines = editor.GetBreakpointLines();
			return lines.Count > 0 && lines.Contains(SourceLineOf(breakPoint));
		}

		internal void ReportError(string message, string moduleName)
		{
			ReportError(message, moduleName, -1);
		}

		internal void ReportError(string message, string moduleName, int errorLine)
		{
			com.bravoro.zendetro.util.Utils.log("TestRunner: " + moduleName + " (" + errorLine + "): " + message);
		}

		/// <summary>
		/// The script stopped at breakPoint: the variables are taken, the editor shows the line,
		/// and the caller's thread waits for SetStep (the UI thread keeps handling messages while it
		/// waits). Returns the chosen step.
		/// </summary>
		internal DebuggingStep Break(Processor sender, string breakPoint, GetDataSnapShot dataSnapShot)
		{
			snapshot = dataSnapShot != null ? (dataSnapShot() ?? new Hashtable()) : new Hashtable();
			line = SourceLineOf(breakPoint);
			resume.Reset();
			paused = true;
			if (BreakpointReached != null)
				BreakpointReached(tester, new App.Descriptions.ScriptWarningEventArgs(module, line));
			tester.OnValueChanged(new App.Descriptions.ScriptWarningEventArgs(module, line));
			while (!resume.WaitOne(10))
			{
				if (!disposed && IsUiThread())
					Application.DoEvents();
				if (disposed)
					break;
			}
			paused = false;
			if (BreakpointReset != null)
				BreakpointReset(this, EventArgs.Empty);
			debugData.OnClear();
			return dStep;
		}

		private static bool IsUiThread()
		{
			// The Builder's window: the first open form may be one of another thread (the start screens).
			return com.bravoro.zendetro.controls.builder.Builder.Instance != null && !com.bravoro.zendetro.controls.builder.Builder.Instance.InvokeRequired;
		}

		/// <summary>The next step of a paused script (Run, StepInto, StepOver, StepOut or Stop).</summary>
		public void SetStep(DebuggingStep step)
		{
			dStep = step;
			if (step == DebuggingStep.Stop && !paused)
				tester.Stop();
			resume.Set();
		}

		public bool IsPaused()
		{
			return paused;
		}

		public bool IsDisposed()
		{
			return disposed;
		}

		/// <summary>True while the script waits at a breakpoint.</summary>
		public bool IsBreakToDebug()
		{
			return paused;
		}

		/// <summary>The variable of the stop point with that name, or null.</summary>
		public object FindVariableByName(string name)
		{
			if (name == null)
				return null;
			// The runtime names locals "local.x" and globals "Module.x"; the editor and the watch ask for "x".
			return snapshot[name] ?? snapshot["local." + name] ?? snapshot[module + "." + name];
		}

		public string VariableAsString(object variable)
		{
			IReferenceProxy proxy = variable as IReferenceProxy;
			object value = proxy != null ? proxy.GetValue() : variable;
			if (value == null)
				return "null";
			ICollection list = value as ICollection;
			if (list != null && !(value is string))
			{
				List<string> parts = new List<string>();
				foreach (object o in list)
					parts.Add(o == null ? "null" : o.ToString());
				return "[" + string.Join(", ", parts.ToArray()) + "]";
			}
			return value.ToString();
		}

		/// <summary>The watch item of a variable of the stop point; read-only when there is no such variable.</summary>
		public SpecialVariableItemBase getInterpretableById(string id, bool useLocals, out bool isReadOnly, bool create)
		{
			IReferenceProxy proxy = FindVariableByName(id) as IReferenceProxy;
			isReadOnly = proxy == null;
			return proxy == null ? null : new SpecialVariableItemBase(id, proxy);
		}

		public string getValue(SpecialVariableItemBase item)
		{
			return VariableAsString(item.Reference);
		}

		/// <summary>Names and values of all variables of the stop point.</summary>
		public Dictionary<string, string> getVarsIds()
		{
			Dictionary<string, string> res = new Dictionary<string, string>();
			foreach (DictionaryEntry e in snapshot)
				res[e.Key.ToString()] = VariableAsString(e.Value);
			return res;
		}

		/// <summary>Sets a variable of the stop point from text (a number when it reads as one).</summary>
		public void setValueById(string id, string value)
		{
			IReferenceProxy proxy = FindVariableByName(id) as IReferenceProxy;
			if (proxy == null)
				return;
			double number = 0;
			object old = proxy.GetValue();
			// A number keeps the variable's type (an int stays an int).
			if (value != null && CommonLib.Utils.TryParseDouble(value, ref number))
				proxy.SetValue(old != null && old.GetType().IsPrimitive ? Convert.ChangeType(number, old.GetType()) : number);
			else
				proxy.SetValue(value);
		}
	}

	/// <summary>What the editor asks about the debugger: whether it stands at a breakpoint, and when its stop marks go.</summary>
	internal class DebugData
	{
		private readonly TestRunner runner;

		public event SimpleHandler Clear;

		internal DebugData(TestRunner runner)
		{
			this.runner = runner;
		}

		public bool IsBreakToDebug()
		{
			return runner.IsBreakToDebug();
		}

		internal void OnClear()
		{
			if (Clear != null)
				Clear();
		}
	}

	internal delegate void TradeReportHandler(TradeReport result);
	internal delegate void ReportIdHandler(string id);

	/// <summary>The strategy test reports of the session, with add/remove/clear notifications.</summary>
	internal class TestResults
	{
		private readonly List<TradeReport> reports = new List<TradeReport>();
		private TradeReportHandler added;
		private ReportIdHandler removed;
		private SimpleHandler cleared;

		public void AddResultAdded(TradeReportHandler h) { added += h; }
		public void RemoveResultAdded(TradeReportHandler h) { added -= h; }
		public void AddResultRemoved(ReportIdHandler h) { removed += h; }
		public void RemoveResultRemoved(ReportIdHandler h) { removed -= h; }
		public void AddResultsCleared(SimpleHandler h) { cleared += h; }
		public void RemoveResultsCleared(SimpleHandler h) { cleared -= h; }

		public List<TradeReport> GetReports()
		{
			return new List<TradeReport>(reports);
		}

		public void AddResult(TradeReport report)
		{
			reports.Add(report);
			if (added != null)
				added(report);
		}

		/// <summary>Removes the report whose id (its Comment) is given.</summary>
		public void RemoveResult(string id)
		{
			int i = reports.FindIndex(delegate(TradeReport r) { return r.Comment == id; });
			if (i < 0)
				return;
			reports.RemoveAt(i);
			if (removed != null)
				removed(id);
		}

		public void ClearAll()
		{
			reports.Clear();
			if (cleared != null)
				cleared();
		}
	}
}
