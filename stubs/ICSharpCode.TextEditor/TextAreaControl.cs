// Stand-in for the ICSharpCode.TextEditor library: the text area with its scroll bars.
using System;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.TextEditor.Document;

namespace ICSharpCode.TextEditor
{
	public class TextAreaControl : Panel
	{
		private readonly TextEditorControl motherTextEditorControl;
		private readonly VScrollBar vScrollBar = new VScrollBar();
		private readonly HScrollBar hScrollBar = new HScrollBar();
		private bool adjustingScrollBars;

		public TextAreaControl(TextEditorControl motherTextEditorControl)
		{
			this.motherTextEditorControl = motherTextEditorControl;
			DoHandleMousewheel = true;
			TextArea = new TextArea(motherTextEditorControl, this);
			TextArea.Dock = DockStyle.Fill;
			vScrollBar.Dock = DockStyle.Right;
			hScrollBar.Dock = DockStyle.Bottom;
			// The fill control goes in first so that it is laid out after the bars.
			Controls.Add(TextArea);
			Controls.Add(vScrollBar);
			Controls.Add(hScrollBar);
			vScrollBar.ValueChanged += ScrollBarValueChanged;
			hScrollBar.ValueChanged += ScrollBarValueChanged;
		}

		public TextArea TextArea { get; private set; }

		public Caret Caret
		{
			get { return TextArea.Caret; }
		}

		public SelectionManager SelectionManager
		{
			get { return TextArea.SelectionManager; }
		}

		public IDocument Document
		{
			get { return motherTextEditorControl.Document; }
		}

		public ITextEditorProperties TextEditorProperties
		{
			get { return motherTextEditorControl.TextEditorProperties; }
		}

		/// <summary>When false, wheel turns only raise MouseWheel and the owner scrolls through HandleMouseWheel.</summary>
		public bool DoHandleMousewheel { get; set; }

		public void HandleMouseWheel(MouseEventArgs e)
		{
			// The wheel always scrolls lines here. The library's version also honours the editor
			// properties MouseWheelScrollDown, which reverses the direction, and
			// MouseWheelTextZoom, under which Ctrl with the wheel changes the font size.
			int lines = -e.Delta * SystemInformation.MouseWheelScrollLines / 120;
			TextArea.VirtualTop = new Point(TextArea.VirtualTop.X, TextArea.VirtualTop.Y + lines * TextArea.TextView.FontHeight);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			if (DoHandleMousewheel) HandleMouseWheel(e);
		}

		internal void OnTextAreaMouseWheel(MouseEventArgs e)
		{
			OnMouseWheel(e);
		}

		/// <summary>Scrolls just enough to show the line.</summary>
		public void ScrollTo(int line)
		{
			int fontHeight = TextArea.TextView.FontHeight;
			int top = TextArea.VirtualTop.Y;
			if (line * fontHeight < top) top = line * fontHeight;
			else if ((line + 1) * fontHeight > top + TextArea.Height) top = (line + 1) * fontHeight - TextArea.Height;
			TextArea.VirtualTop = new Point(TextArea.VirtualTop.X, top);
		}

		/// <summary>Puts the line in the middle of the view unless it is already more than treshold lines inside it.</summary>
		public void CenterViewOn(int line, int treshold)
		{
			int fontHeight = TextArea.TextView.FontHeight;
			int first = TextArea.TextView.FirstPhysicalLine;
			int visible = Math.Max(1, TextArea.Height / fontHeight);
			if (treshold >= 0 && line - first >= treshold && first + visible - line > treshold) return;
			TextArea.VirtualTop = new Point(TextArea.VirtualTop.X, Math.Max(0, (line - visible / 2) * fontHeight));
		}

		internal void AdjustScrollBars()
		{
			adjustingScrollBars = true;
			TextView view = TextArea.TextView;
			int visibleLines = Math.Max(1, TextArea.Height / view.FontHeight);
			vScrollBar.LargeChange = visibleLines;
			// The range counts every document line. The library scrolls over visible lines, so
			// folded regions shorten its range, which this stub ignores.
			vScrollBar.Maximum = Document.LineSegmentCollection.Count - 1 + visibleLines - 1;
			vScrollBar.Value = Math.Min(TextArea.VirtualTop.Y / view.FontHeight, vScrollBar.Maximum);
			int visibleColumns = Math.Max(1, (int)(view.DrawingPosition.Width / view.CharWidth));
			hScrollBar.LargeChange = visibleColumns;
			hScrollBar.Maximum = view.GetMaximumVisualColumn() + visibleColumns - 1;
			hScrollBar.Value = Math.Min((int)(TextArea.VirtualTop.X / view.CharWidth), hScrollBar.Maximum);
			adjustingScrollBars = false;
		}

		private void ScrollBarValueChanged(object sender, EventArgs e)
		{
			if (adjustingScrollBars) return;
			TextArea.VirtualTop = new Point((int)(hScrollBar.Value * TextArea.TextView.CharWidth), vScrollBar.Value * TextArea.TextView.FontHeight);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if (TextArea != null) AdjustScrollBars();
		}
	}
}
