using System.Collections.Generic;
using Lexing;

namespace Collections
{
	/// <summary>
	/// Building of the table from the language's encoding map, and the tokenizer made from it.
	/// </summary>
	internal partial class ScopeTable
	{
		/// <summary>
		/// Separators used by the tokenizers made from a table.
		/// </summary>
		private static readonly char[] s_separators = new char[]
		{
			'[', ']', ';', ',', '+', '-', '=', '!', '>', '<', '.', '(', ')', '#', '/', '*', '&', '^', '%', '|', '{', '}', ':', '?', '~'
		};

		/// <summary>
		/// Each non-empty line of the map is one reserved word; lines starting with "#" are
		/// comments.
		/// </summary>
		internal static ScopeTable Compile(string[] lines)
		{
			ScopeTable table = new ScopeTable();
			foreach (string line in lines)
			{
				string word = line.Trim();
				if (word.Length == 0 || word.StartsWith("#") || table._table.ContainsKey(word))
					continue;
				table._list.Add(word);
				table._table[word] = table._list.Count - 1;
			}
			return table;
		}

		/// <summary>
		/// A new tokenizer knowing the table's reserved words; the last one made is kept.
		/// </summary>
		internal Tokenizer CreateInstance()
		{
			_tokenizer = new Tokenizer((string[])_list.ToArray(typeof(string)), s_separators);
			return _tokenizer;
		}

		internal bool Contains(string word)
		{
			return _table.ContainsKey(word);
		}
	}
}
