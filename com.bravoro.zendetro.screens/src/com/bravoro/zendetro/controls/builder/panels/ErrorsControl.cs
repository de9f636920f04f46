/*
 * Shows the outcome of one project module's compilation in a table inside a user control, and
 * reports it to the host through three events. The constructor builds the table, swaps its first
 * column for an image column and subscribes to the module's AfterCompilation event. Each
 * compilation clears the table; a failure adds a single ErrorItem and raises ChangeCollapse(false)
 * and ChangeText, while a success raises ChangeCollapse(true) and ChangeText. Double-clicking a
 * row raises WantGoto with the module name and the zero-based line and column. ErrorItem supplies
 * the cell values: an error icon, the description, and one-based line and column.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.gui;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;


namespace com.bravoro.zendetro.controls.builder.panels
{
	public class ErrorsControl : System.Windows.Forms.UserControl
	{
		private SelectedTableNew selectedTable;
		private LockableMenu lockableMenu;
		private PTLCompilerServices.ProjectDescriptors.ProjectModule module;
		private ChangeCollapseHandler changeCollapseHandler;
		private WantGotoHandler wantGotoHandler;
		private ChangeTextHandler changeTextHandler;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public ErrorsControl( PTLCompilerServices.ProjectDescriptors.ProjectModule module )
		{
			InitializeComponent();
			this.module = module;
			// inicializace UI
			lockableMenu = new LockableMenu();
			selectedTable = new SelectedTableNew( new ErrorItem(), lockableMenu );
			selectedTable.Dock = DockStyle.Fill;
			selectedTable.table.BlockSorting = true;
			selectedTable.table.AllowColumnFiltering = false;
			selectedTable.table.AutoShrink = true;
			selectedTable.table.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
			// Column 1 holds the description, which can grow long once the expected list is
			// appended, so wrapping plus AllCells row sizing lets a row grow taller instead of
			// cutting the text.
			selectedTable.table.Columns[ 1 ].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
			selectedTable.ItemMouseDoubleClick += new SelectedTableNew.ItemMouseDoubleClickHandler( selectedTable_ItemMouseDoubleClick );


			// The first column is replaced by an image column so the Bitmap that ErrorItem returns
			// for column 0 is drawn as an icon; it is fixed at 20 pixels and cannot be resized.
			this.selectedTable.table.Columns.RemoveAt( 0 );
			this.selectedTable.table.Columns.Insert( 0, new DataGridViewImageColumn() );
			this.selectedTable.table.Columns[ 0 ].Width = 20;
			this.selectedTable.table.Columns[ 0 ].Resizable = DataGridViewTriState.False;
			this.selectedTable.table.Columns[ 0 ].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;

			Controls.Add( selectedTable );
			module.AfterCompilation += new PTLCompilerServices.ProjectDescriptors.CompilationEventHandler( module_AfterCompilation );
		}
		
		private void module_AfterCompilation( PTLCompilerServices.ProjectDescriptors.ProjectModule sender, PTLCompilerServices.ProjectDescriptors.CompilationEventArgs args )
		{
			// The table is cleared on every compilation and this is the only place rows are added,
			// so the table never holds more than one error.
			resetErrors();
			string name = sender.Name;
			if ( !args.Successful )
			{
				string errCode = args.ErrorText;
				// The key is "builder.errorcodes." plus the error code; if the returned text still
				// starts with that prefix, it is treated as not found and the raw code is shown
				// instead.
				string errDescription = Resources.getResource( "builder.errorcodes." + errCode );
				if ( errDescription.StartsWith( "builder.errorcodes." ) )
				{
					errDescription = errCode;
				}
				errDescription += args.ExpectedList();
				this.selectedTable.addItem( new ErrorItem( errDescription, name, args.LineNumber + 1, args.Column + 1 ), false );
				// The delegate fields are null when nobody has subscribed, so each call is
				// guarded.
				if ( this.changeCollapseHandler != null )
				{
					changeCollapseHandler( false );
				}
				if ( this.changeTextHandler != null )
				{
					changeTextHandler( " compiling failed: 1 error!" );
				}
			}
			else
			{
				if ( this.changeCollapseHandler != null )
				{
					this.changeCollapseHandler( true );
				}
				if ( this.changeTextHandler != null )
				{
					this.changeTextHandler( " compiled succesfully" );
				}
			}
		}

		private void selectedTable_ItemMouseDoubleClick( com.bravoro.zendetro.gui.element.ITableItem item )
		{
			ErrorItem eti = item as ErrorItem;
			if ( eti == null )
			{
				return;
			}

			if ( this.wantGotoHandler != null )
			{
				this.wantGotoHandler( eti.name, eti.line - 1, eti.column - 1 );
			}
		}

		/// <summary>
		/// These accessors store subscribers in the private delegate fields, which the handlers
		/// above invoke directly.
		/// </summary>
		public event ChangeCollapseHandler ChangeCollapse
		{
			add
			{
				changeCollapseHandler += value;
			}
			remove
			{
				changeCollapseHandler -= value;
			}
		}

		public event WantGotoHandler WantGoto
		{
			add
			{
				wantGotoHandler += value;
			}
			remove
			{
				wantGotoHandler -= value;
			}
		}
		
		public event ChangeTextHandler ChangeText
		{
			add
			{
				changeTextHandler += value;
			}
			remove
			{
				changeTextHandler -= value;
			}
		}

		private void resetErrors()
		{
			selectedTable.clearAll();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( components != null )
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
			this.SuspendLayout();
            // 
            // ErrorsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ErrorsControl";
            this.Size = new System.Drawing.Size(433, 181);
            this.ResumeLayout(false);

		}
		#endregion
	}

	/// <summary>
	/// One row of the error table, exposing four read-only columns through ITableItem.
	/// </summary>
	internal class ErrorItem : ITableItem
	{
		/// <summary>
		/// Counter shared by every item; each item built with arguments takes the next number as
		/// its ItemId, while the parameterless constructor leaves the id null.
		/// </summary>
		static int id = 0;
		/// <summary>
		/// The four entries line up with the cases in getValue; the first has an empty label
		/// because it shows the icon.
		/// </summary>
		static ColumnParams[] columns = new ColumnParams[4] {
																new ColumnParams( "", "", "", 50, 0, false, true, false ),
																new ColumnParams( "builder.outputform.description", "", "", 300, 0, false, true, false ),
																new ColumnParams( "builder.outputform.line", "", "", 100, 0, false, true, false ),
																new ColumnParams( "builder.outputform.column", "", "", 100, 0, false, true, false )
															};

		string _id;

		string description = "";
		public string name = "";

		public int line;
		public int column;

		public ErrorItem( string description, string module, int line, int column )
		{
			_id = ( ++id ).ToString() ;
			this.description = description;
			this.name = module;
			this.line = line;
			this.column = column;
		}
		public ErrorItem()
		{
		}

		/// <summary>
		/// Loaded on first request in getValue and then shared by all items.
		/// </summary>
		static Bitmap errImg;
		public string ItemId
		{
			get
			{
				return this._id;
			}
		}

		public int ColumnCount( System.Collections.Hashtable ruleTable )
		{
			return 4;
		}

		public void addItemListener( IItemListener listener )
		{
			return;
		}
		public void removeItemListener( IItemListener listener )
		{
			return;
		}

		public string getColumnLabel( int column, System.Collections.Hashtable ruleTable, out object v )
		{
			// The label is the cell value's ToString, or an empty string when the value is null,
			// for example for any column above 3.
			v = getValue( column, ruleTable );
			if ( v != null )
			{
				return v.ToString();
			}
			return "";
		}

		public object getValue(	int column, System.Collections.Hashtable ruleTable )
		{
			switch ( column )
			{
				case 0:
				{
					if ( errImg == null )
					{
						errImg = Resources.getBmp( "resources.main.error.gif" );
					}

					return errImg;
				}
				case 1:
					return this.description;
				case 2:
					return this.line;
				case 3:
					return this.column;
				default:
					return null;
			}
		}

		public bool getEditable(int column, ref object initValue, ref int dynPropType, ref string[] variants, ref bool enableEditVariants, ref int presicion, ref Decimal increment, ref bool isButton, ref Decimal min, ref Decimal max, ref bool autoApply, System.Collections.Hashtable ruleTable )
		{
			// Sets dynPropType only for the icon column; every column still returns false, so
			// nothing is editable.
			if ( column == 0 )
			{
				dynPropType = 56;
			}
			return false;
		}

		public int compareTo( int column, object obj )
		{
			// Every pair of items compares as equal, which matches the constructor turning sorting
			// off.
			return 0;
		}

		public ColumnParams GetColumnParams( int i, System.Collections.Hashtable rulesTable )
		{
			// No bounds check: an index outside 0 to 3 throws IndexOutOfRangeException.
			return columns[ i ];
		}
	}
}
