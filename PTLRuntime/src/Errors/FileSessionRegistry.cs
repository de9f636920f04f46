/*
 * Keeps one process-wide table of open file sessions, keyed by integer handles, and runs
 * byte-level file operations on them. Open builds a session and registers it under a fresh id.
 * Every other per-handle call resolves the id through Get and then works directly on the session's
 * FileStream. Reads and writes come as delimited text fields, fixed-width binary numbers or plain
 * strings. The handle table is guarded by a lock, but the stream calls themselves run outside it.
 */
using System.Collections.Generic;

namespace Errors
{
    class FileSessionRegistry
    {
        #region data members

        // dictionary with all open file ids
        System.Collections.Generic.Dictionary<int, App.ArrayAccess.FileSession> sessions;

        // the id the next opened file gets
        int nextId = 1;

        #endregion

        #region singleton

        /// <summary>
        /// Created lazily by Instance; the protected constructor leaves that property as the only
        /// way in for code outside derived classes.
        /// </summary>
        static FileSessionRegistry instance;

        // to prevent unauthorized instantiation
        protected FileSessionRegistry()
        {
            sessions = new System.Collections.Generic.Dictionary<int, App.ArrayAccess.FileSession>();
        }

        internal static FileSessionRegistry Instance
        {
            get
            {
                lock (typeof(FileSessionRegistry))
                {
                    // The null check runs inside the lock, so concurrent first calls still end up
                    // sharing a single registry.
                    if (instance == null)
                        instance = new FileSessionRegistry();
                    return instance;
                }
            }
        }

        #endregion

        #region sessions

        // Opens a file; the result is its handle, or -1 when the file could not be opened.
        internal int Open(string name, int mode, char delimiter)
        {
            App.ArrayAccess.FileSession session = new App.ArrayAccess.FileSession(name, mode, delimiter);
            // A session whose stream is null counts as a failed open; it is never registered and
            // uses up no id.
            if (session.stream == null)
                return -1;
            lock (sessions)
            {
                // Ids start at 1 and only grow, so a closed handle is not handed out again and -1
                // never names a real session.
                int id = nextId++;
                sessions[id] = session;
                return id;
            }
        }

        App.ArrayAccess.FileSession Get(int handle)
        {
            lock (sessions)
            {
                App.ArrayAccess.FileSession session;
                // Closed or never-issued handles end here with an ArgumentException. Close is the
                // one per-handle call that ignores them instead.
                if (!sessions.TryGetValue(handle, out session))
                    throw new System.ArgumentException("Invalid file handle " + handle);
                return session;
            }
        }

        internal void Close(int handle)
        {
            App.ArrayAccess.FileSession session;
            lock (sessions)
            {
                if (!sessions.TryGetValue(handle, out session))
                    return;
                sessions.Remove(handle);
            }
            // The entry is already gone from the table, so no later Get can reach this stream
            // while it is being closed.
            session.stream.Close();
        }

        internal void Flush(int handle)
        {
            Get(handle).stream.Flush();
        }

        internal void Delete(string fileName)
        {
            // A missing file is skipped quietly rather than raising an error.
            if (System.IO.File.Exists(fileName))
                System.IO.File.Delete(fileName);
        }

        internal bool Seek(int handle, int offset, int origin)
        {
            System.IO.FileStream stream = Get(handle).stream;
            // The integer origin maps onto SeekOrigin: 0 is Begin, 1 is Current and 2 is End.
            long position = stream.Seek(offset, (System.IO.SeekOrigin)origin);
            // Seeking past the end still moves the stream, but the result is then false.
            return position >= 0 && position <= stream.Length;
        }

        internal int Size(int handle)
        {
            return (int)Get(handle).stream.Length;
        }

        internal int GetFileOffset(int handle)
        {
            return (int)Get(handle).stream.Position;
        }

        internal bool EofReached(int handle)
        {
            System.IO.FileStream stream = Get(handle).stream;
            return stream.Position >= stream.Length;
        }

        // True at a line end (or the end of the file).
        internal bool EoLnReached(int handle)
        {
            System.IO.FileStream stream = Get(handle).stream;
            if (stream.Position >= stream.Length)
                return true;
            int next = stream.ReadByte();
            // Stepping back one byte undoes the peek, so the next Read still sees the line-end
            // byte.
            stream.Seek(-1, System.IO.SeekOrigin.Current);
            return next == '\r' || next == '\n';
        }

        #endregion

        #region reading

