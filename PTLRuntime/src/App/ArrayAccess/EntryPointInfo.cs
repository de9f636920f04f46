using PTLRuntime.Shared;
using PTLRuntime.Shared.Interfaces;

namespace App.ArrayAccess
{
	/// <summary>
	/// Entry point descriptor.
	/// </summary>
	internal class EntryPointInfo : EntryPointDescriptor
	{
    #region Constructors

    /// <summary>
    /// Passes everything through to EntryPointDescriptor unchanged.
    /// </summary>
    internal EntryPointInfo(string funcName, string segment, int offset, PTLDataTypes retValDataType)
      : base(funcName, segment, offset, retValDataType)
		{ }

    /// <summary>
    /// Leaves all base fields at the values EntryPointDescriptor's parameterless constructor gives.
    /// </summary>
    internal EntryPointInfo()
    {    }

    #endregion

    /// <summary>
    /// Reads an exported function: the same attributes as an entry point (funcName, segment,
    /// offset, retValue).
    /// </summary>
    internal static EntryPointInfo ReadExport(System.Xml.XmlNode xmlNode)
    {
      return new EntryPointInfo(xmlNode.Attributes["funcName"].Value, xmlNode.Attributes["segment"].Value,
        System.Int32.Parse(xmlNode.Attributes["offset"].Value),
        (PTLDataTypes)System.Enum.Parse(typeof(PTLDataTypes), xmlNode.Attributes["retValue"].Value, true));
    }

    /// <summary>
    /// Qualifies the function name with the module name ("module.func..."), the form other
    /// modules call it by.
    /// </summary>
    internal void QualifyName(string projectName)
    {
      if (!string.IsNullOrEmpty(projectName) && !FunctName.StartsWith(projectName + "."))
        FunctName = projectName + "." + FunctName;
    }
  }
}
