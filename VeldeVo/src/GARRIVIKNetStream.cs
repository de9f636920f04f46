/*
 * Reads an HTTP response body on a background thread and splits it into length-prefixed binary
 * frames for a processor. Connect puts the response stream in FSocket and starts readerMethod,
 * which reads chunks into the shared read buffer and passes them to OnNetworkData. That method
 * appends each chunk, under dataLock, to either a byte buffer or a decoded text buffer, depending
 * on TextMode. OnAppendData then pushes every complete frame to Proc and cuts the consumed bytes,
 * leaving any partial frame for the next read. Disconnect or Dispose clear readerThread and close
 * the stream so the loop ends, after which the reader resets the state and may raise
 * ConnectionLost.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Text;
using System.Runtime.CompilerServices;

using com.bravoro.zendetro;
using CommonLib.Net;
using CommonLib;

namespace VeldeVo
{
    public class GARRIVIKNetStream: IDisposable
    {
        // Binary data buffer for receive messages 
        public const int DEFAULT_READ_BUFFER_SIZE = 4096;
        /// <summary>
        /// Number of consecutive zero-byte reads allowed before the reader stops; with 10, the
        /// eleventh zero read in a row ends the loop.
        /// </summary>
        public const int DEFAULT_MAXREADS_COUNT = 10;
        public const int INITIAL_DATA_BUFFER_SIZE = 16384;
        /// <summary>
        /// The current reader thread; readerMethod loops only while this field points at its own
        /// thread, so setting it to null or to a newer thread stops it.
        /// </summary>
        private Thread readerThread;
        /// <summary>
        /// bufferLock guards only the readBuffer reference, so ReadBufferSize can swap in a new
        /// array while the reader thread still holds the old one.
        /// </summary>
        private readonly object bufferLock = new object(); byte[] readBuffer = new byte[DEFAULT_READ_BUFFER_SIZE];
        private int readBufferSize = DEFAULT_READ_BUFFER_SIZE;
        private string readerName = "READING";
        /// <summary>
        /// Reset to zero after any read that returns data, so only an unbroken run of empty reads
        /// counts toward maxEmptyReads.
        /// </summary>
        private int emptyReads;
        private bool isDisposed;
        private int maxEmptyReads = DEFAULT_MAXREADS_COUNT;
        private ConnectionLostDelegate connectionLostDelegate;
        protected Stream FSocket = null;
        private IEncorder FEncorder = new CommonLib.Net.Encoder(Encoding.UTF8);
        // Encoded data buffer for receiving text messages
        private readonly object dataLock = new object();
        /// <summary>
        /// In text mode decoded chunks go into encodedBuffer, otherwise raw bytes go into
        /// byteArrayBuffer; both buffers are touched only under dataLock.
        /// </summary>
        private StringBuilder encodedBuffer = new StringBuilder(INITIAL_DATA_BUFFER_SIZE);
        private DataBuffer byteArrayBuffer = new DataBuffer(INITIAL_DATA_BUFFER_SIZE);
        private bool textMode;
        /// <summary>
        /// CONNECT_BEGIN marks a disconnect requested through Disconnect; readerMethod checks for
        /// it to learn that stopReader has already queued the stream's close.
        /// </summary>
        private ConnectState FConnectState = ConnectState.CONNECT_CLOSED;
        private IBufferedProcessor proc;
        /// <summary>
        /// When true, the next OnAppendData pushes a marker message to proc before any frames and
        /// then clears the flag.
        /// </summary>
        private bool parsingResponseCode = false;
        private byte[] boundResponseCodeBytes = { 0x0D, 0x0A, 0x0D, 0x0A };

		public GARRIVIKNetStream(string readName)
		{
			readerName = "GARRIVIKNetStream::" + readName + "READER";
			TextMode = false;
			// Replaces the 4096-byte default, so a new instance reads up to 32768 bytes per call.
			ReadBufferSize = 32768; 			
		}
		
		public int ReadBufferSize 
		{
			get { return readBufferSize; }
			set
			{
			    // The reader fetches the array at the start of each loop pass, so a new size takes
			    // effect on the next Read, not on the one in progress.
			    readBufferSize = value;    
				lock(bufferLock)
				{
					readBuffer = new byte[value];
				}
			}
		}

        private byte[] getReadBuffer()
        {
            byte[] buffer;
            lock (bufferLock)
            {
                buffer = readBuffer;
            }
            return buffer;
        }

        // Starts reader loop thread
        private void startReader()
        {
            // Only one reader exists at a time; if one is still running, no new thread starts, and
            // the running reader keeps reading the stream it captured when it started.
            if (readerThread == null)
            {
                Thread thr = new Thread(new ThreadStart(this.readerMethod));
                thr.Name = readerName;
                // Background, so a blocked Read cannot keep the process alive.
                thr.IsBackground = true;
                readerThread = thr;
                thr.Start();
            }
        }

        // Stops reader loop
        private void stopReader()
        {
            if (readerThread != null)
            {
                // If we just mark it as NULL it will stop at the next iteration of the loop
                readerThread = null;
                // Interrupt if thread is doing Read() operation.
                if (FSocket != null)
                {
                    // Close on a separate thread because a blocking Close() could block the caller
                    SeparateThread.QueueUserWorkItem(new WaitCallback(forceClose), FSocket);
                    // Cleared at once, so Connected reports false even before the queued close
                    // runs.
                    FSocket = null;
                }
            }
        }

        public int MaxEmptyReads
        {
            get { return maxEmptyReads; }
            set { maxEmptyReads = value; }
        }

        private void clearBuffer()
        {
            lock (dataLock)
            {
                byteArrayBuffer.Clear();
                encodedBuffer.Length = 0;
            }
        }

        // Main reader thread's method.
        private void readerMethod()
        {
            Stream stream = FSocket;
            try
            {
                // Without this, leftover bytes from an earlier connection would be parsed as the
                // start of this connection's frames.
                clearBuffer();
                while (readerThread == Thread.CurrentThread)
                {
                    byte[] buffer = getReadBuffer();
                    // Blocks until data arrives, the stream ends or stopReader closes the stream;
                    // an exception from a close on another thread is caught below so the exit
                    // steps still run.
                    int readBytes = stream.Read(buffer, 0, buffer.Length);
                    if (readBytes > 0)
                    {
                        OnNetworkData(buffer, readBytes);
                        emptyReads = 0;
                    }
                    else if (readBytes < 0)
                        break;
                    else if (readBytes == 0)
                    {
                        // isDisposed is checked only after empty reads, so while data keeps
                        // arriving only a change of readerThread ends the loop.
                        if (++emptyReads > maxEmptyReads || isDisposed) 
                            break;
                    }
                }
            }
            catch (Exception)
            {
            }

            // A newer reader owns the connection now; leave its state alone
            if (readerThread != null && readerThread != Thread.CurrentThread)
                return;

            // Any state other than CONNECT_BEGIN means the connection ended without Disconnect, so
            // the stream is closed here; after Disconnect, stopReader has already queued the
            // close.
            if (FConnectState != ConnectState.CONNECT_BEGIN)
            {
                SeparateThread.QueueUserWorkItem(new WaitCallback(this.forceClose), stream);
                FSocket = null;
            }


            // If client closed connection, we need to release socket to allow client 
            // reopen socket in Connect() later. Interruption wont work here
            readerThread = null;
            // Raised on the reader thread, before the state becomes CONNECT_CLOSED, so handlers
            // still see the previous state.
            if(!isDisposed) CallOnConnectionLost();
            FConnectState = ConnectState.CONNECT_CLOSED;
        }

        public IEncorder Encoder
        {
            set
            {
                FEncorder = value;
            }
            get
            {
                return FEncorder;
            }
        }
		
        public bool TextMode
        {
            
			set
			{
				lock(dataLock)
				{
					textMode = value;
				}
			}
			get
			{
				bool tmp;
				lock(dataLock)
				{
					tmp = textMode;
				}
				return tmp;
			}
			
        }

        public int DataLength
        {
            get
            {
                int length;
                lock (dataLock)
                {
                    // Reports the length of whichever buffer the current mode fills: characters in
                    // text mode, bytes otherwise.
                    length = textMode ? encodedBuffer.Length : byteArrayBuffer.Length;
                }
                return length;
            }
        }

        void OnNetworkData(byte[] data, int length)
        {
            lock (dataLock)
            {
                if (textMode)
                {
                    encodedBuffer.Append(FEncorder.ToString(data, length));
                }
                else
                {
                    byteArrayBuffer.Append(data, length);
                }
            }
            
            // Runs on the reader thread after every chunk, outside dataLock and in both modes.
            OnAppendData();
        }

        /// <summary>
        /// count is in characters in text mode and in bytes otherwise; OnAppendData passes the
        /// number of bytes it consumed.
        /// </summary>
        public void CutData(int count)
        {
            lock (dataLock)
            {
                if (textMode)
                {
                    encodedBuffer.Remove(0, count);
                }
                else
                {
                    byteArrayBuffer.Remove(0, count);
                }
            }
        }

        // Methods used to get data
        public StringBuilder GetData()
        {
            StringBuilder result;
            lock (dataLock)
            {
                // Returns a separate builder, so callers can read it without holding dataLock.
                StringBuilder tmp = new StringBuilder(encodedBuffer.Length);                
                tmp.Append(encodedBuffer);                
                result = tmp;
            }
            return result;
        }

        public byte[] GetBinaryData()
        {
            byte[] data;
            lock (dataLock)
            {
                data = byteArrayBuffer.GetBytes();
            }
            return data;            
        }

        public byte[] GetBinaryData(int count)
        {
            byte[] data;
            lock (dataLock)
            {
                data = byteArrayBuffer.GetBytes(count);
            }
            return data;
            
        }
        
        public StringBuilder GetData(int count)
        {
            StringBuilder strBuilder;
            lock (dataLock)
            {
                StringBuilder tmp = new StringBuilder(byteArrayBuffer.Length);

                // Clamps count to the text length; for example, a count of 10 with 6 buffered
                // characters returns all 6. The buffer itself is left unchanged.
                count = count < encodedBuffer.Length ? count : encodedBuffer.Length;
                for (int i = 0; i < count; i++)
                {
                    tmp.Append((char)encodedBuffer[i]);
                }
                strBuilder = tmp;
            }
            return strBuilder;
        }

        public event ConnectionLostDelegate ConnectionLost
        {
            // Synchronized locks on the instance, so concurrent subscribers cannot lose each
            // other's changes to the delegate chain.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                connectionLostDelegate += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                connectionLostDelegate -= value;
            }
        }

        protected virtual void CallOnConnectionLost()
        {
            // Called only from readerMethod after the loop has stopped, and skipped once the
            // instance is disposed.
            if (connectionLostDelegate != null)
                connectionLostDelegate();
        }

        public ConnectState State
        {
            get
            {
                return FConnectState;
            }
        }

        protected virtual void SetState(ConnectState state)
        {
            FConnectState = state;            
        }

        /// <summary>
        /// Stream.Close can block or throw on a broken connection, so it runs on a queued work item
        /// and its exceptions are dropped.
        /// </summary>
        void forceClose(object stream)
        {
            try
            {
                ((Stream)stream).Close();
            }
            catch (Exception)
            {                
            }

        }
        public virtual bool Connect(HttpWebRequest httpWebRequest)
        {
            SetState(ConnectState.CONNECT_INIT);
            try
            {
                // GetResponse blocks until the response headers arrive; any failure, including an
                // HTTP error status, leaves FSocket null and the state at CONNECT_INIT, and
                // returns false.
                HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                Stream webStream = httpWebResponse.GetResponseStream();
                FSocket = webStream;
            }
            catch (Exception)
            {
                FSocket = null;
                return false;
            }
            // Create the thread only once - thread will restart itself if needed
            startReader();
            SetState(ConnectState.CONNECT_INITLOGIN);
            return true;
        }

        // Returns true if we have opened connection to server

        public bool Connected { get { return FSocket != null; } }

        public virtual void Disconnect()
        {
            // Does nothing when already closed, so repeated calls, or Dispose after a lost
            // connection, have no effect.
            if (FConnectState != ConnectState.CONNECT_CLOSED)
            {
                SetState(ConnectState.CONNECT_BEGIN);
                stopReader();
            }
        }
		
        public IBufferedProcessor Proc
        {
        	set
        	{
        		proc = value;
        	}
        	get
        	{
        		return proc;
        	}
        }

        public bool SearchHeader
        {
            set
            {
                parsingResponseCode = value;
            }
            get
            {
                return parsingResponseCode;
            }
        }

        // Gets offset index of otherBytes in unparsedBytes
        private int SearchIndexBytes(byte[] unparsedBytes, byte[] otherBytes)
        {
            // Scans unparsedBytes once, counting consecutive bytes that match otherBytes and
            // resetting the count on a mismatch. For data 41 0D 0A 0D 0A and the four-byte
            // boundary, the count reaches 4 at j = 5 and the result is 5 - 4 = 1. Returns -1 when
            // either array is empty or the count never reaches the pattern length.
            if (otherBytes.Length > 0 && unparsedBytes.Length > 0)
            {
                int i = 0;
                int j = 0;
                for (; j < unparsedBytes.Length && i < otherBytes.Length; j++)
                {
                    if (unparsedBytes[j] == otherBytes[i])
                    {
                        ++i;
                    }
                    else
                    {
                        i = 0;
                    }
                }
                
                if (i == otherBytes.Length)
                {
                    return j - otherBytes.Length;
                }
            }
            return -1;
        }

		// Copy bytes from byteArray starting from [index] with length [length]
		//index:  index of the first byte which to be copied
		//length: length of data to be copied
		// If copy success, return a byte[]
		private byte[] CopyBytes(byte[] byteArrays, ref int index, int length)
		{
			byte[] tmp = null;
            try
            {
                // Returns null when fewer than length bytes remain from index, which OnAppendData
                // treats as an incomplete frame; on success index ends just past the copied block.
                if (index + length <= byteArrays.Length)
                {
                    tmp = new byte[length];
                    for (int i = 0; i < length; ++i)
                    {
                        tmp[i] = byteArrays[index++];
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("GARRIVIK Copy Data Error! {0} ", ex.Message);
                return null;
            }
            return tmp;
		}

        protected virtual void OnAppendData()
        {
            byte[] allBytes = this.GetBinaryData();

            // When a header is expected, the processor gets a marker message first
            if (parsingResponseCode)
            {
                if (this.proc != null)
                {
                    this.proc.Push(new byte[] { 0xFF, 0x00, 0x00 });
                }
                parsingResponseCode = false;
            }

            if (allBytes != null)
            {
                int index = 0;
                // Parses frames one after another; index always stands at the start of the next
                // unparsed frame.
                while (index < allBytes.Length)
                {
                    int copyLen = 0;
                    // A leading 0x03 byte selects a 3-byte little-endian length field; any other
                    // byte selects a 2-byte one. The total length includes the header.
                    if (allBytes[index] == 0x03)
                    {
                       
                         if (allBytes.Length - index >= 4)
                         {
                             // Example: 03 10 00 00 gives 0x10 + 4 = 20 bytes.
                             copyLen = ((int)allBytes[index + 1] | ((int)allBytes[index + 2] << 8) | ((int)allBytes[index + 3] << 16)) + 4;
                         }
                         else
                         {
                             //it's not enough to get the complete message
                             break;
                         }
                    }
                    else
                    {
                        if (allBytes.Length - index >= 3)
                        {
                            // Example: 01 05 00 gives 5 + 3 = 8 bytes.
                            copyLen = ((int)allBytes[index + 1] | ((int)allBytes[index + 2] << 8)) + 3;
                        }
                        else
                        {
                            //it's not enough to get the complete message
                            break;
                        }
                    }

                    byte[] bytes = CopyBytes(allBytes, ref index, copyLen);

                    if (bytes == null)
                    {
                        // The frame body has not fully arrived; index stays at its header, so the
                        // frame is kept for the next read.
                        break;
                    }
                    
                    if (this.proc != null)
                    {
                        // Frames parsed while proc is null are still cut from the buffer below, so
                        // they are consumed without being delivered.
                        this.proc.Push(bytes);
                    }
                }
                // Removes only whole frames; for 10 buffered bytes holding an 8-byte frame and 2
                // bytes of the next header, 8 are cut and 2 remain.
                CutData(index);
            }
        }

        public virtual void Dispose()
        {
            // Set before Disconnect, so the reader exits without raising ConnectionLost.
            isDisposed = true;
            Disconnect();
        }

    }
}
