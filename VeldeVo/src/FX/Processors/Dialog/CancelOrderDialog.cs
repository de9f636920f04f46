/*
 * Cancels one order through a dialog and turns the reply into an `<error code="29">` string.
 * `SendRequest` chooses a trader or dealer removal request from `Role` and `FromName`, posts it
 * through `Parent`, and then blocks on `FResponseEvent`. The four overridden removal and execute
 * handlers set that event, but only for messages whose `OrderId` equals this dialog's `OrderId`.
 * `OrderId` must therefore be assigned before `SendRequest` is called, or no reply can match.
 */
using System;
using System.Security;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.message.dialog;

namespace VeldeVo.FX.Processors.Dialog
{
    public class CancelOrderDialog : OrderDialog
    {
        /// <summary>
        /// Order to cancel. It starts empty, and the handlers compare incoming messages against it
        /// by string equality.
        /// </summary>
        private string FOrderId = "";

        public CancelOrderDialog(string sessionId, int pin, int instrumentId, DialogManager dialogMgr)
            : base(sessionId, pin, instrumentId, dialogMgr)
        {	}
    	
		public string OrderId
    	{
    		get
    		{
                return FOrderId;
    		}
    		set
    		{
                FOrderId = value;
    		}
    	}

        /// <summary>
        /// Always returns a string. It is the server's own reply when the send is not accepted,
        /// otherwise one of Refused, Accepted, Time out or the role error, each wrapped in code 29.
        /// </summary>
        public override string SendRequest()
        {
    		base.SendRequest();
            string request = null;
            // A non-empty FromName selects the trader form whatever the role. Role 2 without
            // FromName gets the dealer form, and any other role leaves request null.
            if(Role == 0 || (FromName != null && FromName.Length > 0))
            {
                request = RequestFactoryFX.Instance.GetRequest(RequestFactoryFX.REQUEST_REMOVE_ORDER_TRADER, SessionId, DialogId, OrderId, Comments);
                // The fromName attribute is spliced into the root element after XML escaping. A
                // name such as a"b therefore becomes a&quot;b inside the quotes.
                if(FromName != null && FromName.Length > 0)
                    request = request.Replace("<garrivik-request", String.Format("<garrivik-request fromName=\"{0}\"", SecurityElement.Escape(FromName)));
            }
            else if(Role == 2)
                request = RequestFactoryFX.Instance.GetRequest(RequestFactoryFX.REQUEST_REMOVE_ORDER_DEALER, SessionId, OrderId, Comments);
    		if(request != null)
    		{
                // State is set before the send, so it is already 2 when a reply arrives.
                State = 2;
                String result = Parent.SendXmlRequest(request);
                // A non-null reply without "accepted" is returned unchanged. A null reply falls
                // through and still waits for a server message.
                if (result == null || result.IndexOf("accepted") == -1)
                {
                    if (result != null)
                        return result;
                }
    		    // Blocks for at most TimeOut until one of the order handlers below stores a
    		    // matching message and sets the event.
    		    FResponseEvent.WaitOne(TimeOut, true);
                Message response = FResponseMessage;
                // Only the refuse-cancel code counts as refused, and only cancel or execute codes
                // count as accepted. Any other stored message, or none at all, reports a time out.
                if (response != null && response.Code == Message.CODE_REFUSE_CANCEL_ORDER)
                    result = String.Format("<error code=\"29\">{0}</error>", "Refused");
                else if (response != null && (response.Code == Message.CODE_CANCEL_ORDER || response.Code == Message.CODE_ORDER_EXECUTE))
                    result = "<error code=\"29\">Accepted</error>";
                else
                    result = "<error code=\"29\">Time out.</error>";
    		    return result;
    		}
    		return "<error code=\"29\">Trading is forbidden for this role!</error>";
        }

        public override void HandleConfirmOrderCreateMessage(OrderDialogMessage message)
        {
            base.HandleConfirmOrderCreateMessage(message);
        }

        public override void HandleOpenOrderMessage(OpenOrderMessage message)
        {
            base.HandleOpenOrderMessage(message);
        }

        public override void HandleOpenPositionMessage(PositionMessage message)
        {
            base.HandleOpenPositionMessage(message);
        }

        public override void HandleProposePriceMessage(DialogProposePriceMessage message)
        {
            base.HandleProposePriceMessage(message);
        }

        public override void HandlePositionClosedMessage(ClosePositionMessage message)
        {
            base.HandlePositionClosedMessage(message);
        }

        public override void HandleRefuseOrderCreateMessage(OrderDialogMessage message)
        {
            base.HandleRefuseOrderCreateMessage(message);
        }

        public override void HandleClosedDialog(DialogClosedMessage message)
        {
            base.HandleClosedDialog(message);
        }

        public override void HandleRefuseOrderExecuteMessage(OrderDialogMessage message)
        {
            base.HandleRefuseOrderExecuteMessage(message);
        }

        /// <summary>
        /// Stores the message for SendRequest only when it concerns this dialog's order, and then
        /// always forwards it to the base handler. The three handlers below follow the same
        /// pattern.
        /// </summary>
        public override void HandleConfirmOrderRemoveMessage(OrderDialogMessage message)
        {
            if (message.OrderId == OrderId)
            {
                FResponseMessage = message;
                FResponseEvent.Set();
            }
            base.HandleConfirmOrderRemoveMessage(message);
        }

        public override void HandleRefuseOrderRemoveMessage(RefuseOrderCancelMessage message)
        {
            if (message.OrderId == OrderId)
            {
                FResponseMessage = message;
                FResponseEvent.Set();
            }
            base.HandleRefuseOrderRemoveMessage(message);
        }

        public override void HandleCancelOrderMessage(RemoveOrderMessage message)
        {
            if (message.OrderId == OrderId)
            {
                FResponseMessage = message;
                FResponseEvent.Set();
            }
            base.HandleCancelOrderMessage(message);
        }

        public override void HandleConfirmOrderExecuteMessage(OrderDialogMessage message)
        {
            if (message.OrderId == OrderId)
            {
                FResponseMessage = message;
                FResponseEvent.Set();
            }
            base.HandleConfirmOrderExecuteMessage(message);
        }
    }
}
