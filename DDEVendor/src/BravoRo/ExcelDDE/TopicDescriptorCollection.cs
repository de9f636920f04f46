/*
 * Tracks DDE conversations per topic and advise loops per item. Each level keeps a Hashtable for
 * lookup by name and an ArrayList for lookup by position, and the two are added to and removed
 * from together. TopicDescriptorCollection.Add opens a conversation with DdeConnect and passes the
 * instance id and conversation handle to the TopicDescriptor. TopicDescriptor.Add then starts an
 * XTYP_ADVSTART loop for one item on that conversation, so a topic must be added to the collection
 * before items are added to it. Removal runs the other way: items are stopped with XTYP_ADVSTOP
 * before the topic's conversation is disconnected.
 */
namespace BravoRo.ExcelDDE
{
    using System;
    using System.Collections;


    public class TopicDescriptor : System.IDisposable
    {
        /// <summary>
        /// Maps item name to ItemDescriptor. _tArray holds the same descriptors in insertion order
        /// for the integer indexer.
        /// </summary>
        Hashtable _topications = new Hashtable();
        ArrayList _tArray = new ArrayList();
        /// <summary>
        /// Stays zero until the owning collection's Add connects this topic. Add and Remove send
        /// their transactions on it.
        /// </summary>
        IntPtr conversation = IntPtr.Zero;
        string topic;
        uint id_inst;

        public string TopicStr
        {
            get { return topic; }
        }

        //adds an Item to the current topic
        //the newly registered item string will be stored in '@code'
        public Result Add(string item, ref string code)
        {
            ItemDescriptor descriptor = new ItemDescriptor(item);
            return Add(descriptor, ref code);
        }

        public Result Add(ItemDescriptor descriptor, ref string code)
        {
            string item = descriptor.Item;
            // Duplicate item names are refused before any DDE traffic is sent.
            if (_topications.ContainsKey(item))
            {
                return Result.AlreadyExists;
            }

            // The string handle is needed only for the transaction and is freed right after it,
            // whether or not the subscribe worked.
            IntPtr hszItem = UnsafeNative.DdeCreateStringHandle(id_inst, item, UnsafeNative.CP_WINANSI);

            uint dwResult = 0;
            // Synchronous ADVSTART in CF_TEXT with a 1000 ms timeout. A nonzero handle means the
            // server accepted the advise loop.
            IntPtr hData = UnsafeNative.DdeClientTransaction(
                System.IntPtr.Zero, 0,
                this.GetConversation(), hszItem,
                UnsafeNative.CF_TEXT,
                UnsafeNative.XTYP_ADVSTART,
                1000,
                ref dwResult
                );
            UnsafeNative.DdeFreeStringHandle(id_inst, hszItem);
            // The item is recorded only on success, so a failed subscribe leaves no entry and can
            // be retried.
            if (hData != IntPtr.Zero)
            {
                // code receives the item string as given, e.g. "R1C1", and is left untouched on
                // failure.
                code = item;
                _topications.Add(item, descriptor);
                _tArray.Add(descriptor);
            }

            return (hData != IntPtr.Zero) ? Result.OK : Result.SubscribeError;
        }

        //removes an Item from the current topic
        public Result Remove(int row, int col)
        {
            // Returns NonExistingItem without any DDE call when nothing was subscribed under that
            // row and column.
            ItemDescriptor descriptor = this[row, col];
            if (descriptor == null)
            {
                return Result.NonExistingItem;
            }
            return Remove(descriptor);
        }

        public Result Remove(ItemDescriptor descriptor)
        {
            string item = descriptor.Item;
            if (_topications.ContainsKey(item))
            {
                IntPtr hszItem = UnsafeNative.DdeCreateStringHandle(id_inst, item, UnsafeNative.CP_WINANSI);

                uint dwResult = 0;
                // Same transaction shape as Add, with ADVSTOP ending the advise loop for this
                // item.
                IntPtr hData = UnsafeNative.DdeClientTransaction(
                    System.IntPtr.Zero, 0,
                    this.GetConversation(), hszItem,
                    UnsafeNative.CF_TEXT,
                    UnsafeNative.XTYP_ADVSTOP,
                    1000,
                    ref dwResult
                    );
                UnsafeNative.DdeFreeStringHandle(id_inst, hszItem);
                // The item is dropped from both collections even when ADVSTOP fails, so
                // UnsubscribeError still means it is gone locally.
                _topications.Remove(item);
                _tArray.Remove(descriptor);

                return (hData != IntPtr.Zero) ? Result.OK : Result.UnsubscribeError;
            }
            return Result.NonExistingItem;
        }

