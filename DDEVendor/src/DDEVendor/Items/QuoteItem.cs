/*
 * Holds one instrument's DDE settings and its latest bid and ask as text. The constructor turns
 * the server and the two cell properties into a topic and an item for each side. DDEMsgProcessor
 * then reads the cells, matches advise updates by topic and item, and writes Bid, Ask and Time
 * back.
 */
using System;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.util;

namespace DDEVendor.Items
{
  public class QuoteItem
  {
    private String FSymbol;
    private String FServer;
    private String FBid;
    private String FAsk;
    private String FHigh;
    private String FLow;
    private DateTime FTime;
    private String FAskCell;
    private String FBidCell;
    /// <summary>
    /// Set by the first advise thread for this item, and cleared by a second one or after the wait,
    /// so DDEMsgProcessor sends one quote for updates that arrive close together.
    /// </summary>
    public bool _isSend = false;

    private String FAskKey;
    private String FBidKey;
    private String FAskTopic;
    private String FBidTopic;
    private bool FConnected;

    /// <summary>
    /// Default settings for a new instrument. A cell is written as "topic item", split at the
    /// last space.
    /// </summary>
    static public System.Collections.ArrayList DefaultProps
    {
      // A new list is built on each read, so a caller may change it freely.
      get
      {
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        result.Add(new DynProperty("Server", "EXCEL", DynProperty.STRING, "General"));
        result.Add(new DynProperty("Bid Cell", "[Workbook1.xls]Sheet1 R3C3", DynProperty.EXCEL_CELL, "General"));
        result.Add(new DynProperty("Ask Cell", "[Workbook1.xls]Sheet1 R3C4", DynProperty.EXCEL_CELL, "General"));
        return result;
      }
    }

    /// <summary>
    /// Empty item used by DDEMsgProcessor as the starting value when an update matches no
    /// instrument.
    /// </summary>
    public QuoteItem()
    {
    }

    public QuoteItem(String symbol, System.Collections.ArrayList props)
    {
      FSymbol = symbol;

      // Each property is read in its own try, so a missing or bad Server still leaves the cells
      // parsed.
      try { Server = (String)DynProperty.getPropValue(props, "Server"); } catch (Exception) { }

      try
      {
        String cell = (String)DynProperty.getPropValue(props, "Bid Cell");
        // For example, "[Workbook1.xls]Sheet1 R3C3" gives BidTopic "[Workbook1.xls]Sheet1" and
        // BidKey "R3C3"; a cell with no space leaves both null.
        int split = cell.LastIndexOf(' ');
        // Split at the last space, so a topic containing a space, such as a workbook name with a
        // space, is kept whole.
        if (split >= 0)
        {
          BidTopic = cell.Substring(0, split);
          BidKey = cell.Substring(split + 1);
        }
      }
      catch (Exception) { }
      try
      {
        String cell = (String)DynProperty.getPropValue(props, "Ask Cell");
        int split = cell.LastIndexOf(' ');
        if (split >= 0)
        {
          AskTopic = cell.Substring(0, split);
          AskKey = cell.Substring(split + 1);
        }
      }
      catch (Exception) { }


    }
    #region GETTERS AND SETTERS

    public String Server
    {
      get { return FServer; }
      set { FServer = value; }
    }
    public String BidKey
    {
      get { return FBidKey; }
      set { FBidKey = value; }
    }

    public String AskKey
    {
      get { return FAskKey; }
      set { FAskKey = value; }
    }

    public String BidTopic
    {
      get { return FBidTopic; }
      set { FBidTopic = value; }
    }

    public String AskTopic
    {
      get { return FAskTopic; }
      set { FAskTopic = value; }
    }

    public String Symbol
    {
      get { return FSymbol; }
      set { FSymbol = value; }
    }

    /// <summary>
    /// Stored as text and parsed to float only when a quote message is built.
    /// </summary>
    public String Bid
    {
      get { return FBid; }
      set { FBid = value; }
    }

    public String Ask
    {
      get { return FAsk; }
      set { FAsk = value; }
    }

    public String High
    {
      get { return FHigh; }
      set { FHigh = value; }
    }

    public String Low
    {
      get { return FLow; }
      set { FLow = value; }
    }

    public DateTime Time
    {
      get { return FTime; }
      set { FTime = value; }
    }

    #endregion
  }

}
