/*
 * An alert action that, when run, asks the owning alert to close one position identified by an id
 * string. It mirrors the cancel action but passes true to the alert calls and reports code 7. Its
 * scripts use ClosePosition and OrderClose. The id comes from a combo box of the alert's position
 * ids, is stored in callBack, and is kept in an XML attribute. With an empty id, Run calls nothing
 * on the alert.
 */
using System;
using System.Collections;
using System.Xml;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.chart
{
	/// <summary>
	/// Summary description for ClosePositionChartAlertAction.
	/// </summary>
	public class ClosePositionChartAlertAction : BaseChartAlertAction
	{
        /// <summary>
        /// Stays empty until it is set through OrderID, callBack or XmlSettings.
        /// </summary>
        string orderID = "";

        public ClosePositionChartAlertAction()
        {
            // Set so the action switches itself off after its first run.
            this.disableAfterRun = true;
        }

        #region BaseChartAlertAction Members

        override public void  Run()
        {
            if (disableAfterRun)
            {
                // Disabling happens before the alert is called, whether or not an id is set.
                Enabled = false;
            }
            if (alert != null && !string.IsNullOrEmpty(orderID))
            {
                // true selects closing a position through the same method that
                // CancelOrderChartAlertAction calls with false.
                alert.OnCancelOrder(true, orderID);
            }
        }

        override public int GetCode()
        {
            return 7;
        }

        public String OrderID
        {
            get
            {
                return orderID;
            }
            set
            {
                orderID = value;
            }
        }
        #endregion

        #region IWorkspaceStorable Members

        override public ArrayList Properties
        {
            get
            {
                ArrayList a = base.Properties;
                String[] pos = new String[] {};
                if (alert != null)
                {
                    // true asks for position ids, matching the "Position Number" label below.
                    pos = alert.OnGetOrdersID(true);
                }
                DynProperty prop = new DynProperty("orderID", orderID, DynProperty.COMBOBOX, "appearance", pos);
                prop.PropertyComment = "Position Number";
                a.Add(prop);
                return a;
            }
        }

        override public void callBack(ArrayList v)
        {
            base.callBack(v);
            // Nothing changes when the list has no "orderID" entry.
            DynProperty prop = DynProperty.getPropertyByName(v, "orderID");
            if (prop != null)
            {
                OrderID = prop.Value.ToString();
            }
        }        
        #endregion

        override public XmlElement XmlSettings
        {
            get
            {
                XmlElement node = base.XmlSettings;
                // ActionCode carries GetCode's value, 7 here, so a loader can tell this action
                // from the others.
                node.SetAttribute("ActionCode", GetCode().ToString());
                node.SetAttribute("orderID", orderID);
                return node;
            }
            set
            {
                base.XmlSettings = value;
                // Reads the attribute the getter writes; its Value is used without a check, so the
                // element must carry it.
                OrderID = value.Attributes["orderID"].Value;
            }
        }
        #region IToolTipProvider Members

        override public string GetToolTip()
        {
            return "Action: " + this.ToString() + "\nPosition Number: " + orderID;
        }
        #endregion

        #region CAACommandProvider Members

        override public string ToScript()
        {
            // For an id 42 this gives ClosePosition("42", 0.0, Symbol, Account); ToScriptEL
            // returns the same text.
            return "ClosePosition(\"" + orderID + "\", 0.0, Symbol, Account);";
        }
        #endregion

        #region CAACommandProviderMQL Members

        override public String ToScriptMQL()
        {
            // For an id 42 this gives OrderClose("42", 0, 0, 0);
            return "OrderClose(\"" + orderID + "\", 0, 0, 0);";
        }
        #endregion

        #region CAACommandProviderMQL Members

        override public String ToScriptEL()
        {
            return "ClosePosition(\"" + orderID + "\", 0.0, Symbol, Account);";
        }
        #endregion
    }
}
