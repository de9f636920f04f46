// Stand-in for the ICSharpCode.TextEditor library: the code completion list shown under the caret.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.TextEditor.Document;

namespace ICSharpCode.TextEditor.Gui.CompletionWindow
{
	/// <summary>
	/// This stub has no BeforeStartKey, which the library's enum also offers for keys typed before
	/// the completion start.
	/// </summary>
	public enum CompletionDataProviderKeyResult
	{
		/// <summary>The key is typed into the document and narrows the list.</summary>
		NormalKey,
		/// <summary>The key inserts the selected entry.</summary>
		InsertionKey
	}

	/// <summary>
	/// The library's ICompletionData also has a settable Text, a Priority and its own
	/// InsertAction(TextArea, char), none of which exist in this stub.
	/// </summary>
	public interface ICompletionData
	{
		string Text { get; }
		string Description { get; }
		int ImageIndex { get; }
	}

	public interface ICompletionDataProvider
	{
		ImageList ImageList { get; }
		string PreSelection { get; }
		int DefaultIndex { get; }
		CompletionDataProviderKeyResult ProcessKey(char ch);
		bool InsertAction(ICompletionData data, TextArea textArea, int insertionOffset, char key);
		ICompletionData[] GenerateCompletionData(string fileName, TextArea textArea, char charTyped);
	}

	/// <summary>
	/// Lists the provider's entries sorted by text and selects the first one that starts with the
	/// word typed since the window opened; the chosen entry replaces that word.
	/// </summary>
	public class CodeCompletionWindow : Form
	{
		private readonly ICompletionDataProvider dataProvider;
		private readonly TextEditorControl control;
		private readonly TextArea textArea;
		private readonly ListBox listBox = new ListBox();
		private readonly ToolTip descriptionTip = new ToolTip();
		private readonly int startOffset;

		/// <summary>Returns null when the provider has nothing to offer.</summary>
		public static CodeCompletionWindow ShowCompletionWindow(Form parent, TextEditorControl control, string fileName, ICompletionDataProvider completionDataProvider, char firstChar)
		{
			ICompletionData[] completionData = completionDataProvider.GenerateCompletionData(fileName, control.ActiveTextAreaControl.TextArea, firstChar);
			if (completionData == null || completionData.Length == 0) return null;
			CodeCompletionWindow window = new CodeCompletionWindow(completionDataProvider, completionData, parent, control);
			window.ShowWindow(parent);
			return window;
		}

		private CodeCompletionWindow(ICompletionDataProvider dataProvider, ICompletionData[] completionData, Form parent, TextEditorControl control)
		{
			this.dataProvider = dataProvider;
			this.control = control;
			textArea = control.ActiveTextAreaControl.TextArea;
			IDocument document = textArea.Document;
			int caretOffset = textArea.Caret.Offset;
			startOffset = dataProvider.PreSelection != null
				? caretOffset - dataProvider.PreSelection.Length
				: TextUtilities.FindPrevWordStart(document, caretOffset);
			if (startOffset < caretOffset && !IsWordChar(document.GetCharAt(startOffset))) startOffset = caretOffset;

			ICompletionData[] sorted = (ICompletionData[])completionData.Clone();
			Array.Sort(sorted, (a, b) => string.Compare(a.Text, b.Text, StringComparison.OrdinalIgnoreCase));
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			Size = new Size(250, 160);
			listBox.Dock = DockStyle.Fill;
			listBox.DrawMode = DrawMode.OwnerDrawFixed;
			listBox.ItemHeight = Math.Max(16, textArea.Font.Height);
			listBox.Font = textArea.Font;
			listBox.Items.AddRange(sorted);
			listBox.DrawItem += DrawItem;
			listBox.DoubleClick += delegate { InsertSelectedItem('\0'); };
			listBox.SelectedIndexChanged += delegate { ShowDescription(); };
			Controls.Add(listBox);
			if (dataProvider.DefaultIndex >= 0 && dataProvider.DefaultIndex < listBox.Items.Count) listBox.SelectedIndex = dataProvider.DefaultIndex;

			textArea.Caret.PositionChanged += CaretOffsetChanged;
			textArea.KeyDown += TextAreaKeyDown;
			CaretOffsetChanged(this, EventArgs.Empty);
		}

		protected override bool ShowWithoutActivation
		{
			get { return true; }
		}

		private static bool IsWordChar(char c)
		{
			return char.IsLetterOrDigit(c) || c == '_';
		}

