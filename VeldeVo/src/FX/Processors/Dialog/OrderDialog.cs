/*
 * Shared base for order dialogs. It holds the order parameters a request is built from, and
 * converts buy/sell, order-type and duration codes between the Const values and the FX codes sent
 * in requests. Server messages arrive through newMessage, which dispatches on the message code to
 * a Handle method. Each handler, if the message belongs to this dialog, stores it in
 * FResponseMessage and sets FResponseEvent. Subclasses call SendRequest first to clear that state,
 * then wait for a response and turn it into the returned XML with ProcessMessage.
 */
using System.Resources;
using System.Threading;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.message.dialog;
using com.bravoro.zendetro.util;

namespace VeldeVo.FX.Processors.Dialog
{
	/// <summary>
	/// Base class for all the dialogs
	/// </summary>
	public abstract class OrderDialog: IMessageListener
	{
		public const int ORDER_BUY=0;
		public const int ORDER_SELL=1;

		/// <summary>
		/// Order type codes start at 1; OrderTypeFromFXToStd also accepts 0 as market.
		/// </summary>
		public const int ORDER_MARKET=1;
		public const int ORDER_STOP=2;
		public const int ORDER_LIMIT=3;

		public const int VALIDITY_DO=1;
		public const int VALIDITY_GTC=2;
		public const int VALIDITY_IOC=3;

		/// <summary>
		/// These are the lifecycle values kept in FState. CreateOrderDialog moves FState to
		/// STATE_BROKER_CONFIRM_WAITING while sending and to STATE_OPEN after an accepted reply.
		/// </summary>
		public const int STATE_INIT=0;
		public const int STATE_OPEN=1;
		public const int STATE_BROKER_CONFIRM_WAITING=2;
		public const int STATE_USER_CONFIRM_WAITING=3;
		public const int STATE_CLOSE=9;

		public const int ORDER_DELAYED=3;
		public const int ORDER_NOTDELAYED=1;

		public const int ORDER_IRREVOCABLE=1;
		public const int ORDER_REVOCABLE=0;

		public const int ORDER_NOT_MANUAL=0;
		public const int ORDER_MANUAL=1;

		/// <summary>
		/// Maps the Const buy and sell values to ORDER_BUY or ORDER_SELL; any value matching
		/// neither case returns -1.
		/// </summary>
		public static int BuySellFromStdToFX(int oper)
		{
			switch(oper)
			{
				case Const.VALUE_SELL:
					return OrderDialog.ORDER_SELL;
				case Const.VALUE_BUY:
					return OrderDialog.ORDER_BUY;
			}
			return -1;
		}

		/// <summary>
		/// This does not mirror the method above for unknown input: every value other than
		/// ORDER_BUY, including -1, comes back as Const.VALUE_SELL.
		/// </summary>
		public static int BuySellFromFXToStd(int oper)
		{
			if(oper==OrderDialog.ORDER_BUY)
				return Const.VALUE_BUY;
			else
				return Const.VALUE_SELL;

		}

		/// <summary>
		/// ORDER_MARKET-1 is 0, so both 0 and 1 map to Const.VALUE_MARKET; unknown codes return -1.
		/// </summary>
		public static int OrderTypeFromFXToStd(int oper)
		{
			switch(oper)
			{
				case OrderDialog.ORDER_MARKET:
				case OrderDialog.ORDER_MARKET-1:
					return Const.VALUE_MARKET;
				case OrderDialog.ORDER_STOP:
					return Const.VALUE_STOP;
				case OrderDialog.ORDER_LIMIT:
					return Const.VALUE_LIMIT;
			}
			return -1;
		}

		public static int DurationFromFXToStd(int durat)
		{
			switch(durat)
			{
				case OrderDialog.VALIDITY_DO:
					return Const.VALUE_DAY;
				case OrderDialog.VALIDITY_GTC:
					return Const.VALUE_GTC;
				case OrderDialog.VALIDITY_IOC:
					return Const.VALUE_IOC;
			}
			return -1;
		}

		/// <summary>
		/// Stays -1 until SetOrderType or the setter assigns a code.
		/// </summary>
		int orderType=-1;
		public int OrderType { get{ return orderType; } set{ orderType=value; } }

