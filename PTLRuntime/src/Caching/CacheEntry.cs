/*
 * Holds a keyed message with the UTC time it was last set, and converts it to and from a
 * three-line text form: ToString writes key, time and message on separate lines, and the string
 * constructor reads them back in that order.
 */
using System;

namespace Caching
{
  /// <summary>
  /// Keyed message with a timestamp.
  /// </summary>
  internal struct CacheEntry
  {
    #region Fields
    private string _key;
    private DateTime _time;
    private string _message;
    #endregion

    #region Constructors

    internal CacheEntry(string name, string value)
    {
      _key = name;
      _message = value;
      _time = System.DateTime.UtcNow;
    }

    /// <summary>
    /// Needs at least three lines, or indexing throws; anything after a third newline is dropped.
    /// </summary>
    internal CacheEntry(string node)
    {
      string[] lines = node.Split('\n');
      _key = lines[0];
      _time = System.DateTime.Parse(lines[1]);
      _message = lines[2];
    }

    #endregion

    #region Properties
    internal string Name
    {
      get { return _key; }
    }

    internal string Value
    {
      get { return _message; }
      // A new value also renews the time stamp.
      set { _message = value; _time = System.DateTime.UtcNow; }
    }

    internal DateTime Time
    {
      get { return _time; }
    }
    #endregion

    #region Methods
    public override string ToString()
    {
      return _key + "\n" + _time.ToString() + "\n" + _message;
    }
    #endregion
  }
}
