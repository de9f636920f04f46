/*
 * Shows a fixed-size dialog in which the user names a new script, picks its language and type, and
 * sets its folder and author. The same object is the IInformation source that the solution reads
 * when it creates the module. Fields, not controls, back the interface properties: the constructor
 * fills the controls, and ok_Click copies them into the fields, closing the dialog only if
 * CheckNewFileName accepts them. Init fills the fields straight from a file path without showing
 * anything. CreateNewFileName and CheckNewFileName are static and read only through IInformation.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PTLCompilerServices.Languages;
using PTLCompilerServices.ProjectDescriptors;
using PTLRuntime.Shared;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.builder.screens
{
	/// <summary>
	/// The "new project" dialog: name, language, project type and folder of a new script. It is
	/// also the solution's base information: Init(fileName) fills it from a bare source file that
	/// is opened, so such a file becomes a module of its own name, language and folder.
	/// </summary>
	public class CreateProjectScreen : Form, IBaseInformation
	{
		private readonly Solution solution;
		private readonly TextBox nameTextBox = new TextBox();
		private readonly TextBox folderTextBox = new TextBox();
		private readonly TextBox authorTextBox = new TextBox();
		private readonly ComboBox languageCombo = new ComboBox();
		private readonly ComboBox typeCombo = new ComboBox();

		/// <summary>
		/// The IInformation properties return these fields. Until OK or Init sets them, name stays
		/// empty even though the name box shows a suggestion.
		/// </summary>
		private string name = "";
		private string folder = "";
		private ProgramLanguage language = ProgramLanguage.ProTraderLanguage;
		private ProjectType moduleType = ProjectType.Strategy;
		private string author = Environment.UserName;
		private DateTime dateOfCreation = DateTime.Now;

		public CreateProjectScreen(Solution solution)
		{
			this.solution = solution;
			Text = Resources.getResource("builder.mainform.menu.newproj");
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MaximizeBox = MinimizeBox = false;
			ShowInTaskbar = false;
			ClientSize = new Size(380, 190);

			languageCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			foreach (LanguageDefinition definition in LanguagesDesciptor.Instance.LanguageDefinition)
				languageCombo.Items.Add(definition);
			// With no language definitions nothing is selected, and ok_Click then keeps the
			// default ProTraderLanguage.
			if (languageCombo.Items.Count > 0)
				languageCombo.SelectedIndex = 0;
			typeCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			typeCombo.Items.AddRange(new object[] { ProjectType.Strategy, ProjectType.Indicator, ProjectType.Autobroker, ProjectType.Package });
			typeCombo.SelectedIndex = 0;

			AddRow(0, "builder.createproj.name", nameTextBox);
			AddRow(1, "builder.createproj.language", languageCombo);
			AddRow(2, "builder.createproj.type", typeCombo);
			AddRow(3, "builder.createproj.folder", folderTextBox);
			AddRow(4, "builder.createproj.author", authorTextBox);

			Button ok = new Button();
			ok.Text = Resources.getResource("builder.ok");
			ok.Location = new Point(210, 158);
			// OK has no DialogResult of its own, so clicking it runs ok_Click, which sets one only
			// after the checks pass. Cancel closes the dialog through its DialogResult.
			ok.Click += new EventHandler(ok_Click);
			Button cancel = new Button();
			cancel.Text = Resources.getResource("builder.cancel");
			cancel.DialogResult = DialogResult.Cancel;
			cancel.Location = new Point(292, 158);
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;

			authorTextBox.Text = author;
			if (Builder.Instance != null && Builder.Instance.GetSolutionManager() != null)
				folderTextBox.Text = Builder.Instance.GetSolutionManager().ProjectsPath;
			// folder has to be set before CreateNewFileName runs, because that method reads the
			// folder through FileName.
			folder = folderTextBox.Text;
			nameTextBox.Text = CreateNewFileName(this);
		}

		/// <summary>
		/// Places row r's caption at y = 12 + 28r and its control at y = 9 + 28r. For example, row
		/// 4 lands at 124 and 121, above the buttons at 158.
		/// </summary>
		private void AddRow(int row, string caption, Control control)
		{
			Label label = new Label();
			label.Text = Resources.getResource(caption);
			label.Location = new Point(8, 12 + row * 28);
			label.AutoSize = true;
			control.Location = new Point(110, 9 + row * 28);
			control.Width = 260;
			Controls.Add(label);
			Controls.Add(control);
		}

		private void ok_Click(object sender, EventArgs e)
		{
			// The checks below read through IInformation, so the fields are copied from the
			// controls first. The name and folder are trimmed, but the author is not.
			name = nameTextBox.Text.Trim();
			folder = folderTextBox.Text.Trim();
			author = authorTextBox.Text;
			if (languageCombo.SelectedItem is LanguageDefinition)
				language = ((LanguageDefinition)languageCombo.SelectedItem).Language;
			moduleType = (ProjectType)typeCombo.SelectedItem;
			dateOfCreation = DateTime.Now;
			// The dialog stays open while the name is not usable.
			if (CheckNewFileName(this))
				DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Takes the module's data from a source file: its name without extension, its folder and
		/// the language its extension belongs to.
		/// </summary>
		public bool Init(string fileName)
		{
			if (String.IsNullOrEmpty(fileName))
				return false;
			name = Path.GetFileNameWithoutExtension(fileName);
			// GetFullPath resolves a relative path against the current directory, so
			// "scripts\Alpha.src" yields the name "Alpha" and the absolute path of scripts as the
			// folder.
			folder = Path.GetDirectoryName(Path.GetFullPath(fileName));
			LanguageDefinition definition = LanguagesDesciptor.Instance.GetLanguageDefinition(Path.GetExtension(fileName));
			// An extension that no language claims leaves the language as it was.
			if (definition != null)
				language = definition.Language;
			moduleType = ProjectType.Strategy;
			dateOfCreation = File.Exists(fileName) ? File.GetCreationTime(fileName) : DateTime.Now;
			return true;
		}

		/// <summary>The first "NewProjectN" that names no file in the screen's folder.</summary>
		internal static string CreateNewFileName(IInformation information)
		{
			// FileName holds the folder. With an empty or missing folder the first candidate is
			// returned. With NewProject1.txt and NewProject2.dat in the folder, the loop returns
			// NewProject3.
			string dir = information.FileName;
			for (int i = 1; ; i++)
			{
				string candidate = "NewProject" + i;
				if (String.IsNullOrEmpty(dir) || !Directory.Exists(dir) || Directory.GetFiles(dir, candidate + ".*").Length == 0)
					return candidate;
			}
		}

		/// <summary>
		/// A new module needs a name of valid file-name characters and a folder, and must not
		/// overwrite a file there; the user is told what is wrong otherwise.
		/// </summary>
		internal static bool CheckNewFileName(IInformation information)
		{
			string name = information.Name;
			string message = null;
			// The checks run in order, and only the first failure is reported: an empty name,
			// invalid file-name characters, no folder, then an existing file.
			if (String.IsNullOrEmpty(name) || name.Trim().Length == 0)
				message = Resources.getResource("builder.createproj.noname");
			else if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
				message = Resources.getResource("builder.createproj.badname");
			else if (String.IsNullOrEmpty(information.FileName))
				message = Resources.getResource("builder.createproj.nofolder");
			else
			{
				LanguageDefinition definition = LanguagesDesciptor.Instance.GetLanguageDefinition(information.ModuleLanguage);
				// The file checked is the name plus the language's first extension. Without a
				// definition or an extension, the bare name is checked in the folder.
				string extension = definition != null && definition.Extension.Count > 0 ? definition.Extension[0] : "";
				if (File.Exists(Path.Combine(information.FileName, name + extension)))
					message = Resources.getResource("builder.createproj.exists");
			}
			if (message != null)
			{
				MessageBox.Show(message, Const.getBuilderName(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Implemented explicitly because Form already has a Name property of its own.
		/// </summary>
		string IInformation.Name
		{
			get { return name; }
		}

		/// <summary>
		/// Returns the folder, not a file path, and CreateNewFileName and CheckNewFileName use it
		/// as a directory.
		/// </summary>
		public string FileName
		{
			get { return folder; }
		}

		public ProgramLanguage ModuleLanguage
		{
			get { return language; }
		}

		public ProjectType ModuleType
		{
			get { return moduleType; }
		}

		public string ModuleTypeName
		{
			get { return moduleType.ToString(); }
		}

		public string Comments
		{
			get { return ""; }
		}

		public string Version
		{
			get { return "1.0"; }
		}

		public string Author
		{
			get { return author; }
		}

		public string Company
		{
			get { return ""; }
		}

		public string Copyright
		{
			get { return ""; }
		}

		public DateTime DateOfCreation
		{
			get { return dateOfCreation; }
		}

		public DateTime ExpirationDate
		{
			get { return DateTime.MaxValue; }
		}

		public string Password
		{
			get { return ""; }
		}

		public string OutputDirectory
		{
			get
			{
				// Uses the solution manager's output folder for the module type when one is
				// available, and otherwise the project folder.
				if (Builder.Instance != null && Builder.Instance.GetSolutionManager() != null)
					return Builder.Instance.GetSolutionManager().GetOutputDirectory(moduleType);
				return folder;
			}
		}
	}
}
