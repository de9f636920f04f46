/*
 * Declares a parameterless void callback, so subscribers get no tab data through it.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using com.bravoro.zendetro.controls.panels;

namespace com.bravoro.zendetro.controls.element
{
	public delegate void NewTabHandler();

}
