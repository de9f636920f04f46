// Stand-in for the ICSharpCode.TextEditor library: text markers (error wave lines, breakpoint blocks) and their list.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ICSharpCode.TextEditor.Document
{
	public enum TextMarkerType
	{
		SolidBlock,
		WaveLine
	}

	public class TextMarker
	{
		public TextMarker(int offset, int length, TextMarkerType textMarkerType, Color color)
		{
			Offset = offset;
			Length = length;
			TextMarkerType = textMarkerType;
			Color = color;
		}

		public int Offset { get; set; }
		public int Length { get; set; }
		public TextMarkerType TextMarkerType { get; set; }
		public Color Color { get; set; }
		public string ToolTip { get; set; }
	}

	/// <summary>Keeps the markers of a document and moves them along as its text is edited.</summary>
	public class MarkerStrategy
	{
		private readonly List<TextMarker> textMarker = new List<TextMarker>();

		internal MarkerStrategy(IDocument document)
		{
			document.DocumentChanged += DocumentChanged;
		}

		public List<TextMarker> TextMarker
		{
			get { return textMarker; }
		}

		public void AddMarker(TextMarker item)
		{
			textMarker.Add(item);
		}

		public void RemoveMarker(TextMarker item)
		{
			textMarker.Remove(item);
		}

		public void RemoveAll(Predicate<TextMarker> match)
		{
			textMarker.RemoveAll(match);
		}

		/// <summary>A marker whose whole text was deleted goes away; the others shift with the text.</summary>
		private void DocumentChanged(object sender, DocumentEventArgs e)
		{
			for (int i = textMarker.Count - 1; i >= 0; --i)
			{
				TextMarker marker = textMarker[i];
				int start = marker.Offset, end = marker.Offset + marker.Length;
				if (!DefaultDocument.MoveRange(ref start, ref end, e.Offset, e.Length, e.Text.Length))
				{
					textMarker.RemoveAt(i);
					continue;
				}
				marker.Offset = start;
				marker.Length = end - start;
			}
		}
	}
}
