/*
 * Supplies a title string through its one method, GetTitle.
 */
namespace Expressions
{
    internal interface ILabelProvider
    {
        string GetTitle();
    }
}
