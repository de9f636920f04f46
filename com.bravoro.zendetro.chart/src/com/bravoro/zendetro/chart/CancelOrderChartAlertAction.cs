/*
 * An alert action that, when run, asks the owning alert to cancel one order identified by an id
 * string. The id is picked in a combo box filled with the alert's order ids and is stored back in
 * callBack. It is saved to and loaded from an XML attribute and inserted into the generated script
 * lines. With an empty id, Run calls nothing on the alert.
 */
using System;
using System.Collections;
using System.Xml;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.chart
{
	/// <summary>
	/// Summary description for CancelOrderChartAlertAction.
	/// </summary>
	public class CancelOrderChartAlertAction : BaseChartAlertAction
	{
        /// <summary>
        /// Stays empty until it is set through OrderID, callBack or XmlSettings.
        /// </summary>
        string orderID = "";

        public CancelOrderChartAlertAction()
        {
            // Set so the action switches itself off after its first run.
            this.disableAfterRun = true;
        }

        #region BaseChartAlertAction Members

        override public void  Run()
        {
            if (disableAfterRun)
            {
                // Disabling happens before the alert is called, and it happens even when the id is
                // empty or there is no alert.
                Enabled = false;
            }
            if (alert != null && !string.IsNullOrEmpty(orderID))
            {
                // false selects an order cancel; ClosePositionChartAlertAction calls the same
                // method with true.
                alert.OnCancelOrder(false, orderID);
            }
        }

        override public int GetCode()
        {
            return 6;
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
                // Without an alert, the combo box gets an empty list of choices.
                if (alert != null)
                {
                    pos = alert.OnGetOrdersID(false);
                }
                DynProperty prop = new DynProperty("orderID", orderID, DynProperty.COMBOBOX, "appearance", pos);
                prop.PropertyComment = "Order Number";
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
                // ActionCode carries GetCode's value, 6 here, beside the id.
                node.SetAttribute("ActionCode", GetCode().ToString());
                node.SetAttribute("orderID", orderID);
                return node;
            }
            set
            {
                base.XmlSettings = value;
                // Reads the attribute that the getter writes; its Value is used without a check,
                // so the element must carry it.
                OrderID = value.Attributes["orderID"].Value;
            }
        }
        #region IToolTipProvider Members

        override public string GetToolTip()
        {
            return "Action: " + this.ToString() + "\nOrder Number: " + orderID;
        }
        #endregion

        #region CAACommandProvider Members

        override public String ToScript()
        {
            // For an id 42 this gives CancelOrder("42", Symbol, Account); ToScriptEL returns the
            // same text.
            return "CancelOrder(\"" + orderID + "\", Symbol, Account);";
        }

        override public String ToScriptMQL()
        {
            return "OrderDelete(\"" + orderID + "\");";
        }

        override public String ToScriptEL()
        {
            return "CancelOrder(\"" + orderID + "\", Symbol, Account);";
        }
        #endregion
    }
}
