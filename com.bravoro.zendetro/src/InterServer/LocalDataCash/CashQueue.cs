using System.Collections;

namespace InterServer.LocalDataCash
{
	/// <summary>
	/// CashQueue - реализовывает двуэлементую FIFO очередь, 
	/// в которой новые элементы добавляются / извлекаются с одной стороны. 
	/// </summary>
	public class CashQueue
	{
		/// <summary>
		/// Queue
		/// </summary>
		private Queue _queue;
		/// <summary>
		/// _first
		/// </summary>
		private object _first;
		/// <summary>
		/// WriteToQueue
		/// </summary>
		/// <param name="value"></param>
		public void Enqueue(object value)
		{
			// _first always holds the newest item, and older items move into _queue. Enqueue(A),
			// Enqueue(B) leaves A in _queue and B in _first.
			if (_first!=null)
				_queue.Enqueue(_first);
			// A null value is never queued. It empties _first, and Count does not include it.
			_first = value;
		}
		/// <summary>
		/// ReadFromQueue
		/// </summary>
		/// <returns></returns>
		public object Dequeue()
		{
			// Items come out oldest first. _first is returned only when _queue is empty.
			if (_queue.Count==0)
			{
				if (_first!=null)
				{
					// выдать _first и занулить
					object ret = _first;
					_first = null;
					return ret;
				}
				else
					return null;
			}
			else
				return _queue.Dequeue();

		}
		/// <summary>
		/// GetFirst
		/// </summary>
		/// <returns></returns>
		public object GetFirst()
		{
			if (_queue.Count == 0)
				return _first;
			else
				return _queue.Peek();
		}
		/// <summary>
		/// GetLast
		/// </summary>
		/// <returns></returns>
		public object GetLast()
		{
			return _first;
		}
		/// <summary>
		/// Clear
		/// </summary>
		public void Clear()
		{
			_queue.Clear();
			_first = null;
		}
		/// <summary>
		/// Count
		/// </summary>
		public int Count
		{
			get
			{
				int cnt;
				// A null _first counts as empty.
				if (_first == null)
					cnt = 0;
				else
					cnt = 1;
				return cnt + _queue.Count;
			}
		}
		/// <summary>
		/// ToArrayList
		/// </summary>
		/// <returns></returns>
		public ArrayList ToArrayList(int maxSize)
		{
			int idx=0;
			int cnt = Count;
			ArrayList ret = new ArrayList(cnt);
			if (_queue.Count>0)
			{
				foreach (object o in _queue)
				{
					if (cnt - idx < maxSize)
						ret.Add(o);
					idx ++;
				}
			}

			if (_first!=null && cnt - idx < maxSize)
			{
				ret.Add(_first);
			}
			return ret;
		}
		#region Constructors
		/// <summary>
		/// CashQueue
		/// </summary>
		public CashQueue()
		{
			_queue = new Queue();
			_first = null;
		}
		/// <summary>
		/// CashQueue
		/// </summary>
		/// <param name="initSize"></param>
		public CashQueue(int initSize)
		{
			// _first stays null by default, so this constructor matches the parameterless one
			// apart from the queue's initial capacity.
			_queue = new Queue(initSize);
		}
		#endregion
	}
}
