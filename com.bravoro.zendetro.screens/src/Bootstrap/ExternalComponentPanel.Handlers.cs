using System;
using System.Collections;
using System.Windows.Forms;
using com.bravoro.zendetro;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.controls.table.setupscreen;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.commons.external;
using com.bravoro.zendetro.controls.panels;

namespace Bootstrap
{
	/// <summary>
	/// The menu handlers and symbol/quote links of ExternalComponentPanel.
	/// </summary>
	partial class ExternalComponentPanel
	{
		/// <summary>The component as an account/symbol component, or null when it is not one.</summary>
		private IAccountSymbolComponent GetAccountSymbolComponent()
		{
			return linkingComponent as IAccountSymbolComponent;
		}

		private void OnSubscribe(IQuoteListener listener, string symbol, int flag)
		{
			FApp.MultiDataCache.addListener(symbol, listener, flag);
		}

		private void OnUnSubscribe(IQuoteListener listener, string symbol, int flag)
		{
			FApp.MultiDataCache.removeListener(symbol, listener, flag);
		}

		/// <summary>A symbol picked in the symbols menu becomes the panel's symbol.</summary>
		private void menuSymbolClick(object sender, EventArgs e)
		{
			ToolStripItem item = sender as ToolStripItem;
			if (item != null)
				changeSymbol(item.Text, true);
		}

		/// <summary>Opens the component's settings; the edited values come back through callBack.</summary>
		private void setupComponentMenuClick(object sender, EventArgs e)
		{
			PropertySetupScreen.DynPropScr(((ICaller)linkingComponent).Properties, (ICaller)linkingComponent, VisName, false, false);
		}

		private void aboutMenuClick(object sender, EventArgs e)
		{
			MessageBox.Show(this, linkingComponent.ComponentName, Resources.getResource("About"));
		}

		/// <summary>Applies stored properties (by name) to the panel and the component.</summary>
		private void setProperties(Hashtable properties)
		{
			callBack(new ArrayList(properties.Values));
		}
	}
}
