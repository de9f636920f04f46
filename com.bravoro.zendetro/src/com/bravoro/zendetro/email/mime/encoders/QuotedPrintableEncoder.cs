using System;
using System.Text;

namespace com.bravoro.zendetro.email.mime.encoders {
    /// <summary>
    /// Summary description for QuotedPrintableEncoder.
    /// </summary>
    [Serializable()]
    public class QuotedPrintableEncoder : IEncoder {
        /// <summary>
        /// Constructor
        /// </summary>
        public QuotedPrintableEncoder() {
        }

        #region IEncoder Members

        /// <summary>
        /// Encodes a certain byte array to a StringBuilder, using the quoted-printable
        /// protocol
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public byte[] Encode(byte[] data) {
            StringBuilder encodedText = new StringBuilder();
            int lineStart = 0;
            for (int cnt = 0; cnt < data.Length; cnt++) {
                // Printable bytes 33 to 126 are copied as they are, except '=' (61). Everything
                // else, including spaces and line breaks, becomes =XX, so a space becomes =20. A
                // soft line break keeps each line within 76 characters.
                if (encodedText.Length - lineStart >= 73) {
                    encodedText.Append("=\r\n");
                    lineStart = encodedText.Length;
                }
                if ((data[cnt] >= 33 && data[cnt] <= 60) || (data[cnt] >= 62 && data[cnt] <= 126)) {
                    encodedText.Append((char)data[cnt]);
                }
                else {
                    encodedText.Append("=");
                    encodedText.Append(data[cnt].ToString("X2"));
                }
            }

            return System.Text.Encoding.Default.GetBytes(encodedText.ToString());
        }

        /// <summary>
        /// Decodes a certain quoted-printable encoded string
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public byte[] Decode(byte[] data) {
            //Detach the data into lines
            string text = Encoding.ASCII.GetString(data);
            // Line feeds removed by the split are restored after each hard line break.
            string[] lines = text.Split(new char[] { '\n' });

            StringBuilder whole_data = new StringBuilder();
            for (int cnt = 0; cnt < lines.Length; cnt++) {
                char[] chars = lines[cnt].ToCharArray();
                for (int cnt2 = 0; cnt2 < chars.Length; cnt2++) {
                    if (chars[cnt2] == '=') {
                        // After '=' the index points at the first hex digit. Two digits are read
                        // only when both are present and the first is not '\r', and a trailing '='
                        // soft break produces nothing.
                        cnt2++; //Move to the third character
                        if (cnt2 + 1 < chars.Length && chars[cnt2] != '\r') {
                            string temp_hex = new string(chars, cnt2, 2);
                            whole_data.Append((char)Convert.ToByte(temp_hex, 16));
                        }
                        // Skips the second hex digit, and the loop increment then moves past it.
                        cnt2++; //Prepare for the next pass
                    }
                    else {
                        whole_data.Append(chars[cnt2]);
                    }
                }
                if (cnt < lines.Length - 1 && !lines[cnt].TrimEnd('\r').EndsWith("=")) {
                    whole_data.Append('\n');
                }
            }

            // Latin-1 output keeps each decoded byte value as it is.
            return Encoding.GetEncoding(28591).GetBytes(whole_data.ToString());
        }

        /// <summary>
        /// Gets the Name of this encoder.
        /// </summary>
        public string EncodingName {
            get {
                return "Quoted-Printable";
            }
        }

        #endregion
    }
}
