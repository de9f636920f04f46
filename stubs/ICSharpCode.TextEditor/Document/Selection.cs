// Stand-in for the ICSharpCode.TextEditor library: the selected text of a text area.
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace ICSharpCode.TextEditor.Document
{
	/// <summary>
	/// This stub's ISelection carries only offsets and the text, while the library's also gives
	/// StartPosition, EndPosition, IsEmpty, IsRectangularSelection, ContainsOffset and
	/// ContainsPosition.
	/// </summary>
	public interface ISelection
	{
		int Offset { get; }
		int Length { get; }
		int EndOffset { get; }
		string SelectedText { get; }
	}

	public class DefaultSelection : ISelection
	{
		private readonly IDocument document;

		public DefaultSelection(IDocument document, int offset, int endOffset)
		{
			this.document = document;
			Offset = offset;
			EndOffset = endOffset;
		}

		public int Offset { get; internal set; }
		public int EndOffset { get; internal set; }

		public int Length
		{
			get { return EndOffset - Offset; }
		}

		public string SelectedText
		{
			get { return document.GetText(Offset, Length); }
		}
	}

	/// <summary>Holds at most one selection; it shifts with edits and goes away when its text is deleted.</summary>
	public class SelectionManager
	{
		private readonly IDocument document;
		private readonly List<ISelection> selectionCollection = new List<ISelection>();

		internal event System.EventHandler SelectionChanged;

		public SelectionManager(IDocument document)
		{
			this.document = document;
			document.DocumentChanged += DocumentChanged;
		}

		public List<ISelection> SelectionCollection
		{
			get { return selectionCollection; }
		}

		public bool HasSomethingSelected
		{
			get { return selectionCollection.Count > 0; }
		}

		public string SelectedText
		{
			get
			{
				StringBuilder builder = new StringBuilder();
				foreach (ISelection selection in selectionCollection) builder.Append(selection.SelectedText);
				return builder.ToString();
			}
		}

		/// <summary>The selection that holds the offset, its ends included, or null.</summary>
		public ISelection GetSelectionAt(int offset)
		{
			foreach (ISelection selection in selectionCollection)
			{
				if (selection.Offset <= offset && offset <= selection.EndOffset) return selection;
			}
			return null;
		}

		public void ClearSelection()
		{
			if (selectionCollection.Count == 0) return;
			selectionCollection.Clear();
			OnSelectionChanged();
		}

		public void SetSelection(Point startPosition, Point endPosition)
		{
			SetSelection(document.PositionToOffset(startPosition), document.PositionToOffset(endPosition));
		}

		internal void SetSelection(int offset, int endOffset)
		{
			selectionCollection.Clear();
			if (offset != endOffset)
				selectionCollection.Add(new DefaultSelection(document, System.Math.Min(offset, endOffset), System.Math.Max(offset, endOffset)));
			OnSelectionChanged();
		}

		/// <summary>Removes the selected text; returns where it started, or -1 when nothing was selected.</summary>
		internal int RemoveSelectedText()
		{
			if (!HasSomethingSelected) return -1;
			ISelection selection = selectionCollection[0];
			selectionCollection.Clear();
			document.Remove(selection.Offset, selection.Length);
			OnSelectionChanged();
			return selection.Offset;
		}

		private void DocumentChanged(object sender, DocumentEventArgs e)
		{
			for (int i = selectionCollection.Count - 1; i >= 0; --i)
			{
				DefaultSelection selection = (DefaultSelection)selectionCollection[i];
				int start = selection.Offset, end = selection.EndOffset;
				if (!DefaultDocument.MoveRange(ref start, ref end, e.Offset, e.Length, e.Text.Length) || start == end)
				{
					selectionCollection.RemoveAt(i);
					continue;
				}
				selection.Offset = start;
				selection.EndOffset = end;
			}
		}

		private void OnSelectionChanged()
		{
			if (SelectionChanged != null) SelectionChanged(this, System.EventArgs.Empty);
		}
	}
}
