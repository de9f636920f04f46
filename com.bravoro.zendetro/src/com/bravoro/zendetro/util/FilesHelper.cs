/*
 * Loads and saves the application's XML settings and indicator templates on disk, along with a
 * proxy.ini kept beside the settings file. Load() tries the per-user folder under APPDATA first,
 * then copies the program-folder ini there, then falls back to the program folder itself, filling
 * the static proxy fields in Utils after a successful load. The Save methods rebuild a document
 * from XmlSaverLoader.XMLRoot plus every node in XmlSaverLoader.NodeList. Application must be set
 * before Load() or Save(bool), since both read Application.IniFileName.
 */
namespace com.bravoro.zendetro.util
{
	using System;
	using System.Collections;
	using System.Xml;
	
	using com.bravoro.zendetro.cash;

	public class FilesHelper
	{
		public static bool loadedConnection;

		/// <summary>
		/// Returns the first element with the tag anywhere in the file; a missing file or bad XML
		/// is logged and gives null, and an absent tag also gives null, unlogged, because
		/// XmlNodeList's indexer returns null past the end.
		/// </summary>
		public static System.Xml.XmlNode loadShemFromFile(System.String name, System.String filename)
		{
			try
			{
				XmlDocument xd = new XmlDocument();
                xd.Load(filename);
				return xd.GetElementsByTagName(name)[0];
			}
			catch (System.Exception e)
			{
                Utils.log("Error loading template shem: " + e.Message);
				return null;
			}
		}
		
		public static bool saveShemToFile(System.Xml.XmlNode xmlSettings, System.String filename)
		{
			try
			{
				System.String temp = Const.getAppName() + " Template file";
				// The document has three top-level nodes, the declaration, the comment and the
				// prottrader root, which is why ChildNodes[2] is the root.
				System.String temp2 = "<?xml version=\"1.0\"?>" + "<!-- \"" + temp + "\" -->" + "<prottrader xmlns=\"ProTrader\" />";
				XmlDocument xd = new XmlDocument();
				xd.LoadXml(temp2);
				// ImportNode with deep set to true copies the whole settings subtree into this
				// document, since a node owned by another XmlDocument cannot be appended directly.
				xd.ChildNodes[2].AppendChild(xd.ImportNode(xmlSettings, true));
				xd.Save(filename);
				return true;
			}
			catch (System.Exception e)
			{
				Utils.log("FilesHelper::saveShemToFile threw an exception " + e.Message);
				return false;
			}
		}
		private static BaseApplication application;
		
		
		public static BaseApplication Application
		{
			get
			{
				return application;
			}

			set
			{
				application = value;
			}
			
		}

