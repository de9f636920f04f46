/*
 * Plain field bag for a history reload request; fromTime and toTime default to -1.
 */
using System;

namespace com.bravoro.zendetro.cash
{
	public class ReloadHistoryParams
	{
		public long fromTime = -1;
		public long toTime = -1;
		public int count;
		public EventHandler callBack;
		public string userPin;
		public string route;
		public bool LoadByPeriod;

	}
}
