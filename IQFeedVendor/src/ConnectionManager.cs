/*
 * Keeps four IQFNetStream connections, for level 1, level 2, history and options data, plus one
 * extra TCP Socket, all to one host. The constructor ties each stream to a BufferedProcessor, with
 * level 1 and level 2 sharing the quote one. It also ties each stream to a handler that reconnects
 * that stream when its ConnectionLost fires. The handlers reuse the host and ports stored by
 * Connect, and DisconnectAll clears the ports before it closes anything.
 */
using System;
using System.Net.Sockets;
using CommonLib;
using CommonLib.Net;
using com.bravoro.zendetro.util;
using Utils = com.bravoro.zendetro.util.Utils;

internal class ConnectionManager : IDisposable
{
	/// <summary>
	/// Replaced by a newly connected socket on each Connect in which all four streams succeed.
	/// </summary>
	private Socket socket;
	private IQFNetStream level1Stream;
	private IQFNetStream level2Stream;
	private IQFNetStream historyStream;
	private IQFNetStream optionsStream;
	private String address;
	private int[] ports;

	internal ConnectionManager(BufferedProcessor quoteProc, BufferedProcessor histProc, BufferedProcessor optionProc, String name) 
	{
		socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

		this.level1Stream = new IQFNetStream("IQFMsgProcessor::Level1::" + name);
		this.level1Stream.SetProcessor(quoteProc);
		this.level1Stream.ConnectionLost += new ConnectionLostDelegate(OnLevel1ConnectionLost);

		this.level2Stream = new IQFNetStream("IQFMsgProcessor::Level2::" + name);
		this.level2Stream.SetProcessor(quoteProc);
		this.level2Stream.ConnectionLost += new ConnectionLostDelegate(OnLevel2ConnectionLost);

		this.historyStream = new IQFNetStream("IQFMsgProcessor::History::" + name);
		this.historyStream.SetProcessor(histProc);
		this.historyStream.ConnectionLost += new ConnectionLostDelegate(OnHistoryConnectionLost);

		this.optionsStream = new IQFNetStream("IQFMsgProcessor::Options::" + name);
		this.optionsStream.SetProcessor(optionProc);
		this.optionsStream.ConnectionLost += new ConnectionLostDelegate(OnOptionsConnectionLost);
	}

	internal Socket GetSocket()
	{
		return socket;
	}

	internal IQFNetStream GetLevel1Stream()
	{
		return level1Stream;
	}

	internal IQFNetStream GetLevel2Stream()
	{
		return level2Stream;
	}

	internal IQFNetStream GetHistoryStream()
	{
		return historyStream;
	}

	internal IQFNetStream GetOptionsStream()
	{
		return optionsStream;
	}

	internal IQFNetStream[] GetStreams()
	{
		return new IQFNetStream[]{level2Stream, level1Stream, historyStream, optionsStream};
	}

	/// <summary>
	/// Uses the address and ports stored by Connect; if no Connect call has happened yet, or
	/// DisconnectAll has run since, ports is null and the resulting exception is caught and logged.
	/// </summary>
	private void OnLevel1ConnectionLost()
	{
		if (level1Stream != null)
		{
			try
			{
				// With the lock and the Connected check inside it, a second lost event that
				// arrives during a reconnect waits, then skips the stream if it is back.
				lock (level1Stream)
				{
					if (!level1Stream.Connected)
					{
						// IQFNetStream.Connect reports failure as false, not as an exception, so a
						// failed reconnect is not logged here and this handler tries no more.
						level1Stream.Connect(address, ports[0]);
					}
				}
			}
			catch (Exception ex)
			{
				Utils.log("Unable reconnect to stream {0} because {1} ", level1Stream.ToString(), ex.Message);

			}
		}
	}

	/// <summary>
	/// Same steps as the level 1 handler, with the port at index 1.
	/// </summary>
	private void OnLevel2ConnectionLost()
	{
		if (level2Stream != null)
		{
			try
			{
				lock (level2Stream)
				{
					if (!level2Stream.Connected)
					{
						level2Stream.Connect(address, ports[1]);
					}
				}
			}
			catch (Exception ex)
			{
				Utils.log("Unable reconnect to stream {0} because {1} ", level2Stream.ToString(), ex.Message);

			}
		}
	}

	private void OnHistoryConnectionLost()
	{
		if (historyStream != null)
		{
			try
			{
				lock (historyStream)
				{
					if (!historyStream.Connected)
					{
						historyStream.Connect(address, ports[2]);
					}
				}
			}
			catch (Exception ex)
			{
				Utils.log("Unable reconnect to stream {0} because {1} ", historyStream.ToString(), ex.Message);

			}
		}
	}

	private void OnOptionsConnectionLost()
	{
		if (optionsStream != null)
		{
			try
			{
				lock (optionsStream)
				{
					if (!optionsStream.Connected)
					{
						optionsStream.Connect(address, ports[2]);
					}
				}
			}
			catch (Exception ex)
			{
				Utils.log("Unable reconnect to stream {0} because {1} ", optionsStream.ToString(), ex.Message);

			}
		}
	}

	/// <summary>
	/// portList needs at least three entries: index 0 is the level 1 port, index 1 level 2, index 2
	/// the rest. Host and ports are stored first, so a handler fired during these connects can
	/// already use them.
	/// </summary>
	internal bool Connect(String host, int[] portList)
	{
		this.address = host;
		this.ports = portList;

		bool result = this.level1Stream.Connect(host, portList[0]);
		// &= always evaluates its right side, so all four streams are tried. If level 1 returns
		// false, the rest still connect, result stays false and the socket is left as it is.
		result &= this.level2Stream.Connect(host, portList[1]);
		result &= this.historyStream.Connect(host, portList[2]);
		result &= this.optionsStream.Connect(host, portList[2]);
		if (result)
		{
			try
			{
				// A closed Socket cannot connect again, so a new one is made. If its connect
				// throws, the result is false even though the streams stay connected.
				socket.Close();
				socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
				socket.Connect(host, portList[2]);
			}
			catch (Exception)
			{
				result = false;
			}
		}
		return result;
	}

	/// <summary>
	/// The ports are dropped first, so a stream that the feed closes on its closing command is not
	/// connected again by its ConnectionLost. True only for the first call after a Connect.
	/// </summary>
	internal bool DisconnectAll()
	{
		// Interlocked.Exchange reads and clears in one step, so of two concurrent calls only one
		// sees the old ports.
		bool wasConnected = System.Threading.Interlocked.Exchange(ref ports, null) != null;
		socket.Close();
		IQFNetStream[] streams = GetStreams();
		for (int i = 0; i < streams.Length; i ++)
		{
			if (streams[i].Connected)
			{
				streams[i].Write("x\r\n");
				streams[i].Disconnect();
			}
		}
		return wasConnected;
	}

	/// <summary>
	/// The extra socket is not checked: the result is true whenever all four streams report
	/// Connected.
	/// </summary>
	internal bool IsConnected()
	{
		IQFNetStream[] streams = GetStreams();
		for (int i = 0; i < streams.Length; i ++)
		{
			if (!streams[i].Connected)
			{
				return false;
			}
		}
		return true;
	}


	public void Dispose()
	{
		// Only streams that still report Connected after DisconnectAll get disposed.
		DisconnectAll();
		IQFNetStream[] streams = GetStreams();
		for (int i = 0; i < streams.Length; i++)
		{
			if (streams[i].Connected)
			{
				streams[i].Dispose();
			}
		}
	}
}
