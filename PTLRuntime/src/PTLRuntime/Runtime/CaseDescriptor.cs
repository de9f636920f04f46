using System;
using System.Xml;

namespace PTLRuntime.Shared.Language
{
    /// <summary>
    /// One case of a switch (JCase): &lt;case value="3" type="Int" jmp="17" [caseType="Constant"] /&gt;.
    /// A Constant case names a constant of the module; a Literal case holds the value itself.
    /// </summary>
    internal class CaseDescriptor
    {
        private CaseType caseType;
        private PTLDataTypes dataType;
        private string value;

        internal CaseDescriptor(CaseType caseType, PTLDataTypes dataType, string value)
        {
            this.caseType = caseType;
            this.dataType = dataType;
            this.value = value;
        }

        internal XmlNode ToXml()
        {
            XmlNode node = SharedHelper.GetXmlElement("case");
            node.Attributes.Append(SharedHelper.GetXmlAttribute("caseType", caseType));
            node.Attributes.Append(SharedHelper.GetXmlAttribute("type", dataType));
            node.Attributes.Append(SharedHelper.GetXmlAttribute("value", value));
            return node;
        }

        internal static CaseDescriptor FromXml(XmlNode node)
        {
            XmlAttribute kind = node.Attributes["caseType"];
            return new CaseDescriptor(
                kind != null ? (CaseType)Enum.Parse(typeof(CaseType), kind.Value, true) : CaseType.Literal,
                (PTLDataTypes)Enum.Parse(typeof(PTLDataTypes), node.Attributes["type"].Value, true),
                node.Attributes["value"].Value);
        }

        /// <summary>
        /// The case value as the switch compares it.
        /// </summary>
        internal object GetValue(Processor proc)
        {
            if (caseType == CaseType.Constant && proc != null)
            {
                object constant = proc.GetConstant(value);
                if (constant != null)
                    return constant;
            }
            return DataItem.ParseDataItemValue(value, dataType);
        }
    }
}
