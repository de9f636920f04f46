/*
 * Keeps text-message history grouped by counterpart PIN and raises an event for each new message,
 * fed by a MultiDataCache. The constructor subscribes to the cache's text-message, load and init
 * events. InitHistory resets the history and resolves the local PIN; if one is found, it replays
 * the cache's stored messages in time order through AddMessage with notifications muted, then
 * raises ClearMessageManager. When ConstIsTrader is true, every message goes into one "trader"
 * list; otherwise messages are keyed by the other party's PIN. SendMessage and SendGroupMessage
 * push text out through order streams, and Dispose removes the cache subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.CompilerServices;
using CommonLib;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.xmlmessage;

namespace com.bravoro.zendetro.cache
{
    public delegate void NewMessageHandler(object sender);
    public class MessagesManager : IDisposable
    {
        /// <summary>
        /// When true, all messages go to the single "trader" list and GetHistoryForUser ignores its
        /// pin argument. InitHistory recomputes it from the user-administration permission.
        /// </summary>
        public bool ConstIsTrader = true;
        private MultiDataCache _cache = null;
        private Dictionary<string, List<MessageInfo>> _data = null;
        /// <summary>
        /// The local user's PIN. While it is null, AddMessage drops every message.
        /// </summary>
        private string _pin = null;
        /// <summary>
        /// Set only during the InitHistory replay, so that OnNewMessage stays silent for historical
        /// messages.
        /// </summary>
        private bool _isInitLoad = false;
        private NewMessageHandler _newMessageHandler = null;
        private EventHandler _clearMessageManagerHandler = null;
        public MessagesManager(MultiDataCache cache)
        {
            _cache = cache;
            cache.OnAddTextMessageEvent += new OnAddTextMessageDelegate(AddMessage);
            cache.OnLoad += new EventHandler(InitHistory);
            cache.OnInitCache += new EventHandler(InitHistory);
            _data = new Dictionary<string, List<MessageInfo>>();
            _data["trader"] = new List<MessageInfo>();
        }

        /// <summary>
        /// Clearing the PIN makes AddMessage ignore incoming messages until the next InitHistory
        /// resolves the PIN again.
        /// </summary>
        public void BeforeConnect()
        {
            _pin = null;
        }

        /// <summary>
        /// Runs on both OnLoad and OnInitCache. The PIN comes from the user matching the login
        /// first, then from the account PIN, and is otherwise null. Any exception during the lookup
        /// leaves the PIN null and returns before the permission check and the replay.
        /// </summary>
        private void InitHistory(object ignore1, EventArgs ignore2)
        {
            // Re-adding "trader" right after Clear keeps the "trader" lookups in AddMessage and
            // GetHistoryForUser from throwing KeyNotFoundException.
            _data.Clear();
            _data["trader"] = new List<MessageInfo>();
            try
            {
                if (_cache.DCache != null && _cache.DCache.getUserByLogin(_cache.DCache.Login) != null)
                {
                    _pin = _cache.DCache.getUserByLogin(_cache.DCache.Login).Pin;
                }
                else if (_cache.DCache != null && !string.IsNullOrEmpty(_cache.DCache.AccountPin))
                {
                    _pin = _cache.DCache.AccountPin;
                }
                else
                {
                    _pin = null;
                }
            }
            catch
            {
                _pin = null;
                return;
            }

            // Anyone lacking the "FUNCTION_USERSADMIN" permission is handled as a trader, with one
            // shared history list.
            ConstIsTrader = !_cache.isAllowed("FUNCTION_USERSADMIN", null);

            if (_pin != null)
            {
                _isInitLoad = true;
                ArrayList list = _cache.MessagesCollection;
                // Sorts the returned list in place by ascending Time, so the replay adds the
                // oldest message first.
                list.Sort(new TextMessageComparator());
                foreach (TextMessage mess in list)
                {
                    AddMessage(null, (TextMessage)mess);
                }
                _isInitLoad = false;
                if (_clearMessageManagerHandler != null)
                    _clearMessageManagerHandler(this, null);
            }
        }

        /// <summary>
        /// A message whose sender PIN is the local PIN or "all" is marked Out; the rest stay In. In
        /// admin mode, an Out message is filed under its TargetPin, with "-1" rewritten to "all" on
        /// the message itself; an In message is filed under its sender PIN. For example, a message
        /// from "42" lands in list "42", and one sent by the admin to "-1" lands in "all". A key
        /// seen for the first time gets a new list.
        /// </summary>
        private void AddMessage(BaseDataCache cache, TextMessage mess)
        {
            if (_pin == null)
            {
                return; //some functions are disabled
            }
            bool isIn = false;
            if (mess.Pin == _pin || mess.Pin == "all")
            {
                isIn = true;
            }
            MessageInfo info = new MessageInfo(mess);
            if (isIn)
            {
                info.MessageType = MessageInfoType.Out;
            }
            if (ConstIsTrader)
            {
                _data["trader"].Add(info);
                OnNewMessage(info);
                return;
            }

            string letPin = mess.Pin;
            if (info.MessageType == MessageInfoType.Out)
            {
                if (mess.TargetPin == "-1")
                {
                    mess.TargetPin = "all";
                }
                letPin = mess.TargetPin;
                info.Pin = mess.TargetPin;
            }
            if (!_data.ContainsKey(letPin))
            {
                _data[letPin] = new List<MessageInfo>();
            }
            _data[letPin].Add(info);
            OnNewMessage(info);
        }

        /// <summary>
        /// "3" and "all" go through the local cache's order stream, with "all" sent as target "-1".
        /// Any other PIN is resolved to a User and sent through that user's own cache stream. An
        /// unknown user or a null stream makes the call return silently, and nothing is added to
        /// history here.
        /// </summary>
        public void SendMessage(string pin, string message)
        {
            IOrderStream stream;
            if (pin == "3")
            {
                stream = _cache.DCache.OrderStream;
                if (stream == null)
                {
                    return;
                }
                stream.BeginSendTextMessage(message, "3", null);
            }
            else if (pin == "all")
            {
                stream = _cache.DCache.OrderStream;
                if (stream == null)
                {
                    return;
                }
                stream.BeginSendTextMessage(message, "-1", null);
            }
            else
            {
                User u = _cache.getUserById(pin);
                if (u == null)
                {
                    return;
                }
                stream = u.DataCache.OrderStream;
                if (stream == null)
                {
                    return;
                }
                stream.BeginSendTextMessage(message, pin, null);
            }
        }

        /// <summary>
        /// Sends the same text once per listed PIN through the local stream. It returns at the
        /// first PIN with no known user, after the earlier PINs were already sent and without
        /// raising any event. On success it raises NewMessage with an Out entry keyed by groupPin,
        /// but that entry is not stored in history.
        /// </summary>
        public void SendGroupMessage(string groupPin, string message, List<string> pins)
        {
            IOrderStream stream = _cache.DCache.OrderStream;
            if (stream == null)
            {
                return;
            }
            for (int i = 0; i < pins.Count; i++) 
            {
                User u = _cache.getUserById(pins[i]);
                if (u == null)
                {
                    return;
                }
                stream.BeginSendTextMessage(message, pins[i], null);
            }
            MessageInfo info = new MessageInfo(message, DateTime.Now, groupPin);
            info.MessageType = MessageInfoType.Out;
            OnNewMessage(info);


        }

        /// <summary>
        /// Returns the live list rather than a copy, so callers see later additions. In admin mode
        /// it returns null for a PIN with no messages yet.
        /// </summary>
        public List<MessageInfo> GetHistoryForUser(string pin)
        {
            if (ConstIsTrader)
            {
                return _data["trader"];
            }
            if (_data.ContainsKey(pin))
            {
                return _data[pin];
            }
            return null;
        }

        /// <summary>
        /// Handlers are not called while InitHistory is replaying stored messages.
        /// </summary>
        private void OnNewMessage(MessageInfo info)
        {
            if (_newMessageHandler != null && !_isInitLoad)
            {
                _newMessageHandler(info);
            }
        }

        public event NewMessageHandler NewMessage
        {
            // Synchronized accessors lock on this instance while combining delegates.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _newMessageHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _newMessageHandler -= value;
            }
        }

        public event EventHandler ClearMessageManager
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _clearMessageManagerHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _clearMessageManagerHandler -= value;
            }
        }

        /// <summary>
        /// Delegates built from the same target and method compare equal, so these new instances
        /// remove the subscriptions made in the constructor.
        /// </summary>
        public void Dispose()
        {
            _cache.OnAddTextMessageEvent -= new OnAddTextMessageDelegate(AddMessage);
            _cache.OnLoad -= new EventHandler(InitHistory);
            _cache.OnInitCache -= new EventHandler(InitHistory);
        }
    }

    public class TextMessageComparator : IComparer
    {
        #region IComparer Members

        /// <summary>
        /// Orders by ascending Time. Both arguments must be TextMessage, or the casts throw
        /// InvalidCastException.
        /// </summary>
        public int Compare(object x, object y)
        {
            return DateTime.Compare(((TextMessage)x).Time, ((TextMessage)y).Time);
        }

        #endregion
    }

    /// <summary>
    /// One history entry. Both constructors set BaseTime to the same value as Time.
    /// </summary>
    public class MessageInfo
    {
        public DateTime Time = DateTime.MinValue;
        public DateTime BaseTime = DateTime.MinValue;
        public string Text = null;
        public string Pin = null;

        public MessageInfoType MessageType= MessageInfoType.In;

        public MessageInfo(TextMessage message)
        {
            Time = message.Time;
            Text = message.Text;
            MessageType = MessageInfoType.In;
            Pin = message.Pin;
            BaseTime = message.Time;
        }

        /// <summary>
        /// Entries built from bare text are always Out; SendGroupMessage uses this for locally
        /// composed group messages.
        /// </summary>
        public MessageInfo(string text, DateTime time, string pin)
        {
            this.Time = time;
            this.Text = text;
            this.MessageType = MessageInfoType.Out;
            this.Pin = pin;            
            this.BaseTime = time;
        }

    }

    
}
