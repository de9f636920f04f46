/*
 * Hands out an XmlDocument chosen by a string key.
 */
using System.Xml;

namespace PTLRuntime.Shared.Interfaces
{
	public interface IXMLProvider
	{
		XmlDocument getXml(string key);
	}
}
