/*
 * Declares a callback that returns a Hashtable of values for one column index.
 */
using System.Collections;

namespace com.bravoro.zendetro.gui.element
{
	public delegate Hashtable GetValuesHandler( int columnIndex );
}
