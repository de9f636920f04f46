/*
 * Holds events in memory keyed by ID, and turns them into and out of a '#'-separated text line or
 * report messages. Add, Remove and Clear change the dictionary under a lock on the instance, then
 * raise the matching event after the lock is released. GetEvents copies matching values into a new
 * list under that lock, so callers can iterate it while the cache changes. FromString reads back
 * the fields in the order ToString writes them: type number, ticks, action, description.
 */
using System;
using System.Collections.Generic;
using System.Text;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.xmlmessage;

namespace com.bravoro.zendetro.cache
{
    public class EventsCache
    {
        #region Fields

        private const char SplitChar = '#';
        /// <summary>
        /// Keyed by Event.ID, so adding an event with an existing ID replaces the stored one
        /// instead of adding a second.
        /// </summary>
        private Dictionary<string, Event> events;
        private string pathForLog;

        #endregion

        #region Events

        public event AddEventHandler AddEvent;
        public event RemoveEventHandler RemoveEvent;
        public event ClearEventsHandler ClearEvents;

        #endregion

        #region Constructor

        public EventsCache()
        {
            this.events = new Dictionary<string,Event>();
        }

        #endregion

        #region Public methods

        public void Add(Event ev)
        {
            if (ev == null)
                return;
            lock (this)
            {
                this.events[ev.ID] = ev;
            }
            // Raised outside the lock, so handlers run without holding it.
            if (this.AddEvent != null)
                AddEvent(ev);
        }

        public void Remove(string id)
        {
            lock (this)
            {
                if (this.events.ContainsKey(id))
                    this.events.Remove(id);
            }
            // Fires even when the ID was not present and nothing was removed.
            if (this.RemoveEvent != null)
                RemoveEvent(id);
        }

        public void Clear()
        {
            lock (this)
            {
                this.events.Clear();
            }
            if (this.ClearEvents != null)
                ClearEvents();
        }

        public List<Event> GetEvents()
        {
            lock (this)
            {
                // Snapshot copy, so later changes to the cache don't alter the returned list.
                List<Event> list = new List<Event>(this.events.Count);
                foreach (KeyValuePair<string, Event> p in this.events)
                    list.Add(p.Value);
                return list;
            }
        }

        public List<Event> GetEvents(EventType type)
        {
            lock (this)
            {
                List<Event> list = new List<Event>(this.events.Count);
                foreach (KeyValuePair<string, Event> p in this.events)
                {
                    if (p.Value.eventType == type)
                        list.Add(p.Value);
                }
                return list;
            }
        }

        public void Save(string path)
        {
        }

        public void Load(string path)
        {
        }

        public void SendLog()
        {
            if (this.pathForLog == null)
                return;
            string codeEmail = "eventlog@mail.example";
            string subject = "Test";
            StringBuilder builder = new StringBuilder();
            string [] codeEmails = {codeEmail};
            Mailer.BeginSend(codeEmails,
                          subject,
                          builder.ToString(),
                          this.pathForLog,
                          this.SendCompleted);
        }

        #endregion

        #region Callback's methods

        private void SendCompleted(System.Collections.Hashtable _param)
        {
        }

        #endregion

        #region Static methods

        public static Event FromReportMessage(ReportMessage mes)
        {
            string descr = "";
            // Each row becomes its cells, each followed by a space, then "; ". For example,
            // {"A","B"} yields "A B ; ". Rows whose first cell is "Time" are skipped, since the
            // time comes from mes.Time.
            foreach (string[] s in mes.Data)
            {
                if (s.Length > 0)
                    if (s[0] == "Time")
                        continue;
                foreach (string str in s)
                    descr += str + " ";
                descr += "; ";
            }

            return new Event(mes.Time, mes.Name, descr, EventType.Info);
        }

        public static Event FromString(string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;

            // ToString ends with a separator, so its output splits into five parts with an empty
            // last one, and only the first four are read. Action and description must not contain
            // '#' for the fields to come back in place.
            string[] parts = text.Split(SplitChar);
            if (parts.Length < 4)
                return null;

            EventType type = EventType.Info;
            DateTime date = DateTime.Now;

            try
            {
                // A non-numeric type or ticks field, or ticks outside DateTime's range, throws
                // here and makes the whole line yield null.
                type = (EventType) Int32.Parse(parts[0]);
                date = new DateTime(Int64.Parse(parts[1]));
            }
            catch
            {
                return null;
            }

            return new Event(date, parts[2], parts[3], type);
        }

        public static string ToString(Event ev)
        {
            string str = "";
            // The enum is stored as its integer and the time as ticks, so FromString can parse
            // both back exactly.
            str += ((int)ev.eventType).ToString() + SplitChar;
            str += ev.dateTime.Ticks.ToString() + SplitChar;
            str += ev.action + SplitChar;
            str += ev.description + SplitChar;
            return str;
        }

        #endregion
    }
}
