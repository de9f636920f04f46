/*
 * Stores key/value pairs so each entry can be reached both by its key and by a position that
 * follows insertion order. A Hashtable maps key to value and an ArrayList holds the values in
 * position order. Two more Hashtables map each key to its position and each position to its key,
 * and every mutating path updates all four structures so they agree. Removing an entry moves every
 * later entry down one position. Each public member locks on the instance when the flag set by the
 * static Synchronized factories is on, then hands the work to a private underscore-prefixed twin.
 */
using System;
using System.Collections;

namespace com.bravoro.zendetro
{
	public class IndexedHashtable : System.Collections.IEnumerable
	{
		/// <summary>
		/// Maps key to value and answers lookups, ContainsKey, ContainsValue, Keys, Values and
		/// GetValues.
		/// </summary>
		private Hashtable	m_Hashtable		= new Hashtable();
		/// <summary>
		/// Holds the values in position order; its count is the entry count and its order drives
		/// enumeration.
		/// </summary>
		private ArrayList	m_ValuesArray	= new ArrayList();
		/// <summary>
		/// Maps a key to its boxed int position, and the next field holds the inverse; both are
		/// rewritten whenever a removal moves later entries down.
		/// </summary>
		private Hashtable	m_IndexOfKey		= new Hashtable();
		private Hashtable	m_KeyOfIndex		= new Hashtable();

		/// <summary>
		/// Set only by Synchronized; when true, every public member locks on this instance, so
		/// outside code that locks on the same instance shares that lock.
		/// </summary>
		private bool		m_IsSynchronized = false;

		public bool IsSynchronized
		{
			get
			{ 
				return m_IsSynchronized; 
			}
		}
		#region properties, indexer
		public int Count
		{
			get 
			{ 
				if (m_IsSynchronized)
				{
					lock (this)
					{
						return this._Count;
					}
				}
				else
				{
					return this._Count;
				}
			}
		}
		private int _Count
		{
			get 
			{ 
				return m_ValuesArray.Count; 
			}
		}

		#endregion

		#region get by index or set by index
		public object GeByIndex(int index)
		{
			if (m_IsSynchronized)
			{
				lock (this)
				{
					return this._GeByIndex(index);
				}
			}
			else
			{
				return this._GeByIndex(index);
			}
		}
		private object _GeByIndex(int index)
		{
			return m_ValuesArray[index];
		}
		public void SetByIndex(int index, object value)
		{
			if (m_IsSynchronized)
			{
				lock (this)
				{
					this._SetByIndex(index, value);
				}
			}
			else
			{
				this._SetByIndex(index, value);
			}
		}
		private void _SetByIndex(int index, object value)
		{
			// The value goes into the list and into the key table under the key stored at that
			// position. An index out of range throws from the list before the key table is
			// touched, and the position maps stay the same because the key does not change.
			m_ValuesArray[index] = value;
			m_Hashtable[m_KeyOfIndex[index]] = value;
		}
		#endregion

		#region get values
		public object[] GetValues()
		{
			if (m_IsSynchronized)
			{
				lock (this)
				{
					return _GetValue();
				}
			}
			else
			{
				return _GetValue();
			}
		}

		public object[] _GetValue()
		{
			// Copies values in the Hashtable's own enumeration order, which need not match
			// positions; use the enumerator or GeByIndex for position order.
			object[] values = new object[m_Hashtable.Count];
			int loop = 0;
			foreach(object temp in m_Hashtable.Values)
			{
				values[loop++] = temp;
			}
			return values;
		}
		#endregion

		#region main method
		public object this[object key]
		{
			get 
			{ 
				if (m_IsSynchronized)
				{
					lock (this)
					{
						return this._Get(key);
					}
				}
				else
				{
					return this._Get(key);
				}
			}
			set
			{ 
				if (m_IsSynchronized)
				{
					lock (this)
					{
						this._Set(key,value);
					}
				}
				else
				{
					this._Set(key,value);
				}
			}
		}

