/*
 * Gathers static helpers for compiled units and runtime values, plus the keyed provider that seals
 * stored bytes. SaveAndGet wraps a unit's XML in a compilation document, passes its UTF-8 text
 * through the shared MD5EncryptionProvider and writes the result to disk; GetXmlFromFile runs the
 * same provider's Decrypt and loads the XML back. Because of this, both directions depend on one
 * static provider built with the default key. Encrypt pairs each byte with a random mask and
 * appends a 16-byte keyed hash, which Decrypt recomputes and checks before unmasking. The
 * remaining helpers map type names to CLR types, print and parse runtime values, and turn flat
 * indices and date text into structured values.
 */
using System;
using System.Collections;
using System.Xml;

using System.IO;
using System.Text;
using PTLRuntime.Shared.Interfaces;
using PTLRuntime;

using PTLRuntime.Shared.Language;

namespace PTLRuntime.Shared {
    public class SharedHelper {
        #region Helpers (Shared)	
		
        public static  double ParseDouble(string value) {
            // A culture-independent format with a dot as decimal separator and no group separator,
            // so the result doesn't depend on the thread culture.
            System.Globalization.NumberFormatInfo nfi = new System.Globalization.NumberFormatInfo();
            nfi.NumberDecimalSeparator = ".";
            nfi.NumberGroupSeparator = "";
			
            // Commas become dots before parsing, so "1,5" gives 1.5, but "1,234.5" becomes
            // "1.234.5", fails, and yields NaN; unparsable text gives NaN rather than an
            // exception.
            value = value.Replace(",", ".");

            double result =0.0;
            if (Double.TryParse(value,System.Globalization.NumberStyles.Any ,nfi, out result))
                return result;
            else
                return double.NaN;
        }

        /// <summary>
        /// Writes one child node per CaseDescriptor key and tags each with a jmp attribute holding
        /// that key's table value as text; a key of any other type makes the foreach cast throw.
        /// </summary>
        internal static void AppendCaseNodes(XmlNode xmlNode, Hashtable table) {
            foreach(CaseDescriptor key in table.Keys) {
                XmlNode node = key.ToXml();
                node.Attributes.Append(GetXmlAttribute("jmp", table[key]));
                xmlNode.AppendChild(node);
            }
        }
        internal static Hashtable ReadCaseTable(XmlNode xmlNode) {
            return null;
        }

