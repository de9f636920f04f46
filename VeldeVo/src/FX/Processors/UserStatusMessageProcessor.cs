/*
 * Decodes an account-status record into one AccountStatusMessage. A fixed header holds the pin,
 * role, status, a 33-byte login and a balance. Each later field (client type, group, leverage,
 * group id, currency, cross settings, sums, levels, commission id) is read only if the buffer
 * reaches past its start, so shorter records leave those fields unset.
 */
using System;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.message;
using VeldeVo.FX.Processors;

namespace VeldeVo.FX.Processors
{
	public class UserStatusMessageProcessor : FXProcessor
	{
		public UserStatusMessageProcessor(object parentDecoder) : base(parentDecoder)
		{}

		public override com.bravoro.zendetro.message.Message[] processMessage(byte[] data)
		{  
			AccountStatusMessage msg = new AccountStatusMessage();
			msg.Pin  = ConvertUtil.convertBytesToInt(data, FOffset).ToString();
			// The account text is the same as the pin text.
			msg.BstrAccount = msg.Pin.ToString();
			msg.Role = data[4 + FOffset];
			msg.Status = data[5 + FOffset];
			msg.Login = ConvertUtil.convertBytesToString(data, 6 + FOffset, 33).Trim();

			// One leading character that sorts below '0', such as a control byte, is dropped. Only
			// the first character is checked.
			if (msg.Login != null && msg.Login.Length>0 && msg.Login[0]<'0')
				msg.Login = msg.Login.Substring(1);

			msg.BstrCustomer = msg.Login;
			msg.Balance = ConvertUtil.convertBytesToFloat(data, 39 + FOffset);

			if (data. Length > 39 + FOffset + 4)
			{
				msg.ClientType = ConvertUtil.convertBytesToInt(data, 39 + FOffset + 4);
		    }
			if (data.Length > 39 + FOffset + 4 + 4)
			{
				msg.GroupName = ConvertUtil.convertBytesToString(data, 39 + FOffset+4+4, 20).Trim();
			}

			if (msg.GroupName != null && msg.GroupName.Length > 0 && msg.GroupName[0] < '0')
				msg.GroupName = msg.GroupName.Substring(1);

			if (data.Length > 39 + FOffset + 4 + 4 + 20)
			{
				msg.Leverage = ConvertUtil.convertBytesToInt(data, 39 + FOffset + 4 + 4 + 20);
			}

			if (data.Length > 39 + FOffset + 4 + 4 + 20 + 4)
			{
				msg.GroupId = ConvertUtil.convertBytesToInt(data, 39 + FOffset + 4 + 4 + 20 + 4);
			}

			// The optional tail starts after the balance, client type, 20-byte group name,
			// leverage and group id. With FOffset 0 it starts at 39+4+4+20+4+4 = 75.
			int offset = 39 + FOffset + 4 + 4 + 20 + 4 + 4;
			if (offset < data.Length)
			{
				// Three characters are taken starting one byte into a 4-byte slot, and offset then
				// moves past the whole slot.
				msg.BaseCurrency = ConvertUtil.convertBytesToString(data, offset + 1, 3);
				offset += 4;
			}
			if (offset < data.Length)
			{
				msg.CrossType = data[offset++];
			}
			if (offset < data.Length)
			{
				int tmpCrossSymbol = ConvertUtil.convertBytesToInt(data, offset);
				// The cross symbol id is resolved through the parent decoder, which must be an
				// IMsgDecoder.
				msg.CrossSymbol = ((IMsgDecoder)ParentDecoder).GetSymbolById(tmpCrossSymbol);
				offset += 4;
			}
			if (offset < data.Length)
			{
				msg.BlockedSum = ConvertUtil.convertBytesToFloat(data, offset);
				offset += 4;
			}
			if (offset < data.Length)
			{
				msg.CurrencyMinChange = ConvertUtil.convertBytesToFloat(data, offset);
				offset += 4;
			}
			if (offset < data.Length)
			{
				// The three levels are read together behind a single length check.
				msg.TradingLevel        = ConvertUtil.convertBytesToInt(data, offset); offset+=4;
				msg.WarningLevel     	= ConvertUtil.convertBytesToInt(data, offset); offset+=4;
				msg.MarginLevel      	= ConvertUtil.convertBytesToInt(data, offset); offset+=4;
			}
			if (offset < data.Length)
			{
				msg.CommisionId      	= ConvertUtil.convertBytesToInt(data, offset); offset+=4;
			}

			return new Message[]{msg};
		}
	}
}