		/// <summary>
		/// Only SetOrderType assigns this, and only for the SLTP types. Nothing here clears it, so
		/// once true it stays true for this object, and CreateOrderDialog keeps choosing the SLTP
		/// requests.
		/// </summary>
		bool isSLTP=false;
		public bool IsSLTP { get{return isSLTP;} }

        int isManual=OrderDialog.ORDER_NOT_MANUAL;
        public int IsManual { get{return isManual;} set{isManual=value;} }

		/// <summary>
		/// Translates a Const order type into the FX code and sets the revocable and manual flags
		/// that go with it. Market and manual both send ORDER_MARKET and set BoundTo to "-1", but
		/// manual is revocable and flagged ORDER_MANUAL. The SLTP types reuse the limit and stop
		/// codes and set IsSLTP. An unknown value is stored as is and leaves the flags, BoundTo and
		/// IsSLTP unchanged.
		/// </summary>
		public virtual void SetOrderType(int orderType)
		{
			if(orderType==Const.VALUE_MARKET)
			{
				this.orderType=OrderDialog.ORDER_MARKET;
				boundTo="-1";
				sRevocable=OrderDialog.ORDER_IRREVOCABLE;
				isManual=OrderDialog.ORDER_NOT_MANUAL;
			}
			else if(orderType==Const.VALUE_LIMIT)
			{
				this.orderType=OrderDialog.ORDER_LIMIT;
				sRevocable=OrderDialog.ORDER_REVOCABLE;
				isManual=OrderDialog.ORDER_NOT_MANUAL;
			}
			else if(orderType==Const.VALUE_STOP)
			{
				this.orderType=OrderDialog.ORDER_STOP;
				sRevocable=OrderDialog.ORDER_REVOCABLE;
				isManual=OrderDialog.ORDER_NOT_MANUAL;
			}
			else if(orderType==Const.VALUE_MANUAL)
			{
				this.orderType=OrderDialog.ORDER_MARKET;
				boundTo="-1";
				sRevocable=OrderDialog.ORDER_REVOCABLE;
				isManual=OrderDialog.ORDER_MANUAL;
			}
			else if(orderType==Const.VALUE_SLTP_LIMIT)
			{
				this.orderType=OrderDialog.ORDER_LIMIT;
				sRevocable=OrderDialog.ORDER_REVOCABLE;
				isManual=OrderDialog.ORDER_NOT_MANUAL;
				isSLTP=true;
			}
			else if(orderType==Const.VALUE_SLTP_STOP)
			{
				this.orderType=OrderDialog.ORDER_STOP;
				sRevocable=OrderDialog.ORDER_REVOCABLE;
				isManual=OrderDialog.ORDER_NOT_MANUAL;
				isSLTP=true;
			}
			else
			{
				this.orderType=orderType;
			}

		}


        int sRevocable=OrderDialog.ORDER_REVOCABLE;
        public int Revocable { get{ return sRevocable; } set{ sRevocable=value; } }


        int sOperation=-1;
        public int Operation { get{ return sOperation; } set{ sOperation=value; } }


		/// <summary>
		/// Short sell is sent as an ordinary sell, and unknown values are stored unchanged.
		/// </summary>
		public virtual void SetOperation(int operation)
		{
			if(operation==Const.VALUE_BUY)
			{
				sOperation=OrderDialog.ORDER_BUY;
			}
			else if(operation==Const.VALUE_SELL || operation==Const.VALUE_SELLSHT)
			{
				sOperation=OrderDialog.ORDER_SELL;
			}
			else
			{
				sOperation=operation;
			}
		}


		int sDuration=-1;
		public int Duration { get{ return sDuration; } set{ sDuration=value; } }

		/// <summary>
		/// As in SetOperation, an unknown duration is stored unchanged.
		/// </summary>
		public virtual void SetDuration(int duration)
		{
			if(duration==Const.VALUE_DAY)
			{
				sDuration=OrderDialog.VALIDITY_DO;
			}
			else if(duration==Const.VALUE_GTC)
			{
				sDuration=OrderDialog.VALIDITY_GTC;
			}
			else if(duration==Const.VALUE_IOC)
			{
				sDuration=OrderDialog.VALIDITY_IOC;
			}
			else
			{
				sDuration=duration;
			}
		}	
		


		string fromName;
		public string FromName { get{ return fromName; } set{ fromName=value; } }

