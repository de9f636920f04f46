/*
 * Declares an internal hook that is given an editor and one typed character.
 */
using System.Windows.Forms;


using com.bravoro.zendetro.controls.panels;

namespace com.bravoro.zendetro.controls.builder.panels
{
	internal interface IKeyFilter
	{
		bool ProcessKeyPress(PTLEditorControl textBox, char c);
	}
}
