/*
 * Declares a void callback that takes a single bool named block.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;


using com.bravoro.zendetro.controls.panels;

namespace com.bravoro.zendetro.controls.panels
{
	public delegate void BlockControlHandle( bool block );
}
