/*
 * Base for the actions an alert runs, each identified by an integer code from 1 to 8. It has a
 * factory that maps each code to a subclass and a name table for display. Subclasses override
 * GetCode and Run, and extend Properties, callBack and XmlSettings by calling the base version
 * first and then adding their own fields. The base keeps two flags, enabled and disableAfterRun,
 * and carries both in the property list and the XML element.
 */
using System;
using System.Xml;
using com.bravoro.zendetro.util;
using System.Collections;

namespace com.bravoro.zendetro.chart {
	public class BaseChartAlertAction : ICaller	{
		public const int SOUND_ACTION = 1;
		public const int MESSAGE_ACTION = 2;
		public const int ORDER_ACTION = 3;
		public const int DRAWING_ACTION = 4;
		public const int MAIL_ACTION = 5;
		public const int CANCELORDER_ACTION = 6;
		public const int CLOSEPOSITION_ACTION = 7;
		public const int PAINTBAR_ACTION = 8;
		
		public ChartAlert alert;
		protected bool disableAfterRun = false;
		public virtual void Run() {
		}
		public virtual int GetCode() {
			// -1 matches no code, so ToString on the base class gives an empty string.
			return -1;
		}
		
		public static String GetActionName(int actionCode) {
			switch(actionCode) {
				case SOUND_ACTION:
					return "Play Sound";
				case MESSAGE_ACTION:
					return "Show Message";
				case ORDER_ACTION:
					return "Place Order";
				case DRAWING_ACTION:
					return "Draw symbol";
				case MAIL_ACTION:
					return "Send Mail";
				case CANCELORDER_ACTION:
					return "Cancel Order";
				case CLOSEPOSITION_ACTION:
					return "Close Position";
				case PAINTBAR_ACTION:
					return "Paint Bar";
			}
			// An unknown code yields an empty name instead of throwing.
			return "";
		}
		
		private bool enabled = true;
		public override String ToString() {
			return GetActionName(GetCode());
		}
		public bool Enabled {
			get { return enabled; }
			set { this.enabled = value; }
		}
		public virtual System.Xml.XmlElement XmlSettings {
			get {
				// Flags are written as "True" or "False" by bool.ToString, which Boolean.Parse in
				// the setter reads back.
				System.Xml.XmlElement el = XmlSaverLoader.XMLCreator.CreateElement("Action");
				el.SetAttribute("Enabled", this.enabled.ToString());
				el.SetAttribute("DisableAfterRun", this.disableAfterRun.ToString());
				return el;
			}
			set {
				// An element missing either attribute throws here, because the attribute indexer
				// returns null.
				enabled = Boolean.Parse(value.Attributes["Enabled"].Value);
				disableAfterRun = Boolean.Parse(value.Attributes["DisableAfterRun"].Value);
			}
		}
		
		/// <summary>
		/// Returns null for an unknown code, so callers must check the result.
		/// </summary>
		public static BaseChartAlertAction CreateAction(int actionCode) {
			switch(actionCode) {
				case SOUND_ACTION:
					return new SoundChartAlertAction();
				case MESSAGE_ACTION:
					return new MessageChartAlertAction();
				case ORDER_ACTION:
					return new OrderChartAlertAction();
				case DRAWING_ACTION:
					return new DrawingChartAlertAction();
				case MAIL_ACTION:
					return new MailChartAlertAction();
				case CANCELORDER_ACTION:
					return new CancelOrderChartAlertAction();
				case CLOSEPOSITION_ACTION:
					return new ClosePositionChartAlertAction();
				case PAINTBAR_ACTION:
					return new PaintBarAlertAction();
			}
			return null;
		}
		
		public virtual bool DisableAfterRun {
			get { return disableAfterRun;  }
			set { this.disableAfterRun = value;  }
		}
		public virtual String GetToolTip() {
			return ToString();
		}
		
		public virtual String ToScript() {
			return "";
		}
		public virtual String ToScriptMQL() {
			return "";
		}
		public virtual String ToScriptEL() {
			return ToScript();
		}
		public virtual ArrayList Properties {
			get {
				ArrayList lst = new ArrayList();
				
				DynProperty p = new DynProperty("enable", this.enabled, DynProperty.BOOL, "appearance");
				p.PropertyComment = "Enabled";
				lst.Add(p);
				
				// This key must stay identical to the one callBack looks up.
				p = new DynProperty("disableAfetrRun", this.disableAfterRun, DynProperty.BOOL, "appearance");
				p.PropertyComment = "Disable after run";
				lst.Add(p);
				return lst;
			}
		}
	
		/// <summary>
		/// A property absent from the list leaves the current value unchanged.
		/// </summary>
		public virtual void callBack(ArrayList v) {
			DynProperty p = DynProperty.getPropertyByName(v,"enable");
			if(p != null) {
				Enabled = (bool)p.Value;
			}
			
			p = DynProperty.getPropertyByName(v,"disableAfetrRun");
			if(p != null) {
				DisableAfterRun = (bool)p.Value;
			}
		}
	}
}
