/*
 * A resizable grid of integer pixel values, stored column by column: the outer array is indexed by
 * x and each inner array holds one column's y values. The Width and Height setters grow the
 * storage when the size is enlarged, keeping existing values and filling new cells with zero.
 * Shrinking only lowers the reported size and leaves the arrays as they are.
 */
namespace GDI32
{
    public class StoredArea
    {
        private int _x;
        private int _y;
        private int _height;
        private int _width;
        private int[][] _bits;

        public int X
        {
            get
            {
                return this._x;
            }
            set
            {
                this._x = value;
            }
        }

        public int Y
        {
            get
            {
                return this._y;
            }
            set
            {
                this._y = value;
            }
        }

        public int Height
        {
            get
            {
                return this._height;
            }
            set
            {
                // Each existing column is reallocated to the new height and its old values are
                // copied in. For example, going from 3 to 5 keeps rows 0 to 2 and adds two zero
                // rows.
                if (value > this._height)
                {
                    for (int i = 0; i < this._width; i++)
                    {
                        int[] temp = this._bits[i];
                        this._bits[i] = new int[value];
                        for (int j = 0; j < temp.Length && j < value; j++)
                        {
                            this._bits[i][j] = temp[j];
                        }
                    }
                }
                this._height = value;
            }
        }

        public int Width
        {
            get
            {
                return this._width;
            }
            set
            {
                // New columns are sized to the current Height, while existing columns are reused
                // unchanged.
                if (value > this._width)
                {
                    int[][] temp = new int[value][];
                    for (int i = 0; i < this._width; i++)
                    {
                        temp[i] = this._bits[i];
                    }
                    for (int i = this._width; i < value; i++)
                    {
                        temp[i] = new int[this._height];
                    }
                    this._bits = temp;
                }
                this._width = value;
            }
        }

        /// <summary>
        /// Indexes are checked only by the arrays themselves, so after a shrink, cells past Width
        /// or Height that are still allocated remain reachable.
        /// </summary>
        public void SetPixel(int x, int y, int pixel)
        {
            this._bits[x][y] = pixel;
        }

        public int GetPixel(int x, int y)
        {
            return this._bits[x][y];
        }

        /// <summary>
        /// Allocates width columns, each holding height zeros.
        /// </summary>
        public StoredArea(int width, int height)
        {
            this._bits = new int[width][];
            for (int i = 0; i < width; i++)
            {
                this._bits[i] = new int[height];
            }
            this._width = width;
            this._height = height;
        }
    }
}