        public void Clear()
        {
            // i is never incremented. Each Remove takes index 0 out of _tArray, and the loop ends
            // when the list is empty.
            for (int i = 0; i < _tArray.Count; )
            {
                ItemDescriptor id = this[i];
                Remove(id);
            }
        }

        //gets the number of descriptors in this topic
        public int Count
        {
            get { return _topications.Count; }
        }

        //gets the descriptor corresponding to subscribed item at '[row, col]'
        public ItemDescriptor this[int row, int col]
        {
            get
            {
                // Builds an R1C1-style key; for example, row 5 and column 2 give "R5C2".
                string itemString = "R" + row.ToString() + "C" + col.ToString();
                // A missing key yields null from the Hashtable, which Remove(row, col) treats as
                // not found.
                return (ItemDescriptor)_topications[itemString];
            }
        }

        /// <summary>
        /// Used by the advise callback to map the item name the server sends back to its
        /// descriptor.
        /// </summary>
        internal ItemDescriptor this[string item]
        {
            get
            {
                return (ItemDescriptor)_topications[item];
            }
        }
        
        //gets the descriptor corresponding to relative 'index' of 'this' descriptor 
        public ItemDescriptor this[int index]
        {
            get
            {
                // Order follows successful Add calls. An index out of range throws from ArrayList.
                return (ItemDescriptor)_tArray[index];
            }
        }
    
        internal uint GetInstanceId()
        {
            return id_inst;
        }
        internal void SetInstanceId(uint value)
        {
            this.id_inst = value;
        }

        /// <summary>
        /// The conversation handle from DdeConnect.
        /// </summary>
        internal IntPtr GetConversation()
        {
            return conversation;
        }
        internal void SetConversation(IntPtr value)
        {
            this.conversation = value;
        }
    
        public string Topic
        {
            get { return topic; }
        }
    
		public TopicDescriptor(string topic)
		{
			this.topic = topic;
		}

		/// <summary>
		/// Stops every item's advise loop but leaves the conversation open.
		/// TopicDescriptorCollection.Remove disconnects it afterwards.
		/// </summary>
		public void Dispose()
		{
			this.Clear();
		}

        public override string ToString()
        {
            return this.Topic;
        }
    }

    public class TopicDescriptorCollection : System.IDisposable
    {
        Hashtable _htTopicDescriptors = new Hashtable();
        ArrayList _tArray = new ArrayList();
        /// <summary>
        /// Conversation handle from the most recent Add call, overwritten even when DdeConnect
        /// fails. It is the only conversation Request uses.
        /// </summary>
        IntPtr byApplication_topicString = IntPtr.Zero;

        uint id_inst;

        //adds a new topic
        public Result Add(string topic, string server)
        {
            TopicDescriptor descriptor = new TopicDescriptor(topic);
            return Add(descriptor, server);
        }

        public Result Add(TopicDescriptor descriptor, string server)
        {
            string topic = descriptor.Topic;
            // Duplicate topics are refused before any handles are created.
            if (_htTopicDescriptors.ContainsKey(topic))
            {
                return Result.AlreadyExists;
            }

            IntPtr hszServer = UnsafeNative.DdeCreateStringHandle(this.GetInstanceId(), server, UnsafeNative.CP_WINANSI);
            IntPtr hszTopic = UnsafeNative.DdeCreateStringHandle(this.GetInstanceId(), topic, UnsafeNative.CP_WINANSI);

            // A null pointer for the last argument requests default conversation context.
            IntPtr hConv = UnsafeNative.DdeConnect(this.GetInstanceId(), hszServer, hszTopic, IntPtr.Zero);

            this.byApplication_topicString = hConv;

            // Only a connected topic receives the instance id and conversation, so items can be
            // subscribed only through descriptors stored here.
            if (hConv != IntPtr.Zero)
            {
                descriptor.SetInstanceId(this.GetInstanceId());
                descriptor.SetConversation(hConv);

                _htTopicDescriptors.Add(topic, descriptor);
                _tArray.Add(descriptor);
            }

            // Both string handles are freed after DdeConnect whether or not it connected.
            UnsafeNative.DdeFreeStringHandle(this.GetInstanceId(), hszServer);
            UnsafeNative.DdeFreeStringHandle(this.GetInstanceId(), hszTopic);

            return (hConv != IntPtr.Zero) ? Result.OK : Result.ConversStartError;
        }

