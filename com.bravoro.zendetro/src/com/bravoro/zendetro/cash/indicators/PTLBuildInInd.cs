/*
 * Three built-in indicators, each setting one value per quote from its parent series, and only
 * when a parent is attached. iOVB keeps a running volume total steered by the direction of the
 * price. iBullsPower subtracts a moving average inherited from iBearsPower from the high. iAD
 * weights volume by where the close sits against the open within the bar's range.
 */
namespace com.bravoro.zendetro.cash.indicators {
    public class iOVB : iBuildInIndicator {
        public iOVB(PriceType priceType):base(1) {
            this.PriceType=priceType;
        }
        public override string Name {
            get {
                return "iOVB";
            }
            set {}
        }
        public override string Key {
            get {
                // Appending the price type keeps keys distinct for instances of this indicator
                // built on different price types.
                string key =  base.Key + PriceType;
                return key;
            }
        }
        public override void OnQuote(bool callBound) {
            if(Parent!=null) {
                int index = Count;
                double p = GetPrice(PriceType);
                double pPrior = GetPrice(PriceType, 1);
                double val = GetValue(1);
                // A price rise against the price one step back adds the volume at index Count-1 to
                // the previous value GetValue(1), a fall subtracts it, and an unchanged price
                // carries the previous value forward.
                if(p>pPrior) {
                    SetValue(val + Parent.GetVolume(index-1));
                } else if (p<pPrior) {
                    SetValue(val - Parent.GetVolume(index-1));
                } else {
                    SetValue(val);
                }
            }
        }
    }


    public class iBullsPower : iBearsPower {
        public iBullsPower(int maPeriod, PriceType priceType):base(maPeriod, priceType) {}
        public override string Name {
            get {
                return "iBullsPower";
            }
            set {}
        }
        public override void OnQuote(bool callBound) {
            if(Parent!=null) {
                // FEMA is advanced on this quote first, so that GetValue below reads its current
                // value.
                FEMA.OnQuote(callBound);
                SetValue(GetPrice(PriceType.High) - FEMA.GetValue());
            }
        }
    }
    
    public class iAD : iBuildInIndicator {
        public override string Name {
            get {
                return "iAD";
            }
            set {}
        }
        public iAD() : base(1) {}
        public override void OnQuote(bool callBound) {
            if(Parent!=null) {
                double closePrice0 = GetPrice(PriceType.Close);
                double high0 = GetPrice(PriceType.High);
                double low0 = GetPrice(PriceType.Low);
                double openPrice0 = GetPrice(PriceType.Open);
                double volume = Parent.GetVolume();

                closePrice0-=openPrice0;
                high0-=low0;
                // A flat bar skips the division, giving (close-open)*volume instead of dividing by
                // zero. For example, close 10.5, open 10, high 11, low 9 and volume 1000 give
                // 0.5/2*1000 = 250.
                if(high0>0) {
                    closePrice0/=high0;
                }
                SetValue(closePrice0*volume);
            }
        }
    }
}
