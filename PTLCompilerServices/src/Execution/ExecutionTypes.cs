/*
 * Import resolution contract, the kinds of lexem a lexer can report, and a set of opcodes.
 */
using DescriptorBases;

namespace Execution
{
    internal interface IModuleImporter
    {
        /// <summary>
        /// Returns a compile result and passes the resolved path out. The references array is
        /// passed by ref, so an implementation may replace the caller's array.
        /// </summary>
        CompileResult ResolveImport(string moduleName, out string path, ref string[] references);
    }

    internal enum LexemType
    {
        Unspecifeid = 0,
        ReservedWord = 1,
        Identifier = 2,
        StringLiteral = 3,
        DecimalLiteral = 4,
        IntegerLiteral = 5,
        FunctSymbol = 6,
        StandaloneSymbol = 7,
        Comment = 8,
        WrongSymbol = 9,
        LastLexem = 16,
        DateTimeLiteral = 17,
        ColorLiteral = 18,
    }

    internal enum OpCode
    {
        PushConst = 0,
        JCase = 1,
        CreateLocalVar = 2,
        CreateLocalArray = 3,
        GlobalDataScalar = 4,
        GlobalDataArray = 5,
    }
}
