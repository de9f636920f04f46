/*
 * Reads icons, bitmaps and XML documents embedded as manifest resources of the executing assembly,
 * under one fixed name prefix. Every getter returns null when the resource is absent or fails to
 * decode, logging the exception message, so callers must check for null.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Xml;

namespace com.bravoro.zendetro.client.builtin
{
	public class Resources
	{
		private static string PREFIX = "com.bravoro.zendetro.properties.default.";

		#region Icon
		public static Icon getIcon(String name)
		{
			return getIcon(Assembly.GetExecutingAssembly(), PREFIX + name);
		}
		/// <summary>
		/// Takes a full resource name with no prefix added, so it can read from any assembly.
		/// </summary>
		public static Icon getIcon(Assembly assembly, string name)
		{
			try
			{
				Stream lm = assembly.GetManifestResourceStream(name);
				if (lm == null)
				{
					return null;
				}
				Icon a = new Icon(lm);
				return a;
			}
			catch (Exception ex)
			{
				com.bravoro.zendetro.util.Utils.log("Exception in Resources.getIcon({1}) ex.Message: {0}", ex.Message, name);
			}
			return null;
		}
		#endregion

		#region Bitmap
		public static Bitmap getBmp(String name)
		{
			try
			{
				Stream lm = Assembly.GetExecutingAssembly().GetManifestResourceStream(PREFIX + name);
				if (lm == null)
				{
					return null;
				}
				Bitmap a = new Bitmap(lm);
				return a;
			}
			catch (Exception ex)
			{
				com.bravoro.zendetro.util.Utils.log("Exception in Resources.getBmp({1}) ex.Message: {0}", ex.Message, name);
			}
			return null;
		}
		#endregion

		#region XML
		public static XmlDocument getXml(String fileName)
		{
			try
			{
				// A missing resource gives a null stream; Load then throws, and the catch returns
				// null.
				Stream lm = Assembly.GetExecutingAssembly().GetManifestResourceStream(PREFIX + fileName);
				XmlDocument a = new XmlDocument();
				a.Load(lm);
				return a;
			}
			catch (Exception ex)
			{
				com.bravoro.zendetro.util.Utils.log("Exception in Resources.getXml({1}) ex.Message: {0}", ex.Message, fileName);
			}
			return null;
		}
		#endregion

		/// <summary>
		/// Example: prefix "lang" and extension "xml" match names starting with the fixed prefix
		/// plus "lang" and ending ".xml". Names come back in full, prefix included, so pass them to
		/// the two-argument getIcon rather than a getter that adds PREFIX again.
		/// </summary>
		public static string[] getFileNames(string prefix, string extension)
		{
			if (prefix == null) prefix = "";
			if (extension == null) extension = "";
			prefix = PREFIX + prefix;
			if (extension != "") extension = "." + extension;
			String[] lm = Assembly.GetExecutingAssembly().GetManifestResourceNames();
			System.Collections.ArrayList a = new System.Collections.ArrayList();
			for (int i = 0; i < lm.Length; i++)
			{
				if (lm[i].StartsWith(prefix) && lm[i].EndsWith(extension))
				{
					a.Add(lm[i]);
				}
			}
			return (String[])a.ToArray(typeof(String));
		}
	}
}
