using System.ComponentModel.Design;
using System.Windows.Forms;

using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.gui.panel;
using com.bravoro.zendetro.gui;
using com.bravoro.zendetro.controls.panels;

namespace com.bravoro.zendetro.controls.panels
{
}
