/*
 * Parses an XML error response from the server and exposes the code and text of its first error
 * element.
 */
using System.Xml;
namespace com.bravoro.zendetro.message
{
	/**<summary>
	 * Wraps response with error from server to xml consumable text.
	</summary>
	*/
	public class XmlErrorMessage
	{
		public int ErrorCode
		{
			get
			{
				return m_errorCode;
			}
		}
		public string ErrorMessage
		{
			get
			{
				return m_errorMessage;
			}
		}
		private int m_errorCode;
		private string m_errorMessage;
		public XmlErrorMessage(string xmlMessage)
		{
			XmlDocument doc = new XmlDocument();
			// Malformed input makes LoadXml throw an XmlException.
			doc.LoadXml(xmlMessage);
			// Searches the whole document for the element; if there is none, indexing returns null
			// and the next line throws.
			XmlNode error = doc.GetElementsByTagName("error")[0];
            m_errorMessage = error.InnerText;
            // The code attribute must hold an integer, or int.Parse throws a FormatException.
            m_errorCode = int.Parse(error.Attributes["code"].Value);
		}
	}
}
