/*
 * Builds a semicolon-separated FIX-style header from a template by filling in placeholders for
 * length, message type, login and a SHA-256 hex digest of the password.
 */
using System.Text;
using System;
using System.Security.Cryptography;



namespace Vendor.data
{   
    class SessionClient
    {
        const string header = "8=FIX.4.2;9=[length];35=[type];49=[login];50=[password];";

		/// <summary>
		/// Length of the template with its placeholders still in place, not of a filled header.
		/// </summary>
		static internal int getHeaderLength()
		{
			return header.Length;
		}
        
		private static string HeaderMsgType(DalriRia.HeaderType type)
        {
            // Only HistoryRequest maps to "h"; any other type leaves the field empty.
            string result = DalriRia.HeaderType.HistoryRequest.Equals(type) ? "h" : "";

            return result;
        }
		
        static internal string GetMessageHeader(int length, DalriRia.HeaderType mType, string user, string pswd)
        {
            string msg = header;
            // The length is written as the caller gives it; it is not computed from the message.
            msg = msg.Replace("[length]", length.ToString());
            msg = msg.Replace("[type]", HeaderMsgType(mType));
            msg = msg.Replace("[login]", user);
            // The header carries the password only as the hex string of the SHA-256 hash of its
            // UTF-8 bytes; a null password throws here.
            SHA256Managed hashstring = new SHA256Managed();
            pswd = CommonLib.Services.ByteArrayToHexString(
                hashstring.ComputeHash(Encoding.UTF8.GetBytes(pswd)), false);
            msg = msg.Replace("[password]", pswd.ToString());
            return msg;
        }
    }
}
