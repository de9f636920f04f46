/*
 * Describes one entry point by function name, segment, offset and return data type, and converts
 * it to and from an entryPoint XML element whose four attributes carry those fields. FromXml reads
 * back the attributes that ToXml writes.
 */
using System;
using System.Xml;

namespace PTLRuntime.Shared
{
	/// <summary>
	///  
	/// EntryPointDescriptor
	/// </summary>
	public class EntryPointDescriptor : Interfaces.IXmlSerializible
	{

		private string funcName;
		private string segment;
		private int offset;
		private PTLDataTypes returnValue;
		
		public EntryPointDescriptor()
		{
		}

		public EntryPointDescriptor(string funcName, string segment, int offset, PTLDataTypes retValDataType)
		{
			this.funcName = funcName;
			this.segment = segment;
			this.offset = offset;
			this.returnValue = retValDataType;
		}

		public string FunctName
		{
			get { return funcName; }
			set { funcName = value; }
		}

		public string Segment
		{
			get { return segment; }
			set { segment = value; }
		}

		public int Offset
		{
			get { return offset; }
			set { offset = value; }
		}

		public PTLDataTypes ReturnValue
		{
			get { return returnValue; }
			set { returnValue = value; }
		}

		/// <summary>
		/// Uses the function name alone, so two descriptors for the same function share a key.
		/// </summary>
		public string Key
		{
			get { return this.funcName; }
		}

		#region IXmlSerializible Member

		public XmlNode ToXml()
		{
			XmlNode xmlNode = SharedHelper.GetXmlElement("entryPoint");

			xmlNode.Attributes.Append( SharedHelper.GetXmlAttribute("funcName", this.funcName) );
			xmlNode.Attributes.Append( SharedHelper.GetXmlAttribute("segment", this.segment) );
			xmlNode.Attributes.Append( SharedHelper.GetXmlAttribute("offset", this.offset) );
			xmlNode.Attributes.Append( SharedHelper.GetXmlAttribute("retValue", this.returnValue) );

			return xmlNode;
		}

		/// <summary>
		/// A missing attribute, a non-numeric offset or an unknown retValue name makes this return
		/// null rather than throw. The return type name is matched ignoring case, so "integer"
		/// parses like "Integer".
		/// </summary>
		public static EntryPointDescriptor FromXml(XmlNode xmlNode)
		{
			EntryPointDescriptor epd = new EntryPointDescriptor();

			try
			{
				epd.funcName = xmlNode.Attributes["funcName"].Value;
				epd.segment = xmlNode.Attributes["segment"].Value;
				epd.offset = Int32.Parse(xmlNode.Attributes["offset"].Value);
				epd.returnValue = (PTLDataTypes) Enum.Parse(typeof(PTLDataTypes), xmlNode.Attributes["retValue"].Value, true);
			}
			catch (Exception)
			{
				return null;
			}

			return epd;
			
		}

		#endregion
	}
}
