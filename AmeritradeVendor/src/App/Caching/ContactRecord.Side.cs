namespace App.Caching
{
    /// <summary>
    /// The position record (account, symbol, side, price, quantity) is this layout; the side
    /// ("LONG"/"SHORT") is carried in its Comment text.
    /// </summary>
    internal partial struct ContactRecord
    {
        internal string Side
        {
            get { return Comment; }
        }
    }
}
