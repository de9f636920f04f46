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
  }
}