        /// <summary>
        /// Factory document: attributes and elements made below belong to it, so a node from
        /// another document needs importing before they can be mixed, as SaveAndGet does with
        /// ImportNode.
        /// </summary>
        private static XmlDocument xmlDoc = new XmlDocument();
        public static XmlAttribute GetXmlAttribute(string name, object value) {
            XmlAttribute attr = xmlDoc.CreateAttribute(name);
            // A null value throws here instead of giving an empty attribute.
            attr.Value = value.ToString();
            return attr;
        }
        public static XmlElement GetXmlElement(string name) {
            return xmlDoc.CreateElement(name);
        }
        public static XmlElement GetXmlElement(string name, object innerText) {
            XmlElement elem = xmlDoc.CreateElement(name);
            elem.InnerText = innerText.ToString();
            return elem;
        }
        public static XmlNode ImportXmlNode(XmlNode xmlNode) {
            // Makes a deep copy of the node and all its descendants, owned by the shared factory
            // document.
            return xmlDoc.ImportNode(xmlNode, true);
        }
        /// <summary>
        /// Returns the first direct child whose Name matches exactly (case-sensitive), or null;
        /// deeper descendants are not searched.
        /// </summary>
        public static XmlNode GetChildNode(XmlNode parentNode, string name) {
            for (int i=0;i<parentNode.ChildNodes.Count;i++)
                if (parentNode.ChildNodes[i].Name == name)
                {
                    return parentNode.ChildNodes[i];
                }
            return null;
        }
        /// <summary>
        /// One provider serves all saving and loading, using the parameterless constructor's fixed
        /// key. A provider with any other key XORs different words into the hash, so Decrypt would
        /// reject data written here.
        /// </summary>
        private static MD5EncryptionProvider md5Provider = new MD5EncryptionProvider();
        /// <summary>
        /// Works in this order: a fixed header with an empty compilation element, the unit's XML
        /// imported as its child, the folders for both paths, and finally the encrypted bytes
        /// written to fileName. The plain document is returned; any exception along the way,
        /// including I/O errors, gives null instead.
        /// </summary>
        public static XmlDocument SaveAndGet(string fileName, string xmlFileName, IXmlSerializible compiledUnit) {
            XmlDocument doc = null;

            try {
                doc = new XmlDocument();
                doc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\" ?>"+
                    "<!-- ProTrader Automation Implementation System -->"+
                    "<!-- Intermediate code -->" +
                    " <compilation version=\"1.0\" />");

                XmlElement root = doc.GetElementsByTagName("compilation")[0] as XmlElement;

				compiledUnit.ToXml();
				
                // ImportNode copies the unit's node into doc, which AppendChild requires when the
                // node was created by a different document.
                doc.GetElementsByTagName("compilation")[0].AppendChild(doc.ImportNode(compiledUnit.ToXml(), true));

                string realPath = Path.GetDirectoryName(xmlFileName);
                if (!Directory.Exists(realPath))
                    Directory.CreateDirectory(realPath);

                // The stored bytes are exactly twice the UTF-8 length of InnerXml plus a 16-byte
                // hash tail.
                byte[] data = md5Provider.Encrypt(Encoding.UTF8.GetBytes(doc.InnerXml));

                realPath = Path.GetDirectoryName(fileName);
                if (!Directory.Exists(realPath))
                    Directory.CreateDirectory(realPath);

                FileInfo file = new FileInfo(fileName);
                // FileMode.Create truncates an existing file, so each save fully replaces the
                // earlier contents.
                System.IO.FileStream stream = file.Open(FileMode.Create, FileAccess.Write);
                stream.Write(data, 0, data.Length);
                stream.Flush();
                stream.Close();

                return doc;
            } catch(Exception) {
                return null;
            }
        }
        /// <summary>
        /// True when SaveAndGet wrote the file; the reason for a failure is not passed on.
        /// </summary>
        internal static bool SaveCompiledUnit(string fileName, string xmlFileName, IXmlSerializible compiledUnit) {
            return SaveAndGet(fileName, xmlFileName, compiledUnit) != null;
        }
        /// <summary>
        /// Return codes: 0 loaded, 1 the file couldn't be opened or read, 2 Decrypt threw (hash
        /// mismatch or data shorter than the 16-byte tail), 3 the decrypted text isn't valid XML.
        /// On codes 1 and 2 xmlDoc keeps its old value; on code 3 it has already been replaced by a
        /// new empty document.
        /// </summary>
        public static int GetXmlFromFile(string fileName, ref XmlDocument xmlDoc) {
            FileStream stream = null;
            try {
                FileInfo file = new FileInfo(fileName);
                stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
            } catch(Exception) {
                return 1;
            }
            return GetXmlFromFile(stream, ref xmlDoc);
        }
        /// <summary>
        /// The buffer is sized from stream.Length, so a stream without a length gives code 1; the
        /// stream is closed on success and on codes 2 and 3.
        /// </summary>
        public static int GetXmlFromFile(System.IO.Stream stream, ref XmlDocument xmlDoc) {
            byte[] data = null;
            try {
                data = new byte[stream.Length];
                stream.Read(data, 0, data.Length);
            } catch(Exception) {
                return 1;
            }
            try {
                data = md5Provider.Decrypt(data);
            } catch(Exception) {
                stream.Close();
                return 2;
            }
            try {
                xmlDoc = new XmlDocument();
                // With no resolver, external DTDs or entities referenced by the text are not
                // fetched while loading.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(Encoding.UTF8.GetString(data));
            } catch(Exception) {
                stream.Close();
                return 3;
            }
            stream.Close();
            return 0;
        }

