/*
 * Computes MACD as the fast moving average minus the slow one (buffer 0) and a signal line that is
 * an exponential average of that difference (buffer 1). Two inner iMAEx indicators share this
 * indicator's parent and are advanced bar by bar and quote by quote before the difference is
 * taken. Refresh rebuilds both of them and the signal history before the base refresh.
 */
using System;

namespace com.bravoro.zendetro.cash.indicators
{
  [Serializable]
  public class iMACDEx: iBuildInIndicator
  {
    private int fastMaPeriod = 12;
    public int FastMaPeriod {
      get {
        return fastMaPeriod;
      }
    }

    private int slowMaPeriod = 26;
    public int SlowMaPeriod {
      get {
        return slowMaPeriod;
      }
    }

    private int signalPeriod = 9;
    public int SignalPeriod {
      get {
        return signalPeriod;
      }
    }
    /// <summary>
    /// One signal value per bar, with the last slot for the current bar.
    /// </summary>
    private ExpandDoubleVector fSignalAlertCalcVector;
    private iMAEx fMa;
    private iMAEx fSlowMa;

    public iMACDEx(int fastMaPeriod, int slowMaPeriod, int signalPeriod, PriceType priceType):base(2) {
      this.fastMaPeriod = fastMaPeriod;
      this.slowMaPeriod = slowMaPeriod;
      this.signalPeriod = signalPeriod;
      this.PriceType = priceType;
      fSignalAlertCalcVector = new ExpandDoubleVector();
      fMa = new iMAEx(fastMaPeriod, 1, 0, PriceType);
      fSlowMa = new iMAEx(slowMaPeriod, 1, 0, PriceType);
      fMa.Parent = Parent;
      fSlowMa.Parent = Parent;
    }

    public override string Name {
      get {
        return "iMACDEx";
      }
      set {
      }
    }

    public override string Key {
      get {
        // The periods and the price type are appended without separators; periods 12, 26 and 9
        // append '12269' before the price type name.
        return base.Key + FastMaPeriod + SlowMaPeriod + SignalPeriod + PriceType;
      }
    }

    public override CashItem Parent {
      get {
        return base.Parent;
      }
      set {
        base.Parent = value;
        // Forwarded so the inner averages read the same data as this indicator.
        fMa.Parent = value;
        fSlowMa.Parent = value;
      }
    }
    
    public override void Refresh(int count)
    {
      fSignalAlertCalcVector = new ExpandDoubleVector();
      fMa = new iMAEx(fastMaPeriod, 1, 0, PriceType);
      fSlowMa = new iMAEx(slowMaPeriod, 1, 0, PriceType);
      fMa.Parent = Parent;
      fSlowMa.Parent = Parent;
      base.Refresh(count);
    }

    public override void NextBar(bool callBound) {
      // The inner averages advance first, so their values cover the new bar by the time OnQuote
      // runs.
      fMa.NextBar(callBound);
      fSlowMa.NextBar(callBound);
      // One slot per bar; OnQuote overwrites the last slot with the current signal value.
      fSignalAlertCalcVector.Add(0);
      base.NextBar(callBound);
    }

    private double GetFastAndSlowValue(double eSpecifyQTYInc) {
      // EMA step with alpha 2/(SignalPeriod+1): for 9, alpha is 0.2, so a previous value of 1.0
      // and a new value of 2.0 give 1.0 + 0.2*(2.0-1.0) = 1.2. It reads the slot before the last,
      // so NextBar must have added at least two slots.
      double iAvgPrev = fSignalAlertCalcVector[fSignalAlertCalcVector.Length - 1 - 1];
      double iAvg = (iAvgPrev +
              (2.0 / (SignalPeriod + 1)) *
              (eSpecifyQTYInc - iAvgPrev));
      fSignalAlertCalcVector[fSignalAlertCalcVector.Length - 1] = iAvg;
      return iAvg;
    }

    public override void OnQuote(bool callBound) {
      fMa.OnQuote(callBound);
      fSlowMa.OnQuote(callBound);

      int currenCount = Count;
      // Values are written only once there are more bars than the longer period, e.g. 27 bars for
      // 12 and 26; before that, both buffers keep whatever they held.
      if (Math.Max(fastMaPeriod, slowMaPeriod) < currenCount) {
        double Ma = fMa.GetValue();
        double SlowMa = fSlowMa.GetValue();
        double Result = Ma - SlowMa;
        double lastEma = this.GetFastAndSlowValue(Result);
        SetValue(0, 0, Result);
        SetValue(1, 0, lastEma);
      }
    }

  }
}
