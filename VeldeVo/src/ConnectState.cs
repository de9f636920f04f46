namespace VeldeVo
{
    /// <summary>
    /// States of the push-stream connection (GARRIVIKNetStream): closed, connect begun, stream
    /// initialised, login sent.
    /// </summary>
    public enum ConnectState
    {
        CONNECT_CLOSED,
        CONNECT_BEGIN,
        CONNECT_INIT,
        CONNECT_INITLOGIN
    }
}