		private object _Get(object key)
		{
			return m_Hashtable[key];
		}

		private void _Set(object key, object value)
		{
			// An unknown key is appended at the next position, while a known key keeps its
			// position and has its value replaced in both the key table and the list.
			if (!this._ContainsKey(key))
			{
				this._Add(key, value);
				return;
			}
			m_Hashtable[key] = value;
			m_ValuesArray[(int)m_IndexOfKey[key]] = value;
		}

		public int Add(object key, object value)
		{
			if (m_IsSynchronized)
			{
				lock (this)
				{
					return this._Add(key,value);
				}
			}
			else
			{
				return this._Add(key,value);
			}
		}
		private int _Add(object key, object value)
		{
			// Hashtable.Add throws on a null or duplicate key before the other three structures
			// change. ArrayList.Add returns the new position, which is the count before the add,
			// so the third entry gets index 2.
			m_Hashtable.Add(key, value);
			int index = m_ValuesArray.Add(value);
			m_IndexOfKey.Add(key, index);
			m_KeyOfIndex.Add(index, key);
			return index;
		}
		public void Remove(object key)
		{
			if (m_IsSynchronized)
			{
				lock (this)
				{
					this._Remove(key);
				}
			}
			else
			{
				this._Remove(key);
			}
		}
		private void _Remove(object key)
		{
			// A key that is not present is ignored rather than throwing.
			if (m_Hashtable.ContainsKey(key))
			{
				m_Hashtable.Remove(key);
				int index = (int)m_IndexOfKey[key];
				m_ValuesArray.RemoveAt(index);
				m_IndexOfKey.Remove(key);
				m_KeyOfIndex.Remove(index);
				// Starting from the position after the removed entry, each later entry is
				// registered again one position lower.
				this.ShiftIndexes(index + 1);
			}
		}
		public void Remove(int index)
		{
			if (m_IsSynchronized)
			{
				lock (this)
				{
					this._Remove(index);
				}
			}
			else
			{
				this._Remove(index);
			}
		}
		private void _Remove(int index)
		{
			// Removing from the list first means an index out of range throws before any map is
			// changed.
			m_ValuesArray.RemoveAt(index);
			object key = m_KeyOfIndex[index];
			m_Hashtable.Remove(key);
			m_IndexOfKey.Remove(key);
			m_KeyOfIndex.Remove(index);
			this.ShiftIndexes(index + 1);
		}
		/// <summary>
		/// Runs after the list has already shrunk, so the last old position equals the new Count
		/// and the loop includes it. For example, with keys a, b, c at 0, 1, 2 and b removed, Count
		/// is 2 and the loop runs once with index 2. It maps position 1 to c and c to 1, and then
		/// the stale entry at position 2 is dropped.
		/// </summary>
		private void ShiftIndexes(int index)
		{
			for (; index <= m_ValuesArray.Count; index++)
			{
				object key = m_KeyOfIndex[index];
				m_KeyOfIndex[index - 1] = key;
				m_IndexOfKey[key] = index - 1;
			}
			m_KeyOfIndex.Remove(index - 1);
		}

		public void RemoveValue(object value)
		{
			if (m_IsSynchronized)
			{
				lock (this)
				{
					// When the value is not present, IndexOf gives -1 and RemoveAt throws
					// ArgumentOutOfRangeException. When the value occurs more than once, only the
					// entry at the lowest position is removed.
					this._Remove(m_ValuesArray.IndexOf(value));
				}
			}
			else
			{
				this._Remove(m_ValuesArray.IndexOf(value));
			}
		}
		#endregion

