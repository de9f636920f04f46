using System;
using System.Collections;
using System.Threading;
using System.Xml;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.controls.builder;
using ExternalComponents;
using PTLCompilerServices.ProjectDescriptors;
using PTLRuntime;
using PTLRuntime.Shared;
using Testing;
using App.Designers;

namespace Bootstrap
{
	/// <summary>
	/// Runs and debugs the Builder's scripts. SetModule loads the compiled module as an indicator
	/// and hands it to the tester panels (ResultReady), whose charts run it; the indicator's Debug
	/// and Exception events come back here (Processor_Debug, Processor_Exception). At a breakpoint
	/// the script's thread waits until the user picks the next step (TestRunner.SetStep), while the
	/// runner offers the variables of that point to the editor and the watch panel.
	/// </summary>
	internal partial class StartupController
	{
		private readonly Builder builder;
		private readonly TestRunner runner;
		private readonly StrategyTester tester = new StrategyTester();
		private Connection connection;
		private PTLIndicator current;
		private bool running;
		private bool updating;
		private int stepLevel;
		private string stepFunction;

		/// <summary>While stepping, tester charts redraw once per msec + 1 restarts.</summary>
		public int msec = 3;

		public event EventHandler Start;
		public event EventHandler Finish;
		public event EventHandler Stopped;
		public event EventHandler AfterRestart;
		public event ScriptEventHandler ResultReady;
		public event ScriptEventHandler ResultCleared;
		/// <summary>The variables of the stop point were taken (watch panel refresh).</summary>
		public event ScriptWarningHandler ValueChanged;
		/// <summary>A new run began: the watch panel drops the variables it added by itself.</summary>
		public event EventHandler SymbolChanged;

		internal StartupController(Builder builder)
		{
			this.builder = builder;
			runner = new TestRunner(this);
		}

		/// <summary>The stepping state the tester panels follow.</summary>
		public StrategyTester Tester
		{
			get { return tester; }
		}

		/// <summary>True while a script runs under the debugger (a step other than Run was chosen or a breakpoint was hit).</summary>
		public bool IsDebugging
		{
			get { return running && tester.Step != DebuggingStep.None; }
		}

		public TestRunner GetTestRunner()
		{
			return runner;
		}

		/// <summary>The runner, as the watch panel reads the variables from it.</summary>
		public TestRunner getWatch()
		{
			return runner;
		}

		/// <summary>True while the runner is stopped at a point and its variables are being taken.</summary>
		public bool isUpdating()
		{
			return updating;
		}

		public bool IsRunning()
		{
			return running;
		}

		/// <summary>The connection whose quotes a run may use (null: none connected).</summary>
		public void OnConnect(Connection c)
		{
			connection = c;
		}

		public void OnDisconnect()
		{
			connection = null;
		}

		/// <summary>Real-time testing needs a connected connection to replay quotes from.</summary>
		public bool IsConnectionForReplay()
		{
			return connection != null && connection.Connected == "connected.ok";
		}

		/// <summary>
		/// Starts the compiled module: loads it as an indicator, wires its debug and exception
		/// events and hands it to the tester panels. A module that cannot be loaded is reported to
		/// the output (BreakpointSet is not raised).
		/// </summary>
		public void SetModule(ProjectModule module)
		{
			if (module == null)
				return;
			Stop();
			PTLIndicator indicator = Load(module);
			if (indicator == null)
			{
				runner.ReportError("Cannot load " + module.ExeFileName, module.Name);
				return;
			}
			current = indicator;
			// Debug opcodes reach the debugger only in test mode (IsTester is true in the run).
			indicator.RuntimeMode = RuntimeMode.Test;
			runner.Begin(module, indicator);
			running = true;
			tester.OnBeforeStarted();
			if (SymbolChanged != null)
				SymbolChanged(this, EventArgs.Empty);
			if (Start != null)
				Start(this, EventArgs.Empty);
			// The tester panels run a copy that the indicator manager makes from the built file.
			BaseApplication.App.MultiDataCache.IndicatorManager.UpdateScript(module.ExeFileName);
			ScriptCancelEventArgs result = new ScriptCancelEventArgs(indicator);
			if (ResultReady != null)
				ResultReady(this, result);
			RunTest(result);
		}

