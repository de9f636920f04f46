/*
 * Stores a script array as nested ArrayLists and serves the interpreter's indexed reads and
 * writes. The IValueAccessor methods either pop the index arguments off the item stack or peek at
 * them, subtract the array base and pass them to GetValue or SetValue. Both of those resolve
 * positions through Locate, which reverses only the first dimension when series indexing is on.
 * Build, GetCount and Resize keep the nesting rectangular by giving every sub-list of a level the
 * same size. Duplicate deep-copies the list structure, while whole-array assignment refills the
 * existing outer list in place.
 */
using System;
using System.Collections;
using PTLRuntime.Shared;
using PTLRuntime.Shared.Interfaces;
using App.ArrayAccess;
using App.Execution;
using Errors;

namespace App.StackErrors
{
    /// <summary>
    /// A script array (up to PTLBorders.MAX_ARRAY_DIM dimensions). A one-dimensional array wraps
    /// the given ArrayList itself, so a list bound from outside (an indicator buffer) sees every
    /// write; more dimensions are nested ArrayLists. With series (reversed) indexing, index 0 of
    /// the first dimension is the last element of the list.
    /// </summary>
    internal class ArrayValue : IValueAccessor, IValueHolder, IArrayReferenced
    {
        /// <summary>
        /// The outer level; with more dimensions each element is itself an ArrayList. The field is
        /// never reassigned after construction, so whoever holds this list sees every write.
        /// </summary>
        private ArrayList list;
        private PTLDataTypes dataType;
        /// <summary>
        /// The reversal flag that Locate reads, exposed as GetAsSeries/SetAsSeries. It is separate
        /// from the series field below.
        /// </summary>
        private bool reverse;
        /// <summary>
        /// Only stored, reported by IsSeries and copied by Duplicate; indexing does not look at it.
        /// </summary>
        private bool series;
        private bool asRate;

        /// <summary>
        /// The element type comes from the innermost first element, and an empty list means Double.
        /// For example, [[1.5, 2.0]] looks at 1.5 and maps its runtime type through
        /// GetPTLTypeFromType.
        /// </summary>
        internal ArrayValue(ArrayList values, bool reverse)
            : this(values, values.Count > 0 ? SharedHelper.GetPTLTypeFromType(Innermost(values).GetType()) : PTLDataTypes.Double, reverse)
        {
        }

        internal ArrayValue(ArrayList values, PTLDataTypes dataType, bool reverse)
        {
            this.list = values;
            this.dataType = dataType;
            this.reverse = reverse;
        }

        /// <summary>
        /// A new array of the given sizes, each element set to the initial value.
        /// </summary>
        internal ArrayValue(PTLDataTypes dataType, int[] dimensions, object initialValue)
        {
            // Checked before anything is built, so a rank over the limit fails without allocating.
            // Arrays made here start unreversed.
            if (dimensions.Length > PTLBorders.MAX_ARRAY_DIM)
                throw new PTLException(StackErrorCode.StackRangeError, "Too many array dimensions: " + dimensions.Length);
            this.dataType = dataType;
            // A null initial value falls back to the type's default. The same initial object is
            // placed in every leaf slot.
            this.list = Build(dimensions, 0, initialValue != null ? initialValue : DataItem.DefaultValue(dataType));
        }

        private static object Innermost(ArrayList values)
        {
            // Callers reach this only when values has at least one element.
            object item = values[0];
            // Stops at an empty sub-list and returns that list itself, so [[]] yields an ArrayList
            // rather than a value.
            while (item is ArrayList && ((ArrayList)item).Count > 0)
                item = ((ArrayList)item)[0];
            return item;
        }

        private static ArrayList Build(int[] dimensions, int level, object initialValue)
        {
            // Each level is checked on its own. Sizes {2, 3} build a 2-element list of 3-element
            // lists, six leaves in all. A size of 0 gives an empty list and the deeper sizes are
            // never used.
            int size = dimensions[level];
            if (size < 0 || size > PTLBorders.MAX_ARRAY_SIZE)
                throw new PTLException(StackErrorCode.StackRangeError, "Invalid array size: " + size);
            ArrayList result = new ArrayList(size);
            // The last level holds values; each earlier level gets its own freshly built sub-list,
            // so no two rows share a list.
            for (int i = 0; i < size; i++)
                result.Add(level + 1 < dimensions.Length ? (object)Build(dimensions, level + 1, initialValue) : initialValue);
            return result;
        }

        #region Flags

        internal bool GetAsSeries()
        {
            // Returns the reversal flag, not the series field.
            return reverse;
        }

        internal void SetAsSeries(bool value)
        {
            reverse = value;
        }

        internal bool IsSeries()
        {
            return series;
        }

