/*
 * Builds outgoing messages: each static method passes a one-character message type and a flat
 * array of tag and value pairs to MIROLIAMessage.Create. The logon variants differ in how the
 * password is sent, and subscribe and unsubscribe share one mapping from service flags to a quote
 * service code.
 */
using CommonLib;
using System;
using System.Security.Cryptography;
using System.Text;

namespace DalriRia
{
	/**
	* The factory helps sending massages to clients
	* It serializes the outgoing massage from clients to FIH format
	*/
	public class MiroliaFixOutMessageFactory
	{
		public static MIROLIAMessage GetFixHeartbeatMessage(string login)
		{
			return MIROLIAMessage.Create('9', new object[]{"100",login});
		}
		
		/// <summary>
		/// The password goes through MIROLIAPasswordEncryptor.EncryptPassCOM under tag 133, and
		/// memberId is sent as its decimal text.
		/// </summary>
		public static MIROLIAMessage GetFixLogonMessage(string login,string password,int memberId,string hostVersion)
		{
			return MIROLIAMessage.Create('L',new object[]{"100",login,
			                                         "133",MIROLIAPasswordEncryptor.EncryptPassCOM(password),
			                                         "124",hostVersion,
			                                         "123", memberId.ToString(),
			                                         "122","11.0.0.1",
			                                         "124","11.0.0.1"});	
		}

		public static MIROLIAMessage GetFixLogonMessageSimple(string login, string password, string encryption)
		{
			// encryption must match NO_HASH, MIROLIA_HASH or SHA256 exactly, including case; any
			// other value, null included, throws. MIROLIA_HASH sends only login and tag 133,
			// without tags 122 and 124.
			switch (encryption)
			{
				case "NO_HASH":
					{
						return MIROLIAMessage.Create('L', new object[] { "100", login, "101", password,
															 "122","11.0.0.1",
															 "124","11.0.0.1"});
					}
				case "MIROLIA_HASH":
					{
						return MIROLIAMessage.Create('L', new object[] { "100", login,
															 "133", MIROLIAPasswordEncryptor.EncryptPassCOM(password) });
					}
				case "SHA256":
					{
						// Login and password are both replaced by the hex text of the SHA-256 hash
						// of their UTF-8 bytes, so the server receives neither value as typed.
						SHA256Managed managed = new SHA256Managed();
						login = Services.ByteArrayToHexString(managed.ComputeHash(Encoding.UTF8.GetBytes(login)), false);
						password = Services.ByteArrayToHexString(managed.ComputeHash(Encoding.UTF8.GetBytes(password)), false);
						return MIROLIAMessage.Create('L', new object[] { "100", login, "101", password,
															 "122","11.0.0.1",
															 "124","11.0.0.1"});
					}
				default:
					throw new Exception("MiroliaFixOutMessageFactory::GetFixLogonMessageSimple throws an Exceprion. Invalid encryption parameter. ");

			}
		}

		/// <summary>
		/// Sends the password as plain text under tag 101, with no further tags.
		/// </summary>
		public static MIROLIAMessage GetFixLogonMessageSimple(string login, string password)
		{
			return MIROLIAMessage.Create('L', new object[] { "100", login, "101", password });
		}

		public static MIROLIAMessage GetFundamentalMessage(string symbol)
		{
			return MIROLIAMessage.Create('H', new object[]{ "2000", MIROLIAValues.VALUE_LEVEL_1,
													   "1003", symbol});
		}

		public static MIROLIAMessage GetSubscribeMessage(string symbol, int serviceFlags)
		{
			string serviceType = "";
			// Flags are matched by exact value, not as bits: 2 gives VALUE_LEVEL_2, 8 gives
			// VALUE_OPTIONS and 4 gives VALUE_TS. Anything else, including a combination such as
			// 6, gives VALUE_LEVEL_1.
			switch (serviceFlags)
			{
				case MIROLIAValues.TP_OPTIONS:
					serviceType = MIROLIAValues.VALUE_LEVEL_2;
					break;
				case 8:
					serviceType = MIROLIAValues.VALUE_OPTIONS;
					break;
				case MIROLIAValues.TP_FUTURES:
					serviceType = MIROLIAValues.VALUE_TS;
					break;
				default:
					serviceType = MIROLIAValues.VALUE_LEVEL_1;
					break;
			}
			return MIROLIAMessage.Create('S',new object[] { "1003", symbol, "2000", serviceType });	
		}
			
		/// <summary>
		/// Shares the flag mapping of GetSubscribeMessage, so equal flags name the same service
		/// code in both; the two switches must change together.
		/// </summary>
		public static MIROLIAMessage GetUnsubscribeMessage(string symbol, int serviceFlags)
		{
			string serviceType = "";
			switch (serviceFlags)
			{
				case MIROLIAValues.TP_OPTIONS:
					serviceType = MIROLIAValues.VALUE_LEVEL_2;
					break;
				case 8:
					serviceType = MIROLIAValues.VALUE_OPTIONS;
					break;
				case MIROLIAValues.TP_FUTURES:
					serviceType = MIROLIAValues.VALUE_TS;
					break;
				default:
					serviceType = MIROLIAValues.VALUE_LEVEL_1;
					break;
			}
			return MIROLIAMessage.Create('U',new object[] { "1003", symbol, "2000", serviceType });
		}

		private MiroliaFixOutMessageFactory()
		{
		}
	}
}
