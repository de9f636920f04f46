using System;
using System.Collections.Generic;
using System.IO;
using PTLRuntime.Shared;
using com.bravoro.zendetro.util;

namespace App.HashtableConverters
{
	/// <summary>
	/// The other half of the Builder's settings: language, folders, the list of working (recent)
	/// files and the favorite functions. Save is raised whenever a setting the UI shows changes.
	/// </summary>
	internal partial class CompilerSettings
	{
		/// <summary>Raised after the settings changed (the Builder localizes itself again).</summary>
		internal event EventHandler Save
		{
			add { changedHandler += value; }
			remove { changedHandler -= value; }
		}

		private void RaiseSave()
		{
			if (changedHandler != null)
				changedHandler(this, EventArgs.Empty);
		}

		internal List<String> GetLanguages()
		{
			return new List<String>(Resources.getAllLangNames());
		}

		internal String GetLanguage()
		{
			return Resources.getLangNameByLocale(Resources.locale);
		}

		internal void SetLanguage(String language)
		{
			String locale = Resources.getLocaleByLangName(language);
			if (locale != null)
				Resources.locale = locale;
		}

		internal String Language
		{
			get { return GetLanguage(); }
			set
			{
				if (value == GetLanguage())
					return;
				SetLanguage(value);
				RaiseSave();
			}
		}

		internal void SetOfflineDirectory(String directory)
		{
			offlineDirectory = directory;
		}

		internal void SetOutputDirectory(ProjectType projectType, String directory)
		{
			outputDirectories[projectType] = GetRealPath(directory);
		}

		internal String GetFavoriteFunctions()
		{
			return favoriteFunctions;
		}

		internal void SetFavoriteFunctions(String value)
		{
			favoriteFunctions = value ?? "";
		}

		internal Boolean UseIntellisense
		{
			get { return useIntellisense; }
		}

		/// <summary>The folder new projects go to and the open dialog starts in.</summary>
		internal String ProjectsPath
		{
			get { return GetOutputDirectory(ProjectType.Strategy); }
		}

		/// <summary>The folder the last open or save dialog was left in.</summary>
		internal String ProjectFilter
		{
			get { return lastFolder; }
			set { lastFolder = value; }
		}

		internal String WorkspacePath
		{
			get { return workspaceSaveDirectory; }
			set { workspaceSaveDirectory = value; }
		}

		internal String StrategyFolder
		{
			get { return GetOutputDirectory(ProjectType.Strategy); }
		}

		/// <summary>The offline history folder.</summary>
		internal String HistoryFolder
		{
			get { return offlineDirectory; }
		}

		internal String GetOutputPath()
		{
			return GetOutputDirectory(ProjectType.Strategy);
		}

		internal String GetSolutionPath()
		{
			return String.IsNullOrEmpty(lastProject) ? ProjectsPath : Path.GetDirectoryName(GetRealPath(lastProject));
		}

		/// <summary>The working files, oldest first (the File menu shows the last one on top).</summary>
		internal String[] WorkingFiles
		{
			get { return recentFiles.ToArray(); }
		}

		internal String[] WorkingFilesNames
		{
			get
			{
				String[] names = new String[recentFiles.Count];
				for (Int32 i = 0; i < names.Length; i++)
					names[i] = Path.GetFileName(recentFiles[i]);
				return names;
			}
		}

		/// <summary>
		/// Puts the file at the end of the working files (moving it there if listed) and keeps at
		/// most MaxRecentFiles of them.
		/// </summary>
		internal void AddWorkingFile(String fileName)
		{
			if (String.IsNullOrEmpty(fileName))
				return;
			recentFiles.RemoveAll(delegate(String f) { return String.Compare(f, fileName, StringComparison.OrdinalIgnoreCase) == 0; });
			recentFiles.Add(fileName);
			while (recentFiles.Count > MaxRecentFiles)
				recentFiles.RemoveAt(0);
			lastProject = fileName;
			RaiseSave();
		}
	}
}
