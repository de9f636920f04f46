/*
 * Stores a parent decoder but decodes nothing: processMessage returns null rather than an array,
 * so callers must handle a null result.
 */
using System;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
namespace VeldeVo.PT2.Processors
{
	public class UserStatusMessageProcessor:IMessageProcessor
	{
		private Object parentDecoder;
		public UserStatusMessageProcessor()
		{
		}
		public System.Object ParentDecoder
		{
			set
			{
				parentDecoder = value;
			}
			
			get
			{
				return parentDecoder;
			}
		}
		
		public virtual Message[] processMessage(byte[] buffer)
		{
			return null;
		}
	}
}
