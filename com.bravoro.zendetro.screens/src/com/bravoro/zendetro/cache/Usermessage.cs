/*
 * Turns a TextMessage into a four-column table row: time, sender, recipient and text. The
 * constructor resolves sender and recipient names through the message's DataCache. It appends a
 * vendor tag to the id and names when several connections share a parent cache. Listeners
 * registered on the row are called synchronously whenever Content is set. Column values, labels,
 * sorting and column parameters all index the same fixed 0 to 3 range.
 */
using System;
using System.Collections;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.xmlmessage;

namespace com.bravoro.zendetro.cache
{
  public class Usermessage : BaseItem, com.bravoro.zendetro.gui.element.ITableItem
  {
    private string id;
    private DateTime received;
    public string from;
    private string targetStr;
    public virtual string ItemId
    {
      get { return id; }
    }

    private string content = "";

    /// <summary>
    /// Registered listeners for fireUpdate. addItemListener prevents duplicates, so each listener
    /// is notified at most once per update.
    /// </summary>
    private ArrayList listeners = new ArrayList(10);
    /// <summary>
    /// Static, so the resource lookups run once per type, not per row. Its four entries set
    /// ColumnCount and the valid column range 0 to 3.
    /// </summary>
    private static ColumnParams[] sessionColums =
            new ColumnParams[]
                {
                    new ColumnParams("messages_session.time", Resources.getResource("messages_session.time"), 
                                     Resources.getResource("messages_session.time.descr"), 150, 10, false, true, true),
                    new ColumnParams("messages_session.from", Resources.getResource("messages_session.from"),
                                     Resources.getResource("messages_session.from.descr"), 100, 0, false, true, true),
                    new ColumnParams("messages_session.to", Resources.getResource("messages_session.to"),
                                     Resources.getResource("messages_session.to.descr"), 100, 0, false, true, true),
                    new ColumnParams("messages_session.text", Resources.getResource("messages_session.text"),
                                     Resources.getResource("messages_session.text.descr"), 300, 0, false, true, true)
                };
    public bool getEditable(int column, ref object initValue, ref int dynPropType, ref string[] variants, ref bool enableEditVariants, ref int presicion, ref decimal increment, ref bool isButton, ref decimal min, ref decimal max, ref bool autoApply, Hashtable rulesTable)
    {
      return false;
    }

    public virtual string Id
    {
      get { return id; }
    }
    public virtual DateTime Received
    {
      get { return received; }
    }
    public virtual string Content
    {
      get { return content; }
      // Notifies listeners on every assignment, even when the text is unchanged.
      set { content = value; fireUpdate(); }
    }

    public virtual int ColumnCount(Hashtable rulesTable)
    {
      return sessionColums.Length;
    }
    private TextMessage message;

    public Usermessage(TextMessage message, SessionSettings sesSett)
      : base(sesSett)
    {
      string vendorPrefix = "";
      // The prefix is added only when the message has a cache, that cache has a parent
      // multi-cache, and that parent is not single-connection. For example, VendorName "V1" with
      // message Id "17" gives the id "17(V1)", and an unknown sender becomes "dealer(V1)".
      if (message.DataCache != null && message.DataCache.ParentMultiCache != null && !message.DataCache.ParentMultiCache.IsSingleConnection)
      {
        vendorPrefix = "(" + message.DataCache.VendorName + ")";
      }
      this.message = message;
      this.id = message.Id + vendorPrefix;
      String from = "";
      String target = "";

      // A Pin of "-1" is treated as everyone, so the sender shows as "ALL" plus the prefix. Any
      // other pin is looked up as a user.
      if (message.Pin != "-1")
      {
        // With no DataCache the user is unknown, as in the vendor test above.
        User user = message.DataCache != null ? message.DataCache.getUserById(message.Pin) : null;
        if (user != null) from = user.FullLogin;
        else from = "dealer"+vendorPrefix;
      }
      else
      {
        from = "ALL"+vendorPrefix;
      }

      // The recipient follows the same rule as the sender, using TargetPin.
      if (message.TargetPin != "-1")
      {
        User user = message.DataCache != null ? message.DataCache.getUserById(message.TargetPin) : null;
        if (user != null) target = user.FullLogin;
        else target = "dealer"+vendorPrefix;
      }
      else
      {
        target = "ALL"+vendorPrefix;
      }

      this.received = message.Time;
      this.from = from;
      this.targetStr = target;
      this.content = message.Text;
    }
    /// <summary>
    /// Leaves message null, so column 0 of a row made this way throws in getColumnLabel and getValue.
    /// </summary>
    public Usermessage()
      : base(null)
    {
    }
    /// <summary>
    /// Listeners are called in the order they were added. A listener that adds or removes listeners
    /// inside updateItem makes the ArrayList enumerator throw InvalidOperationException.
    /// </summary>
    public virtual void fireUpdate()
    {
      System.Collections.IEnumerator iter = listeners.GetEnumerator();
      while (iter.MoveNext())
      {
        IItemListener listener = (IItemListener)iter.Current;
        listener.updateItem(this);
      }
    }
    public virtual void remove()
    {
    }

