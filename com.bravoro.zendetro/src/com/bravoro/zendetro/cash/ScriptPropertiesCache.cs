/*
 * Keeps, per script name, a snapshot of property values so they can be reapplied later.
 * SaveProperties replaces the stored values for a name with those of the DynProperty items outside
 * the "hidden" and "General" groups. LoadProperties copies stored values back by property name
 * onto the caller's properties, then hands the list to the caller's callBack. One lazily created
 * instance holds the shared map.
 */
using System.Collections.Generic;
using com.bravoro.zendetro.util;
using System.Collections;

namespace com.bravoro.zendetro.cash
{
    public class ScriptPropertiesCache
    {
        private static ScriptPropertiesCache instance;
        private Dictionary<string, Dictionary<string, object>> scriptMap;
        private ScriptPropertiesCache()
        {
            scriptMap = new Dictionary<string, Dictionary<string, object>>();
        }
        public static ScriptPropertiesCache GetInstance()
        {
            if (instance == null)
            {
                instance = new ScriptPropertiesCache();
            }
            return instance;
        }
        public void SaveProperties(string name, ArrayList props)
        {
            if (!scriptMap.ContainsKey(name))
            {
                scriptMap.Add(name, new Dictionary<string, object>());
            }
            // Clearing drops values saved earlier for this name, so a property missing from the
            // new list is not restored later.
            scriptMap[name].Clear();
            for (int i = 0; i < props.Count; i++)
            {
                DynProperty prop = props[i] as DynProperty;
                // Entries that are not DynProperty are skipped, and so are the excluded groups; a
                // repeated property name keeps the last value.
                if (prop != null && prop.Group != "hidden" && prop.Group != "General")
                {
                    scriptMap[name][prop.Name] = prop.Value;
                }
            }
        }
        public void LoadProperties(string name, ICaller caller)
        {
            // An unknown name does nothing, and callBack is not invoked.
            if (scriptMap.ContainsKey(name))
            {
                Dictionary<string, object> updateProps = scriptMap[name];
                ArrayList props = caller.Properties;
                for (int i = 0; i < props.Count; i++)
                {
                    DynProperty prop = props[i] as DynProperty;
                    // Properties with no saved value keep their current value.
                    if (prop != null && updateProps.ContainsKey(prop.Name))
                    {
                        prop.Value = updateProps[prop.Name];
                    }
                }
                caller.callBack(props);
            }
        }
        public void Clear()
        {
            scriptMap.Clear();
        }
    }
}
