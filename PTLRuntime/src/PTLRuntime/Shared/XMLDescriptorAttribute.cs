/*
 * Methods carry one or more XML function or variable descriptions through this attribute.
 * CreateDescriptors scans a binder object's methods by reflection and turns each description into
 * a key string built from a module name, the function name and the parameter shapes. It maps the
 * key's hash to a delegate bound to the method. It also collects the descriptions into two XML
 * documents: one for functions and one for getter variables, with setters left out of both.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using PTLRuntime.PTLSystem;

namespace PTLRuntime.Shared
{
  /// <summary>
  /// Attribute for the XML description of library functions.
  /// </summary>
  [AttributeUsage(AttributeTargets.Method, AllowMultiple = true, Inherited=true)]
  public class XMLDescriptorAttribute : Attribute
  {
    private string _xmlDescriptor;                                              // The XML description.

    /// <summary>
    /// Maps a description's text to its computed key, shared by all binders; the module name is not
    /// part of the lookup.
    /// </summary>
    private static Dictionary<string, string> _descriptorCache = new Dictionary<string, string>();

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="xmlNode">The XML description.</param>
    public XMLDescriptorAttribute(string xmlNode)
    {
      _xmlDescriptor = xmlNode;
    }

    /// <summary>
    /// Get function entrypoint key.
    /// </summary>
    /// <param name="moduleName">Module name to use.</param>
    /// <returns>Entry point key.</returns>
    public string GetFunctionKey(string moduleName)
    {
      XmlDocument doc = new XmlDocument();
      // Wraps the fragment in a root element so it parses as a document; the literal module
      // attribute here is never read back.
      doc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\" ?>" +
        "<platform module=\"" + "module" + "\" version=\"1.0\" object=\"functions\">" + _xmlDescriptor + "</platform>");

      // Child 0 is the XML declaration and child 1 the root, so this is the described element
      // itself.
      XmlNode funcNode = doc.ChildNodes[1].ChildNodes[0];
      string funcName = funcNode.Attributes["name"].Value;

      if (funcNode.Name == "variable")
      {
        bool isset = funcNode.Attributes["set"] != null ? System.Boolean.Parse(funcNode.Attributes["set"].Value) : false;
        int size = funcNode.Attributes["size"] != null ? System.Int32.Parse(funcNode.Attributes["size"].Value) : 0;
        // Example: name="speed" set="true" size="2" type="Double" in module platform gives
        // "set_platform.speed.Int.Int.Double"; with no set and no size it gives
        // "get_platform.speed".
        string variable = (isset ? "set_" : "get_") + moduleName + "." + funcName;
        if (funcNode.Attributes["size"] != null)
        {
          for (int ix = size; ix > 0; ix--)
          {
            variable += ".Int";
          }
        }
        // The element type is appended only for array setters, so getters of arrays differ from
        // each other only by dimension count.
        if (isset && size > 0)
        {
          variable += ("." + funcNode.Attributes["type"].Value); // type de l'array
        }
        return variable;
      }
      else
      {
        // Example: name="f" with a ParamByRef parameter of type Int and a size="1" parameter of
        // type String gives "platform.f.ref.Int.ref1.String".
        string functionKey = moduleName + "." + funcName;
        for (int jx = 0; jx < funcNode.ChildNodes.Count; jx++)
        {
          // Each child node counts as a parameter and needs a type attribute.
          XmlNode param = funcNode.ChildNodes[jx];
          if (param.Attributes["mode"] != null && param.Attributes["mode"].Value == "ParamByRef")
          {
            functionKey += ".ref";
          }
          if (param.Attributes["size"] != null)
          {
            int size = System.Int32.Parse(param.Attributes["size"].Value);
            if (size > 0)
            {
              functionKey += (".ref" + size);
            }
          }
          functionKey += ("." + param.Attributes["type"].Value);
        }

        // openParams="true" appends ".OPEN_PARAMS" after all parameters.
        XmlAttribute openParamAttribute = funcNode.Attributes["openParams"];
        if (openParamAttribute != null && Boolean.Parse(openParamAttribute.Value))
          functionKey += ".OPEN_PARAMS";

        return functionKey;
      }
    }

    /// <summary>
    /// Create the entry point descriptors.
    /// </summary>
    /// <param name="binder">The binder object.</param>
    /// <param name="functions">Instance of an empty entry point library xml doc.</param>
    /// <param name="dataarea">Instance of an empty data area xml doc.</param>
    /// <returns>Entry point method dictionary.</returns>
    public static Dictionary<int, InvokeDelegate> CreateDescriptors(object binder, out XmlDocument functions, out XmlDocument dataarea)
    {
      #region Create methods dictionary
      Dictionary<int, InvokeDelegate> dictEntryPoints = new Dictionary<int, InvokeDelegate>();
      string xmlDescr = "";
      string areaDescr = "";

      // Only a PTLSystem binder gets "system"; every other binder type gets "platform".
      string moduleName = binder.GetType() == typeof(PTLSystem.PTLSystem) ? "system" : "platform";

      Type binderType = binder.GetType();
      if (binderType != null)
      {
        System.Reflection.MethodInfo[] methods = binderType.GetMethods(System.Reflection.BindingFlags.Public |
          System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);

        foreach (System.Reflection.MethodInfo method in methods)
        {
          object[] attributes = method.GetCustomAttributes(typeof(XMLDescriptorAttribute), false);
          if (attributes.Length > 0)
          {
            // A single delegate per method serves all its attributes; static methods bind without
            // a target, and a signature not matching InvokeDelegate makes CreateDelegate throw.
            InvokeDelegate invoker = (InvokeDelegate)(method.IsStatic ?
              Delegate.CreateDelegate(typeof(InvokeDelegate), method) : Delegate.CreateDelegate(typeof(InvokeDelegate), binder, method));

            for (int ix = 0; ix < attributes.Length; ix++)
            {
              XMLDescriptorAttribute attribute = attributes[ix] as XMLDescriptorAttribute;
              if (attribute != null)
              {
                string functionKey;
                // Binders can be built on several threads at once (tests run in parallel).
                lock (_descriptorCache)
                {
                  if (!_descriptorCache.ContainsKey(attribute._xmlDescriptor))
                    _descriptorCache[attribute._xmlDescriptor] = attribute.GetFunctionKey(moduleName);

                  functionKey = _descriptorCache[attribute._xmlDescriptor];
                }
                // Entries are keyed by the string's hash code, so a later key with the same hash
                // replaces the earlier delegate.
                dictEntryPoints[functionKey.GetHashCode()] = invoker;

                // add to documentation xml
                if (functionKey.StartsWith("get_"))
                  areaDescr += attribute._xmlDescriptor + "\n";
                else if (!functionKey.StartsWith("set_"))
                  xmlDescr += attribute._xmlDescriptor + "\n";
              }
            }
          }
        }
      }
      #endregion

      #region Create documentation xml for compiler

      // A malformed description fragment makes LoadXml throw here, after all delegates have been
      // built.
      functions = new XmlDocument();
      functions.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\" ?>" +
        "<platform module=\"" + moduleName + "\" version=\"1.0\" object=\"functions\">" + xmlDescr + "</platform>");

      dataarea = new XmlDocument();
      dataarea.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\" ?>" +
        "<platform module=\"" + moduleName + "\" version=\"1.0\" object=\"dataarea\">" + areaDescr + "</platform>");

      #endregion

      return dictEntryPoints;
    }
  }
}
