using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

namespace Async
{
  /// <summary>
  /// Internal use class for SynchronizeInvoker and DelegateInvoker classes.
  /// </summary>
  [Serializable] internal partial class DelegateAsyncResult:System.IAsyncResult {
    #region .: Internal declarations :.
    protected object[]    args;  // Call method params
    protected object    asyncState;   // Async State
    protected bool      isCompleted; // Is transaction completed?
    protected Delegate    method; // Call method delegate
    protected System.Threading.ManualResetEvent waitHandle;     // Completion event.
    protected object    callbackState;
    protected System.AsyncCallback  callBack; // User supplied callback for async call
    protected bool      hasControl;   // Has User supplied form?
    protected Control   control;   // User supplied form for async call
    protected ISynchronizeInvoke  synchronizer;    // Sync Interface
    protected bool      invoked;
    protected bool      startedSynchronously = true;
    #endregion

    #region .: Constructors :.
    /// <summary>
    /// Initializate Async object
    /// </summary>
    /// <param name="method">User method invokation delegate (needed in async call)</param>
    /// <param name="args">User method argument</param>
    /// <param name="callBack">User method callback</param>
    /// <param name="asyncState">User method callback state</param>
    /// <param name="sync">User form sync interface</param>
    /// <param name="ctr">User form</param>
    public DelegateAsyncResult(Delegate method, object[] args,
      AsyncCallback callBack, object asyncState, ISynchronizeInvoke sync, Control ctr)
    {
      this.asyncState = asyncState;
      this.method = method;
      this.args = args;
      // The handle starts unsignalled. EndInvoke in both invokers blocks on it until it is set.
      this.waitHandle = new ManualResetEvent(false);
      this.isCompleted = false;
      this.callBack = callBack;
      this.synchronizer = sync;
      this.control = ctr;  // Can be null!
      // hasControl stays false when no control is given.
      if(control != null)
      this.hasControl = true;
    }
    #endregion

    #region .: IAsyncResult Members :.
    /// <summary>
    /// User supplied state of the async call
    /// </summary>
        public object AsyncState {
            get {
                return this.asyncState;
            }
        }

        /// <summary>
        /// Wait handle signalled on completion
        /// </summary>
        public System.Threading.WaitHandle AsyncWaitHandle {
            get {
                return waitHandle;
            }
        }

        /// <summary>
        /// Always false.
        /// </summary>
        public bool CompletedSynchronously {
            get {
                return false;
            }
        }

        /// <summary>
        /// Completion state.
        /// </summary>
        public bool IsCompleted
        {
      get{return this.isCompleted;}
    }
    #endregion
  } // Class DelegateAsyncResult

  /// <summary>
  /// Runs delegates on thread-pool threads. InvokeRequired is always false, so it never reports
  /// that a call must be marshalled.
  /// </summary>
  internal class SynchronizeInvoker : ISynchronizeInvoke {
    protected object asyncState;
    protected AsyncCallback callBack;
    protected Control control;

    public bool InvokeRequired {
      get {
        return false;
      }
    }

    /// <summary>
    /// Queues the work and returns at once, before the delegate has run.
    /// </summary>
    public IAsyncResult BeginInvoke(Delegate method, object[] args) {
      DelegateAsyncResult result = new DelegateAsyncResult(method, args, callBack, asyncState, this, control);
      WaitCallback work = new WaitCallback(result.Run);
      ThreadPool.QueueUserWorkItem(work);
      return result;
    }

    public object EndInvoke(IAsyncResult result) {
      // The cast throws InvalidCastException for a result of any other type. The wait then blocks
      // the calling thread until the handle is set.
      DelegateAsyncResult asyncResult = (DelegateAsyncResult)result;
      asyncResult.AsyncWaitHandle.WaitOne();
      return asyncResult.GetReturnValue();
    }

    /// <summary>
    /// Runs on the calling thread. DynamicInvoke wraps any exception the target throws in
    /// TargetInvocationException.
    /// </summary>
    public object Invoke(Delegate method, object[] args) {
      return method.DynamicInvoke(args);
    }

    /// <summary>
    /// Private, so an invoker is never built without a callback and state.
    /// </summary>
    private SynchronizeInvoker() {
    }

    public SynchronizeInvoker(Control control, AsyncCallback callBack, object asyncState) {
      this.callBack = callBack;
      this.asyncState = asyncState;
      this.control = control;
    }

    public SynchronizeInvoker(AsyncCallback callBack, object asyncState) {
      this.callBack = callBack;
      this.asyncState = asyncState;
      // callBack must not be null. The control is taken only when the callback's target derives
      // from Control. Static methods have no target, and a target of exactly type Control is
      // skipped because IsSubclassOf is false for the type itself.
      if (callBack.Target != null && callBack.Target.GetType().IsSubclassOf(typeof(Control)))
        this.control = (Control)callBack.Target;
    }
  } // Class SynchronizeInvoker
} // Namespace Async
