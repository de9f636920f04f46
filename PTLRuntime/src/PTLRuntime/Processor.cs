using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Xml;

using PTLRuntime.Shared;
using PTLRuntime.Shared.Interfaces;

using App.Execution;
using App.ArrayAccess;
using App.StackErrors;
using Caching;
using Errors;

namespace PTLRuntime
{
    /// <summary>
    /// Класс отвечает за пересчет интерпретируемого кода.
    /// </summary>
    public class Processor : IEntry, IDisposable, IOrder
    {
        #region Public and Protected members

        /// <summary>
        /// Offset passed to every array accessor call in StepExec. CreateFromXml reads it from the
        /// arraybase runtime option; without that option it stays 0.
        /// </summary>
        private int arrayBase;
        /// <summary>
        /// Флаг полного обновления на каждом баре (опция fullrefresh).
        /// </summary>
        protected bool FFullRefresh;
        /// <summary>
        /// Set only by the killexceptions runtime option. StepExec passes its negation to the array
        /// accessors, so array checks are on unless the option is present.
        /// </summary>
        private bool killExceptions;
        /// <summary>
        /// When true, NextBar advances every include and copies the global value-type variables
        /// into barHistory. It is set by the storage runtime option or by SetStorageEnabled.
        /// </summary>
        private bool storageEnabled;
        private object userData;
        private int nestingLevel;
        private string fileName;
        private string comments;
        private string projectName;
        private ProjectType projectType;
        private string author;
        private string company;
        private string copyrights;
        private string dateOfCreation;
        private long expirationTicks;
        private bool usePlatformExecution;
        /// <summary>
        /// Only the top owner's handler is invoked, because OnDebug reads it through GetTopOwner. A
        /// handler added to a nested processor is not called for its breakpoints unless that
        /// processor is its own top owner.
        /// </summary>
        private DebugEventDelegate debugHandler;
        /// <summary>
        /// Bound to GetSnapShot in the constructor and passed to the debug handler. The variable
        /// snapshot is therefore built only if the handler calls the delegate.
        /// </summary>
        private GetDataSnapShot snapShotGetter;
        /// <summary>
        /// Call level captured by OnDebug just before the handler runs. GetSnapShot reads it to
        /// decide how many data stack slots to expose as FP entries.
        /// </summary>
        private int callLevel;
        /// <summary>
        /// Событие неотловленного исключительного состояния в процессоре.
        /// </summary>
        protected ExceptionEventDelegate FException;
        /// <summary>
        /// Per-bar copies of global value-type variables, written by NextBar. Index 0 is the newest
        /// bar, and GetHistory reads from this list.
        /// </summary>
        private List<Hashtable> barHistory;
        private RuntimeMode runtimeMode;
        /// <summary>
        /// Флаг немедленной остановки.
        /// </summary>
        public bool NeedStopNow;
        private BeforeNewQuoteEventDelegate beforeNewQuote;
        private DataStore dataStore;
        private IOrder orderInterface;
        /// <summary>
        /// Processor that called into this one. OnException forwards exceptions to it when no
        /// exception handler is attached here.
        /// </summary>
        private Processor caller;
        /// <summary>
        /// Root of the caller chain, computed when Caller is assigned. The constructor points it at
        /// this processor.
        /// </summary>
        private Processor topOwner;
        /// <summary>
        /// Exported functions keyed by project-qualified name. Invoke falls back to this table when
        /// the requested name is not an entry point.
        /// </summary>
        private Hashtable exportedFunctions;
        private List<string> importedDlls;
        /// <summary>
        /// Exported constants read from the expConst element, keyed by their full name.
        /// </summary>
        private Hashtable constants;
        /// <summary>
        /// One registry shared by every Processor, created in the static constructor. Included
        /// modules, imported functions, include constants and search directories all go through it.
        /// </summary>
        private static ImportRegistry importRegistry;
        /// <summary>
        /// Nested processors keyed by name. RuntimeMode changes, NextBar and Dispose are passed on
        /// to each of them.
        /// </summary>
        private Dictionary<string, Processor> Includes;
        private Dictionary<string, DllEmitter> emitters;
        private PTLSystem.PTLSystem platformSystem;
        /// <summary>
        /// Entry points keyed by name and filled by CreateFromXml. Only calls resolved through this
        /// table get a profiler in resultTable.
        /// </summary>
        private Hashtable entryPoints;
        /// <summary>
        /// Stack of local-variable frames. CreateLocalDataArea pushes a Hashtable, and the return
        /// and finish opcodes pop it when their Operand1 is true. Register lookups are tried before
        /// global variables.
        /// </summary>
        private ValueStack RegisterStorage;
        /// <summary>
        /// One stack for operands, call arguments and saved call frames. Invoke clears it at the
        /// start of every run.
        /// </summary>
        private ValueStack DataStack;
        private string password = "";
        private ArrayList inputParameters = new ArrayList();
        /// <summary>
        /// Step budget for one Invoke call. It counts StepExec calls that did not end the run.
        /// </summary>
        private int maxIterations = 1000000;
        /// <summary>
        /// Kept in 100-nanosecond ticks, 10,000 per millisecond. The default of 1000 ticks reads
        /// back as 1000 / 10000 = 0 milliseconds, and SetTimeoutMilliseconds(5) stores 50,000.
        /// </summary>
        private long timeoutTicks = 1000L;
        /// <summary>
        /// Profilers keyed by entry point name. Invoke creates one the first time an entry point is
        /// called.
        /// </summary>
        private Dictionary<string, Profiler> resultTable = new Dictionary<string, Profiler>();
        /// <summary>
        /// Map from variable address to its DataItem, built from the data segment. Reset takes the
        /// initial values from it.
        /// </summary>
        private Hashtable DataTable = new Hashtable();
        /// <summary>
        /// Map from code segment name to its instruction array. Entry points and internal Call
        /// instructions look their segment up here by name.
        /// </summary>
        private Hashtable CodeSegmentTable = new Hashtable();

        #endregion
        #region Properties
        internal bool GetStorageEnabled()
        {
            return storageEnabled;
        }

        internal void SetStorageEnabled(bool value)
        {
            storageEnabled = value;
        }

        internal object GetUserData()
        {
            return userData;
        }

        internal void SetUserData(object value)
        {
            userData = value;
        }

        internal int GetNestingLevel()
        {
            return nestingLevel;
        }

        internal void SetNestingLevel(int value)
        {
            nestingLevel = value;
        }

        /// <summary>
        /// The time scale and offset are kept on platformSystem under the names Epsilon and
        /// Infinity. The constructor creates platformSystem before any of these accessors can be
        /// called.
        /// </summary>
        internal double GetTimeScale()
        {
            return platformSystem.GetEpsilon();
        }

        internal void SetTimeScale(double value)
        {
            platformSystem.SetEpsilon(value);
        }

        internal double GetTimeOffset()
        {
            return platformSystem.GetInfinity();
        }

        internal void SetTimeOffset(double value)
        {
            platformSystem.SetInfinity(value);
        }

        internal string GetFileName()
        {
            return fileName;
        }

        /// <summary>
        /// Комментарий к проекту.
        /// </summary>        
        public string Comments
        {
            get { return comments; }
        }

        /// <summary>
        /// Имя проекта.
        /// </summary>
        public string ProjectName
        {
            get { return projectName; }
        }

        /// <summary>
        /// Тип проекта.
        /// </summary>
        public ProjectType ProjectType
        {
            get { return projectType; }
        }

        /// <summary>
        /// Автор
        /// </summary>
        public string Author
        {
            get { return author; }
        }

        /// <summary>
        /// Компания, создавшая индикатор.
        /// </summary>
        public string Company
        {
            get { return company; }
        }

        /// <summary>
        /// Сведения об авторских правах.
        /// </summary>
        public string Copyrights
        {
            get { return copyrights; }
        }

        internal string GetDateOfCreation()
        {
            return dateOfCreation;
        }

        internal long GetExpirationTicks()
        {
            return expirationTicks;
        }

        internal void SetExpirationTicks(long value)
        {
            expirationTicks = value;
        }

        /// <summary>
        /// CreateFromXml fills this from the password element after passing it through
        /// SharedHelper.DecryptString. Without that element it stays the empty string.
        /// </summary>
        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        /// <summary>
        /// Флаг: код выполняется с использованием платформенной системы.
        /// </summary>
        protected internal virtual bool UsePlatformExecution
        {
            get { return usePlatformExecution; }
            set
            {
                // The platform system is rebuilt whenever the flag changes, and also on the first
                // assignment when none exists yet. The new instance is built from this processor
                // and the requested flag and replaces the previous one.
                if ((usePlatformExecution != value) || (platformSystem == null))
                {
                    platformSystem = new PTLSystem.PTLSystem(this, value);
                    usePlatformExecution = value;
                }
            }
        }

        /// <summary>
        /// Количество входных параметров.
        /// </summary>
        public int InputCount
        {
            get { return inputParameters.Count; }
        }

        /// <summary>
        /// Метод возвращает описатель входного параметра.
        /// </summary>
        /// <param name="index">Номер входного параметра.</param>
        /// <returns>ссылка на описатель входного параметра</returns>
        public InputVarDescriptor GetInputParameter(int index)
        {
            // The ArrayList indexer throws ArgumentOutOfRangeException for an index outside 0 to
            // InputCount - 1. The descriptor's Value is reloaded from the data store on every
            // call, so it shows the current value rather than the one loaded from XML.
            InputVarDescriptor descriptor = (InputVarDescriptor)inputParameters[index];
            descriptor.Value = dataStore.GetValue(descriptor.AddressKey);
            return descriptor;
        }

        /// <summary>
        /// Метод возвращает описатель входного параметра по его адресу.
        /// </summary>
        /// <param name="address">Имя входного параметра.</param>
        /// <returns>ссылка на описатель входного параметра</returns>
        public InputVarDescriptor GetInputParameter(string address)
        {
            // Linear scan comparing AddressKey with ordinal string equality. The first match has
            // its Value reloaded from the data store before it is returned, and null means no
            // input has that address.
            foreach (InputVarDescriptor descriptor in inputParameters)
            {
                if (descriptor.AddressKey == address)
                {
                    descriptor.Value = dataStore.GetValue(descriptor.AddressKey);
                    return descriptor;
                }
            }
            return null;
        }

        internal object GetValue(string address)
        {
            return dataStore.GetValue(address);
        }

        /// <summary>
        /// Метод устанавливает значение входного параметра.
        /// </summary>
        /// <param name="name">Имя входного параметра.</param>
        /// <param name="value">Значение входного параметра.</param>
        public bool SetInputValue(string name, object value)
        {
            // The lookup also reloads the descriptor's Value. For an unknown name the conversion
            // is skipped, the value is stored exactly as given, and the method returns true.
            InputVarDescriptor InputParam = GetInputParameter(name);
            if (InputParam != null)
            {
                bool updateDiagram = false;

                // Each case converts the value to the declared type, then unboxes the stored value
                // as that type to compare. The stored value must already be of that boxed type, or
                // the cast throws InvalidCastException. Example: an Int input holding 14 and given
                // the string "14" converts it to 14, finds no change and returns false, yet still
                // writes it.
                switch (InputParam.DataType)
                {
                    case PTLDataTypes.String:
                        {
                            value = Convert.ToString(value);
                            updateDiagram = ((string)dataStore.GetValue(name) != (string)value);
                            break;
                        }
                    case PTLDataTypes.Int:
                        {
                            value = Convert.ToInt32(value);
                            updateDiagram = ((int)dataStore.GetValue(name) != (int)value);
                            break;
                        }
                    case PTLDataTypes.Double:
                        {
                            value = Convert.ToDouble(value);
                            updateDiagram = ((double)dataStore.GetValue(name) != (double)value);
                            break;
                        }
                    case PTLDataTypes.DateTime:
                        {
                            // DateTime inputs are stored as long ticks, so the value is converted
                            // with ToInt64 rather than to a DateTime.
                            value = Convert.ToInt64(value);
                            updateDiagram = ((long)dataStore.GetValue(name) != (long)value);
                            break;
                        }
                    case PTLDataTypes.Boolean:
                        {
                            value = Convert.ToBoolean(value);
                            updateDiagram = ((bool)dataStore.GetValue(name) != (bool)value);
                            break;
                        }
                    case PTLDataTypes.Char:
                        {
                            value = Convert.ToChar(value);
                            updateDiagram = ((char)dataStore.GetValue(name) != (char)value);
                            break;
                        }
                    case PTLDataTypes.Color:
                        {
                            // Colors are stored as their int form, the same form Color.FromArgb
                            // reads in StepExec.
                            value = Convert.ToInt32(value);
                            updateDiagram = ((int)dataStore.GetValue(name) != (int)value);
                            break;
                        }
                }
                // The value is written whether or not it changed. For a DataType without a case,
                // updateDiagram stays false.
                dataStore.SetValue(name, value);
                return updateDiagram;
            }
            dataStore.SetValue(name, value);
            return true;
        }

        /// <summary>
        /// Событие во время отладки.
        /// </summary>
        public event DebugEventDelegate Debug
        {
            add
            {
                debugHandler += value;
            }
            remove
            {
                if (debugHandler != null)
                {
                    debugHandler -= value;
                }
            }
        }

        private Hashtable GetSnapShot()
        {
            // Uses the call level stored by OnDebug, so the FP entries match the breakpoint that
            // triggered the handler.
            return genSnapShot(RegisterStorage, DataStack, callLevel);
        }

        /// <summary>
        /// Метод отвечает за сбор внутренних переменных Processor-а.
        /// </summary>
        /// <param name="registerStack"></param>
        /// <returns></returns>
        internal Hashtable genSnapShot(ValueStack registerStack)
        {
            // Globals go in first and locals after them, so a local with the same name as a global
            // replaces it in the result.
            Hashtable result = new Hashtable();
            foreach (object var in dataStore.GetVariables().Keys)
            {
                // Each entry is a DataReference into the live variable table rather than a copy of
                // the value.
                result[var] = new DataReference(var.ToString(), dataStore.GetVariables());
            }
            if (registerStack != null)
                if (registerStack.Limit() > 0)
                {
                    // Locals are added only when a register stack is given and its Limit is
                    // positive. The frame read at Count() must be a Hashtable, because the cast
                    // throws otherwise.
                    Hashtable locals = (Hashtable)registerStack.GetAt(registerStack.Count());
                    foreach (object item in locals.Keys)
                    {
                        result[item] = new DataReference(item.ToString(), locals);
                    }
                }
            return result;
        }

        private Hashtable genSnapShot(ValueStack registerStack, ValueStack dataStack, int calls)
        {
            Hashtable result = genSnapShot(registerStack);
            // FP entries are added only when the data stack holds at least calls items. With calls
            // = 2 the keys are "FP 0" and "FP 1", each a live reference to that stack slot.
            if (dataStack.Limit() >= calls)
                for (int i = 0; i < calls; i++)
                    result["FP " + i] = new StackSlotReference(dataStack, i);
            return result;
        }

