using com.bravoro.zendetro.cash;

namespace com.bravoro.zendetro.cash.indicators
{
	/// <summary>
	/// A series computed over a CashItem: script indicators (PTLIndicator), built-in ones
	/// (iBuildInIndicator) and alerts.
	/// </summary>
	public interface IIndicator
	{
		int Count { get; }
		IDoubleMatrix Data { get; }
		int HistoryType { get; set; }
		string Key { get; }
		string Name { get; set; }
		int Period { get; set; }
		PriceType PriceType { get; set; }
		string Symbol { get; set; }
		CashItem Parent { get; set; }

		double GetValue();
		double GetValue(int index);
		void SetValue(double value);
		void SetValue(int index, double value);

		void Refresh();
		void Refresh(int count);
		void NextBar(bool callBound);
		void OnQuote(bool callBound);

		event ExceptionDelegate OnError;
	}

	public delegate void ExceptionDelegate(object sender, string message);
}
