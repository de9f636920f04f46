/*
 * Builds an order-creation request for one dialog, sends it, and waits for the server message that
 * belongs to the accepted order. SendRequest picks one of four request templates from Role and
 * IsSLTP and posts it through Parent.SendXmlRequest. If the reply contains "accepted", it reads
 * the order id and polls CheckResponse about once a second until TimeOut runs out. The Handle*
 * overrides keep a message whose id equals FOrderIdAccepted as FResponseMessage, or buffer it in
 * al while that id is still "-1". All access to the buffer, the accepted id and the response is
 * serialized by locking al.
 */
using System;

using com.bravoro.zendetro.util;
using com.bravoro.zendetro.message;

using VeldeVo;
using System.Collections;
using System.Security;

namespace VeldeVo.FX.Processors.Dialog
{
	/// <summary>
	/// Summary description for CreateOrderDialog.
	/// </summary>
	public class CreateOrderDialog:OrderDialog
	{
		int exp_month;
		public int ExpMonth { get{ return exp_month; } set{ exp_month=value; } }


		int exp_year;
		public int ExpYear { get{ return exp_year; } set{ exp_year=value; } }


		int exp_day;
		public int ExpDay { get{ return exp_day; } set{ exp_day=value; } }


		double strikePrice;
		public double StrikePrice { get{ return strikePrice; } set{ strikePrice=value; } }

		int optType;
		public int OptType { get{ return optType; } set{ optType=value; } }

		double discretionaryPrice;
		internal double DiscretionaryPrice {get{return discretionaryPrice;} set{discretionaryPrice = value;}}

		long lTimeActivate;
		public long TimeActivate {get{return lTimeActivate;} set{lTimeActivate=value;}}


		/// <summary>
		/// Starts at -2 rather than 0, and this value goes into both non-SLTP create requests
		/// unless it is set first.
		/// </summary>
		int display_qty = -2;
		internal int DisplayQty {get{return display_qty;} set{display_qty=value;}}

		int time_in_force;
		internal int TimeInForce {get{return time_in_force;} set{time_in_force=value;}}

		public CreateOrderDialog(string sessionId, int pin, int instrumentId, DialogManager dialogMgr):base(sessionId,pin,instrumentId,dialogMgr)
		{

		}
		/// <summary>
		/// Holds messages that arrive before the accepted order id is known; it is also the lock
		/// object shared by SendRequest, CheckResponse and the handlers.
		/// </summary>
		ArrayList al=new ArrayList();

		public override string SendRequest()
		{
			base.SendRequest();
			string request=null;
			// Role 0, or any role with a non-empty FromName, builds a trader request, and Role 2
			// without FromName builds a dealer request. Any other case leaves request null and
			// gets the "forbidden" error below.
			if(Role==0 || (FromName!=null && FromName.Length>0))
			{
				if(this.IsSLTP)
				{
					// The SLTP variant sends TimeInForce but not Duration, DiscretionaryPrice or
					// DisplayQty.
					request=RequestFactoryFX.Instance.GetRequest(RequestFactoryFX.REQUEST_SLTP_PRICE_TRADER, SessionId, this.DialogId,this.OrderType, this.Operation,this.Revocable,this.InstrumentId, this.Price, this.Amount, this.BoundTo, this.BstrMarket, this.BstrPrefMMID,this.ExpMonth,this.ExpYear,this.ExpDay,this.StrikePrice, this.OptType, this.Comments,this.TimeInForce);
				}
				else
				{
					request=RequestFactoryFX.Instance.GetRequest(RequestFactoryFX.REQUEST_CREATE_ORDER_TRADER, SessionId, this.DialogId,this.OrderType, this.Operation,this.Revocable,this.InstrumentId, this.Price, this.Amount, this.BoundTo, this.Duration,this.BstrMarket, this.BstrPrefMMID,this.ExpMonth,this.ExpYear,this.ExpDay,this.StrikePrice, this.OptType, this.Comments,this.DiscretionaryPrice,this.DisplayQty);
				}

				if(FromName!=null && FromName.Length>0)
				{
					// Adds a fromName attribute by text replacement of the opening tag, escaping
					// the value so quotes or angle brackets in it cannot break the XML.
					request=request.Replace("<garrivik-request",string.Format("<garrivik-request fromName=\"{0}\"",SecurityElement.Escape(FromName)));

				}
			}
			else if(this.Role==2)
			{
				if(this.IsSLTP)
				{
					request=RequestFactoryFX.Instance.GetRequest(RequestFactoryFX.REQUEST_SLTP_PRICE_DEALER, SessionId, this.DialogId,this.UserPin, this.OrderType, this.Operation,this.InstrumentId, this.Price, this.Amount, this.BoundTo, this.BstrMarket, this.BstrPrefMMID,this.ExpMonth,this.ExpYear,this.ExpDay,this.StrikePrice, this.OptType, this.Comments,this.TimeInForce);
				}
				else
				{
					// The dealer create request also carries IsManual and TimeActivate, and unlike
					// the other three templates it is passed no DialogId.
					request=RequestFactoryFX.Instance.GetRequest(RequestFactoryFX.REQUEST_CREATE_ORDER_DEALER, SessionId, this.UserPin, this.OrderType, this.Operation, this.InstrumentId, this.Price, this.Amount, this.BoundTo, this.Duration, this.BstrMarket, this.BstrPrefMMID,this.ExpMonth,this.ExpYear,this.ExpDay,this.StrikePrice, this.OptType, this.Comments,this.IsManual,this.DiscretionaryPrice,this.TimeActivate,this.DisplayQty);
				}
			}
			if(request!=null)
			{
				FState = OrderDialog.STATE_BROKER_CONFIRM_WAITING;
				string resp = Parent.SendXmlRequest(request);
				// This is a plain substring test, so any reply containing "accepted" anywhere
				// counts as acceptance.
				if(resp!=null && resp.IndexOf("accepted")!=-1)
				{
					try
					{
                        lock (al)
                        {
                            // If parsing throws, the error is only logged and FOrderIdAccepted
                            // keeps its earlier value.
                            FOrderIdAccepted = com.bravoro.zendetro.util.Utils.getTagValue(resp, "order-id");
                        }
					}
					catch(Exception ex)
					{
						Console.WriteLine("error getting order id:" + ex.Message);
					}
					Message msg=null;
					int timeout=TimeOut;
					// The budget drops by 1000 after each failed check. For example, a TimeOut of
					// 5000 gives five checks and four one-second sleeps before giving up.
					while((msg=CheckResponse())==null && (timeout-=1000)>0)
					{
						if(msg!=null)
						{
							return ProcessMessage(msg);
						}
						System.Threading.Thread.Sleep(1000);
					}
					FState = STATE_OPEN;
					
				}

				// One last check runs even when the reply was not accepted, so a message already
				// stored by a handler is still processed.
				Message response=CheckResponse();
				if(response!=null)
				{
					return ProcessMessage(response);
				}
				// A server reply containing "error" is returned unchanged. Every other outcome,
				// including a null reply, becomes a cancel-code "Time out." error.
				if(resp!=null && resp.IndexOf("error")!=-1)
				{
					return resp;
				}
				return "<error code=\"" + MessageType.MSG_CODE_CONFIRM_DIALOG_CANCEL + "\">Time out.</error>";
			}
			else
			{
				return "<error code=\"" + MessageType.MSG_CODE_CONFIRM_DIALOG_CANCEL + "\">Trading is forbidden for this role!</error>";
			}
		}

