/*
 * Three info display modes, numbered Exclamation = 0, Information = 1 and Process = 2.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Diagnostics;

using com.bravoro.zendetro.controls.panels;

namespace com.bravoro.zendetro.gui.element
{
	public enum ReportPanelInfoControlMode {Exclamation, Information, Process};
}
