/*
 * Keeps the list of chart periods, in minutes with 0 for ticks, that a chart may use, and turns
 * them into display names. Group flags are expanded into fixed period sets by GetPeriod and added
 * or removed one period at a time, with duplicates skipped on add. GetValidPeriod snaps a
 * requested period onto the list, and the name methods map each standard period to a resource key
 * or short label.
 */
using System;
using System.Collections.Generic;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.commons.chart
{
    public class AllowedPeriods
    {
        /// <summary>
        /// Shared instance built from AllowedPeriodsGroups.All; since it is static and mutable,
        /// allow or forbid calls on it affect every user of Default.
        /// </summary>
        public static readonly AllowedPeriods Default = new AllowedPeriods(AllowedPeriodsGroups.All);
        /// <summary>
        /// Kept in insertion order and never sorted; GetValidPeriod and the separator logic give
        /// sensible results only when it is ascending.
        /// </summary>
        List<int> percs;

        public AllowedPeriods()
        {
            percs = new List<int>();
        }

        /// <summary>
        /// Periods are appended as given, without the duplicate check that AllowPeriod applies.
        /// </summary>
        public AllowedPeriods(params int[] periods):this()
        {
            percs.AddRange(periods);
        }

        public AllowedPeriods(AllowedPeriodsGroups groups): this()
        {
            AllowPeriod(groups);
        }

        /// <summary>
        /// Each set flag appends its fixed periods, groups in ascending order. Example: Intraday
        /// plus Day yields 1, 5, 15, 30, 60, 240, 1440.
        /// </summary>
        protected int[] GetPeriod(AllowedPeriodsGroups group)
        {
            List<int> list = new List<int>();
            if ((group & AllowedPeriodsGroups.Tick) != 0)
            {
                list.AddRange(new int[]{0});
            }
            if ((group & AllowedPeriodsGroups.Intraday) != 0)
            {
                list.AddRange(new int[] { 1, 5, 15, 30, 60, 240 });
            }
            if ((group & AllowedPeriodsGroups.Day) != 0)
            {
                list.AddRange(new int[] { 1440 });
            }
            if ((group & AllowedPeriodsGroups.Daily) != 0)
            {
                list.AddRange(new int[] { 10080, 43200 });
            }
            if ((group & AllowedPeriodsGroups.Year) != 0)
            {
                list.AddRange(new int[] { 518400 });
            }
            return list.ToArray();
        }
        /// <summary>
        /// Determines is allowed a certain period
        /// </summary>
        public bool IsAllowed(int period)
        {
            return percs.Contains(period);
        }
        /// <summary>
        /// Returns all allowed periods
        /// </summary>
        public int[] AllAllowedPeriods()
        {
            return percs.ToArray();
        }
        /// <summary>
        /// Returns valid period, if not allowed a nearby allowed period will be returned.
        /// </summary>
        public int GetValidPeriod(int period)
        {
            if (IsAllowed(period))
            {
                return period;
            }
            if (percs.Count == 0)
            {
                return -1;
            }
            for (int i = 0; i < percs.Count; i++)
            {
                if (percs[i] > period)
                {
                    if (i <= 0)
                    {
                        return percs[i];
                    }
                    else
                    {
                        return percs[i - 1];
                    }
                }
            }
            return percs[percs.Count - 1];
        }

        /// <summary>
        /// Wraps this instance in a Hashtable under the single key AllowedPeriods.
        /// </summary>
        public System.Collections.Hashtable AllowedPeriodsTable() {
            System.Collections.Hashtable table = new System.Collections.Hashtable();
            table["AllowedPeriods"] = this;
            return table;
        }

        /// <summary>
        /// Unknown periods fall back to the custom key; the text comes from Resources.getResource.
        /// </summary>
        public string GetFullName(int period)
        {
            string resKey = "";
            switch (period)
            {
                case 0:
                    resKey = "chart.tic.1tic.name";
                    break;
                case 1:
                    resKey = "chart.tic.1min.name";
                    break;
                case 5:
                    resKey = "chart.tic.5min.name";
                    break;
                case 15:
                    resKey = "chart.tic.15min.name";
                    break;
                case 30:
                    resKey = "chart.tic.30min.name";
                    break;
                case 60:
                    resKey = "chart.tic.1hour.name";
                    break;
                case 240:
                    resKey = "chart.tic.4hour.name";
                    break;
                case 1440:
                    resKey = "chart.tic.1day.name";
                    break;
                case 10080:
                    resKey = "chart.tic.week.name";
                    break;
                case 43200:
                    resKey = "chart.tic.month.name";
                    break;
                case 518400:
                    resKey = "chart.tic.year.name";
                    break;
                default:
                    resKey = "chart.tic.custom";
                    break;
            }
            return Resources.getResource(resKey);
        }
        public string[] AllAllowedPeriodsFullNames(bool addSeparator)
        {
            List<String> names = new List<string>();
            for (int i = 0; i < percs.Count; i++)
            {
                int period = percs[i];
                names.Add(GetFullName(period));
                if (addSeparator)
                {
                    // A dash follows any period of 240 or less whose next entry is at least 1440,
                    // so with separators the array no longer lines up index by index with
                    // AllAllowedPeriods. Example: 60, 240, 1440 gives three names plus a dash
                    // after the 240 name.
                    if (period <= 240 && i < percs.Count - 1 && percs[i + 1] >= 1440)
                    {
                        names.Add("-");
                    }
                }
            }
            return names.ToArray();
        }

        public string GetShortName(int period)
        {
            switch (period)
            {
                case 0:
                    return "Ticks";
                case 1:
                    return "1M";
                case 5:
                    return "5M";
                case 15:
                    return "15M";
                case 30:
                    return "30M";
                case 60:
                    return "1H";
                case 240:
                    return "4H";
                case 1440:
                    return "1D";
                case 10080:
                    return "1W";
                // Monthly also maps to 1M, the same label as one minute.
                case 43200:
                    return "1M";
                case 518400:
                    return "1Y";
            }
            return Resources.getResource("chart.tic.custom");
        }

        public string[] AllAllowedPeriodsShortNames
        {
            get
            {
                // Same order as the internal list.
                string[] ret = new string[percs.Count];
                for (int i = 0; i < percs.Count; i++)
                {
                    ret[i] = GetShortName(percs[i]);
                }
                return ret;
            }
        }
        /// <summary>
        /// Allow a single period
        /// </summary>
        /// <returns>True if allowed successfully. false if the period is already allowed.</returns>
        public bool AllowPeriod(int period)
        {
            if (!percs.Contains(period))
            {
                percs.Add(period);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Allow periods within the group
        /// </summary>
        public void AllowPeriod(AllowedPeriodsGroups group)
        {
            int[] list = GetPeriod(group);
            for (int i = 0; i < list.Length; i++)
            {
                AllowPeriod(list[i]);
            }
        }
        /// <summary>
        /// Fore a single period
        /// </summary>
        public bool ForbidePeriod(int period)
        {
            if (percs.Contains(period))
            {
                // Removes one occurrence; a duplicate added through the params constructor would
                // remain.
                percs.Remove(period);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Fores periods within the group
        /// </summary>
        public void ForbidePeriod(AllowedPeriodsGroups group)
        {
            // Forbids each period of the group; periods not present are ignored.
            int[] list = GetPeriod(group);
            for (int i = 0; i < list.Length; i++)
            {
                ForbidePeriod(list[i]);
            }
        }
    }

}
