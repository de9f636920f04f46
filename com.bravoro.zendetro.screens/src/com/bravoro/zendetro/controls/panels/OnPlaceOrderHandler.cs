/*
 * Passes the sender and the order parameters as an untyped Hashtable.
 */
using System.Collections;

using com.bravoro.zendetro.controls.panels;

namespace com.bravoro.zendetro.controls.panels
{
	public delegate void OnPlaceOrderDelegate( object sender, Hashtable paramsTable );
}
