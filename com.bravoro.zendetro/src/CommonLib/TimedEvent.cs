/*
 * Runs a callback once after a delay on a background thread, unless the instance is disposed
 * first. DoEvent creates the instance, adds it to the shared FEventList and starts it. The thread
 * waits on FDisposed for up to FTimeOut milliseconds, removes the instance from the list, and
 * fires the callback only if Dispose has not set the flag.
 */
#region Using

using System;
using System.Collections;
using System.Threading;

#endregion

namespace CommonLib
{
	/// <summary>
	/// Summary description for TimedEvent.
	/// </summary>
	public class TimedEvent : IDisposable
	{
		/// <summary>
		/// Holds each instance created by DoEvent until it fires or is disposed.
		/// </summary>
		public static ArrayList FEventList = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList());

		private int FTimeOut;
		private ManualResetEvent FDisposed;
		private EventDelegate FEvent;
		
		private bool disposed;

		protected virtual void OnEvent()
		{
			if(FEvent != null) FEvent();
		}

		public TimedEvent(int timeOut, EventDelegate eventDelegate)
		{
			FEvent = eventDelegate;
            this.FDisposed = new System.Threading.ManualResetEvent(false); 
			FTimeOut = timeOut;
		}

		public virtual void Start()
		{
            System.Threading.Thread runThread = new System.Threading.Thread(new ThreadStart(InternalEvent));
            runThread.IsBackground = true;
            runThread.Start();
		}

		private void InternalEvent()
		{
			// Returns early as soon as Dispose sets the event.
			FDisposed.WaitOne(FTimeOut, false);
			FEventList.Remove(this);
			if(!disposed) OnEvent();
		}

		public void Dispose()
		{
			disposed = true;
			FDisposed.Set();
			FEventList.Remove(this);
		}
		
		public static void DoEvent(int timeOut, EventDelegate eventDelegate)
		{
		    TimedEvent e = new TimedEvent(timeOut, eventDelegate);
			FEventList.Add(e);
			e.Start();
		}
	}
}
