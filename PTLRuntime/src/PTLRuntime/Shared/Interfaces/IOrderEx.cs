/*
 * Extends IOrder with two XmlDocument properties, one for functions and one for the data area.
 */
using System.Xml;

namespace PTLRuntime.Shared.Interfaces
{
	public interface IOrderEx : IOrder
	{
		XmlDocument FunctionsXML { get; }
		XmlDocument DataareaXML { get; }
	}
}
