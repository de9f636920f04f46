using System;
using System.Drawing.Drawing2D;

namespace com.bravoro.zendetro.controls.table.setupscreen
{
    /// <summary>
    /// The line styles a line-style combo offers: the style's resource name, its translation and
    /// the pen dash style it is drawn with, at the same index.
    /// </summary>
    public class LineStyles
    {
        public string[] Names;
        public string[] Translations;
        public DashStyle[] Style;
    }
}
