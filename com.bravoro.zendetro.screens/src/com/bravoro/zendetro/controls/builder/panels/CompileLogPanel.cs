/*
 * Defines only a void callback type that passes one string of text to its subscribers.
 */
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Management;

using com.bravoro.zendetro.gui;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.gui.panel;
using com.bravoro.zendetro.cache;

namespace com.bravoro.zendetro.controls.builder.panels
{
	public delegate void ChangeTextHandler(string text);

}
