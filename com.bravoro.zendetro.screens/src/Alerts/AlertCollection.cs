/*
 * Holds an ordered list of Alert objects, saves and restores them as one "Alerts" XML element, and
 * checks them against a table item. CheckAlerts lets each matching alert add handlers to one
 * shared queue, then passes the whole queue to Alert.Run in a single call.
 */
namespace Alerts
{
	using System;
	using System.Collections.Generic;
	using System.Xml;

	using com.bravoro.zendetro.util;
	using com.bravoro.zendetro.gui.element;


	/// <summary>Коллекция алертов</summary>
	public class AlertCollection
	{
		public List<Alert> alerts = new List<Alert>();
		public FillAction.FillHandler fillHandler;

		public void Add(Alert alert)
		{
			this.alerts.Add(alert);
		}

		public void Remove(Alert alert)
		{
			this.alerts.Remove(alert);
		}

		public void Clear()
		{
			this.alerts.Clear();
		}

		public void ClearCache()
		{
			for (int i = 0; i < this.alerts.Count; i++)
			{
				this.alerts[i].ClearCache();
			}
		}

		public Alert this[int index]
		{
			get
			{
				// Out-of-range indices raise IndexOutOfRangeException here rather than the List's
				// own exception, and the setter below keeps the same rule.
				if ((index < 0) || (index >= this.alerts.Count))
				{
					throw new IndexOutOfRangeException("AlertCollection.[]: выход за пределы массива!");
				}
				return this.alerts[index];
			}
			set
			{
				if ((index < 0) || (index >= this.alerts.Count))
				{
					throw new IndexOutOfRangeException("AlertCollection.[]: выход за пределы массива!");
				}
				this.alerts[index] = value;
			}
		}

		public XmlElement xmlSettings
		{
			get
			{
				XmlElement root = XmlSaverLoader.XMLCreator.CreateElement("Alerts");
				for (int i = 0; i < this.alerts.Count; i++)
				{
					root.AppendChild(this.alerts[i].xmlSettings);
				}
				return root;
			}
			set
			{
				// Setting replaces the whole collection. Existing alerts are dropped first, then
				// each child node becomes a new Alert owned by this collection, in document order.
				// A child that is not an element is passed on as null by the as cast.
				this.alerts.Clear();
				for (int i = 0; i < value.ChildNodes.Count; i++)
				{
					Alert alert = new Alert(this);
					alert.xmlSettings = value.ChildNodes[i] as XmlElement;
					this.alerts.Add(alert);
				}
			}
		}

		public void CheckAlerts(com.bravoro.zendetro.gui.element.ITableItem item, AlertCheckMode checkMode)
		{
			List<Alert.RunHandler> runQueue = new List<Alert.RunHandler>();
			for (int i = 0; i < this.alerts.Count; i++)
			{
				if (this.alerts[i].Enabled)
				{
					// An alert takes part only when it is enabled and its mode either equals the
					// requested one or is Always.
					if ((this.alerts[i].CheckMode == checkMode) || (this.alerts[i].CheckMode == AlertCheckMode.Always))
					{
						this.alerts[i].Check(item, runQueue);
					}
				}
			}
			// Runs once after every alert has been checked, even when nothing was queued.
			Alert.Run(item, runQueue);
		}

		public int Count
		{
			get
			{
				return this.alerts.Count;
			}
		}
	}


}
