/*
 * Opens a DDE conversation with a named service and topic through the DDEML wrappers and ties it
 * to a DdeContext. The constructor requires both strings to be non-null and at most 255
 * characters, and the context to be non-null. It gets the instance id from the context, creates
 * string handles, connects with DdeConnect, wraps the handle in a DdeConversation and registers
 * the client with the context. The nested result classes implement IAsyncResult around a
 * ManualResetEvent, and each per-operation subclass carries its own fields. Dispose() and the
 * finalizer both call Dispose(bool), and Dispose() suppresses finalization.
 */
using System.Collections;
using System;
using System.Text;

namespace com.bravoro.zendetro.export.Dde {
internal sealed partial class DdeClient : System.IDisposable {
    //--

    public delegate void DdeDataEventHandler( object sender, DdeClient.DdeDataEventArgs args );

    //--

    public sealed class DdeDataEventArgs {
      private string item = "";
      private int format;
      private byte[] data;
    
      internal DdeDataEventArgs() {
      } // DdeDataEventArgs ()
    } // DdeDataEventArgs

    /// <summary>
    /// Base class for the results of asynchronous DDE transactions.
    /// </summary>
    private abstract class DdeAsyncResult : System.IAsyncResult {
      private object state;

      /// <summary>
      /// Starts unsignaled, so anything waiting on AsyncWaitHandle blocks until the event is set.
      /// </summary>
      private System.Threading.ManualResetEvent waitHandle = new System.Threading.ManualResetEvent(false);
      private bool completed = false;
      private System.AsyncCallback callback;
      private DdeClient client;
      private uint transactionId;
      private System.Exception exception = null;
      public DdeAsyncResult(DdeClient client) {
        this.client = client;
      } // constructor

      #region IAsyncResult
      /// <summary>
      /// Always returns false.
      /// </summary>
      public bool CompletedSynchronously {
        get {
          // Always false, so callers must wait or poll rather than expect an inline result.
          return false;
        }
      } // CompletedSynchronously

      /// <summary>
      /// Gets a value indicating if the transaction has been marked as completed.
      /// </summary>
      public bool IsCompleted {
        get {
          return completed;
        }
      } // IsCompleted

      /// <summary>
      /// Gets the current .AsyncState on the IAsyncResult.
      /// </summary>
      public object AsyncState {
        get {
          return state;
        }
      } // AsyncState

      /// <summary>
      /// Gets the ManualResetEvent's AsyncWaitHandle.
      /// </summary>
      public System.Threading.WaitHandle AsyncWaitHandle {
        get {
          return waitHandle;
        }
      } // AsyncWaitHandle
      #endregion IAsyncResult
    } // DdeAsyncResult

    //--
    private sealed class DdeTransaction {
      private string item = "";
      private DdeClient client;
      private uint transactionId;

      public DdeTransaction( DdeClient client ) : base() {
        this.client = client;
      } // constructor
    } // DdeTransaction

    private sealed class ItemAsyncResult : DdeAsyncResult {
      private string item = "";

      public ItemAsyncResult( DdeClient client ) : base( client ) {
      } // constructor
    } // ItemAsyncResult

    private sealed class RequestAsyncResult : DdeAsyncResult {
      private string item = "";
      private uint format;
    
      public RequestAsyncResult( DdeClient client ) : base( client ) {
      } // constructor
    } // RequestAsyncResult

    private sealed class PokeAsyncResult : DdeAsyncResult {
      private string item = "";
      private uint format;
      private byte[] data;
    
      public PokeAsyncResult( DdeClient client ) : base( client ) {
      } // constructor
    } // PokeAsyncResult

    private sealed class ExecuteAsyncResult : DdeAsyncResult {
      private string command = "";
      private uint result;

      public ExecuteAsyncResult( DdeClient client ) : base( client ) {
      } // constructor
    } // ExecuteAsyncResult

    private sealed class UnadviseAsyncResult : DdeAsyncResult {
      private string item = "";
      private uint format;

      public UnadviseAsyncResult( DdeClient client ) : base( client ) {
      } // constructor
    } // UnadviseAsyncResult

