/*
 * Base record for report entries: it holds who owns the entry and when it was made. Both are fixed
 * by the constructor and exposed read-only, so subclasses supply them through base(...).
 */
using System;
using static com.bravoro.zendetro.TestApplication;
using VeldeVo.Emulator.FX;

namespace VeldeVo.Emulator.Reports
{
    [Serializable]
    class ReportItem
    {
        private DateTime m_DateTime;
        private User m_owner;

        internal DateTime DateTime
        {
            get { return m_DateTime; }
        }

        internal User Owner
        {
            get { return m_owner; }
        }

        internal ReportItem(User usr, DateTime date)
        {
            m_DateTime = date;
            m_owner = usr;
        }
    }
}
