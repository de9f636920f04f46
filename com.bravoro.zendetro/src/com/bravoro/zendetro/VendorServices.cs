/*
 * Loads vendor plug-in assemblies from a directory and forwards calls by vendor id, through
 * reflection, to a static type Vendor.VendorServices inside the matching assembly. It also offers
 * HTTP helpers: a raw GET/POST returning bytes, the same call returning decoded text, and a SOAP
 * addQuotes post. LoadVendors must run before any lookup, because the assemblies, VendorsToNames
 * and VendorsToID tables are filled only there. Each call to LoadVendors replaces all three
 * tables. Lookup failures of any kind come back as null rather than exceptions.
 */
using System;
using System.Net;
using System.Net.Security;
using System.IO;
using System.Text;
using System.Threading;
using System.Collections;
using System.Reflection;

using com.bravoro.zendetro.util;
using com.bravoro.zendetro.commons.connection;


namespace com.bravoro.zendetro
{
  public class VendorServices
  {
    /// <summary>
    /// Maps each vendor id reported by a plug-in's VendorNames property to the Assembly that
    /// reported it.
    /// </summary>
    private static Hashtable assemblies = new Hashtable();
    /// <summary>
    /// Vendor id to display name, falling back to the id itself when the plug-in has no readable
    /// Name.
    /// </summary>
    public static Hashtable VendorsToNames = new Hashtable();
    /// <summary>
    /// Reverse of VendorsToNames: display name to vendor id.
    /// </summary>
    public static Hashtable VendorsToID = new Hashtable();

    /// <summary>
    /// Calls the plug-in's static GetQuoteLoginParameters with the id. An unknown id finds no
    /// assembly and falls through to null. A null id, a missing type or method, or a result that is
    /// not a Hashtable throws inside the try and also yields null.
    /// </summary>
    public static Hashtable GetQuoteLoginParameters(String name)
    {
        try
        {
            Assembly assembly = (Assembly)assemblies[name];
            if (assembly!=null)
            {
                Type type = assembly.GetType("Vendor.VendorServices");
                return (Hashtable)type.InvokeMember("GetQuoteLoginParameters",
                  BindingFlags.InvokeMethod,null,type,new object[] {name});
            }
            
        }
        catch (Exception)
        {
        }
        return null;
    }

    public static Hashtable GetOrderLoginParameters(String name)
    {
        // Checked here explicitly, while the sibling lookups rely on the catch to turn a null key
        // into null.
        if (name==null)
          return null;
        try
        {
            Assembly assembly = (Assembly)assemblies[name];
            if (assembly!=null)
            {
                Type type = assembly.GetType("Vendor.VendorServices");
                return (Hashtable)type.InvokeMember("GetOrderLoginParameters",
                  BindingFlags.InvokeMethod,null,type,new object[] {name});
            }
        }
        catch (Exception)
        {
        }
        return null;
    }

    /// <summary>
    /// Same forwarding pattern as GetQuoteLoginParameters, for the history login member.
    /// </summary>
    public static Hashtable GetHistoryLoginParameters(String name)
    {
        try
        {
            Assembly assembly = (Assembly)assemblies[name];
            if (assembly!=null)
            {
                Type type = assembly.GetType("Vendor.VendorServices");
                return (Hashtable)type.InvokeMember("GetHistoryLoginParameters",
                  BindingFlags.InvokeMethod,null,type,new object[] {name});
            }
        }
        catch (Exception)
        {
        }
        return null;
    }
    /// <summary>
    /// Same forwarding pattern, for the news login member.
    /// </summary>
    public static Hashtable GetNewsLoginParameters(String name)
    {
        try
        {
            Assembly assembly = (Assembly)assemblies[name];
            if (assembly!=null)
            {
                Type type = assembly.GetType("Vendor.VendorServices");
                return (Hashtable)type.InvokeMember("GetNewsLoginParameters",
                  BindingFlags.InvokeMethod,null,type,new object[] {name});
            }
        }
        catch (Exception)
        {
        }
        return null;
    }

    /// <summary>
    /// Returns the plug-in's quote stream for this id, or null when the id is unknown or the call
    /// or cast fails.
    /// </summary>
    public static IQuoteStream GetQuoteStream(String name)
    {
        try
        {
            Assembly assembly = (Assembly)assemblies[name];
            if (assembly!=null)
            {
                Type type = assembly.GetType("Vendor.VendorServices");
                return (IQuoteStream)type.InvokeMember("GetQuoteStream",
                  BindingFlags.InvokeMethod,null,type,new object[] {name});
            }
        }
        catch (Exception)
        {
        }
        return null;
    }

