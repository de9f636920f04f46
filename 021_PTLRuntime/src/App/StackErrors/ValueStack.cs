namespace App.StackErrors {
    internal class ValueStack : App.Execution.IItemList {
        internal const int Capacity = 0x1F4;
        private object[] items = new object[0x1F4];
        private int top = -1;
        public ValueStack() {
        }
    }
}
