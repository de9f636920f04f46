using System.Collections;
using System.Collections.Generic;
using PTLCompilerServices.ProjectDescriptors;
using Collections;

namespace Metadata
{
	/// <summary>
	/// Compiler stage that knows the words skipped in the source text.
	/// </summary>
	internal class StopWordFilter : ProjectCompilerBase
	{
		/// <summary>
		/// Compiler stage holding the short English words the source text may contain and that are
		/// skipped.
		/// </summary>
		private Stack _stack;
		private List<string> _stopWords;
		protected Hashtable SymbolMap;

		internal StopWordFilter(ProjectModule projModule) : base(projModule)
		{
			// The list is fixed here; words compare as exact lowercase strings.
			_stopWords = new List<string>();
			_stopWords.AddRange(new string[]
			{
				"a", "an", "at", "based", "by", "does", "from",
				"is", "of", "on", "place", "than", "the", "was"
			});
		}
	}
}
