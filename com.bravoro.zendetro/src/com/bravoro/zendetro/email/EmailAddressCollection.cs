namespace com.bravoro.zendetro.email
{
    using System;
    using System.Collections;
    using System.Text;

    [Serializable]
    public class EmailAddressCollection : CollectionBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EmailAddressCollection"/> class.
        /// </summary>
        public EmailAddressCollection()
        {
        }

        /// <summary>
        /// Adds the specified address.
        /// </summary>
        /// <param name="address">The address.</param>
        public void Add(EmailAddress address)
        {
            // Add throws if address is null, through the dereference, and rejects an address whose
            // Email is null. An empty string still passes.
            if (address.Email == null)
                throw new ArgumentException("Email Address is invalid, should have correct email.");
            List.Add(address);
        }

        /// <summary>
        /// Adds the specified email address.
        /// </summary>
        /// <param name="email">The email address.</param>
        /// <returns></returns>
        public EmailAddress Add(string email)
        {
            // Both string overloads go through the checked Add, so a null email throws here too.
            EmailAddress address = new EmailAddress(email);
            Add(address);
            return address;
        }

        /// <summary>
        /// Adds the specified email address with the specified display name.
        /// </summary>
        /// <param name="email">The email address.</param>
        /// <param name="name">The display name.</param>
        /// <returns></returns>
        public EmailAddress Add(string email, string name)
        {
            EmailAddress address = new EmailAddress(email, name);
            Add(address);
            return address;
        }

        /// <summary>
        /// Removes the specified address.
        /// </summary>
        /// <param name="emailAddress">The address.</param>
        public void Remove(EmailAddress emailAddress)
        {
            List.Remove(emailAddress);
        }

        /// <summary>
        /// Gets or sets the address at the specified index.
        /// </summary>
        public EmailAddress this[int index]
        {
            get { return (EmailAddress)List[index]; }
            // The setter bypasses the null-Email check that Add applies.
            set { List[index] = value; }
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Joins the entries with a comma and no space. An empty collection gives an empty
            // string.
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < Count; i++)
            {
                if (i != 0)
                    sb.Append(',');
                sb.Append(this[i].ToString());
            }
            return sb.ToString();
        }
    }
}
