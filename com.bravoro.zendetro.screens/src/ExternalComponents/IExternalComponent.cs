using System;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.message;

namespace com.bravoro.zendetro.commons.external
{
	/// <summary>A component asks the platform for quotes of a symbol (flag: the quote kinds).</summary>
	public delegate void SubscribeEventHandler(IQuoteListener listener, string symbol, int flag);

	/// <summary>
	/// A screen supplied by an external assembly: the registry creates it and ExternalComponentPanel
	/// shows its Content as a panel. Its settings go through ICaller.
	/// </summary>
	public interface IExternalComponent
	{
		string ComponentName { get; }
		Icon IconImage { get; }
		Panel Content { get; }
	}

	/// <summary>
	/// An external component that works on the platform's accounts and a symbol: it gets the
	/// platform engine, the account list and the locale, follows the panel's symbol and asks for
	/// quotes through Subscribe/UnSubscribe.
	/// </summary>
	public interface IAccountSymbolComponent : IExternalComponent
	{
		IPlatformEngine PlatformEngine { get; set; }
		string[] Accounts { get; set; }
		string VisibleName { get; }
		string Symbol { get; }
		void SetLocale(string locale);
		void OnChangeSymbol(string symbol);
		event SubscribeEventHandler Subscribe;
		event SubscribeEventHandler UnSubscribe;
	}
}
