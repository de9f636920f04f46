/*
 * Sends timestamped log lines through System.Diagnostics.Trace into a UTF-8 file, using one static
 * instance that Start creates. The constructor first tries the Interserver subfolder of the
 * ApplicationData folder, then the entry assembly's folder, and turns logging off when neither
 * file opens. A Windows Forms timer flushes Trace every ten seconds. PauseLog closes the file, and
 * ResumeLog reopens it only in the entry assembly's folder.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Text;

namespace CommonLib.Logs
{
	/// <summary>
	/// Summary description for Logger.
	/// </summary>
	public class Logger
	{
		private StreamWriter writer;
		private TextWriterTraceListener fileTraceListener;
		private Timer timer;
		private string fileName = "";

		string GetAppDataPath(string fileName)
		{
			try
			{
				return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Interserver\\" + fileName;
			}
			catch(Exception) { return ""; }
		}

		string GetLocalPath(string fileName)
		{
			try
			{
				string path = Assembly.GetEntryAssembly().Location;
				return Path.GetDirectoryName(path) + "\\" + fileName;
			}
			catch(Exception) { return ""; }
		}

		/// <summary>
		/// Returns null instead of throwing when the folder is missing or opening fails. An
		/// existing file is appended to, not overwritten.
		/// </summary>
		private StreamWriter StreamFileWriter(string path)
		{
			try
			{
				if(Directory.Exists(Path.GetDirectoryName(path)))
					return new StreamWriter(path, File.Exists(path), Encoding.UTF8);
			}
			catch(Exception) { }
			return null;
		}

		private Logger(string fileName)
		{
			if(fileName == null || fileName.Length <= 0)
			{
				validLogging = false;
				return;
			}

			this.fileName = fileName;
			writer = null;
			string path = GetAppDataPath(fileName);
			if( path.Length > 0 )
				writer = StreamFileWriter(path);
			if(writer == null)
			{
				path = GetLocalPath(fileName);
				if(path.Length > 0)
					writer = StreamFileWriter(path);
			}

			if(writer == null)
			{
				validLogging = false;
				return;
			}

			// Trace.Listeners is process-wide, so this file also receives Trace output written
			// anywhere else in the process.
			fileTraceListener = new TextWriterTraceListener(writer);
			Trace.Listeners.Add(fileTraceListener);
			// Tick is raised through the Windows Forms message loop, so the periodic flush runs
			// only while the thread that created the logger pumps messages.
			timer = new Timer();
			timer.Tick += new EventHandler(timerCallback);
			timer.Interval = 10000;
			timer.Start();
			validLogging = true;
		}

		bool validLogging = true;

		public void PauseLog()
		{
			validLogging = false;
			if(fileTraceListener != null)
			{
				fileTraceListener.Close();
				Trace.Listeners.Remove(fileTraceListener);
				fileTraceListener = null;
			}
			if(writer != null)
				writer.Close();
			writer = null;
		}

		public void ResumeLog()
		{
			if(writer != null) return;
			writer = StreamFileWriter(GetLocalPath(fileName));
			if(writer == null) return;
			fileTraceListener = new TextWriterTraceListener(writer);
			Trace.Listeners.Add(fileTraceListener);
			validLogging = true;
		}

		public static Logger FInstance = null;

		/// <summary>
		/// 
		/// </summary>
		/// <param name="fileName"></param>
		public static void Start(string fileName)
		{
			FInstance = new Logger(fileName);
		}

		public static void Stop()
		{
			// dispose stops the timer and flushes Trace only when a timer was created; the file
			// and the listener stay open.
			if(FInstance != null)
			{
				FInstance.dispose();
			}
		}


		private static bool systemConsoleWriteLine = true;

		public static bool SystemConsoleWriteLine
		{
			get { return systemConsoleWriteLine; }
			set { systemConsoleWriteLine = value; }
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="message"></param>
		public static void WriteLog(string message, params object[] args)
		{
			try
			{
				if(FInstance == null || !FInstance.validLogging)
					return;
				// Placeholders are replaced by plain text substitution, not string.Format: "x={0}"
				// with args {5} becomes "x=5", while {0:N2} is left untouched. A null argument
				// throws inside the try, so that whole line is dropped.
				if(args != null)
				{
					for(int i = 0; i < args.Length; i++)
						message = message.Replace("{" + i + "}", args[i].ToString());
				}

				if(systemConsoleWriteLine)
				{
					DateTime dt = DateTime.Now;
					Console.WriteLine( dt.ToString() + "  " + message);
				}
				Trace.WriteLine(DateTime.Now.ToString() + "  " + message);
				Trace.Flush();
			}
			catch(Exception ex)
			{ ex.ToString(); }
		}

		private void dispose()
		{
			if(timer!=null)
			{
				try
				{
					timer.Stop();
					timer.Dispose();
				}
				catch(Exception)
				{
					WriteLog("Timer trown exception ! Yob tvoyu mat...");
				}
				try {
					Trace.Flush();
				}
				catch(Exception)
				{
				}
			}

		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void timerCallback(object sender, EventArgs e)
		{
			if(validLogging)
			{
				try
				{
					Trace.Flush();
				}
				catch( Exception ){}
			}
		}
	}
}
