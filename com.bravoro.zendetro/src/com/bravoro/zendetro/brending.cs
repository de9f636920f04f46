/*
 * Loads the client's branding settings, either from an assembly through reflection or from a
 * branding server over HTTP. The reflection constructor finds three client types and asks one of
 * them to fill the rules table. LoadFromServer fetches the rules with SendHTTPRequest and pulls
 * the payload out with GetSoapNodeValue. It then parses name/value pairs into brendingObjects and
 * swaps image, icon and language paths for objects downloaded into a per-brand cache under the
 * application data folder. HasObject and GetObject later read brendingObjects through the static
 * alias table, turning some values into ints.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Security.Cryptography;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.commons.request;

namespace com.bravoro.zendetro
{
	public class Brending 
	{
		#region Fields
		/// <summary>
		/// Set only by the reflection constructor; with the name-only constructor it and the three
		/// Loaded* types stay null.
		/// </summary>
		private System.Reflection.Assembly assembly =null;
		private string name="";

		Hashtable brendingRules= new Hashtable();

		Hashtable brendingObjects =new Hashtable();
		/// <summary>
		/// Maps the keys callers use (resource paths or getter names) to server rule names before
		/// lookup in HasObject and GetObject; keys absent here are looked up unchanged, and two
		/// aliases share the demo registration rule.
		/// </summary>
		static Dictionary<string,string> brendingConvertingHash = new Dictionary<string, string>() 
		{
			{"resources.whitelabel.loginlogo.bmp", "BRANDING_NET_LOGO"},
			{"resources.whitelabel.background.bmp", "BRANDING_NET_BACKGROUND"},
			{"resources.whitelabel.banner.bmp", "BRANDING_NET_BANNER"},
			{"resources.Icon.ico", "BRANDING_NET_ICON"},
			{"appName", "BRANDING_NET_NAME"},
			{"getOrderScreenType", "BRANDING_NET_OE_STYLE"},
			{ "getLoginScreenType", "BRANDING_NET_LOGIN_STYLE"},
			{"getDisclamer", "BRANDING_DISCLAMER"},
			{"getDepositUrl", "BRANDING_DEPOSIT_URL"},
			{"withdrawalUrl", "BRANDING_WITHDRAWAL_URL"},
			{"getAnalysisURL", "BRANDING_ANALYSIS_URL"},
			{"getCalenderURL", "BRANDING_CALENDER_URL"},
			{"getBrandingTools", "BRANDING_TOOLS"},
            {"getBrandingLanguages", "LANG_TOOL10"},
            {"registrationType", "BRANDING_DEMOREGISTRATION_URL"},
			{"registrationServer", "BRANDING_DEMOREGISTRATION_URL"}
		};
		//for brending
		System.Type loadedImageList=null;
		System.Type loadedConsts=null;
		System.Type loadedRecources=null;
		System.Security.Cryptography.MD5 md5Object = null;


		#endregion

		#region Properties

		private System.Reflection.Assembly Assembly
		{
			get
			{
				return assembly;
			}
		}

		public string Name
		{
			get
			{
				return name;
			} 
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Each type lookup has its own try, so one failure does not stop the others.
		/// Assembly.GetType returns null for a missing type rather than throwing.
		/// </summary>
		public Brending(System.Reflection.Assembly ass,string name)
		{

			assembly=ass;
			// A null name throws here, before any lookup runs.
			this.name=name.ToLower();
			
			try 
			{
				loadedImageList = assembly.GetType("com.bravoro.zendetro.client.ImageLists");
			}
			catch(Exception ex1)
			{
				loadedImageList = null;
			} // try catch
			try 
			{
				loadedConsts = assembly.GetType("com.bravoro.zendetro.client.Const");
			}
			catch(Exception ex2)
			{
				loadedConsts = null;
			} // try catch
			
			try 
			{
				loadedRecources = assembly.GetType("com.bravoro.zendetro.client.Resources");
			}
			catch (Exception ex3)
			{ // try catch
            } // try catch


			// A fresh table, so its only entries are whatever InitRules adds.
			brendingRules=new Hashtable();

			try
			{
				Type sample;
				sample = assembly.GetType("com.bravoro.zendetro.client.ImageLists");
			
				// Passing the table lets InitRules fill it in place. If ImageLists was not found,
				// sample is null, the call throws, and the catch leaves the rules empty.
				sample.InvokeMember("InitRules",BindingFlags.InvokeMethod,null,sample,new object[]{brendingRules});

			}
			catch(Exception ex4)
			{ // try catch
            } // try catch

		} // Brending(...)

		public Hashtable BrendingRules
		{
			get 
			{
				return brendingRules;
			}
		} // BrendingRules


	

		#endregion

		#region Properties

		public System.Type LoadedImageList
		{
			get
			{
				return loadedImageList;
			}
			set
			{
				loadedImageList = value;
			}
		}

		public System.Type LoadedConsts
		{
			get
			{
				return loadedConsts;
			}
			set
			{
				loadedConsts = value;
			}
		}

		public System.Type LoadedRecources
		{
			get
			{
				return loadedRecources;
			}
			set
			{
				loadedRecources = value;
			}
		}

		public static string SendHTTPRequest(string request,string directory,
			String method,
			string connectTo,
			string proxyAddress, 
			String proxyUser, 
			String proxyPassword,
			bool useSSL)
		{
			string url="";
			if(method=="GET")
			{
				url=connectTo+directory+request;
			}
			else if(method=="POST")
			{
				url="http://"+connectTo+directory;
			}
			else	throw new System.Exception("Vendor services, invalid method "); 


			// Adds a scheme when connectTo has none.
			if (url.StartsWith("http://")==false && url.StartsWith("https://")==false)
			{
				url="http://"+url;
			}
			if (useSSL)
			{
				url	= url.Replace("http://","https://");
			}

			HttpWebRequest httpWebRequest=(HttpWebRequest)WebRequest.Create(url);
			
			if ((useSSL==true) || (url.StartsWith("https://")))
			{
				// ServicePointManager.CertificatePolicy is process-wide, so this policy also
				// applies to every later request in the process.
				System.Net.ServicePointManager.CertificatePolicy= new MyCertPolicy();
			}

			httpWebRequest.Method=method;
			// 60 seconds, in milliseconds.
			httpWebRequest.Timeout=60000;
			if(method=="GET")
			{
				httpWebRequest.ContentType = "application/text";
			}
			else if(method=="POST")
			{
				httpWebRequest.ContentType = "application/text";
				// The length is the UTF-8 byte count so that it matches the bytes written below; a
				// character count would differ for non-ASCII text.
				httpWebRequest.ContentLength = System.Text.Encoding.UTF8.GetByteCount(request);
			} // if(method=="GET")

			// Proxy settings come from shared Utils statics. Credentials are attached only when
			// the authorization flag is on and both user and password are non-empty; otherwise the
			// system default proxy is used.
			if (Utils.proxyEnabled && !string.IsNullOrEmpty(Utils.proxyServerURL))
			{
				httpWebRequest.Proxy = new WebProxy(Utils.proxyServerURL, Utils.proxyPort);
				if (Utils.authorizationType && !string.IsNullOrEmpty(Utils.proxyUser) && !string.IsNullOrEmpty(Utils.proxyPassword))
				{
					httpWebRequest.Proxy.Credentials = new NetworkCredential(Utils.proxyUser, Utils.proxyPassword);
				}// if authorizationType is enabled
			} // if use proxy
			else
			{
				httpWebRequest.Proxy=WebProxy.GetDefaultProxy();
			}

			HttpWebResponse httpWebResponse=null;
			Stream stream=null;
			try
			{
				if (method=="POST")
				{
					byte[] requestBytes = System.Text.Encoding.UTF8.GetBytes(request);
					httpWebRequest.GetRequestStream().Write(requestBytes, 0, requestBytes.Length);
				}
				httpWebResponse = (HttpWebResponse) httpWebRequest.GetResponse();
				stream=httpWebResponse.GetResponseStream();
			}
			catch(Exception exx)
			{
				// Callers treat the empty result as no answer; LoadFromServer checks
				// IsNullOrEmpty.
				return "";
			}
			string strResponse="";
			try
			{
				Byte[] buff = new Byte[65536];
				int readed = 0;
				// Reads 64 KB chunks until Read returns 0.
				do
				{
					readed = stream.Read(buff, 0, buff.Length);
					if (readed > 0)
					{
						strResponse += System.Text.Encoding.UTF8.GetString(buff,0,readed);
					} // if (readed > 0)
				} while(readed > 0);
			}
			catch(Exception exx1)
			{
			}
			stream.Close();
			return(strResponse);
		}


		/// <summary>
		/// Returns the text from just after the first tag whose name starts with nodeName up to the
		/// next '&lt;'. Example: "&lt;r&gt;&lt;getBrandingRulesReturn
		/// x=\"1\"&gt;&amp;lt;a/&amp;gt;&lt;/getBrandingRulesReturn&gt;" gives
		/// "&amp;lt;a/&amp;gt;", since escaped content holds no '&lt;'. Because matching is by
		/// prefix, the first tag beginning with nodeName wins.
		/// </summary>
		public static string GetSoapNodeValue(string soapString,string nodeName)
		{
			if ((soapString==null) || (nodeName==null))  
				return string.Empty;
			try
			{
				int startIndex=soapString.IndexOf("<"+nodeName);
				if (startIndex>=0)
				{
					startIndex=soapString.IndexOf('>',startIndex );
					if (startIndex!=-1 && startIndex<soapString.Length-1)
					{
						startIndex++;
					} // if (startIndex!=-1 && startIndex<soapString.Length-1)
					// When no '>' follows the tag, startIndex is -1 and this check falls through
					// to an empty result.
					if (startIndex>=0)
					{
						int endIndex=soapString.IndexOf('<',startIndex );
						string res= (endIndex>=0) ? soapString.Substring(startIndex,endIndex-startIndex) : soapString.Substring(startIndex);
						return res;
					} // if (startIndex>=0)
				} // if (startIndex>=0)
				return string.Empty;
			}
			catch(ArgumentOutOfRangeException ex)
			{
				return string.Empty;
			}

		} // 

		#endregion

		#region online

		/// <summary>
		/// Online constructor: no assembly and no reflection types; brendingObjects stays empty
		/// until LoadFromServer fills it.
		/// </summary>
		public Brending(string name)
		{
			this.name=name.ToLower();
		}

		public bool HasObject(string value)
		{
			if (String.IsNullOrEmpty(value))
			{
				return false;
			}

			if (brendingConvertingHash.ContainsKey(value))
			{
				value = brendingConvertingHash[value];
			}
            // Always reported present, which matches GetObject returning an empty string for this
            // key when the server sent none.
            if (value == "BRANDING_DEMOREGISTRATION_URL")
            {
                return true;
            }
            return brendingObjects.ContainsKey(value);
		} // HasObject

        /// <summary>
        /// The result type depends on the rule. The demo URL gives its value or an empty string.
        /// Order-entry style gives an int[] from a comma list, skipping non-numbers, so "1,x,3"
        /// gives [1,3] and a list with no numbers gives null. Login style gives an int or null. Any
        /// other rule gives an int when the whole value parses, else the stored object itself.
        /// </summary>
        public object GetObject(string value, params object[] args)
        {
			if (String.IsNullOrEmpty(value))
			{
				return null;
			}

            if (brendingConvertingHash.ContainsKey(value))
            {
                value = brendingConvertingHash[value];
            }

			// The Hashtable indexer yields null for a missing key instead of throwing.
			object obj = brendingObjects[value];

			if (value == "BRANDING_DEMOREGISTRATION_URL")
            {
                if (obj == null)
                {
                    return "";
                }
				return obj;
			}

            if (value == "BRANDING_NET_OE_STYLE")
            {
                if (obj == null)
                {
                    return null;
                }
                string str = obj.ToString();
                string[] result = str.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                List<int> intRes = new List<int>();
                int intValue = 0;
                for (int i = 0; i < result.Length; i++)
                {
                    if (int.TryParse(result[i], out intValue))
                    {
                        intRes.Add(intValue);
                    }
                }
                if (intRes.Count > 0)
                {
                    return intRes.ToArray();
                }
                return null;
            }

            if (value == "BRANDING_NET_LOGIN_STYLE")
            {
                if (obj == null)
                {
                    return null;
                }
                if (obj.ToString() == "")
                {
                    return null;
                }
                int intValue = 0;
                if (int.TryParse(obj.ToString(), out intValue))
                {
                    return intValue;
                }
                return null;
            }

            // Example: "42" comes back as boxed int 42 and "abc" as the string; Image and Icon
            // values do not parse and come back unchanged.
            int result1 = 0;
            if (obj != null && int.TryParse(obj.ToString(), out result1))
            {
                return result1;
            }
			return obj;
		}

		#region For branding
		/// <summary>
		/// Looks up the companion "&lt;key&gt;_HASH" rule; null when the table is null or that rule
		/// is absent.
		/// </summary>
		private string getBrendingID(string key, System.Collections.Hashtable objects)
		{
			if (objects != null && objects.ContainsKey(key + "_HASH"))
			{
				return objects[key + "_HASH"].ToString();
			}
			return null;
		}

		private string SetRelativePath(string relative)
		{
			if (relative.StartsWith("http://") || relative.StartsWith("https://"))
				return relative;
			return ("http://" + relative);
		}

		/// <summary>
		/// Serves from the cache file named by the last path segment when that file exists and
		/// loads. Otherwise it downloads serverTo/relativePath into that file and loads it.
		/// Example: "/123/logo.bmp" caches as temppath+"logo.bmp". Any failure returns null, and
		/// LoadFromServer then drops the rule.
		/// </summary>
		private System.Drawing.Image SetImage(string relativePath, string temppath, string serverTo, string hash)
		{
			System.Drawing.Image image = null;
			try
			{
				Uri siteUri = new Uri(SetRelativePath(serverTo + "/" + relativePath));
				HttpWebRequest wr = (HttpWebRequest)WebRequest.CreateDefault(siteUri);
				wr.Method = "POST";
				if (Utils.proxyEnabled && !string.IsNullOrEmpty(Utils.proxyServerURL))
				{
					wr.Proxy = new WebProxy(Utils.proxyServerURL, Utils.proxyPort);
					if (Utils.authorizationType && !string.IsNullOrEmpty(Utils.proxyUser) && !string.IsNullOrEmpty(Utils.proxyPassword))
					{
						wr.Proxy.Credentials = new NetworkCredential(Utils.proxyUser, Utils.proxyPassword);
					}// if authorizationType is enabled
				} // if use proxy
				else
				{
					wr.Proxy=WebProxy.GetDefaultProxy();//if don't use proxy, set deafult proxy
				}

				// Creating the request above sends nothing, so a cache hit causes no network
				// traffic; an unreadable cached file falls through to a fresh download that
				// overwrites it.
				if (File.Exists(temppath + Path.GetFileName(relativePath)))
				{
					try
					{
						image = Bitmap.FromFile(temppath + Path.GetFileName(relativePath));
						return image;
					}
					catch
					{
					}
				}

				HttpWebResponse wrs = (HttpWebResponse)wr.GetResponse();
				Stream s = wrs.GetResponseStream();
				try
				{
					// FileMode.Create overwrites any existing file; the final zero-byte read
					// writes nothing.
					FileStream fs = new FileStream(temppath + Path.GetFileName(relativePath), FileMode.Create);
					Byte[] buff = new Byte[40960];
					Int32 readed;
					do
					{
						readed = s.Read(buff, 0, 40960);
						fs.Write(buff, 0, readed);
					}
					while (readed > 0);
					fs.Flush();
					fs.Close();
				}
				catch
				{
				}
				wrs.Close();

				// Image.FromFile keeps the file open for as long as the image lives.
				image = Bitmap.FromFile(temppath + Path.GetFileName(relativePath));
				return image;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Uses the same cache-or-download steps as SetImage but returns the local file path
		/// instead of an image. It avoids a double slash when relativePath already starts with '/'.
		/// If writing fails, the partial file is deleted, so a later call will not treat it as a
		/// cache hit.
		/// </summary>
		private string SetIconToURL(string relativePath, string temppath, string serverTo, string hash)
		{
			try
			{
				Uri siteUri = new Uri(SetRelativePath(serverTo + (relativePath.StartsWith("/") ? "" : "/") + relativePath));
				HttpWebRequest wr = (HttpWebRequest)WebRequest.CreateDefault(siteUri);
				wr.Method = "POST";
				if (Utils.proxyEnabled && !string.IsNullOrEmpty(Utils.proxyServerURL))
				{
					wr.Proxy = new WebProxy(Utils.proxyServerURL, Utils.proxyPort);
					if (Utils.authorizationType && !string.IsNullOrEmpty(Utils.proxyUser) && !string.IsNullOrEmpty(Utils.proxyPassword))
					{
						wr.Proxy.Credentials = new NetworkCredential(Utils.proxyUser, Utils.proxyPassword);
					}// if authorizationType is enabled
				} // if use proxy
				else
				{
					wr.Proxy=WebProxy.GetDefaultProxy();//if don't use proxy, set deafult proxy
				}

				if (File.Exists(temppath + Path.GetFileName(relativePath)))
				{
					try
					{
						return (temppath + Path.GetFileName(relativePath));
					}
					catch
					{
					}
				}

				HttpWebResponse wrs = (HttpWebResponse)wr.GetResponse();
				Stream s = wrs.GetResponseStream();
				FileStream fs = null;
				try
				{
					fs = new FileStream(temppath + Path.GetFileName(relativePath), FileMode.Create);
					Byte[] buff = new Byte[40960];
					Int32 readed;
					do
					{
						readed = s.Read(buff, 0, 40960);
						fs.Write(buff, 0, readed);
					}
					while (readed > 0);
					fs.Flush();
					fs.Close();
				}
				catch
				{
					if (fs != null)
					{
						fs.Close();
					}
					wrs.Close();
					File.Delete(temppath + Path.GetFileName(relativePath));
					return null;
				}
				wrs.Close();

				return (temppath + Path.GetFileName(relativePath));
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Takes the path of the first rule present, in this fixed order, and uses its second '/'
		/// segment as the brand ID. That segment counts only if the path has at least three
		/// segments, the segment starts with a digit, and it holds no invalid file name characters.
		/// Example: "/123/logo.bmp" splits to ["", "123", "logo.bmp"] and gives "123";
		/// "img/logo.bmp" has two segments and gives null.
		/// </summary>
		private string getBrendingID(System.Collections.Hashtable objects)
		{
			string path = null;
			foreach (string key in new string[] { "BRANDING_NET_LOGO", "BRANDING_NET_ICON", "BRANDING_NET_DEFWORKSPACE", "BRANDING_NET_BANNER", "BRANDING_NET_BACKGROUND", "BRANDING_NET_BROKERIMAGE", "BRANDING_NET_CONFIGURAION" })
			{
				if (objects.ContainsKey(key))
				{
					path = objects[key].ToString();
					break;
				}
			}
			if (path == null)
			{
				return null;
			}

			string[] respath = path.Split(new char[] { '/' });
			if (respath.Length > 2 && Char.IsNumber(respath[1][0])
				&& respath[1].IndexOfAny(Path.GetInvalidFileNameChars()) < 0)
			{
				return respath[1];
			}
			return null;
		}

		public System.Collections.Hashtable BrendingObjects
		{
			get 
			{
				return brendingObjects;
			}
		}
		#endregion
		/// <summary>
		/// Steps run in order: fetch and parse the rules, replace brendingObjects, choose the cache
		/// folder, then fetch images, the icon and language files. Returns false only when fetching
		/// or parsing throws, leaving brendingObjects untouched. An empty response still replaces
		/// it with an empty table and returns true. The brendingID argument is overwritten before
		/// use.
		/// </summary>
		public bool LoadFromServer(string brendingServer, string brendingKey, string brendingID)
		{
			md5Object = MD5.Create();			
			Hashtable objects = new Hashtable();
			try
			{
				string request = @"?method=getBrandingRules&brandId=&brandUrl=&key=" + brendingKey;
				if (!brendingServer.Trim().EndsWith("/zendetro"))
				{
					brendingServer += "/zendetro";
				}
				string url = brendingServer + "/ProTrader.jws";
				ConnectionDescr cfg = ConnectionDescr.Empty;

				string brandingRequestResult = SendHTTPRequest(request, string.Empty, "GET",
					url, cfg.ProxyAddress, cfg.ProxyUser, cfg.ProxyPassword, cfg.UseSSL);

				if (!string.IsNullOrEmpty(brandingRequestResult))
				{
					// The rules arrive entity-escaped inside the response node; unescaping these
					// three entities lets the embedded XML parse.
					string res = GetSoapNodeValue(brandingRequestResult, "getBrandingRulesReturn").Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"");
					XmlDocument doc = new XmlDocument();
					doc.LoadXml(res);
					// Each child of the first rules-list element must carry name and value
					// attributes, or the load throws and returns false. Values that are the
					// literal text "null" are dropped, and a duplicate name makes Add throw, which
					// fails the whole load.
					XmlNode parent = doc.GetElementsByTagName("rules-list")[0];

					for (int i = 0; i < parent.ChildNodes.Count; i++)
					{
						XmlNode node = (XmlNode)parent.ChildNodes[i];

						string value = node.Attributes["value"].Value;
						string name = node.Attributes["name"].Value;
						if (value != "null")
						{
							objects.Add(name, value);
						}
					}
				}
			}
			catch (Exception ex1)
			{
				return false;
			} // try

			// Replaced only after a complete parse.
			brendingObjects = objects;

			brendingID = getBrendingID(BrendingObjects);
			string temppath = null;
			// Without a brand ID, every brand shares one cache folder.
			if (brendingID == null)
			{
				temppath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + Const.defaultDirTrader + "\\brandcache\\branding\\";
			}
			else
			{
				temppath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + Const.defaultDirTrader + "\\brandcache\\branding\\" + brendingID + "\\";
			}
			if (!Directory.Exists(temppath))
			{
				Directory.CreateDirectory(temppath);
			}
			//replace logo
			System.Drawing.Image img = null;
			// Each image rule's path string is replaced by the loaded Image, or the rule is
			// removed when loading fails, so afterwards these keys hold Image objects.
			if (BrendingObjects.ContainsKey("BRANDING_NET_LOGO"))
			{
				img = SetImage(
					BrendingObjects[("BRANDING_NET_LOGO")].ToString(),
					temppath,
					brendingServer,
					getBrendingID("BRANDING_NET_LOGO", BrendingObjects));
				if (img == null)
				{
					BrendingObjects.Remove("BRANDING_NET_LOGO");
				}
				else
				{
					BrendingObjects["BRANDING_NET_LOGO"] = img;
				}
			}
			//replace banner
			if (BrendingObjects.ContainsKey("BRANDING_NET_BANNER"))
			{
				img = SetImage(BrendingObjects[("BRANDING_NET_BANNER")].ToString(), temppath, brendingServer, getBrendingID("BRANDING_NET_BANNER", BrendingObjects));
				if (img == null)
				{
					BrendingObjects.Remove("BRANDING_NET_BANNER");
				}
				else
				{
					BrendingObjects["BRANDING_NET_BANNER"] = img;
				}
			}
			//replace background
			if (BrendingObjects.ContainsKey("BRANDING_NET_BACKGROUND"))
			{
				img = SetImage(BrendingObjects[("BRANDING_NET_BACKGROUND")].ToString(), temppath, brendingServer, getBrendingID("BRANDING_NET_BACKGROUND", BrendingObjects));
				if (img == null)
				{
					BrendingObjects.Remove("BRANDING_NET_BACKGROUND");
				}
				else
				{
					BrendingObjects["BRANDING_NET_BACKGROUND"] = img;
				}
			}
			//replace image
			if (BrendingObjects.ContainsKey("BRANDING_NET_BROKERIMAGE"))
			{
				img = SetImage(BrendingObjects[("BRANDING_NET_BROKERIMAGE")].ToString(), temppath, brendingServer, getBrendingID("BRANDING_NET_BROKERIMAGE", BrendingObjects));
				if (img == null)
				{
					BrendingObjects.Remove("BRANDING_NET_BROKERIMAGE");
				}
				else
				{
					BrendingObjects["BRANDING_NET_BROKERIMAGE"] = img;
				}
			}
			string iconPath = null;
			if (BrendingObjects.ContainsKey("BRANDING_NET_ICON"))
			{
				iconPath = SetIconToURL(BrendingObjects[("BRANDING_NET_ICON")].ToString(), temppath, brendingServer, getBrendingID("BRANDING_NET_ICON", BrendingObjects));
				if (iconPath == null)
				{
					BrendingObjects.Remove("BRANDING_NET_ICON");
				}
				else
				{
					// This constructor is outside any try, so an unreadable icon file throws out
					// of LoadFromServer.
					BrendingObjects["BRANDING_NET_ICON"] = new Icon(iconPath);
				}
			}

			//replace language
			if (BrendingObjects.Contains("BRANDING_LANG_FILE"))
			{
				// A comma list of file paths, with an optional hash list matched by position. Only
				// file names of the form A_B are registered, under key B as LanguageInfo(B, A,
				// local path). Example: "/7/en_English.xml" registers key "English". Names with
				// any other number of underscores are downloaded but not registered.
				string fileLang = BrendingObjects["BRANDING_LANG_FILE"].ToString();
				string[] lp = fileLang.Split(',');
				string[] hashList = null;

				if (BrendingObjects.ContainsKey("BRANDING_LANG_FILE_HASH"))
				{
					hashList = BrendingObjects["BRANDING_LANG_FILE_HASH"].ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				}
				for (int i = 0; i < lp.Length; i++)
				{
					string relativeHash = null;
					if (hashList != null && hashList.Length > i)
					{
						relativeHash = hashList[i];
					}
					string fn = Path.GetFileNameWithoutExtension(lp[i]);
					string nfn = SetIconToURL(lp[i], temppath, brendingServer, relativeHash);
					string[] pn = fn.Split('_');
					if (pn.Length == 2 && nfn != null)
					{
						Resources.BrandingLanguages[pn[1]] = new LanguageInfo(pn[1], pn[0], nfn);
					}
				}
			}
			// Created at the start of this method and cleared only on the success path.
			md5Object = null;
			return true;
		}
		#endregion
	} // class Brending

	/// <summary>
	/// Accepts a server certificate only when the reported problem code is zero.
	/// </summary>
	public class MyCertPolicy : System.Net.ICertificatePolicy
	{
		public MyCertPolicy(){}
		public bool CheckValidationResult(ServicePoint srvPoint,
			System.Security.Cryptography.X509Certificates.X509Certificate certificate,
			WebRequest request,  int certificateProblem )
		{
			return certificateProblem == 0;
		}
	}
} // namespace com.bravoro.zendetro
