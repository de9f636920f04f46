/*
 * Extends the reference message processor so that finishing a response raises an event. Setting
 * ResievingComplete to true runs the registered handlers and then resets the processor. Each
 * incoming line gets a trailing newline before the base processor accumulates it, so lines stay
 * separated in the collected text.
 */
using System;
using System.Runtime.CompilerServices;

namespace IQFeed
{
    class NotifyingMessageProcessor : IQFeed.Reference.MessageProcessor
    {
        private EventHandler _endEvent;
        internal NotifyingMessageProcessor(String name)
            : base(name)
        {

        }
        internal override bool ResievingComplete
        {
            get
            {
                return base.ResievingComplete;
            }
            set
            {
                base.ResievingComplete = value;
                if (value)
                {
                    notifyFinish();
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void AddMessageCompletedHandler(EventHandler handler)
        {
            _endEvent += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void RemoveMessageCompletedHandler(EventHandler handler)
        {
            _endEvent -= handler;
        }

        /// <summary>
        /// Handlers run before reset(), so they must read TakeMessageText or GetErrorText inside
        /// the callback, because the accumulated text is cleared afterwards. reset sets
        /// ResievingComplete back to false through the override above, and that path does not
        /// notify again.
        /// </summary>
        protected void notifyFinish()
        {
            if (_endEvent != null)
            {
                _endEvent(this, EventArgs.Empty);
            }
            reset();
        }

        /// <summary>
        /// With the appended newline, lines "a" and "b" accumulate as "a\nb\n".
        /// </summary>
        protected override void OnProcess(object message)
        {
            base.OnProcess(message + "\n");
        }
    }
}
