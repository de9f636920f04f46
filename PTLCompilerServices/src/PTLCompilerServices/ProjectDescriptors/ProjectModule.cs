/*
 * Holds one program module of a solution: its source text, descriptive metadata, list of
 * referenced modules and the compiler objects that turn the source into a compiled program.
 * LoadFromFile reads either the current layout, a metadata block passed through
 * SharedHelper.EncryptString followed by source, or else a legacy .prj project beside the file or
 * the parent's base information, and SaveToFile writes the current layout back. CompileModule
 * pulls pending editor text into source and, for modules that are not PTL modules, first
 * translates it with the ripper. compilingPhase2 then runs two parse passes, and serializeByteCode
 * produces the .pcm and .xml outputs. Exportable descriptors of referenced modules are gathered
 * into collections consumed by both the ripper and the compiled program, and events report to
 * local handlers and, while notifyParent is set, to the parent solution; initSourceCode must run
 * before any compile because it creates the analyzer, generator and ripper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using System.Xml;
using System.Drawing;

using PTLRuntime.Shared;
using PTLRuntime.Shared.Interfaces;
using PTLCompilerServices.Languages;
using PTLCompilerServices.SourceCodeCollection;
using PTLCompilerServices.Code.Descriptors;
using PTLCompilerServices.Code.Executables;
using Lexing;
using CodeGeneration;
using Compilation;
using Constants;
using DescriptorBases;
using Collections;
using Metadata;
using Execution;

namespace PTLCompilerServices.ProjectDescriptors
{
    /// <summary>
    /// Represents the module of project. 
    /// </summary>
    public class ProjectModule: Module, IEditableInformation, IDisposable
    {
        #region Common members and properties

        /// <summary>
        /// Markers that bracket the metadata block at the head of a module file; LoadFromFile uses
        /// the current layout only when the text starts with the opening marker, and splits
        /// metadata from source at the closing one.
        /// </summary>
        private const string metaTag1 = "<metadata>";
        private const string metaTag2 = "</metadata>";

        /// <summary>
        /// Path to file of programm module.
        /// </summary>
        public string ExeFileName
        {
            // Builds output directory plus module name plus ".pcm"; for example output "bin\" and
            // name "Trend" give "bin\Trend.pcm". The getter writes a missing trailing backslash
            // into FOutputDir itself, so reading it can change the field.
            get
            {
                if (!FOutputDir.EndsWith("\\"))
                {
                    FOutputDir += "\\";
                }
                return FOutputDir + FName + ".pcm";
            }
        }

        private string xmlFileName
        {
            // The XML companion sits next to the compiled file with the extension swapped;
            // serializeByteCode passes both paths on together.
            get
            {
                return ExeFileName.Replace(".pcm", ".xml");
            }
        }

        internal string GetDirectory()
        {
            // Works on FFileName, which LoadFromFile, SaveToFile and init set; GetFileName is what
            // the compilation stage messages show.
            return Path.GetDirectoryName(FFileName);
        }

        internal string GetFileName()
        {
            return Path.GetFileName(FFileName);
        }

        /// <summary>
        /// Is this module changed.
        /// </summary>
        public override bool NeedCompilation
        {
            // True when no compiled XML exists yet or anything is unsaved; initSource also clears
            // FXmlModule when the editor text differs from the stored source, which turns this
            // true.
            get
            {
                return FXmlModule == null || IsChanged;
            }
        }

        /// <summary>
        /// Indicator line settings: SaveToFile writes them under the module element, LoadFromFile
        /// restores them from "indicatorOptions" or from legacy projectType attributes, and
        /// serializeByteCode copies them into the compiled unit as a hashtable.
        /// </summary>
        private IndicatorModuleOptions IMO = new IndicatorModuleOptions();

        /// <summary>
        /// Options of module work.
        /// </summary>
        public IndicatorModuleOptions IndicatorModuleOptions
        {
            get
            {
                return IMO;
            }
        }

        /// <summary>
        /// The last text taken from the editor or read from disk; it is what SaveToFile writes
        /// after the metadata block and what CompileModule compiles.
        /// </summary>
        private string source = "";
        /// <summary>
        /// Source of program module.
        /// </summary>
        public string Text
        {
            get { return source; }
        }

        /// <summary>
        /// Set by MarkChanged and by any IEditableInformation setter given a different value; only
        /// a successful SaveToFile or a completed metadata load clears it.
        /// </summary>
        private bool changed = false;

        /// <summary>
        /// Has this module been changed after last saving.
        /// </summary>
        public override bool IsChanged
        {
            get
            {
                // The editor's own flag counts as well, so typing in an attached editor makes the
                // module changed without touching the field.
                return changed ||(editor != null && editor.IsChanged);
            }
        }

        internal void MarkChanged()
        {
            // The flag stays set until the next successful SaveToFile; Create saves a module at
            // once if it is set after loading.
            changed = true;
        }

        /// <summary>
        /// Checks if there is a breakpoint is placed from this line.
        /// </summary>
        /// <param name="line">Number of line.</param>
        /// <returns>True if debugger should stop from this line.</returns>
        public bool IsBreakPointed(int line)
        {
            return false;
        }

        /// <summary>
        /// Set to null at the start of each compile attempt that gets past ripping, then to the
        /// lines of the final parse pass; CompileModule reads its error position from it.
        /// </summary>
        private SourceLines codeLines;

        internal SourceLines GetCodeLines()
        {
            return codeLines;
        }

        /// <summary>
        /// Collection of code lines.
        /// </summary>
        public ICodeLines CodeLinesCollection
        {
            get
            {
                return codeLines;
            }
        }

        /// <summary>
        /// When attached, the editor's text replaces source at the next save or compile, and its
        /// change flag feeds IsChanged.
        /// </summary>
        private IExternalEditor editor;

        /// <summary>
        /// External editor.
        /// </summary>
        public IExternalEditor Editor
        {
            get
            {
                return editor;
            }
            set
            {
                editor = value;
            }
        }

        private string initSource()
        {
            // With an editor attached its text wins over the stored source; a difference drops the
            // compiled XML so NeedCompilation turns true.
            if (editor != null)
            {
                string res = editor.GetText();
                if (source != res)
                {
                    FXmlModule = null;
                }
                return res;

            }
            return source;
        }

        private void saveSource()
        {
            // Editor text is pulled in only when something is marked changed, so an unchanged
            // editor never overwrites source.
            if (IsChanged)
            {
                source = initSource();
            }
        }

        /// <summary>
        /// Holds module names, not paths: AddReference stores the loaded module's Name, and
        /// DependsOn, RemoveReference and the descriptor builders look modules up by these names.
        /// </summary>
        private List<string> references;

        /// <summary>
        /// Names of the modules referenced by this module.
        /// </summary>
        public List<string> ReferencedModules
        {
            get
            {
                return references;
            }
        }

        internal override bool DependsOn(Module reference)
        {
            // Matching is by name only; a null reference never counts as a dependency.
            if (reference == null) return false;

            return references.Contains(reference.Name);
        }

        /// <summary>
        /// References from project to another one.
        /// </summary>
        /// <param name="fileName">Path to the referenced module file.</param>
        /// <returns>Has adding been performed successful.</returns>
        public bool AddReference(string fileName)
        {
            // Modules whose language does not use platform execution accept no references, so
            // references read by LoadFromFile are not added for such languages either.
            if (!language.UsesPlatformExecution()) return false;

            // The parent supplies the module for the path; only its Name is kept, and a name
            // already listed makes the call return false without raising any event.
            Module module = FParent.LoadReferencedModule(fileName);
            if ((module != null) && !references.Contains(module.Name))
            {
                references.Add(module.Name);
                // Descriptors are rebuilt before the event is raised, so handlers already see the
                // new module's exportable members.
                initReferencedDesriptors();
                FParent.RaiseReferenceAdded((Module)this, module.Name);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Deleting the references to another project.
        /// </summary>
        /// <param name="module">Referenced module.</param>
        /// <returns>Has deleting been performed successful.</returns>
        public bool RemoveReference(Module module)
        {
            if ((module != null) && references.Contains(module.Name))
            {
                references.Remove(module.Name);
                // Referenced descriptors are rebuilt from the remaining names before the parent is
                // told to detach the reference.
                initReferencedDesriptors();
                FParent.DetachReference((Module)this, module.Name);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Saving module as a file.
        /// </summary>
        /// <param name="fileName">Path to module file.</param>
        internal bool SaveToFile(string fileName)
        {
            // Editor text is captured first so the file holds what the user sees, and FFileName is
            // updated so a later Save writes to the same path.
            saveSource();
            FFileName = fileName;

            XmlDocument metaData = new XmlDocument();
            metaData.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\" ?><module version=\"2\"/>");
            XmlNode module = metaData.GetElementsByTagName("module")[0];

            // The template already has a version attribute; appending one with the same name to
            // XmlAttributeCollection replaces it, so the file carries FVersion.
            module.Attributes.Append((XmlAttribute)metaData.ImportNode(SharedHelper.GetXmlAttribute("version", FVersion), true));
            module.AppendChild(metaData.ImportNode(SharedHelper.GetXmlElement("name", FName), true));
            module.AppendChild(metaData.ImportNode(SharedHelper.GetXmlElement("type", FModuleType), true));
            // "language" is written before "references"; LoadFromFile handles children in document
            // order and AddReference consults language, so this order matters when reading back.
            module.AppendChild(metaData.ImportNode(SharedHelper.GetXmlElement("language", language.Language), true));
            module.AppendChild(metaData.ImportNode(SharedHelper.GetXmlElement("author", FAuthor), true));
            module.AppendChild(metaData.ImportNode(SharedHelper.GetXmlElement("company", FCompany), true));
            module.AppendChild(metaData.ImportNode(SharedHelper.GetXmlElement("comments", FComments), true));
            module.AppendChild(metaData.ImportNode(SharedHelper.GetXmlElement("copyrights", FCopyright), true));
            // Dates are written as dd.MM.yyyy and read back through ParseDateOfCreation, so both
            // sides must agree on that format.
            module.AppendChild(metaData.ImportNode(SharedHelper.GetXmlElement("dateOfCreation", FDateOfCreation.ToString("dd.MM.yyyy")), true));
			module.AppendChild(metaData.ImportNode(SharedHelper.GetXmlElement("expDate", FExpirationDate.ToString("dd.MM.yyyy")), true));
            // The password goes in as element text and LoadFromFile reads it back without a
            // DecryptString call, unlike the legacy .prj branch, which decrypts its password
            // element.
            module.AppendChild(metaData.ImportNode(SharedHelper.GetXmlElement("password", FPassword), true));

            // With a parent the output directory is stored in abstract form and turned back into a
            // real path by GetRealPath on load; without a parent it is stored as is.
            string sOutDir = FParent != null ? FParent.Settings.GetAbstractPath(OutputDirectory) : OutputDirectory;
            module.AppendChild(metaData.ImportNode(SharedHelper.GetXmlElement("output", sOutDir), true));

            XmlNode refs = metaData.ImportNode(SharedHelper.GetXmlElement("references", ""), true);

            foreach (string reference in references)
            {
                // Each reference element holds a module name, which getRealPath turns back into a
                // package path when the file is loaded.
                refs.AppendChild(metaData.ImportNode(SharedHelper.GetXmlElement("reference", reference), true));
            }
            module.AppendChild(refs);

            module.AppendChild(metaData.ImportNode(IMO.ToXmlNode(metaData), true));

            try
            {
                // The layout is opening marker, the metadata XML passed through
                // SharedHelper.EncryptString, closing marker, then the raw source, separated by
                // "\n".
                StreamWriter outFile = new StreamWriter(fileName);
                outFile.Write(metaTag1 + "\n" +
                    SharedHelper.EncryptString(metaData.OuterXml) + "\n" +
                    metaTag2 + "\n" + source);
                outFile.Close();
                // Only a completed write clears the flag; any exception leaves changed as it was
                // and the method returns false.
                changed = false;

                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Saves module to file.
        /// </summary>
        public override bool Save()
        {
            return SaveToFile(FFileName);
        }

        /// <summary>
        /// Turns a stored reference into a file path: a name with no backslash goes under
        /// "Packages" and ".pcm" is appended if missing, so "Core" becomes
        /// "[%PROGRAM%]\Packages\Core.pcm" before Settings.GetRealPath resolves it. It needs
        /// FParent.
        /// </summary>
        private string getRealPath(string path)
        {
            if (path.IndexOf("\\") == -1)
            {
                path = "Packages\\" + path;
            }
            if (!path.EndsWith(".pcm"))
            {
                path += ".pcm";
            }

            return FParent.Settings.GetRealPath("[%PROGRAM%]\\" + path);
        }

        /// <summary>
        /// Reads the metadata layout, or, when the text lacks the opening marker, a legacy .prj
        /// file or the parent's base information; any exception makes it return false, and the
        /// finally block closes the reader on every path.
        /// </summary>
        internal override bool LoadFromFile(string fullPath)
        {
            // Dropping the compiled XML first makes NeedCompilation true for the freshly loaded
            // module.
            FXmlModule = null;
            FFileName = fullPath;

            StreamReader file = null;
            try
            {

                file = new StreamReader(fullPath);
                string sourceText = file.ReadToEnd();

                if (sourceText.StartsWith(metaTag1))
                {
                    // Everything after the closing marker is source; one leading "\r" and then one
                    // leading "\n" are removed, so both "\n" and "\r\n" separators vanish. For
                    // example "<metadata>\nX\n</metadata>\r\nA=1" gives source "A=1" and, after
                    // the trim below, metadata "X".
                    int i= sourceText.IndexOf(metaTag2);
				source = sourceText.Substring(i + metaTag2.Length);
				if (source.StartsWith("\r"))
				{
					source = source.Remove(0,1);
				}
				if (source.StartsWith("\n"))
				{
					source = source.Remove(0,1);
				}
				string meta = sourceText.Substring(metaTag1.Length, i - metaTag1.Length);
                    meta = meta.Trim();
                    XmlDocument metaData = new XmlDocument();

                    // Decrypted before parsing to match SaveToFile; a missing closing marker makes
                    // the Substring length negative and throws, so the load fails.
                    metaData.LoadXml(SharedHelper.DecryptString(meta));
                    XmlNode module = metaData.GetElementsByTagName("module")[0];

                    FVersion = module.Attributes["version"].Value;

                    foreach (XmlNode node in module.ChildNodes)
                    {
                        switch (node.Name)
                        {
                            case "name":
                                FName = node.InnerText;
                                break;
                            case "language":
                                // Enum names are parsed case-insensitively; an unknown name throws
                                // and the whole load returns false.
                                language = LanguagesDesciptor.Instance.GetLanguageDefinition((ProgramLanguage)Enum.Parse(typeof(ProgramLanguage), node.InnerText, true));
                                break;
                            case "type":
                                FModuleType = (ProjectType)Enum.Parse(typeof(ProjectType), node.InnerText, true);
                                break;
                            case "author":
                                FAuthor = node.InnerText;
                                break;
                            case "company":
                                FCompany = node.InnerText;
                                break;
                            case "comments":
                                FComments = node.InnerText;
                                break;
                            case "copyrights":
                                FCopyright = node.InnerText;
                                break;
                            case "dateOfCreation":
                                FDateOfCreation = SharedHelper.ParseDateOfCreation(node.InnerText);
                                break;
                            case "expDate":
                                FExpirationDate = SharedHelper.ParseDateOfCreation(node.InnerText);
                                break;
                            case "password":
                                FPassword = node.InnerText;
                                break;
                            case "output":
                                // With a parent the stored abstract path is resolved back; the
                                // IEditableInformation setter adds a trailing backslash and may
                                // set changed, which is cleared after the loop.
                                string outDir = FParent == null ? node.InnerText : FParent.Settings.GetRealPath(node.InnerText);
                                ((IEditableInformation)this).OutputDirectory = outDir;
                                break;
                            case "references":
                                foreach (XmlNode reference in node.ChildNodes)
                                {
                                    // Each stored name becomes a package path and goes through
                                    // AddReference, which needs language set by an earlier
                                    // "language" element.
                                    AddReference(getRealPath(reference.InnerText));
                                }
                                break;
                            case "indicatorOptions":
                                IMO.LoadFromXml(node);
                                break;
                        }
                    }
                    // A platform-execution module is given a reference to its language's module,
                    // named by FileTitle, when the file did not list one.
                    if (language.UsesPlatformExecution() && !references.Contains(language.FileTitle()))
                    {
                        AddReference(getRealPath(language.FileTitle()));
                    }
                    // Cleared last because the output setter above may have set it, while a
                    // freshly loaded file has nothing unsaved.
                    changed = false;
                }
                else
                {
                    // Stays true unless the .prj file is missing, fails to parse or throws while
                    // being read; then the module is built from the parent's base information
                    // instead.
                    bool old_project = true;

                    // The .prj file sits beside the module with the same base name, e.g.
                    // "calc.src" becomes "calc.prj".
                    string prFileName = fullPath.Replace(Path.GetExtension(fullPath), ".prj");
                    if (File.Exists(prFileName))
                    {
                        XmlDocument metaData = new XmlDocument();
                        try
                        {
                            metaData.Load(prFileName);
                        }
                        catch (XmlException)
                        {
                            old_project = false;
                        }

                        if (old_project)
                        {
                            try
                            {
                                XmlNode project = metaData.GetElementsByTagName("project")[0];
                                var version = project.Attributes["version"];
                                //If project version can't be found - it's version 1.
                                if (version == null)
                                {
                                    // In this layout language and type are child elements; a
                                    // missing type makes the load fail, while a missing language
                                    // falls back to PseudoCode.
                                    XmlNode projectLanguage = SharedHelper.GetChildNode(project, "projectLanguage");
                                    XmlNode projectType = SharedHelper.GetChildNode(project, "projectType");

                                    if (projectType == null)
                                    {
                                        return false;
                                    }

                                    ProjectType modType = (ProjectType)Enum.Parse(typeof(ProjectType), projectType.InnerText, true);
                                    ProgramLanguage modLang = (projectLanguage != null) ? (ProgramLanguage)Enum.Parse(typeof(ProgramLanguage), projectLanguage.InnerText, true) :
                                    ProgramLanguage.PseudoCode;
                                    FModuleType = modType;

                                    language = LanguagesDesciptor.Instance.GetLanguageDefinition(modLang);
                                    // Values are set through IEditableInformation, so each one
                                    // that differs marks the module changed, and Create then saves
                                    // it in the metadata layout.
                                    IEditableInformation ei = this;
                                    // Version becomes the two attributes joined by a space, e.g.
                                    // major "2" and minor "1" give "2 1"; a missing attribute
                                    // throws and the catch below switches to the base-information
                                    // path.
                                    ei.Version = project.Attributes["major"].Value + " " + project.Attributes["minor"].Value;
                                    // Stays true until an "isDemo" element is met; any "expDate"
                                    // after that is ignored.
                                    bool demo = true;

                                    foreach (XmlNode node in project.ChildNodes)
                                    {
                                        switch (node.Name)
                                        {
                                            case "projectName":
                                                ei.Name = node.InnerText;
                                                break;
                                            case "projectType":
                                                Hashtable attrTable = new Hashtable();
                                                // A projectType element without attributes leaves
                                                // the indicator options untouched.
                                                if (node.Attributes.Count == 0)
                                                {
                                                    break;
                                                }
                                                // Each attribute value is typed by trial: integer,
                                                // else boolean compared in lower case, else kept as
                                                // string; "12" is stored as int, "True" as bool and
                                                // "Fast" as string.
                                                foreach (XmlAttribute attr in node.Attributes)
                                                {
                                                    int iv = 0;
                                                    if (int.TryParse(attr.InnerText, out iv))
                                                    {
                                                        attrTable.Add(attr.Name, iv);
                                                    }
                                                    else
                                                    {
                                                        bool bv = false;
                                                        if (bool.TryParse(attr.InnerText.ToLower(), out bv))
                                                        {
                                                            attrTable.Add(attr.Name, bv);
                                                        }
                                                        else
                                                        {
                                                            attrTable.Add(attr.Name, attr.InnerText);
                                                        }
                                                    }
                                                }

                                                IndicatorModuleOptions options = IMO;
                                                Hashtable lineNames = new Hashtable();
                                                foreach (string key in attrTable.Keys)
                                                {
                                                    // "separateWindow" sets the window option and must
                                                    // have parsed as a bool; "linesCount" is skipped.
                                                    if (key == "separateWindow")
                                                    {
                                                        IMO.SeparateWindow = (bool)attrTable[key];
                                                    }
                                                    else if (key != "linesCount")
                                                    {
                                                        // Other keys must look like "line.property", e.g.
                                                        // "Line1.Color" gives line "Line1" and property
                                                        // "Color"; a key without a dot throws on parts[1],
                                                        // which ends the legacy branch through the catch.
                                                        string[] parts = key.Split('.');
                                                        string lineName = parts[0];
                                                        string lineProperty = parts[1];
                                                        // A line not yet in the options is added on the
                                                        // spot; if it can be neither found nor added, the
                                                        // break leaves the whole attribute loop and the
                                                        // remaining keys are not applied.
                                                        if (!options.HasLineNamed(lineName) && options.AddNewLine(lineName) == null)
                                                        {
                                                            break;
                                                        }
                                                        switch (lineProperty)
                                                        {
                                                            case "Color":
                                                                // Color, Style and Width must have parsed as
                                                                // integers, or the casts throw; Color is read as an
                                                                // ARGB value.
                                                                options[lineName].Color = Color.FromArgb((int)attrTable[key]);
                                                                break;
                                                            case "Style":
                                                                options[lineName].Style = (int)attrTable[key];
                                                                break;
                                                            case "Width":
                                                                options[lineName].Width = (int)attrTable[key];
                                                                break;
                                                            case "Name":
                                                                // Names are only collected here and applied after
                                                                // the loop, so every lookup inside the loop still
                                                                // uses the line name taken from the key.
                                                                lineNames[lineName] = (string)attrTable[key];
                                                                break;
                                                        }
                                                    }
                                                }
                                                foreach (string name in lineNames.Keys)
                                                {
                                                    options[name].Name = (string)lineNames[name];
                                                }
                                                break;
                                            case "author":
                                                ei.Author = node.InnerText;
                                                break;
                                            case "company":
                                                ei.Company = node.InnerText;
                                                break;
                                            case "comments":
                                                ei.Comments = node.InnerText;
                                                break;
                                            case "copyrights":
                                                ei.Copyright = node.InnerText;
                                                break;
                                            case "dateOfCreation":
                                                ei.DateOfCreation = SharedHelper.ParseDateOfCreation(node.InnerText);
                                                break;
                                            case "isDemo":
                                                // Meeting "isDemo" sets the expiration to zero ticks
                                                // and disables any later "expDate"; an "expDate"
                                                // seen earlier is overwritten here, so element order
                                                // decides the result.
                                                ei.ExpirationDate = new DateTime(0);
                                                demo = false;
                                                break;
                                            case "expDate":
                                                if (!demo)
                                                {
                                                    break;
                                                }
                                                // Legacy files store expiry as a tick count, unlike
                                                // the dd.MM.yyyy text of the metadata layout.
                                                ei.ExpirationDate = new DateTime(Int64.Parse(node.InnerText));
                                                break;
                                            case "password":
                                                // Legacy passwords are stored through the shared
                                                // string encryption and decrypted here.
                                                ei.Password = SharedHelper.DecryptString(node.InnerText);
                                                break;
                                        }
                                    }

                                    if (FParent != null && FParent.BaseInformation() != null)
                                    {
                                        // In this layout the output directory comes from the
                                        // solution settings for the module type, not from the
                                        // file.
                                        FOutputDir = FParent.Settings.GetOutputDirectory(ModuleType);
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                old_project = false;
                            }
                        }
                    }
                    else
                    {
                        old_project = false;
                    }

                    // Fallback: the parent's base information is initialised from the file path,
                    // the language is picked by extension and init copies the base information in;
                    // without a parent nothing is set here.
                    if (!old_project)
                    {
                        if (FParent != null)
                        {
                            FParent.BaseInformation().Init(fullPath);

                            string sExt = Path.GetExtension(fullPath);
                            // Language must be set before init, which reads its extension list and
                            // platform flag.
                            language = LanguagesDesciptor.Instance.GetLanguageDefinition(sExt);
                            FModuleType = FParent.BaseInformation().ModuleType;

                            init((IInformation)FParent.BaseInformation());
                        }
                    }
                    // In both fallback branches the whole file text is the source, as these files
                    // carry no metadata block.
                    source = sourceText;
                    if (language.UsesPlatformExecution())
                    {
                        // AddReference returns false and changes nothing when this core module is
                        // already listed.
                        this.AddReference(getRealPath(language.corePath));
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (file != null)
                {
                    file.Close();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates a new module from file.
        /// </summary>
        /// <param name="fileName">File name.</param>
        /// <param name="parent">Root module.</param>
        /// <returns>The loaded module, or null if it could not be loaded.</returns>
        public static ProjectModule Create(string fileName, Solution parent)
        {
            // Returns null when loading fails; on success the compiler objects are created and, if
            // loading left the module marked changed, it is saved at once, which rewrites the file
            // in the metadata layout.
            ProjectModule prog = new ProjectModule(parent);

            if (prog.LoadFromFile(fileName))
            {
                prog.initSourceCode();
                if (prog.IsChanged)
                {
                    prog.Save();
                }

                return prog;
            }
            return null;
        }
        /// <summary>
        /// Creates a new empty module.
        /// </summary>
        /// <param name="parent">Root module.</param>
        protected ProjectModule(Solution parent)
            : base(parent)
        {
            // Base state: empty source and output directory, an empty reference list, nothing
            // unsaved and parent notification switched on.
            source = "";
            FOutputDir = "";
            changed = false;
            references = new List<string>();

            notifyParent = true;
        }

        /// <summary>
        /// Creates a new module with specified language, type and root.
        /// </summary>
        /// <param name="modLang">The language of module.</param>
        /// <param name="modType">The type of module.</param>
        /// <param name="parent">The root of moduler system.</param>
        internal ProjectModule(ProgramLanguage modLang, ProjectType modType, Solution parent)
            : this(parent)
        {
            language = LanguagesDesciptor.Instance.GetLanguageDefinition(modLang);
            FModuleType = modType;
            // Marked changed because this module has not been saved yet; initSourceCode then
            // builds the compiler objects for the given type.
            changed = true;
            initSourceCode();
        }

         private void init(IInformation information)
        {
            FName = information.Name;
            FComments = information.Comments;
            FVersion = information.Version;
            FAuthor = information.Author;
            FCompany = information.Company;
            FCopyright = information.Copyright;
            FDateOfCreation = information.DateOfCreation;
            FExpirationDate = information.ExpirationDate;
			FPassword = information.Password;
            FFileName = information.FileName + "\\" + FName + language.Extension[0];

            string sDir = Path.GetDirectoryName(FFileName);
            if (!Directory.Exists(sDir))
            {
                Directory.CreateDirectory(sDir);
            }

            ((IEditableInformation)this).OutputDirectory = information.OutputDirectory;

            if (language.UsesPlatformExecution())
            {
                AddReference(getRealPath(language.corePath));
            }
            if (ModuleType == ProjectType.Indicator)
            {
                IMO.AddNewLine("Line 1");
            }            
        }

        /// <summary>
        /// Creates a new module with specified information and parent root.
        /// </summary>
        /// <param name="information">Basic information about module.</param>
        /// <param name="parent">The root of moduler system.</param>
        /// <param name="save">If true, this module will be saved.</param>
        public ProjectModule(IInformation information, Solution parent, bool save)
            : this(information.ModuleLanguage, information.ModuleType, parent)
        {
            // The chained constructor already set language, type and compiler objects; init fills
            // the metadata and the file path that the header below and Save rely on.
            init(information);

            // The new source is a comment header with the module's details followed by one source
            // template per entry function of the module type, found by type name.
            source = "//---------------------------------------------------\n";
            source += "// Project: " + FName + "\n";
            source += "// Language: " + ModuleLanguage.ToString() + "\n";
            source += "// Type: " + information.ModuleTypeName + "\n";
            source += "// Author: " + FAuthor + "\n";
            source += "// Company: " + FCompany + "\n";
            source += "// Copyright: " + FCopyright + "\n";
            source += "// Created: " + FDateOfCreation.ToShortDateString() + "\n";
            source += "//---------------------------------------------------\n";
            source += "\n";

            TypeDefinition td = language.GetTypeDefinitionByTitle(information.ModuleTypeName);

            foreach (FunctionDescriptor sfDefinition in td.entryDescriptors)
            {
                source += sfDefinition.GetSourceTemplate() + "\n\n";
            }


            if (save)
            {
                // Writes the generated template to the path derived in init.
                Save();
            }
        }

        /// <summary>
        /// When false, stage, before and after compilation notifications are kept from the parent
        /// solution; local event handlers still fire.
        /// </summary>
        internal bool notifyParent;
        internal bool GetNotifyParent()
        {
            return notifyParent;
        }

        internal void SetNotifyParent(bool value)
        {
            notifyParent = value;
        }

        #endregion

        #region Module compilation and debugging

        /// <summary>
        /// Occurs before the module compilation.
        /// </summary>
        public event EventHandler BeforeCompilation;

        private void fireBeforeCompilation()
        {
            // Local handlers run first, then the parent is told when one exists and notifyParent
            // is set; RaiseAfterCompilation uses the same order.
            if (BeforeCompilation != null)
            {
                BeforeCompilation(this,EventArgs.Empty);
            }

            if (FParent != null)
            {
                if (notifyParent)
                {
                    FParent.RaiseBeforeCompilation(this);
                }
            }
        }

        /// <summary>
        /// Occurs after module compilation.
        /// </summary>
        public event CompilationEventHandler AfterCompilation;

        internal void RaiseAfterCompilation(CompilationEventArgs e)
        {
            if (AfterCompilation != null)
            {
                AfterCompilation(this, e);
            }

            if (FParent != null)
            {
                if (notifyParent)
                {
                    FParent.RaiseAfterCompilation(this, e);
                }
            }
        }

        /// <summary>
        /// Replaced by a fresh CompiledProgram on each compile attempt that gets past ripping,
        /// including attempts that then fail.
        /// </summary>
        private CompiledProgram baseExecutable;

        /// <summary>
        /// Base class object of compiled source.
        /// </summary>
        public IBaseExecutable BaseExecutable
        {
            get
            {
                return baseExecutable;
            }
        }

        /// <summary>
        /// Gets formel parameters names as array.
        /// </summary>
        /// <param name="funcKey">Function key.</param>
        /// <returns>Names of the function's formal parameters.</returns>
        public string[] GetFormalParamNames(string funcKey)
        {
            // Needs a compiled program; an unknown key yields an empty array, and a function with
            // parameters a and b yields {"a","b"}.
            FunctionDescriptor func = (FunctionDescriptor)baseExecutable.GetFunctions().FindByKey(funcKey);
            if (func != null)
            {
                string[] result = new string[func.GetParameterCount()];
                for (int i = 0; i < func.GetParameterCount(); i++)
                {
                    result[i] = func.GetParameter(i).Name;
                }
                return result;
            }
            return new string[0];
        }

        /// <summary>
        /// Gets correct (for debugger variable name, as debugger must operate with ripped names,
        /// not original ones.
        /// </summary>
        public string GetRipperValidName(string variableName)
        {
            if (ripper != null)
            {
                // Without a ripper the name is returned unchanged.
                return ripper.GetValidName(variableName);
            }
            return variableName;
        }

        private LanguageDefinition language;
        /// <summary>
        /// The context tokenizes and parses, the generator is added to it as a step, and the ripper
        /// translates non-PTL source first; initSourceCode creates all three.
        /// </summary>
        private CompilationContext analyzer;
        private CodeGenerator compiler;
        private ProjectCompilerBase ripper;

        private void initializeRipper()
        {
            // Resets the ripper, then hands it the exportable functions, and the constants plus
            // variables, of each referenced module so translated code can use them; nothing is
            // loaded when the references offer none.
            ripper.Reset();

            if (FParent != null)
            {
                DescriptorCollection func = new DescriptorCollection(), cnst = new DescriptorCollection();

                foreach (string references in this.references)
                {
                    Module module = FParent.GetReferencedModule(references);
                    System.Collections.IEnumerable publics = module.GetDescriptors(DescriptorSource.Exportable);

                    func.AddRange(module.GetDescriptors(publics, DescriptorType.Function));

                    cnst.AddRange(module.GetDescriptors(publics, DescriptorType.Constant));
                    cnst.AddRange(module.GetDescriptors(publics, DescriptorType.Variable));
                }
                
                if (func.GetCount() > 0 || cnst.GetCount() > 0)
                {
                    ripper.LoadExternalDescriptors(func, cnst);
                }
            }
        }

        private void initSourceCode()
        {
            // Keywords, platform and system tables all come from the PseudoCode definition
            // whatever the module's language, while the generator is told the module's own
            // language and the entry descriptors follow the module type.
            LanguageDefinition pseudocodeLanguage = LanguagesDesciptor.Instance.GetLanguageDefinition(ProgramLanguage.PseudoCode);
            analyzer = new CompilationContext();
            // The progress handler registered here is removed again by Dispose.
            analyzer.AddProgressHandler(new ProgressEventHandler(OnProgressChanged));
            analyzer.SetKeywords(pseudocodeLanguage.keywordSet);
            compiler = new CodeGenerator(analyzer, language.Language);
            compiler.SetPlatformData(pseudocodeLanguage.PlatData);
            compiler.SetPlatformFunctions(pseudocodeLanguage.PlatFuncs);
            compiler.SetEntryDescriptors(pseudocodeLanguage.GetTypeDefinition(FModuleType).entryDescriptors);
            compiler.SetSystemData(pseudocodeLanguage.SysData);
            compiler.SetSystemFunctions(pseudocodeLanguage.SysFuncs);
            analyzer.AddStep(compiler);
            // ProjectCompilerBase.Create picks the ripper for this module and is given the Pcl
            // load folder.
            ripper = ProjectCompilerBase.Create(this, new object[] { PTLRuntime.Shared.SharedHelper.GetLoadFolder(PTLRuntime.LoadFolderType.Pcl) });
        }

        internal void OnProgressChanged(object source, int percents)
        {
            // Maps each pass's 0..100 onto half the overall bar: during the first pass (forDone
            // true) 40 becomes 20, during the second 40 becomes 70, so the passes fill 0..50 and
            // 50..100.
            percents = forDone ? percents / 2 : (100 + percents) / 2;

            if (notifyParent)
            {
                FParent.RaiseCompilationStage(this, percents);
            }
        }

        /// <summary>
        /// True only while compilingPhase2 runs its first, descriptor-collecting pass.
        /// </summary>
        private bool forDone;

        private CompileResult ripping(string script, out string ripped, out string[] info)
        {
            // Out values start empty so callers get defined values even when ripping fails early.
            ripped = "";
            info = new string[0];

            initializeRipper();

            // Token.SetCaseSensitive is static, so the setting holds for all tokenizing until
            // compilingPhase2 changes it.
            Token.SetCaseSensitive(language.CaseSensitive);

            CompileResult result = CompileResult.OK;
            try
            {
                if (notifyParent)
                {
                    FParent.RaiseCompilationStage(this, 0, "Ripping " + GetFileName() + "...");
                }
                result = ripper.Rip(script, out ripped, ref info);
            }
            catch (Exception)
            {
                // Any exception is reported as InternalError instead of propagating to
                // CompileModule.
                result = CompileResult.InternalError;
            }
            return result;
        }

        private CompileResult compilingPhase1(string script, CompiledProgram compiledCode, ref SourceLines usingAnalyzer, ref string[] info)
        {
            // One parse pass: the language's identifier rules go to the tokenizer, the program is
            // bound to the generator, and a new SourceLines is attached to the context before
            // parsing.
            language.ApplyIdentifierRules(this.analyzer.GetTokenizer().GetIdentifierRules());
            compiler.SetProgram(compiledCode);
            compiler.GetProgram().SetGenerator(compiler);
            SourceLines analyzer = new SourceLines();
            analyzer.SetContext(this.analyzer);
            this.analyzer.SetSourceLines(analyzer);

            analyzer.Parse(script);
            // A result is asked of the context only when parsing leaves a current token; otherwise
            // the pass counts as OK. The parsed lines go back through usingAnalyzer.
            CompileResult success = analyzer.GetCurrentToken() != null ? this.analyzer.GetResult(ref info) : CompileResult.OK;
            compiledCode = compiler.GetProgram();
            usingAnalyzer = analyzer;
            return success;
        }

        private CompileResult compilingPhase2(string script, ref CompiledProgram compiledCode, ref SourceLines usingAnalyzer, ref string[] info)
        {
            // The ripped text is always parsed case-sensitive; the language's own setting is
            // restored at the end.
            Token.SetCaseSensitive(true);
            LanguageDefinition pseudocodeLanguage = LanguagesDesciptor.Instance.GetLanguageDefinition(ProgramLanguage.PseudoCode);
            // The shared PseudoCode definition is reset and told this module's platform flag
            // before its tables are reattached to the generator.
            pseudocodeLanguage.Reset();
            pseudocodeLanguage.SetUsePlatformExecution(language.UsesPlatformExecution());
            if (ripper != null)
            {
                compiler.SetSystemFunctions(pseudocodeLanguage.SysFuncs);
                compiler.SetSystemData(pseudocodeLanguage.SysData);
                compiler.SetPlatformFunctions(pseudocodeLanguage.PlatFuncs);
                compiler.SetPlatformData(pseudocodeLanguage.PlatData);
                // The ripper joins generation here and is detached afterwards only for languages
                // without platform execution.
                ripper.AttachGenerator(compiler);
            }

            if (notifyParent)
            {
                FParent.RaiseCompilationStage(this, 0, "Compiling " + GetFileName() + "...");
            }
            forDone = true;
            // The first pass parses in ParseFunctionDescriptors mode into a throwaway program so
            // all functions and variables are known before the real pass; its result is discarded.
            CompiledProgram tempCode = new CompiledProgram("TEMP");
            tempCode.SetParseMode(ParseMode.ParseFunctionDescriptors);
            SourceLines phase1Analizer = null;
            compilingPhase1(script, tempCode, ref phase1Analizer, ref info);
            forDone = false;
            // The real program starts with those descriptors plus the referenced functions and
            // constants built by initReferencedDesriptors and parses in Usual mode; only this
            // pass's result is returned.
            compiledCode = new CompiledProgram(Name);
            compiledCode.SetFunctions(tempCode.GetFunctions());
            compiledCode.SetVariables(tempCode.GetVariables());
            compiledCode.SetReferencedFunctions(functionDescriptors);
            compiledCode.SetReferencedConstants(constantDescriptors);
            compiledCode.SetParseMode(ParseMode.Usual);
            CompileResult result = compilingPhase1(script, compiledCode, ref usingAnalyzer, ref info);
            if (notifyParent)
            {
                FParent.RaiseCompilationStage(this, 100);
            }
            if (ripper != null && !language.UsesPlatformExecution())
            {
                ripper.DetachGenerator(compiler);
            }
            Token.SetCaseSensitive(language.CaseSensitive);
            return result;
        }

        private XmlDocument serializeByteCode(CompiledProgram code)
        {
            // Wraps the compiled program in a ProjectUnit carrying the module's metadata,
            // indicator options, expiry ticks and platform flag; SaveAndGet is given both output
            // paths and returns the XmlDocument that becomes FXmlModule.
            ProjectUnit bcFile = ModuleStartup.CreateUnit(code);
            bcFile.SetIndicatorOptions(IMO.ToHashtable());
            bcFile.SetName(Name);
            bcFile.SetModuleType(FModuleType.ToString());
            bcFile.SetComments(FComments);
            bcFile.SetVersion(FVersion);
            bcFile.SetAuthor(FAuthor);
            bcFile.SetCompany(FCompany);
            bcFile.SetCopyright(FCopyright);
            bcFile.SetDateOfCreation(FDateOfCreation);
            bcFile.SetPassword(FPassword);
            bcFile.SetExpirationTicks(ExpirationDate.Ticks);
            bcFile.SetUsePlatformExecution(language.UsesPlatformExecution());

            GetLocalDescriptors();
            GetExportableDescriptors();

            return SharedHelper.SaveAndGet(ExeFileName, xmlFileName, bcFile);
        }

        private CompilationEventArgs packResult(ProjectCompilerBase ripper, SourceLines analyzer, CompileResult result, string[] info)
        {
            SourceLines compiledCode = analyzer;
            // When the ripper is a DllImportCompiler, the error is located in its generated lines
            // instead of the parser's.
            DllImportCompiler importCompiler = ripper as DllImportCompiler;
            if (importCompiler != null)
            {
                compiledCode = importCompiler.GetGeneratedLines();
            }
        
            int line = -1 ,column = -1;
            // The position comes from the ripper when one exists, otherwise from the lines
            // themselves.
            if (ripper != null)
            {
                line = ripper.GetErrorLine();
                column = ripper.GetErrorColumn();
            }
            else
            {
                compiledCode.GetErrorPosition(out line, out column);
            }
        
            int col = 0;
            int lineLength = 0;
            int tillCol = 0;
            if (compiledCode != null)
            {
                // Line length is asked for only when both coordinates are valid; -1 leaves it at
                // 0.
                if ((column >= 0) && (line >= 0))
                {
                    lineLength = compiledCode.GetLineLength(line, column);
                }
                compiledCode.MoveTo(line, column);
                // The token at the error position supplies the start and end columns; without one
                // both stay 0.
                Token cline = compiledCode.GetCurrentToken();
                if (cline != null)
                {
                    col = cline.GetColumn();
                    tillCol = cline == null ? 0 : cline.GetEndColumn();
                }
            }

            // Detailed errors come only from the ripper; otherwise the list is empty.
            ArrayList errorsList = ripper != null ? ripper.GetErrors() : new ArrayList();

            return new CompilationEventArgs(result, column, line, col, lineLength, tillCol, errorsList, info);
        }

        internal bool CompileModule()
        {
            // Before handlers fire first, then editor text is captured so the compiled text
            // matches what is saved.
            fireBeforeCompilation();
            CompileResult result = CompileResult.OK;
            //saving current state of source code
            saveSource();
            // PTL modules are compiled as written; all others are translated by the ripper and the
            // translated text is compiled.
            string scriptCode = source;
            string[] details = new string[0];

            //ripping current state of source code
            if (!IsPTLModule)
            {
                result = ripping(source, out scriptCode, out details);
            }

            if (ErrorMessageTable.IsError(result))
            {
                // A translation error is reported from the ripper's own source lines, the stage
                // bar jumps to 100 and no compile pass runs.
                CompilationEventArgs rippingResult = packResult(ripper, ripper.GetSourceLines(), result, details);
                RaiseAfterCompilation(rippingResult);
                if (notifyParent)
                {
                    FParent.RaiseCompilationStage(this, 100);
                }
                return false;
            }
            else
            {
                // Both fields are cleared before compilingPhase2 refills them through ref.
                baseExecutable = null;
                codeLines = null;
                details = new string[0];
                result = compilingPhase2(scriptCode, ref baseExecutable, ref codeLines, ref details);
                if (ErrorMessageTable.IsError(result))
                {
                    // A ripped module's error is mapped back to the source line through the
                    // "/*line$lexem*/" marks the translator wrote into the generated text.
                    CompilationEventArgs compilingResult = IsPTLModule ?
                        packResult(ripper, codeLines, result, details) : null;
                    if (compilingResult == null)
                    {
                        int line, column;
                        // The generator's error line is wrapped in a mark; when VirtualToReal
                        // succeeds the report carries mark.LineMark with column 0, otherwise it
                        // becomes a bare InternalError.
                        codeLines.GetErrorPosition(out line, out column);
                        PTLCompilerServices.Executing.BreakPointInfo mark = new PTLCompilerServices.Executing.BreakPointInfo(line, 0);
                        compilingResult = codeLines.VirtualToReal(mark) ?
                            new CompilationEventArgs(result, 0, mark.LineMark, 0, 0, 0, new ArrayList(), details) :
                            new CompilationEventArgs(CompileResult.InternalError);
                    }
                    if (notifyParent)
                    {
                        FParent.RaiseCompilationStage(this, 100);
                    }
                    RaiseAfterCompilation(compilingResult);

                    return false;
                }
                else
                {
                    // On success referenced descriptors are rebuilt, the program is serialized and
                    // an empty result is raised; the return value says whether serialization
                    // produced XML.
                    initReferencedDesriptors();
                    FXmlModule = serializeByteCode(baseExecutable);
                    RaiseAfterCompilation(new CompilationEventArgs());
                }
            }
            return (FXmlModule != null);
        }


        #endregion

        #region IInformation Members

        /// <summary>
        /// Language definition of module.
        /// </summary>
        public override ProgramLanguage ModuleLanguage
        {
            get { return language.Language; }
        }

        #endregion

        #region IEditableInformation Members

        string IEditableInformation.Name
        {
            set
            {
                // Each IEditableInformation setter keeps changed sticky: it turns true when the
                // value differs and is never cleared here.
                changed = changed || (FName != value);
                FName = value;
            }
        }

        string IEditableInformation.Comments
        {
            set
            {
                changed = changed || (FComments != value);
                FComments = value;
            }
        }

        string IEditableInformation.Version
        {
            set
            {
                changed = changed || (FVersion != value);
                FVersion = value;
            }
        }

        string IEditableInformation.Author
        {
            set
            {
                changed = changed || (FAuthor != value);
                FAuthor = value;

            }
        }

        string IEditableInformation.Company
        {
            set
            {
                changed = changed || (FCompany != value);
                FCompany = value;
            }
        }

        string IEditableInformation.Copyright
        {
            set
            {
                changed = changed || (FCopyright != value);
                FCopyright = value;

            }
        }

        DateTime IEditableInformation.DateOfCreation
        {
            set
            {
                changed = changed || (FDateOfCreation != value);
                FDateOfCreation = value;
            }
        }

        DateTime IEditableInformation.ExpirationDate
        {            
            set
            {
                changed = changed || (FExpirationDate != value);
                FExpirationDate = value;
            }
        }

        string IEditableInformation.Password
        {
            set
            {
                changed = changed || (FPassword != value);
                FPassword = value;
            }
        }


        string IEditableInformation.OutputDirectory
        {
            set
            {
                // A trailing backslash is added to values longer than one character, so "out"
                // becomes "out\", while "", "\" and a single letter are kept as given.
                value = ((value.Length > 1) && (value[value.Length - 1] != '\\')) ? (value + '\\') : value;
                changed = changed || (FOutputDir != value);
                FOutputDir = value;
            }
        }

        #endregion

        #region Descriptors

        protected override IEnumerable GetLocalDescriptors()
        {
            // Local set: standard functions that are not entry points, recursive functions, and
            // static or constant variables of the last compiled program; empty before any compile.
            DescriptorCollection localDescrCollection = new DescriptorCollection();
            if (baseExecutable != null)
            {
                foreach (DescriptorBase d in baseExecutable.GetFunctions())
                {
                    FunctionDescriptor fd = d as FunctionDescriptor;
                    if ((fd.FunctType == PTLFuncType.PTLStandardFunction && !fd.IsEntry) || fd.FunctType == PTLFuncType.PTLRecursiveFunction)
                    {
                        localDescrCollection.TryAdd(fd);
                    }
                }
                foreach (DescriptorBase vd in baseExecutable.GetVariables())
                {
                    if (vd.LinkType == PTLVarTypes.PTLStaticVar || vd.LinkType == PTLVarTypes.PTLConstVar)
                    {
                        localDescrCollection.TryAdd(vd);
                    }
                }
            }
            return localDescrCollection;
        }

        protected override IEnumerable GetExportableDescriptors()
        {    
            // Exportable set: PTLExtensibleFunction functions, entry functions, and PTLPublicVar
            // or PTLExtVar variables; other modules read it through
            // GetDescriptors(DescriptorSource.Exportable).
            DescriptorCollection exportableDescrCollection = new DescriptorCollection();
            if (baseExecutable != null)
            {
                foreach (DescriptorBase d in baseExecutable.GetFunctions())
                {
                    FunctionDescriptor fd = d as FunctionDescriptor;
                    if (fd.FunctType == PTLFuncType.PTLExtensibleFunction || fd.IsEntry)
                    {
                        exportableDescrCollection.TryAdd(fd);
                    }
                }
                foreach (DescriptorBase vd in baseExecutable.GetVariables())
                {
                    if (vd.LinkType == PTLVarTypes.PTLPublicVar || vd.LinkType == PTLVarTypes.PTLExtVar)
                    {
                        exportableDescrCollection.TryAdd(vd);
                    }
                }
            }

            return exportableDescrCollection;
        }

        protected override IEnumerable GetReferencedDescriptors()
        {
            return referencesDescriptors;
        }

        /// <summary>
        /// Flat union of the referenced modules' exportable descriptors, returned by
        /// GetReferencedDescriptors and rebuilt with the two dictionaries below.
        /// </summary>
        private DescriptorCollection referencesDescriptors = new DescriptorCollection();

        private void initReferencedDesriptors()
        {
            // Rebuilds all three collections from the current names; names whose module the parent
            // cannot supply are skipped.
            referencesDescriptors.Clear();
            functionDescriptors.Clear();
            constantDescriptors.Clear();
            foreach (string references in this.references)
            {
                Module module = FParent.GetReferencedModule(references);
                if (module != null)
                {
                    IEnumerable publics = module.GetDescriptors(DescriptorSource.Exportable);
                    referencesDescriptors.AddRange(publics);

                    // Per module name, functions go to one dictionary and constants plus variables
                    // to the other; compilingPhase2 hands both to the compiled program.
                    functionDescriptors[module.Name] = (DescriptorCollection)GetDescriptors(publics, DescriptorType.Function);
                    constantDescriptors[module.Name] = (DescriptorCollection)GetDescriptors(publics, DescriptorType.Constant);
                    constantDescriptors[module.Name].AddRange(GetDescriptors(publics, DescriptorType.Variable));
                }
            }
        }

        /// <summary>
        /// Referenced modules' exportable functions, keyed by module name.
        /// </summary>
        Dictionary<string, DescriptorCollection> functionDescriptors = new Dictionary<string, DescriptorCollection>();

        /// <summary>
        /// Referenced modules' exportable constants and variables, keyed by module name.
        /// </summary>
        Dictionary<string, DescriptorCollection> constantDescriptors = new Dictionary<string,DescriptorCollection>();
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Only the progress handler is unregistered from the analyzer; nothing else is
            // released.
            if (analyzer != null)
            {
                analyzer.RemoveProgressHandler(new ProgressEventHandler(OnProgressChanged));
            }
        }

        #endregion
    }
}
