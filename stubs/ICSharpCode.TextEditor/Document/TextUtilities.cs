// Stand-in for the ICSharpCode.TextEditor library: word lookup in a document, and the editor's display settings.
namespace ICSharpCode.TextEditor.Document
{
	public static class TextUtilities
	{
		private enum CharacterType { LetterDigitOrUnderscore, Whitespace, Other }

		private static CharacterType GetCharacterType(char c)
		{
			if (char.IsLetterOrDigit(c) || c == '_') return CharacterType.LetterDigitOrUnderscore;
			if (char.IsWhiteSpace(c)) return CharacterType.Whitespace;
			return CharacterType.Other;
		}

		/// <summary>
		/// Start of the word that ends at the offset, within its line. Whitespace before the offset
		/// is stepped over together with the word before it.
		/// </summary>
		public static int FindPrevWordStart(IDocument document, int offset)
		{
			if (offset <= 0) return offset;
			int lineStart = document.GetLineSegmentForOffset(offset).Offset;
			CharacterType type = GetCharacterType(document.GetCharAt(offset - 1));
			while (offset > lineStart && GetCharacterType(document.GetCharAt(offset - 1)) == type) --offset;
			if (type == CharacterType.Whitespace && offset > lineStart)
			{
				type = GetCharacterType(document.GetCharAt(offset - 1));
				while (offset > lineStart && GetCharacterType(document.GetCharAt(offset - 1)) == type) --offset;
			}
			return offset;
		}
	}

	public interface ITextEditorProperties
	{
		bool IsIconBarVisible { get; set; }
		bool EnableFolding { get; set; }
		bool ShowEOLMarkers { get; set; }
		bool ShowInvalidLines { get; set; }
		bool ShowSpaces { get; set; }
		bool ShowTabs { get; set; }
		bool ShowVRuler { get; set; }
	}

	public class DefaultTextEditorProperties : ITextEditorProperties
	{
		public DefaultTextEditorProperties()
		{
			IsIconBarVisible = true;
		}

		public bool IsIconBarVisible { get; set; }
		public bool EnableFolding { get; set; }
		public bool ShowEOLMarkers { get; set; }
		public bool ShowInvalidLines { get; set; }
		public bool ShowSpaces { get; set; }
		public bool ShowTabs { get; set; }
		public bool ShowVRuler { get; set; }
	}
}
