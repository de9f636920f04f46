/*
 * Integrates f over [a, b] adaptively. The whole interval is first estimated with a 61-node
 * Kronrod rule and an embedded Gauss rule, and the difference between the two serves as its error.
 * Intervals are then kept in a max-heap ordered by error, and each step halves the worst one and
 * re-estimates both halves, until the summed error drops below eps or heapsize rows are used. The
 * return value tells whether eps was reached, integral gets the sum of all interval estimates, and
 * heapused gets the number of rows used.
 */
using System;

namespace com.bravoro.zendetro.util
{
    public class Integrator
    {
        /// <summary>
        /// heapsize must be at least 1 and caps how many sub-intervals can exist. Each interval
        /// estimate calls f.f 61 times, so each refinement step costs 122 calls. With heapsize 1
        /// only the first estimate is made, and the call returns false unless that estimate already
        /// meets eps.
        /// </summary>
        public static bool autogk61integrator(double a,
                               double b,
                               double eps,
                               int heapsize,
                               ref double integral,
                               ref int heapused,
                               IFunc f)
        {
            bool result = new bool();
            double[,] heap = new double[0, 0];
            int k = 0;
            double v = 0;
            double[] x = new double[0];
            double[] w1 = new double[0];
            double[] w2 = new double[0];
            int n = 0;
            int m = 0;
            int i = 0;
            int j = 0;
            int i_ = 0;
            double xxx1 = 0;
            double xxx2 = 0;
            double t1 = 0;
            double t2 = 0;
            double i2 = 0;
            double i1 = 0;
            double ba = 0;
            double bb = 0;

            k = 4;
            // Each heap row is one interval: column 0 holds its error, column 1 its integral
            // estimate, column 2 its left end and column 3 its right end.
            heap = new double[heapsize - 1 + 1, k - 1 + 1];
            n = 61;
            m = 15;
            x = new double[n - 1 + 1];
            w2 = new double[n - 1 + 1];
            w1 = new double[n - 1 + 1];

            //
            // 'x' contains 61 abscissas of Kronrod rule
            // 'w1' - weights of Gauss rule
            // 'w2' - weights of Kronrod rule
            // 
            i = 0;
            while (i <= n - 1)
            {
                x[i] = 0;
                w2[i] = 0;
                w1[i] = 0;
                i = i + 1;
            }
            w1[0] = 0.007968192496166605;
            w1[1] = 0.01846646831109096;
            w1[2] = 0.02878470788332337;
            w1[3] = 0.03879919256962705;
            w1[4] = 0.04840267283059405;
            w1[5] = 0.057493156217619065;
            w1[6] = 0.06597422988218049;
            w1[7] = 0.0737559747377052;
            w1[8] = 0.08075589522942021;
            w1[9] = 0.08689978720108298;
            w1[10] = 0.09212252223778612;
            w1[11] = 0.09636873717464425;
            w1[12] = 0.09959342058679527;
            w1[13] = 0.1017623897484055;
            w1[14] = 0.10285265289355884;
            x[0] = 0.9994844100504906;
            x[1] = 0.9968934840746495;
            x[2] = 0.9916309968704046;
            x[3] = 0.9836681232797472;
            x[4] = 0.9731163225011262;
            x[5] = 0.9600218649683075;
            x[6] = 0.94437444474856;
            x[7] = 0.9262000474292743;
            x[8] = 0.9055733076999078;
            x[9] = 0.8825605357920527;
            x[10] = 0.8572052335460612;
            x[11] = 0.8295657623827684;
            x[12] = 0.799727835821839;
            x[13] = 0.7677774321048262;
            x[14] = 0.7337900624532268;
            x[15] = 0.6978504947933158;
            x[16] = 0.6600610641266269;
            x[17] = 0.6205261829892429;
            x[18] = 0.5793452358263617;
            x[19] = 0.5366241481420199;
            x[20] = 0.49248046786177857;
            x[21] = 0.44703376953808915;
            x[22] = 0.4004012548303944;
            x[23] = 0.3527047255308781;
            x[24] = 0.30407320227362505;
            x[25] = 0.25463692616788985;
            x[26] = 0.20452511668230988;
            x[27] = 0.15386991360858354;
            x[28] = 0.10280693796673702;
            x[29] = 0.0514718425553177;
            x[30] = 0;
            w2[0] = 0.0013890136986770077;
            w2[1] = 0.003890461127099884;
            w2[2] = 0.0066307039159312926;
            w2[3] = 0.009273279659517764;
            w2[4] = 0.011823015253496341;
            w2[5] = 0.014369729507045804;
            w2[6] = 0.01692088918905327;
            w2[7] = 0.019414141193942382;
            w2[8] = 0.021828035821609193;
            w2[9] = 0.0241911620780806;
            w2[10] = 0.0265099548823331;
            w2[11] = 0.02875404876504129;
            w2[12] = 0.030907257562387762;
            w2[13] = 0.03298144705748372;
            w2[14] = 0.034979338028060025;
            w2[15] = 0.03688236465182123;
            w2[16] = 0.038678945624727595;
            w2[17] = 0.040374538951535956;
            w2[18] = 0.041969810215164244;
            w2[19] = 0.04345253970135607;
            w2[20] = 0.04481480013316266;
            w2[21] = 0.04605923827100699;
            w2[22] = 0.04718554656929915;
            w2[23] = 0.04818586175708713;
            w2[24] = 0.04905543455502978;
            w2[25] = 0.04979568342707421;
            w2[26] = 0.05040592140278235;
            w2[27] = 0.05088179589874961;
            w2[28] = 0.051221547849258774;
            w2[29] = 0.05142612853745902;
            w2[30] = 0.05149472942945157;
            // Only indices 0..30 were filled; nodes 31..60 mirror them with the opposite sign, and
            // x[30] is the centre.
            i = n - 1;
            while (i >= n / 2)
            {
                x[i] = -x[n - 1 - i];
                i = i - 1;
            }
            // The Kronrod weights are symmetric, so the mirror copies them without a sign change.
            i = n - 1;
            while (i >= n / 2)
            {
                w2[i] = w2[n - 1 - i];
                i = i - 1;
            }
            // Spreads the 15 packed Gauss weights over the odd indices 1..29 and 59..31, symmetric
            // about the centre. Each write lands above the current i, so going downward from i =
            // 14 leaves every source still to be read untouched.
            i = m - 1;
            while (i >= 0)
            {
                w1[n - 2 - 2 * i] = w1[i];
                w1[1 + 2 * i] = w1[i];
                i = i - 1;
            }
            // Runs after the spread so that the even slots, which held the packed weights, are
            // cleared only after they have been copied; the Gauss rule therefore uses only the
            // odd-indexed nodes.
            i = 0;
            while (i <= n / 2)
            {
                w1[2 * i] = 0;
                i = i + 1;
            }

            //
            // Integration
            //
            bb = 0.5 * (b - a);
            // bb is the half-width and ba the midpoint; together they map each node x in [-1, 1]
            // to bb*x + ba in [a, b], so a = 0, b = 2 maps x = 0.5 to 1.5.
            ba = 0.5 * (b + a);
            i2 = 0;
            i1 = 0;
            i = 0;
            while (i <= n - 1)
            {

                //
                // Gauss quadrature
                //
                t1 = f.f(bb * x[i] + ba);
                i1 = i1 + t1 * w2[i];
                // Every node adds to the Kronrod estimate i1, and only odd indices add to the
                // Gauss estimate i2.
                if (i % 2 == 1)
                {
                    i2 = i2 + t1 * w1[i];
                }
                i = i + 1;
            }
            // The rules integrate over [-1, 1], so both sums are scaled by half the interval
            // length.
            i1 = i1 * (b - a) * 0.5;
            i2 = i2 * (b - a) * 0.5;

            //
            // Prepare heap
            //
            heap[0, 0] = Math.Abs(i2 - i1);
            heap[0, 1] = i1;
            heap[0, 2] = a;
            heap[0, 3] = b;

            // v is the running total of all intervals' error estimates, and it is the value
            // checked against eps.
            v = heap[0, 0];

            //
            // Quick exit
            //
            if (v < eps)
            {
                result = true;
                integral = i1;
                heapused = 1;
                return result;
            }
            // Row 0 now holds the first estimate; heapused counts the rows that hold intervals.
            heapused = 1;

            //
            // Main cycle
            //
            i = 1;
            // At the start of pass i the heap holds i intervals in rows 0..i-1; each pass adds
            // one, so heapsize caps the number of intervals.
            while (i <= heapsize - 1)
            {
                heapused = i + 1;
                // Moves the largest-error interval to row i-1 and restores the heap over rows
                // 0..i-2, then removes that interval's error from v until its halves are
                // re-estimated. On the first pass (i = 1) there is one row and nothing moves.
                heapRemoveTop(ref heap, i, k);
                v = v - heap[i - 1, 0];

                //
                // Store xxx1 and xxx2
                //
                xxx1 = heap[i - 1, 2];
                xxx2 = heap[i - 1, 3];

                //
                // Cut interval sa old one together with XXX1
                //
                heap[i - 1, 2] = xxx1;
                heap[i - 1, 3] = 0.5 * (xxx1 + xxx2);

                //
                // Start new interval
                //
                heap[i, 2] = 0.5 * (xxx1 + xxx2);
                heap[i, 3] = xxx2;

                //
                // Replace error & integral
                //
                j = i - 1;
                // Re-estimates rows i-1 and i with the same 61-node pair used for the whole
                // interval, adding each new error to v.
                while (j <= i)
                {
                    bb = 0.5 * (heap[j, 3] - heap[j, 2]);
                    ba = 0.5 * (heap[j, 3] + heap[j, 2]);
                    i2 = 0;
                    i1 = 0;
                    i_ = 0;
                    while (i_ <= n - 1)
                    {

                        //
                        // Gauss quadrature
                        //
                        t2 = f.f(bb * x[i_] + ba);
                        i1 = i1 + t2 * w2[i_];
                        if (i_ % 2 == 1)
                        {
                            i2 = i2 + t2 * w1[i_];
                        }
                        i_ = i_ + 1;
                    }
                    i1 = i1 * (heap[j, 3] - heap[j, 2]) * 0.5;
                    i2 = i2 * (heap[j, 3] - heap[j, 2]) * 0.5;

                    //
                    // Add errors & integral
                    //
                    heap[j, 0] = Math.Abs(i2 - i1);
                    heap[j, 1] = i1;
                    v = v + heap[j, 0];
                    j = j + 1;
                }
                // Sifting row i-1 first restores the heap over rows 0..i-1, and the sift of row i
                // then extends it to rows 0..i.
                heapSiftUp(ref heap, i - 1, k);
                heapSiftUp(ref heap, i, k);
                if (v < eps)
                {
                    break;
                }
                i = i + 1;
            }

            //
            // Fill result
            //
            result = v < eps;
            integral = 0;
            i = 0;
            while (i <= heapused - 1)
            {
                integral = integral + heap[i, 1];
                i = i + 1;
            }
            return result;
        }

