/*
 * Builds a tree of language functions, constants and variables for a lookup panel, and keeps the
 * builder settings that the panel reads its favorites from. FunctionsLookup collects descriptors
 * for the selected language from its definition's system and platform lists and from the
 * solution's core module. It filters them by the search text and an optional favorites list,
 * groups them under category nodes parsed from each descriptor's IntelliSense text, and fills the
 * tree while counting total and shown items. CompilerSettings holds paths, flags, favorites and
 * recent files, exposes them as a property list, and applies edited values back by property name.
 */
namespace com.bravoro.zendetro.controls.builder.panels
{
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Collections;


using PTLCompilerServices.ProjectDescriptors;
using PTLCompilerServices.Languages;
using PTLCompilerServices.Code.Descriptors;

using com.bravoro.zendetro.util;
using com.bravoro.zendetro.gui;
using com.bravoro.zendetro.gui.element;

using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Docking;

using PTLRuntime.Shared;

using App.HashtableConverters;


public class FunctionsLookup : BaseItemLookup
{
	private const string HiddenCategory = "hidden";
	
	private IContainer components;
	
	private Solution solution;
	
	private ProgramLanguage currentLang;
	
	/// <summary>
	/// Null means no favorites restriction; a list, even an empty one, limits the tree to names it
	/// contains. Populate(bool) rebuilds or clears it on every call.
	/// </summary>
	private List<string> favorites;
	
	private AdvancedSearchFunctions advancedSearch;
	
	/// <summary>
	/// Number of descriptors of the matching kind seen during the last Populate, before filtering.
	/// It is reset to zero at the start of each Populate and reported with shownCount through
	/// UpdateStatus.
	/// </summary>
	private int totalCount;
	
	private int shownCount;
	
	/// <summary>
	/// Backing delegate for the ShowDescription event; while it is null, UpdateDescription always
	/// clears the description pane.
	/// </summary>
	private StringHandler showDescription;
	
	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	
	private void InitializeComponent()
	{
		components = new Container();
		this.AutoScaleMode = AutoScaleMode.Font;
	}

	/// <summary>
	/// Assigning a different solution rebuilds the tree at once; assigning the same reference does
	/// nothing.
	/// </summary>
	public Solution Solution
	{
		get
		{
			return solution;
		}
		set
		{
			if (solution != value)
			{
				solution = value;
				Populate();
			}
		}
	}

	public ProgramLanguage CurrentLang
	{
		get
		{
			return currentLang;
		}
		set
		{
		}
	}

	public FunctionsLookup() : base()
	{
		//This call is required by the Windows.Forms Designer.
		InitializeComponent();
	}

	public FunctionsLookup(Solution solution) : this()
	{
		// The advanced search panel is created and wired before the first Populate, so criteria
		// changes reach OnCriteriaChanged from the start.
		advancedSearch = new AdvancedSearchFunctions();
		advancedSearch.CriteriaChanged += new EventHandler(OnCriteriaChanged);
		InitializeAdvancedSearchControl(advancedSearch);
		descriptionImage.Image = null;
		descriptionValueLabel.Text = "";
		descriptionLabel.Text = "";
		descriptionHeader.Text = "";
		descriptionLabel.ForeColor = Color.FromKnownColor(KnownColor.ControlText);
		// The field is set directly instead of through the Solution property, so the tree is built
		// exactly once, by the explicit Populate call below.
		this.solution = solution;
		Populate();
		DescriptionMode = true;
	}

	/// <summary>
	/// Takes the language chosen in the advanced search and tells any subscriber which language is
	/// shown. It sets needPopulate instead of rebuilding the tree here.
	/// </summary>
	private void OnCriteriaChanged(object sender, EventArgs e)
	{
		currentLang = advancedSearch.SelectedLang;
		if (showDescription != null)
			showDescription("You are viewing " + currentLang.ToString());
		needPopulate = true;
	}

	/// <summary>
	/// A name passes when it matches the search text (empty search text matches everything) and, in
	/// favorites mode, is in the favorites list. List.Contains compares exactly and
	/// case-sensitively.
	/// </summary>
	private bool PassesFilter(IDescriptor descriptor)
	{
		
		string name = descriptor.Name;
		// filter by search term
		if (!String.IsNullOrEmpty(SearchFilter) && !IsMatch(name, SearchFilter))
		{
			return false;
		}
		// show only the favorites
		if ((favorites != null) && !favorites.Contains(name))
		{
			return false;
		}
		return true;
    }

