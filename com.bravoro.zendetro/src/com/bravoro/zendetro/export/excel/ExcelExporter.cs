/*
 * Exports rows of values into one worksheet of a running or newly started Excel instance, driving
 * it through late-bound COM calls for workbook, sheet and formatting work and through a DDE
 * conversation for cell reads and writes. Connect walks the object chain application, workbooks,
 * workbook, worksheets, worksheet and stores each link in a field, then opens the DDE client whose
 * topic is built from the resolved workbook and sheet names. Every later formatting or export call
 * relies on those fields and on the DDE client, so Connect must succeed first. Disconnect releases
 * all of it, either when called directly or when Excel reports that the connected workbook is
 * closing.
 */
using System;

using com.bravoro.zendetro.export.Dde;
using System.Text;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace com.bravoro.zendetro.export.excel
{
	/// <summary>
	/// Private helpers return 0 on success and -1 on any exception; the public wrappers turn that
	/// into a bool, so callers only learn that a step failed, not why.
	/// </summary>
	public class ExcelExporter
	{
		#region Connection-related code

		/// <summary>
		/// Receives application events; connect_ex subscribes the before-close handler only after
		/// its Connect() succeeds, and disconnect_ex disposes it.
		/// </summary>
		AppEvents_SinkHelper helper = new AppEvents_SinkHelper();

		#endregion Connection-related code

		#region COM Interface
		
		const string excel_name = @"Excel.Application";
		System.Type xltype;
		/// <summary>
		/// Links of the COM chain, filled in order by connect_ex: each one is obtained from the
		/// previous one, so a failed step leaves the later fields null and connect_ex stops there.
		/// </summary>
		object xlapp, xlbooks, xlbook, xlsheets, xlsheet;
		/// <summary>
		/// Created at the end of connect_ex with topic "[workbook]sheet"; write_dde and FormatFont
		/// use it, and it is dropped by destroy_dde.
		/// </summary>
		DdeClient dde;
	
		/// <summary>
		/// Little-endian UTF-16 without a byte order mark, used both to decode text requested from
		/// a cell and to encode text poked into one.
		/// </summary>
		System.Text.UnicodeEncoding enc = new System.Text.UnicodeEncoding( false, false );

		/// <summary>
		/// Builds the topic from the file name part only, so "C:\data\report.xls" with sheet
		/// "Sheet1" gives "[report.xls]Sheet1"; any constructor failure becomes -1.
		/// </summary>
		private int create_dde( string file, string sheet ) 
		{
			try
			{
				dde = new DdeClient( "EXCEL", "[" + Path.GetFileName( file ) + "]" + sheet );
			}
			catch( Exception )
			{
				return -1;
			}

			return 0;
		}
		/// <summary>
		/// Only clears the reference; it returns -1 when there was no client, which disconnect_ex
		/// ignores.
		/// </summary>
		private int destroy_dde()
		{
			if ( dde != null )
			{
				dde = null;
				return 0;
			}

			return -1;
		}
		/// <summary>
		/// Writes one value to a cell and, for numeric values, first colors the cell by comparing
		/// the new number with the one already there.
		/// </summary>
		private int write_dde( int row, int col, object obj )
		{
			try
			{
				// Builds an R1C1 item name, so row 3, column 2 becomes "R3C2".
				string sCell = "R" + row.ToString() + "C" + col.ToString();

				// The same format code is passed to both Request and Poke below.
				int		itemTO = 13;

				// Line breaks are flattened to spaces before the numeric check and the write, so
				// multi-line text lands in one cell line.
				string	slast    = obj.ToString().Replace("\n", " ");
				string	sprecise; 
				double	slastval, sprecval;
				// Only values that pass ParseSingle take part in the color comparison; other
				// values are written without touching the cell color.
				bool	isNumber = ParseSingle( ref slast );
				if ( isNumber == true )
				{
					// Reads the cell's current text over DDE, waiting at most 1000 ms.
					sprecise = enc.GetString( dde.Request( sCell, itemTO, 1000 ) );
					// Strips the terminator that Excel appends to the requested text, so that an
					// unchanged value compares equal to the new text.
					sprecise = sprecise.Replace( "\r\n\0", "" );

					// Identical text means the value did not change, so the cell is set to white
					// and nothing is poked.
					if( sprecise == slast )
					{
						SetColor( row, col, ExcelColor.ecWhite );
						return 0;
					}
					else
					{
						// A previous value that is not a number, such as an empty or text cell,
						// just resets the color to white before the write.
						if ( ParseSingle( ref sprecise ) != true ) 
						{
							SetColor( row, col, ExcelColor.ecWhite );
						}
						else
						{
							slastval = Convert.ToDouble( slast );
							sprecval = 0.0;
							// The old value is tried as it stands and then with commas turned into
							// dots; if both parse attempts fail, sprecval stays 0.0.
							if ( double.TryParse( sprecise, out sprecval ) != true )
							{
								double.TryParse( sprecise.Replace( ",", "." ), out sprecval );
							}
							// Differences under 1e-8 count as equal; a rise, such as 10,5 to 11,
							// gives pale green and a fall gives pale red.
							if ( Math.Abs( slastval - sprecval ) < 0.00000001 )
							{
								SetColor( row, col, ExcelColor.ecWhite );
							}
							else if ( slastval > sprecval )
							{
								SetColor( row, col, ExcelColor.ecPaleGreen );
							}
							else
							{
								SetColor( row, col, ExcelColor.ecPaleRed );
							}
						}
					}
				}

				// The terminating zero is part of the data poked to the cell. A numeric value holds
				// at most one '.', and it is sent with a comma decimal mark, the same mark that
				// ParseSingle also accepts.
				byte[] bytes = enc.GetBytes( ( isNumber ? slast.Replace( '.', ',' ) : slast ) + "\0" );

				dde.Poke( sCell, bytes, itemTO, 1000 );
			}
			catch( Exception )
			{
				return -1;
			}

			return 0;
		}

		/// <summary>
		/// Each release sits in its own try so that one failing or null reference does not stop the
		/// remaining ones from being released.
		/// </summary>
		private void destroy_objects()
		{
			try
			{
				System.Runtime.InteropServices.Marshal.ReleaseComObject( xltype ); 
			}
			catch( Exception )
			{
			}

			try
			{
				System.Runtime.InteropServices.Marshal.ReleaseComObject( xlapp ); 
			}
			catch( Exception )
			{
			}

			try
			{
				System.Runtime.InteropServices.Marshal.ReleaseComObject( xlbooks ); 
			}
			catch( Exception )
			{
			}

			try
			{
				System.Runtime.InteropServices.Marshal.ReleaseComObject( xlbook ); 
			}
			catch( Exception )
			{
			}

			try
			{
				System.Runtime.InteropServices.Marshal.ReleaseComObject( xlsheets ); 
			}
			catch( Exception )
			{
			}

			try
			{
				System.Runtime.InteropServices.Marshal.ReleaseComObject( xlsheet ); 
			}
			catch( Exception )
			{
			}
		}
		/// <summary>
		/// Nulls every link so later calls fail inside their own try blocks instead of using
		/// released objects.
		/// </summary>
		private void reset_objects()
		{
			xltype   = null;
			xlapp    = null;
			xlbooks  = null;
			xlbook   = null;
			xlsheets = null;
			xlsheet  = null;
		}

		/// <summary>
		/// Starts a new Excel instance from its ProgID; used only when no running instance could be
		/// attached.
		/// </summary>
		private int get_exword()
		{
			try
			{
				xltype = System.Type.GetTypeFromProgID(excel_name);
				xlapp = System.Activator.CreateInstance(xltype);
			}
			catch
			{
				return -1;
			}

			return 0;
		}		
		/// <summary>
		/// Attaches to an Excel instance that is already running; connect_ex tries this first.
		/// </summary>
		private int get_exactive()
		{
			try
			{
				xlapp = System.Runtime.InteropServices.Marshal.GetActiveObject( excel_name );
			}
			catch( Exception )
			{
				return -1;
			}

			return 0;
		}

		/// <summary>
		/// Asks Workbooks.Open for the path; this fails for an empty name or a file that cannot be
		/// opened, which sends connect_ex into its fallback branches.
		/// </summary>
		private int wb_open( string file )
		{
			try
			{
				object[] fparam = new object[1];
				fparam[0] = file;

				xlbook = xlbooks.GetType().InvokeMember("Open", System.Reflection.BindingFlags.InvokeMethod, null, xlbooks, fparam);
			}
			catch
			{
				return -1;
			}

			return 0;
		}
		/// <summary>
		/// An empty or blank template calls Workbooks.Add with no arguments, giving a blank
		/// workbook; otherwise the trimmed template is passed on.
		/// </summary>
		private int wb_add( string templ )
		{
			templ = templ.Trim();

			try
			{
				object[] fparam = new object[1];
				fparam[0] = templ;

				xlbook = xlbooks.GetType().InvokeMember("Add", System.Reflection.BindingFlags.InvokeMethod, null, xlbooks, templ.Length == 0 ? null : fparam);
			}
			catch( Exception )
			{
				return -1;
			}

			return 0;
		}

		/// <summary>
		/// Adds a worksheet and, only for a non-blank name, renames it; a rename failure still
		/// returns -1 even though the sheet was added.
		/// </summary>
		private int ws_add( string name )
		{
			name = name.Trim();

			try
			{
				xlsheet = xlsheets.GetType().InvokeMember("Add", System.Reflection.BindingFlags.InvokeMethod, null, xlsheets, null);

				name = name.Trim();
				if ( name.Length > 0 )
				{
					object[] fparam = new object[1];
					fparam[0] = name.Trim();
					xlsheet.GetType().InvokeMember("Name", System.Reflection.BindingFlags.SetProperty, null, xlsheet, fparam);
				}
			}
			catch( Exception )
			{
				return -1;
			}

			return 0;
		}
		
		private int sheets_get()
		{
			try
			{
				xlsheets = xlbook.GetType().InvokeMember("Worksheets", System.Reflection.BindingFlags.GetProperty, null, xlbook, null);
			}
			catch
			{
				return -1;
			}
			
			return 0;
		}
		
		private int workbooks_get()
		{
			try
			{
				xlbooks = xlapp.GetType().InvokeMember("Workbooks", System.Reflection.BindingFlags.GetProperty, null, xlapp, null);
			}
			catch
			{
				return -1;
			}
			
			return 0;
		}

		/// <summary>
		/// Looks up an already open workbook by name without extension, so "C:\x\report.xls" is
		/// searched as "report".
		/// </summary>
		private int wb_get( string name )
		{
			try
			{
				object[] rg = new object[1];
				rg[0] = Path.GetFileNameWithoutExtension( name );

				xlbook = xlbooks.GetType().InvokeMember("Item",	System.Reflection.BindingFlags.GetProperty,	null,	xlbooks, rg);
			}
			catch
			{
				return -1;
			}

			return 0;
		}

		/// <summary>
		/// Looks up the worksheet by name in the current workbook's Worksheets; a missing sheet
		/// makes connect_ex add one.
		/// </summary>
		private int ws_get( string name )
		{
			try
			{
				object[] rg = new object[1];
				rg[0] = name;

				xlsheet = xlsheets.GetType().InvokeMember("Item",	System.Reflection.BindingFlags.GetProperty,	null,	xlsheets, rg);
			}
			catch
			{
				return -1;
			}

			return 0;
		}

		/// <summary>
		/// The only public call besides Connect that drives the application object directly; it
		/// needs a connected instance or it returns -1.
		/// </summary>
		public int SetVisible( bool visible )
		{
			try
			{
				object[] tureBool=new object[1];
				tureBool[0]=visible;

				xlapp.GetType().InvokeMember("Visible", System.Reflection.BindingFlags.SetProperty, null, xlapp, tureBool);
			}
			catch
			{
				return -1;
			}

			return 0;
		}

		private int SetUserControl( bool uc )
		{
			try
			{
				object[] tureBool=new object[1];
				tureBool[0]=uc;

				xlapp.GetType().InvokeMember("UserControl", System.Reflection.BindingFlags.SetProperty, null, xlapp, tureBool);
			}
			catch
			{
				return -1;
			}

			return 0;
		}
		/// <summary>
		/// connect_ex passes 0 here before adding a blank workbook.
		/// </summary>
		private int SetSheetsInNewWorkbook( int count )
		{
			try
			{
				object[] icount=new object[1];
				icount[0]=count;

				xlapp.GetType().InvokeMember("SheetsInNewWorkbook", System.Reflection.BindingFlags.SetProperty, null, xlapp, icount);
			}
			catch
			{
				return -1;
			}

			return 0;
		}

		/// <summary>
		/// Overwrites FileName with Excel's own workbook name, which is what create_dde and the
		/// before-close handler compare against.
		/// </summary>
		private int wb_getname()
		{
			try
			{
				FileName = (string)xlbook.GetType().InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, xlbook, null); 
			}
			catch
			{
				return -1;
			}

			return 0;
		}

		private int wb_setname( string name )
		{
			try
			{
				object[] rg = new object[1];
				rg[0] = name;

				FileName = (string)xlbook.GetType().InvokeMember("Name", System.Reflection.BindingFlags.SetProperty, null, xlbook, rg); 
			}
			catch
			{
				return -1;
			}

			return 0;
		}

		/// <summary>
		/// Overwrites SheetName with the actual name of the added sheet, which goes into the DDE
		/// topic.
		/// </summary>
		private int ws_getname()
		{
			try
			{
				SheetName = (string)xlsheet.GetType().InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, xlsheet, null); 
			}
			catch
			{
				return -1;
			}

			return 0;
		}

		/// <summary>
		/// Clears the contents of a rectangle and resets its font, fill, alignment, wrapping,
		/// merging and orientation.
		/// </summary>
		private int format_cells( int r1, int c1, int rn, int cn )
		{
			try
			{
				object[] rg;

				// Get the range
				rg = new object[1];
				// Columns map to single letters by adding 64, so c1 = 2, r1 = 4, cn = 5, rn = 4
				// gives "B4:E4".
				rg[0] = System.Convert.ToChar( c1 + 64 ) + r1.ToString() + ":" + System.Convert.ToChar( cn + 64 ) + rn.ToString();
				object xlrange = xlsheet.GetType().InvokeMember("Range", System.Reflection.BindingFlags.GetProperty, null, xlsheet, rg );

				// Clear the range
				xlrange.GetType().InvokeMember("ClearContents", System.Reflection.BindingFlags.InvokeMethod, null, xlrange, null );

                // Formatting the range
				object xlfont = xlrange.GetType().InvokeMember( "Font", System.Reflection.BindingFlags.GetProperty, null, xlrange, null );

				rg[0]=false;
				xlfont.GetType().InvokeMember( "Bold", System.Reflection.BindingFlags.SetProperty, null, xlfont, rg );
				xlfont.GetType().InvokeMember( "Italic", System.Reflection.BindingFlags.SetProperty, null, xlfont, rg );
				rg[0] = -4142;
				xlfont.GetType().InvokeMember( "Underline", System.Reflection.BindingFlags.SetProperty, null, xlfont, rg );
				rg[0] = 0;
				xlfont.GetType().InvokeMember( "ColorIndex", System.Reflection.BindingFlags.SetProperty, null, xlfont, rg );

				object xlinterior = xlrange.GetType().InvokeMember( "Interior", System.Reflection.BindingFlags.GetProperty, null, xlrange, null );
				rg[0] = -4142; // xlColorIndexNone
				xlinterior.GetType().InvokeMember( "ColorIndex", System.Reflection.BindingFlags.SetProperty, null, xlinterior, rg );

				rg[0] = -4131; // xlHAlignLeft
				xlrange.GetType().InvokeMember( "HorizontalAlignment", System.Reflection.BindingFlags.SetProperty, null, xlrange, rg );
				rg[0] = -4107; // xlVAlignBottom;
				xlrange.GetType().InvokeMember( "VerticalAlignment", System.Reflection.BindingFlags.SetProperty, null, xlrange, rg );

				rg[0] = -5002;
				xlrange.GetType().InvokeMember( "VerticalAlignment", System.Reflection.BindingFlags.SetProperty, null, xlrange, rg );
				rg[0] = false;
				xlrange.GetType().InvokeMember( "WrapText", System.Reflection.BindingFlags.SetProperty, null, xlrange, rg );
				xlrange.GetType().InvokeMember( "AddIndent", System.Reflection.BindingFlags.SetProperty, null, xlrange, rg );
				xlrange.GetType().InvokeMember( "ShrinkToFit", System.Reflection.BindingFlags.SetProperty, null, xlrange, rg );
				xlrange.GetType().InvokeMember( "MergeCells", System.Reflection.BindingFlags.SetProperty, null, xlrange, rg );
				rg[0] = 0; //xlhorizontal
				xlrange.GetType().InvokeMember( "Orientation", System.Reflection.BindingFlags.SetProperty, null, xlrange, rg );
				xlrange.GetType().InvokeMember( "IndentLevel", System.Reflection.BindingFlags.SetProperty, null, xlrange, rg ); // xl0
			}
			catch( Exception )
			{
				return -1;
			}

			return 0;
		}

		/// <summary>
		/// Sets the same line style on each border index from 7 to 12 of the range; BorderRegion
		/// and UnborderRegion differ only in the style passed.
		/// </summary>
		private int ExecuteExcelCommand( int r1, int c1, int rn, int cn, int LineStyle )
		{
			try
			{
				object[] rg;

				// Get the range
				rg = new object[1];
				rg[0] = System.Convert.ToChar( c1 + 64 ) + r1.ToString() + ":" + System.Convert.ToChar( cn + 64 ) + rn.ToString();
				object xlrange = xlsheet.GetType().InvokeMember("Range", System.Reflection.BindingFlags.GetProperty, null, xlsheet, rg );

				object[] style = new object[]{LineStyle};

				for ( int i = 7; i <= 12; i++ )
				{
					rg[0] = i;
					object xlborder = xlrange.GetType().InvokeMember("Borders", System.Reflection.BindingFlags.GetProperty, null, xlrange, rg );
					xlborder.GetType().InvokeMember("LineStyle", System.Reflection.BindingFlags.SetProperty, null, xlborder, style );
				}
			}
			catch
			{
				return -1;
			}

			return 0;
		}

		/// <summary>
		/// Inserts a whole sheet row at the given index, then resets the formatting of the row that
		/// now sits at that index.
		/// </summary>
		private int insert_row( int row )
		{
			try
			{
				object[] rg;

				// Get the range
				rg = new object[1];
				rg[0] = "A" + row.ToString();
				object xlrange = xlsheet.GetType().InvokeMember("Range", System.Reflection.BindingFlags.GetProperty, null, xlsheet, rg );

				object xlrow = xlrange.GetType().InvokeMember("EntireRow", System.Reflection.BindingFlags.GetProperty, null, xlrange, null );
				xlrow.GetType().InvokeMember("Insert", System.Reflection.BindingFlags.InvokeMethod, null, xlrow, null );

				// Get the range
				rg[0] = row.ToString() + ":" + row.ToString();
				// After the insert Excel shifts the old row down, so "row:row" now addresses the
				// inserted row.
				object xlrngForm = xlsheet.GetType().InvokeMember("Range", System.Reflection.BindingFlags.GetProperty, null, xlsheet, rg );

				// Formatting
				object xlfont = xlrngForm.GetType().InvokeMember( "Font", System.Reflection.BindingFlags.GetProperty, null, xlrngForm, null );
				rg[0]=false;
				xlfont.GetType().InvokeMember( "Bold", System.Reflection.BindingFlags.SetProperty, null, xlfont, rg );
				xlfont.GetType().InvokeMember( "Italic", System.Reflection.BindingFlags.SetProperty, null, xlfont, rg );
				rg[0] = -4142;
				xlfont.GetType().InvokeMember( "Underline", System.Reflection.BindingFlags.SetProperty, null, xlfont, rg );
				rg[0] = 0;
				xlfont.GetType().InvokeMember( "ColorIndex", System.Reflection.BindingFlags.SetProperty, null, xlfont, rg );

				object xlinterior = xlrngForm.GetType().InvokeMember( "Interior", System.Reflection.BindingFlags.GetProperty, null, xlrngForm, null );
				rg[0] = -4142; // xlColorIndexNone
				xlinterior.GetType().InvokeMember( "ColorIndex", System.Reflection.BindingFlags.SetProperty, null, xlinterior, rg );

				rg[0] = -4131; // xlHAlignLeft
				xlrngForm.GetType().InvokeMember( "HorizontalAlignment", System.Reflection.BindingFlags.SetProperty, null, xlrngForm, rg );
				rg[0] = -4107; // xlVAlignBottom;
				xlrngForm.GetType().InvokeMember( "VerticalAlignment", System.Reflection.BindingFlags.SetProperty, null, xlrngForm, rg );

				rg[0] = -5002;
				xlrngForm.GetType().InvokeMember( "VerticalAlignment", System.Reflection.BindingFlags.SetProperty, null, xlrngForm, rg );
				rg[0] = false;
				xlrngForm.GetType().InvokeMember( "WrapText", System.Reflection.BindingFlags.SetProperty, null, xlrngForm, rg );
				xlrngForm.GetType().InvokeMember( "AddIndent", System.Reflection.BindingFlags.SetProperty, null, xlrngForm, rg );
				xlrngForm.GetType().InvokeMember( "ShrinkToFit", System.Reflection.BindingFlags.SetProperty, null, xlrngForm, rg );
				xlrngForm.GetType().InvokeMember( "MergeCells", System.Reflection.BindingFlags.SetProperty, null, xlrngForm, rg );
				rg[0] = 0; //xlhorizontal
				xlrngForm.GetType().InvokeMember( "Orientation", System.Reflection.BindingFlags.SetProperty, null, xlrngForm, rg );
				xlrngForm.GetType().InvokeMember( "IndentLevel", System.Reflection.BindingFlags.SetProperty, null, xlrngForm, rg ); // xl0
			}
			catch( Exception )
			{
				return -1;
			}

			return 0;
		}

		/// <summary>
		/// Deletes the entire sheet row through a single-cell range in column A.
		/// </summary>
		private int delete_row( int row )
		{
			try
			{
				object[] rg;

				// Get the range
				rg = new object[1];
				rg[0] = "A" + row.ToString();
				object xlrange = xlsheet.GetType().InvokeMember("Range", System.Reflection.BindingFlags.GetProperty, null, xlsheet, rg );

				object xlrow = xlrange.GetType().InvokeMember("EntireRow", System.Reflection.BindingFlags.GetProperty, null, xlrange, null );
				xlrow.GetType().InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, xlrow, null );
			}
			catch( Exception )
			{
				return -1;
			}

			return 0;
		}

		private int set_column_width( int c, int width )
		{
			try
			{
				object[] rg = new object[1];
				rg[ 0 ] = System.Convert.ToChar( c + 65 ) + ":" + System.Convert.ToChar( c + 65 );

				object columns = xlsheet.GetType().InvokeMember( "Columns", System.Reflection.BindingFlags.GetProperty, null, xlsheet, rg );
				
				rg[0] = width;
				columns.GetType().InvokeMember( "ColumnWidth", System.Reflection.BindingFlags.SetProperty, null, columns, rg );
			}
			catch
			{
				return -1;
			}

			return 0;
		}

		/// <summary>
		/// Header styling for FormatHeader: sets alignment, an interior color index and a bold font
		/// with a color index on the range.
		/// </summary>
		private int format_row( int r1, int c1, int rn, int cn )
		{
			try
			{
				object[] rg;

				// Get the range
				rg = new object[1];
				rg[0] = System.Convert.ToChar( c1 + 64 ) + r1.ToString() + ":" + System.Convert.ToChar( cn + 64 ) + rn.ToString();
				object xlrange = xlsheet.GetType().InvokeMember("Range", System.Reflection.BindingFlags.GetProperty, null, xlsheet, rg );

				rg[0] = -4108;
				xlrange.GetType().InvokeMember( "HorizontalAlignment", System.Reflection.BindingFlags.SetProperty, null, xlrange, rg );
				rg[0] = -4107;
				xlrange.GetType().InvokeMember( "VerticalAlignment", System.Reflection.BindingFlags.SetProperty, null, xlrange, rg );

				rg[0] = 55;
				object xlint = xlrange.GetType().InvokeMember( "Interior", System.Reflection.BindingFlags.GetProperty, null, xlrange, null );
				xlint.GetType().InvokeMember( "ColorIndex", System.Reflection.BindingFlags.SetProperty, null, xlint, rg );
				rg[0] = 1;
				xlint.GetType().InvokeMember( "ColorIndex", System.Reflection.BindingFlags.SetProperty, null, xlint, rg );

				object xlfont = xlrange.GetType().InvokeMember( "Font", System.Reflection.BindingFlags.GetProperty, null, xlrange, null );
				rg[0] = true;
				xlfont.GetType().InvokeMember( "Bold", System.Reflection.BindingFlags.SetProperty, null, xlfont, rg );
				rg[0] = 2;
				xlfont.GetType().InvokeMember( "ColorIndex", System.Reflection.BindingFlags.SetProperty, null, xlfont, rg );
			}
			catch( Exception )
			{
				return -1;
			}

			return 0;
		}
		

		/// <summary>
		/// Colors one cell's interior with the ExcelColor value passed as the color index;
		/// write_dde reaches this through SetColor.
		/// </summary>
		private int setColor( int r, int c, ExcelColor clr )
		{
			try
			{
				object[] rg;

				// Get the range
				rg = new object[1];
				rg[0] = System.Convert.ToChar( c + 64 ) + r.ToString();
				object xlrange = xlsheet.GetType().InvokeMember("Range", System.Reflection.BindingFlags.GetProperty, null, xlsheet, rg );

				object xlint = xlrange.GetType().InvokeMember( "Interior", System.Reflection.BindingFlags.GetProperty, null, xlrange, null );
				rg[0] = clr;
				xlint.GetType().InvokeMember( "ColorIndex", System.Reflection.BindingFlags.SetProperty, null, xlint, rg );
			}
			catch( Exception )
			{
				return -1;
			}

			return 0;
		}
		
		/// <summary>
		/// Order matters: the application must exist before Workbooks, the workbook before
		/// Worksheets, and names must be final before the DDE topic is built.
		/// </summary>
		private int connect_ex(bool visible)
		{
			// A newly started instance is made visible only on request, and user control is given
			// to it in either case.
			if ( get_exactive() != 0 )
			{
				if ( get_exword() != 0 )
				{
					return -1;
				}
				else
				{
					if ( visible )
					{
						if ( SetVisible(true) != 0 )
							return -1;
					}
					if ( SetUserControl(true) != 0 )
					{
						return -1;
					}
				}
			}

			if ( workbooks_get() != 0 )
			{
				return -1;
			}
			// When the path cannot be opened, an empty name adds a blank workbook, and a non-empty
			// one first looks for an open workbook with that name and otherwise adds a blank one
			// and renames it.
			if ( wb_open( FileName.Trim() ) != 0 )
			{
				if ( FileName.Trim().Length == 0 )
				{
					SetSheetsInNewWorkbook( 0 );
					if ( wb_add( FileName  ) != 0 )
					{
						return -1;
					}
				}
				else
				{
					if ( wb_get( FileName.Trim() ) != 0 )
					{
						if ( wb_add( ""  ) != 0 )
						{
							return -1;
						}
						wb_setname( FileName.Trim() );
					}
				}
			}
			// From here on FileName holds Excel's workbook name rather than the path the caller
			// gave.
			if ( wb_getname() != 0 )
			{
				return -1;
			}

			// Get/Create sheet with specified name
			if ( sheets_get() != 0 )
			{
				return -1;
			}
			// A missing sheet is added under SheetName, and its final name is read back.
			if ( ws_get( SheetName ) != 0 )
			{
				if ( ws_add( SheetName  ) != 0 )
				{
					return -1;
				}
				if ( ws_getname() != 0 )
				{
					return -1;
				}
			}

			if ( visible )
			{
				SetVisible(true);
			}

			SetUserControl( true );

			// Any failure here or later returns -1, and Connect then tears down whatever was
			// already set up.
			if ( create_dde( FileName, SheetName ) != 0 )
			{
				return -1;
			}

			// Connect BeforeWorkbookClose Event Handler
			if ( helper.Connect() )
			{
				// The handler is hooked only after the helper connects, so a failed helper leaves
				// no subscription behind.
				helper.OnWorkbookBeforeCloseDelegate += new AppEvents_WorkbookBeforeCloseEventHandler( OnWorkbookBeforeCloseDelegate );
			}
			else
			{
				return -1;
			}

			return 0;
		}

		/// <summary>
		/// Teardown order: event helper, DDE client, COM releases, then nulling the fields.
		/// </summary>
		int disconnect_ex()
		{
			helper.Dispose();

			destroy_dde();
			destroy_objects();
			reset_objects();
			// Passing true forces a full collection, so released runtime wrappers are collected
			// now.
			GC.GetTotalMemory( true );

			return 0;
		}

		#endregion COM Interface

		#region Helper Methods

		/// <summary>
		/// Disconnects when the closing workbook's name matches FileName; bCancel is never set, so
		/// Excel still closes the book.
		/// </summary>
		private void OnWorkbookBeforeCloseDelegate( object book, ref bool bCancel )
		{
			object objText = book.GetType().InvokeMember("Name",	System.Reflection.BindingFlags.GetProperty,	null,	book, null); 

			string bookname = (string)objText;

			if ( bookname == FileName )
			{
				Disconnect();
			}
		}

		#endregion Helper Methods

		#region Static methods

		/// <summary>
		/// Works without an instance of this class, listing names of books in a running Excel;
		/// returns null when none is running or any call fails, and an empty array when no book is
		/// open.
		/// </summary>
		public static string[] GetExcelOpenBookNames()
		{
			string[] bFileNames = null;

			try
			{
				object xlapp = System.Runtime.InteropServices.Marshal.GetActiveObject( excel_name );

				object xlbooks = xlapp.GetType().InvokeMember("Workbooks", System.Reflection.BindingFlags.GetProperty, null, xlapp, null);

				int wbcount = (int)xlbooks.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, xlbooks, null);
				bFileNames = new string[wbcount];
				object[] rg = new object[1];
				object xlbook = null;
				// Workbooks.Item is 1-based, so index i fills slot i - 1.
				for ( int i = 1; i <= wbcount; i++ )
				{
					rg[0] = i;
					xlbook = xlbooks.GetType().InvokeMember("Item",	System.Reflection.BindingFlags.GetProperty,	null,	xlbooks, rg);
					bFileNames[i - 1] = (string)xlbook.GetType().InvokeMember("Name",	System.Reflection.BindingFlags.GetProperty,	null,	xlbook, null); 
					System.Runtime.InteropServices.Marshal.ReleaseComObject( xlbook );
				}

				System.Runtime.InteropServices.Marshal.ReleaseComObject( xlapp );
				System.Runtime.InteropServices.Marshal.ReleaseComObject( xlbooks );

				GC.GetTotalMemory( true );
			}
			catch
			{
				return null;
			}

			return bFileNames;
		}

		/// <summary>
		/// Returns true for an optional sign, digits, and optionally one '.' or ',' followed by
		/// digits; the string is never changed despite ref.
		/// </summary>
		public static bool ParseSingle( ref string what )
		{
			int state = 0;

			// Traces: "-12,5" goes 1, 2, 2, 3, 4 and passes; "12," ends in state 3 and fails; "
			// 7" skips leading spaces in state 0; "7 " fails because only state 4 accepts trailing
			// spaces.
			for ( int i = 0; i < what.Length; ++i )
			{
				//0 <starting> nod from starting state
				//1 <negative> nod after sign
				//2 <additive> first number sequence
				//3 <expfirst> fractional mark anywhere
				//4 <expfracc> second (fractional) number sequence
				//5 <nonmatch> any error, including spacing (blocking state)
				switch ( state )
				{
					case 0:
					{
						if ( what[i] != ' ' )
						{
							if ( what[i] == '+' || what[i] == '-' )
								state = 1;
							else if ( ( what[i] >= '0' ) && ( what[i] <= '9' ) )
								state = 2;
							else return false;
						}
						break;
					}
					case 1:
					{
						if ( ( what[i] >= '0' ) && ( what[i] <= '9' ) )
							state = 2;
						else return false;
						break;
					}
					case 2:
					{
						if ( ( what[i] < '0' ) || ( what[i] > '9' ) )
						{
							if ( ( what[i] == '.' ) || ( what[i] == ',' ) )
								state = 3;
							else return false;
						}
						break;
					}
					case 3:
					{
						if ( ( what[i] >= '0' ) && ( what[i] <= '9' ) )
							state = 4;
						else 
							return false;
						break;
					}
					case 4:
					{
						if ( ( what[i] < '0' ) || ( what[i] > '9' ) )
						{
							if ( what[i] == ' ' )
								state = 5;
							else 
								return false;
						}
						break;
					}
					case 5:
					{
						if ( what[i] != ' ' )
							return false;
						break;
					}
				}
			}

			// An empty or all-space string stays in state 0 and is rejected.
			return ( state == 5 || state == 4 || state == 2 );
		}

		#endregion Static methods

		#region Public methods & properties

		/// <summary>
		/// Set by Connect and cleared by Disconnect; Disconnect does nothing while it is false.
		/// </summary>
		bool connected;

		public bool Connected
		{
			get { lock( this ) return connected; }
			set { lock( this ) connected = value; }
		}
		
		/// <summary>
		/// Defaults used until Connect overwrites them; after a successful connect both hold the
		/// names Excel reports.
		/// </summary>
		string file = "book1.xls", page = "sheet";

		public string FileName
		{
			get { lock( this ) return file; }
			set { lock( this ) file = value; }
		}
		public string SheetName
		{
			get { lock( this ) return page; }
			set { lock( this ) page = value; }
		}

		/// <summary>
		/// Stores the names before connecting because connect_ex reads them through the properties;
		/// OnConnect fires only on success.
		/// </summary>
		public bool Connect( string file, string sheet, bool makeVisible )
		{
			this.FileName = file;
			this.SheetName = sheet;

			// Teardown runs on failure, so a partial connection does not keep COM references or
			// the event helper.
			if ( connect_ex(makeVisible) == -1 )
			{
				disconnect_ex();

				Connected = false;

				return false;
			}

			Connected = true;

			if ( OnConnect != null )
			{
				OnConnect( this, null );
			}

			return true;
		}

		/// <summary>
		/// OnDisconnect fires only when a connection was open, so repeated calls, including the one
		/// from the before-close handler, are harmless.
		/// </summary>
		public void Disconnect()
		{
			if ( Connected )
			{
				disconnect_ex();

				Connected = false;

				if ( OnDisconnect != null )
				{
					OnDisconnect( this, null );
				}
			}
		}

		/// <summary>
		/// Writes the non-null entries of str to consecutive columns starting at col; when exported
		/// is given, only entries whose flag is true are written, and null entries never use up a
		/// column.
		/// </summary>
		public bool ExportRow( object[] str, int row, int col, bool[] exported )
		{
			try
			{
				// bool 'exported' sets flags for seing what columns we want to export
				lock ( this )
				{
					// Counts written cells, so str = {a, null, b} with col = 2 puts a in column 2
					// and b in column 3.
					int position = 0;
					for ( int i = 0; i < str.Length; ++i )
					{
						if ( str[i] != null )
						{
							if ( exported != null )
							{
								if ( exported[i] == true )
								{
									// position advances for every written value whatever write_dde
									// returns; only an exception escaping the loop yields false.
									write_dde( row, col + position++, str[i] );
								}
							}
							else
								write_dde( row, col + position++, str[i] );
						}
					}
				}
			}
			catch
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Covers length + 1 columns, so row 4, col 2, length 3 clears columns B to E.
		/// </summary>
		public bool ClearRow( int row, int col, int length )
		{
			return format_cells( row, col, row, col + length ) == 0;
		}
	
		public bool ClearRegion( int r1, int c1, int rn, int cn )
		{
			return format_cells( r1, c1, rn, cn ) == 0;
		}

		public bool InsertRow( int row )
		{
			return insert_row( row ) == 0;
		}

		public bool DeleteRow( int row )
		{
			return delete_row( row ) == 0;
		}

		public bool SetColor( int row, int col, ExcelColor color )
		{
			return setColor( row, col, color ) == 0;
		}

		public bool SetColumnWidth( int col, int width )
		{
			return set_column_width( col, width ) == 0;
		}

		/// <summary>
		/// Uses line style 1 for all borders of the range.
		/// </summary>
		public bool BorderRegion( int r1, int c1, int rn, int cn )
		{
			return ExecuteExcelCommand( r1, c1, rn, cn, 1 ) == 0;
		}
		
		public bool BorderRegion( int r1, int c1, int rn, int cn, int style )
		{
			return ExecuteExcelCommand( r1, c1, rn, cn, style ) == 0;
		}

		public bool UnborderRegion( int r1, int c1, int rn, int cn )
		{
			// Passes -4142 as the line style for every border index.
			return ExecuteExcelCommand( r1, c1, rn, cn, -4142 ) == 0;
		}

		public bool FormatHeader( int r1, int c1, int rn, int cn )
		{
			return format_row( r1, c1, rn, cn ) == 0;
		}

		/// <summary>
		/// Unlike the COM formatters this uses the DDE channel with macro commands, so the range is
		/// written in R1C1 form.
		/// </summary>
		public bool FormatFont( int fromrow, int fromcol, int torow, int tocol, bool bold )
		{
			string range, size;

			try
			{
				// For rows 2 to 2 and columns 1 to 5 this gives "R2C1:R2C5".
				range = "R" + fromrow.ToString() + "C" + fromcol.ToString() + ":R" + torow.ToString() + "C" + tocol.ToString();
				size = bold?"\"Bold\"":"\"Normal\"";
				// Selects the range in the sheet, then sets the font style to "Bold" or "Normal",
				// with a 1000 ms timeout.
				dde.Execute( "[SELECT(\"" + range + "\")][FONT.PROPERTIES(," + size + ")]", 1000 );
			}
			catch
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Raised with null event arguments after a successful Connect and after Disconnect closes
		/// an open connection.
		/// </summary>
		public event EventHandler OnConnect;
        public event EventHandler OnDisconnect;

		#endregion Public methods & properties
	}
}
