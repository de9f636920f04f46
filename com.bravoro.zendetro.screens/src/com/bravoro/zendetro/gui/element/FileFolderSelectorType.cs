/*
 * Chooses whether a selector picks a file (0) or a folder (1).
 */
namespace com.bravoro.zendetro.gui.element
{
	public enum FileFolderSelectorType
	{
		File,
		Folder,
	}
}
