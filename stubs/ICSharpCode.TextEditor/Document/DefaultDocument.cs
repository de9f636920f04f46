// Stand-in for the ICSharpCode.TextEditor library: the text of one editor, its lines, markers and undo history.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ICSharpCode.TextEditor.Document
{
	public class DefaultDocument : IDocument
	{
		private string text = "";
		private List<LineSegment> lines;

		public event DocumentEventHandler DocumentChanged;

		public DefaultDocument()
		{
			lines = SplitLines(text);
			// Created first, so markers have moved before any other DocumentChanged handler runs.
			MarkerStrategy = new MarkerStrategy(this);
			UndoStack = new UndoStack(this);
		}

		public MarkerStrategy MarkerStrategy { get; private set; }
		public UndoStack UndoStack { get; private set; }

		/// <summary>Setting the whole text drops the undo history and every marker it covered.</summary>
		public string TextContent
		{
			get { return text; }
			set
			{
				Replace(0, text.Length, value ?? "", false);
				UndoStack.ClearAll();
			}
		}

		public int TextLength
		{
			get { return text.Length; }
		}

		public List<LineSegment> LineSegmentCollection
		{
			get { return lines; }
		}

		public int GetLineNumberForOffset(int offset)
		{
			int low = 0, high = lines.Count - 1;
			while (low < high)
			{
				int middle = (low + high + 1) / 2;
				if (lines[middle].Offset <= offset) low = middle;
				else high = middle - 1;
			}
			return low;
		}

		public LineSegment GetLineSegmentForOffset(int offset)
		{
			return lines[GetLineNumberForOffset(offset)];
		}

		/// <summary>No lines are folded away, so a visible line is the document line.</summary>
		public int GetFirstLogicalLine(int lineNumber)
		{
			return lineNumber;
		}

		public string GetText(int offset, int length)
		{
			return text.Substring(offset, length);
		}

		public string GetText(LineSegment segment)
		{
			return GetText(segment.Offset, segment.Length);
		}

		public char GetCharAt(int offset)
		{
			return text[offset];
		}

		public void Insert(int offset, string text)
		{
			Replace(offset, 0, text, true);
		}

		public void Remove(int offset, int length)
		{
			Replace(offset, length, "", true);
		}

		public void Replace(int offset, int length, string text)
		{
			Replace(offset, length, text, true);
		}

		internal void Replace(int offset, int length, string newText, bool recordUndo)
		{
			string removed = text.Substring(offset, length);
			text = text.Substring(0, offset) + newText + text.Substring(offset + length);
			lines = SplitLines(text);
			if (recordUndo) UndoStack.Push(offset, removed, newText);
			if (DocumentChanged != null) DocumentChanged(this, new DocumentEventArgs(this, offset, length, newText));
		}

		/// <summary>X is the column, Y the line; an offset past the end maps to the end.</summary>
		public Point OffsetToPosition(int offset)
		{
			offset = Math.Max(0, Math.Min(offset, text.Length));
			int line = GetLineNumberForOffset(offset);
			return new Point(Math.Min(offset - lines[line].Offset, lines[line].Length), line);
		}

		public int PositionToOffset(Point position)
		{
			if (position.Y >= lines.Count) return text.Length;
			LineSegment line = lines[Math.Max(0, position.Y)];
			return line.Offset + Math.Max(0, Math.Min(position.X, line.Length));
		}

		private static List<LineSegment> SplitLines(string text)
		{
			List<LineSegment> result = new List<LineSegment>();
			int start = 0;
			for (int i = 0; i < text.Length; ++i)
			{
				if (text[i] == '\r' || text[i] == '\n')
				{
					int delimiter = (text[i] == '\r' && i + 1 < text.Length && text[i + 1] == '\n') ? 2 : 1;
					result.Add(new LineSegment(start, i - start, delimiter));
					i += delimiter - 1;
					start = i + 1;
				}
			}
			result.Add(new LineSegment(start, text.Length - start, 0));
			return result;
		}

		/// <summary>
		/// Moves the range [start, end) over an edit that replaced 'removed' characters at 'offset'
		/// by 'added' ones. Returns false when the edit deleted the whole range.
		/// </summary>
		internal static bool MoveRange(ref int start, ref int end, int offset, int removed, int added)
		{
			int removedEnd = offset + removed;
			if (removed > 0 && offset <= start && end <= removedEnd && (end > start || start < removedEnd)) return false;
			if (start >= removedEnd) start -= removed; else if (start > offset) start = offset;
			if (end >= removedEnd) end -= removed; else if (end > offset) end = offset;
			if (offset <= start) start += added;
			if (offset < end) end += added;
			if (end < start) end = start;
			return true;
		}
	}
}
