// Stand-in for the ICSharpCode.TextEditor library: the hint window that shows a function's signatures.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ICSharpCode.TextEditor.Gui.InsightWindow
{
	public interface IInsightDataProvider
	{
		void SetupDataProvider(string fileName, TextArea textArea);
		/// <summary>True when the caret has left the place the hint is for.</summary>
		bool CaretOffsetChanged();
		string GetInsightData(int number);
		int InsightDataCount { get; }
		int DefaultIndex { get; }
	}

	/// <summary>
	/// Shows the newest provider's entry above the caret; Up and Down step through its entries,
	/// Escape closes, and a closed provider gives way to the one added before it.
	/// </summary>
	public class InsightWindow : Form
	{
		private readonly TextArea textArea;
		private readonly Label label = new Label();
		private readonly List<IInsightDataProvider> providers = new List<IInsightDataProvider>();
		private readonly List<int> indices = new List<int>();

		public InsightWindow(Form parentForm, TextEditorControl control)
		{
			textArea = control.ActiveTextAreaControl.TextArea;
			if (parentForm != null) Owner = parentForm;
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			BackColor = SystemColors.Info;
			label.AutoSize = true;
			label.Padding = new Padding(2);
			Controls.Add(label);
			textArea.Caret.PositionChanged += CaretOffsetChanged;
			textArea.KeyDown += TextAreaKeyDown;
		}

		protected override bool ShowWithoutActivation
		{
			get { return true; }
		}

		public void AddInsightDataProvider(IInsightDataProvider provider, string fileName)
		{
			provider.SetupDataProvider(fileName, textArea);
			if (provider.InsightDataCount == 0) return;
			providers.Add(provider);
			indices.Add(provider.DefaultIndex);
		}

		public void ShowInsightWindow()
		{
			if (providers.Count == 0)
			{
				Close();
				return;
			}
			IInsightDataProvider provider = providers[providers.Count - 1];
			int index = indices[indices.Count - 1];
			label.Text = provider.InsightDataCount > 1
				? "(" + (index + 1) + "/" + provider.InsightDataCount + ") " + provider.GetInsightData(index)
				: provider.GetInsightData(index);
			ClientSize = label.PreferredSize;
			Point caret = TextEditor.Gui.CompletionWindow.CodeCompletionWindow.CaretScreenPosition(textArea);
			Location = new Point(caret.X, caret.Y - Height);
			if (!Visible)
			{
				Show();
				textArea.Focus();
			}
		}

		private void CaretOffsetChanged(object sender, EventArgs e)
		{
			if (providers.Count == 0 || !providers[providers.Count - 1].CaretOffsetChanged()) return;
			providers.RemoveAt(providers.Count - 1);
			indices.RemoveAt(indices.Count - 1);
			ShowInsightWindow();
		}

		private void TextAreaKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				e.Handled = true;
				Close();
				return;
			}
			if (providers.Count == 0) return;
			int count = providers[providers.Count - 1].InsightDataCount;
			if (count < 2 || (e.KeyCode != Keys.Up && e.KeyCode != Keys.Down)) return;
			int last = indices.Count - 1;
			indices[last] = (indices[last] + (e.KeyCode == Keys.Down ? 1 : count - 1)) % count;
			ShowInsightWindow();
			e.Handled = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				textArea.Caret.PositionChanged -= CaretOffsetChanged;
				textArea.KeyDown -= TextAreaKeyDown;
			}
			base.Dispose(disposing);
		}
	}
}
