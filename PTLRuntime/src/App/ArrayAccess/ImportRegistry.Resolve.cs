using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using PTLRuntime;
using PTLRuntime.Shared;
using App.StackErrors;
using Errors;

namespace App.ArrayAccess {
    /// <summary>
    /// Resolves what a script calls outside itself: functions and constants of other compiled
    /// modules (includes, loaded from *.pcm or *.xml files), the system library ("system.*"), the
    /// platform ("platform.*") and native functions ("dll.&lt;lib&gt;.&lt;func&gt;").
    /// A call name is "&lt;lib&gt;.&lt;func&gt;" followed by one ".&lt;Type&gt;" per argument (a
    /// "ref..." segment marks the next type as passed by reference); a name ending in
    /// ".OPEN_PARAMS" takes the argument count from the top of the stack.
    /// </summary>
    internal partial class ImportRegistry {
        private const string OpenParams = "OPEN_PARAMS";

        // The extra search directories, in the order they were added.
        private List<string> CreateSearchDirectories() {
            return new List<string>();
        }

        /// <summary>
        /// Adds a directory to search for modules.
        /// </summary>
        internal void AddSearchDirectory(string directory) {
            lock (searchDirectories) {
                if (!searchDirectories.Contains(directory))
                    searchDirectories.Add(directory);
            }
        }

        /// <summary>
        /// The included module of the given name, loaded on first use.
        /// </summary>
        internal Processor GetInclude(Processor proc, string module) {
            Dictionary<string, Processor> includes = proc.GetIncludes();
            Processor include;
            if (!includes.TryGetValue(module, out include)) {
                include = Load(proc, module);
                includes[module] = include;
            }
            return include;
        }

        /// <summary>
        /// Calls an entry point or exported function of a loaded module.
        /// </summary>
        internal object InvokeInclude(Processor include, string funcName, object[] args) {
            return include.Invoke(funcName, args);
        }

        /// <summary>
        /// Calls a function of a native library or of a module; a leading "?." of the name is
        /// dropped.
        /// </summary>
        internal object InvokeLibrary(Processor proc, bool isDll, string libName, string name, object[] args) {
            if (name.StartsWith("?."))
                name = name.Substring(2);
            if (isDll) {
                Dictionary<string, Caching.DllEmitter> emitters = proc.GetEmitters();
                Caching.DllEmitter emitter;
                if (!emitters.TryGetValue(libName, out emitter)) {
                    emitter = new Caching.DllEmitter(libName);
                    emitters[libName] = emitter;
                }
                return emitter.Invoke(name, args);
            }
            return GetInclude(proc, libName).Invoke(name, args);
        }

        /// <summary>
        /// Calls an outside function, taking its arguments off the stack.
        /// </summary>
        internal object InvokeImport(Processor proc, string funcName, ValueStack stack) {
            Caching.ImportDescriptor descriptor = GetDescriptor(funcName);
            int count = descriptor.ParamCount;
            if (count < 0)
                count = Convert.ToInt32(stack.Pop());
            object[] args = new object[count];
            for (int i = count - 1; i >= 0; i--)
                args[i] = stack.Pop();

            if (descriptor.IsDll)
                return InvokeLibrary(proc, true, descriptor.LibraryName, descriptor.EntryPointName, args);
            if (descriptor.LibraryName == "system" || descriptor.LibraryName == "platform")
                return proc.Invoke(proc, funcName, args);
            return GetInclude(proc, descriptor.LibraryName).Invoke(funcName, args);
        }

        /// <summary>
        /// A constant exported by an included module.
        /// </summary>
        internal object GetIncludeConstant(Processor proc, string module, string fullName) {
            return GetInclude(proc, module).GetConstant(fullName);
        }

        private Caching.ImportDescriptor GetDescriptor(string funcName) {
            lock (descriptors) {
                Caching.ImportDescriptor descriptor;
                if (descriptors.TryGetValue(funcName, out descriptor))
                    return descriptor;
                string[] parts = funcName.Split('.');
                bool isDll = parts[0] == "dll";
                int first = isDll ? 3 : 2;
                if (parts.Length < first)
                    throw new PTLException(StackErrorCode.UnsupportedInstruction, "Invalid function name " + funcName);
                int count = 0;
                for (int i = first; i < parts.Length; i++) {
                    if (parts[i] == OpenParams) {
                        count = -1;
                        break;
                    }
                    if (!parts[i].StartsWith("ref"))
                        count++;
                }
                descriptor = isDll
                    ? new Caching.ImportDescriptor(parts[1], parts[2], true, count)
                    : new Caching.ImportDescriptor(parts[0], funcName, false, count);
                descriptors[funcName] = descriptor;
                return descriptor;
            }
        }

        /// <summary>
        /// Loads a module: first beside the calling module's file, then in the added directories,
        /// then in the program's Import\ and Packages\ folders; *.pcm (encrypted) before *.xml.
        /// </summary>
        internal Processor Load(Processor proc, string module) {
            List<string> folders = new List<string>();
            string own = proc.GetFileName();
            if (!string.IsNullOrEmpty(own))
                folders.Add(Path.GetDirectoryName(Path.GetFullPath(own)));
            lock (searchDirectories)
                folders.AddRange(searchDirectories);
            if (System.Reflection.Assembly.GetEntryAssembly() != null) {
                folders.Add(SharedHelper.GetLoadFolder(LoadFolderType.General));
                folders.Add(SharedHelper.GetLoadFolder(LoadFolderType.Module));
            }

            foreach (string folder in folders) {
                XmlDocument doc = null;
                string file = Path.Combine(folder, module + ".pcm");
                if (File.Exists(file)) {
                    if (SharedHelper.GetXmlFromFile(file, ref doc) != 0)
                        doc = null;
                } else {
                    file = Path.Combine(folder, module + ".xml");
                    if (File.Exists(file)) {
                        doc = new XmlDocument();
                        doc.XmlResolver = null;
                        doc.Load(file);
                    }
                }
                if (doc == null)
                    continue;
                Processor include = null;
                if (Processor.CreateFromXml(file, doc, ref include) != ProcessorCreationCodes.CreatedOK)
                    throw new PTLException(StackErrorCode.UnsupportedInstruction, "Invalid module " + file);
                include.Caller = proc;
                include.RuntimeMode = proc.RuntimeMode;
                include.OrderInderface = proc.OrderInderface;
                return include;
            }
            throw new PTLException(StackErrorCode.UnsupportedInstruction, "Module " + module + " not found");
        }
    }
}
