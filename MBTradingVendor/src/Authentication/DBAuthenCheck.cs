/*
 * Checks a login and password against SQL Server stored procedures and, on success, returns a
 * short XML-like string of the user's accounts and routes. Every query shares one SqlConnection.
 * Authenticate takes the instance lock, connects through RemakeConnection when needed, runs a
 * login procedure, and then fetches the accounts. RemakeConnection also reloads the bit-to-route
 * table that BitMapToString uses to turn the login row's bitmap into route names. The login and
 * account helpers each try twice, reconnecting after an exception.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace DalriRia.Authentication
{
    public class DBAuthenCheck : IDisposable, IAuthenticate
    {
        /// <summary>
        /// Maps an int permission bit to a route name. A failed reconnect clears it, so route
        /// strings then come out empty.
        /// </summary>
        private Hashtable _bitMap = new Hashtable();//define the bitmap for trade perms

        /// <summary>
        /// One connection for every query; null means none is held.
        /// </summary>
        private SqlConnection conn = null;
        private const string logname="WEB Client";

        private ConnectionString connString;

        public DBAuthenCheck(ConnectionString connectString)
        {
            connString = connectString;

            try
            {
                // Registering the source can fail, for example without the rights to create one;
                // the empty catch keeps construction from failing.
                if (!System.Diagnostics.EventLog.SourceExists(logname))
                {
                    System.Diagnostics.EventLog.CreateEventSource(logname, "Event Log");
                }
            }
            catch { }
        }

        #region IDispose member

        //IDispose
        public void Dispose()
        {
            // Errors on close are ignored, and conn is not cleared, so IsConnected still reports
            // true afterwards.
            try
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
            catch { }
        }

        #endregion

        #region doproclogin
        /// <summary>
        /// Runs spc_doLogin with the encrypted password and counts any returned row as success.
        /// After two failed attempts it returns false, the same result as a rejected login.
        /// </summary>
        private bool doproclogin(string username, string password)
        {
            for(int j=1;j<=2;j++){
                try
                {
                    SqlCommand cmd = new SqlCommand();
                    cmd.CommandText = "[spc_doLogin]";
                    cmd.CommandType = System.Data.CommandType.StoredProcedure;
                    cmd.Connection = conn;
                    cmd.Parameters.Add(new SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.ReturnValue, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Current, null));
                    cmd.Parameters.Add(new SqlParameter("@user", System.Data.SqlDbType.VarChar, 15));
                    cmd.Parameters.Add(new SqlParameter("@password", System.Data.SqlDbType.VarChar, 128));
                    cmd.Parameters.Add(new SqlParameter("@hosttype", System.Data.SqlDbType.Int, 4));
                    cmd.Parameters["@user"].Value = username;
                    cmd.Parameters["@password"].Value = MIROLIAPasswordEncryptor.EncryptPassCOM(password);
                    cmd.Parameters["@hosttype"].Value = 0;

                    System.Data.SqlClient.SqlDataReader dr = cmd.ExecuteReader();
                    Boolean ret = dr.HasRows;
                    cmd.Dispose();

                    dr.Close();
                    return ret;
                }
                catch (Exception e)
                {
                    // Authenticate already holds this lock on the same thread, and C# locks are
                    // re-entrant, so this does not block.
                    lock (this)
                    {
                        RemakeConnection();
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Runs spc_doLoginWithAccounts and passes the first column of the first row, an int
        /// bitmap, through BitMapToString into routestr, filtered by routeList unless it is null.
        /// EncryptPwd decides whether the password is encrypted first. routestr keeps its incoming
        /// value when no row comes back.
        /// </summary>
        private bool doproclogin(string username, string password, ref string routestr, List<string> routeList, Boolean EncryptPwd)
        {
            for (int j = 1; j <= 2; j++)
            {
                try
                {
                    SqlCommand cmd = new SqlCommand();
                    cmd.CommandText = "[spc_doLoginWithAccounts]";
                    cmd.CommandType = System.Data.CommandType.StoredProcedure;
                    cmd.Connection = conn;
                    cmd.Parameters.Add(new SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.ReturnValue, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Current, null));
                    cmd.Parameters.Add(new SqlParameter("@user", System.Data.SqlDbType.VarChar, 15));
                    cmd.Parameters.Add(new SqlParameter("@password", System.Data.SqlDbType.VarChar, 128));
                    cmd.Parameters.Add(new SqlParameter("@hosttype", System.Data.SqlDbType.Int, 4));
                    cmd.Parameters["@user"].Value = username;
                    if (EncryptPwd)
                        cmd.Parameters["@password"].Value = MIROLIAPasswordEncryptor.EncryptPassCOM(password);
                    else
                        cmd.Parameters["@password"].Value = password;
                    cmd.Parameters["@hosttype"].Value = 0;

                    System.Data.SqlClient.SqlDataReader dr = cmd.ExecuteReader();
                    Boolean ret = dr.HasRows;
                    cmd.Dispose();

                    if (dr.HasRows)
                    {
                        if (dr.Read())
                        {
                            // A non-int or DBNull first column makes this cast throw, which leads
                            // to a reconnect and a second attempt.
                            routestr = BitMapToString((int)dr.GetValue(0), routeList);
                        }
                    }

                    dr.Close();
                    return ret;
                }
                catch (Exception e)
                {
                    lock (this)
                    {
                        RemakeConnection();
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Keeps each route name whose key shares a set bit with bitmap and, if allowedRouteList is
        /// given, also appears in that list. Example: the map {1:"A", 2:"B", 4:"C"} with bitmap 5
        /// gives "A,C" or "C,A", since Hashtable order is not key order.
        /// </summary>
        private string BitMapToString(int bitmap, List<string> allowedRouteList)
        {
            Hashtable qwerty1 = _bitMap;
            string ret = "";
            int v;
            foreach (DictionaryEntry item in qwerty1)
            {
                v = (int)item.Key;
                if (allowedRouteList != null)
                {
                    if (((v & bitmap) > 0) && allowedRouteList.Contains(item.Value.ToString()))
                        ret = ret + item.Value + ",";//construct the comma-separated route list
                }
                else if ((v & bitmap) > 0) ret = ret + item.Value + ",";//construct the comma-separated route list
            }
            // Drops the trailing comma; with no match the result stays "".
            if (ret.Length > 0) ret = ret.Remove(ret.Length - 1);
            return ret;
        }

        /// <summary>
        /// Turns each row of sp_GetPermedAccounts into columns 1 to 4 joined by colons, skipping
        /// column 0: the row (x, "A1", "B", 0, 7) gives "A1:B:0:7". No rows give an empty list;
        /// null means both attempts threw.
        /// </summary>
        private System.Collections.ArrayList getAccountList(string username)
        {
            for (int j = 1; j <= 2; j++)
            {
                try
                {
                    SqlCommand cmd = new SqlCommand();
                    cmd.CommandText = "[sp_GetPermedAccounts]";
                    cmd.CommandType = System.Data.CommandType.StoredProcedure;
                    cmd.Connection = conn;
                    cmd.Parameters.Add(new SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.ReturnValue, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Current, null));
                    cmd.Parameters.Add(new SqlParameter("@login", System.Data.SqlDbType.VarChar, 15));
                    cmd.Parameters["@login"].Value = username;

                    System.Data.SqlClient.SqlDataReader dr = cmd.ExecuteReader();
                    ArrayList accountList = new ArrayList();
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            string buf = "";
                            // A DBNull column adds an empty string, so a DBNull in column 2 gives
                            // "A1::0:7".
                            for (int i = 1; i < 5; i++)
                            {
                                buf = buf + dr.GetValue(i) + ":";
                            }
                            buf = buf.Remove(buf.Length - 1, 1);
                            accountList.Add(buf);
                        }
                    }
                    dr.Close();
                    cmd.Dispose();

                    return accountList;
                }
                catch (Exception e)
                {
                    lock (this)
                    {
                        RemakeConnection();
                    }
                }
            }
            return null;
        }

        #endregion

        #region IAuthenticate Members

        /// <summary>
        /// After a login with the encrypted password, returns
        /// "&lt;accounts&gt;...&lt;/accounts&gt;&lt;routes&gt;...&lt;/routes&gt;". Only returned
        /// accounts that are also in accountList are kept, each followed by a comma, so the entries
        /// of accountList must use the colon-joined form that getAccountList builds. Routes are
        /// limited to routeList. Returns null if the login fails or if the account query throws on
        /// both attempts.
        /// </summary>
        public string Authenticate(string login, string password, List<string> accountList, List<string> routeList)
        {
            lock (this)
            {
                if (!IsConnected) //later to facilitate dynamic table refreshing
                {
                    RemakeConnection();
                }

                string affDom = "";
                if (doproclogin(login, password, ref affDom, routeList, true))
                {
                    ArrayList retAccts = getAccountList(login);

                    if (retAccts != null)
                    {
                        string _accountList = "<accounts>";
                        for (int i = 0; i < retAccts.Count; i++)
                        {
                            string acct = retAccts[i].ToString();

                            if (accountList.Contains(acct))
                            {
                                _accountList += (acct + ",");
                            }
                        }

                        return _accountList + "</accounts><routes>" + affDom + "</routes>";
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Same flow, but the password is sent as given, routes are not filtered, every account is
        /// kept, and the accounts go in an AcctMRU element.
        /// </summary>
        public string Authenticate(string login, string password)
        {
            lock (this)
            {
                if (!IsConnected) //later to facilitate dynamic table refreshing
                {
                    RemakeConnection();
                }

                string affDom = "";
                if (doproclogin(login, password, ref affDom, null, false))
                {
                    ArrayList retAccts = getAccountList(login);

                    if (retAccts != null)
                    {
                        // "A,B" becomes "<A/><B/>".
                        affDom = "<" + affDom.Replace(",", "/><") + "/>";
                        string _accountList = "<AcctMRU>";
                        for (int i = 0; i < retAccts.Count; i++)
                        {
                            string acct = retAccts[i].ToString();
                            _accountList += (acct + ",");
                        }

                        return _accountList + "</AcctMRU><MiroliaRoutes>" + affDom + "</MiroliaRoutes>";
                    }
                }

                return null;
            }
        }

        #endregion

        /// <summary>
        /// True whenever a connection object is held, even if that connection has since dropped; a
        /// dead link shows up as a query exception and a retry.
        /// </summary>
        public Boolean IsConnected
        {
            get
            {
                return !(conn == null);
            }
        }

        /// <summary>
        /// Closes any old connection, opens a new one from connString, and reloads the permission
        /// map; if opening fails, conn becomes null and the map is cleared. Returns whether a
        /// connection is now held. Every call made from within this class holds lock(this), so
        /// those calls never swap conn at the same time.
        /// </summary>
        public Boolean RemakeConnection()
        {
            //try to close connection 
            try
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
            catch (Exception e) { }

            //try to open connection
            try
            {
                conn = new SqlConnection(connString.ToString());
                conn.Open();
            }
            catch
            {
                conn = null;
            } //try to open connection

            if (conn != null) BuildTradePermsBitMap();
            else _bitMap.Clear();

            return (!(conn==null));
        }

        /// <summary>
        /// Loads tradePerms_map, with column 0 as the bit and column 1 as the name, into a fresh
        /// table. That table is assigned to _bitMap only after every row is added, so a cast
        /// failure or a repeated bit, which Hashtable.Add rejects, keeps the old map.
        /// </summary>
        private void BuildTradePermsBitMap()
        {
            Hashtable i5 = new Hashtable();
            for (int j = 1; j <= 2; j++)
            {
                try
                {
                    SqlDataAdapter da = new SqlDataAdapter("select * from tradePerms_map", conn);
                    System.Data.DataSet ds = new System.Data.DataSet();
                    System.Data.DataTable dt = new System.Data.DataTable();

                    da.Fill(dt);
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        i5.Add((int)dt.Rows[i].ItemArray.GetValue(0), (string)dt.Rows[i].ItemArray.GetValue(1));
                    }
                    dt.Dispose();
                    da.Dispose();
                    _bitMap = i5;
                }
                catch (Exception e) {
                }
            }
        }

        public ConnectionString ConnectionString
        {
            get
            {
                return connString;
            }
            set
            {
                connString = value;
            }
        }

        public string GetConnectionString
        {
            get
            {
                return connString.ToString();
            }
        }
    }
}