    /// <summary>
    /// Returns the plug-in's order stream for this id, or null on any failure.
    /// </summary>
    public static IOrderStream GetOrderStream(String name)
    {
        try
        {
            Assembly assembly = (Assembly)assemblies[name];
            if (assembly!=null)
            {
                Type type = assembly.GetType("Vendor.VendorServices");
                return (IOrderStream)type.InvokeMember("GetOrderStream",
                  BindingFlags.InvokeMethod,null,type,new object[] {name});
            }
        }
        catch (Exception)
        {
        }
        return null;
    }
    
    /// <summary>
    /// Returns the plug-in's history stream for this id, or null on any failure.
    /// </summary>
    public static IHistoryStream GetHistoryStream(String name)
    {
        try
        {
            Assembly assembly = null;
            assembly = (Assembly)assemblies[name];
            if (assembly!=null)
            {
                Type type = assembly.GetType("Vendor.VendorServices");
                return (IHistoryStream)type.InvokeMember("GetHistoryStream",
                  BindingFlags.InvokeMethod,null,type,new object[] {name});
            }
        }
        catch (Exception)
        {
        }
        return null;
    }

    /// <summary>
    /// Returns the plug-in's news stream for this id, or null on any failure.
    /// </summary>
    public static INewsStream GetNewsStream(String name)
    {
        try
        {
            Assembly assembly = (Assembly)assemblies[name];
            if (assembly!=null)
            {
                Type type = assembly.GetType("Vendor.VendorServices");
                return (INewsStream)type.InvokeMember("GetNewsStream",
                  BindingFlags.InvokeMethod,null,type,new object[] {name});
            }            
        }
        catch (Exception)
        {
        }
        return null;
    }

    /// <summary>
    /// Sends a GET or POST and returns the whole response body in a MemoryStream. The stream's
    /// position is left at its end after the writes, so callers must seek to 0 before reading.
    /// Content length and last-modified time come back through the ref arguments. If the request or
    /// response fails, both are set to "" and null is returned.
    /// </summary>
    public static MemoryStream GetObjectByHTTP(string request, string directory, string method, string connectTo, 
        string proxyAddress, string proxyUser, string proxyPassword, bool useSSL,
        ref String contentLength, ref String lastModified)
    {
        string address = "";
        // For GET, request is appended to the address as a query part. For POST, it becomes the
        // body. Any other method throws before a request is built.
        if (method=="GET")
        {
            address = connectTo + directory + request;
        }
        else
        {
            if (method=="POST")
            {
                address = "http://" + connectTo + directory;
            }
            else
                throw new Exception("Vendor services, invalid method " );
        }

        // Adds a scheme only when connectTo does not already carry one, so a GET accepts connectTo
        // with or without it.
        if (!address.StartsWith("http://"))
            address = "http://" + address;

        // Switches to HTTPS by rewriting the scheme prefix of the address.
        if (useSSL)
           address = address.Replace("http://", "https://");

        HttpWebRequest wreq = (HttpWebRequest)WebRequest.Create(address);
        wreq.Method = method;
        // 20 seconds.
        wreq.Timeout=20000;
        if (method=="GET")
        {           
          wreq.ContentType="application/text";
        }
        else
        {
            if (method=="POST")
            {
                wreq.ContentType="application/text";
                // Byte count of the UTF-8 encoding, matching exactly what is written at the POST
                // step below.
                wreq.ContentLength = Encoding.UTF8.GetByteCount(request);
            }            
        }

        // An explicit proxy is used only when an address is given, and credentials only when both
        // user and password are non-empty. Otherwise the system default proxy applies.
        if ((proxyAddress!=null)&&(proxyAddress!=""))
        {
            wreq.Proxy = new WebProxy(proxyAddress);
            if ((proxyUser!=null)&&(proxyPassword!=null)
                &&(proxyUser!="")&&(proxyPassword!=""))
                wreq.Proxy.Credentials = new NetworkCredential(proxyUser, proxyPassword);

        }else
            wreq.Proxy = WebProxy.GetDefaultProxy();

        HttpWebResponse wresp=null;
        Stream stream=null;

        try 
        {
            if (method=="POST")
            {
              byte[] RequestBytes = Encoding.UTF8.GetBytes(request);
              wreq.GetRequestStream().Write(RequestBytes,0, RequestBytes.Length);
            }
            wresp = (HttpWebResponse)wreq.GetResponse();
            // HttpWebResponse reports -1 here when the server sends no length header.
            contentLength = wresp.ContentLength.ToString();
            // Converted to UTC, so callers get a comparable time whatever the server's zone.
            lastModified = wresp.LastModified.ToUniversalTime().ToString();
            stream = wresp.GetResponseStream();
        }
        catch (Exception e2)
        {
            // The password is logged only as "***" or "null", never in clear.
            Utils.log("Utils.SendRequest({0}, {1}, {2}, {3}, {4}, {5} caused an exception {6} ",
                request != null ? request : "null",
                connectTo != null ? connectTo : "null",
                proxyAddress != null ? proxyAddress : "null",
                proxyUser != null ? proxyUser : "null",
                proxyPassword != null ? "***" : "null",
                useSSL,
                e2.Message              
            );
            contentLength = "";
            lastModified = "";
            return null;
        }

        MemoryStream stringStream = new MemoryStream();
        try
        {
            // Copies the body in 64 KB chunks until Read returns 0. A read error ends the loop
            // silently, so a partial body can be returned.
            byte[] bytes = new byte[65536];
            int length = 0;
            do
            {
                length = stream.Read(bytes, 0, bytes.Length);
                if (length > 0)
                {
                    stringStream.Write(bytes, 0, length);
                }
            } while (length > 0);
        }
        catch (Exception)
        {
        }        
        stream.Close();
        return stringStream;
    }


