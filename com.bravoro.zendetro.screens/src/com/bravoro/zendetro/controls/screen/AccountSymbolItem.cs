/*
 * Gives one table row that pairs an account with a symbol, in four columns: account, allocation
 * factor, symbol and amount. getValue returns the raw values, getColumnLabel turns them into
 * display text, and getEditable allows editing only the amount column, with limits read from the
 * application's data cache. The factor column depends on the account group's allocation type: with
 * no group it is 1 or the coefficient, for BALANCE it is the account's balance, and otherwise the
 * group's amount factor. The listener methods do nothing, and compareTo returns 0, so every pair
 * of rows compares equal.
 */
using System;
using System.Collections;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.screen
{
    class AccountSymbolItem : ITableItem
    {
        public AccountInfo Account;
        public string Symbol;
        /// <summary>
        /// -1 means no coefficient. Any other value is shown in the factor column.
        /// </summary>
        public double Coefficient = -1;

        public AccountSymbolItem(AccountInfo accInfo, string symbol, double insKoef)
        {
            this.Account = accInfo;
            this.Symbol = symbol;
            this.Coefficient = insKoef;
        }

        #region ITableItem Members

        public string ItemId
        {
            // Plain concatenation: account "A1" with symbol "EURUSD" gives "A1EURUSD".
            get { return Account.account + Symbol; }
        }

        public int ColumnCount(Hashtable ruleTable)
        {
            return 4;
        }

        public void addItemListener(IItemListener listener)
        {
        }

        public void removeItemListener(IItemListener listener)
        {
        }

        public int compareTo(int column, object obj)
        {
            return 0;
        }

        /// <summary>
        /// Column 1 examples: with no group and a coefficient of 2.5 the label is "2.5". With a
        /// PERCENT group factor of 25 and a coefficient of 2 it is "25.00% * 2". The out value
        /// always holds getValue's raw result.
        /// </summary>
        public string getColumnLabel(int column, Hashtable ruleTable, out object o)
        {
            o = getValue(column, ruleTable);
            if (column == 1)
            {
                if (Account.group == null)
                {
                    if (Coefficient != -1)
                        return Coefficient.ToString();
                    return "1";
                }
                if (Account.group.AllocationType == AllocationType.BALANCE)
                {
                    // A BALANCE group shows the cached account's balance in that account's own
                    // format, or "1" when the cache has no such account.
                    Account account = BaseApplication.App.MultiDataCache.GetAccountById(Account.account);
                    if (account != null)
                        return account.formatPrice(account.Balance);
                    return "1";
                }

                string factor;
                double tmp = Account.group.GetAmountFactor(Account.account);
                factor = tmp.ToString("N2") + (Account.group.AllocationType == AllocationType.PERCENT ?
                    "%" : "");


                if (Coefficient != -1)
                    factor += " * " + Coefficient.ToString();
                return factor;
            }

            if (column == 3)
                return Convert.ToDouble(o).ToString();

            // Anything else, including the null that getValue returns for columns outside 0–3,
            // gives an empty label.
            if (o is string)
                return o.ToString();
            else if (o is double)
                return Utils.DecimalFormat.FormatLong(Convert.ToInt64(o));

            return "";
        }

        public object getValue(int column, Hashtable ruleTable)
        {
            switch (column)
            {
                case 0:
                    return Account.account;
                case 1:
                    // Returns int 1 when there is no group or the account is not cached, and a
                    // double otherwise. Callers must not assume a single numeric type.
                    if (Account.group == null)
                        return 1;
                    if (Account.group.AllocationType == AllocationType.BALANCE)
                    {
                        Account account = BaseApplication.App.MultiDataCache.GetAccountById(Account.account);
                        if (account != null)
                            return account.Balance;
                        return 1;
                    }

                    return Account.group.GetAmountFactor(Account.account);
                case 2:
                    return Symbol;
                case 3:
                    // A symbol missing from the account's amounts gives 0.
                    if (Account.symbolsAmount.ContainsKey(Symbol))
                        return Account.symbolsAmount[Symbol];
                    return 0;
            }

            return null;
        }

        /// <summary>
        /// Only column 3 is editable. Precision, increment and min/max come from the data cache for
        /// this symbol. When the settings do not show lots, they are multiplied by the lot size.
        /// Example: min 0.01, max 100, increment 0.01 and lot size 1000 become 10, 100000 and 10.
        /// Precision is not scaled.
        /// </summary>
        public bool getEditable(int column, ref object initValue, ref int dynPropType, ref string[] variants, ref bool enableEditVariants,
            ref int presicion, ref decimal increment, ref bool isButton, ref decimal min, ref decimal max, ref bool autoApply, Hashtable ruleTable)
        {

            if (column == 3)
            {
                dynPropType = 1;
                presicion = BaseApplication.App.MultiDataCache.getAmountPrecision(this.Symbol, BaseApplication.App.Settings);
                increment = (decimal)BaseApplication.App.MultiDataCache.getAmountIncrement(this.Symbol);
                decimal dMin = (decimal)BaseApplication.App.MultiDataCache.getMinAmount(this.Symbol, BaseApplication.App.Settings);
                decimal dMax = (decimal)BaseApplication.App.MultiDataCache.getMaxAmount(this.Symbol, BaseApplication.App.Settings);

                int lotSize = BaseApplication.App.MultiDataCache.getLotSize(Symbol, null);
                if (!BaseApplication.App.Settings.ShowLots)
                {
                    dMin *= lotSize;
                    dMax *= lotSize;
                    increment *= lotSize;
                }
                min = dMin;
                max = dMax;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Indexes the static array directly, so i must be in 0–3.
        /// </summary>
        public ColumnParams GetColumnParams(int i, Hashtable ruleTable)
        {

            return columnParams[i];
        }

        #endregion

        /// <summary>
        /// One entry per column, in the order getValue uses.
        /// </summary>
        static ColumnParams[] columnParams = new ColumnParams[]{
                new ColumnParams("Name",Resources.getResource("client.status"),Resources.getResource("client.status.descr"),
									90,-1,false,true,false),
				new ColumnParams("Coefficient",Resources.getResource("client.login"),Resources.getResource("client.login.descr"),
									60,3,true,true,false),
				new ColumnParams("Symbol",Resources.getResource("client.balance"),Resources.getResource("client.balance.descr"),
									90,-1,false,true,false),
                new ColumnParams("Calc. amount",Resources.getResource("client.balance"),Resources.getResource("client.balance.descr"),
									90,3,true,true,false)
			};
    }
}
