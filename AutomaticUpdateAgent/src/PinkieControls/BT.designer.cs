namespace PinkieControls
{
    public struct BT
    {
        public const int LeftMargin = 7;
        public const int TextMargin = 7;
    }
}