        private void OnDebug(object brkPoint, ValueStack registerStack, ValueStack dataStack, int calls)
        {
            // A null breakpoint marker is ignored. Otherwise the top owner's handler receives this
            // processor, the marker's text and the snapshot delegate, and reports through flow
            // whether to stop.
            if (brkPoint != null)
            {
                DebuggingStep flow = DebuggingStep.Unselected;
                Processor top = GetTopOwner();
                if (top.debugHandler != null)
                {
                    try
                    {
                        // Stored before the handler runs, so a snapshot requested from inside the
                        // handler sees this level.
                        callLevel = calls;
                        top.debugHandler.Invoke(this, brkPoint.ToString(), snapShotGetter, out flow);
                        if (flow == DebuggingStep.Stop)
                        {
                            // Assigning through the property stops every include as well. Any
                            // exception thrown by the handler is swallowed and the run continues.
                            RuntimeMode = RuntimeMode.rmStopMode;
                        }
                    }
                    catch (System.Exception)
                    {
                        //we do nothing in this case
                    }
                }
            }
        }

        /// <summary>
        /// Метод отвечает за вызов внешней функции, когда в файле-источнике
        /// возникает исключение (в том числе .NET).
        /// </summary>
        /// <param name="breakPoint"></param>
        /// <param name="ex"></param>
        protected virtual void OnException(object breakPoint, System.Exception ex)
        {
            // Nothing happens unless both the breakpoint marker and the exception are present. A
            // handler attached here decides through stop whether the run ends. Without one, the
            // exception goes to the caller, and at the top of the chain a processor in test mode
            // switches to stop mode.
            if ((breakPoint != null) && (ex != null))
                if (FException != null)
                {
                    // The message is the exception text followed by a semicolon; an inner
                    // exception adds " (inner: ...)". Example: "Bad index" without an inner
                    // exception is passed as "Bad index;".
                    string message = ex.Message + ";";
                    if (ex.InnerException != null)
                        message += " (inner: " + ex.InnerException.Message + ")";
                    bool stop;
                    FException(this, breakPoint.ToString(), message, out stop);
                    if (stop)
                        RuntimeMode = RuntimeMode.rmStopMode;
                }
                else
                {
                    // Each level repeats the same test, so the exception climbs until some
                    // processor has a handler or the top of the chain is reached.
                    if (caller != null)
                        caller.OnException(breakPoint, ex);
                    else
                    {
                        if (RuntimeMode == RuntimeMode.rmTestMode)
                            RuntimeMode = RuntimeMode.rmStopMode;
                    }

                }
        }

        /// <summary>
        /// Событие неотловленного исключения во время выполнения процессора.
        /// </summary>
        public event ExceptionEventDelegate Exception
        {
            add
            {
                FException += value;
            }
            remove
            {
                if (FException != null)
                {
                    FException -= value;
                }
            }
        }

        internal Hashtable GetHistory(int Index)
        {
            // Index 0 is the most recent bar because NextBar inserts at the front. Negative or
            // too-large indexes, and a null history, return null instead of throwing.
            if ((barHistory != null) && (Index >= 0) && (Index < barHistory.Count))
                return barHistory[Index];
            return null;
        }

        /// <summary>
        /// Режим работы процессора (тест/рабочий).
        /// </summary>
        public virtual RuntimeMode RuntimeMode
        {
            get { return runtimeMode; }
            set
            {
                // Only a real change is passed on, and each include repeats the same check, so the
                // whole include tree follows the new mode. Includes must already exist when this
                // setter first changes the mode, which is why the constructor creates it before
                // setting the mode.
                if (runtimeMode != value)
                {
                    runtimeMode = value;
                    foreach (Processor include in Includes.Values)
                    {
                        include.RuntimeMode = runtimeMode;
                    }
                }
            }
        }

        internal int GetMaxIterations()
        {
            return maxIterations;
        }

        internal void SetMaxIterations(int value)
        {
            maxIterations = value;
        }

        internal long GetTimeoutMilliseconds()
        {
            // Integer division truncates: 15,000 ticks read back as 1 millisecond.
            return timeoutTicks / 10000;
        }

        internal void SetTimeoutMilliseconds(long value)
        {
            timeoutTicks = 10000 * value;
        }

        /// <summary>
        /// Метод возвращает таблицу результатов профилирования процессора.
        /// Заполняется при выполнении точек входа вне рабочего режима.
        /// </summary>
        public Dictionary<string, Profiler> ResultTable
        {
            get { return resultTable; }
        }

        /// <summary>
        /// Событие, вызываемое перед обработкой новой котировки.
        /// Это событие называется:
        /// 
        ///     BeforeNewQuote(Processor sender, int quote);
        /// 
        /// </summary>
        public event BeforeNewQuoteEventDelegate BeforeNewQuote
        {
            // MethodImplOptions.Synchronized locks the instance during add and remove, so two
            // subscribers added at the same time do not overwrite each other.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { beforeNewQuote = (BeforeNewQuoteEventDelegate)Delegate.Combine(beforeNewQuote, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { beforeNewQuote = (BeforeNewQuoteEventDelegate)Delegate.Remove(beforeNewQuote, value); }
        }

        /// <summary>
        /// Метод, вызывающийся перед обработкой новой котировки для того, чтобы
        /// обновить необходимые для Processor-а данные.
        /// </summary>
        /// <param name="sender">источник события</param>
        /// <param name="quote">номер бара</param>
        /// <returns>true, если обработчика нет или он разрешил продолжение</returns>
        protected bool OnBeforeNewQuote(Processor sender, int quote)
        {
            // With several handlers attached, invoking the combined delegate returns only the last
            // handler's result, so that handler alone decides whether processing continues.
            return beforeNewQuote == null || beforeNewQuote(sender, quote);
        }

        internal DataStore GetDataStore()
        {
            return dataStore;
        }

        internal void SetDataStore(DataStore value)
        {
            // The store is told its owner at once. Passing null makes the SetOwner call throw
            // NullReferenceException.
            dataStore = value;
            dataStore.SetOwner(this);
        }

        /// <summary>
        /// Обнуляет все переменные, кроме входных параметров, до значения по умолчанию.
        /// </summary>
        public void Reset()
        {
            // Each address is checked with GetInputParameter, which also reloads the input's
            // Value. Any variable that is not an input is written back to its DataItem's initial
            // value, so inputs keep their current values.
            foreach (DictionaryEntry item in DataTable)
            {
                InputVarDescriptor input = GetInputParameter((string)item.Key);
                if (input == null)
                {
                    dataStore.SetValue(item.Key, ((DataItem)item.Value).GetInitialValue());
                }
            }
        }

        /// <summary>
        /// Метод возвращает имя сегмента кода по массиву его инструкций.
        /// </summary>
        /// <param name="itemArray">массив инструкций сегмента</param>
        /// <returns>имя сегмента или пустая строка</returns>
        private string SearchCodeSegmentName(CodeItem[] itemArray)
        {
            // Arrays are compared by reference, so only the exact instance stored in
            // CodeSegmentTable matches. With no match the result is an empty string.
            foreach (DictionaryEntry item in CodeSegmentTable)
            {
                if (itemArray == (CodeItem[])item.Value)
                {
                    return (string)item.Key;
                }
            }
            return "";
        }

