using System.Text;

namespace DalriRia
{
    /// <summary>
    /// Message type of the history server's answer (the request is "h", see Vendor.data.SessionClient).
    /// </summary>
    public class FixConstants
    {
        public const string HISTORY_RESPONSE = "i";
    }

    /// <summary>
    /// One "tag=value;" field, as the history messages' header writes its fields.
    /// </summary>
    public class FixTag
    {
        private int tag;
        private string value;

        public FixTag(int tag, string value)
        {
            this.tag = tag;
            this.value = value;
        }

        public override string ToString()
        {
            return tag + "=" + value + ";";
        }

        public byte[] ToByteArray()
        {
            return Encoding.ASCII.GetBytes(ToString());
        }
    }

    /// <summary>
    /// The trailer of a history message: "10=" and a three-digit checksum, then ';'.
    /// </summary>
    public class FixFactory
    {
        /// <summary>
        /// The FIX checksum: the sum of the message's bytes modulo 256.
        /// </summary>
        public static string GenerateCheckSum(string message)
        {
            int sum = 0;
            foreach (byte b in Encoding.ASCII.GetBytes(message))
                sum += b;
            return new FixTag(10, (sum % 256).ToString("000")).ToString();
        }
    }

    public class FixTrailerWriter
    {
        public static int GetTrailerLength()
        {
            return new FixTag(10, "000").ToString().Length;
        }
    }
}
