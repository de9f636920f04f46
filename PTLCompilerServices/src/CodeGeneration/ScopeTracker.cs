/*
 * Keeps a stack of scopes, which each tracker creates empty.
 */
using System.Collections;

namespace CodeGeneration
{
	internal class ScopeTracker
	{
		private Stack _scopes;

		internal ScopeTracker()
		{
			_scopes = new Stack();
		}
	}
}
