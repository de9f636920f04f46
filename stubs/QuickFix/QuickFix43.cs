// Stand-in for the old QuickFIX .NET wrapper: the FIX 4.3 message classes the FIX vendors use.
namespace QuickFix43
{
    public class Message : QuickFix.Message
    {
        public Message()
        {
            getHeader().setField(8, "FIX.4.3");
        }

        protected Message(string msgType) : this()
        {
            getHeader().setField(35, msgType);
        }

        internal static Message Create(string msgType)
        {
            switch (msgType)
            {
                case "8": return new ExecutionReport();
                case "W": return new MarketDataSnapshotFullRefresh();
                default: return new Message();
            }
        }
    }

    public class ExecutionReport : Message { public ExecutionReport() : base("8") { } }
    public class NewOrderSingle : Message { public NewOrderSingle() : base("D") { } }
    public class OrderCancelRequest : Message { public OrderCancelRequest() : base("F") { } }
    public class OrderCancelReplaceRequest : Message { public OrderCancelReplaceRequest() : base("G") { } }
    public class OrderMassStatusRequest : Message { public OrderMassStatusRequest() : base("AF") { } }

    public class MarketDataSnapshotFullRefresh : Message
    {
        public MarketDataSnapshotFullRefresh() : base("W") { }

        /// <summary>
        /// Only counter and delimiter tags are given; QuickFIX's generated group also passes its
        /// field order, so members here keep the order they were set.
        /// </summary>
        public class NoMDEntries : QuickFix.Group { public NoMDEntries() : base(268, 269) { } }
    }

    public class MarketDataRequest : Message
    {
        public MarketDataRequest() : base("V") { }

        public class NoRelatedSym : QuickFix.Group { public NoRelatedSym() : base(146, 55) { } }
        public class NoMDEntryTypes : QuickFix.Group { public NoMDEntryTypes() : base(267, 269) { } }
    }
}
