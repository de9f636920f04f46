/*
 * Static helpers for network and hex work. They close sockets while ignoring errors, split
 * "host:port" strings (taken directly or from a parameter table) into an address and a port, and
 * convert between hex strings and byte arrays. The class cannot be instantiated.
 */
using System;
using System.Collections;
using System.Net.Sockets;
using System.Text;
using System.Security.Cryptography;

namespace CommonLib {
	public class Services
	{
		private Services() {
		}

		/// <summary>
		/// Both steps swallow exceptions. This lets an already closed or half-closed socket be
		/// passed in without the caller handling errors.
		/// </summary>
		public static void CloseSocket(Socket socket) {
			try {
				socket.Shutdown(SocketShutdown.Both);
			}
			catch (Exception) {
			}
			try {
				socket.Close();
			}
			catch (Exception) {
			}
		}

		/// <summary>
		/// "host" gives port 80 and true. "host:8080" gives 8080 and true. "a:b:c" returns false.
		/// "host:x" also returns false, but the address has already been set to "host" by then.
		/// </summary>
		public static bool GetAddress(string connectTo, ref string address, ref int port) {
			string[] tokens = connectTo.Split(':');
			if (tokens.Length == 1) {
				address = tokens[0];
    			port = 80; // default value for HTTP requests
				return true;
			}
			if (tokens.Length == 2) {
				try {
    				address = tokens[0];
					port = Int32.Parse(tokens[1]);
					return true;
				}
				catch (Exception) {}
			}
			return false;
		}

    	public static bool GetAddress(Hashtable paramTable, ref string address, ref int port) {
    		// Reads the "address" entry. A missing entry returns false, and address and port are
    		// left unchanged.
    		string connectTo = (string)paramTable["address"];
    		if (connectTo == null) {
    			return false;
    		}
    		return GetAddress(connectTo, ref address, ref port);
    	}
    
		/// <summary>
		/// An odd-length string is treated as if it had a leading '0'. For "abc", the length is
		/// rounded up to 4, giving 2 bytes. Pairs are read from the right: "bc" gives 0xBC at index
		/// 1, then from == 0 gives GetByte('0','a') = 0x0A at index 0.
		/// </summary>
		public static byte[] HexStringToByteArray(string str) {
			int l = str.Length;
			if (l % 2 != 0) {
				l++;
			}
			byte[] toReturn = new byte[l / 2];
			int to = toReturn.Length - 1;
			for (int from = str.Length - 1; from >= 0; from -= 2) {
	    		if (from == 0) {
    				toReturn[to--] = GetByte('0', str[0]);
    			}
    			else {
    				toReturn[to--] = GetByte(str[from - 1], str[from]);
    			}
			}
			return toReturn;
		}
		
	    /// <summary>
	    /// Combines a high and a low hex digit (either case) into one byte, for example ('3','F')
	    /// gives 0x3F. Any other character throws.
	    /// </summary>
	    private static byte GetByte(char C1, char C2) {
	    	byte res = 0;
	    	if (C1 >='0' && C1 <='9') {
	    		res = (byte)((C1 - '0') << 4);
	    	}
			else if (C1 >='A' && C1 <='F') {
				res = (byte)((C1 - 'A' + 10) << 4);
			}
			else if (C1 >='a' && C1 <='f') {
				res = (byte)((C1 - 'a' + 10) << 4);
			}
			else {
				throw new Exception(
				" Services::GetByte. Invalid hex string format. ");
			}
	    	
			if (C2 >='0' && C2 <='9') {
				res |= (byte)(C2 - '0');
			}
			else if (C2 >='A' && C2 <='F') {
				res |= (byte)(C2 - 'A' + 10);
			}
			else if (C2 >='a' && C2 <='f') {
				res |= (byte)(C2 - 'a' + 10);
			}
			else {
				throw new Exception(
				" Services::GetByte. Invalid hex string format. ");
			}
			return res;
		}

		/// <summary>
		/// 0xAB gives table entries 10 and 11: "ab" when capitalize is false and "AB" when it is
		/// true.
		/// </summary>
		public static string ByteToHexStr(byte bt, bool capitalize) {
			if (capitalize == false) {
				return capital[bt/16] + capital[bt%16];
		}
			else {
				return capitalOrig[bt/16] + capitalOrig[bt%16];
	}
}

		public static string ByteArrayToHexString(byte[] array, bool capitalize) {
			// The capacity is exactly two characters per byte.
			StringBuilder ret = new StringBuilder(array.Length * 2);
			for (int i = 0; i < array.Length; i++) {
				ret.Append(ByteToHexStr(array[i], capitalize));
			}
			return ret.ToString();
        }
		
		private static string[] capital = {
			"0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "a", "b", "c", "d", "e", "f"
		};
		private static string[] capitalOrig = { 
			"0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "A", "B", "C", "D", "E", "F"
		};
	}
}
