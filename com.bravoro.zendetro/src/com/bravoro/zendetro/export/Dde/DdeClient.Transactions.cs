namespace com.bravoro.zendetro.export.Dde {
  using System;
  using System.Text;

  internal sealed partial class DdeClient {
    // The context the two-argument constructor made for this client alone.
    private DdeContext ownContext;

    /// <summary>
    /// Connects to the given service and topic in a context of its own.
    /// </summary>
    public DdeClient( string service, string topic ) : this( service, topic, new DdeContext() ) {
      this.ownContext = this.context;
    }

    /// <summary>
    /// Requests an item in the given clipboard format and returns its data.
    /// </summary>
    public byte[] Request( string item, int format, int timeout ) {
      IntPtr hszItem = Ddeml.DdeCreateStringHandle( instanceId, item, CP_WINANSI );
      try {
        uint result = 0;
        IntPtr hData = Ddeml.DdeClientTransaction( IntPtr.Zero, 0u, conversationHandle, hszItem, (uint)format, Ddeml.XTYP_REQUEST, (uint)timeout, ref result );
        if ( hData == IntPtr.Zero ) {
          throw new DdeException( "Request failed: " + item );
        }
        uint size = Ddeml.DdeGetData( hData, null, 0u, 0u );
        byte[] data = new byte[size];
        Ddeml.DdeGetData( hData, data, size, 0u );
        Ddeml.DdeFreeDataHandle( hData );
        return data;
      } finally {
        Ddeml.DdeFreeStringHandle( instanceId, hszItem );
      }
    }

    /// <summary>
    /// Sends data for an item in the given clipboard format.
    /// </summary>
    public void Poke( string item, byte[] data, int format, int timeout ) {
      IntPtr hszItem = Ddeml.DdeCreateStringHandle( instanceId, item, CP_WINANSI );
      try {
        uint result = 0;
        IntPtr hData = Ddeml.DdeClientTransaction( data, (uint)data.Length, conversationHandle, hszItem, (uint)format, Ddeml.XTYP_POKE, (uint)timeout, ref result );
        if ( hData == IntPtr.Zero ) {
          throw new DdeException( "Poke failed: " + item );
        }
      } finally {
        Ddeml.DdeFreeStringHandle( instanceId, hszItem );
      }
    }

    /// <summary>
    /// Sends a command string to the server.
    /// </summary>
    public void Execute( string command, int timeout ) {
      byte[] data = Encoding.Default.GetBytes( command + "\0" );
      uint result = 0;
      IntPtr hData = Ddeml.DdeClientTransaction( data, (uint)data.Length, conversationHandle, IntPtr.Zero, 0u, Ddeml.XTYP_EXECUTE, (uint)timeout, ref result );
      if ( hData == IntPtr.Zero ) {
        throw new DdeException( "Execute failed: " + command );
      }
    }

    private void Dispose( bool disposing ) {
      if ( !disposed ) {
        disposed = true;
        if ( conversationHandle != IntPtr.Zero ) {
          Ddeml.DdeDisconnect( conversationHandle );
          conversationHandle = IntPtr.Zero;
        }
        if ( disposing && ownContext != null ) {
          ownContext.Dispose();
        }
      }
    }
  }
}
