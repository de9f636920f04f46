/*
 * Connects to a remote TCP endpoint on a background thread, sends an optional block of connection
 * data, and then receives into an internal buffer that callers read and trim. Connect stores the
 * target as a host and port or as an IPEndPoint, then starts the thread. MsocketLoop resolves the
 * host, connects, sends the data and loops on Receive, passing each chunk to MappendData, which
 * stores it as decoded text or as raw bytes depending on TextMode. Callers poll DataLength, read
 * with GetData or GetBinaryData, then call CutData to drop what they consumed. A ReadError raised
 * outside Disconnect closes the socket, clears the target and raises ConnectionLost; Disconnect
 * sets Disconnecting first so that the receive thread's own ReadError is ignored.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace CommonLib.Net {

/**
 * <summary>
 * 非阻塞接收遠程數據流。數據流的接收是在一個獨立的線程中實現的。
 * </summary>
 */
public class ReceiveStreamTomcat :IDisposable {
    //======================================================================

    /**
     * <summary>
     * 讀緩衝區的默認大小。
     * </summary>
     */
    public const int DEFAULT_READ_BUFFER_SIZE = 4096;

    /**
     * <summary>
     * 連續讀空組的默認限制數量。
     * </summary>
     */
    public const int DEFAULT_MAXREADS_COUNT = 10;

    /**
     * <summary>
     * 收接數據緩衝區的初始化大小。
     * </summary>
     */
    public const int INITIAL_DATA_BUFFER_SIZE = 16 * 1024;

    //======================================================================

    /**
     * <summary>
     * 設置或返回讀緩衝區(Socket.ReceiveBuffer)的大小。默認是4096。
     * </summary>
     * <exception cref="System.Exception">
     * 大小被設置成一個非法的值。
     * </exception>
     */
    public int ReadBufferSize {
        get { return _ReadBufferSize; }
        // The new array is published under _ReadBufferLock, so the receive thread picks it up on
        // its next GetReadBuffer call; an array already passed to a pending Receive is not
        // replaced.
        set {
            _ReadBufferSize = value;

            lock( _ReadBufferLock ) {
                this._ReadBuffer = new byte[value];
            } // lock
        } // set
    } // ReadBufferSize

    //--
    /**
     * <summary>
     * 返回讀緩衝區，此方法與ReadBufferSize同步。
     * </summary>
     * <returns>返回讀緩衝區。</returns>
     */
    private byte[] GetReadBuffer() {
        byte[] buf;

        // Takes the same lock as the ReadBufferSize setter, so the receive loop always gets a
        // complete, current array reference.
        lock( _ReadBufferLock ) {
            buf = this._ReadBuffer;
        } // lock

        return buf;
    } // GetReadBuffer

    // 接收數據線程。
    private void MthreadStart() {
        // A thread starts only when none is recorded, so a Connect call while the receive thread
        // still runs only overwrites the target fields.
        if ( mdata_receive == null ) {
            Thread t = new Thread( new ThreadStart( MsocketLoop ) );
            // 名字在程序開始時定義。
            t.Name = this._ReadThreadName;
            // A background thread does not keep the process alive at exit.
            t.IsBackground = true; // 后台線程。
            this.mdata_receive = t;
            t.Start();
        } // if ()
    } // MthreadStart

    // 斷開連接引發ReadError狀態，關閉socket。
    private void MthreadStop() {
        if ( mdata_receive != null ) {
            Thread t = mdata_receive;
            // Clearing the field first makes the receive loop's while condition false; closing the
            // socket then breaks a blocked Receive with an exception.
            mdata_receive = null;
            // 關閉socket，引發內部連接異常。
            MsocketClose( _mdata_socket );
            // --

            t.Join( 5000 ); // 最大時間為5秒。
        } // if
    } // MthreadStop