	/// <summary>
	/// Returns a "Functions" root whose children are category nodes and uncategorized function
	/// nodes; the root may be empty when nothing passes the filter.
	/// </summary>
	private Node CreateFunctionsNode()
	{
		Dictionary<String, Node> categories = new Dictionary<String, Node>();
		Node categoryNode, node;
		String category;

		IDescriptor descriptor;
		// create the root node value
		Node root = new Node("Functions");
		root.Image = Resources.getBmp("resources.main.function.gif");

		// Get list of descriptors for the default and plat functions
		LanguageDefinition definition = LanguagesDesciptor.Instance.GetLanguageDefinition(currentLang);
		
		// Gathers system functions, then platform functions, then core library functions, and
		// sorts them with FunctionSorter so entries of one category are adjacent and category
		// nodes are created in sorted order.
		ArrayList descriptors = new ArrayList();
		foreach (IDescriptor aRecord in definition.SysFuncs)
			descriptors.Add(aRecord);
		foreach (IDescriptor aRecord in definition.PlatFuncs)
			descriptors.Add(aRecord);

		// Get the core library descriptors 
		Module core = definition.GetCore(solution);
		if (core != null)
		{
			System.Collections.IEnumerable aLibRecords = core.GetDescriptors(DescriptorSource.Core, DescriptorType.Function);
			foreach (IDescriptor aRecord in aLibRecords)
				descriptors.Add(aRecord);
		}

		// sort by category
		descriptors.Sort(new FunctionSorter());
		// add the elements to the tree grouping by category
		for (int j = 0; j < descriptors.Count; j++)
		{
			descriptor = (IDescriptor)descriptors[j];
			// totalCount counts every gathered function, whether or not it passes the filter.
			totalCount++;
			if (PassesFilter(descriptor))
			{
				node = CreateFunctionNode((IFunctionDescriptor) descriptor);
				
				shownCount++;
				
				// get the category
				String[] aTooltipArgs;
				// IntelliSense text is split on newline, semicolon and colon. For example
				// "A\nB:C\nD:E" gives the five parts A, B, C, D, E, so the category is "C".
				aTooltipArgs = descriptor.IntelliSenseText.Split(new[] {'\n', ';', ':'});
				
				// More than four parts are needed before part 2 is read as a category; with fewer,
				// the node goes straight under the root.
				if (aTooltipArgs.Length > 4)
					category = aTooltipArgs[2].Trim();
				else
					category = null;
				node.Tag = new LookupItem(descriptor, false, node.Text);
				// Tooltip is part 0 without its trailing carriage return, a line break, then part
				// 5 trimmed. The whole IntelliSense text is used when there is no category or
				// fewer than six parts, so the five-part example keeps its full text, while a
				// sixth part "F" would give "A\r\nF".
				node.Tooltip = (category == null || aTooltipArgs.Length < 6) ? descriptor.IntelliSenseText :
					aTooltipArgs[0].TrimEnd('\r') + "\r\n" + aTooltipArgs[5].Trim();
				
				// Category "hidden", in any letter case, keeps the node out of the tree; no
				// category puts it directly under the root.
				if (category == null)
				{
					root.Nodes.Add(node);
				}
				else if (category.ToLower() != "hidden")
				{
					// One category node exists per distinct category string, compared
					// case-sensitively. It is created on first use and appended to the root.
					if (categories.ContainsKey(category))
					{
						categories[category].Nodes.Add(node);
					}
					else
					{
						categoryNode = new Node(category);
						categoryNode.Tag = new LookupItem(true);
						categoryNode.Nodes.Add(node);
						root.Nodes.Add(categoryNode);
						categories.Add(category, categoryNode);
					}
				}
			}
		}
		return root;
	}

	/// <summary>
	/// Makes a leaf named after the function with the function icon; a null descriptor gives null.
	/// </summary>
	private Node CreateFunctionNode(IFunctionDescriptor descriptor)
	{
		if (descriptor == null)
			return null;
		Node node = new Node(descriptor.Name);
		node.Image = Resources.getBmp("resources.main.function.gif");
		return node;
	}