        /// <summary>
        /// Метод выполняет одну инструкцию и возвращает true, если выполнение
        /// вызванной функции завершено.
        /// </summary>
        /// <param name="CS"></param>
        /// <param name="Index"></param>
        /// <param name="CallLevel"></param>
        /// <param name="breakPoint"></param>
        private bool StepExec(ref CodeItem[] CS, ref int Index, ref int CallLevel, ref object breakPoint)
        {
            // CS and Index give the current segment and position, and CallLevel is the frame base
            // used to address parameters. breakPoint keeps the last breakpoint marker passed,
            // which Invoke reports with any exception. All four are ref so that Call and the
            // return opcodes can switch segment and frame for Invoke's loop.
            bool userFunctionCalled = false;
            int intArgs;
            int intResult;
            bool boolArgs;
            bool boolResult;
            object varArgs;
            object varName;
            object varResult;
            CodeItem result;
            IReferenceProxy reference;
            IValueAccessor accessor;
            Hashtable locals;
            IOrder order;
            double doubleResult;
            double doubleArgs;
            string strResult;
            string strArgs;
            string key;
            string name;
            string memberName;
            string[] parts;
            char charArgs;
            char charResult;
            Color colorResult;
            object right, left;
            bool rightOperand;
            DataReference dataReference;
            ArrayList values;
            Processor include;
            RuntimeMode oldRunMode;
            object[] indexArgs;
            int counter;
            PTLDataTypes resType;
            ArrayValue arrayValue;
            Hashtable switchTable;
            string funcName;
            object returnValue;

            // Instructions are dispatched first by category through the OpCode.Is...Code tests,
            // then by exact opcode. Every category except jumps and calls advances Index by one
            // after its switch.
            result = CS[Index];
            #region Базовые операции: загрузка переменных в стек, сохранение значений и т.п.
            if (OpCode.IsDataCode(result.OpCode))
            {
                switch (result.OpCode)
                {
                    case OpCode.PushConst:
                        {
                            // The operand object itself is pushed, with no copy or conversion.
                            DataStack.Add(result.Operand1);
                            break;
                        }
                    case OpCode.PushExternalConst:
                        {
                            // The module is the text before the first dot, so "lib.Pi" gives
                            // "lib". A name with no dot makes Substring throw
                            // ArgumentOutOfRangeException.
                            string fullName = result.Operand1.ToString();
                            //имя массива, в котором находится имя необходимой переменной
                            string module = fullName.Substring(0, fullName.IndexOf("."));
                            //добавляем нужный указатель
                            DataStack.Add(importRegistry.GetIncludeConstant(this, module, fullName));
                            break;
                        }
                    case OpCode.PushData:
                        {
                            varName = result.Operand1;
                            // Locals shadow globals: a name declared with CreateLocalVariable is
                            // read from RegisterStorage, anything else from the data store. Every
                            // opcode below that reads or writes a named variable uses the same
                            // lookup order.
                            DataStack.Add(RegisterStorage.HasRegister(varName) ? RegisterStorage.GetRegister(varName) : dataStore.GetValue(varName));
                            break;
                        }
                    case OpCode.PushDataByRef:
                        {
                            varName = result.Operand1;
                            // The key prefix decides where the reference points. "local." points
                            // into the newest register frame and the project name plus a dot into
                            // the global variables. "system." points to platformSystem and
                            // "platform." to the order interface. Any other "module.member" key is
                            // resolved through an include.
                            key = varName.ToString();

                            //вместо имени будет указатель
                            if (key.StartsWith("local.") || key.StartsWith(this.projectName + "."))
                            {
                                // The newest frame sits at Limit() - 1. If that frame is not a
                                // Hashtable, locals is null and the instruction throws.
                                locals = key.StartsWith("local.") ? RegisterStorage.GetAt(RegisterStorage.Limit() - 1) as Hashtable : dataStore.GetVariables();

                                if (locals == null)
                                {
                                    throw new PTLException(StackErrorCode.UnsupportedInstruction, "DataArea access failed! Unable to PushDataByRef");
                                }

                                DataStack.Add(new DataReference(key, locals));
                            }
                            else if (key.StartsWith("system.") || key.StartsWith("platform."))
                            {
                                order = key.StartsWith("system.") ? platformSystem : OrderInderface;
                                if (order == null)
                                {
                                    throw new PTLException(StackErrorCode.UnsupportedInstruction, "PlatformDataArea access failed! Unable to PushDataByRef");
                                }
                                // Instead of a value, the reference keeps the key, the chosen
                                // IOrder and this processor.
                                DataStack.Add(new DataReference(key, order, this));
                            }
                            else
                            {
                                // Only keys with exactly one dot reach the include branch; a key
                                // of any other shape pushes nothing.
                                parts = key.Split('.');
                                if (parts.Length == 2)
                                {
                                    name = parts[0];
                                    memberName = parts[1];
                                    // A member ending in "[]" is read element by element. For
                                    // "lib.Buffer[]" the getter becomes "lib.get_Buffer.Int" and
                                    // is called with 0, 1, 2 and so on. The loop stops at the
                                    // first value that converts to a number at or below zero, and
                                    // that value is not kept.
                                    if (memberName.EndsWith("[]"))
                                    {
                                        values = new ArrayList();
                                        include = importRegistry.GetInclude(this, name);
                                        // The include is switched to run mode for these reads and
                                        // set back to its old mode afterwards.
                                        oldRunMode = include.RuntimeMode;
                                        include.RuntimeMode = RuntimeMode.rmRunMode;
                                        indexArgs = new object[1];

                                        counter = 0;

                                        memberName = name + ".get_" + memberName.Replace("[]", ".Int");

                                        while (true)
                                        {
                                            indexArgs[0] = counter++;
                                            varArgs = importRegistry.InvokeInclude(include, memberName, indexArgs);
                                            if (Convert.ToDouble(varArgs) <= 0)
                                            {
                                                break;
                                            }
                                            values.Add(varArgs);
                                        }
                                        include.RuntimeMode = oldRunMode;
                                        // The element type comes from the first value read. When
                                        // the loop stopped at once it defaults to double. The
                                        // array is marked as a series before being wrapped.
                                        resType = SharedHelper.GetPTLTypeFromType(values.Count > 0 ? values[0].GetType() : typeof(double));
                                        arrayValue = new ArrayValue(values, resType, false);
                                        arrayValue.SetSeries(true);
                                        dataReference = new DataReference(key, arrayValue);
                                    }
                                    else
                                    {
                                        // A scalar member is read once through InvokeLibrary, and
                                        // the reference wraps that value rather than the member.
                                        varArgs = importRegistry.InvokeLibrary(this, false, name, "?." + name + ".get_" + memberName, new object[0]);
                                        dataReference = new DataReference(key, varArgs);
                                    }
                                    DataStack.Add(dataReference);
                                }
                            }

                            break;
                        }
                    case OpCode.PushParamByVal:
                        {
                            // Parameters are addressed downward from the frame base: with
                            // CallLevel 5 and Operand1 2, the value is copied from slot 3.
                            DataStack.Add(DataStack.GetAt(CallLevel - (int)result.Operand1));
                            break;
                        }
                    case OpCode.PushParamByRef:
                        {
                            varArgs = DataStack.GetAt(CallLevel - (int)result.Operand1);
                            // A slot that already holds a reference is dereferenced. An array
                            // value is pushed as the reference itself so the array stays shared,
                            // while a scalar is pushed as a plain value.
                            reference = varArgs as IReferenceProxy;
                            if (reference == null)
                            {
                                varName = result.Operand1;
                                key = varName.ToString();
                                if (key.StartsWith("local.") || key.StartsWith(this.projectName + "."))
                                {
                                    locals = key.StartsWith("local.") ? RegisterStorage.GetAt(0) as Hashtable : dataStore.GetVariables();

                                    if (locals == null)
                                    {
                                        throw new PTLException(StackErrorCode.UnsupportedInstruction, "DataArea access failed! Unable to PushDataByRef");
                                    }

                                    DataStack.Add(new DataReference(key, locals));
                                }
                                else if (key.StartsWith("system.") || key.StartsWith("platform."))
                                {
                                    order = key.StartsWith("system.") ? platformSystem : OrderInderface;
                                    if (order == null)
                                    {
                                        throw new PTLException(StackErrorCode.UnsupportedInstruction, "PlatformDataArea access failed! Unable to PushDataByRef");
                                    }
                                    DataStack.Add(new DataReference(key, order, this));
                                }
                            }
                            else
                            {
                                varArgs = reference.GetValue();
                                //проверяем, не указывает ли регистр уже на массив
                                if (varArgs is ArrayValue)
                                {
                                    DataStack.Add(reference);
                                }
                                else
                                {
                                    DataStack.Add(varArgs);
                                }
                            }
                            break;
                        }
                    case OpCode.PushDataAsArray:
                        {
                            varName = result.Operand1;
                            accessor = (IValueAccessor)(RegisterStorage.HasRegister(varName) ? RegisterStorage.GetRegister(varName) : dataStore.GetValue(varName));
                            // The accessor does the indexed access itself on DataStack, given
                            // Operand2, the array base and whether checks are on. The Save
                            // variants call the Checked methods instead.
                            accessor.ValidateAt(DataStack, (int)result.Operand2, arrayBase, !killExceptions);
                            break;
                        }
                    case OpCode.PushDataAsArraySave:
                        {
                            varName = result.Operand1;
                            accessor = (IValueAccessor)(RegisterStorage.HasRegister(varName) ? RegisterStorage.GetRegister(varName) : dataStore.GetValue(varName));
                            accessor.ValidateAtChecked(DataStack, (int)result.Operand2, arrayBase, !killExceptions);
                            break;
                        }
                    case OpCode.PushParamAsArray:
                        {
                            // The parameter slot must hold an IReferenceProxy whose value is an
                            // IValueAccessor, or the casts throw InvalidCastException.
                            reference = (IReferenceProxy)DataStack.GetAt(CallLevel - (int)result.Operand1);
                            accessor = (IValueAccessor)reference.GetValue();
                            accessor.ValidateAt(DataStack, (int)result.Operand2, arrayBase, !killExceptions);
                            break;
                        }
                    case OpCode.PushParamAsArraySave:
                        {
                            reference = (IReferenceProxy)DataStack.GetAt(CallLevel - (int)result.Operand1);
                            accessor = (IValueAccessor)reference.GetValue();
                            accessor.ValidateAtChecked(DataStack, (int)result.Operand2, arrayBase, !killExceptions);
                            break;
                        }
                    case OpCode.SinglePop:
                        {
                            // Discards the top value without looking at it.
                            DataStack.Pop();
                            break;
                        }
                    case OpCode.PopData:
                        {
                            varName = result.Operand1;
                            // Writes follow the same shadowing as reads: an existing register is
                            // written if there is one, otherwise the global.
                            if (RegisterStorage.HasRegister(varName))
                            {
                                RegisterStorage.SetRegister(varName, DataStack.Pop());
                            }
                            else
                            {
                                dataStore.SetValue(varName, DataStack.Pop());
                            }
                            break;
                        }
                    case OpCode.PopParamByVal:
                        {
                            // A by-value parameter is overwritten in its own stack slot, so the
                            // change stays inside this call. PopParamByRef instead writes through
                            // the proxy held in the slot.
                            DataStack.SetAt(CallLevel - (int)result.Operand1, DataStack.Pop());
                            break;
                        }
                    case OpCode.PopParamByRef:
                        {
                            reference = (IReferenceProxy)DataStack.GetAt(CallLevel - (int)result.Operand1);
                            reference.SetValue(DataStack.Pop());
                            break;
                        }
                    case OpCode.PopDataAsArray:
                        {
                            varName = result.Operand1;
                            accessor = (IValueAccessor)(RegisterStorage.HasRegister(varName) ? RegisterStorage.GetRegister(varName) : dataStore.GetValue(varName));
                            // C# evaluates arguments left to right, so the value to store is
                            // popped before the accessor receives DataStack.
                            accessor.WriteAt(DataStack.Pop(), DataStack, (int)result.Operand2, arrayBase, !killExceptions);
                            break;
                        }
                    case OpCode.PopDataAsArraySave:
                        {
                            varName = result.Operand1;
                            accessor = (IValueAccessor)(RegisterStorage.HasRegister(varName) ? RegisterStorage.GetRegister(varName) : dataStore.GetValue(varName));
                            accessor.WriteAtChecked(DataStack.Pop(), DataStack, (int)result.Operand2, arrayBase, !killExceptions);
                            break;
                        }
                    case OpCode.PopParamAsArray:
                        {
                            reference = (IReferenceProxy)DataStack.GetAt(CallLevel - (int)result.Operand1);
                            accessor = (IValueAccessor)reference.GetValue();
                            accessor.WriteAt(DataStack.Pop(), DataStack, (int)result.Operand2, arrayBase, !killExceptions);
                            break;
                        }
                    case OpCode.PopParamAsArraySave:
                        {
                            reference = (IReferenceProxy)DataStack.GetAt(CallLevel - (int)result.Operand1);
                            accessor = (IValueAccessor)reference.GetValue();
                            accessor.WriteAtChecked(DataStack.Pop(), DataStack, (int)result.Operand2, arrayBase, !killExceptions);
                            break;
                        }

                }
                // One shared increment for the whole data category.
                Index++;
            }
            #endregion
            #region Арифметические операции
            else if (OpCode.IsArithmeticCode(result.OpCode))
            {
                switch (result.OpCode)
                {
                    case OpCode.MinusDouble:
                        {
                            // Binary operators pop the right operand first. For SubDoubleDouble, pushing 7.0
                            // and then 2.0 leaves 5.0.
                            doubleResult = (double)DataStack.Pop();
                            doubleResult = -doubleResult;
                            DataStack.Add(doubleResult);
                            break;
                        }
                    case OpCode.MinusInt:
                        {
                            intArgs = (int)DataStack.Pop();
                            intArgs = -intArgs;
                            DataStack.Add(intArgs);
                            break;
                        }
                    // MinusBoolean also appears among the logic codes. Which case runs depends on
                    // which OpCode class claims MinusBoolean first in this if-chain.
                    case OpCode.MinusBoolean:
                        {
                            // true becomes -1 and false becomes 0, pushed as an int.
                            boolArgs = (bool)DataStack.Pop();
                            intArgs = boolArgs ? -1 : 0;
                            DataStack.Add(intArgs);
                            break;
                        }
                    case OpCode.AddDoubleDouble:
                        {
                            // Operands are unboxed with exact casts, so the opcode must match the
                            // stored types. A boxed int under AddDoubleDouble throws
                            // InvalidCastException rather than converting.
                            doubleArgs = (double)DataStack.Pop();
                            doubleResult = (double)DataStack.Pop();
                            doubleResult = doubleResult + doubleArgs;
                            DataStack.Add(doubleResult);
                            break;
                        }
                    case OpCode.AddDoubleInt:
                        {
                            // In the mixed variants the name gives the left type first:
                            // AddDoubleInt finds the int on top and the double below it.
                            intArgs = (int)DataStack.Pop();
                            doubleResult = (double)DataStack.Pop();
                            doubleResult = doubleResult + intArgs;
                            DataStack.Add(doubleResult);
                            break;
                        }
                    case OpCode.AddIntDouble:
                        {
                            // Here the double on top is the right operand and the int below it the
                            // left; for addition the order does not change the result.
                            doubleResult = (double)DataStack.Pop();
                            intArgs = (int)DataStack.Pop();
                            doubleResult = doubleResult + intArgs;
                            DataStack.Add(doubleResult);
                            break;
                        }
                    case OpCode.AddIntInt:
                        {
                            // Int arithmetic is unchecked in the default context, so int.MaxValue
                            // + 1 wraps to int.MinValue instead of throwing.
                            intResult = (int)DataStack.Pop();
                            intArgs = (int)DataStack.Pop();
                            intArgs += intResult;
                            DataStack.Add(intArgs);
                            break;
                        }
                    case OpCode.SubDoubleDouble:
                        {
                            doubleArgs = (double)DataStack.Pop();
                            doubleResult = (double)DataStack.Pop();
                            // The int and double variants mirror this order. In SubIntDouble the double on
                            // top is the right side, so int 10 under double 2.5 gives 7.5.
                            doubleResult = doubleResult - doubleArgs;
                            DataStack.Add(doubleResult);
                            break;
                        }
                    case OpCode.SubDoubleInt:
                        {
                            intArgs = (int)DataStack.Pop();
                            doubleResult = (double)DataStack.Pop();
                            doubleResult = doubleResult - intArgs;
                            DataStack.Add(doubleResult);
                            break;
                        }
                    case OpCode.SubIntDouble:
                        {
                            doubleResult = (double)DataStack.Pop();
                            intArgs = (int)DataStack.Pop();
                            doubleResult = intArgs - doubleResult;
                            DataStack.Add(doubleResult);
                            break;
                        }
                    case OpCode.SubIntInt:
                        {
                            intResult = (int)DataStack.Pop();
                            intArgs = (int)DataStack.Pop();
                            intArgs -= intResult;
                            DataStack.Add(intArgs);
                            break;
                        }
                    case OpCode.MulDoubleDouble:
                        {
                            doubleArgs = (double)DataStack.Pop();
                            doubleResult = (double)DataStack.Pop();
                            doubleResult = doubleResult * doubleArgs;
                            DataStack.Add(doubleResult);
                            break;
                        }
                    case OpCode.MulDoubleInt:
                        {
                            intArgs = (int)DataStack.Pop();
                            doubleResult = (double)DataStack.Pop();
                            doubleResult = doubleResult * intArgs;
                            DataStack.Add(doubleResult);
                            break;
                        }
                    case OpCode.MulIntDouble:
                        {
                            doubleResult = (double)DataStack.Pop();
                            intArgs = (int)DataStack.Pop();
                            doubleResult = intArgs * doubleResult;
                            DataStack.Add(doubleResult);
                            break;
                        }
                    case OpCode.MulIntInt:
                        {
                            intResult = (int)DataStack.Pop();
                            intArgs = (int)DataStack.Pop();
                            intArgs *= intResult;
                            DataStack.Add(intArgs);
                            break;
                        }
                    case OpCode.DivDoubleDouble:
                        {
                            // Double division follows IEEE rules: 1.0 / 0.0 gives Infinity and 0.0
                            // / 0.0 gives NaN, with no exception.
                            doubleArgs = (double)DataStack.Pop();
                            doubleResult = (double)DataStack.Pop();
                            doubleResult = doubleResult / doubleArgs;
                            DataStack.Add(doubleResult);
                            break;
                        }
                    case OpCode.DivDoubleInt:
                        {
                            intArgs = (int)DataStack.Pop();
                            doubleResult = (double)DataStack.Pop();
                            doubleResult = doubleResult / intArgs;
                            DataStack.Add(doubleResult);
                            break;
                        }
                    case OpCode.DivIntDouble:
                        {
                            doubleResult = (double)DataStack.Pop();
                            intArgs = (int)DataStack.Pop();
                            doubleResult = intArgs / doubleResult;
                            DataStack.Add(doubleResult);
                            break;
                        }
                    case OpCode.DivIntInt:
                        {
                            // Int division truncates toward zero and throws DivideByZeroException
                            // for a zero divisor: 7 / 2 gives 3 and -7 / 2 gives -3.
                            intResult = (int)DataStack.Pop();
                            intArgs = (int)DataStack.Pop();
                            intArgs /= intResult;
                            // Division by a boolean works like division by 1 or 0: a false divisor
                            // throws in DivBooleanBoolean, DivBooleanInt and DivIntBoolean, and gives Infinity
                            // or NaN in DivBooleanDouble and DivDoubleBoolean.
                            DataStack.Add(intArgs);
                            break;
                        }
                    case OpCode.AddStringString:
                        {
                            // Strings concatenate left then right: "ab" below "cd" gives "abcd".
                            strArgs = (string)DataStack.Pop();
                            strResult = (string)DataStack.Pop();
                            strResult = strResult + strArgs;
                            DataStack.Add(strResult);
                            break;
                        }
                    case OpCode.AddStringDouble:
                        {
                            // double.ToString uses the current culture, so 1.5 may be written as
                            // "1,5".
                            doubleArgs = (double)DataStack.Pop();
                            strResult = (string)DataStack.Pop();
                            strResult = strResult + doubleArgs.ToString();
                            DataStack.Add(strResult);
                            break;
                        }
                    case OpCode.AddDoubleString:
                        {
                            strResult = (string)DataStack.Pop();
                            doubleArgs = (double)DataStack.Pop();
                            strResult = doubleArgs.ToString() + strResult;
                            DataStack.Add(strResult);
                            break;
                        }
                    case OpCode.AddStringInt:
                        {
                            intArgs = (int)DataStack.Pop();
                            strResult = (string)DataStack.Pop();
                            strResult = strResult + intArgs.ToString();
                            DataStack.Add(strResult);
                            break;
                        }
                    case OpCode.AddIntString:
                        {
                            strResult = (string)DataStack.Pop();
                            intArgs = (int)DataStack.Pop();
                            strResult = intArgs.ToString() + strResult;
                            DataStack.Add(strResult);
                            break;
                        }
                    case OpCode.AddStringBoolean:
                        {
                            boolArgs = (bool)DataStack.Pop();
                            strResult = (string)DataStack.Pop();
                            // Booleans are written as "True" or "False".
                            strResult = strResult + boolArgs;
                            DataStack.Add(strResult);
                            break;
                        }
                    case OpCode.AddBooleanString:
                        {
                            strResult = (string)DataStack.Pop();
                            boolArgs = (bool)DataStack.Pop();
                            strResult = boolArgs + strResult;
                            DataStack.Add(strResult);
                            break;
                        }
                    case OpCode.AddStringColor:
                        {
                            // Color.FromArgb reads the int as ARGB. Each component is written in
                            // lowercase hex without zero padding, so 10 becomes "a" and 255
                            // becomes "ff". The string below the color is popped second and goes
                            // in front.
                            colorResult = Color.FromArgb((int)DataStack.Pop());
                            strResult = "#" + colorResult.A.ToString("x") + colorResult.G.ToString("x") + colorResult.B.ToString("x");
                            strArgs = (string)DataStack.Pop();
                            strResult = strArgs + strResult;
                            DataStack.Add(strResult);
                            break;
                        }
                    case OpCode.AddColorString:
                        {
                            strArgs = (string)DataStack.Pop();
                            colorResult = Color.FromArgb((int)DataStack.Pop());
                            strResult = "#" + colorResult.A.ToString("x") + colorResult.G.ToString("x") + colorResult.B.ToString("x");
                            strResult = strResult + strArgs;
                            DataStack.Add(strResult);
                            break;
                        }
                    case OpCode.AddStringDateTime:
                        {
                            // The long is taken as DateTime ticks and formatted with the current
                            // culture's default pattern.
                            strResult = new DateTime((long)DataStack.Pop()).ToString();
                            strArgs = (string)DataStack.Pop();
                            strResult = strArgs + strResult;
                            DataStack.Add(strResult);
                            break;
                        }
                    case OpCode.AddDateTimeString:
                        {
                            strArgs = (string)DataStack.Pop();
                            strResult = new DateTime((long)DataStack.Pop()).ToString();
                            strResult = strResult + strArgs;
                            DataStack.Add(strResult);
                            break;
                        }
                    case OpCode.AddStringChar:
                        {
                            charArgs = (char)DataStack.Pop();
                            strResult = (string)DataStack.Pop();
                            strResult = strResult + charArgs;
                            DataStack.Add(strResult);
                            break;
                        }
                    case OpCode.AddCharString:
                        {
                            strResult = (string)DataStack.Pop();
                            charArgs = (char)DataStack.Pop();
                            strResult = charArgs + strResult;
                            DataStack.Add(strResult);
                            break;
                        }
                    case OpCode.AddCharChar:
                        {
                            charResult = (char)DataStack.Pop();
                            charArgs = (char)DataStack.Pop();
                            // Two chars join into a two-character string instead of adding their
                            // codes: 'a' and 'b' give "ab".
                            strResult = charArgs.ToString() + charResult.ToString();
                            DataStack.Add(strResult);
                            break;
                        }
                    case OpCode.AddDifferentType: // используется, если пытаемся сложить что-то непонятное.
                        {
                            // Falls back to ToString on both operands. A null operand throws
                            // NullReferenceException.
                            right = DataStack.Pop();
                            left = DataStack.Pop();
                            DataStack.Add(left.ToString() + right.ToString());
                            break;
                        }
                    case OpCode.AddBooleanBoolean:
                        {
                            // Boolean arithmetic maps true to 1 and false to 0 and yields an int:
                            // true + true gives 2.
                            intResult = (bool)DataStack.Pop() ? 1 : 0;
                            intArgs = (bool)DataStack.Pop() ? 1 : 0;
                            DataStack.Add(intArgs + intResult);
                            break;
                        }
                    case OpCode.AddBooleanInt:
                        {
                            intResult = (int)DataStack.Pop();
                            intArgs = (bool)DataStack.Pop() ? 1 : 0;
                            DataStack.Add(intArgs + intResult);
                            break;
                        }
                    case OpCode.AddBooleanDouble:
                        {
                            // When a double is involved the result is a double: true + 0.5 gives
                            // 1.5.
                            doubleResult = (double)DataStack.Pop();
                            intArgs = (bool)DataStack.Pop() ? 1 : 0;
                            DataStack.Add(intArgs + doubleResult);
                            break;
                        }
                    case OpCode.AddIntBoolean:
                        {
                            intResult = (bool)DataStack.Pop() ? 1 : 0;
                            intArgs = (int)DataStack.Pop();
                            DataStack.Add(intArgs + intResult);
                            break;
                        }
                    case OpCode.AddDoubleBoolean:
                        {
                            intArgs = (bool)DataStack.Pop() ? 1 : 0;
                            doubleResult = (double)DataStack.Pop();
                            DataStack.Add(doubleResult + intArgs);
                            break;
                        }
                    case OpCode.SubBooleanBoolean:
                        {
                            intResult = (bool)DataStack.Pop() ? 1 : 0;
                            intArgs = (bool)DataStack.Pop() ? 1 : 0;
                            DataStack.Add(intArgs - intResult);
                            break;
                        }
                    case OpCode.SubBooleanInt:
                        {
                            intResult = (int)DataStack.Pop();
                            intArgs = (bool)DataStack.Pop() ? 1 : 0;
                            DataStack.Add(intArgs - intResult);
                            break;
                        }
                    case OpCode.SubBooleanDouble:
                        {
                            doubleResult = (double)DataStack.Pop();
                            intArgs = (bool)DataStack.Pop() ? 1 : 0;
                            DataStack.Add(intArgs - doubleResult);
                            break;
                        }
                    case OpCode.SubIntBoolean:
                        {
                            intResult = (bool)DataStack.Pop() ? 1 : 0;
                            intArgs = (int)DataStack.Pop();
                            DataStack.Add(intArgs - intResult);
                            break;
                        }
                    case OpCode.SubDoubleBoolean:
                        {
                            intArgs = (bool)DataStack.Pop() ? 1 : 0;
                            doubleResult = (double)DataStack.Pop();
                            DataStack.Add(doubleResult - intArgs);
                            break;
                        }
                    case OpCode.MulBooleanBoolean:
                        {
                            intResult = (bool)DataStack.Pop() ? 1 : 0;
                            intArgs = (bool)DataStack.Pop() ? 1 : 0;
                            DataStack.Add(intArgs * intResult);
                            break;
                        }
                    case OpCode.MulBooleanInt:
                        {
                            intResult = (int)DataStack.Pop();
                            intArgs = (bool)DataStack.Pop() ? 1 : 0;
                            DataStack.Add(intArgs * intResult);
                            break;
                        }
                    case OpCode.MulBooleanDouble:
                        {
                            doubleResult = (double)DataStack.Pop();
                            intArgs = (bool)DataStack.Pop() ? 1 : 0;
                            DataStack.Add(intArgs * doubleResult);
                            break;
                        }
                    case OpCode.MulIntBoolean:
                        {
                            intResult = (bool)DataStack.Pop() ? 1 : 0;
                            intArgs = (int)DataStack.Pop();
                            DataStack.Add(intArgs * intResult);
                            break;
                        }
                    case OpCode.MulDoubleBoolean:
                        {
                            intArgs = (bool)DataStack.Pop() ? 1 : 0;
                            doubleResult = (double)DataStack.Pop();
                            DataStack.Add(doubleResult * intArgs);
                            break;
                        }
                    case OpCode.DivBooleanBoolean:
                        {
                            intResult = (bool)DataStack.Pop() ? 1 : 0;
                            intArgs = (bool)DataStack.Pop() ? 1 : 0;
                            DataStack.Add(intArgs / intResult);
                            break;
                        }
                    case OpCode.DivBooleanInt:
                        {
                            intResult = (int)DataStack.Pop();
                            intArgs = (bool)DataStack.Pop() ? 1 : 0;
                            DataStack.Add(intArgs / intResult);
                            break;
                        }
                    case OpCode.DivBooleanDouble:
                        {
                            doubleResult = (double)DataStack.Pop();
                            intArgs = (bool)DataStack.Pop() ? 1 : 0;
                            DataStack.Add(intArgs / doubleResult);
                            break;
                        }
                    case OpCode.DivIntBoolean:
                        {
                            intResult = (bool)DataStack.Pop() ? 1 : 0;
                            intArgs = (int)DataStack.Pop();
                            DataStack.Add(intArgs / intResult);
                            break;
                        }
                    case OpCode.DivDoubleBoolean:
                        {
                            intArgs = (bool)DataStack.Pop() ? 1 : 0;
                            doubleResult = (double)DataStack.Pop();
                            DataStack.Add(doubleResult / intArgs);
                            break;
                        }
                }
                Index++;
            }
            #endregion
            #region Возведение в степень и целочисленное деление
            else if (OpCode.IsPowerCode(result.OpCode))
            {
                switch (result.OpCode)
                {
                    case OpCode.RaiseDoubleDouble:
                        {
                            // Math.Pow handles fractional exponents: 9.0 raised to 0.5 gives 3.0.
                            doubleArgs = (double)DataStack.Pop();
                            doubleResult = (double)DataStack.Pop();
                            doubleResult = Math.Pow(doubleResult, doubleArgs);
                            DataStack.Add(doubleResult);
                            break;
                        }
                    case OpCode.RaiseDoubleInt:
                        {
                            intArgs = (int)DataStack.Pop();
                            doubleResult = (double)DataStack.Pop();
                            doubleResult = Math.Pow(doubleResult, intArgs);
                            DataStack.Add(doubleResult);
                            break;
                        }
                    case OpCode.RaiseIntDouble:
                        {
                            doubleArgs = (double)DataStack.Pop();
                            intResult = (int)DataStack.Pop();
                            // An int base with a double exponent still yields a double.
                            doubleResult = Math.Pow(intResult, doubleArgs);
                            DataStack.Add(doubleResult);
                            break;
                        }
                    case OpCode.RaiseIntInt:
                        {
                            intArgs = (int)DataStack.Pop();
                            intResult = (int)DataStack.Pop();
                            // The double result is cast back to int, which drops any fraction: 2
                            // raised to 10 gives 1024, and 2 raised to -1 gives 0.5, which becomes
                            // 0.
                            intResult = (int)Math.Pow(intResult, intArgs);
                            DataStack.Add(intResult);
                            break;
                        }
                    case OpCode.IntDivDoubleDouble:
                        {
                            // Both operands are truncated to int before dividing, so 7.9 over 2.9
                            // becomes 7 / 2 = 3. A divisor below 1 in magnitude truncates to 0 and
                            // throws DivideByZeroException.
                            intArgs = (int)(double)DataStack.Pop();
                            intResult = (int)(double)DataStack.Pop();
                            intResult = intResult / intArgs;
                            DataStack.Add(intResult);
                            break;
                        }
                    case OpCode.IntDivDoubleInt:
                        {
                            intArgs = (int)DataStack.Pop();
                            intResult = (int)(double)DataStack.Pop();
                            intResult = intResult / intArgs;
                            DataStack.Add(intResult);
                            break;
                        }
                    case OpCode.IntDivIntDouble:
                        {
                            intArgs = (int)(double)DataStack.Pop();
                            intResult = (int)DataStack.Pop();
                            intResult = intResult / intArgs;
                            DataStack.Add(intResult);
                            break;
                        }
                    case OpCode.IntDivIntInt:
                        {
                            intArgs = (int)DataStack.Pop();
                            intResult = (int)DataStack.Pop();
                            intResult = intResult / intArgs;
                            DataStack.Add(intResult);
                            break;
                        }
                    case OpCode.ResidueIntInt:
                        {
                            intArgs = (int)DataStack.Pop();
                            intResult = (int)DataStack.Pop();
                            // The remainder takes the sign of the dividend: -7 % 3 gives -1 and 7
                            // % -3 gives 1.
                            intResult = intResult % intArgs;
                            DataStack.Add(intResult);
                            break;
                        }
                }
                Index++;
            }
            #endregion
            #region Логические операции
            else if (OpCode.IsLogicCode(result.OpCode))
            {
                switch (result.OpCode)
                {
                    case OpCode.AndBooleanBoolean:
                        {
                            // Both operands are already evaluated and on the stack, so there is no
                            // short-circuit; the ternary only combines the two values.
                            rightOperand = (bool)DataStack.Pop();
                            boolArgs = (bool)DataStack.Pop();
                            boolArgs = boolArgs ? rightOperand : false;
                            DataStack.Add(boolArgs);
                            break;
                        }
                    case OpCode.AndIntInt:
                        {
                            // Int And, Or and Xor are bitwise: for 6 and 3, And gives 2, Or gives
                            // 7 and Xor gives 5.
                            intArgs = (int)DataStack.Pop();
                            intResult = (int)DataStack.Pop();
                            intResult = intResult & intArgs;
                            DataStack.Add(intResult);
                            break;
                        }
                    case OpCode.OrBooleanBoolean:
                        {
                            rightOperand = (bool)DataStack.Pop();
                            boolArgs = (bool)DataStack.Pop();
                            boolArgs = boolArgs ? true : rightOperand;
                            DataStack.Add(boolArgs);
                            break;
                        }
                    case OpCode.OrIntInt:
                        {
                            intArgs = (int)DataStack.Pop();
                            intResult = (int)DataStack.Pop();
                            intResult = intResult | intArgs;
                            DataStack.Add(intResult);
                            break;
                        }
                    case OpCode.XorBooleanBoolean:
                        {
                            rightOperand = (bool)DataStack.Pop();
                            boolArgs = (bool)DataStack.Pop();
                            boolArgs ^= rightOperand;
                            DataStack.Add(boolArgs);
                            break;
                        }
                    case OpCode.XorIntInt:
                        {
                            intArgs = (int)DataStack.Pop();
                            intResult = (int)DataStack.Pop();
                            intResult = intResult ^ intArgs;
                            DataStack.Add(intResult);
                            break;
                        }
                    case OpCode.NotInt:
                        {
                            intResult = (int)DataStack.Pop();
                            // Bitwise complement: 0 gives -1 and 5 gives -6.
                            intResult = ~intResult;
                            DataStack.Add(intResult);
                            break;
                        }
                    case OpCode.NotBoolean:
                        {
                            boolResult = (bool)DataStack.Pop();
                            boolResult = !boolResult;
                            DataStack.Add(boolResult);
                            break;
                        }
                    case OpCode.MinusBoolean:
                        {
                            boolArgs = (bool)DataStack.Pop();
                            intResult = boolArgs ? -1 : 0;
                            DataStack.Add(intResult);
                            break;
                        }
                    case OpCode.NotIntGetBool:
                        {
                            intResult = (int)DataStack.Pop();
                            // The result is true for every value except 1: 0 gives true, 1 gives
                            // false, 2 gives true. NotDouble follows the same rule for doubles.
                            boolResult = intResult != 1;
                            DataStack.Add(boolResult);
                            break;
                        }
                    case OpCode.NotDouble:
                        {
                            doubleArgs = (double)DataStack.Pop();
                            boolResult = doubleArgs != 1;
                            DataStack.Add(boolResult);
                            break;
                        }
                    case OpCode.NotString:
                        {
                            // The string is discarded and true is pushed whatever its content.
                            DataStack.Pop();
                            DataStack.Add(true);
                            break;
                        }
                    case OpCode.AndBooleanInt:
                        {
                            rightOperand = (int)DataStack.Pop() != 0;
                            boolArgs = (bool)DataStack.Pop();
                            boolArgs = boolArgs && rightOperand;
                            DataStack.Add(boolArgs);
                            break;
                        }
                    case OpCode.AndBooleanDouble:
                        {
                            rightOperand = (double)DataStack.Pop() != 0;
                            boolArgs = (bool)DataStack.Pop();
                            boolArgs = boolArgs && rightOperand;
                            DataStack.Add(boolArgs);
                            break;
                        }
                    case OpCode.AndIntBoolean:
                        {
                            rightOperand = (bool)DataStack.Pop();
                            boolArgs = (int)DataStack.Pop() != 0;
                            boolArgs = boolArgs && rightOperand;
                            DataStack.Add(boolArgs);
                            break;
                        }
                    case OpCode.AndIntDouble:
                        {
                            rightOperand = (double)DataStack.Pop() != 0;
                            boolArgs = (int)DataStack.Pop() != 0;
                            boolArgs = boolArgs && rightOperand;
                            DataStack.Add(boolArgs);
                            break;
                        }
                    case OpCode.AndIntIntGetBool:
                        {
                            rightOperand = (int)DataStack.Pop() != 0;
                            boolArgs = (int)DataStack.Pop() != 0;
                            boolArgs = boolArgs && rightOperand;
                            DataStack.Add(boolArgs);
                            break;
                        }
                    case OpCode.AndDoubleInt:
                        {
                            rightOperand = (int)DataStack.Pop() != 0;
                            boolArgs = (double)DataStack.Pop() != 0;
                            boolArgs = boolArgs && rightOperand;
                            DataStack.Add(boolArgs);
                            break;
                        }
                    case OpCode.AndDoubleBoolean:
                        {
                            rightOperand = (bool)DataStack.Pop();
                            boolArgs = (double)DataStack.Pop() != 0;
                            boolArgs = boolArgs && rightOperand;
                            DataStack.Add(boolArgs);
                            break;
                        }
                    case OpCode.AndDoubleDouble:
                        {
                            rightOperand = (double)DataStack.Pop() != 0;
                            boolArgs = (double)DataStack.Pop() != 0;
                            boolArgs = boolArgs && rightOperand;
                            DataStack.Add(boolArgs);
                            break;
                        }
                    case OpCode.OrBooleanInt:
                        {
                            rightOperand = (int)DataStack.Pop() != 0;
                            boolArgs = (bool)DataStack.Pop();
                            boolArgs = boolArgs || rightOperand;
                            DataStack.Add(boolArgs);
                            break;
                        }
                    case OpCode.OrBooleanDouble:
                        {
                            rightOperand = (double)DataStack.Pop() != 0;
                            boolArgs = (bool)DataStack.Pop();
                            boolArgs = boolArgs || rightOperand;
                            DataStack.Add(boolArgs);
                            break;
                        }
                    case OpCode.OrIntBoolean:
                        {
                            rightOperand = (bool)DataStack.Pop();
                            boolArgs = (int)DataStack.Pop() != 0;
                            boolArgs = boolArgs || rightOperand;
                            DataStack.Add(boolArgs);
                            break;
                        }
                    case OpCode.OrIntDouble:
                        {
                            rightOperand = (double)DataStack.Pop() != 0;
                            boolArgs = (int)DataStack.Pop() != 0;
                            boolArgs = boolArgs || rightOperand;
                            DataStack.Add(boolArgs);
                            break;
                        }
                    case OpCode.OrDoubleInt:
                        {
                            rightOperand = (int)DataStack.Pop() != 0;
                            boolArgs = (double)DataStack.Pop() != 0;
                            boolArgs = boolArgs || rightOperand;
                            DataStack.Add(boolArgs);
                            break;
                        }
                    case OpCode.OrDoubleBoolean:
                        {
                            rightOperand = (bool)DataStack.Pop();
                            boolArgs = (double)DataStack.Pop() != 0;
                            boolArgs = boolArgs || rightOperand;
                            DataStack.Add(boolArgs);
                            break;
                        }
                    case OpCode.OrDoubleDouble:
                        {
                            rightOperand = (double)DataStack.Pop() != 0;
                            boolArgs = (double)DataStack.Pop() != 0;
                            boolArgs = boolArgs || rightOperand;
                            DataStack.Add(boolArgs);
                            break;
                        }
                    case OpCode.OrIntIntGetBool:
                        {
                            rightOperand = (int)DataStack.Pop() != 0;
                            boolArgs = (int)DataStack.Pop() != 0;
                            boolArgs = boolArgs || rightOperand;
                            DataStack.Add(boolArgs);
                            break;
                        }
                }
                Index++;
            }
            #endregion
            #region Операции с логическим результатом
            else if (OpCode.IsComparisonCode(result.OpCode))
            {
                switch (result.OpCode)
                {
                    case OpCode.CmpEquIntInt:
                        {
                            // Comparisons pop the right operand first, then the left, and push a
                            // bool: 3 below 5 under CmpEquLessIntInt gives true.
                            intResult = (int)DataStack.Pop();
                            intArgs = (int)DataStack.Pop();
                            boolResult = (intArgs == intResult);
                            DataStack.Add(boolResult);
                            break;
                        }
                    case OpCode.CmpEquBooleanBoolean:
                        {
                            rightOperand = (bool)DataStack.Pop();
                            boolArgs = (bool)DataStack.Pop();
                            boolResult = (boolArgs == rightOperand);
                            DataStack.Add(boolResult);
                            break;
                        }
                    case OpCode.CmpEquLessIntInt:
                        {
                            intResult = (int)DataStack.Pop();
                            intArgs = (int)DataStack.Pop();
                            boolResult = (intArgs <= intResult);
                            DataStack.Add(boolResult);
                            break;
                        }
                    case OpCode.CmpEquMoreIntInt:
                        {
                            intResult = (int)DataStack.Pop();
                            intArgs = (int)DataStack.Pop();
                            boolResult = (intArgs >= intResult);
                            DataStack.Add(boolResult);
                            break;
                        }
                    case OpCode.CmpLessDoubleDouble:
                        {
                            doubleArgs = (double)DataStack.Pop();
                            doubleResult = (double)DataStack.Pop();
                            boolResult = (doubleResult < doubleArgs);
                            DataStack.Add(boolResult);
                            break;
                        }
                    case OpCode.CmpLessDoubleInt:
                        {
                            intArgs = (int)DataStack.Pop();
                            doubleResult = (double)DataStack.Pop();
                            boolResult = (doubleResult < intArgs);
                            DataStack.Add(boolResult);
                            break;
                        }
                    case OpCode.CmpLessIntDouble:
                        {
                            doubleResult = (double)DataStack.Pop();
                            intArgs = (int)DataStack.Pop();
                            boolResult = (intArgs < doubleResult);
                            DataStack.Add(boolResult);
                            break;
                        }
                    case OpCode.CmpLessIntInt:
                        {
                            intResult = (int)DataStack.Pop();
                            intArgs = (int)DataStack.Pop();
                            boolResult = (intArgs < intResult);
                            DataStack.Add(boolResult);
                            break;
                        }
                    case OpCode.CmpMoreDoubleDouble:
                        {
                            doubleArgs = (double)DataStack.Pop();
                            doubleResult = (double)DataStack.Pop();
                            boolResult = (doubleResult > doubleArgs);
                            DataStack.Add(boolResult);
                            break;
                        }
                    case OpCode.CmpMoreDoubleInt:
                        {
                            intArgs = (int)DataStack.Pop();
                            doubleResult = (double)DataStack.Pop();
                            boolResult = (doubleResult > intArgs);
                            DataStack.Add(boolResult);
                            break;
                        }
                    case OpCode.CmpMoreIntDouble:
                        {
                            doubleResult = (double)DataStack.Pop();
                            intArgs = (int)DataStack.Pop();
                            boolResult = (intArgs > doubleResult);
                            DataStack.Add(boolResult);
                            break;
                        }
                    case OpCode.CmpMoreIntInt:
                        {
                            intResult = (int)DataStack.Pop();
                            intArgs = (int)DataStack.Pop();
                            boolResult = (intArgs > intResult);
                            DataStack.Add(boolResult);
                            break;
                        }
                    case OpCode.CmpNotEquIntInt:
                        {
                            intResult = (int)DataStack.Pop();
                            intArgs = (int)DataStack.Pop();
                            boolResult = (intArgs != intResult);
                            DataStack.Add(boolResult);
                            break;
                        }
                    case OpCode.CmpNotEquBooleanBoolean:
                        {
                            rightOperand = (bool)DataStack.Pop();
                            boolArgs = (bool)DataStack.Pop();
                            boolResult = (boolArgs != rightOperand);
                            DataStack.Add(boolResult);
                            break;
                        }
                    case OpCode.CmpEquStringString:
                        {
                            strResult = (string)DataStack.Pop();
                            strArgs = (string)DataStack.Pop();
                            // String equality is ordinal, while the string ordering opcodes use
                            // CompareTo, which is culture-sensitive. Two strings can therefore
                            // compare as neither less nor greater and still not be equal.
                            boolResult = (strResult == strArgs);
                            DataStack.Add(boolResult);
                            break;
                        }
                    case OpCode.CmpNotEquStringString:
                        {
                            strResult = (string)DataStack.Pop();
                            strArgs = (string)DataStack.Pop();
                            boolResult = (strResult != strArgs);
                            DataStack.Add(boolResult);
                            break;
                        }
                    case OpCode.CmpEquCharChar:
                        {
                            // For equality and inequality the pop order does not matter, so the
                            // char cases read the top value first without changing the result.
                            charArgs = (char)DataStack.Pop();
                            charResult = (char)DataStack.Pop();
                            boolResult = (charArgs == charResult);
                            DataStack.Add(boolResult);
                            break;
                        }
                    case OpCode.CmpNotEquCharChar:
                        {
                            charArgs = (char)DataStack.Pop();
                            charResult = (char)DataStack.Pop();
                            boolResult = (charArgs != charResult);
                            DataStack.Add(boolResult);
                            break;
                        }
                    case OpCode.CmpLessBooleanBoolean:
                        {
                            rightOperand = (bool)DataStack.Pop();
                            boolArgs = (bool)DataStack.Pop();
                            // bool.CompareTo orders false before true, so false compared with true
                            // is less and the case pushes true.
                            intResult = boolArgs.CompareTo(rightOperand);
                            DataStack.Add(intResult < 0);
                            break;
                        }
                    case OpCode.CmpEquLessBooleanBoolean:
                        {
                            rightOperand = (bool)DataStack.Pop();
                            boolArgs = (bool)DataStack.Pop();
                            intResult = boolArgs.CompareTo(rightOperand);
                            DataStack.Add(intResult <= 0);
                            break;
                        }
                    case OpCode.CmpMoreBooleanBoolean:
                        {
                            rightOperand = (bool)DataStack.Pop();
                            boolArgs = (bool)DataStack.Pop();
                            intResult = boolArgs.CompareTo(rightOperand);
                            DataStack.Add(intResult > 0);
                            break;
                        }
                    case OpCode.CmpEquMoreBooleanBoolean:
                        {
                            rightOperand = (bool)DataStack.Pop();
                            boolArgs = (bool)DataStack.Pop();
                            intResult = boolArgs.CompareTo(rightOperand);
                            DataStack.Add(intResult >= 0);
                            break;
                        }
                    case OpCode.CmpEquDoubleDouble:
                        {
                            doubleArgs = (double)DataStack.Pop();
                            doubleResult = (double)DataStack.Pop();
                            // The == operator on doubles follows IEEE rules: NaN equals nothing,
                            // not even another NaN.
                            DataStack.Add(doubleResult == doubleArgs);
                            break;
                        }
                    case OpCode.CmpNotEquDoubleDouble:
                        {
                            doubleArgs = (double)DataStack.Pop();
                            doubleResult = (double)DataStack.Pop();
                            DataStack.Add(doubleResult != doubleArgs);
                            break;
                        }
                    case OpCode.CmpEquLessDoubleDouble:
                        {
                            doubleArgs = (double)DataStack.Pop();
                            doubleResult = (double)DataStack.Pop();
                            // double.CompareTo treats NaN as less than every number and equal to
                            // NaN. NaN <= 1 is therefore true here, while CmpLessDoubleDouble,
                            // which uses the < operator, gives false for NaN < 1.
                            intResult = doubleResult.CompareTo(doubleArgs);
                            DataStack.Add(intResult <= 0);
                            break;
                        }
                    case OpCode.CmpEquMoreDoubleDouble:
                        {
                            doubleArgs = (double)DataStack.Pop();
                            doubleResult = (double)DataStack.Pop();
                            intResult = doubleResult.CompareTo(doubleArgs);
                            DataStack.Add(intResult >= 0);
                            break;
                        }
                    case OpCode.CmpLessStringString:
                        {
                            strArgs = (string)DataStack.Pop();
                            strResult = (string)DataStack.Pop();
                            intResult = strResult.CompareTo(strArgs);
                            DataStack.Add(intResult < 0);
                            break;
                        }
                    case OpCode.CmpEquLessStringString:
                        {
                            strArgs = (string)DataStack.Pop();
                            strResult = (string)DataStack.Pop();
                            intResult = strResult.CompareTo(strArgs);
                            DataStack.Add(intResult <= 0);
                            break;
                        }
                    case OpCode.CmpMoreStringString:
                        {
                            strArgs = (string)DataStack.Pop();
                            strResult = (string)DataStack.Pop();
                            intResult = strResult.CompareTo(strArgs);
                            DataStack.Add(intResult > 0);
                            break;
                        }
                    case OpCode.CmpEquMoreStringString:
                        {
                            strArgs = (string)DataStack.Pop();
                            strResult = (string)DataStack.Pop();
                            intResult = strResult.CompareTo(strArgs);
                            DataStack.Add(intResult >= 0);
                            break;
                        }
                    case OpCode.CmpEquDoubleInt:
                        {
                            intResult = (int)DataStack.Pop();
                            doubleResult = (double)DataStack.Pop();
                            DataStack.Add(doubleResult == intResult);
                            break;
                        }
                    case OpCode.CmpNotEquDoubleInt:
                        {
                            intResult = (int)DataStack.Pop();
                            doubleResult = (double)DataStack.Pop();
                            DataStack.Add(doubleResult != intResult);
                            break;
                        }
                    case OpCode.CmpEquLessDoubleInt:
                        {
                            intResult = (int)DataStack.Pop();
                            doubleResult = (double)DataStack.Pop();
                            // The int is widened to double before CompareTo, so 2.0 against 2
                            // compares as equal.
                            doubleArgs = intResult;
                            intArgs = doubleResult.CompareTo(doubleArgs);
                            DataStack.Add(intArgs <= 0);
                            break;
                        }
                    case OpCode.CmpEquMoreDoubleInt:
                        {
                            intResult = (int)DataStack.Pop();
                            doubleResult = (double)DataStack.Pop();
                            doubleArgs = intResult;
                            intArgs = doubleResult.CompareTo(doubleArgs);
                            DataStack.Add(intArgs >= 0);
                            break;
                        }
                    case OpCode.CmpEquIntDouble:
                        {
                            doubleArgs = (double)DataStack.Pop();
                            intResult = (int)DataStack.Pop();
                            DataStack.Add(intResult == doubleArgs);
                            break;
                        }
                    case OpCode.CmpNotEquIntDouble:
                        {
                            doubleArgs = (double)DataStack.Pop();
                            intResult = (int)DataStack.Pop();
                            DataStack.Add(intResult != doubleArgs);
                            break;
                        }
                    case OpCode.CmpEquLessIntDouble:
                        {
                            doubleArgs = (double)DataStack.Pop();
                            intResult = (int)DataStack.Pop();
                            doubleResult = intResult;
                            intArgs = doubleResult.CompareTo(doubleArgs);
                            DataStack.Add(intArgs <= 0);
                            break;
                        }
                    case OpCode.CmpEquMoreIntDouble:
                        {
                            doubleArgs = (double)DataStack.Pop();
                            intResult = (int)DataStack.Pop();
                            doubleResult = intResult;
                            intArgs = doubleResult.CompareTo(doubleArgs);
                            DataStack.Add(intArgs >= 0);
                            break;
                        }
                    case OpCode.CmpEquBooleanInt:
                        {
                            // The bool is mapped to 1 or 0 and compared as an int. True against 2
                            // becomes 1.CompareTo(2) = -1, so CmpEquBooleanInt gives false and
                            // CmpLessBooleanInt true.
                            intArgs = (int)DataStack.Pop();
                            intResult = (bool)DataStack.Pop() ? 1 : 0;
                            intArgs = intResult.CompareTo(intArgs);
                            DataStack.Add(intArgs == 0);
                            break;
                        }
                    case OpCode.CmpNotEquBooleanInt:
                        {
                            intArgs = (int)DataStack.Pop();
                            intResult = (bool)DataStack.Pop() ? 1 : 0;
                            intArgs = intResult.CompareTo(intArgs);
                            DataStack.Add(intArgs != 0);
                            break;
                        }
                    case OpCode.CmpLessBooleanInt:
                        {
                            intArgs = (int)DataStack.Pop();
                            intResult = (bool)DataStack.Pop() ? 1 : 0;
                            intArgs = intResult.CompareTo(intArgs);
                            DataStack.Add(intArgs < 0);
                            break;
                        }
                    case OpCode.CmpEquLessBooleanInt:
                        {
                            intArgs = (int)DataStack.Pop();
                            intResult = (bool)DataStack.Pop() ? 1 : 0;
                            intArgs = intResult.CompareTo(intArgs);
                            DataStack.Add(intArgs <= 0);
                            break;
                        }
                    case OpCode.CmpMoreBooleanInt:
                        {
                            intArgs = (int)DataStack.Pop();
                            intResult = (bool)DataStack.Pop() ? 1 : 0;
                            intArgs = intResult.CompareTo(intArgs);
                            DataStack.Add(intArgs > 0);
                            break;
                        }
                    case OpCode.CmpEquMoreBooleanInt:
                        {
                            intArgs = (int)DataStack.Pop();
                            intResult = (bool)DataStack.Pop() ? 1 : 0;
                            intArgs = intResult.CompareTo(intArgs);
                            DataStack.Add(intArgs >= 0);
                            break;
                        }
                    case OpCode.CmpEquBooleanDouble:
                        {
                            doubleArgs = (double)DataStack.Pop();
                            // The same mapping with a double: false against 0.0 compares equal,
                            // and true against 0.5 compares greater.
                            doubleResult = (bool)DataStack.Pop() ? 1 : 0;
                            intArgs = doubleResult.CompareTo(doubleArgs);
                            DataStack.Add(intArgs == 0);
                            break;
                        }
                    case OpCode.CmpNotEquBooleanDouble:
                        {
                            doubleArgs = (double)DataStack.Pop();
                            doubleResult = (bool)DataStack.Pop() ? 1 : 0;
                            intArgs = doubleResult.CompareTo(doubleArgs);
                            DataStack.Add(intArgs != 0);
                            break;
                        }
                    case OpCode.CmpLessBooleanDouble:
                        {
                            doubleArgs = (double)DataStack.Pop();
                            doubleResult = (bool)DataStack.Pop() ? 1 : 0;
                            intArgs = doubleResult.CompareTo(doubleArgs);
                            DataStack.Add(intArgs < 0);
                            break;
                        }
                    case OpCode.CmpEquLessBooleanDouble:
                        {
                            doubleArgs = (double)DataStack.Pop();
                            doubleResult = (bool)DataStack.Pop() ? 1 : 0;
                            intArgs = doubleResult.CompareTo(doubleArgs);
                            DataStack.Add(intArgs <= 0);
                            break;
                        }
                    case OpCode.CmpMoreBooleanDouble:
                        {
                            doubleArgs = (double)DataStack.Pop();
                            doubleResult = (bool)DataStack.Pop() ? 1 : 0;
                            intArgs = doubleResult.CompareTo(doubleArgs);
                            DataStack.Add(intArgs > 0);
                            break;
                        }
                    case OpCode.CmpEquMoreBooleanDouble:
                        {
                            doubleArgs = (double)DataStack.Pop();
                            doubleResult = (bool)DataStack.Pop() ? 1 : 0;
                            intArgs = doubleResult.CompareTo(doubleArgs);
                            DataStack.Add(intArgs >= 0);
                            break;
                        }
                    case OpCode.CmpEquIntBoolean:
                        {
                            // Here the bool is the right operand on top: 3 against true compares 3
                            // with 1 and gives greater.
                            intArgs = (bool)DataStack.Pop() ? 1 : 0;
                            intResult = (int)DataStack.Pop();
                            intArgs = intResult.CompareTo(intArgs);
                            DataStack.Add(intArgs == 0);
                            break;
                        }
                    case OpCode.CmpNotEquIntBoolean:
                        {
                            intArgs = (bool)DataStack.Pop() ? 1 : 0;
                            intResult = (int)DataStack.Pop();
                            intArgs = intResult.CompareTo(intArgs);
                            DataStack.Add(intArgs != 0);
                            break;
                        }
                    case OpCode.CmpLessIntBoolean:
                        {
                            intArgs = (bool)DataStack.Pop() ? 1 : 0;
                            intResult = (int)DataStack.Pop();
                            intArgs = intResult.CompareTo(intArgs);
                            DataStack.Add(intArgs < 0);
                            break;
                        }
                    case OpCode.CmpEquLessIntBoolean:
                        {
                            intArgs = (bool)DataStack.Pop() ? 1 : 0;
                            intResult = (int)DataStack.Pop();
                            intArgs = intResult.CompareTo(intArgs);
                            DataStack.Add(intArgs <= 0);
                            break;
                        }
                    case OpCode.CmpMoreIntBoolean:
                        {
                            intArgs = (bool)DataStack.Pop() ? 1 : 0;
                            intResult = (int)DataStack.Pop();
                            intArgs = intResult.CompareTo(intArgs);
                            DataStack.Add(intArgs > 0);
                            break;
                        }
                    case OpCode.CmpEquMoreIntBoolean:
                        {
                            intArgs = (bool)DataStack.Pop() ? 1 : 0;
                            intResult = (int)DataStack.Pop();
                            intArgs = intResult.CompareTo(intArgs);
                            DataStack.Add(intArgs >= 0);
                            break;
                        }
                    case OpCode.CmpEquDoubleBoolean:
                        {
                            doubleArgs = (bool)DataStack.Pop() ? 1 : 0;
                            doubleResult = (double)DataStack.Pop();
                            intArgs = doubleResult.CompareTo(doubleArgs);
                            DataStack.Add(intArgs == 0);
                            break;
                        }
                    case OpCode.CmpNotEquDoubleBoolean:
                        {
                            doubleArgs = (bool)DataStack.Pop() ? 1 : 0;
                            doubleResult = (double)DataStack.Pop();
                            intArgs = doubleResult.CompareTo(doubleArgs);
                            DataStack.Add(intArgs != 0);
                            break;
                        }
                    case OpCode.CmpLessDoubleBoolean:
                        {
                            doubleArgs = (bool)DataStack.Pop() ? 1 : 0;
                            doubleResult = (double)DataStack.Pop();
                            intArgs = doubleResult.CompareTo(doubleArgs);
                            DataStack.Add(intArgs < 0);
                            break;
                        }
                    case OpCode.CmpEquLessDoubleBoolean:
                        {
                            doubleArgs = (bool)DataStack.Pop() ? 1 : 0;
                            doubleResult = (double)DataStack.Pop();
                            intArgs = doubleResult.CompareTo(doubleArgs);
                            DataStack.Add(intArgs <= 0);
                            break;
                        }
                    case OpCode.CmpMoreDoubleBoolean:
                        {
                            doubleArgs = (bool)DataStack.Pop() ? 1 : 0;
                            doubleResult = (double)DataStack.Pop();
                            intArgs = doubleResult.CompareTo(doubleArgs);
                            DataStack.Add(intArgs > 0);
                            break;
                        }
                    case OpCode.CmpEquMoreDoubleBoolean:
                        {
                            doubleArgs = (bool)DataStack.Pop() ? 1 : 0;
                            doubleResult = (double)DataStack.Pop();
                            intArgs = doubleResult.CompareTo(doubleArgs);
                            DataStack.Add(intArgs >= 0);
                            break;
                        }
                }
                Index++;
            }
            #endregion
            #region Условные и безусловные переходы
            else if (OpCode.IsJumpCode(result.OpCode))
            {
                switch (result.OpCode)
                {
                    case OpCode.Jump:
                        {
                            // Jump targets are absolute positions in the current segment, so this
                            // category skips the shared Index++.
                            Index = (int)result.Operand1;
                            break;
                        }
                    case OpCode.JFalse:
                        {
                            boolResult = (bool)DataStack.Pop();
                            // JFalse jumps when the popped value is false, and JTrue jumps when it is
                            // true.
                            Index = boolResult ? Index + 1 : (int)result.Operand1;
                            break;
                        }
                    case OpCode.JTrue:
                        {
                            boolResult = (bool)DataStack.Pop();
                            Index = boolResult ? (int)result.Operand1 : Index + 1;
                            break;
                        }
                    case OpCode.JCase:
                        {
                            // The popped value is matched with Hashtable key equality, so a boxed
                            // int 1 does not match a double 1.0 key. An unmatched value jumps to
                            // the default target in Operand2.
                            varResult = DataStack.Pop();
                            switchTable = (Hashtable)result.Operand1;
                            if (switchTable.ContainsKey(varResult))
                            {
                                Index = (int)switchTable[varResult];
                            }
                            else
                            {
                                Index = (int)result.Operand2;
                            }
                            break;
                        }
                }
            }
            #endregion
            #region Отладка: точки останова
            else if (OpCode.IsDebugCode(result.OpCode))
            {
                // Breakpoints act only in test mode; in every other mode they just advance Index.
                if (runtimeMode == RuntimeMode.rmTestMode)
                {
                    if (result.OpCode == OpCode.BreakPoint)
                    {
                        // The marker is kept even when Operand1 is zero, so a later exception is
                        // reported at the most recent breakpoint passed.
                        breakPoint = result.Operand2;
                        if ((BreakMode)result.Operand1 != 0)
                            OnDebug(breakPoint, RegisterStorage, DataStack, CallLevel);
                    }
                }

                Index++;
            }
            #endregion
            #region Системные операции: вызов функции, создание ассоциативного массива, возврат из функции, внешние параметры...
            else if (OpCode.IsCallCode(result.OpCode))
            {
                switch (result.OpCode)
                {
                    case OpCode.CreateLocalVariable:
                        {
                            // Operand1 to Operand4 are handed straight to DeclareRegister. The new
                            // register then shadows any global of the same name for the rest of
                            // the frame.
                            RegisterStorage.DeclareRegister(result.Operand1, (PTLDataTypes)result.Operand2, result.Operand3, (int[])result.Operand4);
                            Index++;
                            break;
                        }
                    case OpCode.CreateLocalDataArea:
                        {
                            // Each function that needs locals opens a fresh Hashtable frame. The
                            // matching return or finish pops it when its Operand1 is true.
                            RegisterStorage.Add(new Hashtable());
                            Index++;
                            break;
                        }
                    // Operand1 names the target and Operand2 gives its offset.
                    case OpCode.Call:
                        {
                            //переход к адресу при вызове функции
                            if ((int)result.Operand2 > -1)
                            {
                                // Call frame layout, bottom to top: the caller's CallLevel, the
                                // return index, the caller's code segment. CallLevel then points
                                // at the slot just above the saved CallLevel. The returns Ret
                                // and RetVoid pop these three back in reverse order, so the push
                                // order here must not change.
                                DataStack.Add(CallLevel);
                                CallLevel = DataStack.Count();
                                DataStack.Add(Index + 1);
                                DataStack.Add(CS);
                                // The callee's segment is looked up by the name in Operand1, and
                                // execution continues at offset Operand2 inside it.
                                CS = (CodeItem[])CodeSegmentTable[result.Operand1];
                                Index = (int)result.Operand2;
                            }
                            else
                            {
                                // A negative offset marks a function outside this program.
                                // InvokeImport receives the data stack itself and takes its
                                // arguments from there; a null result pushes nothing, as for a
                                // void function.
                                funcName = result.Operand1.ToString();

                                //обработка внешних функций

                                returnValue = importRegistry.InvokeImport(this, funcName, DataStack);

                                if (returnValue != null)
                                {
                                    DataStack.Add(returnValue);
                                }

                                // No frame was pushed, so execution simply moves to the next
                                // instruction.
                                Index++;
                            }
                            break;
                        }
                    case OpCode.Ret:
                        {
                            // The return value is set aside while the register frame and call
                            // frame are unwound. After Release is given Operand2, it is pushed
                            // back so it ends on top of the stack.
                            varResult = DataStack.Pop();

                            // Operand1 says whether the function opened its own register frame
                            // (CreateLocalDataArea). When true, that frame is dropped before control returns.
                            if ((bool)result.Operand1) //needClearAssocArray
                            {
                                RegisterStorage.Pop();
                            }

                            // A code segment on top means a saved frame exists, and it is popped
                            // as segment, return index, then the caller's CallLevel. Without one,
                            // this return ends the top-level call and StepExec reports completion.
                            if (DataStack.Limit() > 0 && DataStack.Peek() is CodeItem[])
                            {
                                CS = (CodeItem[])DataStack.Pop();
                                Index = (int)DataStack.Pop();
                                CallLevel = (int)DataStack.Pop();
                            }
                            else
                            {
                                userFunctionCalled = true;
                            }

                            DataStack.Release((int)result.Operand2);
                            DataStack.Add(varResult);
                            break;
                        }
                    case OpCode.RetVoid:
                        {
                            if ((bool)result.Operand1)
                            {
                                RegisterStorage.Pop();
                            }
                            // Unlike Ret, a frame is restored here only when the stack holds more
                            // than two entries, which is the size of one complete frame.
                            if ((DataStack.Limit() > 2) && (DataStack.Peek() is CodeItem[]))
                            {
                                CS = (CodeItem[])DataStack.Pop();
                                Index = (int)DataStack.Pop();
                                CallLevel = (int)DataStack.Pop();
                            }
                            else
                            {
                                userFunctionCalled = true;
                            }
                            // As in Ret, Release gets Operand2, but nothing is pushed back
                            // afterwards.
                            DataStack.Release((int)result.Operand2);
                            break;
                        }
                    case OpCode.CallSystemFunction:
                        {
                            // Operand1 names the operation, Operand2 says whether the parameters
                            // stay on the stack, and Operand3 gives their count. A null result
                            // pushes nothing.
                            varResult = GetExternalVariable((string)result.Operand1, (bool)result.Operand2, DataStack, (int)result.Operand3);

                            if (varResult != null)
                            {
                                DataStack.Add(varResult);
                            }
                            Index++;
                            break;
                        }
                    case OpCode.Finish:
                        {
                            // Finish and FinishVoid unwind like a return but never restore a saved
                            // frame. They leave Index unchanged, because the run ends after them.
                            varResult = DataStack.Pop();
                            if ((bool)result.Operand1)
                            {
                                RegisterStorage.Pop();
                            }
                            // Release gets Operand2 before the result is pushed back, so the
                            // result ends on top for Invoke to pop.
                            DataStack.Release((int)result.Operand2);
                            DataStack.Add(varResult);
                            break;
                        }
                    case OpCode.FinishVoid:
                        {
                            if ((bool)result.Operand1)
                            {
                                RegisterStorage.Pop();
                            }
                            DataStack.Release((int)result.Operand2);
                            break;
                        }
                }
            }

            #endregion
            #region Приведение типов
            else if (OpCode.IsConversionCode(result.OpCode))
            {
                switch (result.OpCode)
                {
                    case OpCode.ChTypeIntDouble:
                        {
                            intArgs = (int)DataStack.Pop();
                            // Widening an int to a double is exact for every int value.
                            doubleArgs = intArgs;
                            DataStack.Add(doubleArgs);
                            break;
                        }
                    case OpCode.ChTypeDoubleString:
                        {
                            varArgs = DataStack.Pop();
                            if (varArgs is string)	// no need for translation
                            {
                                DataStack.Add(varArgs);
                            }
                            else
                            {
                                strArgs = varArgs.ToString();
                                DataStack.Add(strArgs);
                            }
                            break;
                        }
                    case OpCode.ChTypeIntString:
                        {
                            varArgs = DataStack.Pop();
                            if (varArgs is string)	// no need for translation
                            {
                                DataStack.Add(varArgs);
                            }
                            else
                            {
                                strArgs = varArgs.ToString();
                                DataStack.Add(strArgs);
                            }
                            break;
                        }
                    case OpCode.ChTypeBoolString:
                        {
                            boolArgs = (bool)DataStack.Pop();
                            // Booleans become "1" or "0" here, not "True" or "False".
                            intArgs = boolArgs ? 1 : 0;
                            strArgs = intArgs.ToString();
                            DataStack.Add(strArgs);
                            break;
                        }
                    case OpCode.ChTypeCharString:
                        {
                            varArgs = DataStack.Pop();
                            if (varArgs is string)	// no need for translation
                            {
                                DataStack.Add(varArgs);
                            }
                            else
                            {
                                strArgs = varArgs.ToString();
                                DataStack.Add(strArgs);
                            }
                            break;
                        }
                    case OpCode.ChTypeColorString:
                        {
                            varArgs = DataStack.Pop();
                            if (varArgs is string)	// no need for translation
                            {
                                DataStack.Add(varArgs);
                            }
                            else
                            {
                                // Uses the same color text as AddStringColor: "#" followed by
                                // unpadded lowercase hex components.
                                colorResult = Color.FromArgb((int)varArgs);
                                strArgs = "#" + colorResult.A.ToString("x") + colorResult.G.ToString("x") + colorResult.B.ToString("x");
                                DataStack.Add(strArgs);
                            }
                            break;
                        }
                    case OpCode.ChTypeTimeString:
                        {
                            varArgs = DataStack.Pop();
                            if (varArgs is string)	// no need for translation
                            {
                                DataStack.Add(varArgs);
                            }
                            else
                            {
                                // The long is taken as DateTime ticks and formatted with the
                                // current culture.
                                strArgs = new DateTime((long)varArgs).ToString();
                                DataStack.Add(strArgs);
                            }
                            break;
                        }
                    case OpCode.ChTypeDoubleBool:
                        {
                            doubleArgs = (double)DataStack.Pop();
                            // Any nonzero double becomes true, and so does NaN, since NaN != 0
                            // holds.
                            boolArgs = doubleArgs != 0;
                            DataStack.Add(boolArgs);
                            break;
                        }
                    case OpCode.ChTypeStringDouble:
                        {
                            strArgs = (string)DataStack.Pop();
                            // The parse uses the current culture and throws FormatException on
                            // text it cannot read. ChTypeStringBool and ChTypeStringInt throw the same way.
                            doubleArgs = double.Parse(strArgs);
                            DataStack.Add(doubleArgs);
                            break;
                        }
                    case OpCode.ChTypeStringBool:
                        {
                            strArgs = (string)DataStack.Pop();
                            // bool.Parse accepts only "true" or "false", in any letter case and
                            // with surrounding whitespace; text such as "1" throws
                            // FormatException.
                            boolArgs = bool.Parse(strArgs);
                            DataStack.Add(boolArgs);
                            break;
                        }
                    case OpCode.ChTypeBoolDouble:
                        {
                            boolArgs = (bool)DataStack.Pop();
                            doubleArgs = boolArgs ? 1 : 0;
                            DataStack.Add(doubleArgs);
                            break;
                        }
                    case OpCode.ChTypeBoolInt:
                        {
                            boolArgs = (bool)DataStack.Pop();
                            intArgs = boolArgs ? 1 : 0;
                            DataStack.Add(intArgs);
                            break;
                        }
                    case OpCode.ChTypeStringInt:
                        {
                            strArgs = (string)DataStack.Pop();
                            // int.Parse rejects "2.5" with FormatException and values beyond the
                            // int range with OverflowException.
                            intArgs = int.Parse(strArgs);
                            DataStack.Add(intArgs);
                            break;
                        }
                    case OpCode.ChTypeIntBool:
                        {
                            intResult = (int)DataStack.Pop();
                            boolResult = intResult != 0;
                            DataStack.Add(boolResult);
                            break;
                        }
                    case OpCode.ChTypeDoubleInt:
                        {
                            doubleArgs = (double)DataStack.Pop();
                            // The cast truncates toward zero: 2.7 gives 2 and -2.7 gives -2.
                            intArgs = (int)doubleArgs;
                            DataStack.Add(intArgs);
                            break;
                        }
                }
                Index++;
            }
            else
            {
                // An opcode outside every category is skipped by advancing Index.
                Index++;
            }

            #endregion

            // Finish and FinishVoid always end the stepping loop. Every other opcode ends it only
            // when a return found no saved call frame (userFunctionCalled). Invoke keeps stepping
            // while this method returns false.
            if (result.OpCode != OpCode.Finish && result.OpCode != OpCode.FinishVoid)
            {
                return userFunctionCalled;
            }
            return true;
        }