    /**
     * <summary>
     * <para>
     * 設置或返回連續讀空組重復的最大次數。
     * </para>
     * <para>
     * 連續接收數據時，每讀到一次空組記數加1，如果超過最大次數，則停止接收。
     * </para>
     * </summary>
     */
    public int MaxEmptyReads {
        get { return _MaxEmptyReads; }
        // With the default of 10, the loop stops on the 11th consecutive zero-byte read, because
        // the counter is pre-incremented and compared with '>'.
        set { _MaxEmptyReads = value; }
    } // MaxEmptyReads

    /**
     * <summary>當線程啟動時執行機個方法，連接遠程數據流等等。</summary>
     */
    private void MsocketLoop() {
        // SetState records the attempt here. It also lets an overriding subclass see the attempt
        // begin before any network work.
        SetState( ConnectState.Connecting );

        IPAddress address1;
        Socket socket;

        // 連接到遠程端點。
        try {
            // 若沒有IPEndPoint，則解析主機名產生一個。
            if ( this._rendpoint == null ) {
                if ( _rtarghost != null ) {
                    // Only the first address returned for the host is used.
                    address1 =
                        System.Net.Dns.Resolve( this._rtarghost ).AddressList[0];

                    this._rendpoint = new IPEndPoint(
                        address1, this._rtargport );
                } else {
                    // With neither a host nor an endpoint, no socket is made and the state goes
                    // straight to Disconnected without raising ConnectionLost.
                    this.SetState( ConnectState.Disconnected );

                    this._rtarghost = null;
                    this._rtargport = 0;
                    this._rendpoint = null;

                    return;
                } // if ()
            } // if ()

            socket = new Socket(
                this._rendpoint.AddressFamily, SocketType.Stream,
                ProtocolType.Tcp );

            // connect to remote endpoint.
            socket.Connect( this._rendpoint );
            // The socket is stored only after Connect succeeds, so Connected stays false for the
            // whole attempt.
            this._mdata_socket = socket;

            // 以后連接或重連接時，可以方便地根據地址寫入數據。
            if ( this._rtarghost == null ) {
                byte[] addr = this._rendpoint.Address.GetAddressBytes();

                if ( addr.Length == 4 ) {
                    this._rtarghost = addr[0] + "." + addr[1] + "." +
                                      addr[2] + "." + addr[3];
                } // if
                this._rtargport = this._rendpoint.Port;
            } // if
        } catch ( Exception ) {
            // A failed resolve or connect ends in Disconnected rather than ReadError, so
            // ConnectionLost is not raised for it.
            this._mdata_socket = null;
            this.mdata_receive = null;
            this._rtarghost = null;
            this._rtargport = 0;
            this._rendpoint = null;

            this.SetState( ConnectState.Disconnected );
            return;
        }
        // --連接成功

        // 發送連接數據。
        try {
            // The connection data is sent once, right after connecting and before any receive; a
            // send failure closes the socket and also ends in Disconnected.
            if ( this._rsenddata != null ) {
                this._mdata_socket.Send( this._rsenddata );
            }
        } catch ( Exception ) {
            // 關閉socket。
            MsocketClose( this._mdata_socket );
            // --

            this._mdata_socket = null;
            this.mdata_receive = null;
            this._rtarghost = null;
            this._rtargport = 0;
            this._rendpoint = null;

            this.SetState( ConnectState.Disconnected );
            return;
        } // try-catch

        // 接收遠程數據流。
        try {
            // Runs until MthreadStop clears mdata_receive or one of the breaks below fires.
            while ( mdata_receive != null ) {
                byte[] rb;
                int bytes_read;

                rb = this.GetReadBuffer();
                // Blocks until data arrives; for a TCP socket, a return of 0 means the peer has
                // shut down its side.
                bytes_read = this._mdata_socket.Receive( rb );

                if ( bytes_read > 0 ) { // 有數據時。
                    this.MappendData( rb, bytes_read );

                    // Any non-empty read resets the counter, so only consecutive empty reads count
                    // toward MaxEmptyReads.
                    this._nemptyreads = 0;
                } else if ( bytes_read < 0 ) { // obstructed or error.
                    break;
                } else if ( bytes_read == 0 ) { // nothig is retrieved.
                    // Example with MaxEmptyReads = 2: the counter goes 1, 2, 3, and the loop
                    // breaks on the third empty read.
                    if ( ++this._nemptyreads > this._MaxEmptyReads ) {
                        break;
                    } // if
                } // if
            } // while

            this.mdata_receive = null;
            // A normal loop exit is still reported as ReadError, which closes the socket and
            // raises ConnectionLost on this thread unless Disconnect is in progress.
            this.SetState( ConnectState.ReadError );
        } catch ( Exception ) {
            // Receive exceptions land here, including the one caused when MthreadStop closes the
            // socket.
            this.mdata_receive = null;

            this.SetState( ConnectState.ReadError );
        } // try-catch
    } // MsocketLoop