    /// <summary>
    /// Wraps the fields in a SOAP addQuotes envelope and posts it. Field values are XML-escaped
    /// before they are placed in the envelope. request1
    /// and method are not used to build the call; request1 only appears in the log.
    /// </summary>
    public static String SendHTTPRequest1(string request1, string directory, string method, string connectTo, 
        string proxyAddress, string proxyUser, string proxyPassword, bool useSSL,
        String login, String password,
        String instrumentName, String periodName, String routeName, string quotes  )
    {                                      
        // Every field value passes through SecurityElement.Escape, so characters such as < or &
        // cannot break the envelope.
        string request = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" +
                       "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">\n" +
                       "<soapenv:Body>\n" +
                       "<ns1:addQuotes soapenv:encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\" xmlns:ns1=\"http://soapinterop.org/\">\n"+
                       "<login xsi:type=\"xsd:string\">" + System.Security.SecurityElement.Escape(login) + "</login>\n"+
                       "<password xsi:type=\"xsd:string\">" + System.Security.SecurityElement.Escape(password) + "</password>\n"+
                        "<instrumentName xsi:type=\"xsd:string\">" + System.Security.SecurityElement.Escape(instrumentName) + "</instrumentName>\n" +
                        "<periodName xsi:type=\"xsd:string\">" + System.Security.SecurityElement.Escape(periodName) + "</periodName>" +
                        "<routeName xsi:type=\"xsd:string\">" + System.Security.SecurityElement.Escape(routeName) + "</routeName>\n" +
                        "<quotes xsi:type=\"xsd:string\">" + System.Security.SecurityElement.Escape(quotes) + "</quotes>\n" +    
                        "</ns1:addQuotes>\n" +
                        "</soapenv:Body>\n" +
                        "</soapenv:Envelope>\n"
                        ;

        string request2 = request;

        string address = "http://" + connectTo + directory;

        if (!address.StartsWith("http://"))
            address = "http://" + address;

        if (useSSL)
            address = address.Replace("http://", "https://");

        string result = "";

        // Encoded as UTF-8 to match the envelope declaration; ContentLength is
        // taken from these bytes so it matches what is written.
        byte[] RequestBytes = Encoding.UTF8.GetBytes(request2);
        HttpWebRequest wreq = WebRequest.Create(address) as HttpWebRequest;

        if ((proxyAddress!=null)&&(proxyAddress!=""))
        {
            wreq.Proxy = new WebProxy(proxyAddress);
            if ((proxyUser!=null)&&(proxyPassword!=null)
                &&(proxyUser!="")&&(proxyPassword!=""))
                wreq.Proxy.Credentials = new NetworkCredential(proxyUser, proxyPassword);

        }else
            wreq.Proxy = WebProxy.GetDefaultProxy();

        // The SOAPAction header carries the full target address.
        wreq.Headers.Add("SOAPAction", address);
        wreq.Method= "POST";
        wreq.ContentType="text/xml";
        wreq.ContentLength= RequestBytes.Length;
        // The body is written outside the try, so a failure to connect or write here reaches the
        // caller instead of being logged.
        Stream requestStream = wreq.GetRequestStream ();
        requestStream.Write (RequestBytes, 0, RequestBytes.Length);
        requestStream.Close ();

        try
        {
            // A failure from here on is logged and leaves result as "", which is still passed
            // through ConvertUtil.getRussString.
            HttpWebResponse wresp =  wreq.GetResponse() as HttpWebResponse;
            Stream stream = wresp.GetResponseStream ();
            StreamReader streamReader = new StreamReader (stream);
            result = streamReader.ReadToEnd ();
        }
        catch (Exception e)
        {
            Utils.log("Utils.SendRequest({0}, {1}, {2}, {3}, {4}, {5} caused an exception {6} ",
                wreq != null ? request1 : "null",
                connectTo != null ? connectTo : "null",
                proxyAddress != null ? proxyAddress : "null",
                proxyUser != null ? proxyUser : "null",
                proxyPassword != null ? "***" : "null",
                useSSL,
                e.Message              
                );
        }        
        return ConvertUtil.getRussString(result);
    }


