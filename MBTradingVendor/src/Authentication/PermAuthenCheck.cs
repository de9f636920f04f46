using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Net;
using System.Net.Sockets;

namespace DalriRia.Authentication
{
    /// <summary>
    /// Performs authentication during user login. The connection parameters can be
    /// changed either during construction or after creation through the properties.
    /// 
    /// The authenticated parameters should be provided as comma separated with no space
    /// for easy string buffer split. Stay with this convention, for we do not want to
    /// introduce data structure members for the class gets sophisticated.
    /// 
    /// Most importantly, the parameter list will involve any compromises between client
    /// applications and the authentication server, and will ensure back compatibility
    /// of the client applications.
    /// </summary>
    public class PermAuthenCheck:IAuthenticate
    {
        /// <summary>
        /// The address of the server to connect for authentication service.
        /// </summary>
        private string mAddress = "203.0.113.10";

        /// <summary>
        /// The port
        /// </summary>
        private int mPort = 5030;

        /// <summary>
        /// Any response from the server should return in this time.
        /// </summary>
        private long mTimeOut = (int)10000*10;

        /// <summary>
        /// Buffer size retrieve each time while reading in response
        /// </summary>
        private int mBufferSize = 4096;

        /// <summary>
        /// Holds the last resolved endpoint so that Authenticate does not resolve the host on every
        /// call. Setting Address or Port re-resolves it at once, while the XmlSettings setter
        /// clears it so that the next Authenticate resolves it again.
        /// </summary>
        private IPEndPoint mCachedEndPoint = null;

        /// <summary>
        /// Returns the endpoind given the server host name and port number. If an exception occurs
        /// the method returns null.
        /// </summary>
        private IPEndPoint ResolveHost(string host, int port)
        {
            // Any resolution failure, including an empty address list, becomes a null return,
            // which Authenticate turns into a null result without connecting.
            try
            {
                // The host and port arguments are not used here; the address comes from mAddress
                // and the port from the Port property. Address and Port assign their fields before
                // calling this, so the values passed and the values used agree.
                IPAddress serverAddr = System.Net.Dns.Resolve(mAddress).AddressList[0];
                return new IPEndPoint(serverAddr, Port);
            }
            catch (Exception)
            {
                return null;
            }
        }

        #region public properties

        public string Address
        {
            get{return mAddress;}
            set
            {
                // The field and the cached endpoint change together under one lock, so
                // Authenticate never pairs a new address with an old endpoint.
                lock(this)
                {
                    mAddress = value;
                    mCachedEndPoint = ResolveHost(value, mPort);
                }
            }
        }

        public int Port
        {
            get { return mPort; }
            set 
            { 
                lock (this) 
                {
                    mPort = value;
                    mCachedEndPoint = ResolveHost(mAddress, value);
                }
            }
        }

        public long TimeOut
        {
            get { return mTimeOut; }
            set { mTimeOut = value; }
        }

        public int BufferSize
        {
            get { return mBufferSize; }
            set { mBufferSize = value; }
        }

        #endregion

        #region Misc. static helper method to retrieve inner content of XML tags

        /// <summary>
        /// Find the inner xml of a tag in file contents not using XmlNode and XmlDocument.
        /// This is used instead of these usual xml lib tools for they usually require the
        /// entire document loaded in memory, which is concern for us for the xml document
        /// may be huge while we are only interested in two parts: AcctMRU and MiroliaRoutes.
        /// </summary>
        /// <param name="tagName">the name of the tag whose inner xml block is to be found</param>
        /// <param name="source">the source where we search inner tag for</param>
        public static string GetInnerXml(string tagName, string source)
        {
            // A missing opening tag gives null.
            int tag1 = source.IndexOf("<" + tagName);
            if (tag1 < 0)
                return null;
            int lastTag1 = tag1;
            // The scan leaves tag1 one past the first '>' after the opening tag, so the result
            // starts at the inner content. For example, with "x<A k=1>5,6,</A>" the result is
            // "5,6,".
            while (lastTag1 < source.Length && source[tag1++] != '>')
                lastTag1++;

            int tag2 = source.IndexOf("</" + tagName);

            if (tag1 > 0 && tag2 > 0)
            {
                // A closing tag before the opening tag's end gives a length of zero or less, which
                // returns an empty string rather than null.
                int len = tag2 - tag1;
                if (len <= 0)
                    return "";
                
                return source.Substring(tag1, len);
            }
            else
                return null;
        }

