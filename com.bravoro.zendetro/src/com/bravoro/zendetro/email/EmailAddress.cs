/*
 * Holds a mailbox's display name, address and optional comment, and ToString renders them as a
 * header-style address string whose format depends on which fields are null.
 */
namespace com.bravoro.zendetro.email
{
	using System;

	[Serializable]
	public class EmailAddress
	{
		// --- Member variables.
		private string _name;
		private string _email;
		private string _comments;

		public EmailAddress()
		{
		}

		public EmailAddress(string email)
		{
			this.Email = email;
		}

		public EmailAddress(string email, string name)
		{
			this.Email = email;
			this.Name = name;
		}

		#region public properties.
		public string Comments
		{
			set
			{
				this._comments = value;
			}
			get
			{
				return this._comments;
			}
		}

		public string Name
		{
			set
			{
				this._name = value;
			}
			get
			{
				return this._name;
			}
		}

		public string Email
		{
			set
			{
				this._email = value;
			}
			get
			{
				return this._email;
			}
		}
		#endregion

		#region public methods.
		/// <summary>
		///		Overloading ToString-method, is used in addressheaders etc.
		/// </summary>
		/// <returns>Returns a Mime-compatible representation of the emailaddress.</returns>
		public override string ToString()
		{
			if (_name == null && _email == null)
			{
				return String.Empty;
			}
			// The checks run in order, so with name N, address E and comment C the result is "N"
			// (C) <E>; without a comment it is "N" <E>; without a name it is <E> and the comment
			// is ignored.
			if (_name == null)
			{
				return String.Format("<{0}>", Email);
			}
			if (_comments == null)
			{
				return String.Format("\"{0}\" <{1}>", Name, Email);
			}
			return String.Format("\"{0}\" ({2}) <{1}>", Name, Email, Comments);
		}
		#endregion
	}
}
