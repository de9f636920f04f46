/*
 * Fetches price history for one symbol through a single request and reply, and turns the reply
 * into bars. GetHistory fills the request template, adds a session header and a checksum, and
 * sends it under a lock on this stream. It then splits the reply body into newline rows and pipe
 * columns. The requested period picks both the data type asked for and the row parser. Bars keep
 * reply order unless ReverseHistory is set, in which case each one is inserted at the front.
 */
using CommonLib;
using CommonLib.Net;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.util;
using Utils = com.bravoro.zendetro.util.Utils;
using System;
using System.Text;
using System.Collections;

namespace DalriRia
{
	public class MIROLIAFixHistoryStream : MIROLIAHistoryStream
	{
		private const string HISTORY_REQUEST_BODY = "55=[symbol];561=1;562=[datatype];563=[period];565=0;566=0;567=[count];568=0;";

		public MIROLIAFixHistoryStream(string name)
			: base(name)
		{
		}

		/// <summary>
		/// Examples: period 5 gives an intraday type and 300 seconds; 1440 gives a daily type and
		/// 1; 10080, 43200 and 518400 give -1, -2 and -3; any other period of 1440 or more leaves
		/// 0. symbolType 8 picks the trade type, any other value the quote type.
		/// </summary>
		private string PrepareHistoryRequest(string symbol, int symbolType, int period, int count)
		{
			string request = HISTORY_REQUEST_BODY;
			request = request.Replace("[symbol]", symbol);
			HistoryDataType dataType;
			int historicPeriod = 0;

			if (period == 0)
			{
				dataType = (symbolType == 8 ? HistoryDataType.TICK_HIST : HistoryDataType.TICK_QUOTE);
				historicPeriod = 0;
			}
			else if (period >= 1440)
			{
				dataType = (symbolType == 8 ? HistoryDataType.DAILY_TRADE : HistoryDataType.DAILY_QUOTE);
				switch (period)
				{
					case 1440:
						historicPeriod = 1;
						break;
					case 10080:
						historicPeriod = -1;
						break;
					case 43200:
						historicPeriod = -2;
						break;
					case 518400:
						historicPeriod = -3;
						break;
				}
			}
			else
			{
				dataType = (symbolType == 8 ? HistoryDataType.INTRA_TRADE : HistoryDataType.INTRA_QUOTE);
				historicPeriod = period * 60; // minutes --> seconds
			}

			request = request.Replace("[period]", historicPeriod.ToString());
			request = request.Replace("[datatype]", ((int)dataType).ToString());
			request = request.Replace("[count]", count.ToString());
			// The header is sized from the finished body, so it must follow every placeholder
			// replacement; the checksum covers header and body and goes last.
			string header = Vendor.data.SessionClient.GetMessageHeader(request.Length, HeaderType.HistoryRequest, FLogin, FPassword); 
			string message = header + request;
			string checkSum = FixFactory.GenerateCheckSum(message);
			message += checkSum;
			return message;
		}

		private DataBuffer SendRequest(string host, int port, string request)
		{
			byte[] buffer = new byte[request.Length];
			BaseStruct.SetString(buffer, 0, request.Length, request);
			return SendHistoryRequest(host, port, buffer);
		}

		#region Implemetation of IQuoteStream 
		public override ArrayList GetHistory(string symbol, int historyType, int period, int count, long from, ReloadHistoryParams historyParams)
		{
			string request = PrepareHistoryRequest(symbol, historyType, period, count);
			DataBuffer buffer = null;
			// The lock lets one history exchange run at a time per stream; parsing happens outside
			// it.
			lock (this)
			{
				buffer = SendRequest(FHost, FPort, request);
			}
			try
			{
				// A null or empty reply, or a parsing exception, which is logged, makes GetHistory
				// return null, not an empty list.
				if (buffer != null && buffer.Length > 0)
				{
					return ParseBaseIntervals(buffer, symbol, period) as ArrayList;
				}
			}
			catch (Exception e)
			{
				Utils.log("MBInterface BaseInterval[] GetHistory() threw exception {0} ", e.Message);
			}

			return null;
		}

		public int GetHistoryMessageLength(int bodyLength)
		{
			return Vendor.data.SessionClient.getHeaderLength() + bodyLength + FixTrailerWriter.GetTrailerLength();
		}

