using com.bravoro.zendetro.cash;

namespace com.bravoro.zendetro.cash.indicators {
	/// <summary>
	/// $RU
	///  Построение индикаторов представляется в виде класса наследника
	///  CashControl.Indicator   </summary>
	/// $EN
	///  Construction of an indicator is presented in the form of a decedent
	///  class from CashControl.Indicator  </summary>
	public class iBWMFI : iBuildInIndicator {

		#region Constructor
		/// <summary>
		/// $RU
		///  Explicit конструктор, присваивающий параметрам по умолчанию значения.
		///	 После конструктора необходимо задать параметры индикатора для его корректной работы.
		///	</summary>
		/// <returns> Экземпляр класса iBWMFI</returns>
		public iBWMFI():base(1) {
		}
		#endregion

		#region Properties
		/// <summary>
		/// $RU
		///  Имя индикатора. </summary>
		/// $EN
		///  An indicator name. </summary>
		public override string Name {
			get {
				return "iBWMFI";
			}
			set{
      
			}
		}

		/// <summary>
		///	 $RU
		///  Данный метод производит обработку новых котировок. <para>
		///	 Метод переопределен в производных от Indicator классах</para></summary>
		/// <param name="callBound"> 
		///   $RU - Признак вызова события пересчета вовне </param>
		public override void OnQuote(bool callBound) {
			if(Parent != null) {
				// The bar's high-low range divided by its volume; a zero volume gives infinity or
				// NaN, not an exception.
				SetValue((GetPrice(PriceType.High) - GetPrice(PriceType.Low)) / (double)Parent.GetVolume());
			}
		} 
		#endregion
	}
}
