namespace com.bravoro.zendetro.export.Dde {
/// <summary>
/// Contains the Item, Format and Data for an Advise link.
/// </summary>
public sealed class AdviseEventArgs {
    #region Fields

    private int format;
    /// <summary>
    /// Defaults to an empty string rather than null.
    /// </summary>
    private string item = "";
    /// <summary>
    /// Stays null until set.
    /// </summary>
    private byte[] data;

    #endregion // Fields

    #region Constructors

    /// <summary>
    /// Only this assembly creates instances; callers receive them filled in.
    /// </summary>
    internal AdviseEventArgs() {
    } // AdviseEventArgs()

    #endregion // Constructors

    #region Properties

    public string Item {
      get {
        return item;
      }
      set {
        this.item = value;
      } // (set)
    } // Item

    public int Format {
      get {
        return format;
      }
      set {
        this.format = value;
      } // (set)
    } // Format

    /// <summary>
    /// The data for the Advise link.  To determine the type of data cast
    /// the results to a type based on the Format property.
    /// </summary>
    public byte[] Data {
      get {
        return data;
      }
      set {
        this.data = value;
      } // (set)
    } // Data

    #endregion // Properties
} // AdviseEventArgs
} // End namespace.