		public static void  Load()
		{
			System.String dirTrader = Const.defaultDirTrader;
			System.String profile = "";
			System.String profile2 = "";
			try
			{
				// get env property value for UserProfile - in win98 we don't have IS 
				// so that throw an exception
				profile = System.Environment.GetEnvironmentVariable("USERPROFILE"); 
				// GetEnvironmentVariable returns null for an unset variable; with APPDATA unset,
				// tpath below starts with a backslash.
				profile2 = System.Environment.GetEnvironmentVariable("APPDATA");
			}
			catch (System.Exception e)
			{
			}

            try
            {
                string tpath = profile2 + "\\" + dirTrader + "\\";
                XmlSaverLoader.XMLCreator.Load(tpath + Application.IniFileName);
                XmlSaverLoader.LastLoadPath = tpath + Application.IniFileName;
                //Load proxy
                String sPS = "";
                int iPP = 0;
                string sLog = "";
                string sPas = "";
                bool bEn = false;
                bool bAu = false;
                // The proxy locals start as empty, 0 and false, so Utils receives those defaults
                // for anything GetProgramProxy does not fill.
                ProxyManager.GetProgramProxy(tpath + "\\proxy.ini", ref sPS, ref iPP, ref sLog, ref sPas, ref bEn, ref bAu);
                //set utilities variables of proxy settings
                Utils.proxyServerURL = sPS;
                Utils.proxyPort = iPP;
                Utils.proxyUser = sLog;
                Utils.proxyPassword = sPas;
                Utils.proxyEnabled = bEn;
                Utils.authorizationType = bAu;
            }
            catch (System.Exception ec)
            {
                // This fallback runs only when USERPROFILE is set, though it writes under APPDATA;
                // both of its paths return, so the program-folder fallback below runs only when
                // USERPROFILE is empty or unset.
                if (profile != null && profile != "")
                {
                    string wsDir = profile2;
                    // The directory calls sit outside the inner try, so an exception here leaves
                    // Load.
                    if (!System.IO.Directory.Exists(wsDir))
                    {
                        System.IO.Directory.CreateDirectory(wsDir);
                    }
                    string wsDirTrader = profile2 + "\\" + dirTrader;
                    if (!System.IO.Directory.Exists(wsDirTrader))
                    {
                        System.IO.Directory.CreateDirectory(wsDirTrader);
                    }

                    //copy ini file from program folder to user folder
                    string path = new System.IO.FileInfo(System.Reflection.Assembly.GetEntryAssembly().Location).Directory.FullName + "\\" + Application.IniFileName;
                    string dest = profile2 + "\\" + dirTrader + "\\" + Application.IniFileName;

                    try
                    {

                        // Overwrite is true, so the user ini that just failed to load is replaced
                        // by the program-folder copy.
                        System.IO.File.Copy(path, dest, true);
                        XmlSaverLoader.XMLCreator.Load(dest);
                        XmlSaverLoader.LastLoadPath = dest;
                        //Load proxy
                        String sPS = "";
                        int iPP = 0;
                        string sLog = "";
                        string sPas = "";
                        bool bEn = false;
                        bool bAu = false;
                        ProxyManager.GetProgramProxy(profile2 + "\\" + dirTrader + "\\\\proxy.ini", ref sPS, ref iPP, ref sLog, ref sPas, ref bEn, ref bAu);
                        //set utilities variables of proxy settings
                        Utils.proxyServerURL = sPS;
                        Utils.proxyPort = iPP;
                        Utils.proxyUser = sLog;
                        Utils.proxyPassword = sPas;
                        Utils.proxyEnabled = bEn;
                        Utils.authorizationType = bAu;
                        return;
                    }
                    catch (System.Exception eex)
                    {
                        // A failed copy or load ends Load with nothing logged and the Utils proxy
                        // fields left as they were.
                        return;
                    }
                }
                //last try to load from solution directory
                try
                {
                    string pathSol = new System.IO.FileInfo(System.Reflection.Assembly.GetEntryAssembly().Location).Directory.FullName + "\\";
                    XmlSaverLoader.XMLCreator.Load(pathSol + Application.IniFileName);
                    XmlSaverLoader.LastLoadPath = pathSol + Application.IniFileName;
                    //Load proxy
                    String sPS = "";
                    int iPP = 0;
                    string sLog = "";
                    string sPas = "";
                    bool bEn = false;
                    bool bAu = false;
                    ProxyManager.GetProgramProxy(pathSol + "\\proxy.ini", ref sPS, ref iPP, ref sLog, ref sPas, ref bEn, ref bAu);
                    //set utilities variables of proxy settings
                    Utils.proxyServerURL = sPS;
                    Utils.proxyPort = iPP;
                    Utils.proxyUser = sLog;
                    Utils.proxyPassword = sPas;
                    Utils.proxyEnabled = bEn;
                    Utils.authorizationType = bAu;
                }
                catch (System.Exception eee)
                {
                }
            }
            //End of ini load

		}
		
		/// <summary>
		/// Returns false on any exception instead of throwing; unlike Load(), LastLoadPath is not
		/// updated.
		/// </summary>
		public static bool Load(System.String path)
		{
			try
			{
				XmlSaverLoader.XMLCreator.Load(path);
				return true;
			}
			catch(System.Exception e)
			{
				return false;
			}
		}

		public static bool Load(System.IO.Stream str)
		{
			try 
			{
				XmlSaverLoader.XMLCreator.Load(str);
				return true;
			}
			catch(System.Exception e)
			{
				return false;
			}
		}
		
		/// <summary>
		/// Builds the folder from USERPROFILE plus "Application Data", not from
		/// SpecialFolder.ApplicationData as defDir does, and falls back to the program folder when
		/// USERPROFILE is empty.
		/// </summary>
		public static System.String GetSaveDir()
		{
			System.String dirTrader = Const.defaultDirTrader;
			System.String profile = "";
			try
			{
				// get env property value for UserProfile - in win98 we don't have IS 
				// so that throw an exception
				profile = System.Environment.GetEnvironmentVariable("USERPROFILE");
			}
			catch (System.Exception e)
			{
				
			}
			if (profile != null && profile != "")
			{
				System.String ws = profile + "\\Application Data";
				
				if (!System.IO.Directory.Exists(ws))
				{
					System.IO.Directory.CreateDirectory(ws);
				}
				System.String wsDir = profile + "\\Application Data\\" + dirTrader;
				if (!System.IO.Directory.Exists(wsDir))
				{
					System.IO.Directory.CreateDirectory(wsDir);
				}
					
				return profile + "\\Application Data\\" + dirTrader + "\\";
			}
			return new System.IO.FileInfo(System.Reflection.Assembly.GetEntryAssembly().Location).Directory.FullName + "\\";
		}
		
