/*
 * Defines only a void callback type that receives a single bool state.
 */
using System.Windows.Forms;

using com.bravoro.zendetro.controls.panels;

namespace com.bravoro.zendetro.controls.builder.panels
{
	public delegate void ChangeCollapseHandler(bool state);
}
