/*
 * An alert action with code MESSAGE_ACTION that hands a stored text to its alert for display. It
 * adds that text to the base property list as "message" and to the XML element as "Text", and
 * writes it into a script call.
 */
using System;
using System.Xml;
using System.Collections;
using com.bravoro.zendetro.util;
using Microsoft.Win32;

namespace com.bravoro.zendetro.chart {
	public class MessageChartAlertAction	:	BaseChartAlertAction	{
		private string message = "";

		public override void Run() {
			// The flag is cleared before the message is sent, so with DisableAfterRun set a single
			// run turns the action off.
			if(disableAfterRun) {
				Enabled = false;
			}
			// Without an attached alert, Run only applies the disable flag.
			if (alert != null) {
				alert.OnShowMessage(this.message);
			}
		}

		public override int GetCode() {
			return MESSAGE_ACTION;
		}
		public string Message {
			get { return message; }
			set { this.message = value; }
		}
		public override ArrayList Properties {
			get {
				ArrayList lst = base.Properties;

				DynProperty p = new DynProperty("message", message, DynProperty.STRING,"appearance");
				p.PropertyComment = "Message";
				lst.Add(p);

				return lst;
			}
		}

		public override void callBack(ArrayList v) {
			base.callBack(v);

			DynProperty p = DynProperty.getPropertyByName(v,"message");
			if(p != null) {
				Message = p.Value.ToString();
			}
		}
		public override System.Xml.XmlElement XmlSettings {
			get {
				XmlElement el = base.XmlSettings;
				// ActionCode repeats GetCode so the element names its subclass; the setter does
				// not read it back.
				el.SetAttribute("ActionCode", GetCode().ToString());
				el.SetAttribute("Text", message);
				return el;
			}
			set {
				base.XmlSettings = value;
				message = value.Attributes["Text"].Value;
			}
		}
		public override string GetToolTip() {
			return "Action: " + ToString() + "\n'" + message + "'";
		}
		public override string ToScript() {
			// Only double quotes are escaped; for example, say "hi" becomes Alert("say \"hi\"");.
			return "Alert(\"" + message.Replace("\"", "\\\"") + "\");";
		}
		public override string ToScriptMQL() {
			return ToScript();
		}	}
}
