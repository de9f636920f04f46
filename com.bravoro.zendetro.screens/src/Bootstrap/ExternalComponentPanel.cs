/*
 * Embeds an external component's content panel in an application panel that starts docked at the
 * bottom, not floating and not detached. When GetAccountSymbolComponent returns non-null, the
 * constructor gives it a PlatformEngine, the sorted account strings and the locale, subscribes to
 * its Subscribe and UnSubscribe events, and adds a symbols submenu. The panel's persisted
 * properties are its own plus the component's. Restored properties reach the component before the
 * base panel. Symbol changes reach the component first, then the title is rebuilt, then the base
 * panel is told.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.controls.panels;

namespace Bootstrap
{
	partial class ExternalComponentPanel : ApplicationPanelNew
	{
		private ToolStripMenuItem symbolsToolStripMenuItem;
		private ToolStripMenuItem settingsToolStripMenuItem;
		private ToolStripMenuItem aboutToolStripMenuItem;
		private com.bravoro.zendetro.commons.external.IExternalComponent linkingComponent;

		internal ExternalComponentPanel(BaseApplication app, com.bravoro.zendetro.commons.external.IExternalComponent linkingComponent)
			: base(app)
		{
			this.linkingComponent = linkingComponent;

			if (linkingComponent.IconImage != null)
			{
				Icon = linkingComponent.IconImage;
			}

			this.dockState = Crownwood.DotNetMagic.Docking.State.DockBottom;
			_floatState = false;

			Detached = false;

			EnableAdvancedTitleBar();

			UserLinkingEnabled = (GetAccountSymbolComponent() != null);

			if (GetAccountSymbolComponent() != null)
			{
				GetAccountSymbolComponent().PlatformEngine = new com.bravoro.zendetro.commons.external.PlatformEngine(FApp);
				com.bravoro.zendetro.cache.Account[] accounts = FApp.MultiDataCache.getSortedAccounts();

				String[] accs = new String[accounts.Length];
				for (int i = 0; i < accs.Length; i++)
				{
					// A null account becomes an empty string, so the array keeps the same length
					// and indexes as the sorted accounts.
					accs[i] = accounts[i] == null ? "" : accounts[i].FullAccString;
				}

				GetAccountSymbolComponent().Accounts = accs;
			}

			Panel panel = this.linkingComponent.Content;
			panel.Dock = DockStyle.Fill;

			// The title strip height is added so the content keeps its own height below the title
			// bar, e.g. a 300-pixel panel and a 25-pixel strip give 325.
			this.Size = new System.Drawing.Size(panel.Size.Width, panel.Height + this.titleToolStrip.Height);

			this.Controls.Add(panel);
			// Fill-docked controls lay out according to z-order, so bringing the panel to the
			// front makes it take only the space left beside the title strip.
			panel.BringToFront();

			if (GetAccountSymbolComponent() != null)
			{
				GetAccountSymbolComponent().SetLocale(com.bravoro.zendetro.util.Resources.locale);

				this.VisName = GetAccountSymbolComponent().VisibleName;
			}
			else
			{
				this.VisName = this.linkingComponent.ComponentName;
			}

			if (GetAccountSymbolComponent() != null)
			{
				GetAccountSymbolComponent().Subscribe += new com.bravoro.zendetro.commons.external.SubscribeEventHandler(OnSubscribe);
				GetAccountSymbolComponent().UnSubscribe += new com.bravoro.zendetro.commons.external.SubscribeEventHandler(OnUnSubscribe);
			}

			((ICaller)linkingComponent).callBack(((ICaller)linkingComponent).Properties);

			if (GetAccountSymbolComponent() != null)
			{
				this.symbolsToolStripMenuItem = new ToolStripMenuItem(Resources.getResource("chart.head.instruments"));
				this.popupMenu1.Items.Add(this.symbolsToolStripMenuItem);
			}

			this.settingsToolStripMenuItem = new ToolStripMenuItem(Resources.getResource("Setup Component"));
			this.settingsToolStripMenuItem.Click += new System.EventHandler(this.setupComponentMenuClick);
			this.popupMenu1.Items.Add(this.settingsToolStripMenuItem);

			this.aboutToolStripMenuItem = new ToolStripMenuItem(Resources.getResource("About") + "...");
			this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutMenuClick);
			this.popupMenu1.Items.Add(this.aboutToolStripMenuItem);

			addMenusNew();
			addBottomMenu();

			this.ContextMenuStrip = popupMenu1;
		}

		public override void preparePopup()
		{
			if (GetAccountSymbolComponent() != null)
			{
				// The submenu is cleared on every popup and rebuilt from the cache, so entries
				// never pile up.
				this.symbolsToolStripMenuItem.DropDownItems.Clear();
				//make account list
				com.bravoro.zendetro.cache.Account[] accounts = FApp.MultiDataCache.getSortedAccounts();
				// With no accounts the method returns early, leaving the symbols submenu empty and
				// skipping base.preparePopup.
				if (accounts.Length == 0)
					return;
				// The instrument list comes from the first sorted account's data cache, and the
				// component's current Symbol is passed along with it.
				Utils.FillToolstripMenu(this.symbolsToolStripMenuItem, accounts[0].DataCache.GetInstrumentListByType(), new EventHandler(this.menuSymbolClick), GetAccountSymbolComponent().Symbol);
			}
			base.preparePopup();
		}

		public override string ToString()
		{
			return linkingComponent.ComponentName;
		}

		public override System.Xml.XmlNode xmlProperties
		{
			get
			{
				return base.xmlProperties;
			}
			set
			{
				// Starts from the current properties keyed by name; each XML child adds or
				// overwrites the entry with its name, so values absent from the XML keep their
				// current setting.
				System.Collections.Hashtable htProperites = com.bravoro.zendetro.util.DynProperty.getHashtable(this.Properties);
				for (int i = 0; i < value.ChildNodes.Count; i++)
				{
					com.bravoro.zendetro.util.DynProperty property = new com.bravoro.zendetro.util.DynProperty(value.ChildNodes[i]);
					htProperites[property.Name] = property;
				}
				this.setProperties(htProperites);
			}
		}

		public override System.Collections.ArrayList Properties
		{
			get
			{
				System.Collections.ArrayList properties = base.Properties;
				// The component's own properties are appended to the base list, so one list
				// persists both.
				properties.AddRange(((ICaller)this.linkingComponent).Properties);
				return properties;
			}
			set
			{
				base.Properties = value;
			}
		}

		public override void callBack(System.Collections.ArrayList properties)
		{
			((ICaller)this.linkingComponent).callBack(properties);
			base.callBack(properties);
		}

		public override void changeSymbol(string newName, bool notifyLinkingPanels)
		{
			if (GetAccountSymbolComponent() != null)
			{
				GetAccountSymbolComponent().OnChangeSymbol(newName);
				// After the component handles the change, the title becomes "VisibleName -
				// Symbol", e.g. "Chart - EURUSD".
				if (GetAccountSymbolComponent() != null) this.VisName = GetAccountSymbolComponent().VisibleName + " - " + GetAccountSymbolComponent().Symbol;
			}
			base.changeSymbol(newName, notifyLinkingPanels);
		}
	}
}
