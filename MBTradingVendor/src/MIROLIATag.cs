/*
 * Parses "number=value" tags out of delimiter-separated text, advancing an offset held by the
 * caller past each tag.
 */
namespace DalriRia {
    using System;
    using System.Text;

    public class MIROLIATag {
        private String number_;
        public String Number {
            get { return number_; }
        }
        private String value_;
        public String Value {
            get { return value_; }
        }
        public MIROLIATag(String strTag) {
            // Text without '=' makes tag[1] throw; with several '=', "5=a=b" keeps only "a" as the
            // value.
            String[] tag = strTag.Split(new Char[] {'='});
            number_ = tag[0];
            value_ = tag[1];
        }
        public static MIROLIATag Scan(StringBuilder strBuilder, ref Int32 offset, Char delimiter) {
            StringBuilder tokenBuilder = new StringBuilder();
            for (Char ch; offset < strBuilder.Length; ) {
                // The delimiter is consumed, so "1=x;2=y" read from offset 0 with ';' gives 1/x
                // and leaves offset at 4.
                ch = strBuilder[offset++];
                if (ch == delimiter) {
                    break;
                }
                tokenBuilder.Append(ch);
            }
            MIROLIATag tag;
            try {
                tag = new MIROLIATag(tokenBuilder.ToString());
            }
            catch (Exception) {
                // A token lacking '=', such as an empty one at the end of the input, yields null
                // instead of an exception.
                tag = null;
            }
            return tag;
        }
    }
}
