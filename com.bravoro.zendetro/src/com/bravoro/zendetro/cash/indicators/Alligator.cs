using System;

using com.bravoro.zendetro.cash;

namespace com.bravoro.zendetro.cash.indicators {

	public class iAlligator : iBuildInIndicator {
		public int JawPeriod {
			get {
				return this.jawPeriod;
			}
		}

		public int JawShift {
			get {
				return this.jawShift;
			}
		}

		public int TeethPeriod {
			get {
				return this.teethPeriod;
			}
		}

		public int TeethShift {
			get {
				return this.teethShift;
			}
		}

		public int LipsPeriod {
			get {
				return this.lipsPeriod;
			}
		}

		public int LipsShift {
			get {
				return this.lipsShift;
			}
		}

		public int MaMode {
			get {
				return this.maMode;
			}
		}



		// indicator parameters

		private int maMode;
		private int jawPeriod = 13;
		private int jawShift = 8;
		private int teethPeriod = 8;
		private int teethShift = 5;
		private int lipsPeriod = 5;
		private int lipsShift = 3;
		/// <summary>
		/// Child averages owned by this indicator; Refresh replaces them, so references held
		/// elsewhere go stale after a refresh.
		/// </summary>
		protected iMAEx FJawMA;
		protected iMAEx FTeethMA;
		protected iMAEx FLipsMA;

		public iAlligator(int jawPeriod, int jawShift, int teethPeriod, int teethShift, int lipsPeriod, int lipsShift, int maMode, PriceType priceType) :
			base(3) {

			this.jawPeriod = jawPeriod;
			this.jawShift = jawShift;
			this.teethPeriod = teethPeriod;
			this.teethShift = teethShift;
			this.lipsPeriod = lipsPeriod;
			this.lipsShift = lipsShift;

			this.maMode = maMode;
			this.PriceType = priceType;

			FJawMA = new iMAEx(this.jawPeriod, this.maMode, 0, PriceType);
			FTeethMA = new iMAEx(this.teethPeriod, this.maMode, 0, PriceType);
			FLipsMA = new iMAEx(this.lipsPeriod, this.maMode, 0, PriceType);


			FJawMA.Parent = this.Parent;
			FTeethMA.Parent = this.Parent;
			FLipsMA.Parent = this.Parent;
		}

		public override string Name {
			get {
				return "iAlligator";
			}
			set {
			}
		}

		public override string Key {
			get {
				// Parameters are appended with no separators; with base key K, periods and shifts
				// 13, 8, 8, 5, 5, 3 and mode 0, this gives K13885530 followed by the price type's
				// name.
				return base.Key + this.JawPeriod + this.JawShift + this.TeethPeriod + this.TeethShift + this.LipsPeriod + this.LipsShift + this.MaMode + this.PriceType;
			}
		}

		public override CashItem Parent {
			get {
				return base.Parent;
			}
			set {
				base.Parent = value;

				FJawMA.Parent = value;
				FTeethMA.Parent = value;
				FLipsMA.Parent = value;
			}
		}



		public override void Refresh(int count) {
			// Fresh averages discard the history the old ones built up, and they are attached to
			// the parent before base.Refresh runs.
			FJawMA = new iMAEx(this.jawPeriod, this.maMode, 0, PriceType);
			FTeethMA = new iMAEx(this.teethPeriod, this.maMode, 0, PriceType);
			FLipsMA = new iMAEx(this.lipsPeriod, this.maMode, 0, PriceType);

			FJawMA.Parent = this.Parent;
			FTeethMA.Parent = this.Parent;
			FLipsMA.Parent = this.Parent;
			
			base.Refresh(count);
		}

		public override void NextBar(bool callBound) {
			FJawMA.NextBar(callBound);
			FTeethMA.NextBar(callBound);
			FLipsMA.NextBar(callBound);

			base.NextBar(callBound);
		}

		public override void OnQuote(bool callBound) {
			FJawMA.OnQuote(callBound);
			FTeethMA.OnQuote(callBound);
			FLipsMA.OnQuote(callBound);

			// Each line takes its average's value at the offset given by its shift, not the latest
			// value.
			SetValue(0, 0, FJawMA.GetValue(jawShift));
			SetValue(1, 0, FTeethMA.GetValue(teethShift));
			SetValue(2, 0, FLipsMA.GetValue(lipsShift));
		}
	}

	public class iGator : iAlligator {
		public iGator(int jawPeriod, int jawShift, int teethPeriod, int teethShift, int lipsPeriod, int lipsShift, int maMode, PriceType priceType) :
			base(jawPeriod, jawShift, teethPeriod, teethShift, lipsPeriod, lipsShift, maMode, priceType) {
		}

		public override string Name {
			get {
				return "iGator";
			}
			set {
			}
		}

		public override void OnQuote(bool callBound) {
			FJawMA.OnQuote(callBound);
			FTeethMA.OnQuote(callBound);
			FLipsMA.OnQuote(callBound);

			double jaws = FJawMA.GetValue();
			double teeth = FTeethMA.GetValue();
			double lips = FLipsMA.GetValue();

			double gatorTop = Math.Abs(jaws - teeth);
			double gatorBottom = -Math.Abs(teeth - lips);

			SetValue(0, 0, gatorTop);
			SetValue(1, 0, gatorBottom);
		}


	}
}
