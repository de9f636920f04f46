/*
 * Keeps a named list of account entries, each with an amount coefficient, and an allocation type.
 * Lookups, adds, removes and coefficient reads or writes all go through the linear search in
 * IsContainAccount, which matches on the account string. Properties builds the editable property
 * list for the name, the allocation type and each coefficient, and callBack writes the edited
 * values back using the same keys. RoundTo100 rescales the coefficients so they sum to 100 when
 * the allocation type is the percentage one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.cache
{
    public class AccountsGroup : ICaller
    {
        private string name = "";
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private List<AccountsGroupItem> items;
        public List<AccountsGroupItem> Accounts
        {
            get { return items; }
            set { items = value; }
        }

        /// <summary>
        /// Properties and callBack map this value to and from the labels Fixed, Percentage and By
        /// Balance.
        /// </summary>
        public AllocationType AllocationType;

        public AccountsGroup()
        {
            items = new List<AccountsGroupItem>();
        }

        /// <summary>
        /// Adding an account that is already present does nothing, so each account appears at most
        /// once when added this way.
        /// </summary>
        public void AddAccount(string account)
        {
            AccountsGroupItem item = IsContainAccount(account);
            if (item == null)
            {
                items.Add(new AccountsGroupItem(account));
            }
        }

        public void RemoveAccount(string account)
        {
            AccountsGroupItem item = IsContainAccount(account);
            if (item != null)
            {
                items.Remove(item);
            }
        }

        /// <summary>
        /// Returns -1 when the account is not in the group, unlike the manager's GetAmountFactor,
        /// which falls back to 1.
        /// </summary>
        public double GetAmountFactor(string account)
        {
            AccountsGroupItem item = IsContainAccount(account);
            if (item != null)
            {
                return item.AmountKoef;
            }
            return -1;
        }

        public void SetAmountFactor(string account, double value)
        {
            AccountsGroupItem item = IsContainAccount(account);
            if (item != null)
            {
                item.AmountKoef = value;
            }
        }

        /// <summary>
        /// Returns the first item whose account string equals the argument, or null; despite the
        /// name it returns the item, not a bool.
        /// </summary>
        public AccountsGroupItem IsContainAccount(string account)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].ToString() == account)
                {
                    return items[i];
                }
            }
            return null;
        }

        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// Scales every coefficient by 100 divided by their total. For example, coefficients 1 and
        /// 3 give a total of 4, the divisor becomes 0.04, and the results are 25 and 75. Groups
        /// with other allocation types are left unchanged.
        /// </summary>
        public void RoundTo100()
        {
            if(AllocationType!=AllocationType.Persentage)  return;
            double sum = 0;
            for (int i = 0; i < items.Count; i++)
            {
                sum += items[i].AmountKoef;
            }
            sum = sum / 100;
            for (int i = 0; i < items.Count; i++)
            {
                items[i].AmountKoef = items[i].AmountKoef / sum;
            }
        }

        public ArrayList Properties
        {
            get
            {
                object[] AllocationTypes = new object[] { "Fixed", "Percentage", "By Balance" };

                AccountsGroup entity = this;
                if (entity == null) return null;
                ArrayList props = new ArrayList();
                props.Add(new DynProperty("Name", entity.Name, DynPropertyTypes.STRING, "General"));
                // Indexes the label array with the enum's numeric value, so the enum values must
                // stay within 0 to 2 and follow the order of the labels.
                props.Add(new DynProperty("Allocation", AllocationTypes[(int)entity.AllocationType], DynPropertyTypes.COMBOBOX, "General", AllocationTypes));
                for (int i = 0; i < entity.Accounts.Count; i++)
                {
                    // Each coefficient property uses the account name as its key, which lets
                    // callBack find it again by that name.
                    DynProperty prop = new DynProperty(entity.Accounts[i].ToString(), entity.Accounts[i].AmountKoef, DynPropertyTypes.DOUBLE, "Account Coefficient");
                    prop.Minimal = 0;
                    prop.Maximal = 100;
                    prop.Increment = 1;
                    prop.DecimalPlaces = 2;
                    props.Add(prop);
                }
                return props;
            }
        }
        /// <summary>
        /// Reads values back by the keys that Properties created. The allocation label must match
        /// one of the three strings exactly; otherwise the current type is kept.
        /// </summary>
        public void callBack(ArrayList v)
        {
            AccountsGroup entity = this;
            if (entity == null) return;
            object[] AllocationTypes = new object[] { "Fixed", "Percentage", "By Balance" };

            entity.Name= (String)DynProperty.getPropValue(v, "Name");
            string str=(String)DynProperty.getPropValue(v, "Allocation");
            if (str == AllocationTypes[0].ToString())
            {
                entity.AllocationType = AllocationType.Fixed;
            }
            else
                if (str == AllocationTypes[1].ToString())
                {
                    entity.AllocationType = AllocationType.Persentage;
                }
                else
                    if (str == AllocationTypes[2].ToString())
                    {
                        entity.AllocationType = AllocationType.Balance;
                    }
            for (int i = 0; i < entity.Accounts.Count; i++)
            {
                // The cast needs each account's property value to be a boxed double.
                entity.SetAmountFactor(entity.Accounts[i].ToString(), (double)DynProperty.getPropValue(v, entity.Accounts[i].ToString()));
            }
        }
    }
}
