/*
 * Base for stream messages that carry raw XML text. The text is held as a plain string, GetXmlDoc
 * parses any string into a DOM, and CopyMessageTo copies the base fields before the text.
 */
using System;
using System.Xml;

namespace com.bravoro.zendetro.message
{
    /// <summary>
    /// Базовый класс XML сообщений потока
    /// </summary>
   public class XMLMessage:Message
    {
       string _xmlText;
       /// <summary>
       /// Returns or change xml text
       /// </summary>
       public virtual string XMLText
        {
            get { return _xmlText; }
            set { _xmlText = value; }
        }
        /// <summary>
       /// XMLMessage constructor comment.
       /// </summary>
       public XMLMessage() {}
         public static XmlDocument GetXmlDoc(string xmlMsg)
         {
             try
             {
                 XmlDocument xmlDoc = new XmlDocument();
                 // A null resolver keeps LoadXml from fetching external resources, such as DTDs,
                 // that the text refers to.
                 xmlDoc.XmlResolver = null;
                 xmlDoc.LoadXml(xmlMsg);
                 return xmlDoc;
             }
            
             catch (System.Exception)
             {
                 
             }
             // Malformed or empty input returns null instead of throwing, so callers must check
             // the result.
             return null;
         }
        public override void CopyMessageTo(Message msg)
        {
            XMLMessage m = (XMLMessage)msg;
            base.CopyMessageTo(m);
            m._xmlText = _xmlText;
        }

    }
}
