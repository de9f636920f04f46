/*
 * Collects every byte a socket sends into one array until the peer stops sending or a timeout ends
 * the read. StartRead starts a background watcher that decrements m_timeout after each 1 ms sleep,
 * while each Receive call adds one back; when the count reaches zero the watcher shuts the socket
 * down. Read Data or GetDataAsString after StartRead returns; both stay null if nothing arrived.
 */
using System;
using System.Threading;
using System.Net.Sockets;
using System.Text;

namespace DalriRia.Authentication
{
	public class ResponseReader
	{

		private Socket m_client;
		private long m_timeout;
		private int m_bufferSize;
		private byte[] m_data = null;

		public ResponseReader(Socket socket, long timeOut, int bufferSize)
		{
			this.m_client = socket;
			this.m_timeout = timeOut;
			this.m_bufferSize = bufferSize;
		}

		public byte[] Data
		{
			get { return m_data; }
		}

		private void AddData(byte[] buffer, int len)
		{
			int offset = 0;
			if (m_data == null)
			{
				m_data = new byte[len];
				offset = 0;
			}
			else
			{
				byte[] newData = new byte[m_data.Length + len];
				for (int i = 0; i < m_data.Length; i++)
				{
					newData[i] = m_data[i];
				}
				offset = m_data.Length;
				m_data = newData;
			}
			
			for (int i = 0; i < len; i++)
			{
				m_data[offset++] = buffer[i];
			}
		}

		public string GetDataAsString()
		{
			if (m_data == null)
			{
				return null;
			}
			return Encoding.UTF8.GetString(m_data);
		}

		
		public void StartRead()
		{
			Thread watcher = new Thread(new ThreadStart(WatchTimeout));
			watcher.IsBackground = true;
			watcher.Start();

			int received = 0;
			byte[] buffer = new byte[m_bufferSize];
			try
			{
				do
				{
					Interlocked.Increment(ref m_timeout);
					received = m_client.Receive(buffer);
					if (received > 0)
					{
						AddData(buffer, received);
					}
				}
				while (received > 0);
			}
			catch (Exception)
			{
			}
		}

		private void WatchTimeout()
		{
			do
			{
				Thread.Sleep(1);
			}
			while (Interlocked.Decrement(ref m_timeout) > 0);
			// Shutdown ends the blocked Receive in StartRead, whose catch swallows the resulting
			// error.
			try
			{
				m_client.Shutdown(SocketShutdown.Both);
			}
			catch (Exception) {}
		}
	}
}
