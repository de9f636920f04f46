using PTLCompilerServices.Executing;

namespace PTLCompilerServices.SourceCodeCollection
{
    /// <summary>
    /// Interface to provide ability to convert real code
    /// position into virtual position
    /// </summary>
    public interface ICodeLines
    {
        /// <summary>
        /// Search for virtual position by real one
        /// </summary>
        /// <param name="line">Real code line</param>
        /// <param name="lexem">Real lexem position</param>
        bool RealToVirtual(ref int line, ref int lexem);
        /// <summary>
        /// Converts the breakpoint's stored virtual position back to real code coordinates.
        /// </summary>
        bool VirtualToReal(IBreakPointInfo bpInfo);
    }
}
