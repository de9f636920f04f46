/*
 * Holds one alert rule: condition lists, a list of actions, a name, an enabled flag and a check
 * mode, edited in a property grid and saved to XML. Check evaluates the conditions against a table
 * item and compares the result with the state remembered for that item's id in lastItemState.
 * Actions therefore fire only when an item turns from not matching to matching, and are undone
 * once when it turns back. Matching actions are not run directly: their Run delegates are
 * collected into the caller's list and later invoked through the static Run. Clone and the
 * xmlSettings property copy or rebuild the whole rule, actions included.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using static com.bravoro.zendetro.util.XmlSaverLoader;
using com.bravoro.zendetro.util;
using System.Windows.Forms;
using com.bravoro.zendetro;
using System.ComponentModel;
using com.bravoro.zendetro.gui.element;
using System.Drawing.Design;
using PropertyGridUtils;
using ExternalComponents;
using App.Descriptions;

namespace Alerts
{
    /// <summary>
    /// The PropertyOrder values on the grid properties below are Name 10, Enabled 20 and Check mode
    /// 30.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class Alert : ICloneable
    {
        /// <summary>
        /// Owning collection; Clone passes the same collection to the copy.
        /// </summary>
        public AlertCollection alertCollection;

        /// <summary>
        /// Signature of an action's Run method; Check adds matching actions' Run methods of this
        /// type to the caller's list.
        /// </summary>
        public delegate void RunHandler(ITableItem item);
        /// <summary>
        /// The method of condition checking: OR, AND
        /// </summary>
        AlertCheckMode checkMode;

        /// <summary>
        /// Outer list of condition lists. CheckConditions treats the lists as alternatives, and the
        /// conditions inside one list as all required.
        /// </summary>
        Conditions conditions = new Conditions();
        /// <summary>
        /// Actions that are queued or undone together; AddAction also points each one back at this
        /// alert.
        /// </summary>
        List<Action> actions = new List<Action>();

        /// <summary>
        /// Shown in the grid and saved to XML. Check sets it to false when evaluation throws, and
        /// ToString then appends (Disabled).
        /// </summary>
        bool enabled = true;

        string name = "";

        /// <summary>
        /// Last result per item id: true after the actions were queued, false after they were
        /// undone. A missing id matches neither test in Check, so the first Check for an item
        /// always acts.
        /// </summary>
        public Dictionary<string, bool> lastItemState = new Dictionary<string, bool>();

        public Alert(AlertCollection alertCollection)
        {
            this.alertCollection = alertCollection;
        }

        [Browsable(false)]
        public Conditions Conditions
        {
            get { return conditions; }
            set { conditions = value; }
        }
        [Browsable(false)]
        List<Action> Actions
        {
            get { return actions; }
        }
        [Category("General")]
        [PropertyOrder(20)]
        [TypeConverter(typeof(EnabledStateConverter))]
        [DisplayName("Enabled")]
        public bool Enabled
        { 
            get { return enabled; } 
            set { enabled = value; }
        }
        [Category("General")]
        [PropertyOrder(10)]
        [DisplayName("Name")]
        public string Name 
        {
            get { return name; } 
            set { name = value; } 
        }
        [Category("General")]
        [DisplayName("Check mode")]
        [PropertyOrder(30)]
        [TypeConverter(typeof(DescriptionEnumConverter))]
        public AlertCheckMode CheckMode
        {
            get { return checkMode; }
            set { checkMode = value; }
        }

        /// <summary>
        /// Gives "Price (Disabled)" for a disabled alert named Price, and "Price " with a trailing
        /// space when it is enabled.
        /// </summary>
        public override string ToString()
        {
            return name+" "+(enabled?"":"(Disabled)");
        }
       
        /// <summary>
        /// Reacts only to changes. When the conditions start to hold, the Run methods of the
        /// enabled actions are added to actionsRun and true is stored for item.ItemId. When they
        /// stop holding, every action's AntiRun is called at once and false is stored. Repeating
        /// the same result for an item does nothing.
        /// </summary>
        public void Check(ITableItem item,List<RunHandler> actionsRun)
        {
            try
            {
            // CheckConditions is reached only when there is at least one condition list, at least
            // one action and at least one enabled action. Failing any of these takes the else
            // branch just like unmet conditions, so the item's actions are undone.
            if (conditions.ConditionLists.Count > 0 && actions.Count > 0 && IsActive() && CheckConditions(item))
            {
                //Выполняем все действия, если состояние поменялось
                if (lastItemState.ContainsKey(item.ItemId)
                    && lastItemState[item.ItemId] == true)
                    return;//all was already checked
                // Only enabled actions are queued; they run later, when the caller passes the list
                // to Run.
                for (int i = 0; i < actions.Count; i++) if (actions[i].Enabled) { actionsRun.Add(actions[i].Run); }
                //Помечаем, что все условия выполнены
                if (lastItemState.ContainsKey(item.ItemId))
                    lastItemState[item.ItemId] = true;
                else
                    lastItemState.Add(item.ItemId, true);

            }
            else
            {
                //Если состояние НЕ поменялось, то делать ничего не нужно
                if (lastItemState.ContainsKey(item.ItemId) && lastItemState[item.ItemId] == false)
                {
                    // Past this point AntiRun is called on every action, enabled or not, and false
                    // is recorded. This also happens the first time an item is seen not matching.
                    return;//all was already checked
                }

                //Отменяем все действия,если условия не выполняются
                for (int i = 0; i < actions.Count; i++) { actions[i].AntiRun(item); } //hide popup and other if value = false

                if (lastItemState.ContainsKey(item.ItemId))
                    lastItemState[item.ItemId] = false;
                else
                    lastItemState.Add(item.ItemId, false);
            }
            }
            catch (Exception ee)
            {
                // Parse failures and unhandled value types from CheckConditions end here. The
                // alert is marked disabled, the user is shown its name, and lastItemState is left
                // as it was.
                enabled = false;
                MessageBox.Show("Error occured during alert execution: \"" + name + "\". Alert was removed.");
            }
        }

        /// <summary>
        /// Returns true as soon as one condition list has every enabled condition satisfied, and
        /// false if no list does. Example: with lists [A and B] and [C], and A true, B false, C
        /// true, the first list fails at B and the second succeeds, giving true. A list with no
        /// enabled conditions passes at once.
        /// </summary>
        bool CheckConditions(ITableItem item)
        {
            try
            {
            for (int i = 0; i < conditions.ConditionLists.Count; i++) { 
            bool res = true;
            for (int j = 0; j < conditions.ConditionLists[i].Conditions.Count; j++)
            {
                Condition cond = conditions.ConditionLists[i].Conditions[j];

                // Disabled conditions are skipped, so they count as satisfied.
                if (!cond.Enabled) continue;

                // The left side always comes from ColumnIndex. The right side, sVal, is either the
                // literal stored in the condition or the other column's value as text.
                object val = item.getValue(cond.ColumnIndex, null);
                string sVal = null;
                if (cond.checkingType == ConditionCheckingType.Value)
                    sVal = cond.value;
                else if (cond.checkingType == ConditionCheckingType.Column)
                    sVal = item.getValue(cond.ColumnIndex2,null).ToString();

                #region Условия
                // For each type, a match uses continue to move on to the next condition of the
                // list. A mismatch sets res to false and jumps to nextCond, which leaves the list.
                // The runtime type of val picks the comparison: strings are compared as text,
                // while int, float and DateTime parse sVal, and any other type throws.
                switch (cond.type)
                        {
                            // Equal and NonEqual trim both strings first, so " abc" equals "abc".
                            case ConditionType.Equal:
                                if (val is string)
                                {
                                    if (((string)val).Trim() == sVal.Trim()) continue;
                                    else { res = false; goto nextCond; }
                                }
                                if (val is int)
                                {
                                    if ((int)val == int.Parse(sVal)) continue;
                                    else { res = false; goto nextCond; }
                                }
                                if (val is float)
                                {
                                    if ((float)val == float.Parse(sVal)) continue;
                                    else { res = false; goto nextCond; }
                                }
                                if (val is DateTime)
                                {
                                    if ((DateTime)val == DateTime.Parse(sVal)) continue;
                                    else { res = false; goto nextCond; }
                                }
                                throw new Exception("CheckConditions: не предусмотренный тип!");
                            case ConditionType.NonEqual:
                                if (val is string)
                                {
                                    if (((string)val).Trim() != sVal.Trim()) continue;
                                    else { res = false; goto nextCond; }
                                }
                                if (val is int)
                                {
                                    if ((int)val != int.Parse(sVal)) continue;
                                    else { res = false; goto nextCond; }
                                }
                                if (val is float)
                                {
                                    if ((float)val != float.Parse(sVal)) continue;
                                    else { res = false; goto nextCond; }
                                }
                                if (val is DateTime)
                                {
                                    if ((DateTime)val != DateTime.Parse(sVal)) continue;
                                    else { res = false; goto nextCond; }
                                }
                                throw new Exception("CheckConditions: не предусмотренный тип!");
                            // For text, Less holds only when String.Compare returns exactly -1,
                            // and More only when it returns exactly 1. LessEqual and MoreEqual
                            // accept any result other than 1 and -1 respectively. None of these
                            // trim.
                            case ConditionType.Less:
                                if (val is string)
                                {
                                    if (String.Compare((string)val, sVal) == -1) continue;
                                    else { res = false; goto nextCond; }
                                }
                                if (val is int)
                                {
                                    if ((int)val < int.Parse(sVal)) continue;
                                    else { res = false; goto nextCond; }
                                }
                                if (val is float)
                                {
                                    if ((float)val < float.Parse(sVal)) continue;
                                    else { res = false; goto nextCond; }
                                }
                                if (val is DateTime)
                                {
                                    if ((DateTime)val < DateTime.Parse(sVal)) continue;
                                    else { res = false; goto nextCond; }
                                }
                                throw new Exception("CheckConditions: не предусмотренный тип!");
                            case ConditionType.More:
                                if (val is string)
                                {
                                    if (String.Compare((string)val, sVal) == 1) continue;
                                    else { res = false; goto nextCond; }
                                }
                                if (val is int)
                                {
                                    if ((int)val > int.Parse(sVal)) continue;
                                    else { res = false; goto nextCond; }
                                }
                                if (val is float)
                                {
                                    if ((float)val > float.Parse(sVal)) continue;
                                    else { res = false; goto nextCond; }
                                }
                                if (val is DateTime)
                                {
                                    if ((DateTime)val > DateTime.Parse(sVal)) continue;
                                    else { res = false; goto nextCond; }
                                }
                                throw new Exception("CheckConditions: не предусмотренный тип!");
                            case ConditionType.LessEqual:
                                if (val is string)
                                {
                                    if (String.Compare((string)val, sVal) != 1) continue;
                                    else { res = false; goto nextCond; }
                                }
                                if (val is int)
                                {
                                    if ((int)val <= int.Parse(sVal)) continue;
                                    else { res = false; goto nextCond; }
                                }
                                if (val is float)
                                {
                                    if ((float)val <= float.Parse(sVal)) continue;
                                    else { res = false; goto nextCond; }
                                }
                                if (val is DateTime)
                                {
                                    if ((DateTime)val <= DateTime.Parse(sVal)) continue;
                                    else { res = false; goto nextCond; }
                                }
                                throw new Exception("CheckConditions: не предусмотренный тип!");
                            case ConditionType.MoreEqual:
                                if (val is string)
                                {
                                    if (String.Compare((string)val, sVal) != -1) continue;
                                    else { res = false; goto nextCond; }
                                }
                                if (val is int)
                                {
                                    if ((int)val >= int.Parse(sVal)) continue;
                                    else { res = false; goto nextCond; }
                                }
                                if (val is float)
                                {
                                    if ((float)val >= float.Parse(sVal)) continue;
                                    else { res = false; goto nextCond; }
                                }
                                if (val is DateTime)
                                {
                                    if ((DateTime)val >= DateTime.Parse(sVal)) continue;
                                    else { res = false; goto nextCond; }
                                }
                                throw new Exception("CheckConditions: не предусмотренный тип!");
                            // Substring test on the value's text; a null value fails.
                            case ConditionType.Present:
                                if (val != null && val.ToString().Contains(sVal)) continue;
                                else { res = false; goto nextCond; }
                            // Fails for a null value or when the text contains sVal. Otherwise res
                            // stays true, and break falls through to nextCond, which goes on to
                            // the next condition.
                            case ConditionType.NotPresent:
                                if (val != null)
                                { if (val.ToString().Contains(sVal)) { res = false; } }
                                else { res = false; }
                                break;
                        }
                #endregion

                // Reached after a mismatch or after NotPresent; stops scanning this list once res
                // is false.
                nextCond:
                if (res == false) break;
            }
                // All enabled conditions in this list held, so the alert matches without looking
                // at later lists.
                if (res) return true;
            }
            return false;
            }
            catch (Exception e)
            {
                // Parse errors and unhandled types are passed up to Check, which catches them.
                throw e;
            }
        }
        
        /// <summary>
        /// Invokes the queued delegates in the order Check added them, each with the same item.
        /// </summary>
        public static void Run(ITableItem item, List<RunHandler> actionsRun)
        {
            for (int i = 0; i < actionsRun.Count; i++) { actionsRun[i](item); }
        }
        /// <summary>
        /// Undoes every action for the item regardless of its Enabled flag, without touching
        /// lastItemState.
        /// </summary>
        public void Antirun(ITableItem item)
        {
            for (int i = 0; i < actions.Count; i++) { actions[i].AntiRun(item); }
        }

        #region ICloneable Members

        /// <summary>
        /// Conditions are rebuilt one by one, and actions are cloned and reattached to the new
        /// alert through AddAction. lastItemState, however, is the same dictionary object, so both
        /// alerts read and update one shared per-item state.
        /// </summary>
        public object Clone()
        {
            Alert alert = new Alert(alertCollection);
            alert.name = this.name;
            alert.enabled = this.enabled;
            alert.checkMode = this.checkMode;
            alert.lastItemState = this.lastItemState;


            for (int j = 0; j < this.conditions.ConditionLists.Count; j++)
            {
                ConditionList list = new ConditionList();
                for (int i = 0; i < this.conditions.ConditionLists[j].Conditions.Count; i++)
                {
                    Condition cond = this.conditions.ConditionLists[j][i];
                    // Copies ColumnIndex, type, value, Enabled, checkingType and ColumnIndex2 into
                    // a new Condition.
                    Condition condCloned = new Condition(cond.ColumnIndex,
                        cond.type, cond.value);
                    condCloned.Enabled = cond.Enabled;
                    condCloned.checkingType = cond.checkingType;
                    condCloned.ColumnIndex2 = cond.ColumnIndex2;
                    list.Conditions.Add(condCloned);
                }
                alert.conditions.ConditionLists.Add(list);
            }

            for(int i=0;i<actions.Count;i++){            
                alert.AddAction((Action)actions[i].Clone());
            }

            return alert;
        }

        #endregion

        #region XMLActions
        /// <summary>
        /// The getter builds an alert element with Name, Enabled and CheckMode attributes,
        /// CheckMode written as the enum's integer. The conditions element is its first child and
        /// ActionsList its second, which is the order the setter relies on.
        /// </summary>
        [Browsable(false)]
        public XmlElement xmlSettings
        {
            get
            {
                XmlElement alertXmlElement = XMLCreator.CreateElement("alert");
                alertXmlElement.SetAttribute("Name", Name);
                alertXmlElement.SetAttribute("Enabled", enabled.ToString());
                alertXmlElement.SetAttribute("CheckMode",((int)CheckMode).ToString());

                alertXmlElement.AppendChild(conditions.XmlSettings);
                XmlElement actionListElement = XMLCreator.CreateElement("ActionsList");
                for (int i = 0; i < actions.Count; i++)
                {
                    actionListElement.AppendChild(actions[i].XmlSettings);
                }
                alertXmlElement.AppendChild(actionListElement);

                return alertXmlElement;
            }
            // Reads by position: child 0 must be the conditions element and child 1 the
            // ActionsList. Each action's ActionCode attribute picks its type through
            // Action.CreateActionByCode before the action loads its own settings. Parsed actions
            // are appended to the current list. Any exception is swallowed, leaving whatever was
            // read before the failure.
            set
            {
                try
                {
                    this.name = value.Attributes["Name"].Value;
                    this.enabled = bool.Parse(value.Attributes["Enabled"].Value);
                    this.checkMode = (AlertCheckMode)(int.Parse(value.Attributes["CheckMode"].Value));

                    this.conditions.XmlSettings = value.ChildNodes[0] as XmlElement;

                    XmlElement actionListElement = value.ChildNodes[1] as XmlElement;
                    for (int i = 0; i < actionListElement.ChildNodes.Count; i++)
                    {
                        int actionCode = int.Parse(actionListElement.ChildNodes[i].Attributes["ActionCode"].Value);
                        Action action = Action.CreateActionByCode(actionCode, this);
                        action.XmlSettings = actionListElement.ChildNodes[i] as XmlElement;
                        actions.Add(action);
                    }
                }
                catch (Exception ee)
                {
                }
            }
        }
        #endregion

        /// <summary>
        /// After clearing, the next Check acts for every item again: matching items queue their
        /// actions anew and non-matching ones get AntiRun.
        /// </summary>
        public void ClearCache() { lastItemState.Clear(); }

        /// <summary>
        /// Sets the action's alert back-reference before adding it; RemoveAction only takes the
        /// action out of the list.
        /// </summary>
        public void AddAction(Action action) { action.alert = this; actions.Add(action); }
        public void RemoveAction(Action action) { actions.Remove(action); }
        public Action GetAction(int index) { return actions[index]; }
        [Browsable(false)]
        public int ActionCount { get { return actions.Count; } }
        /// <summary>
        /// True when at least one action is enabled. Check treats an alert with no enabled action
        /// like one whose conditions failed.
        /// </summary>
        private bool IsActive() { for (int i = 0; i < actions.Count; i++) if (actions[i].Enabled) return true; return false; }

    }


}
