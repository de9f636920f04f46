/*
 * Resolves the client's localized strings, branding images and workspace files. Strings come from
 * per-locale property streams, taken from the branding assembly through ImageLists or else from
 * embedded manifest resources, and merged with any branding language file. loadLocale loads them
 * lazily into the locales table, and lookups fall back to English. Branding images are
 * ResourceDescriptor entries that ReloadResources reads from a SOAP-serialized index file, updates
 * from the rule set's BRANDING_NET_* values, saves back and publishes in resourceCache. getIcon
 * and getBmp try that cache, then the branding assembly, then the built-in resources. Workspace
 * methods list and open .wrk files in a folder beside the entry assembly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Soap;

namespace com.bravoro.zendetro.util
{
	/// <summary>
	/// Localized strings, branding images and default workspaces of the client.
	/// </summary>
	public class Resources
	{
		/// <summary>
		/// ReloadResources stores the descriptors it most recently applied under this index key,
		/// and uses them when it is called with a null key.
		/// </summary>
		private const string LAST_BRANDING_KEY = "__LAST_BRENDING__";
		public const string LOCALE_EN = "en";

		//Branding rules and the resource keys they are stored under
		private static readonly string[] brandingRules = new string[]
			{
				"BRANDING_NET_LOGO",
				"BRANDING_NET_ICON",
				"BRANDING_NET_BANNER",
				"BRANDING_NET_BACKGROUND",
				"BRANDING_NET_BROKERIMAGE",
				"BRANDING_NET_DEFWORKSPACE"
			};
		/// <summary>
		/// Parallel to brandingRules: the file named by rule i is stored under key i, so both
		/// arrays must keep the same length and order.
		/// </summary>
		private static readonly string[] brandingKeys = new string[]
			{
				"resources.whitelabel.loginlogo.bmp",
				"resources.Icon.ico",
				"resources.whitelabel.banner.bmp",
				"resources.whitelabel.background.bmp",
				"resources.whitelabel.brokerinfo.bmp",
				"BRANDING_NET_DEFWORKSPACE"
			};

		/// <summary>
		/// Set from outside; ReloadResources reads its DCache for the rule set and to pass reloaded
		/// descriptors on.
		/// </summary>
		private static MultiDataCache multiDataCache = null;
		/// <summary>
		/// Maps a branding key to its ResourceDescriptor; each ReloadResources replaces the whole
		/// table.
		/// </summary>
		private static Hashtable resourceCache = new Hashtable();
		/// <summary>
		/// Parallel to localeNames: entry i names the language of locale i, and getLangNames finds
		/// a locale's position in localeNames to pick its name.
		/// </summary>
		private static string[] langNames = new string[] {"English", "Russian", "Arabic", "Japanese", "Chinese Smplified", "Chinese Traditional", "Deutsch", "French"};
		private static string[] localeNames = new string[] {"en", "ru", "ar", "jp", "ch_sm", "ch_tr", "gr", "fr"};
		/// <summary>
		/// Maps a locale code to its Hashtable of key/value strings, filled by loadLocale.
		/// </summary>
		public static Hashtable locales = new Hashtable();
		private static string currentLocale = "en";
		/// <summary>
		/// Languages added by branding, keyed by locale; they extend getLocaleNames, and loadLocale
		/// reads their files after the embedded strings.
		/// </summary>
		public static Dictionary<string, LanguageInfo> BrandingLanguages = new Dictionary<string, LanguageInfo>();

		public Resources()
		{
		}

		public static string DefaultWorkspacesPath
		{
			get
			{
				string dirName = "DefaultWorkspaces";
				string appPath = Assembly.GetEntryAssembly().Location;
				// The result ends in a backslash; for example, an entry assembly at
				// C:\App\client.exe gives C:\App\DefaultWorkspaces\.
				return Path.GetDirectoryName(appPath) + "\\" + dirName + "\\";
			}
		}

		public static string DefaultBuilderWorkspacesPath
		{
			get
			{
				return DefaultWorkspacesPath + "builder\\";
			}
		}

		/// <summary>
		/// Returns true for an empty name, a bare file name without directory, a directory at or
		/// under the chosen workspace folder (compared case-insensitively), or any exception.
		/// </summary>
		public static bool IsPathForbiddenToWS(string fileName, bool forDotNetClient)
		{
			try
			{
				if (string.IsNullOrEmpty(fileName))
					return true;
				string dir = Path.GetDirectoryName(fileName);
				string wsPath = forDotNetClient ? DefaultWorkspacesPath : DefaultBuilderWorkspacesPath;
				// The trailing separator is dropped so that a file directly in the folder, whose
				// directory has no trailing separator, still matches StartsWith.
				char last = wsPath[wsPath.Length - 1];
				if (last == '\\' || last == '/')
					wsPath = wsPath.Remove(wsPath.Length - 1);
				wsPath = wsPath.ToLower();
				dir = dir.ToLower();
				return dir == "" || dir.StartsWith(wsPath);
			}
			catch (Exception)
			{
				return true;
			}
		}

		/// <summary>
		/// Returns the bare names of the .wrk files in the chosen folder; any failure, such as a
		/// missing folder, gives an empty array.
		/// </summary>
		public static string[] getAllLayoutNames(bool forDotNetClient)
		{
			try
			{
				string path = forDotNetClient ? DefaultWorkspacesPath : DefaultBuilderWorkspacesPath;
				FileInfo[] files = null;
				if (path != null && path.Length > 0)
				{
					DirectoryInfo dir = new DirectoryInfo(path);
					if (dir != null)
						files = dir.GetFiles("*.wrk");
					string[] names = new string[files.Length];
					int i = 0;
					foreach (FileInfo file in files)
					{
						names[i] = file.Name;
						i++;
					}
					return names;
				}
				return new string[0];
			}
			catch (Exception)
			{
				return new string[0];
			}
		}

		/// <summary>
		/// Matches the name exactly and case-sensitively, and returns the file's underlying stream,
		/// which the caller must close; returns null when the folder is missing or no file matches.
		/// </summary>
		public static Stream getWorkspace(string name, bool forDotNetClient)
		{
			string path = forDotNetClient ? DefaultWorkspacesPath : DefaultBuilderWorkspacesPath;
			FileInfo[] files = null;
			if (path != null && path.Length > 0 && Directory.Exists(path))
			{
				DirectoryInfo dir = new DirectoryInfo(path);
				if (dir != null)
					files = dir.GetFiles("*.wrk");
				foreach (FileInfo file in files)
				{
					if (file.Name == name)
						return file.OpenText().BaseStream;
				}
			}
			return null;
		}

		public static bool isRightToLeft()
		{
			// Only the locale code "ar" counts as right-to-left.
			if (locale == "ar")
				return true;
			return false;
		}

		public static MultiDataCache MultiDataCache
		{
			get
			{
				return multiDataCache;
			}
			set
			{
				multiDataCache = value;
			}
		}

		/// <summary>
		/// Rebuilds resourceCache from the branding index. A null key reuses the last applied
		/// descriptors as stored. With a key, it starts from that key's descriptors, brings them in
		/// line with the current rules, and stores them under both the key and LAST_BRANDING_KEY.
		/// Failures while reading or writing the index are swallowed.
		/// </summary>
		public static void ReloadResources(string descrKey)
		{
			FileStream stream = null;
			try
			{
				Hashtable index = new Hashtable();
				// A missing or unreadable index file leaves an empty index, so the first run
				// starts from nothing.
				try
				{
					stream = new FileStream(Utils.AppBrendingIndexFile, FileMode.Open, FileAccess.Read);
					SoapFormatter formatter = new SoapFormatter();
					index = (Hashtable) formatter.Deserialize(stream);
				}
				catch (Exception)
				{
				}
				finally
				{
					if (stream != null)
						stream.Close();
				}
				stream = null;

				Hashtable descriptors;
				if (descrKey == null)
					descriptors = (Hashtable) index[LAST_BRANDING_KEY];
				else
					descriptors = (Hashtable) index[descrKey];

				if (descrKey != null)
				{
					BaseDataCache cache = multiDataCache != null ? multiDataCache.DCache : null;
					if (cache != null)
					{
						if (descriptors == null)
							descriptors = new Hashtable();
						// For rule i, an empty value removes key i. A name that differs from the
						// stored one and lies inside the branding folder replaces the descriptor.
						// A null value is rejected by IsInBrandingDir and keeps the current
						// descriptor.
						for (int i = 0; i < brandingRules.Length; i++)
						{
							string fileName = cache.RuleSet.getRuleStringValue(brandingRules[i], null);
							string key = brandingKeys[i];
							if (fileName != "")
							{
								ResourceDescriptor descr = (ResourceDescriptor) descriptors[key];
								if ((descr == null || descr.Name != fileName) && IsInBrandingDir(fileName))
									descriptors[key] = new ResourceDescriptor(fileName, "", Utils.AppBrandingDir + fileName);
							}
							else
							{
								descriptors.Remove(key);
							}
						}
					}
				}

				if (descriptors != null)
				{
					// Keys are collected here and removed after the loop, because a Hashtable
					// cannot be changed while it is enumerated.
					ArrayList emptyKeys = new ArrayList();
					foreach (DictionaryEntry entry in descriptors)
					{
						ResourceDescriptor descr = (ResourceDescriptor) entry.Value;
						if (descr != null && descr.Name != "")
						{
							descr.LoadResource();
							// The data cache is told of each reloaded resource only when a key was
							// given.
							if (descrKey != null && multiDataCache != null)
							{
								BaseDataCache cache = multiDataCache.DCache;
								if (cache != null)
									cache.ReloadResource(descr);
							}
						}
						else
						{
							emptyKeys.Add(entry.Key);
						}
					}
					foreach (object key in emptyKeys)
						descriptors.Remove(key);

					if (descrKey != null)
					{
						index[descrKey] = descriptors;
						index[LAST_BRANDING_KEY] = descriptors;
					}

					try
					{
						// The branding folder must exist before the descriptors save their files
						// into it.
						if (!Directory.Exists(Utils.AppBrandingDir))
							Directory.CreateDirectory(Utils.AppBrandingDir);
						foreach (ResourceDescriptor descr in descriptors.Values)
							descr.SaveResource();
						stream = new FileStream(Utils.AppBrendingIndexFile, FileMode.Create, FileAccess.Write);
						SoapFormatter formatter = new SoapFormatter();
						formatter.Serialize(stream, index);
						stream.Flush();
					}
					catch (Exception)
					{
					}
					finally
					{
						if (stream != null)
							stream.Close();
					}
				}
				else
				{
					// With no stored descriptors the cache becomes empty, so the image getters
					// fall back to the branding assembly and the built-in resources.
					descriptors = new Hashtable();
				}
				resourceCache = descriptors;
			}
			catch (Exception)
			{
			}
			finally
			{
				if (stream != null)
					stream.Close();
			}
		}

		/// <summary>
		/// Accepts fileName only if, appended to AppBrandingDir, it resolves to a path under that
		/// folder and to the same full path both ways it is built. For example, "..\x.bmp", which
		/// climbs out of the folder, fails. Any exception gives false.
		/// </summary>
		private static bool IsInBrandingDir(string fileName)
		{
			try
			{
				if (string.IsNullOrEmpty(fileName))
					return false;
				string dir = Utils.AppBrandingDir;
				string baseDir = string.IsNullOrEmpty(dir) ? Directory.GetCurrentDirectory() : Path.GetFullPath(dir);
				if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
					baseDir += Path.DirectorySeparatorChar;
				string fullPath = Path.GetFullPath(Path.Combine(baseDir, dir == null ? fileName : (dir + fileName).Substring(dir.Length)));
				return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase)
					&& Path.GetFullPath((dir == null ? "" : dir) + fileName) == fullPath;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public static ResourceDescriptor GetResourceFromCache(string name)
		{
			return (ResourceDescriptor) resourceCache[name];
		}

		/// <summary>
		/// Any failure gives null so that getIcon falls back.
		/// </summary>
		private static Icon getIconFromCache(string name)
		{
			try
			{
				ResourceDescriptor descr = (ResourceDescriptor) resourceCache[name];
				if (descr != null)
					return new Icon(descr.FileName);
			}
			catch (Exception)
			{
			}
			return null;
		}

		/// <summary>
		/// The lookup order is the branding cache, then the branding assembly named "brending",
		/// then the built-in client resources.
		/// </summary>
		public static Icon getIcon(string name)
		{
			Icon icon = getIconFromCache(name);
			if (icon != null)
				return icon;
			return getIcon("brending", name);
		}

		public static Bitmap getBmp(string name)
		{
			// The bitmap is built from the descriptor's loaded Resource stream rather than its
			// file; the fallback order is the same as in getIcon.
			ResourceDescriptor descr = GetResourceFromCache(name);
			try
			{
				if (descr != null && descr.Resource != null)
					return new Bitmap((Stream) descr.Resource);
			}
			catch (Exception)
			{
			}
			return getBmp("brending", name);
		}

		public static Icon getIcon(string brednName, string name)
		{
			// GetObjectFromResources invokes the named method in the branding assembly; a null
			// result means it had nothing, so the built-in resources answer.
			Icon icon = (Icon) ImageLists.GetObjectFromResources(brednName, "getIcon", BindingFlags.InvokeMethod, new object[] {name});
			if (icon == null)
				return com.bravoro.zendetro.client.builtin.Resources.getIcon(name);
			return icon;
		}

		public static Bitmap getBmp(string brendName, string name)
		{
			Bitmap bmp = (Bitmap) ImageLists.GetObjectFromResources(brendName, "getBmp", BindingFlags.InvokeMethod, new object[] {name});
			if (bmp == null)
				return com.bravoro.zendetro.client.builtin.Resources.getBmp(name);
			return bmp;
		}

		private static string[] getLangNames()
		{
			return getLangNames("brending");
		}

		private static string[] getLangNames(string brendName)
		{
			string[] names = (string[]) ImageLists.GetObjectFromConst(brendName, "getLangNames", BindingFlags.InvokeMethod, null);
			if (names != null)
				return names;

			// Without a branding list, names follow getLocaleNames order: a branding language's
			// own name, otherwise the default name at the locale's position in localeNames.
			ArrayList defaultLocales = new ArrayList(localeNames);
			string[] locs = getLocaleNames();
			names = new string[locs.Length];
			for (int i = 0; i < locs.Length; i++)
			{
				if (BrandingLanguages.ContainsKey(locs[i]))
					names[i] = BrandingLanguages[locs[i]].Language;
				else
					names[i] = langNames[defaultLocales.IndexOf(locs[i])];
			}
			return names;
		}

		public static string[] getLangNamesDefault()
		{
			return langNames;
		}

		public static string[] getLocaleNames()
		{
			return getLocaleNames("brending");
		}

		private static string[] getLocaleNames(string brendName)
		{
			string[] names = (string[]) ImageLists.GetObjectFromConst(brendName, "getLocaleNames", BindingFlags.InvokeMethod, null);
			if (names != null)
				return names;

			// The defaults come first and new branding locales are appended, so the default
			// positions stay the same.
			List<string> locs = new List<string>(localeNames);
			foreach (LanguageInfo info in BrandingLanguages.Values)
			{
				if (!locs.Contains(info.Locale))
					locs.Add(info.Locale);
			}
			return locs.ToArray();
		}

		public static string[] getLocaleNamesDefault()
		{
			return localeNames;
		}

		public static Stream getResourcesStream(string locale)
		{
			return getResourcesStream("brending", locale);
		}

		public static Stream getResourcesStream(string brendName, string locale)
		{
			Stream stream = (Stream) ImageLists.GetObjectFromConst(brendName, "getResourcesStream", BindingFlags.InvokeMethod, new object[] {locale});
			if (stream == null)
				return Assembly.GetExecutingAssembly().GetManifestResourceStream("com.bravoro.zendetro.properties.application_" + locale + ".properties");
			return stream;
		}

		public static Stream getResourcesStreamForWrk(string brendName, string name)
		{
			Stream stream = (Stream) ImageLists.GetObjectFromConst(brendName, "getResourcesStream", BindingFlags.InvokeMethod, new object[] {name});
			// Same lookup as getResourcesStream, but the fallback takes name from the embedded
			// properties.default resources.
			if (stream == null)
				return Assembly.GetExecutingAssembly().GetManifestResourceStream("com.bravoro.zendetro.properties.default." + name);
			return stream;
		}

		public static string locale
		{
			get
			{
				return currentLocale;
			}
			set
			{
				// The locale's strings are loaded before it becomes current.
				loadLocale(value);
				if (value != null)
					currentLocale = value;
			}
		}

		/// <summary>
		/// Looks the key up in the current locale, then in English, and returns the key itself when
		/// neither has it. Each "%%" in a found value becomes two line breaks.
		/// </summary>
		public static string getResource(string name)
		{
			if (locales[locale] == null)
				loadLocale(locale);
			string val = (string) ((Hashtable) locales[locale])[name];
			if (val == null)
			{
				if (locales[LOCALE_EN] == null)
					loadLocale(LOCALE_EN);
				val = (string) ((Hashtable) locales[LOCALE_EN])[name];
				if (val == null)
				{
					printProp(name);
					return name;
				}
			}
			if (val.IndexOf("%%") > -1)
				val = val.Replace("%%", "\n\n");
			return val;
		}

		/// <summary>
		/// Checks only the current locale's loaded table, without loading it and without the
		/// English fallback.
		/// </summary>
		public static bool IsResourcePresent(string name)
		{
			if (locales[locale] != null && ((Hashtable) locales[locale]).ContainsKey(name))
				return true;
			return false;
		}

		public static string getResourceLang(string name, string lang)
		{
			if (locales[lang] == null)
				loadLocale(lang);
			string val = (string) ((Hashtable) locales[lang])[name];
			if (val == null)
			{
				if (locales[LOCALE_EN] == null)
					loadLocale(LOCALE_EN);
				val = (string) ((Hashtable) locales[LOCALE_EN])[name];
				if (val == null)
				{
					printProp(name);
					return name;
				}
			}
			if (val.IndexOf("%%") > -1)
				val = val.Replace("%%", "\n\n");
			return val;
		}

		public static void printProp(string key)
		{
		}

		public static string getResource(string name, string[] paramValues)
		{
			string val = getResource(name);
			if (val == null)
				printProp(val);
			if (val != null)
			{
				// Placeholders are numbered from 1: paramValues[0] fills "{1}". For example,
				// "Order {1} of {2}" with {"5","7"} gives "Order 5 of 7".
				for (int i = 0; i < paramValues.Length; i++)
					val = val.Replace("{" + (i + 1) + "}", paramValues[i]);
			}
			else
			{
				val = name;
			}
			return val;
		}

		public static string getResource(string name, string param)
		{
			return getResource(name, new string[] {param});
		}

		public static string[] getAllLangNames()
		{
			return getLangNames();
		}

		public static string getLangNameByLocale(string loc)
		{
			// Names and locales are paired by position, so both lists must come from the same
			// source; an unknown locale gives "".
			string[] names = getLangNames();
			string[] locs = getLocaleNames();
			for (int i = 0; i < locs.Length; i++)
			{
				if (locs[i] == loc)
					return names[i];
			}
			return "";
		}

		public static string getLocaleByLangName(string name)
		{
			string[] names = getLangNames();
			string[] locs = getLocaleNames();
			for (int i = 0; i < names.Length; i++)
			{
				if (names[i] == name)
					return locs[i];
			}
			return "";
		}

		private static void loadLocale(string loc)
		{
			if (locales[loc] != null)
				return;
			Hashtable props = Hashtable.Synchronized(new Hashtable());
			// The table is stored before reading, so a locale is read at most once even when its
			// stream is missing; branding files read afterwards override keys from the embedded
			// strings.
			locales[loc] = props;

			Stream stream = getResourcesStream(loc);
			if (stream != null)
				readProperties(new StreamReader(stream), props);

			if (BrandingLanguages.ContainsKey(loc))
				readProperties(new StreamReader(BrandingLanguages[loc].filePath), props);
		}

		/// <summary>
		/// Splits each line at '=': the first part is the key and the rest, rejoined with '=', is
		/// the value. For example, "a=b=c" stores "a" with "b=c". Trailing NUL characters are
		/// trimmed, and lines without '=' are skipped.
		/// </summary>
		private static void readProperties(StreamReader reader, Hashtable props)
		{
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				line = line.TrimEnd(new char[] {'\0'});
				string[] parts = line.Split(new char[] {'='});
				if (parts.Length == 2)
				{
					props[parts[0]] = parts[1];
				}
				else if (parts.Length > 2)
				{
					string val = parts[1];
					for (int i = 2; i < parts.Length; i++)
						val = val + "=" + parts[i];
					props[parts[0]] = val;
				}
			}
		}

		/// <summary>
		/// Replaces each '$' word, which runs up to the next space, with its resource string, then
		/// looks up the whole result once more as a key, which returns it unchanged when nothing
		/// matches. For example, "$total sum" becomes the value of "$total" followed by " sum".
		/// </summary>
		public static string getReportString(string str)
		{
			try
			{
				int pos = 0;
				while (str.IndexOf("$", pos) > -1)
				{
					int start = str.IndexOf("$", pos);
					pos = str.IndexOf(" ", start);
					if (pos < 0)
						pos = str.Length;
					string key = str.Substring(start, pos - start);
					string val = getResource(key);
					string head = str.Substring(0, start);
					string tail = str.Substring(pos, str.Length - pos);
					str = head + val + tail;
					// Once the last word has been replaced nothing follows it, so the loop stops.
					if (tail.Length == 0)
						break;
				}
			}
			catch (Exception)
			{
			}
			return getResource(str);
		}
	}
}