    //--
    /**
     * <summary>
     * 設置或返回編碼器。默認是UTF8。
     * </summary>
     */
    public IEncorder Encoder {
        get { return _Encoder; }
        set { _Encoder = value; }
    } // Encoder

    //--
    /**
     * <summary>
     * 設置或返回是否把數據當作文本模式。此模式會影響數據的接收策略。
     * 在文本模式下，接受到的數據會被ReceiveStreamTomcat.Encoder.ToString(...)
     * 方法轉化成字符。否則轉化為字節(Byte)保存在字節緩沖區。
     * </summary>
     * <returns>若是文本模式返回true，否則返回false。</returns>
     */
    public bool TextMode {
        get {
            bool tmode;

            // TextMode shares _SyncGetterLock with the buffers, so the mode cannot change part way
            // through an append; switching modes does not move data that is already in either
            // buffer.
            lock( _SyncGetterLock ) {
                tmode = _TextMode;
            } // lock ()

            return tmode;
        } // get

        set {
            lock( _SyncGetterLock ) {
                _TextMode = value;
            } // lock ()
        } // set
    } // TextMode

    //--
    /**
     * <summary>
     * 返回緩沖區的大小。該値在收到新數據和調用CutData方法後發生改變。
     * </summary>
     *
     * <returns>根據文本模式的不同返回字符數或字節數。</returns>
     *
     * <seealso cref="CommonLib.IEncorder" />
     * <seealso cref="CommonLib.Encoder" />
     * <seealso cref="CommonLib.Net.ReceiveStreamTomcat.Encoder" />
     * <seealso cref="CommonLib.Net.ReceiveStreamTomcat.CutData" />
     * <seealso cref="CommonLib.Net.ReceiveStreamTomcat.GetData" />
     */
    public int DataLength {
        get {
            int len;

            lock( _SyncGetterLock ) {
                // The result is a character count in text mode and a byte count otherwise, so it
                // matches the units that CutData and GetData expect.
                len =
                    _TextMode ? _BufferString.Length : _BufferBinary.Length;
            } // lock ()

            return len;
        } // get
    } // DataLength

    /**
     * <summary>
     * 當ReceiveStreamTomcat接收到數據流後，會調用此方法，把數據流追加到
     * 後面。
     * </summary>
     * <param name="data">數據流。</param>
     * <param name="count">數據長度。</param>
     */
    private void MappendData( byte[] data, int count ) {
        // Each received chunk is converted and appended separately, under the lock shared with all
        // readers.
        lock( _SyncGetterLock ) { // append data.
            if ( _TextMode ) {
                _BufferString.Append( _Encoder.ToString( data, count ) );
            } else {
                _BufferBinary.Append( data, count );
            } // if ()
        } // lock

        // The hook runs on the receive thread after the lock is released, once per non-empty
        // chunk.
        this.OnAppendData();
    } // mappendData