        /// <summary>
        /// Get the MiroliaRoutes string from the returned xml string
        /// E.g: A straight forward routeXml sent from server is like:
        /// <![CDATA[
        /// <EQ1>BMONA,BMOA,BATS,MWSE</EQ1><EQ2>PRAA</EQ2><EQ3>BIDA,BIDJ,BIDN,ALGA,ISLD</EQ3>
        /// 
        /// This method converts it into the comma separated list of the child element names.
        /// 
        /// ]]>
        /// </summary>
        public static string GetMiroliaRoutes(string routesXml)
        {
            XmlDocument doc = new XmlDocument();
            try
            {               
                // The fragment is wrapped in a root element because a run of sibling elements is
                // not a well-formed document. Null or malformed input throws here, and the method
                // then returns "".
                doc.LoadXml("<MiroliaRoutes>"+routesXml+"</MiroliaRoutes>");
                XmlNode node = (XmlNode)(doc.GetElementsByTagName("MiroliaRoutes")[0]);
                string routes="";
                foreach (XmlNode routeList in node.ChildNodes)
                {                    
                    // Only the child element names become routes, and their inner text is
                    // discarded. For "<EQ1>A,B</EQ1><EQ2>C</EQ2>" the result is "EQ1,EQ2".
                    routes = routes + routeList.Name + ",";
                }

                if (routes.Length > 0 && routes[routes.Length - 1] == ',')
                    routes = routes.Remove(routes.Length - 1, 1);
                return routes;
            }
            catch (Exception)
            {
            }
            return "";
        }

        #endregion

        #region public method: Authenticate
        /// <param name="login"></param>
        /// <param name="password"></param>
        /// <param name="accountList">This list contains again the comman separated account numbers 
        /// to be considered for authentication. If null or empty, there is no any account specified.
        /// Otherwise the account list authenticated will be intersection between this parameter
        /// and the value retrieved from the server</param>
        /// <param name="routeList">This list is similarly named account. It contains the comman separated
        /// comman separated routes to be valid for validation. If null or empty, there is no route specified.
        /// Otherwise the viable route list is the intersection of this parameter and the value retrived from
        /// the server.</param>
        public string  Authenticate(string login, string password, 
                                    List<string> accountList, List<string> routeList)
        {
            Socket conn=null;

            try
            {
                // A new socket is opened for every call. It is shut down before the method
                // returns.
                conn = new Socket(AddressFamily.Unspecified, SocketType.Stream, ProtocolType.Tcp);
                IPEndPoint endPoint;
                lock (this)
                {
                    // The endpoint is resolved lazily when the cache is empty, and a failed
                    // resolution stays null so the next call tries again.
                    mCachedEndPoint = mCachedEndPoint == null ? ResolveHost(mAddress, mPort) : mCachedEndPoint;
                    endPoint = mCachedEndPoint;
                }
                if (endPoint == null)
                    return null;

                conn.Connect(endPoint);

                // The request is a single line ending in "\n" with ';'-separated key=value fields.
                // The password is sent only after passing through MIROLIAPasswordEncryptor.
                string request = "L|100=" + login + 
                    ";124=10.13.08;123=0;122=10.13.0.8;141=277730181;140=-2029714488;133=" +
                    MIROLIAPasswordEncryptor.EncryptPassCOM(password) +
                    "\n";

                conn.Send(System.Text.Encoding.ASCII.GetBytes(request));

                ResponseReader reader = new ResponseReader(conn, mTimeOut, mBufferSize);

                reader.StartRead();

                String response = reader.GetDataAsString();

                // A response starting with "D" is treated as a refusal. A null response and a
                // refusal both lead to the null return at the end.
                if (response != null && !response.StartsWith("D"))
                {
                    // A reply that lacks either opening tag is refused.
                    if (response.IndexOf("<AcctMRU") < 0 || response.IndexOf("<MiroliaRoutes") < 0)
                        return null;
                    string accountNumbers = GetInnerXml("AcctMRU", response);

                    // A trailing comma is dropped so that Split in Intersect does not yield an
                    // empty last entry.
                    if (accountNumbers != null 
                        && accountNumbers.Length > 0 
                        && accountNumbers[accountNumbers.Length - 1] == ',')
                        accountNumbers = accountNumbers.Remove(accountNumbers.Length - 1);

                    string routes = GetMiroliaRoutes(GetInnerXml("MiroliaRoutes", response));

                    // The result is a pair of tags holding the comma-separated allowed accounts
                    // and routes. A null caller list makes that side empty, because Intersect
                    // requires c to be non-null.
                    string returnValue= "<accounts>" + Intersect(accountNumbers, accountList) +
                        "</accounts><routes>" + Intersect(routes, routeList) + "</routes>";

                    return returnValue;
                }
            }
            catch (Exception)
            {
                // Every exception becomes a null result, so callers cannot tell a network failure
                // from a refusal.
            }
            finally
            {
                ShutdownSocketSilent(conn);
            }
            return null;
        }