	/// <summary>
	/// Groups constants the same way as functions, but over SysData, PlatData and the core
	/// constants. There is no sort, so category nodes appear in the order they are first met.
	/// </summary>
	private Node CreateConstantsNode()
	{
		Dictionary<String, Node> categories = new Dictionary<String, Node>();
		Node categoryNode, node;
		String category;
		Node root = new Node("Constants");
		root.Image = Resources.getBmp("resources.main.constant.gif");
		
		LanguageDefinition definition = LanguagesDesciptor.Instance.GetLanguageDefinition(currentLang);
		
		List<IDescriptor> descriptors = new List<IDescriptor>();
		foreach (IDescriptor aRecord in definition.SysData)
			descriptors.Add(aRecord);
		foreach (IDescriptor aRecord in definition.PlatData)
			descriptors.Add(aRecord);
		
		Module core = definition.GetCore(solution);
		if (core != null)
		{
			System.Collections.IEnumerable aLibRecords = core.GetDescriptors(DescriptorSource.Core, DescriptorType.Constant);
			foreach (IDescriptor aRecord in aLibRecords)
				descriptors.Add(aRecord);
		}
		
		foreach (IDescriptor aDescriptor in descriptors)
		{
			// SysData and PlatData are shared with CreateVariablesNode, so this type check decides
			// which tree an entry lands in; only matching entries add to totalCount.
			if (aDescriptor.DescriptorType == DescriptorType.Constant)
			{
				totalCount++;
				if (PassesFilter(aDescriptor))
				{
					shownCount++;
					
					node = new Node(aDescriptor.Name);
					
					node.Image = Resources.getBmp("resources.main.constant.gif");
					
					String[] aTooltipArgs;
					aTooltipArgs = aDescriptor.IntelliSenseText.Split(new[] {'\n', ';', ':'});

					if (aTooltipArgs.Length > 4)
						category = aTooltipArgs[2].TrimEnd('\r').Trim();
					else
						category = null;
				
					// Entries with no category or a category other than "hidden", in any case, get
					// a tag, a tooltip and a place in the tree. Hidden ones are dropped after
					// being counted.
					if (category == null || category.ToLower() != "hidden")
					{
						node.Tag = new LookupItem(aDescriptor, false, node.Text);
						node.Tooltip = (category == null || aTooltipArgs.Length < 6) ? aDescriptor.IntelliSenseText :
							aTooltipArgs[0].TrimEnd('\r') + "\r\n" + aTooltipArgs[5].Trim();
					
						if (category == null)
						{
							root.Nodes.Add(node);
						}
						else if (categories.ContainsKey(category))
						{
							categories[category].Nodes.Add(node);
						}
						else
						{
							categoryNode = new Node(category);
							categoryNode.Tag = new LookupItem(true);
							categoryNode.Nodes.Add(node);
							root.Nodes.Add(categoryNode);
							categories.Add(category, categoryNode);
						}
					}
				}
			}
		}
		return root;
	}

