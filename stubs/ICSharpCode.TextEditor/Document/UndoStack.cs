// Stand-in for the ICSharpCode.TextEditor library: undo/redo history of a document.
using System.Collections.Generic;

namespace ICSharpCode.TextEditor.Document
{
	/// <summary>Each step is a group of replacements that are undone and redone together.</summary>
	public class UndoStack
	{
		private class Operation
		{
			public int Offset;
			public string Removed;
			public string Inserted;
		}

		private readonly DefaultDocument document;
		private readonly List<List<Operation>> undoSteps = new List<List<Operation>>();
		private readonly List<List<Operation>> redoSteps = new List<List<Operation>>();
		private List<Operation> openGroup;
		private int groupDepth;

		internal UndoStack(DefaultDocument document)
		{
			this.document = document;
		}

		public bool CanUndo
		{
			get { return undoSteps.Count > 0; }
		}

		public bool CanRedo
		{
			get { return redoSteps.Count > 0; }
		}

		/// <summary>Where the caret belongs after the last Undo or Redo.</summary>
		internal int LastOffset { get; private set; }

		public void Undo()
		{
			if (!CanUndo) return;
			List<Operation> step = undoSteps[undoSteps.Count - 1];
			undoSteps.RemoveAt(undoSteps.Count - 1);
			for (int i = step.Count - 1; i >= 0; --i)
			{
				document.Replace(step[i].Offset, step[i].Inserted.Length, step[i].Removed, false);
				LastOffset = step[i].Offset + step[i].Removed.Length;
			}
			redoSteps.Add(step);
		}

		public void Redo()
		{
			if (!CanRedo) return;
			List<Operation> step = redoSteps[redoSteps.Count - 1];
			redoSteps.RemoveAt(redoSteps.Count - 1);
			foreach (Operation operation in step)
			{
				document.Replace(operation.Offset, operation.Removed.Length, operation.Inserted, false);
				LastOffset = operation.Offset + operation.Inserted.Length;
			}
			undoSteps.Add(step);
		}

		internal void StartUndoGroup()
		{
			if (groupDepth++ == 0) openGroup = new List<Operation>();
		}

		internal void EndUndoGroup()
		{
			if (--groupDepth > 0) return;
			if (openGroup.Count > 0) undoSteps.Add(openGroup);
			openGroup = null;
		}

		/// <summary>
		/// A step here only records a text replacement by offset and strings, whereas the library's
		/// Push takes an IUndoableOperation object that undoes and redoes itself.
		/// </summary>
		internal void Push(int offset, string removed, string inserted)
		{
			Operation operation = new Operation { Offset = offset, Removed = removed, Inserted = inserted };
			redoSteps.Clear();
			if (openGroup != null) openGroup.Add(operation);
			else undoSteps.Add(new List<Operation> { operation });
		}

		internal void ClearAll()
		{
			undoSteps.Clear();
			redoSteps.Clear();
		}
	}
}