    /**
     * <summary>
     * 在ReceiveStreamTomcat接收到數據流後，由ReceiveStreamTomcat調用，
     * 提供給子類一個鉤子。
     * </summary>
     */
    protected virtual void OnAppendData() {
    } // OnAppendData

    /**
     * <summary>
     * 讀取完數據流後，調用此方法，可以把已經讀取的數據從緩存中除掉。
     * </summary>
     *
     * <param name="count">
     * 要刪除的數據量，根據文本模式/字節模式，以字符/字節為單位。
     * </param>
     */
    public void CutData( int count ) {
        lock( _SyncGetterLock ) { // delete the data of specified amount of.
            if ( _TextMode ) {
                // Removes data from the front of whichever buffer the current mode selects;
                // StringBuilder.Remove throws ArgumentOutOfRangeException if count exceeds the
                // current length.
                _BufferString.Remove( 0, count );
            } else {
                _BufferBinary.Remove( 0, count );
            } // if ()
        } // lock
    } // CutData

    /**
     * <summary>
     * 此方法返回指定的字符緩存区，並不清除緩存區內容。
     * </summary>
     *
     * <returns>返回字符緩存區</returns>
     */
    public StringBuilder GetData() {
        StringBuilder sb, ret;

        lock( _SyncGetterLock ) {
            // Returns a copy, so the caller can use it without holding the lock while the receive
            // thread keeps appending.
            sb = new StringBuilder( _BufferString.Length );
            sb.Append( _BufferString );

            ret = sb;
        } // lock

        return ret;
    } // GetData

    /**
     * <summary>返回兩進制緩存區。</summary>
     * <returns>返回字節緩存區</returns>
     */
    public byte[] GetBinaryData() {
        byte[] ret;

        lock( _SyncGetterLock ) {
            ret = this._BufferBinary.GetBytes();
        } // lock

        return ret;
    } // GetBinaryData

    /**
     * <summary>返回兩進制緩存區。</summary>
     *
     * <param name="count">返回緩存區內的數據量。</param>
     * <returns>返回字節緩存區</returns>
     */
    public byte[] GetBinaryData( int count ) {
        byte[] ret;

        lock( _SyncGetterLock ) {
            ret = this._BufferBinary.GetBytes( count );
        } // lock

        return ret;
    } // GetBinaryData

    /**
     * <summary>
     * 返回指定數據量的字符緩存區內容，但不把數據從緩存區中刪除。
     * </summary>
     *
     * <param name="count">數據量</param>
     *
     * <returns>返回字符緩存區</returns>
     */
    public StringBuilder GetData( int count ) {
        StringBuilder sb, ret;

        lock( _SyncGetterLock ) {
            int lc;

            sb = new StringBuilder( this._BufferBinary.Length );
            // The count is clamped to the buffered length: with 5 characters buffered and count 8,
            // only 5 are copied.
            count = count < _BufferString.Length ? count : _BufferString.Length;
            for( lc = 0; lc < count; lc++ ) {
                sb.Append( _BufferString[lc] );
            } // for()

            ret = sb;
        } // lock

        return ret;
    } // GetData

    //--
    /**
     * <summary>
     * ReceiveStreamTomcat連接丟失時觸發的事件。
     * </summary>
     */
    public event ConnectionLostDelegate ConnectionLost;

    /**
     * <summary>
     * 調用事件棧，引發ConnectionLost事件。
     * </summary>
     */
    protected virtual void CallOnConnectionLost() {
        // Handlers run on whichever thread calls SetState, which is normally the receive thread.
        if ( ConnectionLost != null ) {
            ConnectionLost();
        } // if ()
    } // CallOnConnectionLost()
    // --

    /**
     * <summary>
     * 返回ReceiveStreamTomcat當前狀態。
     * </summary>
     */
    public ConnectState State {
        get { return _State; }
    }

