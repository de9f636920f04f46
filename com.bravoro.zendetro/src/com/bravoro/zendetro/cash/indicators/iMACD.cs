/*
 * MACD on close prices: it fixes the price type of iMACDEx to Close and reports its own name.
 */
using System;

namespace com.bravoro.zendetro.cash.indicators
{
  [Serializable]
  public class iMACD : iMACDEx
  {

    public iMACD(int fastMaPeriod, int slowMaPeriod, int signalPeriod):base( fastMaPeriod,  slowMaPeriod,  signalPeriod, PriceType.Close)
    {
    }

    public override string Name {
      get
      {
        return "iMACD";
      }
      set
      {
      }
    }   
  }
}
