/*
 * Shows cached instruments as a tree in which each instrument sits under its instrument type node,
 * nested by supertype. It also manages user-built multi-instruments ("Custom Indexes") whose
 * symbols, weights and operation are edited in a grid. Populate clears the tree and builds the
 * custom-index node first. It then passes every cached instrument to addInstrument, which applies
 * the search, market, kind and type rules and calls getInstrTypeNode to find or build the
 * type-node chain, cached by id in ht_type. State shared across these calls includes the type
 * filter and prevType, the added-node counter, the NeedToSelect request and the group being shown
 * in currentGroup. Cache event handlers hooked in the constructor are unhooked in Destroy.
 */
using System;
using System.ComponentModel;
using Crownwood.DotNetMagic.Controls;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.controls.panels;
using System.Windows.Forms;
using System.Drawing;
using com.bravoro.zendetro.cash;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace com.bravoro.zendetro.gui.element
{
	/// <summary>
	/// Lookup panel built on BaseItemLookup, whose inherited tree, toolbar, context menu, search
	/// filter and group-editing widgets are used throughout this class.
	/// </summary>
	public class InstrumentsLookup : BaseItemLookup
	{
		/// <summary>
		/// Supplies the market, kind flags and type id that addInstrument checks; its
		/// CriteriaChanged event only marks the panel for repopulation.
		/// </summary>
		private AdvancedSearchInstrumentLookup _advancedSearch;
		/// <summary>
		/// Labels for groupTypeCombo; the selected index is cast straight to
		/// MultiCashItemOperation, so index 0 maps to enum value 0 and so on.
		/// </summary>
		private object[] toolBarItems = new object[] {"Sum", "Average", "Multiply"};
		/// <summary>
		/// Maps instrument type id to its tree Node so each type gets one node per pass; cleared at
		/// the start of every Populate and PopulateFavorites.
		/// </summary>
		private Hashtable ht_type = new Hashtable();
		private ImageLists imageList = new ImageLists();
		private ToolStripButton openTreeTabArea;
		private ToolStripMenuItem openTreeTabAreaMenuItem;

		/// <summary>
		/// Type ids allowed by the current type selection: the selected type plus all of its
		/// descendants. Only the keys matter; every value stored is true.
		/// </summary>
		private Dictionary<int, bool> typeFilter = new Dictionary<int, bool>();
		/// <summary>
		/// One (type, supertype) pair per cached instrument, so the same pair can appear many
		/// times; walked to find descendant types.
		/// </summary>
		private List<GroupHierarchy> typeHierarchy = new List<GroupHierarchy>();
		/// <summary>
		/// Type id the filter was last built for; the filter is rebuilt only when the
		/// advanced-search type differs from it.
		/// </summary>
		private int prevType = -1;
		/// <summary>
		/// Counts instrument nodes actually added in the current pass, reported to UpdateStatus
		/// next to the total instrument count.
		/// </summary>
		private int currentRefIndex;



		public InstrumentsLookup()
		{
			//creating advanced search control
			_advancedSearch = new AdvancedSearchInstrumentLookup();
			// Criteria changes only set needPopulate, so the rebuild happens later rather than on
			// every keystroke or click.
			_advancedSearch.CriteriaChanged += new EventHandler(advOptionsChanged);
			InitializeAdvancedSearchControl(_advancedSearch);


			//add open chart button to the tree toolbar

			openTreeTabArea = new ToolStripButton(Resources.getResource("panel.chart"));
			// The toolbar button and the context-menu item both route to openSymbolsChart.
			openTreeTabArea.Click += new EventHandler(openSymbolsChart);
			openTreeTabArea.DisplayStyle = ToolStripItemDisplayStyle.Image;
			
			//open instrument icon
			openTreeTabArea.Image = (Bitmap)Resources.getIcon("resources.panels.icons.charts.ico").ToBitmap();
			// Stays disabled until UpdateToolbar finds a SelectedItem; UpdateMenu copies this
			// state to the menu item.
			openTreeTabArea.Enabled = false;
			toolStrip.Items.Add(openTreeTabArea);

			//adding open chart item to context menu

			openTreeTabAreaMenuItem = new ToolStripMenuItem(Resources.getResource("panel.chart"));
			openTreeTabAreaMenuItem.Click += new EventHandler(openSymbolsChart);

			//insert text
			this.openTreeTabAreaMenuItem.Text = Resources.getResource("panel.chart");

			//insert open instrument icon
			this.openTreeTabAreaMenuItem.Image = (Bitmap)Resources.getIcon("resources.panels.icons.charts.ico").ToBitmap();
			this.openTreeTabAreaMenuItem.Enabled = false;
			// Inserted at index 0 so the chart entry heads the context menu.
			contextMenu.Items.Insert(0, openTreeTabAreaMenuItem);


			// The inherited combo items are replaced by this class's operation labels.
			groupTypeCombo.Items.Clear();
			groupTypeCombo.Items.AddRange(toolBarItems);

			advPropertiesPanel.Visible = true;
			AllowGrouping = true;

			// Any add, remove or rename of a multi-instrument triggers a full Populate. The same
			// handlers are detached in Destroy by building equal delegates (same target and
			// method).
			BaseApplication.App.MultiDataCache.AddMultiInstrument += new StringHandler(multiInstrument_Added);
			BaseApplication.App.MultiDataCache.RemoveMultiInstrument += new StringHandler(_advancedSearch_CriteriaChanged);
			BaseApplication.App.MultiDataCache.RenameMultiInstrumentEvent += new StringStringHandler(_advancedSearch_CriteriaChanged);
		}

		/// <summary>
		/// Rename overload; both names are ignored because the whole tree is rebuilt.
		/// </summary>
		void _advancedSearch_CriteriaChanged(String oldName, String newName)
		{
			Populate();
		}

		void _advancedSearch_CriteriaChanged(String name)
		{
			Populate();
		}

		void multiInstrument_Added(String name)
		{
			Populate();
		}

		/// <summary>
		/// Detaches the cache events and the per-instrument Update handlers added by addInstrument,
		/// so the cache no longer holds references that call back into this panel.
		/// </summary>
		public override void Destroy()
		{
			base.Destroy();
			BaseApplication.App.MultiDataCache.AddMultiInstrument -= new StringHandler(multiInstrument_Added);
			BaseApplication.App.MultiDataCache.RemoveMultiInstrument -= new StringHandler(_advancedSearch_CriteriaChanged);
			BaseApplication.App.MultiDataCache.RenameMultiInstrumentEvent -= new StringStringHandler(_advancedSearch_CriteriaChanged);
			// Walks the same instrument list that Populate uses, which is where the Update
			// handlers were attached.
			System.Collections.ArrayList ins = BaseApplication.App.MultiDataCache.GetInstrumentListByType();
			for (int i = 0; i < ins.Count; i++)
			{
				IInstrument instrument = ins[i] as IInstrument;
				if (instrument != null)
				{
					instrument.Update -= new EventHandler(instrument_update);
				}
			}
		}

		void updateTypeList()
		{
			// fill cached instrument type hierarchy
			typeHierarchy.Clear();
			// Builds the hierarchy from the sorted instrument list, one entry per instrument.
			IInstrument[] instruments = BaseApplication.App.MultiDataCache.getSortedInstruments();
			for (int i = 0; i < instruments.Length; i++)
			{
				IInstrument instrument = instruments[i];
				typeHierarchy.Add(new GroupHierarchy(instrument.getInstrumentTypeId(), instrument.getInstrumentSurepTypeId()));
			}


			List<InstrumentType> types = BaseApplication.App.MultiDataCache.InstrumentTypeList;

			InstrumentTypeItem[] items = new InstrumentTypeItem[types.Count];
			for (int i = 0; i < types.Count; i++)
			{
				// Type items for the advanced-search type selector, built from the cache's type
				// list.
				items[i] = new InstrumentTypeItem(types[i].Name, types[i].Id, types[i].Ierarhy);
			}

			if (_advancedSearch != null)
			{
				_advancedSearch.PopulateGroups(items);
			}

			types.Clear();
			types = null;
		}



		/// <summary>
		/// Rebuilds typeFilter for a selected type. -1 means no type restriction and leaves the set
		/// empty. For example, typeId 5 with hierarchy pairs (7,5) and (9,7) yields {5, 7, 9}.
		/// </summary>
		private void updateFilter(int typeId)
		{
			
			typeFilter.Clear();

			if (typeId != -1)
			{
				typeFilter.Add(typeId, true);
				updateInstrumentTypeFilterHierarchically(typeId);
			}
			
		}

		private void updateInstrumentTypeFilterHierarchically(int typeId)
		{
			// add its subtypes

			for (int i = 0; i < typeHierarchy.Count; i++)
			{

				// The ContainsKey check stops a type from being visited twice, which also stops
				// the recursion from looping if the hierarchy ever refers back to itself.
				if (typeHierarchy[i].SuperTypeId == typeId && !typeFilter.ContainsKey(typeHierarchy[i].TypeId))
				{
					typeFilter[typeHierarchy[i].TypeId] = true;
					updateInstrumentTypeFilterHierarchically(typeHierarchy[i].TypeId);
				}
			}

		}
		
		public override void Populate()
		{
			// The type list and hierarchy are loaded only on the first population.
			if (firstPopulate)
			{
				firstPopulate = false;
				updateTypeList();
			}

			int totalCount = 0;

			treeView.Nodes.Clear();
			ht_type.Clear();

			currentRefIndex = 0;
			// Reset before any node is created, so createNodeFromMultiInstrument or addInstrument
			// can set it when a node matches NeedToSelect.
			NeedToSelectNodes = null;

			Node nodeMultiInstrs = null;

			// The custom-index node is only built when multi-instrument names exist, and it is
			// only added when at least one name matches SearchFilter.
			if(BaseApplication.App.MultiDataCache.MultiInstrumentNames.Count > 0)
			{
				nodeMultiInstrs = new Crownwood.DotNetMagic.Controls.Node("Custom Indexes");
				nodeMultiInstrs.Tag = new LookupItem(true);

				for(int idx = 0; idx < BaseApplication.App.MultiDataCache.MultiInstruments.Count; ++idx)
				{
					MultiInstrument multiInstr = BaseApplication.App.MultiDataCache.MultiInstruments[idx];

					if(IsMatch(multiInstr.Name, SearchFilter))
					{
						nodeMultiInstrs.Nodes.Add(createNodeFromMultiInstrument(multiInstr));
						nodeMultiInstrs.Collapse();
					}
				}

				if(nodeMultiInstrs.Nodes.Count > 0)
					treeView.Nodes.Add(nodeMultiInstrs);
			}

			int c;
			
			System.Collections.ArrayList ins = BaseApplication.App.MultiDataCache.GetInstrumentListByType();
			for (int i = 0; i < ins.Count; i++)
			{
				IInstrument instrument = ins[i] as IInstrument;
				if (instrument != null)
				{
					totalCount++;
					// totalCount includes instruments that addInstrument then filters out, while
					// currentRefIndex counts only the nodes added.
					addInstrument(instrument, treeView, ht_type);
				}
			}

			// Everything is expanded first, then collapseNotActive closes instrument nodes that
			// have route children, so type groups stay open and route lists stay closed.
			treeView.ExpandAll();


			for (c = 0; c < treeView.Nodes.Count; c++)
			{
				collapseNotActive(treeView.Nodes[c]);
			}

			UpdateStatus(totalCount, currentRefIndex);

			if(NeedToSelectNodes != null)
			{
				treeView.SelectNode(NeedToSelectNodes);
				// The request is cleared only after a node matched, so an unmatched name keeps
				// being looked for on later passes.
				NeedToSelect = null;
			}

			
		}

		public string NeedToSelect;
		public Crownwood.DotNetMagic.Controls.Node NeedToSelectNodes;

		/// <summary>
		/// Non-group nodes with children are instruments with route children and are collapsed; any
		/// other node is recursed into, so the recursion stops at each collapsed instrument.
		/// </summary>
		private void collapseNotActive(Node node)
		{
			if (node.Tag is LookupItem && node.Nodes.Count > 0 && !((LookupItem) node.Tag).IsGroup)
			{
				node.Collapse();
			}
			else
			{
				for (int i = 0; i < node.Nodes.Count; i++)
				{
					collapseNotActive(node.Nodes[i]);
				}
			}
		}

		/// <summary>
		/// A double-click opens the chart, like the toolbar button.
		/// </summary>
		protected override void DoubleClickAction()
		{
			openSymbolsChart(null, null);
		}

		/// <summary>
		/// Favorites are semicolon separated; for example " A; ;B" yields A and B. Blank entries
		/// and names the cache cannot resolve are skipped, and addInstrument still applies every
		/// filter.
		/// </summary>
		public override void PopulateFavorites()
		{
			treeView.Nodes.Clear();
			ht_type.Clear();

			string[] s = Favorites.Split(';');

			for (int i = 0; i < s.Length; i++)
			{
				string sym = s[i].Trim();
				if (sym.Length > 0)
				{
					IInstrument instr = BaseApplication.App.MultiDataCache.getInstrumentByName(sym);
					if (instr != null)
					{
						addInstrument(instr, treeView, ht_type);
					}
				}
			}

			treeView.ExpandAll();
		}

		public override String Favorites
		{
			get
			{
				return BaseApplication.App.Settings.favoriteSymbols;
			}
			set
			{
				BaseApplication.App.Settings.favoriteSymbols = value;
			}
		}

		/// <summary>
		/// The array keeps the order of the selection; names that do not resolve leave null slots
		/// in it.
		/// </summary>
		protected override void ProcessDrag(StartDragEventArgs e)
		{
			List<string> selectedSymbols = getSelectedSymbols();
            
			if (selectedSymbols.Count == 0)
			{

				return;
			}

			Object[] symbols = new Object[selectedSymbols.Count];

			IInstrument instr = null;

			for (int i = 0; i < selectedSymbols.Count; i++)
			{
				if (!string.IsNullOrEmpty(selectedSymbols[i]))
				{
					instr = BaseApplication.App.MultiDataCache.getInstrumentByName(selectedSymbols[i]);
					if(instr != null)
					{
						symbols[i] = instr;
					}
				}
				
			}

			treeView.DoDragDrop(symbols, DragDropEffects.Copy);
		}

		protected override void UpdateMenu()
		{
			base.UpdateMenu();
			openTreeTabAreaMenuItem.Enabled = openTreeTabArea.Enabled;
		}

		protected override void UpdateToolbar()
		{
			base.UpdateToolbar();

			// In editing mode, Assign is enabled only for a plain instrument node whose value is
			// not already in the grid's groupItems; Remove is enabled when grid rows are selected.
			if (GroupEditingMode)
			{
				if (treeView.SelectedNode != null && !((LookupItem)treeView.SelectedNode.Tag).IsGroup &&
					!(((LookupItem)treeView.SelectedNode.Tag).Value is MultiInstrument))
				{

					if (!groupItems.Contains(((LookupItem)treeView.SelectedNode.Tag).Value.ToString()))
					{
						assignAccountButton.Enabled = true;
					}
					else
					{
						assignAccountButton.Enabled = false;
					}
				}
				else
				{
					assignAccountButton.Enabled = false;
				}
				removeAssignAccountButton.Enabled = groupsDataGridView.SelectedRows.Count > 0;
			}
			else
			{
				// Outside editing mode, selecting a multi-instrument node loads it into the group
				// view; any other selection clears currentGroup through onInstrSelection(null).
				if (treeView.SelectedNode != null && ((LookupItem)treeView.SelectedNode.Tag).Value is MultiInstrument)
				{
					GroupViewingMode = true;
					onInstrSelection((MultiInstrument)((LookupItem)treeView.SelectedNode.Tag).Value);
					
					editGroup.Visible = removeGroup.Visible = groupSeparator.Visible = false;
				}
				else
				{
					GroupViewingMode = false;
					onInstrSelection(null);
					
					editGroup.Visible = removeGroup.Visible = groupSeparator.Visible = false;
				}
			}


			openTreeTabArea.Enabled = (SelectedItem != null);

			updateInstrumentItem();
		}

		/// <summary>
		/// Refreshing the description on each tick keeps the shown last quote current.
		/// </summary>
		public override void Tick()
		{
			base.Tick();
			updateInstrumentItem();
		}

		/// <summary>
		/// The tooltip lines are the instrument's ToString, then market, bid/ask of the last quote
		/// and company name, each only when present; it is empty when the node's value does not
		/// resolve to an instrument.
		/// </summary>
		protected override void UpdateCurrentItemToolTip(Node node)
		{
			if (node.Tag is LookupItem && ((LookupItem)node.Tag).Value != null)
			{
				IInstrument instr = BaseApplication.App.MultiDataCache.getInstrumentByName(((LookupItem)node.Tag).Value.ToString());
				if (instr != null)
				{
					StringBuilder sb = new StringBuilder();

					sb.Append(instr.ToString() + "\n");

					if(!string.IsNullOrEmpty(instr.getMarket()))
					{
						sb.Append(Resources.getResource("inf.Market") + ": ");
						sb.Append(instr.getMarket() + "\n");
					}

					if(instr.LastQuote != null)
					{
						sb.Append("Last quote: ");
						sb.Append(
							instr.formatPrice(instr.LastQuote.Bid) + "/" + 
							instr.formatPrice(instr.LastQuote.Ask) + "\n");
					}

					if (!string.IsNullOrEmpty(instr.getCompanyName()))
					{
						sb.Append(Resources.getResource("inf.Descr") + ": ");
						sb.Append(instr.getCompanyName() + "\n");
					}


					node.Tooltip = sb.ToString();
				}
				else
				{
					node.Tooltip = "";
				}
			}
			else
			{
				node.Tooltip = "";
			}
		}

		private void updateInstrumentItem()
		{
			
			Node node = treeView.SelectedNode;
			if (node == null || !(node.Tag is LookupItem)) return;

			// Route nodes hold their parent instrument node in Value, so the description follows
			// that node to reach the instrument.
			if (((LookupItem)node.Tag).IsRef)
			{
				node = (Node)((LookupItem)node.Tag).Value;
			}
			if (((LookupItem)node.Tag).Value != null)
			{
				IInstrument instr = BaseApplication.App.MultiDataCache.getInstrumentByName(((LookupItem)node.Tag).Value.ToString());
				if (instr != null)
				{
					// Labels and values are appended in step, one line each, so SetDescription can
					// pair them row by row.
					StringBuilder attr = new StringBuilder();
					StringBuilder val = new StringBuilder();

					if(!string.IsNullOrEmpty(instr.getMarket()))
					{
						attr.Append(Resources.getResource("inf.Market") + "\n");
						val.Append(instr.getMarket() + "\n");
					}

					if (instr.LastQuote != null)
					{
						attr.Append("Last quote:\n");
						val.Append(
							instr.formatPrice(instr.LastQuote.Bid) + "/" +
							instr.formatPrice(instr.LastQuote.Ask) + "\n");
					}

					if (!string.IsNullOrEmpty(instr.getCompanyName()))
					{
						attr.Append(Resources.getResource("inf.Descr") + "\n");
						val.Append(instr.getCompanyName() + "\n");
					}


					SetDescription(attr.ToString(), val.ToString(), instr.Name, node.Image);
				}
				else
				{
					SetDescription("", "", "", null);
				}
			}
			else
			{
				SetDescription("", "", "", null);
			}
		}

		private void openSymbolsChart(object sender, EventArgs e)
		{
			if (SelectedItem != null)
			{
				// Adds a chart for the selected item through the shared trade panel and brings
				// that panel to the front.
				ApplicationPanelNew tstP = TradePanel.TradePanelInstance.addChart(SelectedItem, true, true);
				tstP.Focus();
				tstP.BringToFront();
			}
		}

		private void advOptionsChanged(object sender, EventArgs e)
		{
			needPopulate = true;
		}

		public string getInstrName(IInstrument instrument)
		{
			return instrument.Name;
		}


		/**
		 * this method looks for the instrument type node in the tree structure based on the instrument type hierarchy.
		 * if the type node is not cached yet, this method creates the instrument type node and its parent nodes
		 *  and returns the deepest node.
		 * otherwise it just returns the cached node
		 * 
		 * @param instrTypeId - current instrument type id
		 * @param instrSuperTypeId - current instrument super type id
		 * @param instrTypeName - current instrument type name
		 * @param treeView
		 * @param types used as cache - instrument type ids and corresponding treeView nodes
		 * @param dataCache
		 * 
		 * @return instrument type node of deepest node in hierarchy
		 */
		public Node getInstrTypeNode(int instrTypeId, int instrSuperTypeId, 
			String instrTypeName, Crownwood.DotNetMagic.Controls.TreeControl treeView, Hashtable types, BaseDataCache dataCache)
		{
			// Creates missing type nodes recursively up the supertype chain and registers each one
			// before recursing. Example: type 9 with supertype 7, whose supertype is 0, creates
			// node 9, then node 7 at the root (0 is not above 0), then puts 9 under 7. If the
			// supertype is not found in the cache, the node goes to the root.
			Node node;
			if (types.ContainsKey(instrTypeId))
			{
				node = (Node)types[instrTypeId];
			}
			else
			{
				node = new Node(instrTypeName);
				node.Image = imageList.imageList_MainToolBar.Images[14];
				node.Tag = new LookupItem(true);
				types.Add(instrTypeId, node);
				NodeCollection parentNodeCollection = treeView.Nodes;

				// Supertype ids of zero or below mean a root-level type.
				if (instrSuperTypeId > 0)
				{
					InstrumentType instrTypeParent = dataCache.getInstrumentTypeById(instrSuperTypeId);
					if (instrTypeParent != null)
					{
						parentNodeCollection = getInstrTypeNode(instrTypeParent.TypeId, instrTypeParent.SuperTypeId,
							instrTypeParent.Name, treeView, types, dataCache).Nodes;
					}
				}
				parentNodeCollection.Add(node);
				node.CollapseAll();
			}
			return node;
		}

		/// <summary>
		/// Rules apply in this order: empty type name, search text on name or company, market,
		/// instrument kind, instrument type. Any failed rule drops the instrument without adding a
		/// node.
		/// </summary>
		public void addInstrument(IInstrument instrument, TreeControl treeView, Hashtable types)
		{
			if (instrument.getInstrumentTypeName() == "") return;

			// search cell
			if (!string.IsNullOrEmpty(SearchFilter) &&
				!IsMatch(instrument.Name, SearchFilter) && !IsMatch(instrument.getCompanyName(), SearchFilter))
				return;


			// advanced search rule
			if (_advancedSearch == null) return;

			// market rule
			string market = _advancedSearch.Market;
			if (!string.IsNullOrEmpty(market))
			{
				string instrumentMarket = instrument.getMarket();
				if(! IsMatch(instrumentMarket, market)) return;
			}


			// instrument kind rule
			bool visibleSomething = _advancedSearch.ShowOther;
			bool visibleOption = _advancedSearch.ShowOptions;

			// Both flags on shows everything, only ShowOther requires AllowSpot, only ShowOptions
			// requires AllowOptions, and both off hides everything.
			if( visibleSomething && visibleOption ) {/*it means there are no restrictions on type*/}
			else if( visibleSomething && !visibleOption )
			{
				if( !instrument.AllowSpot) return;
			}
			else if( !visibleSomething && visibleOption )
			{
				if(!instrument.AllowOptions) return;
			}
			else
			{
				return;
			}



			// instrument type rule
			int instrTypeId = _advancedSearch.InstrumentTypeId;
			// The filter is rebuilt only when the selected type changes, so one pass over all
			// instruments reuses the same set.
			if (prevType != instrTypeId)
			{
				updateFilter(instrTypeId);
				prevType = instrTypeId;
			}

			if (instrTypeId != -1 && !typeFilter.ContainsKey(instrument.getInstrumentTypeId())) 
				return;


			Node node = new Node(getInstrName(instrument));
			// The tag's value is the bare instrument name, which lookups, duplicate checks and
			// drag use later.
			node.Tag = new LookupItem(instrument.Name, instrument.Name);
			node.Image = imageList.imageList_PanelsToolBar.Images[21];
			UpdateCurrentItemToolTip(node);

			// Route children appear only for two or more routes. For instrument X with routes A
			// and B, the children are "X:A" and "X:B", each tagged as a reference back to X's
			// node.
			if (instrument.RoutesAllowedArray.Count > 1)
			{
				Node child = null;
				for (int i = 0; i < instrument.RoutesAllowedArray.Count; i++)
				{
					child = new Node(node.Text + ":" + instrument.RoutesAllowedArray[i]);
					child.Tag = new LookupItem(node, false, instrument.RoutesAllowedArray[i]);
					((LookupItem)child.Tag).IsRef = true;
					node.Nodes.Add(child);
				}
			}

			Node nodeType = getInstrTypeNode(
				instrument.getInstrumentTypeId(), instrument.getInstrumentSurepTypeId(), instrument.getInstrumentTypeName(), 
				treeView, types, ((IDataCacheBusinessObject)instrument).DataCache);

			// A node is added only if no sibling under the same type node already has this name;
			// only then is currentRefIndex incremented.
			bool doesnotcontains = false;
			foreach (Node n in nodeType.Nodes)
			{
				if ((string)((LookupItem)n.Tag).Value == instrument.Name)
				{
					doesnotcontains = true;
					break;
				}
			}
			if (!doesnotcontains)
			{

				currentRefIndex++;

				// The comparison runs before the company suffix is appended below, so NeedToSelect
				// must match the bare name.
				if (NeedToSelect != null && node.Text == NeedToSelect)
				{
					NeedToSelectNodes = node;
				}
				nodeType.Nodes.Add(node);
			}

			if (!string.IsNullOrEmpty(instrument.getCompanyName()))
			{
				node.Text = node.Text + " (" + instrument.getCompanyName() + ")";
			}
			// Removing before adding keeps one subscription per instrument even though every
			// Populate calls this again.
			instrument.Update -= new EventHandler(instrument_update);
			instrument.Update += new EventHandler(instrument_update);
		}

		private void instrument_update(Object sender, EventArgs e)
		{
			IInstrument instrument = sender as IInstrument;
			if (instrument != null)
			{
				UpdateInstrument(instrument);
			}
		}

		public void UpdateInstrument(IInstrument instr)
		{
			UpdateInstrument(instr, treeView, ht_type);
		}

		/// <summary>
		/// Finds the type node (creating it if absent) and resets the matching child's text to
		/// getInstrName, which is the name without the company suffix added by addInstrument.
		/// </summary>
		private void UpdateInstrument(IInstrument instrument, TreeControl tree, Hashtable types)
		{
			Node getInstrTypeNodeObject = getInstrTypeNode(instrument.getInstrumentTypeId(),
				instrument.getInstrumentSurepTypeId(),
				instrument.getInstrumentTypeName(),
				tree,
				types,
				((IDataCacheBusinessObject)instrument).DataCache);

			if (getInstrTypeNodeObject != null)
			{
				Node node = null;
				foreach (Node n in getInstrTypeNodeObject.Nodes)
				{
					if ((string)((LookupItem)n.Tag).Value == instrument.Name)
					{
						node = n;
						break;
					}
				}
				if (node != null)
				{
					node.Text = getInstrName(instrument);
				}
				else
				{
					node = new Node(getInstrName(instrument));
					node.Tag = new LookupItem(instrument.Name, instrument.Name);
					node.Image = imageList.imageList_PanelsToolBar.Images[2];
				}
			}
		}

		/// <summary>
		/// Group nodes are skipped, and route nodes resolve to their parent's instrument name, so
		/// selecting X together with X:A yields "X" twice.
		/// </summary>
		public List<string> getSelectedSymbols()
		{
			List<string> result = new List<string>(20);

			if (treeView.SelectedNodes != null)
			{
				for (int i = 0; i < treeView.SelectedNodes.Count; i++)
				{
					LookupItem item = (LookupItem)treeView.SelectedNodes[i].Tag;
					if (!item.IsGroup)
					{
						if (item.IsRef)
						{
							item = (LookupItem)((Node)item.Value).Tag;
						}
						result.Add(item.Value.ToString());
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Returns the node Text, which may carry the company or route suffix, unlike the bare
		/// names from getSelectedSymbols.
		/// </summary>
		public string getSelectedSymbol()
		{
			string result = null;

			if (treeView.SelectedNode != null && !((LookupItem)treeView.SelectedNode.Tag).IsGroup)
			{
				result = treeView.SelectedNode.Text;
			}

			return result;
		}

		/// <summary>
		/// Joins the Text of selected non-group nodes with ';' and drops the trailing one, for
		/// example "X (Co);Y".
		/// </summary>
		public String SelectedSymbols
		{
			get
			{ 
				String text = "";

				foreach (Node node in treeView.SelectedNodes)
				{
					if (!((LookupItem) node.Tag).IsGroup)
					{
						text += node.Text + ";";
					}
				}
			
				if(text.Length > 0 && text[text.Length - 1] == ';')
					text = text.Remove(text.Length - 1);

				return text;
			}
		}

	
		#region groups

		/// <summary>
		/// The multi-instrument shown in the group grid; set by onInstrSelection and read by apply,
		/// rename, remove and the weight handlers.
		/// </summary>
		MultiInstrument currentGroup;

		/// <summary>
		/// Populates tree node with a multi instrument information
		/// </summary>
		private Node createNodeFromMultiInstrument(
			MultiInstrument multiInstr)
		{
			// Code elsewhere recognises these nodes by their LookupItem Value being a
			// MultiInstrument.
			Node mulInstrNode = new Node(multiInstr.Name);
			mulInstrNode.Tag = new LookupItem(true);
			((LookupItem)mulInstrNode.Tag).Value = multiInstr;
			((LookupItem)mulInstrNode.Tag).Tag = multiInstr;


			if(multiInstr.Name == NeedToSelect)
			{
				NeedToSelectNodes = mulInstrNode;
			}

			return mulInstrNode;
		}


		/// <summary>
		/// Syncs currentGroup's symbols to obj, then copies changed grid weights (column 0 symbol,
		/// column 1 weight). For a group {A, B} and obj [B, C], A is removed and AddSymbol is
		/// called for B and C. Removals are collected first so Symbols is not changed while it is
		/// being iterated. An exception in the weight loop skips the remaining rows. Create and
		/// Populate then follow.
		/// </summary>
		protected override void ApplyGroup(ArrayList obj)
		{
			List<string> objHash = new List<string>();
			int idx;

			for (idx = 0; idx < obj.Count; idx++)
			{
				objHash.Add(obj[idx].ToString());
			}
			List<string> removeObj = new List<string>();

			for (int j = 0; j < currentGroup.Symbols.Count; j++)
			{
				if (!objHash.Contains(currentGroup.Symbols[j]))
				{
					removeObj.Add(currentGroup.Symbols[j]);
				}
			}

			for (int j = 0; j < removeObj.Count; j++)
			{
				currentGroup.RemoveSymbol(removeObj[j]);
			}

			for (int j = 0; j < objHash.Count; j++)
			{
				currentGroup.AddSymbol(objHash[j]);
			}

			try
			{
				for (int i = 0; i < groupsDataGridView.Rows.Count; i++)
				{
					double oldWeight = currentGroup.GetWeight(groupsDataGridView.Rows[i].Cells[0].Value.ToString());
					double newWeight = (double)groupsDataGridView.Rows[i].Cells[1].Value;
					if (newWeight != oldWeight)
					{
						currentGroup.SetWeight(groupsDataGridView.Rows[i].Cells[0].Value.ToString(), newWeight);
					}
				}
			}
			catch
			{ }



			currentGroup.Create();

			Populate();
		}

		/// <summary>
		/// Prefers the multi-instrument of the selected node and otherwise falls back to
		/// currentGroup; both paths leave viewing and editing mode before removal.
		/// </summary>
		protected override void RemoveGroup()
		{
			if (treeView.SelectedNode != null && ((LookupItem)treeView.SelectedNode.Tag).Value is MultiInstrument)
			{
				if (GroupEditingMode)
				{
					GroupEditingMode = false;
				}
				GroupViewingMode = false;

				BaseApplication.App.MultiDataCache.RemoveInstrumentGroup((MultiInstrument)((LookupItem)treeView.SelectedNode.Tag).Value);


				Populate();
			}
			else if (currentGroup != null)
			{
				if (GroupEditingMode)
				{
					GroupEditingMode = false;
				}
				GroupViewingMode = false;
				BaseApplication.App.MultiDataCache.RemoveInstrumentGroup(currentGroup);
				currentGroup = null;
				Populate();
			}
		}

		/// <summary>
		/// Pending edits are applied first, the new group is created, and the tree is rebuilt. The
		/// new node is then looked for under the first root node, where the custom-index node is
		/// placed when present, before editing mode opens.
		/// </summary>
		protected override void NewGroup()
		{

			if (GroupEditingMode)
			{
				applyLink_LinkClicked(null, null);
			}

			MultiInstrument multiInstr = BaseApplication.App.MultiDataCache.CreateMultiInstrument();

			Populate();

			if(treeView.Nodes.Count > 0)
			{

				for(int i = 0; i < treeView.Nodes[0].Nodes.Count; ++i)
				{
					if(((LookupItem)treeView.Nodes[0].Nodes[i].Tag).Value == 
						multiInstr)
					{
						treeView.Nodes[0].Nodes[i].Select();
					}
				}
			}

			editAccountsLink_Click(null, null);
		}

		/// <summary>
		/// this method is called when the group operation combo box's selection index was changed.
		/// So, it means multiinstrument view options were changed and it also need to update group information
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void groupTypeCombo_SelectedIndexChanged(object sender, EventArgs e)
		{
			// stopCallEvent blocks write-back while onInstrSelection is loading the controls from
			// the group.
			if (currentGroup == null || stopCallEvent) return;

			currentGroup.Summand = (double)plusValueNumeric.Value;
			currentGroup.Multiplier = (double)mulValueNumeric.Value;
			currentGroup.Operation = (MultiCashItemOperation)groupTypeCombo.SelectedIndex;

			groupsDataGridView.Refresh();
		}

		protected override Object GetActive()
		{
			return currentGroup;
		}

		protected override void groupNameTextBox_Leave(Object sender, EventArgs e)
		{
			if (currentGroup == null) return;

			// The name is upper-cased. If the rename is rejected, the text box reverts; if it
			// succeeds, the matching node under the first root node is renamed in place.
			bool b = BaseApplication.App.MultiDataCache.RenameMultiInstrument(currentGroup, groupNameTextBox.Text.ToUpper());
			if (!b)
			{
				groupNameTextBox.Text = currentGroup.Name;
				return;
			}

			if(treeView.Nodes.Count > 0)
			{
				for(int i = 0; i < treeView.Nodes[0].Nodes.Count; ++i)
				{
					if(((LookupItem)treeView.Nodes[0].Nodes[i].Tag).Value == 
						currentGroup)
					{
						treeView.Nodes[0].Nodes[i].Text = currentGroup.Name;
						return;
					}
				}
			}
		}

		protected override void groupsDataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{

		}

		/// <summary>
		/// Only the weight column (index 1) is written; any failure while reading the cells is
		/// ignored.
		/// </summary>
		protected override void groupsDataGridView_CellValueChanged(Object sender, DataGridViewCellEventArgs e)
		{

			try
			{
				if (e.ColumnIndex == 1 && currentGroup != null)
				{
					currentGroup.SetWeight(groupsDataGridView.Rows[e.RowIndex].Cells[0].Value.ToString(), 
						(double)groupsDataGridView.Rows[e.RowIndex].Cells[1].Value);
				}
			}
			catch
			{

			}

		}


		/// <summary>
		/// Instruments get weight 1.0. String symbols take their current weight from currentGroup
		/// when one is set. groupItems prevents duplicate rows.
		/// </summary>
		protected override void AddToGroup(Object obj)
		{
			if (obj is IInstrument)
			{
				IInstrument instrument = obj as IInstrument;
				if (groupItems.Contains(instrument.Name)) return;

				DataGridViewRow r = new DataGridViewRow();
				r.Cells.Add(new DataGridViewTextBoxCell());
				r.Cells.Add(new NumericUpDownCell(0, 100000, 0.01M, 2, null));
				r.Cells[0].Value = instrument.Name;
				r.Cells[1].Value = 1.0;
				groupsDataGridView.Rows.Add(r);
				r.Height = 18;

				groupItems.Add(instrument.Name);
			}
			else if (obj is String)
			{
				String symbolName = obj.ToString();

				if (groupItems.Contains(symbolName)) return;

				DataGridViewRow r = new DataGridViewRow();
				r.Cells.Add(new DataGridViewTextBoxCell());
				r.Cells.Add(new NumericUpDownCell(0, 100000, 0.01M, 2, null));
				double w = 1;
				if (currentGroup != null)
				{
					w = currentGroup.GetWeight(symbolName);
				}
				r.Cells[0].Value = symbolName;
				r.Cells[1].Value = w;
				groupsDataGridView.Rows.Add(r);
				r.Height = 18;

				groupItems.Add(symbolName.ToString());
			}
		}


		private void onInstrSelection(MultiInstrument newInstrument)
		{
			// when we select multiinstrument item, we dispaly the information about insturments, include to the multiinstrument group itself

			if (newInstrument != null)
			{
				// The grid is rebuilt only when a different group is selected, so repeated toolbar
				// updates for the same group keep its unsaved grid edits.
				if (currentGroup != newInstrument)
				{
					groupsDataGridView.Rows.Clear();
					groupItems.Clear();

					currentGroup = newInstrument;

					for (int i = 0; i < newInstrument.Symbols.Count; i++)
					{
                        // dispaly instrument name
						AddToGroup(newInstrument.Symbols[i]);
					}
				}
				else
				{
					currentGroup = newInstrument;
				}


				/* description about multiinstrument (type combo box) */

				stopCallEvent = true;
				groupNameTextBox.Text = newInstrument.Name;
				groupTypeCombo.SelectedIndex = (int)newInstrument.Operation;
				mulValueNumeric.Value = (decimal)newInstrument.Multiplier;
				plusValueNumeric.Value = (decimal)newInstrument.Summand;
				stopCallEvent = false;

				if (currentGroup != null)
				{
					this.infoLabel2.Text = "Select instruments you want to include to '" + currentGroup.Name + "'...";
				}
			}
			else
			{
				groupNameTextBox.Text = "";
				currentGroup = null;
			}

		}
		#endregion

        

		/// <summary>
		/// Sets sizes, border colours and child order of the inherited controls with layout
		/// suspended.
		/// </summary>
		private void InitializeComponent()
		{
			descriptionPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.descriptionImage)).BeginInit();
			this.SuspendLayout();
			// 
			// treeView
			// 
			this.treeView.Size = new System.Drawing.Size(555, 182);
			// 
			// removeAssignAccountButton
			// 
			this.removeAssignAccountButton.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
			// 
			// assignAccountButton
			// 
			this.assignAccountButton.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
			// 
			// InstrumentsLookup
			// 
			this.Name = "InstrumentsLookup";
			this.Controls.SetChildIndex(this.descriptionPanel, 0);
			this.Controls.SetChildIndex(this.treeView, 0);
			this.descriptionPanel.ResumeLayout(false);
			this.descriptionPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.descriptionImage)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