        /// <summary>
        /// Order interface used for "platform." references and for property and command calls not
        /// sent to the platform system. It stays null until assigned.
        /// </summary>
        protected internal IOrder OrderInderface
        {
            get
            {
                return orderInterface;
            }
            set
            {
                orderInterface = value;
            }
        }

        /// <summary>
        /// Метод отвечает за получение внешнего параметра, вызываемого из кода.
        /// Параметры либо копируются со стека, либо снимаются с него.
        /// </summary>
        /// <param name="module"> имя вызываемого элемента</param>
        /// <param name="hasParameters"> оставлять ли параметры на стеке</param>
        /// <param name="stack"></param>
        /// <param name="numOfPar"></param>
        private object GetExternalVariable(string module, bool hasParameters, ValueStack stack, int numOfPar)
        {
            object[] parameters = new object[numOfPar];
            // The parameters are copied and left on the stack. With len 10 and three parameters,
            // slots 9, 8 and 7 fill parameters[2], [1] and [0], so the deepest value comes first.
            if (hasParameters)
            {
                int len = stack.Limit();
                for (int i = numOfPar - 1; i >= 0; i--)
                {
                    parameters[i] = stack.GetAt(len - 1 - (numOfPar - 1 - i));
                }
            }
            else
            {
                // Popping from the last index down keeps the pushed order: with a, b, c pushed, c
                // fills parameters[2] and a fills parameters[0].
                for (int i = numOfPar - 1; i >= 0; i--)
                {
                    parameters[i] = stack.Pop();
                }
            }
            // The call goes through this processor's IOrder Invoke, which chooses the platform
            // system or the order interface by the fifth character of the name.
            return Invoke(this, module, parameters);
        }

