using System;
using System.Collections;
using System.Globalization;
using System.Xml;
using PTLRuntime.Shared.Language;

namespace PTLRuntime.Shared
{
    /// <summary>
    /// One instruction of a code segment:
    /// &lt;codeItem order="3" opCode="1" op1="2.5" type1="Double" /&gt;.
    /// opCode is a number or a mnemonic of the OpCode table. An absent operand is null; one
    /// without a typeN attribute is a string. typeN: a PTLDataTypes name (the value as the data
    /// segment writes it), DataType, IntArray ("10,5"), BreakMode (int), Null, or Case (the case
    /// table of JCase, read from &lt;case&gt; children).
    /// </summary>
    internal class CodeItem
    {
        internal int OpCode;
        internal object Operand1;
        internal object Operand2;
        internal object Operand3;
        internal object Operand4;
        internal int OrderNumber;

        /// <summary>
        /// Reads one instruction of a code segment.
        /// </summary>
        internal static CodeItem FromXml(Processor proc, XmlNode node)
        {
            CodeItem item = new CodeItem();
            string op = node.Attributes["opCode"].Value;
            int code;
            if (!int.TryParse(op, NumberStyles.Integer, CultureInfo.InvariantCulture, out code))
            {
                code = Shared.OpCode.GetCode(op);
                if (code < 0)
                    throw new FormatException("Unknown opcode " + op);
            }
            item.OpCode = code;

            XmlAttribute order = node.Attributes["order"];
            if (order != null)
                item.OrderNumber = int.Parse(order.Value, CultureInfo.InvariantCulture);
            else
            {
                // Without an explicit number the position among the segment's instructions counts.
                for (XmlNode prev = node.PreviousSibling; prev != null; prev = prev.PreviousSibling)
                    if (prev.NodeType == XmlNodeType.Element)
                        item.OrderNumber++;
            }

            item.Operand1 = ReadOperand(proc, node, 1);
            item.Operand2 = ReadOperand(proc, node, 2);
            item.Operand3 = ReadOperand(proc, node, 3);
            item.Operand4 = ReadOperand(proc, node, 4);
            return item;
        }

        private static object ReadOperand(Processor proc, XmlNode node, int number)
        {
            XmlAttribute value = node.Attributes["op" + number];
            if (value == null)
                return null;
            XmlAttribute type = node.Attributes["type" + number];
            string typeName = type != null ? type.Value : "String";
            switch (typeName)
            {
                case "IntArray":
                    return value.Value.Length > 0 ? DataItem.ParseDimensions(value.Value) : null;
                case "Case":
                    return ReadCaseTable(proc, node);
                case "BreakMode":
                    return (App.Execution.BreakMode)int.Parse(value.Value, CultureInfo.InvariantCulture);
                case "DataType":
                    return (PTLDataTypes)Enum.Parse(typeof(PTLDataTypes), value.Value, true);
                case "Null":
                    return null;
                default:
                    PTLDataTypes dataType = (PTLDataTypes)Enum.Parse(typeof(PTLDataTypes), typeName, true);
                    return DataItem.ParseLocalDataItemValue(proc, value.Value, dataType);
            }
        }

        // The case table maps each case value (boxed as its own type) to its jump offset.
        private static Hashtable ReadCaseTable(Processor proc, XmlNode node)
        {
            Hashtable table = new Hashtable();
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.NodeType != XmlNodeType.Element)
                    continue;
                CaseDescriptor descriptor = CaseDescriptor.FromXml(child);
                table[descriptor.GetValue(proc)] = int.Parse(child.Attributes["jmp"].Value, CultureInfo.InvariantCulture);
            }
            return table;
        }

        public override string ToString()
        {
            return Shared.OpCode.GetName(OpCode) + " " + Operand1 + " " + Operand2;
        }
    }
}
