/*
 * Declares the delegate for advise events, the callback signature for raw DDE messages, and the
 * Result codes that DDE add, subscribe and conversation operations return.
 */
using System;

namespace BravoRo.ExcelDDE
{
  public delegate void AdviseDelegate(object sender, AdviseEventArgs args);
  delegate IntPtr CallbackDelegate(uint wType, uint wFmt, IntPtr hConv, IntPtr hsz1, IntPtr hsz2, IntPtr hData, uint dwData1, uint dwData2);

  #region enums

  /// <summary>
  /// Return code in Dynamic Data Exchange Management Library.
  /// </summary>
  public enum Result
  {
    OK = 0,
    AlreadyExists = 1,
    NonExistingItem = 2,
    SubscribeError = 3,
    UnsubscribeError = 4,
    ConversStartError = 5,
    ConversStopError = 6
  }
  #endregion
}
