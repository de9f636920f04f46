/*
 * Declares the row contract a table model reads: columns, labels, values, comparison, edit and
 * column settings, mostly resolved through a caller-supplied rule Hashtable, plus listener
 * registration.
 */
using System.Collections;

namespace com.bravoro.zendetro.gui.element
{
	/// <summary>
	/// Interface TableItem (table item)
	/// Used in TableModel
	/// </summary>
	public interface ITableItem
	{		
		string ItemId {get;}
	
		int ColumnCount( Hashtable ruleTable );

		void addItemListener( IItemListener listener );
		void removeItemListener( IItemListener listener );
		
		string getColumnLabel( int column, Hashtable ruleTable, out object value);

		object getValue( int column, Hashtable ruleTable );

		/// <summary>
		/// Returns a bool and fills ten ref edit settings, each of which callers must assign before
		/// the call.
		/// </summary>
		bool getEditable(
			int column, 
			ref object initValue,
			ref int dynPropType,
			ref string[] variants, 
			ref bool enableEditVariants, 
			ref int presicion,
			ref decimal increment,
			ref bool isButton,
			ref decimal min,
			ref decimal max,
			ref bool autoApply,
			Hashtable ruleTable);
		
		int compareTo( int column, object obj );

		ColumnParams GetColumnParams( int i, Hashtable ruleTable );
	}
}
