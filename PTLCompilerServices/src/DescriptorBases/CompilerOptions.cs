/*
 * Holds one module compilation's options, with defaults set by the constructor.
 */
using System;
using Constants;

namespace DescriptorBases
{
	/// <summary>
	/// Options of a module compilation.
	/// </summary>
	internal class CompilerOptions
	{
		internal bool EmitDebugInfo;
		internal bool OptimizeCode;
		internal bool ShowWarnings;
		internal string DefaultText;
		internal string Comments;
		internal string Version;
		internal string CreationDate;
		internal string MinimumValue;
		internal OrderType Mode;

		internal CompilerOptions()
		{
			EmitDebugInfo = false;
			OptimizeCode = true;
			ShowWarnings = true;
			// Two quote characters, a quoted empty literal, not an empty string.
			DefaultText = "\"\"";
			Version = "1.0";
			Comments = "";
			// The word "today", not a date value.
			CreationDate = "today";
			MinimumValue = "0.0";
			Mode = OrderType.Market;
		}
	}
}
