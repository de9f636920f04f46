/*
 * Keeps indicator and strategy scripts as XML documents in the ProcManager base table, builds
 * runnable objects from them on request, and keeps that table in step with *.pcm files in the
 * Indicators and Strategies folders beside the executable. The constructor starts two
 * FileSystemWatchers. Their handlers load, replace or drop cached documents and a per-type map
 * from display name to file name, then raise ScriptAdded, ScriptChanged or ScriptRemoved. Get
 * turns a cached document into a PTLIndicator, styled by InitIndicator, or into a Strategy.
 * GetPrograms sorts indicator names with a comparer that itself calls Get. The watcher handlers
 * run on the watcher's callback threads and swallow every exception.
 */
using System;
using System.Collections;
using System.IO;

using PTLRuntime;
using PTLRuntime.Shared;
using System.Windows.Forms;
using com.bravoro.zendetro.cash.indicators;
using System.Xml;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro
{
	public class IndicatorManager : ProcManager
	{
		/// <summary>
		/// Watches the Indicators folder. It stays null if InitObserver could not create it, and
		/// then no indicator file events are handled.
		/// </summary>
		FileSystemWatcher indicatorsWatcher;
		FileSystemWatcher strategyWatcher;
		/// <summary>
		/// Used by the parameterless UpdateScript as the path of the file to reload.
		/// </summary>
		string m_ExchangeCode = "";

		/// <summary>
		/// Each event passes the lookup mode and the file name without extension. The events fire
		/// on the watcher's thread, not the caller's.
		/// </summary>
		public event ScriptHandler ScriptChanged;
		public event ScriptHandler ScriptAdded;
		public event ScriptHandler ScriptRemoved;
		public IndicatorManager()
		{
			// Watching starts here, so file events can arrive as soon as the object exists.
			InitObserver();
		}

		/// <summary>
		/// Applies the line and window settings stored in the xml to the indicator
		/// </summary>
		public static PTLIndicator InitIndicator(XmlDocument xmlDoc, PTLIndicator ptlIndicator)
		{
			// Every setting depends on linesCount. Without it nothing is applied, not even
			// separateWindow, and the indicator is returned unchanged. Values are stored as
			// strings and parsed with int.Parse or bool.Parse, so a malformed value throws.
			object param = ProcManager.GetParameter(xmlDoc, "linesCount", true);
			if(param != null)
			{
				int linesCount = int.Parse((string)param);
				ptlIndicator.LinesCount = linesCount;
				for(int line = 1; line <= linesCount; line++)
				{
					// Keys are one-based (line1.Name, line2.Name, ...) while the arrays are
					// zero-based, so lineN goes to index N-1. A missing key leaves that slot as it
					// was.
					param = ProcManager.GetParameter(xmlDoc, "line" + line + ".Name", true);
					if(param != null) ptlIndicator.LineNames[line - 1] = (string)param;

					param = ProcManager.GetParameter(xmlDoc, "line" + line + ".Color", true);
					if(param != null) ptlIndicator.LineColors[line - 1] = int.Parse((string)param);

					param = ProcManager.GetParameter(xmlDoc, "line" + line + ".Style", true);
					if(param != null) ptlIndicator.LineStyles[line - 1] = int.Parse((string)param);

					param = ProcManager.GetParameter(xmlDoc, "line" + line + ".Width", true);
					if(param != null) ptlIndicator.LineWidth[line - 1] = int.Parse((string)param);

					param = ProcManager.GetParameter(xmlDoc, "line" + line + ".Symbol", true);
					if(param != null) ptlIndicator.SymbolCode[line - 1] = int.Parse((string)param);

					param = ProcManager.GetParameter(xmlDoc, "line" + line + ".Visible", true);
					if(param != null) ptlIndicator.LineVisible[line - 1] = bool.Parse((string)param);
				}
				param = ProcManager.GetParameter(xmlDoc, "separateWindow", true);
				if(param != null) ptlIndicator.SeparateWindow = bool.Parse((string)param);
			}
			return ptlIndicator;
		}

		/// <summary>
		/// Returns the XmlDocument
		/// </summary>
		public XmlDocument GetXml(string key, ProjectType projectType)
		{
			// Returns the cached document for the key and type as is, without building a
			// processor.
			return (XmlDocument)base.Get( key, projectType);
		}


		/// <summary>
		/// Returns the XmlDocument of the indicator
		/// </summary>
		public XmlDocument GetXml(string key)
		{
			return GetXml(key, ProjectType.Indicator);
		}
		public override object Get( string key, ProjectType projectType)
		{
			// The two reserved keys bypass the cache and produce a fresh built-in indicator on
			// each call, whatever projectType is.
			if(key == "$$MainPriceIndicator$$")
			{
				PTLMainPriceIndicator ind = new PTLMainPriceIndicator();
				return ind;
			}

			if(key == "$$ValueIndicator$$")
			{
				PTLValueIndicator ind = new PTLValueIndicator();
				return ind;
			}
			// Every other key needs a cached document. Each call builds a new object from it, so
			// callers never share instances.
			XmlDocument xmlDoc = (XmlDocument)base.Get( key, projectType);
			if(xmlDoc != null)
			{
				if(projectType == ProjectType.Indicator)
				{
					Processor proc  = new PTLIndicator();
					// CreateFromXml fills proc through the ref argument. Any code other than Ok
					// yields null rather than a half-built indicator.
					ProcessorCreationCodes code = Processor.CreateFromXml(key, xmlDoc , ref proc);
					if(code == ProcessorCreationCodes.Ok)
					{
						return InitIndicator(xmlDoc, (com.bravoro.zendetro.cash.indicators.PTLIndicator)proc);
					}
				}
				else if (projectType == ProjectType.Strategy)
				{
					return com.bravoro.zendetro.cash.indicators.Strategy.Create(key, xmlDoc);
				}
			}
			// Reached for unknown keys, for failed creation, and for a project type other than
			// Indicator or Strategy.
			return null;
		}
		
		/// <summary>
		/// Returns indicator initilized with parameters
		/// </summary>
		public override object Get( string key)
		{
			return Get( key, ProjectType.Indicator);
		}

		/// <summary>
		/// Enumerates all avaiable programs
		/// </summary>
		public override string[] GetPrograms( ProjectType projectType )
		{
			// Only indicator lists are re-sorted. The comparer builds both compared indicators
			// through Get, so one sort performs many XML-to-indicator builds.
			string[] programs = base.GetPrograms( projectType );
			//make supports first; chart after
			if(projectType == ProjectType.Indicator)
				Array.Sort(programs, new IndicatorComparer(this));
			return programs;
		}

		public override string[] Programs
		{
			get
			{
				return GetPrograms(ProjectType.Indicator);
			}
		}

		/// <summary>
		/// projectName is set from the document's projectName parameter only when SharedHelper
		/// returns 0. Otherwise it keeps the caller's value. The document is returned whatever the
		/// result.
		/// </summary>
		internal static XmlDocument GetXmlFromFile(ref string projectName, string fileName)
		{
			XmlDocument doc = null;
			if(SharedHelper.GetXmlFromFile(fileName, ref doc) == 0)
			{
				projectName = (string)ProcManager.GetParameter(doc, "projectName", false);
			}
			return doc;
		}

		/// <summary>
		/// Reloads one file into the base table, keyed first by its projectType parameter and then
		/// by projectName, and replaces any older document. The table for a type is created on
		/// first use. A null or empty path is ignored.
		/// </summary>
		public void UpdateScript(string fileName)
		{
			if(String.IsNullOrEmpty(fileName)) 
			{
				return;
			}
			// Starts non-null, so the check below only catches a null projectName read from the
			// file.
			string projectName = "";
			XmlDocument doc = GetXmlFromFile(ref projectName, fileName);
			if(doc != null && projectName != null) 
			{
                string projectType = (string)ProcManager.GetParameter(doc, "projectType", false);
				Hashtable htable = (Hashtable)base.Table[projectType];
				if(htable == null) 
				{
					htable = new Hashtable();
					base.Table[projectType] = htable;
				}
				htable[projectName] = doc;
			}
		}

		public void UpdateScript()
		{
			UpdateScript(m_ExchangeCode);
		}

		private void InitObserver()
		{
			//update custom indicator as soon its file changed
			try
			{
				string ent_dir = Path.GetDirectoryName(Application.ExecutablePath);
				// Both folders sit next to the executable, and only *.pcm files are reported. If a
				// FileSystemWatcher constructor throws, for example because its folder is missing,
				// the error is logged and that watcher stays null.
				indicatorsWatcher = new FileSystemWatcher(Path.Combine(ent_dir, "Indicators"));
				indicatorsWatcher.Filter = "*.pcm";
				indicatorsWatcher.EnableRaisingEvents = true;

				strategyWatcher = new FileSystemWatcher(Path.Combine(ent_dir, "Strategies"));
				strategyWatcher.Filter = "*.pcm";
				strategyWatcher.EnableRaisingEvents = true;


				Utils.log("IndicatorManager::InitObserver() SUCCESFULL");
			
			}
			catch(Exception e)
			{
				Utils.log("IndicatorManager::InitObserver() error" + e.Message);
			}

			// Handlers are attached only to watchers that were created, so a failure on the second
			// folder does not stop events from the first.
			if(indicatorsWatcher != null)
			{
				indicatorsWatcher.Changed += new FileSystemEventHandler(OnChanged);
				indicatorsWatcher.Created += new FileSystemEventHandler(OnCreated);
				indicatorsWatcher.Deleted += new FileSystemEventHandler(OnDeleted); 
			}

			if(strategyWatcher != null)
			{
				strategyWatcher.Changed += new FileSystemEventHandler(OnStrategyChanged);
				strategyWatcher.Created += new FileSystemEventHandler(OnStrategyCreated);
				strategyWatcher.Deleted += new FileSystemEventHandler(OnStrategyDeleted);
			}
		}

		private void OnDeleted(object source, FileSystemEventArgs e) 
		{
			try
			{
				// The file name without extension serves as the project key, both in the document
				// cache and as the value in the display-name map.
				string projectName = Path.GetFileNameWithoutExtension(e.Name);
				//check in the cache
				if (base.Table.ContainsKey("Indicator")  &&
					((Hashtable)base.Table["Indicator"]).ContainsKey(projectName)) 
				{
					((Hashtable)base.Table["Indicator"]).Remove(projectName);
				}

				if(this.FNameProgramPairs.ContainsKey("Indicator"))
				{
					Hashtable programs = this.FNameProgramPairs["Indicator"] as Hashtable;
					// Removing from the Hashtable inside foreach works only because the loop
					// breaks at once; continuing the enumeration would throw. Only the first
					// display name that points at this file is removed.
					foreach(DictionaryEntry de in programs)
					{
						if(de.Value.ToString() == projectName)
						{
							programs.Remove(de.Key);
							break;
						}
					}
				}

				// Raised even when nothing was cached for the file.
				if(ScriptRemoved != null)
					ScriptRemoved(ScriptLookupMode.Indicator, projectName);
			}
			catch{}
		}

		private void OnCreated(object source, FileSystemEventArgs e)
		{
			try
			{
				// The document is cached under the projectName and projectType read from the file
				// itself. A file in the Indicators folder that declares another type therefore
				// lands in that type's table.
				string projectName = Path.GetFileNameWithoutExtension(e.Name);
				string programName = null;
				XmlDocument xmlDoc = GetXmlFromFile(ref programName, e.FullPath);
				if(xmlDoc != null && programName != null) 
				{
					string projectType = (string)ProcManager.GetParameter(xmlDoc, "projectType", false);
					Hashtable htable = (Hashtable)base.Table[projectType];
					if(htable == null) 
					{
						htable = new Hashtable();
						base.Table[projectType] = htable;
					}
					htable[programName] = xmlDoc;

					if(!this.FNameProgramPairs.ContainsKey(projectType))
						this.FNameProgramPairs.Add(projectType, new Hashtable());
					
					htable = (Hashtable)this.FNameProgramPairs[projectType];

					// The display name comes from the comments parameter. It falls back to the
					// file name when the parameter is empty or still the default text Comments. A
					// name already taken gets the lowest free suffix: with RSI and RSI(1) present,
					// the new entry becomes RSI(2).
					string configgedName = (string)ProcManager.GetParameter(xmlDoc, "comments", false);
					if(configgedName == "" || configgedName == "Comments") configgedName = projectName;
					if(htable.ContainsKey(configgedName))
					{
						int ind = 1;
						while(htable.ContainsKey(configgedName + "(" + ind.ToString() + ")"))
							ind++;
						configgedName = configgedName + "(" + ind.ToString() + ")";
					}

					// Maps display name to file name, the reverse lookup that OnDeleted scans.
					htable[configgedName] = projectName;
				}
				
				// Fires even when the file could not be parsed.
				if(ScriptAdded != null)
					ScriptAdded(ScriptLookupMode.Indicator, Path.GetFileNameWithoutExtension(e.Name));
			}
			catch {}
		}

		/// <summary>
		/// Mirror of OnDeleted for the Strategy tables and the Strategy lookup mode.
		/// </summary>
		private void OnStrategyDeleted(object source, FileSystemEventArgs e) 
		{
			try
			{
				string projectName = Path.GetFileNameWithoutExtension(e.Name);
				//check in the cache
				if (base.Table.ContainsKey("Strategy")  &&
					((Hashtable)base.Table["Strategy"]).ContainsKey(projectName)) 
				{
					((Hashtable)base.Table["Strategy"]).Remove(projectName);
				}

				if(this.FNameProgramPairs.ContainsKey("Strategy"))
				{
					Hashtable programs = this.FNameProgramPairs["Strategy"] as Hashtable;
					foreach(DictionaryEntry de in programs)
					{
						if(de.Value.ToString() == projectName)
						{
							programs.Remove(de.Key);
							break;
						}
					}
				}

				if(ScriptRemoved != null)
					ScriptRemoved(ScriptLookupMode.Strategy, projectName);
			}
			catch{}
		}

		/// <summary>
		/// Follows the same steps as OnCreated. Only the lookup mode passed to ScriptAdded differs.
		/// </summary>
		private void OnStrategyCreated(object source, FileSystemEventArgs e)
		{
			try
			{
				string projectName = Path.GetFileNameWithoutExtension(e.Name);
				string programName = null;
				XmlDocument xmlDoc = GetXmlFromFile(ref programName, e.FullPath);
				if(xmlDoc != null && programName != null) 
				{
					string projectType = (string)ProcManager.GetParameter(xmlDoc, "projectType", false);
					Hashtable htable = (Hashtable)base.Table[projectType];
					if(htable == null) 
					{
						htable = new Hashtable();
						base.Table[projectType] = htable;
					}
					htable[programName] = xmlDoc;

					if(!this.FNameProgramPairs.ContainsKey(projectType))
						this.FNameProgramPairs.Add(projectType, new Hashtable());
					
					htable = (Hashtable)this.FNameProgramPairs[projectType];

					string configgedName = (string)ProcManager.GetParameter(xmlDoc, "comments", false);
					if(configgedName == "" || configgedName == "Comments") configgedName = projectName;
					if(htable.ContainsKey(configgedName))
					{
						int ind = 1;
						while(htable.ContainsKey(configgedName + "(" + ind.ToString() + ")"))
							ind++;
						configgedName = configgedName + "(" + ind.ToString() + ")";
					}

					htable[configgedName] = projectName;
				}
				if(ScriptAdded != null)
					ScriptAdded(ScriptLookupMode.Strategy, Path.GetFileNameWithoutExtension(e.Name));
			}
			catch {}
		}

		private void OnChanged(object source, FileSystemEventArgs e) 
		{
			try 
			{
				
				// Opening and closing the file first makes a file that is still locked throw. The
				// catch then skips both the reload and the event for this notification.
				FileInfo fileInfo = new FileInfo(e.FullPath);
				FileStream fileStream = fileInfo.OpenRead();
				fileStream.Close();

				UpdateScript(e.FullPath);
				if(ScriptChanged != null) 
				{
					ScriptChanged(ScriptLookupMode.Indicator, Path.GetFileNameWithoutExtension(e.Name));
				}
			} 
			catch {}
		}

        /// <summary>
        /// Same readable-file check and reload as OnChanged, but raises no event.
        /// </summary>
        private void OnStrategyChanged(object source, FileSystemEventArgs e)
        {
            try
            {
                FileInfo fileInfo = new FileInfo(e.FullPath);
                FileStream fileStream = fileInfo.OpenRead();
                fileStream.Close();
                UpdateScript(e.FullPath);
            }
            catch { }
        }

        /// <summary>
        /// Orders indicator names so that those drawn on the price chart (SeparateWindow false)
        /// come before those in their own window, and sorts by name within each group.
        /// </summary>
        private class IndicatorComparer : IComparer
        {
            IndicatorManager manager;

            public IndicatorComparer(IndicatorManager indManager)
            {
                this.manager = indManager;
            }

            #region IComparer Members

            public int Compare(object x, object y)
            {
                try
                {
                    PTLIndicator ind1 = (PTLIndicator)this.manager.Get((string)x);
                    PTLIndicator ind2 = (PTLIndicator)this.manager.Get((string)y);

                    int t1 = ind1.SeparateWindow ? 1 : 0;
                    int t2 = ind2.SeparateWindow ? 1 : 0;

                    // The window flag is weighted by 1000 so that it outweighs the name
                    // comparison. For example, x on the chart and y in a separate window gives (0
                    // - 1) * 1000 plus a small name result, so x sorts first.
                    return ((t1 - t2) * 1000) + String.Compare((string)x , (string)y);
                }
                catch (Exception)
                {
                    // Any failure, such as Get returning null for a name, makes the pair compare
                    // as equal.
                    return 0;
                }
                
            }

            #endregion
        }
	}
}