    //--

    #region Fields

    private const int CP_WINANSI = 1004;

    private System.IntPtr conversationHandle = System.IntPtr.Zero;

    private uint instanceId;

    private bool disposed;

    private DdeConversation conversation;

    /// <summary>
    /// HybridDictionary keeps a small collection as a list and switches to a hashtable as it grows.
    /// </summary>
    private System.Collections.IDictionary asyncResultTable =
      new System.Collections.Specialized.HybridDictionary();
    private System.Collections.IDictionary adviseTable =
      new System.Collections.Specialized.HybridDictionary();

    private DdeContext context;

    private bool isPaused;
    private DdeDataEventHandler adviseHandler;
    private System.EventHandler disconnectedHandler;

    #endregion // Fields

    #region Constructors & Destructors
    /// <summary>
    /// Creates a new DDE client and connects it to the given service and topic.
    /// </summary>
    /// <param name="service">
    /// The name of the service to connect to.
    /// </param>
    /// <param name="topic">
    /// The topic to connect to.
    /// </param>
    /// <param name="context">
    /// The DDE context the client belongs to.
    /// </param>
    public DdeClient( string service, string topic, DdeContext context ) {
      // validate parameters.
      if ( service == null ) {
   		throw new ArgumentNullException( "service" );
      }

      // Both service and topic are limited to 255 characters; longer values throw
      // ArgumentException with a resource message.
      if ( service.Length > 255 ) {
	    String msg;
        msg = DdeResources.GetString( "Exception.StringParameterInvalid" );
	    throw new System.ArgumentException( msg, "service" );
      }

      if ( topic == null) {
   		throw new ArgumentNullException( "topic" );
      }

      if( topic.Length > 255 ) {
        String msg;
        msg = DdeResources.GetString( "Exception.StringParameterInvalid" );
        throw new System.ArgumentException( msg, "topic" );
      }

      if( context == null ) {
   		throw new ArgumentNullException( "context" );
      }

      this.context = context;
	  this.instanceId = this.context.GetInstanceId();

	  // 生成字符串句柄。
	  System.IntPtr hszService = Ddeml.DdeCreateStringHandle( instanceId, service, CP_WINANSI );
	  System.IntPtr hszTopic = Ddeml.DdeCreateStringHandle( instanceId, topic, CP_WINANSI );

	  try {
		// Passing IntPtr.Zero as the last argument asks DDEML for its default conversation
		// context.
		this.conversationHandle = Ddeml.DdeConnect( instanceId, hszService, hszTopic, System.IntPtr.Zero );
    
		// A zero handle means the connection failed; the service and topic are substituted into
		// the message template before DdeException is thrown.
		if ( this.conversationHandle == System.IntPtr.Zero ) {
		  string msg = DdeResources.GetString( "Exception.ConnectFailed" );
		  msg = msg.Replace( "${service}", service );
		  msg = msg.Replace( "${topic}", topic );
      
		  throw new DdeException( msg );
		} // if ()
	
		conversation = new DdeConversation(new DdeConversationImpl(this.conversationHandle, service, topic));
		// Registration happens only after a successful connect, so a client whose constructor
		// throws is never registered.
		this.context.RegisterClient( this );
	  } finally {
		// The string handles are needed only for the DdeConnect call, so both are freed on success
		// and on failure.
		Ddeml.DdeFreeStringHandle( instanceId, hszService );
		Ddeml.DdeFreeStringHandle( instanceId, hszTopic );
	  } // try.finally
	} // DdeClient
    #endregion // Constructors & Destructors

    #region Destructors

    ~DdeClient() {
      // The finalizer passes false, telling Dispose(bool) that it is running from finalization.
      this.Dispose( false );
    } // Finalize

    #endregion // Destructors

    #region IDisposable Members

    public void Dispose() {
      this.Dispose( true );
      // Suppressing finalization stops the finalizer from running Dispose(false) again after an
      // explicit Dispose.
      System.GC.SuppressFinalize( this );
    } // Dispose

    #endregion IDisposable Members

} // DdeClient
} // com.bravoro.zendetro.export.Dde
