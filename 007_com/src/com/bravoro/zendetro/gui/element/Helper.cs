namespace com.bravoro.zendetro.gui.element
{
    public class Helper
    {
        public Helper()
        {
        }
    }
}
