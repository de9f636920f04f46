/*
 * Holds rows of account data and shows a user as a three-column table item. Each AccountRow
 * carries a kind, amount, balance text, tag, note, group and active flag. getColumnLabel gets the
 * column's raw value from getValue and formats it by its runtime type. Column metadata comes from
 * a static array indexed by column number.
 */
using System.Collections;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.gui;

namespace com.bravoro.zendetro.controls.screen
{
	class AccountRow
	{
		public TabKind Kind;
		public double Amount;
		public string Balance;
		public string Tag = string.Empty;
		public string Note;
		public AccountsGroup Group;
		public bool IsActive;

		public AccountRow(TabKind type, double k, string balance)
		{
			this.Kind = type;
			this.Amount = k;
			this.Balance = balance;
		}

		/// <summary>
		/// Defaults the amount to 1.0 and the balance to an empty string.
		/// </summary>
		public AccountRow(TabKind type)
			: this(type, 1.0, string.Empty)
		{
		}
	}

	class UserTableItem : ITableItem
	{
		public User User;

		public UserTableItem(User user)
		{
			this.User = user;
		}

		public string ItemId
		{
			// Calls User.ToString() with no null check, so this needs a non-null User, unlike
			// getValue.
			get { return this.User.ToString(); }
		}

		public int ColumnCount(Hashtable ruleTable)
		{
			// Always three, whatever the rule table holds, to match the columns array.
			return 3;
		}

		/// <summary>
		/// Listener registration does nothing, so no listener is ever kept.
		/// </summary>
		public void addItemListener(IItemListener listener)
		{
		}

		public void removeItemListener(IItemListener listener)
		{
		}

		/// <summary>
		/// Returns 0 for every column, so any two items compare as equal.
		/// </summary>
		public int compareTo(int column, object obj)
		{
			return 0;
		}

		public string getColumnLabel(int column, Hashtable ruleTable, out object o)
		{
			// The raw value goes back through the out parameter along with the formatted label.
			o = this.getValue(column, ruleTable);
			if (o is string)
			{
				return o.ToString();
			}
			if (o is int)
			{
				return util.Utils.DecimalFormat.FormatLong(System.Convert.ToInt64(o));
			}
			// Uses the account's own price format when there is one, and the general money format
			// when the user or account is null.
			if (o is float)
			{
				Account account;
				if (this.User != null && (account = this.User.Account) != null)
				{
					return account.formatPrice((double)((float)o));
				}
				return util.Utils.MoneyFormat.FormatDouble((double)((float)o));
			}
			else
			{
				// Null from an unknown column, or any other type, gives an empty label.
				return "";
			}
		}

		public object getValue(int column, Hashtable ruleTable)
		{
			int col = column;
			switch (col)
			{
				case 0:
					{
						if (this.User != null)
						{
							// Any nonzero status counts as online.
							if (this.User.Status != 0)
							{
								return "Online";
							}
							return "Offline";
						}
						else
						{
							return "";
						}
					}
				case 1:
					{
						if (this.User != null)
						{
							return this.User.FullLogin;
						}
						return "";
					}
				case 2:
					{
						if (this.User != null)
						{
							Account account;
							if ((account = this.User.Account) != null)
							{
								return account.Balance;
							}
							// A float 0 sends the label through the float branch, so a missing
							// account still shows as money.
							return 0f;
						}
						return 0f;
					}
			}
			return null;
		}

		public bool getEditable(int column, ref object initValue, ref int dynPropType, ref string[] variants, ref bool enableEditVariants, ref int presicion, ref decimal increment, ref bool isButton, ref decimal min, ref decimal max, ref bool autoApply, Hashtable ruleTable)
		{
			// Never editable, and all ref arguments are left as passed.
			return false;
		}

		public ColumnParams GetColumnParams(int i, Hashtable ruleTable)
		{
			// The array is not bounds-checked, so an index outside 0 to 2 throws
			// IndexOutOfRangeException.
			return columns[i];
		}

		/// <summary>
		/// The entries follow getValue's column order: status, login, balance. Resources are looked
		/// up once, when the class is initialized.
		/// </summary>
		private static readonly ColumnParams[] columns = new[] 
                                  { 
                                      new ColumnParams(
			                                "client.status",
			                                Resources.getResource("client.status"),
			                                Resources.getResource("client.status.descr"),
			                                60,
			                                -1,
			                                true,
			                                true,
			                                true), 
                                      new ColumnParams(
			                                "client.login",
			                                Resources.getResource("client.login"),
			                                Resources.getResource("client.login.descr"),
			                                90,
			                                0,
			                                false,
			                                true,
			                                true), 
                                      new ColumnParams(
			                                "client.balance", 
			                                Resources.getResource("client.balance"),
			                                Resources.getResource("client.balance.descr"),
			                                60,
			                                2,
			                                true,
			                                true,
			                                false)
                                  }; 
	}
}
