// Stand-in for the ICSharpCode.TextEditor library: the caret, the text view measures and the icon bar of a text area.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using ICSharpCode.TextEditor.Document;

namespace ICSharpCode.TextEditor
{
	/// <summary>Line and Column count from 0; they are kept inside the document.</summary>
	public class Caret
	{
		private readonly TextArea textArea;
		private int line;
		private int column;

		public event EventHandler PositionChanged;

		internal Caret(TextArea textArea)
		{
			this.textArea = textArea;
		}

		public int Line
		{
			get { return line; }
			set { SetPosition(column, value); }
		}

		public int Column
		{
			get { return column; }
			set { SetPosition(value, line); }
		}

		/// <summary>X is the column, Y the line.</summary>
		public Point Position
		{
			get { return new Point(column, line); }
			set { SetPosition(value.X, value.Y); }
		}

		public int Offset
		{
			get { return textArea.Document.PositionToOffset(Position); }
		}

		internal void ValidateCaretPos()
		{
			SetPosition(column, line);
		}

		private void SetPosition(int x, int y)
		{
			List<LineSegment> lines = textArea.Document.LineSegmentCollection;
			y = Math.Max(0, Math.Min(y, lines.Count - 1));
			x = Math.Max(0, Math.Min(x, lines[y].Length));
			if (x == column && y == line) return;
			column = x;
			line = y;
			textArea.ScrollToCaret();
			textArea.Invalidate();
			if (PositionChanged != null) PositionChanged(this, EventArgs.Empty);
		}
	}

	/// <summary>Measures of the text part of a text area: one monospaced font, tabs every four columns.</summary>
	public class TextView
	{
		internal const int TabIndent = 4;
		private readonly TextArea textArea;
		private float charWidth;

		internal TextView(TextArea textArea)
		{
			this.textArea = textArea;
		}

		public int FontHeight
		{
			get { return textArea.Font.Height; }
		}

		internal float CharWidth
		{
			get
			{
				if (charWidth == 0)
				{
					using (Bitmap bitmap = new Bitmap(1, 1))
					using (Graphics g = Graphics.FromImage(bitmap))
						charWidth = Math.Max(1f, g.MeasureString("MMMMMMMMMM", textArea.Font, PointF.Empty, StringFormat.GenericTypographic).Width / 10);
				}
				return charWidth;
			}
		}

		public int FirstPhysicalLine
		{
			get { return textArea.VirtualTop.Y / FontHeight; }
		}

		/// <summary>Where text is drawn inside the text area: right of the icon bar.</summary>
		public Rectangle DrawingPosition
		{
			get
			{
				int left = textArea.IconBarMargin.Size.Width + 2;
				return new Rectangle(left, 0, Math.Max(0, textArea.Width - left), textArea.Height);
			}
		}

		/// <summary>Line and column under a point given relative to DrawingPosition.</summary>
		public Point GetLogicalPosition(int xPos, int yPos)
		{
			List<LineSegment> lines = textArea.Document.LineSegmentCollection;
			int line = textArea.Document.GetFirstLogicalLine(Math.Max(0, (yPos + textArea.VirtualTop.Y) / FontHeight));
			line = Math.Min(line, lines.Count - 1);
			string text = textArea.Document.GetText(lines[line]);
			float x = xPos + textArea.VirtualTop.X;
			int visual = 0;
			for (int column = 0; column < text.Length; ++column)
			{
				int next = text[column] == '\t' ? (visual / TabIndent + 1) * TabIndent : visual + 1;
				if (x < (visual + next) * CharWidth / 2) return new Point(column, line);
				visual = next;
			}
			return new Point(text.Length, line);
		}

		internal int GetVisualColumn(string lineText, int column)
		{
			int visual = 0;
			for (int i = 0; i < column && i < lineText.Length; ++i)
				visual = lineText[i] == '\t' ? (visual / TabIndent + 1) * TabIndent : visual + 1;
			return visual;
		}

		internal static string ExpandTabs(string lineText)
		{
			StringBuilder builder = new StringBuilder();
			foreach (char c in lineText)
			{
				if (c == '\t') builder.Append(' ', TabIndent - builder.Length % TabIndent);
				else builder.Append(c);
			}
			return builder.ToString();
		}

		internal int GetMaximumVisualColumn()
		{
			int maximum = 0;
			foreach (LineSegment line in textArea.Document.LineSegmentCollection)
				maximum = Math.Max(maximum, GetVisualColumn(textArea.Document.GetText(line), line.Length));
			return maximum;
		}
	}

	/// <summary>The strip left of the text where breakpoints show.</summary>
	public class IconBarMargin
	{
		private readonly TextArea textArea;

		/// <summary>Drawn beside every line that holds a non-empty solid block marker.</summary>
		public Image breakpointBMP;

		internal IconBarMargin(TextArea textArea)
		{
			this.textArea = textArea;
		}

		public ITextEditorProperties TextEditorProperties
		{
			get { return textArea.TextEditorProperties; }
		}

		public Size Size
		{
			get { return new Size(TextEditorProperties.IsIconBarVisible ? 18 : 0, textArea.Height); }
		}
	}
}
