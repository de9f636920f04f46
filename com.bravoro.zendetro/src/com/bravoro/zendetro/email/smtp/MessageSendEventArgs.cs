/*
 * Carries progress for sending one message: its id, total size and bytes sent so far, plus a
 * percentage derived from them.
 */
using System;

namespace com.bravoro.zendetro.email.smtp
{
	/// <summary>
	/// This class is used to provide information about message sending event.
	/// </summary>
	public class MessageSendEventArgs : System.EventArgs
	{
		private int fMessageSize = 0;
		private int fBytesSent = 0;
		private String fMessageId = "";

		public MessageSendEventArgs(String messageId, int messageSize, int sentSize) 
		{
			fMessageId = messageId;
			fMessageSize = messageSize;
			fBytesSent = sentSize;
		}

		public int MessageSize { 
			get { return fMessageSize; }
		}
		public int BytesSent {
			get { return fBytesSent;  }
		}
		public String MessageId {
			get { return fMessageId; }
		}
		public int PercentageCompleted {
			get {
				// 512 of 1024 bytes gives 50; values above 100 are capped at 100.
				int result = (int)(fBytesSent/((double)fMessageSize)*100);
				if(result>100) result = 100;
				return result;
			}
		}
	}
}
