/*
 * Holds one input variable's settings: address key, comment, data type, current value, sort order,
 * a numeric range with step and decimal count, and optional parallel lists of keys and allowed
 * values. FromXml and ToXml map it to an inputItem element with one value child per list entry,
 * and CompareTo orders descriptors by ascending order number.
 */
using System;
using System.Xml;
using System.Collections;
using System.Windows.Forms;

using PTLRuntime.Shared.Interfaces;

namespace PTLRuntime.Shared
{
	/// <summary>
	///  
	/// InputVarDescriptor
	/// </summary>
	public class InputVarDescriptor : IComparable
	{
		#region Private Members

		private string addressKey;
		private string comment;
		private PTLDataTypes dataType;
		private object value;
		private ArrayList keyList;
		private ArrayList valueList;
		private double min;
		private double max;
		private int dec;
		private double inc;
		private int orderNumber;

		#endregion

		#region Public Members

		public string AddressKey
		{
			get { return this.addressKey; }
		}

		public string Comment
		{
			get { return this.comment; }
		}

		public PTLDataTypes DataType
		{
			get { return this.dataType; }
		}

		public object Value
		{
			get { return this.value; }
			set { this.value = value; }
		}

		public ArrayList KeyList
		{
			get { return keyList; }
			set { keyList = value; }
		}

		public ArrayList ValueList
		{
			get { return valueList; }
			set { valueList = value; }
		}

		public double Min
		{
			get { return min; }
			set { min = value; }
		}

		public double Max
		{
			get { return max; }
			set { max = value; }
		}

		public int Dec
		{
			get { return dec; }
			set { dec = value; }
		}

		public double Inc
		{
			get { return inc; }
			set { inc = value; }
		}

		public int OrderNumber
		{
			get { return orderNumber; }
			set { orderNumber = value; }
		}
		#endregion

		#region Constructor

		/// <summary>
		/// Used by FromXml, which fills the fields directly.
		/// </summary>
		private InputVarDescriptor()
		{
		}

		public InputVarDescriptor(string addressKey, string comment, PTLDataTypes dataType, int orderNumber, object value)
		{
			this.addressKey = addressKey;
			this.comment = comment;
			this.dataType = dataType;
			this.orderNumber = orderNumber;
			this.value = value;
		}

		#endregion
		#region XML

		/// <summary>
		/// Unlike EntryPointDescriptor.FromXml, a missing attribute or an unparseable number here
		/// throws instead of returning null. The value attribute written by ToXml is not read, so
		/// Value stays null after loading.
		/// </summary>
		public static InputVarDescriptor FromXml(Processor proc, XmlNode xmlNode)
		{
			InputVarDescriptor ivd = new InputVarDescriptor();

			ivd.addressKey = xmlNode.Attributes["address"].Value;
			ivd.comment = xmlNode.Attributes["comment"].Value;
			// This parse is case-sensitive.
			ivd.dataType = (PTLDataTypes) Enum.Parse(typeof(PTLDataTypes), xmlNode.Attributes["dataType"].Value);
			ivd.orderNumber = Int32.Parse(xmlNode.Attributes["orderNumber"].Value);

			// Range fields are read only for Integer and Double; for other types they stay 0.
			if (ivd.dataType == PTLDataTypes.Integer
				|| ivd.dataType == PTLDataTypes.Double)
			{
				ivd.min = SharedHelper.ParseDouble(xmlNode.Attributes["min"].Value);
				ivd.max = SharedHelper.ParseDouble(xmlNode.Attributes["max"].Value);
				ivd.inc = SharedHelper.ParseDouble(xmlNode.Attributes["inc"].Value);
				ivd.dec = Int32.Parse(xmlNode.Attributes["dec"].Value);
			}

			// Every child node is taken as one list entry: its text is converted for the declared
			// data type through proc, and its key attribute is stored at the same index, so
			// keys[i] names values[i]. Without children both lists remain null.
			if (xmlNode.ChildNodes.Count > 0)
			{
				ArrayList values = new ArrayList();
				ArrayList keys = new ArrayList();

				for (int i = 0; i < xmlNode.ChildNodes.Count; i++)
				{
					XmlNode valueNode = xmlNode.ChildNodes[i];

					values.Add(DataItem.ParseLocalDataItemValue(proc, valueNode.InnerText, ivd.DataType));
					keys.Add(valueNode.Attributes["key"].Value);
				}

				ivd.valueList = values;
				ivd.keyList = keys;
			}
			else
				ivd.valueList = null;

			return ivd;
		}

		public XmlNode ToXml()
		{
			XmlNode xmlNode = SharedHelper.GetXmlElement("inputItem");

			xmlNode.Attributes.Append( SharedHelper.GetXmlAttribute("address", this.addressKey) );
			xmlNode.Attributes.Append( SharedHelper.GetXmlAttribute("comment", this.comment) );
			xmlNode.Attributes.Append( SharedHelper.GetXmlAttribute("dataType", this.dataType) );
			xmlNode.Attributes.Append( SharedHelper.GetXmlAttribute("value", this.value) );
			xmlNode.Attributes.Append( SharedHelper.GetXmlAttribute("orderNumber", this.orderNumber) );

			if (this.dataType == PTLDataTypes.Integer
				|| this.dataType == PTLDataTypes.Double)
			{
				xmlNode.Attributes.Append( SharedHelper.GetXmlAttribute("min", this.min) );
				xmlNode.Attributes.Append( SharedHelper.GetXmlAttribute("max", this.max) );
				xmlNode.Attributes.Append( SharedHelper.GetXmlAttribute("inc", this.inc) );
				xmlNode.Attributes.Append( SharedHelper.GetXmlAttribute("dec", this.dec) );
			}

			// Children are written only when both lists exist; keyList is indexed alongside
			// valueList, so it must have at least as many entries.
			if (this.valueList != null && this.keyList != null)
			{
				for (int i = 0; i < this.valueList.Count; i++)
				{
					XmlNode valueNode = SharedHelper.GetXmlElement("value", this.valueList[i]);

					valueNode.Attributes.Append( SharedHelper.GetXmlAttribute("key", this.keyList[i]) );

					xmlNode.AppendChild(valueNode);

				}
			}

			return xmlNode;
		}

		#endregion

		#region IComparable Member

		/// <summary>
		/// Returns the difference of the order numbers: order 3 against 5 gives -2, so the first
		/// sorts earlier. obj must be an InputVarDescriptor, otherwise the cast throws.
		/// </summary>
		public int CompareTo(object obj)
		{
			InputVarDescriptor other = (InputVarDescriptor) obj;

			return this.orderNumber - other.orderNumber;
		}

		#endregion
	}
}
