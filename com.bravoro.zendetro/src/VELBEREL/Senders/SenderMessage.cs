/*
 * Turns a Quote into a binary frame. Quote.ToString joins the fields into one delimited text line,
 * and PrepareMessage encodes that line as UTF-8 behind a three-byte header. PrepareMessage must
 * run before ByteMessage is read, and each call replaces the array.
 */
using System;
using System.Text;

namespace VELBEREL.Senders {
    public class Quote {
        /// <summary>
        /// Tab followed by semicolon, written between fields and not after the last, so a quote
        /// gives ten fields and nine delimiters.
        /// </summary>
        public static readonly string Delimiter = "\t;";

        public string Name;
        public string Contributor;
        public decimal Bid;
        public decimal Ask;
        public decimal Hi;
        public decimal Low;
        public decimal Last;
        public decimal NetChange;
        public decimal VolumeLast;
        public decimal VolumeTotal;
        public DateTime Time;

        /// <summary>
        /// Decimals print in the current culture, so a comma decimal separator becomes a dot: 1,25
        /// is written as 1.25. The time uses the culture's short time pattern, with no date.
        /// </summary>
        public override string ToString() {
            StringBuilder builder = new StringBuilder();
            builder.Append(this.Name);
            builder.Append(Delimiter);
            builder.Append(this.Contributor);
            builder.Append(Delimiter);
            builder.Append(this.Bid.ToString().Replace(",", "."));
            builder.Append(Delimiter);
            builder.Append(this.Ask.ToString().Replace(",", "."));
            builder.Append(Delimiter); 
            builder.Append(this.Hi.ToString().Replace(",", "."));
            builder.Append(Delimiter);
            builder.Append(this.Low.ToString().Replace(",", "."));
            builder.Append(Delimiter);
            builder.Append(this.Last.ToString().Replace(",", "."));
            builder.Append(Delimiter);
            builder.Append(this.NetChange.ToString().Replace(",", "."));
            builder.Append(Delimiter);
            builder.Append(this.VolumeLast.ToString());
            builder.Append(Delimiter);
            builder.Append(this.VolumeTotal.ToString());
            builder.Append(Delimiter);
            builder.Append(this.Time.ToShortTimeString());
            return builder.ToString();
        }

        /// <summary>
        /// Name and Contributor start as "0", so an unset quote still prints a value in its first
        /// two fields.
        /// </summary>
        public Quote()  {   
            Name = "0";
            Contributor = "0";
        }
    }

    public class SenderMessage {
        private UTF8Encoding encoding = new UTF8Encoding();
        public byte[] ByteMessage;

        public void PrepareMessage(Quote quote) {            
            string sMessage = quote.ToString();
            // The "000" prefix is three one-byte UTF-8 characters, so the body starts at index 3
            // and those bytes can be overwritten with the header below.
            ByteMessage = encoding.GetBytes("000" + sMessage);
            // The length is the UTF-8 byte count of the message after the prefix, and only
            // its low 16 bits are sent; 300 bytes gives bytes 44 and 1.
            int tmpMessageLen = ByteMessage.Length - 3;
            ByteMessage[0] = 1;
            ByteMessage[1] = (byte)(tmpMessageLen & 0xFF);
            ByteMessage[2] = (byte)((tmpMessageLen >> 8) & 0xFF);
        }
    }
}
