/*
 * Declares setters for a closing position id, an account string and a double delayed price on an
 * order panel.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel.Design;

using com.bravoro.zendetro;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.gui.panel;

namespace com.bravoro.zendetro.controls.panels
{
	public interface IOrderCompositPanel
	{
		void SetClosePosId(string closePosId);
		void SetAccount(string account);
		void SetDelayedPrice(double price);
	}
}
