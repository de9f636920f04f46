// Stand-in for the commercial Crownwood DotNetMagic library: the visual styles the code names.
namespace Crownwood.DotNetMagic.Common
{
    /// <summary>Drawing style shared by the forms, tabs, status bar, wizard and docking windows.</summary>
    public enum VisualStyle
    {
        IDE,
        Plain,
        Office2003,
        IDE2005,
        Office2007Blue
    }

    /// <summary>Colours the stand-in paints with for each style.</summary>
    internal static class StyleColors
    {
        public static System.Drawing.Color Back(VisualStyle style)
        {
            switch (style)
            {
                case VisualStyle.Office2003: return System.Drawing.Color.FromArgb(221, 236, 254);
                case VisualStyle.Office2007Blue: return System.Drawing.Color.FromArgb(191, 219, 255);
                case VisualStyle.IDE2005: return System.Drawing.Color.FromArgb(236, 233, 216);
                default: return System.Drawing.SystemColors.Control;
            }
        }
    }
}
