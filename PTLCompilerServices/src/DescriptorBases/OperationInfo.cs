using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

using PTLRuntime.Shared;

namespace DescriptorBases
{
	/// <summary>
	/// Operation read from a language descriptor: operand and result types, opcode and error.
	/// </summary>
	internal class OperationInfo
	{
		#region Data Member
		private string _szFunction;

		/// PTL_Short	Orig_Type
		private PTLDataTypes[] _operandTypes;
		
		/// PTL_Short	Pset	// Result type
		private PTLDataTypes _resultType;

		/// PTL_Short	Func_Num;
		/// Opcode
		private Int32 _funcNum;

		/// PTL_Short	Exec_Num;
		/// ERROR CODE
		private CompileResult _execNum;

		#endregion

		/// <summary>
		/// Reads one operation from a descriptor node; a missing attribute or a name the enums lack
		/// throws.
		/// </summary>
		internal OperationInfo(XmlNode xmlNode)
		{
			_szFunction = xmlNode.Attributes["operation"].Value;
			_resultType = (PTLDataTypes)Enum.Parse(typeof(PTLDataTypes), xmlNode.Attributes["result"].Value, false);
			_execNum = (CompileResult)Enum.Parse(typeof(CompileResult), xmlNode.Attributes["error"].Value, false);
			// The "x" is removed so "0x1A" parses as the hexadecimal 1A, that is 26.
			_funcNum = int.Parse(xmlNode.Attributes["opcode"].Value.Replace("x", ""), NumberStyles.HexNumber);

			List<PTLDataTypes> operands = new List<PTLDataTypes>();
			foreach (XmlAttribute attribute in xmlNode.Attributes)
			{
				// Every attribute whose name contains "operand" adds one operand type, in
				// attribute order; operand types are read ignoring case, unlike result and error.
				if (attribute.Name.IndexOf("operand") != -1)
					operands.Add((PTLDataTypes)Enum.Parse(typeof(PTLDataTypes), attribute.Value, true));
			}
			_operandTypes = operands.ToArray();
		}

		/// <summary>
		/// Кэширование документов. Ибо схема статична.
		/// </summary>
		private static XmlDocument _xmlDocumentCache = new XmlDocument();
	}
}
