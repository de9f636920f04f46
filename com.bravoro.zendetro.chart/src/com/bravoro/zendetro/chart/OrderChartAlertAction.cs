/*
 * An alert action that, when run, hands a table of order parameters to the owning alert to open an
 * order. The table is keyed by the string constants below and travels whole through the property
 * editor. It is flattened into separate XML attributes for saving and turned into a SubmitOrder
 * script call and a short tooltip summary. The script and XML code cast each value to a fixed
 * type. So the table must hold doubles for prices and amounts, ints for operation, duration and
 * order type, and strings for symbol, account and route.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Xml;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.chart
{   
    /// <summary>
    /// Summary description for OrderChartAlertAction.
    /// </summary>
    public class OrderChartAlertAction : BaseChartAlertAction
    {
        /// <summary>
        /// Null until it is set through ParamTable, callBack or an XmlSettings element with a
        /// Symbol attribute. While it is null, Run passes null to the alert, the scripts return a
        /// placeholder comment and the tooltip shows &lt;Empty&gt;.
        /// </summary>
        private Hashtable orderParams = null;

        // { Order params 
        public const String VALUE_OPERATION = "lBuySell"; // ENBuySellEx
        /// <summary>
        /// The constants here are the keys that the script, XML and tooltip code look up in
        /// orderParams.
        /// </summary>
        public const String VALUE_AMOUNT = "lVolume";
        public const String VALUE_SYMBOL = "bstrSymbol"; // CString
        public const String VALUE_PRICE = "dPrice"; // double
        public const String VALUE_STOPPRICE = "dStopPrice"; // double
        public const String VALUE_DURATION = "lTif"; // ENTifType
        public const String VALUE_ORDERTYPE = "lOrdType"; // ENOrderTypeEx
        public const String VALUE_QTYSHOW = "lDisplayQty"; // long
        public const String VALUE_ACCOUNT= "pAcc";
        public const String VALUE_ROUTE = "bstrMarket"; // CString
        public const String VALUE_PREF = "bstrPrefMMID"; // CString
        public const String VALUE_PRICEOTHER = "dPriceOther"; // double
        public const String VALUE_PRCEOTHER2 = "dPriceOther2"; // double
        public const String VALUE_TIMEACTIVATE = "timeActivate"; // time
        public const String VALUE_TIMEEXPIRE = "timeExpire"; // time
        public const String VALUE_EXPMONTH = "lExpMonth"; // long 
        public const String VALUE_EXPYEAR = "lExpYear"; // long
        public const String VALUE_EXPDAY = "lExpDay"; //long
        public const String VALUE_STRIKEPRICE = "dStrikePrice"; // double
        public const String VALUE_CONDTYPE = "lCondType"; // ENConditionType
        public const String VALUE_PRICEVSSPEED = "lPriceVsSpeed"; // enCondAccelerate
        public const String VALUE_BOUNDORDER = "bstrBoundTo"; // CString
        // Private value
        public const String VALUE_CONFIRMMESSAGE = "confirmMessage";
        // Extended order params
        public const String VALUE_STOPLOSS = "slPrice"; // double
        public const String VALUE_TAKEPROFIT = "tpPrice"; //double
        public const String VALUE_RANGE = "range"; //double, if 0 there are no limits
        // } Order params 

        public Hashtable ParamTable
        {
            get
            {
                return orderParams;
            }
            // Stores the reference it is given, so later changes to that table are seen by Run,
            // the scripts and XmlSettings.
            set
            {
                orderParams = value;
            }
        }

        #region BaseChartAlertAction Members

        override public void  Run()
        {
            if (disableAfterRun)
            {
                Enabled = false;
            }
            if (alert != null)
            {
                // The table reference is passed as it is, and may be null.
                alert.OnOpenOrder(orderParams);
            }
        }

        override public int GetCode()
        {
            return 3;
        }
        #endregion

        #region IWorkspaceStorable Members

        override public ArrayList Properties
        {
            get
            {
                ArrayList a = base.Properties;
                // The whole table is a single ORDER_PROPS entry, so the editor works on the table
                // rather than on separate fields.
                DynProperty prop = new DynProperty(
                    "orderProps",
                    orderParams,
                    DynProperty.ORDER_PROPS,
                    "appearance");
                prop.PropertyComment = "Order properties";
                a.Add(prop);
                return a;
            }
        }

        override public void callBack(ArrayList v)
        {
            base.callBack(v);
            DynProperty prop = DynProperty.getPropertyByName(v, "orderProps");
            if (prop != null)
            {
                // The edited value replaces the table reference outright; nothing changes when the
                // list lacks "orderProps".
                orderParams = (Hashtable)prop.Value;
            }

        }
        #endregion

        public OrderChartAlertAction()
        {
            this.disableAfterRun = true;
        }

        /// <summary>
        /// Turns a number's text into one with a point and a fractional part: "1,5" becomes "1.5",
        /// "2" becomes "2.0", and "0.25" is unchanged. Null or empty text is returned as it came.
        /// </summary>
        private string FormatDouble(String value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return value;
            }
            if (value.Contains(","))
            {
                value = value.Replace(',', '.');
            }
            else
            {
                if (!value.Contains("."))
                {
                    value += ".0";
                }
            }
            return value;
        }

        override public String ToScript()
        {
            if (orderParams == null)
            {
                return "// <Empty order params>";
            }

            // Unboxing needs a boxed double under the amount key. Any double key used below that
            // is missing, such as stop loss or take profit, makes its cast throw a
            // NullReferenceException, so the table must carry every key read here.
            double oamount = (double) orderParams[VALUE_AMOUNT];
            if (!BaseApplication.App.Settings.ShowLots)
            {
                // When lots are not shown, the amount is divided by the symbol's lot size; for
                // example, an amount of 500 with a lot size of 100 is written as 5.
                oamount = oamount / BaseApplication.App.MultiDataCache.getLotSize((string) orderParams[VALUE_SYMBOL], null);
            }

            String buffer = "SubmitOrder(";

            buffer += "\"" + (String)orderParams[VALUE_SYMBOL] + "\", ";
            buffer += "" + (int)orderParams[VALUE_OPERATION] + ", ";
            // An amount of 5 prints as "5" and is written as 5.0; under a comma culture, 2.5
            // prints as "2,5" and is written as 2.5.
            buffer += FormatDouble(oamount.ToString().Replace(',', '.')) + ", ";
            buffer += FormatDouble(((double)orderParams[VALUE_PRICE]).ToString()) + ", ";
            buffer += FormatDouble(((double)orderParams[VALUE_STOPPRICE]).ToString()) + ", ";
            buffer += "" + (int)orderParams[VALUE_DURATION] + ", ";
            buffer += "" + (int)orderParams[VALUE_ORDERTYPE] + ", ";
            buffer += "\"" + (String)orderParams[VALUE_ACCOUNT] + "\", ";
            buffer += "\"" + (String)orderParams[VALUE_ROUTE] + "\", ";
            buffer += "D'9999.12.12', "; // XpirationDate
            buffer += "\"\", "; // Pref MM ID
            buffer += "\"\", "; // Bound Order
            buffer += FormatDouble(((double)orderParams[VALUE_STOPLOSS]).ToString()) + ", ";
            buffer += FormatDouble(((double)orderParams[VALUE_TAKEPROFIT]).ToString()) + ", ";
            // The last four arguments are fixed literals and do not come from the table.
            buffer += "-1.0, "; // Percent
            buffer += "-2, "; // Limit Type
            buffer += "0, "; // Daily Limit
            buffer += "false"; // Ask Confirmation
            buffer += ");";

            return buffer;
        }

        /// <summary>
        /// Builds the same SubmitOrder call as ToScript, except that the amount is always the raw
        /// table value and is never divided by the lot size.
        /// </summary>
        override public String ToScriptMQL()
        {
            if (orderParams == null)
            {
                return "// <Empty order params>";
            }

            String buffer = "SubmitOrder(";

            buffer += "\"" + (String)orderParams[VALUE_SYMBOL] + "\", ";
            buffer += "" + (int)orderParams[VALUE_OPERATION] + ", ";
            buffer += FormatDouble(((double)orderParams[VALUE_AMOUNT]).ToString()) + ", ";
            buffer += FormatDouble(((double)orderParams[VALUE_PRICE]).ToString()) + ", ";
            buffer += FormatDouble(((double)orderParams[VALUE_STOPPRICE]).ToString()) + ", ";
            buffer += "" + (int)orderParams[VALUE_DURATION] + ", ";
            buffer += "" + (int)orderParams[VALUE_ORDERTYPE] + ", ";
            buffer += "\"" + (String)orderParams[VALUE_ACCOUNT] + "\", ";
            buffer += "\"" + (String)orderParams[VALUE_ROUTE] + "\", ";
            buffer += "D'9999.12.12', "; // XpirationDate
            buffer += "\"\", "; // Pref MM ID
            buffer += "\"\", "; // Bound Order
            buffer += FormatDouble(((double)orderParams[VALUE_STOPLOSS]).ToString()) + ", ";
            buffer += FormatDouble(((double)orderParams[VALUE_TAKEPROFIT]).ToString()) + ", ";
            buffer += "-1.0, "; // Percent
            buffer += "-2, "; // Limit Type
            buffer += "0, "; // Daily Limit
            buffer += "false"; // Ask Confirmation
            buffer += ");";

            return buffer;
        }

        override public XmlElement XmlSettings
        {
            get
            {
                XmlElement node = base.XmlSettings;
                node.SetAttribute("ActionCode", GetCode().ToString());
                // Without a table, only the base settings and ActionCode are saved, and loading
                // that element leaves orderParams as it was.
                if (orderParams != null)
                {
                    // These eight values are written without a presence check, and the int and
                    // double casts need their keys present.
                    node.SetAttribute("Account", (string)orderParams[VALUE_ACCOUNT]);
                    node.SetAttribute("Symbol", (String)orderParams[VALUE_SYMBOL]);
                    node.SetAttribute("Route", (String)orderParams[VALUE_ROUTE]);
                    node.SetAttribute("Operation", ((int)orderParams[VALUE_OPERATION]).ToString());
                    node.SetAttribute("Duration", ((int)orderParams[VALUE_DURATION]).ToString());
                    node.SetAttribute("OrderType", ((int)orderParams[VALUE_ORDERTYPE]).ToString());
                    node.SetAttribute("Amount", ((double)orderParams[VALUE_AMOUNT]).ToString(CultureInfo.InvariantCulture));
                    node.SetAttribute("Price", ((double)orderParams[VALUE_PRICE]).ToString(CultureInfo.InvariantCulture));
                    node.SetAttribute("BoundOrder", (string)orderParams[VALUE_BOUNDORDER]);
                    // Stop price, stop loss and take profit are optional here, matching the
                    // HasAttribute checks in the setter.
                    if (orderParams[VALUE_STOPPRICE] != null)
                        node.SetAttribute("StopPrice", ((double)orderParams[VALUE_STOPPRICE]).ToString(CultureInfo.InvariantCulture));
                    // This uses ToString rather than a cast, so a null confirm message is left out
                    // of the element.
                    if (orderParams[VALUE_CONFIRMMESSAGE] != null)
                        node.SetAttribute("ConfirmMessage", orderParams[VALUE_CONFIRMMESSAGE].ToString());
                    if (orderParams[VALUE_STOPLOSS] != null)
                        node.SetAttribute("StopLoss", ((double) orderParams[VALUE_STOPLOSS]).ToString(CultureInfo.InvariantCulture));
                    if (orderParams[VALUE_TAKEPROFIT] != null)
                        node.SetAttribute("TakeProfit", ((double) orderParams[VALUE_TAKEPROFIT]).ToString(CultureInfo.InvariantCulture));
                }
                return node;
            }
            set
            {
                base.XmlSettings = value;
                // An element without a Symbol attribute is read as having no order table, and
                // orderParams keeps its current value.
                if (value.HasAttribute("Symbol"))
                {
                    if (orderParams == null)
                    {
                        orderParams = new Hashtable();
                    }
                    else
                    {
                        // An existing table is cleared and refilled in place, so keys missing from
                        // the element are dropped and any other holder of the same table sees the
                        // new contents.
                        orderParams.Clear();
                    }
                    // The eight required attributes are read without checks, so the element must
                    // carry all of them.
                    orderParams[VALUE_ACCOUNT] = (string) value.Attributes["Account"].Value;
                    orderParams[VALUE_SYMBOL] = (string)value.Attributes["Symbol"].Value;
                    orderParams[VALUE_ROUTE] = (string)value.Attributes["Route"].Value;
                    // Operation, duration and order type are parsed back into ints to match the
                    // int casts used by the getter and the scripts.
                    orderParams[VALUE_OPERATION] = int.Parse(value.Attributes["Operation"].Value);
                    orderParams[VALUE_DURATION] = int.Parse(value.Attributes["Duration"].Value);
                    orderParams[VALUE_ORDERTYPE] = int.Parse(value.Attributes["OrderType"].Value);
                    // Numbers are written with a point whatever the culture; a comma from an
                    // older save is read as the point.
                    orderParams[VALUE_AMOUNT] = double.Parse(value.Attributes["Amount"].Value.Replace(',', '.'), CultureInfo.InvariantCulture);
                    orderParams[VALUE_PRICE] = double.Parse(value.Attributes["Price"].Value.Replace(',', '.'), CultureInfo.InvariantCulture);
                    orderParams[VALUE_BOUNDORDER] = (string)value.Attributes["BoundOrder"].Value;
                    // Optional values are set only when their attribute exists, so after the Clear
                    // above they are otherwise absent from the table.
                    if (value.HasAttribute("StopPrice"))
                    {
                        orderParams[VALUE_STOPPRICE] = double.Parse(value.Attributes["StopPrice"].Value.Replace(',', '.'), CultureInfo.InvariantCulture);
                    }
                    if (value.HasAttribute("ConfirmMessage"))
                    {
                        orderParams[VALUE_CONFIRMMESSAGE] = value.Attributes["ConfirmMessage"].Value;
                    }
                    if (value.HasAttribute("StopLoss"))
                    {
                        orderParams[VALUE_STOPLOSS] = double.Parse(value.Attributes["StopLoss"].Value.Replace(',', '.'), CultureInfo.InvariantCulture);
                    }
                    if (value.HasAttribute("TakeProfit"))
                    {
                        orderParams[VALUE_TAKEPROFIT] = double.Parse(value.Attributes["TakeProfit"].Value.Replace(',', '.'), CultureInfo.InvariantCulture);
                    }
                }
            }
        }
        #region IToolTipProvider Members

        override public string GetToolTip()
        {
            // The tooltip is the action's name on one line and the table summary on the next.
            return "Action: "+this.ToString()+"\n"+ParamTableToString(orderParams);
        }
        #endregion

        /// <summary>
        /// Builds a one-line summary in a fixed order. A null table gives "&lt;Empty&gt;", and a
        /// confirm message is returned on its own in place of everything else. Otherwise symbol,
        /// operation, order type, amount and price must all be present, and the first missing one
        /// gives "Illegal param table".
        /// </summary>
        public static String ParamTableToString(Hashtable param)
        {
            if (param == null)
            {
                return "<Empty>";
            }
            String summaryParams = "<";
            if (param.ContainsKey(OrderChartAlertAction.VALUE_CONFIRMMESSAGE))
            {
                return (String)param[OrderChartAlertAction.VALUE_CONFIRMMESSAGE];
            }
            
            if (param.ContainsKey(OrderChartAlertAction.VALUE_SYMBOL))
            {
                summaryParams += (String)param[OrderChartAlertAction.VALUE_SYMBOL] + "; ";
            } 
            else
            {
                return "Illegal param table";
            }
            if (param.ContainsKey(OrderChartAlertAction.VALUE_OPERATION))
            {
                summaryParams += Const.getBuySellStr((int) param[OrderChartAlertAction.VALUE_OPERATION]) + "; ";
            }
            else
            {
                return "Illegal param table";
            }
            if (param.ContainsKey(OrderChartAlertAction.VALUE_ORDERTYPE))
            {
                summaryParams += Const.getOrderTypeStr((int) param[OrderChartAlertAction.VALUE_ORDERTYPE]) + "; ";
            }
            else
            {
                return "Illegal param table";
            }
            if (param.ContainsKey(OrderChartAlertAction.VALUE_AMOUNT))
            {
                // Amount and price use the current culture's ToString, so the decimal separator
                // follows the user's settings.
                summaryParams += ((double) param[OrderChartAlertAction.VALUE_AMOUNT]).ToString() + "; ";
            }
            else
            {
                return "Illegal param table";
            }
            if (param.ContainsKey(OrderChartAlertAction.VALUE_PRICE))
            {
                summaryParams += ((double) param[OrderChartAlertAction.VALUE_PRICE]).ToString() + "; ";
            }
            else
            {
                return "Illegal param table";
            }
            // TrimEnd drops the final "; ". For example, symbol XYZ, amount 100 and price 25.5
            // give "<XYZ; s; t; 100; 25.5>", where s and t are Const's texts for the operation and
            // order type.
            return summaryParams.TrimEnd(';', ' ') + ">";
        }
    }
}
