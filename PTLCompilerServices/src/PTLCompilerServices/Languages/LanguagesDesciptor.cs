/*
 * Singleton, created on first use of Instance, that reads the embedded LanguagesDesciptor.xml
 * resource and builds one LanguageDefinition per child of its first languages element. It then
 * finds definitions by language or by file extension. Static helpers open embedded resources named
 * under "PTLCompilerServices.Languages." and return null when one is missing. SetExecutors stores
 * the executors' function and data-area XML in static fields that LanguageDefinition loads in
 * platform-execution mode. Because definitions load those tables in their constructors,
 * SetExecutors has to run before Instance is first read, or else a definition needs Reset followed
 * by SetUsePlatformExecution to pick the documents up.
 */
using System;
using System.Collections.Generic;
using PTLRuntime.Shared;
using PTLRuntime.Shared.Interfaces;
using System.Reflection;
using System.IO;
using System.Xml;

namespace PTLCompilerServices.Languages
{
    public class LanguagesDesciptor
    {
        private List<LanguageDefinition> languages;
        static LanguagesDesciptor instance;


        public LanguageDefinition GetLanguageDefinition(ProgramLanguage lang)
        {
            foreach (LanguageDefinition item in languages)
            {
                if (item.Language == lang)
                {
                    return item;
                }
            }
            // No match throws instead of returning null.
            throw new Exception("CIE (Critical Internal Error): Unknown Language \"" + lang + "\"");
        }

        public LanguageDefinition GetLanguageDefinition(string extension)
        {
            foreach (LanguageDefinition item in languages)
            {
                // The extension must include its leading dot, as definitions store it that way;
                // the first language listing it wins.
                if (item.Extension.Contains(extension))
                {
                    return item;
                }
            }
            throw new Exception("CIE (Critical Internal Error): Unknown extension \"" + extension + "\"");
        }


        public List<LanguageDefinition> LanguageDefinition
        {
            get { return languages; }
        }

        public List<string> Extensions
        {
            get
            {
                // A new list on every call, so changing it does not affect the definitions.
                List<string> al = new List<string>();

                if (languages != null)
                {
                    foreach (LanguageDefinition item in languages)
                    {
                        al.AddRange(item.Extension);
                    }
                }

                return al;
            }
        }

        private LanguagesDesciptor()
        {
            XmlDocument document = LoadLanguageXml("", "LanguagesDesciptor");

            XmlNode languageNodes = document.GetElementsByTagName("languages")[0];

            // Capacity is taken from the node count; each child node is passed to
            // LanguageDefinition in document order.
            this.languages = new List<LanguageDefinition>(languageNodes.ChildNodes.Count);

            for (int i = 0; i < languageNodes.ChildNodes.Count; i++)
            {
                this.languages.Add(new LanguageDefinition(languageNodes.ChildNodes[i]));
            }
        }

        public static LanguagesDesciptor Instance
        {
            get
            {
                if (instance != null)
                    return instance;
                // The first access builds every definition, which loads their resources.
                return instance = new LanguagesDesciptor();
            }
        }

        static internal StreamReader OpenResource(string fileName)
        {
            try
            {
                Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(fileName);
                // GetManifestResourceStream returns null for an unknown name, which becomes a null
                // result here.
                if (stream == null)
                    return null;
                return new StreamReader(stream);
            }
            catch (NullReferenceException)
            {
                return null;
            }
        }

        static internal XmlDocument LoadResourceXml(string fileName)
        {
            TextReader reader = OpenResource(fileName);
            if (reader != null)
            {
                XmlDocument returnValue = new XmlDocument();
                returnValue.Load(reader);
                return returnValue;
            }
            else
            {
                return null;
            }
        }

        static internal string ReadResourceText(string fileName)
        {
            TextReader reader = OpenResource(fileName);
            if (reader != null)
            {
                return reader.ReadToEnd();
            }
            return null;
        }

        static internal XmlDocument LoadLanguageXml(string language, string fileName)
        {
            // Example: ("X", "sysfunc") gives "PTLCompilerServices.Languages.X.sysfunc.xml", while
            // ("", "LanguagesDesciptor") gives
            // "PTLCompilerServices.Languages.LanguagesDesciptor.xml".
            if (language != string.Empty)
                language += ".";
            string newFileName = "PTLCompilerServices.Languages." + language + fileName + ".xml";
            return LoadResourceXml(newFileName);
        }




        internal static XmlDocument platformFunctionsXml;
        internal static XmlDocument systemFunctionsXml;
        internal static XmlDocument platformDataAreaXml;
        internal static XmlDocument systemDataAreaXml;

        public static void SetExecutors(IOrderEx platformExecutor, IOrderEx systemExecutor)
        {
            // Keeps only the executors' documents, not the executors.
            platformFunctionsXml = platformExecutor.FunctionsXML;
            platformDataAreaXml = platformExecutor.DataareaXML;

            systemFunctionsXml = systemExecutor.FunctionsXML;
            systemDataAreaXml = systemExecutor.DataareaXML;
        }
    }
}
