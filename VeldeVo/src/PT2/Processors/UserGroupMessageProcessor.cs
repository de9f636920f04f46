/*
 * Decodes a binary frame into one UserGroupMessage: a length-prefixed name read from offset 3,
 * then two 4-byte integers for GroupId and SuperGroupId read right after the name.
 */
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;


namespace VeldeVo.PT2.Processors
{
	/// <summary>
	/// Summary description for UserGroupMessageProcessor.
	/// </summary>
	public class UserGroupMessageProcessor : IMessageProcessor
	{
		public UserGroupMessageProcessor()
		{
		}

		private object abstract_Decoder;

		#region IMessageProcessor Member
		public object  ParentDecoder
		{
			get { return  abstract_Decoder; }
			set { abstract_Decoder = value; }
		}

		public virtual  Message [] processMessage (byte [] buffer)
		{
			UserGroupMessage message = new UserGroupMessage ();
			int offset = 2+1;
			int length = buffer [offset++];
			string str = "";
			for (int i = 0; i < length; ++i) 
			{
				str = str + (char)buffer [offset++];
			}
			message.GroupName = str;

			// Copies the four bytes into the int's memory in buffer order, so the result follows
			// the machine's byte order. On little-endian hardware the bytes 01 00 00 00 give 1.
			// Requires compiling with unsafe code allowed.
			unsafe 
			{
				int integer=0;
				int * intPtr = & integer;
				for (int i=0;i<4;i++) 
				{
					((byte*)intPtr)[i]  = buffer[offset++];
				}
				message.GroupId = integer;

			}

			// offset already points past the group id, so these are the next four bytes.
			unsafe 
			{
				int integer=0;
				int * intPtr = & integer;
				for (int i=0;i<4;i++) 
				{
					((byte*)intPtr)[i]  = buffer[offset++];

				}

				message.SuperGroupId = integer;
			}
			return  new Message[]{message};
		}

		#endregion
	}
}
