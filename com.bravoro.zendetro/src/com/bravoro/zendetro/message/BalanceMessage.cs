namespace com.bravoro.zendetro.message
{
    /// <summary>
    /// Сообщение процесса "о состоянии счета"
    /// ббезпечивает взаимодейставие: Client to Volga for get account properties
    /// </summary>
    public class BalanceMessage : Message
    {
        /// <summary>
        /// -1 defaults mark values not yet filled by the server.
        /// </summary>
        float _balance = -1;
        float _lockedSum = -1;
        string _pin = "-1";
        /// <summary>
        /// Сообщение показывающее состояние счета. Attention! Change CODE if more properties added
        /// </summary>
        public BalanceMessage()
        {
            // Code 28 identifies a balance request or reply.
            this.Code = 28;
        }

        /// <summary>
        /// Обший баланс счета 
        /// </summary>
        public virtual float Balance
        {
            get { return _balance; }
            set { _balance = value; }
        }

        /// <summary>
        /// Return locked sum by account by reserved orders.
        /// </summary>
        public virtual float LockedSum
        {
            get { return _lockedSum; }
            set { _lockedSum = value; }
        }

        /// <summary>
        /// Идентификатор счета
        /// </summary>
        public virtual string Pin
        {
            get { return _pin; }
            set { _pin = value; }
        }

        public override void CopyMessageTo(Message msg)
        {
            // The target must be a BalanceMessage, or the cast throws; only the three fields below
            // are copied.
            BalanceMessage m = (BalanceMessage)msg;
            m._balance = _balance;
            m._lockedSum = _lockedSum;
            m._pin = _pin;
        }
    }
}