        /// <summary>
        /// Объект, который вызывает этот объект. 
        /// </summary>
        public Processor Caller
        {
            get { return caller; }
            // The top owner is copied from the caller when the caller is assigned. If A has no
            // caller, B.Caller = A and C.Caller = B, then all three report A. A later change to
            // A's own Caller does not update B or C.
            set { caller = value; topOwner = caller != null ? caller.GetTopOwner() : this; }
        }

        /// <summary>
        /// Get a reference of the top processor in the calling chain. 
        /// </summary>
        public Processor GetTopOwner()
        {
            return topOwner;
        }

        /// <summary>
        /// Возвращает список имен dll-файлов, которые необходимо подгрузить
        /// перед вычислениями.
        /// </summary>
        internal List<string> GetImportedDlls()
        {
            return importedDlls;
        }

        internal object GetConstant(string name)
        {
            // A missing name returns null, since a Hashtable lookup of an absent key yields null.
            if (constants == null) return null;
            return constants[name];
        }

        internal static ImportRegistry GetImportRegistry()
        {
            return importRegistry;
        }

        /// <summary>
        /// Добавляет новую директорию для поиска подключаемых модулей.
        /// </summary>
        public static void AddSearchDirectory(string newDirectory)
        {
            // The registry is shared, so a directory added here is searched for every processor.
            importRegistry.AddSearchDirectory(newDirectory);
        }

