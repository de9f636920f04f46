/*
 * Static helpers share one XmlDocument as the factory for attributes and elements, and collect
 * nodes in a shared list. Init raises BeforeInit and then empties that list; the header overload
 * first rewrites XMLRoot with the given text.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;

namespace com.bravoro.zendetro.util
{
	public class XmlSaverLoader
	{
		public static string FileNameTSE="tse.xml";
		public static string FileNameAlerts="alerts.xml";
		public static string FileNameWP="program.ini";
		public static string FileNameBuilder="builder.ini";
		public static string XMLRoot="<?xml version=\"1.0\"?><!-- \" ProTrader configuration file\" --><protrader xmlns=\"ProTrader\" />";

		static string xmlPath="";
		public static string LastLoadPath
		{
			get
			{
				return xmlPath;
			}
			set
			{
				xmlPath=value;
			}
		}
		public static XmlDocument XMLCreator = new XmlDocument();
		public static ArrayList NodeList = new ArrayList();

		/// <summary>
		/// value must be non-null, and its ToString becomes the attribute text.
		/// </summary>
		public static XmlAttribute GetXmlAttribute(string name, object value)
		{
			XmlAttribute a = XMLCreator.CreateAttribute(name);
			a.Value = value.ToString();
			return a;
		}

		public static XmlElement GetXmlElement(string name)
		{
			return XMLCreator.CreateElement(name);
		}

		public static XmlElement GetXmlElement(string name, object innerText)
		{
			XmlElement e = XMLCreator.CreateElement(name);
			e.InnerText = innerText.ToString();
			return e;
		}

		public static XmlNode Get(string name)
		{
			try
			{
				// Searches only nodes attached to XMLCreator's tree, so elements made by
				// GetXmlElement aren't found until they are appended. Returns null when nothing
				// matches.
				return XMLCreator.GetElementsByTagName(name)[0];
			}
			catch
			{
				return null;
			}
		}
		public static void Add(XmlNode what)
		{
			NodeList.Add(what);
		}

		public static event EventHandler BeforeInit;
		protected static void OnBeforeInit()
		{
			try
			{
				// An exception from a handler is swallowed, so Init still clears the list, but any
				// handlers after it in the invocation list are skipped.
				if (BeforeInit != null)
				{
					BeforeInit(XMLCreator, EventArgs.Empty);
				}
			}catch(Exception){}
		}

		public static void Init()
		{
			OnBeforeInit(); 
			NodeList.Clear();
		}
		public static void Init(string header)
		{
			XMLRoot="<?xml version=\"1.0\"?><!-- \""+header+"\" --><prottrader xmlns=\"ProTrader\" />";
			Init();
		}
	}
}
