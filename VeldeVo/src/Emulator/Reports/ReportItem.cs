/*
 * Stores a report entry's owner login and creation time, and lets callers test whether an entry
 * belongs to a login within a date window.
 */
using System;
using CommonLib;

namespace VeldeVo.Emulator.Reports
{
    // Report structure for serialization 
    [Serializable]
    public class ReportItem
    {
        internal readonly string login;
        internal readonly DateTime createdDate;

        protected internal ReportItem(string login, DateTime createdDate)
        {
            this.login = login;
            this.createdDate = createdDate;
        }        

        internal string Account { get { return login; } }
        internal DateTime Time { get { return createdDate; } }

        protected internal virtual bool IsEqual(DateTime startDate, DateTime endDate, string login)
        {
            // Both date bounds are inclusive. Only the stored login is lowercased, so the caller
            // must pass a lowercase login: a stored "Demo" matches "demo" but not "Demo".
            return createdDate >= startDate && createdDate <= endDate && this.login.ToLower() == login;
        }
    }
}
