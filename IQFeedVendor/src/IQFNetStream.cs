/*
 * Wraps the base NetworkStream so that each connect, write, state change, lost-connection call,
 * disconnect and dispose is logged along with any exception it throws, and the exception is then
 * rethrown. Connect(address, port) is the exception: it sets the Connecting state first and turns
 * a failure into a false result. On each append of received data, OnAppendData splits the text
 * into lines and pushes each non-empty one to the BufferedProcessor set through SetProcessor.
 */
using System;
using System.Net;
using System.Text;
using CommonLib;
using CommonLib.Net;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using Utils = com.bravoro.zendetro.util.Utils;

internal class IQFNetStream : NetworkStream {
	private BufferedProcessor processor;
	private string name;

	public BufferedProcessor GetProcessor()
	{
		return processor;
	}

	public void SetProcessor(BufferedProcessor processor)
	{
		this.processor = processor;
	}

	public override bool Connect()
	{
		Utils.log("IQFNetStream.Connect()");
		try
		{
			return base.Connect();
		}
		catch(Exception ex)
		{
			Utils.log("IQFNetStream.Connect() has thrown {0} ", ex.Message);
			throw ex;
		}
	}

	public override bool Connect(String address, int port)
	{
		Utils.log("IQFNetStream.Connect({0}, {1})", address == null ? "null":address, port);
		// The state becomes Connecting before the attempt, even if the attempt then fails.
		SetState(ConnectState.Connecting);
		try 
		{
			return base.Connect(address, port);
		}
		catch (Exception ex)
		{
			Utils.log("IQFNetStream.Connect({0}, {1}) has thrown {2}", address == null ? "null":address, port, ex.Message);
			// Returning false lets ConnectionManager.Connect combine each stream's result with &=
			// and go on to the next stream.
			return false;
		}
	}

	protected override void CallOnConnectionLost()
	{
		Utils.log("IQFNetStream.CallOnConnectionLost()");
		try
		{
			 base.CallOnConnectionLost();
		} 
		catch (Exception ex)
		{
			 Utils.log("IQFNetStream.CallOnConnectionLost() has thrown {0} ", ex.Message);
			 throw ex;
		}
	}

	protected override void CallOnStateChange(ConnectState state)
	{
		Utils.log("IQFNetStream.CallOnStateChange({0})", state);
		try
		{
			base.CallOnStateChange(state);
		}
		catch (Exception ex)
		{
			 Utils.log("IQFNetStream.CallOnStateChange({1}) has thrown {0} ", ex.Message, state);
			 throw ex;
		}
	}

    public override bool Connect(System.Net.IPEndPoint ipEndPoint)
	{
		Utils.log("IQFNetStream.Connect({0})", ipEndPoint);
		try
		{
			return base.Connect(ipEndPoint);
		}
		catch (Exception ex)
		{
			 Utils.log("IQFNetStream.Connect({1}) has thrown {0} ", ex.Message, ipEndPoint);
			 throw ex;
		}
	}

	public override bool Write(byte[] message)
	{
		// message.Length is read before the try, so a null message throws outside it and the catch
		// does not log it.
		Utils.log("IQFNetStream.Write(byte[{0}])", message.Length);
		try
		{
			return base.Write(message);
		}
		catch (Exception ex)
		{
			 Utils.log("IQFNetStream.Write(byte[{1}]) has thrown {0} ", ex.Message, message.Length);
			 throw ex;
		}
	}

	protected override void SetState(ConnectState state)
	{
		Utils.log("IQFNetStream.SetState({0})", state);
		try
		{
			base.SetState(state);
		}
		catch (Exception ex)
		{
			 Utils.log("IQFNetStream.SetState({1}) has thrown {0} ", ex.Message, state);
			 throw ex;
		}
	}

	public override bool Write(string message)
	{
		// The whole text of each write is logged, such as the closing command that DisconnectAll
		// sends.
		Utils.log("IQFNetStream.Write({0})", message);
		try
		{
			return base.Write(message);
		}
		catch (Exception ex)
		{
			 Utils.log("IQFNetStream.Write({1}) has thrown {0} ", ex.Message, message);
			 throw ex;
		}
	}

	public override void Disconnect() 
	{
		Utils.log("IQFNetStream.Disconnect()");
		try 
		{
			base.Disconnect();
		}
		catch (Exception ex)
		{
			 Utils.log("IQFNetStream.Disconnect() has thrown {0} ", ex.Message);
			 throw ex;
		}
	}

	public override void Dispose()
	{
		Utils.log("IQFNetStream.Dispose()");
		try 
		{
			base.Dispose();
		}
		catch (Exception ex)
		{
			 Utils.log("IQFNetStream.Dispose() has thrown {0} ", ex.Message);
			 throw ex;
		}
	}
	
	/// <summary>
	/// Rescans the whole buffer on each append. Each complete non-empty line is removed from the
	/// buffer, along with its newline, and handed on. A trailing partial line stays in the buffer
	/// for the next append. Empty lines are not handed on, but their newline is cut.
	/// </summary>
	protected override void OnAppendData() {
		StringBuilder bStream = base.GetData();
		// Sized to the whole buffer, which no single line can exceed.
		StringBuilder msg = new StringBuilder(bStream.Length);
		for(int i = 0; i < bStream.Length; i++) {
			char c = bStream[i];
			// Only '\n' ends a line here and every other character, '\r' included, is kept, so
			// "abc\r\n" in the buffer yields the line "abc\r".
			if(c == '\n') {
				// plus new line symbol
				base.CutData(msg.Length + 1);
				// With no processor set, complete lines are still cut from the buffer but dropped.
				if(msg.Length > 0 && processor != null) {
					processor.Push(msg);
				}
				msg = new StringBuilder(bStream.Length);
			} else {
				msg.Append(c);
			}
		}
	}

	public  IQFNetStream(string name) : base(name + "READER", name + "WRITER") 
	{
		// Kept for ToString, whose result ConnectionManager prints in its reconnect log lines.
		this.name = name;
		TextMode = true;
	}

	public override string ToString() {
		return name;
	}
}
