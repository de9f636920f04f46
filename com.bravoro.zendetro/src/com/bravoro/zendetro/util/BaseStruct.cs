/*
 * Owns an unmanaged block of Size bytes allocated at construction, fills it by copying bytes from
 * another pointer, and frees it once on Dispose.
 */
namespace com.bravoro.zendetro.util
{
	using System;
	using System.Runtime.InteropServices;

	public class BaseStruct : IDisposable
	{
        private IntPtr intPtr =  IntPtr.Zero;
        protected unsafe byte* pBlock;
        public IntPtr PBlock
        {
            get
            {
                return intPtr;
            }
        }

		public unsafe BaseStruct()
		{
        // Size is virtual and dispatches to the subclass override before the subclass constructor
        // body runs, so it must not depend on fields that constructor sets.
        intPtr = Marshal.AllocHGlobal(Size);
		pBlock = (byte*) (void*) (IntPtr)intPtr;
		}

		public unsafe bool FillStruct (IntPtr p, int start)
		{
			try{
				if (pBlock == null) return false;
				int mSize = Size;
				byte * ref_ = (byte*) p.ToPointer();
				for (int i = 0; i < mSize; i++)
				{
					pBlock[i] = ref_[start + i];
				}
			}catch(System.Exception){
				return false;
			}
			return true;
		}

		public bool FillStruct (IntPtr p)
		{
			return FillStruct(p, 0);
		}

		public virtual int Size
		{
			get
			{
				return 0;
			}
		}

		public virtual void Dispose()
		{
			if (intPtr == IntPtr.Zero) return;
			Marshal.FreeHGlobal(intPtr);
			intPtr = IntPtr.Zero;
			unsafe { pBlock = null; }
		}
	}
}
