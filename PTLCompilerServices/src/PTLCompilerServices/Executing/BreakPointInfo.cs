using System;
using Collections;

namespace PTLCompilerServices.Executing
{
    /// <summary>
    /// Breakpoint position in code lines and lexem stream
    /// </summary>
    public class BreakPointInfo : IBreakPointInfo
    {
        private int _lineMark;
        /// <summary>
        /// Code line
        /// </summary>
        public int LineMark
        {
            get { return _lineMark; }
        }

        private int _lexemMark;
        /// <summary>
        /// Position into lexem stream
        /// </summary>
        public int LexemMark
        {
            get { return _lexemMark; }
        }

        private string _funcName;
        /// <summary>
        /// Funtion name where breakpoint is set
        /// </summary>
        public string FunctionName
        {
            get { return _funcName; }
        }
        /// <summary>
        /// Create empty breakpoint
        /// </summary>
        internal BreakPointInfo()
        {
            _lineMark = 0;
            _lexemMark = 0;
            _funcName = string.Empty;
        }
        /// <summary>
        /// Create breakpoint for function 
        /// </summary>
        /// <param name="line">Code line</param>
        /// <param name="lexem">Position into lexem stream</param>
        internal BreakPointInfo(int line, int lexem) : this()
        {
            _lineMark = line;
            _lexemMark = lexem;
        }
        /// <summary>
        /// Create breakpoint from source lines position
        /// </summary>
        /// <param name="clines">Source lines</param>
        /// <param name="funcName">Function name</param>
        internal BreakPointInfo(SourceLines clines, string funcName)
        {
            // Fills lexem first, then line, from the source lines' current position.
            clines.RealToVirtual(ref _lexemMark, ref _lineMark);
            _funcName = funcName;
        }
        /// <summary>
        /// Create breakpoint for the named function
        /// </summary>
        /// <param name="line">Code line</param>
        /// <param name="lexem">Position into lexem stream</param>
        /// <param name="funcName">Function name</param>
        internal BreakPointInfo(int line, int lexem, string funcName) :
            this(line, lexem)
        {
            _funcName = funcName;
        }

        #region IBreakPointInfo Members

        /// <summary>
        /// Modify breakpoint info (while coping)
        /// </summary>
        /// <param name="line">Code line</param>
        /// <param name="lexem">Position into lexem stream</param>
        public void ToReal(int line, int lexem)
        {
            _lineMark = line;
            _lexemMark = lexem;
        }

        #endregion

        /// <summary>
        /// Get breakpoint hashcode
        /// </summary>
        /// <returns>Hashcode</returns>
        public override int GetHashCode()
        {
            // Lexem values of 10000 or more overlap the next line, e.g. line 1 lexem 0 and line 0
            // lexem 10000 both give 10000; large lines can overflow. Equals is not overridden.
            return _lineMark * 10000 + _lexemMark;
        }

        /// <summary>
        /// Returns breakpoint as "line$lexem$function"
        /// </summary>
        public override string ToString()
        {
            // A '$' inside the function name would break Parse.
            return _lineMark.ToString() + "$" + _lexemMark.ToString() + "$" + _funcName;
        }
        /// <summary>
        /// Parses breakpoint from "line$lexem$function"
        /// </summary>
        /// <param name="s">Breakpoint string</param>
        /// <returns>Parsed breakpoint</returns>
        public static IBreakPointInfo Parse(string s)
        {
            // Needs at least three '$'-separated parts with integer first and second parts,
            // otherwise it throws.
            string[] arr = s.Split('$');
            return new BreakPointInfo(
                int.Parse(arr[0]), int.Parse(arr[1]), arr[2]);
        }
    }
}
