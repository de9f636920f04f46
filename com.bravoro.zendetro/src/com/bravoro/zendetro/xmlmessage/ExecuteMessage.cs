/*
 * An XML message with the fields of an execute request: market, dialog, order and instrument ids,
 * operation and order types, amount, price, a bound order id and a close flag. The constructor
 * sets the code to CODE_XML_EXECUTE, and the numeric fields start at 0.
 */
using System;

using com.bravoro.zendetro.message;

namespace com.bravoro.zendetro.xmlmessage
{
	/// <summary>
	/// Summary description for ExecuteMessage.
	/// </summary>
  public class ExecuteMessage : XMLMessage {

        #region Properties

    public String BstrMarket {
      get { return fBstrMarket; }
      set { fBstrMarket = value; }
    }

    /// <summary>
    /// The int properties are virtual, so subclasses can override them.
    /// </summary>
    public virtual int DialogId {
      get { return fDialogId; }
      set { fDialogId = value; }
    }

    public virtual int OrderId {
      get { return fOrderId; }
      set { fOrderId = value; }
    }

    public virtual int InstrumentId {
      get { return fInstrumentId; }
      set { fInstrumentId = value; }
    }

    public virtual int OperationType {
      get { return fOperationType; }
      set { fOperationType = value; }
    }

    public virtual int OrderType {
      get { return fOrderType; }
      set { fOrderType = value; }
    }

    public virtual float Amount {
      get { return fAmount; }
      set { fAmount = value; }
    }

    public virtual float Price {
      get { return fPrice; }
      set { fPrice = value; }
    }

    /// <summary>
    /// BoundOrderId is a string while OrderId is an int, so the two hold ids in different forms.
    /// </summary>
    public virtual string BoundOrderId {
      get { return fBoundOrderId; }
      set { fBoundOrderId = value; }
    }

    public virtual bool Close {
      get { return fClose; }
      set { fClose = value; }
    }

                #endregion //Properties


    public ExecuteMessage () : base() {
      Code = XMLMessage.CODE_XML_EXECUTE;
    }


    #region Private fields

    /// <summary>
    /// Null until set, unlike BoundOrderId, which starts as an empty string.
    /// </summary>
    private String fBstrMarket;
    private int fDialogId = 0;
    private int fOrderId = 0;
    private int fInstrumentId = 0;
    private int fOperationType = 0;
    private int fOrderType = 0;
    private float fAmount = 0;
    private float fPrice = 0;
    private string fBoundOrderId = "";
    /// <summary>
    /// False by default, so a new message is not a close unless Close is set.
    /// </summary>
    private bool fClose = false;

                #endregion //Private fields

  }
}
