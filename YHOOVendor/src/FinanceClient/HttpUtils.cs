/*
 * Sends form-encoded HTTP requests and returns the response body as text. On top of that it
 * performs an account login and pulls a token out of the reply. Every SendRequest overload ends in
 * the four-argument version, which first passes the address through ServiceUrl so a configured
 * base address can redirect the request. A failed response gives an empty string rather than an
 * exception, so GetAuthToken turns any failure into an empty token.
 */
using System;
using System.Text;
using System.Net;
using System.IO;

namespace FinanceClient
{
    class HttpUtils
    {
        /// <summary>
        /// The finance services' base address: when the FINANCE_SERVICES_URL setting is given (for
        /// example http://127.0.0.1:8080), it takes the place of the scheme and host of each request.
        /// </summary>
        internal static string ServiceUrl(string url)
        {
            string baseAddress = Environment.GetEnvironmentVariable("FINANCE_SERVICES_URL");
            return string.IsNullOrEmpty(baseAddress) ? url : baseAddress.TrimEnd('/') + new Uri(url).PathAndQuery;
        }

        public static string SendRequest(string urlBase, string[] querys, string postdata, string method)
        {
            //Set a param
            WebRequest request = WebRequest.Create(ServiceUrl(urlBase));
            request.Method = method;
            request.ContentType = "application/x-www-form-urlencoded";
            for (int i = 0; i < querys.Length; i++)
            {
                // Each entry is a whole header line in "Name: value" form, as GetAuthHeader builds
                // it; an empty array adds no headers.
                request.Headers.Add(querys[i]);
            }

            // Only POST writes a body, so postdata is ignored for other methods. The body is
            // written outside the try below, so errors while opening the request stream reach the
            // caller.
            if (method == "POST")
            {
                //Set payload
                byte[] payload = System.Text.Encoding.UTF8.GetBytes(postdata);

                //Posting
                request.ContentLength = payload.Length;
                Stream PostData = request.GetRequestStream();
                PostData.Write(payload, 0, payload.Length);
                PostData.Close();
            }
            //Get the response
            WebResponse response = null;
            try 
            {
                response = request.GetResponse();
            }
            catch(Exception)
            {
                return "";
            }
            Stream Answer = response.GetResponseStream();
            StreamReader _Answer = new StreamReader(Answer);

            //Response
            string ret = _Answer.ReadToEnd();
            _Answer.Close();
            Answer.Close();
            response.Close();
            return ret;
        }

        public static string SendRequest(string urlBase, string queryStr, string postdata)
        {
            // The roles shift here: queryStr becomes the body and postdata becomes the method.
            // That is why GetAuthToken's call with "POST" as its third argument posts its form
            // data.
            return SendRequest(urlBase,  new string[]{}, queryStr, postdata);
        }

        public static string SendRequest(string urlBase, string[] queryStr, string postdata)
        {
            return SendRequest(urlBase, queryStr, postdata, "POST");
        }

        public static string SendRequest(string urlBase, string queryStr)
        {
            return SendRequest(urlBase, new string[]{}, queryStr, "POST");
        }

        private static string GetAuthHeader(string auth)
        {
            return "Authorization: GoogleLogin auth=" + auth;
        }

        public static string GetAuthToken(string login, string password)
        {
            string url = "https://www.google.com/accounts/ClientLogin";
            string postData = string.Format("accountType=HOSTED_OR_GOOGLE&Email={0}&Passwd={1}&"+
                                            "service=finance&source=SampleCo-FinanceVendor-1",
                                            Uri.EscapeDataString(login ?? ""), Uri.EscapeDataString(password ?? ""));
            string result = HttpUtils.SendRequest(url, postData, "POST");
            // need to get Auth=...
            string strAuth = "Auth=";
            // The token is the text after "Auth=" up to the next newline, so "SID=a\nAuth=xyz\n"
            // gives "xyz". An empty char array makes TrimEnd strip trailing white space such as a
            // carriage return. A missing marker or newline gives an empty string.
            int strPos = result.IndexOf(strAuth);
            if (strPos > -1)
            {
                strPos = strPos + strAuth.Length;
                int crPos = result.IndexOf("\n", strPos);
                if(crPos > -1)
                {
                    string key = result.Substring(strPos, crPos - strPos);
                    return key.TrimEnd(new char[]{});
                }

            }
            return string.Empty;
        }

        public static string FetchTransactions(string authProp)
        {
            string url2 = "https://finance.google.com/finance/feeds/trader@mail.example/portfolios/1/positions/NYSE:HPQ/transactions";
            string[] headers = new string[]{GetAuthHeader(authProp)};
            string result2 = HttpUtils.SendRequest(url2, headers, "", "GET");
            return string.Empty;
        }

    }
}
