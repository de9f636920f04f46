/*
 * Gathers one news story from feed fields and turns it into a PrinobexAdvise. Prepare takes the
 * exchange from the header, the date and time parts from byte-typed fields 22 to 26, and the
 * caption from string field 29, which is also appended to Text. Add appends each string-typed
 * field to Text. GetAsResponse builds the advise, hands Text over and calls Clear. Prepare and Add
 * reset nothing, so state stays until Clear runs.
 */
using System;
using System.Text;
using QuateNor;

namespace TelveRex
{
    internal class Advise
    {
        // values
        public int Exchange = 0;

        /// <summary>
        /// Clear does not reset this, so advise numbers keep rising for the life of the instance;
        /// the first advise gets 1.
        /// </summary>
        public int _index = 0;


        public string _caption = "";

        // text
        public StringBuilder Text = new StringBuilder();

        public PrinobexAdvise GetAsResponse()
        {
            PrinobexAdvise ad = new PrinobexAdvise();
            ad.Source = Exchange;
            ad.Number = ++_index;
            ad.Caption = _caption;
            ad.Date = DateTime.Now;
            try
            {
                // Hour and minute are not checked here, because zero is valid for both.
                if (_year > 0 && _month > 0 && _day > 0)
                {
                    // Invalid combinations, such as day 31 with month 2, throw ArgumentException,
                    // and Date stays DateTime.Now.
                    ad.Date = new DateTime(_year, _month, _day, _hour, _minute, 0, 0);
                }
            }
            catch (ArgumentException)
            {
                // if the datetime i s not valid then use the current datetime
            }
            // The advise takes this builder; Clear then gives this instance a fresh one, so later
            // appends don't reach the returned advise.
            ad.Text = Text;
            Clear();
            return ad;
        }

        public void Clear()
        {
            Exchange = 0;

            _day = 0;
            _month = 0;
            _year = 0;

            _hour = 0;
            _minute = 0;

            _caption = "";
            Text = new StringBuilder();
        }


        public void Prepare(TfMessageHeader mh, TfMessageField[] fields)
        {
            
            Exchange = mh.bExchange;

            for (int i = 0; i < fields.Length; i++)
            {
                switch (fields[i].nFieldId)
                {
                    case 22:
                        // The (byte) unbox works because type code 2 stores a boxed byte; fields
                        // with any other type code are skipped.
                        if (fields[i].bValueType == 2) _day = (byte)fields[i].TfValue;
                        break;
                    case 23:
                        if (fields[i].bValueType == 2) _month = (byte)fields[i].TfValue;
                        break;
                    case 24:
                        // Only years after 2000 fit, so the range is 2000 to 2255; a byte of 9
                        // gives 2009.
                        if (fields[i].bValueType == 2) _year = 2000 + (byte)fields[i].TfValue;
                        break;
                    case 25:
                        if (fields[i].bValueType == 2) _hour = (byte)fields[i].TfValue;
                        break;
                    case 26:
                        if (fields[i].bValueType == 2) _minute = (byte)fields[i].TfValue;
                        break;
                    case 29:
                        if (fields[i].bValueType == 11)
                        {
                            _caption = (string)fields[i].TfValue;
                            // GetString ends the caption with '\n', so when Text is empty it
                            // becomes the first line that PrinobexAdvise.Caption reads back.
                            Text.Append(_caption);
                        }
                        break;
                    default:
                        break;
                        
                }
            }
        }

        public void Add(TfMessageField[] fields)
        {
            for (int i = 0; i < fields.Length; i++)
            {
                // Only type-11 fields carry text; all others are ignored whatever their id.
                if (fields[i].bValueType == 11)
                {
                    Text.Append((string)fields[i].TfValue);
                }
            }
        }

        // date
        public int _day = 0;
        public int _month = 0;
        public int _year = 0;

        // time
        public int _hour = 0;
        public int _minute = 0;
    }
}