        // Marks the array as a series, i.e. one built from values supplied from outside the script.
        internal void SetSeries(bool value)
        {
            series = value;
        }

        internal void SetAsRate(bool value)
        {
            asRate = value;
        }

        internal bool GetAsRate()
        {
            return asRate;
        }

        #endregion

        #region IArrayReferenced

        public PTLDataTypes DataType
        {
            get { return dataType; }
        }

        public int Length
        {
            get { return list.Count; }
        }

        public int[] GetCount()
        {
            // Follows the first element at each level, so the result is exact only while all
            // sub-lists of a level have one size. [[a,b,c],[d,e,f]] gives {2, 3}. An empty outer
            // list gives {0}, and an empty first row ends the walk at that depth.
            ArrayList counts = new ArrayList();
            object level = list;
            while (level is ArrayList)
            {
                ArrayList l = (ArrayList)level;
                counts.Add(l.Count);
                level = l.Count > 0 ? l[0] : null;
            }
            return (int[])counts.ToArray(typeof(int));
        }

        public void SetCount(int[] values)
        {
            // Dimension 0 is resized first, so rows added there already get the old inner sizes
            // before the inner dimensions are resized. A false result from Resize is ignored and
            // the loop goes on.
            for (int i = 0; i < values.Length; i++)
                Resize(i, values[i]);
        }

        public object GetValue(int[] indexes, bool throwExceptions)
        {
            ArrayList container;
            int index;
            if (!Locate(indexes, throwExceptions, out container, out index))
                return DataItem.DefaultValue(dataType);
            return container[index];
        }

        public void SetValue(int[] indexes, object value, bool throwExceptions)
        {
            ArrayList container;
            int index;
            if (Locate(indexes, throwExceptions, out container, out index))
                container[index] = value;
        }

        public object[] GetVector()
        {
            // Copies the outer level only; in a matrix the items are the row ArrayLists
            // themselves.
            return list.ToArray();
        }

        public object[][] GetMatrix()
        {
            object[][] result = new object[list.Count][];
            for (int i = 0; i < list.Count; i++)
            {
                ArrayList row = list[i] as ArrayList;
                // A one-dimensional array gives one single-element row per value: [1, 2] becomes
                // [[1], [2]].
                result[i] = row != null ? row.ToArray() : new object[] { list[i] };
            }
            return result;
        }

        public bool Resize(int dimension, int new_size)
        {
            // The depth comes from GetCount, so a dimension deeper than the first element's
            // nesting is refused with false, not an exception.
            if (new_size < 0 || new_size > PTLBorders.MAX_ARRAY_SIZE || dimension < 0 || dimension >= GetCount().Length)
                return false;
            int[] counts = GetCount();
            Resize(list, 0, dimension, new_size, counts);
            return true;
        }

        private void Resize(ArrayList level, int depth, int dimension, int newSize, int[] counts)
        {
            // Descends through every sub-list down to the target depth, so all rows of that level
            // change together.
            if (depth < dimension)
            {
                foreach (object item in level)
                    Resize((ArrayList)item, depth + 1, dimension, newSize, counts);
                return;
            }
            // Shrinking removes elements from the end of the list. With reversed indexing, those
            // are the lowest series indexes.
            if (level.Count > newSize)
                level.RemoveRange(newSize, level.Count - newSize);
            else
            {
                // Growing fills the new slots with defaults shaped like the deeper dimensions.
                // Resizing dimension 0 of a {2, 3} array to 4 gives rest = {3} and appends two new
                // 3-element rows.
                int[] rest = new int[counts.Length - depth - 1];
                Array.Copy(counts, depth + 1, rest, 0, rest.Length);
                while (level.Count < newSize)
                    level.Add(rest.Length > 0 ? (object)Build(rest, 0, DataItem.DefaultValue(dataType)) : DataItem.DefaultValue(dataType));
            }
        }

        /// <summary>
        /// Finds the list and position of an element. Out of range: a PTLException when
        /// throwExceptions is set, otherwise false.
        /// </summary>
        private bool Locate(int[] indexes, bool throwExceptions, out ArrayList container, out int index)
        {
            container = list;
            index = -1;
            for (int d = 0; d < indexes.Length; d++)
            {
                int i = indexes[d];
                // Only the first index is reversed: on a 5-element list, series index 0 maps to
                // position 4 and index 4 to position 0.
                if (d == 0 && reverse)
                    i = container.Count - 1 - i;
                // A non-list element cannot be descended into, so more indexes than dimensions
                // counts as out of range. Fewer indexes are accepted, and the last one then yields
                // a whole sub-list.
                if (i < 0 || i >= container.Count || (d < indexes.Length - 1 && !(container[i] is ArrayList)))
                {
                    // The message reports the index as given, before any reversal.
                    if (throwExceptions)
                        throw new PTLException(StackErrorCode.StackRangeError, "Array index out of bounds: " + indexes[d]);
                    return false;
                }
                if (d < indexes.Length - 1)
                    container = (ArrayList)container[i];
                else
                    index = i;
            }
            // An empty index array leaves index at -1, so it counts as a miss.
            return index >= 0;
        }

