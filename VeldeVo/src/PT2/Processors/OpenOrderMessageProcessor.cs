using System;

namespace VeldeVo.PT2.Processors
{
	/// <summary>
	/// Summary description for OpenOrderMessageProcessor.
	/// </summary>
	public class OpenOrderMessageProcessor:IMessageProcessor
	{
        private object lParentDecoder;

		public OpenOrderMessageProcessor()
		{
		}
        public object ParentDecoder
        {
            get{return lParentDecoder;}
            set{lParentDecoder=value;}
        }

        public virtual unsafe com.bravoro.zendetro.message.Message[] processMessage(byte[] buffer)
        {
            com.bravoro.zendetro.message.OpenOrderMessage m_OpenOrderMessage= new com.bravoro.zendetro.message.OpenOrderMessage();
            int  count=0;
            int length=3;
            int length1=0;
            String str="";
            //skip message id, message sequence number
             length1 = buffer[length];
                ++length;
                str = "";
                for (count = 0; count < length1; count++)
                {
                    str=str + ((char) (buffer[length] + '\0'));
                    length++;
                }
            m_OpenOrderMessage.Account = str;

            m_OpenOrderMessage.Acknowledged= !(buffer[length++] == 0);

            int a=0;
            unsafe
            {
                int* b=&a;
                for (count = 0; count < 4; count++)
                {
                    *(((byte*)b) + count) = buffer[length++];
                }
            }
            m_OpenOrderMessage.BuySell = a;
            unsafe
            {
                int* b=&a;
                for (count = 0; count < 4; count++)
                {
                    *(((byte*)b) + count) = buffer[length++];
                }
            }
            m_OpenOrderMessage.Capacity = a;
            length1 = buffer[length];
                ++length;
                str = "";
                for (count = 0; count < length1; count++)
                {
                    str=str + ((char) (buffer[length] + '\0'));
                    length++;
                }
            m_OpenOrderMessage.CurrentEvent = str;
            length1 = buffer[length];
                ++length;
                str = "";
                for (count = 0; count < length1; count++)
                {
                    str=str + ((char) (buffer[length] + '\0'));
                    length++;
                }
            m_OpenOrderMessage.Date = str;
            float f1=0;
            unsafe
            {
                float* f2=&f1;
                for (count = 0; count < 4; count++)
                {
                    *(((byte*)f2) + count) = buffer[length++];
                }
            }
            m_OpenOrderMessage.DiscPrice = f1;

            unsafe
            {
                int* b=&a;
                for (count = 0; count < 4; count++)
                {
                    *(((byte*)b) + count) = buffer[length++];
                }
            }
            m_OpenOrderMessage.DisplayQuantity = a;
            
            length1 = buffer[length];
                ++length;
                str = "";
                for (count = 0; count < length1; count++)
                {
                    str=str + ((char) (buffer[length] + '\0'));
                    length++;
                }
            m_OpenOrderMessage.OrderNumber = str;
            unsafe
            {
                int* b=&a;
                for (count = 0; count < 4; count++)
                {
                    *(((byte*)b) + count) = buffer[length++];  
                }
            }
            m_OpenOrderMessage.OrderType = a;
            length1 = buffer[length];
                ++length;
                str = "";
                for (count = 0; count < length1; count++)
                {
                    str=str + ((char) (buffer[length] + '\0'));
                    length++;
                }
            m_OpenOrderMessage.PrefMMID = str;
            unsafe
            {
                float* f2=&f1;
                for (count = 0; count < 4; count++)
                {
                    *(((byte*)f2) + count) = buffer[length++];
                }
            }
            m_OpenOrderMessage.Price = f1;

            unsafe
            {
                int* b=&a;
                for (count = 0; count < 4; count++)
                {
                    *(((byte*)b) + count) = buffer[length++];
                }
            }
            m_OpenOrderMessage.Quantity= a;
            
            length1 = buffer[length];
                ++length;
                str = "";
                for (count = 0; count < length1; count++)
                {
                    str=str + ((char) (buffer[length] + '\0'));
                    length++;
                }
            m_OpenOrderMessage.RemoteID = str;
            m_OpenOrderMessage.Replaceable= !(buffer[length++] == 0);
            length1 = buffer[length];
                ++length;
                str = "";
                for (count = 0; count < length1; count++)
                {
                    str=str + ((char) (buffer[length] + '\0'));                    length++;
                }
            m_OpenOrderMessage.Route = str;
            a=0;
            
            unsafe
            {
                int* ft=&a;
                for (count = 0; count < 4; count++)
                {
                    *(((byte*)ft) + count) = buffer[length++];
                }
            }
            m_OpenOrderMessage.SharesFilled = a;
            a=0;
            unsafe
            {
                float* f2=&f1;
                for (count = 0; count < 4; count++)
                {
                    *(((byte*)f2) + count) = buffer[length++];
                    
                }
            }
            m_OpenOrderMessage.StopLimit = f1;
            length1 = buffer[length];
                ++length;
                str = "";
                for (count = 0; count < length1; count++)
                {
                    str=str + ((char) (buffer[length] + '\0'));
                    length++;
                }
            m_OpenOrderMessage.Symbol = str;
            length1 = buffer[length];
                ++length;
                str = "";
                for (count = 0; count < length1; count++)
                {
                    str=str + ((char) (buffer[length] + '\0'));
                    length++;
                }
            m_OpenOrderMessage.Time  = str;
            
            long l1=0;
            unsafe
            {
                long* l2=&l1;
                for (count = 0; count < 8; count++)
                {
                    *(((byte*)l2) + count) = buffer[length++];
                }
            }
            m_OpenOrderMessage.UTCDateTime = new DateTime(l1);
            a=0;
            unsafe
            {
                int* b=&a;
                for (count = 0; count < 4; count++)
                {

                    *(((byte*)b) + count) = buffer[length++];

                }
            }
            m_OpenOrderMessage.TimeInForce = a;
            length1 = buffer[length];
                ++length;
                str = "";
                for (count = 0; count < length1; count++)
                {
                    str=str + ((char) (buffer[length] + '\0'));
                    length++;
                }
                m_OpenOrderMessage.Token= str;
            length1 = buffer[length];
            ++length;
            str = "";
            for (count = 0; count < length1; count++)
            {
                str=str + ((char) (buffer[length] + '\0'));
                length++;
            }
            m_OpenOrderMessage.TraderID= str;
            a=0;
            unsafe
            {
                int* b=&a;
                for (count = 0; count < 4; count++) 
                {
                
                    *(((byte*)b) + count) = buffer[length++];
                
                }
            }
            m_OpenOrderMessage.VolumeType= a;
            m_OpenOrderMessage.Active = true;
            return new com.bravoro.zendetro.message.Message[]{m_OpenOrderMessage};
        }
	}
}
