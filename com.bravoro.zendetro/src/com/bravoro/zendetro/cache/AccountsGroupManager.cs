/*
 * Owns the list of account groups and handles naming, lookup, string persistence and edit
 * transactions for them. Lookups that take a group name first strip surrounding square brackets,
 * so "[G1]" and "G1" find the same group. GetSettings and SetSettings save and load all groups in
 * one delimited string. StartTransaction deep-copies the groups into a snapshot, and
 * FinishTransaction either keeps the live edits, raising UpdateAccountGroups when the set of group
 * names changed and rescaling percentage groups, or restores the snapshot. FinishTransaction reads
 * the snapshot, so StartTransaction has to be called before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.cache
{
    public class AccountsGroupManager
    {
        private List<AccountsGroup> groups;
        public List<AccountsGroup> Groups 
        {
            get { return groups; }
            set { groups = value; }
        }

        /// <summary>
        /// Backing delegate for the UpdateAccountGroups event. Its add and remove accessors are
        /// synchronized on the instance.
        /// </summary>
        private UpdateAccountGroupsHandler UpdateAccountGroupsHandler;

        /// <summary>
        /// Occurs when account groups are added or removed.
        /// </summary>
        public event UpdateAccountGroupsHandler UpdateAccountGroups
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { UpdateAccountGroupsHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { UpdateAccountGroupsHandler -= value; }
        }

        /// <summary>
        /// Snapshot taken by StartTransaction; it is null outside a transaction.
        /// </summary>
        private AccountsGroupManager transaction;

        public AccountsGroupManager()
        {
            groups = new List<AccountsGroup>();
        }

        public void Clear()
        {
            groups.Clear();
        }

        /// <summary>
        /// Tries "Account Group 0", then "Account Group 1" and so on, and adds a group with the
        /// first name not in use. For example, if groups 0 and 1 exist, the new group gets 2.
        /// </summary>
        public AccountsGroup AddGroupWithUniqueName()
        {
            int idx = 0;
            string name = "Account Group " + idx;
            while (IsNamePresent(name))
            {
                idx++;
                name = "Account Group " + idx;
            }
            AccountsGroup group = new AccountsGroup { Name = name };
            groups.Add(group);
            return group;
        }

        /// <summary>
        /// Renames every group with the old name, while RemoveGroup removes only the first match.
        /// </summary>
        public void RenameGroup(string oldName, string newName)
        {
            for(int i=0; i<groups.Count; i++)
            {
                if (groups[i].ToString() == oldName)
                {
                    groups[i].Name = newName;
                }
            }
        }

        public bool IsNamePresent(string text)
        {
            for (int i = 0; i < groups.Count; i++)
            {
                if (groups[i].ToString() == text)
                {
                    return true;
                }
            }
            return false;
        }


        public void RemoveGroup(string name)
        {
            for (int i = 0; i < groups.Count; i++)
            {
                if (groups[i].ToString() == name)
                {
                    groups.RemoveAt(i);
                    return;
                }
            }
        }

        public string[] GetGroupsName()
        {
            string[] ret = new string[groups.Count];
            for (int i = 0; i < groups.Count; i++)
            {
                ret[i] = groups[i].Name;
            }
            return ret;
        }

        public string[] GetAccountsFromGroup(string groupName)
        {
            // TrimStart and TrimEnd remove every leading '[' and trailing ']', not just one of
            // each.
            groupName = groupName.TrimStart('[').TrimEnd(']');
            AccountsGroup group = null;
            for (int i = 0; i < groups.Count; i++)
            {
                if (groups[i].ToString() == groupName)
                {
                    group = groups[i];
                    break;
                }
            }
            if (group == null)
            {
                return new string[0];
            }
            string[] ret = new string[group.Accounts.Count];
            for (int i = 0; i < group.Accounts.Count; i++)
            {
                ret[i] = group.Accounts[i].Account;
            }
            return ret;
        }

        /// <summary>
        /// Returns 1 when either the group or the account is missing, so callers get a neutral
        /// factor instead of an error value.
        /// </summary>
        public double GetAmountFactor(string groupName, string account)
        {
            groupName = groupName.TrimStart('[').TrimEnd(']');
            AccountsGroup group = null;
            for (int i = 0; i < groups.Count; i++)
            {
                if (groups[i].ToString() == groupName)
                {
                    group = groups[i];
                    break;
                }
            }
            if (group == null)
            {
                return 1;
            }
           AccountsGroupItem accountItem= group.IsContainAccount(account);
            if (accountItem != null)
            {
                return accountItem.AmountKoef;
            }
            return 1;
        }

        public AccountsGroup GetGroupByName(string groupName)
        {
              groupName = groupName.TrimStart('[').TrimEnd(']');

            for (int i = 0; i < groups.Count; i++)
            {
                if (groups[i].Name == groupName)
                {
                    return groups[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Writes each group as name#type= followed by account#coefficient+ for every account, then
        /// ';'. For example, a group G1 of type 1 with accounts A and B at 50 gives
        /// "G1#1=A#50+B#50+;". Names must not contain '#', '=', '+' or ';', or SetSettings will
        /// split them differently.
        /// </summary>
        public string GetSettings()
        {
            string ret = "";
            foreach (AccountsGroup group in groups)
            {
                ret += group.Name + "#" + (int) group.AllocationType + "=";
                for (int i = 0; i < group.Accounts.Count; i++)
                {
                    ret += group.Accounts[i].Account + "#" + group.Accounts[i].AmountKoef + "+";
                }
                ret += ";";
            }
            return ret;
        }

        /// <summary>
        /// Clears the existing groups first, so empty or null input leaves the manager with no
        /// groups.
        /// </summary>
        public void SetSettings(string code)
        {
            Clear();
            if (string.IsNullOrEmpty(code)) return;
            try
            {
                foreach (string val in code.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] parts = val.Split('=');
                    string[] splitted = parts[0].Split(new char[] {'#'}, StringSplitOptions.RemoveEmptyEntries);
                    AccountsGroup group = new AccountsGroup();
                    group.Name = splitted[0];
                    // The stored number is cast straight to the enum without a range check.
                    group.AllocationType = (AllocationType) (int.Parse(splitted[1]));

                    foreach(string accountsPart in parts[1].Split(new char[] {'+'}, StringSplitOptions.RemoveEmptyEntries))
                    {
                        // Each account part needs both a name and a coefficient. A missing piece
                        // throws an index exception, which the catch below logs.
                        splitted = accountsPart.Split(new string[] {"#"}, StringSplitOptions.RemoveEmptyEntries);
                        AccountsGroupItem item = new AccountsGroupItem(splitted[0]);
                        double amount = 1;
                        // A coefficient that fails to parse leaves the item at its default of 1.
                        if (double.TryParse(splitted[1], out amount))
                        {
                            item.AmountKoef = amount;
                        }
                        group.Accounts.Add(item);
                    }
                    this.groups.Add(group);
                }
            }
            catch(Exception ex)
            {
                // Groups parsed before the failing entry stay in the list; the rest of the string
                // is skipped.
                Utils.log("AccounsgroupManger::SetSettings error: " + ex.Message);
            }
        }

        /// <summary>
        /// Copies each group and item field by field, so later edits to the live groups do not
        /// change the snapshot.
        /// </summary>
        public void StartTransaction()
        {
            transaction = new AccountsGroupManager();
            for (int i = 0; i < groups.Count; i++)
            {
                AccountsGroup gr = new AccountsGroup();
                gr.Name = groups[i].Name;
                gr.AllocationType = groups[i].AllocationType;
                for (int j = 0; j < groups[i].Accounts.Count; j++)
                {
                    AccountsGroupItem item = new AccountsGroupItem(groups[i].Accounts[j].Account);
                    item.AmountKoef = groups[i].Accounts[j].AmountKoef;
                    gr.Accounts.Add(item);
                }
                transaction.Groups.Add(gr);
            }
        }

        /// <summary>
        /// The apply branch compares group names between the snapshot and the live list, raises the
        /// event only when a name exists on one side but not the other, and then rescales each
        /// group with RoundTo100. The other branch replaces the live groups with the snapshot
        /// copies. Both branches end by dropping the snapshot.
        /// </summary>
        public void FinishTransaction(bool apply)
        {
            if (apply)
            {
                List<string> oldGroups = new List<string>();
                for (int i = 0; i < transaction.groups.Count; i++)
                {
                    oldGroups.Add(transaction.groups[i].Name);
                }
                List<string> newGroups = new List<string>();
                for (int i = 0; i < groups.Count; i++)
                {
                    newGroups.Add(groups[i].Name);
                }
                List<string> addedGroups = new List<string>();
                for (int i = 0; i < oldGroups.Count; i++)
                {
                    if(!newGroups.Contains(oldGroups[i]))
                    {
                        addedGroups.Add(oldGroups[i]);
                    }
                }
                List<string> removedGroups = new List<string>();
                for (int i = 0; i < newGroups.Count; i++)
                {
                    if (!oldGroups.Contains(newGroups[i]))
                    {
                        removedGroups.Add(newGroups[i]);
                    }
                }
                if (removedGroups.Count > 0 || addedGroups.Count>0)
                {
                    if(UpdateAccountGroupsHandler!=null)
                    {
                        UpdateAccountGroupsHandler(addedGroups, removedGroups);
                    }
                }
                // Clearing only empties the snapshot's list; setting the field to null below
                // releases the snapshot itself.
                transaction.groups.Clear();
                for(int i=0; i<groups.Count; i++)
                {
                    groups[i].RoundTo100();
                }
            }
            else
            {
                Clear();
                for (int i = 0; i < transaction.groups.Count; i++)
                {
                    groups.Add(transaction.groups[i]);
                }
            }
            transaction = null;
        }

        public void CallUpdateAccountsGroup(List<string> removedGroups, List<string> newGroups)
        {
            if(UpdateAccountGroupsHandler!=null)
            {
                UpdateAccountGroupsHandler(removedGroups, newGroups);
            }
        }
    }
}
