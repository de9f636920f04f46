using System;
using System.Collections;
using CommonLib.Net;

namespace VELBEREL.Senders
{
    /// <summary>
    /// It keeps base data senders: assigned by the SenderConnectionManager.
    /// Senders query for quotes from availiable quote sources in turn.
    /// Thus we could make a balance for QSs query traffic.
    /// Also when new quote source is added all senders out of SCM are queried
    /// by the QS at once - we should avoid this.
    /// Also when TCP/IP socket is detected as defective or broken
    /// the relevant sender is being deactivated, but those sender - QS
    /// pairs remain mapped in SCM.
    /// </summary>
    public class SendersCollection : IDisposable
    {
        private ArrayList qscons = new ArrayList();

        public SendersCollection()
        {
        }

        public void SetAllSourcesEnabledProperty(bool enabled)
        {
            for (int i = 0; i < this.Count; i++)
            {
                // The indexer returns null for an index that a concurrent removal made invalid,
                // and that case is skipped.
                SenderConnection conn = this[i];
                if (conn != null)
                {
                    conn.Enabled = enabled;
                }
            }
        }

        /// <summary>
        /// move to next sender in global sender array
        /// </summary>
        /// <param name="what">last selected sender</param>
        /// <returns>next sender</returns>
        public virtual SenderConnection GetNext(SenderConnection what)
        {
            int i;
            SenderConnection ret;
            lock (qscons)
            {
                if (qscons.Count == 0)
                {
                    return null;
                }

                i = qscons.IndexOf(what);
                if (i == -1)
                {
                    return null;
                }

                if (i == qscons.Count - 1)
                {
                    ret = qscons[0] as SenderConnection;
                }
                else
                {
                    ret = qscons[i + 1] as SenderConnection;
                }
            }
            return ret;
        }

        public virtual bool Add(SenderConnection what)
        {
            bool ret;
            lock (qscons)
            {
                if (!qscons.Contains(what))
                {
                    qscons.Add(what);
                    ret = true;
                }
                else
                    ret = false;
            }
            return ret;
        }

        public virtual bool Remove(SenderConnection what)
        {
            bool ret;
            lock (qscons)
            {
                if (qscons.Contains(what))
                {
                    qscons.Remove(what);
                    ret = true;
                }
                else
                    return false;
            }
            return ret;
        }

        public virtual bool RemoveDisposing(SenderConnection what)
        {
            bool ret;
            lock (qscons)
            {
                // Disposes the connection inside the lock and then removes it.
                if (qscons.Contains(what))
                {
                    IDisposable disposing = what as IDisposable;
                    if (disposing != null)
                    {
                        disposing.Dispose();
                    }
                    qscons.Remove(what);
                    ret = true;
                }
                else
                    return false;
            }
            return ret;
        }

        public virtual void Clear()
        {
            lock (qscons)
            {
                qscons.Clear();
            }
        }

        public virtual void ClearDisposing()
        {
            int i;
            lock (qscons)
            {
                for (i = 0; i < qscons.Count; i++)
                {
                    IDisposable disposable = qscons[i] as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                qscons.Clear();
            }
        }

        /// <summary>
        /// Out-of-range reads give null, and out-of-range writes are ignored.
        /// </summary>
        public virtual SenderConnection this[int index]
        {
            get
            {
                SenderConnection ret;
                lock (qscons)
                {
                    ret = (index >= 0 && index < qscons.Count) ? qscons[index] as SenderConnection : null;
                }
                return ret;
            }
            set
            {
                lock (qscons)
                {
                    if (index >= 0 && index < qscons.Count)
                    {
                        qscons[index] = value;
                    }
                }
            }
        }

        public virtual bool IsPresent(SenderConnection what)
        {
            return qscons.Contains(what);
        }

        public int Count
        {
            get
            {
                int ret;
                lock (qscons)
                {
                    ret = qscons.Count;
                }
                return ret;
            }
        }
        #region IDisposable Members

        public void Dispose()
        {
            ClearDisposing();
        }

        #endregion
    }
}
