/*
 * Logs in to a remote server over HTTP or HTTPS and keeps the resulting session so later requests
 * can be built against the same host. Create posts a start-session request to the control endpoint
 * and reads the whole reply. It then either passes back the server's error text through
 * failReason, or builds an instance from attributes of the first session-started element.
 * GetDialogHolder reads settings out of a Hashtable, calls Create, and writes the fail reason back
 * into that table. The instance keeps the login, proxy and SSL settings for PrepareRequest and
 * Remake, and a server-time offset that CorrectTime applies to timestamps.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using com.bravoro.zendetro.util;

namespace VeldeVo
{
    /// <summary>
    /// Instances come only from Create, through the private constructor. Every field is assigned
    /// there, so the field initialisers below are overwritten on each successful login.
    /// </summary>
    public class DialogHolder
    {
        private string m_SessionId = "";
        private string m_FirstName = "";
        private string m_LastName = "";
        private string m_Middlename = "";
        private string m_Address = "";
        private string m_City = "";
        private string m_Zip = "";
        private string m_State = "";
        private string m_Country = "";

        /// <summary>
        /// Pin and role come from int.Parse on the login reply. A reply without them, or with
        /// non-numeric values, makes Create fail rather than default to zero.
        /// </summary>
        private int m_Pin;
        private int m_Role;
        
        private IPEndPoint m_IPEndPoint;
        private string m_ConnectedTo = "";
        private string m_Login = "";
        private string m_Password = "";
        private int m_TimeOut = 3000;
        private string m_ProxyAddress = "";
        private string m_ProxyUser = "";
        private string m_ProxyPassword = "";
        
        private int m_Mode = 0;
        private bool m_UseSSL;
        /// <summary>
        /// Raw text of the accounts attribute of the session-started element, stored without
        /// parsing.
        /// </summary>
        private String m_Accounts = "";
        /// <summary>
        /// Ticks to add to a local time to get the server's time. It stays zero when the login
        /// reply carries no serverTime.
        /// </summary>
        private long m_TimeCorrection;

        /// <summary>
        /// Whole hours between server time and UTC. It is overwritten by the serverTimeZone
        /// attribute when the reply has a numeric one.
        /// </summary>
        private int m_TimeZone;

        /// <summary>
        /// Expects the format yyyy.MM.dd HH:mm:ss. A FormatException here escapes to the outer
        /// catch in Create, so a malformed serverTime turns into a login failure.
        /// </summary>
        private void SetTimeCorrection(String dt)
        {
            DateTime date = DateTime.ParseExact(dt.Trim(), "yyyy.MM.dd HH:mm:ss", null);
            // correct time to local time
            DateTime now = System.DateTime.Now;
            DateTime utcNow = System.DateTime.UtcNow;

            // Example: server says 12:00:30 and the local clock reads 12:00:00, giving +30 s,
            // which is 300,000,000 ticks.
            m_TimeCorrection = date.Ticks - now.Ticks;

            TimeSpan diff = date - utcNow;

            // Hours keeps only the whole-hour component, truncated toward zero. A gap of 2 h 59
            // min gives 2, and -5 h 30 min gives -5.
            m_TimeZone = diff.Hours;
        }

        public String CorrectTime(String time)
        {
            // Uses a different layout (dd.MM.yyyy) from the server-time format above. Input in any
            // other layout throws FormatException to the caller.
            return CorrectTime(DateTime.ParseExact(time.Trim(), "dd.MM.yyyy HH:mm:ss", null)).ToString("dd.MM.yyyy HH:mm:ss");
        }

        public DateTime CorrectTime(DateTime dt)
        {
            // AddTicks throws ArgumentOutOfRangeException if the shifted value falls outside the
            // DateTime range.
            return dt.AddTicks(m_TimeCorrection);
        }

        public string SessionId
        {
            get { return m_SessionId; }
        }

        public int Pin
        {
            get { return m_Pin; }
        }

        public string FirstName
        {
            get { return m_FirstName; }
        }

        public string LastName
        {
            get { return m_LastName; }
        }

        public string Middlename
        {
            get { return m_Middlename; }
        }

        public string Address
        {
            get { return m_Address; }
        }

        public string City
        {
            get { return m_City; }
        }

        public string Zip
        {
            get { return m_Zip; }
        }

        public string State
        {
            get { return m_State; }
        }

        public string Country
        {
            get { return m_Country; }
        }

        public int Role
        {
            get { return m_Role; }
        }

        public IPEndPoint IPEndPoint
        {
            get { return m_IPEndPoint; }
        }

        public String ConnectedTo
        {
            get { return m_ConnectedTo; }
        }

        public string Login
        {
            get { return m_Login; }
        }
        
        /// <summary>
        /// Writable because Remake logs in again with the current value. Setting it before Remake
        /// changes the credentials used.
        /// </summary>
        public string Password
        {
            get { return m_Password; }
            set { m_Password = value; }
        }

        /// <summary>
        /// Mode is sent as the timezone argument of the start-session request, and Remake reuses
        /// whatever value is set here.
        /// </summary>
        public int Mode
        {
            get { return m_Mode; }
            set { m_Mode = value; }
        }

        public int TimeOut
        {
            get { return m_TimeOut; }
            set { m_TimeOut = value; }
        }

        /// <summary>
        /// Read-only, unlike the proxy user and password. Remake therefore always reuses the proxy
        /// address given at login.
        /// </summary>
        public String ProxyAddress
        {
            get { return m_ProxyAddress; }
        }

        public String ProxyUser
        {
            get { return m_ProxyUser; }
            set { m_ProxyUser = value; }
        }

        public String ProxyPassword
        {
            get { return m_ProxyPassword; }
            set { m_ProxyPassword = value; }
        }

        public String Accounts
        {
            get { return m_Accounts; }
            set { m_Accounts = value; }
        }

        public bool UseSSL
        {
            get { return m_UseSSL; }
            set { m_UseSSL = value; }
        }

        public long TimeCorrection
        {
            get { return m_TimeCorrection; }
        }

        public int TimeZone
        {
            get { return m_TimeZone; }
        }


        /// <summary>
        /// Missing address, user or password keys arrive as null. A timeOut or boolean value that
        /// int.Parse or bool.Parse rejects throws straight out of this method, since nothing here
        /// catches it.
        /// </summary>
        public static DialogHolder GetDialogHolder(Hashtable parameters, int mode)
        {
            DialogHolder dh = null;
            String failReason = null;
            String address = (string)parameters["address"];
            String user = (string)parameters["user"];
            String password = (string)parameters["password"];
            int timeOut = parameters.ContainsKey("timeOut") ? int.Parse(parameters["timeOut"].ToString()) : 10000;
            String proxyUser = (string)parameters["proxyUser"];
            if (proxyUser == null)
                proxyUser = "";
            String proxyPassword = (string)parameters["proxyPassword"];
            if (proxyPassword == null)
                proxyPassword = "";
            bool auMode = false;
            // Proxy credentials are kept only when auMode parses as true. Otherwise they are
            // blanked, so no proxy authentication is sent even if they were supplied.
            auMode = parameters.ContainsKey("auMode")? bool.Parse(parameters["auMode"].ToString()):false;
            if (!auMode)
            {
                proxyUser = "";
                proxyPassword = "";
            }
            String proxyAddress = (string)parameters["proxyAddress"];
            bool useSSL = parameters.ContainsKey("useSSL") ? bool.Parse(parameters["useSSL"].ToString()) : false;
            dh = Create(address, user, password, timeOut, proxyAddress, proxyUser, proxyPassword, useSSL, mode, ref failReason);

            // failReason stays null on success, with one exception: an expired password sets
            // "password.expired" while an instance is still returned. Callers must check both
            // values.
            parameters["failReason"] = failReason;

            return dh;
        }

        /// <summary>
        /// The only constructor. Create always passes null for ipEndPoint.
        /// </summary>
        private DialogHolder(IPEndPoint ipEndPoint, 
            String sessionId, String connectedTo, String login, String password,
            int timeOut, String proxyAddress, String proxyUser, String proxyPassword, bool useSSL,
            int pin, int role, int mode, String firstName, String lastName, String middlename, 
            String address, String city, String country, String zip, String state,
            String accounts)
        {
            m_IPEndPoint = ipEndPoint;
            m_SessionId = sessionId;
            m_ConnectedTo = connectedTo;
            m_Login = login;
            m_Password = password;
            m_TimeOut = timeOut;
            m_ProxyAddress = proxyAddress;
            m_ProxyUser = proxyUser;
            m_ProxyPassword = proxyPassword;
            m_UseSSL = useSSL;
                        
            m_Pin = pin;
            m_Role = role;
            m_Mode = mode;

            m_FirstName = firstName;
            m_LastName = lastName;
            m_Middlename = middlename;
            m_Address = address;
            m_City = city;
            m_Country = country;
            m_Zip = zip;
            m_State = state;
            m_Accounts = accounts;
        }

        /// <summary>
        /// Builds, but does not send, a request to the logged-in host. The scheme follows UseSSL,
        /// and the path depends on requestType.
        /// </summary>
        public WebRequest PrepareRequest(String request, RequestType requestType)
        {
            WebRequest webReq = null;
            String addressURL = "";
            switch (requestType)
            {
                case RequestType.Control:
                    if (!UseSSL)
                        addressURL = "http://" + ConnectedTo + "/zendetro/control";
                    else
                        addressURL = "https://" + ConnectedTo + "/zendetro/control";
                    webReq = (HttpWebRequest)WebRequest.Create(addressURL);
                    webReq.Method = "POST";
                    webReq.ContentType = "application/text";
                    // ContentLength is fixed to the UTF-8 byte count of request. The caller must
                    // write exactly that body, encoded as UTF-8, to the request stream.
                    webReq.ContentLength = System.Text.Encoding.UTF8.GetByteCount(request);
                    break;
                case RequestType.Data:
                    if (!UseSSL)
                        addressURL = "http://" + ConnectedTo + "/zendetro/data?sid=" + request;
                    else
                        addressURL = "https://" + ConnectedTo + "/zendetro/data?sid=" + request;
                    webReq = (HttpWebRequest)WebRequest.Create(addressURL);
                    webReq.Method = "GET";
                    break;
                case RequestType.History:
                    if (!UseSSL)
                        webReq = (HttpWebRequest)WebRequest.Create(request);
                    else
                        webReq = (HttpWebRequest)WebRequest.Create(request.Replace("http://", "https://"));
                    webReq.Method = "GET";
                    break;
                case RequestType.Resource:
                    if (!UseSSL)
                        addressURL = "http://" + ConnectedTo + "/zendetro/" + request;
                    else
                        addressURL = "https://" + ConnectedTo + "/zendetro/" + request;
                    webReq = (HttpWebRequest)WebRequest.Create(addressURL);
                    break;
                case RequestType.SOAP:
                    if (!UseSSL)
                        addressURL = "http://" + ConnectedTo + "/zendetro/ProTrader.jws?" + request;
                    else
                        addressURL = "https://" + ConnectedTo + "/zendetro/ProTrader.jws?" + request;
                    webReq = (HttpWebRequest)WebRequest.Create(addressURL);
                    webReq.Method = "GET";
                    webReq.ContentType = "application/text";
                    break;
            }

            // A requestType outside these five cases leaves webReq null, and the Proxy assignment
            // below then throws NullReferenceException.
            if (ProxyAddress != null && ProxyAddress != "")
            {
                webReq.Proxy = new WebProxy(ProxyAddress);
                // Credentials are attached only when both user and password are non-empty. A user
                // without a password sends no proxy authentication.
                if (ProxyUser != null && ProxyPassword != null && ProxyUser != "" && ProxyPassword != "")
                {
                    ICredentials credentials = new NetworkCredential(ProxyUser, ProxyPassword);
                    webReq.Proxy.Credentials = credentials;
                }
            }
            else
            {
                // A null Proxy makes the request connect directly, bypassing the system default
                // proxy.
                webReq.Proxy = null;
            }

            return webReq;
        }

        /// <summary>
        /// Builds the start-session body. Both the plain password and its MD5 digest are handed to
        /// the request factory, together with Utils.curVersion and the timezone argument.
        /// </summary>
        private static string PrepareStartSessionRequest(String login, String password, String timezone, IRequestFactory requestFactory)
        {
            MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();
            // The raw 16-byte digest is decoded as UTF-8 text rather than hex, and the same value
            // is computed again on the next line.
            String hashword = Encoding.UTF8.GetString(md5Hasher.ComputeHash(Encoding.UTF8.GetBytes(password)));
            hashword = Encoding.UTF8.GetString(md5Hasher.ComputeHash(Encoding.UTF8.GetBytes(password)));
            return requestFactory.GetRequest(requestFactory.START_SESSION_REQUEST, login, password, hashword,
                                             Utils.curVersion, timezone);
        }

        /// <summary>
        /// Returns the named attribute of the first session-started element, or null. Null covers
        /// unparsable XML, a missing element and a missing attribute; the last throws
        /// NullReferenceException, which the catch swallows. The whole reply is re-parsed on every
        /// call.
        /// </summary>
        private static String GetSessionId(String startSessionResponse, String sessionAttrName)
        {
            int xmlStartPos = startSessionResponse.IndexOf("<?xml");
            if (xmlStartPos != -1)
            {
                // Drops anything before the XML declaration, such as stray bytes or headers, so
                // LoadXml sees a document that starts cleanly.
                startSessionResponse = startSessionResponse.Remove(0, xmlStartPos);
            }
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(startSessionResponse);
                XmlNodeList list = doc.GetElementsByTagName("session-started");
                if (list != null && list.Count > 0)
                {
                    return list[0].Attributes[sessionAttrName].Value;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Logs in again with the current property values and returns a new instance, or null. The
        /// fail reason is discarded, and this instance is left unchanged.
        /// </summary>
        public DialogHolder Remake()
        {
            String failReason = null;
            return Create(ConnectedTo, Login, Password, TimeOut, ProxyAddress, ProxyUser, ProxyPassword, UseSSL, Mode, ref failReason);
        }
        
        private static bool ValidateServerCertificate(
              object sender,
              X509Certificate certificate,
              X509Chain chain,
              SslPolicyErrors sslPolicyErrors)
        {
            // Accepts a server certificate only when the platform reports no chain, name or
            // availability errors.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        static DialogHolder()
        {
            // Sets the process-wide callback the first time the class is used. This replaces any
            // callback set elsewhere and applies to every HTTPS request in the process.
            ServicePointManager.ServerCertificateValidationCallback =
                new RemoteCertificateValidationCallback(ValidateServerCertificate);

        }

        public static DialogHolder Create(string connectTo, string login, string password, int timeOut, string proxyAddress, string proxyUser, string proxyPassword, bool useSSL, int mode, ref String failReason)
        {
            // The mode value is what travels in the timezone slot of the start-session request.
            String xfr = PrepareStartSessionRequest(login, password, mode.ToString(), new RequestFactory());
            HttpWebRequest startRequest = null;
            if (!useSSL)
                startRequest = (HttpWebRequest)WebRequest.Create("http://" + connectTo + "/zendetro/control");
            else
                startRequest = (HttpWebRequest)WebRequest.Create("https://" + connectTo + "/zendetro/control");
            startRequest.Method = "POST";
            startRequest.ContentType = "application/text";
            startRequest.ContentLength = System.Text.Encoding.UTF8.GetByteCount(xfr);

            if (proxyAddress != null && proxyAddress != "")
            {
                startRequest.Proxy = new WebProxy(proxyAddress);
                if (proxyUser != null && proxyPassword != null && proxyUser != "" && proxyPassword != "")
                {
                    ICredentials credentials = new NetworkCredential(proxyUser, proxyPassword);
                    startRequest.Proxy.Credentials = credentials;
                }
            }
            else
            {
                startRequest.Proxy = null;
            }

            // ConnectionLimit belongs to the shared service point for this host. It therefore also
            // caps concurrent requests later built by PrepareRequest to the same host.
            startRequest.ServicePoint.ConnectionLimit = 20;

            HttpWebResponse res = null;
            Stream resultStream = null;
            try
            {
                byte[] xfrData = Encoding.UTF8.GetBytes(xfr);
                Stream reqStream = startRequest.GetRequestStream();
                reqStream.Write(xfrData, 0, xfrData.Length);
                reqStream.Flush();
                reqStream.Close();

                // GetResponse throws WebException for non-success HTTP statuses as well as network
                // errors. Both land in the catch below as a connection error.
                res = (HttpWebResponse)startRequest.GetResponse();
                resultStream = res.GetResponseStream();
            }
            catch (Exception)
            {
                failReason = "connect.connection.connect.error";
                return null;
            }

            if (resultStream != null)
            {
                String respString = "";
                try
                {
                    byte[] buf = new byte[4096];
                    int resBytes = 0;
                    // Reads until Read returns 0 and appends each chunk as UTF-8 text.
                    do
                    {
                        resBytes = resultStream.Read(buf, 0, buf.Length);

                        if (resBytes > 0)
                        {
                            respString += Encoding.UTF8.GetString(buf, 0, resBytes);
                        }
                    } while (resBytes > 0);
                }
                catch (Exception exp)
                {
                    // A read error is only logged. The text gathered so far is still examined for
                    // an error element or session attributes.
                    System.Console.WriteLine("GARRIVIK Dialog Holder Response reader {0} ", exp.Message);
                }
                finally
                {
                    resultStream.Close();
                    res.Close();
                }

                if (respString != null)
                {
                    int errorStartPos = respString.IndexOf("<error");
                    int errorEndPos = respString.IndexOf("</error");

                    // Example: given <error code="7">bad.login</error>, the substring up to
                    // "</error" is <error code="7">bad.login. Cutting after the first ">" leaves
                    // bad.login as failReason.
                    if (errorStartPos >= 0 && errorEndPos >= 0 && errorEndPos > errorStartPos)
                    {
                        failReason = respString.Substring(errorStartPos, errorEndPos - errorStartPos);
                        errorStartPos = failReason.IndexOf(">");
                        if (errorStartPos >= 0)
                            failReason = failReason.Substring(errorStartPos + 1);
                        return null;
                    }

                    String sessionid = GetSessionId(respString, "sessionid");
                    String pin = GetSessionId(respString,"pin");
                    String role = GetSessionId(respString,"role");

                    String serverTime = GetSessionId(respString, "serverTime");
                    
                    String firstName = GetSessionId(respString, "firstName");
                    String lastName = GetSessionId(respString, "lastName");
                    String middleName = GetSessionId(respString, "middlename");
                    String address = GetSessionId(respString, "streetaddress");
                    String city = GetSessionId(respString, "city");
                    String country = GetSessionId(respString, "country");
                    String zip = GetSessionId(respString, "zip");
                    String state = GetSessionId(respString, "state");
                    String accounts = GetSessionId(respString, "accounts");
                    String pwdExpired = GetSessionId(respString,"pwdExpired");
                    
                    // A missing attribute counts as "false". Otherwise the comparison is
                    // case-insensitive and ignores surrounding whitespace.
                    if (pwdExpired != null)
                        pwdExpired = pwdExpired.ToLower().Trim();
                    else
                        pwdExpired = "false";
                    
                    if (pwdExpired == "true")
                    {
                        // The login continues after this, so an instance is still built and
                        // returned alongside this reason.
                        failReason = "password.expired";
                    }

                    try
                    {
                        // int.Parse throws on a null or non-numeric pin or role. The outer catch
                        // then drops the instance, and Create falls through to the login error.
                        DialogHolder dh = new DialogHolder(null, sessionid, connectTo, login, password,  
                            timeOut, proxyAddress, proxyUser, proxyPassword, useSSL, 
                            int.Parse(pin), int.Parse(role), mode, 
                            firstName, lastName, middleName, 
                            address, city, country, zip, state,
                            accounts);
                        // An absent or empty serverTime leaves TimeCorrection at zero, and
                        // TimeZone at zero unless serverTimeZone is given.
                        if (serverTime != null && serverTime != "")
                            dh.SetTimeCorrection(serverTime);

                        try
                        {
                            // This has its own catch, so a non-numeric serverTimeZone is ignored
                            // and the hour value computed by SetTimeCorrection is kept.
                            String serverTimeZone = GetSessionId(respString, "serverTimeZone");
                            if (serverTimeZone != null)
                            {
                                serverTimeZone = serverTimeZone.Trim();
                                if (serverTimeZone != "")
                                {
                                    int sServerTimeZone = int.Parse(serverTimeZone);
                                    dh.m_TimeZone = sServerTimeZone;
                                }
                            }
                        }
                        catch (Exception) { }

                        return dh;
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // Reached when no response stream came back or building the instance failed. This
            // overwrites any "password.expired" set above.
            failReason = "connect.connection.login.error";

            return null;
        }
    }
}
