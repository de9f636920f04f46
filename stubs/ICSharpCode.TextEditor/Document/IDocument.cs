// Stand-in for the ICSharpCode.TextEditor library: the document interface, its event and line segments.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ICSharpCode.TextEditor.Document
{
	public delegate void DocumentEventHandler(object sender, DocumentEventArgs e);

	/// <summary>Tells which range was replaced: Length characters at Offset gave way to Text.</summary>
	public class DocumentEventArgs : EventArgs
	{
		public DocumentEventArgs(IDocument document, int offset, int length, string text)
		{
			Document = document;
			Offset = offset;
			Length = length;
			Text = text;
		}

		public IDocument Document { get; private set; }
		public int Offset { get; private set; }
		public int Length { get; private set; }
		public string Text { get; private set; }
	}

	/// <summary>One line of the document; Length leaves out the line delimiter.</summary>
	public class LineSegment
	{
		internal LineSegment(int offset, int length, int delimiterLength)
		{
			Offset = offset;
			Length = length;
			DelimiterLength = delimiterLength;
		}

		public int Offset { get; private set; }
		public int Length { get; private set; }
		internal int DelimiterLength { get; private set; }
	}

	public interface IDocument
	{
		event DocumentEventHandler DocumentChanged;
		MarkerStrategy MarkerStrategy { get; }
		UndoStack UndoStack { get; }
		string TextContent { get; set; }
		int TextLength { get; }
		List<LineSegment> LineSegmentCollection { get; }
		int GetLineNumberForOffset(int offset);
		LineSegment GetLineSegmentForOffset(int offset);
		int GetFirstLogicalLine(int lineNumber);
		string GetText(int offset, int length);
		string GetText(LineSegment segment);
		char GetCharAt(int offset);
		void Insert(int offset, string text);
		void Remove(int offset, int length);
		void Replace(int offset, int length, string text);
		Point OffsetToPosition(int offset);
		int PositionToOffset(Point position);
	}
}
