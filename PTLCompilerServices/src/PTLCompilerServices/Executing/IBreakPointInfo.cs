namespace PTLCompilerServices.Executing
{
    /// <summary>
    /// Contains information about breapoint
    /// </summary>
    public interface IBreakPointInfo
    {
        /// <summary>
        /// Code line
        /// </summary>
        int LineMark { get;}

        /// <summary>
        /// Position into lexem stream
        /// </summary>
        int LexemMark { get;}

        /// <summary>
        /// Funtion name where breakpoint is set
        /// </summary>
        string FunctionName { get;}

        /// <summary>
        /// Modify breakpoint info (while coping)
        /// </summary>
        /// <param name="line">Code line</param>
        /// <param name="lexem">Position into lexem stream</param>
        void ToReal(int line, int lexem);
    }
}