		string comments="";
		public string Comments { get{ return comments; } set{ comments=value; } }

		double price;
		public double Price { get{ return price; } set{ price=value; } }


		string boundTo="";
		/// <summary>
		/// Null or empty input is stored as "-1", the same value SetOrderType writes for market and
		/// manual orders.
		/// </summary>
		public string BoundTo { get{ return boundTo; } set{ if(value!=null && value.Length>0){ boundTo=value; } else { boundTo="-1"; } } }


		double amount;
		public double Amount { get{ return amount; } set{ amount=value; } }


		string bstrMarket="";
		public string BstrMarket { get{ return bstrMarket; } set{ bstrMarket=value; } }


		string bstrPrefMMID="";
		public string BstrPrefMMID { get{ return bstrPrefMMID; } set{ bstrPrefMMID=value; } }

		int dlgId=-1;
		public int DialogId { get{ return dlgId; } set{ dlgId=value; } }


		string sessionId="";
		public string SessionId { get{ return sessionId; } }

	
		int pin=-1;
		public int Pin { get{ return this.pin; } }
		
	

        protected int FState=OrderDialog.STATE_INIT;
        public int State { get{ return FState; } set{ FState=value; } }
		
	
		DialogManager ownerMgr;
		public DialogManager Parent { get{ return ownerMgr; } set{ ownerMgr=value; } }


		int sInstrumentId=-1;
		public int InstrumentId { get{ return this.sInstrumentId; } }


		/// <summary>
		/// The value is in milliseconds: 1000*60*10 is 600000, or ten minutes.
		/// </summary>
		int timeOut=1000*60*10;
		public int TimeOut { get{ return timeOut; } set{timeOut = value;} }


		public string UserPin { get{ return pin_str; } set{ pin_str=value;} }
		string pin_str="";

		int role;
		public int Role { get{ return role; } set{ role= value; } }


		protected ManualResetEvent FResponseEvent = new ManualResetEvent(false);
        protected com.bravoro.zendetro.message.Message FResponseMessage=null;
        /// <summary>
        /// "-1" means no order id has been accepted yet. CreateOrderDialog tests for this exact
        /// string to choose between buffering a message and matching it.
        /// </summary>
        protected string FOrderIdAccepted = "-1";
        public string OrderIdAccepted { get{ return FOrderIdAccepted; }}


		public OrderDialog(string sessionId, int pin, int instrumentId, DialogManager dialogMgr)
		{
			this.sessionId=sessionId;
			this.pin=pin;
			this.sInstrumentId=instrumentId;
			this.ownerMgr=dialogMgr;
		}

		/// <summary>
		/// Subclasses call this first. It clears the last response and resets the event, so a reply
		/// to an earlier request cannot satisfy the new one. The empty string it returns is not a
		/// request.
		/// </summary>
		public virtual string SendRequest()
		{
			FResponseMessage=null;
			FResponseEvent.Reset();
			return "";
		}

