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
        private Hashtable typesMap = new Hashtable();

        private Hashtable instDecodeMap = new Hashtable();
        private Hashtable symDecodeMap = new Hashtable();

        private Dictionary<String, int> services = new Dictionary<String, int>();

        public PFSFXMsgDecoder()
        {
           
            typesMap[255] = new VeldeVo.PT2.Processors.PingMessageProcessor();

            typesMap[1] = new Quote1MessageProcessor(this);

            typesMap[102] = new VeldeVo.PT2.Processors.Quote2MessageProcessor();
            typesMap[103] = new VeldeVo.PT2.Processors.Quote3MessageProcessor();
            typesMap[104] = new VeldeVo.PT2.Processors.Quote4MessageProcessor();

            typesMap[31] = new InstrumentTypeMessageProcessor(this);
            typesMap[2] = new InstrumentMessageProcessor(this);
            
            typesMap[28] = new BalanceMessageProcessor(this);
            typesMap[3] = new XmlPureMessageProcessor(this);
            typesMap[27] = new OpenOrderMessageProcessor(this);
            typesMap[17] = new PositionMessageProcessor(this);
            typesMap[5] = new DialogProposePriceMessageProcessor(this);

            typesMap[20] = new ConfirmOrderExecuteMessageProcessor(this);
            typesMap[25] = new PostponeOrderExecuteMessageProcessor(this);
            typesMap[19] = new ConfirmOrderCreateMessageProcessor(this);
            typesMap[26] = new ConfirmOrderRemoveMessageProcessor(this);
            typesMap[24] = new RefuseOrderExecuteMessageProcessor(this);
            typesMap[23] = new RefuseOrderCreateMessageProcessor(this);
            typesMap[18] = new ClosePositionMessageProcessor(this);

            typesMap[10] = new PingMessageProcessor(this);
            typesMap[14] = new UserStatusMessageProcessor(this);
            typesMap[33] = new ConnectionIdMessageProcessor(this);
            typesMap[21] = new LockUserMessageProcessor(this); 
            typesMap[7] = new DialogCreatedMessageProcessor(this);
            typesMap[4] = new PriceRequestMessageProcessor(this);
            typesMap[16] = new DialogClosedMessageProcessor(this);
            typesMap[6] = new DialogLockedMessageProcessor(this);
            typesMap[22] = new LockInstrumentMessageProcessor(this); 
            typesMap[8] = new HoldInstrumentMessageProcessor(this);
            typesMap[34] = new RemoveOrderMessageProcessor(this);
            typesMap[35] = new RefuseOrderCancelMessageProcessor(this);
            typesMap[36] = new OrderExecuteRequestMessageProcessor(this);

            typesMap[105] = new VeldeVo.PT2.Processors.RouteMessageProcessor();
            typesMap[41] = new VeldeVo.PT2.Processors.UserGroupMessageProcessor();

        }

         public Message[] Decode(byte[] msg)
        {
            IMessageProcessor processor = ( IMessageProcessor ) typesMap[( int ) msg[0]];
            if ( processor != null )
                return processor.processMessage( msg );
            return null;
        }

        public Hashtable InstrumentDecodeMap { get { return instDecodeMap; } }
        public Hashtable SymbolDecodeMap { get { return symDecodeMap; } }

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

        public void Reset()
        {
            instDecodeMap.Clear();
            symDecodeMap.Clear();
            services.Clear();
        }

    }
}
