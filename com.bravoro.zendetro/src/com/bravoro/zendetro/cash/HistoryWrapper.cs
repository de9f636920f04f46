/*
 * Presents a sparse dictionary of BaseInterval bars as a dense series of Count slots, each Period
 * minutes long. Only non-empty bars are stored. Reading a missing slot yields a fresh interval
 * whose borders are slot 0's LeftTime plus index times Period. Slot 0 is the time anchor: the
 * History getter builds it from the first stored slot when it is absent, and Insert at index 0
 * always stores it. Add and Insert lengthen the series, and the AlignTo methods put placeholder
 * bars in front so the series starts at a given time, midnight or Monday.
 */
using System;
using System.Collections.Generic;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.cash
{
	public class HistoryWrapper
	{
		/// <summary>
		/// DateTime ticks are 100 ns, so one minute is 60 × 10,000,000 ticks; every border
		/// calculation multiplies Period by this.
		/// </summary>
		private const long TICKS_PER_MINUTE = 600000000L;

		/// <summary>
		/// Keyed by slot index. Empty bars are never kept, so keys can have gaps and Count can
		/// exceed the number of entries. The caller's dictionary is kept by reference, so changes
		/// made on either side show on the other.
		/// </summary>
		private Dictionary<int, BaseInterval> intervals;
		/// <summary>
		/// Slot length in minutes. It stays 0 until set, which gives zero-width synthesized borders
		/// and makes the division in AlignTo throw.
		/// </summary>
		private int period;
		private int count;

		/// <summary>
		/// When slot 0 is missing, this getter writes a synthesized slot 0 into the dictionary,
		/// stepping back i periods from the first stored slot i. Example: Period 5 and first stored
		/// slot 3 starting at 10:15 give a slot 0 spanning 10:00–10:05.
		/// </summary>
		public Dictionary<int, BaseInterval> History
		{
			get
			{
				if (Count > 0 && !this.intervals.ContainsKey(0))
				{
					for (int i = 1; i < Count; i++)
					{
						if (this.intervals.ContainsKey(i))
						{
							BaseInterval bi1 = this.intervals[i];
							long start = bi1.LeftTime.Ticks - Period * TICKS_PER_MINUTE * i;
							long end = start + Period * TICKS_PER_MINUTE;
							BaseInterval bi2 = new BaseInterval();
							bi2.Period = Period;
							bi2.SetNewBorders(start, end);
							this.intervals[0] = bi2;
							break;
						}
					}
				}
				return this.intervals;
			}
		}

		public int Period
		{
			get
			{
				return period;
			}
			set
			{
				this.period = value;
			}
		}

		public HistoryWrapper(Dictionary<int, BaseInterval> history, int count)
		{
			this.count = count;
			this.intervals = history;
		}

		public int Count
		{
			get
			{
				return this.count;
			}
		}

		/// <summary>
		/// Reading a gap returns a new interval bordered from slot 0 but does not store it. If slot
		/// 0 is also absent, both of its borders are 0.
		/// </summary>
		public BaseInterval this[int index]
		{
			get
			{
				if (index < 0 || index >= this.count)
				{
					throw new ArgumentOutOfRangeException(string.Format("HistoryWrapper::get_this[{0}]", index));
				}
				BaseInterval ret = this.intervals.ContainsKey(index) ? this.intervals[index] : null;
				if (ret == null)
				{
					ret = new BaseInterval();
					ret.Period = Period;
					long start, end;
					GetTimeBordersForIndex(index, out start, out end);
					ret.SetNewBorders(start, end);
				}
				return ret;
			}
			set
			{
				if (index < 0 || index >= this.count)
				{
					throw new ArgumentOutOfRangeException(string.Format("HistoryWrapper::set_this[{0}]", index));
				}
				// An empty bar removes the slot instead of being stored, which keeps the
				// dictionary sparse. A null value throws here.
				if (value.IsEmpty)
				{
					if (this.intervals.ContainsKey(index))
					{
						this.intervals.Remove(index);
					}
				}
				else
				{
					this.intervals[index] = value;
				}
			}
		}

		/// <summary>
		/// The count parameter is the slot index. Example: slot 0 at 10:00, Period 15 and index 4
		/// give 11:00 to 11:15.
		/// </summary>
		void GetTimeBordersForIndex(int count, out long begin, out long end)
		{
			BaseInterval ret = this.intervals.ContainsKey(0) ? this.intervals[0] : null;
			if (ret != null)
			{
				begin = ret.LeftTime.Ticks + Period * TICKS_PER_MINUTE * count;
				end = begin + Period * TICKS_PER_MINUTE;
			}
			else
			{
				begin = 0;
				end = 0;
			}
		}

		/// <summary>
		/// An empty bar only lengthens the series and leaves a gap at the new last slot.
		/// </summary>
		public void Add(BaseInterval value)
		{
			if (value.IsEmpty)
			{
				count++;
			}
			else
			{
				this.intervals[this.count++] = value;
			}
		}

		/// <summary>
		/// Count is raised first so the indexer accepts the new last index. Shifting from the end
		/// backward moves each slot before it is overwritten. Slot 0 is then written straight to
		/// the dictionary, so the anchor exists even for an empty bar, and this happens only after
		/// the shift has read the old slot 0.
		/// </summary>
		public void Insert(int index, BaseInterval value)
		{
			this.count++;
			for (int i = Count - 2; i >= index; i--)
			{
				this[i + 1] = this[i];
			}
			if (index == 0)
			{
				this.intervals[0] = value;
			}
			else
			{
				this[index] = value;
			}
		}

		/// <summary>
		/// Integer division keeps whole periods only. Example: Period 60, startPoint 00:00 and slot
		/// 0 at 03:30 prepend 3 bars; a startPoint less than one period before slot 0, or after it,
		/// prepends none. The same interval instance, bordered at startPoint, goes into every new
		/// slot.
		/// </summary>
		public void AlignTo(System.DateTime startPoint)
		{
			Dictionary<int, BaseInterval> hstr = this.History;
			if (hstr.Count > 0)
			{
				System.DateTime barBegin = hstr[0].LeftTime;
				long timeDiff = barBegin.Ticks - startPoint.Ticks;
				int barCount = (int)(timeDiff / (Period * TICKS_PER_MINUTE));
				if (barCount > 0)
				{
					BaseInterval bi = new BaseInterval();
					long start = startPoint.Ticks;
					long end = start + Period * TICKS_PER_MINUTE;
					bi.Period = Period;
					bi.SetNewBorders(start, end);
					for (int i = 0; i < barCount; i++)
					{
						Insert(0, bi);
					}
				}
			}
		}

		public void AlignToDay(bool toLocalTime, int serverOffset)
		{
			Dictionary<int, BaseInterval> hstr = this.History;
			if (hstr.Count > 0)
			{
				DateTime barBegin = hstr[0].LeftTime;
				// Midnight of slot 0's date is passed through Utils.getLocalTime with the caller's
				// flag and offset before aligning.
				DateTime dayBegin = new System.DateTime(barBegin.Year, barBegin.Month, barBegin.Day, 0, 0, 0, 0);
				AlignTo(Utils.getLocalTime(dayBegin, toLocalTime, serverOffset));
			}
		}

		public void AlignToWeek(bool toLocalTime, int serverOffset)
		{
			Dictionary<int, BaseInterval> hstr = this.History;
			if (hstr.Count > 0)
			{
				System.DateTime barBegin = hstr[0].LeftTime;
				System.DateTime weekBegin = new System.DateTime(barBegin.Year, barBegin.Month, barBegin.Day, 0, 0, 0, 0);
				// DayOfWeek counts Sunday as 0; remapping it to 7 makes Monday the week start.
				// Example: Wednesday (3) moves back 2 days and Sunday moves back 6.
				int wkDay = (int)weekBegin.DayOfWeek;
				if (wkDay == 0)
				{
					wkDay = 7;
				}
				weekBegin = weekBegin.AddDays(1 - wkDay);
				AlignTo(Utils.getLocalTime(weekBegin, toLocalTime, serverOffset));
			}
		}
	}
}
