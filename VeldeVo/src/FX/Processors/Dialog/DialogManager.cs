/*
 * Keeps a table of order dialogs keyed by dialog id and links them to an order stream. It
 * registers itself as the stream's listener when constructed and unregisters in Dispose.
 * OpenDialog asks the stream for a new dialog, reads the returned id and registers the dialog, and
 * CloseDialog sends the close request. Incoming messages other than quotes are routed by
 * broadcastMessage to one dialog, to every CreateOrderDialog, or to all dialogs, with the table
 * guarded by its SyncRoot.
 */
using System;
using System.Collections;
using System.Security;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;


namespace VeldeVo.FX.Processors.Dialog
{
	public class DialogManager : IMessageListener, IDisposable
	{
		private const int NO_DIALOG_ID = -1;
		private const int STATE_INIT = 0;
		private const int STATE_OPEN = 1;
		private const int STATE_CLOSED = 9;
		private const int MESSAGE_DIALOG_CLOSED = 16;
		private const int MESSAGE_OPEN_ORDER_INSTRUMENT = 27;

		private IOrderStream orderStream;
		/// <summary>
		/// Maps DialogId to OrderDialog. Dialogs whose id is NO_DIALOG_ID are never stored, and a
		/// second dialog with the same id replaces the first.
		/// </summary>
		private Hashtable dialogs = new Hashtable();
		private ArrayList dialogMessagesHistory = new ArrayList();

		public DialogManager(IOrderStream orderStream)
		{
			this.orderStream = orderStream;
			orderStream.AddListener(this);
		}

		public string SendXmlRequest(string request)
		{
			if (orderStream != null)
			{
				return orderStream.SendXmlMessage(request);
			}
			else
			{
				return null;
			}
		}

		public void AddDialog(OrderDialog dialog)
		{
			lock(dialogs.SyncRoot)
			{
				if (dialog.DialogId != NO_DIALOG_ID)
				{
					dialog.Parent = this;
					dialogs[dialog.DialogId] = dialog;
				}
			}
		}

		public void RemoveDialog(OrderDialog dialog)
		{
			lock(dialogs.SyncRoot)
			{
				if (dialog.DialogId != NO_DIALOG_ID)
				{
					dialogs.Remove(dialog.DialogId);
				}
			}
		}

		private void broadcastMessage(Message message)
		{
			// Targets are gathered into an array under the lock and called after it is released,
			// so a dialog can add or remove dialogs while handling a message without the table
			// changing mid-enumeration.
			OrderDialog[] list = null;
			lock(dialogs.SyncRoot)
			{
				if (message is OrderDialogMessage)
				{
					OrderDialog orderDialog = (OrderDialog) dialogs[((OrderDialogMessage) message).DialogId];
					
					if (orderDialog != null)
					{
                        list = new OrderDialog[] { orderDialog };
					}
					else
					{
						// An id with no registered dialog yields an empty list, so the message is
						// dropped.
						list = new OrderDialog[0];
					}
				}
				else if (message.Code == MESSAGE_DIALOG_CLOSED)
				{
					// Messages with code 16 are cast to DialogClosedMessage to find the single
					// dialog they address.
					OrderDialog orderDialog = (OrderDialog) dialogs[((com.bravoro.zendetro.message.dialog.DialogClosedMessage) message).DialogId];
					
					if (orderDialog != null)
					{
                        list = new OrderDialog[] { orderDialog };
					}
					else
					{
						list = new OrderDialog[0];
					}
				}
				else if (message.Code == MESSAGE_OPEN_ORDER_INSTRUMENT)                    
				{
                    // Open-order messages go to every CreateOrderDialog, ReplaceOrderDialog
                    // included, and to no other dialog kind.
                    ArrayList localList = new ArrayList();
                    OpenOrderMessage oom = (OpenOrderMessage)message;
                    foreach (OrderDialog dlg in dialogs.Values)
					{
                        if (dlg is CreateOrderDialog)
						{
							localList.Add(dlg);
						}
					}
					list = (OrderDialog[]) localList.ToArray(typeof (OrderDialog));
				}
				else
				{
                    ArrayList localList = new ArrayList();
					foreach (object dlg in dialogs.Values)
					{
						localList.Add(dlg);
					}
					list = (OrderDialog[]) localList.ToArray(typeof (OrderDialog));
				}
			}
			if (list != null)
			{
				foreach (OrderDialog tmpDialog in list)
				{
					tmpDialog.newMessage(message);
				}
			}
		}

		/// <summary>
		/// newMessage
		/// </summary>
		/// <param name="message">message</param>
		public void newMessage(Message message)
		{
			// Quote messages stop here and never reach any dialog.
			if (message is QuoteMessage)
			{
				return;
			}
			broadcastMessage(message);
		}

		public bool OpenDialog(OrderDialog dialog, string fromName)
		{
			String responce;
			// Only a dialog in STATE_INIT can be opened; any other state throws.
			if (dialog.State == STATE_INIT)
			{
				String request = RequestFactoryFX.Instance.GetRequest(RequestFactoryFX.REQUEST_DIALOG_CREATE, dialog.SessionId, dialog.InstrumentId);
				if (fromName != null && fromName.Length > 0)
				{
					// The sender name is added as an XML-escaped attribute on the root element, so
					// fromName A&B becomes fromName="A&amp;B".
					request = request.Replace("<garrivik-request",String.Format("<garrivik-request fromName=\"{0}\"", SecurityElement.Escape(fromName)));
				}
				Console.WriteLine("Open dialog request for instrument: " + dialog.InstrumentId);
				if (orderStream != null)
				{
					responce = orderStream.SendXmlMessage(request);
					Console.WriteLine("Open dialog responce: " + responce);
					try
					{
						// If the reply has no parsable dialog-id, the exception is caught, the
						// dialog is left in STATE_INIT and false is returned. The same happens
						// when there is no stream.
						dialog.DialogId = int.Parse(Utils.getTagValue(responce, "dialog-id"));
						dialog.State = STATE_OPEN;
						AddDialog(dialog);
						return true;
					}
					catch (Exception e)
					{
					}
				}
				dialog.State = STATE_INIT;
				return false;
			}
			else
			{
				throw new Exception("Dialog is not in the INIT state and can not be initialized! Current state: " + dialog.State);
			}
		}

		public void CloseDialog(OrderDialog dialog, string fromName)
		{
			if (orderStream != null)
			{
				// The dialog is marked closed whatever the reply says, but it stays in the table
				// until RemoveDialog takes it out. Nothing is sent or changed when there is no
				// stream.
				String request = RequestFactoryFX.Instance.GetRequest(RequestFactoryFX.REQUEST_DIALOG_CLOSE, dialog.SessionId, dialog.DialogId);
				
				if (fromName != null && fromName.Length > 0)
				{
					request = request.Replace("<garrivik-request",String.Format("<garrivik-request fromName=\"{0}\"", SecurityElement.Escape(fromName)));
				}
				
				Console.WriteLine("Dialog dispose request for dialog: " + dialog.DialogId);
				String responce = orderStream.SendXmlMessage(request);
				dialog.State = STATE_CLOSED;
				Console.WriteLine("Dialog dispose response: " + responce);
			}
		}

		/// <summary>
		/// Disposes dialog manager
		/// </summary>
		public void Dispose()
		{
			if (orderStream != null)
			{
				orderStream.RemoveListener(this);
			}
		}
	}
}
