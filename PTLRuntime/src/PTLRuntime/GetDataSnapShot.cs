/*
 * Parameterless callback returning a Hashtable, handed to DebugEventDelegate handlers as their
 * snapshot source.
 */
using System.Collections;

namespace PTLRuntime
{
	public delegate Hashtable GetDataSnapShot();
}
