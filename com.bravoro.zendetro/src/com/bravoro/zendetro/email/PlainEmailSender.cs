using System;

// This class provide interface for sending simple e-mail.
// For now it support SMTP protocol.
// In future project may support other protocols. In this case you may
// change this class only.

namespace com.bravoro.zendetro.email
{
	using System.Collections;
	using System.Runtime.CompilerServices;
	using System.Threading;

	using com.bravoro.zendetro.email.smtp;

	/// <summary>
	/// Raised on the background send thread, so a UI subscriber must marshal the call itself.
	/// </summary>
	public delegate void OnAddLogRecordDelegate(SendRecord record);
	public delegate void OnClearLogRecordsDelegate();

	// This class implement some design pattern decissions:
	// - Model View Controller. Model part here :
	// Simple interface for controller part. 
	// Will be used to update view part status.
	// - Iterator. Allow to enumerate last messages
	// and deal with its. 
	// - Factory method. Allow to create message and send it in two lines.
	public class PlainEmailSender
	{
		//events
		// Subscribe to this event to get information about send success
		// or send error.
		public static event OnAddLogRecordDelegate OnAdd = null;
		/// <summary>
		/// Raised on the thread that called ClearLog.
		/// </summary>
		public static event OnClearLogRecordsDelegate OnClear = null;

		// log all e.mails sent 
		static private ArrayList FLogRecords = 
			ArrayList.Synchronized(new ArrayList());
		
		// log management fucntions
		// OnAdd will be called also.
		[MethodImpl(MethodImplOptions.Synchronized)]
		static private void AddLog(SendRecord rec)
		{
			// The lock on this method is on the PlainEmailSender type, so concurrent sends add
			// records and raise OnAdd one at a time.
			FLogRecords.Add(rec);
			
			if(OnAdd != null)
			{
				// An exception from a subscriber goes up into _SendEmailText, whose catch block
				// adds a second, failed record for the same message.
				OnAdd(rec);
			}
		}
		
		static public int LogsCount
		{
			get
			{
				return FLogRecords.Count;
			}
		}

		// use LogsCount to be informed about indexes which is enabled
		static public SendRecord GetRecord(int index)
		{
            // Throws ArgumentOutOfRangeException when index is not below LogsCount; ClearLog on
            // another thread can shrink the list between the two calls.
            return (SendRecord)FLogRecords[index];
		}

		// OnClear will be called also.
		static public void ClearLog()
		{
			// This call is not inside the method lock, so it can run while AddLog is raising
			// OnAdd.
			FLogRecords.Clear();
			if(OnClear != null)
			{
				OnClear();
			}
		}

		#region Controller part interface
		
		// Object data
		private string _smtpServer;	// SMTP server name.
		private int _smtpPort;		// netwotk port should be used.
		private int _receiveTimeout; // netwotk response time in ms.  
		private int _sendTimeout;	// netwotk connect time in ms
		private string _mailTo;	    // message recipiens
        private string _mailFrom;   // message author
		private string _subject; // message subject
		private string _text;	// for now just format.Plane text.
		
		// creates instance of controller.
		private PlainEmailSender()
		{
		}

		private PlainEmailSender(
			string smtpServer,
			int smtpPort,
			int receiveTimeout,
			int sendTimeout,
			string mailTo,
			string mailFrom,
			string subject,
			string text)
		{
			_smtpServer = smtpServer;
			_smtpPort = smtpPort;
			_receiveTimeout = receiveTimeout;
			_sendTimeout = sendTimeout;
			_mailTo = mailTo;
            _mailFrom = mailFrom;
			_subject = subject;
			_text = text;
		}

		// send plain text message
		static public void SendEmailText(
			string smtpServer,
			int smtpPort,
			int receiveTimeout,
			int sendTimeout,
			string mailTo,
			string mailFrom,
			string subject,
			string text)
		{
			// Each call captures its settings in its own instance, so sends running at the same
			// time do not share state.
			PlainEmailSender sender = new PlainEmailSender(
				smtpServer,
				smtpPort,
				receiveTimeout,
				sendTimeout,
				mailTo,
				mailFrom,
				subject,
				text);
            // The method returns at once; the outcome is known only through the log and OnAdd.
            Thread sendThread = new Thread(new ThreadStart(sender._SendEmailText));
            // A background thread does not keep the process alive, so a send still running at exit
            // is dropped without a log record.
            sendThread.IsBackground = true;
            sendThread.Start();
		}

		// implementation of sending process.
		private void _SendEmailText()
		{
			// init SMTP
			Esmtp smtp = new Esmtp();
			
			try
			{
				// Configure the connection.
				smtp.Hostname = _smtpServer;
				smtp.Port = _smtpPort;

				// Optional timeout definitions.
				smtp.ReceiveTimeout = _receiveTimeout; // milliseconds
				smtp.SendTimeout = _sendTimeout; // milliseconds

				// Attempt to connect to an SMTP server.
				if (smtp.Connect() == true)
				{
					// Quickly send an email that has no attachments.
					if (smtp.QuickSend(_mailTo, _mailFrom, _subject,
						_text, BodyPartFormat.Plain) == true)
					{
						AddLog(SendRecord.GetSuccess(_mailTo,
                            _mailFrom, 
                            _subject, 
                            _text));
					}
					else
					{
						AddLog(SendRecord.GetFailed(_mailTo, 
                            _mailFrom, 
                            _subject, 
                            _text, 
                            "Unknown error"));
					}
				}
				else
				{
					AddLog(SendRecord.GetFailed(_mailTo, 
                        _mailFrom, 
                        _subject, 
                        _text, 
                        "Failed to connect to SMTP server."));
				}
			}
			catch (Exception ex)
			{
				// Any exception, including one from connecting or from an OnAdd handler, is logged
				// as a failed send.
				AddLog(SendRecord.GetFailed(_mailTo, 
                    _mailFrom, 
                    _subject, 
                    _text, 
                    ex.Message));
			}

			// Dispose is called only after the try/catch, so an exception from the catch block
			// itself would skip it.
			smtp.Dispose();
		}

		#endregion

	}
}
