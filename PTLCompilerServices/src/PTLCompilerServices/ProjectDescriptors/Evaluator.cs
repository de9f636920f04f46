/*
 * Evaluates a constant expression by wrapping it in a one-function package, compiling it through a
 * ProjectModule whose editor is this object, and running it in a PTLRuntime.Processor. Evaluate
 * puts the text into BASE_CODE, CompileModule reads it back through GetText, the processor is
 * rebuilt from the module's XML, and Evaluator.Evaluate is invoked. A lock on the instance keeps
 * calls one at a time, since _bodyText, the module and _proc are shared between calls.
 */
using System;

using PTLCompilerServices.Code;
using PTLCompilerServices.SourceCodeCollection;
using PTLRuntime.Shared;

namespace PTLCompilerServices.ProjectDescriptors
{
	/// <summary>
	/// Вычислитель констант.
	/// </summary>
	public class Evaluator : IExternalEditor, IInformation
	{
		private const string CANNOT_EVALUATE = "Cannot evaluate this expression";
		private const string EXCEPTION_WAS_TREWN = "The expression trew an exception {0}";
		/// <summary>
		/// Filled with Replace rather than string.Format, because Format would reject the body's
		/// literal braces. The text "2+3" gives "exported function double Evaluate() {return
		/// 2+3;};".
		/// </summary>
		private const string BASE_CODE = "exported function double Evaluate() {return {0};};";

		// Модуль, созданный на базе встроенных средств редактора.
		private ProjectModule _projectModule;		

		/// <summary>
		/// Контекст для выполнения функций.
		/// </summary>
		private PTLRuntime.Processor _proc;
		private string _bodyText;


		/// <summary>
		/// The module takes this object as its information source and, in the next step, as its
		/// editor, so compiling reads its text from GetText.
		/// </summary>
		public Evaluator(Solution solution)
		{
			// Создаётся модуль.
			_projectModule = new ProjectModule(this, solution,false);

			// Делается его внешним редактором модуль.
			this._projectModule.Editor = this;

			this._projectModule.SetNotifyParent(false);

			// Устанавливакм начальные значения внутренних полей
			_proc = new PTLRuntime.Processor();
		}




		#region Public Method

		public bool Evaluate(string text, out object result)
		{
			return Evaluate(text, null, out result);
		}

		public bool Evaluate(string text, PTLRuntime.Processor proc, out object result)
		{
			lock (this)
			{
				// Assigned even when proc is null, which clears a caller left from an earlier
				// call.
				_proc.Caller = proc;
				_bodyText = BASE_CODE.Replace("{0}", text);

				// On failure, result holds the message string rather than a value, so callers must
				// check the return.
				if (!_projectModule.CompileModule())
				{
					result =  CANNOT_EVALUATE;
					return false;
				}

				// Создать процессор из XML.
                if (PTLRuntime.Processor.CreateFromXml(null, _projectModule.XmlModule, ref _proc) != ProcessorCreationCodes.NO_ERRORS)
				{ 
					// _proc is passed by ref, so CreateFromXml may assign a different processor. A
					// failure here gives the same message as a failed compile.
					result = CANNOT_EVALUATE;
					return false;
				}

				// Gives "Evaluator.Evaluate", from this module's name and the function declared in
				// BASE_CODE.
				String funcName = ((IInformation)this).Name +".Evaluate";

				result = _proc.Invoke(funcName, new object[0]);

				// Any non-null value counts as success.
				return (result != null);
			}
		}

		#endregion

		#region IExternalEditor Members

		bool IExternalEditor.IsChanged
		{
			get { return true; }
		}

		string IExternalEditor.GetText()
		{
			return _bodyText; 
		}
		#endregion

		#region IInformation Members

		string IInformation.Name
		{
			get { return "Evaluator"; }
		}

		string IInformation.FileName
		{
			get { return ""; }
		}

		PTLRuntime.Shared.ProgramLanguage IInformation.ModuleLanguage
		{
			get { return PTLRuntime.Shared.ProgramLanguage.XL; }
		}

		PTLRuntime.Shared.ProjectType IInformation.ModuleType
		{
			get { return ProjectType.Package; }
		}

		string IInformation.ModuleTypeName
		{
			get { return "Package"; }
		}

		string IInformation.Comments
		{
			get { return ""; }
		}

		string IInformation.Version
		{
			get { return "1.0"; }
		}

		string IInformation.Author
		{
			get { return ""; }
		}

		string IInformation.Company
		{
			get { return ""; }
		}

		string IInformation.Copyright
		{
			get { return ""; }
		}

		System.DateTime IInformation.DateOfCreation
		{
			// Gives the current UTC time on every read.
			get { return DateTime.UtcNow; }
		}

		System.DateTime IInformation.ExpirationDate
		{
			get { return DateTime.MaxValue; }
		}

		string IInformation.Password
		{
			get { return ""; }
		}

		string IInformation.OutputDirectory
		{
			// Computed on every read, from the location of the assembly whose code calls this
			// getter.
			get { return System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetCallingAssembly().Location); }
		}

		#endregion
	}
}
