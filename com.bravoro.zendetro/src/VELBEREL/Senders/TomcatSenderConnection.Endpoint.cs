namespace VELBEREL.Senders
{
	internal partial class TomcatSenderConnection
	{
		/// <summary>
		/// Host of the receiver; used by the next connect.
		/// </summary>
		public string Address
		{
			get { return address; }
			set { address = value; }
		}

		/// <summary>
		/// Port of the receiver; used by the next connect.
		/// </summary>
		public int Port
		{
			get { return port; }
			set { port = value; }
		}
	}
}
