/*
 * Opens one file for a numeric mode by mapping the mode to open and access flags, creating any
 * missing parent directory, and keeping the resulting stream, or null when opening fails, so
 * callers must check stream before use. Modes 8 and above also clear isBasicMode.
 */
using System;
using System.IO;

namespace App.ArrayAccess
{
    class FileSession
    {
        internal readonly string filePath;
        internal readonly char delimiter;
        internal readonly FileStream stream = null;
        internal readonly FileMode fileMode;
        internal readonly FileAccess fileAccess;
        internal readonly bool isBasicMode;

        internal FileSession(string name, int mode, char delimiter)
        {
            filePath = name;
            this.delimiter = delimiter;

            // Modes 0, 1, 4, 5, 8 and 9 need an existing file. Any mode not listed in these three
            // branches leaves fileMode and fileAccess at their zero default, which FileStream
            // rejects, so stream ends up null.
            if (mode == 0 || mode == 1 || mode == 4 || mode == 5 || mode == 8 || mode == 9)
            {
                fileMode = FileMode.Open;
                fileAccess = FileAccess.Read;
            }
            else if (mode == 2 || mode == 6 || mode == 10)
            {
                fileMode = FileMode.Create;
                fileAccess = FileAccess.Write;
            }
            else if (mode == 3 || mode == 7 || mode == 11)
            {
                fileMode = FileMode.OpenOrCreate;
                fileAccess = FileAccess.ReadWrite;
            }

            // True for modes 0 to 7; for example, mode 9 opens the file for reading with
            // isBasicMode false.
            isBasicMode = mode < 8;

            // make sure the directory exists before we open onse
            string DirName = Path.GetDirectoryName(filePath);

            if (!string.IsNullOrEmpty(DirName) && !System.IO.Directory.Exists(DirName))
                System.IO.Directory.CreateDirectory(DirName);
            // always try to open the input files
            try
            {
                stream = new FileStream(filePath, fileMode, fileAccess);
            }
            // dont open the file if an exception is thrown
            catch (System.Exception)
            {
                stream = null;
            }
        }
    }
}
