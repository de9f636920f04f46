using System;
using App.StackErrors;

namespace Errors
{
  /// <summary>
  /// Exception for the virtual processor machine.
  /// </summary>
  internal class PTLException : System.Exception
  {
    private StackErrorCode _exceptionType;

    internal PTLException(StackErrorCode exceptType, string message)
      : base(message)
    {
      this._exceptionType = exceptType;
    }

    public override string Message
    {
      get
      {
        // No separator is put between "Exception type" and the code name.
        return ("Exception type" + this._exceptionType.ToString() + " " + base.Message);
      }
    }
  }

  internal abstract class RuntimeBase
  {
    protected RuntimeBase()
    {
    }
  }
}
