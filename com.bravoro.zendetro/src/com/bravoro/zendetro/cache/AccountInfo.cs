/*
 * Holds an account name, the group it belongs to, and a map from string keys to double amounts
 * that starts empty for each new instance.
 */
using System.Collections.Generic;

namespace com.bravoro.zendetro.cache
{
    public class AccountInfo
    {
        public string account;
        public AccountsGroup group;

        public Dictionary<string, double> symbolsAmount = new Dictionary<string, double>();

        public AccountInfo(string account, AccountsGroup group)
        {
            this.account = account;
            this.group = group;
        }
    }
}
