/*
 * Compile step contract: compile one token at a position, or reset.
 */
using DescriptorBases;

namespace Compilation
{
    internal interface ICompileStep
    {
        CompileResult Compile(int position, Token token);
        void Reset();
    }
}
