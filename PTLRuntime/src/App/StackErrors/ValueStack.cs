/*
 * A fixed-size stack of object items that implements IItemList. Add, Pop, Peek and Release work
 * from the top, while GetAt, SetAt, the indexer and the frame-data calls use absolute positions
 * counted from the bottom. When the top item is a Hashtable it serves as the current register
 * frame, so the register calls only work while such a frame sits on top. Every bounds failure
 * throws PTLException with its own StackErrorCode rather than an array index exception.
 */
namespace App.StackErrors {
    internal class ValueStack : App.Execution.IItemList {
        /// <summary>
        /// Holds 500 items, so Add refuses the 501st.
        /// </summary>
        internal const int Capacity = 0x1F4;
        private object[] items = new object[0x1F4];
        /// <summary>
        /// Index of the top item, where -1 means empty, so the number of items held is always top +
        /// 1.
        /// </summary>
        private int top = -1;
        public ValueStack() {
        }

        // Limit() is the number of items held; Count() is the index of the top item (Limit() - 1),
        // which is what the processor stores as a call level and reads back with GetAt().
        public int Limit() {
            return top + 1;
        }

        public int Count() {
            return top;
        }

        int App.Execution.IItemList.Limit {
            get { return Limit(); }
        }

        int App.Execution.IItemList.Count {
            get { return Count(); }
        }

        /// <summary>
        /// The indexer uses absolute positions with range checks, so it can only replace existing
        /// items and never add one; writing above the top throws.
        /// </summary>
        public object this[int index] {
            get { return GetAt(index); }
            set { SetAt(index, value); }
        }

        public void Add(object item) {
            // The check runs before the increment, so a full stack is left unchanged when this
            // throws.
            if (top + 1 >= Capacity)
                throw new Errors.PTLException(StackErrorCode.StackOverflow, "Stack overflow");
            items[++top] = item;
        }

        public object Pop() {
            if (top < 0)
                throw new Errors.PTLException(StackErrorCode.StackEmpty, "Stack is empty");
            object item = items[top];
            // Clearing the slot drops the stack's reference, so the popped object can be
            // collected.
            items[top--] = null;
            return item;
        }

        public void Clear() {
            // Only slots up to top can hold references, so only those are cleared.
            for (int i = 0; i <= top; i++)
                items[i] = null;
            top = -1;
        }

        // Reads the item at an absolute position (0 is the bottom).
        internal object GetAt(int index) {
            if (index < 0 || index > top)
                throw new Errors.PTLException(StackErrorCode.StackRangeError, "Stack index " + index + " out of range");
            return items[index];
        }

        // Writes the item at an absolute position.
        internal void SetAt(int index, object value) {
            if (index < 0 || index > top)
                throw new Errors.PTLException(StackErrorCode.StackRangeError, "Stack index " + index + " out of range");
            items[index] = value;
        }

        // Peeks at the top item.
        internal object Peek() {
            if (top < 0)
                throw new Errors.PTLException(StackErrorCode.StackEmpty, "Stack is empty");
            return items[top];
        }

        // Drops the given number of items from the top.
        internal void Release(int count) {
            // Release(0) does nothing and Release(Limit()) empties the stack; any other count
            // outside that range throws before any item is dropped.
            if (count < 0 || count > top + 1)
                throw new Errors.PTLException(StackErrorCode.StackReleaseError, "Unable to release " + count + " items");
            for (int i = 0; i < count; i++)
                items[top--] = null;
        }

        // The register frames: each item is a Hashtable of one function's locals; the top one is
        // the current frame.
        private System.Collections.Hashtable CurrentFrame() {
            // Returns null both when the stack is empty and when the top item isn't a Hashtable;
            // the register calls below treat the two cases alike.
            return top >= 0 ? items[top] as System.Collections.Hashtable : null;
        }

        // True when the current register frame holds the name.
        internal bool HasRegister(object name) {
            System.Collections.Hashtable frame = CurrentFrame();
            // Reports false rather than throwing when there is no frame.
            return frame != null && frame.ContainsKey(name);
        }

        // Reads a register of the current frame.
        internal object GetRegister(object name) {
            System.Collections.Hashtable frame = CurrentFrame();
            if (frame == null)
                throw new Errors.PTLException(StackErrorCode.StackEmpty, "No register frame");
            // A name missing from the frame reads as null, the way Hashtable indexing behaves.
            return frame[name];
        }

        // Writes a register of the current frame.
        internal void SetRegister(object name, object value) {
            System.Collections.Hashtable frame = CurrentFrame();
            if (frame == null)
                throw new Errors.PTLException(StackErrorCode.StackEmpty, "No register frame");
            // Adds the name if it is absent or overwrites it, in the top frame only; frames lower
            // in the stack are never consulted.
            frame[name] = value;
        }

        // Declares a register in the current frame: a scalar with its initial value, or, when
        // dimensions are given, an array of that type filled with the initial value.
        internal void DeclareRegister(object name, PTLRuntime.Shared.PTLDataTypes dataType, object initialValue, int[] dimensions) {
            // An empty dimensions array counts as a scalar, just like null.
            if (dimensions != null && dimensions.Length > 0)
                SetRegister(name, new ArrayValue(dataType, dimensions, initialValue));
            else
                SetRegister(name, initialValue);
        }

        // Frame data for the debugger's "FP n" slots.
        internal object GetFrameData(int offset) {
            // The offset is an absolute stack position, not one relative to the current frame, and
            // GetAt range-checks it.
            return GetAt(offset);
        }

        internal void SetFrameData(int offset, object value) {
            SetAt(offset, value);
        }
    }
}
