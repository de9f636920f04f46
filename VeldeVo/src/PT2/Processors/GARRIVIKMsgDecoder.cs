/*
 * Dispatches raw frames to a processor chosen by the frame's first byte and returns whatever that
 * processor decodes. The processor table is filled once in the constructor and only read
 * afterwards. The symbol lookup, decode-map and subscription members hold no table and return
 * fixed values.
 */
using com.bravoro.zendetro;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.message.dialog;
using System.Collections;
using VeldeVo.FX.Processors;

namespace VeldeVo.PT2.Processors
{
    public class GARRIVIKMsgDecoder : IMsgDecoder
    {
        /// <summary>
        /// Maps a message code to the IMessageProcessor that decodes frames carrying that code.
        /// </summary>
        private Hashtable processors = new Hashtable();
        private Hashtable deffMessage = new Hashtable();
        public GARRIVIKMsgDecoder()
		{
			processors[Message.CODE_PING] = new PingMessageProcessor();
			processors[Message.CODE_QUOTE] = new Quote1MessageProcessor();
			processors[Message.CODE_QUOTE2] = new Quote2MessageProcessor();
			processors[Message.CODE_QUOTE3] = new Quote3MessageProcessor();
			processors[Message.CODE_QUOTE4] = new Quote4MessageProcessor();
			processors[Message.CODE_INSTRUMENT] = new InstrumentMessageProcessor();
			processors[Message.CODE_INSTRUMENT_TYPE] = new InstrumentTypeMessageProcessor();
			processors[Message.CODE_OPENORDER] = new OpenOrderMessageProcessor();
			processors[Message.CODE_OPENPOSITION] = new PositionMessageProcessor();
			processors[Message.CODE_USER_GROUP] = new UserGroupMessageProcessor();
			processors[Message.CODE_ACCOUNTSTATUS] = new AccountStatusMessageProcessor();
			processors[Message.CODE_REMOVE_ORDER] = new RemoveOrderMessageProcessor();
			processors[Message.CODE_ROUTE] = new RouteMessageProcessor();
			processors[Message.CODE_ORDER_EXECUTE] = new OrderExecuteMessageProcessor();
			processors[Message.CODE_LOCKUSER] = new LockUserMessageProcessor(null);
			processors[Message.CODE_LOCKDIALOG] = new DialogLockedMessageProcessor(null);
			processors[Message.CODE_CLOSEDIALOG] = new DialogClosedMessageProcessor(null);
			// DialogCreatedMessageProcessor is built here with a null parent decoder; its
			// processMessage reads only the payload.
			processors[Message.CODE_NEWDIALOGCREATED] = new DialogCreatedMessageProcessor(null);
			processors[Message.CODE_PRICEREQUEST] = new PriceRequestMessageProcessor(null);
			processors[Message.CODE_ORDER_EXECUTE_REQUEST] = new OrderExecuteRequestMessageProcessor(null);
            processors[Message.CODE_CONFIRM_ORDER_EXECUTED] = new ConfirmOrderExecuteMessageProcessorPT2(null);
			processors[Message.CODE_ORDER_HISTORY] = new OrderHistoryMessageProcessor();
			processors[Message.CODE_XML] = new XmlPureMessageProcessor();
		}

        public Message[] Decode(byte[] msg)
        {
            // The first byte is the message code, and the processor receives the whole frame with
            // that byte included. Casting to int boxes the key as an int, and Hashtable compares
            // boxed keys by type as well as value, so a byte key would not match int-typed codes.
            // An unknown code finds no entry, and Decode then returns null.
            IMessageProcessor processor = (IMessageProcessor)processors[(int)msg[0]];
            if (processor != null)
                return processor.processMessage(msg);
            else
                return null;
        }

        public void Reset()
        {
        }

		/// <summary>
		/// Neither decode map exists here; both properties always return null.
		/// </summary>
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

        /// <summary>
        /// Symbol lookups have no table behind them: GetIdBySymbol always gives -1 and
        /// GetSymbolById always gives an empty string.
        /// </summary>
        public int GetIdBySymbol(string symbol)
        {
            return -1;
        }

        public string GetSymbolById(int id)
        {
            return "";
        }

        /// <summary>
        /// Subscription changes are accepted without being recorded; both methods always return
        /// true.
        /// </summary>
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
