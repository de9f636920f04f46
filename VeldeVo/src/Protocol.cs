/*
 * Declares contracts for a server connection's clock offset, for building request strings by name
 * with parameters, and for processors that turn raw bytes into messages. It also lists the
 * categories of request.
 */
using System;
using System.Collections;
using com.bravoro.zendetro.util;
using VeldeVo.Emulator.Reports;

namespace VeldeVo
{
	/// <summary>
	/// Summary description for IServerConnection.
	/// </summary>
	public interface IServerConnection
	{
        /// <summary>
        /// NewsMessageProcessor subtracts this many hours from server timestamps.
        /// </summary>
        int ServerTimeOffset
        {
            get;
        }
	}

    /// <summary>
    /// Summary description for IRequestFactory.
    /// </summary>
    public interface IRequestFactory
    {
        string START_SESSION_REQUEST
        {
            get;
        }
        string GetRequest(string request, params object[] parameters);
        string GetRequest(String request, ArrayList parameters);
    }

    /// <summary>
    /// Summary description for IMessageProcessor.
    /// </summary>
    public interface IMessageProcessor
    {
        com.bravoro.zendetro.message.Message[] processMessage(byte[] message);
        /// <summary>
        /// Typed as a plain object; the news and execute processors only store it.
        /// </summary>
        object ParentDecoder
        {
            get;
            set;
        }
    }

    public enum RequestType
    {
        Control,
        Data,
        History,
        Resource,
        SOAP
    }
}
