/*
 * Pairs an integer option code with the description that Const.GetOptionDescription gives for it,
 * and ToString returns that text for display.
 */
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.panels
{
    class OptionDescriptionItem
    {
        public int OptionCode;
        private string description = "";
        public OptionDescriptionItem(int code)
        {
            OptionCode = code;
            description = Const.GetOptionDescription(code);
        }
        public override string ToString()
        {
            return description;
        }
    }
}
