/*
 * Two parse modes: usual, or reading function descriptors.
 */
namespace CodeGeneration
{
    internal enum ParseMode
    {
        Usual = 0,
        ParseFunctionDescriptors = 1,
    }
}
