/*
 * Declares a void callback that hands subscribers one Account object.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;


using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.cache;

namespace com.bravoro.zendetro.controls.panels
{
	public delegate void AccountChangedHandler( Account acc );
}
