/*
 * Shows a small title-less splash form while a background thread gathers branding and
 * demo-registration data for a setup wizard. Initialize stores the branding server and key and
 * starts InitializeOtherThread, which first fetches the update list and then takes one of three
 * paths. It reads constants from a local brending.dll by reflection, or flags that there is no app
 * data folder, or fetches branding rules over HTTP and downloads the images, icon, workspaces,
 * configuration and language files they name into a cache folder. Results stay in public fields
 * and on updateManager. Every path ends in InitializeOtherThreadCallback, which moves to the UI
 * thread, sets the form icon and closes the form, so the fields are filled in before the form
 * closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using AutomaticUpdateAgent.Properties;
using com.bravoro.zendetro.util;
using Resources = com.bravoro.zendetro.util.Resources;

namespace AutomaticUpdateAgent
{
    /// <summary>
    /// Describes one extended field taken from the attributes of an XML element; any attribute the
    /// element lacks leaves the default value set here.
    /// </summary>
    public class ExtFieldInfo
    {
        public string ID = null;
        public string Name = null;
        public string DefaultValue = null;
        public int Order = 0;
        public int Type = 0;
        public string TypeName = null;
        public bool IsRequired = false;
        public bool IsEnabled = true;
        public string Mask = null;

        /// <summary>
        /// Each attribute is optional and overwrites its default only when present. "order" and
        /// "type" go through int.Parse and "isRequired"/"isEnabled" through bool.Parse, so a
        /// malformed value throws a FormatException out of the constructor. A child node that is
        /// not an element, such as text or a comment, has a null Attributes collection, so indexing
        /// it throws.
        /// </summary>
        public ExtFieldInfo(XmlNode node)
        {
            if (node.Attributes["id"] != null)
                ID = node.Attributes["id"].Value;
            if (node.Attributes["name"] != null)
                Name = node.Attributes["name"].Value;
            // The literal text "null" counts as absent, so DefaultValue stays a real null instead
            // of holding that four-letter string; "mask" below follows the same rule.
            if (node.Attributes["defaultValue"] != null && node.Attributes["defaultValue"].Value != "null")
                DefaultValue = node.Attributes["defaultValue"].Value;
            if (node.Attributes["order"] != null)
                Order = int.Parse(node.Attributes["order"].Value);
            if (node.Attributes["type"] != null)
                Type = int.Parse(node.Attributes["type"].Value);
            if (node.Attributes["typeName"] != null)
                TypeName = node.Attributes["typeName"].Value;
            if (node.Attributes["isRequired"] != null)
                IsRequired = bool.Parse(node.Attributes["isRequired"].Value);
            if (node.Attributes["isEnabled"] != null)
                IsEnabled = bool.Parse(node.Attributes["isEnabled"].Value);
            if (node.Attributes["mask"] != null&&node.Attributes["mask"].Value!="null")
                Mask = node.Attributes["mask"].Value;
        }
    }

    /// <summary>
    /// A tree node that keeps its own copy of its text and a byte size rounded to whole thousands.
    /// </summary>
    public class CustomTreeNode : TreeNode
    {
        public int SortIndex;
        private string _text;
        private int _rightText = 0;
        public int Size
        {
            get
            {
                return this._rightText;
            }
            set
            {
                // value / 1000 is already integer division, so the stored size is truncated toward
                // zero to a multiple of 1000: 12345 becomes 12 and then 12000, and -1500 becomes
                // -1000.
                this._rightText = Convert.ToInt32(value / 1000) * 1000;
            }
        }

        public string SizeStr
        {
            get
            {
                // Divides by 1000 again, not 1024, so a stored 12000 shows as "12 KB" and anything
                // under 1000 shows as "0 KB".
                return (_rightText / 1000).ToString() + " KB";
            }
        }

        /// <summary>
        /// Declared with new, so it hides TreeNode.Text rather than overriding it. Code that holds
        /// the node as a plain TreeNode reads and writes base.Text directly, which bypasses _text.
        /// The setter writes both so they match when set through this type.
        /// </summary>
        public new string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
                base.Text = _text;
            }
        }
        public bool isDraw = false;
    }

    /// <summary>
    /// The splash form whose closing marks the end of background initialization; everything it
    /// gathers is exposed through public fields.
    /// </summary>
    public class WizardInitialization : System.Windows.Forms.Form
    {
        #region Constructors
        public WizardInitialization()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Replaces the designer's label text and form title at run time.
            text.Text = "Setup Wizard Initalization";
            this.Text = "Setup Wizard Initalization";

        }
        #endregion
        
        #region Public fields

        /// <summary>
        /// Set on the worker thread from updateManager.GetUpdateList, before any branding path
        /// runs.
        /// </summary>
        public XmlDocument xmlUpdateDoc;
        /// <summary>
        /// Set to true when the dll path finishes or a server rules list parses fully. Set to false
        /// when the server rules request or parse throws.
        /// </summary>
        public  bool initBrandResult = false;
        public  Image logoImage = null;
        public  Image tempImage = null;
        public Icon appIcon = null;
        public string brendingID = null;
        public string pathToIcon = null;
        public string RegistrationServer = null;
        /// <summary>
        /// Rule name to value map, filled from dll constants or the server's rules list.
        /// Dictionary.Add throws on a duplicate name; on the server path that ends the parse loop,
        /// but the entries added before it stay.
        /// </summary>
        public Dictionary<string, string> rules = new Dictionary<string, string>();
        /// <summary>
        /// Extended demo-registration fields from the server's fields-list, in document order.
        /// </summary>
        public List<ExtFieldInfo> extFields = new List<ExtFieldInfo>();
        public bool needRegistration = false;
        /// <summary>
        /// -1 means no registration, 0 means an explicit URL in RegistrationServer, and 1 means the
        /// branding server's service endpoint. It is always set together with needRegistration and
        /// RegistrationServer.
        /// </summary>
        public int registartionType = -1;
        public UpdateManager updateManager = null;
        /// <summary>
        /// True only when there is no brending.dll and updateManager.AppDataFolder is empty; in
        /// that case no branding is fetched.
        /// </summary>
        public bool noAppData = false;
        #endregion

        #region Private fields

        private PictureBox pictureBox1;
        private System.Windows.Forms.Label text;
        private System.Windows.Forms.Panel panel1;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Given by Initialize; the worker thread appends a fixed path segment to it and uses it as
        /// the base for every relative branding URL.
        /// </summary>
        private string brendingServer = null;
        private string brendingKey = null;

        /// <summary>
        /// Immutable proxy and SSL settings handed to each request helper so that all downloads use
        /// the same connection setup.
        /// </summary>
        public struct ConnectionDescr
        {
            #region Public fields

            public readonly bool UseProxy;

            public readonly string ProxyAddress;

            public readonly int ProxyPort;

            public readonly bool UseProxyAuth;

            public readonly string ProxyUser;

            public readonly string ProxyPassword;

            public readonly bool UseSSL;

            #endregion

            #region Constructors
            /// <summary>
            /// Copies the proxy settings from the update manager's downloader. A port string that
            /// fails to parse becomes 0. UseSSL is always false here, so a call that passes
            /// descr.UseSSL does not force https.
            /// </summary>
            public ConnectionDescr(UpdateManager manager)
            {
                this.UseProxy = manager.FileDownloader.ProxyEnabled;
                this.ProxyAddress = manager.FileDownloader.ProxyAddress;
                try
                {
                    this.ProxyPort = Int32.Parse(manager.FileDownloader.ProxyPort);
                }
                catch
                {
                    this.ProxyPort = 0;
                }
                this.UseProxyAuth = manager.FileDownloader.ProxyAuthorEnabled;
                this.ProxyUser = manager.FileDownloader.ProxyUser;
                this.ProxyPassword = manager.FileDownloader.ProxyPassword;
                this.UseSSL = false;
            }

            /// <summary>
            /// Proxy use and proxy authentication are always off here, whatever address and user
            /// are passed, so requests built from this value fall back to the default proxy.
            /// </summary>
            public ConnectionDescr(string proxyAddress, string proxyUser, string proxyPassword, bool useSSL)
            {
                this.ProxyAddress = proxyAddress;
                this.ProxyPassword = proxyPassword;
                this.ProxyUser = proxyUser;
                this.UseSSL = useSSL;
                
                this.UseProxyAuth = false;
                this.UseProxy = false;
                this.ProxyPort = 0;
            }

            /// <summary>
            /// Convenience overload with empty proxy strings.
            /// </summary>
            public ConnectionDescr(bool useSSL)
                : this(string.Empty, string.Empty, string.Empty, useSSL)
            {
            }
            #endregion

            #region Public properties

            /// <summary>
            /// A new value on every read: no proxy and no SSL.
            /// </summary>
            public static ConnectionDescr Empty
            {
                get
                {
                    return new ConnectionDescr(false);
                }
            }
            #endregion
        }

        #endregion

        #region Public static methods

        /// <summary>
        /// For GET the URL is connectTo + directory + request, so request carries the query string.
        /// For POST, request is the UTF-8 body and the URL is connectTo + directory. Any method
        /// other than GET or POST throws. The response body comes back as text; the result is ""
        /// when the request or response fails, and can be partial text when reading fails midway.
        /// </summary>
        public static string SendHTTPRequest( string request,
                                              string directory, 
                                              string method,
                                              string connectTo,
                                              ConnectionDescr descr,
                                              bool useSSL)
        {
            string _url = "";

            if(method=="GET"){
                _url = connectTo+directory+request;
            }
            else if(method=="POST"){
                _url = "http://" + connectTo + directory;
            }
            else
            {
                throw new Exception("Vendor services, invalid method ");
            }

            if (!_url.StartsWith("http://") && !_url.StartsWith("https://"))
                _url = "http://" + _url;

            if ( useSSL )
                _url = _url.Replace("http://", "https://");

            HttpWebRequest _webRequest =
                (HttpWebRequest)System.Net.WebRequest.Create(_url);

            if (useSSL || _url.StartsWith("https://"))
            {
                // ServicePointManager.CertificatePolicy is static, so this policy applies to every
                // later request in the process, not only to this one.
                System.Net.ServicePointManager.CertificatePolicy =
                    new MyCertPolicy();
            }

            // Set Request Properties
            _webRequest.Method = method;
            // Timeout is in milliseconds, so GetRequestStream and GetResponse wait at most 60
            // seconds.
            _webRequest.Timeout = 60000;
            if (method == "GET")
            {
                _webRequest.ContentType = "application/text";
            }
            else if (method == "POST")
            {
                _webRequest.ContentType = "application/text";
                // The declared length must equal the number of UTF-8 bytes written below, or the
                // request fails when it is sent.
                _webRequest.ContentLength = System.Text.Encoding.UTF8.GetByteCount(request);
            }

            // An explicit proxy gets credentials only when authentication is on and both user and
            // password are non-empty; otherwise the system default proxy is used.
            if (descr.UseProxy)
            {
                _webRequest.Proxy = new WebProxy(descr.ProxyAddress, descr.ProxyPort);
                if (descr.UseProxyAuth && !string.IsNullOrEmpty(descr.ProxyUser) && !string.IsNullOrEmpty(descr.ProxyPassword))
                {
                    _webRequest.Proxy.Credentials = new NetworkCredential(descr.ProxyUser, descr.ProxyPassword);
                }
            }
            else
            {
                _webRequest.Proxy = WebProxy.GetDefaultProxy();
            }

            HttpWebResponse _webResponse = null;
            Stream outputStream = null;

            try
            {
                if (method == "POST")
                {
                    byte[] bytes = System.Text.Encoding.UTF8.GetBytes(request);
                    _webRequest.GetRequestStream().Write(bytes, 0, bytes.Length);
                }

                _webResponse = (HttpWebResponse)_webRequest.GetResponse();
                outputStream = _webResponse.GetResponseStream();
            }
            catch (Exception ex)
            {
                // Every send or response failure, including a timeout or an HTTP error status,
                // becomes "", which callers detect with String.IsNullOrEmpty.
                return "";
            }
            // read request answer
            string answerStr = "";
            try
            {
                // Reads until Read returns 0 and decodes each chunk as UTF-8 onto the answer; a
                // read error keeps whatever text was read so far.
                byte[] buffer = new byte[65536];
                int readedBytes = 0;
                do
                {
                    readedBytes = outputStream.Read(buffer, 0, buffer.Length);
                    if (readedBytes > 0)
                    {
                        answerStr += System.Text.Encoding.UTF8.GetString(buffer, 0, readedBytes);
                    }
                }
                while (readedBytes > 0);
            }
            catch (Exception ex)
            {
            }
            outputStream.Close();
            return answerStr;
        }

        /// <summary>
        /// Gives the raw text from just after the first tag whose name starts with nodeName up to
        /// the next '&lt;'. For "&lt;getXReturn
        /// a=\"b\"&gt;&amp;lt;list/&amp;gt;&lt;/getXReturn&gt;" and nodeName "getXReturn" the
        /// result is "&amp;lt;list/&amp;gt;", still XML-escaped, so callers unescape it. A missing
        /// tag or null input gives String.Empty. The match is a prefix match, so "&lt;getXReturnY"
        /// also counts.
        /// </summary>
        public static string GetSoapNodeValue(string soapString, string nodeName)
        {
            if (soapString == null || nodeName == null) return String.Empty;

            try
            {
                //find start tag
                int startPos = soapString.IndexOf("<" + nodeName);
                if (startPos >= 0)
                {
                    //find end start-tag char
                    startPos = soapString.IndexOf('>', startPos);
                    // If there is no '>', startPos becomes -1 and the method falls through to the
                    // empty result.
                    if (startPos != -1 && startPos < soapString.Length - 1)
                        startPos++;
                    if (startPos >= 0)
                    {
                        //find start end-tag char
                        int endPos = soapString.IndexOf('<', startPos);
                        //get value
                        string r = endPos >= 0 ?
                                soapString.Substring(startPos, endPos - startPos) :
                                    soapString.Substring(startPos);
                        return r;
                    }
                }
            }
            catch (ArgumentOutOfRangeException)
            {
            }
            return String.Empty;
        }

        /// <summary>
        /// Certificate policy installed by SendHTTPRequest: a server certificate passes only when
        /// the reported problem code is 0.
        /// </summary>
        public class MyCertPolicy : ICertificatePolicy
        {
            #region Constructors
            public MyCertPolicy()
            {
            }
            #endregion

            #region Public methods

            public bool CheckValidationResult(ServicePoint srvPoint,
                X509Certificate certificate, WebRequest request, int certificateProblem)
            {
                return certificateProblem == 0;
            }
            #endregion
        }

        #endregion
        
        #region Protected propeties
        /// <summary>
        /// Clearing the caption style leaves only the bordered panel on screen, with no title bar.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                createParams.Style &= ~0x00C00000; //turn off WS_CAPTION
                return createParams;
            }
        }
        #endregion

        #region Private methods
        private string ProcessURL(string url)
        {
            if (url.StartsWith("http://") || url.StartsWith("https://"))
                return url;
            else
                return "http://" + url;
        }

        /// <summary>
        /// Runs on the background thread started by Initialize, so it sets only fields and never
        /// touches controls. The update file is downloaded before the update list is read, and each
        /// branch ends by calling InitializeOtherThreadCallback.
        /// </summary>
        private void InitializeOtherThread()
        {
            updateManager.DownloadUpdateFile();
            xmlUpdateDoc = updateManager.GetUpdateList();
            // Appends the fixed segment once; a value that already ends with it, ignoring
            // surrounding spaces, is left unchanged.
            if (!brendingServer.Trim().EndsWith("/zendetro"))
                brendingServer += "/zendetro";
            // Proxy settings come from the update manager; UseSSL is false, so calls that pass
            // descr.UseSSL do not force https.
            ConnectionDescr descr = new ConnectionDescr(updateManager);
            // A brending.dll next to the executable takes priority; on that path no rules list is
            // fetched from the server.
            if (File.Exists(Application.StartupPath + "\\brending.dll"))
            {
                UpdateManager.Log("Brending.dll has found.");
                Assembly assembly = Assembly.LoadFile(Application.StartupPath + "\\brending.dll");
                Type MyResourceMan = null;
                try
                {
                    // Assembly.GetType returns null for a type that is not there. Each use below
                    // then throws inside its own try block, so a missing type or property leaves
                    // only that setting unchanged.
                    MyResourceMan = assembly.GetType("com.bravoro.zendetro.client.Resources");
                }
                catch (Exception e)
                { 
                    
                }
                Type constResourceMan = null;
                try
                {
                    constResourceMan = assembly.GetType("com.bravoro.zendetro.client.Const");
                }
                catch (Exception e)
                { 
                    
                }
                try
                {
                    PropertyInfo someprop = constResourceMan.GetProperty("appName");
                    // For a static property the target argument of GetValue is ignored, so passing
                    // the Type object works.
                    string appName = someprop.GetValue(constResourceMan, null).ToString();
                    rules.Add("BRANDING_NET_NAME", appName);
                }
                catch
                {
                }
                try
                {
                    PropertyInfo someprop = constResourceMan.GetProperty("defaultDirTrader");
                    // Replaces the app data folder with the user's roaming application data folder
                    // plus the dll's directory name; the icon cache path below is built from it.
                    updateManager.AppDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + someprop.GetValue(constResourceMan, null).ToString();
                }
                catch
                {
                }
                try
                {
                    PropertyInfo someprop = constResourceMan.GetProperty("company");
                    string appName = someprop.GetValue(constResourceMan, null).ToString();
                    rules.Add("BRANDING_COMPANY_URL", appName);
                }
                catch
                {
                }
                #region Demo registration settings
                // The constant is compared as text: "-1" means none, "0" means an explicit URL,
                // and any other value uses the branding service.
                try
                {
                    PropertyInfo someprop = constResourceMan.GetProperty("registrationType");
                    string registrationType = someprop.GetValue(constResourceMan, null).ToString();
                    if (registrationType == "-1")
                    {
                        needRegistration = false;
                        RegistrationServer = null;
                        registartionType = -1;
                        UpdateManager.Log("Registration type: None");
                    }
                    else if (registrationType == "0")
                    {
                        needRegistration = true;
                        registartionType = 0;
                        try
                        {
                            PropertyInfo serverProp = constResourceMan.GetProperty("registrationServer");
                            string registration = serverProp.GetValue(constResourceMan, null).ToString();
                            RegistrationServer = registration;
                        }
                        catch
                        { 
                        }
                        UpdateManager.Log("Registration type: URL");
                    }
                    else
                    {
                        // Here the service endpoint is appended either to the configured server,
                        // after trailing slashes are trimmed so no double slash appears, or to
                        // brendingServer when no server is configured.
                        needRegistration = true;
                        registartionType = 1;
                        string url = null;
                        try
                        {
                            PropertyInfo serverProp = constResourceMan.GetProperty("registrationServer");
                            url = serverProp.GetValue(constResourceMan, null).ToString();
                            RegistrationServer = url;
                        }
                        catch
                        {
                        }
                        UpdateManager.Log("Registration type: from BrendingServer");

                        if (String.IsNullOrEmpty(url))
                            RegistrationServer = brendingServer + "/ProTrader.jws";
                        else
                            RegistrationServer = RegistrationServer.TrimEnd('/')+ "/ProTrader.jws";

                        // On the dll path the extended fields are fetched only for this
                        // registration type.
                        try
                        {
                            // getting demo extended fields
                            string request = "?method=getDemoExtFields";
                            string connClass = RegistrationServer;
                            string responseGetFields = SendHTTPRequest(request, String.Empty, "GET", connClass, descr, descr.UseSSL);
                            if (!String.IsNullOrEmpty(responseGetFields))
                            {
                                // The fields document comes back XML-escaped inside the SOAP
                                // element, so only &lt;, &gt; and &quot; are turned back before
                                // parsing.
                                string resultFields = GetSoapNodeValue(responseGetFields, "getDemoExtFieldsReturn").Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"");
                                XmlDocument xmlUpdateFileDoc_ = new XmlDocument();
                                xmlUpdateFileDoc_.LoadXml(resultFields);
                                // A response with no fields-list element gives null here, and the
                                // loop then throws into the empty catch, leaving extFields as it
                                // was.
                                XmlNode fields_list = xmlUpdateFileDoc_.GetElementsByTagName("fields-list")[0];
                                for (int i = 0; i < fields_list.ChildNodes.Count; i++)
                                {
                                    XmlNode fieldNode = fields_list.ChildNodes[i];
                                    extFields.Add(new ExtFieldInfo(fieldNode));
                                }
                            }
                        }
                        catch (Exception e)
                        {
                        }
                    }
                }
                catch
                {
                }
                #endregion

                try
                {
                    // Calls the dll's static getBmp with a resource path and casts the result; any
                    // failure leaves logoImage null.
                    logoImage = (Image)(MyResourceMan.InvokeMember("getBmp",
                    BindingFlags.InvokeMethod,
                    null, MyResourceMan, new object[] { "resources.whitelabel.loginlogo.bmp" }));
                }
                catch
                { 
                }

                try
                {
                    // The icon is written under AppDataFolder, and pathToIcon is set only after
                    // the file has been saved, so it stays null when writing fails.
                    string pathToIcon_ = updateManager.AppDataFolder + "\\brandcache\\branding\\app.ico";
                    appIcon = (Icon)(MyResourceMan.InvokeMember("getIcon",
                    BindingFlags.InvokeMethod,
                    null, MyResourceMan, new object[] { "resources.Icon.ico" }));
                    if (!Directory.Exists(Path.GetDirectoryName(pathToIcon_)))
                    {
                        try
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(pathToIcon_));
                        }
                        catch
                        {
                        }
                    }
                    // The StreamWriter is used only for its BaseStream; it creates the file or
                    // overwrites an existing one.
                    StreamWriter st = new StreamWriter(pathToIcon_);
                    this.appIcon.Save(st.BaseStream);
                    st.Close();
                    this.pathToIcon = pathToIcon_;
                }
                catch
                { }

                UpdateManager.Log("Brending initialization finished succefully");
                // Set even when every reflective step above failed, because each failure is caught
                // separately.
                initBrandResult = true;
                InitializeOtherThreadCallback();
            }
            else if (string.IsNullOrEmpty(updateManager.AppDataFolder))
            {
                // Without the dll and without an app data folder there is nowhere to cache
                // branding files, so no network request is made.
                noAppData = true;
                InitializeOtherThreadCallback();
            }
            else
            {
                #region brending rules for request method getBrandingRules
                try
                {

                    UpdateManager.Log("Start loading brending rules from SOAP");
 
                    // brandId and brandUrl are sent empty; the key is the only value that selects
                    // the branding.
                    string getBrendingRulesRequest = "?method=getBrandingRules&brandId=&brandUrl=&key=" + brendingKey;
                    string brandingHostname = brendingServer + "/ProTrader.jws";
                    // This call takes its SSL flag from updateManager.useSSL, while the
                    // extended-field calls use descr.UseSSL.
                    string responce = SendHTTPRequest(getBrendingRulesRequest, String.Empty, "GET", brandingHostname, descr, updateManager.useSSL);

                    // SendHTTPRequest returns "" on failure, so this logs 0 for a failed request.
                    UpdateManager.Log("Responce from server (length): " + (responce != null ? responce.Length.ToString() : "0"));

                    if (!String.IsNullOrEmpty(responce))
                    {
                        string result = GetSoapNodeValue(responce, "getBrandingRulesReturn").Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"");

                        XmlDocument xmlUpdateFileDoc_ = new XmlDocument();
                        xmlUpdateFileDoc_.LoadXml(result);

                        XmlNode rules_list_ = xmlUpdateFileDoc_.GetElementsByTagName("rules-list")[0];
                        for (int i = 0; i < rules_list_.ChildNodes.Count; i++)
                        {

                            XmlNode node = rules_list_.ChildNodes[i];
                            string value = node.Attributes["value"].Value;
                            string name = node.Attributes["name"].Value;
                            // Each child of rules-list must carry both "name" and "value"; a
                            // missing one throws, and so does a duplicate name, which sends
                            // control to the catch with the earlier rules kept.
                            rules.Add(name, value);
                        }

                        // Reached only when the whole list has parsed; an empty response leaves
                        // the flag unchanged.
                        initBrandResult = true;
                    }
                }
                catch (Exception ex)
                {
                    initBrandResult = false;
                    UpdateManager.Log("Error occured during loading brending rules!");
                } 
                #endregion

                // With no rules there is nothing to download, so initialization ends here.
                if (rules.Count == 0)
                {
                    UpdateManager.Log("Empty list of rules received!");
                    InitializeOtherThreadCallback();
                    return;
                }

                // The brand ID picks a cache subfolder so that files from different brands do not
                // overwrite each other.
                brendingID = ParseBrendingID(rules);

                // Loading brendign data
                string brendingCachePath = null;
                // The path ends with a backslash because the download helpers append file names to
                // it directly.
                if (brendingID == null)
                    brendingCachePath = updateManager.AppDataFolder + "\\brandcache\\branding\\";
                else
                    brendingCachePath = updateManager.AppDataFolder + "\\brandcache\\branding\\" + brendingID + "\\";
                if (!Directory.Exists(brendingCachePath))
                    Directory.CreateDirectory(brendingCachePath);

                #region Loading images
                try
                {
                    if (rules.ContainsKey("BRANDING_NET_LOGO"))
                        logoImage = LoadImage(ProcessURL(brendingServer + "/" + rules["BRANDING_NET_LOGO"]), descr);
                    else
                        logoImage = null;

                    if (logoImage != null)
                        logoImage.Save(brendingCachePath + Path.GetFileName(rules["BRANDING_NET_LOGO"].ToString()));
                }
                catch (Exception ex)
                {
                    UpdateManager.Log("Error during saving logo image:" + ex.Message);
                }

                try
                {
                    // tempImage is reused for banner, background and broker image; each is only
                    // cached to disk, and the field ends up holding the last one that loaded.
                    if (rules.ContainsKey("BRANDING_NET_BANNER"))
                        tempImage = LoadImage(ProcessURL(brendingServer + "/" + rules["BRANDING_NET_BANNER"]), descr);
                    else
                        tempImage = null;

                    if (tempImage != null && updateManager != null)
                        tempImage.Save(brendingCachePath + Path.GetFileName(rules["BRANDING_NET_BANNER"].ToString()));
                }
                catch (Exception ex)
                {
                    UpdateManager.Log("Error during saving banner image:" + ex.Message);
                }

                try
                {
                    if (rules.ContainsKey("BRANDING_NET_BACKGROUND"))
                        tempImage = LoadImage(ProcessURL(brendingServer + "/" + rules["BRANDING_NET_BACKGROUND"]), descr);
                    else
                        tempImage = null;

                    if (tempImage != null && updateManager != null)
                        tempImage.Save(brendingCachePath + Path.GetFileName(rules["BRANDING_NET_BACKGROUND"].ToString()));
                }
                catch (Exception ex)
                {
                    UpdateManager.Log("Error during saving background image:" + ex.Message);
                }

                try
                {
                    if (rules.ContainsKey("BRANDING_NET_BROKERIMAGE"))
                        tempImage = LoadImage(ProcessURL(brendingServer + "/" + rules["BRANDING_NET_BROKERIMAGE"]), descr);
                    else
                        tempImage = null;

                    if (tempImage != null && updateManager != null)
                        tempImage.Save(brendingCachePath + Path.GetFileName(rules["BRANDING_NET_BROKERIMAGE"].ToString()));
                }
                catch (Exception ex)
                {
                    UpdateManager.Log("Error during saving brocker image:" + ex.Message);
                }

                #endregion

                #region Loading icon. For correct working of Installer.
                string file = null;
                try
                {
                    // The icon goes to disk first because an Icon can be built from a file and
                    // pathToIcon must point to a real file.
                    if (rules.ContainsKey("BRANDING_NET_ICON"))
                        file = LoadObject(ProcessURL(brendingServer + "/" + rules["BRANDING_NET_ICON"]), brendingCachePath, descr);
                    else
                        file = null;

                    if (file != null)
                    {
                        appIcon = new Icon(file);
                        pathToIcon = file;
                    }
                }
                catch (Exception ex)
                {
                    UpdateManager.Log("Error during loading icon:" + ex.Message);
                }
                #endregion
                #region Loading workspace. For correcting working of AutomaticUpdateAgent
                // Cleared before loading so that paths from an earlier run do not stay alongside
                // the new ones.
                updateManager.DefWorcspacesPath.Clear();
                try
                {
                    if (rules.ContainsKey("BRANDING_NET_DEFWORKSPACE"))
                    {
                        string workspace = rules["BRANDING_NET_DEFWORKSPACE"];
                        // The rule is a comma-separated list with empty entries dropped. Each
                        // entry is downloaded, and one that fails gives null and is skipped
                        // without stopping the rest.
                        string[] pathesToWorkspaces = workspace.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        for (int i = 0; i < pathesToWorkspaces.Length; i++)
                        {
                            file = LoadObject(ProcessURL(brendingServer + "/" + pathesToWorkspaces[i]), brendingCachePath, descr);
                            if (file != null)
                                updateManager.DefWorcspacesPath.Add(file);
                        }
                    }
                    else
                        file = null;
                }
                catch (Exception ex)
                {
                    UpdateManager.Log("Error during loading worcspace:" + ex.Message);
                } 
                #endregion
                #region Loading Configuration file with data of Risk Management Color Scheme
                try
                {
                    if (rules.ContainsKey("BRANDING_NET_CONFIGURAION"))
                        file = LoadObject(ProcessURL(brendingServer + "/" + rules["BRANDING_NET_CONFIGURAION"]), brendingCachePath, descr);
                    else
                        file = null;
                }
                catch (Exception ex)
                {
                    UpdateManager.Log("Error during loading configuration:" + ex.Message);
                }
                // Assigned outside the try, so ProgramIniPath becomes null when the rule is
                // missing or the download fails.
                updateManager.ProgramIniPath = file;
                #endregion
                #region Loading resources
                try
                { 
                    if (rules.ContainsKey("BRANDING_LANG_FILE"))
                    {
                        string propStr = rules["BRANDING_LANG_FILE"].ToString();
                        // Unlike the workspace list, empty entries are kept here; they are then
                        // skipped because their names have no underscore.
                        string[] propFiles = propStr.Split(',');
                        for (int i = 0; i < propFiles.Length; i++)
                        {
                            string fileName = Path.GetFileNameWithoutExtension(propFiles[i]);
                            string fullFileName = LoadObject(ProcessURL(brendingServer + "/" + propFiles[i]), brendingCachePath, descr);
                            // A file name must be exactly two parts around one underscore.
                            // "lang/English_en.properties" gives "English_en", then ["English",
                            // "en"], so the entry is stored under key "en" with name "English" and
                            // the cached path. A later file with the same key replaces the earlier
                            // one.
                            string[] info = fileName.Split('_');
                            if (info.Length == 2 && fullFileName != null)
                                Resources.BrandingLanguages[info[1]] = new LanguageInfo(info[1], info[0], fullFileName);
                        }
                    } 
                }
                catch (Exception ex)
                {
                    UpdateManager.Log("Error during loading locale resources:" + ex.Message);
                }
                
                #endregion
                #region Loading Ext fields
                // On this path the extended fields are always requested from the branding service,
                // whatever the registration rule below says.
                try
                {
                    // getting demo extended fields
                    string request = "?method=getDemoExtFields";
                    string connClass = brendingServer+"/ProTrader.jws";
                    string responseGetFields = SendHTTPRequest(request, String.Empty, "GET", connClass, descr, descr.UseSSL);
                    if (!String.IsNullOrEmpty(responseGetFields))
                    {
                        string resultFields = GetSoapNodeValue(responseGetFields, "getDemoExtFieldsReturn").Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"");
                        XmlDocument xmlUpdateFileDoc_ = new XmlDocument();
                        xmlUpdateFileDoc_.LoadXml(resultFields);
                        XmlNode fields_list = xmlUpdateFileDoc_.GetElementsByTagName("fields-list")[0];
                        for (int i = 0; i < fields_list.ChildNodes.Count; i++)
                        {
                            XmlNode fieldNode = fields_list.ChildNodes[i];
                            extFields.Add(new ExtFieldInfo(fieldNode));
                        }
                    }
                }
                catch (Exception e)
                {
                } 
                #endregion
                #region Demo registration settings
                // A value that parses as an integer turns registration off. An empty value uses
                // the branding service. Any other text is used as the registration URL exactly as
                // given. With no rule at all, the branding service is used.
                if (rules.ContainsKey("BRANDING_DEMOREGISTRATION_URL"))
                {
                    int regInt = 0;
                    if (int.TryParse(rules["BRANDING_DEMOREGISTRATION_URL"],out regInt))
                    {
                        needRegistration = false;
                        RegistrationServer = null;
                        registartionType = -1;
                        UpdateManager.Log("Registration type: None");
                    }
                    else
                    {
                        if (String.IsNullOrEmpty(rules["BRANDING_DEMOREGISTRATION_URL"]))
                        {
                            needRegistration = true;
                            RegistrationServer = brendingServer+"/ProTrader.jws";
                            registartionType = 1;
                            UpdateManager.Log("Registration type: from Brending server");
                        }
                        else
                        {
                            needRegistration = true;
                            RegistrationServer = rules["BRANDING_DEMOREGISTRATION_URL"];
                            registartionType = 0;
                            UpdateManager.Log("Registration type: URL");
                        }
                    }
                }
                else
                {
                    needRegistration = true;
                    RegistrationServer = brendingServer+"/ProTrader.jws";
                    registartionType = 1;
                    UpdateManager.Log("Registration type: from Brending server");
                }
                #endregion
                InitializeOtherThreadCallback();
            }
        }
        #endregion
        
        #region Event handlers
        /// <summary>
        /// Closing the form is the signal that initialization has finished, so every worker path
        /// ends by calling this method.
        /// </summary>
        private void InitializeOtherThreadCallback()
        {
            // Make sure that we're not calling from a different thread
            if (this.InvokeRequired)
            {
                // If InvokeRequired is true, that means we're being
                // called from a different thread, so we need to use
                // Invoke to marshal to the main thread. If we don't,
                // we'll get a cross-thread exception.
                this.BeginInvoke(new InstallatorForm.EmptyHandler(InitializeOtherThreadCallback));
            }
            else
            {
                // We are on the main thread, so we can actually update
                // the controls now.
                this.Icon = appIcon;
                // Applies whatever icon the worker produced before closing.
                Close();
            }
        }
        #endregion
        
        #region Public methods

        /// <summary>
        /// Both values are stored before the thread starts, so InitializeOtherThread sees them. The
        /// thread is a background thread, so it does not keep the process alive.
        /// </summary>
        public void Initialize(string brendingServer, string brendingKey)
        {
            this.brendingServer = brendingServer;
            this.brendingKey = brendingKey;
            Thread thread = new Thread(new ThreadStart( InitializeOtherThread ) );
            thread.IsBackground = true;
            thread.Start();
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Downloads an image with an empty POST request, using the same proxy rules as
        /// SendHTTPRequest. Any failure, including data that is not an image, returns null.
        /// </summary>
        private Image LoadImage(string url, ConnectionDescr descr)
        {
            try
            {
                Uri u = new Uri(url);
                HttpWebRequest req = (HttpWebRequest)WebRequest.CreateDefault(u);
                req.Method = "POST";
                if (descr.UseProxy)
                {
                    req.Proxy = new WebProxy(descr.ProxyAddress, descr.ProxyPort);
                    if (descr.UseProxyAuth && !string.IsNullOrEmpty(descr.ProxyUser) && !string.IsNullOrEmpty(descr.ProxyPassword))
                    {
                        req.Proxy.Credentials = new NetworkCredential(descr.ProxyUser, descr.ProxyPassword);
                    }
                }
                else
                {
                    req.Proxy = WebProxy.GetDefaultProxy();
                }

                Stream stream = req.GetResponse().GetResponseStream();
                Image image = Bitmap.FromStream(stream);
                stream.Close();
                return image;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Downloads the whole response into memory with an empty POST request. It then writes the
        /// data to the cache folder under the last path segment of the URL, overwriting any file
        /// already there, and returns that path. Any failure returns null.
        /// </summary>
        private string LoadObject(string url, string brendingCachePath, ConnectionDescr descr)
        {
            try
            {
                Uri u = new Uri(url);
                HttpWebRequest req = (HttpWebRequest)WebRequest.CreateDefault(u);
                req.Method = "POST";

                if (descr.UseProxy)
                {
                    req.Proxy = new WebProxy(descr.ProxyAddress, descr.ProxyPort);
                    if (descr.UseProxyAuth && !string.IsNullOrEmpty(descr.ProxyUser) && !string.IsNullOrEmpty(descr.ProxyPassword))
                    {
                        req.Proxy.Credentials = new NetworkCredential(descr.ProxyUser, descr.ProxyPassword);
                    }
                }
                else
                {
                    req.Proxy = WebProxy.GetDefaultProxy();
                }

                MemoryStream ms = new MemoryStream();
                using (HttpWebResponse res = (HttpWebResponse)req.GetResponse())
                using (Stream stream = res.GetResponseStream())
                {

                byte[] buffer = new byte[40960];
                int bytesRead = 0;
                do
                {
                    bytesRead = stream.Read(buffer, 0, 40960);
                    // The final Read returns 0, so that last Write adds nothing.
                    ms.Write(buffer, 0, bytesRead);
                } while (bytesRead > 0);
                }
                string path = brendingCachePath + Path.GetFileName(url);
                using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                {
                // GetBuffer can return an array longer than the data, so only ms.Length bytes are
                // written.
                byte[] buff = ms.GetBuffer();
                fs.Write(buff, 0, (int)ms.Length);
                fs.Flush();
                fs.Close();
                }
                return path;
            }
            catch
            {
                return null;
            }
        }

       /// <summary>
       /// Takes the value of the first rule present, in the fixed order below, and returns its
       /// second '/' segment when that segment starts with a digit. "images/123/logo.png" splits
       /// into ["images", "123", "logo.png"] and gives "123". "logo.png" and "images/logo.png" have
       /// too few parts and give null.
       /// </summary>
       private string ParseBrendingID(Dictionary<string, string> rules)
        {
            string url = null;
            foreach (string item in new string[] { "BRANDING_NET_LOGO", "BRANDING_NET_ICON", "BRANDING_NET_DEFWORKSPACE", "BRANDING_NET_BANNER", "BRANDING_NET_BACKGROUND", "BRANDING_NET_BROKERIMAGE", "BRANDING_NET_CONFIGURAION" })
            {
                if (rules.ContainsKey(item))
                {
                    url = rules[item];
                    break;
                }
            }
            if (url == null) return null;
            string[] pathParts = url.Split('/');

            if (pathParts.Length > 2 && Char.IsNumber(pathParts[1][0]))
                return pathParts[1];
            else
                return null;
        }        
        #endregion
        
        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion
        
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardInitialization));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.text = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(-1, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(65, 56);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // text
            // 
            this.text.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.text.ForeColor = System.Drawing.Color.Black;
            this.text.Location = new System.Drawing.Point(74, 21);
            this.text.Name = "text";
            this.text.Size = new System.Drawing.Size(231, 13);
            this.text.TabIndex = 1;
            this.text.Text = "Setup wizard Initialization...";
            this.text.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.text);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(335, 57);
            this.panel1.TabIndex = 2;
            // 
            // WizardInitialization
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(329, 35);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "WizardInitialization";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "WizardInitialization";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

    }
}
