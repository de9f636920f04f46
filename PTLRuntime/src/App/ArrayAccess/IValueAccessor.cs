/*
 * Declares element reads, writes and checks on an IItemList addressed by two integer indexes, each
 * in a plain and a Checked form taking a throwExceptions flag.
 */
using System.Windows.Forms;
using Microsoft.Win32;
using PTLRuntime.Shared;
using PTLRuntime.Shared.Interfaces;
using App.Execution;


namespace App.ArrayAccess
{
	internal interface IValueAccessor
	{
		/// <summary>
		/// The interface leaves open how the two indexes map onto the list's single index.
		/// </summary>
		object ReadAt(IItemList items, int firstIndex, int secondIndex, bool throwExceptions);
		object ReadAtChecked(IItemList items, int firstIndex, int secondIndex, bool throwExceptions);
		void WriteAt(object value, IItemList items, int firstIndex, int secondIndex, bool throwExceptions);
		void WriteAtChecked(object value, IItemList items, int firstIndex, int secondIndex, bool throwExceptions);
		void ValidateAt(IItemList items, int firstIndex, int secondIndex, bool throwExceptions);
		void ValidateAtChecked(IItemList items, int firstIndex, int secondIndex, bool throwExceptions);
	}
}