		#region other
		public int IndexOfKey(object key)
		{
			if (m_IsSynchronized)
			{
				lock (this)
				{
					return this._IndexOfKey(key);
				}
			}
			else
			{
				return this._IndexOfKey(key);
			}
		}
		private int _IndexOfKey(object key)
		{
			// Unboxes the stored position; a missing key yields null here, and unboxing null
			// throws NullReferenceException.
			return (int)m_IndexOfKey[key];
		}
		public int IndexOfValue(object value)
		{
			if (m_IsSynchronized)
			{
				lock (this)
				{
					return this._IndexOfValue(value);
				}
			}
			else
			{
				return this._IndexOfValue(value);
			}
		}
		private int _IndexOfValue(object value)
		{
			return m_ValuesArray.IndexOf(value);
		}
		public object KeyOfIndex(int index)
		{
			if (m_IsSynchronized)
			{
				lock (this)
				{
					return this._KeyOfIndex(index);
				}
			}
			else
			{
				return this._KeyOfIndex(index);
			}
		}
		private object _KeyOfIndex(int index)
		{
			return m_KeyOfIndex[index];
		}

		public void Clear()
		{
			if (m_IsSynchronized)
			{
				lock (this)
				{
					this._Clear();
				}
			}
			else
			{
				this._Clear();
			}
		}
		private void _Clear()
		{
			m_Hashtable.Clear();
			m_ValuesArray.Clear();
			m_KeyOfIndex.Clear();
			m_IndexOfKey.Clear();
		}

		public bool ContainsKey(object key)
		{
			if (m_IsSynchronized)
			{
				lock (this)
				{
					return this._ContainsKey(key);
				}
			}
			else
			{
				return this._ContainsKey(key);
			}
		}
		private bool _ContainsKey(object key)
		{
			return m_Hashtable.ContainsKey(key);
		}
		public bool ContainsValue(object value)
		{
			if (m_IsSynchronized)
			{
				lock (this)
				{
					return this._ContainsValue(value);
				}
			}
			else
			{
				return this._ContainsValue(value);
			}
		}
		private bool _ContainsValue(object value)
		{
			return m_Hashtable.ContainsValue(value);
		}
		public bool ContainsIndex(int index)
		{
			if (m_IsSynchronized)
			{
				lock (this)
				{
					return this._ContainsIndex(index);
				}
			}
			else
			{
				return this._ContainsIndex(index);
			}
		}
		private bool _ContainsIndex(int index)
		{
			// Checks only the range; every position in range holds an entry because removals keep
			// positions contiguous from 0.
			return index >= 0 && index < m_ValuesArray.Count;
		}
		#endregion

		#region interface
		public ICollection Keys
		{
			get
			{
				if (m_IsSynchronized)
				{
					lock (this)
					{
						return this._Keys;
					}
				}
				else
				{
					return this._Keys;
				}
			}
		}
		public ICollection _Keys
		{
			get
			{
				// Keys come in the Hashtable's order, not in position order.
				return m_Hashtable.Keys;
			}
		}
		public ICollection Values
		{
			get
			{
				if (m_IsSynchronized)
				{
					lock (this)
					{
						return this._Values;
					}
				}
				else
				{
					return this._Values;
				}
			}
		}
		private ICollection _Values
		{
			get
			{
				return m_Hashtable.Values;
			}
		}
		public IEnumerator GetEnumerator()
		{
			if (m_IsSynchronized)
			{
				lock (this)
				{
					return this._GetEnumerator();
				}
			}
			else
			{
				return this._GetEnumerator();
			}
		}
		private IEnumerator _GetEnumerator()
		{
			// Enumerates values in position order, unlike GetValues and Values.
			return m_ValuesArray.GetEnumerator();
		}
		#endregion

		public static IndexedHashtable Synchronized()
		{
			IndexedHashtable indexedHashTable = new IndexedHashtable();
			indexedHashTable.m_IsSynchronized = true;
			return indexedHashTable;
		}

		/// <summary>
		/// Sets the flag on the given instance and returns that same instance rather than a
		/// wrapper.
		/// </summary>
		public static IndexedHashtable Synchronized(IndexedHashtable indexedHashTable)
		{
			indexedHashTable.m_IsSynchronized = true;
			return indexedHashTable;
		}

	}
}
