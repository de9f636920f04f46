using System.Windows.Forms;

namespace com.bravoro.zendetro.gui
{
	/// <summary>A native window the main window keeps a reference to (nothing is assigned to it).</summary>
	internal class MyNativeWindow : NativeWindow
	{
	}
}
