/*
 * Holder with public fields for one news item, tagged with CODE_XML_NEWS through the inherited
 * Code.
 */
using com.bravoro.zendetro.message;
namespace com.bravoro.zendetro.xmlmessage
{
	/**<summary>
	 *	XML news wrapper
	</summary>
	*/
	public class NewsMessage:XMLMessage
	{
		public int Event = 0;
		/// <summary>
		/// Severity starts at -1 and Event at 0, while the other fields keep their type defaults
		/// until set.
		/// </summary>
		public int Severity = -1;
        public string NewsId;
		public long Utcdatetime;
		public string Content;
		public string Headline;
		public string Source;
		public string Link;
		public string Priority = null;
		public string Category = null;

        public string Symbol;
		public NewsMessage()
		{
			base.Code = CODE_XML_NEWS;
		}
	}
}