        /// <summary>
        /// For a max-heap in rows 0..n-1 keyed on column 0, swaps the top row into row n-1 and
        /// sifts the new top down within rows 0..n-2, moving all k columns together. With n = 1 the
        /// only row is already at n-1.
        /// </summary>
        private static void heapRemoveTop(ref double[,] a,
                            int n,
                            int k)
        {
            int i = 0;
            int j = 0;
            double [] temp = new double[k];
            int allocj = 0;

            if (n == 1)
            {
                return;
            }
            i = 0;
            while (i <= k - 1)
            {
                temp[i] = a[n - 1, i];
                a[n - 1, i] = a[0, i];
                a[0, i] = temp[i];
                i = i + 1;
            }
            i = 0;
            while (true)
            {
                // Stops when row i has no child inside rows 0..n-2.
                if (2 * i + 1 >= n - 1)
                {
                    break;
                }
                j = 2 * i + 1;
                // Takes the larger child; the second child counts only if it also lies inside rows
                // 0..n-2.
                if (2 * i + 2 < n - 1 && a[2 * i + 2, 0] > a[2 * i + 1, 0])
                {
                    j = 2 * i + 2;
                }
                // Stops once the parent is not smaller than that child, so equal errors are not
                // swapped.
                if (!(a[i, 0] < a[j, 0]))
                {
                    break;
                }
                allocj = 0;
                while (allocj <= k - 1)
                {
                    temp[allocj] = a[i, allocj];
                    a[i, allocj] = a[j, allocj];
                    a[j, allocj] = temp[allocj];
                    allocj = allocj + 1;
                }
                i = j;
            }
        }


        /// <summary>
        /// Lifts row n toward the root while its column-0 error is strictly larger than that of its
        /// parent at (i-1)/2, swapping whole rows; for example, n = 4 is compared with row 1 and
        /// then with row 0. With n = 0 there is nothing above the row.
        /// </summary>
        private static void heapSiftUp(ref double[,] a,
            int n,
            int k)
        {
            int i = 0;
            int j = 0;
            double[] temp = new double[k];
            int allocj = 0;

            if (n == 0)
            {
                return;
            }
            i = n;
            while (i != 0)
            {
                j = (i - 1) / 2;
                if (!(a[i, 0] > a[j, 0]))
                {
                    break;
                }
                allocj = 0;
                while (allocj <= k - 1)
                {
                    temp[allocj] = a[i, allocj];
                    a[i, allocj] = a[j, allocj];
                    a[j, allocj] = temp[allocj];
                    allocj = allocj + 1;
                }
                i = j;
            }
        }
    }
}