        /// <summary>
        /// Builds a Guid from the low bytes of the string's characters, cycling through the string
        /// until 16 bytes are filled, so "ab" gives a, b, a, b and so on. Characters above 255 keep
        /// only their low byte. The first four bytes become the int part and the next two pairs the
        /// shorts, read in the machine's byte order.
        /// </summary>
        internal static Guid GuidFromString(string guidstr) {  
            byte[] data = new byte[16];
            int j = 0;
            for (int i=0;i<16;++i) {
                data[i] = (byte)guidstr[j];
                j = j<guidstr.Length - 1?j + 1:0;
            }
            return new Guid(BitConverter.ToInt32(data, 0), BitConverter.ToInt16(data, 4), BitConverter.ToInt16(data, 6), data[8], data[9], data[10], data[11], data[12], data[13], data[14], data[15]);
        }
        /// <summary>
        /// Any character that isn't a hex digit maps to 0 instead of failing, so "zz" decodes as
        /// byte 0.
        /// </summary>
        internal static byte HexDigitValue(char c) {
            switch (c) {
                case '0':
                    return 0;
                case '1':
                    return 1;
                case '2':
                    return 2;
                case '3':
                    return 3;
                case '4':
                    return 4;
                case '5':
                    return 5;
                case '6':
                    return 6;
                case '7':
                    return 7;
                case '8':
                    return 8;
                case '9':
                    return 9;
                case 'A':
                case 'a':
                    return 10;
                case 'B':
                case 'b':
                    return 11;
                case 'C':
                case 'c':
                    return 12;
                case 'D':
                case 'd':
                    return 13;
                case 'E':
                case 'e':
                    return 14;
                case 'F':
                case 'f':
                    return 15;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// Encrypts the ASCII bytes and writes each result byte as two lowercase hex digits,
        /// zero-padded below 16, so 10 becomes "0a"; non-ASCII characters are encoded as '?' first.
        /// The text is four times the input length plus 32 characters, and it differs between calls
        /// because Encrypt uses random masks.
        /// </summary>
        public static string EncryptString(string toSave) {
            byte[] crypt = md5Provider.Encrypt(Encoding.ASCII.GetBytes(toSave));
            string cryptStr = "";
            for(int i=0;i<crypt.Length;++i) {
                cryptStr += crypt[i]<16?"0" + (crypt[i]).ToString("x"):crypt[i].ToString("x");
            }
            return cryptStr;
        }
        public static byte[] EncryptString(byte[] toSave) {
            return md5Provider.Encrypt(toSave);
        }
        /// <summary>
        /// Reverses EncryptString: each hex pair gives one byte, so "1f" is 16*1 + 15 = 31, and the
        /// bytes then go through Decrypt and are read as ASCII. An odd-length string throws when
        /// its last pair reads past the end, and a failed hash check throws from Decrypt.
        /// </summary>
        public static string DecryptString(string fromSaved) {
            string decrypt = "";

            string fromSaved2= fromSaved;
            // convert from ascii to bytes
            byte[] bytes = new byte[fromSaved2.Length / 2];
            int index = 0;
            for(int i=0;i<fromSaved2.Length;i+=2) {
                bytes[index] = (byte)(16*HexDigitValue(fromSaved2[i]) + HexDigitValue(fromSaved2[i + 1]));
                ++index;
            }
            // decrypt data
            decrypt = Encoding.ASCII.GetString(md5Provider.Decrypt(bytes));
            return decrypt;

        }
        public static byte[] DecryptString(byte[] toSave) {
            return md5Provider.Decrypt(toSave);
        }

        /// <summary>
        /// Drops everything up to the second dot, rewrites each "refN." (N from 0 to 4) as the bare
        /// digit N, and splits what remains on dots, skipping empty pieces. For example, "a.b.c.d"
        /// gives {"c", "d"}, "a.b.ref3.x" gives {"3x"}, and text with fewer than two dots gives an
        /// empty array.
        /// </summary>
        internal static string[] ParseRefIndices(string parent) {
            string pid = parent.Remove(0, parent.IndexOf(".") + 1);
            int parentId0 = pid.IndexOf(".");
            if (parentId0 == -1)
                return new string[0];
            pid = pid.Remove(0, parentId0 + 1);

            for(int i=0;i<=4 ;++i)
                pid = pid.Replace("ref" + i.ToString() + ".", "" + i);

            return pid.Split(new char[]{'.'}, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// A leading digit gives the array rank: "2int" builds System.Int32[][], the "][" join
        /// turns that into System.Int32[,], and Type.GetType returns the two-dimensional type;
        /// "1double" gives double[]. Only one digit is read, so ranks run from 0 to 9. Color and
        /// datetime both map to long, and an empty or unknown name gives null.
        /// </summary>
        public static Type GetTypeFromPTLType(string type) {
            if (type.Length < 1)
                return null;

            char firstChar = type[0];
            int index = 0;
            if (Char.IsDigit(firstChar)) {
                type = type.Substring(1);
                index = int.Parse(firstChar.ToString());
            }
	
            Type ret = null;	
            switch(type.ToLower()) {
                case "int":
                    ret = typeof(int);
                    break;
                case "double":
                    ret = typeof(double);
                    break;
                case "string":
                    ret = typeof(string);
                    break;
                case "bool":
                case "boolean":
                    ret = typeof(bool);
                    break;
                case "color":
                case "datetime":
                    ret = typeof(long);
                    break;
                case "char":
                    ret = typeof(char);
                    break;
                case "void":
                    ret = typeof(void);
                    break;
                default:
                    return null;
            }
            string retStr = ret.ToString();
            for (int i=0;i<index;++i)
                retStr += "[]";
            retStr = retStr.Replace("][", ",");
            return Type.GetType(retStr);
        }
        /// <summary>
        /// Long always maps back to Color, because datetime also maps to long and the two can't be
        /// told apart; any other type, arrays included, gives Void.
        /// </summary>
        public static PTLDataTypes GetPTLTypeFromType(Type type) {
            if (type == typeof(int)) {
                return PTLDataTypes.Int;
            }
            if (type == typeof(double)) {
                return PTLDataTypes.Double;
            }
            if (type == typeof(string)) {
                return PTLDataTypes.String;
            }
            if (type == typeof(bool)) {
                return PTLDataTypes.Boolean;
            }
            if (type == typeof(char)) {
                return PTLDataTypes.Char;
            }
            if (type == typeof(long)) {
                return PTLDataTypes.Color;
            }
            return PTLDataTypes.Void;

        }

        /// <summary>
        /// Appends to view instead of returning, so the recursion builds nested text in one string.
        /// If the first element is an ArrayList, every element is cast to ArrayList, so a mixed
        /// list throws. Leaf lists print each value through ValueToString and trim the final ", ",
        /// so {1, "a"} prints as { 1, "a" }, and an empty list prints as { }.
        /// </summary>
        public static void ArrayToString(ArrayList array, ref string view) {
            if (array.Count == 0) {
                view += "{ }";
                return;
            }
            if (array[0] is ArrayList) {
                view += "{ ";
                for (int i=0;i<array.Count - 1;++i) {
                    ArrayToString((ArrayList)array[i], ref view);
                    view += ", ";
                }
                ArrayToString((ArrayList)array[array.Count - 1], ref view);
                view += " }";
                return;
            }
            view += "{ ";
            for (int i=0;i<array.Count;++i) {
                view += string.Format("{0}, ", ValueToString(array[i]));
            }
            view = view.Remove(view.Length - 2, 2) + " }";
        }
        /// <summary>
        /// Strings gain double quotes, chars gain single quotes, lists go through ArrayToString,
        /// and null gives an empty string. A long inside the DateTime tick range prints as a date
        /// in the current culture, colors included; longs outside that range print as plain
        /// numbers.
        /// </summary>
        public static string ValueToString(object runtimeValue) {
            string view = "";
            if (runtimeValue is string)
                view = "\"" + (string)runtimeValue + "\"";
            else if (runtimeValue is char)
                view = "'" + (char)runtimeValue + "'";
            else if (runtimeValue is ArrayList) {
                ArrayToString((ArrayList)runtimeValue, ref view);
            } else if (runtimeValue is long) {
                long date = (long)runtimeValue;
                if (date >= DateTime.MinValue.Ticks && date <= DateTime.MaxValue.Ticks) {
                    DateTime dt = new DateTime(date);
                    return dt.ToString();
                }
                return date.ToString();

            } else if (runtimeValue != null)
                view = runtimeValue.ToString();
            return view;
        }
        /// <summary>
        /// Partial inverse of ValueToString: text wrapped in matching double or single quotes comes
        /// back unquoted as a string, never as a char. Text that DateTime.TryParse accepts becomes
        /// its tick count as a long, and everything else, numbers included, comes back as the
        /// original string.
        /// </summary>
        public static object ValueFromString(string view) {
            if((view.StartsWith("\"") && view.EndsWith("\"")) || (view.StartsWith("'") && view.EndsWith("'"))) {
                view = view.Remove(0, 1);
                view = view.Remove(view.Length - 1, 1);
                return view;
            }
            DateTime dateTime;
            if (DateTime.TryParse(view, out dateTime))
                return dateTime.Ticks;
            return view;
        }
        private static Random random = new Random();
        public static Random Random {
            get {
                return random;
            }
        }
        /// <summary>
        /// Turns a flat element number into one index per dimension, with the last dimension
        /// varying fastest: 5 with sizes {2, 3} gives {1, 2}, since 1*3 + 2 = 5. Numbers past the
        /// total size wrap in the first dimension, so 7 gives {0, 1}, and a size of zero throws
        /// DivideByZeroException.
        /// </summary>
        public static int[] GetIndex(int number, int[] sizes) {
            int[] rows = new int[sizes.Length];
            for(int i=rows.Length - 1;i>=0;--i) {
                rows[i] = number % sizes[i];
                number -= rows[i];
                number /= sizes[i];
            }
            return rows;
        }
        /// <summary>
        /// Tries day-month-year, then year-month-day, then DateTime.Parse of the whole text, and
        /// finally falls back to the current time. Text split on '.' or '/' fills three slots, only
        /// when the separator isn't the first character. A part that isn't a number keeps its
        /// slot's default of the current year, month and day for slots 0, 1 and 2. Years below 2000
        /// get 2000 added. Text with neither separator or fewer than three parts throws before the
        /// slots exist, so it goes straight to DateTime.Parse.
        /// </summary>
        public static DateTime ParseDateOfCreation(string text) {
            DateTime creationDate;
            int[] date = null;
            try {
                string[] parts = null;
                if (text.IndexOf(".") > 0)
                    parts = text.Split('.');
                else if (text.IndexOf("/") > 0)
                    parts = text.Split('/');
                // A literal YYYY placeholder in the third part is replaced by a fixed year before
                // parsing.
                if (parts[2] == "YYYY")
                    parts[2] = "2007";
                date = new int[]{DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day};
                for (int i=0;i<3;++i) {
                    try {
                        date[i] = int.Parse(parts[i]);
                    } catch(FormatException) {
                    }
                }
                // The first attempt reads the slots as day, month and year; an out-of-range day or
                // month throws and falls through to the year-first order below.
                creationDate = new DateTime(date[2] < 2000?date[2] + 2000:date[2], date[1], date[0]);
            } catch(Exception) {
                try {
                    creationDate = new DateTime(date[0] < 2000?date[0] + 2000:date[0], date[1], date[2]);
                } catch(Exception) {
                    try {
                        creationDate = DateTime.Parse(text);
                    } catch(Exception) {
                        creationDate = DateTime.Now;
                    }
                }
            }
            return creationDate;
        }
        public static string GetLoadFolder(LoadFolderType LoadFolderType) {
            // Uses the entry assembly's folder, or this assembly's folder when there is no entry
            // assembly, and appends a backslash, so the subfolders below form Windows-style paths.
            string path = (System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetExecutingAssembly()).Location;
            path = System.IO.Path.GetDirectoryName(path)+"\\";
			
            switch (LoadFolderType)
            {
                case LoadFolderType.General:
                    return path + @"Import\";

                case LoadFolderType.DLL:
                    return path + @"Include\";

                case LoadFolderType.Module:
                    return path + @"Packages\";

                default:
                    return path;
            }
        }
        #endregion
    }

    /// <summary>
    /// Seals byte arrays with a keyed 16-byte hash. Encrypt masks each byte with a random partner
    /// byte and appends the hash, while Decrypt recomputes and compares the hash before unmasking.
    /// The key is a Guid split into four words that are XORed into every hash.
    /// </summary>
    public class MD5EncryptionProvider
    {
        #region ctors

        /// <summary>
        /// Parses the key from Guid text; text that isn't a valid Guid throws FormatException.
        /// </summary>
        public MD5EncryptionProvider(string guid)
        {
            this.Key = new Guid(guid);
        }

        public MD5EncryptionProvider(Guid guid)
        {
            this.Key = guid;
        }

        public MD5EncryptionProvider()
        {
            // The parameterless form uses a fixed built-in key, and SharedHelper's provider is
            // made this way, so every file it writes depends on this key staying the same.
            this.Key = new Guid(0, 0x0001, 0x0002, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x00);
        }

        #endregion

        #region Properties

        private Guid FKey;

        /// <summary>
        /// Setting the key also splits its 16 bytes into four 32-bit words, each read with
        /// BitConverter in the machine's byte order, which CalcHash XORs into its result. Both
        /// accessors lock this, so the Guid and its words are replaced together.
        /// </summary>
        public Guid Key
        {
            get
            {
                lock(this)
                {
                    return FKey;
                }
            }
            set
            {
                lock(this)
                {
                    FKey = value;
                    byte[] b = FKey.ToByteArray();

                    FKeyA = BitConverter.ToUInt32(b, 0);
                    FKeyB = BitConverter.ToUInt32(b, 4);
                    FKeyC = BitConverter.ToUInt32(b, 8);
                    FKeyD = BitConverter.ToUInt32(b, 12);
                }
            }
        }

        #endregion

        #region member fields

        /// <summary>
        /// These start as all ones, but every constructor assigns Key, so the initial values are
        /// always overwritten before any hash is computed.
        /// </summary>
        protected uint FKeyA = 0xffffffff;
        protected uint FKeyB = 0xffffffff;
        protected uint FKeyC = 0xffffffff;
        protected uint FKeyD = 0xffffffff;

        #endregion

        #region private methods

        /// <summary>
        /// Packs the four words into 16 bytes, each word in BitConverter order with A first; this
        /// is the tail layout that Decrypt reads back.
        /// </summary>
        private byte[] CalcHash(byte[] data)
        {
            uint A, B, C, D;

            CalcHash(data, out A, out B, out C, out D);

            byte[] a = BitConverter.GetBytes(A);
            byte[] b = BitConverter.GetBytes(B);
            byte[] c = BitConverter.GetBytes(C);
            byte[] d = BitConverter.GetBytes(D);

            byte[] result =
                new byte[]
                    {a[0], a[1], a[2], a[3], b[0], b[1], b[2], b[3], c[0], c[1], c[2], c[3], d[0], d[1], d[2], d[3]};
            return result;
        }

        /// <summary>
        /// Pads the data into whole 64-byte blocks in unmanaged memory, runs each block through
        /// four groups of sixteen mixing steps, and XORs the four totals with the key words.
        /// Changing any step, constant or padding rule changes every hash, so data stored earlier
        /// would then fail Decrypt's check.
        /// </summary>
        private unsafe void CalcHash(byte[] data, out uint A, out uint B, out uint C, out uint D)
        {
            // pad the data to a multiple of 64 bytes: a single 1 byte, zeros, and the length in the last 8 bytes
            int len = (int)data.Length;

            // len2 is the next multiple of 64 above len, plus one more block when fewer than 8
            // bytes would be left for the length: len 0 gives 64, len 10 gives 64, len 60 gives
            // 128 and len 64 gives 128.
            int len2 = len + (64 - (len % 64));
            if (len2 - 8 < len)
                len2 += 64;

            ulong len11 = (ulong)len;
            unsafe
            {
                IntPtr b2 = System.Runtime.InteropServices.Marshal.AllocHGlobal(len2);
                byte* b = (byte*)b2.ToPointer();
                // Every byte of the unmanaged buffer is written by this loop, so none of
                // AllocHGlobal's uninitialized contents reach the hash.
                for (int i = 0; i < len2; ++i)
                {
                    if (i < len)
                        b[i] = data[i];
                    else
                        b[i] = i == len ? (byte)1 : (byte)0;
                }
                // The stored length is the byte count, not a bit count, with its lowest byte
                // first.
                for (int j = 0; j < 8; ++j)
                {
                    b[len2 - 8 + j] = (byte)((len11 >> (8*j)) & 0xff);
                }

                uint h0, h1, h2, h3;
                h0 = 0x01234567;
                h1 = 0x89abcdef;
                h2 = 0xfedcba98;
                h3 = 0x76543210;

                // The working words are set once before the loop and carry over from block to
                // block; they do not restart from h0 to h3 for each block.
                uint a, b0, c, d;

                a = h0;
                b0 = h1;
                c = h2;
                d = h3;

                for (int i = 0; i != len2; i += 64)
                {
                    // Each block is read as sixteen 32-bit words through a pointer, in the
                    // machine's byte order.
                    uint* w = (uint*)&b[i];

                    a = b0 + ((a + ((b0 & c) | (~b0 & d)) + w[0] + 0xd76aa478) << 7);
                    d = a + ((d + ((a & b0) | (~a & c)) + w[1] + 0xe8c7b756) << 12);
                    c = d + ((c + ((d & a) | (~d & b0)) + w[2] + 0x242070db) << 17);
                    b0 = c + ((b0 + ((c & d) | (~c & a)) + w[3] + 0xc1bdceee) << 22);

                    a = b0 + ((a + ((b0 & c) | (~b0 & d)) + w[4] + 0xf57c0faf) << 6);
                    d = a + ((d + ((a & b0) | (~a & c)) + w[5] + 0x4787c62a) << 17);
                    c = d + ((c + ((d & a) | (~d & b0)) + w[6] + 0xa8304613) << 4);
                    b0 = c + ((b0 + ((c & d) | (~c & a)) + w[7] + 0xfd469501) << 11);

                    a = b0 + ((a + ((b0 & c) | (~b0 & d)) + w[8] + 0x698098d8) << 2);
                    d = a + (d + ((a & b0) | (~a & c)) + w[9] + 0x8b44f7af);
                    c = d + ((c + ((d & a) | (~d & b0)) + w[10] + 0xffff5bb1) << 28);
                    b0 = c + ((b0 + ((c & d) | (~c & a)) + w[11] + 0x895cd7be) << 28);

                    a = b0 + ((a + ((b0 & c) | (~b0 & d)) + w[12] + 0x6b901122) << 15);
                    d = a + ((d + ((a & b0) | (~a & c)) + w[13] + 0xfd987193) << 12);
                    c = d + ((c + ((d & a) | (~d & b0)) + w[14] + 0xa679438e) << 23);
                    b0 = c + ((b0 + ((c & d) | (~c & a)) + w[15] + 0x49b40821) << 19);

                    a = b0 + ((a + ((b0 & d) | (c & ~d)) + w[1] + 0xf61e2562) << 2);
                    d = a + ((d + ((a & c) | (b0 & ~c)) + w[6] + 0xc040b340) << 1);
                    c = d + (c + ((d & b0) | (a & ~b0)) + w[11] + 0x265e5a51);
                    b0 = c + ((b0 + ((c & a) | (d & ~a)) + w[0] + 0xe9b6c7aa) << 21);

                    a = b0 + ((a + ((b0 & d) | (c & ~d)) + w[5] + 0xd62f105d) << 14);
                    d = a + ((d + ((a & c) | (b0 & ~c)) + w[10] + 0x02441453) << 18);
                    c = d + ((c + ((d & b0) | (a & ~b0)) + w[15] + 0xd8a1e681) << 10);
                    b0 = c + ((b0 + ((c & a) | (d & ~a)) + w[4] + 0xe7d3fbc8) << 6);

                    a = b0 + ((a + ((b0 & d) | (c & ~d)) + w[9] + 0x21e1cde6) << 12);
                    d = a + ((d + ((a & c) | (b0 & ~c)) + w[14] + 0xc33707d6) << 5);
                    c = d + ((c + ((d & b0) | (a & ~b0)) + w[3] + 0xf4d50d87) << 2);
                    b0 = c + ((b0 + ((c & a) | (d & ~a)) + w[8] + 0x455a14ed) << 12);

                    a = b0 + ((a + ((b0 & d) | (c & ~d)) + w[13] + 0xa9e3e905) << 17);
                    d = a + ((d + ((a & c) | (b0 & ~c)) + w[2] + 0xfcefa3f8) << 12);
                    c = d + ((c + ((d & b0) | (a & ~b0)) + w[7] + 0x676f02d9) << 8);
                    b0 = c + ((b0 + ((c & a) | (d & ~a)) + w[12] + 0x8d2a4c8a) << 20);

                    a = b0 + ((a + (b0 ^ c ^ d) + w[5] + 0xfffa3942) << 21);
                    d = a + ((d + (a ^ b0 ^ c) + w[8] + 0x8771f681) << 23);
                    c = d + ((c + (d ^ a ^ b0) + w[11] + 0x6d9d6122) << 4);
                    b0 = c + ((b0 + (c ^ d ^ a) + w[14] + 0xfde5380c) << 15);

                    a = b0 + ((a + (b0 ^ c ^ d) + w[1] + 0xa4beea44) << 12);
                    d = a + ((d + (a ^ b0 ^ c) + w[4] + 0x4bdecfa9) << 11);
                    c = d + ((c + (d ^ a ^ b0) + w[7] + 0xf6bb4b60) << 16);
                    b0 = c + ((b0 + (c ^ d ^ a) + w[10] + 0xbebfbc70) << 23);

                    a = b0 + ((a + (b0 ^ c ^ d) + w[13] + 0x289b7ec6) << 21);
                    d = a + ((d + (a ^ b0 ^ c) + w[0] + 0xeaa127fa) << 5);
                    c = d + ((c + (d ^ a ^ b0) + w[3] + 0xd4ef3085) << 9);
                    b0 = c + ((b0 + (c ^ d ^ a) + w[6] + 0x04881d05) << 6);

                    a = b0 + ((a + (b0 ^ c ^ d) + w[9] + 0xd9d4d039) << 1);
                    d = a + ((d + (a ^ b0 ^ c) + w[12] + 0xe6db99e5) << 3);
                    c = d + ((c + (d ^ a ^ b0) + w[15] + 0x1fa27cf8) << 17);
                    b0 = c + ((b0 + (c ^ d ^ a) + w[2] + 0xc4ac5665) << 20);

                    a = b0 + ((a + (c ^ (b0 | ~d)) + w[0] + 0xf4292244) << 16);
                    d = a + ((d + (b0 ^ (a | ~c)) + w[7] + 0x432aff97) << 25);
                    c = d + ((c + (a ^ (d | ~b0)) + w[14] + 0xab9423a7) << 27);
                    b0 = c + ((b0 + (d ^ (c | ~a)) + w[5] + 0xfc93a039) << 21);

                    a = b0 + ((a + (c ^ (b0 | ~d)) + w[12] + 0x655b59c3) << 12);
                    d = a + ((d + (b0 ^ (a | ~c)) + w[3] + 0x8f0ccc92) << 31);
                    c = d + ((c + (a ^ (d | ~b0)) + w[10] + 0xffeff47d) << 3);
                    b0 = c + ((b0 + (d ^ (c | ~a)) + w[1] + 0x85845dd1) << 19);

                    a = b0 + ((a + (c ^ (b0 | ~d)) + w[8] + 0x6fa87e4f) << 14);
                    d = a + ((d + (b0 ^ (a | ~c)) + w[15] + 0xfe2ce6e0) << 7);
                    c = d + ((c + (a ^ (d | ~b0)) + w[6] + 0xa3014314) << 20);
                    b0 = c + ((b0 + (d ^ (c | ~a)) + w[13] + 0x4e0811a1) << 1);

                    a = b0 + ((a + (c ^ (b0 | ~d)) + w[4] + 0xf7537e82) << 12);
                    d = a + ((d + (b0 ^ (a | ~c)) + w[11] + 0xbd3af235) << 18);
                    c = d + ((c + (a ^ (d | ~b0)) + w[2] + 0x2ad7d2bb) << 24);
                    b0 = c + ((b0 + (d ^ (c | ~a)) + w[9] + 0xeb86d391) << 3);

                    // Wrapping addition keeps the totals modulo 2^32.
                    h0 = unchecked(h0 + a);
                    h1 = unchecked(h1 + b0);
                    h2 = unchecked(h2 + c);
                    h3 = unchecked(h3 + d);
                }

                // The key words are read under the same lock the Key setter takes, so a concurrent
                // key change can't mix old and new words into one hash.
                lock(this)
                {
                    A = h0 ^ FKeyA;
                    B = h1 ^ FKeyB;
                    C = h2 ^ FKeyC;
                    D = h3 ^ FKeyD;
                }

                // The buffer lives outside the garbage-collected heap, so it must be freed
                // explicitly here.
                System.Runtime.InteropServices.Marshal.FreeHGlobal(new IntPtr(b));
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Output is twice the input length plus 16 bytes: for example, input 0x41 with mask 0x10
        /// stores the pair 0x51, 0x10, and the hash of all the pairs follows them. Because the
        /// masks are random, encrypting the same input twice gives different bytes, and both
        /// results decrypt to the same input.
        /// </summary>
        public byte[] Encrypt(byte[] what)
        {
            int size = what.Length*2;
            byte[] tempresult = new byte[size];

            // encrypt byte by byte

            // take a byte, take a random number
            // encrypt it by xoring the byte with a random number
            // store the random number AFTER the bytes previously encrypted

            System.Random r = new System.Random();

            for (int i = 0; i < what.Length; ++i)
            {
                // NextDouble stays below 1, so the truncated mask runs from 0 to 254 and never
                // reaches 255.
                byte rrr = (byte) (r.NextDouble()*255d);
                byte ptByte = what[i];

                ptByte ^= rrr;

                tempresult[2*i] = ptByte;
                tempresult[2*i + 1] = rrr;
            }

            // The hash covers only the masked pairs, so Decrypt can verify them before unmasking
            // anything.
            byte[] temp2 = CalcHash(tempresult);

            byte[] result = new byte[size + 16];
            for (int j = 0; j < result.Length; ++j)
            {
                if (j < size)
                    result[j] = tempresult[j];
                else
                    result[j] = temp2[j - size];
            }
            return result;
        }

        /// <summary>
        /// Treats the last 16 bytes as the stored hash, recomputes the hash over the rest, and
        /// throws on any mismatch; otherwise it XORs each pair back into one byte, halving the
        /// length. Input shorter than 16 bytes throws when the negative-sized array is allocated.
        /// </summary>
        public byte[] Decrypt(byte[] what)
        {
            uint A, B, C, D, A2, B2, C2, D2;

            int len_t = what.Length - 16;

            byte[] temp = new byte[len_t];
            for (int i = 0; i < len_t; ++i)
            {
                temp[i] = what[i];
            }

            CalcHash(temp, out A, out B, out C, out D);

            // Each stored word is rebuilt lowest byte first. The first four tail bytes hold A, so
            // D2 is compared with A, C2 with B and so on, whatever the names suggest.
            D2 =
                (uint) (what[len_t + 3]*(16777216) + what[len_t + 2]*(65536) + what[len_t + 1]*(256) +
                        what[len_t]);
            C2 =
                (uint) (what[len_t + 7]*(16777216) + what[len_t + 6]*(65536) + what[len_t + 5]*(256) +
                        what[len_t + 4]);
            B2 =
                (uint) (what[len_t + 11]*(16777216) + what[len_t + 10]*(65536) + what[len_t + 9]*(256) +
                        what[len_t + 8]);
            A2 =
                (uint) (what[len_t + 15]*(16777216) + what[len_t + 14]*(65536) + what[len_t + 13]*(256) +
                        what[len_t + 12]);

            // Any differing word, including one caused by a different key, throws a plain
            // Exception, which GetXmlFromFile reports as code 2.
            if (D2 != A || C2 != B || B2 != C || A2 != D)
            {
                throw new Exception();
            }
            // If the byte count before the tail is odd, its last byte is left unused.
            byte[] newres = new byte[len_t/2];
            for (int i = 0; i < len_t/2; ++i)
            {
                byte first = what[2*i];
                byte second = what[2*i + 1];
                first ^= second;
                newres[i] = first;
            }
            return newres;
        }

        #endregion
    }
}