    /// <summary>
    /// Same request building, proxy handling and 20-second timeout as GetObjectByHTTP, but it
    /// returns the body decoded as UTF-8 text and run through ConvertUtil.getRussString. On a
    /// request or response failure it logs and returns "" without that conversion.
    /// </summary>
    public static String SendHTTPRequest(string request, string directory, string method, string connectTo, 
        string proxyAddress, string proxyUser, string proxyPassword, bool useSSL)
    {
      string address = "";
      if (method=="GET")
      {
        address = connectTo + directory + request;
      }
      else
      {
        if (method=="POST")
        {
          address = "http://" + connectTo + directory;
        }
        else
          throw new Exception("Vendor services, invalid method " );
      }

      if (!address.StartsWith("http://"))
        address = "http://" + address;

      if (useSSL)
         address = address.Replace("http://", "https://");

      HttpWebRequest wreq = (HttpWebRequest)WebRequest.Create(address);
      wreq.Method = method;
      wreq.Timeout=20000;
      if (method=="GET")
      {           
        wreq.ContentType="application/text";
      }
      else
      {
        if (method=="POST")
        {
          wreq.ContentType="application/text";
          wreq.ContentLength = Encoding.UTF8.GetByteCount(request);
        }            
      }

      if ((proxyAddress!=null)&&(proxyAddress!=""))
      {
        wreq.Proxy = new WebProxy(proxyAddress);
        if ((proxyUser!=null)&&(proxyPassword!=null)
            &&(proxyUser!="")&&(proxyPassword!=""))
            wreq.Proxy.Credentials = new NetworkCredential(proxyUser, proxyPassword);
      }else
        wreq.Proxy = WebProxy.GetDefaultProxy();

      HttpWebResponse wresp=null;
      Stream stream=null;

      try 
      {
        if (method=="POST")
        {
          byte[] RequestBytes = Encoding.UTF8.GetBytes(request);
          wreq.GetRequestStream().Write(RequestBytes,0, RequestBytes.Length);
        }
        wresp = (HttpWebResponse)wreq.GetResponse();

        stream = wresp.GetResponseStream();
      }
      catch (Exception e2)
      {
        Utils.log("Utils.SendRequest({0}, {1}, {2}, {3}, {4}, {5} caused an exception {6} ",
          request != null ? request : "null",
          connectTo != null ? connectTo : "null",
          proxyAddress != null ? proxyAddress : "null",
          proxyUser != null ? proxyUser : "null",
          proxyPassword != null ? "***" : "null",
          useSSL,
          e2.Message              
        );
        return "";
      }

      string stringStream = "";
      Decoder decoder = Encoding.UTF8.GetDecoder();
      try
      {
        byte[] bytes = new byte[65536];
        int length = 0;
        do
        {
          length = stream.Read(bytes, 0, bytes.Length);
          if (length > 0)
          {
            // A stateful decoder carries a multi-byte UTF-8 character split across
            // two reads over to the next chunk.
            char[] chars = new char[decoder.GetCharCount(bytes,0,length)];
            decoder.GetChars(bytes,0,length,chars,0);
            // Each decoded chunk is appended, so a body of n chunks costs n string copies.
            stringStream += new string(chars);
          }
        } while (length > 0);
      }
      catch (Exception)
      {
      }        
      stream.Close();
      return ConvertUtil.getRussString(stringStream);
    }