        internal Dictionary<string, Processor> GetIncludes()
        {
            return Includes;
        }

        internal Dictionary<string, DllEmitter> GetEmitters()
        {
            return emitters;
        }

        /// <summary>
        /// Возвращает значение свойства подключенного модуля.
        /// </summary>
        /// <param name="module">имя модуля</param>
        /// <param name="name">имя свойства</param>
        /// <param name="args">индексы</param>
        /// <returns>значение или null при ошибке</returns>
        public object GetExternalVariable(string module, string name, object[] args)
        {
            // Builds the getter name from the index count: "Value" with two indexes becomes
            // "get_Value.Int.Int", called as module + "." + that name.
            name = "get_" + name;
            for (int i = 0; i < args.Length; i++)
            {
                name += ".Int";
            }
            try
            {
                Processor include = importRegistry.GetInclude(this, module);
                RuntimeMode oldRunMode = include.RuntimeMode;
                // The include is forced into run mode for the read, and its previous mode is put
                // back after a successful read.
                include.RuntimeMode = RuntimeMode.rmRunMode;
                object value = importRegistry.InvokeInclude(include, module + "." + name, args);
                include.RuntimeMode = oldRunMode;
                return value;
            }
            catch (System.Exception)
            {
                // Any exception during lookup or invocation gives null instead of propagating.
                return null;
            }
        }

