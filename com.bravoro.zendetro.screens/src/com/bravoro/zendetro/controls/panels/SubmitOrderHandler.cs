/*
 * Declares a callback that passes order data as one untyped Hashtable.
 */
using System.Collections;

namespace com.bravoro.zendetro.controls.panels
{
	public delegate void SubmitOrderHandler( Hashtable hash );
}