		/// <summary>
		/// Turns a matched server message into the string returned to the caller. For the order
		/// create, execute and remove codes, a null Comment means success and gives an accepted
		/// document with the order id. Any comment makes the result an error: order id 42 with
		/// comment "Rejected" gives &lt;error code="..."&gt;Rejected (orderid=42)&lt;/error&gt;.
		/// Each cast must fit its code, or an InvalidCastException is thrown. Codes that are not
		/// listed return null.
		/// </summary>
		public virtual string ProcessMessage(Message msg)
		{
			switch(msg.Code)
			{
				case MessageType.MSG_CODE_PROPOSE_PRICE:
					return "<error code=\"" + MessageType.MSG_CODE_PROPOSE_PRICE + "\" >Not supported!</error>";
				case MessageType.MSG_CODE_CONFIRM_ORDER_CREATE:
				case MessageType.MSG_CODE_CONFIRM_ORDER_EXECUTE:
				case MessageType.MSG_CODE_REFUSE_ORDER_CREATE:
				case MessageType.MSG_CODE_REFUSE_ORDER_EXECUTE:
				case MessageType.MSG_CODE_REFUSE_ORDER_REMOVE:
				{
					OrderDialogMessage odm=(OrderDialogMessage)msg;
					if(odm.Comment==null)
					{
						return "<?xml version=\"1.0\" encoding=\"UTF-8\"?><garrivik-response><accepted><order-id>" + odm.OrderId + "</order-id></accepted></garrivik-response>";
					}
					return string.Format("<error code=\"{0}\">{2} (orderid={1})</error>", msg.Code, odm.OrderId, odm.Comment);
				}
				case MessageType.MSG_CODE_OPEN_ORDER:
				{
					OpenOrderMessage m=(OpenOrderMessage)msg;
					return "<?xml version=\"1.0\" encoding=\"UTF-8\"?><garrivik-response><accepted><order-id>" + m.OrderNumber + "</order-id></accepted></garrivik-response>";
				}
				case MessageType.MSG_CODE_OPEN_POSITION:
				{
					PositionMessage m=(PositionMessage)msg;
					return "<?xml version=\"1.0\" encoding=\"UTF-8\"?><garrivik-response><accepted><order-id>" + m.PositionId + "</order-id></accepted></garrivik-response>";
				}
				case MessageType.MSG_CODE_CONFIRM_POSITION_CLOSE:
				case MessageType.MSG_CODE_PROCEEDED_POSITION_CLOSE:
				case MessageType.MSG_CODE_REFUSE_POSITION_CLOSE:
				{
					ClosePositionMessage m=(ClosePositionMessage)msg;
					return "<position-closed token=\"" + m.OpenOrderId + "\"/>";
				}
			}
			return null;
		}

		/// <summary>
		/// Dispatches on the message code, casting to the type that code carries. The informational
		/// codes listed at the end, and any unlisted code, are ignored. A refused close and a
		/// proceeded close both go to HandleConfirmOrderRemoveMessage, while a confirmed close goes
		/// to HandlePositionClosedMessage.
		/// </summary>
		public virtual void newMessage(Message message) 
		{
			switch (message.Code) 
			{
				case MessageType.MSG_CODE_PROPOSE_PRICE:
					this.HandleProposePriceMessage((DialogProposePriceMessage) message);
					break;
				case MessageType.MSG_CODE_CONFIRM_ORDER_EXECUTE:
					this.HandleConfirmOrderExecuteMessage((OrderDialogMessage) message);
					break;
				case MessageType.MSG_CODE_CONFIRM_ORDER_CREATE:
					this.HandleConfirmOrderCreateMessage((OrderDialogMessage) message);
					break;
				case MessageType.MSG_CODE_REFUSE_ORDER_EXECUTE:
					this.HandleRefuseOrderExecuteMessage((OrderDialogMessage) message);
					break;
				case MessageType.MSG_CODE_REFUSE_ORDER_REMOVE:
					this.HandleRefuseOrderRemoveMessage((RefuseOrderCancelMessage) message);
					break;
				case MessageType.MSG_CODE_REFUSE_ORDER_CREATE:
					this.HandleRefuseOrderCreateMessage((OrderDialogMessage) message);
					break;
				case MessageType.MSG_CODE_REFUSE_POSITION_CLOSE:
					this.HandleConfirmOrderRemoveMessage((OrderDialogMessage) message);
					break;
				case MessageType.MSG_CODE_REMOVED_ORDER:
					this.HandleCancelOrderMessage((RemoveOrderMessage) message);
					break;
				case MessageType.MSG_CODE_PROCEEDED_POSITION_CLOSE:
					this.HandleConfirmOrderRemoveMessage((OrderDialogMessage) message);
					break;
				case MessageType.MSG_CODE_CONFIRM_POSITION_CLOSE:
					this.HandlePositionClosedMessage((ClosePositionMessage) message);
					break;
				case MessageType.MSG_CODE_DIALOG_CLOSED:
					this.HandleClosedDialog((DialogClosedMessage) message);
					break;
				case MessageType.MSG_CODE_OPEN_ORDER:
					this.HandleOpenOrderMessage((OpenOrderMessage) message);
					break;

				case MessageType.MSG_CODE_OPEN_POSITION:
					this.HandleOpenPositionMessage((PositionMessage) message);
					break;
				case MessageType.MSG_CODE_PROPOSE_VOLUME:
				case MessageType.MSG_CODE_WAITING_PRICE:
				case MessageType.MSG_CODE_PLACED_ORDER:
				case MessageType.MSG_CODE_PROPOSE_VOLUME_REMOVE:
				case MessageType.MSG_CODE_PLACED_ORDER_REMOVE:
				case MessageType.MSG_CODE_CONFIRM_DIALOG_CANCEL:
				case Message.CODE_CONNECTION_ID:
					break;

			}
		}
  
