// Stand-in for the ICSharpCode.TextEditor library: the text area that draws the document and takes keys and mouse.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.TextEditor.Actions;
using ICSharpCode.TextEditor.Document;

namespace ICSharpCode.TextEditor
{
	/// <summary>Gets each typed character first; returning true keeps it out of the document.</summary>
	public delegate bool KeyEventHandler(char ch);

	public class TextArea : Control
	{
		/// <summary>
		/// Enter always inserts CRLF in this stub, while the library inserts the LineTerminator set
		/// in the editor properties.
		/// </summary>
		private const string LineTerminator = "\r\n";
		private readonly TextEditorControl motherTextEditorControl;
		private readonly TextAreaControl motherTextAreaControl;
		private Point virtualTop;
		private int selectionAnchor = -1;
		private bool selecting;

		public event KeyEventHandler KeyEventHandler;

		public TextArea(TextEditorControl motherTextEditorControl, TextAreaControl motherTextAreaControl)
		{
			this.motherTextEditorControl = motherTextEditorControl;
			this.motherTextAreaControl = motherTextAreaControl;
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer |
				ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			Font = new Font(FontFamily.GenericMonospace, 10f);
			BackColor = Color.White;
			Cursor = Cursors.IBeam;
			Caret = new Caret(this);
			SelectionManager = new SelectionManager(Document);
			TextView = new TextView(this);
			IconBarMargin = new IconBarMargin(this);
			SelectionManager.SelectionChanged += delegate { Invalidate(); };
			Document.DocumentChanged += delegate
			{
				Caret.ValidateCaretPos();
				motherTextAreaControl.AdjustScrollBars();
				Invalidate();
			};
		}

		public IDocument Document
		{
			get { return motherTextEditorControl.Document; }
		}

		public ITextEditorProperties TextEditorProperties
		{
			get { return motherTextEditorControl.TextEditorProperties; }
		}

		public Caret Caret { get; private set; }
		public SelectionManager SelectionManager { get; private set; }
		public TextView TextView { get; private set; }
		public IconBarMargin IconBarMargin { get; private set; }

		/// <summary>Scroll position in pixels: how far the text is moved left (X) and up (Y).</summary>
		public Point VirtualTop
		{
			get { return virtualTop; }
			set
			{
				int maximumY = (Document.LineSegmentCollection.Count - 1) * TextView.FontHeight;
				Point clamped = new Point(Math.Max(0, value.X), Math.Max(0, Math.Min(value.Y, maximumY)));
				if (clamped == virtualTop) return;
				virtualTop = clamped;
				motherTextAreaControl.AdjustScrollBars();
				Invalidate();
			}
		}

		/// <summary>Puts the text at the caret in place of any selection and moves the caret past it.</summary>
		public void InsertString(string text)
		{
			Document.UndoStack.StartUndoGroup();
			try
			{
				int offset = SelectionManager.RemoveSelectedText();
				if (offset < 0) offset = Caret.Offset;
				Document.Insert(offset, text);
				Caret.Position = Document.OffsetToPosition(offset + text.Length);
			}
			finally
			{
				Document.UndoStack.EndUndoGroup();
			}
		}

