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
                ((CancelEventArgs)e).Cancel = chart2 == null;
                return;
            }
            ToolStripItem item = sender as ToolStripItem;
            if (item == null || !(item.Tag is int) || chart2 == null || chart2.ChartHost == null)
                return;
            switch ((int)item.Tag)
            {
                case 0:
                    chart2.ChartHost.AskForScriptsLookupFunction(com.bravoro.zendetro.util.ScriptLookupMode.StrategyLookup);
                    break;
                case 1:
                    chart2.ChartHost.OnNeedRun();
                    break;
                case 2:
                    chart2.ChartHost.OnNeedStop();
                    break;
                case 3:
                    chart2.ChartHost.RemoveAllStrategies();
                    break;
            }
            chart2.Invalidate();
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
