/*
 * Holds one subscribed item's name and its latest data bytes, and replaces the data only when an
 * incoming buffer differs.
 */
namespace BravoRo.ExcelDDE
{
	public class ItemDescriptor
	{
		private string item;
		/// <summary>
		/// Starts as a single zero byte, so a first update of exactly one zero byte counts as
		/// unchanged and raises no event.
		/// </summary>
		private byte[] data = new byte[1] ;

		public ItemDescriptor(string item)
		{
			this.item = item;
		}

		public string Item
		{
			get { return item; }
		}

		public byte[] Data
		{
			get { return this.data; }
		}

		//returns true if the buffer changed, false otherwise.
		internal bool setData(byte[] buffer)
		{
			if ( buffer.Length != this.data.Length )
			{
				this.data = buffer;
				return true;
			}

			// Lengths are equal at this point, so the first differing byte is enough to accept the
			// new buffer.
			for ( int i = 0; i < buffer.Length; i++)
			{
				if (buffer[i] != this.data[i])
				{
					this.data = buffer;
					return true;
				}
			}
			return false;
		}

		public override string ToString()
		{
			return this.Item;
		}
	}
}
