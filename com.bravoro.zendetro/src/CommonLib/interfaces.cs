using System;
using com.bravoro.zendetro.message;

namespace CommonLib {
	

	/// <summary>
	/// Summary description for IBufferedProcessor.
	/// </summary>
	public interface IBufferedProcessor : IDisposable {
		bool Enabled {get; set;}
		void ClearBuffer();
		int Push(object what);
		int Push(System.Collections.ArrayList list);
		event ProcessEventDelegate Process;
		int State { get; }
	}

	/// <summary>
	/// Summary description for delegate type(s).
	/// </summary> 
	public delegate void EventDelegate();
	public delegate void ProcessEventDelegate(object message);
	/// <summary>
	/// Values are 0 to 3 in listed order. They are not powers of two, so they cannot be combined as
	/// bits.
	/// </summary>
	public enum ServiceFlags { qsfLevelOne, qsfLevelTwo, qsfOptions, qsfTimeAndSales }
}
