/*
 * Maps a vendor name to login parameter tables and stream objects for an offline setup, holding no
 * state of its own beyond the emulator singletons it reads. Login parameters come from the
 * emulator only for "EMULATOR", with three keys removed; the quote, order and history getters
 * differ only in the fixed port they pass. The stream getters resolve the name through GetEmulator
 * to the emulator's Instance or TestInstance and hand that object back as the requested stream
 * interface. "OFFLINELOADER" is handled only by the history getter, news getters always return
 * null, and unrecognised names yield null.
 */
using System;
using System.Collections;
using VeldeVo.Emulator;

namespace Vendor
{
	/// <summary>
	/// Offline VendorServices class.
	/// </summary>
	//-------------------------------------------------------------------------
	public class VendorServices
	{
		//-------------------------------------------------------------------------
		/// <summary>
		/// Get Login Parameters
		/// </summary>
		//-------------------------------------------------------------------------
		private static Hashtable GetLoginParameters(string name, int port)
		{
			// Only "EMULATOR" matches here, so "TESTER", "OFFLINELOADER", null or any other name
			// gets no login parameters and returns null.
			switch(name)
			{
				case "EMULATOR":
					Hashtable parameters = TradeServerEmulator.Instance.GetLoginParameters(port);
					// Remove changes the table the emulator returned, leaving only the remaining
					// keys for the caller; removing a key that is absent is a no-op, so these
					// lines never fail on a missing entry.
					parameters.Remove("address");
					parameters.Remove("password");
					parameters.Remove("useSSL");
					return parameters;
			}
			return null;
		}

		//-------------------------------------------------------------------------
		/// <summary>
		/// Get Quote Login Parameters
		/// </summary>
		/// <param name="name">name</param>
		/// <returns>hashtable</returns>
		//-------------------------------------------------------------------------
		public static Hashtable GetQuoteLoginParameters(string name)
		{
			// Each public getter passes its own fixed port to the shared helper: 1 for quotes, 7
			// for orders and 4 for history.
			return GetLoginParameters(name, 1);
		}

		//-------------------------------------------------------------------------
		/// <summary>
		/// Get Order Login Parameters
		/// </summary>
		/// <param name="name">name</param>
		/// <returns>hashtable</returns>
		//-------------------------------------------------------------------------
		public static Hashtable GetOrderLoginParameters(string name)
		{
			return GetLoginParameters(name, 7);
		}

		//-------------------------------------------------------------------------
		/// <summary>
		/// Get History Login Parameters
		/// </summary>
		/// <param name="name">name</param>
		/// <returns>hashtable</returns>
		//-------------------------------------------------------------------------
		public static Hashtable GetHistoryLoginParameters(string name)
		{
			return GetLoginParameters(name, 4);
		}

		//-------------------------------------------------------------------------
		/// <summary>
		/// Get News Login Parameters
		/// </summary>
		/// <param name="name">name</param>
		/// <returns>hashtable</returns>
		//-------------------------------------------------------------------------
		public static Hashtable GetNewsLoginParameters(string name)
		{
			// The name is ignored; there are never news login parameters for this vendor.
			return null;
		}

		//-------------------------------------------------------------------------
		/// <summary>
		/// Return the name of the vendor.
		/// </summary>
		//-------------------------------------------------------------------------
		public static string Name { get { return "Offline"; } }

		//-------------------------------------------------------------------------
		/// <summary>
		/// Return the name of vendors.
		/// </summary>
		//-------------------------------------------------------------------------
		public static string[] VendorNames { get {return new string[] { VeldeVo.Emulator.TradeServerEmulator.EMULATOR_NAME, VeldeVo.Emulator.TradeServerEmulator.TESTER_NAME, "OFFLINELOADER" }; } }

		//-------------------------------------------------------------------------
		/// <summary>
		/// Get the emulator by name.
		/// </summary>
		//-------------------------------------------------------------------------
		private static VeldeVo.Emulator.TradeServerEmulator GetEmulator(string name)
		{
			VeldeVo.Emulator.TradeServerEmulator tsEmulator;

			// Any exception raised while fetching Instance or TestInstance is caught and turned
			// into null, so callers see an emulator failure the same way as an unknown name.
			try
			{
				switch (name)
				{
					case "EMULATOR":
						tsEmulator = VeldeVo.Emulator.TradeServerEmulator.Instance;
						break;
					case "TESTER":
						tsEmulator = VeldeVo.Emulator.TradeServerEmulator.TestInstance;
						break;
					default:
						tsEmulator = null;
						break;
				}
			}
			catch (Exception)
			{
				tsEmulator = null;
			}

			return tsEmulator;
		}

		//---------------------------------------------------------------------------
		// Returns a quote connection stream. Used by FEED.
		// The stream implements com.bravoro.zendetro.commons.connection.IQuoteStream
		//
		// PARAMS:
        // name: The stream name
		//---------------------------------------------------------------------------
		public static com.bravoro.zendetro.commons.connection.IQuoteStream GetQuoteStream(string name)
		{
            // Returns null for names other than "EMULATOR" and "TESTER" or when the emulator
            // lookup fails, so callers must check the result before use.
            return GetEmulator(name);
        }

		//---------------------------------------------------------------------------
		// Ditto order stream
		//---------------------------------------------------------------------------
		public static com.bravoro.zendetro.commons.connection.IOrderStream GetOrderStream(string name)
		{
            return GetEmulator(name);
        }

		//---------------------------------------------------------------------------
		// Ditto for history stream
		//---------------------------------------------------------------------------
		public static com.bravoro.zendetro.commons.connection.IHistoryStream GetHistoryStream(string name)
		{
			// Checked before GetEmulator, which has no case for this name and would return null; a
			// new processor is created on every call, unlike the shared emulator instances.
			if (name == "OFFLINELOADER")
				return new GARRIVIKHistoryOfflineProcessor();

            return GetEmulator(name);
        }

		//---------------------------------------------------------------------------
		// Ditto for news stream
		//---------------------------------------------------------------------------
		public static com.bravoro.zendetro.commons.connection.INewsStream GetNewsStream(string name)
		{
			// News streams are never provided, whatever the name.
			return null;
		}
    }
}
