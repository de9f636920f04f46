/*
 * SOAPRequests turns named server methods into URL query strings and sends them as HTTP GET
 * requests to a server's /ProTrader.jws endpoint through VendorServices. It then pulls the result
 * text out of the XML reply. Registration and branding calls go to the registration server from
 * Const, while account operations go to an account's orders server, using proxy settings read from
 * its connection. Overloads fill the fields they do not take with empty strings and delegate to
 * the fullest form. The application reference is needed only to look up connections for account
 * operations.
 */
using System;
using System.Collections;
using System.IO;

using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.commons.request
{
	public class SOAPRequests {

		/// <summary>
		/// Set by the constructor; only the Account overload of AccountOperation reads it, to find
		/// the connection by vendor name.
		/// </summary>
		private BaseApplication app;

		/// <summary>
		/// Replaces each {i} in the scheme with the escaped i-th value, treating null as empty; for
		/// scheme a={0}&amp;b={1} with values "x y" and null, the result is ?a=x%20y&amp;b=. Braces
		/// in values are escaped, so inserted text can never be matched by a later placeholder, and
		/// a placeholder with no value stays in the string literally.
		/// </summary>
		protected string GetRequestParameters(string sheme, params string[] values) {

			for (int i = 0; i < values.Length; i++) {
				sheme = sheme.Replace("{" + i + "}", Uri.EscapeDataString(values[i] ?? string.Empty));
			}
			return '?' + sheme;
		}

		
		
		
		/// <summary>
		/// Returns the raw reply text from VendorServices, using the proxy and SSL settings in
		/// connDescr.
		/// </summary>
		protected string SendRequest(string request, string server, ConnectionDescr connDescr) {
			string URLrequest = server + "/ProTrader.jws";
			return VendorServices.SendHTTPRequest(request, string.Empty, "GET", URLrequest, connDescr.ProxyAddress, connDescr.ProxyUser, connDescr.ProxyPassword, connDescr.UseSSL);
		}

		
		
		
		/// <summary>
		/// Finds the first tag starting with &lt;resultMethod, steps past its closing &gt;, and
		/// returns the text up to the next &lt; or the end of the reply; for &lt;registerDemoReturn
		/// type="string"&gt;OK&lt;/registerDemoReturn&gt; it returns OK. Null input, a missing tag
		/// or a missing &gt; all give an empty string.
		/// </summary>
		private string ParseResult(string reply, string resultMethod) {
			if ((reply == null) || (resultMethod == null)) {
				return string.Empty;
			}
			try {
				int startIndex = reply.IndexOf("<" + resultMethod);
				if (startIndex >= 0) {
					startIndex = reply.IndexOf('>', startIndex);
					if ((startIndex != -1) && (startIndex < (reply.Length - 1))) {
						startIndex++;
					}
					if (startIndex >= 0) {
						int endIndex = reply.IndexOf('<', startIndex);
						string result = (endIndex >= 0) ? reply.Substring(startIndex, endIndex - startIndex) : reply.Substring(startIndex);
						return result;
					}
				}
				return string.Empty;
			} catch (ArgumentOutOfRangeException) {
				return string.Empty;
			}
		}

		public object GetBrandResource(string brandRule, ref string key) {
			ConnectionDescr cd = ConnectionDescr.Empty;
			string etag = "";
			string lastModified = "";
			MemoryStream stream = VendorServices.GetObjectByHTTP(brandRule, "", "GET", com.bravoro.zendetro.util.Const.getRegistrationServer(), cd.ProxyAddress, cd.ProxyUser, cd.ProxyPassword, cd.UseSSL, ref etag, ref lastModified);
			// The returned key is the etag and lastModified values filled in by the call, joined
			// together.
			key = etag + lastModified;

			return stream;
		}

		public string GetBrandingRules(string brandId, string brandUrl) {
			string scheme = "method=getBrandingRules&brandId={0}&brandUrl={1}";
			string request = GetRequestParameters(scheme, new string[] { brandId, brandUrl });
			string strRslt = SendRequest(request, com.bravoro.zendetro.util.Const.getRegistrationServer(), ConnectionDescr.Empty);

			// Unlike the registration calls, this returns the reply unparsed.
			return strRslt;
		}
		
		
		
		public string RegisterDemoUser(string demoLogin, string demoPassword, string email, string firstName, string secondName, string lastName, string balance, string phone, string comments,
			ConnectionDescr connDescr) {
			string scheme = "method=registerDemo&login={0}&password={1}&email={2}&firstName={3}&secondName={4}&lastName={5}&balance={6}&phone={7}&comments={8}";
			string request = GetRequestParameters(scheme, new string[] { demoLogin, demoPassword, email, firstName, secondName, lastName, balance, phone, comments });
			string strRslt = SendRequest(request, com.bravoro.zendetro.util.Const.getRegistrationServer(), connDescr);
			strRslt = ParseResult(strRslt, "registerDemoReturn");
			return strRslt;
		}

		public string RegisterDemoUser(string demoLogin, string demoPassword, string email, string firstName, string lastName, string balance, string comments,
			ConnectionDescr connDescr) {
			return RegisterDemoUser(demoLogin, demoPassword, email, firstName, String.Empty, lastName, balance, String.Empty, comments, connDescr);
		}

		public string RegisterDemoUser(string demoLogin, string demoPassword, string email, string firstName, string lastName, string balance) {
			return RegisterDemoUser(demoLogin, demoPassword, email, firstName, lastName, balance, String.Empty, ConnectionDescr.Empty);
		}
		
		
		
		/// <summary>
		/// The shortest form sends login, password, second name, phone and comments empty.
		/// </summary>
		public string RegisterDemoUser(string email, string firstName, string lastName, string balance) {
			return RegisterDemoUser(String.Empty, String.Empty, email, firstName, lastName, balance);
		}


		public string RegisterRealUser(
		    string brokerLogin, string brokerPassword,
		    string realLogin,
			string realPassword,
		    string email,
		    string firstName,
		    string secondName,
		    string lastName,
		    string phone,
		    string address,
		    string city,
		    string state,
		    string zip,
		    string comments,
		    string extFields,
			ConnectionDescr connDescr) {

			// Placeholder numbers follow the order of the values array below, fifteen in all.
			string scheme = "method=registerReal&login={0}&password={1}&realLogin={2}&realPassword={3}&email={4}&firstName={5}&secondName={6}&lastName={7}&phone={8}&address={9}&city={10}&state={11}&zip={12}&comments={13}&extFields={14}";

			string request = GetRequestParameters(scheme, new string[] { brokerLogin, brokerPassword, realLogin, realPassword, email, firstName, secondName, lastName, phone, address, city, state, zip, comments, extFields });
			string strRslt = SendRequest(request, com.bravoro.zendetro.util.Const.getRegistrationServer(), connDescr);
			strRslt = ParseResult(strRslt, "registerRealReturn");
			return strRslt;
		}

		public string RegisterRealUser(string brokerLogin, string brokerPassword, string realLogin, string realPassword, string email, string firstName, string secondName, string
			lastName, string phone, string comments, ConnectionDescr connDescr) {
			return RegisterRealUser(brokerLogin, brokerPassword, realLogin, realPassword, email, firstName, secondName, lastName, phone, string.Empty, string.Empty, string.Empty, string.Empty, comments, string.Empty, connDescr);
		}

		public string RegisterRealUser(string brokerLogin, string brokerPassword, string realPassword, string email, string firstName, string lastName, string phone, string comments) {
			// Real login, second name, the address fields and extFields are sent empty.
			return RegisterRealUser(brokerLogin, brokerPassword, "", realPassword, email, firstName, "", lastName, phone, comments, ConnectionDescr.Empty);
		}


		public string AccountOperation(string server, string brokerLogin, string brokerPassword, AccountOperation accountOperation, string userLogin, string sum, string basis, ConnectionDescr connDescr) {
			string scheme = "method=accountOperation&login={0}&password={1}&typeId={2}&sum={3}&userLogin={4}&basis={5}";

			// typeId carries the integer value of the enum; sum fills {3} and userLogin fills {4},
			// matching the scheme's order.
			string request = GetRequestParameters(scheme, new string[] { brokerLogin, brokerPassword, ((int)accountOperation).ToString(), sum,userLogin, basis });
			string strRslt = SendRequest(request, server, connDescr);
			strRslt = ParseResult(strRslt, "accountOperationReturn");
			return strRslt;
		}

		public string AccountOperation(Account account, AccountOperation accountOperation, string sum) {
			// Returns an empty string, without sending anything, when the account, its data cache,
			// its user or the vendor's connection is missing.
			if (account != null && account.DataCache != null) {
				User user = account.User;
				if (user != null) {
					string brokerLogin = account.DataCache.Login;
					string brokerPassword = account.DataCache.Password;
					string userLogin = user.Login;
					Connection connection = app.ConnectionList[account.DataCache.VendorName];
					if (connection != null) {
						Hashtable htOrderConnParams = connection.GetOrderServerConnectParams();
						// Each proxy setting falls back to an empty string when the parameter
						// table is null or lacks the key.
						string proxyUser = (htOrderConnParams != null && htOrderConnParams.ContainsKey("proxyUser")) ? ((string)htOrderConnParams["proxyUser"]) : "";
						string proxyPassword = (htOrderConnParams != null && htOrderConnParams.ContainsKey("proxyPassword")) ? ((string)htOrderConnParams["proxyPassword"]) : "";
						string proxyAddress = (htOrderConnParams != null && htOrderConnParams.ContainsKey("proxyAddress")) ? ((string)htOrderConnParams["proxyAddress"]) : "";

						ConnectionDescr orderServerConDescr = new ConnectionDescr(proxyAddress, proxyUser, proxyPassword, connection.OrdersSSL);

						// Operations go to the orders server under "/zendetro", not to the
						// registration server.
						return AccountOperation(connection.OrdersServerURL+"/zendetro", brokerLogin, brokerPassword, accountOperation, userLogin, sum.ToString(), String.Empty, orderServerConDescr);
					}
				}
			}
			return string.Empty;
		}
		public SOAPRequests(BaseApplication app) {
			this.app = app;
		}
	}
}