		/// <summary>
		/// Returns true when the user answers No, with nothing saved, or when the save succeeds;
		/// false on Cancel or a write failure. With ask false it saves without prompting.
		/// </summary>
		public static bool Save(bool ask)
		{
			if (ask)
			{
				System.Windows.Forms.DialogResult res = System.Windows.Forms.MessageBox.Show(Resources.getResource("save_ask"), "Exit", System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button1);
				if (res == System.Windows.Forms.DialogResult.No)
				{
					return true;
				}
				else if (res == System.Windows.Forms.DialogResult.Cancel)
				{
					return false;
				}
			}
			System.Xml.XmlDocument tempXMLContainer = new System.Xml.XmlDocument();
			// XMLRoot contains the root element node
			tempXMLContainer.LoadXml(XmlSaverLoader.XMLRoot);
			
			for (int index = 0; index < XmlSaverLoader.NodeList.Count; index++)
			{
				try
				{
					// A node that cannot be imported or appended, including when XMLRoot has fewer
					// than three top-level nodes, is skipped and the rest are still saved.
					tempXMLContainer.ChildNodes[2].AppendChild(tempXMLContainer.ImportNode((System.Xml.XmlNode) XmlSaverLoader.NodeList[index], true));
				}
                catch
                { }
			}

			// If defDir failed it is empty, and the files are written relative to the current
			// directory.
			System.String path = defDir;
            try
            {
                tempXMLContainer.Save(path + Application.IniFileName);

                //Save Proxy
                ProxyManager.SaveProxy(path + "\\proxy.ini", Utils.proxyServerURL, Utils.proxyPort.ToString(), Utils.proxyUser, Utils.proxyPassword, Utils.proxyEnabled, Utils.authorizationType);
            }
            catch
            {
                return false;
            }
			return true;
		}
		
		public static bool Save(System.String path)
		{
			try
			{
				// create Empty XMLContainer
				System.Xml.XmlDocument tempXMLContainer = new System.Xml.XmlDocument();
				// XMLRoot contains the root element node
				tempXMLContainer.LoadXml(XmlSaverLoader.XMLRoot);
				
				for (int index = 0; index < XmlSaverLoader.NodeList.Count; index++)
				{
					// Here a failing node aborts the whole save and returns false, unlike
					// Save(bool).
					tempXMLContainer.ChildNodes[2].AppendChild(tempXMLContainer.ImportNode((System.Xml.XmlNode) XmlSaverLoader.NodeList[index], true));
				}
				
				tempXMLContainer.Save(path);
				return true;
			}
			catch (System.Exception e)
			{
				return false;
			}
		}
		
		public static String defDir
		{
			get
			{
				try
				{
					// The result always ends in a backslash, so callers append file names
					// directly.
					return System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + Const.defaultDirTrader + "\\";
				}
				catch (System.Exception e)
				{
					Utils.log("FilesHelper::Delta contrsuctor error: " + e.Message);
					return "";
				}		
			}	
		}
		
		public static System.Collections.ArrayList getDefProperties(System.String name)
		{
			System.Collections.ArrayList res = new System.Collections.ArrayList();
			
			// For name "MA" the file is defDir + "MA." + Const.indicatorShemExt.
			System.String filename = defDir + name + "." + Const.indicatorShemExt;
			
			System.Xml.XmlNode xmln = loadShemFromFile("tool", filename);
			
			// A missing or unreadable file is logged and yields an empty list, not null.
			if (xmln == null)
			{
				Utils.log("Error: loading default template of indicator");
			}
			else
			{
				for (int i = 0; i < xmln.ChildNodes.Count; i++)
				{
					if (xmln.ChildNodes[i].NodeType == XmlNodeType.Element && xmln.ChildNodes[i].Name.Trim() == "properties")
					{
						System.Xml.XmlElement props = (System.Xml.XmlElement) xmln.ChildNodes[i];
						for (int j = 0; j < props.ChildNodes.Count; j++)
						{
							// Only the node name is checked; comments and text nodes have names
							// starting with '#', so they are skipped.
							if (props.ChildNodes[j].Name == "property")
							{
								DynProperty pr = new DynProperty(props.ChildNodes[j]);
								res.Add(pr);
							}
						}
						// Only the first properties element is read; any later one is ignored.
						break;
					}
				}
			}
			return res;
		}
	}
}
