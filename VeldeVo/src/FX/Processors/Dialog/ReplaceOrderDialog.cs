/*
 * Sends an order-modify request for a dialog and waits for the matching open-order message.
 * SendRequest builds a trader or dealer request, posts it through the parent DialogManager, then
 * polls the list that HandleOpenOrderMessage fills from incoming messages.
 */
using System;
using System.Collections;
using System.Security;
using System.Threading;
using VeldeVo.FX.Processors.Dialog;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;

#pragma warning disable 108

namespace VeldeVo.FX.Processors.Dialog
{
	public class ReplaceOrderDialog : CreateOrderDialog
	{
		private const int TRADER_ROLE = 0;
		private const int DEALER_ROLE = 2;
		private const int OPENED_STATE = 1;
		private const int SENDING_STATE = 2;

		private long FTimeTicks;
		private string FOrderId = "";
		private ArrayList FOpenOrderMessageList = new ArrayList();

		public ReplaceOrderDialog(string sessionId, int pin, int instrumentId, DialogManager dialogMgr) : base(sessionId, pin, instrumentId, dialogMgr)
		{
		}

		public string OrderId
		{
			set
			{
				FOrderId = value;
			}
			get
			{
				return FOrderId;
			}
		}

		public long TimeTicks
		{
			set
			{
				FTimeTicks = value;
			}
			get
			{
				return FTimeTicks;
			}
		}

		public void  SetTimeTicks(long timeTicks)
		{
			// The given ticks are read as a local time, shifted to UTC and then passed to
			// Utils.getJavaTime. The TimeTicks setter stores its value unconverted.
			FTimeTicks = new System.DateTime(timeTicks).ToUniversalTime().Ticks;
            FTimeTicks = Utils.getJavaTime(FTimeTicks); // C# -> Java
		}

		public override string SendRequest()
		{
			string toSend = null;
			FResponseMessage = null;
			FResponseEvent.Reset();
            // Because && binds tighter than ||, any non-empty FromName selects the trader request
            // even for a dealer. A dealer without FromName gets the dealer request, and any other
            // role gets the error string below.
            if (Role == TRADER_ROLE || FromName != null && FromName.Length > 0)
			{
				toSend = RequestFactoryFX.Instance.GetRequest(RequestFactoryFX.REQUEST_MODIFY_ORDER_TRADER, SessionId, DialogId, OrderType, Operation, OrderId, InstrumentId, Price, Amount, BoundTo, Duration, BstrMarket, BstrPrefMMID, Comments);
				if (FromName != null && FromName.Length > 0)
				{
					toSend = toSend.Replace("<garrivik-request",String.Format("<garrivik-request fromName=\"{0}\"", SecurityElement.Escape(FromName)));
				}
			}
            else if (Role == DEALER_ROLE)
			{
				toSend = RequestFactoryFX.Instance.GetRequest(RequestFactoryFX.REQUEST_MODIFY_ORDER_DEALER, SessionId, UserPin, OrderType, Operation, OrderId, InstrumentId, Price, Amount, BoundTo, Duration, TimeTicks, BstrMarket, BstrPrefMMID, Comments);
			}
			if (toSend != null)
			{
				State = SENDING_STATE;
				string result = Parent.SendXmlRequest(toSend);
				if (result != null && result.IndexOf("accepted") != -1)
				{
					try
					{
                        FOrderIdAccepted = Utils.getTagValue(result, "order-id");
					}
					catch (Exception)
					{
					}
					// Polls every 10 ms for up to TimeOut/10 rounds and stops early once an
					// open-order message carrying the accepted order-id is found. For example,
					// TimeOut 5000 gives at most 500 rounds, about 5 seconds.
					int waitTime = 0;
					do 
					{
						lock(FOpenOrderMessageList.SyncRoot)
						{
							for (int i = 0; i < FOpenOrderMessageList.Count; i++)
							{
								if (((OpenOrderMessage) FOpenOrderMessageList[i]).OrderNumber == FOrderIdAccepted)
								{
									FResponseMessage = (OpenOrderMessage) FOpenOrderMessageList[i];
									break;
								}
							}
						}
                        Thread.Sleep(10);
						waitTime++;
					}
					while (waitTime < TimeOut / 10 && FResponseMessage == null);
					State = OPENED_STATE;
				}
				
				// A matched message is turned into the return value by ProcessMessage. Otherwise,
				// on timeout or when the reply lacks "accepted", the raw reply is returned.
				if (FResponseMessage != null)
				{
					return ProcessMessage(FResponseMessage);
				}
				else
				{
					return result;
				}
			}
			else
			{
				return "<error code=\"29\">Trading is forbidden for this role!</error>";
			}
		}

		public override void  HandleOpenOrderMessage(OpenOrderMessage message)
		{
			// Every open-order message is kept under the same lock the polling loop takes, so
			// messages can be added while SendRequest scans the list.
			lock(FOpenOrderMessageList.SyncRoot)
			{
				FOpenOrderMessageList.Add(message);
			}
			base.HandleOpenOrderMessage(message);
		}
	}
}
