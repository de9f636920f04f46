/*
 * Four folder kinds: General at zero, then Module, DLL and Pcl numbered one to three.
 */
namespace PTLRuntime
{
	public enum LoadFolderType
	{
		General = 0,
		Module,
		DLL,
		Pcl
	}
}
