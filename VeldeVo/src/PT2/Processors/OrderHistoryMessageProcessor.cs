/*
 * Decodes one order-history frame into a single OrderHistoryMessage. Utils helpers read each field
 * in turn, all sharing one offset passed by reference, so the field order in processMessage is the
 * wire layout. The decoded message is returned wrapped in a one-element array.
 */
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

		/// <summary>
		/// A plain stored reference that processMessage never reads.
		/// </summary>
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
			// read advances offset.
			int offset = 3;
			// The account string is the first field after the header, and each later read depends
			// on its length being consumed correctly.
			message.Account = Utils.StringFromByteArray(data, ref offset);
			message.BuySell = Utils.IntFromByteArray(data, ref offset);
			message.Capacity = Utils.IntFromByteArray(data, ref offset);
			// Date values are read as .NET ticks.
			message.Date = new System.DateTime(Utils.LongFromByteArray(data, ref offset));
			message.DiscPrice = Utils.FloatFromByteArray(data, ref offset);
			message.DisplayQuantity = Utils.IntFromByteArray(data, ref offset);
			message.Event = Utils.StringFromByteArray(data, ref offset);
			message.Message = Utils.StringFromByteArray(data, ref offset);
			message.OrderNumber = Utils.StringFromByteArray(data, ref offset);
			message.OrderType = Utils.IntFromByteArray(data, ref offset);
			message.PrefMMID = Utils.StringFromByteArray(data, ref offset);
			message.Price = Utils.FloatFromByteArray(data, ref offset);
			// Quantity is read as a float though DisplayQuantity is an int.
			message.Quantity = Utils.FloatFromByteArray(data, ref offset);
			message.Route = Utils.StringFromByteArray(data, ref offset);
			message.RemoteId = Utils.StringFromByteArray(data, ref offset);
			message.StopLimit = Utils.FloatFromByteArray(data, ref offset);
			message.Symbol = Utils.StringFromByteArray(data, ref offset);
			// Both timestamps come from raw ticks through DateTime(long), so their Kind is
			// Unspecified, even for UTCDateTime.
			message.Time = new System.DateTime(Utils.LongFromByteArray(data, ref offset));
			message.UTCDateTime = new System.DateTime(Utils.LongFromByteArray(data, ref offset));
			message.TimeInForce = Utils.IntFromByteArray(data, ref offset);
			message.TraderId = Utils.StringFromByteArray(data, ref offset);
			message.Token = Utils.StringFromByteArray(data, ref offset);
			message.VolumeType = Utils.IntFromByteArray(data, ref offset);
			// A single frame yields exactly one message, placed in the array form the processor
			// returns.
			Message[] messages = new Message[1];
			messages[0] = message;
			return messages;
		}
	}
}
