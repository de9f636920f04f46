/*
 * Builds and sends a request to close one position or, when order ids are set, several at once,
 * and turns the outcome into a short XML reply. SendRequest picks a trader or dealer template from
 * Role and FromName, fills it through RequestFactoryFX, sends it through Parent and, once the
 * server accepts, blocks on FResponseEvent. HandlePositionClosedMessage runs on the message side
 * and sets that event when a matching close arrives. PosId, OrderIds and ManualDate must be set
 * before SendRequest.
 */
using System;
using System.Collections; 
using System.Security;

using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
namespace VeldeVo.FX.Processors.Dialog
{
	/// <summary>
	/// Summary description for ClosePositionDialog.
	/// </summary>
	public class ClosePositionDialog: OrderDialog
	{
		private long manualdate=0;// the manually set close order date
		private ArrayList orderids;
		private String posid ="";

		public ClosePositionDialog(string sessionId, int pin, int instrumentId,DialogManager dialogMgr):
			base(sessionId, pin, instrumentId,dialogMgr)
		{

		}


		/// <summary>
		/// The match is by string, so PosId must hold the open order id exactly as its ToString
		/// form; messages for other positions are ignored and leave the waiting request blocked
		/// until its timeout.
		/// </summary>
		public override void HandlePositionClosedMessage(ClosePositionMessage message) {            
			Console.WriteLine("message.CloseOrderId {0} message.OpenOrderId {1} ", 
				message.CloseOrderId, message.OpenOrderId);		
			if (message.OpenOrderId.ToString() == this.PosId) 
			{						
				this.FResponseMessage = message;
				FResponseEvent.Set();
			}
		} 

		public override void SetDuration (int duration) 
		{
			base.SetDuration (duration);
		}

		public override void  SetOrderType (int orderType) 
		{
			// The passed value is ignored, so the base always receives order type 1.
			base.SetOrderType (1);
		}

		public string PosId
		{
			get
			{
				return this.posid;
			}
			set
			{
				this.posid=value;
			}
		}

		public long ManualDate
		{
			get
			{
				return this.manualdate;
			}
			set
			{
				this.manualdate = value;
			}
		}

		public ArrayList OrderIds
		{
			get
			{
				return this.orderids;
			}
			set
			{
				this.orderids =  value;
			}
		}


		/// <summary>
		/// Each id is escaped and wrapped, so ids 5 and 7 give
		/// &lt;orderid&gt;5&lt;/orderid&gt;&lt;orderid&gt;7&lt;/orderid&gt;; a null or empty list
		/// gives an empty string, which SendRequest reads as a single-position close.
		/// </summary>
		private string printOrderIds()
		{
			string re = "";
			if (this.orderids != null)
			{
				foreach (object str in orderids) 
				{
					re += "<orderid>"+SecurityElement.Escape(Convert.ToString(str))+"</orderid>";
				}				
			}
			return re;
		}

		public override string SendRequest()
		{
			base.SendRequest();
			string request=null;
			string orderIds = this.printOrderIds();
			// The trader branch is tested first, so a non-empty FromName sends trader requests
			// even when Role is 2; any other role leaves request null and ends in the forbidden
			// error.
			if(Role == 0 || (this.FromName!=null && this.FromName.Length>0))
			{
				//Send request for the Trader
				if(orderIds!="")//mutual close
				{
					// Markup keeps the already escaped orderid tags from being escaped a second
					// time by GetRequest.
					request = RequestFactoryFX.Instance.GetRequest(RequestFactoryFX.REQUEST_MUTUAL_CLOSE_TRADER,SessionId,
						DialogId,InstrumentId,0,1,new RequestFactory.Markup(orderIds),Comments,Duration);
				}
				else// close one position
				{
					request = RequestFactoryFX.Instance.GetRequest(RequestFactoryFX.REQUEST_CLOSE_POSITION_TRADER,
						SessionId,DialogId,OrderType,Revocable,Price,Amount,this.posid,Comments,Duration);
				}
				if(this.FromName!=null && this.FromName.Length>0)
					request = request.Replace("<garrivik-request","<garrivik-request fromName=\""+SecurityElement.Escape(FromName)+"\"");
			}
			else if(Role == 2)
			{
				if(orderIds!="")//mutual close
				{
					request = RequestFactoryFX.Instance.GetRequest(RequestFactoryFX.REQUEST_MUTUAL_CLOSE_DEALER,
						SessionId,InstrumentId,UserPin,new RequestFactory.Markup(orderIds),Comments,Duration);
				}
				else// close one position
				{
					request = RequestFactoryFX.Instance.GetRequest(RequestFactoryFX.REQUEST_CLOSE_POSITION_DEALER,
						SessionId,UserPin,Price,Amount,this.posid,Comments,IsManual,Duration,this.manualdate);
				}
			}
			if(request!=null)
			{
				State = 2;
				String response = Parent.SendXmlRequest(request);

				if(response != null) 
				{
					// Any reply without "accepted" is returned to the caller as it is; a null
					// reply skips the wait and goes straight to checking FResponseMessage.
					if(response.IndexOf("accepted")!=-1)
					{
						FResponseEvent.WaitOne(TimeOut,true);					
						State = 1;
					}
					else
					{
						return response;
					}
				}
				if (FResponseMessage != null) 
				{
					if(FResponseMessage is OrderDialogMessage)
					{
						OrderDialogMessage orderDialogMessage = (OrderDialogMessage)FResponseMessage;
						// A null comment means the order dialog finished without error.
						if (orderDialogMessage.Comment == null) 
						{
							return "<position-closed/>";
						}
						return String.Format("<error code=\"{0}\">{1}</error>",orderDialogMessage.Code, orderDialogMessage.Comment);
					}
					else if(FResponseMessage is ClosePositionMessage)
					{
						return "<position-closed/>";
					}
                    else
                    {
                        return "<error code=\"29\">Unknown error</error>";
                    }
				} 
				else 
				{
					return "<error code=\"29\">Time out.</error>";
				}
			}
			else
			{
				return "<error code=\"29\">Trading is forbidden for this role!</error>";
			}
		}
	}
}
