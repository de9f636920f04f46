using System;
using System.Collections;
using com.bravoro.zendetro.commons;
using com.bravoro.zendetro.xmlmessage;
using System.Xml;

namespace QuateNor
{
    public class PrinobexHelper
    {
        /// <summary>
        /// Unsigned and 64-bit values are narrowed without a check, so large values wrap; other
        /// types, null among them, give 0.
        /// </summary>
        public static int GetInt(object what)
        {
            if(what is int) return (int)what;
            if(what is uint) return (int)(uint)what;
            if(what is short) return (short)what;
            if (what is ushort) return (ushort)what;
            if (what is long) return (int)(long)what;
            if (what is ulong) return (int)(ulong)what;
            return 0;
        }

        private PrinobexHelper(){}

        public static string GetExchangeList(ArrayList list)
        {
            string ResultXML = "";
            // Every item must be an Exchange; any other type makes the foreach cast throw
            // InvalidCastException.
            foreach(Exchange ex in list)
            {
                ResultXML += XMLResponseFactory.GetResponse(19, new object[2]{ex.Code,ex.Name});
            }
            return XMLResponseFactory.GetResponse(16, new object[1]{ResultXML});
        }


        public static string GetSecurityTypesList(ArrayList list)
        {
            string ResultXML = "";
            foreach(SecurityType st in list)
            {
                ResultXML += XMLResponseFactory.GetResponse(20, new object[2]{st.Code,st.Name});
            }
            return XMLResponseFactory.GetResponse(17, new object[1]{ResultXML});
        }

        private static string filterNotASCII(string val)
        {
            string res = "";
            foreach(char c in val)
            {
                // Characters above 'z' become '?', which also replaces { | } ~ and every non-Latin
                // letter.
                res += (c <= 'z' ) ? c : '?';
            }
            return res;
        }
     
        public static string GetSecuritiesList(ArrayList list)
        {
            string ResultXML = "";
            XmlDocument doc = new XmlDocument();
            // One element is reused for each security; OuterXml is captured on each pass, so every
            // output element holds only that pass's values.
            XmlNode node = doc.CreateElement("security");
            node.Attributes.Append(doc.CreateAttribute("symbol"));
            node.Attributes.Append(doc.CreateAttribute("expdate"));
            node.Attributes.Append(doc.CreateAttribute("contsize"));
            node.Attributes.Append(doc.CreateAttribute("isin"));
            node.Attributes.Append(doc.CreateAttribute("exchange"));
            node.Attributes.Append(doc.CreateAttribute("securitytype"));
            foreach(Security Sec in list)
            {
                // A security with an empty company name is left out.
                if(Sec.Company != "")
                {
                    node.Attributes["symbol"].Value = Sec.Symbol;
                    node.Attributes["expdate"].Value = Sec.ExcDate;
                    node.Attributes["contsize"].Value = Sec.ContractSize;
                    node.Attributes["isin"].Value = Sec.ISIN;
                    node.Attributes["exchange"].Value = Sec.Exchange.ToString();
                    node.Attributes["securitytype"].Value = Sec.SecType.ToString();
                    node.InnerText = filterNotASCII(Sec.Company);
                    ResultXML += node.OuterXml;
                }
            }
            return XMLResponseFactory.GetResponse(18, new object[1]{ResultXML});
        }

        /// <summary>
        /// Delete all zeroes from message
        /// Because the native part has no idate that some text end wit \0 and this text need to be printed
        /// there is a possible solution to pass length as argument.
        /// and implement my own text parsing
        /// but removing zeroes has the same effect and usualy it is just 1 character "\0"
        /// </summary>
        /// <param name="what"></param>
        /// <returns></returns>
        public static string RemoveAllZeroes(string what)
        {
            return what.Replace("\0","");
        }

        /// <summary>
        /// Checks the message header if the there is a flag telling that there is not enough data
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool IsNoData(GarlavioMessage msg)
        {
            object ResponseStatus = GetFieldValue(msg, 3848);
            // The status is unboxed as int, so a value of another boxed type throws
            // InvalidCastException.
            return ResponseStatus != null && ((int)ResponseStatus & 0x20000) > 0; // check MSG_RESPONSE_HEADER_RESPONSE_STATUS_NOT_ENOUGH_DATA flag
        }

        /// <summary>
        /// Checks the message header if the there is a flag telling that translation is finished
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool IsLast(GarlavioMessage msg)
        {
            object ResponseStatus = GetFieldValue(msg, 3848);
            return ResponseStatus != null && ((int)ResponseStatus & 0x10000) > 0; // check MSG_RESPONSE_HEADER_RESPONSE_STATUS_LAST_MESSAGE flag
        }


        /// <summary>
        /// Searches for field value
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="fieldId"></param>
        /// <returns></returns>
        public static object GetFieldValue(GarlavioMessage msg, ushort fieldId)
        {
            // Returns the first field that matches; later duplicates are never seen.
            for(int i = 0; i < msg.Thail.Length; i++)
            {
                TfMessageField field = (TfMessageField)msg.Thail[i];
                if(field.nFieldId == fieldId) return field.TfValue;                                
            }
            return null;
        }
    }
}
