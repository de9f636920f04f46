/*
 * Builds a checksum trailer of the form "10=NNN;" for a message: the sum of the message's bytes
 * modulo 256, written as three digits.
 */
using System;
using CommonLib;

namespace DalriRia
{
    internal class MessageFieldMap
    {
        private const string _EnvelopeTemplate = "10=[checksum];";

        internal static int GetEnvelopeSize()
        {
            // Returns 14, the length of the unfilled template; the filled trailer is 7 characters,
            // for example "10=044;".
            return _EnvelopeTemplate.Length;
        }

        /// <summary>
        /// Bytes 200 and 100 sum to 300, and 300 mod 256 = 44.
        /// </summary>
        private static int CalculateCheckSum(string msg)
        {
            int checksum = 0;

            byte[] chArr = new byte[msg.Length];
            BaseStruct.SetString(chArr, 0, chArr.Length, msg);

            for (int i = 0; i < chArr.Length; i++)
            {
                checksum += chArr[i];
            }
            checksum %= 256;
            return checksum;
        }

        /// <summary>
        /// Returns only the trailer; the message itself is not included.
        /// </summary>
        internal static string EncapsTransportMsg(string msg)
        {
            string retVal = _EnvelopeTemplate;
            int checksum = CalculateCheckSum(msg);
            string check_strval = checksum.ToString();
            while (check_strval.Length < 3) check_strval = "0" + check_strval;
            retVal = retVal.Replace("[checksum]", check_strval);
            return retVal;
        }
    }
}
