using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Indicators
{
    /// <summary>Main part of the strategies panel on the chart: its menu and stopping the strategies.</summary>
    internal partial class StrategyTool
    {
        /// <summary>
        /// The menu opening shows the panel's state; an item click runs the item's command on
        /// the chart's strategies.
        /// </summary>
        private void OnMenuAction(object sender, EventArgs e)
        {
            if (e is CancelEventArgs)
            {
                ((CancelEventArgs)e).Cancel = chartPanel == null;
                return;
            }
            ToolStripItem item = sender as ToolStripItem;
            if (item == null || !(item.Tag is int) || chartPanel == null || chartPanel.ChartHost == null)
                return;
            switch ((int)item.Tag)
            {
                case 0:
                    chartPanel.ChartHost.AskForScriptsLookupFunction(com.bravoro.zendetro.util.ScriptLookupMode.StrategyLookup);
                    break;
                case 1:
                    chartPanel.ChartHost.OnNeedRun();
                    break;
                case 2:
                    chartPanel.ChartHost.OnNeedStop();
                    break;
                case 3:
                    chartPanel.ChartHost.RemoveAllStrategies();
                    break;
            }
            chartPanel.Invalidate();
        }

        /// <summary>Stops every strategy the panel shows.</summary>
        public void Stop()
        {
            if (alertRows != null)
                alertRows.Clear();
            expanded = false;
        }
    }
}
