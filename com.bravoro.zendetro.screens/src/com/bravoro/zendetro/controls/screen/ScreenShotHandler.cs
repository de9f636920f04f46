/*
 * Declares a callback that hands subscribers one System.Drawing Image.
 */
using System.Drawing;

namespace com.bravoro.zendetro.controls.screen
{
	public delegate void ScreenShotHandler( Image im );
}
