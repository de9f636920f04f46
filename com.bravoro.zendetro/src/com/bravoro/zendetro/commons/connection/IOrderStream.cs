/*
 * Adds order handling to the base stream. Place, cancel, replace and close-position each have a
 * call that returns a string, and a bool-returning Begin form whose OrderStreamCallback also takes
 * a string. Reports come back as an XmlDocument, or through a ReportSreamCallback that receives
 * the parameters as well. Submit and Refuse take a BrokerDialogEntry.
 */
using System.Collections;
using System.Xml;
using com.bravoro.zendetro.cache;

namespace com.bravoro.zendetro.commons.connection
{
	public interface IOrderStream : IBaseStream
	{
		string PlaceOrder(Hashtable paramsTable);
		bool BeginPlaceOrder(Hashtable paramsTable, OrderStreamCallback callBack);
		string CancelOrder(object orderId, Hashtable parameters);
		bool BeginCancelOrder(object orderId, Hashtable parameters, OrderStreamCallback callBack);
		string ReplaceOrder(object orderId, Hashtable parameters);
		bool BeginReplaceOrder(object orderId, Hashtable parameters, OrderStreamCallback callBack);
		string ClosePosition(Hashtable parameters);
		bool BeginClosePosition(Hashtable parameters, OrderStreamCallback callBack);
		XmlDocument GetReport(Hashtable paramsTable);
		bool BeginGetReport(Hashtable paramsTable, ReportSreamCallback callBack);
		void Submit(BrokerDialogEntry dialog);
		void Refuse(BrokerDialogEntry dialog);
	}
}
