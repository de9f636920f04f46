/*
 * Serves as the base for FX frame decoders, whose overrides of processMessage read their fields
 * starting at FOffset, which defaults to 3; the base method itself returns null.
 */
using com.bravoro.zendetro.message;

namespace VeldeVo.FX.Processors
{
	public class FXProcessor: IMessageProcessor
	{
		private object parentDecoder;

		protected int FOffset = 3;

		public FXProcessor(object parentDecoder)
		{
			this.parentDecoder = parentDecoder;
        }

		public virtual Message[] processMessage(byte[] message)
		{
			return null;
		}


		/// <summary>
		/// Gets and sets parent decoder object
		/// </summary>
		public object ParentDecoder
		{
			set
			{
				this.parentDecoder=value;
			}
			get
			{
				return parentDecoder;
			}
		}
	}
}