		private void ShowWindow(Form parent)
		{
			Point caret = CaretScreenPosition(textArea);
			Location = new Point(caret.X, caret.Y + textArea.TextView.FontHeight);
			if (parent != null) Show(parent);
			else Show();
			textArea.Focus();
		}

		internal static Point CaretScreenPosition(TextArea textArea)
		{
			string lineText = textArea.Document.GetText(textArea.Document.LineSegmentCollection[textArea.Caret.Line]);
			int x = textArea.TextView.DrawingPosition.X - textArea.VirtualTop.X + (int)(textArea.TextView.GetVisualColumn(lineText, textArea.Caret.Column) * textArea.TextView.CharWidth);
			int y = textArea.Caret.Line * textArea.TextView.FontHeight - textArea.VirtualTop.Y;
			return textArea.PointToScreen(new Point(x, y));
		}

		/// <summary>The typed word selects the best entry; leaving the word closes the window.</summary>
		private void CaretOffsetChanged(object sender, EventArgs e)
		{
			int caretOffset = textArea.Caret.Offset;
			if (caretOffset < startOffset)
			{
				Close();
				return;
			}
			string typed = textArea.Document.GetText(startOffset, caretOffset - startOffset);
			if (typed.Length == 0) return;
			for (int i = 0; i < listBox.Items.Count; ++i)
			{
				if (((ICompletionData)listBox.Items[i]).Text.StartsWith(typed, StringComparison.OrdinalIgnoreCase))
				{
					listBox.SelectedIndex = i;
					return;
				}
			}
		}

		/// <summary>True when the key was used up by the window and must not reach the document.</summary>
		public bool ProcessKeyEvent(char ch)
		{
			if (dataProvider.ProcessKey(ch) == CompletionDataProviderKeyResult.InsertionKey) return InsertSelectedItem(ch);
			if (!IsWordChar(ch)) Close();
			return false;
		}

		public void HandleMouseWheel(MouseEventArgs e)
		{
			int lines = -e.Delta * SystemInformation.MouseWheelScrollLines / 120;
			listBox.TopIndex = Math.Max(0, Math.Min(listBox.Items.Count - 1, listBox.TopIndex + lines));
		}

		private void TextAreaKeyDown(object sender, KeyEventArgs e)
		{
			int index = listBox.SelectedIndex;
			int page = Math.Max(1, listBox.ClientSize.Height / listBox.ItemHeight);
			switch (e.KeyCode)
			{
				case Keys.Up: index--; break;
				case Keys.Down: index++; break;
				case Keys.PageUp: index -= page; break;
				case Keys.PageDown: index += page; break;
				case Keys.Tab: e.Handled = e.SuppressKeyPress = true; InsertSelectedItem('\0'); return;
				case Keys.Escape: e.Handled = true; Close(); return;
				default: return;
			}
			listBox.SelectedIndex = Math.Max(0, Math.Min(listBox.Items.Count - 1, index));
			e.Handled = true;
		}

		/// <summary>Replaces the word typed since the window opened by the selected entry, through the provider.</summary>
		private bool InsertSelectedItem(char ch)
		{
			ICompletionData data = listBox.SelectedItem as ICompletionData;
			bool result = false;
			if (data != null)
			{
				int caretOffset = textArea.Caret.Offset;
				textArea.Caret.PositionChanged -= CaretOffsetChanged;
				if (caretOffset > startOffset) textArea.Document.Remove(startOffset, caretOffset - startOffset);
				result = dataProvider.InsertAction(data, textArea, startOffset, ch);
			}
			Close();
			control.Focus();
			return result;
		}

		private void ShowDescription()
		{
			ICompletionData data = listBox.SelectedItem as ICompletionData;
			if (data != null && !string.IsNullOrEmpty(data.Description) && Visible)
				descriptionTip.Show(data.Description, this, Width, 0, 3000);
		}

		private void DrawItem(object sender, DrawItemEventArgs e)
		{
			e.DrawBackground();
			if (e.Index < 0) return;
			ICompletionData data = (ICompletionData)listBox.Items[e.Index];
			ImageList images = dataProvider.ImageList;
			if (images != null && data.ImageIndex >= 0 && data.ImageIndex < images.Images.Count)
				e.Graphics.DrawImage(images.Images[data.ImageIndex], e.Bounds.X, e.Bounds.Y, 16, 16);
			using (Brush brush = new SolidBrush(e.ForeColor))
				e.Graphics.DrawString(data.Text, e.Font, brush, e.Bounds.X + 18, e.Bounds.Y);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				textArea.Caret.PositionChanged -= CaretOffsetChanged;
				textArea.KeyDown -= TextAreaKeyDown;
				descriptionTip.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
