/*
 * Keeps one settings object per instrument class (forex, stocks, options, futures) and turns
 * symbol names into instrument messages built from them. The constructor fills the table through
 * the overridable CreateTypeSettings. GetSettingsByName asks the stream which class a symbol
 * belongs to and looks that class up, and GetInstrumentMessage builds a message from the match.
 * The other accessors hand out the stored objects, cloned copies inside a Hashtable, or one type
 * message per class.
 */
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using System;
using System.Collections;
using System.Collections.Generic;

namespace com.bravoro.zendetro.cache
{
  public class BaseITSContainer
  {
    /// <summary>
    /// Keyed by instrument class, so it holds at most one settings object per class;
    /// CreateTypeSettings fills it.
    /// </summary>
    protected Dictionary<BaseInstrumentType, BaseInstrumentTypeSettings> FTypeSettings;
    private IBaseStream fStream;

    protected BaseInstrumentTypeSettings GetSettingsByName(string symbol) {
      // The checks run forex, then futures, then options, so a symbol the stream reports as both
      // forex and option resolves to forex; a symbol matching none of them is treated as stocks.
      BaseInstrumentType type = BaseInstrumentType.Stocks;

      if (fStream.IsForex(symbol))
        type = BaseInstrumentType.Forex;
      else if (fStream.IsFutures(symbol))
        type = BaseInstrumentType.Futures;
      else if (fStream.IsOption(symbol))
        type = BaseInstrumentType.Options;

      // If a class was left out of the table, for example by an override, the caller gets null
      // rather than an exception.
      if (!FTypeSettings.ContainsKey(type)) return null;
      return FTypeSettings[type];
    }

    /// <summary>
    /// Returns the stored objects themselves, in dictionary enumeration order, so edits to them
    /// change this container's settings, unlike the cloned array from GetTypeSettings.
    /// </summary>
    public BaseInstrumentTypeSettings[] GetSettingsByType() {
      BaseInstrumentTypeSettings[] res = new BaseInstrumentTypeSettings[FTypeSettings.Count];
      FTypeSettings.Values.CopyTo(res, 0);
      return res;
    }

    public BaseInstrumentTypeSettings GetSettingsByType(BaseInstrumentType type) {
      if (!FTypeSettings.ContainsKey(type)) return null;
      return FTypeSettings[type];
    }

    public BaseITSContainer(IBaseStream stream) {
      fStream = stream;
      FTypeSettings = new Dictionary<BaseInstrumentType, BaseInstrumentTypeSettings>();
      // CreateTypeSettings is virtual, so a subclass override runs here before the subclass
      // constructor body; it can rely on fStream and the empty table but not on the subclass's own
      // fields.
      CreateTypeSettings();
    }

    protected virtual void CreateTypeSettings() {
      // Clearing first means a repeated call rebuilds the table rather than merging into it.
      FTypeSettings.Clear();

      BaseInstrumentTypeSettings forexSettings = new BaseInstrumentTypeSettings(BaseInstrumentType.Forex, 0.0001);			
      forexSettings.LotSize = 10000;
      forexSettings.DefaultLotsCount = 10;

      BaseInstrumentTypeSettings stocksSettings = new BaseInstrumentTypeSettings(BaseInstrumentType.Stocks, 0.01);			
      stocksSettings.DefaultLotsCount = 100;

      BaseInstrumentTypeSettings optionsSettings = new BaseInstrumentTypeSettings(BaseInstrumentType.Options);
      // Options and futures start from the stock settings through CopyTo, so stock values set
      // before this line carry over to them.
      stocksSettings.CopyTo(optionsSettings);

      BaseInstrumentTypeSettings futuresSettings = new BaseInstrumentTypeSettings(BaseInstrumentType.Futures);
      stocksSettings.CopyTo(futuresSettings);

      FTypeSettings[forexSettings.BaseInstrumentType] = forexSettings;
      FTypeSettings[stocksSettings.BaseInstrumentType] = stocksSettings;
      FTypeSettings[optionsSettings.BaseInstrumentType] = optionsSettings;
      FTypeSettings[futuresSettings.BaseInstrumentType] = futuresSettings;
    }
    
    public Hashtable GetTypeSettings() {

      Hashtable res = new Hashtable();

      BaseInstrumentTypeSettings[] settings = new BaseInstrumentTypeSettings[FTypeSettings.Count];
      FTypeSettings.Values.CopyTo(settings, 0);
      for (int i = 0; i < settings.Length; i++) {
        // Each slot is replaced by its Clone() result, so the array under the
        // InstrumentTypeSettings key holds the clones, not the stored instances.
        settings[i] = settings[i].Clone() as BaseInstrumentTypeSettings;
      }

      res["InstrumentTypeSettings"] = settings;
      return res;
    }

    public virtual InstrumentMessage GetInstrumentMessage(string name) {
      // A class with no settings here answers null, as for a name this container does not know.
      BaseInstrumentTypeSettings settings = GetSettingsByName(name);
      if (settings == null) return null;
      InstrumentMessage message = new InstrumentMessage();
      message.Name = name;
      message.LotSize = settings.LotSize;
      // The option lot size mirrors LotSize only for option symbols and is 0 for every other
      // symbol.
      message.LotSizeOptions = (fStream!=null && fStream.IsOption(name)) ? settings.LotSize : 0;
      message.PointSize = (float)settings.PriceInc;
      message.Precision = (byte)settings.Precision;
      // The enum's integer value serves as both sort key and type id, so every forex symbol gets
      // the same number.
      message.SortId = message.TypeId = (int)settings.BaseInstrumentType;
      message.SwapBuy = 0;
      message.SwapSell = 0;

      // Example: 'EUR/USD' splits into two parts, giving Exp1 'EUR' and Exp2 'USD'; 'AAPL' or a
      // three-part 'A/B/C' fails the two-part test, so Exp1 is the full name and Exp2 is 'USD'.
      string[] syms = message.Name.Split(new char[]{'/'});
      if(syms.Length == 2){
        message.Exp1 = syms[0];
        message.Exp2 = syms[1];
      }else{
        message.Exp1 = name;
        message.Exp2 = "USD";
      }
      if (fStream != null) {
        message.AllowOptions = fStream.IsOption(name);
      }
      message.AllowSpot = false;
      message.CalculateMarginType = 3;
      message.Descr = "";
      message.Divider = 1;
      message.HedgedMarginCallSize = 500;
      message.HoldMarginCallSize = 1;
      message.HoldMarginCallSize10 = 1;
      message.HoldMarginCallSize25 = 1;
      message.HoldMarginCallSize50 = 1;
      message.InitMarginCallSize = 1;
      message.InitMarginCallSize10 = 1;
      message.InitMarginCallSize25 = 1;
      message.InitMarginCallSize50 = 1;
      message.IsTradable = true;
      message.HistoryType = settings.HistoryType;
      return message;
    }

    public List<InstrumentTypeMessage> GetInstrumentTypeMessages() {
      List<InstrumentTypeMessage> list = new List<InstrumentTypeMessage>();
      foreach (BaseInstrumentType type in FTypeSettings.Keys) {
        // One message per class in the table, named by the enum member's name, with the enum's
        // integer value passed twice.
        InstrumentTypeMessage msg = new InstrumentTypeMessage(0, (int)type, type.ToString(), (int)type);
        list.Add(msg);
      }
      return list;
    }
  }
}
