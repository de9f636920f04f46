using System;

namespace com.bravoro.zendetro.commons.external
{
	/// <summary>
	/// What an external component may call on the platform: bind to an instrument, and read, write
	/// and call the script platform members by name.
	/// </summary>
	public interface IPlatformEngine
	{
		void SetParent(string instrumentName, int period);
		void SetParent(string instrumentName);
		Object GetProperty(string name);
		void SetProperty(string name, Object value);
		Object Invoke(string fullName, Object[] args);
		Object InvokeByShortName(string shortName, Object[] args);
	}
}
