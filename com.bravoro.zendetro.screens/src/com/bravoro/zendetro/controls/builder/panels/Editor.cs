/*
 * Hosts a code editor for one project module, or for an external source file, together with a
 * combo listing the module's functions and variables, breakpoint and stop-line markers, debugger
 * tooltips and find/replace. SetProjectModule loads the module text and highlighting and
 * subscribes to its compilation events. After each compilation, errors are underlined and the
 * combos are refilled from the module's descriptors. Debugger events from
 * Builder.Instance.TotalData() add lime and yellow stop-line markers. Breakpoints are TextMarkers
 * in the document's MarkerStrategy, mirrored in hashTable and told apart by a ToolTip prefix
 * ("breakpoint #N", "disabled breakpoint #N", "stopline #N"). Find/replace shares
 * currentSearchIndex, SelectionStart and SelectionEnd across calls, and Release must run to drop
 * the event subscriptions.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using ICSharpCode.TextEditor;
using ICSharpCode.TextEditor.Actions;
using ICSharpCode.TextEditor.Document;

using com.bravoro.zendetro.util;
using com.bravoro.zendetro.gui;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.controls.builder;
using PTLCompilerServices;
using PTLRuntime.Shared;
using PTLCompilerServices.ProjectDescriptors;
using PTLCompilerServices.Languages;
using PTLCompilerServices.Code.Descriptors;
using Testing;
using Bootstrap;
using App.Descriptions;
using App.Designers;

namespace com.bravoro.zendetro.controls.builder.panels
{
	using NetTrader = com.bravoro.zendetro.gui.NetTrader;
	/// <summary>
	/// Summary description for Editor.
	/// </summary>
	public class Editor : Panel, IExternalEditor
	{
		private System.ComponentModel.IContainer components;

		private ToolTip toolTip1;
		private PTLEditorControl textEditorControl1;
		private Panel panel1;
		private ComboBox userDataCombo;
		private Label label1;

		private ProjectModule m_projectModule;
		private string m_text;
		private TestRunner m_trading;
		private EditorsPanel m_parent;
		private bool m_external = false;
		/// <summary>
		/// Set to true only by SetSourceFile; while true, hover tooltips and icon-bar clicks are
		/// ignored, and Save writes to the file.
		/// </summary>
		private bool m_isFiltered = false;
		private ToolStrip toolStrip;
		private ToolStripComboBox filtersCombo;

		private ToolStripButton btnRun;
		private StringHandler m_onExCommand;

		/// <summary>
		/// Breakpoint markers keyed by "offset$length" of the marked line, e.g. a line at offset
		/// 120 with length 15 gives "120$15". Entries can outlive their marker in MarkerStrategy,
		/// so most readers call SynchronizeBreakpointsArray first.
		/// </summary>
		private Hashtable hashTable;
		/// <summary>
		/// Dirty flag; TextDocumentChanged(bool) raises ActiveToggle only when this value actually
		/// flips.
		/// </summary>
		private bool m_docChanged =false;
		/// <summary>
		/// Last mouse position over the text area, in its client coordinates; read later by the
		/// click handler and by GetWordAt.
		/// </summary>
		private int mouseX,mouseY;
		/// <summary>
		/// The previous and the new tooltip text are compared so the ToolTip is reassigned only
		/// when its text changes.
		/// </summary>
		private string m_oldToolTip,m_lastToolTip;
		private EventHandler ActiveToggle;
		/// <summary>
		/// Offset where the next Search starts; SelectionStart and SelectionEnd of -1 mean the
		/// search is not limited to a range.
		/// </summary>
		public int currentSearchIndex = 0;
		public int SelectionStart = -1;
		public int SelectionEnd = -1; 
		/// <summary>
		/// Raised while CreateData selects the first item, so the selection handler does not move
		/// the caret.
		/// </summary>
		private bool userDataComboInitializing = false;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.panel1 = new System.Windows.Forms.Panel();
			this.userDataCombo = new System.Windows.Forms.ComboBox();
			this.textEditorControl1 = new PTLEditorControl();
			this.label1 = new System.Windows.Forms.Label();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.WhiteSmoke;
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.userDataCombo);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(591, 25);
			this.panel1.TabIndex = 2;
			// 
			// userDataCombo
			// 
			this.userDataCombo.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.userDataCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
			this.userDataCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.userDataCombo.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.userDataCombo.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(204)));
			this.userDataCombo.FormattingEnabled = true;
			this.userDataCombo.Location = new System.Drawing.Point(113, 2);
			this.userDataCombo.Name = "userDataCombo";
			this.userDataCombo.Size = new System.Drawing.Size(478, 21);
			this.userDataCombo.TabIndex = 0;
			this.userDataCombo.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.handleDrawItem);
			this.userDataCombo.SelectedIndexChanged += new System.EventHandler(this.handleSelectedIndexChange);
			// 
			// textEditorControl1
			// 
			this.textEditorControl1.AllowDrop = true;
			this.textEditorControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textEditorControl1.Location = new System.Drawing.Point(0, 25);
			this.textEditorControl1.Name = "textEditorControl1";
			this.textEditorControl1.ProjectModule = null;
			this.textEditorControl1.ShowEOLMarkers = true;
			this.textEditorControl1.ShowInvalidLines = false;
			this.textEditorControl1.ShowSpaces = true;
			this.textEditorControl1.ShowTabs = true;
			this.textEditorControl1.ShowVRuler = true;
			this.textEditorControl1.Size = new System.Drawing.Size(591, 402);
			this.textEditorControl1.TabIndex = 1;
			this.textEditorControl1.Text = "ptlEditorControl1";
			this.textEditorControl1.UseIntellisense = true;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(7, 5);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 14);
			this.label1.TabIndex = 1;
			this.label1.Text = "Functions:";
			// 
			// Editor
			// 
			this.ClientSize = new System.Drawing.Size(591, 427);
			this.Controls.Add(this.textEditorControl1);
			this.Controls.Add(this.panel1);
			this.Name = "Editor";
			this.Text = "Editor";
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		internal ProjectModule ProjectModule 
		{
			get
			{
				return this.m_projectModule;
			}
		}

		/// <summary>
		/// Setting SourceText can pass through the DocumentChanged handler, which marks the editor
		/// dirty, so the flag is reset afterwards and a freshly loaded module counts as unchanged.
		/// A null module skips loading and subscribing but still sets up the icons and settings.
		/// </summary>
		internal void SetProjectModule(ProjectModule value)
		{
			m_projectModule = value;

			if(m_projectModule != null)
			{
				textEditorControl1.ProjectModule = m_projectModule;
				SourceText = m_projectModule.Text;
				textEditorControl1.SetHighlighting(LanguagesDesciptor.Instance.GetLanguageDefinition(m_projectModule.ModuleLanguage).Shema);
				TextDocumentChanged(false);
				m_projectModule.BeforeCompilation += new EventHandler(m_projectModule_BeforeCompilation);  
				m_projectModule.AfterCompilation += new CompilationEventHandler(m_projectModule_AfterCompilation); 
			}
			textEditorControl1.ActiveTextAreaControl.TextArea.IconBarMargin.breakpointBMP = Resources.getBmp("resources.main.breakpoint.gif");

			InitializeBitmaps();

			textEditorControl1.ActiveTextAreaControl.TextArea.IconBarMargin.breakpointBMP = Resources.getBmp("resources.main.breakpoint.gif");

			UpdateSettings();
		}
		#region file reloading

		internal string FileName
		{
			get {return m_text;}
		}

		/// <summary>
		/// Loads an external file by path: the editor becomes filtered, the breakpoint icon bar and
		/// the functions panel are hidden, and the just-loaded text counts as unchanged.
		/// </summary>
		internal void SetSourceFile(string value)
		{
			m_text = value; 
			m_isFiltered = true;
			textEditorControl1.LoadFile(m_text,true,true);
			textEditorControl1.ActiveTextAreaControl.TextEditorProperties.IsIconBarVisible = false; //All breakpoints in external editor will be turned off
			panel1.Visible = false;
			userDataCombo.Visible = false;
			TextDocumentChanged(false);
		}
		#endregion

		#region Headline

		/// <summary>
		/// Setting this always hides the functions panel; the first time it becomes true,
		/// CreateHeadline builds the toolbar in the panel's place, and later sets reuse it.
		/// </summary>
		public bool ExternalMode
		{

			get 
			{
				return m_external;
			}

			set 
			{
				m_external = value;
				
				panel1.Visible = false;
				userDataCombo.Visible = false;

				if (m_external && toolStrip == null)
				{
					CreateHeadline();
				}
			}
		}
    
	

		/// <summary>
		/// Should be invoked when any errors occured in the external editor.
		/// For allow to run break with the external editor
		/// </summary>
		public void AllowRunButton()
		{
			if (btnRun != null)
				btnRun.Visible = true;
		}

		/// <summary>
		/// Builds the toolbar used in external mode. The Tag of each button ("Save", "Settings",
		/// "Run") is the string passed to OnExternalCommand handlers, and the Run button stays
		/// hidden until AllowRunButton.
		/// </summary>
		private void CreateHeadline()
		{
			textEditorControl1.ActiveTextAreaControl.TextEditorProperties.IsIconBarVisible = false;

			this.toolStrip = new System.Windows.Forms.ToolStrip();
			toolStrip.Dock = DockStyle.Top;
			this.Controls.Add(toolStrip);

			ImageLists images = new ImageLists();
			
			ToolStripButton item;

			item = new ToolStripButton(Resources.getResource("save"));
			item.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			item.Image = images.imageList_MainToolBar.Images[2];
			item.Alignment = ToolStripItemAlignment.Left;
			item.Click += new System.EventHandler(this.headline_ButtonClick);
			item.Tag = "Save";

			toolStrip.Items.Add(item);
			toolStrip.Items.Add(new ToolStripSeparator());

			item = new ToolStripButton(Resources.getResource("Settings"));
			item.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			item.Image = images.imageList_MainToolBar.Images[6];
			item.Alignment = ToolStripItemAlignment.Left;
			item.Click += new System.EventHandler(this.headline_ButtonClick);
			item.Tag = "Settings";
			toolStrip.Items.Add(item);
			
			item = new ToolStripButton(Resources.getResource("Run"));
			item.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			item.Image = Resources.getIcon("resources.builder.icons.Run.ico").ToBitmap();
			item.Alignment = ToolStripItemAlignment.Left;
			item.Click += new System.EventHandler(this.headline_ButtonClick);
			item.Tag = "Run";
			item.Visible = false;
			toolStrip.Items.Add(item);
			btnRun = item;

			ToolStripLabel label = new ToolStripLabel("Functions:");
			label.Alignment = ToolStripItemAlignment.Left;
			label.Padding = new Padding(40,0,0,0);
			label.TextAlign = ContentAlignment.MiddleRight;
			toolStrip.Items.Add(label);

			this.filtersCombo = new ToolStripComboBox();
			filtersCombo.Alignment = ToolStripItemAlignment.Left;
			filtersCombo.AutoSize = false;
			filtersCombo.SelectedIndexChanged += new EventHandler(this.handleSelectedIndexChange);
			filtersCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			filtersCombo.Text = "[List of user functions and variables will be allowed after compilation]";
			toolStrip.Items.Add(filtersCombo);
			
			ResizeFiltersCombo(null,null);
			// Docked controls are laid out from the back of the z-order, so sending the toolbar
			// back lets it claim the top edge before the Fill-docked editor takes the rest.
			toolStrip.SendToBack();

			toolStrip.Resize +=new System.EventHandler(this.ResizeFiltersCombo);


			images = null;
		}

		/// <summary>
		/// Leaves 200 pixels for the buttons and label, with a 30 pixel floor: a 591 pixel toolbar
		/// gives a 391 pixel combo, and a 150 pixel one gives 30.
		/// </summary>
		private void ResizeFiltersCombo(object sender, EventArgs e)
		{
			int newWidth = toolStrip.Width - 200;
			if (newWidth < 30) newWidth = 30;
			filtersCombo.Width = newWidth;
		}

		/// <summary>
		/// Items without a Tag, such as the separator, send no command.
		/// </summary>
		private void headline_ButtonClick(object sender, EventArgs e)
		{
			if (sender == null) return;
			if(((ToolStripItem)sender).Tag == null) return;

			if (m_onExCommand != null)
				m_onExCommand(((ToolStripItem)sender).Tag.ToString());
		}


		public event StringHandler OnExternalCommand
		{
			add{m_onExCommand+=value;}
			remove{m_onExCommand-=value;}
		}

		#endregion

		/// <summary>
		/// Builder.Instance can be null here, so the trading data and the debugger subscriptions
		/// are guarded; Release removes the same subscriptions.
		/// </summary>
		protected Editor()
		{
			m_oldToolTip = m_lastToolTip = "";
			this.SelectionStart = -1;
			this.SelectionEnd = -1;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			toolTip1.InitialDelay = 200;

			hashTable = new Hashtable();

			if (Builder.Instance != null) m_trading = Builder.Instance.TotalData();

			textEditorControl1.Document.DocumentChanged += new DocumentEventHandler(TextDocumentChanged);
			textEditorControl1.ActiveTextAreaControl.Caret.PositionChanged += new EventHandler(handleCaretPositionSetOnTextLabel_PositionChanged); 
			this.GetActiveTextArea.Click += new EventHandler(handleCaretPosChanged);
			this.GetActiveTextArea.MouseMove += new MouseEventHandler(m_MyMouseMove);
			if (Builder.Instance != null && Builder.Instance.TotalData() != null)
			{
				Builder.Instance.TotalData().BreakpointReached += new ScriptWarningHandler(Breakpoint_Link);
				Builder.Instance.TotalData().BreakpointReset += new EventHandler(Breakpoint_Reset);
				Builder.Instance.TotalData().BreakpointSet += new DiagnosticErrorHandler(Breakpoint_Set);
				if (Builder.Instance.TotalData().DebugData != null)
				{
					Builder.Instance.TotalData().DebugData.Clear += new SimpleHandler(Breakpoint_Clear);
				}
			}
			GetActiveTextArea.AllowDrop = true;
			GetActiveTextArea.DragEnter += new DragEventHandler(textEditorControl1_DragEnter);
			GetActiveTextArea.DragDrop += new DragEventHandler(textEditorControl1_DragDrop);
		}

		/// <summary>
		/// Subscribed only when Builder.Instance existed; while execution is paused at a break, the
		/// stop line is kept.
		/// </summary>
		private void Breakpoint_Clear()
		{ 
			if (!Builder.Instance.TotalData().DebugData.IsBreakToDebug())
			{
				ClearStopLine();
			}
		}

		internal Editor (EditorsPanel parent) : this()
		{
			m_parent = parent;
			InitializeBitmaps();
		}

		/// <summary>
		/// Removal with new delegates works because delegates compare equal by target and method.
		/// The module's Editor back-reference is cleared before the module is dropped, and the
		/// editor control and this panel are disposed last.
		/// </summary>
		internal void Release()
		{
			if (m_projectModule != null)
			{
				m_projectModule.BeforeCompilation -= new EventHandler(m_projectModule_BeforeCompilation);  
				m_projectModule.AfterCompilation -= new CompilationEventHandler(m_projectModule_AfterCompilation);
				m_projectModule.Editor = null;
				m_projectModule = null;
			}
			if ((Builder.Instance != null) && (Builder.Instance.TotalData() != null))
			{
				Builder.Instance.TotalData().BreakpointReached -= new ScriptWarningHandler(Breakpoint_Link);
				Builder.Instance.TotalData().BreakpointReset -= new EventHandler(Breakpoint_Reset);
				Builder.Instance.TotalData().BreakpointSet -= new DiagnosticErrorHandler(Breakpoint_Set);
				if (Builder.Instance.TotalData().DebugData != null)
				{
					Builder.Instance.TotalData().DebugData.Clear -= new SimpleHandler(Breakpoint_Clear);
				}
			}
			m_projectModule = null;
			m_parent = null;
			if (!this.textEditorControl1.Disposing) textEditorControl1.Dispose();
			base.Dispose();
		}
		#region Status checks

		public void UpdateSettings()
		{
			if (Builder.Instance != null)
				textEditorControl1.UseIntellisense = ((Builder)NetTrader.getInstance()).TotalData().UseIntellisense;
		}

		/// <summary>
		/// Only a filtered editor (an external file) writes anything, and only back to its own
		/// path; in every other case this returns without saving.
		/// </summary>
		public void Save(bool inAnotherFile)
		{
			if (!m_isFiltered) return;
			if (inAnotherFile) return;
			textEditorControl1.SaveFile(m_text);
			TextDocumentChanged(false);
		}

		private TextArea GetActiveTextArea
		{
			get 
			{
				return textEditorControl1.ActiveTextAreaControl.TextArea;
			}
		}

		private MarkerStrategy MarkerStrategy
		{
			get 
			{
				return textEditorControl1.Document.MarkerStrategy;
			}
		}

		#endregion

		public string SourceText
		{
			get {return textEditorControl1.Text;}
			set {textEditorControl1.Text = value;}
		}

		internal bool CanUndo
		{
			get
			{
				return textEditorControl1.Document.UndoStack.CanUndo;
			}
		}

		internal bool CanRedo
		{
			get
			{
				return textEditorControl1.Document.UndoStack.CanRedo;
			}
		}

		internal bool CanPaste
		{
			get 
			{
				// Under Mono an empty clipboard gives no data object at all.
				IDataObject data = Clipboard.GetDataObject();
				return (data != null && data.GetDataPresent(typeof(string)));
			}
		}

		internal bool HasSelection
		{
			get
			{
				return this.GetActiveTextArea.SelectionManager.HasSomethingSelected;
			}
		}

		/// <summary>
		/// X holds the caret column and Y the caret line.
		/// </summary>
		internal Point CaretPosition
		{
			get 
			{
				ICSharpCode.TextEditor.Caret caret = GetActiveTextArea.Caret;
				
				return new Point(caret.Column,caret.Line);
			}
		}

		internal void SetCaretPosition(Point value)
		{
			ICSharpCode.TextEditor.Caret caret = this.GetActiveTextArea.Caret;
			
			caret.Line = value.Y;
			caret.Column = value.X;
		}

		internal int FirstVisibleLine
		{
			get 
			{
				return GetActiveTextArea.TextView.FirstPhysicalLine;
			}
		}

		internal void Unindent()
		{
			new UnindentAction().Execute(GetActiveTextArea);
		}

		internal void Indent()
		{
			new IndentAction().Execute(GetActiveTextArea);
		}

		internal void Comment()
		{
			new CommentAction().Execute(GetActiveTextArea);
		}

		internal void Uncomment()
		{
			new UncommentAction().Execute(GetActiveTextArea);
		}

		internal void ExecuteDelete()
		{
			new Delete().Execute(GetActiveTextArea);
		}

		internal void InsertText(string text)
		{
			int caret = textEditorControl1.ActiveTextAreaControl.Caret.Offset;
			textEditorControl1.Document.Replace(caret,0,text);
		}

		internal void Paste()
		{
			new ICSharpCode.TextEditor.Actions.Paste().Execute(GetActiveTextArea);
		}

		internal void Undo()
		{
			new ICSharpCode.TextEditor.Actions.Undo().Execute(GetActiveTextArea);
		}

		internal void Redo()
		{
			new ICSharpCode.TextEditor.Actions.Redo().Execute(GetActiveTextArea);
		}

		internal void SelectAll()
		{
			new SelectWholeDocument().Execute(GetActiveTextArea);
		}

		internal void Cut()
		{
			new ICSharpCode.TextEditor.Actions.Cut().Execute(GetActiveTextArea);
		}

		internal void Copy()
		{
			new ICSharpCode.TextEditor.Actions.Copy().Execute(GetActiveTextArea);
		}

		/// <summary>
		/// A negative line or column is ignored; otherwise the caret moves, the editor takes focus
		/// and the view is centered on the line.
		/// </summary>
		internal void GoToLineColumn(int line,int column)
		{
			if(line >= 0 && column >= 0)
			{
				this.GetActiveTextArea.Caret.Line = line;
				this.GetActiveTextArea.Caret.Column = column;
				textEditorControl1.Focus();
				textEditorControl1.ActiveTextAreaControl.CenterViewOn(line,-1);
			}
		}

		internal void GoToLine(int line)
		{
			GoToLineColumn(line,0);
		}

		/// <summary>
		/// Selects the specified number of characters at the specified Position.
		/// </summary>
		internal void SelectOffsetRange(int pos, int length)
		{
			// GoToLine leaves the caret at column 0, so Caret.Offset is the line start and pos
			// minus it is the column, e.g. a line starting at 100 with pos 107 gives column 7.
			this.GoToLine(this.GetActiveTextArea.Document.GetLineNumberForOffset(pos));
			this.GetActiveTextArea.Caret.Column = (pos - this.GetActiveTextArea.Caret.Offset);
			textEditorControl1.ActiveTextAreaControl.SelectionManager.SetSelection(this.GetActiveTextArea.Document.OffsetToPosition(pos),this.GetActiveTextArea.Document.OffsetToPosition(pos + length));
		}

		#region breakpoints
		/// <summary>
		/// Matches every marker, so RemoveAll with it empties the MarkerStrategy.
		/// </summary>
		static private bool MyPreditate(TextMarker marker)
		{
			return true;
		}
		/// <summary>
		/// Drops every marker, including error underlines and lime stop markers, and re-adds only
		/// those still listed in hashTable; it runs before each compilation.
		/// </summary>
		private void ResetAllBreakpointsColor()
		{
			this.MarkerStrategy.RemoveAll(new Predicate<TextMarker>(Editor.MyPreditate));
			foreach (TextMarker m in hashTable.Values)
			{
				this.MarkerStrategy.AddMarker(m);
			}
			textEditorControl1.Refresh();
		}

		/// <summary>
		/// Used for compile errors: a wave underline over the error span, not entered in hashTable,
		/// so the next ResetAllBreakpointsColor removes it.
		/// </summary>
		private void AddBreakPoint(int offset,int length, Color color, string ToolTip)
		{			
			TextMarker m = new TextMarker(offset,length,TextMarkerType.WaveLine, color);
			if (ToolTip != null && ToolTip!="") 	m.ToolTip = ToolTip;
			this.MarkerStrategy.AddMarker(m);
			textEditorControl1.Refresh();
		}
 
		/// <summary>
		/// Colors a whole line as a solid block; a line past the end of the document is ignored,
		/// and the marker is not kept in hashTable.
		/// </summary>
		private void AddBreakPointByLine (int line, Color color, string ToolTip)
		{
			if (line >= textEditorControl1.Document.LineSegmentCollection.Count) return;

			LineSegment lineSegment = textEditorControl1.Document.LineSegmentCollection[line];

			TextMarker m = new TextMarker(lineSegment.Offset,lineSegment.Length,TextMarkerType.SolidBlock, color);
			m.ToolTip = ToolTip;
			this.MarkerStrategy.AddMarker(m);

			textEditorControl1.Refresh();
		}

		internal int BreakPointCount
		{
			get 
			{
				SynchronizeBreakpointsArray();
				return this.hashTable.Count;
			}
		}

		/// <summary>
		/// Strips the 12-character "breakpoint #" prefix and parses the rest, e.g. "breakpoint #42"
		/// gives 42; disabled entries and stop lines are skipped, and the list holds boxed ints.
		/// </summary>
		internal ArrayList GetBreakpointLines()
		{
			SynchronizeBreakpointsArray();
			ArrayList res = new ArrayList();
			foreach(TextMarker m in hashTable.Values)
			{
				if (!m.ToolTip.StartsWith("disabled ") && !m.ToolTip.StartsWith("stopline "))
					res.Add(Int32.Parse(m.ToolTip.Substring(12, m.ToolTip.Length-12)));
			}
			return res;
		}

		/// <summary>
		/// Toggles the breakpoint on a line: when its "offset$length" key already exists, the
		/// marker is removed instead. A new breakpoint on a line that already shows a stop line
		/// gets length 0, so the yellow stop line stays visible.
		/// </summary>
		private void AddIconBarBreakPoint(int offset, int length, int line_number)
		{
			SynchronizeBreakpointsArray();

			TextMarker m = new TextMarker(offset, length,TextMarkerType.SolidBlock, Color.Brown);
			m.ToolTip = "breakpoint #" + line_number;

			if (hashTable.ContainsKey(offset + "$" + length)) 
			{
				RemoveIconBarBreakPoint(m);
				return;
			}

			foreach (TextMarker mm in this.MarkerStrategy.TextMarker)
			{
				if (mm.ToolTip != null)
				{
					if (mm.ToolTip == "stopline #" + line_number) m.Length = 0;
				}
			}

			hashTable[offset + "$" + length] = m;
			
			this.MarkerStrategy.AddMarker((TextMarker)hashTable[offset + "$" + length]);
			textEditorControl1.Refresh();
		}

		/// <summary>
		/// Turns a line index into the line's offset and length and toggles its breakpoint; an
		/// index outside the document shows an error box instead.
		/// </summary>
		private void AddIconBarBreakPointStopLine(int line)
		{
			List<LineSegment> lines = textEditorControl1.Document.LineSegmentCollection;
			if (line >= 0 && line < lines.Count)
			{
				LineSegment currentLine = lines[line];

				AddIconBarBreakPoint(currentLine.Offset, currentLine.Length, line);
			}
			else
			{
				MessageBox.Show(Resources.getResource("builder.editorform.wrong_breakpoint_place"), Const.getBuilderName(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
			}
		}


		internal void ToggleBreakpointAtCaret()
		{
			AddIconBarBreakPointStopLine(textEditorControl1.ActiveTextAreaControl.Caret.Line);
		}


		/// <summary>
		/// Removes only markers tracked in hashTable; error underlines and untracked lime markers
		/// remain.
		/// </summary>
		internal void ClearBreakpoints()
		{
			SynchronizeBreakpointsArray();
			foreach(TextMarker m in hashTable.Values)
			{
				this.MarkerStrategy.RemoveMarker(m);
			}
			hashTable.Clear();
			textEditorControl1.Refresh();
		}

		/// <summary>
		/// The argument is a freshly built marker, so the matching marker in the strategy is looked
		/// up by offset and type, with either the same color or white (disabled); the last match
		/// wins. If none matches, RemoveMarker gets the argument itself.
		/// </summary>
		private void RemoveIconBarBreakPoint(TextMarker m)
		{
			SynchronizeBreakpointsArray();
			TextMarker marker = m;
			foreach(TextMarker mm in this.MarkerStrategy.TextMarker)
			{
				if (mm.Color == m.Color || mm.Color == Color.White)
				if (mm.Offset == m.Offset && mm.TextMarkerType == m.TextMarkerType) marker = mm;
			}
			this.MarkerStrategy.RemoveMarker(marker);
			hashTable.Remove(m.Offset + "$" + m.Length);
			textEditorControl1.Refresh();
		}

		/// <summary>
		/// Rebuilds the table, keeping only entries whose marker is still in MarkerStrategy. A new
		/// table is filled because removing keys from a Hashtable while enumerating it throws.
		/// </summary>
		private void SynchronizeBreakpointsArray()
		{
			Hashtable m_array = new Hashtable();
			foreach (object x in hashTable.Keys)
			{
				if ((this.MarkerStrategy.TextMarker.Contains((TextMarker)(hashTable[x]))))
				{
					m_array[x] = hashTable[x];
				}
			}
			hashTable = m_array;
		}

		/// <summary>
		/// Shows the yellow stop line for a paused line: a breakpoint on that line is shrunk to
		/// length 0 so the yellow block shows through, then the view scrolls to the line. A line
		/// index outside the document throws from the list indexer.
		/// </summary>
		private void RemoveIconBarBreakPointStopLine(int line)
		{
			SynchronizeBreakpointsArray();
			foreach (TextMarker mm in this.MarkerStrategy.TextMarker)
			{
				if (mm.ToolTip == "breakpoint #" + line)
				{
					mm.Length = 0;
					break;
				}
			}

			List<LineSegment> lines = textEditorControl1.Document.LineSegmentCollection;
			LineSegment currentLine = lines[line];

			TextMarker m = new TextMarker(currentLine.Offset, currentLine.Length, TextMarkerType.SolidBlock, Color.Yellow);
			m.ToolTip = "stopline #" + line;

			this.MarkerStrategy.AddMarker(m);
			textEditorControl1.ActiveTextAreaControl.ScrollTo(line);
			textEditorControl1.Refresh();
		}

		/// <summary>
		/// Removes the first stop line and parses its line from after the 10-character "stopline #"
		/// prefix. The loop breaks right after the removal so it does not go on over the changed
		/// list. The breakpoint on that line then gets back its full length; with no stop line,
		/// line stays 0.
		/// </summary>
		internal void ClearStopLine()
		{
			SynchronizeBreakpointsArray();
			int line=0;
			foreach (TextMarker mm in this.MarkerStrategy.TextMarker)
			{
				if (mm.ToolTip.StartsWith("stopline #"))
				{
					MarkerStrategy.RemoveMarker(mm);
					line = Int32.Parse(mm.ToolTip.Substring(10,mm.ToolTip.Length-10));
					break;
				}
			}
			foreach(TextMarker m in this.MarkerStrategy.TextMarker)
			{
				if (m.ToolTip == "breakpoint #" + line)
				{
					m.Length = textEditorControl1.Document.LineSegmentCollection[line].Length;
				}
			}			
			textEditorControl1.Refresh();
		}

		/// <summary>
		/// Checks each breakpoint against the executable's list, whose entries start with "line$".
		/// line_number goes by ref into RealToVirtual, except for StoredQuery modules, and the
		/// value it has afterwards is what gets matched. An unmatched or invalid breakpoint gets
		/// the "disabled " prefix, length 0 and white color.
		/// </summary>
		private void AddIconBarBreakPoints(ArrayList breakpoints)
		{
			SynchronizeBreakpointsArray();
			for (int i=this.MarkerStrategy.TextMarker.Count-1;i>=0;i--)
			{
				TextMarker m = this.MarkerStrategy.TextMarker[i];
				if (m.ToolTip.StartsWith("breakpoint #"))
				{
					int line_number=Int32.Parse(m.ToolTip.Substring(12,m.ToolTip.Length-12));
					int virtualLine = 0;
					bool valid = true;
                    if (ProjectModule.ModuleLanguage != ProgramLanguage.StoredQuery)
					{
						valid = ProjectModule.CodeLinesCollection.RealToVirtual(ref line_number,ref virtualLine);
					}
					bool found = false;
					foreach(string s in breakpoints)
					{
						if (s.StartsWith(line_number + "$")) 
						{
							found = true;
							break;
						}
					}
					if (!found || !valid)
					{
						m.ToolTip = "disabled " + m.ToolTip;
						m.Length = 0;
						m.Color = Color.White;
					}
				}
			}
			textEditorControl1.Refresh();
		}

		internal void SyncBreakpointsWithExecutable()
		{
			if (ProjectModule != null)
				if (ProjectModule.BaseExecutable != null)
					AddIconBarBreakPoints(ProjectModule.BaseExecutable.GetBreakPoints());
		}

		/// <summary>
		/// Re-enables disabled breakpoints: the line number follows the 21-character "disabled
		/// breakpoint #" prefix, the first 9 characters ("disabled ") are removed, and the marker
		/// again spans the whole line.
		/// </summary>
		private void RemoveIconBarBreakPointStopLine2()
		{
			SynchronizeBreakpointsArray();
			string z;
			foreach(TextMarker m in this.MarkerStrategy.TextMarker)
			{
				if (m.ToolTip.StartsWith("disabled breakpoint #"))
				{
					z = m.ToolTip.Substring(21,m.ToolTip.Length-21);
					m.ToolTip = m.ToolTip.Remove(0,9);
					m.Length = textEditorControl1.Document.LineSegmentCollection[Int32.Parse(z)].Length;
				}
			}			
			textEditorControl1.Refresh();
		}

		#endregion

		#region eventhandling
		/// <summary>
		/// After any edit, marks the editor dirty and rebuilds hashTable from the current markers.
		/// Each tracked marker's tooltip line number is recomputed from its current offset, and its
		/// key from its current offset and length; markers with other or null tooltips are left
		/// out.
		/// </summary>
		private void TextDocumentChanged(object sender, DocumentEventArgs e)
		{
			TextDocumentChanged(true);	

			hashTable.Clear();
			foreach(TextMarker m in e.Document.MarkerStrategy.TextMarker)
			{
				if (m.ToolTip != null)
				{
					if (m.ToolTip.StartsWith("breakpoint #"))
					{
						m.ToolTip = "breakpoint #" + textEditorControl1.Document.OffsetToPosition(m.Offset).Y;
						hashTable[m.Offset + "$" + m.Length] = m;
					}
					else if (m.ToolTip.StartsWith("disabled breakpoint #"))
					{
						m.ToolTip = "disabled breakpoint #" + textEditorControl1.Document.OffsetToPosition(m.Offset).Y;
						hashTable[m.Offset + "$" + m.Length] = m;
					}
					else if (m.ToolTip.StartsWith("stopline #"))
					{
						m.ToolTip = "stopline #" + textEditorControl1.Document.OffsetToPosition(m.Offset).Y;
						hashTable[m.Offset + "$" + m.Length] = m;
					}
				}
			}
		}

		/// <summary>
		/// A click restarts searching from the caret and drops any search range. Filtered editors
		/// stop there, as do clicks right of the icon bar. Otherwise the pixel row is turned into a
		/// visible line, e.g. mouseY 45 scrolled 150 pixels with 15 pixel font gives 13, then into
		/// a document line through GetFirstLogicalLine, and that line's breakpoint is toggled.
		/// </summary>
		private void handleCaretPosChanged(object sender, EventArgs e)
		{
			currentSearchIndex = this.GetActiveTextArea.Caret.Offset;
			SelectionStart = -1;
			SelectionEnd = -1;

			if (m_isFiltered) return;
			TextArea textArea = textEditorControl1.ActiveTextAreaControl.TextArea;

			if (mouseX > textArea.IconBarMargin.Size.Width) return;

			int y = (mouseY + textArea.VirtualTop.Y) / textArea.TextView.FontHeight;
			int realLine = textArea.Document.GetFirstLogicalLine(y);
			AddIconBarBreakPointStopLine(realLine);
		}

		/// <summary>
		/// Returns the identifier under the mouse, or "" at end of text or on a non-alphanumeric
		/// character. The hovered character must be a letter or digit, but the word then grows both
		/// ways over letters, digits, '_' and '@', e.g. hovering the v of "my_var1" gives
		/// "my_var1". An IndexOutOfRangeException also gives "".
		/// </summary>
		private string GetWordAt()
		{
			TextArea textArea = textEditorControl1.ActiveTextAreaControl.TextArea;
			Point realMousePos = textArea.TextView.GetLogicalPosition(mouseX - textArea.TextView.DrawingPosition.X,mouseY - textArea.TextView.DrawingPosition.Y);
			
			int offset;
			try
			{
				offset = textArea.Document.PositionToOffset(new Point(realMousePos.X,realMousePos.Y));
				if (offset == textArea.Document.TextLength || !(Char.IsDigit(textArea.Document.GetCharAt(offset)) || Char.IsLetter(textArea.Document.GetCharAt(offset))) ) return "" ;

				string result = textArea.Document.GetCharAt(offset).ToString();
				int index;
				char ch;
				
				if (offset < textArea.Document.TextLength - 1)
				{
					index = offset + 1;
					ch = textArea.Document.GetCharAt(index);
					while (Char.IsLetter(ch) || Char.IsDigit(ch) || ch == '_' || ch == '@')
					{
						result += ch;
						index++;
						if (index >= textArea.Document.TextLength) break;
						ch = textArea.Document.GetCharAt(index);
					}
				}
				if (offset > 0)
				{
					index = offset - 1;
					ch = textArea.Document.GetCharAt(index);
					while (Char.IsLetter(ch) || Char.IsDigit(ch) || ch == '_' || ch == '@')
					{
						result = ch + result;
						index--;
						if (index < 0) break;
						ch = textArea.Document.GetCharAt(index);
					}
				}
				return result;
			}
			catch (IndexOutOfRangeException)
			{
				return "";
			}
		}

		/// <summary>
		/// Replays the last mouse position so the hover tooltip is recomputed, e.g. when a break is
		/// reached without the mouse moving.
		/// </summary>
		private void GetTheMostRecentData()
		{
			m_MyMouseMove(this, new MouseEventArgs(MouseButtons.None, 0, mouseX,mouseY,0));
		}

		/// <summary>
		/// While execution is paused at a break, the hovered word is looked up as a runtime
		/// variable and shown as "word = value". Otherwise the tooltip shows call help when the
		/// word is a registered function. Filtered editors skip all of this, so their stored mouse
		/// position is not updated.
		/// </summary>
		private void m_MyMouseMove(object sender, MouseEventArgs ea)
		{
			if (m_isFiltered) return;
			mouseX = ea.X;
			mouseY = ea.Y;
			m_oldToolTip = m_lastToolTip;
			m_lastToolTip = "";

			if (m_trading != null && m_trading.IsBreakToDebug())
			{
				string word = GetWordAt();			
				
				object variable = m_trading.FindVariableByName(word);
		
				if (variable != null)
				{
					string val = m_trading.VariableAsString(variable);

					m_lastToolTip = word + " = " + val;
				}
			}
			else
			{
				//tooltip intellisense provider`s code
				string word = GetWordAt();

                if (textEditorControl1.intellisenseDataProvider != null)
                {
                    FunctionInsightProvider insightProvider = textEditorControl1.intellisenseDataProvider.IsRegisteredFunction(word);

                    if (insightProvider != null)
                        m_lastToolTip = insightProvider.GetInsightData(0);
                }
			}

			if (m_oldToolTip != m_lastToolTip)
				toolTip1.SetToolTip(this.GetActiveTextArea,m_lastToolTip);
		}

		/// <summary>
		/// ActiveToggle subscribers hear each time the dirty flag flips either way.
		/// </summary>
		internal void AddChanged(EventHandler value)
		{
			ActiveToggle += value;
		}

		internal void RemoveChanged(EventHandler value)
		{
			ActiveToggle -= value;
		}

		private void NotectActiveToggle()
		{
			if (ActiveToggle != null)
				ActiveToggle(this, EventArgs.Empty);
		}

		private void TextDocumentChanged(bool to)
		{
			if (m_docChanged != to)
			{				
				m_docChanged = to;
				NotectActiveToggle();
			}
		}

		public bool IsChanged
		{
			get
			{
				return m_docChanged;
			}
		}
		
		/// <summary>
		/// Reading the text through this method also clears the dirty flag and can fire
		/// ActiveToggle.
		/// </summary>
		public string GetText()
		{
			TextDocumentChanged(false);
			return SourceText;
		}
 
		/// <summary>
		/// Inits search with set current serach index as current caret position
		/// </summary>
		public void InitSearch()
		{
			currentSearchIndex = textEditorControl1.ActiveTextAreaControl.Caret.Offset;
			SelectionStart = SelectionEnd = -1;
		}

		/// <summary>
		/// Resets the current search index to run from the begining of the text.
		/// </summary>
		/// <param name="options">finding options</param>
		public void ResetCurrentSearchIndex(IFindOptions options)
		{
			if (options.FindPlace == FindPlaces.Selection)
			{
				if (options.SearchUp) currentSearchIndex = SelectionEnd;
				else currentSearchIndex = SelectionStart;
				return;
			}
			else 
			{
				if (options.SearchUp) currentSearchIndex = SourceText.Length;
				else currentSearchIndex = 0;
				
			}
			SelectionStart = SelectionEnd = -1;
		}

		public bool HasSomethingSelected
		{
			get
			{
				return this.GetActiveTextArea.SelectionManager.HasSomethingSelected;
			}
		}

		/// <summary>
		/// Searchs the specified string coresponding to the specified search options.
		/// </summary>
		/// <param name="what">What text should be searched?</param>
		/// <param name="options">Search options</param>
		/// <param name="quiteMode">If true no background selection of the founded entry will be shown.</param>
		/// <returns>The index of the first match. If no matches found (-1) will be returned.</returns>
		public int Search(string what, IFindOptions options, bool quiteMode)
		{
			int result = -1;

			string all = SourceText;
			int from, to;

			SetSearchRange(all, out from, out to, options.SearchUp);

			result = SearchPrivate(all, what, from, to, options);

			if (result > -1 && !quiteMode) this.SelectWordBorderByIndex(result, what.Length);

			if (result > -1) 
			{
				// Searching up moves the index to the start of the match. Searching down moves it
				// past the end of the match, so the same hit is not found again.
				if (options.SearchUp) currentSearchIndex = result;
				else currentSearchIndex = result + what.Length;
			}

			return result;
		}

		/// <summary>
		/// Down gives [currentSearchIndex, length) and up gives [0, currentSearchIndex), each
		/// clamped to the saved selection; e.g. 100 characters, index 40 and selection 10..60 give
		/// 40..60 down and 10..40 up.
		/// </summary>
		private void SetSearchRange(string all, out int from, out int to, bool searchUp)
		{
			from = 0;
			
			to = all.Length;
			
			if (searchUp) to = currentSearchIndex;
			else from = currentSearchIndex;

			if (SelectionStart != -1 && from < SelectionStart) from = SelectionStart;
			if (SelectionEnd != -1 && to > SelectionEnd) to = SelectionEnd;
		}

		/// <summary>
		/// Search the specified string within the specified range
		/// </summary>
		/// <param name="all">The text to search in</param>
		/// <param name="what">What text should be searched?</param>
		/// <param name="from">Start of the search range</param>
		/// <param name="to">End of the search range</param>
		/// <param name="options">Search options</param>
		/// <returns>The index of the first match. If no matches found (-1) will be returned.</returns>
		private int SearchPrivate(string all, string what, int from, int to, IFindOptions options)
		{
			if (options.WholeWord)
			{
				// The regex runs on the substring only, so its match indexes are relative to from
				// and are shifted back below.
				MatchCollection matches = System.Text.RegularExpressions.Regex.Matches(all.Substring(from, to - from), @"\b" + Regex.Escape(what) + @"\b", options.MatchCase ? RegexOptions.None : RegexOptions.IgnoreCase);
                
				Match lastMatch = null;

				if (matches.Count == 0) return -1;

				if (options.SearchUp)
				{
					lastMatch = matches[matches.Count - 1];
				}
				else
				{
					lastMatch = matches[0];
				}

				int result = lastMatch.Index;
				if (result != -1) result = lastMatch.Index + from;
				return result;
			}
			else
			{
				// LastIndexOf scans backward from index to-1 across to-from characters, which
				// covers [from, to), as the whole-word branch does.
				if (options.SearchUp) return to == 0 ? -1 : all.LastIndexOf(what, to - 1, to - from, options.MatchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
				return all.IndexOf(what, from, to - from, options.MatchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
			}
		}

		/// <summary>
		/// Replaces currntly selected text to specified 'to' text
		/// only if selected text equals 'what' text. Otherwise false will be returned.
		/// </summary>
		/// <param name="what"></param>
		/// <param name="to"></param>
		/// <returns></returns>
		public bool Replace(string what, string to, IFindOptions options)
		{
			if (!this.GetActiveTextArea.SelectionManager.HasSomethingSelected) return false;

			string selectedText = this.GetActiveTextArea.SelectionManager.SelectedText;
			if (selectedText == what)
			{
				//Replace
				ISelection selection = this.GetActiveTextArea.SelectionManager.SelectionCollection[0];
				int result = selection.Offset;

				textEditorControl1.Document.Replace(selection.Offset, selection.Length, to);
				currentSearchIndex = result + to.Length;
				if (options.SearchUp) currentSearchIndex = result;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Replaces all texts that equal 'what' to 'to' text.
		/// </summary>
		/// <param name="what"></param>
		/// <param name="to"></param>
		/// <returns></returns>
		public bool ReplaceAll(string what, string to, IFindOptions options, bool inSelection)
		{
			// Escaping makes the search text literal, and doubling '$' makes the replacement
			// literal too, so "$1" is inserted as typed instead of as a group reference.
			what = Regex.Escape(what);
			if (to != null) to = to.Replace("$", "$$");
			if (options.WholeWord)
			{
				what = @"\b" + what + @"\b";
			}
			// Only the selection holding the caret is rewritten, by rebuilding the whole text;
			// with no selection there, nothing changes and true is still returned.
			if (inSelection)
			{
				ISelection selected = this.GetActiveTextArea.SelectionManager.GetSelectionAt(this.GetActiveTextArea.Caret.Offset);
				if (selected != null)
				{			
                    string newText = Regex.Replace(textEditorControl1.Text.Substring(selected.Offset, selected.EndOffset - selected.Offset), what, to, options.MatchCase ? RegexOptions.None : RegexOptions.IgnoreCase);

                    string result = textEditorControl1.Text.Remove(selected.Offset, selected.EndOffset-selected.Offset);
                    result = result.Insert(selected.Offset, newText);
                    textEditorControl1.Text = result;
				}
			}
			else textEditorControl1.Text = Regex.Replace(textEditorControl1.Text, what, to, options.MatchCase ? RegexOptions.None : RegexOptions.IgnoreCase);
			return true;
		}

		/// <summary>
		/// Sets the startSearchFrom property to the offset that is the beginning of the selection also
		/// the selected text will be saved to the property index and length
		/// </summary>
		public void SetSelectionRange(IFindOptions options)
		{
			ISelection selected = this.GetActiveTextArea.SelectionManager.GetSelectionAt(this.GetActiveTextArea.Caret.Offset);
			
			if (selected != null)
			{
                SelectionStart = selected.Offset;
                SelectionEnd = selected.EndOffset;
				if (options.SearchUp) currentSearchIndex = SelectionEnd;
				else currentSearchIndex = SelectionStart;
			}
		}

		/// <summary>
		/// Outs the "start" and "end" global offsets of the selection and 
		/// returns the text of selection if some created in current text area
		/// or return null otherwise
		/// </summary>
		/// <param name="start"></param>
		/// <param name="end"></param>
		public string GetSelectionParams(out int start, out int end)
		{
			ISelection selected = this.GetActiveTextArea.SelectionManager.GetSelectionAt(this.GetActiveTextArea.Caret.Offset);
			
			if (selected != null)
			{
				start = selected.Offset;
				end = selected.EndOffset;
				return selected.SelectedText;
			}
			start = -1;
			end = -1;
			return null;
		}

		/// <summary>
		/// Reselects the saved search range and moves the caret to its start; nothing happens
		/// unless both ends are set.
		/// </summary>
		public void RestoreSelection()
		{
			if (SelectionStart != -1 && SelectionEnd != -1)
			{
				Point start = textEditorControl1.Document.OffsetToPosition(SelectionStart);
				Point end = textEditorControl1.Document.OffsetToPosition(SelectionEnd);

				textEditorControl1.ActiveTextAreaControl.SelectionManager.ClearSelection();
				textEditorControl1.ActiveTextAreaControl.SelectionManager.SetSelection(start,end);
				GoToLineColumn(start.Y,start.X);
			}
		}

		/// <summary>
		/// Leaves the search index at the end of the match; Search then moves it back to the start
		/// when searching up.
		/// </summary>
		private void SelectWordBorderByIndex(int index, int length)
		{
			Point start = textEditorControl1.Document.OffsetToPosition(index);
			Point end = textEditorControl1.Document.OffsetToPosition(index + length);

			textEditorControl1.ActiveTextAreaControl.SelectionManager.ClearSelection();
			textEditorControl1.ActiveTextAreaControl.SelectionManager.SetSelection(start,end);
			GoToLineColumn(start.Y,start.X);

			currentSearchIndex = index + length;
		}

		public int GetColumnByOffset(int offset)
		{
			return this.GetActiveTextArea.Document.OffsetToPosition(offset).X;
		}

		public string GetLine(int offset)
		{
			return this.GetActiveTextArea.Document.GetText(this.GetActiveTextArea.Document.GetLineSegmentForOffset(offset));
		}

		#endregion
		#region  PTLCompilerServices.ProjectModule.Compilation event handling
        /// <summary>
        /// Compilation events can arrive off the UI thread, so the handler re-invokes itself on the
        /// editor's thread. The marker reset then clears the previous compilation's error
        /// underlines.
        /// </summary>
        private void m_projectModule_BeforeCompilation(object sender, EventArgs e)
        {
			if (textEditorControl1.InvokeRequired)
			{
				textEditorControl1.Invoke(new EventHandler(m_projectModule_BeforeCompilation), new object[] {sender,e});
				return;
			}

			ResetAllBreakpointsColor();
        }

		/// <summary>
		/// A failed compilation underlines the error span in red with the error text as tooltip; in
		/// every case the combos are refilled from the new descriptors.
		/// </summary>
		private void m_projectModule_AfterCompilation(ProjectModule sender, CompilationEventArgs e)
		{
			if (textEditorControl1.InvokeRequired)
			{
				textEditorControl1.Invoke(new CompilationEventHandler(m_projectModule_AfterCompilation), new object[] {sender,e});
				return;
			}

			if (!e.Successful)
			{
				AddBreakPoint(e.StartChar, e.CharsCount, Color.Red, e.ErrorText);
			}

			CreateData();
		}
		#endregion
		#region Debug event handling

		private void Breakpoint_Set(StartupController sender, ScriptErrorEventArgs e)
		{ 
			if (textEditorControl1.InvokeRequired)
			{
				textEditorControl1.Invoke(new DiagnosticErrorHandler(Breakpoint_Set), new object[] {sender,e});
				return;
			}

			// Only debugger events for this editor's module apply; an editor without a module
			// (the workspace's empty editor) takes none.
			if (m_projectModule != null && e.Module == m_projectModule.Name && e.Enabled)
			{
				// AddIconBarBreakPointStopLine toggles, so when this line already carries a
				// breakpoint with the same offset and length, that breakpoint is removed.
				AddBreakPointByLine(e.StartLine, Color.Lime, e.Message);
				AddIconBarBreakPointStopLine(e.StartLine);
			}
		}
		private void Breakpoint_Reset(object sender, EventArgs e)
		{
			if (textEditorControl1.InvokeRequired)
			{
				textEditorControl1.Invoke(new EventHandler(Breakpoint_Reset), new object[] {sender,e});
				return;
			}

			// Removes the yellow stop line and gives the breakpoint under it back its full length.
			ClearStopLine();
		}

		private void Breakpoint_Link(StartupController sender, ScriptWarningEventArgs e)
		{
			if (textEditorControl1.InvokeRequired)
			{
				textEditorControl1.Invoke(new ScriptWarningHandler(Breakpoint_Link), new object[] {sender,e});
				return;
			}

			// For this module only: shows the yellow stop line at the reached line and refreshes
			// the hover tooltip so variables show their values at the break.
			if (m_projectModule != null && e.Module == m_projectModule.Name && e.Enabled) 
			{
				RemoveIconBarBreakPointStopLine(e.StartLine);
				GetTheMostRecentData();
			}
		}

		#endregion
		#region CreateData

		/// <summary>
		/// Fills both combos from the intellisense descriptors; filtersCombo exists only in
		/// external mode, hence the null checks. The flag keeps the first-item selection from
		/// moving the caret.
		/// </summary>
		private void CreateData()
		{
			if(m_projectModule == null) return;
			userDataCombo.Items.Clear();
			if(filtersCombo!=null) filtersCombo.Items.Clear();
            
			IEnumerable descriptors = m_projectModule.GetDescriptors(DescriptorSource.FromIntellisense);
			foreach (IDescriptor descr in descriptors)
			{
				userDataCombo.Items.Add(descr);
				if(filtersCombo!=null) filtersCombo.Items.Add(new DescriptorListItem(descr));
			}

			userDataComboInitializing = true;
			if (userDataCombo.Items.Count>0) userDataCombo.SelectedIndex = 0;
			if ((filtersCombo != null) && (filtersCombo.Items.Count > 0)) filtersCombo.SelectedIndex = 0; 
			userDataComboInitializing = false;
		}
	
		/// <summary>
		/// Shared by both combos; in external mode the toolbar combo's item wins. PositionInText is
		/// used as a line number, and -1 means the item has no position.
		/// </summary>
		private void handleSelectedIndexChange(object sender, EventArgs e)
		{
			IDescriptor selectedItem = userDataCombo.SelectedItem as IDescriptor;
			if ((m_external) && (filtersCombo.SelectedItem != null)) selectedItem = (((DescriptorListItem)(filtersCombo.SelectedItem)).descriptor);

			if (selectedItem == null || userDataComboInitializing) return;
			if (selectedItem.PositionInText != -1) GoToLine(selectedItem.PositionInText);
		}
		
		#region Draw userDataCombo Items
		private Rectangle recCb = Rectangle.Empty;
		private static Bitmap funcBmp;
		private static Bitmap variableBmp;
		private static Bitmap constantBmp;
		private Bitmap bmp;
		private IDescriptor listedObject;
		private static StringFormat strFormat;
		/// <summary>
		/// The bitmaps and string format are static and so shared by every editor; each call
		/// reloads them.
		/// </summary>
		private void InitializeBitmaps()
		{
			recCb = Rectangle.Empty;
			funcBmp = Resources.getBmp("resources.main.function.gif");
			variableBmp = Resources.getBmp("resources.main.variable.gif");
			constantBmp = Resources.getBmp("resources.main.constant.gif");

			strFormat = new StringFormat();
			strFormat.Alignment = StringAlignment.Near;
			strFormat.LineAlignment = StringAlignment.Center;

			strFormat.FormatFlags = StringFormatFlags.NoWrap;
			strFormat.Trimming = StringTrimming.EllipsisCharacter;
		}

		/// <summary>
		/// Owner-draws each descriptor with its type icon in the left 20 pixels and the name after
		/// it, adding "()" for functions. Index -1 draws the centered placeholder, and the
		/// alignment is set back because strFormat is shared.
		/// </summary>
		private void handleDrawItem(object sender, DrawItemEventArgs e)
		{
			e.DrawBackground();

			if(userDataCombo.SelectedIndex == e.Index) e.DrawFocusRectangle();
			recCb = e.Bounds;

			string s = "";
			if(e.Index !=-1)
			{
				listedObject = userDataCombo.Items[e.Index] as IDescriptor;
					
				switch (listedObject.DescriptorType)
				{
					case DescriptorType.Function:
						bmp = funcBmp;
						s="()";
						break;
					case DescriptorType.Variable:
						bmp = variableBmp;
						break;
					case DescriptorType.Const:
						bmp = constantBmp;
						break;
					default:
						bmp = null;
						break;
				}

				if(bmp != null && e.Index != -1)
				{
					e.Graphics.DrawImageUnscaled(bmp,recCb);
				}

				recCb.Width -= 20;
				recCb.X += 20;

				if(listedObject != null) 
				{
					e.Graphics.DrawString(listedObject.Name + s,e.Font,Brushes.Black,recCb,strFormat);
				}
			}
			else
			{
				listedObject = null;
				strFormat.Alignment = StringAlignment.Center;
				e.Graphics.DrawString("[List of user functions and variables will be allowed after compilation]",
					e.Font,Brushes.DimGray,recCb,strFormat);
				strFormat.Alignment = StringAlignment.Near;
			}
		}
		#endregion

		#region DragAndDrop
		/// <summary>
		/// Inserts the name of a dropped descriptor at the caret; any other dropped data is
		/// ignored.
		/// </summary>
		private void textEditorControl1_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			LookupItem data = null;

			if (e.Data.GetDataPresent(typeof(LookupItem))) 
			{
				data = (LookupItem) e.Data.GetData(typeof(LookupItem));
			}

			if (data != null && data.Value != null && data.Value is IDescriptor)
			{
				GetActiveTextArea.InsertString(((IDescriptor)data.Value).Name);
			}
		}

		/// <summary>
		/// Only lookup items may be dropped, and only as a copy.
		/// </summary>
		private void textEditorControl1_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(LookupItem))) 
			{
				e.Effect = DragDropEffects.Copy;
			} 
			else 
			{
				e.Effect = DragDropEffects.None;
			}
		}

		#endregion

		#endregion

		/// <summary>
		/// Reports the caret line and column to the builder each time the caret moves.
		/// </summary>
		private void handleCaretPositionSetOnTextLabel_PositionChanged(object sender, EventArgs e)
		{
			if (Builder.Instance != null)
			{
				Builder.Instance.SetLineColumn(this.textEditorControl1.ActiveTextAreaControl.Caret.Line,this.textEditorControl1.ActiveTextAreaControl.Caret.Column);
			}
		}

		#region Editors Actions

		/// <summary>
		/// Reuses ToggleComment with a tab as the comment text: inserting does nothing and removal
		/// strips a tab, so this action can only take indentation away.
		/// </summary>
		private class UnindentAction : ToggleComment
		{
			protected override bool UseTrimLines
			{
				get{return false;}
			}

			protected override bool ShouldComment(IDocument document,string comment, 
				ISelection selection, int startLine, int endLine) 
			{
				return base.ShouldComment(document, "\t", selection, startLine, endLine);
			}
			
			protected override void SetCommentAt(IDocument document, string comment, 
				ISelection selection, int y1, int y2) 
			{
			}
				
			protected override void RemoveCommentAt(IDocument document, string comment, 
				ISelection selection, int y1, int y2) 
			{
				base.RemoveCommentAt(document,"\t", selection, y1, y2);
			}
		}

		/// <summary>
		/// Always takes the insert branch with a tab, and removal does nothing, so each run adds
		/// one indentation level.
		/// </summary>
		private class IndentAction : ToggleComment
		{
			protected override bool UseTrimLines
			{
				get{return false;}
			}

			protected override bool ShouldComment(IDocument document, string comment, 
				ISelection selection, int startLine, int endLine) 
			{
				return true;
			}

			protected override void SetCommentAt(IDocument document, string comment, 
				ISelection selection, int y1, int y2) 
			{
				base.SetCommentAt(document, "\t", selection, y1, y2);
			}
				
			protected override void RemoveCommentAt(IDocument document, string comment, 
				ISelection selection, int y1, int y2) 
			{
			}
		}

		/// <summary>
		/// Forces the insert branch and makes removal do nothing, so this action only comments
		/// lines out.
		/// </summary>
		private class CommentAction : ToggleComment
		{
			protected override bool ShouldComment(IDocument document, string comment, 
				ISelection selection, int startLine, int endLine) 
			{
				return true;
			}
			
			protected override void RemoveCommentAt(IDocument document, string comment, ISelection selection, int y1, int y2) 
			{
			}
		}

		/// <summary>
		/// Insertion does nothing, so this action can only remove comments.
		/// </summary>
		private class UncommentAction : ToggleComment
		{
			protected override void SetCommentAt(IDocument document, string comment, 
				ISelection selection, int y1, int y2) 
			{}
		}

		/// <summary>
		/// Wraps a descriptor for the toolbar combo, which is not owner-drawn, so ToString supplies
		/// the shown text: the name, plus "()" for functions.
		/// </summary>
		private class DescriptorListItem
		{
			public IDescriptor descriptor;

			public DescriptorListItem(IDescriptor descr)
			{
				descriptor = descr;
			}

			public override string ToString()
			{
				string s = "";
				switch (descriptor.DescriptorType)
				{
					case DescriptorType.Function:
						s = "()";
						break;
				}
				return descriptor.Name + s;
			}
		}

		#endregion
	}
}