        public byte[] Request(string item, int timeout)
        {
            IntPtr hszItem = UnsafeNative.DdeCreateStringHandle(this.GetInstanceId(), item, UnsafeNative.CP_WINANSI);

            try
            {
                uint dwResult = 0;

                // The timeout is in milliseconds. A zero handle, from a timeout, a refusal or a
                // zero conversation, makes the method return null.
                IntPtr hData = UnsafeNative.DdeClientTransaction(
                    IntPtr.Zero, 0, this.byApplication_topicString,
                    hszItem, UnsafeNative.CF_TEXT, UnsafeNative.XTYP_REQUEST,
                    (uint)timeout, ref dwResult
                    );

                byte[] buffer;
                if (hData != System.IntPtr.Zero)
                {
                    // Same size-then-copy pattern as the advise callback.
                    uint dwBytes = UnsafeNative.DdeGetData(hData, null, 0, 0);
                    buffer = new byte[dwBytes];
                    dwBytes = UnsafeNative.DdeGetData(hData, buffer, (uint)buffer.Length, 0);
                }
                else
                {
                    buffer = null;
                }
                // Frees the data handle that the request returned. hszItem is released in finally
                // even if a call throws.
                UnsafeNative.DdeFreeDataHandle(hData);
                return buffer;
            }
            finally
            {
                UnsafeNative.DdeFreeStringHandle(this.GetInstanceId(), hszItem);
            }
        }

        public Result Remove(TopicDescriptor descriptor)
        {
            string topic = descriptor.Topic;
            if (_htTopicDescriptors.ContainsKey(topic))
            {
                // Items are unsubscribed first because ADVSTOP needs the conversation still open;
                // DdeDisconnect comes after.
                descriptor.Dispose();
                IntPtr conversation = descriptor.GetConversation();
                UnsafeNative.DdeDisconnect(conversation);
                _htTopicDescriptors.Remove(topic);
                _tArray.Remove(descriptor);

                return Result.OK;
            }
            else
            {
                return Result.NonExistingItem;
            }
        }

        //removes an existing topic
        public Result Remove(string book, string sheet)
        {            
            // Builds the key "[book]sheet"; for example, book "Prices" and sheet "Sheet1" give
            // "[Prices]Sheet1".
            TopicDescriptor descriptor = this[book, sheet];
            if ( descriptor == null )
            {
                return Result.NonExistingItem;
            }        
            
            return Remove(descriptor);
        }

        public void Clear()
        {
            // i stays 0, and each Remove drops the first descriptor until the list is empty.
            for (int i = 0; i < _tArray.Count; )
            {
                TopicDescriptor descriptor = (TopicDescriptor)_tArray[i];
                Remove(descriptor);
            }
        }

        //number of existing topics
        public int Count
        {
            get { return _htTopicDescriptors.Count; }
        }

        //gets the topic descriptor for [book]->[sheet]
        public TopicDescriptor this[string book, string sheet]
        {
            get { return (TopicDescriptor)_htTopicDescriptors["[" + book + "]" + sheet]; }
        }

        //gets the topic descriptor for @topic
        public TopicDescriptor this[string topic]
        {
            get { return (TopicDescriptor)_htTopicDescriptors[topic]; }
        }

        //gets the 'index'ed TopicDescriptor
        public TopicDescriptor this[int index]
        {
            get { return (TopicDescriptor)_tArray[index]; }
        }

        internal uint GetInstanceId()
        {
            return id_inst;
        }
        internal void SetInstanceId(uint value)
        {
            this.id_inst = value;
        }
    
        /// <summary>
        /// Not callable from outside, so every collection is created with an instance id.
        /// </summary>
        private TopicDescriptorCollection()
        {
        }

        public TopicDescriptorCollection(uint id_inst)
        {
            _htTopicDescriptors = new Hashtable();
            _tArray = new ArrayList();
            this.id_inst = id_inst;
        }
        
        /// <summary>
        /// Stops every item and disconnects every topic. ExcelDDEHotConnection calls this before
        /// DdeUninitialize.
        /// </summary>
        public void Dispose()
        {
            Clear();
        }
    }

} //namespace BravoRo.ExcelDDE