    /**
     * <summary>
     * 設置ReceiveStreamTomcat當前狀態。
     * </summary>
     * <param name="state">新狀態。</param>
     */
    protected virtual void SetState( ConnectState state ) {
        if ( state == ConnectState.ReadError ) {
            // ReadError acts only when no Disconnect is in progress; in the Disconnecting state it
            // is ignored entirely and the state is not changed.
            if ( this._State != ConnectState.Disconnecting ) {
                // clear data.
                if( this._mdata_socket != null ) {
                    this.MsocketClose( this._mdata_socket );
                    this._mdata_socket = null;
                } // if()

                this._rtarghost = null;
                this._rtargport = 0;
                this._rendpoint = null;

                this._State = state;

                // 引發連接丟失事件。
                this.CallOnConnectionLost();
            } // if()
        } else {
            // Every other state is simply stored.
            this._State = state;
        } // if
    } // SetState

    /**
     * <summary>
     * 返回連接的目標IP地址，如果連接是在ReceiveStreamTomcat中進行的。
     * </summary>
     */
    public string Address {
        get {
            return this._rtarghost;
        }
    } // Address

    /**
     * <summary>
     * 返回連接的目標端口號，如果連接是在ReceiveStreamTomcat中進行的。
     * </summary>
     */
    public int Port {
        get {
            return this._rtargport;
        }
    } // Port

    /**
     * <summary>
     * 返回IPEndPoint，如果連接是在用戶代碼中啓動。
     * </summary>
     */
    public IPEndPoint IPEndPoint {
        get { return this._rendpoint; }
    } // IPEndPoint

    //-- private methods.
    private void MsocketClose( Socket socket ) {
        // 先關閉，引發內部異常。
        try {
            // Shutdown runs before Close, and each step ignores its own exceptions, for example on
            // a socket that is already closed.
            socket.Shutdown( SocketShutdown.Both );
        } catch( Exception ) {
        } // try-Catch
        // --

        // 真正關閉。
        try {
            socket.Close();
        } catch( Exception ) {
        } // try-Catch
        // --
    } // MsocketClose

    //--
    /**
     * <summary>使用指定的地址（域名）、端口號和連接數據進行連接。</summary>
     *
     * <param name="address">遠程IP地址。可以是域名。</param>
     * <param name="port">遠程主機的端口。代理服務器的端口。</param>
     * <param name="data">初始化化數據。</param>
     *
     * <returns>總是返回true，對於異步連接，應該再調用Connected來檢測。</returns>
     */
    public bool Connect( string address, int port, byte[] data ) {
        // 直接當作域名。
        this._rendpoint = null;
        // Clearing the endpoint makes the receive thread resolve the host. The method returns true
        // whatever happens next, so the outcome must be read from State or Connected.
        this._rtarghost = address;
        this._rtargport = port;
        this._rsenddata = data;
        this.MthreadStart();

        return true;
        // --
    } // Connect

    //--
    /**
     * <summary>
     * 使用指定的IPEndPoint和連接數據進行連接。
     * </summary>
     * <param name="ipEndPoint">IPEndPoint對象。</param>
     * <param name="data">初始化化數據。</param>
     *
     * <returns>總是返回true，對於異步連接，應該再調用Connected來檢測。</returns>
     */
    public bool Connect( IPEndPoint ipEndPoint, byte[] data ) {
        this._rendpoint = ipEndPoint;
        // The host is cleared here and is filled in from the endpoint's address once the
        // connection succeeds.
        this._rtarghost = null;
        this._rtargport = 0;
        this._rsenddata = data;
        this.MthreadStart();

        return true;
    } // Connect

    //--
    /**
     * <summary>
     * 檢查連接是否成功。
     * </summary>
     * <returns>成功返回true，否則返回false。</returns>
     */
    public bool Connected {
        // True whenever a connected socket is stored, even if the receive loop has already
        // stopped.
        get { return ( this._mdata_socket == null ? false : true ); }
    } // Connected

