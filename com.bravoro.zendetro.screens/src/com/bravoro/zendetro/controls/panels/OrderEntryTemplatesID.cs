/*
 * Ids run from 10 to 20 out of declaration order, None is -1, and the default value 0 matches no
 * member.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;


using com.bravoro.zendetro.controls.panels;

namespace com.bravoro.zendetro.controls.panels
{
	public enum OrderEntryTemplatesID 
	{
		None = -1,
		Default = 10,
		Standard = 11,
		Extended = 13,
		TTO = 16,
		PriceVSSpeed = 14,
		Plus = 15,
		Compact = 12,
		Options = 20,
		OptionsPlus = 17,
		OldStyle = 18,
		Level2 = 19,
	}
}
