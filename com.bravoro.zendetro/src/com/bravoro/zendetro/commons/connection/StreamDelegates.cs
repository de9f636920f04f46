/*
 * Declares the callback types the stream interfaces use. Connection-state and traffic notices
 * carry the IBaseStream. Asynchronous results carry a string, a report, a history list or the
 * symbols. The two Connection delegates take a connection, and one of them returns a RulesSet for
 * it.
 */
using System.Collections;
using System.Xml;

namespace com.bravoro.zendetro.commons.connection
{
	public delegate void ConnectStateDelegate(IBaseStream stream);
	public delegate void MessageSndRcvDelegate(IBaseStream stream, MessageType type);
	public delegate void VendorMessageDelegate(object sender, Hashtable message);
	public delegate void SendMessageDelegate(object sender, string result);
	public delegate void OrderStreamCallback(string result);
	public delegate void ReportSreamCallback(Hashtable parameters, XmlDocument report);
	public delegate void HistoryCallbackDelegate(ArrayList history);
	public delegate void SubcribeCallbackDelegate(string symbol, object[] services);
	public delegate void SubcribeGroupCallbackDelegate(string[] symbols, object[] services);
	public delegate void ConnectionResultDelegate(Connection connection);
	public delegate RulesSet ConnectionInitRulesDelegate(Connection connection);
}
