using com.bravoro.zendetro;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.message.dialog;
using System.Collections;
using VeldeVo.FX.Processors;

namespace VeldeVo.PT2.Processors
{
    public class GARRIVIKMsgDecoder : IMsgDecoder
    {
        private Hashtable processors = new Hashtable();
        private Hashtable deffMessage = new Hashtable();
        public GARRIVIKMsgDecoder()
		{
			processors[255] = new PingMessageProcessor();
			processors[1] = new Quote1MessageProcessor();
			processors[102] = new Quote2MessageProcessor();
			processors[103] = new Quote3MessageProcessor();
			processors[104] = new Quote4MessageProcessor();
			processors[2] = new InstrumentMessageProcessor();
			processors[31] = new InstrumentTypeMessageProcessor();
			processors[27] = new OpenOrderMessageProcessor();
			processors[17] = new PositionMessageProcessor();
			processors[41] = new UserGroupMessageProcessor();
			processors[44] = new AccountStatusMessageProcessor();
			processors[34] = new RemoveOrderMessageProcessor();
			processors[105] = new RouteMessageProcessor();
			processors[20] = new OrderExecuteMessageProcessor();
			processors[21] = new LockUserMessageProcessor(null);
			processors[6] = new DialogLockedMessageProcessor(null);
			processors[16] = new DialogClosedMessageProcessor(null);
			processors[7] = new DialogCreatedMessageProcessor(null);
			processors[4] = new PriceRequestMessageProcessor(null);
			processors[36] = new OrderExecuteRequestMessageProcessor(null);
            processors[37] = new ConfirmOrderExecuteMessageProcessorPT2(null);
			processors[106] = new OrderHistoryMessageProcessor();
			processors[3] = new XmlPureMessageProcessor();
		}

        public Message[] Decode(byte[] msg)
        {
            IMessageProcessor processor = (IMessageProcessor)processors[(int)msg[0]];
            if (processor != null)
                return processor.processMessage(msg);
            else
                return null;
        }

        public void Reset()
        {
        }

		public Hashtable InstrumentDecodeMap
		{
			get
			{
				return null;
			}
		}

		public Hashtable SymbolDecodeMap
		{
            get { return null; }
		}

        public int GetIdBySymbol(string symbol)
        {
            return -1;
        }

        public string GetSymbolById(int id)
        {
            return "";
        }

        public bool SetSubscribed(string symbol, int service)
        {
            return true;
        }

        public bool SetUnsubscribed(string symbol, int service)
        {
            return true;
        }
    }
}
