/*
 * Pairs one account name with its amount coefficient, which defaults to 1. ToString returns the
 * account name, and group and manager lookups match accounts on that string.
 */
namespace com.bravoro.zendetro.cache
{
    public class AccountsGroupItem
    {
        private string account = "";
        public string Account
        {
            get { return account; }
            set { account = value; }
        }

        private double amountKoef = 1;
        public double AmountKoef
        {
            get { return amountKoef; }
            set { amountKoef = value; }
        }

        public AccountsGroupItem(string account)
        {
            this.account = account;
        }

        public override string ToString()
        {
            return account;
        }
    }
}