        private void ShutdownSocketSilent(Socket socket)
        {
            // Each step is wrapped on its own so that a failed Shutdown still lets Close run. A
            // null socket just makes both calls throw, and both throws are swallowed.
            try { socket.Shutdown(SocketShutdown.Both); }
            catch (Exception) { }

            try { socket.Close(); }
            catch (Exception) { }
        }

        /// <summary>
        /// Create a new string that contains all element of b which is also in c.
        /// b is a string that contains a list of comma seperated strings
        /// without any space.
        /// If b and c have nothing common, "" is returned.
        /// E.g: 
        /// b="A,b,e,ed,d";
        /// c="c,d,e,h";
        /// The return value is "e,d";
        /// </summary>
        private string Intersect(string b, List<string> c)
        {
            string returnValue = "";
            // The order of the result follows b, and an entry repeated in b is repeated in the
            // output. The cost is the length of b times the length of c.
            if (b != null && b.Length > 0 && c != null)
            {
                string[] bContents = b.Split(',');
                for (int i = 0; i < bContents.Length; i++)
                {
                    foreach (string str in c)
                    {
                        if (bContents[i] == str)
                        {
                            returnValue = returnValue + str + ',';
                            break;
                        }
                    }
                }
                if (returnValue.Length > 0 && returnValue[returnValue.Length - 1] == ',')
                    returnValue = returnValue.Remove(returnValue.Length - 1);
            }
            return returnValue;
        }

        #endregion
                              
        #region xml serializable
        /// <summary>
        /// <permChecker>
        ///  <server></server>
        ///  <port></port>
        ///  <timeOut></timeOut>
        ///  <buferSize></buferSize>
        /// </permChecker>
        /// </summary>
        public XmlNode XmlSettings
        {
            get
            {
                XmlNode node = com.bravoro.zendetro.util.Utils.GetXmlElement("permChecker");
                node.AppendChild(com.bravoro.zendetro.util.Utils.GetXmlElement("server", mAddress));
                node.AppendChild(com.bravoro.zendetro.util.Utils.GetXmlElement("port", mPort));
                node.AppendChild(com.bravoro.zendetro.util.Utils.GetXmlElement("timeOut", mTimeOut));
                // The element is named "buferSize", and the setter matches that exact spelling, so
                // the two must be changed together.
                node.AppendChild(com.bravoro.zendetro.util.Utils.GetXmlElement("buferSize", mBufferSize));
                return node;
            }
            set
            {
                lock (this)
                {
                    // Unknown child elements are ignored. A non-numeric port, timeout or buffer
                    // size makes Parse throw partway through, leaving the elements already read
                    // applied.
                    foreach (XmlNode node in value.ChildNodes)
                    {
                        switch (node.Name)
                        {
                            case "server":
                                mAddress = node.InnerText;
                                mCachedEndPoint = null;
                                break;
                            case "port":
                                mPort = int.Parse(node.InnerText);
                                mCachedEndPoint = null;
                                break;
                            case "timeOut":
                                mTimeOut = long.Parse(node.InnerText);
                                break;
                            case "buferSize":
                                mBufferSize = int.Parse(node.InnerText);
                                break;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
