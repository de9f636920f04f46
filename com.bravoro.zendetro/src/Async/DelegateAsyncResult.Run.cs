using System;
using System.Reflection;

namespace Async
{
  internal partial class DelegateAsyncResult
  {
    private object returnValue;
    private Exception exception;

    /// <summary>
    /// Thread-pool entry (WaitCallback): runs the call.
    /// </summary>
    internal void Run(object state)
    {
      Run(method, args);
    }

    /// <summary>
    /// Runs the call, marks the result completed and signals the wait handle, then calls the user
    /// callback, on the user's form thread when a form was given. An exception of the call is kept
    /// and thrown again by EndInvoke.
    /// </summary>
    internal void Run(Delegate method, object[] args)
    {
      try
      {
        this.returnValue = method.DynamicInvoke(args);
      }
      catch (TargetInvocationException ex)
      {
        this.exception = ex.InnerException;
      }
      this.isCompleted = true;
      this.waitHandle.Set();
      if (this.callBack != null)
      {
        if (this.hasControl && this.control.InvokeRequired)
          this.control.BeginInvoke(this.callBack, new object[] { this });
        else
          this.callBack(this);
      }
    }

    /// <summary>
    /// The value the call returned (EndInvoke).
    /// </summary>
    internal object GetReturnValue()
    {
      if (this.exception != null)
        throw this.exception;
      return this.returnValue;
    }
  }
}