		private static PTLIndicator Load(ProjectModule module)
		{
			try
			{
				XmlDocument xml = new XmlDocument();
				SharedHelper.GetXmlFromFile(module.ExeFileName, ref xml);
				if (module.ModuleType == ProjectType.Strategy)
					return Strategy.Create(module.ExeFileName, xml);
				Processor proc = new PTLIndicator();
				if (Processor.CreateFromXml(module.ExeFileName, xml, ref proc) != ProcessorCreationCodes.Ok)
					return null;
				return IndicatorManager.InitIndicator(xml, (PTLIndicator)proc);
			}
			catch (Exception ex)
			{
				com.bravoro.zendetro.util.Utils.log("StartupController::Load " + ex.Message);
				return null;
			}
		}

		/// <summary>Ends the current run: a waiting breakpoint is released and the panels drop the script.</summary>
		public void Stop()
		{
			if (!running)
				return;
			running = false;
			runner.End();
			if (Stopped != null)
				Stopped(this, EventArgs.Empty);
			if (ResultCleared != null && current != null)
				ResultCleared(this, new ScriptCancelEventArgs(current));
			current = null;
			if (Finish != null)
				Finish(this, EventArgs.Empty);
		}

		/// <summary>
		/// A breakpoint of a running script. With no step chosen (Run) and no breakpoint reached,
		/// the script goes on; otherwise the runner takes the variables and the script's thread
		/// waits for the next step.
		/// </summary>
		public void Processor_Debug(Processor sender, string breakPoint, GetDataSnapShot dataSnapShot, out DebuggingStep newDebuggingStep)
		{
			newDebuggingStep = tester.Step;
			if (!running)
			{
				newDebuggingStep = DebuggingStep.Stop;
				return;
			}
			if ((tester.Step == DebuggingStep.None || tester.Step == DebuggingStep.Run) && !runner.IsBreakPoint(breakPoint))
				return;
			// Step over goes on to the next statement of the stopped call or of its callers, step out
			// to one of the callers (the runtime lists one "FP n" slot per level of its call stack,
			// from the second call on, so a call from the entry point shows as another function).
			int level = CallLevelOf(dataSnapShot);
			string function = breakPoint.Substring(breakPoint.LastIndexOf('$') + 1);
			bool deeper = level > stepLevel || (level == stepLevel && function != stepFunction);
			if (((tester.Step == DebuggingStep.StepOver && deeper) || (tester.Step == DebuggingStep.StepOut && (level > stepLevel || (level == stepLevel && function == stepFunction)))) && !runner.IsBreakPoint(breakPoint))
				return;
			updating = true;
			try
			{
				newDebuggingStep = runner.Break(sender, breakPoint, dataSnapShot);
				stepLevel = level;
				stepFunction = function;
			}
			finally
			{
				updating = false;
			}
			tester.Step = newDebuggingStep;
			if (AfterRestart != null)
				AfterRestart(this, EventArgs.Empty);
			if (newDebuggingStep == DebuggingStep.Stop)
				Stop();
		}

		/// <summary>The call level of a stop: the number of call stack slots its variables list.</summary>
		private static int CallLevelOf(GetDataSnapShot dataSnapShot)
		{
			int level = 0;
			Hashtable snapshot = dataSnapShot != null ? dataSnapShot() : null;
			if (snapshot != null)
				foreach (object key in snapshot.Keys)
					if (key.ToString().StartsWith("FP "))
						level++;
			return level;
		}

		internal void OnValueChanged(App.Descriptions.ScriptWarningEventArgs e)
		{
			if (ValueChanged != null)
				ValueChanged(this, e);
		}

		/// <summary>An exception in the script is shown in the output; the run stops.</summary>
		public void Processor_Exception(Processor sender, string breakPoint, string excMessage, out bool stop)
		{
			runner.ReportError(excMessage, sender != null ? sender.ProjectName : "", TestRunner.LineOf(breakPoint));
			stop = true;
		}
	}

	/// <summary>The stepping state of a run as the tester panels see it.</summary>
	internal class StrategyTester
	{
		/// <summary>The step chosen last (None: run freely).</summary>
		public DebuggingStep Step = DebuggingStep.None;

		public event SimpleHandler BeforeStarted;

		internal void OnBeforeStarted()
		{
			Step = DebuggingStep.None;
			if (BeforeStarted != null)
				BeforeStarted();
		}
	}
}