    public virtual void addItemListener(IItemListener listener)
    {
      if (!listeners.Contains(listener))
        listeners.Add(listener);
    }
    public virtual void removeItemListener(IItemListener listener)
    {
      if (listeners.Contains(listener))
        listeners.Remove(listener);
    }

    #region ITableItem Members

    public virtual string getColumnLabel(int column, Hashtable rulesTable, out Object o)
    {
      o = null;
      switch (column)
      {
        // The receive time is converted to local time using the session settings and the message's
        // cache, then formatted by DateTime.ToString in the current culture.
        case 0: return Utils.getLocalTime(received, sessionSettings, message.DataCache).ToString();
        case 1: return from;
        case 2: return targetStr;
        case 3: return content;
        default:
          throw new ArgumentException("Illegal column number for Message: " + column);
      }
    }


    #endregion

    #region ITableItem Members

    public virtual object getValue(int column, Hashtable rulesTable)
    {
      switch (column)
      {
        // Returns the unformatted DateTime, unlike getColumnLabel, so callers get a comparable
        // value.
        case 0: return Utils.getLocalTime(received, sessionSettings, message.DataCache);
        case 1: return from;
        case 2: return targetStr;
        case 3: return content;
        default:
          throw new ArgumentException("Illegal column number for Message: " + column);
      }
    }

    #endregion

    #region IHasOption Members

    public virtual int compareTo(int column, object obj)
    {
      // A row of another type throws InvalidCastException here. A null row passes the cast and
      // then fails at el2.Received.
      Usermessage el2 = (Usermessage)obj;

      switch (column)
      {
        case 0:
          // Equal receive times are broken by an ordinal id comparison, so the order is
          // deterministic. For example, ids "10" and "9" order "10" first, because '1' sorts
          // before '9'.
          if (this.received.Ticks > el2.Received.Ticks) return 1;
          else if (this.received.Ticks < el2.Received.Ticks) return -1;
          else return string.CompareOrdinal(ItemId, el2.ItemId);
        case 1:
          return string.CompareOrdinal(from, el2.from);
        case 2:
          return string.CompareOrdinal(targetStr, el2.targetStr);
        case 3:
          return string.CompareOrdinal(content, el2.Content);
        default:
          throw new ArgumentException("Illegal column number for News: " + column);
      }
    }

    #endregion

    #region ITableItem Members

    protected virtual string GetHeaderValue(int column)
    {
      // The array holds one entry, so only column 0 is valid here.
      return sessionHeaderValues[column];
    }

    protected virtual string GetHeaderColumnLabel(int column)
    {
      return Resources.getResource(this.GetHeaderValue(column));
    }
    private string[] sessionHeaderValues =
            new string[]
                {
                    ""
                };


    #endregion

    #region ITableItem Members

    private bool isHeader;

    public bool IsHeader
    {
      get { return isHeader; }
      set { isHeader = value; }
    }

    #endregion

    #region ITableItem Members


    public ColumnParams GetColumnParams(int i, Hashtable rulesTable)
    {
      // Any i outside 0 to 3 throws IndexOutOfRangeException.
      return sessionColums[i];
    }

    #endregion
  }
}
