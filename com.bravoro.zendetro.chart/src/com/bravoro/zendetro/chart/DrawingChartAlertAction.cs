/*
 * An alert action whose Run only disables it when disableAfterRun is set and calls nothing on the
 * alert. It reports code 4, and its tooltip is its name followed by a newline.
 */
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.chart
{
	/// <summary>
	/// Summary description for DrawingChartAlertAction.
	/// </summary>
	public class DrawingChartAlertAction : BaseChartAlertAction
	{
        override public void Run()
        {
            if (disableAfterRun)
            {
                Enabled = false;
            }
        }

        override public int GetCode()
        {
            return 4;
        }

        #region IToolTipProvider Members

        override public string GetToolTip()
        {
            return "Alert action: "+this.ToString()+"\n";
        }
        #endregion
    }
}
