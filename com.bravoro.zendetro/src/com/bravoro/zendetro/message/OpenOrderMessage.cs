using System;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.message
{
    /// <summary>
    /// Класс для создания и отправки запроса по ордерам в потоке клиентских сообщений
    /// </summary>
    public class OpenOrderMessage : Message
    {
        #region fields
        /// <summary>
        /// Public fields and properties together form the order request; the code below marks this
        /// message type.
        /// </summary>
        public string Account;
        public bool Acknowledged;
        public int BuySell;
        public int Capacity;
        public string CurrentEvent;
        public string Date;
        public float DiscPrice;
        public int DisplayQuantity;
        /// <summary>
        /// Expiry and strike default to 0; they apply to option orders.
        /// </summary>
        int _ExpDay = 0;
        int _ExpYear = 0;
        int _ExpMonth = 0;
        float _StrikePrice = 0;
        /// <summary>
        /// Compared with PutOrCall values, e.g. in Instrument.getLotSize, to pick option or bet lot
        /// sizes.
        /// </summary>
        int _putCall;
        public string OrderNumber;
        public int OrderType;
        public string PrefMMID;
        public float Price;
        public float Quantity;
        public string RemoteID;
        public bool Replaceable;
        public string Route;
        public float SharesFilled;
        public float EverageFilledPrice;
        public float StopLimit;
        public string Symbol;
        public string Time;
        public DateTime UTCDateTime;
        public int TimeInForce;
        public string TraderID;
        public int VolumeType;
        string _comment;
        public int OrderGroupId;
        #endregion
        /// <summary>
        /// Оперативный   идентификатор ордера не для лимитов
        /// </summary>
        public string Token = "-1";
        /// <summary>
        /// Identifier of the bound order
        /// </summary>
        string _boundToOrderId = "-1";
        /// <summary>
        /// Code 27 identifies an order request in the client message stream.
        /// </summary>
        public OpenOrderMessage()
        {
            this.Code = 27;
        }
        /// <summary>
        /// Возвращает или устанавливает коментарий к заявке
        /// </summary>
        public virtual string Comment
        {
            get { return _comment; }
            set { _comment = value; }
        }
        /// <summary>
        /// День экспирации
        /// </summary>
        public int ExpDay
        {
            get { return _ExpDay; }
            set { _ExpDay = value; }
        }
        /// <summary>
        /// Год экспирации
        /// </summary>
        public int ExpYear
        {
            get { return _ExpYear; }
            set { _ExpYear = value; }
        }
        /// <summary>
        /// Месяц экспирации
        /// </summary>
        public int ExpMonth
        {
            get { return _ExpMonth; }
            set { _ExpMonth = value; }
        }
        /// <summary>
        /// Цена страйка
        /// </summary>
        public float StrikePrice
        {
            get { return _StrikePrice; }
            set { _StrikePrice = value; }
        }
        /// <summary>
        /// Признак ставки
        /// </summary>
        public int PutCall
        {
            get { return _putCall; }
            set { _putCall = value; }
        }
        /// <summary>
        /// Возвращает тип операции
        /// </summary>
        public virtual String OperationTypeStr
        {
            get
            {
                // The text comes from Const.getBuySellStr for the BuySell code.
                return Const.getBuySellStr(BuySell);
            }
        }
        /// <summary>
        /// Возвращает или устанавливает хостовый ID присоедененного ордера
        /// </summary>
        public virtual string BoundToOrderId
        {
            // Defaults to "-1" until an order is bound.
            get { return _boundToOrderId; }
            set { _boundToOrderId = value; }
        }

        /// <summary>
        /// Является ли ордер активным
        /// </summary>
        bool _isActive;
        public virtual bool Active
        {
            get { return _isActive; }
            set { _isActive = value; }
        }
    }
}
