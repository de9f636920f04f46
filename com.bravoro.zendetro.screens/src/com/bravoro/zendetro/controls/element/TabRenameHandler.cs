/*
 * Declares a tab callback; the full name avoids clashing with System.Windows.Forms.TabPage, which
 * is also imported.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;


using com.bravoro.zendetro.controls.panels;



using Crownwood.DotNetMagic.Controls;


namespace com.bravoro.zendetro.controls.element
{
	public delegate void TabRenameHandler( Crownwood.DotNetMagic.Controls.TabPage tb );
}
