using System;
using System.Xml ;
using System.Collections;
using com.bravoro.zendetro;
using com.bravoro.zendetro.util;

namespace DalriRia.Authentication {
	/// <summary>
	/// Holds database connection settings. They are rendered as a semicolon-separated connection
	/// string and saved as an XML node with the password encrypted.
	/// </summary>
	public class ConnectionString {
		private string packetSize = "4096";
        private string integratedSecurity = "SSPI";
        private string workstationId = "";
		private string dataSource = "(local)";
		private string persistSecurityInfo = "False";
		private string initialCatalog = "Nav_Dev";
		private string userId = "";
		private string password = "";

		/// <summary>
		/// Only data source, catalog, user ID and password are compared. Two instances that differ
		/// only in packet size, security or workstation still count as equal. If either one is null
		/// the result is false.
		/// </summary>
		public static bool Compare(ConnectionString conStr1, ConnectionString conStr2) {
			if(conStr1== null || conStr2 == null)
				return false;
			return  (conStr1.dataSource == conStr2.dataSource && conStr1.initialCatalog == conStr2.initialCatalog && conStr1.userId == conStr2.userId && conStr1.password == conStr2.password );
		}
	
		/// <summary>
		/// This property gets or sets the packet size value
		/// </summary>
		public string PacketSize {
			set {
				packetSize = value;
			}
			get {
				return packetSize;
			}
		}
		/// <summary>
		/// this function returns a string that contain a connection string pair that is packetSize tag and its value
		/// </summary>
		/// <returns>string</returns>
		public string GetPacketSize() {
			// An empty or blank value leaves the pair out entirely, so the provider uses its own
			// default. The value is trimmed before it is written.
			if (packetSize.Trim().Length > 0)
				return "packet size=" + packetSize.Trim() + ";";
			else
				return "";
		}
		/// <summary>
		/// This property gets or sets the integrated security value
		/// </summary>
		public string IntergratedSecurity {
			set {
				integratedSecurity = value;
			}
			get {
				return integratedSecurity;
			}
		}
        /// <summary>
        /// this function returns a string that contain a connection string pair that is integrated security tag and its value
        /// </summary>
        /// <returns>string</returns>
		public string GetIntegratedSecurity() {
			if(integratedSecurity.Trim().Length > 0)
				return "integrated security=" + integratedSecurity.Trim() + ";";
			else
				return "";
		}

		/// <summary>
		/// This property gets or sets the workstation id value
		/// </summary>
		public string WorkstationId {
			set {
				workstationId = value;
			}
			get {
				return workstationId;
			}
		}
        /// <summary>
        /// this function returns a string that contain a connection string pair that is workstation id tag and its value
        /// </summary>
        /// <returns>string</returns>
        public string GetWorkstationId()
        {
            if (workstationId.Trim().Length > 0)
                return "workstation id=" + workstationId.Trim() + ";";
            else
                return "";
		}
		/// <summary>
		/// This property gets or sets the data source value
		/// </summary>
		public string DataSource {
			set {
				dataSource = value;
			}
			get {
				return dataSource;
			}
		}
        /// <summary>
        /// this function returns a string that contain a connection string pair that is dataSource tag and its value
        /// </summary>
        /// <returns>string</returns>
        public string GetDataSource()
        {
            if (dataSource.Trim().Length > 0)
                return "data source=" + dataSource.Trim() + ";";
            else
                return "";
		}

		/// <summary>
		/// This property gets or sets the persist security info value
		/// </summary>
		public string PersistSecurityInfo {
			set {
				persistSecurityInfo = value;
			}
			get {
				return persistSecurityInfo;
			}
		}
        /// <summary>
        /// this function returns a string that contain a connection string pair that is persist security info tag and its value
        /// </summary>
        /// <returns>string</returns>
		public string GetPersistSecurityInfo() {
			if (persistSecurityInfo.Trim().Length > 0)
				return "persist security info=" + persistSecurityInfo.Trim() + ";";
			else
				return "";
		}
		/// <summary>
		/// This property gets or sets the initial catalog value
		/// </summary>
		public string InitialCatalog {
			set {
				initialCatalog = value;
			}
			get {
				return initialCatalog;
			}
		}
        /// <summary>
        /// this function returns a string that contain a connection string pair that is initial catalog tag and its value
        /// </summary>
        /// <returns>string</returns>
		public string GetInitialCatalog() {
            if (initialCatalog.Trim().Length > 0)
            {
                return "initial catalog=" + initialCatalog.Trim() + ";";
            }
            else
            {
                return "";
            }
		}
		/// <summary>
		/// This property gets or sets the user id value
		/// </summary>
		public string UserId {
			set {
				userId = value;
			}
			get {
				return userId;
			}
		}
        /// <summary>
        /// this function returns a string that contain a connection string pair that is user id tag and its value
        /// </summary>
        /// <returns>string</returns>
		public string GetUserId() {
            if (userId.Trim().Length > 0)
            {
                return "User ID=" + userId.Trim() + ";";
            }
            else
            {
                return "";
            }
		}
		/// <summary>
		/// This property gets or sets the password value
		/// </summary>
		public string Password {
			set {
				password = value;
			}
			get {
				return password;
			}
		}
        /// <summary>
        /// this function returns a string that contain a connection string pair that is password tag and its value
        /// </summary>
        /// <returns>string</returns>
        public string GetPassword()
        {
            if (password.Trim().Length > 0)
            {
                return "Password=" + password.Trim() + ";";
            }
            else
            {
                return "";
            }
		}