	/// <summary>
	/// Mirrors CreateConstantsNode, with the type check and the core query set to variables instead
	/// of constants.
	/// </summary>
	private Node CreateVariablesNode()
	{
		Dictionary<String, Node> categories = new Dictionary<String, Node>();
		Node categoryNode, node;
		String category;
		IDescriptor descriptor;
		Node root = new Node("Variables");
		root.Image = Resources.getBmp("resources.main.variable.gif");
		
		LanguageDefinition definition = LanguagesDesciptor.Instance.GetLanguageDefinition(currentLang);
		
		List<IDescriptor> descriptors = new List<IDescriptor>();
		foreach (IDescriptor aRecord in definition.SysData)
			descriptors.Add(aRecord);
		foreach (IDescriptor aRecord in definition.PlatData)
			descriptors.Add(aRecord);
		
		Module core = definition.GetCore(solution);
		if (core != null)
		{
			System.Collections.IEnumerable aLibRecords = core.GetDescriptors(DescriptorSource.Core, DescriptorType.Variable);
			foreach (IDescriptor aRecord in aLibRecords)
				descriptors.Add(aRecord);
		}
		
		for (int j = 0; j < descriptors.Count; j++)
		{
			descriptor = (IDescriptor)descriptors[j];
			if (descriptor.DescriptorType == DescriptorType.Variable)
			{
				totalCount++;
				if (PassesFilter(descriptor))
				{
					shownCount++;
					
		            node = new Node(descriptor.Name);
		            
		            node.Image = Resources.getBmp("resources.main.variable.gif");
		            
		            String[] aTooltipArgs;
		            aTooltipArgs = descriptor.IntelliSenseText.Split(new[] {'\n', ';', ':'});

		            if (aTooltipArgs.Length > 4)
		                category = aTooltipArgs[2].TrimEnd('\r').Trim();
		            else
		                category = null;
		            
		            if( category == null || category.ToLower() != "hidden" )
		            {
		            	node.Tag = new LookupItem(descriptor, false, node.Text);
		            	node.Tooltip = (category == null || aTooltipArgs.Length < 6) ? descriptor.IntelliSenseText :
			                aTooltipArgs[0].TrimEnd('\r') + "\r\n" + aTooltipArgs[5].Trim();
		            	
			            if (category == null)
			            {
			                root.Nodes.Add(node);
			            }
			            else if (categories.ContainsKey(category))
			            {
			                categories[category].Nodes.Add(node);
			            }
			            else
			            {
			                categoryNode = new Node(category);
			                categoryNode.Tag = new LookupItem(true);
			                categoryNode.Nodes.Add(node);
			                root.Nodes.Add(categoryNode);
			                categories.Add(category, categoryNode);
			            }
		        	}
		        }
			}
		}
		
		return root;
	}

	/// <summary>
	/// Rebuilds the whole tree for the current solution and language. With no solution it returns
	/// before touching the counts or the tree.
	/// </summary>
	public void Populate(bool favoritesOnly)
	{
		if (solution == null)
			return;
		
		totalCount = 0;
		shownCount = 0;
		
		Node node;
		
		// Favorites mode rereads the semicolon-separated Favorites string on each call and drops
		// empty entries. For example "Abs;Max;" gives the list Abs, Max.
		if (favoritesOnly)
		{
			if (favorites != null)
				favorites.Clear();
			String[] aFavorites;
			aFavorites = Favorites.Split(new[] {';'}, StringSplitOptions.RemoveEmptyEntries);
			
			favorites = new List<String>();
			favorites.AddRange(aFavorites);
		}
		else
		{
			// Null turns off the favorites check in PassesFilter for a normal rebuild.
			favorites = null;
		}

		// create the root node value
		treeView.Nodes.Clear();

		// Roots are added in the order Functions, Constants, Variables, each only if it got at
		// least one child. A search with no hits therefore leaves the tree empty.
		node = CreateFunctionsNode();
		// add functions to the tree
		if (node.Nodes.Count > 0)
		{
			treeView.Nodes.Add(node);
		}
		
		node = CreateConstantsNode();
		// add constants to the tree
		if (node.Nodes.Count > 0)
		{
			treeView.Nodes.Add(node);
		}
		
		node = CreateVariablesNode();
		// add variables to the tree
		if (node.Nodes.Count > 0)
		{
			treeView.Nodes.Add(node);
		}

		// expand all the nodes if searching or favorites mode
		if (!String.IsNullOrEmpty(SearchFilter) || favoritesOnly)
			treeView.ExpandAll();
		
		// Reports how many items of all three kinds were found and how many passed the filter.
		UpdateStatus(totalCount, shownCount);
    }

	public override void Populate()
	{
		Populate(false);
	}

	protected override void DoubleClickAction()
	{ }
	
	public override void PopulateFavorites()
	{
		Populate(true);
	}