        internal PTLSystem.PTLSystem GetPlatformSystem()
        {
            return platformSystem;
        }

        protected static Hashtable Storage
        {
            // Static and backed by PTLSystem's shared storage; assigning a table imports its
            // values there.
            get { return PTLSystem.PTLSystem.GetStorage(); }
            set { PTLSystem.PTLSystem.ImportStoredValues(value); }
        }
        #endregion

        #region Конструкторы и методы

        /// <summary>
        /// Метод получает на вход имя файла и XmlDocument, сгенерированный
        /// PTLExpert, переводит весь код из XML-представления и представляет код
        /// в виде массива операций обработки.
        /// </summary>
        /// <param name="fileName"> Имя файла, переданного из PTLExpert</param>
        /// <param name="xmlDoc">XmlDocument, который PTLExpert сгенерировал</param>
        /// <param name="proc">процессор для заполнения; создается, если null</param>
        /// <returns> код результата создания </returns>
        public static ProcessorCreationCodes CreateFromXml(string fileName, XmlDocument xmlDoc, ref Processor proc)
        {
            // A processor is created when none is passed, so the caller always gets one back, even
            // on InvalidFormat. Fields filled before a failure stay set.
            if (proc == null) proc = new Processor();

            try
            {
                proc.fileName = fileName;
                // Only the first generalInfo element is read, and child names not listed below are
                // ignored.
                XmlNodeList docElements = xmlDoc.GetElementsByTagName("generalInfo");

                //информация о проекте (название, версия, автор...)
                if ((docElements != null) && (docElements.Count > 0))
                {
                    foreach (XmlNode node in docElements[0].ChildNodes)
                    {
                        switch (node.Name)
                        {
                            case "projectName":
                                {
                                    proc.projectName = node.InnerText;
                                    break;
                                }
                            case "projectType":
                                {
                                    // The name is parsed ignoring letter case. An unknown name
                                    // throws, and the whole load returns InvalidFormat.
                                    proc.projectType = (ProjectType)Enum.Parse(typeof(ProjectType), node.InnerText, true);

                                    break;
                                }
                            case "comments":
                                {
                                    proc.comments = node.InnerText;
                                    break;
                                }
                            case "author":
                                {
                                    proc.author = node.InnerText;
                                    break;
                                }
                            case "company":
                                {
                                    proc.company = node.InnerText;
                                    break;
                                }
                            case "copyrights":
                                {
                                    proc.copyrights = node.InnerText;
                                    break;
                                }
                            case "dateOfCreation":
                                {
                                    proc.dateOfCreation = node.InnerText;
                                    break;
                                }
                            case "expDate":
                                {
                                    // The expiry is a tick count; CheckTrial treats 0 as "no
                                    // expiry".
                                    proc.expirationTicks = long.Parse(node.InnerText);
                                    break;
                                }
                            case "password":
                                {
                                    proc.password = SharedHelper.DecryptString(node.InnerText.ToString());
                                    break;
                                }
                            case "usePlatformExecution":
                                {
                                    // Assigned through the property, so the platform system is
                                    // rebuilt when the value differs from the constructor's false.
                                    proc.UsePlatformExecution = bool.Parse(node.InnerText.ToString());
                                    break;
                                }
                        }
                    }
                }
                //данные для вычислений

                docElements = xmlDoc.GetElementsByTagName("dataSegment");

                XmlNode tdv_data_Area = null;
                // Exactly one dataSegment element is expected. With none or several, tdv_data_Area
                // stays null, the loop below throws, and the catch turns that into InvalidFormat.
                if ((docElements != null) && (docElements.Count == 1))
                {
                    tdv_data_Area = docElements[0];
                }

                Hashtable dataSpace = new Hashtable();
                proc.DataTable = new Hashtable();
                // Addresses must be unique, because Hashtable.Add throws ArgumentException on a
                // duplicate. The store receives the initial values, and DataTable keeps the items
                // themselves for Reset.
                foreach (XmlNode childNode in tdv_data_Area.ChildNodes)
                {
                    DataItem dataItem = DataItem.FromXml(proc, childNode);
                    dataSpace.Add(dataItem.Address, dataItem.GetInitialValue());
                    proc.DataTable.Add(dataItem.Address, dataItem);
                }

                DataStore st = new DataStore(dataSpace, 500);
                proc.SetDataStore(st);

                //код каждого модуля хранится в отдельном сегменте кода

                docElements = xmlDoc.GetElementsByTagName("codeSegment");
                if (docElements != null && docElements.Count > 0)
                {
                    Hashtable segments = new Hashtable();
                    foreach (XmlNode item in docElements)
                    {
                        string SegmentName = item.Attributes["codeSegmentName"].Value;
                        // Each instruction is placed by its OrderNumber, so the XML order of the
                        // children does not matter. A number at or beyond the child count throws,
                        // and a missing number leaves a null slot.
                        CodeItem[] segmentCode = new CodeItem[item.ChildNodes.Count];
                        foreach (XmlNode childNode in item.ChildNodes)
                        {
                            CodeItem codeItem = CodeItem.FromXml(proc, childNode);
                            segmentCode[codeItem.OrderNumber] = codeItem;
                        }
                        // Two segments with the same name make Add throw, which ends the load with
                        // InvalidFormat.
                        segments.Add(SegmentName, segmentCode);
                    }
                    proc.CodeSegmentTable = segments;
                }

                //инициализация и заполнение таблицы точек входа

                proc.entryPoints = new Hashtable();
                docElements = xmlDoc.GetElementsByTagName("entryPoints");
                if (docElements != null && docElements.Count > 0)
                {
                    foreach (XmlNode item in docElements[0].ChildNodes)
                    {
                        // Descriptors that come back null are skipped; duplicate keys throw.
                        EntryPointDescriptor epd = EntryPointDescriptor.FromXml(item);
                        if (epd != null)
                            proc.entryPoints.Add(epd.Key, epd);
                    }
                }

                // Cleared so a reused processor does not keep inputs from an earlier load.
                proc.inputParameters.Clear();
                //входные параметры, упорядоченные для вывода
                docElements = xmlDoc.GetElementsByTagName("inputParams");
                if (docElements != null && docElements.Count > 0)
                {
                    foreach (XmlNode item in docElements[0].ChildNodes)
                    {
                        InputVarDescriptor ivd = InputVarDescriptor.FromXml(proc, item);
                        proc.inputParameters.Add(ivd);
                    }
                    // Sort uses the descriptors' own comparison. The sorted order is what
                    // GetInputParameter(int) indexes into.
                    proc.inputParameters.Sort();
                }
                //экспортируемые функции
                proc.exportedFunctions = new Hashtable();
                docElements = xmlDoc.GetElementsByTagName("expFunc");
                if (docElements != null && docElements.Count > 0)
                {
                    foreach (XmlNode item in docElements[0].ChildNodes)
                    {
                        EntryPointInfo export = EntryPointInfo.ReadExport(item);
                        // The names are qualified with the project name read earlier from
                        // generalInfo, so the key stored below is the qualified one.
                        export.QualifyName(proc.ProjectName);
                        if (export != null)
                            proc.exportedFunctions.Add(export.Key, export);
                    }
                }

                //экспортируемые константы

                docElements = xmlDoc.GetElementsByTagName("expConst");
                if (docElements != null && docElements.Count > 0)
                {
                    foreach (XmlNode item in docElements[0].ChildNodes)
                    {
                        // The type name is parsed with letter case respected, and the value is
                        // parsed for that type. A later constant with the same full name
                        // overwrites an earlier one.
                        PTLDataTypes dataType = (PTLDataTypes)Enum.Parse(typeof(PTLDataTypes), item.Attributes["dataType"].Value);
                        string constName = item.Attributes["fullName"].Value;
                        object value = DataItem.ParseDataItemValue(
                                                                   item.Attributes["value"].Value, dataType);

                        proc.constants[constName] = value;

                    }
                }


                //используемые внешние *.dll-файлы
                docElements = xmlDoc.GetElementsByTagName("impFunct");
                proc.importedDlls = new List<string>();
                if (docElements != null && docElements.Count > 0)
                {
                    foreach (XmlNode item in docElements[0].ChildNodes)
                    {
                        string dllFuncName = item.Attributes["name"].Value;
                        //Name is in format dll.dllName.funcName

                        if (dllFuncName.StartsWith("dll."))
                        {
                            // Only names starting with "dll." are kept, with those four characters
                            // removed: "dll.math.sqrt" becomes "math.sqrt". Each resulting name is
                            // listed once.
                            dllFuncName = dllFuncName.Remove(0, 4);
                            if (!proc.importedDlls.Contains(dllFuncName))
                            {
                                proc.importedDlls.Add(dllFuncName);
                            }
                        }
                    }
                }


                //параметры выполнения:
                //  -> int arraybase      : база индексации массивов
                //  -> fullrefresh        : полное обновление на каждом баре
                //  -> killexceptions     : отключает контроль при доступе к массивам
                //  -> storage            : сохранение значений по барам

                docElements = xmlDoc.GetElementsByTagName("runtimeOptions");
                if (docElements != null && docElements.Count > 0)
                {
                    XmlAttribute option = (XmlAttribute)docElements[0].Attributes.GetNamedItem("arraybase");
                    if (option != null)
                    {
                        // The arraybase value must parse as an int, or the load ends with
                        // InvalidFormat.
                        proc.arrayBase = int.Parse(option.Value);
                    }
                    option = (XmlAttribute)docElements[0].Attributes.GetNamedItem("fullrefresh");
                    // These flags are switched on by the attribute's presence alone, so
                    // fullrefresh="false" still turns full refresh on.
                    if (option != null)
                    {
                        proc.FFullRefresh = true;
                    }
                    option = (XmlAttribute)docElements[0].Attributes.GetNamedItem("killexceptions");
                    if (option != null)
                    {
                        proc.killExceptions = true;
                    }
                    option = (XmlAttribute)docElements[0].Attributes.GetNamedItem("storage");
                    if (option != null)
                    {
                        proc.storageEnabled = true;
                    }
                }
            }
            catch (System.Exception)
            {
                // Any exception from any step ends the load here with InvalidFormat.
                return ProcessorCreationCodes.InvalidFormat;
            }
            return ProcessorCreationCodes.CreatedOK; //done without any problem
        }