		/// <summary>
		/// connstructor 
		/// </summary>
		public ConnectionString(Hashtable pTable) {
            // A null table keeps every default. Only keys that are present override. Note the
            // table keys "passwordId" and "intergratedSecurity", which differ from the XML
            // attribute names.
            if (pTable != null)
            {
                if (pTable.ContainsKey("dataSource"))
                {
                    dataSource = pTable["dataSource"].ToString();
                }
                if (pTable.ContainsKey("initialCatalog"))
                {
                    initialCatalog = pTable["initialCatalog"].ToString();
                }
                if (pTable.ContainsKey("userId"))
                {
                    userId = pTable["userId"].ToString();
                }
                // The password taken from the table is stored as given, with no decryption step.
                if (pTable.ContainsKey("passwordId"))
                {
                    password = pTable["passwordId"].ToString();
                }
                if (pTable.ContainsKey("persistSecurityInfo"))
                {
                    persistSecurityInfo = pTable["persistSecurityInfo"].ToString();
                }
                if (pTable.ContainsKey("workstationId"))
                {
                    workstationId = pTable["workstationId"].ToString();
                }
                if (pTable.ContainsKey("packetSize"))
                {
                    packetSize = pTable["packetSize"].ToString();
                }
                if (pTable.ContainsKey("intergratedSecurity"))
                {
                    integratedSecurity = pTable["intergratedSecurity"].ToString();
                }
            }
		}

		/// <summary>
		/// function overrides to string to format and return connection string
		/// </summary>
		/// <returns>string</returns>
		public override string ToString() {
			// Pairs are written in a fixed order. Each Get method adds its own trailing ';', so
			// the result ends with ';' unless every part is empty.
			return GetWorkstationId()+GetPacketSize()+GetIntegratedSecurity()+GetDataSource()+GetPersistSecurityInfo()+GetInitialCatalog()+GetUserId()+GetPassword();
		}

		/// <summary>
		/// this property return a xml node that represent a xml that contain connecton string info
		/// </summary>
		public XmlNode XmlSettings {
			get {
				XmlNode dbConnectionXmlNode = Utils.GetXmlElement("dbConnection");
				dbConnectionXmlNode.Attributes.Append(Utils.GetXmlAttribute("workstationId",WorkstationId));
				dbConnectionXmlNode.Attributes.Append(Utils.GetXmlAttribute("packetSize",PacketSize));
				dbConnectionXmlNode.Attributes.Append(Utils.GetXmlAttribute("integratedSecurity",IntergratedSecurity));
				dbConnectionXmlNode.Attributes.Append(Utils.GetXmlAttribute("dataSource",DataSource));
				dbConnectionXmlNode.Attributes.Append(Utils.GetXmlAttribute("persistSecurityInfo",PersistSecurityInfo));
				dbConnectionXmlNode.Attributes.Append(Utils.GetXmlAttribute("initialCatalog",InitialCatalog));
				dbConnectionXmlNode.Attributes.Append(Utils.GetXmlAttribute("userId",UserId));
				// A blank password is written as an empty attribute rather than encrypted, so the
				// setter's decrypt of "" is expected to fail and fall back to "".
				if(Password.Trim().Length >0)
					dbConnectionXmlNode.Attributes.Append(Utils.GetXmlAttribute("password",Utils.EncryptString(Password)));
				else
					dbConnectionXmlNode.Attributes.Append(Utils.GetXmlAttribute("password",""));
				return dbConnectionXmlNode;
			} 
			set {
				// Every attribute must be present. A missing one makes Attributes[...] return
				// null, and reading .Value then throws.
				workstationId = value.Attributes["workstationId"].Value;
				packetSize = value.Attributes["packetSize"].Value;
				integratedSecurity = value.Attributes["integratedSecurity"].Value;
				dataSource = value.Attributes["dataSource"].Value;
				persistSecurityInfo = value.Attributes["persistSecurityInfo"].Value;
				initialCatalog = value.Attributes["initialCatalog"].Value;
				userId = value.Attributes["userId"].Value;
				string tmpPassword = value.Attributes["password"].Value;
				try {
					// If decryption fails, the password becomes empty instead of stopping the
					// load. The other fields are already assigned by then.
					Password = Utils.DecryptString(value.Attributes["password"].Value);
				} 
				catch(Exception) {
					Password ="";
				}
			} 
		}
	}
}
