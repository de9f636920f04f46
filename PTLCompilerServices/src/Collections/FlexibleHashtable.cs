/*
 * Extends Hashtable so that string-key reads strip one configurable substring from the requested
 * key. Unless matchCase is set, those reads also match keys without regard to case by scanning
 * every stored key. Non-string keys use ordinary hashtable lookups, and writes through the indexer
 * store keys exactly as given.
 */
using System;
using System.Collections;

namespace Collections
{
    class FlexibleHashtable : System.Collections.Hashtable
    {
        private readonly bool matchCase;
        /// <summary>
        /// Starts empty, so the Length checks in the lookups skip the Replace until AddIgnored sets
        /// a substring.
        /// </summary>
        private string ignoredText;
        internal FlexibleHashtable()
            : this(false)
        {
        }

        internal FlexibleHashtable(bool matchCase)
        {
            this.matchCase = matchCase;
            this.ignoredText = "";
        }

        /// <summary>
        /// Text removed from string keys before they are looked up.
        /// </summary>
        internal void AddIgnored(string text)
        {
            // Replaces any earlier value, so only one substring is stripped at a time.
            ignoredText = text;
        }

        public override bool ContainsKey(object key)
        {
            string realKey = key as string;
            if (realKey == null)
                return base.ContainsKey(key);
            // For example, with "_" set, a request for "my_var" looks for "myvar".
            if (ignoredText.Length > 0)
                realKey = realKey.Replace(ignoredText, "");
            if (this.matchCase)
            {
                return base.ContainsKey(realKey);
            }
            // Linear scan comparing lower-cased ToString forms; when several stored keys differ
            // only in case, whichever the enumeration reaches first is the match.
            realKey = realKey.ToLower();
            foreach (object item in this.Keys)
            {
                if (item.ToString().ToLower() == realKey)
                {
                    return true;
                }
            }
            return false;
        }


        public override object this[object key]
        {
            get
            {
                string realKey = key as string;
                if (realKey == null)
                    return base[key];
                if (ignoredText.Length > 0)
                    realKey = realKey.Replace(ignoredText, "");
                if (this.matchCase)
                {
                    return base[realKey];
                }

                realKey = realKey.ToLower();
                foreach (object item in this.Keys)
                {
                    if (item.ToString().ToLower() == realKey)
                    {
                        // Reads with the stored key rather than the lowered request, since the two
                        // may differ in case.
                        return base[item];
                    }
                }

                // No match gives null, as the base indexer does for a missing key.
                return null;
            }
            set
            {
                // Keys are stored unstripped, so a stored key that contains the ignored text is
                // never matched by a string lookup, which strips only the request.
                base[key] = value;
            }
        }
    }
}
