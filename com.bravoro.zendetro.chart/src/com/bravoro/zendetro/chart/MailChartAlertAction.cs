/*
 * Sends an email when a chart alert fires, and keeps the recipient, subject and body in step
 * across editing, storage and script output. Properties hands the three strings to the property
 * editor, and callBack copies edited values back by the same keys ("text", "subject", "email").
 * The XmlSettings getter and setter save and load them under those same names as attributes on the
 * base element. Run may disable the action and then passes the strings to Mailer. The script
 * methods put the same strings into a SendEmail call. Renaming a key on only one side breaks the
 * round trip.
 */
using System;
using System.Collections;
using System.Xml;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.chart
{
	/// <summary>
	/// Summary description for MailChartAlertAction.
	/// </summary>
	public class MailChartAlertAction : BaseChartAlertAction
	{
        /// <summary>
        /// Fields start as empty strings rather than null, so the Replace calls in the script
        /// methods do not throw on a newly created action.
        /// </summary>
        private string text = "";
        private string subj = "";
        private string emailto = "";
	
        #region BaseChartAlertAction Members

        /// <summary>
        /// The address is used as a single recipient. The message is started with BeginSend, so Run
        /// does not wait for it to finish.
        /// </summary>
        override public void  Run()
        {
            // The action is disabled before the send is started, so it stays off even if BeginSend
            // throws.
            if (disableAfterRun)
            {
                Enabled = false;
            }
            Mailer.BeginSend(
                new String[]
                    {
                        Email
                    },
                Subject,
                Text,
                (string)null,
                null);
        }

        override public int GetCode()
        {
            // This number is written as the ActionCode attribute in XmlSettings and marks this
            // action type in saved settings.
            return 5;
        }

        public String Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
            }
        }

        public String Subject
        {
            get
            {
                return subj;
            }
            set
            {
                subj = value;
            }
        }

        public String Email
        {
            get
            {
                return emailto;
            }
            set
            {
                emailto = value;
            }
        }
        #endregion

        #region IWorkspaceStorable Members

        override public ArrayList Properties
        {
            get
            {
                // The base list comes first, and the three fields are added after it in text,
                // subject, email order.
                ArrayList a = base.Properties;
                DynProperty prop;

                // The text, subject and address are stored as fields of type 3, with the same keys
                // that callBack reads back.
                prop = new DynProperty("text", text, DynProperty.STRING, "appearance");
                prop.PropertyComment = "Text";
                a.Add(prop);

                prop = new DynProperty("subject", subj, DynProperty.STRING, "appearance");
                prop.PropertyComment = "Subject";
                a.Add(prop);

                prop = new DynProperty("email", emailto, DynProperty.STRING, "appearance");
                prop.PropertyComment = "Email address";
                a.Add(prop);
                return a;
            }
        }

        override public void callBack(ArrayList v)
        {
            base.callBack(v);
            // Each key is looked up on its own, so a list without one of them leaves that field at
            // its current value.
            DynProperty prop = DynProperty.getPropertyByName(v, "text");
            if (prop != null)
            {
                Text = prop.Value.ToString();
            }
            prop = DynProperty.getPropertyByName(v, "subject");
            if (prop != null)
            {
                Subject = prop.Value.ToString();
            }
            prop = DynProperty.getPropertyByName(v, "email");
            if (prop != null)
            {
                Email = prop.Value.ToString();
            }
        }
        #endregion

        override public XmlElement XmlSettings
        {
            get
            {
                // SetAttribute still writes an attribute when its value is an empty string, so the
                // setter's required reads succeed on settings saved before any field was filled
                // in.
                XmlElement node = base.XmlSettings;
                node.SetAttribute("ActionCode", GetCode().ToString());
                node.SetAttribute("text", text);
                node.SetAttribute("subject", subj);
                node.SetAttribute("email", emailto);
                return node;
            }
            set
            {
                // All three attributes are required. If one is missing, the indexer returns null
                // and .Value throws.
                base.XmlSettings = value;
                Text = value.Attributes["text"].Value;
                Subject = value.Attributes["subject"].Value;
                Email = value.Attributes["email"].Value;
            }
        }
        #region IToolTipProvider Members

        override public string GetToolTip()
        {
            // Unlike the other labels, "Text:" has no space after it. A subject "Hi" and text "Up"
            // give "Subject: Hi Text:Up".
            return "Action: " + this.ToString() + "\nTo: " + emailto + " Subject: " + subj + " Text:" +text;
        }
        #endregion

        #region CAACommandProvider Members

        /// <summary>
        /// Double quotes are escaped for the script string. The address is followed by a space
        /// inside its quotes.
        /// </summary>
        override public String ToScript()
        {
            // Example: the subject He said "hi" is emitted as He said \"hi\" inside its quotes.
            // The last argument is always an empty string literal.
            return "SendEmail(\"" + 
                emailto.Replace("\"", "\\\"") + 
                " \", \"" + 
                subj.Replace("\"", "\\\"") + 
                "\", \"" + 
                text.Replace("\"", "\\\"") + 
                "\", \"\");";
        }

        /// <summary>
        /// Same output as ToScript.
        /// </summary>
        override public string ToScriptMQL()
        {
            // This is a separate copy of the ToScript text, so a change there must be repeated
            // here.
            return "SendEmail(\"" + 
                emailto.Replace("\"", "\\\"") + 
                " \", \"" + 
                subj.Replace("\"", "\\\"") + 
                "\", \"" + 
                text.Replace("\"", "\\\"") + 
                "\", \"\");";
        }

        override public string ToScriptEL()
        {
            // All three script forms produce the same SendEmail call.
            return ToScriptMQL();
        }
        #endregion
    }
}
