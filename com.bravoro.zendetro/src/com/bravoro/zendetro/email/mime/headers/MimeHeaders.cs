/*
 * Keeps at most one header per name, keyed by the name lowercased with en-US rules, so names
 * differing only in case share one entry and a later header replaces an earlier one. SetHeaders
 * parses a text block line by line into a name and a body. A name known to SupportedHeaders yields
 * that header object, and any other name yields a GenericHeader; each one is parsed and added.
 * ToString writes every header followed by a line break.
 */
using System;
using System.Text;
using System.Collections;

namespace com.bravoro.zendetro.email.mime.headers
{

    [Serializable]
	public class MimeHeaders
	{
        internal static readonly char HEADER_NAME_SEPARATOR = ':';

        private Hashtable fHeaders;

        public MimeHeaders()
        {
            fHeaders = new Hashtable();
        }

        public void Add(Header header)
        {
            // Keyed on HeaderName lowercased, so adding "Content-Type" after "content-type"
            // replaces the first entry.
            fHeaders[header.HeaderName.ToLower((new System.Globalization.CultureInfo("en-Us")))] = header;
        }

        public void Remove(String headerName)
        {
            fHeaders.Remove(headerName.ToLower((new System.Globalization.CultureInfo("en-Us"))));
        }

        public Header this[String headerName]
        {
            get { return (Header)fHeaders[headerName.ToLower((new System.Globalization.CultureInfo("en-Us")))]; }
            set { fHeaders[headerName.ToLower((new System.Globalization.CultureInfo("en-Us")))] = value; }
        }

        public override string ToString()
        {
            StringBuilder buffer = new StringBuilder();
            // Hashtable enumeration order is not insertion order, so headers are written in no
            // fixed order.
            foreach (Object header in fHeaders.Values)
            {
                String headerS = header.ToString();
                if (headerS != null)
                {
                    buffer.Append(headerS);
                    buffer.Append(Message.LineBreakChars);
                }
            }
            return buffer.ToString();
        }

        public int Count
        {
            get { return fHeaders.Count; }
        }

        public ICollection Values
        {
            get { return fHeaders.Values; }
        }

        // headers are encoded as "headerName:headerBody"
        // headers are delimitered one from another with Message.HEADER_DELIMITER
        public void SetHeaders(String headerData)
        {
            String[] headers = headerData.Split(Message.LineBreakChars);
            Header cHeader = null;
            foreach (String header in headers)
            {
                cHeader = null;
                String[] headerParts = header.Split(HEADER_NAME_SEPARATOR);
                // A line with no colon, blank lines included, is skipped.
                if (headerParts.Length < 2)
                {
                    continue;
                }
                // Only the first colon separates name from body, and later pieces are joined back
                // with colons. "X-Note: a:b:c" splits into "X-Note", " a", "b" and "c", rebuilds
                // the body " a:b:c", and trims it to "a:b:c".
                if (headerParts.Length > 2) 
                {
                    for (int i = 2; i<headerParts.Length;i++) 
                    {
                        headerParts[1] = headerParts[1] + ":" + headerParts[i];
                    }
                }
                cHeader = SupportedHeaders.GetInstance().GetHeader(headerParts[0].ToLower((new System.Globalization.CultureInfo("en-Us"))));
                if (cHeader != null)
                {
                    // A segment with no colon was skipped above, so headerParts[1] exists
                    // here and in the generic branch.
                    cHeader.SetHeaderBody(headerParts[1].Trim());
                    cHeader.Parse();
                    this.Add(cHeader);
                }
                else
                {
                    // Unknown headers keep the lowercased name, so their original capitalisation
                    // is lost.
                    cHeader = new GenericHeader(headerParts[0].ToLower((new System.Globalization.CultureInfo("en-Us"))), headerParts[1].Trim());
                    cHeader.Parse();
                    this.Add(cHeader);
                }
            }
        }
	}
}
