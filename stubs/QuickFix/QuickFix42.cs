// Stand-in for the old QuickFIX .NET wrapper: the FIX 4.2 message classes the FIX vendors use.
namespace QuickFix42
{
    public class Message : QuickFix.Message
    {
        public Message()
        {
            getHeader().setField(8, "FIX.4.2");
        }

        protected Message(string msgType) : this()
        {
            getHeader().setField(35, msgType);
        }

        internal static Message Create(string msgType)
        {
            switch (msgType)
            {
                case "0": return new Heartbeat();
                case "1": return new TestRequest();
                case "5": return new Logout();
                case "8": return new ExecutionReport();
                case "9": return new OrderCancelReject();
                case "A": return new Logon();
                case "W": return new MarketDataSnapshotFullRefresh();
                case "X": return new MarketDataIncrementalRefresh();
                case "Y": return new MarketDataRequestReject();
                case "d": return new SecurityDefinition();
                case "j": return new BusinessMessageReject();
                default: return new Message();
            }
        }
    }

    public class Heartbeat : Message { public Heartbeat() : base("0") { } }
    public class TestRequest : Message { public TestRequest() : base("1") { } }
    public class Logout : Message { public Logout() : base("5") { } }
    public class Logon : Message { public Logon() : base("A") { } }
    public class ExecutionReport : Message { public ExecutionReport() : base("8") { } }
    public class OrderCancelReject : Message { public OrderCancelReject() : base("9") { } }
    /// <summary>
    /// Unlike QuickFIX's class, this one has no nested NoMDEntries group class, though the FIX 4.2
    /// message carries that repeating group.
    /// </summary>
    public class MarketDataIncrementalRefresh : Message { public MarketDataIncrementalRefresh() : base("X") { } }
    public class MarketDataRequestReject : Message { public MarketDataRequestReject() : base("Y") { } }
    public class SecurityDefinition : Message { public SecurityDefinition() : base("d") { } }
    public class BusinessMessageReject : Message { public BusinessMessageReject() : base("j") { } }
    public class NewOrderSingle : Message { public NewOrderSingle() : base("D") { } }
    public class OrderCancelRequest : Message { public OrderCancelRequest() : base("F") { } }
    public class OrderCancelReplaceRequest : Message { public OrderCancelReplaceRequest() : base("G") { } }
    public class OrderStatusRequest : Message { public OrderStatusRequest() : base("H") { } }
    public class SecurityDefinitionRequest : Message { public SecurityDefinitionRequest() : base("c") { } }

    public class MarketDataSnapshotFullRefresh : Message
    {
        public MarketDataSnapshotFullRefresh() : base("W") { }

        /// <summary>
        /// Only the counter (268) and delimiter (269) tags are given; QuickFIX's generated group
        /// also passes its field order.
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
