/*
 * Holds the order fields shared by dialog messages: dialog id, order id, bound order id, price,
 * comment, order type and close time. Subclasses such as DialogProposePriceMessage set their own
 * code in their constructors. They call this CopyMessageTo before copying their extra fields.
 */
using System;

namespace com.bravoro.zendetro.message
{
	public class OrderDialogMessage : Message
	{
		virtual public int DialogId
		{
			get
			{
				return dialogId;
			}
			
			set
			{
				dialogId = value;
			}
			
		}
		virtual public string OrderId
		{
			get
			{
				return orderId;
			}
			
			set
			{
				orderId = value;
			}
			
		}
		virtual public string BoundToOrderId
		{
			get
			{
				return boundToOrderId;
			}
			
			set
			{
				boundToOrderId = value;
			}
			
		}
		virtual public float Price
		{
			get
			{
				return price;
			}
			
			set
			{
				price = value;
			}
			
		}
		virtual public string Comment
		{
			get
			{
				return comment;
			}
			
			set
			{
				comment = value;
			}
			
		}
		virtual public int OrderType
		{
			get
			{
				return orderType;
			}
			
			set
			{
				orderType = value;
			}
			
		}
		virtual public DateTime CloseTime
		{
			get
			{
				return closeTime;
			}
			
			set
			{
				closeTime = value;
			}
			
		}
		/// <summary>
		/// The string fields start as null and closeTime starts as the default DateTime until they
		/// are set.
		/// </summary>
		private int dialogId;
		private string orderId;
		private string boundToOrderId;
		private float price;
		private string comment;
		private int orderType;
		private System.DateTime closeTime;
		
		/// <summary> Creates OrderDialogMessage
		/// 
		/// </summary>
		public OrderDialogMessage()
		{
		}
		
		/// <summary> Copies this message to another message
		/// 
		/// </summary>
		public override void  CopyMessageTo(Message msg)
		{
			// The cast accepts any subclass instance, so this copies the shared fields whatever
			// the concrete type of msg is.
			OrderDialogMessage odm = (OrderDialogMessage) msg;
			odm.dialogId = dialogId;
			odm.orderId = orderId;
			odm.boundToOrderId = boundToOrderId;
			odm.price = price;
			odm.comment = comment;
			odm.orderType = orderType;
			odm.closeTime = closeTime;
		}
	}
}
