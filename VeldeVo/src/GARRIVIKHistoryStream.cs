/*
 * Downloads price history over HTTP and decodes it into `BaseInterval` bars. It also holds a
 * data-channel connection that supplies the `DialogHolder` that requests need. `Connect` opens a
 * `GARRIVIKNetStream` that pushes raw frames back into `Push`. `Push` decodes them through
 * `Decode` and signals `FDataRecievedEvent` when a frame with code 255 arrives, and only then are
 * the holder and stream kept. `GetHistory` and `BeginGetHistory` build a URL with
 * `CreateHistoryRequest` and fetch it with `SendHistoryRequest`, retrying up to four times.
 * `GetHistoryArray` then cuts the body into 28-byte records. The symbol and instrument tables,
 * which translate symbols into ids, are cleared on every `Disconnect`.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using CommonLib;
using CommonLib.Net;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.message.dialog;
using com.bravoro.zendetro.util;
using VeldeVo.FX.Processors;
using VeldeVo.PT2.Processors;
using PingMessageProcessor = VeldeVo.PT2.Processors.PingMessageProcessor;
using InstrumentMessageProcessor = VeldeVo.FX.Processors.InstrumentMessageProcessor;
using Utils = com.bravoro.zendetro.util.Utils;

namespace VeldeVo
{
    public class GARRIVIKHistoryStream: IHistoryStream, IBaseStream, IMsgDecoder, IBufferedProcessor, IDisposable
    {
        #region bug recovery services
        /// <summary>
        /// When true, which is the default, GetHistoryArray returns records in the reverse of their
        /// order in the response.
        /// </summary>
        public bool ReverseHistory
        {
            get
            {
                return FReverseHistory;
            }
            set
            {
                FReverseHistory = value;
            }
        }
        /// <summary>
        /// Reads field `what` of a 28-byte record. Field 0 is the long at the record start, and
        /// field k is the float at offset+8+4*(k-1). For example, field 3 is read at offset+16, and
        /// field 5 ends at byte 28.
        /// </summary>
        protected virtual Object ConvertBar(DataBuffer buffer, int offset, int what)
        {
            switch(what)
            {
                case 0:
                    return buffer.ToLong(offset);
                default:
                    return buffer.ToFloat(offset+8+4*(what-1));
            }
        }

        /// <summary>
        /// Builds a six-value bar. Slot 0 holds the record's long passed through Utils.getNetTime,
        /// and slots 1 to 5 hold the record's five floats widened to double.
        /// </summary>
        protected virtual double[] GetBar(DataBuffer buffer, int offset)
        {
            double[] result = new double[6];
            for(int i = 0; i < 6; i++)
            {
                if(i == 0)
                {
                    long time = (long)ConvertBar(buffer, offset, i);
                    long milliseconds = Utils.getNetTime(time);
                    result[i] = (double)milliseconds;

                }
                else
                    result[i] = (float)ConvertBar(buffer, offset, i);
            }
            return result;
        }

        /// <summary>
        /// Swaps slots 1 and 2 and slots 3 and 4 in place, and returns the same array.
        /// </summary>
        protected virtual double[] ReArrangeBidAsk(double[] bar)
        {
            double temp = bar[1];
            bar[1] = bar[2];
            bar[2] = temp;
            temp = bar[3];
            bar[3] = bar[4];
            bar[4] = temp;
            return bar;
        }
        /// <summary>
        /// Only forex bars with period 0 are altered. A volume that is not positive, including NaN,
        /// is forced to 1 before the swap; all other bars keep the record's order.
        /// </summary>
        protected virtual BaseInterval GetBar(DataBuffer buffer, int offset, int period, bool isForex)
        {
            if(isForex)
            {
                if(period == 0)
                {
                    double[] bar = GetBar(buffer, offset);
                    if(!(bar[5] > 0))
                        bar[5] = 1;
                    return new BaseInterval(ReArrangeBidAsk(bar), period, FDilaogHolder.TimeZone);
                }
                return new BaseInterval(GetBar(buffer, offset), period, FDilaogHolder.TimeZone);
            }
            return new BaseInterval(GetBar(buffer, offset), period, FDilaogHolder.TimeZone);
        }

        /// <summary>
        /// Returns null unless the 4-byte length prefix is positive and a multiple of 28 and at
        /// least one byte follows the prefix.
        /// </summary>
        protected virtual ArrayList GetHistoryArray(DataBuffer buffer, int period, bool isForex)
        {
            if(buffer.Length >= 4)
            {
                // The prefix is big-endian, so bytes 00 00 00 38 give 56, which means two records.
                int responseLength = (buffer[3] | buffer[2]<<8 | buffer[1]<<16 | buffer[0]<<24);
                int remainder = responseLength%28;
                if(responseLength > 0 && buffer.Length > 4 && remainder == 0)
                {
                    buffer.Remove(0, 4);
                    // The record count comes from the bytes actually received after the prefix,
                    // not from the prefix value. A trailing partial record is dropped.
                    int recordsCount = buffer.Length/28;
                    ArrayList list = new ArrayList(recordsCount);
                    for(int i = 0; i < recordsCount; i++)
                        list.Add(null);
                    // In reverse mode, record i goes to slot count-i-1. With 3 records, record 2
                    // lands in slot 0 and record 0 in slot 2.
                    if(FReverseHistory)
                    {
                        for(int i = recordsCount-1; i >= 0; i--)
                            list[recordsCount-i-1] = GetBar(buffer, i*28, period, isForex);
                    }
                    else
                    {
                        for(int i = 0; i < recordsCount; i++)
                            list[i] = GetBar(buffer, i*28, period, isForex);
                    }
                    return list;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null with no holder or when the HTTP request throws. Read errors are swallowed,
        /// so a partly read body can still be returned.
        /// </summary>
        protected virtual DataBuffer SendHistoryRequest(String request, int responseVolume)
        {
            if(FDilaogHolder == null)
                return null;

            HttpWebRequest reqeust = (HttpWebRequest)FDilaogHolder.PrepareRequest(request, RequestType.History);
            HttpWebResponse response = null;
            Stream stream = null;
            try
            {
                response = (HttpWebResponse)reqeust.GetResponse();
                stream = response.GetResponseStream();
            }
            catch(Exception)
            {
                return null;
            }
            if(stream != null)
            {
                DataBuffer data = new DataBuffer();
                bool searchHeader = true;
                try
                {
                    // The same 400 KB chunk buffer is reused for every read, and each read's bytes
                    // are copied into `data`.
                    byte[] buffer = new byte[409600];
                    int read = 0;
                    // Reading stops at end of stream or once the accumulated bytes reach
                    // responseVolume plus the 4-byte prefix. Bytes that are still HTTP headers
                    // also count until the blank line is found.
                    do
                    {
                        read = stream.Read(buffer, 0, buffer.Length);
                        if (read > 0)
                            data.Append(buffer, read);
                        //searching header
                        
                        if (searchHeader)
                        {
                            // Everything up to and including the first blank line (CRLF CRLF) is
                            // dropped once, so `data` begins at the length prefix.
                            int index = data.SearchBytes(new byte[] { (byte)'\r', (byte)'\n', (byte)'\r', (byte)'\n' });
                            if (index != -1)
                            {
                                data.Remove(0, index + 4);
                                searchHeader = false;
                            }
                        }
                    } while (read > 0 && data.Length < responseVolume + 4);
                }
                catch(Exception)
                {}
                try
                {
                    stream.Close();
                }
                catch(Exception)
                {}
                return data;
            }
            return null;
        }

        /// <summary>
        /// Builds the history URL with the instrument, base period and maximum count, and adds user
        /// and route only when historyParams is given. It returns null when not connected or on any
        /// exception.
        /// </summary>
        protected virtual String CreateHistoryRequest(String symbol, int historyType, int period, int count, ReloadHistoryParams historyParams)
        {
            try
            {
                if (FDilaogHolder != null)
                {
                    // With instrument ids enabled, a symbol missing from the symbol table is sent
                    // as -1.
                    String instrumentId = TranslateSymbol(symbol);
                    String request = "http://" + FDilaogHolder.ConnectedTo + "/zendetro/history2?getid=1&i=" + instrumentId + "&p=" + Periods.TranslateToBasePeriod(period) + "&max=" + count;
                    if(historyParams != null)
                    {
                        request += "&u=" + historyParams.userPin;
                        request += "&r=" + historyParams.route;
                    }
                    // Only the scheme changes under SSL; host and query stay the same.
                    if (FDilaogHolder.UseSSL)
                        request = request.Replace("http://", "https://");
                    return request;
                }
            }
            catch(Exception)
            {}
            return null;
        }

        /// <summary>
        /// Expects a two-element array: the Logic, then the byte volume to read. The send event
        /// fires once per attempt and the receive event fires once at the end.
        /// </summary>
        protected virtual void SendHistoryCallback(Object state)
        {
            Object[] args = (Object[])state;
            Logic logic = (Logic)args[0];
            int volume = (int)args[1];
            DataBuffer data = null;
            // Stops at the first non-null body, even if that body later fails the length check.
            for(int i = 0; i < 4 && data == null; i++)
            {
        	    OnSendMessage();
                data = SendHistoryRequest(logic.GetRequest(), volume);
            }
            OnReceiveMessage();
            if(data != null)
            {
                // Result stays null when the length check fails or when all four attempts return
                // nothing.
                logic.Result = GetHistoryArray(data, logic.Period, IsForex(logic.Symbol));
            }
            // The callback runs even when Result is null, so callers must check it.
            if(logic.AsyncCallback != null)
                logic.AsyncCallback.Invoke(logic);
        }
        #endregion bug recovery services
        #region IHistoryStream Members
        /// <summary>
        /// Runs the whole fetch on the caller's thread and passes count*28 bytes as the volume. For
        /// example, 100 bars allow reading up to 2804 body bytes.
        /// </summary>
        public virtual ArrayList GetHistory(String symbol, int historyType, int period, int count, long from, ReloadHistoryParams historyParams)
        {
    	    String request = CreateHistoryRequest(symbol, historyType, period, count, historyParams);
            if(request != null)
            {
                Logic logic = new Logic(request, symbol, period, null, null);
                SendHistoryCallback(new Object[]{logic, count*28});
                return (ArrayList)logic.Result;
            }
            return null;
        }

        /// <summary>
        /// Returns true as soon as the work item is queued, and the result arrives only through
        /// callBack. Unlike GetHistory, no ReloadHistoryParams are sent.
        /// </summary>
        public virtual bool BeginGetHistory(String symbol, int historyType, int period, int count, long from, HistoryCallbackDelegate callBack)
        {
    	    String request = CreateHistoryRequest(symbol, historyType, period, count, null);
            if(request != null)
            {
                Object[] state = new Object[]{new Logic(request, symbol, period, null, callBack), 28*count};
                SeparateThread.QueueUserWorkItem(new WaitCallback(SendHistoryCallback), state);
                return true;
            }
            return false;
        }
        #endregion
        #region life cycle
        /// <summary>
        /// The stream is its own decoder, so frames pushed by the network stream are decoded by
        /// Decode below unless Decoder is replaced.
        /// </summary>
        public GARRIVIKHistoryStream()
        {
            FDecoder        = this;
            FDilaogHolder        = null;
            FPingProcessor  = new PingMessageProcessor();
            FInstrumentProcessor = new InstrumentMessageProcessor(this);
            FDataRecievedEvent = new ManualResetEvent(false);
        }
        #endregion life cycle
        #region IMsgDecoder
        public IMsgDecoder Decoder
        {
            get
            {
                return FDecoder;
            }
            set
            {
                FDecoder = value;
            }
        }

    	/// <summary>
    	/// Each pushed object must be a byte array. The return value is always 0.
    	/// </summary>
    	public int Push(Object message)
    	{
    	    byte[] msg = (byte[])message;
            Message[] messages = Decoder != null ? Decoder.Decode(msg) : null;
            if(messages != null)
            {
                for(int i = 0; i < messages.Length; i++)
                {
                    switch(messages[i].Code)
                    {
                        case 2:
                            break;
                        case 3:
                            XMLMessage xml = (XMLMessage)messages[i];
                            // An XML message containing finishblocktransfer disposes the data
                            // stream and clears it, while the holder is kept, so Connected stays
                            // true.
                            if(xml.XMLText.IndexOf("finishblocktransfer") != -1)
                            {
                                FPFSStream.Dispose();
                                FPFSStream = null;
                            }
                            break;
      	                case 255:
        	                // Only the first code 255 message after Connect resets the field is
        	                // stored and signalled; later ones are ignored.
        	                if(FDataFinishedMessage == null)
        	                {
                                FDataFinishedMessage = messages[i];
                                if(FDataRecievedEvent != null)
                                    FDataRecievedEvent.Set();
        	                }
                            break;
                    }
                }
            }
    		return 0;    		
    	}
        #endregion IMsgDecoder helper
        #region Connection members
        /// <summary>
        /// Success means a code 255 frame arrived within the holder's TimeOut. Holder and stream
        /// state change under the lock, but OnConnect is raised after it is released.
        /// </summary>
        public bool Connect(Hashtable parameters)
        {
            DialogHolder  holder = null;
            GARRIVIKNetStream stream = null;
            bool result = false;
            lock(this)
            {
                holder = DialogHolder.GetDialogHolder(parameters, Mode);
                if(holder != null)
                {
                    // The data channel is requested with the holder's session id, and the new
                    // stream pushes its frames into this object.
                    HttpWebRequest request = (HttpWebRequest)holder.PrepareRequest(holder.SessionId, RequestType.Data);
                    stream = new GARRIVIKNetStream("");
                    stream.Proc = this;
                    stream.SearchHeader = true;
                    // Clearing the stored message and resetting the event must precede
                    // stream.Connect, or a previous connection's signal would satisfy the wait.
                    FDataFinishedMessage = null;
                    FDataRecievedEvent.Reset();
                    if(stream.Connect(request))
                    {
                        FDataRecievedEvent.WaitOne(holder.TimeOut, true);
                        result = FDataFinishedMessage != null;
                    }
                }
                // Only a successful attempt replaces the stored holder and stream and disposes any
                // older stream. A failed attempt disposes its own stream and leaves earlier state
                // as it was.
                if(result)
                {
                    if(FPFSStream != null && FPFSStream != stream)
                        FPFSStream.Dispose();
                    FDilaogHolder = holder;
                    FPFSStream = stream;
                }
                else if(stream != null)
                    stream.Dispose();
            }
            if(result && FOnConnect != null)
                FOnConnect(this);
            return result;
        }

        public DialogHolder DilaogHolder
        {
            get
            {
                return FDilaogHolder;
            }
            set
            {
                FDilaogHolder = value;
            }
        }

        /// <summary>
        /// Tracks only the holder, not whether the data stream is still open.
        /// </summary>
        public bool Connected
        {
            get
            {
                return FDilaogHolder != null;
            }
        }

        /// <summary>
        /// Clears the stream, the holder and both translation tables, and raises OnDisconnect even
        /// if nothing was connected.
        /// </summary>
        public void Disconnect()
        {
            if(FPFSStream != null)
            {
                FPFSStream.Dispose();
                FPFSStream = null;
            }
            FDilaogHolder = null;
            Reset();
            if(FOnDisconnect != null)
                FOnDisconnect(this);
        }

        protected virtual void OnSendMessage()
        {
            if(FOnMessageSndRcv != null)
                FOnMessageSndRcv(this, MessageType.SND);
        }

        protected virtual void OnReceiveMessage()
        {
            if(FOnMessageSndRcv != null)
                FOnMessageSndRcv(this, MessageType.RCV);
        }

        public bool EnableReconnect
        {
            get
            {
                return true;
            }
            set
            {
            }
        }
        #endregion Connection members
        #region IBaseStream
        /// <summary>
        /// Returns null when not connected; otherwise returns the holder's address, login,
        /// password, session, pin and role under fixed keys.
        /// </summary>
        public Hashtable GetParameters()
        {
            if(FDilaogHolder != null)
            {
                Hashtable result = new Hashtable();
                result.Add("address", FDilaogHolder.ConnectedTo);
                result.Add("user", FDilaogHolder.Login);
                result.Add("password", FDilaogHolder.Password);
                result.Add("sessionId", FDilaogHolder.SessionId);
                result.Add("pin", FDilaogHolder.Pin);
                result.Add("role", FDilaogHolder.Role);
                return result;
            }
            return null;
        }
        #endregion IBaseStream
        #region IConnection members
        public virtual void InitRules(RulesSet rs)
        {}

        /// <summary>
        /// True only for seven-character symbols with a slash at index 3, such as EUR/USD. A null
        /// symbol throws.
        /// </summary>
        public bool IsForex(String symbol)
        {
            return symbol.Length == 7 && symbol[3] == '/';
        }

        /// <summary>
        /// A leading slash marks futures and a leading plus marks options. An empty string is
        /// neither.
        /// </summary>
        public bool IsFutures(String symbol)
        {
            return symbol.Length > 0 && symbol[0] == '/';
        }

        public bool IsOption(String symbol)
        {
            return symbol.Length > 0 && symbol[0] == '+';
        }

        public int Mode
        {
            get
            {
                return 4;
            }
            set
            {
            }
        }

        ConnectStateDelegate FOnConnect;
        public event ConnectStateDelegate OnConnect
        {
            add
            {
                FOnConnect += value;
            }
            remove
            {
                FOnConnect -= value;
            }
        }

        ConnectStateDelegate FOnDisconnect;
        public event ConnectStateDelegate OnDisconnect
        {
            add
            {
                FOnDisconnect += value;
            }
            remove
            {
                FOnDisconnect -= value;
            }
        }

        MessageSndRcvDelegate FOnMessageSndRcv;
        public event MessageSndRcvDelegate OnMessageSndRcv
        {
            add
            {
                FOnMessageSndRcv += value;
            }
            remove
            {
                FOnMessageSndRcv -= value;
            }
        }

        public void AddListener(IMessageListener listener)
        {
        }

        public void BeginSendTextMessage(String message, String pin, SendMessageDelegate callBack)
        {
        }

        public void BeginSendXmlMessage(String message, SendMessageDelegate callBack)
        {
        }

        public int ReconnectInterval
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public void RemoveListener(IMessageListener listener)
        {
        }

        public void SendMessageToVendor(Hashtable message)
        {
        }

        public String SendTextMessage(String message, String pin)
        {
            return null;
        }

        public String SendXmlMessage(String message)
        {
            return null;
        }

        public void SetParameters(Hashtable pTable)
        {
        }

        VendorMessageDelegate FOnVendorMessage;
        public event VendorMessageDelegate VendorMessage
        {
            add
            {
                FOnVendorMessage += value;
            }
            remove
            {
                FOnVendorMessage -= value;
            }
        }

        public String VendorName
        {
            get
            {
                return "";
            }
        }
        #endregion IConnection members

        #region IBaseStream members
        public void Dispose()
        {
            Disconnect();
        }
        #endregion IBaseStream members

        #region IMsgDecoder members
        public bool UseInstrumentId
        {
            get
            {
                return FUseInstrumentId;
            }
            set
            {
                FUseInstrumentId = value;
            }
        }

        /// <summary>
        /// Dispatches on the frame's first byte: 255 goes to the ping processor and 2 to the
        /// instrument processor. Any other value, including 3, returns null, so Push skips that
        /// frame.
        /// </summary>
        public Message[] Decode(byte[] msg)
        {
        	switch(msg[0])
        	{
        		case 255:
                    return FPingProcessor.processMessage(msg);
                case 2:
                    return FInstrumentProcessor.processMessage(msg);
        		default:
					return null;
        	}
        }

        public void Reset()
        {
            FInstrumentTable.Clear();
            FSymbolTable.Clear();
        }
        #endregion

        #region InstrumentIdTransformer members
        public Hashtable InstrumentDecodeMap
        {
            get
            {
	            return FInstrumentTable;
            }
        }

        /// <summary>
        /// Falls back to the symbol itself only when instrument ids are disabled.
        /// </summary>
        protected virtual String TranslateSymbol(String symbol)
        {
            return FUseInstrumentId ? GetIdBySymbol(symbol).ToString() : symbol;
        }

        public Hashtable SymbolDecodeMap
        {
            get
            {
                return FSymbolTable;
            }
        }

        /// <summary>
        /// Returns -1 for an unknown symbol, and GetSymbolById returns an empty string for an
        /// unknown id.
        /// </summary>
        public int GetIdBySymbol(String symbol)
        {
            if (!FSymbolTable.ContainsKey(symbol))
                return -1;
            return (int) FSymbolTable[symbol];
        }

        public string GetSymbolById(int id)
    	{
    		if(!FInstrumentTable.ContainsKey(id))
    			return "";
    		return (string) FInstrumentTable[id];
    	}
        #endregion
        #region Stream members
        public bool SetSubscribed(string symbol, int service)
        {
            return false;
        }

        public bool SetUnsubscribed(string symbol, int service)
        {
            return false;
        }
        #endregion
        #region IBufferedProcessor members
        public bool Enabled
        {
            get
            {
    	        return false;
            }
            set
            {
            }
        }

        public void ClearBuffer()
        {
        }

        /// <summary>
        /// Forwards each element to the single-object Push, so every element must be a byte array.
        /// </summary>
        public int Push(ArrayList list)
        {
            for(int i = 0; i < list.Count; i++)
                Push(list[i]);
    		return 0;
        }

        ProcessEventDelegate FOnProcess;
        public event ProcessEventDelegate Process
        {
            add
            {
                FOnProcess += value;
            }
            remove
            {
                FOnProcess -= value;
            }
        }

        public int State
        {
            get
            {
                return 0;
            }
        }
        #endregion
        #region Internals
        const int HEADER = 0;
        const int DATA = 1;
        const int FOOTER = 2;
        #endregion Internals
        #region Life cycle
        /// <summary>
        /// Both tables are exposed through SymbolDecodeMap and InstrumentDecodeMap and are emptied
        /// by Reset.
        /// </summary>
        bool FUseInstrumentId = true;
        bool FReverseHistory = true;
        Hashtable FInstrumentTable = new Hashtable();
        Hashtable FSymbolTable = new Hashtable();
        #endregion Life cycle

        #region IMessageProcessor members
        /// <summary>
        /// Shared between Connect, Push and the history methods: the holder gates every history
        /// request, and the stream is replaced or disposed only under the Connect lock or by
        /// Disconnect.
        /// </summary>
        IMsgDecoder FDecoder;
        Message FDataFinishedMessage;
        ManualResetEvent FDataRecievedEvent;
        DialogHolder FDilaogHolder;
        GARRIVIKNetStream FPFSStream;

        PingMessageProcessor FPingProcessor;
        InstrumentMessageProcessor FInstrumentProcessor;
        #endregion
    }
}
