/*
 * Holds per-cell display state for a table: the formatted text, a group total, colours, an editing
 * result and a queue of recent numbers for a small chart. Enqueue keeps the chart queue bounded by
 * the capacity it is given, and Dispose empties the queue and drops it.
 */
using System.Collections.Generic;
using System;
using com.bravoro.zendetro.controls.element;

namespace com.bravoro.zendetro.gui.element
{
    public class TagInfo : IDisposable
    {
        private bool flastValueBoolean = false;
        private string fformatedValue;
        public string GroupTotal = "";
        public double GroupTotalValue;
        /// <summary>
        /// Color.Empty marks a cell with no colour of its own until one is assigned.
        /// </summary>
        public System.Drawing.Color BackColor = System.Drawing.Color.Empty;
        public System.Drawing.Color ForeColor = System.Drawing.Color.Empty;

        /// <summary>
        /// Oldest values sit at the front and are dequeued first when the queue is trimmed.
        /// </summary>
        public Queue<double> ChartData;
        private EditingCellResult editingResult;

        public TagInfo(string formatedValue)
        {
            fformatedValue = formatedValue;
            ChartData = new Queue<double>();
        }

        public TagInfo(string formatedValue, double lastValue)
        {
            fformatedValue = formatedValue;
            ChartData = new Queue<double>();
        }

        public bool IsHaveLastValue
        {
            get { return flastValueBoolean; }
        }
        public bool IsHaveFormatedValueValue
        {
            get
            {
                if (fformatedValue == null) return false;
                return true;
            }
        }

        public string FormatedValue
        {
            get { return fformatedValue; }
            set { fformatedValue = value; }
        }

        /// <summary>
        /// A capacity of 0 or less drops the value. Trimming runs before the add, and only while
        /// the count exceeds capacity, so the queue can hold capacity + 1 values. For example,
        /// capacity 3 with 3 queued removes nothing and grows to 4; with 4 queued, one is removed
        /// and the add brings it back to 4.
        /// </summary>
        public void Enqueue(double value, int capacity)
        {
            if (capacity <= 0) return;

            while (ChartData.Count > capacity)
            {
                ChartData.Dequeue();
            }
            ChartData.Enqueue(value);
        }

        public EditingCellResult EditingCellResult
        {
            get { return editingResult; }
            set { editingResult = value; }
        }


        /// <summary>
        /// ChartData is null after Dispose, so a later Enqueue throws NullReferenceException;
        /// calling Dispose twice is harmless.
        /// </summary>
        public void Dispose()
        {
            if (ChartData != null)
            {
                ChartData.Clear();
                ChartData = null;
            }
        }
    }
}
