using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Xml;
using PTLRuntime.Shared;

namespace PTLRuntime
{
    /// <summary>
    /// Cache of compiled modules (their XML) by project type, and the names they are listed
    /// under. Both tables are keyed by the project type's name ("Indicator", "Strategy"...).
    /// </summary>
    public class ProcManager
    {
        /// <summary>
        /// Project type name -> Hashtable (project name -> XmlDocument).
        /// </summary>
        protected Hashtable Table = new Hashtable();

        /// <summary>
        /// Project type name -> Hashtable (display name -> project name).
        /// </summary>
        protected Hashtable FNameProgramPairs = new Hashtable();

        /// <summary>
        /// The name a project type is filed under: the first name the enum declares for its value.
        /// </summary>
        protected static string TypeKey(ProjectType projectType)
        {
            foreach (FieldInfo field in typeof(ProjectType).GetFields(BindingFlags.Public | BindingFlags.Static))
                if ((ProjectType)field.GetValue(null) == projectType)
                    return field.Name;
            return projectType.ToString();
        }

        /// <summary>
        /// A value of a module's XML: the text of the element of that name in generalInfo, or,
        /// when anywhere is set, of the first element of that name in the document; null when
        /// there is none.
        /// </summary>
        public static object GetParameter(XmlDocument xmlDoc, string name, bool anywhere)
        {
            if (xmlDoc == null)
                return null;
            XmlNodeList general = xmlDoc.GetElementsByTagName("generalInfo");
            if (general.Count > 0)
            {
                XmlNode node = SharedHelper.GetChildNode(general[0], name);
                if (node != null)
                    return node.InnerText;
            }
            if (anywhere)
            {
                XmlNodeList nodes = xmlDoc.GetElementsByTagName(name);
                if (nodes.Count > 0)
                    return nodes[0].InnerText;
            }
            return null;
        }

        /// <summary>
        /// Reads every module file matching the pattern in the folders (missing folders are
        /// skipped).
        /// </summary>
        public void Load(string[] folders, string pattern)
        {
            foreach (string folder in folders)
            {
                if (!Directory.Exists(folder))
                    continue;
                foreach (string file in Directory.GetFiles(folder, pattern))
                {
                    XmlDocument doc = null;
                    if (SharedHelper.GetXmlFromFile(file, ref doc) != 0)
                        continue;
                    Add(Path.GetFileNameWithoutExtension(file), doc);
                }
            }
        }

        /// <summary>
        /// Files a module under its project type and name; the display name is its comments
        /// (or the file name), made unique with a "(n)" suffix.
        /// </summary>
        protected void Add(string fileName, XmlDocument doc)
        {
            string projectName = GetParameter(doc, "projectName", false) as string;
            string type = GetParameter(doc, "projectType", false) as string;
            if (projectName == null || type == null)
                return;
            string key = TypeKey((ProjectType)Enum.Parse(typeof(ProjectType), type, true));
            lock (Table)
            {
                Hashtable modules = (Hashtable)Table[key];
                if (modules == null)
                    Table[key] = modules = new Hashtable();
                modules[projectName] = doc;

                Hashtable names = (Hashtable)FNameProgramPairs[key];
                if (names == null)
                    FNameProgramPairs[key] = names = new Hashtable();
                string displayName = GetParameter(doc, "comments", false) as string;
                if (string.IsNullOrEmpty(displayName) || displayName == "Comments")
                    displayName = fileName;
                if (names.ContainsKey(displayName))
                {
                    int index = 1;
                    while (names.ContainsKey(displayName + "(" + index + ")"))
                        index++;
                    displayName = displayName + "(" + index + ")";
                }
                names[displayName] = projectName;
            }
        }

        /// <summary>
        /// The module XML of that name and type, or null.
        /// </summary>
        public virtual object Get(string key, ProjectType projectType)
        {
            Hashtable modules = (Hashtable)Table[TypeKey(projectType)];
            return modules != null ? modules[key] : null;
        }

        public virtual object Get(string key)
        {
            return Get(key, ProjectType.Indicator);
        }

        /// <summary>
        /// The names of the modules of one type.
        /// </summary>
        public virtual string[] GetPrograms(ProjectType projectType)
        {
            Hashtable modules = (Hashtable)Table[TypeKey(projectType)];
            if (modules == null)
                return new string[0];
            string[] programs = new string[modules.Count];
            modules.Keys.CopyTo(programs, 0);
            return programs;
        }

        public virtual string[] Programs
        {
            get { return GetPrograms(ProjectType.Indicator); }
        }

        /// <summary>
        /// Display name -> project name of the modules of one type.
        /// </summary>
        public Hashtable GetNames(ProjectType projectType)
        {
            Hashtable names = (Hashtable)FNameProgramPairs[TypeKey(projectType)];
            return names != null ? names : new Hashtable();
        }
    }
}
