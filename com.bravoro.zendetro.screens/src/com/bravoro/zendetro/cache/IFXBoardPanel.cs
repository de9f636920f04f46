/*
 * Settings a currency board panel exposes: the owning application, colors for a cell's pip,
 * instrument, handle, sub-pip and wide, medium and narrow parts, up, down and background colors,
 * spread visibility, and the narrow and medium pip counts.
 */
using System.Drawing;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro;

namespace com.bravoro.zendetro.cache
{
    public interface IFXBoardPanel
    {
        BaseApplication App { get; }

        System.Drawing.Color pipColor { get; set; }
        System.Drawing.Color instrColor { get; set; }
        System.Drawing.Color handleColor { get; set; }
        System.Drawing.Color subpipColor { get; set; }
        System.Drawing.Color wideColor { get; set; }
        System.Drawing.Color narrowColor { get; set; }
        System.Drawing.Color mediumColor { get; set; }

        System.Drawing.Color colorDown { get; set; }
        System.Drawing.Color colorUp { get; set; }
        System.Drawing.Color cellBackColor { get; set; }

        bool spreadVisible { get; set; }

        int narrowPips { get; set; }
        int mediumPips { get; set; }

    }
}