	/// <summary>
	/// The getter makes sure a non-empty stored value ends with ';' by writing the appended value
	/// back into the compiler settings, then returns the stored value; "Abs;Max" is saved and
	/// returned as "Abs;Max;". The setter stores the value as given.
	/// </summary>
	public override String Favorites
	{
		get
		{
			String retVal = ((Builder)NetTrader.getInstance()).GetCompilerSettings().GetFavoriteFunctions();
			if (!String.IsNullOrEmpty(retVal) && !retVal.EndsWith(";"))
			{
				CompilerSettings aSettings = ((Builder)NetTrader.getInstance()).GetCompilerSettings();
				aSettings.SetFavoriteFunctions(aSettings.GetFavoriteFunctions() + ";");
			}
			return ((Builder)NetTrader.getInstance()).GetCompilerSettings().GetFavoriteFunctions();
        }
		set
		{
			((Builder)NetTrader.getInstance()).GetCompilerSettings().SetFavoriteFunctions(value);
        }
	}
	
	/// <summary>
	/// Only a selected node tagged with a LookupItem can be dragged, and that includes category
	/// nodes, whose LookupItem marks a group. The item is offered as a copy.
	/// </summary>
	protected override void ProcessDrag(StartDragEventArgs e)
	{
		LookupItem item = null;
		
		// yes lets drag and drop :-)
		if (treeView.SelectedNode != null && treeView.SelectedNode.Tag is LookupItem)
		{
			item = (LookupItem) treeView.SelectedNode.Tag;
		}
		if (item != null)
		{
			treeView.DoDragDrop(item, DragDropEffects.Copy);
		}
	}
	
	/// <summary>
	/// Each toolbar refresh also refreshes the description, so the pane follows the current
	/// selection.
	/// </summary>
	protected override void UpdateToolbar()
	{
		base.UpdateToolbar();
		UpdateDescription();
	}

	/// <summary>
	/// Shows the selected node's tooltip, text and image only for a non-group item and only while
	/// ShowDescription has a subscriber; every other case clears the pane.
	/// </summary>
	private void UpdateDescription()
	{
		if (treeView.SelectedNode != null && treeView.SelectedNode.Tag is LookupItem && (((LookupItem)treeView.SelectedNode.Tag).IsGroup == false) && showDescription != null)
		{
			SetDescription(treeView.SelectedNode.Tooltip, "", treeView.SelectedNode.Text, treeView.SelectedNode.Image);
		}
		else
		{
			SetDescription("", "", "", null);
		}
	}

	/// <summary>
	/// The custom accessors keep the handlers in the private showDescription field, so this class
	/// can test it for null and invoke it directly.
	/// </summary>
	public event StringHandler ShowDescription
	{
		add
		{
			showDescription = (StringHandler) Delegate.Combine(showDescription, value);
		}
		remove
		{
			showDescription = (StringHandler) Delegate.Remove(showDescription, value);
		}
	}

	/// <summary>
	/// Orders functions by the category parsed as in CreateFunctionsNode, then by name. Functions
	/// with no category sort after all categorized ones and among themselves by name; "Math"
	/// against no category gives -1. Objects that are not functions compare as equal.
	/// </summary>
	private class FunctionSorter : IComparer
	{
		public int Compare(object x, object y)
		{
			IFunctionDescriptor first = x as IFunctionDescriptor;
			IFunctionDescriptor second = y as IFunctionDescriptor;
			if (first == null || second == null)
				return 0;

			// get the categories
			String[] aTooltipArgs;
			aTooltipArgs = first.IntelliSenseText.Split(new[] {'\n', ';', ':'});
			String firstCategory = (aTooltipArgs.Length > 4) ? aTooltipArgs[2].Trim() : null;

			aTooltipArgs = second.IntelliSenseText.Split(new[] {'\n', ';', ':'});
			String secondCategory = (aTooltipArgs.Length > 4) ? aTooltipArgs[2].Trim() : null;

			if (firstCategory == null && secondCategory == null)
				return String.Compare(first.Name, second.Name);
			if (firstCategory == null)
				return 1;
			if (secondCategory == null)
				return -1;

			int result = String.Compare(firstCategory, secondCategory);
			if (result == 0)
				result = String.Compare(first.Name, second.Name);
			return result;
		}
	}
	
}
	
}

