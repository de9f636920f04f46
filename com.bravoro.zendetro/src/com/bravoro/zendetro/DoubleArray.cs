/*
 * A sparse list of doubles indexed from 0 to Count-1. Only non-zero values are stored in a
 * dictionary, and missing slots read back as 0. Count is tracked separately, so adding zeros grows
 * the list without any storage. Insert and RemoveAt shift values one slot at a time through the
 * indexer, and that indexer keeps the sparse store consistent.
 */
using System;
using System.Collections.Generic;

namespace com.bravoro.zendetro {
	public class DoubleArray {
		private Dictionary<int, double> intDoubleDictionary = new Dictionary<int, double>();
		private int FCount;
		public int Count
		{
			get
			{
				return FCount;
			}
		}
		public void AddRange(DoubleArray array)
		{
			for(int i=0; i<array.Count; i++)
			{
				Add(array[i]);
			}
		}
		public void Add(double value)
		{
			// Zero, and also NaN (both comparisons are false), only advance Count. Such slots read
			// back as 0.
			if(value > 0 || value < 0)
			{
				intDoubleDictionary[FCount++] = value;
			}
			else
			{
				FCount++;
			}
		}
		/// <summary>
		/// An index of -1 appends. Otherwise Count grows first so that the last slot becomes valid,
		/// and values are copied up from the end. For [5,7], Insert(1,9) copies 7 into slot 2, then
		/// writes 9 into slot 1, giving [5,9,7].
		/// </summary>
		public void Insert(int index, double value) {
			if(index == -1) {
				Add(value);
				return;
			}
			FCount++;
			for(int i=FCount - 2; i>=index; i--) {
				this[i + 1] = this[i];
			}
			this[index] = value;
		}
		public int IndexOf(double value)
		{
			for(int i=0; i<FCount; i++)
			{
				double current = this[i];
				// The comparison is written so that any value that is neither less nor greater
				// counts as equal. A NaN search value always returns -1.
				if(!double.IsNaN(value) && !(current < value) && !(current > value))
				{
					return i;
				}
			}
			return -1;
		}
		public void Remove(double value)
		{
			int index = IndexOf(value);
			if(index != -1)
			{
				RemoveAt(index);
			}
		}
		public void RemoveAt(int index)
		{
			if(index >= 0 && index < FCount)
			{
				for(int i=index; i<FCount - 1; i++)
				{
					this[i] = this[i + 1];
				}
				index = FCount - 1;
			}
			intDoubleDictionary.Remove(index);
			FCount--;
		}
		public void Clear()
		{
			intDoubleDictionary.Clear();
			FCount = 0;
		}
		public double this[int index]
		{
			get
			{
				if(index >=0 && index < FCount) {
					if(!intDoubleDictionary.ContainsKey(index)) {
						// Valid slots with no entry are the zeros that were never stored.
						return 0;
					}
					return intDoubleDictionary[index];
				}
				else
				{
					throw new ArgumentOutOfRangeException(string.Format("get_this[{0}] out of [0..{1}]", index, FCount));
				}
			}
			set
			{
				if(index >= 0 && index < FCount)
				{
					// Writing zero removes the key rather than storing it, which keeps the store
					// sparse.
					if(value > 0 || value < 0)
					{
						intDoubleDictionary[index] = value;
					}
					else
					{
						intDoubleDictionary.Remove(index);
					}
				}
				else
				{
					throw new ArgumentOutOfRangeException(string.Format("set_this[{0}] out of [0..{1}]", index, FCount));
				}
			}
		}
	}
}
