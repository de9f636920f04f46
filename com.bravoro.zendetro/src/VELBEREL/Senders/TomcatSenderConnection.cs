/*
 * Sends each buffered message's bytes over a TCP socket to a configured address and port, using
 * the SenderConnection worker and state machine. CreateConnection opens the socket,
 * DestroyConnection closes it, and SendMessage writes only while the state is Connected. The
 * address and port are added to the base XML settings, inside the connection_parameters element.
 */
using System;
using System.Xml;

using VELBEREL.Senders;
using PTLRuntime.Shared;
using System.Net.Sockets;
using System.Net;

namespace VELBEREL.Senders
{
	internal partial class TomcatSenderConnection 	: SenderConnection
	{
		private Socket sk = null;
		private string address = "localhost"; 
		private int port = 13820;

		protected override void Initialize()
		{
			base.Initialize ();
			address = "localhost"; 
			port = 13820;
		}

		
		protected override Result CreateConnection()
		{
			try
			{
				// trying to connect
					// Create IP instance (none for an empty address, which Dns.Resolve takes as this machine)
				if( address == "" )
					return Result.Error;
				// Uses the first resolved address; any resolve or connect exception becomes Error.
				// On success, the base method returns OK.
				IPAddress ip = Dns.Resolve( address ).AddressList[0];
				sk = new Socket( ip.AddressFamily, SocketType.Stream, ProtocolType.Tcp );
					// pass its parameters to Endpoint instance
				IPEndPoint endpoint = new IPEndPoint( ip, port );
					// connect Socket object to Endpoint object
				sk.Connect( (EndPoint) endpoint );
			}
			catch
			{
				// can't connect
				return Result.Error;
			}
			return base.CreateConnection();
		}

		protected override void DestroyConnection()
		{
			// сначала разумнее деинициализировать сокет
			try{
				// Exceptions are swallowed, including the case where sk is null because no
				// connection was ever made.
				sk.Shutdown( SocketShutdown.Both );
				sk.Close();
			}catch{}

			base.DestroyConnection();
		}

		protected override Result SendMessage( SenderMessage message )
		{
			// Outside Connected, the method returns Error without counting it; ThreadAction treats
			// this as a failed send and may then reconnect.
			if( this.State == SenderConnectionState.Connected )
			{

				try
				{
					// send bytes to Socket
					sk.Send( message.ByteMessage, SocketFlags.None );
				}
				catch( Exception )
				{
					// A socket exception counts as a failed send through AddFailed before Error is
					// returned.
					AddFailed(1);
					return Result.Error;
				}
			}
			else
				return Result.Error;
			return Result.OK;
		}

		public override string ToString()
		{
			return "Tomcat. Connetion: "+ address + ":" + port.ToString();
		}

		public override SenderType SType
		{
			get { return SenderType.GARRIVIKTomcat; }
		}

		public override XmlNode XmlSettings
		{
			get
			{
				XmlNode node = base.XmlSettings;
				// The base getter writes SenderType.Base, so the type attribute is overwritten
				// here.
				node.Attributes["type"].Value = SenderType.GARRIVIKTomcat.ToString();
				// connection parameters
				XmlNode cp = null;
				for(int i = 0; i < node.ChildNodes.Count; i++)
				{
					cp = node.ChildNodes[i];
					if(cp.Name == "connection_parameters" && cp.NodeType == XmlNodeType.Element)
						break;
					cp = null;
				}
				if(cp == null)
					cp = SharedHelper.GetXmlElement("connection_parameters");
				cp.Attributes.Append(SharedHelper.GetXmlAttribute("address", address));
				cp.Attributes.Append(SharedHelper.GetXmlAttribute("port", port));
				node.AppendChild(cp);
				return node;
			}
			set
			{
				// Resets address and port to their defaults, so a missing connection_parameters
				// element leaves localhost:13820.
				Initialize();
				base.XmlSettings = value;
				for(int i = 0; i < value.ChildNodes.Count; i++)
				{
					XmlNode node = value.ChildNodes[i];
					if(node.Name == "connection_parameters" && node.NodeType == XmlNodeType.Element)
					{
						try
						{
							address = node.Attributes["address"].Value;
							// If port does not parse, the address is already set and port keeps
							// 13820.
							port = int.Parse(node.Attributes["port"].Value);
						}
						catch
						{}
						break;
					}
				}
			}
		}
	}
}
