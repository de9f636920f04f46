using System;
using System.Collections;
using System.Collections.Generic;
using App.ArrayAccess;

namespace PTLRuntime.Shared
{
    /// <summary>
    /// The global data area of a processor: variable address -> value. Addresses it does not
    /// hold that start with "system." or "platform." are read and written through the owning
    /// processor (the system library or the platform).
    /// </summary>
    internal class DataStore
    {
        private Hashtable data;
        private int capacity;
        private Processor owner;
        // Modules called by UserfunctionWithName under an id, one instance per module and id.
        private Dictionary<string, Processor> userModules = new Dictionary<string, Processor>();

        internal DataStore(Hashtable data, int capacity)
        {
            this.data = data;
            this.capacity = capacity;
        }

        /// <summary>
        /// The variables.
        /// </summary>
        internal Hashtable GetVariables()
        {
            return data;
        }

        /// <summary>
        /// Binds the store to its processor.
        /// </summary>
        internal void SetOwner(Processor processor)
        {
            owner = processor;
        }

        /// <summary>
        /// The value of a variable.
        /// </summary>
        internal object GetValue(object key)
        {
            if (data.ContainsKey(key))
                return data[key];
            if (owner != null && IsOutside(key))
                return owner.GetProperty(owner, (string)key);
            return null;
        }

        /// <summary>
        /// Sets the value of a variable.
        /// </summary>
        internal void SetValue(object key, object value)
        {
            if (!data.ContainsKey(key) && owner != null && IsOutside(key))
                owner.SetProperty(owner, (string)key, value);
            else
                data[key] = value;
        }

        private static bool IsOutside(object key)
        {
            string name = key as string;
            return name != null && (name.StartsWith("system.") || name.StartsWith("platform."));
        }

        /// <summary>
        /// Calls a function of a module from the script: without an id the module is the
        /// caller's include of that name; each non-empty id gets its own instance of the module
        /// (at most capacity of them).
        /// </summary>
        internal object InvokeUserFunction(Processor top, string id, string module, string funcName, object[] args)
        {
            ImportRegistry registry = Processor.GetImportRegistry();
            Processor include;
            if (string.IsNullOrEmpty(id))
                include = registry.GetInclude(top, module);
            else
            {
                string key = module + "|" + id;
                lock (userModules)
                {
                    if (!userModules.TryGetValue(key, out include))
                    {
                        if (userModules.Count >= capacity)
                            throw new InvalidOperationException("Too many user function instances");
                        include = registry.Load(top, module);
                        userModules[key] = include;
                    }
                }
            }
            return include.Invoke(funcName, args);
        }
    }
}