		internal void ScrollToCaret()
		{
			if (Height <= 0) return;
			motherTextAreaControl.ScrollTo(Caret.Line);
			string lineText = Document.GetText(Document.LineSegmentCollection[Caret.Line]);
			int x = (int)(TextView.GetVisualColumn(lineText, Caret.Column) * TextView.CharWidth);
			int width = TextView.DrawingPosition.Width;
			if (x < virtualTop.X) VirtualTop = new Point(x, virtualTop.Y);
			else if (x >= virtualTop.X + width - TextView.CharWidth) VirtualTop = new Point(x - width + (int)(2 * TextView.CharWidth), virtualTop.Y);
		}

		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Left: case Keys.Right: case Keys.Up: case Keys.Down:
				case Keys.Home: case Keys.End: case Keys.PageUp: case Keys.PageDown:
				case Keys.Tab: case Keys.Enter:
					return true;
			}
			return base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.Handled) return;
			e.Handled = true;
			if (e.Control)
			{
				switch (e.KeyCode)
				{
					case Keys.A: new SelectWholeDocument().Execute(this); return;
					case Keys.C: new Copy().Execute(this); return;
					case Keys.X: new Cut().Execute(this); return;
					case Keys.V: new Paste().Execute(this); return;
					case Keys.Z: new Undo().Execute(this); return;
					case Keys.Y: new Redo().Execute(this); return;
				}
			}
			int oldOffset = Caret.Offset;
			Point position = Caret.Position;
			List<LineSegment> lines = Document.LineSegmentCollection;
			int pageLines = Math.Max(1, Height / TextView.FontHeight - 1);
			switch (e.KeyCode)
			{
				// Ctrl+Left and Ctrl+Right move by one character here, like the plain arrows,
				// while the library moves by word.
				case Keys.Left:
					if (position.X > 0) position.X--;
					else if (position.Y > 0) position = new Point(lines[position.Y - 1].Length, position.Y - 1);
					break;
				case Keys.Right:
					if (position.X < lines[position.Y].Length) position.X++;
					else if (position.Y < lines.Count - 1) position = new Point(0, position.Y + 1);
					break;
				case Keys.Up: position.Y--; break;
				case Keys.Down: position.Y++; break;
				case Keys.PageUp: position.Y -= pageLines; break;
				case Keys.PageDown: position.Y += pageLines; break;
				case Keys.Home: position = new Point(0, e.Control ? 0 : position.Y); break;
				case Keys.End: position = e.Control ? new Point(lines[lines.Count - 1].Length, lines.Count - 1) : new Point(lines[position.Y].Length, position.Y); break;
				case Keys.Back: Backspace(); return;
				case Keys.Delete: new Delete().Execute(this); return;
				default: e.Handled = false; return;
			}
			Caret.Position = position;
			if (e.Shift)
			{
				if (selectionAnchor < 0 || !SelectionManager.HasSomethingSelected) selectionAnchor = oldOffset;
				SelectionManager.SetSelection(selectionAnchor, Caret.Offset);
			}
			else
			{
				selectionAnchor = -1;
				SelectionManager.ClearSelection();
			}
		}

		private void Backspace()
		{
			if (SelectionManager.RemoveSelectedText() >= 0) return;
			int offset = Caret.Offset;
			if (offset == 0) return;
			int length = offset >= 2 && Document.GetText(offset - 2, 2) == "\r\n" ? 2 : 1;
			Document.Remove(offset - length, length);
			Caret.Position = Document.OffsetToPosition(offset - length);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			if (e.Handled) return;
			char ch = e.KeyChar == '\r' ? '\n' : e.KeyChar;
			if (ch < ' ' && ch != '\n' && ch != '\t') return;
			e.Handled = true;
			if (KeyEventHandler != null)
			{
				foreach (KeyEventHandler handler in KeyEventHandler.GetInvocationList())
					if (handler(ch)) return;
			}
			// Tab arrives here as a plain tab character that replaces any selection, while the
			// library's Tab action indents selected lines and follows ConvertTabsToSpaces.
			InsertString(ch == '\n' ? LineTerminator : ch.ToString());
		}

		private int OffsetAt(int x, int y)
		{
			Rectangle drawing = TextView.DrawingPosition;
			return Document.PositionToOffset(TextView.GetLogicalPosition(x - drawing.X, y - drawing.Y));
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Focus();
			if (e.Button != MouseButtons.Left || e.X < TextView.DrawingPosition.X) return;
			int offset = OffsetAt(e.X, e.Y);
			if ((ModifierKeys & Keys.Shift) != 0)
			{
				if (selectionAnchor < 0 || !SelectionManager.HasSomethingSelected) selectionAnchor = Caret.Offset;
				SelectionManager.SetSelection(selectionAnchor, offset);
			}
			else
			{
				SelectionManager.ClearSelection();
				selectionAnchor = offset;
			}
			Caret.Position = Document.OffsetToPosition(offset);
			selecting = true;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (!selecting || e.Button != MouseButtons.Left) return;
			int offset = OffsetAt(e.X, e.Y);
			SelectionManager.SetSelection(selectionAnchor, offset);
			Caret.Position = Document.OffsetToPosition(offset);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			selecting = false;
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			HandledMouseEventArgs handled = e as HandledMouseEventArgs;
			if (handled != null) handled.Handled = true;
			motherTextAreaControl.OnTextAreaMouseWheel(e);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			Invalidate();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			int fontHeight = TextView.FontHeight;
			float charWidth = TextView.CharWidth;
			Rectangle drawing = TextView.DrawingPosition;
			List<LineSegment> lines = Document.LineSegmentCollection;
			List<TextMarker> markers = Document.MarkerStrategy.TextMarker;
			ISelection selection = SelectionManager.HasSomethingSelected ? SelectionManager.SelectionCollection[0] : null;
			g.Clear(BackColor);
			for (int i = TextView.FirstPhysicalLine; i < lines.Count; ++i)
			{
				int y = i * fontHeight - virtualTop.Y;
				if (y > Height) break;
				LineSegment line = lines[i];
				string lineText = Document.GetText(line);
				foreach (TextMarker marker in markers)
					if (marker.TextMarkerType == TextMarkerType.SolidBlock) FillRange(g, line, lineText, y, marker.Offset, marker.Offset + marker.Length, marker.Color);
				if (selection != null) FillRange(g, line, lineText, y, selection.Offset, selection.EndOffset, Color.FromArgb(173, 214, 255));
				float left = drawing.X - virtualTop.X;
				// All text is drawn in black here, while the library colours it through the
				// document's highlighting strategy.
				g.DrawString(TextView.ExpandTabs(lineText), Font, Brushes.Black, left, y, StringFormat.GenericTypographic);
				int visual = 0;
				foreach (char c in lineText)
				{
					float x = left + visual * charWidth;
					if (c == ' ' && TextEditorProperties.ShowSpaces) g.DrawString("\u00b7", Font, Brushes.LightGray, x, y, StringFormat.GenericTypographic);
					if (c == '\t' && TextEditorProperties.ShowTabs) g.DrawString("\u00bb", Font, Brushes.LightGray, x, y, StringFormat.GenericTypographic);
					visual = c == '\t' ? (visual / TextView.TabIndent + 1) * TextView.TabIndent : visual + 1;
				}
				if (TextEditorProperties.ShowEOLMarkers && line.DelimiterLength > 0)
					g.DrawString("\u00b6", Font, Brushes.LightGray, left + TextView.GetVisualColumn(lineText, line.Length) * charWidth, y, StringFormat.GenericTypographic);
				foreach (TextMarker marker in markers)
					if (marker.TextMarkerType == TextMarkerType.WaveLine) DrawWave(g, line, lineText, y + fontHeight - 3, marker.Offset, marker.Offset + marker.Length, marker.Color);
			}
			if (TextEditorProperties.ShowVRuler)
			{
				// The ruler always sits at column 80 in this stub, while the library places it at
				// the VerticalRulerRow property.
				float x = drawing.X - virtualTop.X + 80 * charWidth;
				g.DrawLine(Pens.LightGray, x, 0, x, Height);
			}
			if (Focused)
			{
				string caretLine = Document.GetText(lines[Caret.Line]);
				float x = drawing.X - virtualTop.X + TextView.GetVisualColumn(caretLine, Caret.Column) * charWidth;
				int y = Caret.Line * fontHeight - virtualTop.Y;
				g.DrawLine(Pens.Black, x, y, x, y + fontHeight - 1);
			}
			// Only the icon bar is drawn at the left here, while the library also draws line
			// numbers and fold markers when ShowLineNumbers and EnableFolding are set.
			Size iconBar = IconBarMargin.Size;
			if (iconBar.Width > 0)
			{
				g.FillRectangle(SystemBrushes.Control, 0, 0, iconBar.Width, Height);
				if (IconBarMargin.breakpointBMP != null)
				{
					foreach (TextMarker marker in markers)
					{
						if (marker.TextMarkerType != TextMarkerType.SolidBlock || marker.Length == 0) continue;
						int y = Document.GetLineNumberForOffset(marker.Offset) * fontHeight - virtualTop.Y;
						g.DrawImage(IconBarMargin.breakpointBMP, 1, y, Math.Min(16, fontHeight), Math.Min(16, fontHeight));
					}
				}
			}
		}

		/// <summary>Columns of [start, end) that fall on the line, as pixel bounds; false when none do.</summary>
		private bool RangeOnLine(LineSegment line, string lineText, int start, int end, out float x1, out float x2)
		{
			x1 = x2 = 0;
			int lineEnd = line.Offset + line.Length;
			if (end <= start || end <= line.Offset || start > lineEnd || (start == lineEnd && end == start)) return false;
			float left = TextView.DrawingPosition.X - virtualTop.X;
			x1 = left + TextView.GetVisualColumn(lineText, Math.Max(start, line.Offset) - line.Offset) * TextView.CharWidth;
			x2 = left + TextView.GetVisualColumn(lineText, Math.Min(end, lineEnd) - line.Offset) * TextView.CharWidth;
			// A range that goes on past the line end also covers the line break.
			if (end > lineEnd && line.DelimiterLength > 0) x2 += TextView.CharWidth;
			return x2 > x1;
		}

		private void FillRange(Graphics g, LineSegment line, string lineText, int y, int start, int end, Color color)
		{
			float x1, x2;
			if (!RangeOnLine(line, lineText, start, end, out x1, out x2)) return;
			using (SolidBrush brush = new SolidBrush(color))
				g.FillRectangle(brush, x1, y, x2 - x1, TextView.FontHeight);
		}

		private void DrawWave(Graphics g, LineSegment line, string lineText, int y, int start, int end, Color color)
		{
			float x1, x2;
			if (!RangeOnLine(line, lineText, start, end, out x1, out x2)) return;
			List<PointF> points = new List<PointF>();
			for (float x = x1; x <= x2; x += 2) points.Add(new PointF(x, points.Count % 2 == 0 ? y : y + 2));
			if (points.Count < 2) return;
			using (Pen pen = new Pen(color))
				g.DrawLines(pen, points.ToArray());
		}
	}
}
