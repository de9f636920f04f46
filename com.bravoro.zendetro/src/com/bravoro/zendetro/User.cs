/*
 * Orders users by Login, and accounts and allowed reports by their ToString text, using
 * String.Compare, which compares with the current culture and ranks a null string below any other.
 */
using System;
using System.Collections;

namespace com.bravoro.zendetro
{
	public class UserComparer : IComparer
	{
		public int Compare(Object x, Object y)
		{
			// The casts throw InvalidCastException when an element being sorted is not a cache
			// User.
			com.bravoro.zendetro.cache.User user1 = (com.bravoro.zendetro.cache.User) x;
			com.bravoro.zendetro.cache.User user2 = (com.bravoro.zendetro.cache.User) y;

			return String.Compare(user1.Login, user2.Login);
		}

	}
	public class TypedUserComparer : System.Collections.Generic.IComparer<com.bravoro.zendetro.cache.User>
	{
		public int Compare(com.bravoro.zendetro.cache.User x, com.bravoro.zendetro.cache.User y)
		{
			// Gives the same ordering as UserComparer, but for typed lists, so no casts are
			// needed.
			return String.Compare(x.Login, y.Login);
		}

	}


	public class AccountComparer : IComparer
	{
		public int Compare(Object x, Object y)
		{
			com.bravoro.zendetro.cache.Account account1 = (com.bravoro.zendetro.cache.Account) x;
			com.bravoro.zendetro.cache.Account account2 = (com.bravoro.zendetro.cache.Account) y;

			return String.Compare(account1.ToString(), account2.ToString());
		}
	}


	public class ReportComparer : IComparer
	{
		public int Compare(Object x, Object y)
		{
			AllowedReport report1 = (AllowedReport) x;
			AllowedReport report2 = (AllowedReport) y;

			return String.Compare(report1.ToString(), report2.ToString());
		}
	}
}
