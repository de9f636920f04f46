/*
 * Lets an implementing object produce its own XmlNode.
 */
using System.Xml;
using PTLRuntime;

namespace PTLRuntime.Shared.Interfaces
{
	public interface IXmlSerializible
	{
		XmlNode ToXml();
	}
}
