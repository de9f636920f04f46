/*
 * Keeps an indicator module's output lines and whether it draws in a separate window, and caps how
 * many lines can exist. LoadFromXml appends one line per child element of the given node,
 * ToXmlNode writes the same attribute names back, and ToHashtable flattens everything into
 * string-keyed entries. Every addition, including growth through LinesCount, goes through
 * AddNewLine, so the cap applies wherever lines are created.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Drawing;
using PTLRuntime.Shared;

namespace PTLCompilerServices.ProjectDescriptors
{
    public class IndicatorModuleOptions
    {
        private const int MaxLines = 20;
        private bool separateWindow;
        private System.Collections.Generic.List<IndicatorLine> lines;

        public bool SeparateWindow
        {
            get
            {
                return separateWindow;
            }
            set
            {
                separateWindow = value;
            }
        }

        public System.Collections.Generic.List<IndicatorLine> Lines
        {
            get
            {
                return lines;
            }
        }

        /// <summary>
        /// Out-of-range indexes return null rather than throwing.
        /// </summary>
        public IndicatorLine this[int i]
        {
            get
            {
                if (i < 0 || i >= lines.Count)
                {
                    return null;
                }
                return lines[i];
            }
        }

        /// <summary>
        /// Returns the first line with exactly that name, or null.
        /// </summary>
        public IndicatorLine this[string name]
        {
            get
            {
                for (int i = 0; i < LinesCount; i++)
                {
                    if (lines[i].Name == name)
                    {
                        return lines[i];
                    }
                }
                return null;
            }
        }

        public int LinesCount
        {
            get
            {
                return lines.Count;
            }
            set
            {
                int i = Math.Abs(value - lines.Count);
                if (value > lines.Count)
                {
                    for (int s = 0; s < i; s++)
                    {
                        AddNewLine("Line " + (lines.Count));
                    }
                }
                else if (value < lines.Count)
                {
                    for (int s = 0; s < i; s++)
                    {
                        lines.RemoveAt(lines.Count - 1);
                    }
                }
            }
        }

        internal bool HasLineNamed(string name)
        {
            for (int s = 0; s < LinesCount; s++)
            {
                if (lines[s].Name == name)
                {
                    return true;
                }
            }
            return false;
        }

        public IndicatorLine AddNewLine(string name, System.Drawing.Color color, int style, int width, int symbol)
        {
            // Allows at most MaxLines - 1 lines, that is 19; beyond that it returns null and adds
            // nothing.
            if (LinesCount < MaxLines - 1)
            {
                IndicatorLine newLine = new IndicatorLine(name, color,
                                                          style, width, symbol);
                lines.Add(newLine);
                return newLine;
            }
            return null;
        }

        public IndicatorLine AddNewLine(string name)
        {
            return this.AddNewLine(name, IndicatorLine.Empty.Color, IndicatorLine.Empty.Style,
                                   IndicatorLine.Empty.Width, IndicatorLine.Empty.Symbol);
        }

        public bool RemoveAt(int i)
        {
            // Keeps at least one line, unlike shrinking through LinesCount.
            if (i >= 0 && i < LinesCount && LinesCount > 1)
            {
                lines.RemoveAt(i);
                return true;
            }
            return false;
        }

        internal IndicatorModuleOptions()
        {
            separateWindow = false;
            lines = new System.Collections.Generic.List<IndicatorLine>();
        }

        internal void LoadFromXml(XmlNode node)
        {
            // Without the attribute, the current setting stays.
            if (node.Attributes["separate"] != null)
            {
                separateWindow = bool.Parse(node.Attributes["separate"].Value);
            }
            // Lines are appended to any already present; the name, color, style and width
            // attributes are required, while symbol and visible fall back to IndicatorLine.Empty's
            // symbol and to true.
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                XmlAttributeCollection attr = node.ChildNodes[i].Attributes;

                string name = attr["name"].Value;
                // The colour is the signed ARGB integer that ToXmlNode writes with ToArgb.
                System.Drawing.Color color = System.Drawing.Color.FromArgb(
                                                 int.Parse(attr["color"].Value));
                int style = int.Parse(attr["style"].Value);
                int width = int.Parse(attr["width"].Value);
                int symbol = attr["symbol"] != null
                                 ? int.Parse(attr["symbol"].Value)
                                 : IndicatorLine.Empty.Symbol;
                bool vis = attr["visible"] != null ? bool.Parse(attr["visible"].Value) : true;

                IndicatorLine newLine = this.AddNewLine(name, color, style, width, symbol);
                newLine.Visible = vis;
            }
        }

        internal XmlNode ToXmlNode(XmlDocument doc)
        {
            // Nodes from SharedHelper are imported into doc so they can be attached there; the
            // returned element is not yet appended to doc's tree.
            XmlNode indNode = doc.ImportNode(
                SharedHelper.GetXmlElement("indicatorOptions", ""), true);
            indNode.Attributes.Append(
                doc.ImportNode(
                    SharedHelper.GetXmlAttribute("separate", this.SeparateWindow), true) as XmlAttribute);
            for (int i = 0; i < this.LinesCount; i++)
            {
                XmlNode lineNode = indNode.AppendChild(
                                       doc.ImportNode(SharedHelper.GetXmlElement("line", ""), true))
                                       as XmlNode;
                lineNode.Attributes.Append(doc.ImportNode(
                                               SharedHelper.GetXmlAttribute("name", this.lines[i].Name), true) as
                                           XmlAttribute);
                lineNode.Attributes.Append(doc.ImportNode(
                                               SharedHelper.GetXmlAttribute("color",
                                                                            this.lines[i].Color.ToArgb().ToString()),
                                               true) as XmlAttribute);
                lineNode.Attributes.Append(doc.ImportNode(
                                               SharedHelper.GetXmlAttribute("style",
                                                                            this.lines[i].Style.ToString()),
                                               true) as XmlAttribute);
                lineNode.Attributes.Append(doc.ImportNode(
                                               SharedHelper.GetXmlAttribute("width",
                                                                            this.lines[i].Width.ToString()),
                                               true) as XmlAttribute);
                lineNode.Attributes.Append(doc.ImportNode(
                                               SharedHelper.GetXmlAttribute("symbol",
                                                                            this.lines[i].Symbol.ToString()),
                                               true) as XmlAttribute);
                lineNode.Attributes.Append(doc.ImportNode(
                                               SharedHelper.GetXmlAttribute("visible",
                                                                            this.lines[i].Visible.ToString()),
                                               true) as XmlAttribute);
            }
            return indNode;
        }

        internal System.Collections.Hashtable ToHashtable()
        {
            System.Collections.Hashtable t = new System.Collections.Hashtable();

            t["linesCount"] = LinesCount;
            t["separateWindow"] = separateWindow;
            // Keys are 1-based, so the first line's name is under "line1.Name", beside
            // "linesCount" and "separateWindow".
            for (int i = 1; i <= LinesCount; i++)
            {
                t["line" + i + ".Name"] = lines[i - 1].Name;
                t["line" + i + ".Color"] = lines[i - 1].Color.ToArgb();
                t["line" + i + ".Style"] = lines[i - 1].Style;
                t["line" + i + ".Width"] = lines[i - 1].Width;
                t["line" + i + ".Symbol"] = lines[i - 1].Symbol;
                t["line" + i + ".Visible"] = lines[i - 1].Visible;
            }
            return t;
        }
    }
}
