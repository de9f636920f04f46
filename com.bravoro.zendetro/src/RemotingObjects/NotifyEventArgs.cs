/*
 * Carries notification data between processes. Each args class is serializable and keeps its
 * values in private fields that only its constructor sets and that getter-only properties expose.
 * Each one overrides Clone to build a fresh instance from those same values. NotifyEventCodes just
 * groups integer event codes as constants, and nothing here ties a code to an args class.
 */
namespace RemotingObjects
{
	using System;

	/// <summary>
	/// Аргументы события
	/// </summary>
	[Serializable]
	public class NotifyEventArgs
	{
		/// <summary>
		/// Returns a new, empty base instance, so a subclass that does not override this loses its
		/// own fields when cloned. Every subclass below overrides it with its full set of fields.
		/// </summary>
		public virtual NotifyEventArgs Clone()
		{
			return new NotifyEventArgs();
		}
	}

	/// <summary>
	/// Класс содержит коды событий
	/// </summary>
	public class NotifyEventCodes
	{
		public const int RESP_HOLDED               =  1;
		public const int RESP_FORMULA_CHANGED      =  2;
		public const int RESP_DISCOUNT_CHANGED     =  3;
		public const int RESP_PING_RESPONCE        =  4;
		public const int RESP_BLOCKED              =  5;
		public const int RESP_HOLDED_ALL           =  6;
		public const int RESP_BLOCKED_ALL          =  7;

		public const int RESP_REG_UPDATE           = 12;
		public const int RESP_REG_CLEARED          = 13;
		public const int RESP_REG_REFILL           = 14;

		public const int RESP_ALERT                = 15;
		public const int RESP_AVERAGE_CHANGED      = 16;

		/// <summary>
		/// Private, so the class can't be instantiated and its constants are reached through the
		/// type name.
		/// </summary>
		private NotifyEventCodes()
		{
		}
	}

	/// <summary>
	/// Аргументы события изменения статуса инструмента
	/// </summary>
	[Serializable]
	public class HoldedNotifyEventArgs : NotifyEventArgs
	{
		private long   _Id;
		private string _Login;
		private string _Symbol;

		public long Id
		{
			get { return _Id; }
		}
		public string Symbol
		{
			get { return _Symbol; }
		}
		public string Login
		{
			get { return _Login; }
		}

		/// <summary>
		/// Takes symbol before login, while the fields are assigned in the other order. Callers and
		/// Clone must follow this parameter order.
		/// </summary>
		public HoldedNotifyEventArgs(long id, string symbol, string login)
		{
			_Id = id;
			_Login = login;
			_Symbol = symbol;
		}

		public override NotifyEventArgs Clone()
		{
			// Arguments follow the constructor's order (id, symbol, login). Swapping symbol and
			// login would still compile and would silently exchange the two strings.
			return new HoldedNotifyEventArgs(_Id, _Symbol, _Login);
		}
	}

	/// <summary>
	/// Аргументы события изменения формулы
	/// </summary>
	[Serializable]
	public class FormulaNotifyEventArgs : NotifyEventArgs
	{
		private int    _HashCode;
		private bool   _Active;
		private string _Symbol;
		private string _Comment;
		private bool   _Switcher;

		public int HashCode
		{
			get { return _HashCode; }
		}
		public bool Active
		{
			get { return _Active; }
		}
		public string Symbol
		{
			get { return _Symbol; }
		}
		public string Comment
		{
			get { return _Comment; }
		}
		public bool Switcher
		{
			get { return _Switcher; }
		}

		public FormulaNotifyEventArgs(string symbol, int hashCode, bool active, string comment, bool switcher)
		{
			_Symbol = symbol;
			_HashCode = hashCode;
			_Active = active;
			_Comment = comment;
			_Switcher = switcher;
		}

		public override NotifyEventArgs Clone()
		{
			// Copies the five fields in constructor order. The strings are shared references,
			// which has no effect here because strings are immutable and these classes have no
			// setters.
			return new FormulaNotifyEventArgs(_Symbol, _HashCode, _Active, _Comment, _Switcher);
		}
	}

	/// <summary>
	/// Аргументы события изменения скидки
	/// </summary>
	[Serializable]
	public class DiscountNotifyEventArgs : NotifyEventArgs
	{
		private decimal _Discount;
		private string  _DiscountName;

		public decimal Discount
		{
			get { return _Discount; }
		}
		public string DiscountName
		{
			get { return _DiscountName; }
		}

		public DiscountNotifyEventArgs(decimal discount, string discountName)
		{
			_Discount = discount;
			_DiscountName = discountName;
		}

		public override NotifyEventArgs Clone()
		{
			return new DiscountNotifyEventArgs(_Discount, _DiscountName);
		}
	}


	/// <summary>
	/// Аргументы события изменения статуса инструмента в регистре
	/// </summary>
	[Serializable]
	public class UpdateNotifyEventArgs : NotifyEventArgs
	{
		private string _Symbol;

		public string Symbol
		{
			get { return _Symbol; }
		}
		public UpdateNotifyEventArgs(string symbol)
		{
			_Symbol = symbol;
		}

		public override NotifyEventArgs Clone()
		{
			return new UpdateNotifyEventArgs(_Symbol);
		}
	}
	/// <summary>
	/// Carries a symbol and a flag, both passed through unchanged, saying whether that symbol is
	/// alerted.
	/// </summary>
	[Serializable]
	public class AlertNotifyEventArgs : NotifyEventArgs
	{
		private string _Symbol;
		private bool _IsAllerted;

		public string Symbol
		{
			get { return _Symbol; }
		}
		public bool IsAllerted
		{
			get { return _IsAllerted; }
		}


		public AlertNotifyEventArgs(string symbol, bool isAllerted)
		{
			_Symbol = symbol;
			_IsAllerted = isAllerted;
		}

		public override NotifyEventArgs Clone()
		{
			return new AlertNotifyEventArgs(_Symbol, _IsAllerted);
		}
	}


	/// <summary>
	/// Аргументы события изменения Текущей ставки
	/// </summary>
	[Serializable]
	public class AverageNotifyEventArgs : NotifyEventArgs
	{
		private string _Symbol;
		private string _Average;


		public string Symbol
		{
			get { return _Symbol; }
		}
		public string Average
		{
			get { return _Average; }
		}
		/// <summary>
		/// Average is kept as a string exactly as passed in, with no parsing or formatting here.
		/// </summary>
		public AverageNotifyEventArgs(string symbol, string average)
		{
			_Symbol = symbol;
			_Average = average;
		}

		public override NotifyEventArgs Clone()
		{
			return new AverageNotifyEventArgs(_Symbol, _Average);
		}
	}

}
