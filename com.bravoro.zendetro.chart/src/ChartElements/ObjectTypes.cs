/*
 * Declares an internal enum whose only member is None, valued zero.
 */
namespace ChartElements
{
    internal enum ObjectTypes
    {
        None = 0
    }
}
