/*
 * Describes a named resource with a key and a file path, and can hold the file's bytes in memory.
 * LoadResource reads a file into a MemoryStream, and SaveResource writes that data back out,
 * creating the directory if needed. Both report success as a bool and swallow exceptions. The path
 * goes through Utils.SetPathParameter on set and Utils.GetPathParameter on get, and the
 * parameterless overloads use it. The loaded bytes and the reload flag are not serialized.
 */
using System;
using System.IO;
using com.bravoro.zendetro.cache;

namespace com.bravoro.zendetro.util
{
    [Serializable]
    public class ResourceDescriptor
    {
        private String name = "";
        private String key = "";
        private string fileName = "";
        /// <summary>
        /// After deserialization wasReloaded is false and resource is null, so CheckResource
        /// reports false until a reload.
        /// </summary>
        [NonSerialized]
        private bool wasReloaded = false;
        [NonSerialized]
        private MemoryStream resource = null;
        /// <summary>
        /// Assigns through the FileName setter, so the stored path has already passed through
        /// Utils.SetPathParameter.
        /// </summary>
        public ResourceDescriptor(string name, string key, string fileName)
        {
            this.Name = name;
            this.Key = key;
            this.FileName = fileName;
        }
        public String Name
        {
            get { return name; }
            set { this.name = value; }
        }

        public String Key
        {
            get { return key; }
            set { this.key = value; }
        }
        public String FileName
        {
            get { return Utils.GetPathParameter(fileName); }
            set { this.fileName = Utils.SetPathParameter(value); }
        }
        public bool CheckResource
        {
            get
            {
                return resource != null;
            }
        }
        public bool WasReloaded
        {
            get
            {
                return wasReloaded;
            }
            set
            {
                wasReloaded = value;
            }
        }

        public MemoryStream Resource
        {
            get
            {
                return resource;
            }
            set
            {
                resource = value;
            }
        }
        /// <summary>
        /// On any exception resource becomes null and false is returned, so data loaded earlier is
        /// dropped.
        /// </summary>
        public bool LoadResource(String fileName)
        {
            bool res = false;
            FileStream fin = null;
            try
            {
                fin = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                MemoryStream mout = new MemoryStream();
                byte[] buff = new byte[40960];
                int len = 0;
                // Read returns 0 at end of file; each chunk is written with its actual length, so
                // a short last read adds no padding.
                while ((len = fin.Read(buff, 0, 40960)) > 0)
                {
                    mout.Write(buff, 0, len);
                }
                // The stream's position is left at the end of the data; SaveResource uses
                // GetBuffer and Length, so it does not rely on the position.
                resource = mout;
                res = true;
            }
            catch (Exception)
            {
                 resource = null;
            }
            finally
            {
                if (fin != null)
                    fin.Close();
            }
            return res;
        }

        public bool LoadResource()
        {
            return LoadResource(FileName);
        }
        public bool SaveResource(String fileName)
        {
            bool res = false;
            // With nothing loaded, no file is touched and false is returned.
            if (resource != null)
            {
                FileStream fout = null;
                try
                {
                    string dir = Path.GetDirectoryName(fileName);
                    // A bare file name has an empty directory part, so no directory is created for
                    // it.
                    if (!String.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }

                    // FileMode.Create replaces an existing file.
                    fout = new FileStream(fileName, FileMode.Create, FileAccess.Write);
                    // GetBuffer can be longer than the data, so only Length bytes are written.
                    byte[] buff = resource.GetBuffer();
                    fout.Write(buff, 0, (int)resource.Length);
                    fout.Flush();
                    res = true;
                }
                catch (Exception)
                {
                }
                finally
                {
                    if(fout != null)
                        fout.Close();
                }
            }
            return res;
        }

        public bool SaveResource()
        {
            return SaveResource(FileName);
        }
    }
}
