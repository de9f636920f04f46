/*
 * Holds one compiled instruction and writes it out as a "codeItem" XML element. ToXml puts the
 * opcode and order number into attributes and passes each operand to AppendOperand. AppendOperand
 * adds a pair of attributes, "opN" for the text and "typeN" for the type name, and skips null
 * operands; TypeOf names the scalar kinds.
 */
using System.Collections;
using System.Globalization;
using System.Xml;
using PTLRuntime.Shared;
using DescriptorBases;

namespace Execution
{
	/// <summary>
	/// One instruction of a compiled function: opcode (PTLRuntime.Shared.OpCode) and up to four
	/// operands; the items of a function are chained through Next.
	/// </summary>
	internal class CodeItem
	{
		internal int OpCode;
		internal object Operand1;
		internal object Operand2;
		internal object Operand3;
		internal object Operand4;
		/// <summary>
		/// Written as the "order" attribute; the constructor does not set it.
		/// </summary>
		internal int OrderNumber;
		internal CodeItem Next;

		internal CodeItem(int opCode, object operand1, object operand2, object operand3, object operand4)
		{
			OpCode = opCode;
			Operand1 = operand1;
			Operand2 = operand2;
			Operand3 = operand3;
			Operand4 = operand4;
		}

		/// <summary>
		/// The item as the runtime's CodeItem reads it: opcode and order number, and each operand
		/// with the name of its type.
		/// </summary>
		internal XmlNode ToXml()
		{
			XmlNode node = SharedHelper.GetXmlElement("codeItem");
			node.Attributes.Append(SharedHelper.GetXmlAttribute("order", OrderNumber));
			node.Attributes.Append(SharedHelper.GetXmlAttribute("opCode", OpCode));
			AppendOperand(node, 1, Operand1);
			AppendOperand(node, 2, Operand2);
			AppendOperand(node, 3, Operand3);
			AppendOperand(node, 4, Operand4);
			return node;
		}

		private static void AppendOperand(XmlNode node, int number, object operand)
		{
			if (operand == null)
				return;
			string type;
			string text;
			// Data types are written by type name, not as numbers.
			if (operand is PTLDataTypes)
			{
				type = "DataType";
				text = DescriptorBase.TypeName((PTLDataTypes)operand);
			}
			else if (operand is int[])
			{
				// Dimensions are joined with commas in invariant culture, so {3, 4} gives "3,4".
				type = "IntArray";
				int[] dims = (int[])operand;
				string[] parts = new string[dims.Length];
				for (int i = 0; i < dims.Length; i++)
					parts[i] = dims[i].ToString(CultureInfo.InvariantCulture);
				text = string.Join(",", parts);
			}
			else if (operand is Hashtable)
			{
				// A JCase table leaves the op text empty and adds one "case" child per entry,
				// holding its value, value type and jump offset. The children follow Hashtable
				// enumeration order, not case order.
				type = "Case";
				text = "";
				foreach (DictionaryEntry entry in (Hashtable)operand)
				{
					XmlNode caseNode = SharedHelper.GetXmlElement("case");
					caseNode.Attributes.Append(SharedHelper.GetXmlAttribute("value", DescriptorBase.FormatValue(entry.Key)));
					caseNode.Attributes.Append(SharedHelper.GetXmlAttribute("type", TypeOf(entry.Key)));
					caseNode.Attributes.Append(SharedHelper.GetXmlAttribute("jmp", entry.Value));
					node.AppendChild(caseNode);
				}
			}
			else
			{
				type = TypeOf(operand);
				text = DescriptorBase.FormatValue(operand);
			}
			node.Attributes.Append(SharedHelper.GetXmlAttribute("op" + number, text));
			node.Attributes.Append(SharedHelper.GetXmlAttribute("type" + number, type));
		}

		private static string TypeOf(object value)
		{
			if (value is int) return "Int";
			if (value is double) return "Double";
			if (value is bool) return "Boolean";
			if (value is char) return "Char";
			// A long is written as DateTime, and any type not matched above falls back to String.
			if (value is long) return "DateTime";
			return "String";
		}

		public override string ToString()
		{
			// Shows only the first two operands.
			return OrderNumber + ": " + OpCode + " " + Operand1 + " " + Operand2;
		}
	}
}
