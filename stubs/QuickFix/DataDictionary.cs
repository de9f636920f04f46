// Stand-in for the old QuickFIX .NET wrapper: reads a QuickFIX data dictionary file for what the
// parser needs, the repeating groups of each message (counter tag, delimiter tag, member tags).
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace QuickFix
{
    internal class GroupSpec
    {
        public int Delim;
        public readonly HashSet<int> Fields = new HashSet<int>();
        public readonly Dictionary<int, GroupSpec> Groups = new Dictionary<int, GroupSpec>();
    }

    internal class DataDictionary
    {
        private readonly Dictionary<string, int> _tags = new Dictionary<string, int>();
        private readonly Dictionary<string, XmlElement> _components = new Dictionary<string, XmlElement>();
        /// <summary>Message type to its top-level groups by counter tag.</summary>
        private readonly Dictionary<string, Dictionary<int, GroupSpec>> _messages = new Dictionary<string, Dictionary<int, GroupSpec>>();

        /// <summary>A relative path is looked up in the current folder, then beside this assembly.</summary>
        public static DataDictionary Load(string path)
        {
            if (!Path.IsPathRooted(path) && !File.Exists(path))
                path = Path.Combine(Path.GetDirectoryName(typeof(DataDictionary).Assembly.Location), path);
            if (!File.Exists(path))
                throw new ConfigError("Could not find data dictionary: " + path);
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            return new DataDictionary(doc);
        }

        private DataDictionary(XmlDocument doc)
        {
            foreach (XmlElement f in doc.SelectNodes("/fix/fields/field"))
                _tags[f.GetAttribute("name")] = int.Parse(f.GetAttribute("number"));
            foreach (XmlElement c in doc.SelectNodes("/fix/components/component"))
                _components[c.GetAttribute("name")] = c;
            // Only the message sections are read here: QuickFIX also loads the header and trailer,
            // field types, enumerated values and required flags, so this stub knows no groups in
            // the header or trailer and cannot check fields.
            foreach (XmlElement m in doc.SelectNodes("/fix/messages/message"))
            {
                GroupSpec top = new GroupSpec();
                Read(m, top);
                _messages[m.GetAttribute("msgtype")] = top.Groups;
            }
        }

        private void Read(XmlElement parent, GroupSpec spec)
        {
            foreach (XmlNode node in parent.ChildNodes)
            {
                XmlElement e = node as XmlElement;
                if (e == null)
                    continue;
                if (e.Name == "component")
                {
                    Read(_components[e.GetAttribute("name")], spec);
                    continue;
                }
                int tag = _tags[e.GetAttribute("name")];
                spec.Fields.Add(tag);
                if (e.Name == "group")
                {
                    GroupSpec g = new GroupSpec();
                    Read(e, g);
                    foreach (XmlNode first in e.ChildNodes)
                        if (first is XmlElement)
                        {
                            g.Delim = _tags[((XmlElement)first).GetAttribute("name")];
                            break;
                        }
                    spec.Groups[tag] = g;
                }
            }
        }

        public Dictionary<int, GroupSpec> GetGroups(string msgType)
        {
            Dictionary<int, GroupSpec> result;
            return _messages.TryGetValue(msgType, out result) ? result : new Dictionary<int, GroupSpec>();
        }
    }
}
