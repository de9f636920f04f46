/*
 * Turns raw byte messages into Message objects by picking a processor from the message's first
 * byte. The constructor fills typesMap once, giving most processors a reference to this decoder
 * and building the PT2 ones without it. Decode only looks up and delegates. The decoder also owns
 * two lookup tables, id to symbol and symbol to id, which are exposed as properties and read by
 * GetSymbolById and GetIdBySymbol. A per-symbol bitmask of subscribed services lets callers tell
 * when a symbol gains its first service or loses its last one. Reset empties these three stores
 * but keeps the processor table.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using VeldeVo.PT2.Processors;

namespace VeldeVo.FX.Processors
{
    public class PFSFXMsgDecoder : IMsgDecoder
    {
        /// <summary>
        /// Keyed by message code; each value is the processor for that code. Registering the same
        /// code twice keeps the later processor.
        /// </summary>
        private Hashtable typesMap = new Hashtable();

        private Hashtable instDecodeMap = new Hashtable();
        private Hashtable symDecodeMap = new Hashtable();

        /// <summary>
        /// Per-symbol service bitmask. An entry stays in the dictionary with value 0 after its last
        /// service is removed.
        /// </summary>
        private Dictionary<String, int> services = new Dictionary<String, int>();

        public PFSFXMsgDecoder()
        {
           
            typesMap[Message.CODE_PING] = new VeldeVo.PT2.Processors.PingMessageProcessor();

            typesMap[Message.CODE_QUOTE] = new Quote1MessageProcessor(this);

            typesMap[Message.CODE_QUOTE2] = new VeldeVo.PT2.Processors.Quote2MessageProcessor();
            typesMap[Message.CODE_QUOTE3] = new VeldeVo.PT2.Processors.Quote3MessageProcessor();
            typesMap[Message.CODE_QUOTE4] = new VeldeVo.PT2.Processors.Quote4MessageProcessor();

            typesMap[Message.CODE_INSTRUMENT_TYPE] = new InstrumentTypeMessageProcessor(this);
            typesMap[Message.CODE_INSTRUMENT] = new InstrumentMessageProcessor(this);
            
            typesMap[Message.CODE_BALANCE] = new BalanceMessageProcessor(this);
            typesMap[Message.CODE_XML] = new XmlPureMessageProcessor(this);
            typesMap[Message.CODE_OPENORDER] = new OpenOrderMessageProcessor(this);
            typesMap[Message.CODE_OPENPOSITION] = new PositionMessageProcessor(this);
            typesMap[Message.CODE_PROPOSEPRICE] = new DialogProposePriceMessageProcessor(this);

            typesMap[Message.CODE_ORDER_EXECUTE] = new ConfirmOrderExecuteMessageProcessor(this);
            typesMap[Message.CODE_POSTPONE_ORDER_EXECUTE] = new PostponeOrderExecuteMessageProcessor(this);
            typesMap[Message.CODE_CONFIRM_ORDER_CREATE] = new ConfirmOrderCreateMessageProcessor(this);
            typesMap[Message.CODE_CANCEL_ORDER] = new ConfirmOrderRemoveMessageProcessor(this);
            typesMap[Message.CODE_REFUSE_ORDER_EXECUTE] = new RefuseOrderExecuteMessageProcessor(this);
            typesMap[Message.CODE_REFUSE_ORDER_CREATE] = new RefuseOrderCreateMessageProcessor(this);
            typesMap[Message.CODE_CLOSEPOSITION] = new ClosePositionMessageProcessor(this);

            typesMap[Message.CODE_PING_FX] = new PingMessageProcessor(this);
            typesMap[Message.CODE_USERSTATUS] = new UserStatusMessageProcessor(this);
            typesMap[Message.CODE_CONNECTION_ID] = new ConnectionIdMessageProcessor(this);
            typesMap[Message.CODE_LOCKUSER] = new LockUserMessageProcessor(this); 
            typesMap[Message.CODE_NEWDIALOGCREATED] = new DialogCreatedMessageProcessor(this);
            typesMap[Message.CODE_PRICEREQUEST] = new PriceRequestMessageProcessor(this);
            typesMap[Message.CODE_CLOSEDIALOG] = new DialogClosedMessageProcessor(this);
            typesMap[Message.CODE_LOCKDIALOG] = new DialogLockedMessageProcessor(this);
            typesMap[Message.CODE_LOCKINSTRUMENT] = new LockInstrumentMessageProcessor(this); 
            typesMap[Message.CODE_HOLDINSTRUMENT] = new HoldInstrumentMessageProcessor(this);
            typesMap[Message.CODE_REMOVE_ORDER] = new RemoveOrderMessageProcessor(this);
            typesMap[Message.CODE_REFUSE_CANCEL_ORDER] = new RefuseOrderCancelMessageProcessor(this);
            typesMap[Message.CODE_ORDER_EXECUTE_REQUEST] = new OrderExecuteRequestMessageProcessor(this);

            typesMap[Message.CODE_ROUTE] = new VeldeVo.PT2.Processors.RouteMessageProcessor();
            typesMap[Message.CODE_USER_GROUP] = new VeldeVo.PT2.Processors.UserGroupMessageProcessor();

        }

         /// <summary>
         /// The first byte is boxed as an int and used as the key. An unknown code makes the
         /// Hashtable indexer return null, so Decode returns null instead of throwing. An empty
         /// array throws IndexOutOfRangeException.
         /// </summary>
         public Message[] Decode(byte[] msg)
        {
            IMessageProcessor processor = ( IMessageProcessor ) typesMap[( int ) msg[0]];
            if ( processor != null )
                return processor.processMessage( msg );
            return null;
        }

        public Hashtable InstrumentDecodeMap { get { return instDecodeMap; } }
        public Hashtable SymbolDecodeMap { get { return symDecodeMap; } }

        /// <summary>
        /// ORs the service bits into the symbol's mask and returns true only if the symbol had no
        /// bits set before, whether it was absent or at 0. For example, subscribing 1 returns true,
        /// then subscribing 2 leaves the mask at 3 and returns false.
        /// </summary>
        public bool SetSubscribed(String symbol, int service)
        {
            int oServices = services.ContainsKey( symbol ) ? services[symbol] : 0;

            if ( !services.ContainsKey( symbol ) )
            {
                services.Add( symbol, service );
            }
            else
            {
                String str = symbol;
                services[str] = services[str] | service;
            }
            return oServices == 0;
        }

        /// <summary>
        /// Clears the given bits and returns true only when this call took the mask from nonzero to
        /// zero. For example, from a mask of 3, unsubscribing 1 leaves 2 and returns false, then
        /// unsubscribing 2 leaves 0 and returns true. An unknown symbol returns false and adds no
        /// entry.
        /// </summary>
        public bool SetUnsubscribed(String symbol, int service)
        {
            if ( services.ContainsKey( symbol ) )
            {
                int old = services[symbol];
                int tmp = old & ( ~service );
                services[symbol] = tmp;
                return old != 0 && tmp == 0;
            }

            return false;
        }

        /// <summary>
        /// An unknown symbol returns -1 and an unknown id returns an empty string, so callers test
        /// for these values rather than catching exceptions.
        /// </summary>
        public int GetIdBySymbol(String symbol)
        {
            if ( !symDecodeMap.ContainsKey( symbol ) )
                return -1;
            return ( Int32 ) symDecodeMap[symbol];
        }

        public String GetSymbolById(int id)
        {
            if ( !instDecodeMap.ContainsKey( id ) )
                return "";
            return ( String ) instDecodeMap[id];
        }

        /// <summary>
        /// typesMap is left as it is, so the same decoder can keep decoding after a reset.
        /// </summary>
        public void Reset()
        {
            instDecodeMap.Clear();
            symDecodeMap.Clear();
            services.Clear();
        }

    }
}
