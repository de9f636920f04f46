/*
 * Holds one chart alert, made of lists of conditions and a list of actions. Check evaluates the
 * alert in process, and ToScript, ToScriptMQL and ToScriptEL turn it into script text. In Check
 * and in every generated script, the conditions inside one list are combined with AND and the
 * lists are combined with OR. Actions reach the hosting chart through the On* methods, which
 * forward to the matching event when a handler is attached. The constructor seeds one list holding
 * one condition, and the single-list branches of the script builders index ConditionsList[0], so
 * at least one list must remain.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using com.bravoro.zendetro.util;
using System.Media;

namespace com.bravoro.zendetro.chart
{
    public class ChartAlert
    {
        #region Variables
        /// <summary>
        /// Starts as an empty string rather than null, so Name reads as empty until it is set.
        /// </summary>
        private string m_name = "";
        bool m_enabled;
        bool m_editing;
        static private SoundPlayer m_soundPlayer;
        /// <summary>
        /// Each entry is one OR branch whose Conditions are ANDed together; Check and the script
        /// builders walk the lists in index order, and the generated condition names come from
        /// these indexes.
        /// </summary>
        public List<ChartAlertConditionList> ConditionsList = new List<ChartAlertConditionList>();
        /// <summary>
        /// Actions run in list order when the conditions are met; AddAction is the path that also
        /// sets each action's back reference to this alert.
        /// </summary>
        public List<BaseChartAlertAction> ActionsList = new List<BaseChartAlertAction>();
        public List<AlertObejctRelation> relations = new List<AlertObejctRelation>();
        #endregion
        #region Accessors
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }


        /// <summary>
        /// The flag is only stored here and Check does not read it; turning it off also clears
        /// LastState on every condition of every list, while turning it on leaves the states as
        /// they are.
        /// </summary>
        public bool Enabled
        {
            get { return m_enabled; }
            set
            {
                m_enabled = value;
                // nullify last state 
                if (!value)
                {
                    for (int i = 0; i < ConditionsList.Count; i++)
                        for (int j = 0; j < ConditionsList[i].Conditions.Count; j++)
                            ConditionsList[i].Conditions[j].LastState = -1;
                }
            }
        }


        public bool Editing
        {
            get { return m_editing; }
            set { m_editing = value; }
        }
        #endregion
        #region Events
        /// <summary>
        /// Each event keeps its handlers in a private delegate field through explicit add and
        /// remove, so the On* methods below can test the field for null and invoke it directly.
        /// </summary>
        StringHandler m_showMessage;
        public event StringHandler ShowMessage
        {
            add { m_showMessage += value; }
            remove { m_showMessage -= value; }
        }

        OrderParamsHandler m_setOrderParams;
        public event OrderParamsHandler SetOrderParams
        {
            add { m_setOrderParams += value; }
            remove { m_setOrderParams -= value; }
        }

        OrderParamsHandler m_openOrder;
        public event OrderParamsHandler OpenOrder
        {
            add { m_openOrder += value; }
            remove { m_openOrder -= value; }
        }

        ListIDHandler m_getOrdersID;
        public event ListIDHandler GetOrdersID
        {
            add { m_getOrdersID += value; }
            remove { m_getOrdersID -= value; }
        }

        CancelOrderHandler m_cancelOrder;
        public event CancelOrderHandler CancelOrder
        {
            add { m_cancelOrder += value; }
            remove { m_cancelOrder -= value; }
        }

        NeedObjectHandler m_needObject;
        public event NeedObjectHandler NeedObject
        {
            add { m_needObject += value; }
            remove { m_needObject -= value; }
        }

        PaintBarHandler m_paintBar;
        public event PaintBarHandler PaintBar
        {
            add { m_paintBar += value; }
            remove { m_paintBar -= value; }
        }
        #endregion
        #region Constructors/destructors
        /// <summary>
        /// Seeds one list with one condition, so ConditionsList[0] exists for the single-list
        /// branches of all three script builders, and an alert being edited passes HasConditions at
        /// once.
        /// </summary>
        public ChartAlert()
        {
            ConditionsList.Add(new ChartAlertConditionList(this));
            ConditionsList[0].Conditions.Add(new ChartAlertCondition(this));
        }
        #endregion
        #region Auxiliary
        /// <summary>
        /// Returns false when there are no actions, unless the alert is being edited; otherwise
        /// returns true as soon as any list holds a condition. Example: two empty lists and one
        /// action give false, so Check returns at once.
        /// </summary>
        bool HasConditions()
        {
            // no actions - create conditions is imposible!
            if (ActionsList.Count == 0 && !Editing)
                return false;

            // search first not empty conditions list
            for (int i = 0; i < ConditionsList.Count; i++)
                if (ConditionsList[i].Conditions.Count > 0)
                    return true;
            return false;
        }
        #endregion
        #region Events handlers
        public void OnShowMessage(string text)
        {
            // Does nothing when no handler is attached; the same null test guards each forwarder
            // below.
            if (m_showMessage != null)
                m_showMessage(text);
        }

        public void OnSetOrderParams(Hashtable par)
        {
        }

        public void OnOpenOrder(Hashtable par)
        {
            if (m_openOrder != null)
                m_openOrder(par);
        }

        public string[] OnGetOrdersID(bool position)
        {
            // With several subscribers, the delegate call returns the array from the last handler;
            // with none, the caller gets an empty array rather than null.
            if (m_getOrdersID != null)
                return m_getOrdersID(position);
            return new string[0];
        }

        public void OnCancelOrder(bool pos, string orderID)
        {
            if (m_cancelOrder != null)
                m_cancelOrder(pos, orderID);
        }

        public void OnNeedObject(AlertObejctRelation obj)
        {
            if (m_needObject != null)
                m_needObject(obj);
        }

        public void OnPaintBar(Color color)
        {
            if (m_paintBar != null)
                m_paintBar(color);
        }
        #endregion
        #region Methods
        /// <summary>
        /// Check conditions and actions, runned it if needed...
        /// 
        /// Rem: Not executed if alert in editing mode!!!
        /// </summary>
        public void Check(long time)
        {
            // ignore alerts with no actions
            if (!HasConditions())
                return;

            // found turns true once any one list is fully satisfied; flg holds the running AND for
            // the list being checked.
            bool found = false;
            bool flg = false;

            // check conditions...
            for (int i = 0; i < ConditionsList.Count; i++)
            {
                // An empty list is not satisfied, as in the scripts, which leave it out.
                flg = ConditionsList[i].Conditions.Count > 0;
                // Uses &= rather than && so con.Check runs for every condition in the list, even
                // after an earlier one returned false. Each condition's LastState is reset to -1
                // just before its own check.
                for (int j = 0; j < ConditionsList[i].Conditions.Count; j++)
                {
                    ChartAlertCondition con = ConditionsList[i].Conditions[j];
                    con.LastState = -1;
                    flg &= con.Check(time);
                }
                // Example: lists with results [true, true] and [false] give flg true and then
                // false, so found ends true and the actions run.
                found |= flg;
            }

            // execute actions...
            if (!Editing)
            {
                // Reached only outside editing mode, so conditions are still evaluated while
                // editing but no action runs. Enabled actions run in list order, and disabled ones
                // are passed over.
                if (found)
                    for (int i = 0; i < ActionsList.Count; i++)
                        if (ActionsList[i].Enabled)
                            ActionsList[i].Run();
            }
        }

        #region When editing - create scripts
        /// <summary>
        /// Sets the back reference before adding the action; the list accepts duplicates, so adding
        /// the same action twice puts it in the list twice.
        /// </summary>
        public void AddAction(BaseChartAlertAction action)
        {
            action.alert = this;
            ActionsList.Add(action);
        }

        /// <summary>
        /// Return script for thos action...
        /// !Rem: it's very critical function. Any changes can make bad all system
        /// </summary>
        /// <returns></returns>
        public string ToScript()
        {
            // Builds the entry function OnQuote as text: an if over all the conditions, then a
            // body that runs the actions. The output order is the entry function, the run-once
            // globals, one function per condition, then the CrossLine helper if needed. Each call
            // rebuilds the text from the current lists.
            string scriptNC = "";
            // entry function
            scriptNC += "\n\n\n//\n// Entry function. Each qoute call it.\n//";
            // NOTE: Don't forget updated if changed!!!
            // all conditions...
            scriptNC += "\nfunction void OnQuote() entry\n{\n";
            scriptNC += "\tif(";
            // functions with script
            string scripts = "\n\n";
            string func = "";
            // Joins the conditions of a single list; it is replaced by || when there are several
            // lists.
            string separate = " && ";

            // Set when any condition is of a Cross, CrossAbove, CrossBelove or Custom type; then
            // the CrossLine helper and its constants are appended once at the end.
            bool haveCross = false;

            // With several lists, the conditions of each list are joined with " && " in brackets,
            // and each function is named after its list and its place in the list. For example,
            // lists 0 (two conditions) and 2 give (Condition0_0() && Condition0_1())||(Condition2_0()).
            if (ConditionsList.Count > 1)
            {
                // if we have few conditions lists - use OR between them!
                separate = "||";
                for (int i = 0; i < ConditionsList.Count; i++)
                {
                    // Empty lists are skipped. If the last list is empty, the "||" left after the
                    // previous entry is taken off below.
                    if (ConditionsList[i].Conditions.Count > 0)
                    {
                        scriptNC += "(";
                        for (int j = 0; j < ConditionsList[i].Conditions.Count; j++)
                        {
                            func = "Condition" + i.ToString() + "_" + j.ToString() + "()";

                            scripts += "\n\n//\n// " + ConditionsList[i].Conditions[j].ToString() + " \n//\n";
                            // The condition's ToScript gets the bare name, and its result follows
                            // "function bool Condition0_1()" directly in the text.
                            scripts += "function bool " + func +
                                ConditionsList[i].Conditions[j].ToScript("Condition" + i.ToString() + "_" + j.ToString());

                            // if we have cross - needs to use line crossing function
                            if (ConditionsList[i].Conditions[j].ConditionType == ChartAlertConditionType.Cross ||
                                ConditionsList[i].Conditions[j].ConditionType == ChartAlertConditionType.Custom ||
                                ConditionsList[i].Conditions[j].ConditionType == ChartAlertConditionType.CrossAbove ||
                                ConditionsList[i].Conditions[j].ConditionType == ChartAlertConditionType.CrossBelove)
                                haveCross = true;

                            // This call matches the function name declared above.
                            scriptNC += func;
                            // Puts " && " only between conditions of a list, never after the last
                            // one, so each bracket closes straight after a call.
                            if (j != ConditionsList[i].Conditions.Count - 1)
                                scriptNC += " && ";
                        }
                        scriptNC += ")";
                        if (i != ConditionsList.Count - 1)
                            scriptNC += separate;
                    }
                }
                // Checked once after the loop, so only a trailing separator is removed; for
                // example, "(Condition0_0())||" becomes "(Condition0_0())".
                if (scriptNC.EndsWith(separate))
                    scriptNC = scriptNC.Remove(scriptNC.Length - separate.Length, separate.Length);
            }
            else
            {
                // we have one list - use AND then
                if (ConditionsList[0].Conditions.Count == 0)
                    scriptNC += "true";

                // Single-list names carry only the condition index, such as Condition0() and
                // Condition1(). An empty single list yields if(true), so the actions run on every
                // quote.
                for (int i = 0; i < ConditionsList[0].Conditions.Count; i++)
                {
                    func = "Condition" + i.ToString() + "()";

                    scripts += "\n\n//\n// " + ConditionsList[0].Conditions[i].ToString() + " \n//\n";
                    scripts += "function bool " + func +
                        ConditionsList[0].Conditions[i].ToScript("Condition" + i.ToString());

                    // if we have cross - needs to use line crossing function
                    if (ConditionsList[0].Conditions[i].ConditionType == ChartAlertConditionType.Cross ||
                        ConditionsList[0].Conditions[i].ConditionType == ChartAlertConditionType.Custom ||
                        ConditionsList[0].Conditions[i].ConditionType == ChartAlertConditionType.CrossAbove ||
                        ConditionsList[0].Conditions[i].ConditionType == ChartAlertConditionType.CrossBelove)
                        haveCross = true;

                    scriptNC += func;
                    if (i != ConditionsList[0].Conditions.Count - 1)
                        scriptNC += separate;
                }
            }
            // Closes the "if(" opened earlier, for both branches.
            scriptNC += ")";

            // all actions...
            scriptNC += "\n\t{\n\t\t// Run actions...\n";
            // global variables for marked as `run once` actions...
            string scriptVars = "";
            // The action index i names the run-once flag, so each flag is unique even when plain
            // actions sit between run-once ones.
            for (int i = 0; i < ActionsList.Count; i++)
            {
                // Example for action 2: the body gets if(!runAction2){ ...; runAction2=true;}; and
                // scriptVars gets "global bool runAction2=false;", so the guard blocks the action
                // after its first run.
                if (ActionsList[i].DisableAfterRun)
                {
                    //NOTE: don't forget updated if changed
                    string varName = "runAction" + i.ToString();

                    scriptNC += "\n\t\t// Action should run only once";
                    scriptNC += "\n\t\tif(!" + varName + ")";
                    scriptNC += "\n\t\t{";
                    scriptNC += "\n\t\t\t" + ActionsList[i].ToScript();
                    scriptNC += "\n\t\t\t" + varName + "=true;";
                    scriptNC += "\n\t\t};\n";
                    scriptVars += "\nglobal bool " + varName + "=false;";
                }
                else
                    scriptNC += "\n\t\t" + ActionsList[i].ToScript() + "\n";
            }
            // Closes the action block and then the OnQuote function.
            scriptNC += "\t}\n};\n";

            // includes all variables from actions...
            scriptNC += scriptVars;
            // includes all functions - used in conditions 
            scriptNC += scripts;

            // if alert included any line crossing - add function for it
            if (haveCross)
            {
                // Return codes for CrossLine, emitted as global constants ahead of the function.
                string script = "\n\n\n//" +
                    "\n// Constants for crossing types..." +
                    "\n//" +
                    "\nglobal const int Parallel=0;" +
                    "\nglobal const int SameLine=1;" +
                    "\nglobal const int InBounds=3;" +
                    "\nglobal const int OutBounds=4;" +
                    "\n";

                // CrossLine returns SameLine when Z, Ca and Cb all test equal to zero, and
                // Parallel when only Z does. Otherwise it computes Ua and Ub and writes crossX and
                // crossY through the ref parameters. It returns InBounds when both values lie
                // within 0..1, with IsEqual also admitting values equal to the ends, or OutBounds
                // otherwise.
                script += "\n//" +
                    "\n// Determine point of crossing" +
                    "\n//" +
                    "\nfunction int CrossLine(double line1_x1,double line1_y1,double line1_x2,double line1_y2,double line2_x1,double line2_y1,double line2_x2,double line2_y2,ref double crossX,ref double crossY)" +
                    "\n{                   " +
                    "\n\tdouble Z;" +
                    "\n\tdouble Ca;" +
                    "\n\tdouble Cb;" +
                    "\n\tZ = (line1_y2 - line1_y1) * (line2_x1 - line2_x2) - (line2_y1 - line2_y2) * (line1_x2 - line1_x1);" +
                    "\n\tCa = (line1_y2 - line1_y1) * (line2_x1 - line1_x1) - (line2_y1 - line1_y1) * (line1_x2 - line1_x1);" +
                    "\n\tCb = (line2_y1 - line1_y1) * (line2_x1 - line2_x2) - (line2_y1 - line2_y2) * (line2_x1 - line1_x1);" +
                    "\n" +
                    "\n\t// Same Line" +
                    "\n\tif ((IsEqual(Z, 0.0)) && (IsEqual(Ca,0.0) && IsEqual(Cb,0.0)))                            " +
                    "\n\t\treturn SameLine;" +
                    "\n\t" +
                    "\n\t// Parallel" +
                    "\n\tif (IsEqual(Z,0.0))            " +
                    "\n\t\treturn Parallel;            " +
                    "\n" +
                    "\n\tdouble Ua;" +
                    "\n\tdouble Ub;" +
                    "\n\tUa = Ca / Z;" +
                    "\n\tUb = Cb / Z;" +
                    "\n" +
                    "\n\t// Calculate crossing point" +
                    "\n\tcrossX=(line1_x1 + (line1_x2 - line1_x1) * Ub);" +
                    "\n\tcrossY= (line1_y1 + (line1_y2 - line1_y1) * Ub);" +
                    "\n" +
                    "\n\t// In or On bounds" +
                    "\n\tif (" +
                    "\n\t   (IsEqual(Ua,0.0)||(0.0 < Ua))" +
                    "\n\t\t&& (IsEqual(Ua,1.0)|| (Ua < 1.0))" +
                    "\n\t\t&& (IsEqual(Ub,0.0)|| (0.0 < Ub))" +
                    "\n\t\t&& (IsEqual(Ub,1.0)||(Ub < 1.0))" +
                    "\n\t)" +
                    "\n\t{" +
                    "\n\t\treturn InBounds;" +
                    "\n\t}" +
                    "\n\t// out of bounds" +
                    "\n\telse" +
                    "\n\t\treturn OutBounds;" +
                    "\n           " +
                    "\n};   ";
                scriptNC += script;
            }
            return scriptNC;
        }

        /// <summary>
        /// Return MQL4 script for this alert...
        /// !Rem: example ToScript()
        /// </summary>
        /// <returns></returns>
        public string ToScriptMQL()
        {
            // Follows the same structure as ToScript in MQL4 form: the entry function is int
            // start(), condition functions are declared as bool, and run-once flags are plain bool
            // variables. Here the flags and crossing constants are prepended, so they come before
            // start().
            string scriptNC = "";
            // entry function
            scriptNC += "\n\n\n//\n// Entry function. Each qoute call it.\n//";
            // NOTE: Don't forget updated if changed!!!
            // all conditions...
            scriptNC += "\nint start()\n{\n";
            scriptNC += "\tif(";
            // functions with script
            string scripts = "\n\n";
            string func = "";
            string separate = " && ";

            bool haveCross = false;

            if (ConditionsList.Count > 1)
            {
                // if we have few conditions lists - use OR between them!
                separate = "||";
                // the conditions of a list are joined with AND
                for (int i = 0; i < ConditionsList.Count; i++)
                {
                    if (ConditionsList[i].Conditions.Count > 0)
                    {
                        scriptNC += "(";
                        for (int j = 0; j < ConditionsList[i].Conditions.Count; j++)
                        {
                            func = "Condition" + i.ToString() + "_" + j.ToString() + "()";

                            scripts += "\n\n//\n// " + ConditionsList[i].Conditions[j].ToString() + " \n//\n";
                            // scriptNC is passed by ref, so whatever the condition's ToScriptMQL
                            // writes to it is already in place when func is appended next.
                            scripts += "bool " + func +
                                ConditionsList[i].Conditions[j].ToScriptMQL("Condition" + i.ToString() + "_" + j.ToString(), ref scriptNC);

                            // if we have cross - needs to use line crossing function
                            if (ConditionsList[i].Conditions[j].ConditionType == ChartAlertConditionType.Cross ||
                                ConditionsList[i].Conditions[j].ConditionType == ChartAlertConditionType.Custom ||
                                ConditionsList[i].Conditions[j].ConditionType == ChartAlertConditionType.CrossAbove ||
                                ConditionsList[i].Conditions[j].ConditionType == ChartAlertConditionType.CrossBelove)
                                haveCross = true;

                            scriptNC += func;
                            if (j != ConditionsList[i].Conditions.Count - 1)
                                scriptNC += " && ";
                        }
                        scriptNC += ")";
                        if (i != ConditionsList.Count - 1)
                            scriptNC += separate;
                    }
                }
                // Removes a "||" left behind when the last list is empty, as in ToScript.
                if (scriptNC.EndsWith(separate))
                    scriptNC = scriptNC.Remove(scriptNC.Length - separate.Length, separate.Length);
            }
            else
            {
                // we have one list - use AND then
                if (ConditionsList[0].Conditions.Count == 0)
                    scriptNC += "true";

                // As in ToScript, single-list names use only the condition index, and an empty
                // list gives if(true).
                for (int i = 0; i < ConditionsList[0].Conditions.Count; i++)
                {
                    func = "Condition" + i.ToString() + "()";

                    scripts += "\n\n//\n// " + ConditionsList[0].Conditions[i].ToString() + " \n//\n";
                    scripts += "bool " + func +
                        ConditionsList[0].Conditions[i].ToScriptMQL("Condition" + i.ToString(), ref scriptNC);

                    // if we have cross - needs to use line crossing function
                    if (ConditionsList[0].Conditions[i].ConditionType == ChartAlertConditionType.Cross ||
                        ConditionsList[0].Conditions[i].ConditionType == ChartAlertConditionType.Custom ||
                        ConditionsList[0].Conditions[i].ConditionType == ChartAlertConditionType.CrossAbove ||
                        ConditionsList[0].Conditions[i].ConditionType == ChartAlertConditionType.CrossBelove)
                        haveCross = true;

                    scriptNC += func;
                    if (i != ConditionsList[0].Conditions.Count - 1)
                        scriptNC += separate;
                }
            }
            scriptNC += ")";

            // all actions...
            scriptNC += "\n\t{\n\t\t// Run actions...\n";
            // global variables for marked as `run once` actions...
            string scriptVars = "";
            for (int i = 0; i < ActionsList.Count; i++)
            {
                if (ActionsList[i].DisableAfterRun)
                {
                    //NOTE: don't forget updated if changed
                    string varName = "runAction" + i.ToString();

                    scriptNC += "\n\t\t// Action should run only once";
                    scriptNC += "\n\t\tif(!" + varName + ")";
                    scriptNC += "\n\t\t{";
                    scriptNC += "\n\t\t\t" + ActionsList[i].ToScriptMQL();
                    scriptNC += "\n\t\t\t" + varName + "=true;";
                    scriptNC += "\n\t\t};\n";
                    // No global keyword is used here; these lines are moved ahead of start() right
                    // after the function is closed.
                    scriptVars += "\n bool " + varName + "=false;";
                }
                else
                    scriptNC += "\n\t\t" + ActionsList[i].ToScriptMQL() + "\n";
            }
            // After this closing brace the run-once flags are prepended, placing them before
            // start().
            scriptNC += "\t}\n};\n";

            // includes all variables from actions...
            scriptNC = scriptVars + scriptNC;
            // includes all functions - used in conditions 
            scriptNC += scripts;

            // if alert included any line crossing - add function for it
            if (haveCross)
            {
                // Prepended, so the final order is constants, flags, start(), the condition
                // functions, then CrossLine.
                string script_var = "\n//" +
                    "\n// Constants for crossing types..." +
                    "\n//" +
                    "\nstatic int Parallel=0;" +
                    "\nstatic int SameLine=1;" +
                    "\nstatic int InBounds=3;" +
                    "\nstatic int OutBounds=4;" +
                    "\n";
                scriptNC = script_var + scriptNC;

                // Same geometry as the ToScript helper, but the zero and bounds tests use plain
                // comparisons instead of IsEqual. crossX and crossY are returned through double&
                // parameters.
                string script = "\n//" +
                    "\n// Determine point of crossing" +
                    "\n//" +
                    "\nint CrossLine(double line1_x1,double line1_y1,double line1_x2,double line1_y2,double line2_x1,double line2_y1,double line2_x2,double line2_y2,double& crossX, double& crossY)" +
                    "\n{                   " +
                    "\n\tdouble Z;" +
                    "\n\tdouble Ca;" +
                    "\n\tdouble Cb;" +
                    "\n\tZ = (line1_y2 - line1_y1) * (line2_x1 - line2_x2) - (line2_y1 - line2_y2) * (line1_x2 - line1_x1);" +
                    "\n\tCa = (line1_y2 - line1_y1) * (line2_x1 - line1_x1) - (line2_y1 - line1_y1) * (line1_x2 - line1_x1);" +
                    "\n\tCb = (line2_y1 - line1_y1) * (line2_x1 - line2_x2) - (line2_y1 - line2_y2) * (line2_x1 - line1_x1);" +
                    "\n" +
                    "\n\t// Same Line" +
                    "\n\tif ((Z == 0) && (Ca == 0) && (Cb == 0.0))                            " +
                    "\n\t\treturn (SameLine);" +
                    "\n\t" +
                    "\n\t// Parallel" +
                    "\n\tif (Z==0.0)            " +
                    "\n\t\treturn (Parallel);            " +
                    "\n" +
                    "\n\tdouble Ua;" +
                    "\n\tdouble Ub;" +
                    "\n\tUa = Ca / Z;" +
                    "\n\tUb = Cb / Z;" +
                    "\n" +
                    "\n\t// Calculate crossing point" +
                    "\n\tcrossX=(line1_x1 + (line1_x2 - line1_x1) * Ub);" +
                    "\n\tcrossY= (line1_y1 + (line1_y2 - line1_y1) * Ub);" +
                    "\n" +
                    "\n\t// In or On bounds" +
                    "\n\tif (" +
                    "\n\t   ((Ua >= 0.0)" +
                    "\n\t\t&& (Ua <= 1.0)" +
                    "\n\t\t&& (Ub >= 0.0)" +
                    "\n\t\t&& (Ub <= 1.0))" +
                    "\n\t)" +
                    "\n\t{" +
                    "\n\t\treturn (InBounds);" +
                    "\n\t}" +
                    "\n\t// out of bounds" +
                    "\n\telse" +
                    "\n\t\treturn (OutBounds);" +
                    "\n           " +
                    "\n};   ";
                scriptNC += script;
            }
            return scriptNC;
        }
        
        /// <summary>
        /// Return EasyLanguage script for this alert...
        /// !Rem: example ToScript()
        /// </summary>
        /// <returns></returns>
		public string ToScriptEL()
		{
			// Builds EasyLanguage text: a var: declaration for run-once flags, one block per
			// condition, then "if (...) then begin ... end;" running the actions. Unlike the other
			// builders, conditions are not wrapped in functions; each one's ToScriptEL gets a name
			// Condition{n}, which the if expression then uses.
			string scriptNC = "";
            string scriptVars="";
            for (int i = 0; i < ActionsList.Count; i++)
            {
                // Example: actions 0 and 2 marked run-once give " runAction0(false),
                // runAction2(false),", and the trailing comma is cut below to give "var:
                // runAction0(false), runAction2(false);".
                if (ActionsList[i].DisableAfterRun)
                    scriptVars+=string.Format(" runAction{0}(false)," ,i);
            }
            // Skipped when no action runs once, so no var: line is written.
            if (scriptVars.Length > 0)
            {
                scriptVars = scriptVars.Remove(scriptVars.Length - 1, 1);
                scriptVars = "\n\nvar: " + scriptVars + ";";
            }
            scriptNC = scriptVars + scriptNC;

            // Here every condition in every list is emitted, numbered by one running counter
            // across all lists. The OR branch below counts them again in the same order.
            int vars=0;
            for (int i = 0; i < ConditionsList.Count; i++)
            {
                for (int j = 0; j < ConditionsList[i].Conditions.Count; j++)
                {
                    // write condition name
                    ChartAlertCondition condition = ConditionsList[i].Conditions[j];
                    scriptNC += "\n\n{ " + condition.ToString() + " }\n";
                    // Empty lists use up no numbers, which keeps this pass and the OR pass below
                    // in step. For example, lists of 2, 0 and 1 conditions give Condition0,
                    // Condition1 and Condition2.
                    string varName = "Condition" + (vars++).ToString();
                    scriptNC += condition.ToScriptEL(varName);
                }
            }

            scriptNC += "\n\n{ Check conditions...}\n";
            //  check all conditions (with AND)
            scriptNC += "if (";

            //  AND conditions....
            string separate = " and ";

            // For the 2, 0, 1 example this gives "(Condition0 and Condition1) or (Condition2)"; an
            // " or " left behind by an empty last list is trimmed.
            if (ConditionsList.Count > 1)
            {
                // if we have few conditions lists - use OR between them!
                separate = " or ";
                // the conditions of a list are joined with AND
                vars = 0;
                for (int i = 0; i < ConditionsList.Count; i++)
                    if (ConditionsList[i].Conditions.Count > 0)
                    {
                        scriptNC += "(";
                        for (int j = 0; j < ConditionsList[i].Conditions.Count; j++)
                        {
                            scriptNC += "Condition" + (vars++).ToString();
                            if (j != ConditionsList[i].Conditions.Count - 1)
                                scriptNC += " and ";
                        }
                        scriptNC += ")";
                        if (i != ConditionsList.Count - 1)
                            scriptNC += separate;
                    }
                if (scriptNC.EndsWith(separate))
                    scriptNC = scriptNC.Remove(scriptNC.Length - separate.Length, separate.Length);
            }
            else
            {
                // we have one list - use AND then
                if (ConditionsList[0].Conditions.Count == 0)
                    scriptNC += "true";

                // With one list the loop index equals the running counter used above, so the names
                // match; an empty list gives "if (true) then".
                for (int i = 0; i < ConditionsList[0].Conditions.Count; i++)
                {
                    scriptNC += "Condition" + i.ToString();
                    if (i != ConditionsList[0].Conditions.Count - 1)
                        scriptNC += separate;
                }
            }
			scriptNC += ") then";

            scriptNC += "\nbegin\n\t{ Run actions...}\n";
			for (int i = 0; i < ActionsList.Count; i++)
			{
                // will be executed once
                if (ActionsList[i].DisableAfterRun)
                {
                    // The flag is tested with "= false" and set to true inside its own begin and
                    // end, so the action runs only while the flag is still false.
                    string act_name = "runAction" + i.ToString();
                    
                    scriptNC += "\n\t{ Action should run only once}";
                    scriptNC += "\n\tif(" + act_name + " = false) then";
                    scriptNC += "\n\tbegin";
                    scriptNC += "\n\t\t" + ActionsList[i].ToScriptEL();
                    scriptNC += "\n\t\t" + act_name + "=true;";
                    scriptNC += "\n\tend;\n";
                }
                else
                    scriptNC += "\n\t"+ActionsList[i].ToScriptEL()+"\n";
			}
			// Closes the begin block opened after then.
			scriptNC += "end;\n";
			return scriptNC;
        }
        #endregion
        #endregion
    }
}
