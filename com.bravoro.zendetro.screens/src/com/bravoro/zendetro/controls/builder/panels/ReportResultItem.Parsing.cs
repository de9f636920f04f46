using System;
using System.Xml;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.builder.panels
{
    /// <summary>
    /// Reading of a test run's statistics: the report's rows ("tr", headers "th" skipped), each a
    /// title cell followed by its value cell, in the column order of the results table.
    /// </summary>
    partial class ReportResultItem
    {
        private void parseXml(XmlNode node)
        {
            foreach (XmlNode row in node.ChildNodes)
            {
                if (row.Name != "tr" || row.ChildNodes.Count == 0)
                    continue;
                titles.Add(Resources.getReportString(row.ChildNodes[0].InnerText));
                string value = row.ChildNodes.Count > 1 ? row.ChildNodes[1].InnerText : "";
                values.Add(Resources.getReportString(value));
                // 3: shown and edited as text.
                propertyTypes.Add(3);
            }
        }
    }
}
