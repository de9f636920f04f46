/*
 * Reads one language's settings from a languages XML node: extensions, case sensitivity, colour
 * scheme, core module path, the platform-execution switch, boolean flags and project types with
 * their entry functions. The constructor then loads optional extra function and data-area
 * descriptors from embedded resources, compiles the keyword table from SyntaxRegistry, passes two
 * flags to a tokenizer and loads the four function and data tables. Those tables come from the
 * executors' XML when platform execution is on and from per-language resources when it is off.
 * Reset clears them so the next SetUsePlatformExecution reloads, and GetCore loads the core module
 * once and caches it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using PTLCompilerServices.Code;
using PTLCompilerServices.Code.Descriptors;
using PTLCompilerServices.ProjectDescriptors;
using PTLRuntime.Shared;
using System.IO;
using Collections;
using DescriptorBases;
using Execution;
using Lexing;

namespace PTLCompilerServices.Languages
{
    public class LanguageDefinition
    {
        public readonly ProgramLanguage Language;
        public readonly List<string> Extension;
        public readonly bool CaseSensitive;
        public readonly string Shema;
        public readonly List<TypeDefinition> Types;
        public DescriptorCollection PlatFuncs;
        public DescriptorCollection SysFuncs;
        public DescriptorCollection PlatData;
        public DescriptorCollection SysData;
        internal readonly ScopeTable keywordSet;
        internal readonly string corePath;

        
        internal readonly DescriptorCollection functionDescriptors;
        internal readonly DescriptorCollection dataAreaDescriptors;

        internal TypeDefinition GetTypeDefinition(ProjectType type)
        {
            foreach (TypeDefinition item in Types)
            {
                if (item.Type == type)
                {
                    return item;
                }
            }
            // Throws rather than returning a default when the enum value has no definition.
            throw new Exception("CIE (Critical Internal Error): Unknown Type \"" + type + "\"");
        }

        internal TypeDefinition GetTypeDefinitionByTitle(string title)
        {
            foreach (TypeDefinition item in Types)
            {
                if (item.Title == title)
                {
                    return item;
                }
            }
            // This second pass falls back to the enum name, so a Title match always wins over a
            // name match.
            foreach (TypeDefinition item in Types)
            {
                if (item.Type.ToString() == title)
                {
                    return item;
                }
            }
            throw new Exception("CIE (Critical Internal Error): Unknown Title \"" + title + "\"");
        }


        internal string FileTitle()
        {
            return System.IO.Path.GetFileNameWithoutExtension(corePath);
        }
        PTLCompilerServices.ProjectDescriptors.Module core;
        public PTLCompilerServices.ProjectDescriptors.Module GetCore(PTLCompilerServices.ProjectDescriptors.Solution solution)
        {
            if (core == null)
            {
                // Relative paths are joined to the solution's calling directory with a backslash.
                string fileName = System.IO.Path.IsPathRooted(this.corePath) ? this.corePath : solution.GetCallingDirectory() + "\\" + this.corePath;
                // Cached after the first load, so later calls return this module even when a
                // different solution is passed.
                core = PTLCompilerServices.ProjectDescriptors.Module.Load(fileName, solution);
            }
            return core;
        }

        private bool usePlatformExecution;
        internal bool UsePlatformExecution
        {
            get { return usePlatformExecution; }
        }

        /// <summary>
        /// Whether modules of the language run with the platform's function tables.
        /// </summary>
        internal bool UsesPlatformExecution()
        {
            return usePlatformExecution;
        }

        /// <summary>
        /// Drops the loaded function and data tables, so the next SetUsePlatformExecution loads
        /// them again (the executors' documents may have been set since).
        /// </summary>
        internal void Reset()
        {
            // Clearing PlatFuncs alone is enough, because SetUsePlatformExecution reloads all four
            // tables whenever PlatFuncs is null.
            PlatFuncs = null;
        }

        internal void SetUsePlatformExecution(bool value)
        {
            // Calling with the current value does nothing unless Reset ran first or no tables are
            // loaded yet.
            if (usePlatformExecution != value || PlatFuncs == null)
            {
                if (value)
                {
                    // Platform mode reads the static documents that
                    // LanguagesDesciptor.SetExecutors stored.
                    PlatFuncs = new DescriptorCollection();
                    PlatFuncs.LoadDocument(LanguagesDesciptor.platformFunctionsXml);
                    PlatData = new DescriptorCollection();
                    PlatData.LoadDocument(LanguagesDesciptor.platformDataAreaXml);

                    SysFuncs = new DescriptorCollection();
                    SysFuncs.LoadDocument(LanguagesDesciptor.systemFunctionsXml);
                    SysData = new DescriptorCollection();
                    SysData.LoadDocument(LanguagesDesciptor.systemDataAreaXml);
                }
                else
                {
                    PlatFuncs = new DescriptorCollection();
                    // Loads the embedded resource
                    // "PTLCompilerServices.Languages.<language>.platfunc.xml"; a failed load
                    // throws before usePlatformExecution is updated, so the flag keeps its old
                    // value.
                    if (!PlatFuncs.LoadDocument(LanguagesDesciptor.LoadLanguageXml(this.Language.ToString(), "platfunc")))
                        throw new Exception("CIE (Critical Internal Error): Error in xml definition for "
                            + this.Language.ToString() + ", platfunc");

                    PlatData = new DescriptorCollection();
                    if (!PlatData.LoadDocument(LanguagesDesciptor.LoadLanguageXml(this.Language.ToString(), "platdataarea")))
                        throw new Exception("CIE (Critical Internal Error): Error in xml definition for "
                            + this.Language.ToString() + ", platdataarea");

                    SysFuncs = new DescriptorCollection();
                    if (!SysFuncs.LoadDocument(LanguagesDesciptor.LoadLanguageXml(this.Language.ToString(), "sysfunc")))
                        throw new Exception("CIE (Critical Internal Error): Error in xml definition for "
                            + this.Language.ToString() + ", sysfunc");

                    SysData = new DescriptorCollection();
                    if (!SysData.LoadDocument(LanguagesDesciptor.LoadLanguageXml(this.Language.ToString(), "sysdataarea")))
                        throw new Exception("CIE (Critical Internal Error): Error in xml definition for "
                            + this.Language.ToString() + ", sysdataarea");
                }
                // Set only after all four tables have loaded.
                usePlatformExecution = value;
            }
        }

        Dictionary<string, bool> flags = new Dictionary<string, bool>();
        internal bool IsFlagSet(string flagName)
        {
            // A flag absent from the LA section counts as false.
            if (!flags.ContainsKey(flagName)) return false;
            return flags[flagName];
        }

        public LanguageDefinition()
        {
            this.Language = ProgramLanguage.PanTradeLibrary;
            this.Extension = new List<string>();
            this.CaseSensitive = true;
            this.Types = new List<TypeDefinition>();
            flags = new Dictionary<string, bool>();
        }

        internal LanguageDefinition(XmlNode languageNode)
            : this()
        {
            // Runs after the parameterless constructor's defaults; the name attribute must match a
            // ProgramLanguage member, ignoring case.
            this.Language = (ProgramLanguage)System.Enum.Parse(
                typeof(ProgramLanguage), languageNode.Attributes["name"].Value, true);

            foreach (XmlNode item in languageNode.ChildNodes)
            {
                switch (item.Name)
                {
                    case "extensions":
                        foreach (XmlNode extensionItem in item.ChildNodes)
                        {
                            // Stored with a leading dot, so an entry "abc" is found later by
                            // ".abc".
                            this.Extension.Add("." + extensionItem.InnerText);
                        }
                        break;

                    case "caseSensitive":
                        this.CaseSensitive = bool.Parse(item.InnerText);
                        break;

                    case "ColorShema":
                        this.Shema = item.InnerText;
                        break;

                    case "Core":
                        this.corePath = item.InnerText;
                        break;

                    case "UsePlatformExecution":
                        this.usePlatformExecution = bool.Parse(item.InnerText);
                        break;

                    case "LA":
                        foreach (XmlNode laitem in item.ChildNodes)
                        {
                            // Each child element's name becomes a flag key; a repeated name
                            // overwrites the earlier value.
                            this.flags[laitem.Name] = bool.Parse(laitem.InnerText);
                        }
                        break;

                    case "projectTypes":
                        foreach (XmlNode typeItem in item.ChildNodes)
                        {
                            this.Types.Add(new TypeDefinition(typeItem));
                        }
                        break;
                }
            }

            this.dataAreaDescriptors = new DescriptorCollection();
            this.functionDescriptors = new DescriptorCollection();

            // Only languages other than PanTradeLibrary look for add_dataarea and add_functions
            // resources, and a missing resource is skipped because LoadLanguageXml returns null
            // for it.
            if (this.Language != ProgramLanguage.PanTradeLibrary)
            {
                XmlDocument lExternals = LanguagesDesciptor.LoadLanguageXml(
                    Language.ToString(), "add_dataarea");
                if (lExternals != null)
                    this.dataAreaDescriptors.LoadDocument(lExternals);
                lExternals = LanguagesDesciptor.LoadLanguageXml(
                    Language.ToString(), "add_functions");
                if (lExternals != null)
                    this.functionDescriptors.LoadDocument(lExternals);
            }

            {
                string encodingMap = SyntaxRegistry.PreloadEncoding(Language);
                // An empty map leaves keywordSet null, which makes ConfigureTokenizer do nothing.
                keywordSet = encodingMap == "" ? null : ScopeTable.Compile(encodingMap.Split('\n'));
                ConfigureTokenizer();
                // PlatFuncs is still null here, so the tables load even though the value equals
                // the field.
                SetUsePlatformExecution(this.usePlatformExecution);
            }

        }

        void ConfigureTokenizer()
        {
            Tokenizer tokenizer = keywordSet != null ? keywordSet.CreateInstance() : null;
            ApplyIdentifierRules(tokenizer);
        }

        /// <summary>
        /// Copies the AllowDefaultDouble and AllowPointInIDs flags onto a tokenizer; a null
        /// tokenizer is ignored.
        /// </summary>
        internal void ApplyIdentifierRules(Tokenizer tokenizer)
        {
            if (tokenizer != null)
            {
                tokenizer.AllowDefaultDouble = IsFlagSet("AllowDefaultDouble");
                tokenizer.AllowPointInIDs = IsFlagSet("AllowPointInIDs");
            }
        }

        public override string ToString()
        {
            return Language.ToString();
        }
    }

    public struct TypeDefinition
    {
        public readonly string Title;
        public readonly ProjectType Type;
        public readonly string IconName;
        internal readonly DescriptorCollection entryDescriptors;

        internal TypeDefinition(XmlNode typeNode)
        {
            Type = (ProjectType)System.Enum.Parse(typeof(ProjectType), typeNode.Attributes["name"].Value, true);
            // Without a title attribute the title is the enum name, which GetTypeDefinitionByTitle
            // can also match.
            Title = typeNode.Attributes["title"] != null ? typeNode.Attributes["title"].Value : Type.ToString();
            entryDescriptors = new DescriptorCollection();
            IconName = "";
            foreach (XmlNode item in typeNode.ChildNodes)
            {
                switch (item.Name)
                {
                    case "icon":
                        IconName = item.InnerText;
                        break;

                    case "entries":
                        foreach (XmlNode entryItem in item.ChildNodes)
                        {
                            FunctionDescriptor descriptor = FunctionDescriptor.Create(entryItem, "platform");

                            XmlAttribute textAttr = entryItem.Attributes["text"];
                            if (textAttr != null)
                                descriptor.SetValue(textAttr.Value.Replace("\\n", "\n"));

                            entryDescriptors.TryAdd(descriptor);
                        }
                        break;
                }

            }
        }
    }
}
