/*
 * Declares a callback that hands over a whole List of News items in one call.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections.Generic;

using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.cache;

namespace com.bravoro.zendetro.controls.element
{
	public delegate void ReceiveNewsHandler( List<News> news );
}
