/*
 * Holds one news story. Text carries the whole story, and Caption comes from its first line.
 * MapedSource lets a caller override the source label, which otherwise comes from the
 * exchange-name table. Prepare replaces control characters, ';', ',', '<' and '>' with spaces.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TelveRex;
using com.bravoro.zendetro.xmlmessage;

namespace QuateNor
{
    public class PrinobexAdvise
    {
        public int Source;  // Exchange
        public int Number;  // internal number
        public DateTime Date; // date created
        public StringBuilder Text; // story itself
        
        /// <summary>
        /// The getter copies Text up to its first '\n', or all of it if there is none. The setter
        /// discards the value, so Caption always follows Text, which must be non-null.
        /// </summary>
        public string Caption
        {
            get
            {
                // assume that the caption is the first line of the text
                string val = "";
                int ind=0;
                while(ind < Text.Length && Text[ind] != '\n')
                {
                    val = val + Text[ind++];
                }
                return val;
            }
            set
            {
            }
        }

        public string GetSource()
        {
            // Example: Source 7 with no "7" key in the table gives "7   UNKNOWN".
            return Source + "   " + ((Constants.TF_EXCHG_NAME_NEWS.ContainsKey(""+Source))?(String)Constants.TF_EXCHG_NAME_NEWS[""+Source]:"UNKNOWN");
        }

        public string MapedSource
        {
            get
            {
                // A null override falls back to the number-and-name label from GetSource.
                if (_mapedSource != null)
                    return _mapedSource;
                return GetSource();
            }
            set
            {
                _mapedSource = value;
            }
        }

        public override string ToString()
        {
            return "/" + 
                Date.ToShortDateString() + 
                "/" +
                Date.ToShortTimeString() +
                "/" +
                " Source: " + GetSource() +
                "  " +
                Caption +
                "";
        }     
          
        
        /// <summary>
        /// Clean prinobex message
        /// </summary>
        public void Prepare()
        {
            // _temp is one scratch buffer reused by the steps below, so it is emptied before each
            // use.
            _temp.Remove(0, _temp.Length);
            for (int i = 0; i < Caption.Length; i++)
            {
                if((int)Caption[i] < 32 || Caption[i] == ';' || Caption[i] == ',' || Caption[i] == '<' || Caption[i] == '>')
                {
                    _temp.Append(' ');
                }
                else
                    _temp.Append(Caption[i]);
            }
            Caption = _temp.ToString();

            // Text is edited in place, so anyone else holding this StringBuilder sees the change.
            for (int i = 0; i < Text.Length; i++)
            {
                if((int)Text[i] < 32 || Text[i] == ';' || Text[i] == ',' || Text[i] == '<' || Text[i] == '>')
                {
                    Text[i] = ' ';
                }
            }

            _temp.Remove(0, _temp.Length);
            // Only an explicit override is cleaned; the GetSource fallback is left as built.
            if (_mapedSource != null)
            {
                for (int i = 0; i < _mapedSource.Length; i++)
                {
                    if ((int)_mapedSource[i] < 32 || _mapedSource[i] == ';' || _mapedSource[i] == ',' || _mapedSource[i] == '<' || _mapedSource[i] == '>')
                    {
                        _temp.Append(' ');
                    }
                    else
                        _temp.Append(_mapedSource[i]);
                }
                _mapedSource = _temp.ToString();
            }
        }

        private StringBuilder _temp = new StringBuilder(10000);
        private string _mapedSource = null;
    }
}
