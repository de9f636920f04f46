using System;
using System.Collections;
using DescriptorBases;

namespace PTLCompilerServices.ProjectDescriptors
{
    /// <summary>
    /// Solution event (a new solution, a new result).
    /// </summary>
    public class SolutionEventArgs : EventArgs
    {
        private Solution _solution;

        public SolutionEventArgs()
        {
        }

        public SolutionEventArgs(Solution solution)
        {
            _solution = solution;
        }

        public Solution Solution
        {
            get { return _solution; }
        }
    }

    /// <summary>
    /// Module added to or removed from the solution.
    /// </summary>
    public class ModuleEventArgs : EventArgs
    {
        private Module _module;

        public ModuleEventArgs(Module module)
        {
            _module = module;
        }

        public Module Module
        {
            get { return _module; }
        }
    }

    /// <summary>
    /// Build of the solution finished.
    /// </summary>
    public class BuildEventArgs : EventArgs
    {
        private bool _successful;

        public BuildEventArgs(bool successful)
        {
            _successful = successful;
        }

        public bool Successful
        {
            get { return _successful; }
        }
    }

    /// <summary>
    /// Reference to another module added or removed.
    /// </summary>
    public class ReferenceEventArgs : EventArgs
    {
        private string _referencedModule;

        public ReferenceEventArgs(string referencedModule)
        {
            _referencedModule = referencedModule;
        }

        public string ReferencedModule
        {
            get { return _referencedModule; }
        }
    }

    /// <summary>
    /// Progress of a compilation in percent, with the stage text.
    /// </summary>
    public class CompilationStageEventArgs : EventArgs
    {
        private string _text;
        private int _percent;

        public CompilationStageEventArgs(string text, int percent)
        {
            _text = text;
            _percent = percent;
        }

        public string Text
        {
            get { return _text; }
        }

        public int Percent
        {
            get { return _percent; }
        }

        /// <summary>
        /// The stage text the Builder shows in its status bar.
        /// </summary>
        public string Comment
        {
            get { return _text; }
        }
    }

    /// <summary>
    /// Result of a compilation: the error code and where it was found (zero-based line and column,
    /// offsets of the wrong lexem in the text) and the texts expected there.
    /// </summary>
    public class CompilationEventArgs : EventArgs
    {
        private CompileResult _result;
        private int _column;
        private int _line;
        private int _startChar;
        private int _lineLength;
        private int _endChar;
        private ArrayList _errors;
        private string[] _info;

        internal CompilationEventArgs(CompileResult result, int column, int line, int startChar, int lineLength, int endChar, ArrayList errors, string[] info)
        {
            _result = result;
            _column = column;
            _line = line;
            _startChar = startChar;
            _lineLength = lineLength;
            _endChar = endChar;
            _errors = errors ?? new ArrayList();
            _info = info ?? new string[0];
        }

        /// <summary>
        /// Failure without a known position.
        /// </summary>
        internal CompilationEventArgs(CompileResult result)
            : this(result, -1, -1, 0, 0, 0, null, null)
        {
        }

        /// <summary>
        /// Successful compilation.
        /// </summary>
        public CompilationEventArgs()
            : this(CompileResult.OK)
        {
        }

        public bool Successful
        {
            get { return !Metadata.ErrorMessageTable.IsError(_result); }
        }

        /// <summary>
        /// Error code name (for example "SymbolExpected"); the errors panel looks its text up as
        /// "builder.errorcodes." + code.
        /// </summary>
        public string ErrorText
        {
            get { return _result.ToString(); }
        }

        /// <summary>
        /// Numeric error code.
        /// </summary>
        public int ErrorCode
        {
            get { return (int)_result; }
        }

        /// <summary>
        /// Message of the error code.
        /// </summary>
        public string Message
        {
            get { return Metadata.ErrorMessageTable.GetMessage(_result); }
        }

        public int LineNumber
        {
            get { return _line; }
        }

        public int Column
        {
            get { return _column; }
        }

        public int StartChar
        {
            get { return _startChar; }
        }

        public int CharsCount
        {
            get { return _endChar > _startChar ? _endChar - _startChar : _lineLength; }
        }

        public string[] Info
        {
            get { return _info; }
        }

        public ArrayList Errors
        {
            get { return _errors; }
        }

        /// <summary>
        /// Texts expected where the error was found, as " a, b"; empty when none.
        /// </summary>
        public string ExpectedList()
        {
            if (_info.Length == 0)
                return "";
            return " " + string.Join(", ", _info);
        }
    }
}