namespace App.HashtableConverters
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Collections;
	using System.Reflection;
	using System.IO;
	
	using Crownwood.DotNetMagic.Controls;
	using Crownwood.DotNetMagic.Docking;
	
	using PTLCompilerServices.ProjectDescriptors.Interfaces;
	using PTLCompilerServices.ProjectDescriptors;
	
	using com.bravoro.zendetro.controls.builder.panels;
	using com.bravoro.zendetro.controls;
	using com.bravoro.zendetro.gui;
	using com.bravoro.zendetro.gui.element;
	using com.bravoro.zendetro.util;
	
	
	using PTLRuntime.Shared;
	
	internal partial class CompilerSettings : com.bravoro.zendetro.util.ICaller, ICompilerSettings
	{
		public const int MaxRecentFiles = 5;
		public const int DefaultOutputLimit = 55;
		
		
		/// <summary>
		/// Output folder per project type; a type missing from the map falls back to
		/// programDirectory in GetOutputDirectory.
		/// </summary>
		private Dictionary<ProjectType, String> outputDirectories;
		
		private String offlineDirectory;
		
		private String programDirectory;
		
		private String testerName;
		
		private String lastFolder;
		
		private String lastProject;
		
		private EventHandler changedHandler;
		
		internal String workspaceSaveDirectory;
		
		private Boolean useIntellisense;
		
		private Boolean addScriptDataToWatch;
		
		private String favoriteFunctions;
		
		private Int32 maxItems;
		
		/// <summary>
		/// Recent file paths, stored as one ';'-joined string by Properties and split back by
		/// callBack.
		/// </summary>
		private List<String> recentFiles;

		
		internal CompilerSettings()
		{
			outputDirectories = new Dictionary<ProjectType, string>();
			// Uses the folder of the entry assembly, or of the executing assembly when there is no
			// entry assembly.
			programDirectory = Path.GetDirectoryName((Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location);
			// The "[%PROGRAM%]" token in these templates is resolved by GetRealPath through
			// Utils.GetPathParameter.
			outputDirectories[ProjectType.Autobroker] = GetRealPath("[%PROGRAM%]\\Autobrokers\\");
			outputDirectories[ProjectType.Indicator] = GetRealPath("[%PROGRAM%]\\Indicators\\");
			outputDirectories[ProjectType.Package] = GetRealPath("[%PROGRAM%]\\Packages\\");
			outputDirectories[ProjectType.Strategy] = GetRealPath("[%PROGRAM%]\\Strategies\\");
			
            offlineDirectory = Utils.DefaultAppOfflineDir;
            
            // If the current language is not among the available ones, the first available
            // language is selected.
            if (!GetLanguages().Contains(GetLanguage()))
            {
            	SetLanguage(GetLanguages()[0]);
            }
			testerName = "TESTER";
			maxItems = 10;
			favoriteFunctions = "";
			useIntellisense = true;
			recentFiles = new List<String>();
		}

		public String GetAbstractPath(String path)
		{
			return Utils.SetPathParameter(path);
		}

		public String GetRealPath(String path)
		{
			return Utils.GetPathParameter(path);
		}

		/// <summary>
		/// Gives the configured folder for a project type, or the program folder when none is set.
		/// </summary>
		public String GetOutputDirectory(ProjectType ProjectType)
		{
			if (!outputDirectories.ContainsKey(ProjectType))
				return programDirectory;
			return outputDirectories[ProjectType];
		}
		
		/// <summary>
		/// Builds a new list of settings on each read, in a fixed order. Only the language, offline
		/// and output-folder entries get a PropertyComment looked up from resources by property
		/// name. The names must match the cases in callBack for edits to be applied.
		/// </summary>
		public ArrayList Properties
		{
			get
			{
				ArrayList properties = new ArrayList();
				DynProperty aProperty;
				
				// The language entry carries the available languages as its choices.
				aProperty = new DynProperty("builder.Language", GetLanguage(), 27, "appearance", GetLanguages().ToArray());
				aProperty.PropertyComment = Resources.getResource(aProperty.Name);
				properties.Add(aProperty);
				
				aProperty = new DynProperty("builder.Offline", offlineDirectory, 170, "appearance");
				aProperty.PropertyComment = Resources.getResource(aProperty.Name);
				properties.Add(aProperty);
				
				aProperty = new DynProperty("builder.IndicatorOutput", GetOutputDirectory(ProjectType.Indicator), 170, "appearance");
				aProperty.PropertyComment = Resources.getResource(aProperty.Name);
				properties.Add(aProperty);
				
				aProperty = new DynProperty("builder.StrategyOutput", GetOutputDirectory(ProjectType.Strategy), 170, "appearance");
				aProperty.PropertyComment = Resources.getResource(aProperty.Name);
				properties.Add(aProperty);
				
				aProperty = new DynProperty("builder.PackageOutput", GetOutputDirectory(ProjectType.Package), 170, "appearance");
				aProperty.PropertyComment = Resources.getResource(aProperty.Name);
				properties.Add(aProperty);
				
				aProperty = new DynProperty("builder.AutobrokerOutput", GetOutputDirectory(ProjectType.Autobroker), 170, "appearance");
				aProperty.PropertyComment = Resources.getResource(aProperty.Name);
				properties.Add(aProperty);
				
				aProperty = new DynProperty("builder.LastProject", lastProject, 17, "hidden");
				properties.Add(aProperty);
				
				aProperty = new DynProperty("builder.LastFolder", lastFolder, 170, "hidden");
				properties.Add(aProperty);
				
				aProperty = new DynProperty("builder.WorkspaceSaveDirectory", workspaceSaveDirectory, 170, "hidden");
				properties.Add(aProperty);
				
				aProperty = new DynProperty("builder.UseIntellisense", useIntellisense, 4, "appearance");
				properties.Add(aProperty);
				
				aProperty = new DynProperty("builder.AddScriptDataToWatch", addScriptDataToWatch, 4, "appearance");
				properties.Add(aProperty);
				
				aProperty = new DynProperty("builder.FavoriteFunctions", favoriteFunctions, 3, "hidden");
				properties.Add(aProperty);

				// Joins recent files with a ';' after each entry, so "x" and "y" become "x;y;" and
				// an empty list becomes "".
				String aRecentFiles = "";
				for (Int32 i = 0; i < recentFiles.Count; ++i)
				{
					aRecentFiles += recentFiles[i] + ";";
				}
				aProperty = new DynProperty("builder.RecentFiles", aRecentFiles, 3, "hidden");
				properties.Add(aProperty);

				return properties;
			}
		}

		/// <summary>
		/// Applies each returned property by its name and ignores unknown names. The string and
		/// Boolean cases use direct casts, so their values must have those types; FavoriteFunctions
		/// and RecentFiles go through ToString instead.
		/// </summary>
		public void callBack(ArrayList v)
		{
			foreach (DynProperty aProperty in v)
			{
				switch (aProperty.Name)
				{
					case "builder.Language":
						SetLanguage((String)aProperty.Value);
						break;
					case "builder.Offline":
						SetOfflineDirectory((String)aProperty.Value);
						break;
					case "builder.IndicatorOutput":
						SetOutputDirectory(ProjectType.Indicator, (String)aProperty.Value);
						break;
					case "builder.StrategyOutput":
						SetOutputDirectory(ProjectType.Strategy, (String)aProperty.Value);
						break;
					case "builder.PackageOutput":
						SetOutputDirectory(ProjectType.Package, (String)aProperty.Value);
						break;
					case "builder.AutobrokerOutput":
						SetOutputDirectory(ProjectType.Autobroker, (String)aProperty.Value);
						break;
					case "builder.LastProject":
						lastProject = (String)aProperty.Value;
						break;
					case "builder.LastFolder":
						lastFolder = (String)aProperty.Value;
						break;
					case "builder.WorkspaceSaveDirectory":
						workspaceSaveDirectory = (String)aProperty.Value;
						break;
					case "builder.UseIntellisense":
						useIntellisense = (Boolean)aProperty.Value;
						break;
					case "builder.AddScriptDataToWatch":
						addScriptDataToWatch = (Boolean)aProperty.Value;
						break;
					case "builder.FavoriteFunctions":
						favoriteFunctions = aProperty.Value.ToString();
						break;
					case "builder.RecentFiles":
						// The list is replaced rather than appended to. RemoveEmptyEntries drops
						// the empty piece after the trailing ';' written by Properties.
						recentFiles.Clear();
						recentFiles.AddRange(aProperty.Value.ToString().Split(new Char[] {';'}, StringSplitOptions.RemoveEmptyEntries));
						break;
				}
			}
		}
	}
}
