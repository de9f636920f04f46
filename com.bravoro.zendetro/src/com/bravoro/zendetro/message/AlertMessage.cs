/*
 * A Message coded CODE_MESSAGE_BOX that carries a heading, body text and icon. Show displays them
 * in a modal box with a single OK button. The heading starts as the application name, the body as
 * empty and the icon as none.
 */
using System;
using System.Windows.Forms;

namespace com.bravoro.zendetro.message
{
	public class AlertMessage : Message
	{
		private string messageBody;
		private string messageHead;
		private MessageBoxIcon messageIcon;

		public String MessageBody
		{
			get
			{
				return messageBody;
			}
			set
			{
				messageBody = value;
			}
		}

		public String MessageHead
		{
			get
			{
				return messageHead;
			}
			set
			{
				messageHead = value;
			}
		}

		public MessageBoxIcon MessageIcon
		{
			get
			{
				return messageIcon;
			}
			set
			{
				messageIcon = value;
			}
		}

		public AlertMessage()
		{
			Code = CODE_MESSAGE_BOX;
            messageHead = bravoro.zendetro.util.Const.getAppName();
			messageBody = "";
			messageIcon = MessageBoxIcon.None;
		}

		public void Show()
		{
			MessageBox.Show(messageBody, messageHead, MessageBoxButtons.OK, messageIcon);
		}
	}
}