    //---------
    /**
     * <summary>
     * 斷開連接，並把所有的參數重置成默認值。
     * </summary>
     */
    public void Disconnect() {
        // Does nothing when the state is already Disconnected; otherwise Disconnecting is set
        // before the thread stops so that its ReadError is ignored.
        if ( this._State != ConnectState.Disconnected ) {
            this.SetState( ConnectState.Disconnecting );
            this.MthreadStop(); // socket連接丟失時也使用此方法。

            // Because an ignored ReadError leaves _mdata_socket set, the socket is closed and
            // cleared here.
            if ( this._mdata_socket != null ) {
                // clear data.
                this.MsocketClose( this._mdata_socket );
                this._mdata_socket = null;
            } // if()

            this._rtarghost = null;
            this._rtargport = 0;
            this._rendpoint = null;

            // Disconnected is the final state, so a later Disconnect call is a no-op.
            this.SetState( ConnectState.Disconnected );
        } // if
    } // Disconnect

    //----------------------------------------------------------------------

    private readonly object _ReadBufferLock = new object();
    private int _ReadBufferSize = DEFAULT_READ_BUFFER_SIZE;
    private byte[] _ReadBuffer = new byte[DEFAULT_READ_BUFFER_SIZE];
    // 接收線程名。
    private string _ReadThreadName = "READING";
    /// <summary>
    /// Counts consecutive zero-byte reads; it is reset only by a non-empty read.
    /// </summary>
    private int _nemptyreads;
    private int _MaxEmptyReads = DEFAULT_MAXREADS_COUNT;

    // 根據編碼方式而定。
    private IEncorder _Encoder = new Encoder( Encoding.UTF8 );

    // 此對象保證以下對象的線程安全。
    private readonly object _SyncGetterLock = new object();

    // 文本模式下使用，根據_Encoder生成字符緩存。
    private StringBuilder _BufferString = new StringBuilder(
        INITIAL_DATA_BUFFER_SIZE );

    // 用來代替數組。
    private DataBuffer _BufferBinary = new DataBuffer(
        INITIAL_DATA_BUFFER_SIZE );
    // --

    //--
    /**
     * <para>
     * _State是當前state，語句this._State = new_state;
     * 實現了線程安全的賦值操作。因為它本身的數據類型是32位的原子數。
     * </para>
     * <para>
     * 至於this._State = ConnectState.Disconnecting或其他一些判斷語句，因為它
     * 只會由主線程提供。
     * </para>
     */
    private ConnectState _State = ConnectState.Disconnected;

    /// <summary>
    /// Until the first Connect, Address reports "localhost".
    /// </summary>
    private string _rtarghost = "localhost";
    /**
     * <summary>保存遠程端點IP地址和端口號。</summary>
     */
    private System.Net.IPEndPoint _rendpoint;
    /// <summary>
    /// Kept after the send, so it stays available until the next Connect replaces it.
    /// </summary>
    private byte[] _rsenddata;
    /**
     * <summary>網絡連接。</summary>
     */
    private System.Net.Sockets.Socket _mdata_socket;

    // 從主線程中引用是不安全的。
    /**
     * <summary>獲取數據線程。</summary>
     */
    private Thread mdata_receive;

    /**
     * <summary>連接的代理服務器端口號。</summary>
     */
    private int _rtargport;

    /**
     * <summary>當前接收的data流是否為默認文本流。</summary>
     */
    private bool _TextMode;

    /**
     * <summary>
     * 構造一個ReceiveStreamTomcat實例。
     * </summary>
     *
     * <param name="readName">
     * 讀線程名稱。
     * </param>
     */
    public ReceiveStreamTomcat( string readName ) {
        // Only the thread name is set here; no connection starts until Connect is called.
        this._ReadThreadName = readName;
    } // ReceiveStreamTomcat

    public virtual void Dispose() {
      // Disposing runs the same shutdown as Disconnect.
      Disconnect();
    }

} // ReceiveStreamTomcat

} // CommonLib.Net
