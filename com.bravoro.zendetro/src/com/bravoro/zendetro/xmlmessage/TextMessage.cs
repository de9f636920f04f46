/*
 * Chat message built on XMLMessage. Each instance takes a sequence number from a static counter
 * when it is created, stamps the local creation time, and carries sender and target pins along
 * with the text; the constructor sets Code to CODE_XML_MESSAGE. The TargetPin and Num setters
 * ignore blank values, so the defaults stay until a non-blank value arrives.
 */
using System;
using com.bravoro.zendetro;
using com.bravoro.zendetro.message;

namespace com.bravoro.zendetro.xmlmessage
{
    /// <summary>
    /// Класс для сообщений в чата
    /// </summary>
    public class TextMessage : XMLMessage
    {
        private BaseDataCache _dataCache;
        private static int _idN = 0;
        /// <summary>
        /// Shared by all instances; each new message takes the next value as its Num, so the first
        /// gets "0" and the next "1".
        /// </summary>
        private static int _idCount = 0;
        string _pin = "";
        /// <summary>
        /// Default target until a non-blank pin is assigned.
        /// </summary>
        string _targetPin = "2";
        string _num = "" + _idCount++;
        /// <summary>
        /// Local time at construction, kept until Time is set.
        /// </summary>
        DateTime _time = DateTime.Now;
        string _text;
        /// <summary>
        /// DataCache
        /// </summary>
        public  BaseDataCache DataCache
        {
            get { return _dataCache; }
            set { _dataCache = value; }
        }


        /// <summary>
        /// Текст сообщения
        /// </summary>
      public virtual string Text 
        {
            get
            {
                return _text;
            }
             set
            {
                _text = value;
            }
        }


        /// <summary>
        /// Индефикатор отправителя
        /// </summary>
        public virtual string Pin
        {
            get
            {
                return _pin;
            }
            set
            {
                _pin = value;
            }
        }

        /// <summary>
        /// Индефикатор получателя
        /// </summary>
        public virtual string TargetPin
        {
            get
            {
                return _targetPin;
            }
            set
            {
                // Whitespace-only values are ignored, and the previous target stays.
                if (value.Trim().Length > 0)
                {
                    _targetPin = value;
                }
            }
        }
        /// <summary>
        /// Номер сообщения в потоке
        /// </summary>
        public virtual string Num
        {
            get
            {
                return _num;
            }
            set
            {
                if (value.Trim().Length > 0)
                {
                    _num = value;
                }
            }
        }
        /// <summary>
        /// Время отправки
        /// </summary>
        public virtual DateTime Time
        {
            get
            {
                return _time;
            }
            set
            {
                _time = value;
            }
        }
        /// <summary>
        /// Идентификатор сообщения
        /// </summary>
        public virtual String Id
        {
            get
            {
                // Each read increments the static _idN shared by all messages, so two reads of the
                // same message return different values, for example "0" then "1".
                return "" + _idN++;
            }
        }
        /// <summary>
        /// конструктор
        /// </summary>
        public TextMessage()
        {
            this.Code = TextMessage.CODE_XML_MESSAGE;
        }
    }
}
