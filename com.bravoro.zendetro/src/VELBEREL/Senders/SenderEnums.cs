namespace VELBEREL.Senders
{
    #region Internal Enums

    /// <summary>
    /// Enumerated possible connection state
    /// </summary>
    public enum SenderConnectionState
    {
        /// <summary>
        /// Values are implicit, so reordering members changes their numbers.
        /// </summary>
        Connected,
        Connecting,
        Disconnected,
        Disconnecting,
        Configured,
        ServerOff,
        Error
    }

    /// <summary>
    /// Enumerated possible connection type
    /// </summary>
    public enum SenderType
    {
        Base,
        Emulator,
        GARRIVIKTomcat
    };
    /// <summary>
    /// Result of recieved message
    /// </summary>
    public enum Result
    {
        /// <summary>
        /// Only Error is negative, so a sign test separates failure from OK and Cancel.
        /// </summary>
        Error = -1,
        OK = 0,
        Cancel = 1
    }

    /// <summary>
    /// Enumerated message codes
    /// </summary>
    public enum MessageCode : byte
    {
        /// <summary>
        /// Stored as one byte and starting at 1, so zero is never a valid code.
        /// </summary>
        Quote = 1,
        News = 2
    }


    /// <summary>
    /// Enumerated sender`s notification codes
    /// </summary>
    public enum SenderNotificationCode
    {
        /// <summary>
        /// Explicit values stay fixed even if members are reordered. New codes go after 17.
        /// </summary>
        MessageReceived = 0,
        MessageSent = 1,
        MessageSentFailed = 2,
        MessageDropped = 3,
        StatCleared = 4,
        BufferCleared = 5,
        BufferOverflow = 6,
        ThreadStarted = 7,
        ThreadActive = 8,
        ThreadSuspended = 9,
        ThreadFinished = 10,
        StateChanged = 11,
        EnabledChanged = 12,
        SenderAdded = 13,
        SenderRemoved = 14,
        SendersCleared = 15,
        SendersLoaded = 16,
        SendersSaved = 17,
    }
    #endregion
}
