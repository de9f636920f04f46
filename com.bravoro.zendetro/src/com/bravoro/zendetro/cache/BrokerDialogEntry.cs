/*
 * Holds the state of one broker dialog, a numbered exchange about a requested trade on an account
 * and an instrument that moves through the STATE_ constants. Most members are plain properties
 * that the data cache and the order stream set. Two events report changes: Update fires when a
 * caller invokes OnUpdate, and SymbolChange fires whenever the instrument is reassigned. The
 * dialog id is fixed at construction, and the refuse reason starts as the first of the
 * RefuseReasons texts.
 */
using System;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.cache
{
  public class BrokerDialogEntry:DataCacheBusinessObject
  {
    //Dialog states
    public const int STATE_DIALOG_CREATED = 0;
    public const int STATE_PRICE_REQUESTED = 1;
    public const int STATE_PRICE_SENT = 2;
    public const int STATE_EXECUTE_REQUESTED = 3;
    public const int STATE_EXECUTE_CONFIRMED = 4;
    public const int STATE_EXECUTE_REFUSED = 5;
    public const int STATE_DIALOG_LOCKED = 6;      

    /// <summary>
    /// Create and remove requests follow the lock state as 7 and 8.
    /// </summary>
    public const int STATE_CREATE_REQUESTED = 7;
    public const int STATE_REMOVE_REQUESTED = 8;

    /// <summary>
    /// FINISHED is 10 and INTERRUPTED is 9, so the numbers do not follow the order a dialog passes
    /// through; compare states by name, not by size.
    /// </summary>
    public const int STATE_FINISHED = 10;
    public const int STATE_INTERRUPTED = 9;

    /// <summary>
    /// The states under the names the data cache sets them by: a client close of an open dialog
    /// interrupts it, a second close finishes it.
    /// </summary>
    public const int D_STATE_CREATED = STATE_DIALOG_CREATED;
    public const int D_STATE_PRICE_REQ = STATE_PRICE_REQUESTED;
    public const int D_STATE_EXECUTE = STATE_EXECUTE_REQUESTED;
    public const int D_STATE_CREATE = STATE_CREATE_REQUESTED;
    public const int D_STATE_DELETE = STATE_REMOVE_REQUESTED;
    public const int D_STATE_CLOSE_REQ = STATE_INTERRUPTED;
    public const int D_STATE_DIALOG_CLOSED = STATE_FINISHED;

    /// <summary>
    /// Type of a requested trade: 1 closes a position (0 opens one).
    /// </summary>
    public const int TYPE_CLOSE = 1;
    /// <summary>
    /// Special: 1 marks a request the server raised for a margin call.
    /// </summary>
    public const int SPECIAL_MARGIN_CALL = 1;

    /// <summary>
    /// Stream used for the dialog's orders; this class only stores it and never calls it.
    /// </summary>
    private IOrderStream _stream;
    public IOrderStream OrderStream
    {
      set
      {
        this._stream = value;
      }
      get
      {
        return _stream;
      }
    }

    public event EventHandler Update;
    /// <summary>
    /// Fires only when called; none of the property setters below raise it, so code that changes
    /// fields must call OnUpdate itself for listeners to hear of it.
    /// </summary>
    public virtual void OnUpdate()
    {
      if (Update != null) Update(this, EventArgs.Empty);
    }

    public event SymbolChangeDelegate SymbolChange;
    protected virtual void OnSymbolChange(string newSymbol, string oldSymbol) {
      if (SymbolChange != null) SymbolChange(this, newSymbol, oldSymbol);
    }

    /// <summary>
    /// Free text, empty until set.
    /// </summary>
    private string action = "";

    private int dialogId;
    public virtual int DialogId
    {
      get
      {
        return dialogId;
      }  
    }    

    private IInstrument instrument;
    public virtual IInstrument Instrument
    {
      get
      {
        return instrument;
      }
      set
      {
        // Both names fall back to an empty string for a null instrument or a null Name, so
        // handlers always receive non-null strings; the event fires on every set, even when the
        // symbol is unchanged.
        string oldSymbol = instrument != null ? instrument.Name : "";
        if(oldSymbol == null) oldSymbol = "";
        instrument = value;
        string newSymbol = instrument != null ? instrument.Name : "";
        if(newSymbol == null) newSymbol = "";
        OnSymbolChange(newSymbol, oldSymbol);
      }
    }

    public string Action
    {
      get
      {
        return action;
      }
      set
      {
        action = value;
      }
    }

    private Account account;
    public virtual Account Account
    {
      get
      {
        return account;
      }
      set
      {
        account = value;
      }
    }

    private float amount;
    public virtual float Amount
    {
      get
      {
        return amount;
      }
      set
      {
        amount = value;
      }
    }

    private bool closed;
    public virtual bool Closed
    {
      get
      {
        return closed;
      }
      set
      {
        closed = value;
      }
    }

    private string orderId;
    public virtual string OrderId
    {
      get
      {
        return orderId;
      }
      set
      {
        orderId = value;
      }
    }

    private string openOrderId;
    public virtual string OpenOrderId
    {
      get
      {
        return openOrderId;
      }
      set
      {
        openOrderId = value;
      }
    }

    private int state;
    public virtual int State
    {
      get
      {
        return state;
      }
      set
      {
        state = value;
      }
    }

    private int operationType;
    public virtual int OperationType
    {
      get
      {
        return operationType;
      }
      set
      {
        operationType = value;
      }
    }

    private int orderType;
    public virtual int OrderType
    {
      get
      {
        return orderType;
      }
      set
      {
        orderType = value;
      }
    }

    private float price;
    public virtual float Price
    {
      get
      {
        return price;
      }
      set
      {
        price = value;
      }
    }


    private string bindedToOrderId;
    public virtual string BoundToOrderId
    {
      get
      {
        return bindedToOrderId;
      }
      set
      {
        bindedToOrderId = value;
      }
    }

    private int type;
    public virtual int Type
    {
      get
      {
        return type;
      }
      set
      {
        type = value;
      }
    }


    private int special;
    public virtual int Special
    {
      get
      {
        return this.special;
      }
      set
      {
        special = value;
      }
    }


    /// <summary>
    /// Built anew from the resources on each read, in this order: service unavailable, request
    /// timeout, request unprocessible, technical break.
    /// </summary>
    public static string[] RefuseReasons
    {
      get
      {
        string[] res = new string[] {Resources.getResource("order_requ_panel.reason_service_unavailable"),
                          Resources.getResource("order_requ_panel.reason_request_timeout"),
                          Resources.getResource("order_requ_panel.reason_request_unprocessible"),
                          Resources.getResource("order_requ_panel.reason_technical_break"),
                          };
        return res;
      }
    }

    /// <summary>
    /// Resolved once, when the entry is created, so later changes in the resources do not alter an
    /// existing entry's reason.
    /// </summary>
    private string refuseReason = Resources.getResource("order_requ_panel.reason_service_unavailable");
    public string RefuseReason
    {
      get
      {
        return refuseReason;
      }
      set
      {
        refuseReason = value;
      }
    }

    private string bstrMarket = "";
    public string BstrMarket
    {
      get
      {
        return bstrMarket;
      }
      set
      {
        bstrMarket = value;
      }
    }


    /// <summary>
    /// The id is set only here, because DialogId has no setter.
    /// </summary>
    public BrokerDialogEntry(int dialogId, BaseDataCache dataCache):base(dataCache)
    {
      this.dialogId = dialogId;
    }

    /// <summary>
    /// Shows the account, or an empty string while no account is set.
    /// </summary>
    public override string ToString()
    {
      if(account == null) return "";
      return account.ToString();
    }

  }
}
