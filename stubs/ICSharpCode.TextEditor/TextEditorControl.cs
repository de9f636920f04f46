// Stand-in for the ICSharpCode.TextEditor library: the editor control that holds a document and its text area.
using System.IO;
using System.Text;
using System.Windows.Forms;
using ICSharpCode.TextEditor.Document;

namespace ICSharpCode.TextEditor
{
	public class TextEditorControl : UserControl
	{
		// Set before the base constructor runs, so Text works from the start.
		private readonly IDocument document = new DefaultDocument();
		private readonly TextAreaControl textAreaControl;
		private Encoding encoding;
		private bool writePreamble;
		private string highlighting;

		public TextEditorControl()
		{
			TextEditorProperties = new DefaultTextEditorProperties();
			textAreaControl = new TextAreaControl(this);
			textAreaControl.Dock = DockStyle.Fill;
			Controls.Add(textAreaControl);
			InitializeTextAreaControl(textAreaControl);
		}

		/// <summary>Called once for the text area when the control is made; derived editors hook it here.</summary>
		protected virtual void InitializeTextAreaControl(TextAreaControl newControl)
		{
		}

		public IDocument Document
		{
			get { return document; }
		}

		/// <summary>Repaints the text area as well, so markers just added or removed show at once.</summary>
		public override void Refresh()
		{
			base.Refresh();
			textAreaControl.TextArea.Refresh();
		}

		public TextAreaControl ActiveTextAreaControl
		{
			get { return textAreaControl; }
		}

		public ITextEditorProperties TextEditorProperties { get; private set; }

		public string FileName { get; set; }

		/// <summary>The whole text; setting it starts a new document (no undo, no markers).</summary>
		public override string Text
		{
			get { return document.TextContent; }
			set { document.TextContent = value; }
		}

		public bool ShowEOLMarkers
		{
			get { return TextEditorProperties.ShowEOLMarkers; }
			set { TextEditorProperties.ShowEOLMarkers = value; Invalidate(true); }
		}

		public bool ShowInvalidLines
		{
			get { return TextEditorProperties.ShowInvalidLines; }
			set { TextEditorProperties.ShowInvalidLines = value; Invalidate(true); }
		}

		public bool ShowSpaces
		{
			get { return TextEditorProperties.ShowSpaces; }
			set { TextEditorProperties.ShowSpaces = value; Invalidate(true); }
		}

		public bool ShowTabs
		{
			get { return TextEditorProperties.ShowTabs; }
			set { TextEditorProperties.ShowTabs = value; Invalidate(true); }
		}

		public bool ShowVRuler
		{
			get { return TextEditorProperties.ShowVRuler; }
			set { TextEditorProperties.ShowVRuler = value; Invalidate(true); }
		}

		/// <summary>Keeps the name of the colour scheme; this stand-in draws all text in one colour.</summary>
		public void SetHighlighting(string name)
		{
			highlighting = name;
		}

		public void LoadFile(string fileName, bool autoLoadHighlighting, bool autodetectEncoding)
		{
			byte[] bytes = File.ReadAllBytes(fileName);
			using (StreamReader reader = new StreamReader(new MemoryStream(bytes), Encoding.Default, autodetectEncoding))
			{
				Text = reader.ReadToEnd();
				encoding = reader.CurrentEncoding;
			}
			byte[] preamble = encoding.GetPreamble();
			writePreamble = preamble.Length > 0 && bytes.Length >= preamble.Length;
			for (int i = 0; writePreamble && i < preamble.Length; ++i) writePreamble = bytes[i] == preamble[i];
			FileName = fileName;
		}

		/// <summary>Writes the text in the encoding it was loaded with, with a byte order mark only if the file had one.</summary>
		public void SaveFile(string fileName)
		{
			Encoding used = encoding ?? Encoding.Default;
			using (FileStream stream = File.Create(fileName))
			{
				byte[] preamble = writePreamble ? used.GetPreamble() : new byte[0];
				byte[] data = used.GetBytes(Text);
				stream.Write(preamble, 0, preamble.Length);
				stream.Write(data, 0, data.Length);
			}
			FileName = fileName;
		}

		protected override void OnGotFocus(System.EventArgs e)
		{
			base.OnGotFocus(e);
			textAreaControl.TextArea.Focus();
		}
	}
}
