/*
 * Interfaces for a controller that keeps a set of ISender outputs, each able to send a
 * serializable message or raw bytes.
 */
using System;
using System.Net.Sockets;
namespace CommonLib.Net
{
	public interface IBinMsgListenerController
	{
        ISender AddISender(ISender sender);
        ISender RemoveISender(ISender sender);
        void RemoveAllISender();
        int NimberOfISenders { get;}
	}

	public interface ISender : IDisposable {
        bool Send(IBinSerializible message);
        bool Send(byte[] message);
	}
}
