// Stand-in for the ICSharpCode.TextEditor library: the edit actions run on a text area.
using System.Collections.Generic;
using System.Windows.Forms;
using ICSharpCode.TextEditor.Document;

namespace ICSharpCode.TextEditor.Actions
{
	public abstract class AbstractEditAction
	{
		public abstract void Execute(TextArea textArea);
	}

	/// <summary>
	/// Comments the selected lines (or the caret line) when one of them is not commented yet,
	/// otherwise uncomments them; the change is one undo step.
	/// </summary>
	public class ToggleComment : AbstractEditAction
	{
		private const string LineComment = "//";

		/// <summary>When true, leading and trailing blanks are skipped before looking for the comment.</summary>
		protected virtual bool UseTrimLines
		{
			get { return true; }
		}

		public override void Execute(TextArea textArea)
		{
			IDocument document = textArea.Document;
			document.UndoStack.StartUndoGroup();
			try
			{
				if (textArea.SelectionManager.HasSomethingSelected)
				{
					List<ISelection> selections = new List<ISelection>(textArea.SelectionManager.SelectionCollection);
					List<int[]> ranges = new List<int[]>();
					bool shouldComment = false;
					foreach (ISelection selection in selections)
					{
						int startLine = document.GetLineNumberForOffset(selection.Offset);
						int endLine = document.GetLineNumberForOffset(selection.EndOffset);
						// A selection that ends at the start of a line leaves that line out.
						if (endLine > startLine && document.LineSegmentCollection[endLine].Offset == selection.EndOffset) --endLine;
						ranges.Add(new int[] { startLine, endLine });
						if (ShouldComment(document, LineComment, selection, startLine, endLine)) shouldComment = true;
					}
					for (int i = selections.Count - 1; i >= 0; --i)
					{
						if (shouldComment) SetCommentAt(document, LineComment, selections[i], ranges[i][0], ranges[i][1]);
						else RemoveCommentAt(document, LineComment, selections[i], ranges[i][0], ranges[i][1]);
					}
				}
				else
				{
					int line = textArea.Caret.Line;
					if (ShouldComment(document, LineComment, null, line, line)) SetCommentAt(document, LineComment, null, line, line);
					else RemoveCommentAt(document, LineComment, null, line, line);
				}
			}
			finally
			{
				document.UndoStack.EndUndoGroup();
			}
		}

		private string LineText(IDocument document, int line)
		{
			string text = document.GetText(document.LineSegmentCollection[line]);
			return UseTrimLines ? text.Trim() : text;
		}

		/// <summary>True when some line from startLine to endLine does not start with the comment.</summary>
		protected virtual bool ShouldComment(IDocument document, string comment, ISelection selection, int startLine, int endLine)
		{
			for (int i = startLine; i <= endLine; ++i)
			{
				if (!LineText(document, i).StartsWith(comment)) return true;
			}
			return false;
		}

		/// <summary>Puts the comment at the start of each line from y1 to y2.</summary>
		protected virtual void SetCommentAt(IDocument document, string comment, ISelection selection, int y1, int y2)
		{
			for (int i = y2; i >= y1; --i)
				document.Insert(document.LineSegmentCollection[i].Offset, comment);
		}

		/// <summary>Takes the comment off each line from y1 to y2 that starts with it.</summary>
		protected virtual void RemoveCommentAt(IDocument document, string comment, ISelection selection, int y1, int y2)
		{
			for (int i = y2; i >= y1; --i)
			{
				LineSegment line = document.LineSegmentCollection[i];
				string text = document.GetText(line);
				if (!LineText(document, i).StartsWith(comment)) continue;
				int index = UseTrimLines ? text.Length - text.TrimStart().Length : 0;
				document.Remove(line.Offset + index, comment.Length);
			}
		}
	}

	/// <summary>Deletes the selection, or the character (or line break) after the caret.</summary>
	public class Delete : AbstractEditAction
	{
		public override void Execute(TextArea textArea)
		{
			if (textArea.SelectionManager.RemoveSelectedText() >= 0) return;
			IDocument document = textArea.Document;
			int offset = textArea.Caret.Offset;
			if (offset >= document.TextLength) return;
			int length = offset + 1 < document.TextLength && document.GetText(offset, 2) == "\r\n" ? 2 : 1;
			document.Remove(offset, length);
		}
	}

	public class SelectWholeDocument : AbstractEditAction
	{
		public override void Execute(TextArea textArea)
		{
			textArea.SelectionManager.SetSelection(0, textArea.Document.TextLength);
			textArea.Caret.Position = textArea.Document.OffsetToPosition(textArea.Document.TextLength);
		}
	}

	/// <summary>Copies the selection, or the caret line with its line break when nothing is selected.</summary>
	public class Copy : AbstractEditAction
	{
		internal static string CopiedText(TextArea textArea, out int offset, out int length)
		{
			IDocument document = textArea.Document;
			if (textArea.SelectionManager.HasSomethingSelected)
			{
				ISelection selection = textArea.SelectionManager.SelectionCollection[0];
				offset = selection.Offset;
				length = selection.Length;
			}
			else
			{
				List<LineSegment> lines = document.LineSegmentCollection;
				int line = textArea.Caret.Line;
				offset = lines[line].Offset;
				length = (line + 1 < lines.Count ? lines[line + 1].Offset : document.TextLength) - offset;
			}
			return document.GetText(offset, length);
		}

		public override void Execute(TextArea textArea)
		{
			int offset, length;
			string text = CopiedText(textArea, out offset, out length);
			if (text.Length > 0) Clipboard.SetText(text);
		}
	}

	public class Cut : AbstractEditAction
	{
		public override void Execute(TextArea textArea)
		{
			int offset, length;
			string text = Copy.CopiedText(textArea, out offset, out length);
			if (text.Length == 0) return;
			Clipboard.SetText(text);
			textArea.SelectionManager.ClearSelection();
			textArea.Document.Remove(offset, length);
			textArea.Caret.Position = textArea.Document.OffsetToPosition(offset);
		}
	}

	/// <summary>Puts the clipboard text at the caret in place of the selection.</summary>
	public class Paste : AbstractEditAction
	{
		public override void Execute(TextArea textArea)
		{
			if (Clipboard.ContainsText()) textArea.InsertString(Clipboard.GetText());
		}
	}

	public class Undo : AbstractEditAction
	{
		public override void Execute(TextArea textArea)
		{
			UndoStack undoStack = textArea.Document.UndoStack;
			if (!undoStack.CanUndo) return;
			textArea.SelectionManager.ClearSelection();
			undoStack.Undo();
			textArea.Caret.Position = textArea.Document.OffsetToPosition(undoStack.LastOffset);
		}
	}

	public class Redo : AbstractEditAction
	{
		public override void Execute(TextArea textArea)
		{
			UndoStack undoStack = textArea.Document.UndoStack;
			if (!undoStack.CanRedo) return;
			textArea.SelectionManager.ClearSelection();
			undoStack.Redo();
			textArea.Caret.Position = textArea.Document.OffsetToPosition(undoStack.LastOffset);
		}
	}
}
