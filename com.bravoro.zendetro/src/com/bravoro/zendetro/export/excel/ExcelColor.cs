/*
 * Names integer color codes; each member's explicit value, not its position, is what it carries.
 */
namespace com.bravoro.zendetro.export.excel
{
    using System.Windows.Forms;

    public enum ExcelColor
    {
        ecLightRed = 0x26,
        ecLimeGreen = 0x23,
        ecPaleGreen = 0x2b,
        ecPaleRed = 0x16,
        ecWhite = -4142,
        tableHeader = 0x25,
        ecGreen = 0x2d
    }
}
