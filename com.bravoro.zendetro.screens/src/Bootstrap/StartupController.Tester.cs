using System;
using System.Collections;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.controls.builder.panels;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using ExternalComponents;
using PTLRuntime.Shared;
using Testing;

namespace Bootstrap
{
	/// <summary>
	/// The strategy tester. A strategy the tester panel bound to its chart (ScriptBinding) runs in
	/// test mode on TEST_INSTRUMENT of the TESTER connection, which replays the chart's bars as
	/// quotes ("Reset" with the CashItem and the selected range, then "Next" until none is left).
	/// The chart follows bar by bar (TestQuote); at the end the tester's report goes to the chart
	/// (ShowResults) and the trade statistics with the account ledger to the strategy results.
	/// </summary>
	internal partial class StartupController
	{
		private const string TesterName = "TESTER";

		/// <summary>Tests a strategy result on the first chart a tester panel bound it to.</summary>
		private void RunTest(ScriptCancelEventArgs result)
		{
			Strategy strategy = result.Result as Strategy;
			if (strategy == null || result.Cancel || result.Bindings.Count == 0)
				return;
			ScriptBinding binding = result.Bindings[0];
			Thread thread = new Thread(delegate() { Replay(strategy, binding); });
			thread.IsBackground = true;
			thread.Start();
		}

		/// <summary>The TESTER connection of the application, added and connected when missing (it has no login parameters).</summary>
		private static Connection ConnectTester()
		{
			ConnectionList list = BaseApplication.App.ConnectionList;
			Connection tester = list.Contains(TesterName) ? list[TesterName] : list.Add(new TesterConnection(TesterName) { HistorySettings = new Hashtable() });
			list.BeginConnectCallback(tester);
			return tester;
		}

		/// <summary>
		/// Runs on its own thread: the replay goes on while this run lasts; a pause asked by the
		/// chart waits like a breakpoint (Run goes on, Stop ends the test). Each step also asks the
		/// tester's report, whose IsNewBar moves the chart and whose last state is shown at the end.
		/// </summary>
		private void Replay(Strategy strategy, ScriptBinding binding)
		{
			TesterPanel panel = binding.TesterView;
			try
			{
				IOrderStream stream = ConnectTester().OrderStream;
				QuoteCache quotes = BaseApplication.App.MultiDataCache.GetQuoteCache(TesterName);
				// The tester offers no Account property (PropertiesForTester): the strategy trades on TESTER's account.
				strategy.Account = BaseApplication.App.MultiDataCache.GetDataCache(TesterName).getSortedAccounts()[0].FullAccString;
				DateTime begin = DateTime.Now;
				// Each test starts on an empty series of the instrument under test, so the strategy reads only the bars the replay builds.
				quotes["TEST_INSTRUMENT", binding.Item.Period, false].Clear();
				BaseApplication.App.MultiDataCache.AddStrategy(strategy, "TEST_INSTRUMENT(" + TesterName + ")", binding.Item.Period, false);
				stream.SendMessageToVendor(new Hashtable { { "tester", strategy.PropertiesForTester() }, { "Reset", true }, { "CashItem", binding.Item }, { "StartIndex", panel.GetStartIndex() }, { "EndIndex", panel.GetEndIndex() } });
				panel.Invoke((MethodInvoker)delegate { panel.OnStartTesting(strategy); });
				Hashtable step = new Hashtable { { "Next", null }, { "Report", null } };
				while (running && current == strategy)
				{
					stream.SendMessageToVendor(step);
					QuoteMessage quote = step["Next"] as QuoteMessage;
					if (quote == null)
						break;
					// The strategy takes each quote (and trades on it) before the next one is replayed.
					while (quotes.Count > 0 || quotes.State != CommonLib.BufferedProcessor.TH_ENTERED_WAITER)
						Thread.Sleep(1);
					if ((bool)((Hashtable)step["Report"])["IsNewBar"] && (bool)panel.Invoke(new Func<QuoteMessage, bool>(panel.TestQuote), quote)
						&& runner.Break(strategy, null, null) == DebuggingStep.Stop)
						break;
				}
				if (current != null && current != strategy)
					return; // a newer run took the panel over
				Hashtable query = new Hashtable { { "user", TestApplication.DemoUser.ToLower() }, { "begin", begin }, { "end", DateTime.Now.AddSeconds(1) }, { "reporttype", 3 } };
				XmlDocument statistic = stream.GetReport(query);
				query["reporttype"] = 1;
				TradeReport report = new TradeReport(statistic, stream.GetReport(query)) { Title = strategy.Name, Comment = DateTime.Now.Ticks.ToString() };
				panel.Invoke((MethodInvoker)delegate
				{
					panel.OnEndTesting();
					panel.ShowResults((Hashtable)step["Report"]);
					runner.GetResults().AddResult(report);
					// A test that ran to its end keeps its trades on the chart (no ResultCleared).
					if (current == strategy)
						current = null;
					Stop();
				});
			}
			catch (Exception ex)
			{
				runner.ReportError(ex.Message, strategy.ProjectName);
				// A test that failed ends its run too, so Run is offered again (unless the Builder has closed).
				if (builder.IsHandleCreated)
					builder.BeginInvoke((MethodInvoker)delegate
					{
						panel.OnEndTesting();
						if (current == strategy)
							Stop();
					});
			}
			finally
			{
				BaseApplication.App.MultiDataCache.OnStrategyEdit(strategy, EditActions.Delete);
			}
		}
	}
}