		/// <summary>
		/// FResponseMessage takes priority over the buffer. Otherwise the buffer is scanned in
		/// arrival order for the first open order, position or dialog message whose id equals
		/// FOrderIdAccepted, and null is returned if none matches.
		/// </summary>
		private Message CheckResponse()
		{
            lock (al)
            {
                if (this.FResponseMessage != null)
                {
                    return this.FResponseMessage;
                }
                for (int i = 0; i < al.Count; i++)
                {
                    OpenOrderMessage openOrder = al[i] as OpenOrderMessage;
                    if (openOrder != null && openOrder.OrderNumber == FOrderIdAccepted)
                    {
                        return openOrder;
                    }
                    PositionMessage openPos = al[i] as PositionMessage;
                    if (openPos != null && openPos.PositionId == FOrderIdAccepted)
                    {
                        return openPos;
                    }
                    OrderDialogMessage om = al[i] as OrderDialogMessage;
                    if (om != null && om.OrderId == this.FOrderIdAccepted)
                    {
                        return om;
                    }
                }
                return null;
            }
		}

		public override void HandleConfirmOrderExecuteMessage(OrderDialogMessage message) 
		{
			base.HandleConfirmOrderExecuteMessage(message);
		}

		public override void HandleRefuseOrderExecuteMessage(OrderDialogMessage message) 
		{
			base.HandleRefuseOrderExecuteMessage(message);
		}

		/// <summary>
		/// Once an id is known, a matching message becomes the response, but FResponseEvent is
		/// signalled for every message, matching or not. Before that, the message is only buffered.
		/// </summary>
		public override void HandleRefuseOrderCreateMessage(OrderDialogMessage message) 
		{
			lock(al)
			{
				if (FOrderIdAccepted != "-1") 
				{
					if (this.FOrderIdAccepted == message.OrderId)
					{
						this.FResponseMessage = message;
					}
					FResponseEvent.Set();
				} 
				else 
				{
					al.Add(message);
				}
			}
		}

		/// <summary>
		/// Same pattern as above, matched on OrderNumber.
		/// </summary>
		public override void HandleOpenOrderMessage(OpenOrderMessage message) 
		{
			lock(al)
			{
				if (FOrderIdAccepted != "-1") 
				{
					if (this.FOrderIdAccepted == message.OrderNumber)
					{
						this.FResponseMessage = message;
					}
					FResponseEvent.Set();
				} 
				else 
				{
					al.Add(message);
				}
			}
		}

		/// <summary>
		/// Same pattern, matched on PositionId, so a position whose id equals the accepted order id
		/// counts as the response.
		/// </summary>
		public override void HandleOpenPositionMessage(PositionMessage message) 
		{
			lock(al)
			{
				if (FOrderIdAccepted != "-1") 
				{
					if (this.FOrderIdAccepted == message.PositionId)
					{
						this.FResponseMessage = message;
					}
					FResponseEvent.Set();
				} 
				else 
				{
					al.Add(message);
				}
			}
		}
	}
}
