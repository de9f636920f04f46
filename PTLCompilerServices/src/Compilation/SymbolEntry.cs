using PTLRuntime.Shared;

namespace Compilation
{
	/// <summary>
	/// A named value with its type and comment.
	/// </summary>
	internal class SymbolEntry
	{
		private string _fullName;
		private PTLDataTypes _dataType;
		private object _value;
		private string _comment;

		/// <summary>
		/// Stores the values as given; none is checked.
		/// </summary>
		internal SymbolEntry(string fullName, PTLDataTypes dataType, object value, string comment)
		{
			_fullName = fullName;
			_dataType = dataType;
			_value = value;
			_comment = comment;
		}

		/// <summary>
		/// Reads an exported constant of a compiled module ("expConst" entry).
		/// </summary>
		internal static SymbolEntry FromXml(System.Xml.XmlNode node)
		{
			PTLDataTypes dataType = DescriptorBases.DescriptorBase.ParseType(node.Attributes["dataType"].Value);
			return new SymbolEntry(node.Attributes["fullName"].Value, dataType,
				DescriptorBases.DescriptorBase.ParseValue(node.Attributes["value"].Value, dataType),
				node.Attributes["comment"] != null ? node.Attributes["comment"].Value : "");
		}

		/// <summary>
		/// The constant's descriptor, named without its module.
		/// </summary>
		internal DescriptorBases.DescriptorBase ToDescriptor()
		{
			DescriptorBases.Constant2 constant = new DescriptorBases.Constant2();
			int dot = _fullName.LastIndexOf('.');
			constant.Name = dot >= 0 ? _fullName.Substring(dot + 1) : _fullName;
			constant.SetModule(dot >= 0 ? _fullName.Substring(0, dot) : "");
			constant.DataType = _dataType;
			constant.Value = _value;
			constant.Comment = _comment ?? "";
			constant.LinkType = PTLVarTypes.PTLPublicVar;
			return constant;
		}
	}
}
