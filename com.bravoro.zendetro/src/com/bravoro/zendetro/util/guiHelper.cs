/*
 * Collects shared Windows Forms helpers: chart style numbers, tables of display texts keyed by
 * number strings, a list of lot sizes and a default font. transVertical and transVerticalX mirror
 * a container's child controls horizontally when Resources.isRightToLeft() reports a right-to-left
 * language, and they recurse only into Panel children. The static constructor fills the lookup
 * tables before any member of the class is first used.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using System.Collections;
using System.Reflection;
using com.bravoro.zendetro.cash;
using PTLRuntime;


namespace com.bravoro.zendetro.util {
    public class guiHelper {

        // chart style constants
        public const int csSimpleChart = 0;
        public const int csDotChart = 1;
        public const int csDotLineChart = 2;
        public const int csIsoDotChart = 3;
        public const int csShapedChart = 4;
        public const int csShapedDotChart = 5;
        public const int csShapedDoubleDotChart = 6;
        public const int csHistogrammChart = 7;
        public const int csArrowChart = 8;
        /// <summary>
        /// A single Font shared by every caller, so disposing it affects all users.
        /// </summary>
        public static Font FONT_DEFAULT = new Font("Microsoft Sans Serif", 8, FontStyle.Regular);


        public static string[] getLots(){
            // String.Concat formats the floats with the current culture, so under a comma-decimal
            // culture the first entry is 0,25. A new array is built on each call, so callers may
            // change it.
            string[] lots = {
                                String.Concat(0.25f), 
                                String.Concat(0.5f), 
                                "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "15", "20", "25", "30", "40", "50"     
            };
            return lots;
        }

        /// <summary>
        /// The synchronized wrappers lock each single read or write, but not a sequence of them,
        /// and the numbers are only initial capacities. All keys are strings, so looking up the int
        /// 7 finds nothing while "7" gives Histogram.
        /// </summary>
        public static Hashtable csStyle = Hashtable.Synchronized(new Hashtable(9)),
                                grGradType = Hashtable.Synchronized(new Hashtable()),
                                grSourceText = Hashtable.Synchronized(new Hashtable(7)),
                                grLineStickText = Hashtable.Synchronized(new Hashtable(5)),
                                grMethodText = Hashtable.Synchronized(new Hashtable(10));


        /// <summary>
        /// контструктор
        /// </summary>
        static guiHelper() {
            // Convert.ToString(n) yields the same digit strings used as keys below, and each key
            // matches the cs constant with that value; for example csHistogrammChart is 7.
            csStyle[Convert.ToString(0)] = "Line";
            csStyle[Convert.ToString(1)] = "Dot";
            csStyle[Convert.ToString(2)] = "DotLine";
            csStyle[Convert.ToString(3)] = "IsoDot";
            csStyle[Convert.ToString(4)] = "Shaped Line";
            csStyle[Convert.ToString(5)] = "Dotted Line";
            csStyle[Convert.ToString(6)] = "Double Dotted Line";
            csStyle[Convert.ToString(7)] = "Histogram";
            csStyle[Convert.ToString(8)] = "Symbols";

            grGradType["0"] = "None";
            grGradType["1"] = "Simple";
            grGradType["2"] = "Linear";

            grSourceText["0"] = "Open";
            grSourceText["1"] = "Close";
            grSourceText["2"] = "High";
            grSourceText["3"] = "Low";
            grSourceText["4"] = "Median price (HL/2)";
            grSourceText["5"] = "Typical price (HLC/3)";
            grSourceText["6"] = "Weighted close (HLCC/4)";

            grLineStickText["0"] = "Open";
            grLineStickText["1"] = "Close";
            grLineStickText["2"] = "High";
            grLineStickText["3"] = "Low";
            grLineStickText["4"] = "Freehand";

            grMethodText["0"] = "Simple";
            grMethodText["1"] = "Exponential";
            grMethodText["2"] = "Linear weighted";
            grMethodText["3"] = "Modified";
        }

        /// Перевод контрола. 
        /// Перевод контрола по горизонтали для оформления при работе с 
        /// арабскими языками

        /// <summary>
        /// перевод контрола по горизонтали
        /// </summary>
        /// <param name="control"></param>
        public static void transVertical(Control control) {
            // Does nothing for left-to-right languages.
            if (com.bravoro.zendetro.util.Resources.isRightToLeft()) {
                control.RightToLeft = RightToLeft.Yes;
                foreach (Control c in control.Controls) {
                    // Dock is swapped first, and only undocked controls get their anchors swapped.
                    // Anchors outside the listed pairs, such as Top|Left|Right, stay as they are.
                    if (c.Dock == DockStyle.Left) c.Dock = DockStyle.Right; else
                        if (c.Dock == DockStyle.Right) c.Dock = DockStyle.Left; else
                            if (c.Anchor == (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left))
                                c.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
                            else if (c.Anchor == (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right))
                                c.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
                            else if (c.Anchor == (AnchorStyles.Top | AnchorStyles.Left)) c.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                            else if (c.Anchor == (AnchorStyles.Top | AnchorStyles.Right)) c.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                            else if (c.Anchor == AnchorStyles.Right) c.Anchor = AnchorStyles.Left;
                            else if (c.Anchor == AnchorStyles.Left) c.Anchor = AnchorStyles.Right;
                    // Mirrors the X position: with a parent width of 300, a child at 20 with width
                    // 100 moves to 180. Applying the method twice restores the layout.
                    c.Location = new Point(control.Width - c.Location.X - c.Size.Width, c.Location.Y);
                    // Other containers, such as a GroupBox, keep their children unmirrored.
                    if (c is Panel) transVertical(c);
                }
            }
        }

        /// <summary>
        /// перевод контрола по горизонтали
        /// </summary>
        /// <param name="control"></param>
        public static void transVerticalX(Control control) {
            // Like transVertical, does nothing unless the language is right-to-left, and sets
            // RightToLeft on the container itself.
            if (com.bravoro.zendetro.util.Resources.isRightToLeft()) {
                control.RightToLeft = RightToLeft.Yes;
                foreach (Control c in control.Controls) {
                    // Unlike transVertical, Dock is left as it is and bare Left or Right anchors
                    // are not swapped. The position is mirrored before the anchor changes.
                    c.Location = new Point(control.Width - c.Location.X - c.Size.Width, c.Location.Y);
                    if (c.Anchor == (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left))
                        c.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
                    else if (c.Anchor == (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right))
                        c.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
                    else if (c.Anchor == (AnchorStyles.Top | AnchorStyles.Left)) c.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                    else if (c.Anchor == (AnchorStyles.Top | AnchorStyles.Right)) c.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                    // Recursion stays in transVerticalX, so nested panels get the same reduced
                    // treatment.
                    if (c is Panel) transVerticalX(c);
                }
            }
        }

        /// <summary>
        /// resource manager
        /// </summary>
        private static ResourceManager resourceManager = new ResourceManager("guiLayer.Strings",
                                                                           typeof(guiHelper).Assembly);        
    }
}