    /// <summary>
    /// Lists the vendor ids, the keys of VendorsToNames, in Hashtable enumeration order rather than
    /// load order.
    /// </summary>
    public static string[] VendorsNames 
    {
        get
        {
            if (assemblies != null)
            {
                // Sized from VendorsToNames, so before LoadVendors the list is empty rather than
                // null.
                string[] list = new string[VendorsToNames.Count];
                int j = 0;
                foreach(string key in VendorsToNames.Keys)                
                    list[j++] = key;

                return list;
            }
            else
                return null;
        }
    }

    /// <summary>
    /// Builds the entry assembly's folder, then dirName and a trailing backslash. It returns "" if
    /// the location cannot be read, for example when GetEntryAssembly returns null.
    /// </summary>
    public static string GetLocalFileName(string dirName)
    {
        try
        {
            string path = Assembly.GetEntryAssembly().Location;
            return System.IO.Path.GetDirectoryName(path) + "\\" + dirName + "\\";
        }
        catch(Exception)
        {
            return "";
        }

    }

    /// <summary>
    /// Scans path for DLLs whose lower-cased file name contains "vendor" and registers each id
    /// listed by its Vendor.VendorServices.VendorNames. It then resolves display names, and finally
    /// installs the certificate check whether or not loading succeeded.
    /// </summary>
    public static void LoadVendors(string path) 
    {            
      try
      {
        // All three tables are replaced first, so a null or empty path, or a load that throws,
        // leaves them empty.
        assemblies = new Hashtable();      
        VendorsToID = new Hashtable();
        VendorsToNames = new Hashtable();
        FileInfo[] list = null;
        if ((path!=null)&&(path.Length>0))
        {
            DirectoryInfo dirInfo = new DirectoryInfo(path);
            if (dirInfo!=null)
               list = dirInfo.GetFiles("*.dll");

            // A missing directory makes GetFiles throw, which the outer catch reports on the
            // console.
            foreach(FileInfo file in list)
            {
                try 
                {
                    string name = file.Name.ToLower();
                    if (name.IndexOf("vendor") != -1) 
                    {
                        Assembly a = Assembly.LoadFile(file.FullName);
                        
                        Type type = a.GetType("Vendor.VendorServices");
                        if (type != null)
                        {
                            string[] names = (string[])type.InvokeMember("VendorNames", BindingFlags.GetProperty, null,type,null);
                            if (names != null)
                            {
                                foreach(string nn in names)
                                {
                                    // First registration wins: a later DLL claiming the same id is
                                    // ignored, and order follows GetFiles.
                                    if (!assemblies.ContainsKey(nn))                              
                                       assemblies.Add(nn,a);
                                }
                            }
                        }                    
                    }
                } 
                catch (Exception)
                {
                    // A file that fails to load or answer VendorNames is skipped without stopping
                    // the scan.
                    continue;
                }            
            }
            if (assemblies!=null)
            {
                foreach(DictionaryEntry de in assemblies)
                {
                    string id = (string)de.Key;
                    string vendorName = GetVendorName((Assembly)de.Value);
                    if (vendorName!=null)
                    {
                        VendorsToNames[id] = vendorName;
                        // If two ids report the same display name, VendorsToID keeps whichever is
                        // enumerated last.
                        VendorsToID[vendorName] = id;
                    }
                    else
                    {
                        VendorsToNames[id] = id;
                        VendorsToID[id] = id;
                    }

                }
            }
        }
      }
      catch (Exception e)
      {
         Console.WriteLine("VendorServices error: " + e.Message);
      }
      try
      {
          // Process-wide: the callback applies to every HTTPS request made through
          // ServicePointManager, not only vendor traffic.
          ServicePointManager.ServerCertificateValidationCallback = 
              new RemoteCertificateValidationCallback(ValidateServerCertificate);
      }
      catch (Exception)
      {
      }
    }


    private static bool ValidateServerCertificate(object sender, 
        System.Security.Cryptography.X509Certificates.X509Certificate certificate, 
        System.Security.Cryptography.X509Certificates.X509Chain chain, 
        SslPolicyErrors sslPolicyErrors)
    {
        // A certificate is accepted only when no policy error at all is reported.
        return sslPolicyErrors == SslPolicyErrors.None;
    }


    /// <summary>
    /// Reads the plug-in's static Name property. It returns null when the type is missing, since
    /// the resulting NullReferenceException is caught, or when the property is missing or not a
    /// string.
    /// </summary>
    private static string GetVendorName(Assembly a)
    {
        try
        {
            Type type = a.GetType("Vendor.VendorServices");            
            string vendorName = (string)type.InvokeMember("Name", BindingFlags.GetProperty, null,type,null);
            return vendorName;
        }
        catch (Exception)
        {
        }
        return null;
    }


  }
}