        #endregion

        #region IValueAccessor

        // The index arguments lie on the stack in push order (first index deepest); arrayBase is
        // subtracted from each. The non-Checked forms take them off the stack, the Checked forms
        // leave them there.
        private static int[] TakeIndexes(IItemList items, int count, int arrayBase, bool keep)
        {
            int[] indexes = new int[count];
            if (keep)
            {
                // Peeks without popping: with count 2 and Limit 10 it reads items[8] as the first
                // index and items[9] as the second.
                int top = items.Limit;
                for (int i = 0; i < count; i++)
                    indexes[i] = System.Convert.ToInt32(items[top - count + i]) - arrayBase;
            }
            else
            {
                // Pops from the top, so the value pushed last becomes the last index. With
                // arrayBase 1, a script index of 1 becomes position 0.
                for (int i = count - 1; i >= 0; i--)
                    indexes[i] = System.Convert.ToInt32(items.Pop()) - arrayBase;
            }
            return indexes;
        }

        public object ReadAt(IItemList items, int firstIndex, int secondIndex, bool throwExceptions)
        {
            // firstIndex is the number of indexes and secondIndex the array base. With no indexes,
            // the value is the array object itself.
            if (firstIndex == 0)
                return this;
            return GetValue(TakeIndexes(items, firstIndex, secondIndex, false), throwExceptions);
        }

        public object ReadAtChecked(IItemList items, int firstIndex, int secondIndex, bool throwExceptions)
        {
            if (firstIndex == 0)
                return this;
            return GetValue(TakeIndexes(items, firstIndex, secondIndex, true), throwExceptions);
        }

        public void WriteAt(object value, IItemList items, int firstIndex, int secondIndex, bool throwExceptions)
        {
            if (firstIndex == 0)
            {
                // With no indexes the write assigns the whole array.
                SetWhole(value);
                return;
            }
            SetValue(TakeIndexes(items, firstIndex, secondIndex, false), value, throwExceptions);
        }

        public void WriteAtChecked(object value, IItemList items, int firstIndex, int secondIndex, bool throwExceptions)
        {
            if (firstIndex == 0)
            {
                SetWhole(value);
                return;
            }
            SetValue(TakeIndexes(items, firstIndex, secondIndex, true), value, throwExceptions);
        }

        // Pushes the element (or, with no indexes, the array itself) onto the stack.
        public void ValidateAt(IItemList items, int firstIndex, int secondIndex, bool throwExceptions)
        {
            // ReadAt pops the indexes before the result is pushed, so the element takes their
            // place on the stack.
            items.Add(ReadAt(items, firstIndex, secondIndex, throwExceptions));
        }

        public void ValidateAtChecked(IItemList items, int firstIndex, int secondIndex, bool throwExceptions)
        {
            // The checked read leaves the indexes where they are, so the element ends up on top of
            // them.
            items.Add(ReadAtChecked(items, firstIndex, secondIndex, throwExceptions));
        }

        // Whole-array assignment copies the elements of the other array.
        private void SetWhole(object value)
        {
            IArrayReferenced other = value as IArrayReferenced;
            if (other == null)
                throw new PTLException(StackErrorCode.UnsupportedInstruction, "Array assignment needs an array");
            ArrayValue source = other as ArrayValue;
            // Only the contents change: the list object, its data type and its flags stay as they
            // were.
            list.Clear();
            // Another ArrayValue is copied through Duplicate, so later writes on one side do not
            // show on the other. Any other array contributes only its outer GetVector elements.
            list.AddRange(source != null ? ((ArrayValue)source.Duplicate()).list : new ArrayList(other.GetVector()));
        }

        #endregion

        #region IValueHolder

        public object Duplicate()
        {
            // The copy gets its own nested lists but shares the element objects; the data type and
            // all three flags carry over.
            ArrayValue copy = new ArrayValue(Copy(list), dataType, reverse);
            copy.series = series;
            copy.asRate = asRate;
            return copy;
        }

        private static ArrayList Copy(ArrayList source)
        {
            ArrayList result = new ArrayList(source.Count);
            foreach (object item in source)
                result.Add(item is ArrayList ? Copy((ArrayList)item) : item);
            return result;
        }

        public void SetValue(object value)
        {
            SetWhole(value);
        }

        #endregion

        public override string ToString()
        {
            string view = "";
            // ArrayToString fills view through the ref argument, starting from an empty string.
            SharedHelper.ArrayToString(list, ref view);
            return view;
        }
    }
}
