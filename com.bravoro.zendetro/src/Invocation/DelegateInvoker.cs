/*
 * Runs a delegate in the background as an ISynchronizeInvoke by handing the result object's Run
 * method to a delegate BeginInvoke, and returns that result object at once. EndInvoke later blocks
 * on its wait handle and then reads the return value. The control passed to each result comes from
 * the constructor, either given directly or taken from the callback's target when that target is a
 * Control subclass.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Async;

namespace Invocation
{
  internal class DelegateInvoker : ISynchronizeInvoke {
    private AsyncInvokeDelegate invokeDelegate;
    protected object asyncState;
    protected AsyncCallback callBack;
    protected Control control;
    /// <summary>
    /// Replaced on every BeginInvoke, so it holds only the latest call's result.
    /// </summary>
    protected DelegateAsyncResult asyncResult;

    private DelegateInvoker() {
    }

    public DelegateInvoker(AsyncCallback callBack, object asyncState) {
      this.callBack = callBack;
      this.asyncState = asyncState;
      if (callBack.Target != null && callBack.Target.GetType().IsSubclassOf(typeof(Control)))
        this.control = (Control)callBack.Target;
    }

    /// <summary>
    /// Takes the callback's target as the control only when callBackIsSafe is true; otherwise
    /// control stays null.
    /// </summary>
    public DelegateInvoker(AsyncCallback callBack, object asyncState, bool callBackIsSafe) {
      this.callBack = callBack;
      this.asyncState = asyncState;
      if (callBackIsSafe && callBack.Target != null && callBack.Target.GetType().IsSubclassOf(typeof(Control)))
        this.control = (Control)callBack.Target;
    }

    public DelegateInvoker(Control control, AsyncCallback callBack, object asyncState) {
      this.callBack = callBack;
      this.asyncState = asyncState;
      this.control = control;
    }

    public IAsyncResult BeginInvoke(Delegate method, object[] args) {
      asyncResult = new DelegateAsyncResult(method, args, callBack, asyncState, this, control);
      // Run must match AsyncInvokeDelegate's (Delegate, object[]) signature for this binding to
      // compile.
      invokeDelegate = new AsyncInvokeDelegate(asyncResult.Run);
      invokeDelegate.BeginInvoke(method, args, null, asyncState);
      return asyncResult;
    }

    public object EndInvoke(IAsyncResult result) {
      DelegateAsyncResult delegateResult = (DelegateAsyncResult)result;
      // Blocks the caller until the result's wait handle is signalled.
      delegateResult.AsyncWaitHandle.WaitOne();
      return delegateResult.GetReturnValue();
    }

    public object Invoke(Delegate method, object[] args) {
      // Runs synchronously on the calling thread, with no marshalling to any control.
      return method.DynamicInvoke(args);
    }

    public bool InvokeRequired {
      get {
        return false;
      }
    }

    private delegate void AsyncInvokeDelegate(Delegate method, object[] args);
  } // Class DelegateInvoker
} // Namespace Invocation
