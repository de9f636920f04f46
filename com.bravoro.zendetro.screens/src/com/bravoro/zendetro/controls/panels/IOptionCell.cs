/*
 * Extends IExternalCell, so option cells keep its symbol, amount and submit members, and adds a
 * mode flag and float bid, ask and previous-close prices.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Design;

using com.bravoro.zendetro;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.gui.panel;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.gui.screen;

namespace com.bravoro.zendetro.controls.panels
{
	public interface IOptionCell : IExternalCell
	{
		bool OptionMode { get; set; }
		void SetOptionPrice( float bid, float ask, float prevClose );
		void SetOptionInfo();
	}

}
