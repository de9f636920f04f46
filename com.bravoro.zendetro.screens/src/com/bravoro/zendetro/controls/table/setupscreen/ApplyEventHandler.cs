/*
 * Declares a callback in the standard (sender, args) shape whose arguments are ApplyEventArgs
 * rather than plain EventArgs.
 */
using Crownwood.DotNetMagic.Docking;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Security.Permissions;
using System.Xml.Serialization;
using System.Drawing.Design;

using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Common;

using com.bravoro.zendetro.controls.panels;

namespace com.bravoro.zendetro.controls.table.setupscreen
{
			public delegate void ApplyEventHandler( object sender, ApplyEventArgs e );
}
