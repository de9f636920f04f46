using System;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;

namespace VeldeVo.PT2.Processors
{
	public class OrderHistoryMessageProcessor : IMessageProcessor
	{
		private object parentDecoder;

		public OrderHistoryMessageProcessor()
		{
		}

		public object ParentDecoder
		{
			get
			{
				return parentDecoder;
			}

			set
			{
				this.parentDecoder = value;
			}
		}

		public virtual Message[] processMessage(byte[] data)
		{
			OrderHistoryMessage message = new OrderHistoryMessage();
			// Fields start after a 3-byte header and must be read in exactly this order, as each
			// read advances j.
			int j = 3;
			message.Account = Utils.StringFromByteArray(data, ref j);
			message.BuySell = Utils.IntFromByteArray(data, ref j);
			message.Capacity = Utils.IntFromByteArray(data, ref j);
			// Date values are read as .NET ticks.
			message.Date = new System.DateTime(Utils.LongFromByteArray(data, ref j));
			message.DiscPrice = Utils.FloatFromByteArray(data, ref j);
			message.DisplayQuantity = Utils.IntFromByteArray(data, ref j);
			message.Event = Utils.StringFromByteArray(data, ref j);
			message.Message = Utils.StringFromByteArray(data, ref j);
			message.OrderNumber = Utils.StringFromByteArray(data, ref j);
			message.OrderType = Utils.IntFromByteArray(data, ref j);
			message.PrefMMID = Utils.StringFromByteArray(data, ref j);
			message.Price = Utils.FloatFromByteArray(data, ref j);
			// Quantity is read as a float though DisplayQuantity is an int.
			message.Quantity = Utils.FloatFromByteArray(data, ref j);
			message.Route = Utils.StringFromByteArray(data, ref j);
			message.RemoteId = Utils.StringFromByteArray(data, ref j);
			message.StopLimit = Utils.FloatFromByteArray(data, ref j);
			message.Symbol = Utils.StringFromByteArray(data, ref j);
			message.Time = new System.DateTime(Utils.LongFromByteArray(data, ref j));
			message.UTCDateTime = new System.DateTime(Utils.LongFromByteArray(data, ref j));
			message.TimeInForce = Utils.IntFromByteArray(data, ref j);
			message.TraderId = Utils.StringFromByteArray(data, ref j);
			message.Token = Utils.StringFromByteArray(data, ref j);
			message.VolumeType = Utils.IntFromByteArray(data, ref j);
			Message[] messages = new Message[1];
			messages[0] = message;
			return messages;
		}
	}
}
