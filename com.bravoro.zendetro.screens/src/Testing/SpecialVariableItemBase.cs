using PTLRuntime.Shared;

namespace com.bravoro.zendetro.interpvariables
{
	/// <summary>A variable of a stopped script as the watch panel shows it: its name and where its value lives.</summary>
	public class SpecialVariableItemBase
	{
		public readonly string Name;
		internal readonly IReferenceProxy Reference;

		internal SpecialVariableItemBase(string name, IReferenceProxy reference)
		{
			Name = name;
			Reference = reference;
		}
	}
}
