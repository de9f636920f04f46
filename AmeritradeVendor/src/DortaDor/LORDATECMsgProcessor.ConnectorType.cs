namespace DortaDor
{
    public partial class LORDATECMsgProcessor
    {
        /// <summary>
        /// The stream kind VendorServices asks for; the value is the stream's mode (the
        /// enumStreams bits: 1 quotes, 2 orders, 4 history).
        /// </summary>
        public static class ConnectorType
        {
            public const int Quote = 1;
            public const int Order = 2;
            public const int History = 4;
        }
    }
}
