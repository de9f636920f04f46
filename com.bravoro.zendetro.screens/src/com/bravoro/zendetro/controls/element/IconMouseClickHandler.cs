/*
 * Declares a callback that receives the integer index of a clicked icon.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;


using com.bravoro.zendetro.controls.panels;

namespace com.bravoro.zendetro.controls.element
{
	public delegate void IconMouseClickHandler( int iconIndex );

}
