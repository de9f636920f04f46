/*
 * Holds the chart's alerts and relays their requests to whoever subscribes to the manager's
 * events. CreateDefaultAlert names each new alert uniquely and wires its events to private relays,
 * which forward to the subscribed handler or do nothing. XmlSettings writes the alerts out and
 * reads them back. Reading sets InLoading, which makes CheckAllAlerts call RestoreRelation before
 * each check until a pass finds no relation left, and makes RemoveElement return at once.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using com.bravoro.zendetro.util;
using static com.bravoro.zendetro.util.XmlSaverLoader;

namespace com.bravoro.zendetro.chart
{
	/*==================================================================
 | Name:	ChartAlertManager
 |
 | Inherits: None
 |
 | Description:
 |	A management class for dealing with ChartAlert's and
 |	Save/Load operations of the ChartAlert's.
 +================================================================*/

	public delegate void OrderParamsHandler (Hashtable par);
	public delegate void CancelOrderHandler(bool position, string orderId);
	/// <summary>
	/// Takes a position flag and returns the matching ID list.
	/// </summary>
	public delegate string[] ListIDHandler (bool position);
	public delegate void NeedObjectHandler(AlertObejctRelation obj);
	public delegate void PaintBarHandler (Color color);


	public class ChartAlertManager
	{
		/// <summary>
		/// Backing field for ShowMessage; each field ending in _eventsHandler backs the event of
		/// matching delegate type and is raised only through the private relays below.
		/// </summary>
		private com.bravoro.zendetro.util.StringHandler eventsHandler; 
		
		private OrderParamsHandler OrderParams_eventsHandler;
		
		private OrderParamsHandler OrderOpen_eventsHandler;
		
		private ListIDHandler GetID_eventsHandler;
		
		private CancelOrderHandler CancelOrder_eventsHandler;
		
		private NeedObjectHandler NeedObject_eventsHandler;
		
		private PaintBarHandler PaintBar_eventsHandler;

		/// <summary>
		/// Every alert made by CreateDefaultAlert, including those read from XML, has its events
		/// routed to this manager.
		/// </summary>
		public List<ChartAlert>		Alerts;				// List of alerts

		/// <summary>
		/// Set by the XmlSettings setter and cleared only by RestoreRelation.
		/// </summary>
		public bool InLoading;		// Loading form file flag;

		public ChartAlertManager ()
		{
			Alerts = new List<ChartAlert> ();
		}

		/*================================================================
		 * Method: isAllowedName()
		 *
		 * Purpose:
		 *
		 * This function test newName not equal Alert.Names
         * 
		 *=================================================================*/
		/// <summary>
		/// Name is allowed
		/// </summary>
		/// <param name="name">Name test</param>
		/// <returns>bool</returns>
		public bool IsAllowedName (String name)
		{
			// Plain string equality, so the test is case-sensitive; an empty list allows any name.
			for (int i = 0; i < Alerts.Count; i++)
				if (Alerts[i].Name == name) {
					return false;
				}
			return true;
		} // isAllowedName ()

		public ChartAlert CreateDefaultAlert ()
		{
			ChartAlert Res = new ChartAlert ();
			String Name = "Advisor";
			int Suffix = 1;
			// Tries Advisor1, Advisor2 and so on; with Advisor1 and Advisor2 taken, the result is
			// Advisor3.
			while (!IsAllowedName (Name + Suffix))
				Suffix++;
			Name += Suffix;
			Res.Name = Name;
			// ChartAlert event handler
			Res.ShowMessage += new com.bravoro.zendetro.util.StringHandler (OnAlertShowMessage);
			// Each alert event goes to a relay here, so subscribers to the manager hear from every
			// alert it created.
			Res.OpenOrder += new OrderParamsHandler(OnAlertOpenOrder); ;
			Res.SetOrderParams += new OrderParamsHandler (OnAlertSetOrderParams);
			Res.GetOrdersID += new ListIDHandler (OnAlertGetOrdersID);
			Res.CancelOrder += new CancelOrderHandler(OnAlertCancelOrder);
			Res.NeedObject += new NeedObjectHandler(OnNeedAO);
			Res.PaintBar += new PaintBarHandler(OnPaintBar);
			
			Alerts.Add (Res);
			return Res;
		} // CreateDefaultAlert()

		/// <summary>
		/// The relays raise the manager's event only when a handler is subscribed; otherwise the
		/// call does nothing.
		/// </summary>
		private void OnPaintBar (Color color)
		{
			if (PaintBar_eventsHandler != null)
				PaintBar_eventsHandler (color);
		}

		private void OnNeedAO (AlertObejctRelation relation)
		{
			if (NeedObject_eventsHandler != null)
				NeedObject_eventsHandler (relation);
		}

		private void OnAlertCancelOrder (bool position, string orderId)
		{
			if (CancelOrder_eventsHandler != null)
				CancelOrder_eventsHandler (position, orderId);
		}

		private string[] OnAlertGetOrdersID (bool position)
		{
			if (GetID_eventsHandler != null)
				return GetID_eventsHandler (position);
			// With no subscriber the alert gets an empty array rather than null.
			return new string[0];
		}

		private void OnAlertSetOrderParams (Hashtable par)
		{
			if (OrderParams_eventsHandler != null)
				OrderParams_eventsHandler (par);
		}

		private void OnAlertOpenOrder (Hashtable par)
		{
			if (OrderOpen_eventsHandler != null)
				OrderOpen_eventsHandler (par);
		}

		private void OnAlertShowMessage (string message)
		{
			if (eventsHandler != null)
				eventsHandler (message);
		}


		#region Events region

		/// <summary>
		/// Occurs when an alert shows a message.
		/// </summary>
		public event com.bravoro.zendetro.util.StringHandler ShowMessage
		{
			// Synchronized locks this instance, so adding and removing handlers for these events
			// is serialized.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.eventsHandler += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.eventsHandler -= value;
			}
		}

		/// <summary>
		/// Occurs when an alert sets order parameters.
		/// </summary>
		public event OrderParamsHandler SetOrderParams
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.OrderParams_eventsHandler += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.OrderParams_eventsHandler -= value;
			}
		}
		/// <summary>
		/// Occurs when an alert opens an order.
		/// </summary>
		public event OrderParamsHandler OpenOrder
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.OrderOpen_eventsHandler += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.OrderOpen_eventsHandler -= value;
			}
		}
		/// <summary>
		/// Occurs when an alert requests the order or position IDs.
		/// </summary>
		public event ListIDHandler GetOrdersID
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.GetID_eventsHandler += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.GetID_eventsHandler -= value;
			}
		}

		/// <summary>
		/// Occurs when an alert cancels an order.
		/// </summary>
		public event CancelOrderHandler CancelOrder
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.CancelOrder_eventsHandler += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.CancelOrder_eventsHandler -= value;
			}
		}

		/// <summary>
		/// Occurs when an alert needs the object of a relation.
		/// </summary>
		public event NeedObjectHandler NeedObject
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.NeedObject_eventsHandler += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.NeedObject_eventsHandler -= value;
			}
		}

		/// <summary>
		/// Occurs when an alert paints a bar.
		/// </summary>
		public event PaintBarHandler PaintBar
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.PaintBar_eventsHandler += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.PaintBar_eventsHandler -= value;
			}
		}

		#endregion Events region

		/// <summary>
		/// Restore relation from file
		/// </summary>
		public void RestoreRelation ()
		{
			if (InLoading) {
				bool flag = false;
				// Visits both operands of every condition in every condition list of every alert.
				for (int i = 0; i < Alerts.Count; i++)
					for (int j = 0; j < Alerts[i].ConditionsList.Count; j++)
						for (int k = 0; k < Alerts[i].ConditionsList[j].Conditions.Count; k++) {
							// Subscribers to NeedObject are asked to fill the relation's
							// AlertObject; if it stays null the relation is dropped.
							if (Alerts[i].ConditionsList[j].Conditions[k].Object1.relation != null) {
								flag = true;
								OnNeedAO(Alerts[i].ConditionsList[j].Conditions[k].Object1.relation);
								if (Alerts[i].ConditionsList[j].Conditions[k].Object1.relation.AlertObject == null)
									Alerts[i].ConditionsList[j].Conditions[k].Object1.relation = null;
							}
							if (Alerts[i].ConditionsList[j].Conditions[k].Object2.relation != null) {
								flag = true;
								OnNeedAO(Alerts[i].ConditionsList[j].Conditions[k].Object2.relation);
								if (Alerts[i].ConditionsList[j].Conditions[k].Object2.relation.AlertObject == null)
									Alerts[i].ConditionsList[j].Conditions[k].Object2.relation = null;
							}
						}
				// The flag is set for any relation seen, found or not, so InLoading clears only on
				// a pass where every relation is null.
				if (flag == false) {
					InLoading = false;
				}
			}
		}

		/// <summary>
		/// Processing of checking all the alerts from package Alerts.
		/// </summary>
		/// <param name="time">Line data</param>
		public void CheckAllAlerts (long time)
		{
			if (InLoading)
				RestoreRelation ();
			// Subscribers to PaintBar get Color.Empty before any alert is checked.
			OnPaintBar (Color.Empty);
			for (int i = 0; i < Alerts.Count; i++) {
				// An alert being edited is checked even while disabled.
				if (Alerts[i].Enabled || Alerts[i].Editing)
					Alerts[i].Check (time);
			}
		} // CheckAllAlerts()

		public void RemoveElement (object obj)
		{
			if (obj == null || InLoading)
				return;
			// Clears, by reference, every condition operand that points at obj, across all alerts
			// and condition lists.
			for (int i = 0; i < Alerts.Count; i++) {
				for (int j = 0; j < Alerts[i].ConditionsList.Count; j++)
				{
					for (int k = 0; k < Alerts[i].ConditionsList[j].Conditions.Count; k++)
					{
						if (Alerts[i].ConditionsList[j].Conditions[k].Object1.Object == obj)
							Alerts[i].ConditionsList[j].Conditions[k].Object1.SetObject (null);
						if (Alerts[i].ConditionsList[j].Conditions[k].Object2.Object == obj)
							Alerts[i].ConditionsList[j].Conditions[k].Object2.SetObject (null);
					}
				}
			}
		}
		/// <summary>
		/// Writes one alert element per alert, with name, enabled and an or flag that is true when
		/// there is more than one condition list.
		/// </summary>
		public XmlElement XmlSettings
		{
			get
			{
				XmlElement root = XMLCreator.CreateElement ("Alerts");
				for (int i = 0; i < Alerts.Count; i++) {
					ChartAlert alert = Alerts[i];
					XmlElement elem = XMLCreator.CreateElement ("alert");
					elem.Attributes.Append (XMLCreator.CreateAttribute ("name"));
					elem.Attributes["name"].Value = alert.Name;
					elem.Attributes.Append (XMLCreator.CreateAttribute ("enabled"));
					elem.Attributes["enabled"].Value = alert.Enabled.ToString ();
					elem.Attributes.Append (XMLCreator.CreateAttribute ("or"));
					elem.Attributes["or"].Value = (alert.ConditionsList.Count > 1).ToString ();
					// In or form only the first condition of each list is written and empty lists
					// are skipped; e.g. lists of 2, 0 and 1 conditions give two condition
					// children.
					if (alert.ConditionsList.Count > 1) {
						for (int j = 0; j < alert.ConditionsList.Count; j++) {
							if (alert.ConditionsList[j].Conditions.Count > 0) {
								elem.AppendChild (alert.ConditionsList[j].Conditions[0].XmlSettings);
							}
						}
					} else {
						if (alert.ConditionsList.Count > 0) {
							for (int j = 0; j < alert.ConditionsList[0].Conditions.Count; j++) {
								elem.AppendChild (alert.ConditionsList[0].Conditions[j].XmlSettings);
							}
						}
					}
					// Actions follow the conditions inside each alert element.
					for (int j = 0; j < alert.ActionsList.Count; j++) {
						elem.AppendChild (alert.ActionsList[j].XmlSettings);
					}
					root.AppendChild (elem);
				}

				return root;
			}
			set
			{
				// Replaces every alert; InLoading makes the next CheckAllAlerts look up the
				// objects the loaded relations refer to.
				Alerts.Clear ();
				InLoading = true;
				XmlNode nod = null;
				for (int i = 0; i < value.ChildNodes.Count; i++) {
					nod = value.ChildNodes[i];
					// CreateDefaultAlert adds, names and wires the alert; the name is then
					// replaced when the element carries one, and the condition lists are emptied
					// before the children are read.
					ChartAlert alert = CreateDefaultAlert ();

					alert.ConditionsList.Clear ();
					if (nod.Attributes["name"] != null)
						alert.Name = nod.Attributes["name"].Value;
					if (nod.Attributes["enabled"] != null)
						alert.Enabled = Boolean.Parse (nod.Attributes["enabled"].Value);

					bool or = false;
					if (nod.Attributes["or"] != null) {
						or = Boolean.Parse (nod.Attributes["or"].Value);
					}
					// Children named neither Condition nor Action are skipped.
					for (int j = 0; j < nod.ChildNodes.Count; j++) {
						if (nod.ChildNodes[j].Name == "Condition") {
							// In or form each condition gets its own list; otherwise all go into
							// one list made on the first condition, so one saved list of three
							// conditions reloads as one list of three.
							if (or) {
								ChartAlertConditionList newlist = new ChartAlertConditionList (alert);
								ChartAlertCondition cond = new ChartAlertCondition (alert);
								cond.XmlSettings = (XmlElement)nod.ChildNodes[j];
								newlist.Conditions.Add (cond);
								alert.ConditionsList.Add (newlist);
							} else {
								if (alert.ConditionsList.Count == 0)
									alert.ConditionsList.Add (new ChartAlertConditionList (alert));
								ChartAlertCondition cond = new ChartAlertCondition (alert);
								cond.XmlSettings = (XmlElement)nod.ChildNodes[j];
								alert.ConditionsList[0].Conditions.Add (cond);
							}
						}
						if (nod.ChildNodes[j].Name == "Action") {
							// A missing or non-numeric ActionCode throws here; codes for which
							// CreateAction returns null are skipped.
							BaseChartAlertAction action = BaseChartAlertAction.CreateAction (int.Parse (nod.ChildNodes[j].Attributes["ActionCode"].Value));
							if (action != null) {
								action.XmlSettings = (XmlElement)nod.ChildNodes[j];
								alert.AddAction (action);
							}
						}
					}
				}
			}
		} // XmlSettings Set
	} // ChartAlertManager class
}
