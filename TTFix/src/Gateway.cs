/*
 * Holds one gateway's description as plain mutable fields: an integer status, exchange and gateway
 * names, and three boolean flags, with no validation or change notification.
 */
namespace TTVendor
{
    public class Gateway
    {
        /// <summary>
        /// Starts at 0 and takes any integer, because the setter has no range check.
        /// </summary>
        private int FStatus;
        private string FExchange;
        private string FGatewayName;
        /// <summary>
        /// The three flags default to false, so a new Gateway reads false for each until a caller
        /// sets it.
        /// </summary>
        private bool FPriceAllowed;
        private bool FOrderAllowed;
        private bool FFillAllowed;

        public int Status
        {
            get { return FStatus; }
            set { FStatus = value; }
        }

        public string Exchange
        {
            get { return FExchange; }
            set { FExchange = value; }
        }

        public string GatewayName
        {
            get { return FGatewayName; }
            set { FGatewayName = value; }
        }

        public bool PriceAllowed
        {
            get { return FPriceAllowed; }
            set { FPriceAllowed = value; }
        }

        public bool OrderAllowed
        {
            get { return FOrderAllowed; }
            set { FOrderAllowed = value; }
        }

        public bool FillAllowed
        {
            get { return FFillAllowed; }
            set { FFillAllowed = value; }
        }
    }
}