		private ArrayList ParseBaseIntervals(DataBuffer buffer, string symbol, int period)
		{
			ArrayList result = new ArrayList();
			byte[] resultBuffer = buffer.GetBytes();
			byte[] bytesbodyStart = new FixTag(35, FixConstants.HISTORY_RESPONSE).ToByteArray();
			int indBodyStart = buffer.SearchBytes(bytesbodyStart) + 10; // ==> Skipping header...
			string reponseBody = "";
			BaseStruct.GetString(resultBuffer, indBodyStart, resultBuffer.Length - indBodyStart, ref reponseBody);
			string[] rows = reponseBody.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);

			foreach (string row in rows)
			{
				// Removing empty entries shifts columns: a row like a||b yields two columns, not
				// three, and each parser reads fixed indexes.
				string[] columns = row.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
				BaseInterval interval = null;
				// Period 0 rows are ticks, read by ParseDayInterval from at least four columns.
				if (period == 0)
				{
					interval = ParseDayInterval(columns);
				}
				else if (com.bravoro.zendetro.cash.Periods.IsIntraday(period))
				{
					interval = ParseIntradayInterval(columns, period);
				}
				else // IsLongterm(period)
				{
					interval = ParseLongtermInterval(columns, period);
				}

				if (interval != null)
				{
					if (ReverseHistory)
						result.Insert(0, interval);
					else
						result.Add(interval);
				}
			}
			return result;
		}

		private BaseInterval ParseLongtermInterval(string[] columns, int period)
		{
			// Columns: a yyyyMMdd date, four prices stored in order into data[1], data[3], data[4]
			// and data[2], then an integer volume. A bad date uses the fallback date in the catch;
			// a failed price parse leaves that price and the later ones at 0; a non-integer volume
			// stays 0.
			double[] data = new double[6];
			if (columns.Length >= 6)
			{
				DateTime timeStamp = DateTime.Now;
				try
				{
					int y = int.Parse(columns[0].Substring(0, 4));
					int m = int.Parse(columns[0].Substring(4, 2));
					int d = int.Parse(columns[0].Substring(6, 2));
					timeStamp = new DateTime(y, m, d);
				}
				catch (Exception)
				{
					timeStamp = new DateTime(1970, 1, 1);
				}
				
				data[0] = timeStamp.Ticks;
				try
				{
					data[1] = Utils.ParseDouble(columns[1]);
					data[3] = Utils.ParseDouble(columns[2]);
					data[4] = Utils.ParseDouble(columns[3]);
					data[2] = Utils.ParseDouble(columns[4]);
				}
				catch (Exception)
				{
				}
				int vol = 0;
				if (int.TryParse(columns[5], out vol))
				{
					data[5] = vol;
				}
				BaseInterval bar = new BaseInterval(data, period, 0);
				return bar;
			}
			return null;
		}

		private BaseInterval ParseIntradayInterval(string[] columns, int period)
		{
			// Like the long-term parser, but column 0 is integer seconds passed to
			// Utils.getNetTimeFromSeconds; an unparsable time leaves data[0] at 0.
			double[] data = new double[6];
			if (columns.Length >= 6)
			{
				int seconds = 0;
				if (int.TryParse( columns[0],out seconds))
				{
					data[0] = Utils.getNetTimeFromSeconds(seconds);
				}
				try
				{
					data[1] = Utils.ParseDouble(columns[1]);
					data[3] = Utils.ParseDouble(columns[2]);
					data[4] = Utils.ParseDouble(columns[3]);
					data[2] = Utils.ParseDouble(columns[4]);
				}
				catch (Exception)
				{
				}
				int vol = 0;
				if (int.TryParse(columns[5], out vol))
				{
					data[5] = vol;
				}
				BaseInterval bar = new BaseInterval(data, period, 0);
				return bar;
			}
			return null;
		}
		
		private BaseInterval ParseDayInterval(string[] columns)
		{
			// Columns: side letter, integer seconds, price, integer volume. T or B stores the
			// price in data[1], A stores it in data[2], and any other letter stores it in neither.
			double[] data = new double[6];
			if (columns.Length >= 4)
			{
				int seconds = 0;
				if (int.TryParse(columns[1],out seconds))
				{
					data[0] = Utils.getNetTimeFromSeconds(seconds);
				}
				try
				{
					double val = Utils.ParseDouble(columns[2]);
					if (columns[0] == "T" || columns[0] == "B")
					{
						data[1] = val;
					}
					else if (columns[0] == "A")
					{
						data[2] = val;
					}
				}
				catch (Exception)
				{
				}
				int vol = 0;
				if (int.TryParse(columns[3],out vol))
				{
					data[5] = vol;
				}
				BaseInterval bar = new BaseInterval(data, 0, 0);
				return bar;
			}
			return null;
		}
		#endregion
	}
}
