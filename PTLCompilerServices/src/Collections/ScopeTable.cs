/*
 * Stores scope entries in both an ordered list and a hash table, alongside a tokenizer.
 */
using System.Collections;
using Lexing;

namespace Collections
{
	internal partial class ScopeTable
	{
		private Tokenizer _tokenizer;
		private ArrayList _list = new ArrayList();
		private Hashtable _table = new Hashtable();

		internal ScopeTable()
		{
		}
	}
}
