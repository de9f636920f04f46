/*
 * The body of a data-type block: 496 bytes copied in and out unchanged, filling M3_BLOCK's whole
 * body slot.
 */
namespace DalriRia
{
    public class M3_DATA : M3REMOTE_UNION
    {
        private byte[] _data = new byte[496];

        public byte this[int index]
        {
            get
            {
                return _data[index];
            }
            set
            {
                _data[index] = value;
            }
        }

        /// <summary>
        /// An array shorter than 496 makes FromBytes and ToBytes throw; FromBytes fills the current
        /// array in place rather than replacing it.
        /// </summary>
        public byte[] Data
        {
            get
            {
                return _data;
            }
            set
            {
                _data = value;
            }
        }

        public override int ByteSize
        {
            get { return 496; }
        }

        #region BaseStruct Members

        /// <summary>
        /// Reads exactly 496 bytes from startOffset, whatever the block's byte count says.
        /// </summary>
        public override void FromBytes(CommonLib.Net.DataBuffer bytesArray, int startOffset)
        {
            for (int i = 0; i < 496; i++)
            {
                _data[i] = bytesArray[startOffset + i];
            }
        }

        public override byte[] ToBytes(byte[] byteArray, int startOffset)
        {
            for (int i = 0; i < 496; i++)
            {
                byteArray[startOffset + i] = _data[i];
            }
            return byteArray;
        }

        #endregion
    }
}
