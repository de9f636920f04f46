/*
 * Serializable quote message with Code 108 that adds a name and a value string, both empty by
 * default. CopyMessageTo first runs the base QuoteMessage copy and then copies the name and value,
 * so the target receives both layers.
 */
namespace com.bravoro.zendetro.message
{

	using System;

	[Serializable()]
	public class QuotePropertyMessage : QuoteMessage
	{
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				this.name = value;
			}
		}
		public string Value
		{
			get
			{
				return proptValue;
			}
			set
			{
				this.proptValue = value;
			}
		}

        private string name = "";
        private string proptValue = "";

		public QuotePropertyMessage()
		{
			Code = 108;
		}

		public override void CopyMessageTo(Message msg)
		{
			base.CopyMessageTo(msg);
			QuotePropertyMessage propMsg = (QuotePropertyMessage) msg;
			propMsg.name = name;
			propMsg.proptValue = proptValue;
		}
	}
}