		/// <summary>
		/// The handlers fall into two groups. Some match on DialogId, for replies to the request
		/// itself. Others match on OrderIdAccepted, for news about the resulting order or position.
		/// A match overwrites FResponseMessage, so the last matching message wins, and sets
		/// FResponseEvent for any thread waiting on it.
		/// </summary>
		public virtual void HandleClosedDialog(DialogClosedMessage message) 
		{
			if (message.DialogId == DialogId) 
			{
				FResponseMessage = message;
				FResponseEvent.Set();
			}
		}

		public virtual void HandleProposePriceMessage(DialogProposePriceMessage message) 
		{
			if (message.DialogId == DialogId) 
			{
				this.FResponseMessage = message;
				this.FResponseEvent.Set();
			}
		}

		public virtual void HandleConfirmOrderExecuteMessage(OrderDialogMessage message) 
		{
			if (message.DialogId == DialogId) 
			{
				this.FResponseMessage = message;
				this.FResponseEvent.Set();
			}
		}

		public virtual void HandleConfirmOrderCreateMessage(OrderDialogMessage message) 
		{
			if (message.DialogId == DialogId)
			{
				FResponseMessage = message;
				FResponseEvent.Set();
			}
		}

		public virtual void HandleRefuseOrderExecuteMessage(OrderDialogMessage message) 
		{
			if (message.DialogId == DialogId) 
			{
				FResponseMessage = message;
				FResponseEvent.Set();
			}
		}
  
		/// <summary>
		/// This handler has no filter: any refused-remove message becomes this dialog's response.
		/// </summary>
		public virtual void HandleRefuseOrderRemoveMessage(RefuseOrderCancelMessage message) 
		{
			FResponseMessage = message;
			FResponseEvent.Set();
		}

		public virtual void HandleRefuseOrderCreateMessage(OrderDialogMessage message) 
		{
            if (message.DialogId == DialogId) 
			{
				FResponseMessage = message;
				FResponseEvent.Set();
			}
		}

		/// <summary>
		/// Until an order id is accepted, this compares the message id with "-1".
		/// </summary>
		public virtual void HandleCancelOrderMessage(RemoveOrderMessage message) 
		{
			if (message.OrderId == this.OrderIdAccepted) 
			{
				FResponseMessage = message;
				FResponseEvent.Set();
			}
		}

		public virtual void HandleConfirmOrderRemoveMessage(OrderDialogMessage message) 
		{
			if (message.DialogId == DialogId) 
			{
				FResponseMessage = message;
				FResponseEvent.Set();
			}
		}

		public virtual void HandleOpenOrderMessage(OpenOrderMessage message) 
		{
            if (message.OrderNumber == FOrderIdAccepted) 
			{
				FResponseMessage = message;
				FResponseEvent.Set();
			}
		}

		/// <summary>
		/// A close is matched on its close order id, whereas ProcessMessage reports the open order
		/// id back to the caller.
		/// </summary>
		public virtual void HandlePositionClosedMessage(ClosePositionMessage message) 
		{
            if (message.CloseOrderId == FOrderIdAccepted) 
			{
				FResponseMessage = message;
				FResponseEvent.Set();
			}
		}

		public virtual void HandleOpenPositionMessage(PositionMessage message) 
		{
            if (message.PositionId == FOrderIdAccepted) 
			{
				FResponseMessage = message;
				FResponseEvent.Set();
			}
		}

		/// <summary>
		/// Returns false when there is no manager; otherwise it returns the manager's answer for
		/// this dialog and caller name.
		/// </summary>
		public virtual bool OpenDialog(string fromName)
		{
			if(ownerMgr==null) return false;
			return ownerMgr.OpenDialog(this,fromName);
		}

		/// <summary>
		/// Closes the dialog on the manager before removing it from the manager. With no manager
		/// the call does nothing.
		/// </summary>
		public virtual void Dispose(string fromName)
		{
			if(ownerMgr!=null)
			{
				ownerMgr.CloseDialog(this,fromName);
				ownerMgr.RemoveDialog(this);
			}
		}
	}
}
