/*
 * Static helper for number parsing; the instance constructor does nothing.
 */
namespace com.bravoro.zendetro.gui.element
{
    public class Helper
    {
        public Helper()
        {
        }

        /// <summary>
        /// Parses a number written with '.' or ',' as decimal separator; false (and 0) when the
        /// text is not a number.
        /// </summary>
        public static bool TryParseDouble(string text, out double value)
        {
            // value is zeroed first so it is 0 whenever the result is false; null text returns
            // false without calling CommonLib.
            value = 0;
            return text != null && CommonLib.Utils.TryParseDouble(text, ref value);
        }
    }
}
