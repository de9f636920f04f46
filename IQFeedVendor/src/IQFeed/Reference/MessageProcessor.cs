/*
 * Accumulates the text of a multi-line response until an end marker or an error line arrives, then
 * flags the response as complete. Callers take the text with TakeMessageText, which also resets
 * state, and read the cleaned error with GetErrorText.
 */
using System;
using CommonLib;

namespace IQFeed.Reference
{
    class MessageProcessor : BufferedProcessor
    {
        private bool resievingComplete = false;
        /// <summary>
        /// Initialize the instance
        /// </summary>
        internal MessageProcessor(String name)
            : base("MeessageProceesor::" + name)
        {

        }
        internal virtual bool ResievingComplete
        {
            get
            {
                return resievingComplete;
            }
            set
            {
                resievingComplete = value;
            }

        }

        private string _reason;

        private string _data;

        /// <summary>
        /// _reason is not cleared here, so GetErrorText keeps returning the last error until
        /// another error line replaces it.
        /// </summary>
        internal void reset()
        {
            _data = "";
            ResievingComplete = false;
            ClearBuffer();
        }


        internal string GetErrorText
        {
            get
            {
                return _reason;
            }
        }

        internal string TakeMessageText()
        {
            string returnValue = _data;
            this.reset();
            return returnValue;
        }

        protected override void OnProcess(object message)
        {
            String s = message.ToString();
            // The end marker is checked first, so a line containing both the marker and "ERROR"
            // counts as a normal end.
            if (s.IndexOf("!ENDMSG!") > -1)
            {
                ResievingComplete = true;
            }
            else if (s.IndexOf("ERROR") > -1)
            {
                // Example: "ERROR Invalid symbol!" becomes " Invalid symbol", then "Invalid
                // symbol" after Trim. It is set before completion so handlers can read it.
                _reason = s.Replace("ERROR", "").Replace("!", "");
                _reason = _reason.Trim();
                ResievingComplete = true;
            }
            else
            {
                // A line arriving after a completed response that was never taken starts a new
                // response and discards the old text.
                if (ResievingComplete)
                    reset();
                _data += s;
            }
        }
    }
}