        // Text files: the next field up to the delimiter or the line end (size 0), or the next
        // size characters. Binary files: size characters.
        internal string Read(int handle, int size)
        {
            App.ArrayAccess.FileSession session = Get(handle);
            System.IO.FileStream stream = session.stream;
            System.Text.StringBuilder text = new System.Text.StringBuilder();
            // Outside basic mode a size of 0 skips both loops' work and returns an empty string.
            if (size > 0 || !session.isBasicMode)
            {
                for (int i = 0; i < size; i++)
                {
                    int b = stream.ReadByte();
                    if (b < 0)
                        break;
                    // Each byte becomes the char with the same code, from 0 to 255, with no
                    // decoding.
                    text.Append((char)b);
                }
                return text.ToString();
            }
            while (true)
            {
                int b = stream.ReadByte();
                // With delimiter ';' and the bytes "ab;c\r\nd", one call returns "ab" and the next
                // returns "c", leaving the stream at 'd'.
                if (b < 0 || b == session.delimiter)
                    break;
                if (b == '\r' || b == '\n')
                {
                    // a line end ends the field; "\r\n" counts as one
                    if (b == '\r')
                    {
                        int next = stream.ReadByte();
                        // A lone '\r' followed by 'x' puts 'x' back for the next read. At the end
                        // of the file there is nothing to put back.
                        if (next != '\n' && next >= 0)
                            stream.Seek(-1, System.IO.SeekOrigin.Current);
                    }
                    break;
                }
                text.Append((char)b);
            }
            return text.ToString();
        }

        // The next text field as a number.
        internal double ReadNumber(int handle)
        {
            // Trimming lets fields padded with spaces, such as " 3.5 ", still parse.
            return PTLRuntime.Shared.SharedHelper.ParseDouble(Read(handle, 0).Trim());
        }

        // A binary number of size bytes: an integer (1, 2 or 4 bytes) or a double (4 or 8 bytes).
        internal object Read(int handle, int size, bool isInteger)
        {
            System.IO.FileStream stream = Get(handle).stream;
            byte[] data = new byte[8];
            // The buffer holds at most 8 bytes. A short read, for example at the end of the file,
            // yields 0 or 0.0 rather than a partial value.
            if (stream.Read(data, 0, size) < size)
                return isInteger ? (object)0 : (object)0.0;
            if (isInteger)
            {
                switch (size)
                {
                    // One byte is read unsigned and two are read signed: FF gives 255, while FF FF
                    // gives -1. Byte order is the machine's, as BitConverter uses it.
                    case 1: return (int)data[0];
                    case 2: return (int)System.BitConverter.ToInt16(data, 0);
                    // Any size other than 1 or 2 reads the first 4 bytes as an Int32.
                    default: return System.BitConverter.ToInt32(data, 0);
                }
            }
            // Size 4 reads a single-precision float. Any other size reads an 8-byte double.
            return size == 4 ? (double)System.BitConverter.ToSingle(data, 0) : System.BitConverter.ToDouble(data, 0);
        }

        #endregion

        #region writing

        // A binary number of size bytes; the result is the number of bytes written.
        internal int Write(int handle, object value, int size, bool isInteger)
        {
            System.IO.FileStream stream = Get(handle).stream;
            byte[] data;
            if (isInteger)
            {
                // Convert.ToInt32 rounds fractional values to even, so 2.5 is stored as 2.
                int number = System.Convert.ToInt32(value);
                switch (size)
                {
                    // Only the low byte is kept, so 300 is written as 44. Any size other than 1 or
                    // 2 writes 4 bytes, and the return value reports that real count.
                    case 1: data = new byte[] { (byte)number }; break;
                    case 2: data = System.BitConverter.GetBytes((short)number); break;
                    default: data = System.BitConverter.GetBytes(number); break;
                }
            }
            else
            {
                double number = System.Convert.ToDouble(value);
                data = size == 4 ? System.BitConverter.GetBytes((float)number) : System.BitConverter.GetBytes(number);
            }
            stream.Write(data, 0, data.Length);
            return data.Length;
        }

        // A string, cut to size characters when size is above 0; the result is the number of
        // characters written.
        internal int Write(int handle, string value, int size)
        {
            if (size > 0 && value.Length > size)
                value = value.Substring(0, size);
            // The result counts the encoded bytes. For example, "abcdef" with size 3 writes "abc"
            // and returns 3 under a single-byte encoding.
            byte[] data = System.Text.Encoding.Default.GetBytes(value);
            Get(handle).stream.Write(data, 0, data.Length);
            return data.Length;
        }

        // The values from the start index on as one text line, separated by the file's delimiter;
        // the result is the number of characters written.
        internal int Write(int handle, object[] values, int start)
        {
            App.ArrayAccess.FileSession session = Get(handle);
            System.Text.StringBuilder line = new System.Text.StringBuilder();
            for (int i = start; i < values.Length; i++)
            {
                if (i > start)
                    line.Append(session.delimiter);
                object value = values[i];
                // Doubles use the invariant culture, so 2.5 is always written as "2.5". Other
                // values go through Convert.ToString.
                line.Append(value is double ? ((double)value).ToString(System.Globalization.CultureInfo.InvariantCulture) : System.Convert.ToString(value));
            }
            // For values {x, 1, 2.5}, start 1 and delimiter ',', the line is "1,2.5\r\n", which is
            // 7 bytes. A start at or past the end writes only the 2-byte line end.
            line.Append("\r\n");
            byte[] data = System.Text.Encoding.Default.GetBytes(line.ToString());
            session.stream.Write(data, 0, data.Length);
            return data.Length;
        }

        #endregion
    }
}