        /// <summary>
        /// Статический метод, отвечающий за проверку истечения пробного периода.
        /// </summary>
        public static bool CheckTrial(Processor script, DateTime now)
        {
            // Zero means no expiry. Otherwise the script is valid up to and including the expiry
            // tick: with expiry 1000, a now of 1000 gives true and 1001 gives false.
            return (script.GetExpirationTicks() == 0) || (!(script.GetExpirationTicks() < now.Ticks));
        }

        /// <summary>
        /// Метод вызывается при получении нового бара. Если включено сохранение,
        /// обновляет подключенные процессоры и запоминает значения переменных.
        /// </summary>
        public virtual void NextBar(bool callBound)
        {
            // Includes are advanced first, then this processor's own snapshot is taken.
            if (storageEnabled)
            {
                foreach (Processor include in Includes.Values)
                {
                    include.NextBar(callBound);
                }

                Hashtable snapshot = new Hashtable();
                foreach (string key in dataStore.GetVariables().Keys)
                {
                    // Only boxed value types such as int, double, bool, long and char are kept.
                    // Strings and arrays are reference types and are left out.
                    ValueType value = dataStore.GetVariables()[key] as ValueType;
                    if (value != null)
                    {
                        snapshot[key] = value;
                    }
                }
                // Inserting at 0 keeps the newest bar first, which is the order GetHistory indexes
                // into.
                barHistory.Insert(0, snapshot);
                if (barHistory.Count > 1)
                {
                    barHistory[1] = (Hashtable)snapshot.Clone();
                }
            }
        }


        /// <summary>
        /// Метод, который запускает обработку инструкций в коде, начиная 
        /// с точки входа, указанной в параметре.
        /// 
        /// Обработка ведется, пока функция не вернет управление или не будет
        /// превышено допустимое количество шагов.
        /// 
        /// Обработка автоматически переходит из одного сегмента исходного
        /// кодового массива в другой в соответствии с внутренней логикой.
        /// </summary>
        /// <param name="funcName"> имя выполняемой функции</param>
        /// <param name="args"></param>
        public virtual object Invoke(string funcName, params object[] args)
        {
            // A stopped processor returns null at once and runs nothing until its mode is changed
            // again.
            if (runtimeMode == RuntimeMode.rmStopMode)
                return null;

            object result = null;
            Profiler profileTable = null;
            // Entry points are tried first, then exported functions; only an entry point gets a
            // profiler.
            EntryPointDescriptor Entry = entryPoints[funcName] as EntryPointDescriptor;
            if (Entry == null)
            {
                Entry = exportedFunctions[funcName] as EntryPointDescriptor;
            }
            else
            {
                if (!resultTable.ContainsKey(funcName))
                {
                    resultTable[funcName] = new Profiler(funcName);
                }
                profileTable = resultTable[funcName];
            }
            if (Entry != null)
            {
                // The run starts in the entry's segment at its offset, with cleared data and
                // register stacks, so nothing is carried over from an earlier call.
                CodeItem[] CS = (CodeItem[])CodeSegmentTable[Entry.Segment];
                int Index = Entry.Offset;
                DataStack.Clear();
                int UserF = 0;
                object breakPoint = null;
                if (args != null)
                {
                    int i;
                    for (i = 0; i < args.Length; i++)
                    {
                        // Arguments are pushed in order, and their count becomes the initial
                        // CallLevel, so parameter opcodes address them relative to it: with two
                        // arguments CallLevel starts at 2.
                        DataStack.Add(args[i]);
                    }
                    UserF = args.Length;
                }
                RegisterStorage.Clear();
                int m = 0;
                // In run mode the loop steps until StepExec returns true. After maxIterations + 1
                // unfinished steps the processor switches to stop mode and returns null. An
                // exception ends the loop without being reported.
                if (runtimeMode == RuntimeMode.rmRunMode)
                {
                    try
                    {
                        while (!StepExec(ref CS, ref Index, ref UserF, ref breakPoint))
                        {
                            if (++m > maxIterations)
                            {
                                RuntimeMode = RuntimeMode.rmStopMode;
                                return null;
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                }
                else
                {
                    if (profileTable != null)
                    {
                        profileTable.Start();
                    }
                    try
                    {
                        // Outside run mode the loop ends after maxIterations unfinished steps, one
                        // fewer than in run mode, without changing the mode. The profiler's Stop
                        // still receives the step count when a step throws.
                        while (!(StepExec(ref CS, ref Index, ref UserF, ref breakPoint) ||
                            (++m >= maxIterations)))
                            ;
                    }
                    catch (System.Exception ex)
                    {
                        // The exception is reported with the last breakpoint marker, unless the
                        // processor is already stopped.
                        if (runtimeMode != RuntimeMode.rmStopMode)
                            OnException(breakPoint, ex);
                    }
                    finally
                    {
                        if (profileTable != null)
                        {
                            profileTable.Stop(m);
                        }
                    }
                }
                // For a non-void entry, the result is whatever is on top of the data stack after
                // the loop, or null when the stack is empty.
                if (Entry.ReturnValue == PTLDataTypes.Void)
                {
                    result = null;
                }
                else
                {
                    result = DataStack.Limit() > 0 ? DataStack.Pop() : null;
                }
            }
            return result;
        }

        /// <summary>
        /// Метод отвечает за проверку, является ли функция с указанным именем
        /// входной точкой кода.
        /// </summary>
        public virtual bool IsInvokatible(string funcName)
        {
            // A name is invocable if it appears in either table; this is the same pair of tables
            // Invoke searches.
            return entryPoints.ContainsKey(funcName) || exportedFunctions.ContainsKey(funcName);
        }

        #region Статические методы и конструкторы

        /// <summary>
        /// Статический конструктор, создает общий реестр подключаемых модулей.
        /// </summary>
        static Processor()
        {
            // Runs once, before the first use of Processor.
            importRegistry = new ImportRegistry();
        }

        #endregion

        /// <summary>
        /// Конструктор процессора обработки кода.
        /// </summary>
        public Processor()
        {
            // Order matters here. platformSystem is still null, so this assignment builds one even
            // though the value equals the default. Includes is created before the mode is set,
            // because the RuntimeMode setter walks Includes when the mode changes.
            UsePlatformExecution = false;
            barHistory = new List<Hashtable>();
            constants = new Hashtable();
            Includes = new Dictionary<string, Processor>();
            emitters = new Dictionary<string, DllEmitter>();
            this.RuntimeMode = RuntimeMode.rmRunMode;
            RegisterStorage = new ValueStack();
            DataStack = new ValueStack();
            // A processor without a caller is its own top owner, so OnDebug finds its own debug
            // handler.
            topOwner = this;

            // The delegate is created once and handed to every debug handler call.
            snapShotGetter = new GetDataSnapShot(GetSnapShot);
        }

        /// <summary>
        /// Метод отвечает за уничтожение индикатора.
        /// </summary>
        public virtual void Dispose()
        {
            // Includes are disposed recursively, so a whole include tree is released from its
            // root.
            if ((Includes != null) && (Includes.Count > 0))
            {
                foreach (Processor include in Includes.Values)
                {
                    if (include != null)
                    {
                        include.Dispose();
                    }
                }
                Includes.Clear();
            }
            // Detaching the caller stops OnException from forwarding to it.
            caller = null;


            if (emitters != null)
            {
                emitters.Clear();
                emitters = null;
            }

            // The platform system is disposed but the field keeps referring to it.
            if (platformSystem != null)
            {
                platformSystem.Dispose();
            }
        }

        /// <summary>
        /// Получить свойство: ключи, начинающиеся с 's', обрабатывает
        /// системный интерфейс, остальные - интерфейс платформы.
        /// </summary>
        public object GetProperty(Processor sender, string key)
        {
            // A key whose first character is 's' goes to the platform system, any other key to the
            // order interface. An empty key throws IndexOutOfRangeException.
            if (key[0] != 's')
            {
                return orderInterface.GetProperty(sender, key);
            }
            return platformSystem.GetProperty(sender, key);
        }

        /// <summary>
        /// Установить свойство: ключи, начинающиеся с 's', обрабатывает
        /// системный интерфейс, остальные - интерфейс платформы.
        /// </summary>
        public void SetProperty(Processor sender, string key, object value)
        {
            // Uses the same first-character routing as GetProperty.
            if (key[0] == 's')
            {
                platformSystem.SetProperty(sender, key, value);
            }
            else
            {
                orderInterface.SetProperty(sender, key, value);
            }
        }

        /// <summary>
        /// Вызвать команду через интерфейс платформы или системный интерфейс
        /// в зависимости от пятого символа имени.
        /// </summary>
        public object Invoke(Processor sender, string orderName, object[] args)
        {
            // Routing depends on the fifth character: 'f' and 'p' go to the order interface, while
            // 'e' and every other character go to the platform system. A name shorter than five
            // characters throws IndexOutOfRangeException.
            char anchor = orderName[4];

            if (anchor == 'f')
            {
                return orderInterface.Invoke(sender, orderName, args);
            }
            if (anchor == 'e')
            {
                return platformSystem.Invoke(sender, orderName, args);
            }
            if (anchor == 'p')
            {
                return orderInterface.Invoke(sender, orderName, args);
            }
            return platformSystem.Invoke(sender, orderName, args);
        }

        public override string ToString()
        {
            // Joins name, type and creation date with " / ", giving something like "Name / Type /
            // date".
            return projectName + " / " + projectType + " / " + dateOfCreation;
        }

        #endregion
    }
}
