/*
 * iCCI is iCCIEx fixed to the typical price, reporting the name iCCI.
 */
using com.bravoro.zendetro.cash;

namespace com.bravoro.zendetro.cash.indicators
{
	public class iCCI : iCCIEx {
		public iCCI(int maPeriod, int maType) : base(maPeriod, maType, PriceType.Typical) {
		}

		public override string Name {
			get { 
				return "iCCI";
			}

			set {
			}
		}


	}
}
