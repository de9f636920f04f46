/*
 * Turns a CashItem's series into a matrix in which the first series keeps its raw values and every
 * other series becomes the percentage change from its own first value. Calcualte rebuilds all
 * vectors from the stored item and sets Length. Update later refreshes the last point of each
 * series, or extends a series whose source has grown, so Calcualte must run before it. Readers get
 * the computed vectors through the indexer, which ignores assignments.
 */
using System;
using System.Collections.Generic;
using com.bravoro.zendetro.cash;

namespace com.bravoro.zendetro
{
    public class RelativeDataCash : IDoubleMatrix
    {
        /// <summary>
        /// An optional position remap read by GetIndex; while it is empty, every index maps to
        /// itself.
        /// </summary>
        List<int> MapNum = new List<int>(); 

        private double firstPrice;

        private DoubleVector[] dataArray;

        private CashItem item;
        public CashItem CashItemProperty
        {
            get { return item; }
            set { item = value; }
        }

        public RelativeDataCash(CashItem cash)
        {
            this.CashItemProperty = cash;
        }

        public IDoubleVector this[int index]
        {
            get
            {
                return dataArray[index];
            }
            set { }
        }

        /// <summary>
        /// The parameter hides the CashItemProperty property: series 0 is copied from the argument,
        /// while the other series are computed from the stored item field. A source series shorter
        /// than its cached vector is left unchanged.
        /// </summary>
        internal void Update(CashItem CashItemProperty)
        {
            for (int i = 0; i < item.Length; i++)
            {
                if (item[i].Length >= dataArray[i].Length)
                {
                    if (item[i].Length == dataArray[i].Length)
                    {
                        // Same length means only the last point is refreshed; for example, a first
                        // value of 50 and a last value of 45 give 100 / 50 * (45 - 50) = -10.
                        if (i == 0)
                            this.dataArray[i][item[i].Length - 1] = CashItemProperty[i][item[i].Length - 1];
                        else
                            this.dataArray[i][item[i].Length - 1] = 100.0 / item[i][0] * (item[i][item[i].Length - 1] - item[i][0]);
                    }
                    else
                    {
                        // For a grown series, earlier points are copied from the old vector except
                        // its last one, which is recomputed together with the new points.
                        DoubleVector old = new DoubleVector(dataArray[i].Length);
                        old = dataArray[i];
                        dataArray[i] = new DoubleVector(item[i].Length);
                        for (int j = 0; j < item[i].Length; j++)
                        {
                            if (j < old.Length - 1)
                                dataArray[i][j] = old[j];
                            else
                            {
                                if (i == 0)
                                    dataArray[i][j] = CashItemProperty[i][j];
                                else
                                {
                                    // Computes the same percentage as Calcualte, written another
                                    // way: (55 - 50) / (50 / 100) = 10. Here position 0 gets 0,
                                    // not the 1E-09 that Calcualte stores.
                                    if (j > 0) dataArray[i][j] = (item[i][j] - this.item[i][0]) / (this.item[i][0] / 100);
                                    else dataArray[i][j] = 0;
                                }
                            }
                        }
                    }
                }
            }
        }

        internal void Calcualte()
        {
            firstPrice = 0;
            // Replaces every vector, so earlier results are discarded, and Length follows the
            // item's series count.
            dataArray = new DoubleVector[item.Length];
            arrLen = item.Length;
            for (int index = 0; index < item.Length; index++)
            {
                dataArray[index] = new DoubleVector(item[index].Length);
                try
                {
                    // firstPrice is the first value of this series; a zero first price gives an
                    // infinite ratio in double arithmetic rather than an exception.
                    if (item[index].Length > 0)
                        firstPrice = item[index][0];
                    // Multiplier for the percentage change from the first price; a first price of
                    // 50 gives 2, so a later value of 55 maps to 2 * 5 = 10.
                    double dynHigh = 100.0 / firstPrice;
                    for (int j = 0; j < item[index].Length; j++)
                    {
                        if (index == 0)
                        {
                            if (j < 0)
                                dataArray[index][j] = 0;
                            else if (j >= 0 && j < item[index].Length)
                            {
                                // Series 0 keeps raw values except its first point, which is set
                                // to 1E-09; the other series store the same value at position 0.
                                if (j != 0)
                                    dataArray[index][j] = item[0][j];
                                else
                                    dataArray[index][j] = 1E-09;
                            }
                            else
                                dataArray[index][j] = item[0][item[index].Length];
                        }
                        else
                        {
                            if (j >= 0 && j < item[index].Length)
                            {
                                if (j != 0)
                                {
                                    // A zero source value stays 0 instead of becoming -100
                                    // percent.
                                    if (item[index][j] != 0)
                                        dataArray[index][j] = dynHigh * (item[index][j] - firstPrice);
                                    else
                                        dataArray[index][j] = 0;
                                }
                                else
                                    dataArray[index][j] = 1E-09;
                            }
                            else
                                dataArray[index][j] = 0;
                        }
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
        /// <summary>
        /// Returns the index unchanged when it lies outside MapNum.
        /// </summary>
        public int GetIndex(int index)
        {
            if (index < 0 || index >= MapNum.Count)
                return index;
            return MapNum[index];
        }
        int arrLen;
        public int Length
        {
            get { return arrLen; }
        }
        /// <summary>
        /// Returns the instance itself, so callers that lock on it share one lock per matrix.
        /// </summary>
        public object AccessSync
        {
            get { return this; }
        }
    }
}
