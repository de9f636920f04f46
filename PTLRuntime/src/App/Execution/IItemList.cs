/*
 * An indexable item list with adding, popping, clearing, a Count and a Limit.
 */
namespace App.Execution
{
	internal interface IItemList
	{
		int Count { get; }

		object this[int index] { get; set; }

		void Add(object item);

		object Pop();

		int Limit { get; }
		
		void Clear();
	}
}
