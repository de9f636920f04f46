/*
 * Serves bar history from files in a local folder, acting as the history stream for the
 * trade-server emulator. SaveHistory writes a CashItem's bars to a randomly named temp file in
 * reverse order, appends the tail of any existing file for that symbol and period, then swaps the
 * temp file into its place. LoadHistory reads up to count bars from the start of that file and
 * rebuilds them in the original list order. GetHistory and BeginGetHistory go through
 * LoadHistoryCallback, and SendMessageToVendor calls LoadHistory directly. The folder path in
 * FHistoryDir is the only shared state: the constructor and SetParameters set it, and every load,
 * save and listing reads it again.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections;
using System.Threading;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using com.bravoro.zendetro;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;

namespace VeldeVo.Emulator
{
    public class GARRIVIKHistoryOfflineProcessor : IHistoryStream
    {
        private int FMode;

        /// <summary>
        /// Stays null when built through the parameterless constructor; LoadHistory then uses file
        /// names without a vendor suffix, and LoadHistoryCallback skips the reload notification.
        /// </summary>
        private TradeServerEmulator FOwner = null;
        /// <summary>
        /// Folder path as last set; GetHistoryFolder trims it and writes it back on each use, so it
        /// may differ from the value given to SetParameters by surrounding spaces.
        /// </summary>
        private string FHistoryDir;

        /// <summary>
        /// The single entry is used both as the Hashtable key and as the DynProperty caption for
        /// the folder setting, in GetParameters and SetParameters alike.
        /// </summary>
        private static string[] FVendorParameters = new string[] { "Offline data directory" };

        public int Mode {
            get { return FMode; }
            set
            {
                FMode = value;
            }
        }

        public virtual void InitRules(com.bravoro.zendetro.RulesSet rs)
        {
        }

        public GARRIVIKHistoryOfflineProcessor() : this(null)
        {
        }

        /// <summary>
        /// Defaults the folder to an "offline" subfolder beside the entry executable; when no entry
        /// assembly exists, as under some hosts, it falls back to the drive root.
        /// </summary>
        public GARRIVIKHistoryOfflineProcessor(TradeServerEmulator owner)
        {
            Assembly asmLocation = Assembly.GetEntryAssembly();
            if (asmLocation != null)
            {
                FHistoryDir = System.IO.Path.GetDirectoryName(asmLocation.Location) + @"\offline";
            }
            else
            {
                FHistoryDir = @"C:\";
            }

            FOwner = owner;
        }

        /// <summary>
        /// Keeps calling interval.CheckTime on the stream until it returns true, then reports where
        /// the stream stopped; any exception, including from CheckTime, yields -1 instead of a
        /// position.
        /// </summary>
        private long SavePartToTempFile(System.IO.FileStream fs, BaseInterval interval)
        {
            try
            {
                do
                {
                } while (!interval.CheckTime(fs));
                return fs.Position;
            }
            catch (System.Exception /*e*/)
            {
                return -1;
            }
        }

        /// <summary>
        /// Writes the list from its last element to its first, so the newest list entry ends up at
        /// the start of the file; LoadHistoryFromFile depends on this order. Any exception during
        /// writing returns false with the stream left open for the caller to close.
        /// </summary>
        private bool SaveHistoryToTempFile(System.IO.FileStream fs, ArrayList history)
        {
            try
            {
                for (int i = history.Count - 1; i >= 0; i--)
                {
                    ((BaseInterval)history[i]).ToStream(fs);
                }
                return true;
            }
            catch (System.Exception /*e*/)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads up to count records and inserts each one at the front, which undoes the reversed
        /// write order. Example: [a,b,c] is saved as c,b,a; with count 2 the reads give [c], then
        /// [b,c], so the caller gets the last two list entries in their original order. A count of
        /// zero or less, or a null from BaseInterval.Read, ends the loop early.
        /// </summary>
        private ArrayList LoadHistoryFromFile(System.IO.FileStream fs, int count, int type)
        {
            ArrayList history = new ArrayList();
            if (count > 0)
            {
                BaseInterval interval = null;
                do
                {
                    if ((interval = BaseInterval.Read(fs)) != null)
                        history.Insert(0, interval);
                    if (interval == null)
                        break;
                } while (--count > 0);
            }
            return history;
        }

        private ArrayList LoadHistoryFromFile(System.IO.FileStream fs, int count, int type, long fromTime)
        {
            return new ArrayList();
        }

        /// <summary>
        /// Builds a name of 6 to 11 characters, because (int)(NextDouble()*6) ranges from 0 to 5.
        /// Each character is lowercase about 40% of the time, uppercase about 40% and a digit
        /// otherwise. The letter range stops at 'y'/'Y', since 25*NextDouble() truncates to at most
        /// 24. A typical result is "aK3pQz.tmp".
        /// </summary>
        private string GetTempFileName()
        {
            Random rnd = new Random();
            int len = 6 + (int)(rnd.NextDouble() * 6);
            string result = "";
            for (int i = 0; i < len; i++)
            {
                double dblValue = rnd.NextDouble();
                if (dblValue < 0.4)
                {
                    result += (char)(97 + (byte)(25 * rnd.NextDouble()));
                }
                else if (dblValue > 0.6)
                {
                    result += (char)(65 + (byte)(25 * rnd.NextDouble()));
                }
                else 
                {
                    result += (char)(48 + (byte)(10 * rnd.NextDouble()));
                }
            }
            return result + ".tmp";
        }

        /// <summary>
        /// Turns any open failure, such as a missing file or a locked file, into null, so callers
        /// test for null instead of catching.
        /// </summary>
        private System.IO.FileStream OpenFileStream(string fileName, System.IO.FileMode fileMode, System.IO.FileAccess fileAccess)
        {
            try
            {
                return System.IO.File.Open(fileName, fileMode, fileAccess);
            }
            catch (System.Exception /*e*/)
            {
                return null;
            }
        }

        /// <summary>
        /// Flush and Close sit in separate try blocks, so a failed flush still lets the handle be
        /// released.
        /// </summary>
        private void CloseFileStream(System.IO.FileStream fs)
        {
            try
            {
                fs.Flush();
            }
            catch (System.Exception /*e*/)
            {
            }

            try
            {
                fs.Close();
            }
            catch (System.Exception /*e*/)
            {
            }
        }

        /// <summary>
        /// Copies everything from the current position of origFs to the end, in chunks of up to
        /// 65535 bytes, until Read returns 0; the position left by the caller decides which part of
        /// the old file is kept.
        /// </summary>
        private bool SaveHistoryPartToEndOfFile(System.IO.FileStream origFs, System.IO.FileStream tempFs)
        {
            byte[] buffer = new byte[65535];
            int len = 0;
            try
            {
                do
                {
                    len = origFs.Read(buffer, 0, 65535);
                    if (len > 0)
                    {
                        tempFs.Write(buffer, 0, len);
                    }
                } while (len > 0);
                return true;
            }
            catch (System.Exception /*e*/)
            {
                return false;
            }
        }

        private bool DeleteFile(string fileName)
        {
            try
            {
                System.IO.File.Delete(fileName);
                return true;
            }
            catch (System.Exception /*e*/)
            {
                return false;
            }
        }

        /// <summary>
        /// File.Move throws when the target already exists, which is why SaveHistory deletes the
        /// old file before renaming the temp file onto its name.
        /// </summary>
        public bool RenameFile(string fileName, string newFileName)
        {
            try
            {
                System.IO.File.Move(fileName, newFileName);
                return true;
            }
            catch (System.Exception /*e*/)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns null when the path is blank or the folder cannot be created, and otherwise
        /// returns the full path with a trailing backslash. For example, "C:\data\offline" comes
        /// back as "C:\data\offline\", which callers join directly to file names.
        /// </summary>
        protected string GetHistoryFolder()
        {
            FHistoryDir = FHistoryDir != null ? FHistoryDir.Trim() : "";
            if (FHistoryDir == "")
            {
                return null;
            }

            DirectoryInfo defDir = null;
            if (!Directory.Exists(FHistoryDir))
            {
                try
                {
                    defDir = Directory.CreateDirectory(FHistoryDir);
                }
                catch (System.Exception /*e*/)
                {
                    defDir = null;
                }
            }
            else
            {
                defDir = new DirectoryInfo(FHistoryDir);
            }
            if (defDir == null)
            {
                return null;
            }

            string result = defDir.FullName;
            if (result[result.Length - 1] != '\\')
            {
                result += '\\';
            }
            return result;
        }

        /// <summary>
        /// Forms names like "EUR_USD(TT).60" from symbol "EUR/USD", period 60 and vendor "TT"; a
        /// period of -1 gives "EUR_USD(TT).minus1". The slash is replaced because it cannot appear
        /// in a file name.
        /// </summary>
        protected string GetFileName(string symbolName, int period, string vendorName)
        {
            symbolName = symbolName.Replace("/", "_") + "(" + vendorName + ")";
            if (period < 0)
            {
                symbolName += ".minus" + (-period);
            }
            else
            {
                symbolName += "." + period;
            }
            return symbolName;
        }

        /// <summary>
        /// Same naming scheme as GetFileName but with no "(vendor)" part, for example "EUR_USD.60";
        /// LoadHistory uses it when no owner is set.
        /// </summary>
        private string GetHistoryFileName(string symbol, int period)
        {
            symbol = symbol.Replace("/", "_");
            if (period < 0)
            {
                symbol += ".minus" + (-period);
            }
            else
            {
                symbol += "." + period;
            }
            return symbol;
        }

        /// <summary>
        /// Reverses the naming scheme. "EUR_USD(TT).minus1" gives symbol "EUR/USD(TT)" and period
        /// -1, so the vendor suffix stays part of the symbol, and every underscore turns into a
        /// slash. Temp files such as "aK3pQz.tmp" fail because "tmp" is not a number, which keeps
        /// them out of Symbols and Periods.
        /// </summary>
        private bool TryParseFileName(string pFileName, ref string symbol, ref int period)
        {
            if (pFileName == null)
            {
                return false;
            }
            string[] result1 = pFileName.Split(new char[] { '.' });
            if (result1.Length < 2)
            {
                return false;
            }

            symbol = "";
            if (result1.Length >= 1)
            {
                string[] result2 = result1[0].Split(new char[] { '(' });
                symbol = result2[0].Replace("_", "/");
                if (result2.Length >= 2)
                {
                    symbol = symbol + "(" + result2[1];
                }
            }

            int factor = 1;
            if (result1[1].StartsWith("minus"))
            {
                factor = -1;
                result1[1] = result1[1].Replace("minus", "");
            }
            // After "minus" is stripped, the remaining digits are parsed and the sign is applied;
            // a non-numeric part resets period to 0 and rejects the name.
            if (int.TryParse(result1[1], out period))
            {
                period = factor * period;
            }
            else
            {
                period = 0;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rescans the folder on every read. When GetHistoryFolder returns null, Directory.GetFiles
        /// throws inside the try, so the result is an empty array, not an exception.
        /// </summary>
        public string[] Symbols
        {
            get
            {
                string historyDir = GetHistoryFolder();
                if (historyDir != "")
                {
                    string[] files = null;
                    try
                    {
                        files = Directory.GetFiles(historyDir);
                    }
                    catch (System.Exception /*e*/)
                    {
                        files = null;
                    }
                    if (files != null)
                    {
                        List<string> result = new List<string>();

                        foreach (string file in files)
                        {
                            string fileName = System.IO.Path.GetFileName(file);
                            string symbol = "";
                            int period = 0;
                            // The same symbol saved under several periods is listed once.
                            if (TryParseFileName(fileName, ref symbol, ref period) && !result.Contains(symbol))
                            {
                                result.Add(symbol);
                            }
                        }

                        if (result.Count > 0)
                        {
                            return result.ToArray();
                        }
                        else
                        {
                            return new string[] { };
                        }
                    }
                }

                return new string[] { };
            }
        }

        /// <summary>
        /// Collects distinct periods across all symbols in the folder, so a period is listed even
        /// if only one symbol has a file for it.
        /// </summary>
        public int[] Periods
        {
            get
            {
                string historyDir = GetHistoryFolder();
                if (historyDir != "")
                {
                    string[] files = null;
                    try
                    {
                        files = Directory.GetFiles(historyDir);
                    }
                    catch (System.Exception /*e*/)
                    {
                        files = null;
                    }
                    if (files != null)
                    {
                        List<int> result = new List<int>();

                        foreach (string file in files)
                        {
                            string fileName = System.IO.Path.GetFileName(file);
                            string symbol = "";
                            int period = 0;
                            if (TryParseFileName(fileName, ref symbol, ref period) && !result.Contains(period))
                            {
                                result.Add(period);
                            }
                        }

                        if (result.Count > 0)
                        {
                            return result.ToArray();
                        }
                        else
                        {
                            return new int[] { };
                        }
                    }
                }

                return new int[] { };
            }
        }

        /// <summary>
        /// Custom items and empty histories count as success without touching disk. A missing
        /// folder, a failed temp write or a failed copy returns false.
        /// </summary>
        public bool SaveHistory(CashItem cashItem, string connectionName)
        {
            if (cashItem.IsCustom)
            {
                return true;
            }

            ArrayList history = cashItem.ToArrayList();
            if (history.Count == 0)
            {
                return true;
            }

            // The first list entry is the reference for deciding where the kept part of the old
            // file starts.
            BaseInterval checkInterval = (BaseInterval)history[0];

            //save to history dir
            string historyDir = GetHistoryFolder();
            if (historyDir == null)
            {
                return false;
            }

            //save to temporary file
            string tempFile = GetTempFileName();
            System.IO.FileStream tempFS = OpenFileStream(historyDir + tempFile, System.IO.FileMode.Create, System.IO.FileAccess.Write);
            if (tempFS != null)
            {
                if (!SaveHistoryToTempFile(tempFS, history))
                {
                    CloseFileStream(tempFS);
                    return false;
                }

                string fileName = GetFileName(cashItem.Symbol, cashItem.Period, connectionName);
                System.IO.FileStream origFS = OpenFileStream(historyDir + fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                if (origFS != null)
                {
                    // Advances origFs for as long as CheckTime on the reference entry returns
                    // true; the bytes from where it stops to the end are appended after the new
                    // bars.
                    do
                    {
                    } while (checkInterval.CheckTime(origFS));

                    if (!SaveHistoryPartToEndOfFile(origFS, tempFS))
                    {
                        CloseFileStream(origFS);
                        CloseFileStream(tempFS);
                        return false;
                    }
                    CloseFileStream(origFS);
                    // The old file must be gone before the rename, because the move onto an
                    // existing name throws.
                    DeleteFile(historyDir + fileName);
                }
                // The temp stream is closed before the move so the file is no longer held open;
                // when no old file existed, the temp file simply takes the target name.
                CloseFileStream(tempFS);
                return RenameFile(historyDir + tempFile, historyDir + fileName);
            }
            return false;
        }

        /// <summary>
        /// Returns null only when no folder is available, and an empty list when the file cannot be
        /// opened. Otherwise it returns up to count bars taken from the start of the file.
        /// </summary>
        public virtual ArrayList LoadHistory(string symbol, int historyType,
                                             int period, int count, long fromTime)
        {
            BaseApplication.BreakPointForLateBound();

            string historyDir = GetHistoryFolder();
            if (historyDir == null)
            {
                return null;
            }

            // The emulator's own reader finds the files saved under its vendor name.
            string sHistoryFileName = FOwner != null ? GetFileName(symbol, period, FOwner.VendorName) : GetHistoryFileName(symbol, period);
            System.IO.FileStream fs = OpenFileStream(historyDir + sHistoryFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            if (fs != null)
            {
                // A fromTime of 0 selects the count-based reader; GetHistory and BeginGetHistory
                // always build their requests with 0 here.
                ArrayList result = fromTime == 0 ? LoadHistoryFromFile(fs, count, historyType) : LoadHistoryFromFile(fs, count, historyType, fromTime);
                CloseFileStream(fs);
                return result;
            }
            return new ArrayList();
        }

        /// <summary>
        /// Raises RECEIVE before the load and SEND after it, around the disk read. When a non-empty
        /// result comes back and the owner is not being destroyed, the owner is told about the last
        /// bar in the list. The history callback runs only for a non-null result, so with no usable
        /// folder an asynchronous caller never hears back.
        /// </summary>
        private void LoadHistoryCallback(object o)
        {
            DataRequestParam dataParam = (DataRequestParam)o;
            CallOnMsgSndRcv(MessageType.RECEIVE);
            dataParam.rawData = LoadHistory(dataParam.symbol, dataParam.itemType, dataParam.period, dataParam.count, dataParam.from);
            if (dataParam.rawData != null)
            {
                ArrayList historyData = (ArrayList)dataParam.rawData;
                if (historyData.Count > 0 && FOwner != null && !FOwner.IsBeingDestroyed)
                {
                    FOwner.OnHistoryReload(dataParam.symbol, (BaseInterval)historyData[historyData.Count - 1]);
                }
                dataParam.rawData = historyData;
            }
            CallOnMsgSndRcv(MessageType.SEND);

            if (dataParam.rawData != null && dataParam.historyCallback != null)
            {
                dataParam.historyCallback((ArrayList)dataParam.rawData);
            }
        }

        /// <summary>
        /// Returns true at once; the load and the callback then run on a thread-pool thread, so the
        /// callback must not assume the caller's thread.
        /// </summary>
        public bool BeginGetHistory(string symbol, int historyType, int period, int count,
                                    long from, HistoryCallbackDelegate callBack)
        {
            DataRequestParam dataParam = new DataRequestParam(symbol, period, historyType,
                                                              count, 0, callBack);
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.LoadHistoryCallback), dataParam);

            return true;
        }

        /// <summary>
        /// Runs the same path as BeginGetHistory on the caller's thread and returns whatever
        /// LoadHistory produced, including null when there is no folder.
        /// </summary>
        public ArrayList GetHistory(string symbol, int historyType, int period, int count,
                                    long from, ReloadHistoryParams historyParams)
        {
            DataRequestParam dataParam = new DataRequestParam(symbol, period, historyType,
                                                              count, 0, null);

            LoadHistoryCallback(dataParam);
            return (ArrayList)dataParam.rawData;
        }

        /// <summary>
        /// Expects message["LoadHistory"] to hold a Hashtable with symbol (string), itemType,
        /// period and count (int) and from (long). The unboxing casts throw if an entry is missing
        /// or has another type. The loaded list replaces the request table under the same key, so
        /// the caller reads the result from the message it passed in.
        /// </summary>
        public virtual void SendMessageToVendor(Hashtable message)
        {
            if (message != null && message.ContainsKey("LoadHistory"))
            {
                Hashtable param = message["LoadHistory"] as Hashtable;
                if (param != null)
                {
                    string symbol = (string)param["symbol"];
                    int itemType = (int)param["itemType"];
                    int period = (int)param["period"];
                    int count = (int)param["count"];
                    long from = (long)param["from"];
                    message["LoadHistory"] = LoadHistory(symbol, itemType, period, count, from);
                }
            }
        }

        protected virtual void OnVendorMessage(Hashtable message)
        {
            if (FVendorMessage != null)
                FVendorMessage(this, message);
        }

        /// <summary>
        /// Adding and removing handlers are synchronized on the instance, so subscribers from
        /// different threads do not lose each other's handlers.
        /// </summary>
        private event VendorMessageDelegate FVendorMessage;
        public event VendorMessageDelegate VendorMessage
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                FVendorMessage += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                FVendorMessage -= value;
            }
        }

        public string SendTextMessage(string message, string pin)
        {
            return "Not supported";
        }

        /// <summary>
        /// Calls the callback synchronously on the caller's thread with the fixed reply; a null
        /// callback does nothing.
        /// </summary>
        public void BeginSendTextMessage(string message, string pin, SendMessageDelegate callBack)
        {
            if (callBack != null)
            {
                callBack(this, SendTextMessage(message, pin));
            }
        }

        public string SendXmlMessage(string message)
        {
            return "Not implemented";
        }

        public void BeginSendXmlMessage(string message, SendMessageDelegate callBack)
        {
            if (callBack != null)
            {
                callBack(this, SendXmlMessage(message));
            }
        }

        protected virtual void CallOnMsgSndRcv(MessageType msgType)
        {
            if (FOnMessageSndRcv != null)
                FOnMessageSndRcv(this, msgType);
        }

        private event MessageSndRcvDelegate FOnMessageSndRcv;
        public event MessageSndRcvDelegate OnMessageSndRcv
        {
            add
            {
                FOnMessageSndRcv += value;
            }
            remove
            {
                if (FOnMessageSndRcv != null)
                    FOnMessageSndRcv -= value;
            }
        }

        public virtual void AddListener(IMessageListener listener) { }

        public virtual void RemoveListener(IMessageListener listener) { }

        /// <summary>
        /// Always reports a live connection, because the data comes from local files.
        /// </summary>
        public bool Connected { get { return true; } }

        public string VendorName { get { return "PFSFD"; } }

        /// <summary>
        /// Raises OnConnect on the calling thread and reports success.
        /// </summary>
        public bool Connect(Hashtable parameters)
        {
            if (FOnConnect != null)
                FOnConnect(this);
            return true;
        }

        public void Disconnect()
        {
            if (FOnDisconnect != null)
                FOnDisconnect(this);
        }

        /// <summary>
        /// Symbols and Periods are recomputed here from the folder, so every call scans the disk.
        /// The folder appears as an editable folder-name property under the "History" group.
        /// </summary>
        public virtual Hashtable GetParameters()
        {
            Hashtable result = new Hashtable();
            result["symbols"] = Symbols;
            result["periods"] = Periods;
            result["sessionId"] = "0";
            result["pin"] = 0;
            result["role"] = 0;
            result[FVendorParameters[0]] = new DynProperty(FVendorParameters[0], FHistoryDir, DynProperty.FOLDERNAME, "History");
            return result;
        }

        /// <summary>
        /// Accepts either a plain "offlineDir" string or the DynProperty under the vendor key; when
        /// both are present the DynProperty wins because it is applied second. The new folder takes
        /// effect on the next GetHistoryFolder call, and existing files are not moved.
        /// </summary>
        public virtual void SetParameters(Hashtable pTable)
        {
            if (pTable.ContainsKey("offlineDir"))
            {
                FHistoryDir = (string)pTable["offlineDir"];
            }
            if (pTable.ContainsKey(FVendorParameters[0]))
            {
                FHistoryDir = ((DynProperty)pTable[FVendorParameters[0]]).Value.ToString();
            }
        }

        public bool EnableReconnect
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public int ReconnectInterval
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        private event ConnectStateDelegate FOnDisconnect;
        public event ConnectStateDelegate OnDisconnect
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                FOnDisconnect += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                FOnDisconnect -= value;
            }
        }

        private event ConnectStateDelegate FOnConnect;
        public event ConnectStateDelegate OnConnect
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                FOnConnect += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                FOnConnect -= value;
            }
        }

        public bool IsForex(string symbol)
        {
            return false;
        }

        public bool IsOption(string symbol)
        {
            return false;
        }

        public bool IsFutures(string symbol)
        {
            return false;
        }

        public void Dispose()
        {
        }
    }
}
namespace VeldeVo.Emulator
{
    /// <summary>
    /// Carries one history request across the thread-pool hop into LoadHistoryCallback and brings
    /// the loaded list back in rawData. Count, from and the callback are fixed at construction.
    /// </summary>
    internal class DataRequestParam
    {
        private string FSymbol = "";
        private int FPeriod = 0;
        private int FItemType = 0;
        private int FCount = 0;
        private long FFrom = 0;
        private object FResult = null;
        private HistoryCallbackDelegate FHistoryCallback = null;

        public string symbol
        {
            set
            {
                FSymbol = value;
            }
            get
            {
                return FSymbol;
            }
        }
        public int period
        {
            set
            {
                FPeriod = value;
            }
            get
            {
                return FPeriod;
            }
        }
        public int itemType
        {
            set
            {
                FItemType = value;
            }
            get
            {
                return FItemType;
            }
        }
        public int count
        {
            get
            {
                return FCount;
            }
        }
        public long from
        {
            get
            {
                return FFrom;
            }
        }
        /// <summary>
        /// Holds the LoadHistory result: null when no folder exists, otherwise an ArrayList,
        /// possibly empty.
        /// </summary>
        public object rawData
        {
            set
            {
                FResult = value;
            }
            get
            {
                return FResult;
            }
        }
        public HistoryCallbackDelegate historyCallback
        {
            get
            {
                return FHistoryCallback;
            }
        }

        public DataRequestParam(string symbol, int period, int itemType, int count, long from,
                                HistoryCallbackDelegate histCallback)
        {
            FHistoryCallback = histCallback;
            FSymbol = symbol;
            FPeriod = period;
            FItemType = itemType;
            FCount = count;
            FFrom = from;
        }
    }
}
