using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace com.bravoro.zendetro.email.smtp
{
	/// <summary>
	/// Body format of a quickly sent message.
	/// </summary>
	public enum BodyPartFormat
	{
		Plain
	}

	/// <summary>
	/// An extended SMTP session with one server: Connect greets it (EHLO), QuickSend delivers one
	/// message, Dispose ends the session (QUIT).
	/// </summary>
	public class Esmtp : IDisposable
	{
		private string hostname;
		private int port = 25;
		private int receiveTimeout;
		private int sendTimeout;
		private TcpClient client;
		private StreamReader reader;
		private StreamWriter writer;
		private SupportedCommands commands = new SupportedCommands();

		public string Hostname
		{
			get { return hostname; }
			set { hostname = value; }
		}

		public int Port
		{
			get { return port; }
			set { port = value; }
		}

		public int ReceiveTimeout
		{
			get { return receiveTimeout; }
			set { receiveTimeout = value; }
		}

		public int SendTimeout
		{
			get { return sendTimeout; }
			set { sendTimeout = value; }
		}

		/// <summary>
		/// Opens the connection and greets the server; true when it answers 220 and then 250.
		/// </summary>
		public bool Connect()
		{
			client = new TcpClient();
			client.ReceiveTimeout = receiveTimeout;
			client.SendTimeout = sendTimeout;
			client.Connect(hostname, port);
			NetworkStream stream = client.GetStream();
			reader = new StreamReader(stream, Encoding.ASCII);
			writer = new StreamWriter(stream, Encoding.ASCII);
			writer.NewLine = "\r\n";
			writer.AutoFlush = true;
			if (ReadReply() != 220)
				return false;
			return Send(commands["ehlo"], System.Net.Dns.GetHostName()) == 250;
		}

		/// <summary>
		/// Sends one message; true when the server accepted it.
		/// </summary>
		public bool QuickSend(string to, string from, string subject, string text, BodyPartFormat format)
		{
			if (Send(commands["mail"], "FROM:<" + from + ">") != 250)
				return false;
			if (Send(commands["rcpt"], "TO:<" + to + ">") / 10 != 25)
				return false;
			if (Send(commands["data"], null) != 354)
				return false;
			writer.WriteLine("From: " + from);
			writer.WriteLine("To: " + to);
			writer.WriteLine("Subject: " + subject);
			writer.WriteLine("Date: " + DateTime.Now.ToString("r"));
			writer.WriteLine("Content-Type: text/plain; charset=us-ascii");
			writer.WriteLine();
			foreach (string line in text.Replace("\r\n", "\n").Split('\n'))
				// A line starting with a dot is doubled, so it is not taken for the end of the data.
				writer.WriteLine(line.StartsWith(".") ? "." + line : line);
			writer.WriteLine(".");
			return ReadReply() == 250;
		}

		public void Dispose()
		{
			if (client != null)
			{
				if (client.Connected)
					Send(commands["quit"], null);
				client.Close();
				client = null;
			}
		}

		private int Send(SmtpCommand command, string parameter)
		{
			writer.WriteLine(parameter == null ? command.Command : command.Command + " " + parameter);
			return ReadReply();
		}

		// Reads a reply (the lines of a multi-line reply have a '-' after the code) and returns its code.
		private int ReadReply()
		{
			string line = reader.ReadLine();
			while (line != null && line.Length > 3 && line[3] == '-')
				line = reader.ReadLine();
			if (line == null || line.Length < 3)
				throw new SmtpException(0, "The SMTP server closed the connection.");
			return int.Parse(line.Substring(0, 3));
		}
	}
}
