/*
 * Supplies the script runtime's built-in math, string, date, conversion, file, stored-value,
 * history, array and user-function calls. Invoke, GetProperty and SetProperty all end in
 * InvokeOrder. InvokeOrder hashes the full key and runs the matching delegate from the
 * per-instance table allDescriptors. The constructor flag picks how that table is built: either a
 * copy of the static hand-built table plus instance-bound entries, or entries taken from the
 * XMLDescriptor attributes. Dates travel as tick counts boxed as long, and each argument must be
 * boxed as the exact type its delegate unboxes. Stored values, the start time and the static table
 * are shared by every instance in the process.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Xml;
using System.Windows.Forms;
using PTLRuntime.Shared;
using PTLRuntime.Shared.Interfaces;
using Caching;
using App.StackErrors;
using Errors;

namespace PTLRuntime.PTLSystem
{
	/// <summary>
	/// Built-in system functions of the script runtime.
	/// </summary>
	public class PTLSystem : IOrderEx, IOrder, IDisposable
	{
	    /// <summary>
	    /// Parent processor. Cross, the project and timeout properties, the history functions,
	    /// Sleep, IsTester, SetLoopCount, the name variables and the user-function calls all read
	    /// it. Both public constructors store null here. On an instance built through them, any of
	    /// those members throws NullReferenceException, while the static functions still work
	    /// because they never read this field.
	    /// </summary>
	    private Processor _mainProcessor;

        /// <summary>
        /// This is the reference point for GetTickCountXml, set once when the type is first used.
        /// </summary>
        private static DateTime _startTime;
        /// <summary>
        /// Editor description of the functions. Only the platform-mode constructor fills it,
        /// through an out parameter, and FunctionsXML exposes it. On the hand-built path nothing
        /// assigns it, so it stays null for the life of the instance.
        /// </summary>
        private XmlDocument _fFunctionsXML;
        /// <summary>
        /// Companion description for the data area. The same platform-mode call that fills
        /// _fFunctionsXML fills this one, and DataareaXML exposes it. Outside platform mode it is
        /// never assigned and stays null.
        /// </summary>
        private XmlDocument _fDataareaXML;
        // storage for variabless
        private static List<CacheEntry> sgStoredListValues;
        /// <summary>
        /// Key table filled once by CreateDescriptors from the static constructor and not changed
        /// afterwards. CreateDescriptors is static, so every delegate in it is bound to a static
        /// method. Anything that needs the processor, the random generator or Epsilon has to be
        /// added to the per-instance copy instead. That is why InstallCompilationDescriptors
        /// exists.
        /// </summary>
        private static Dictionary<int, InvokeDelegate> dicAvailableDescriptors;
        /// <summary>
        /// The table InvokeOrder reads. Keys are string hash codes. Each value takes the raw
        /// argument array and returns a boxed result, or null when the function has nothing to
        /// return. Each instance owns its own dictionary, so entries added to it never reach other
        /// instances or the static table.
        /// </summary>
        private Dictionary<int, InvokeDelegate> allDescriptors;

        /// <summary>
		/// static class constructor
		/// </summary>
		static PTLSystem()
		{
			// set target clock time
			_startTime = DateTime.Now;
			// Stored values live in a static list, so every PTLSystem instance in the process
			// reads and writes the same storage.
			sgStoredListValues = new List<CacheEntry>();
            // The static key table is built once per process, before any instance constructor
            // runs.
            CreateDescriptors();
		}

	    /// <summary>
	    /// Per-instance random generator, created in the constructor. The srand functions swap in a
	    /// new Random object rather than reseeding the old one, so every random delegate sees
	    /// whichever generator was installed last. Two instances never share a sequence, and
	    /// seeding one leaves the other unchanged.
	    /// </summary>
	    Random rnd;

        /// <summary>
        /// This is the default Epsilon for each instance. Scripts can change it through
        /// set_system.Epsilon.
        /// </summary>
        private double _epsilon = 1e-13;
        /// <summary>
        /// This is the default Infinity for each instance. Scripts can change it through
        /// set_system.Infinity.
        /// </summary>
        private double _infinity = 1e+12;

        /// <summary>
		/// PTLSystem builtins constructor
		/// </summary>
		internal PTLSystem(Processor parent, bool useplatformexecution)
		{
			// The public constructors arrive here with parent null. The constructor itself never
			// dereferences it, so the failure only shows up later, when a processor-bound function
			// is called on this instance.
			_mainProcessor = parent; // remember parent

            // Created before either table is built, so the random delegates find a generator on
            // both paths. MathSrand, MathSrandInt and their attribute versions later replace it.
            // No code shown here ever sets it back to null.
            rnd = new Random();

            // The flag fixes the function set for the life of the instance, and nothing here
            // rebuilds allDescriptors afterwards. A key registered on only one path returns null
            // from InvokeOrder on an instance built the other way.
            if (useplatformexecution)
            {
                // In platform mode the table comes only from the XMLDescriptor attributes on this
                // class, along with the editor XML. The static key table is not used on that path.
                allDescriptors = XMLDescriptorAttribute.CreateDescriptors(this, out _fFunctionsXML, out _fDataareaXML);
            }
            else
            {
                // The hand-built key table is used only when not in platform mode. FunctionsXML
                // and DataareaXML then stay null.
                InstallCompilationDescriptors();
            }
		}

        /// <summary>
        /// Builds an instance with no parent processor, on the hand-built table. Only functions
        /// that never touch _mainProcessor can be called without a NullReferenceException, which
        /// covers the math, string, date, conversion, file and static getter entries.
        /// </summary>
        public PTLSystem()
            : this(null,false)
        {
            
        }

        /// <summary>
        /// Same as the parameterless constructor, but the caller picks the table. Passing true
        /// selects the attribute-built table. The parent processor is still null either way.
        /// </summary>
        public PTLSystem(bool useplatformexecution)
            : this(null,useplatformexecution)
        {
            
        }

	    /// <summary>
	    /// An instance holds nothing that needs releasing. Stored values live in a static list, and
	    /// file handles are resolved through the shared FileSessionRegistry, so both outlive a
	    /// disposed instance and stay visible to other instances.
	    /// </summary>
	    public void Dispose()
	    {
	    }

	    /// <summary>
	    /// Null unless the instance was built in platform mode, so callers must check before
	    /// reading from it.
	    /// </summary>
	    public XmlDocument FunctionsXML
	    {
	        get { return _fFunctionsXML; }
	    }

	    /// <summary>
	    /// Same lifetime rule as FunctionsXML: only the platform-mode constructor sets it, and it
	    /// is null otherwise.
	    /// </summary>
	    public XmlDocument DataareaXML
	    {
	        get { return _fDataareaXML; }
	    }

	    /// <summary>
	    /// The sender argument is not used. The property is always read from this instance's own
	    /// table. A key with no getter returns null, which callers cannot tell apart from a getter
	    /// whose value is null, such as an empty project field.
	    /// </summary>
	    public object GetProperty(Processor sender, string key)
	    {
	        // Properties go through the same table as functions, under a "get_" or "set_" prefix
	        // on the key, for example "get_system.Pi".
	        return InvokeOrder("get_" + key, null);
	    }

	    /// <summary>
	    /// The sender is ignored here too. A key with no setter does nothing at all, because
	    /// InvokeOrder finds no entry and returns null without calling anything. No error reaches
	    /// the script when it writes an unknown property.
	    /// </summary>
	    public void SetProperty(Processor sender, string key, object value)
	    {
	        // The setter receives its value as a one-element argument array. Its return value is
	        // dropped here.
	        InvokeOrder("set_" + key, new[]
                {
                    value
                });
	    }

	    /// <summary>
	    /// orderName must be the complete registered key, such as system.MathAbs.Double, and args
	    /// must already hold values boxed as that key names. A null result means either that the
	    /// key is unknown or that the function returns nothing, such as FileClose. Callers cannot
	    /// tell these two cases apart from the result alone.
	    /// </summary>
	    public object Invoke(Processor sender, string orderName, object[] args)
	    {
	        return InvokeOrder(orderName, args);
	    }


        /// <summary>
        /// Search System PTL function by function name and arguments
        /// </summary>
        /// <param name="strEntityFunction">name of function</param>
        /// <param name="fcArguments">arguments of function</param>
        /// <returns>Result of function executing</returns>
		internal object InvokeOrder(string strEntityFunction, object[] fcArguments)
		{
			// Functions are looked up by the hash of their full key, never by the string itself,
			// so every table here must be filled with the same GetHashCode values. Two keys with
			// equal hashes would share one slot, and an unknown name returns null instead of
			// throwing.
			int h = strEntityFunction.GetHashCode();
            // The table keys and the lookup keys are both hashed inside the same running process,
            // so they agree even on runtimes where string hash codes change from one run to the
            // next. A null strEntityFunction has already thrown NullReferenceException at
            // GetHashCode.
            if(!allDescriptors.ContainsKey(h))
                return null;			
			// The argument array goes to the delegate untouched. An InvalidCastException from a
			// wrongly boxed argument, or an IndexOutOfRangeException from too few arguments,
			// reaches the caller unchanged. Getters receive null here, and none of the get_
			// delegates in the hand-built table index their array.
			return allDescriptors[h](fcArguments);                
		}

        /// <summary>
        /// Exports the stored values
        /// </summary>
        /// <returns>hashtable of stored values by index</returns>
		internal static Hashtable GetStorage()
		{
			// Keys are the list positions as strings, "0", "1" and so on, and each value is the
			// entry's string form.
			Hashtable htValues = new Hashtable( sgStoredListValues.Count );

			// Positions are read in list order, so the key "0" always names the first entry in the
			// list. ImportStoredValues hands each string back to CacheEntry's string constructor,
			// so that constructor has to accept what ToString writes here for a round trip to
			// work.
			for(int i=0;i<sgStoredListValues.Count;i++)
			{	htValues[ i.ToString() ] = sgStoredListValues[i].ToString();		}

			// The table is a snapshot of strings. Later changes to the stored values do not reach
			// it, and an empty storage gives an empty table.
			return htValues;
		}
        /// <summary>
        /// Replaces the stored values
        /// </summary>
        /// <param name="htValues">hashtable of stored values by index</param>
		internal static void ImportStoredValues( Hashtable htValues)
		{
			// The old storage is dropped before import, so the import replaces it rather than
			// merging.
			sgStoredListValues.Clear();
			// The table must hold exactly the keys "0" to Count-1. A gap gives a null string to
			// the CacheEntry constructor.
			for(int i=0;i<htValues.Count;i++)
			{
				// Each value is cast to string, so a non-string value throws InvalidCastException
				// part way through. The list was cleared first, so the storage then holds only the
				// entries read before the failure.
				CacheEntry newStorage = new CacheEntry( (string)htValues[ i.ToString() ] );
				// Entries are added in key order. After import, the list order, and with it every
				// StoredValueName index, matches the exported keys. For example, {"0": a, "1": b}
				// rebuilds the list as [a, b].
				sgStoredListValues.Add( newStorage );
			}
		}


        /// <summary>
        /// Create builtin descriptors of PTLSystem functions
        /// </summary>
        private static void CreateDescriptors()
        {
            // Builds a fresh dictionary. The static constructor calls this once per application
            // domain, so the table is complete before any instance constructor copies it.
            dicAvailableDescriptors = new Dictionary<int, InvokeDelegate>();

            // Each key is system. plus the function name plus one suffix per argument type. The
            // same script name therefore maps to different delegates by argument type. MathAbs
            // called with an int is looked up as system.MathAbs.Int and reaches MathAbsInt, which
            // unboxes an int.
            dicAvailableDescriptors["system.MathAbs.Double".GetHashCode()] = MathAbs;
            dicAvailableDescriptors["system.MathAbs.Int".GetHashCode()] = MathAbsInt;
            // OPEN_PARAMS marks a function that takes any number of arguments. The whole argument
            // array is summed, so MathSum(1, 2.5, 3) gives 6.5.
            dicAvailableDescriptors["system.MathSum.OPEN_PARAMS".GetHashCode()] = MathSum;
            dicAvailableDescriptors["system.MathAvgList.OPEN_PARAMS".GetHashCode()] = MathAvgList;
            // In the FromList functions, the first argument is a rank and the remaining ones are
            // the values. Sort keeps the rank out of the values, and each caller reads the rank
            // back from slot 0 after sorting.
            dicAvailableDescriptors["system.MathMaxFromList.Double.OPEN_PARAMS".GetHashCode()] = MathMaxFromListDouble;
            dicAvailableDescriptors["system.MathMaxFromList.Int.OPEN_PARAMS".GetHashCode()] = MathMaxFromListInt;
            dicAvailableDescriptors["system.MathMinFromList.Double.OPEN_PARAMS".GetHashCode()] = MathMinFromListDouble;
            dicAvailableDescriptors["system.MathMinFromList.Int.OPEN_PARAMS".GetHashCode()] = MathMinFromListInt;

            // Each trigonometric function has a Double key and an Int key. The Int delegate
            // unboxes an int and lets C# widen it to double before calling Math, so both keys
            // return a double.
            dicAvailableDescriptors["system.MathArccos.Double".GetHashCode()] = MathArccos;
            dicAvailableDescriptors["system.MathArccos.Int".GetHashCode()] = MathArccosInt;
            dicAvailableDescriptors["system.MathArcsin.Double".GetHashCode()] = MathArcsin;
            dicAvailableDescriptors["system.MathArcsin.Int".GetHashCode()] = MathArcsinInt;
            dicAvailableDescriptors["system.MathArctan.Double".GetHashCode()] = MathArctan;
            dicAvailableDescriptors["system.MathArctan.Int".GetHashCode()] = MathArctanInt;
            dicAvailableDescriptors["system.MathCeil.Double".GetHashCode()] = MathCeil;
            dicAvailableDescriptors["system.MathCeil.Int".GetHashCode()] = MathCeilInt;
            dicAvailableDescriptors["system.MathCos.Double".GetHashCode()] = MathCos;
            dicAvailableDescriptors["system.MathCos.Int".GetHashCode()] = MathCosInt;
            dicAvailableDescriptors["system.MathCosh.Double".GetHashCode()] = MathCosh;
            dicAvailableDescriptors["system.MathCosh.Int".GetHashCode()] = MathCoshInt;
            dicAvailableDescriptors["system.MathCotan.Double".GetHashCode()] = MathCotan;
            dicAvailableDescriptors["system.MathCotan.Int".GetHashCode()] = MathCotanInt;
            dicAvailableDescriptors["system.MathExp.Double".GetHashCode()] = MathExp;
            dicAvailableDescriptors["system.MathExp.Int".GetHashCode()] = MathExpInt;
            dicAvailableDescriptors["system.MathFloor.Double".GetHashCode()] = MathFloor;
            dicAvailableDescriptors["system.MathFloor.Int".GetHashCode()] = MathFloorInt;
            // MathFrac is registered only for Double. An int argument builds the key
            // system.MathFrac.Int, which finds no entry, and InvokeOrder returns null.
            dicAvailableDescriptors["system.MathFrac.Double".GetHashCode()] = MathFrac;
            // Two-argument functions get one key for each combination of argument types, four in
            // all. That lets each delegate unbox its two arguments with exact casts.
            dicAvailableDescriptors["system.MathLog.Double.Double".GetHashCode()] = MathLogDoubleDouble;
            dicAvailableDescriptors["system.MathLog.Double.Int".GetHashCode()] = MathLogDoubleInt;
            dicAvailableDescriptors["system.MathLog.Int.Double".GetHashCode()] = MathLogIntDouble;
            dicAvailableDescriptors["system.MathLog.Int.Int".GetHashCode()] = MathLogIntInt;
            dicAvailableDescriptors["system.MathLn.Double".GetHashCode()] = MathLn;
            dicAvailableDescriptors["system.MathLn.Int".GetHashCode()] = MathLnInt;
            dicAvailableDescriptors["system.MathLg.Double".GetHashCode()] = MathLg;
            dicAvailableDescriptors["system.MathLg.Int".GetHashCode()] = MathLgInt;
            dicAvailableDescriptors["system.MathMax.Double.Double".GetHashCode()] = MathMaxDoubleDouble;
            dicAvailableDescriptors["system.MathMax.Double.Int".GetHashCode()] = MathMaxDoubleInt;
            dicAvailableDescriptors["system.MathMax.Int.Double".GetHashCode()] = MathMaxIntDouble;
            dicAvailableDescriptors["system.MathMax.Int.Int".GetHashCode()] = MathMaxIntInt;
            dicAvailableDescriptors["system.MathMin.Double.Double".GetHashCode()] = MathMinDoubleDouble;
            dicAvailableDescriptors["system.MathMin.Double.Int".GetHashCode()] = MathMinDoubleInt;
            dicAvailableDescriptors["system.MathMin.Int.Double".GetHashCode()] = MathMinIntDouble;
            dicAvailableDescriptors["system.MathMin.Int.Int".GetHashCode()] = MathMinIntInt;
            dicAvailableDescriptors["system.MathMod.Double.Double".GetHashCode()] = MathModDoubleDouble;
            dicAvailableDescriptors["system.MathMod.Double.Int".GetHashCode()] = MathModDoubleInt;
            dicAvailableDescriptors["system.MathMod.Int.Double".GetHashCode()] = MathModIntDouble;
            dicAvailableDescriptors["system.MathMod.Int.Int".GetHashCode()] = MathModIntInt;
            dicAvailableDescriptors["system.MathPow.Double.Double".GetHashCode()] = MathPowDoubleDouble;
            dicAvailableDescriptors["system.MathPow.Double.Int".GetHashCode()] = MathPowDoubleInt;
            dicAvailableDescriptors["system.MathPow.Int.Double".GetHashCode()] = MathPowIntDouble;
            dicAvailableDescriptors["system.MathPow.Int.Int".GetHashCode()] = MathPowIntInt;
            // MathRound with one argument rounds to a whole number. The two-argument keys take the
            // digit count as an int in the second slot, for either type of value.
            dicAvailableDescriptors["system.MathRound.Double".GetHashCode()] = MathRoundDouble;
            dicAvailableDescriptors["system.MathRound.Int".GetHashCode()] = MathRoundInt;
            dicAvailableDescriptors["system.MathRound.Double.Int".GetHashCode()] = MathRoundDoubleInt;
            dicAvailableDescriptors["system.MathRound.Int.Int".GetHashCode()] = MathRoundIntInt;
            // MathNormalize rounds its first argument to the nearest multiple of its second
            // through Mod. For example, MathNormalize(8, 3) gives 9 and MathNormalize(7, 3) gives
            // 6.
            dicAvailableDescriptors["system.MathNormalize.Double.Double".GetHashCode()] = MathNormalizeDoubleDouble;
            dicAvailableDescriptors["system.MathNormalize.Double.Int".GetHashCode()] = MathNormalizeDoubleInt;
            dicAvailableDescriptors["system.MathNormalize.Int.Double".GetHashCode()] = MathNormalizeIntDouble;
            dicAvailableDescriptors["system.MathNormalize.Int.Int".GetHashCode()] = MathNormalizeIntInt;
            dicAvailableDescriptors["system.MathSin.Double".GetHashCode()] = MathSin;
            dicAvailableDescriptors["system.MathSin.Int".GetHashCode()] = MathSinInt;
            dicAvailableDescriptors["system.MathSinh.Double".GetHashCode()] = MathSinh;
            dicAvailableDescriptors["system.MathSinh.Int".GetHashCode()] = MathSinhInt;
            dicAvailableDescriptors["system.MathSqrt.Double".GetHashCode()] = MathSqrt;
            dicAvailableDescriptors["system.MathSqrt.Int".GetHashCode()] = MathSqrtInt;
            dicAvailableDescriptors["system.MathSqr.Double".GetHashCode()] = MathSqr;
            dicAvailableDescriptors["system.MathSqr.Int".GetHashCode()] = MathSqrInt;
            dicAvailableDescriptors["system.MathTan.Double".GetHashCode()] = MathTan;
            dicAvailableDescriptors["system.MathTan.Int".GetHashCode()] = MathTanInt;
            dicAvailableDescriptors["system.MathTanh.Double".GetHashCode()] = MathTanh;
            dicAvailableDescriptors["system.MathTanh.Int".GetHashCode()] = MathTanhInt;
            dicAvailableDescriptors["system.MathSign.Double".GetHashCode()] = MathSignDouble;
            dicAvailableDescriptors["system.MathSign.Int".GetHashCode()] = MathSignInt;
            // There are three overloads for a string needle, chosen by the number of trailing
            // ints. With none the search starts at the beginning. With one it starts at that
            // index. With two, the second int is a count of characters to examine. The char-needle
            // keys below follow the same pattern.
            dicAvailableDescriptors["system.StringFind.String.String".GetHashCode()] = SFindInStringInt;
            dicAvailableDescriptors["system.StringFind.String.String.Int".GetHashCode()] = SFindInString;
            dicAvailableDescriptors["system.StringFind.String.String.Int.Int".GetHashCode()] =
                SFindInStringCount;
            dicAvailableDescriptors["system.StringFind.String.Char".GetHashCode()] = SFindInStringC;
            dicAvailableDescriptors["system.StringFind.String.Char.Int".GetHashCode()] = SFindInStringCC;
            dicAvailableDescriptors["system.StringFind.String.Char.Int.Int".GetHashCode()] =
                SFindInStringCCI;
            // The index-based string functions pass the script's int straight to the .NET indexer
            // or method, so indexes count from zero and out-of-range values throw, except in
            // SetChar.
            dicAvailableDescriptors["system.StringGetChar.String.Int".GetHashCode()] = SGetChar;
            dicAvailableDescriptors["system.SetChar.String.Int.Char".GetHashCode()] = SSetChar;
            dicAvailableDescriptors["system.StringLength.String".GetHashCode()] = SLength;
            // StringSubst with one int returns the rest of the string from that index. With two
            // ints the second is a length, so StringSubst("abcdef", 2, 3) gives "cde".
            dicAvailableDescriptors["system.StringSubst.String.Int".GetHashCode()] = SSubstr;
            dicAvailableDescriptors["system.StringSubst.String.Int.Int".GetHashCode()] = SSubstrCount;
            dicAvailableDescriptors["system.StringTrimLeft.String".GetHashCode()] = STrimLeft;
            dicAvailableDescriptors["system.StringTrimRight.String".GetHashCode()] = STrimRight;
            dicAvailableDescriptors["system.StringStartsWith.String.String".GetHashCode()] = SBeginWithString;
            dicAvailableDescriptors["system.StringEndsWith.String.String".GetHashCode()] = SEndWithString;
            dicAvailableDescriptors["system.StringRemove.String.Int.Int".GetHashCode()] = SRemove;
            dicAvailableDescriptors["system.StringRemoveFirst.String".GetHashCode()] = SRemoveFirst;
            dicAvailableDescriptors["system.StringRemoveFirst.String.Int".GetHashCode()] =
                SRemoveFirstCount;
            dicAvailableDescriptors["system.StringRemoveLast.String".GetHashCode()] = SRemoveLast;
            dicAvailableDescriptors["system.StringRemoveLast.String.Int".GetHashCode()] = SRemoveLastCount;
            dicAvailableDescriptors["system.StringReplace.String.String.String".GetHashCode()] =
                SReplaceString;
            dicAvailableDescriptors["system.StringReplace.String.Char.Char".GetHashCode()] = SReplaceChar;
            dicAvailableDescriptors["system.StringToUpper.String".GetHashCode()] = SToUpper;
            dicAvailableDescriptors["system.StringToLower.String".GetHashCode()] = SToLower;
            dicAvailableDescriptors["system.StringInsert.String.Int.String".GetHashCode()] = SInsert;
            dicAvailableDescriptors["system.StringCompare.String.String".GetHashCode()] = SCompare;
            dicAvailableDescriptors["system.StringAppend.String.String".GetHashCode()] = SAppend;
            dicAvailableDescriptors["system.CharToString.Char".GetHashCode()] = SToStringChar;
            // StringBuild repeats one character a given number of times. The String overload uses
            // only the first character of its string, so StringBuild("xy", 3) gives "xxx".
            dicAvailableDescriptors["system.StringBuild.Char.Int".GetHashCode()] = SPutChar;
            dicAvailableDescriptors["system.StringBuild.String.Int".GetHashCode()] = SPutString;
            // system.Now returns local time as ticks boxed as long, the same value as the
            // get_system.Now property.
            dicAvailableDescriptors["system.Now".GetHashCode()] = SystemNow;
            // The three compare keys differ in what they keep. CompareDates keeps only the date,
            // CompareTime only the time of day to the second, and CompareDT the full value to the
            // second.
            dicAvailableDescriptors["system.CompareDates.DateTime.DateTime".GetHashCode()] = CompareDates;
            dicAvailableDescriptors["system.CompareTime.DateTime.DateTime".GetHashCode()] = CompareTime;

            dicAvailableDescriptors["system.CompareDT.DateTime.DateTime".GetHashCode()] = CompareDT;
            dicAvailableDescriptors["system.GetDay.DateTime".GetHashCode()] = GetDay;
            dicAvailableDescriptors["system.GetMonth.DateTime".GetHashCode()] = GetMonth;
            dicAvailableDescriptors["system.GetYear.DateTime".GetHashCode()] = GetYear;
            dicAvailableDescriptors["system.GetShortYear.DateTime".GetHashCode()] = GetShortYear;
            dicAvailableDescriptors["system.GetHour.DateTime".GetHashCode()] = GetHour;
            dicAvailableDescriptors["system.GetMinute.DateTime".GetHashCode()] = GetMinute;
            dicAvailableDescriptors["system.GetSecond.DateTime".GetHashCode()] = GetSecond;
            dicAvailableDescriptors["system.GetDayOfWeek.DateTime".GetHashCode()] = GetDayOfWeek;
            dicAvailableDescriptors["system.GetDayOfYear.DateTime".GetHashCode()] = GetDayOfYear;
            // Date arithmetic takes ticks and returns ticks, both boxed as long. A caller that
            // needs a DateTime rebuilds it from the result.
            dicAvailableDescriptors["system.AddYears.DateTime.Int".GetHashCode()] = AddYears;
            dicAvailableDescriptors["system.AddMonths.DateTime.Int".GetHashCode()] = AddMonths;
            dicAvailableDescriptors["system.AddDays.DateTime.Int".GetHashCode()] = AddDays;
            // AddHours and AddMinutes accept a fractional Double as well as an Int, so AddHours(t,
            // 1.5) moves t by ninety minutes. AddYears, AddMonths, AddDays and AddSeconds are
            // registered only for Int.
            dicAvailableDescriptors["system.AddHours.DateTime.Double".GetHashCode()] = AddHours;
            dicAvailableDescriptors["system.AddHours.DateTime.Int".GetHashCode()] = AddHoursInt;
            dicAvailableDescriptors["system.AddMinutes.DateTime.Double".GetHashCode()] = AddMinutes;
            dicAvailableDescriptors["system.AddMinutes.DateTime.Int".GetHashCode()] = AddMinutesInt;
            dicAvailableDescriptors["system.AddSeconds.DateTime.Int".GetHashCode()] = AddSeconds;
            dicAvailableDescriptors["system.GetDate.DateTime".GetHashCode()] = GetDate;
            dicAvailableDescriptors["system.GetTime.DateTime".GetHashCode()] = GetTime;
            // The Time functions take a double and hand it to RuntimeBase, which does the work.
            // The no-argument keys below read the current clock through RuntimeBase in the same
            // way.
            dicAvailableDescriptors["system.TimeDay.Double".GetHashCode()] = TimeDay;
            dicAvailableDescriptors["system.TimeDayOfWeek.Double".GetHashCode()] = TimeDayOfWeek;
            dicAvailableDescriptors["system.TimeHour.Double".GetHashCode()] = TimeHour;
            dicAvailableDescriptors["system.TimeMinute.Double".GetHashCode()] = TimeMinute;
            dicAvailableDescriptors["system.TimeMonth.Double".GetHashCode()] = TimeMonth;
            dicAvailableDescriptors["system.TimeSeconds.Double".GetHashCode()] = TimeSeconds;
            dicAvailableDescriptors["system.TimeYear.Double".GetHashCode()] = TimeYear;
            dicAvailableDescriptors["system.CurTime".GetHashCode()] = CurTime;
            dicAvailableDescriptors["system.Day".GetHashCode()] = Day;
            dicAvailableDescriptors["system.DayOfWeek".GetHashCode()] = DayOfWeek;
            dicAvailableDescriptors["system.GetTickCount".GetHashCode()] = GetTickCount;
            dicAvailableDescriptors["system.Hour".GetHashCode()] = Hour;
            dicAvailableDescriptors["system.Minute".GetHashCode()] = Minute;
            dicAvailableDescriptors["system.Month".GetHashCode()] = Month;
            dicAvailableDescriptors["system.Seconds".GetHashCode()] = Seconds;
            dicAvailableDescriptors["system.Year".GetHashCode()] = Year;
            // TimeValue builds a date from six ints in the order year, month, day, hour, minute,
            // second, and returns its ticks.
            dicAvailableDescriptors["system.TimeValue.Int.Int.Int.Int.Int.Int".GetHashCode()] = TimeValue;
            dicAvailableDescriptors["system.StringToInt.String".GetHashCode()] = StringToInt;
            dicAvailableDescriptors["system.StringToDouble.String".GetHashCode()] = StringToDouble;
            dicAvailableDescriptors["system.StringToBoolean.String".GetHashCode()] = StringToBoolean;
            dicAvailableDescriptors["system.StringToDateTime.String".GetHashCode()] = StringToDateTime;
            dicAvailableDescriptors["system.StringToDate.String".GetHashCode()] = StringToDate;
            dicAvailableDescriptors["system.StringToTime.String".GetHashCode()] = StringToTime;
            dicAvailableDescriptors["system.IntToString.Int".GetHashCode()] = IntToString;
            dicAvailableDescriptors["system.DoubleToString.Double".GetHashCode()] = DoubleToString;
            // An int passed to DoubleToString is routed to IntToString, so DoubleToString(5) gives
            // "5" with no decimal part.
            dicAvailableDescriptors["system.DoubleToString.Int".GetHashCode()] = IntToString;
            dicAvailableDescriptors["system.DoubleToString.Double.Int".GetHashCode()] = DoubleToStringPrecis;
            dicAvailableDescriptors["system.DoubleToString.Int.Int".GetHashCode()] = IntToStringPrecis;
            dicAvailableDescriptors["system.BooleanToString.Boolean".GetHashCode()] = BooleanToString;
            dicAvailableDescriptors["system.DateTimeToString.DateTime".GetHashCode()] = DateTimeToString;
            dicAvailableDescriptors["system.DateToLongString.DateTime".GetHashCode()] = DateToLongString;
            dicAvailableDescriptors["system.DateToShortString.DateTime".GetHashCode()] = DateToShortString;
            dicAvailableDescriptors["system.TimeToLongString.DateTime".GetHashCode()] = TimeToLongString;
            dicAvailableDescriptors["system.TimeToShortString.DateTime".GetHashCode()] = TimeToShortString;
            dicAvailableDescriptors["system.DoubleToInt.Double".GetHashCode()] = DoubleToInt;
            // DoubleToInt on an int goes through IntToInt, which returns the int unchanged.
            dicAvailableDescriptors["system.DoubleToInt.Int".GetHashCode()] = IntToInt;
            dicAvailableDescriptors["system.IntToDouble.Int".GetHashCode()] = IntToDouble;
            dicAvailableDescriptors["system.IntToColor.Int".GetHashCode()] = IntToColor;
            dicAvailableDescriptors["system.ColorToInt.Color".GetHashCode()] = ColorToInt;
            // From here on, the conversions use the runtime's own Convert type, not
            // System.Convert. This class always writes System.Convert out in full where it means
            // the framework class.
            dicAvailableDescriptors["system.StrToTime.String".GetHashCode()] = StrToTime;
            dicAvailableDescriptors["system.TimeToStr.Double".GetHashCode()] = TimeToStr;
            dicAvailableDescriptors["system.TimeToStr.Double.Double".GetHashCode()] = TimeToStrSec;
            dicAvailableDescriptors["system.TimeToStr.Int.Int".GetHashCode()] = TimeToStrSecInt;
            dicAvailableDescriptors["system.TimeToDouble.DateTime".GetHashCode()] = TimeToDouble;
            dicAvailableDescriptors["system.TimeToInt.DateTime".GetHashCode()] = TimeToInt;
            dicAvailableDescriptors["system.IntToTime.Int".GetHashCode()] = IntToTime;
            dicAvailableDescriptors["system.CharToInt.Char".GetHashCode()] = CharToInt;
            dicAvailableDescriptors["system.IntToChar.Int".GetHashCode()] = IntToChar;
            dicAvailableDescriptors["system.BooleanToInt.Boolean".GetHashCode()] = BooleanToInt;
            dicAvailableDescriptors["system.ColorTo16BitColor.Color".GetHashCode()] = ColorTo16BitColor;
            dicAvailableDescriptors["system.ColorFrom16BitColor.Int".GetHashCode()] = ColorFrom16BitColor;
            dicAvailableDescriptors["system.DateToFormatedInt.DateTime".GetHashCode()] = DateToFormatedInt;
            dicAvailableDescriptors["system.DateFromFormatedInt.Int".GetHashCode()] = DateFromFormatedInt;
            dicAvailableDescriptors["system.TimeToFormatedInt.DateTime".GetHashCode()] = TimeToFormatedInt;
            dicAvailableDescriptors["system.TimeFromFormatedInt.Int".GetHashCode()] = TimeFromFormatedInt;
            dicAvailableDescriptors["system.DateToJulianDate.DateTime".GetHashCode()] = DateToJulianDate;
            dicAvailableDescriptors["system.DateFromJulianDate.Int".GetHashCode()] = DateFromJulianDate;
            // The file functions are static and act through FileSessionRegistry.Instance. A handle
            // opened through one instance can therefore be used through another, and no instance
            // state is involved.
            dicAvailableDescriptors["system.FileDelete.String".GetHashCode()] = FileDelete;
            dicAvailableDescriptors["system.FileClose.Int".GetHashCode()] = FileClose;
            dicAvailableDescriptors["system.FileFlush.Int".GetHashCode()] = FileFlush;
            // FileOpen has four overloads. They are told apart by the type of the third argument,
            // or by there being only two arguments. Each one passes a delimiter character and an
            // int mode to the registry.
            dicAvailableDescriptors["system.FileOpen.String.Int.Int".GetHashCode()] = FileOpenC;
            dicAvailableDescriptors["system.FileOpen.String.Int.String".GetHashCode()] = FileOpenS;
            dicAvailableDescriptors["system.FileOpen.String.Int".GetHashCode()] = FileOpen;
            dicAvailableDescriptors["system.FileOpen.String.String".GetHashCode()] = FileOpenSS;
            dicAvailableDescriptors["system.FileReadNumber.Int".GetHashCode()] = FileReadNumber;
            dicAvailableDescriptors["system.FileReadString.Int".GetHashCode()] = FileReadString;
            dicAvailableDescriptors["system.FileReadString.Int.Int".GetHashCode()] = FileReadStringCount;
            dicAvailableDescriptors["system.FileSeek.Int.Int.Int".GetHashCode()] = FileSeek;
            dicAvailableDescriptors["system.FileSize.Int".GetHashCode()] = FileSize;
            dicAvailableDescriptors["system.FileTell.Int".GetHashCode()] = FileTell;
            dicAvailableDescriptors["system.FileReadDouble.Int.Int".GetHashCode()] = FileReadDouble;
            dicAvailableDescriptors["system.FileReadInteger.Int.Int".GetHashCode()] = FileReadInteger;
            dicAvailableDescriptors["system.IsFileEnded.Int".GetHashCode()] = IsFileEnd;
            dicAvailableDescriptors["system.IsFileLineEnded.Int".GetHashCode()] = IsFileLineEnd;
            dicAvailableDescriptors["system.FileWriteDouble.Int.Double.Int".GetHashCode()] = FileWriteDouble;
            dicAvailableDescriptors["system.FileWriteInteger.Int.Int.Int".GetHashCode()] = FileWriteInt;
            dicAvailableDescriptors["system.FileWriteString.Int.String".GetHashCode()] = FileWriteString;
            dicAvailableDescriptors["system.FileWrite.Int.OPEN_PARAMS".GetHashCode()] = FileWrite;
            dicAvailableDescriptors["system.FileWrite.Int.OPEN_PARAMS".GetHashCode()] = FileCSVWrite;            
            // Property getters share this table under a get_ prefix, added by GetProperty. The
            // getters registered here are static and need no processor, so they work even on
            // instances built with a null parent.
            dicAvailableDescriptors["get_system.E".GetHashCode()] = get_EValue;
            dicAvailableDescriptors["get_system.Pi".GetHashCode()] = get_PiValue;
            // get_system.Now returns ticks. get_system.Day and the other field getters below
            // return plain ints, and each one makes its own DateTime.Now call.
            dicAvailableDescriptors["get_system.Now".GetHashCode()] = get_Now;
            dicAvailableDescriptors["get_system.UTCNow".GetHashCode()] = get_UTCNow;
            dicAvailableDescriptors["get_system.Today".GetHashCode()] =
                get_Today;
            dicAvailableDescriptors["get_system.Day".GetHashCode()] = get_Day;
            dicAvailableDescriptors["get_system.Month".GetHashCode()] = get_Month;
            dicAvailableDescriptors["get_system.Year".GetHashCode()] = get_Year;
            dicAvailableDescriptors["get_system.Hour".GetHashCode()] = get_Hour;
            dicAvailableDescriptors["get_system.Minute".GetHashCode()] = get_Minute;
            dicAvailableDescriptors["get_system.Second".GetHashCode()] = get_Second;
            dicAvailableDescriptors["get_system.Date".GetHashCode()] = get_Date;
            dicAvailableDescriptors["get_system.Time".GetHashCode()] = get_Time;
            dicAvailableDescriptors["get_system.DayOfWeek".GetHashCode()] = get_DayOfWeek;
            dicAvailableDescriptors["get_system.DayOfYear".GetHashCode()] = get_DayOfYear;
        }

        /// <summary>
        /// Create builtin descriptors of PTLSystem functions. Which avaible only in compilation mode
        /// Some functions cannot be invoked through the reflection procedures. However it can be bypassed using immediate 
        /// invocation of appropriate methods.
        /// </summary>
        private void InstallCompilationDescriptors()
        {
            // The shared static table is copied, so the instance-only entries added below never
            // reach the static table or other instances.
            allDescriptors = new Dictionary<int, InvokeDelegate>(dicAvailableDescriptors);

            // Cross reads history through _mainProcessor, so it must be bound to an instance. That
            // is why it is registered on this copy and not on the static table.
            allDescriptors["system.Cross.String.Boolean.String".GetHashCode()] = InvokeCross;
            // The random functions read the instance field rnd. Each instance therefore has its
            // own sequence, and calling MathSrand on one instance does not reseed another.
            allDescriptors["system.MathRand".GetHashCode()] =
                MathRand;
            allDescriptors["system.MathRand.Double".GetHashCode()] = MathRandDouble;
            allDescriptors["system.MathRand.Int".GetHashCode()] = MathRandInt;
            // The range overloads scale a draw from [0, 1) onto [min, max). All four return a
            // double, even when both bounds are ints.
            allDescriptors["system.MathRand.Double.Double".GetHashCode()] = MathRandDoubleDouble;
            allDescriptors["system.MathRand.Double.Int".GetHashCode()] = MathRandDoubleInt;
            allDescriptors["system.MathRand.Int.Double".GetHashCode()] = MathRandIntDouble;
            allDescriptors["system.MathRand.Int.Int".GetHashCode()] = MathRandIntInt;
            // MathSrand with no argument reseeds from the clock. With an int it installs a
            // generator with a fixed seed, so the same sequence follows.
            allDescriptors["system.MathSrand".GetHashCode()] = MathSrand;
            allDescriptors["system.MathSrand.Int".GetHashCode()] = MathSrandInt;

            // The set_ keys are reached through SetProperty, which wraps the value in a
            // one-element array. Each setter casts that element to its exact type, so Infinity and
            // Epsilon need a boxed double and ExecTimeLimit a boxed int.
            allDescriptors["set_system.Infinity".GetHashCode()] = set_Infinity;
            allDescriptors["set_system.Epsilon".GetHashCode()] = set_Epsilon;
            allDescriptors["set_system.ExecTimeLimit".GetHashCode()] = set_ExecTimeLimit;

            // The matching getters return the current values of this instance, so a script reads
            // back whatever its own earlier set_ call stored.
            allDescriptors["get_system.Infinity".GetHashCode()] = get_Infinity;
            allDescriptors["get_system.Epsilon".GetHashCode()] = get_Epsilon;
            allDescriptors["get_system.ExecTimeLimit".GetHashCode()] = get_ExecTimeLimit;
            // The project metadata getters read straight from the parent processor on every call.
            // Each read therefore reflects the processor's value at that moment, not a copy taken
            // at construction.
            allDescriptors["get_system.ProjectName".GetHashCode()] = get_projname;
            allDescriptors["get_system.Author".GetHashCode()] = get_pauthor;
            allDescriptors["get_system.Comments".GetHashCode()] = get_pcomments;
            allDescriptors["get_system.Company".GetHashCode()] = get_pcompany;
            allDescriptors["get_system.Copyrights".GetHashCode()] = get_pcopyrights;

            allDescriptors["get_system.DateOfCreation".GetHashCode()] = get_pdateofcreation;
            allDescriptors["get_system.ExpirationDate".GetHashCode()] = get_pexpdate;
            // IsTrial is derived from the expiration ticks. Any positive value reads as true, and
            // zero or less reads as false.
            allDescriptors["get_system.IsTrial".GetHashCode()] = get_pistrial;
            allDescriptors["get_system.ProcFlags".GetHashCode()] = get_pprocflags;
            allDescriptors["get_system.InputCount".GetHashCode()] =
                get_pinputcount;
            allDescriptors["get_system.ProjectType".GetHashCode()] = get_ptype;

            // The stored-value functions are instance methods, so they are registered on this
            // copy. The list they touch is still static and shared by all instances.
            allDescriptors["system.ContainsStoredValue.String".GetHashCode()] =
                ContainsStoredValue;
            allDescriptors["system.GetStoredValue.String".GetHashCode()] = GetStoredValue;
            allDescriptors["system.SetStoredValue.String.String".GetHashCode()] =
                SetStoredValue;
            allDescriptors["system.DeleteStoredValue.String".GetHashCode()] = DeleteStoredValue;
            // Calling DeleteStoredValue with no name maps to ClearStorage, which empties the whole
            // shared list rather than removing one entry.
            allDescriptors["system.DeleteStoredValue".GetHashCode()] = ClearStorage;
        }

        /// <summary>
        /// Function checks of crossing of the two numbers.
        /// <para>
        /// If 'isAbove' is true and variable1 becomes greater than variable2, 
        /// function returns true. If 'isAbove' is false and variable1 becomes less than variable2, 
        /// function returns true. Otherwise returns false.
        /// </para>
        /// <para>
        /// The arguments 'variable1' and 'variable2' could be numeric constants
        /// or names of global variables.
        /// </para>
        /// </summary>
        /// <param name="variable1"></param>
        /// <param name="isAbove"></param>
        /// <param name="variable2"></param>
        /// <returns>true if crossing exists. otherwise returns false</returns>
        private bool Cross(string variable1, bool isAbove, string variable2)
        {

            // Frame 1 holds the values compared against the global frame's current ones. A
            // crossing is a change of order between those two snapshots.
            Hashtable earlierFrame = _mainProcessor.GetHistory(1);
            // The current values come from the data store's variable table, and the earlier ones
            // come from history frame 1. Both tables are keyed the same way, so one key string
            // serves both lookups.
            Hashtable currentFrame = _mainProcessor.GetDataStore().GetVariables();

            // With no earlier frame there is nothing to compare, so no crossing is reported.
            if (earlierFrame == null)
            {
                return false;
            }

            // Variables are stored under "ProjectName.name", so the lookup key has the same
            // prefix.
            object _value1 = earlierFrame[_mainProcessor.ProjectName + "." + variable1];

            // A name that is not found is read as a numeric literal. Text that is neither a known
            // variable nor a number makes double.Parse throw a FormatException.
            if (_value1 == null)
                _value1 = double.Parse(variable1);

            // Each of the four reads falls back on its own. A literal such as "50" is therefore
            // compared as the constant 50 in both frames, while the other side can be a real
            // variable that changes between frames.
            object _value2 = earlierFrame[_mainProcessor.ProjectName + "." + variable2];

            if (_value2 == null)
                _value2 = double.Parse(variable2);

            // A variable found in the earlier frame but missing from the current table is parsed
            // as a number here. A variable name that has disappeared therefore makes double.Parse
            // throw FormatException.
            object _value1_ = currentFrame[_mainProcessor.ProjectName + "." + variable1];

            if (_value1_ == null)
                _value1_ = double.Parse(variable1);

            object _value2_ = currentFrame[_mainProcessor.ProjectName + "." + variable2];

            if (_value2_ == null)
                _value2_ = double.Parse(variable2);

            // Crossing above example: the earlier frame has v1=1 and v2=2, and the global frame
            // has v1=3 and v2=2. Since 1<2 and 3>=2, the result is true when isAbove is set.
            if (System.Convert.ToDouble(_value1) < System.Convert.ToDouble(_value2)
                && System.Convert.ToDouble(_value1_) >= System.Convert.ToDouble(_value2_))
            {
                // When isAbove is false, this branch returns nothing and the crossing-below test
                // further down decides the result.
                if (isAbove == true)
                {
                    return true;
                }
            }

            // Crossing below is the mirror case: earlier v1>v2, and now v1<=v2. Equality on the
            // current side counts as a crossing in both directions.
            if (System.Convert.ToDouble(_value1) > System.Convert.ToDouble(_value2)
                && System.Convert.ToDouble(_value1_) <= System.Convert.ToDouble(_value2_)
                && isAbove == false)
            {
                return true;
            }

            // Equal values in the earlier frame never count as a crossing, because both tests need
            // a strict order there. For example, earlier values 2 and 2 with current values 3 and
            // 2 give false.
            return false;
        }


        /// <summary>
        /// Current runtime Epsilon value
        /// </summary>
        internal double GetEpsilon()
        {
            // Returns the instance field that IsEqualXml compares against. Each instance keeps its
            // own value, starting at 1e-13.
            return _epsilon;
        }

        /// <summary>
        /// No range check is made. With 0, the strict less-than in IsEqualXml can never hold, so
        /// IsEqual then always returns false.
        /// </summary>
        internal void SetEpsilon(double value)
        {
            _epsilon = value;
        }

        /// <summary>
        /// Current runtime Infinity value
        /// </summary>
        internal double GetInfinity()
        {
            // Instance value with a default of 1e+12. In this class only these accessors and the
            // get_ and set_ delegates read or write it.
            return _infinity;
        }

        /// <summary>
        /// The value is stored as given, with no check, so a negative or NaN value is kept too.
        /// </summary>
        internal void SetInfinity(double value)
        {
            _infinity = value;
        }

        /// <summary>
        /// This rounds x to the nearest multiple of m, with halves going up. For x=7, m=3: r1=1,
        /// which is below 1.5, giving 6. For x=8: r1=2 gives 6+3=9.
        /// </summary>
        private static double Mod(double x, double m)
        {
            double hm;
            // With m = 0, x % m is NaN, so the whole result is NaN rather than an exception.
            hm = m / 2;
            // The % operator keeps the dividend's sign. For x = -7 and m = 3, r1 is -1 and q1 is
            // -2. Since -1 is below 1.5, the result is -6, the nearest multiple of 3.
            double r1 = (x % m);
            double q1 = (x - r1) / m;
            return m * q1 + (r1 < hm ? 0 : m);
        }

        private static double MathSumC(object[] fcArguments)
        {
            // The sum starts at 0.0, so an empty argument list sums to 0.0.
            double dblReturnVal = 0.0;
            for (int i = 0; i < fcArguments.Length; i++)
            {
                dblReturnVal += System.Convert.ToDouble(fcArguments[i]);
            }

            return dblReturnVal;
        }

        /// <summary>
        /// An index outside the string leaves it unchanged instead of throwing. For example,
        /// SetChar("abc", 1, 'x') gives "axc".
        /// </summary>
        private static string SetChar(string str, int index, char chr)
        {
            // A null str throws NullReferenceException at this length check, before the bounds
            // test can protect it.
            if (index >= 0 && index < str.Length)
            {
                // The first-position and last-position branches give the same result the general
                // branch would give. For index 0, Substring(0, 0) is empty, so the general form
                // also puts chr in front.
                if (index == 0)
                    return chr + str.Substring(1);
                if (index == str.Length - 1)
                    return str.Substring(0, str.Length - 1) + chr;
                // For example, "hello" with 2 and 'X' joins "he", 'X' and "lo" into "heXlo".
                return str.Substring(0, index) + chr + str.Substring(index + 1);
            }
            return str;
        }

        private static string RemoveFirst(string str)
        {
            // An empty string returns "" instead of letting Remove throw on a range past the end.
            if (str.Length > 0)
                return str.Remove(0, 1);
            return "";
        }

        /// <summary>
        /// A negative count passes the length check, and Remove then throws
        /// ArgumentOutOfRangeException. A count of 0 returns the string unchanged.
        /// </summary>
        private static string RemoveFirst(string str, int count)
        {
            // A count longer than the string gives an empty string instead of throwing.
            if (str.Length >= count)
                return str.Remove(0, count);
            return "";
        }

        /// <summary>
        /// RemoveLast("abc") gives "ab". An empty string gives "" here, instead of an index of -1
        /// being passed to Remove.
        /// </summary>
        private static string RemoveLast(string str)
        {
            if (str.Length > 0)
                return str.Remove(str.Length - 1, 1);
            return "";
        }

        /// <summary>
        /// A count equal to the length reaches Remove(0) and gives an empty string. A negative
        /// count passes the check, and Remove throws because the start lies past the end.
        /// </summary>
        private static string RemoveLast(string str, int count)
        {
            // A count longer than the string gives an empty string. For example,
            // RemoveLast("abcd", 2) gives "ab".
            if (str.Length >= count)
                return str.Remove(str.Length - count);
            return "";
        }

        /// <summary>
        /// The sign of the result comes from DateTime.CompareTo. For example, 09:00 and 17:00 on
        /// the same day give 0, because both are cut back to midnight first.
        /// </summary>
        private static int CompareDates(DateTime first, DateTime second)
        {
            // Only the calendar date is compared, so two times on the same day give 0.
            DateTime d1 = new DateTime(first.Year, first.Month, first.Day, 0, 0, 0, 0);
            DateTime d2 = new DateTime(second.Year, second.Month, second.Day, 0, 0, 0, 0);
            return d1.CompareTo(d2);
        }

        /// <summary>
        /// For example, 23:59:59 on one day against 00:00:01 on the next day gives a positive
        /// result, because the dates are thrown away and only the clock times are compared.
        /// </summary>
        private static int CompareTime(DateTime first, DateTime second)
        {
            // Only the time of day down to the second is compared, on a fixed common date, and
            // milliseconds are dropped.
            DateTime d1 = new DateTime(2000, 1, 1, first.Hour, first.Minute, first.Second, 0);
            DateTime d2 = new DateTime(2000, 1, 1, second.Hour, second.Minute, second.Second, 0);
            return d1.CompareTo(d2);
        }

        /// <summary>
        /// Both values are rebuilt to the whole second before comparing, so 10:00:00.100 and
        /// 10:00:00.900 give 0.
        /// </summary>
        private static int CompareDT(DateTime first, DateTime second)
        {
            // Milliseconds and smaller are dropped, so values within the same second compare
            // equal.
            DateTime d1 = new DateTime(first.Year, first.Month, first.Day, first.Hour, first.Minute, first.Second, 0);
            DateTime d2 = new DateTime(second.Year, second.Month, second.Day, second.Hour, second.Minute, second.Second, 0);
            return d1.CompareTo(d2);
        }

        /// <summary>
        /// A tick count outside DateTime's range throws ArgumentOutOfRangeException in the
        /// constructor. So does a result that runs past the last year DateTime can hold.
        /// </summary>
        private static long AddYears(long ticks, int years)
        {
            return new DateTime(ticks).AddYears(years).Ticks;
        }

        /// <summary>
        /// AddMonths keeps the day where it can and otherwise clamps to the last day of the month.
        /// So the 31st of a month plus one month lands on the last day of a shorter month.
        /// </summary>
        private static long AddMonths(long ticks, int months)
        {
            return new DateTime(ticks).AddMonths(months).Ticks;
        }

        /// <summary>
        /// The days are a double, so fractional days work here, although the key-table wrapper only
        /// passes whole days from an int.
        /// </summary>
        private static long AddDays(long ticks, double days)
        {
            return new DateTime(ticks).AddDays(days).Ticks;
        }

        private static long AddHours(long ticks, double hours)
        {
            return new DateTime(ticks).AddHours(hours).Ticks;
        }

        private static long AddMinutes(long ticks, double minutes)
        {
            return new DateTime(ticks).AddMinutes(minutes).Ticks;
        }

        /// <summary>
        /// Seconds are whole, and each one adds 10,000,000 ticks to the value.
        /// </summary>
        private static long AddSeconds(long ticks, int seconds)
        {
            return new DateTime(ticks).AddSeconds(seconds).Ticks;
        }

        private static long GetDate(long ticks)
        {
            // The time part is dropped, leaving midnight of the same day.
            return new DateTime(ticks).Date.Ticks;
        }

        private static long GetTime(long ticks)
        {
            // Only the time of day is kept as ticks, so the result is less than one day.
            return new DateTime(ticks).TimeOfDay.Ticks;
        }

        private static object SFindInStringInt(object[] fcArguments)
        {
            // IndexOf with a string compares using the current culture, while the char overloads
            // compare ordinally. A missing needle gives -1, and an empty needle gives 0.
            string a = (string)fcArguments[0];
            string b = (string)fcArguments[1];
            return a.IndexOf(b);
        }

        private static object SFindInString(object[] fcArguments)
        {
            // A start index beyond the string's length throws ArgumentOutOfRangeException. The
            // start index and the result both count from zero.
            return ((string)fcArguments[0]).IndexOf((string)fcArguments[1], (int)fcArguments[2]);
        }

        private static object SFindInStringCount(object[] fcArguments)
        {
            // The fourth argument is the number of characters to examine from the start index.
            // Start plus count must not pass the end of the string, or ArgumentOutOfRangeException
            // is thrown.
            return ((string)fcArguments[0]).IndexOf((string)fcArguments[1], (int)fcArguments[2], (int)fcArguments[3]);
        }

        private static object SFindInStringC(object[] fcArguments)
        {
            // The char search is ordinal, so 'a' does not match 'A', and no culture rules apply.
            return ((string)fcArguments[0]).IndexOf((char)fcArguments[1]);
        }

        private static object SFindInStringCC(object[] fcArguments)
        {
            return ((string)fcArguments[0]).IndexOf((char)fcArguments[1], (int)fcArguments[2]);
        }

        /// <summary>
        /// Same as SFindInStringCount, but with a single character as the needle and an ordinal
        /// comparison.
        /// </summary>
        private static object SFindInStringCCI(object[] fcArguments)
        {
            return ((string)fcArguments[0]).IndexOf((char)fcArguments[1], (int)fcArguments[2],
                                                    (int)fcArguments[3]);
        }

        private static object SGetChar(object[] fcArguments)
        {
            // An index outside the string throws IndexOutOfRangeException. The result is the
            // character boxed as a char.
            return ((string)fcArguments[0])[(int)fcArguments[1]];
        }

        private static object SLength(object[] fcArguments)
        {
            // Length counts UTF-16 code units, so a character outside the basic plane counts as
            // two.
            return ((string)fcArguments[0]).Length;
        }

        private static object SSetChar(object[] fcArguments)
        {
            // Unlike SGetChar, an out-of-range index here returns the string unchanged, because
            // SetChar checks the bounds first.
            return SetChar((string)fcArguments[0], (int)fcArguments[1], (char)fcArguments[2]);
        }

        private static object SSubstr(object[] fcArguments)
        {
            // A start equal to the length returns "", and a larger start throws
            // ArgumentOutOfRangeException.
            return ((string)fcArguments[0]).Substring((int)fcArguments[1]);
        }

        private static object SSubstrCount(object[] fcArguments)
        {
            // Start plus length must fit inside the string, or ArgumentOutOfRangeException is
            // thrown.
            return ((string)fcArguments[0]).Substring((int)fcArguments[1], (int)fcArguments[2]);
        }

        private static object STrimLeft(object[] fcArguments)
        {
            // Only NUL, tab, CR, LF and space are trimmed. Other whitespace, such as a
            // non-breaking space, stays in place.
            string mStr = ((string)fcArguments[0]);
            //  Trim leading spaces
            return mStr.TrimStart('\0', '\t', '\r', '\n', ' ');
        }

        private static object STrimRight(object[] fcArguments)
        {
            // Same character set as STrimLeft, removed from the end of the string instead.
            string mStr = ((string)fcArguments[0]);
            //  Trim trailing spaces
            return mStr.TrimEnd('\0', '\t', '\r', '\n', ' ');
        }

        private static object SBeginWithString(object[] fcArguments)
        {
            // StartsWith with a string argument follows the current culture's rules, and an empty
            // prefix always matches.
            return ((string)fcArguments[0]).StartsWith((string)fcArguments[1]);
        }

        private static object SEndWithString(object[] fcArguments)
        {
            // EndsWith follows the same culture rules as SBeginWithString, and an empty suffix
            // always matches.
            return ((string)fcArguments[0]).EndsWith((string)fcArguments[1]);
        }

        private static object SRemove(object[] fcArguments)
        {
            // Removes a count of characters starting at the given index. A range running past the
            // end throws here, while SRemoveFirst and SRemoveLast return "" instead.
            return ((string)fcArguments[0]).Remove((int)fcArguments[1],
                                                   (int)fcArguments[2]);
        }

        private static object SRemoveFirst(object[] fcArguments)
        {
            return RemoveFirst((string)fcArguments[0]);
        }

        private static object SRemoveFirstCount(object[] fcArguments)
        {
            return RemoveFirst((string)fcArguments[0], (int)fcArguments[1]);
        }

        private static object SRemoveLast(object[] fcArguments)
        {
            return RemoveLast((string)fcArguments[0]);
        }

        private static object SRemoveLastCount(object[] fcArguments)
        {
            return RemoveLast((string)fcArguments[0], (int)fcArguments[1]);
        }

        private static object SReplaceString(object[] fcArguments)
        {
            // Every occurrence is replaced. An empty search string throws ArgumentException, and a
            // null replacement deletes the matches.
            return ((string)fcArguments[0]).Replace((string)fcArguments[1],
                                                    (string)fcArguments[2]);
        }

        private static object SReplaceChar(object[] fcArguments)
        {
            // Char replacement is ordinal and replaces every occurrence of the first character
            // with the second.
            return ((string)fcArguments[0]).Replace((char)fcArguments[1], (char)fcArguments[2]);
        }

        private static object SToUpper(object[] fcArguments)
        {
            // Upper-casing follows the current culture's casing rules.
            return ((string)fcArguments[0]).ToUpper();
        }

        private static object SToLower(object[] fcArguments)
        {
            return ((string)fcArguments[0]).ToLower();
        }

        private static object SInsert(object[] fcArguments)
        {
            // Index 0 puts the text in front, and an index equal to the length appends it. Any
            // index outside that range throws ArgumentOutOfRangeException.
            return ((string)fcArguments[0]).Insert((int)fcArguments[1],
                                                   (string)fcArguments[2]);
        }

        private static object SCompare(object[] fcArguments)
        {
            // CompareTo is culture-sensitive and returns a sign. A null second string gives a
            // positive result.
            return ((string)fcArguments[0]).CompareTo(
                (string)fcArguments[1]);
        }

        private static object SAppend(object[] fcArguments)
        {
            // A null operand concatenates as empty, so SAppend(null, "x") gives "x".
            return (string)fcArguments[0] + (string)fcArguments[1];
        }

        private static object SToStringChar(object[] fcArguments)
        {
            return ((char)fcArguments[0]).ToString();
        }

        private static object SPutChar(object[] fcArguments)
        {
            // A count of 0 gives an empty string, and a negative count throws
            // ArgumentOutOfRangeException.
            return new String((char)fcArguments[0], (int)fcArguments[1]);
        }

        private static object SPutString(object[] fcArguments)
        {
            // Only the first character of the string is repeated. An empty string throws.
            return new String(((string)fcArguments[0]).ToCharArray()[0], (int)fcArguments[1]);
        }

        private static object SystemNow(object[] fcArguments)
        {
            // Local time as ticks. A DateTime rebuilt from the long by later functions no longer
            // records that the value was local.
            return DateTime.Now.Ticks;
        }

        private static object CompareDates(object[] fcArguments)
        {
            // Both arguments must be boxed as long. A boxed int throws InvalidCastException,
            // because unboxing needs the exact type. All the tick-taking wrappers below share this
            // rule.
            return CompareDates(new DateTime((long)fcArguments[0]), new DateTime((long)fcArguments[1]));
        }

        private static object CompareTime(object[] fcArguments)
        {
            return CompareTime(new DateTime((long)fcArguments[0]), new DateTime((long)fcArguments[1]));
        }

        private static object CompareDT(object[] fcArguments)
        {
            return CompareDT(new DateTime((long)fcArguments[0]), new DateTime((long)fcArguments[1]));
        }

        private static object GetDay(object[] fcArguments)
        {
            // Each Get reader here rebuilds a DateTime from the boxed ticks and returns a single
            // field from it as an int.
            return new DateTime((long)fcArguments[0]).Day;
        }

        private static object GetMonth(object[] fcArguments)
        {
            return new DateTime((long)fcArguments[0]).Month;
        }

        private static object GetYear(object[] fcArguments)
        {
            return new DateTime((long)fcArguments[0]).Year;
        }

        private static object GetShortYear(object[] fcArguments)
        {
            int value = new DateTime((long)fcArguments[0]).Year;
            // For example, 2023 gives 23 and 1999 gives 99. Years from 2000 on are taken modulo
            // 1000 rather than modulo 100.
            return (value >= 2000) ? (value % 1000) : (value % 100);
        }

        private static object GetHour(object[] fcArguments)
        {
            return new DateTime((long)fcArguments[0]).Hour;
        }

        private static object GetMinute(object[] fcArguments)
        {
            return new DateTime((long)fcArguments[0]).Minute;
        }

        private static object GetSecond(object[] fcArguments)
        {
            return new DateTime((long)fcArguments[0]).Second;
        }

        private static object GetDayOfWeek(object[] fcArguments)
        {
            // This returns the DayOfWeek enum itself, not an int as GetDayOfWeekXml does.
            return new DateTime((long)fcArguments[0]).DayOfWeek;
        }

        private static object GetDayOfYear(object[] fcArguments)
        {
            return new DateTime((long)fcArguments[0]).DayOfYear;
        }

        private static object AddYears(object[] fcArguments)
        {
            return AddYears((long)fcArguments[0], (int)fcArguments[1]);
        }

        private static object AddMonths(object[] fcArguments)
        {
            return AddMonths((long)fcArguments[0], (int)fcArguments[1]);
        }

        private static object AddDays(object[] fcArguments)
        {
            // The int is widened to double for the AddDays helper, so only whole days arrive
            // through this key.
            return AddDays((long)fcArguments[0], (int)fcArguments[1]);
        }

        private static object AddHours(object[] fcArguments)
        {
            // The double overload passes fractions through, so 0.25 hours adds fifteen minutes.
            return AddHours((long)fcArguments[0], (double)fcArguments[1]);
        }

        private static object AddHoursInt(object[] fcArguments)
        {
            // The int widens to double for the shared AddHours helper, so the result matches
            // AddHours with a whole-number double.
            return AddHours((long)fcArguments[0], (int)fcArguments[1]);
        }

        private static object AddMinutes(object[] fcArguments)
        {
            return AddMinutes((long)fcArguments[0], (double)fcArguments[1]);
        }

        private static object AddMinutesInt(object[] fcArguments)
        {
            return AddMinutes((long)fcArguments[0], (int)fcArguments[1]);
        }

        private static object AddSeconds(object[] fcArguments)
        {
            return AddSeconds((long)fcArguments[0], (int)fcArguments[1]);
        }

        private static object GetDate(object[] fcArguments)
        {
            return GetDate((long)fcArguments[0]);
        }

        private static object GetTime(object[] fcArguments)
        {
            return GetTime((long)fcArguments[0]);
        }

        private static object TimeDay(object[] fcArguments)
        {
            // The double is passed to RuntimeBase unchanged, and RuntimeBase decides its meaning
            // and range.
            return RuntimeBase.TimeDay((double)fcArguments[0]);
        }

        private static object TimeDayOfWeek(object[] fcArguments)
        {
            return RuntimeBase.TimeDayOfWeek((double)fcArguments[0]);
        }

        private static object TimeHour(object[] fcArguments)
        {
            return RuntimeBase.TimeHour((double)fcArguments[0]);
        }

        private static object TimeMinute(object[] fcArguments)
        {
            return RuntimeBase.TimeMinute((double)fcArguments[0]);
        }

        private static object TimeMonth(object[] fcArguments)
        {
            return RuntimeBase.TimeMonth((double)fcArguments[0]);
        }

        private static object TimeSeconds(object[] fcArguments)
        {
            return RuntimeBase.TimeSeconds((double)fcArguments[0]);
        }

        private static object TimeYear(object[] fcArguments)
        {
            return RuntimeBase.TimeYear((double)fcArguments[0]);
        }

        private static object CurTime(object[] fcArguments)
        {
            // RuntimeBase reads the clock. These no-argument wrappers never touch fcArguments, so
            // it may be null.
            return RuntimeBase.CurTime();
        }

        private static object Day(object[] fcArguments)
        {
            return RuntimeBase.Day();
        }

        private static object DayOfWeek(object[] fcArguments)
        {
            return RuntimeBase.DayOfWeek();
        }

        private static object GetTickCount(object[] fcArguments)
        {
            // This is RuntimeBase's tick count. The platform-mode GetTickCountXml counts from
            // _startTime instead, so the two can return different values.
            return RuntimeBase.GetTickCount();
        }

        private static object Hour(object[] fcArguments)
        {
            return RuntimeBase.Hour();
        }

        private static object Minute(object[] fcArguments)
        {
            return RuntimeBase.Minute();
        }

        private static object Month(object[] fcArguments)
        {
            return RuntimeBase.Month();
        }

        private static object Seconds(object[] fcArguments)
        {
            return RuntimeBase.Seconds();
        }

        private static object Year(object[] fcArguments)
        {
            return RuntimeBase.Year();
        }

        private static object TimeValue(object[] fcArguments)
        {
            // The six ints are year, month, day, hour, minute and second. Any out-of-range part,
            // such as month 13, throws ArgumentOutOfRangeException.
            return new DateTime((int)fcArguments[0], (int)fcArguments[1], (int)fcArguments[2],
                                (int)fcArguments[3], (int)fcArguments[4], (int)fcArguments[5]).Ticks;
        }


        private object MathRand(object[] fcArguments)
        {
            // NextDouble returns a value in [0, 1), never exactly 1.
            return rnd.NextDouble();
        }

        /// <summary>
        /// A negative maximum throws ArgumentOutOfRangeException from Random.Next. The argument
        /// goes through System.Convert.ToInt32, so any convertible number is accepted and a double
        /// is rounded.
        /// </summary>
        private object MathRandInt(object[] fcArguments)
        {
            // The result lies in [0, max), and a max of 0 gives 0.
            return rnd.Next(System.Convert.ToInt32(fcArguments[0]));
        }

        private object MathRandDouble(object[] fcArguments)
        {
            return rnd.Next(System.Convert.ToInt32(fcArguments[0]));
        }

        private object MathRandDoubleDouble(object[] fcArguments)
        {
            // This scales [0,1) onto [min,max). For min=2 and max=5, a draw of 0.5 gives 3.5.
            return rnd.NextDouble() * ((double)fcArguments[1] - (double)fcArguments[0]) + (double)fcArguments[0];
        }

        /// <summary>
        /// Same scaling with an int upper bound. Min 1.5, max 4 and a draw of 0.2 give 0.2 * 2.5 +
        /// 1.5 = 2.0.
        /// </summary>
        private object MathRandDoubleInt(object[] fcArguments)
        {
            return rnd.NextDouble() * ((int)fcArguments[1] - (double)fcArguments[0]) + (double)fcArguments[0];
        }

        private object MathRandIntDouble(object[] fcArguments)
        {
            return rnd.NextDouble() * ((double)fcArguments[1] - (int)fcArguments[0]) + (int)fcArguments[0];
        }

        /// <summary>
        /// Both bounds are ints, but the result is a double. Min 1, max 6 and a draw of 0.5 give
        /// 3.5.
        /// </summary>
        private object MathRandIntInt(object[] fcArguments)
        {
            return rnd.NextDouble() * ((int)fcArguments[1] - (int)fcArguments[0]) + (int)fcArguments[0];
        }

        private object MathSrand(object[] fcArguments)
        {
            // The generator is replaced with a time-seeded one, so earlier seeded sequences are
            // lost.
            rnd = new Random();
            return null;
        }

        private object MathSrandInt(object[] fcArguments)
        {
            // A fixed seed makes the following MathRand sequence repeat from run to run.
            rnd = new Random((int)fcArguments[0]);
            return null;
        }        

        /// <summary>
        /// Unboxes the three arguments in key order: a name, the direction flag and a second name.
        /// The flag must be a boxed bool.
        /// </summary>
        private object InvokeCross(object[] fcArguments)
        {
            return Cross((string)fcArguments[0], (bool)fcArguments[1], (string)fcArguments[2]);
        }

        private static object MathAbs(object[] fcArguments)
        {
            // Unboxing needs the exact type, so a boxed int here throws InvalidCastException. The
            // .Int key sends ints to MathAbsInt instead, and every Double and Int pair below
            // follows the same split.
            return Math.Abs((double)fcArguments[0]);
        }

        private static object MathAbsInt(object[] fcArguments)
        {
            // Int arguments still give a double, matching the Double overload.
            return (double)Math.Abs((int)fcArguments[0]);
        }

        private static object MathArccos(object[] fcArguments)
        {
            return Math.Acos((double)fcArguments[0]);
        }

        private static object MathArccosInt(object[] fcArguments)
        {
            // Acos of an int is defined only for -1, 0 and 1. Other values give NaN, not an
            // exception.
            return Math.Acos((int)fcArguments[0]);
        }

        private static object MathArcsin(object[] fcArguments)
        {
            return Math.Asin((double)fcArguments[0]);
        }

        private static object MathArcsinInt(object[] fcArguments)
        {
            return Math.Asin((int)fcArguments[0]);
        }

        private static object MathArctan(object[] fcArguments)
        {
            return Math.Atan((double)fcArguments[0]);
        }

        private static object MathArctanInt(object[] fcArguments)
        {
            return Math.Atan((int)fcArguments[0]);
        }

        private static object MathCos(object[] fcArguments)
        {
            return Math.Cos((double)fcArguments[0]);
        }

        private static object MathCeilInt(object[] fcArguments)
        {
            // The ceiling of a whole number is the number itself, returned as a double.
            return Math.Ceiling((double)(int)fcArguments[0]);
        }

        private static object MathCeil(object[] fcArguments)
        {
            return Math.Ceiling((double)fcArguments[0]);
        }

        private static object MathCosInt(object[] fcArguments)
        {
            return Math.Cos((int)fcArguments[0]);
        }

        private static object MathCosh(object[] fcArguments)
        {
            return Math.Cosh((double)fcArguments[0]);
        }

        private static object MathCoshInt(object[] fcArguments)
        {
            return Math.Cosh((int)fcArguments[0]);
        }

        private static object MathCotan(object[] fcArguments)
        {
            // A tangent of 0 gives positive or negative infinity, not an exception.
            return (1 / Math.Tan((double)fcArguments[0]));
        }

        private static object MathCotanInt(object[] fcArguments)
        {
            // An argument of 0 gives 1 divided by 0.0, which is positive infinity.
            return 1 / Math.Tan((int)fcArguments[0]);
        }

        private static object MathExp(object[] fcArguments)
        {
            return Math.Exp((double)fcArguments[0]);
        }

        private static object MathExpInt(object[] fcArguments)
        {
            return (double)Math.Exp((int)fcArguments[0]);
        }

        private static object MathFloor(object[] fcArguments)
        {
            return Math.Floor((double)fcArguments[0]);
        }

        private static object MathFloorInt(object[] fcArguments)
        {
            return Math.Floor((double)(int)fcArguments[0]);
        }

        private static object MathFrac(object[] fcArguments)
        {
            // Truncation keeps the sign, so -2.75 gives -0.75 and 2.75 gives 0.75.
            return (((double)fcArguments[0]) - Math.Truncate((double)fcArguments[0]));
        }

        private static object MathLogDoubleDouble(object[] fcArguments)
        {
            // The first argument is the number and the second is the base, so Log(8, 2) gives 3. A
            // negative number or a base of 1 gives NaN.
            return Math.Log((double)fcArguments[0], (double)fcArguments[1]);
        }

        private static object MathLogDoubleInt(object[] fcArguments)
        {
            return Math.Log((double)fcArguments[0], (int)fcArguments[1]);
        }

        private static object MathLogIntDouble(object[] fcArguments)
        {
            return Math.Log((int)fcArguments[0], (double)fcArguments[1]);
        }

        private static object MathLogIntInt(object[] fcArguments)
        {
            return Math.Log((int)fcArguments[0], (int)fcArguments[1]);
        }

        private static object MathLn(object[] fcArguments)
        {
            // Passing Math.E as the base gives the natural logarithm.
            return Math.Log((double)fcArguments[0], Math.E);
        }

        private static object MathLnInt(object[] fcArguments)
        {
            return Math.Log((int)fcArguments[0], Math.E);
        }

        private static object MathLg(object[] fcArguments)
        {
            // Log10 of 0 gives negative infinity, and of a negative number gives NaN.
            return Math.Log10((double)fcArguments[0]);
        }

        private static object MathLgInt(object[] fcArguments)
        {
            return Math.Log10((int)fcArguments[0]);
        }

        private static object MathMaxDoubleDouble(object[] fcArguments)
        {
            return Math.Max((double)fcArguments[0], (double)fcArguments[1]);
        }

        private static object MathMaxDoubleInt(object[] fcArguments)
        {
            // The mixed Max and Min overloads widen the int to double, so every Max and Min key
            // returns a double.
            return Math.Max((double)fcArguments[0], (int)fcArguments[1]);
        }

        private static object MathMaxIntDouble(object[] fcArguments)
        {
            return Math.Max((int)fcArguments[0], (double)fcArguments[1]);
        }

        private static object MathMaxIntInt(object[] fcArguments)
        {
            // The int-int case is cast to double so its result type matches the other three
            // overloads.
            return (double)Math.Max((int)fcArguments[0], (int)fcArguments[1]);
        }

        private static object MathMinDoubleDouble(object[] fcArguments)
        {
            return Math.Min((double)fcArguments[0], (double)fcArguments[1]);
        }

        private static object MathMinDoubleInt(object[] fcArguments)
        {
            return Math.Min((double)fcArguments[0], (int)fcArguments[1]);
        }

        private static object MathMinIntDouble(object[] fcArguments)
        {
            return Math.Min((int)fcArguments[0], (double)fcArguments[1]);
        }

        private static object MathMinIntInt(object[] fcArguments)
        {
            return (double)Math.Min((int)fcArguments[0], (int)fcArguments[1]);
        }

        private static object MathModDoubleDouble(object[] fcArguments)
        {
            // The % operator keeps the sign of the dividend, so -7 % 3 gives -1.
            return (double)fcArguments[0] % (double)fcArguments[1];
        }

        /// <summary>
        /// Double % int widens the int first, so a divisor of 0 gives NaN.
        /// </summary>
        private static object MathModDoubleInt(object[] fcArguments)
        {
            return (double)fcArguments[0] % (int)fcArguments[1];
        }

        private static object MathModIntDouble(object[] fcArguments)
        {
            return (int)fcArguments[0] % (double)fcArguments[1];
        }

        private static object MathModIntInt(object[] fcArguments)
        {
            // Integer % by zero throws DivideByZeroException, unlike the double overloads, which
            // give NaN. The remainder is then widened to double.
            return (double)((int)fcArguments[0] % (int)fcArguments[1]);
        }

        private static object MathPowDoubleDouble(object[] fcArguments)
        {
            // Math.Pow follows IEEE rules, so Pow(-8, 1.0/3) is NaN, not -2.
            return Math.Pow((double)fcArguments[0], (double)fcArguments[1]);
        }

        private static object MathPowDoubleInt(object[] fcArguments)
        {
            return Math.Pow((double)fcArguments[0], (int)fcArguments[1]);
        }

        private static object MathPowIntDouble(object[] fcArguments)
        {
            return Math.Pow((int)fcArguments[0], (double)fcArguments[1]);
        }

        private static object MathPowIntInt(object[] fcArguments)
        {
            // The ints are widened before Math.Pow, so Pow(2, 40) gives about 1.1e12 with no int
            // overflow.
            return Math.Pow((int)fcArguments[0], (int)fcArguments[1]);
        }

        private static object MathRoundDouble(object[] fcArguments)
        {
            // Math.Round without a mode rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
            return Math.Round((double)fcArguments[0]);
        }

        private static object MathRoundInt(object[] fcArguments)
        {
            return Math.Round((double)(int)fcArguments[0]);
        }

        private static object MathRoundDoubleInt(object[] fcArguments)
        {
            // The digit count must be from 0 to 15, or ArgumentOutOfRangeException is thrown.
            // Halves still round to even at that digit.
            return Math.Round((double)fcArguments[0], (int)fcArguments[1]);
        }

        private static object MathRoundIntInt(object[] fcArguments)
        {
            // Rounding an int to any valid digit count returns the same int, as a double.
            return Math.Round((double)(int)fcArguments[0], (int)fcArguments[1]);
        }

        private static object MathNormalizeDoubleDouble(object[] fcArguments)
        {
            // For example, (7.4, 0.5) gives r1 = 0.4, which is not below 0.25, so the result is
            // 7.0 + 0.5 = 7.5.
            return Mod((double)fcArguments[0], (double)fcArguments[1]);
        }

        private static object MathNormalizeDoubleInt(object[] fcArguments)
        {
            return Mod((double)fcArguments[0], (int)fcArguments[1]);
        }

        private static object MathNormalizeIntDouble(object[] fcArguments)
        {
            return Mod((int)fcArguments[0], (double)fcArguments[1]);
        }

        private static object MathNormalizeIntInt(object[] fcArguments)
        {
            // The ints widen to double. For (10, 4), r1 = 2 is not below hm = 2, so the result is
            // 8 + 4 = 12.
            return Mod((int)fcArguments[0], (int)fcArguments[1]);
        }

        private static object MathSin(object[] fcArguments)
        {
            return Math.Sin((double)fcArguments[0]);
        }

        private static object MathSinInt(object[] fcArguments)
        {
            return Math.Sin((int)fcArguments[0]);
        }

        private static object MathSinh(object[] fcArguments)
        {
            return Math.Sinh((double)fcArguments[0]);
        }

        private static object MathSinhInt(object[] fcArguments)
        {
            return Math.Sinh((int)fcArguments[0]);
        }

        private static object MathSqrt(object[] fcArguments)
        {
            return Math.Sqrt((double)fcArguments[0]);
        }

        private static object MathSqrtInt(object[] fcArguments)
        {
            // The square root of a negative int is NaN, not an exception.
            return Math.Sqrt((int)fcArguments[0]);
        }

        private static object MathSqr(object[] fcArguments)
        {
            return (double)fcArguments[0] * (double)fcArguments[0];
        }

        private static object MathSqrInt(object[] fcArguments)
        {
            // The int is converted to double before the multiply, so 50000 squared gives 2.5e9
            // instead of overflowing int.
            return (double)((int)fcArguments[0]) * ((int)fcArguments[0]);
        }

        private static object MathTan(object[] fcArguments)
        {
            return Math.Tan((double)fcArguments[0]);
        }

        private static object MathTanInt(object[] fcArguments)
        {
            return Math.Tan((int)fcArguments[0]);
        }

        private static object MathTanh(object[] fcArguments)
        {
            return Math.Tanh((double)fcArguments[0]);
        }

        private static object MathTanhInt(object[] fcArguments)
        {
            return Math.Tanh((int)fcArguments[0]);
        }

        private static object MathSignDouble(object[] fcArguments)
        {
            // Sign returns -1, 0 or 1, widened to double. A NaN argument throws
            // ArithmeticException.
            return (double)Math.Sign((double)fcArguments[0]);
        }

        private static object MathSignInt(object[] fcArguments)
        {
            return (double)Math.Sign((int)fcArguments[0]);
        }

        private static object MathSum(object[] fcArguments)
        {
            // Passes the whole array to MathSumC. There is no rank or handle slot to skip here.
            return MathSumC(fcArguments);
        }

        /// <summary>
        /// For example, (2, 4, 9) sums to 15, and dividing by 3 gives 5.0.
        /// </summary>
        private static object MathAvgList(object[] fcArguments)
        {
            // With no arguments the result is 0.0 instead of a division by zero.
            return fcArguments.Length > 0 ? MathSumC(fcArguments) / fcArguments.Length : 0.0;
        }

        /// <summary>
        /// Sorts all arguments except the first one
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private static double[] Sort(ref object[] args)
        {
            // The first argument is the rank, not a value, so it is left out. With only the rank
            // given, the array is empty and any indexing into it throws.
            var values = new double[args.Length - 1];
            for (int i = 1; i < args.Length; i++)
            {
                values[i - 1] = System.Convert.ToDouble(args[i]);
            }
            // The sort is ascending, and a NaN value sorts before all numbers.
            Array.Sort(values);
            // The ref parameter is never reassigned, so the caller's array still holds the rank in
            // slot 0 after the call. Each caller reads the rank from there next.
            return values;
        }

        private static object MathMaxFromListDouble(object[] fcArguments)
        {
            double[] values = Sort(ref fcArguments);
            // A rank of 1 gives the largest value. For arguments (2, 5, 1, 9) the sorted list is
            // [1,5,9], and 3-2=1 selects 5.
            int valueref = values.Length - System.Convert.ToInt32(fcArguments[0]);
            // A rank larger than the value count gives a negative index, and a rank of 0 gives
            // Length. Both throw IndexOutOfRangeException.
            return values[valueref];
        }

        private static object MathMaxFromListInt(object[] fcArguments)
        {
            double[] values = Sort(ref fcArguments);
            // Same ranking as the Double overload. The values are compared and returned as doubles
            // whatever type they were boxed as, and the rank goes through System.Convert.ToInt32,
            // so a double rank is rounded.
            int valueref = values.Length - System.Convert.ToInt32(fcArguments[0]);

            return values[valueref];
        }

        private static object MathMinFromListDouble(object[] fcArguments)
        {
            double[] values = Sort(ref fcArguments);
            // A rank of 1 gives the smallest value. For (2, 5, 1, 9) the index is 1, which selects
            // 5 from [1,5,9].
            int valueref = System.Convert.ToInt32(fcArguments[0])-1;

            // A rank of 0 gives index -1 and throws, and so does a rank larger than the number of
            // values.
            return values[valueref];
        }

        private static object MathMinFromListInt(object[] fcArguments)
        {
            double[] values = Sort(ref fcArguments);
            int valueref = System.Convert.ToInt32(fcArguments[0]) - 1;

            return values[valueref];
        }

        /// <summary>
        /// Converts the bool value to the int number
        /// </summary>
        /// <param name="fcArguments">bool value</param>
        /// <returns>int number</returns>
        private static object BooleanToInt(object[] fcArguments)
        {
            return (((bool)fcArguments[0]) ? 1 : 0);
        }

        /// <summary>
        /// Converts the bool value to the string
        /// </summary>
        /// <param name="fcArguments">bool value</param>
        /// <returns>string value</returns>
        private static object BooleanToString(object[] fcArguments)
        {
            // bool.ToString gives "True" or "False" with a capital first letter.
            return ((bool)fcArguments[0]).ToString();
        }

        /// <summary>
        /// Converts the int value to the double
        /// </summary>
        /// <param name="fcArguments">value</param>
        /// <returns>double value</returns>
        private static object IntToDouble(object[] fcArguments)
        {
            return (double)(int)fcArguments[0];
        }

        private static object StringToInt(object[] fcArguments)
        {
            // int.Parse uses the current culture. An empty or non-numeric string throws
            // FormatException, and a value beyond int's range throws OverflowException.
            return int.Parse((string)fcArguments[0]);
        }

        private static object StringToDouble(object[] fcArguments)
        {
            return SharedHelper.ParseDouble((string)fcArguments[0]);
        }

        private static object StringToBoolean(object[] fcArguments)
        {
            // bool.Parse ignores case and surrounding whitespace, so " true " parses, but "1"
            // throws FormatException.
            return bool.Parse((string)fcArguments[0]);
        }

        private static object StringToDateTime(object[] fcArguments)
        {
            // Parsing uses the current culture, and the result is returned as raw ticks.
            return DateTime.Parse((string)fcArguments[0]).Ticks;
        }

        private static object StringToDate(object[] fcArguments)
        {
            // Same parse as StringToDateTime. A time given in the text stays in the ticks, and a
            // text with only a time gets today's date.
            return DateTime.Parse((string)fcArguments[0]).Ticks;
        }

        private static object StringToTime(object[] fcArguments)
        {
            // Same parse again. The result is full ticks from year one, not a time-of-day span.
            return DateTime.Parse((string)fcArguments[0]).Ticks;
        }

        private static object IntToString(object[] fcArguments)
        {
            return ((int)fcArguments[0]).ToString();
        }

        private static object DoubleToString(object[] fcArguments)
        {
            // The current culture sets the decimal separator, so the text may not parse back the
            // same way elsewhere.
            return ((double)fcArguments[0]).ToString(CultureInfo.CurrentCulture);
        }

        private static object DoubleToStringPrecis(object[] fcArguments)
        {
            // "f" plus the precision gives fixed-point output. For example, 3.14159 with 2 gives
            // "3.14" under a culture that uses a period.
            return ((double)fcArguments[0]).ToString("f" + (int)fcArguments[1], CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// The "f" format also applies to ints, so 5 with precision 2 gives "5.00" under a culture
        /// that uses a period.
        /// </summary>
        private static object IntToStringPrecis(object[] fcArguments)
        {
            return ((int)fcArguments[0]).ToString("f" + (int)fcArguments[1], CultureInfo.CurrentCulture);
        }

        private static object DateTimeToString(object[] fcArguments)
        {
            // Uses the current culture's general date and time pattern, so the text differs from
            // machine to machine.
            return new DateTime((long)fcArguments[0]).ToString();
        }

        private static object DateToLongString(object[] fcArguments)
        {
            return new DateTime((long)fcArguments[0]).ToLongDateString();
        }

        private static object DateToShortString(object[] fcArguments)
        {
            return new DateTime((long)fcArguments[0]).ToShortDateString();
        }

        private static object TimeToLongString(object[] fcArguments)
        {
            return new DateTime((long)fcArguments[0]).ToLongTimeString();
        }

        private static object TimeToShortString(object[] fcArguments)
        {
            return new DateTime((long)fcArguments[0]).ToShortTimeString();
        }

        private static object DoubleToInt(object[] fcArguments)
        {
            // The cast truncates toward zero, so 2.9 gives 2.
            return (int)(double)fcArguments[0];
        }

        private static object IntToInt(object[] fcArguments)
        {
            // Returns ints unchanged, so DoubleToInt works with either argument type.
            return (int)fcArguments[0];
        }

        private static object IntToColor(object[] fcArguments)
        {
            // The int is read as 0xAARRGGBB, so a value whose top byte is zero gives a fully
            // transparent color.
            return Color.FromArgb((int)fcArguments[0]);
        }

        private static object ColorToInt(object[] fcArguments)
        {
            // The argument must be a boxed Color. ToArgb packs alpha, red, green and blue back
            // into one int, the reverse of IntToColor.
            return ((Color)fcArguments[0]).ToArgb();
        }

        private static object StrToTime(object[] fcArguments)
        {
            // Convert here resolves to the runtime's own type, since System.Convert has no such
            // method.
            return Convert.ParseDateTimeString((string)fcArguments[0]);
        }

        private static object TimeToStr(object[] fcArguments)
        {
            return Convert.FormatTime((double)fcArguments[0]);
        }

        private static object TimeToStrSec(object[] fcArguments)
        {
            return Convert.FormatTimeWithStyle((double)fcArguments[0], (double)fcArguments[1]);
        }

        private static object TimeToStrSecInt(object[] fcArguments)
        {
            return Convert.FormatTimeWithStyle((int)fcArguments[0], (int)fcArguments[1]);
        }

        private static object TimeToDouble(object[] fcArguments)
        {
            return Convert.DateTimeToTime(new DateTime((long)fcArguments[0]));
        }

        private static object TimeToInt(object[] fcArguments)
        {
            return Convert.DateTimeToUnixInt(new DateTime((long)fcArguments[0]));
        }

        private static object IntToTime(object[] fcArguments)
        {
            return Convert.UnixIntToDateTime((int)fcArguments[0]).Ticks;
        }

        private static object CharToInt(object[] fcArguments)
        {
            // Returns the UTF-16 code, so 'A' gives 65.
            return System.Convert.ToInt32((char)fcArguments[0]);
        }

        private static object IntToChar(object[] fcArguments)
        {
            // A value outside 0 to 65535 throws OverflowException.
            return System.Convert.ToChar((int)fcArguments[0]);
        }

        private static object ColorTo16BitColor(object[] fcArguments)
        {
            return Convert.ColorToIndex((Color)fcArguments[0]);
        }

        private static object ColorFrom16BitColor(object[] fcArguments)
        {
            // The result is returned as an ARGB int, not as a Color, unlike IntToColor.
            return Convert.IndexToColor((int)fcArguments[0]).ToArgb();
        }

        private static object DateToFormatedInt(object[] fcArguments)
        {
            return Convert.DateToEraInt(new DateTime((long)fcArguments[0]));
        }

        private static object DateFromFormatedInt(object[] fcArguments)
        {
            return Convert.EraIntToDate((int)fcArguments[0]).Ticks;
        }

        private static object TimeToFormatedInt(object[] fcArguments)
        {
            return Convert.DateTimeToHourMinuteInt(new DateTime((long)fcArguments[0]));
        }

        private static object TimeFromFormatedInt(object[] fcArguments)
        {
            return Convert.HourMinuteIntToDateTime((int)fcArguments[0]).Ticks;
        }

        private static object DateToJulianDate(object[] fcArguments)
        {
            return Convert.DateToDayNumber(new DateTime((long)fcArguments[0]));
        }

        private static object DateFromJulianDate(object[] fcArguments)
        {
            return Convert.DayNumberToDate((int)fcArguments[0]).Ticks;
        }


        private static object FileDelete(object[] args)
        {
            // Passes the name to the shared registry and always returns null, whatever the
            // registry did.
            FileSessionRegistry.Instance.Delete((string)args[0]);
            return null;
        }

        private static object FileClose(object[] args)
        {
            FileSessionRegistry.Instance.Close((int)args[0]);
            return null;
        }

        private static object FileFlush(object[] args)
        {
            FileSessionRegistry.Instance.Flush((int)args[0]);
            return null;
        }

        private static object FileOpenC(object[] args)
        {
            // System.Convert.ToChar accepts a boxed char, an int code or a one-character string,
            // so 44 gives ','.
            return FileSessionRegistry.Instance.Open((string)args[0], (int)args[1], System.Convert.ToChar(args[2]));
        }

        private static object FileOpenS(object[] args)
        {
            // Only the first character of the delimiter string is used. An empty string throws.
            return FileSessionRegistry.Instance.Open((string)args[0], (int)args[1], ((string)args[2])[0]);
        }

        private static object FileOpen(object[] args)
        {
            // With no delimiter given, ';' is used.
            return FileSessionRegistry.Instance.Open((string)args[0], (int)args[1], ';');
        }

        private static object FileOpenSS(object[] args)
        {
            // This overload always opens with mode 3.
            return FileSessionRegistry.Instance.Open((string)args[0], 3, System.Convert.ToChar((string)args[1]));
        }

        private static object FileReadNumber(object[] args)
        {
            return FileSessionRegistry.Instance.ReadNumber((int)args[0]);
        }

        private static object FileReadString(object[] args)
        {
            // A size of 0 is passed for the read.
            return FileSessionRegistry.Instance.Read((int)args[0], 0);
        }

        private static object FileReadStringCount(object[] args)
        {
            // The count is passed through as given, in the same slot where FileReadString passes
            // 0.
            return FileSessionRegistry.Instance.Read((int)args[0], (int)args[1]);
        }

        private static object FileSeek(object[] args)
        {
            // Whatever Seek returns is dropped here, while FileSeekXml passes it back to the
            // script.
            FileSessionRegistry.Instance.Seek((int)args[0], (int)args[1], (int)args[2]);
            return null;
        }

        private static object FileSize(object[] args)
        {
            return FileSessionRegistry.Instance.Size((int)args[0]);
        }

        private static object FileTell(object[] args)
        {
            return FileSessionRegistry.Instance.GetFileOffset((int)args[0]);
        }

        private static object FileReadDouble(object[] args)
        {
            // The last argument is false here and true in FileReadInteger. That flag is the only
            // difference between the two calls.
            return FileSessionRegistry.Instance.Read((int)args[0], (int)args[1], false);
        }

        private static object FileReadInteger(object[] args)
        {
            return FileSessionRegistry.Instance.Read((int)args[0], (int)args[1], true);
        }

        private static object IsFileEnd(object[] args)
        {
            return FileSessionRegistry.Instance.EofReached((int)args[0]);
        }

        private static object IsFileLineEnd(object[] args)
        {
            return FileSessionRegistry.Instance.EoLnReached((int)args[0]);
        }

        private static object FileWriteDouble(object[] args)
        {
            // Same split as the reads: false for the double writer and true for the int writer,
            // with the size in the third slot.
            return FileSessionRegistry.Instance.Write((int)args[0], (double)args[1], (int)args[2], false);
        }

        private static object FileWriteInt(object[] args)
        {
            return FileSessionRegistry.Instance.Write((int)args[0], (int)args[1], (int)args[2], true);
        }

        private static object FileWriteString(object[] args)
        {
            // This string overload always writes with a size of 0, while FileWriteStringXml passes
            // the script's size.
            return FileSessionRegistry.Instance.Write((int)args[0], (string)args[1], 0);
        }

        private static object FileWrite(object[] args)
        {
            // The whole argument array is passed with a start index of 1, so the handle in slot 0
            // is not written.
            return FileSessionRegistry.Instance.Write((int)args[0], args, 1);
        }
        
        private static object FileCSVWrite(object[] args)
        {
            // The handle may arrive boxed as an int or a double, and is truncated to an int.
            return FileSessionRegistry.Instance.Write((int)System.Convert.ToDouble(args[0]), args, 1);
        }
        
        /// <summary>
        /// Set current value of Infinity parameter
        /// </summary>
        /// <param name="args">One double value</param>
        private object set_Infinity(object[] args)
        {
            // The value of the assignment is returned, so the setter's result is the new Infinity.
            // args[0] must be a boxed double.
            return _infinity = (double)args[0];
        }

        /// <summary>
        /// Set current value of Epsilon parameter
        /// </summary>
        /// <param name="args">One double value</param>
        private object set_Epsilon(object[] args)
        {
            // A boxed int here throws InvalidCastException, so scripts must pass a double to set
            // Epsilon.
            return _epsilon = (double)args[0];
        }

        /// <summary>
        /// Set current value of ExecTimeLimit parameter
        /// </summary>
        /// <param name="args">One long=int value</param>
        private object set_ExecTimeLimit(object[] args)
        {
            long sTime;
            // The int argument is widened to long, and the same value is returned as the setter's
            // result.
            _mainProcessor.SetTimeoutMilliseconds(sTime = (int)args[0]);
            return sTime;
        }

        private object get_Infinity(object[] args)
        {
            return _infinity;
        }

        private object get_Epsilon(object[] args)
        {
            return _epsilon;
        }

        private object get_projname(object[] args)
        {
            // Read from the processor on each call rather than cached at construction.
            return _mainProcessor.ProjectName;
        }

        private object get_pauthor(object[] args)
        {
            return _mainProcessor.Author;
        }

        private object get_pcomments(object[] args)
        {
            return _mainProcessor.Comments;
        }

        private object get_pcompany(object[] args)
        {
            return _mainProcessor.Company;
        }

        private object get_pcopyrights(object[] args)
        {
            return _mainProcessor.Copyrights;
        }

        private object get_pdateofcreation(object[] args)
        {
            return _mainProcessor.GetDateOfCreation();
        }

        private object get_pexpdate(object[] args)
        {
            return _mainProcessor.GetExpirationTicks();
        }

        private object get_pistrial(object[] args)
        {
            return (_mainProcessor.GetExpirationTicks() > 0);
        }

        private object get_pprocflags(object[] args)
        {
            return _mainProcessor.GetExpirationTicks();
        }

        private object get_pinputcount(object[] args)
        {
            return _mainProcessor.InputCount;
        }

        private object get_ptype(object[] args)
        {
            return _mainProcessor.ProjectType;
        }

        /// <summary>
        /// Get current value of MaxExecutionTimeInSeconds parameter
        /// </summary>
        /// <param name="args">No parameter - Returns long=int value</param>
        private object get_ExecTimeLimit(object[] args)
        {
            // Reads the timeout from the processor at the time of the call.
            return _mainProcessor.GetTimeoutMilliseconds();
        }
        
        /// <summary>
        /// Represents the ratio of the circumference of a circle to its diameter, specified by the constant pi
        /// </summary>
        /// <returns>value of 'Pi'</returns>
        private static object get_PiValue(object[] args)
        {
            return Math.PI;
        }

        /// <summary>
        /// Represents the natural logarithmic base, specified by the constant, e
        /// </summary>
        /// <returns>value of 'e' that is the base of the natural logarithm</returns>
        private static object get_EValue(object[] args)
        {
            return Math.E;
        }

        private static object get_Now(object[] args)
        {
            // Local time as ticks. get_UTCNow below gives the UTC counterpart.
            return DateTime.Now.Ticks;
        }

        private static object get_UTCNow(object[] args)
        {
            return DateTime.UtcNow.Ticks;
        }

        private static object get_Today(object[] args)
        {
            // Ticks at local midnight of the current day, the same value get_Date returns.
            return DateTime.Today.Ticks;
        }

        private static object get_Day(object[] args)
        {
            // Each field getter calls DateTime.Now separately, so reading Hour and then Minute
            // across a minute boundary can mix two instants.
            return DateTime.Now.Day;
        }

        private static object get_Month(object[] args)
        {
            return DateTime.Now.Month;
        }

        private static object get_Year(object[] args)
        {
            return DateTime.Now.Year;
        }

        private static object get_Hour(object[] args)
        {
            return DateTime.Now.Hour;
        }

        private static object get_Minute(object[] args)
        {
            return DateTime.Now.Minute;
        }

        private static object get_Second(object[] args)
        {
            return DateTime.Now.Second;
        }

        private static object get_Date(object[] args)
        {
            DateTime dt = DateTime.Now;
            return dt.Date.Ticks;
        }

        private static object get_Time(object[] args)
        {
            // Ticks since local midnight, always less than one day's worth.
            return DateTime.Now.TimeOfDay.Ticks;
        }

        private static object get_DayOfWeek(object[] args)
        {
            // Returns the DayOfWeek enum, not an int, the same as GetDayOfWeek.
            return DateTime.Now.DayOfWeek;
        }

        private static object get_DayOfYear(object[] args)
        {
            return DateTime.Now.DayOfYear;
        }
        
        private object ContainsStoredValue(object[] args)
        {
            var valueName = (string)args[0];
	        // A linear scan over the shared list, so the cost grows with the number of stored
	        // values.
	        foreach (CacheEntry t in sgStoredListValues)
	        {
	            // Names are matched exactly and case-sensitively, and the first match wins.
	            if (t.Name == valueName)
	                return true;
	        }

	        return false;
        }

		private object GetStoredValue(object[] args)
		{
			string	valueName  = ( string ) args[ 0 ];
			// The first match wins. A null result means no entry has that name.
			foreach( CacheEntry sv in sgStoredListValues )
				if( sv.Name == valueName )
					return sv.Value;
			return null;
		}

		private object SetStoredValue(object[] args)
		{
			string	valueName  = ( string ) args[0];
			// The value is cast to string, so a boxed number throws InvalidCastException.
			string	valueValue = ( string ) args[1];

			// An existing name is updated in place, so this method never adds a second entry with
			// the same name.
			for(int i = 0; i < sgStoredListValues.Count; i++)
				if( sgStoredListValues[i].Name == valueName )
				{
					// The entry is written back into the list, so the update holds even if
					// CacheEntry is a value type.
					CacheEntry sv = sgStoredListValues[i];
					sv.Value=valueValue;
			        sgStoredListValues[i] = sv;
			        // The return value is the entry's Time in ticks after the update.
			        return sv.Time.Ticks;
				}    

			// New names are appended, so the list order is the insertion order that
			// StoredValueName indexes into.
			CacheEntry newv = new CacheEntry( valueName, valueValue );
			// Added at the end, so a new name gets index Count-1 for StoredValueName.
			sgStoredListValues.Add( newv );
			return newv.Time.Ticks;
		}

		private object DeleteStoredValue(object[] args)
		{
			string valueName = ( string ) args[0];

			// Removing an entry moves every later entry down one index, so StoredValueName results
			// change after a delete.
			for(int i = 0; i < sgStoredListValues.Count; i++)
				if( sgStoredListValues[i].Name == valueName )
				{
					// Only the first entry with that name is removed.
					sgStoredListValues.RemoveAt( i );			
					return true;
				}
			return false;
		}

		private object ClearStorage(object[] args)
		{			
			// Empties the static list, so every instance loses its stored values, not just this
			// one.
			sgStoredListValues.Clear();
			return null;
		}

        [XMLDescriptor("  <function name=\"Cross\" type=\"Boolean\" comment=\"Group: General; Type: All; Function is used to check of crossing of two values;\">    <arg name=\"variable1\" type=\"String\" size=\"0\" mode=\"ParamByVal\" comment=\"system.Cross.String.Boolean.String.A1\" />    <arg name=\"isAbove\" type=\"Boolean\" size=\"0\" mode=\"ParamByVal\" comment=\"system.Cross.String.Boolean.String.A2\" />    <arg name=\"variable2\" type=\"String\" size=\"0\" mode=\"ParamByVal\" comment=\"system.Cross.String.Boolean.String.A3\" />  </function>")]
        private object CrossXml(object[] args)
        {
            // Same body as InvokeCross. This copy carries the attribute, so it is the one the
            // platform path registers.
            return Cross((string)args[0], (bool)args[1], (string)args[2]);
        }

        [XMLDescriptor("  <function name=\"GetGlobalVariableHistoryString\" type=\"String\" comment=\"Group: General; Type: All; Returns a value of the given variable specified bars back;\">    <arg name=\"name\" type=\"String\" size=\"0\" mode=\"ParamByVal\" />    <arg name=\"barsAgo\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />  </function>")]
        [XMLDescriptor("  <function name=\"GetGlobalVariableHistoryBoolean\" type=\"Boolean\" comment=\"Group: General; Type: All; Returns a value of the given variable specified bars back;\">    <arg name=\"name\" type=\"String\" size=\"0\" mode=\"ParamByVal\" />    <arg name=\"barsAgo\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />  </function>")]
        [XMLDescriptor("  <function name=\"GetGlobalVariableHistoryDouble\" type=\"Double\" comment=\"Group: General; Type: All; Returns a value of the given variable specified bars back;\">    <arg name=\"name\" type=\"String\" size=\"0\" mode=\"ParamByVal\" />    <arg name=\"barsAgo\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />  </function>")]
        [XMLDescriptor("  <function name=\"GetGlobalVariableHistoryInt\" type=\"Int\" comment=\"Group: General; Type: All; Returns a value of the given variable specified bars back;\">    <arg name=\"name\" type=\"String\" size=\"0\" mode=\"ParamByVal\" />    <arg name=\"barsAgo\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />  </function>")]
        private object GetGlobalVariableHistory(object[] args)
        {
            // Uses the same ProjectName.name key form as Cross.
            string name = _mainProcessor.ProjectName + "." + (string)args[0];
            int barsAgo = (int)args[1];
            // barsAgo 0 is the newest frame.
            Hashtable frame = _mainProcessor.GetHistory(barsAgo);
            // If the requested history frame does not exist, the current frame 0 is read instead.
            // A negative barsAgo gets no such fallback.
            if (frame == null && barsAgo > 0)
                frame = _mainProcessor.GetHistory(0);
            // A name missing from the frame gives null from the Hashtable indexer rather than
            // throwing.
            if (frame != null)
                return frame[name];
            return null;
        }

        [XMLDescriptor("  <function name=\"SetGlobalVariableHistory\" type=\"Boolean\" comment=\"Group: General; Type: All; Sets a new value for global variable into the newest history block;\">    <arg name=\"name\" type=\"String\" size=\"0\" mode=\"ParamByVal\" />    <arg name=\"value\" type=\"String\" size=\"0\" mode=\"ParamByVal\" />  </function>")]
        [XMLDescriptor("  <function name=\"SetGlobalVariableHistory\" type=\"Boolean\" comment=\"Group: General; Type: All; Sets a new value for global variable into the newest history block;\">    <arg name=\"name\" type=\"String\" size=\"0\" mode=\"ParamByVal\" />    <arg name=\"value\" type=\"Double\" size=\"0\" mode=\"ParamByVal\" />  </function>")]
        [XMLDescriptor("  <function name=\"SetGlobalVariableHistory\" type=\"Boolean\" comment=\"Group: General; Type: All; Sets a new value for global variable into the newest history block;\">    <arg name=\"name\" type=\"String\" size=\"0\" mode=\"ParamByVal\" />    <arg name=\"value\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />  </function>")]
        [XMLDescriptor("  <function name=\"SetGlobalVariableHistory\" type=\"Boolean\" comment=\"Group: General; Type: All; Sets a new value for global variable into the newest history block;\">    <arg name=\"name\" type=\"String\" size=\"0\" mode=\"ParamByVal\" />    <arg name=\"value\" type=\"Boolean\" size=\"0\" mode=\"ParamByVal\" />  </function>")]
        private object SetGlobalVariableHistory(object[] args)
        {
            // The four descriptors share this one method. The value is stored as it was boxed, so
            // its runtime type is whatever the script passed in.
            string name = _mainProcessor.ProjectName + "." + (string)args[0];
            // Writes always go to the newest frame. The result is false only when that frame is
            // missing.
            Hashtable frame = _mainProcessor.GetHistory(0);
            if (frame != null)
                frame[name] = args[1];
            return frame != null;
        }

        [XMLDescriptor("  <function name=\"ContainsStoredValue\" type=\"Boolean\" comment=\"Group: General; Type: All; Returns true if storage contains a mapping for the specified key;\">    <arg name=\"key\" type=\"String\" size=\"0\" mode=\"ParamByVal\" comment=\"system.ContainsStoredValue.String.A1\" />  </function>")]
        private object ContainsStoredValueXml(object[] args)
        {
            // Forwards the same array, so the argument rules of ContainsStoredValue apply here
            // too.
            return ContainsStoredValue(args);
        }

        [XMLDescriptor("  <function name=\"GetStoredValue\" type=\"String\" comment=\"Group: General; Type: All; Returns the value to which the specified key is mapped in storage, or null if the storage contains no mapping for this key;\">    <arg name=\"key\" type=\"String\" size=\"0\" mode=\"ParamByVal\" comment=\"system.GetStoredValue.String.A1\" />  </function>")]
        private object GetStoredValueXml(object[] args)
        {
            return GetStoredValue(args);
        }

        [XMLDescriptor("  <function name=\"SetStoredValue\" type=\"DateTime\" comment=\"Group: General; Type: All; Associates the specified value with the specified key in storage;\">    <arg name=\"key\" type=\"String\" size=\"0\" mode=\"ParamByVal\" comment=\"system.SetStoredValue.String.String.A1\" />    <arg name=\"value\" type=\"String\" size=\"0\" mode=\"ParamByVal\" comment=\"system.SetStoredValue.String.String.A2\" />  </function>")]
        private object SetStoredValueXml(object[] args)
        {
            return SetStoredValue(args);
        }

        [XMLDescriptor("  <function name=\"DeleteStoredValue\" type=\"Boolean\" comment=\"Group: General; Type: All; Removes the mapping for this key from this map if present;\">    <arg name=\"key\" type=\"String\" size=\"0\" mode=\"ParamByVal\" comment=\"system.DeleteStoredValue.String.A1\" />  </function>")]
        private object DeleteStoredValueXml(object[] args)
        {
            return DeleteStoredValue(args);
        }

        [XMLDescriptor("<function name=\"ClearStorage\" type=\"Void\" comment=\"Group: General; Type: All; Removes all mappings from storage;\" />")]
        private object ClearStorageXml(object[] args)
        {
            // Same effect as ClearStorage: the shared list is emptied for every instance.
            sgStoredListValues.Clear();
            return null;
        }

        [XMLDescriptor("  <function name=\"StoredValueName\" type=\"String\" comment=\"Group: General; Type: All; The function returns the name of a global variable by its index in the list of global variables;\">    <arg name=\"index\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" comment=\"system.DeleteStoredValue.String.A1\" />  </function>")]
        private object StoredValueName(object[] args)
        {
            // The index follows the list order. Any value outside 0..Count-1 throws.
            return sgStoredListValues[(int)args[0]].Name;
        }

        [XMLDescriptor("<function name=\"StorageCount\" type=\"Int\" comment=\"Group: General; Type: All; The function returns the total count of global variables;\" />")]
        private object StorageCount(object[] args)
        {
            // Counts the entries in the shared list, so values stored through other instances are
            // included.
            return sgStoredListValues.Count;
        }

        [XMLDescriptor("<variable name=\"Pi\" type=\"Double\" value=\"0.0\" struct=\"Scalar\" size=\"0\" comment=\"Group: Math; Type: All; Represents the ratio of the circumference of a circle to its diameter, specified by the constant pi\" />")]
        private static object PiXml(object[] args)
        {
            // Returns the constant Math.PI on every read.
            return Math.PI;
        }

        [XMLDescriptor("<variable name=\"E\" type=\"Double\" value=\"0.0\" struct=\"Scalar\" size=\"0\" comment=\"Group: Math; Type: All; Represents the natural logarithmic base, specified by the constant, e\" />")]
        private static object EXml(object[] args)
        {
            return Math.E;
        }

        [XMLDescriptor("  <function name=\"MathIsNaN\" type=\"Boolean\" openParams=\"False\" comment=\"Group: Math; Type: All; Returns a value indicating whether the specified number evaluates to a value that is not a number;\" >    <arg name=\"value\" type=\"Double\" size=\"0\" mode=\"ParamByVal\" />  </function>")]
        private static object MathIsNaN(object[] args)
        {
            return double.IsNaN((double)args[0]);
        }

        [XMLDescriptor("  <function name=\"MathIsInfinity\" type=\"Boolean\" openParams=\"False\" comment=\"Group: Math; Type: All; Returns a value indicating whether the specified number evaluates to negative or positive infinity;\" >    <arg name=\"value\" type=\"Double\" size=\"0\" mode=\"ParamByVal\" />  </function>")]
        private static object MathIsInfinity(object[] args)
        {
            return double.IsInfinity((double)args[0]);
        }

        [XMLDescriptor("  <function name=\"MathSin\" type=\"Double\" openParams=\"False\" comment=\"Group: Math; Type: All; Returns the sine of the specified angle;\" >    <arg name=\"angle\" type=\"Double\" size=\"0\" mode=\"ParamByVal\" />  </function>")]
        private static object MathSinXml(object[] args)
        {
            return Math.Sin((double)args[0]);
        }

        [XMLDescriptor("  <function name=\"MathPow\" type=\"Double\" openParams=\"False\" comment=\"Group: Math; Type: All; Returns a specified number raised to the specified power;\" >    <arg name=\"number\" type=\"Double\" size=\"0\" mode=\"ParamByVal\" />    <arg name=\"power\" type=\"Double\" size=\"0\" mode=\"ParamByVal\" />  </function>")]
        private static object MathPowXml(object[] args)
        {
            return Math.Pow((double)args[0], (double)args[1]);
        }

        [XMLDescriptor("  <function name=\"IsEqual\" type=\"Boolean\" openParams=\"False\" comment=\"Group: Math; Type: All; Returns true if two numbers differ by less than Epsilon;\" >    <arg name=\"value1\" type=\"Double\" size=\"0\" mode=\"ParamByVal\" />    <arg name=\"value2\" type=\"Double\" size=\"0\" mode=\"ParamByVal\" />  </function>")]
        private object IsEqualXml(object[] args)
        {
            // For example, with the default epsilon of 1e-13, 0.1 + 0.2 and 0.3 differ by about
            // 5.6e-17, so IsEqual returns true.
            return Math.Abs((double)args[0] - (double)args[1]) < _epsilon;
        }

        [XMLDescriptor("  <function name=\"MathArcsin\" type=\"Double\" openParams=\"False\" comment=\"Group: Math; Type: All; Returns the angle whose sine is the specified number;\" >    <arg name=\"number\" type=\"Double\" size=\"0\" mode=\"ParamByVal\" />  </function>")]
        private static object MathArcsinXml(object[] args)
        {
            return Math.Asin((double)args[0]);
        }

        [XMLDescriptor("  <function name=\"MathRound\" type=\"Double\" openParams=\"False\" comment=\"Group: Math; Type: All; Returns the specified number rounded to the specified number of digits;\" >    <arg name=\"value\" type=\"Double\" size=\"0\" mode=\"ParamByVal\" />    <arg name=\"precision\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />  </function>")]
        private static object MathRoundXml(object[] args)
        {
            // The digit count must be from 0 to 15, the same as MathRoundDoubleInt.
            return Math.Round((double)args[0], (int)args[1]);
        }

        [XMLDescriptor("  <function name=\"MathMod\" type=\"Double\" openParams=\"False\" comment=\"Group: Math; Type: All; Returns the remainder of division;\" >    <arg name=\"value1\" type=\"Double\" size=\"0\" mode=\"ParamByVal\" />    <arg name=\"value2\" type=\"Double\" size=\"0\" mode=\"ParamByVal\" />  </function>")]
        private static object MathModXml(object[] args)
        {
            // A divisor of 0 gives NaN, and the sign of the result follows the dividend.
            return (double)args[0] % (double)args[1];
        }

        [XMLDescriptor("  <function name=\"MathLog\" type=\"Double\" openParams=\"False\" comment=\"Group: Math; Type: All; Returns the logarithm of a specified number in a specified base;\" >    <arg name=\"number\" type=\"Double\" size=\"0\" mode=\"ParamByVal\" />    <arg name=\"base\" type=\"Double\" size=\"0\" mode=\"ParamByVal\" />  </function>")]
        private static object MathLogXml(object[] args)
        {
            return Math.Log((double)args[0], (double)args[1]);
        }

        [XMLDescriptor("  <function name=\"MathFloor\" type=\"Int\" openParams=\"False\" comment=\"Group: Math; Type: All; Calculates the integral part of a specified number;\" >    <arg name=\"value\" type=\"Double\" size=\"0\" mode=\"ParamByVal\" />  </function>")]
        private static object MathFloorXml(object[] args)
        {
            // Truncation goes toward zero, so -1.5 gives -1, not -2 as Math.Floor would.
            return (int)Math.Truncate((double)args[0]);
        }

        [XMLDescriptor("<function name=\"MathSrand\" type=\"Void\" comment=\"Group: Math; Type: All; Initializes randomizer using a time-dependent default seed value\" />")]
        private object MathSrandXml(object[] args)
        {
            // Same as MathSrand on the key-table path: the generator is replaced with a
            // clock-seeded one.
            rnd = new Random();
            return null;
        }

        [XMLDescriptor("  <function name=\"MathSrand\" type=\"Void\" comment=\"Group: Math; Type: All; Initializes randomizer using the specified seed value\" >    <arg name=\"seed\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />  </function>")]
        private object MathSrandSeedXml(object[] args)
        {
            // A fixed seed makes later MathRand results repeat from run to run.
            rnd = new Random((int)args[0]);
            return null;
        }

        [XMLDescriptor("<function name=\"MathRand\" type=\"Double\" comment=\"Group: Math; Type: All; Returns a random number between 0.0 and 1.0\" />")]
        private object MathRandXml(object[] args)
        {
            // If there is no generator, the result is 0.0 instead of a NullReferenceException.
            return rnd != null ? rnd.NextDouble() : 0.0;
        }

        [XMLDescriptor("  <function name=\"MathRand\" type=\"Int\" comment=\"Group: Math; Type: All; Returns a nonnegative random number less than the specified maximum\" >    <arg name=\"maxValue\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />  </function>")]
        private object MathRandMaxXml(object[] args)
        {
            // A negative maximum throws ArgumentOutOfRangeException, and a maximum of 0 or 1
            // always gives 0.
            return rnd != null ? rnd.Next((int)args[0]) : 0;
        }

        [XMLDescriptor("  <function name=\"MathRand\" type=\"Double\" comment=\"Group: Math; Type: All; Returns a random number within a specified range\" >    <arg name=\"minValue\" type=\"Double\" size=\"0\" mode=\"ParamByVal\" />    <arg name=\"maxValue\" type=\"Double\" size=\"0\" mode=\"ParamByVal\" />  </function>")]
        private object MathRandRangeXml(object[] args)
        {
            // For example, min 10, max 20 and a draw of 0.25 give 12.5.
            return rnd.NextDouble() * ((double)args[1] - (double)args[0]) + (double)args[0];
        }

        [XMLDescriptor("<function name=\"SumList\" openParams=\"True\" type=\"Double\" comment=\"Group: Math; Type: All; Returns the sum of all given numeric arguments\" />")]
        [XMLDescriptor("<function name=\"MathSum\" openParams=\"True\" type=\"Double\" comment=\"Group: Math; Type: All; Returns the sum of all given numeric arguments\" />")]
        private static object MathSumXml(object[] args)
        {
            // SumList and MathSum both map here. See MathSumC for how each argument is converted.
            return MathSumC(args);
        }

        [XMLDescriptor("<function name=\"MathAvgList\" openParams=\"True\" type=\"Double\" comment=\"Group: Math; Type: All; Returns the average value for all given numeric arguments\" />")]
        [XMLDescriptor("<function name=\"AvgList\" openParams=\"True\" type=\"Double\" comment=\"Group: Math; Type: All; Returns the average value for all given numeric arguments\" />")]
        private static object MathAvgListXml(object[] args)
        {
            // With no arguments the result is 0.0.
            return args.Length > 0 ? MathSumC(args) / args.Length : 0.0;
        }

        [XMLDescriptor("  <function name=\"NthMaxList\" openParams=\"True\" type=\"Double\" comment=\"Group: Math; Type: All; Returns element by index from arguments that were sorted in ascenting\" >    <arg name=\"index\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />  </function>")]
        [XMLDescriptor("  <function name=\"MathMaxFromList\" openParams=\"True\" type=\"Double\" comment=\"Group: Math; Type: All; Returns element by index from arguments that were sorted in ascenting\" >    <arg name=\"index\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />  </function>")]
        private static object MathMaxFromListXml(object[] args)
        {
            // Sort leaves the rank in args[0], which the next line unboxes as an int. A boxed
            // double rank throws InvalidCastException.
            double[] values = Sort(ref args);
            // Same ranking as MathMaxFromListDouble, but the rank must already be boxed as an int
            // here.
            return values[values.Length - (int)args[0]];
        }

        [XMLDescriptor("  <function name=\"MathMinFromList\" openParams=\"True\" type=\"Double\" comment=\"Group: Math; Type: All; Returns element by index from arguments that were sorted in descenting\" >    <arg name=\"index\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />  </function>")]
        [XMLDescriptor("  <function name=\"NthMinList\" openParams=\"True\" type=\"Double\" comment=\"Group: Math; Type: All; Returns element by index from arguments that were sorted in descenting\" >    <arg name=\"index\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />  </function>")]
        private static object MathMinFromListXml(object[] args)
        {
            double[] values = Sort(ref args);
            // Rank 1 gives the smallest value. For example, (2, 5, 1, 9) picks index 1 of [1, 5,
            // 9], which is 5.
            return values[(int)args[0] - 1];
        }

        [XMLDescriptor("  <function name=\"MaxList\" openParams=\"True\" type=\"Double\" comment=\"Group: Math; Type: All; Returns element by index from arguments that were sorted in ascenting\" />")]
        private static object MaxList(object[] args)
        {
            // The ArrayList copies the arguments, so the caller's array is left untouched. The
            // rank is inserted as an int literal, which the exact int unbox in MathMaxFromListXml
            // requires.
            ArrayList list = new ArrayList(args);
            // A leading rank of 1 is added, so MaxList returns the largest of the given arguments.
            list.Insert(0, 1);
            // For example, (4, 7, 2) becomes (1, 4, 7, 2). The sorted values are [2, 4, 7], and
            // index 3 - 1 gives 7.
            return MathMaxFromListXml(list.ToArray());
        }

        [XMLDescriptor("  <function name=\"MaxList2\" openParams=\"True\" type=\"Double\" comment=\"Group: Math; Type: All; Returns the highest value of the specified inputs\" />")]
        private static object MaxList2(object[] args)
        {
            ArrayList list = new ArrayList(args);
            // A rank of 2 gives the second largest value.
            list.Insert(0, 2);
            // For example, (4, 7, 2) with rank 2 gives index 3 - 2 = 1, which is 4. With a single
            // value the index is -1, and the call throws.
            return MathMaxFromListXml(list.ToArray());
        }

        [XMLDescriptor("  <function name=\"MinList\" openParams=\"True\" type=\"Double\" comment=\"Group: Math; Type: All; Returns the lowest value of the specified inputs\" />")]
        private static object MinList(object[] args)
        {
            ArrayList list = new ArrayList(args);
            // A rank of 1 gives the smallest value.
            list.Insert(0, 1);
            // For example, (4, 7, 2) gives index 0 of [2, 4, 7], which is 2.
            return MathMinFromListXml(list.ToArray());
        }

        [XMLDescriptor("  <function name=\"MinList2\" openParams=\"True\" type=\"Double\" comment=\"Group: Math; Type: All; Returns the second lowest value of the specified inputs\" />")]
        private static object MinList2(object[] args)
        {
            ArrayList list = new ArrayList(args);
            // A rank of 2 gives the second smallest value.
            list.Insert(0, 2);
            // Rank 2 gives index 1, so (4, 7, 2) gives 4. A single value throws, because index 1
            // is past the end.
            return MathMinFromListXml(list.ToArray());
        }

        [XMLDescriptor("\t<function name=\"BooleanToInt\" type=\"Int\" comment=\"Group: Convert; Type: All; Returns 1 for true arguments. Otherwise returns 0;\" >\t\t<arg name=\"value\" type=\"Boolean\" size=\"0\" mode=\"ParamByVal\" />\t</function>\t")]
        private static object BooleanToIntXml(object[] args)
        {
            return (bool)args[0] ? 1 : 0;
        }

        [XMLDescriptor("\t<function name=\"BooleanToString\" type=\"String\" comment=\"Group: Convert; Type: All; Returns string representation of the specified boolean value;\" >\t\t<arg name=\"value\" type=\"Boolean\" size=\"0\" mode=\"ParamByVal\" />\t</function>\t")]
        private static object BooleanToStringXml(object[] args)
        {
            return ((bool)args[0]).ToString();
        }

        [XMLDescriptor("\t<function name=\"IntToDouble\" type=\"Double\" comment=\"Group: Convert; Type: All; Convert int values to double values;\" >\t\t<arg name=\"value\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />\t</function>\t")]
        private static object IntToDoubleXml(object[] args)
        {
            return (double)(int)args[0];
        }

        [XMLDescriptor("\t<function name=\"StringToInt\" type=\"Int\" comment=\"Group: Convert; Type: All; Converts string integer to int datatype;\" >\t\t<arg name=\"value\" type=\"String\" size=\"0\" mode=\"ParamByVal\" />\t</function>\t")]
        private static object StringToIntXml(object[] args)
        {
            var stringValue = (string)args[0];
            // An empty string gives 0. Any other text that is not an integer throws.
            return stringValue == "" ? 0 : int.Parse(stringValue);
        }

        [XMLDescriptor("\t<function name=\"StringToDouble\" type=\"Double\" comment=\"Group: Convert; Type: All; Converts string floating-point numeric to double datatype;\" >\t\t<arg name=\"value\" type=\"String\" size=\"0\" mode=\"ParamByVal\" />\t</function>\t")]
        private static object StringToDoubleXml(object[] args)
        {
            return SharedHelper.ParseDouble((string)args[0]);
        }

        [XMLDescriptor("\t<function name=\"StringToBoolean\" type=\"Boolean\" comment=\"Group: Convert; Type: All; Converts string boolean value to boolean datatype;\" >\t\t<arg name=\"value\" type=\"String\" size=\"0\" mode=\"ParamByVal\" />\t</function>\t")]
        private static object StringToBooleanXml(object[] args)
        {
            // Same parsing rules as StringToBoolean.
            return bool.Parse((string)args[0]);
        }

        [XMLDescriptor("\t<function name=\"StringToDateTime\" type=\"DateTime\" comment=\"Group: Convert; Type: All; Converts string datetime value to datetime datatype;\" >\t\t<arg name=\"value\" type=\"String\" size=\"0\" mode=\"ParamByVal\" />\t</function>\t")]
        private static object StringToDateTimeXml(object[] args)
        {
            // A current-culture parse returned as ticks. The date-only and time-only variants
            // below make the same call.
            return DateTime.Parse((string)args[0]).Ticks;
        }

        [XMLDescriptor("\t<function name=\"StringToDate\" type=\"DateTime\" comment=\"Group: Convert; Type: All; Converts string datetime value to datetime datatype and reperesnts date only;\" >\t\t<arg name=\"value\" type=\"String\" size=\"0\" mode=\"ParamByVal\" />\t</function>\t")]
        private static object StringToDateXml(object[] args)
        {
            return DateTime.Parse((string)args[0]).Ticks;
        }

        [XMLDescriptor("\t<function name=\"StringToTime\" type=\"DateTime\" comment=\"Group: Convert; Type: All; Converts string datetime value to datetime datatype and reperesnts time only;\" >\t\t<arg name=\"value\" type=\"String\" size=\"0\" mode=\"ParamByVal\" />\t</function>\t")]
        private static object StringToTimeXml(object[] args)
        {
            return DateTime.Parse((string)args[0]).Ticks;
        }

        [XMLDescriptor("\t<function name=\"IntToString\" type=\"String\" comment=\"Group: Convert; Type: All; Converts int value to string;\" >\t\t<arg name=\"value\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />\t</function>\t")]
        private static object IntToStringXml(object[] args)
        {
            return ((int)args[0]).ToString();
        }

        [XMLDescriptor("\t<function name=\"DoubleToString\" type=\"String\" comment=\"Group: Convert; Type: All; Converts double value to string;\" >\t\t<arg name=\"value\" type=\"Double\" size=\"0\" mode=\"ParamByVal\" />\t</function>\t")]
        private static object DoubleToStringXml(object[] args)
        {
            // The current culture sets the decimal separator, as in DoubleToString.
            return ((double)args[0]).ToString(CultureInfo.CurrentCulture);
        }

        [XMLDescriptor("\t<function name=\"DoubleToString\" type=\"String\" comment=\"Group: Convert; Type: All; Converts double value to string with specified precision;\" >\t\t<arg name=\"value\" type=\"Double\" size=\"0\" mode=\"ParamByVal\" />       <arg name=\"precision\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />\t</function>\t")]
        private static object DoubleToStringPrecisXml(object[] args)
        {
            // Precision 0 gives no decimal point at all, so 7.25 gives "7".
            return ((double)args[0]).ToString("f" + (int)args[1], CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// This rounds, where DoubleToInt on the key table truncates, so 2.9 gives 3 here and 2
        /// there. A value outside int's range throws OverflowException.
        /// </summary>
        [XMLDescriptor("  <function name=\"DoubleToInt\" type=\"Int\" openParams=\"False\" comment=\"Group: Convert; Type: All; Converts the value of the specified double-precision floating point number to an equivalent signed integer;\" >    <arg name=\"value\" type=\"Double\" size=\"0\" mode=\"ParamByVal\" />  </function>")]
        private static object DoubleToIntXml(object[] args)
        {
            // Convert.ToInt32 rounds to nearest, with halves to even, so 2.5 gives 2 and 3.5 gives
            // 4.
            return System.Convert.ToInt32((double)args[0]);
        }

        [XMLDescriptor("\t<function name=\"CharToString\" type=\"String\" comment=\"Group: Convert; Type: All; Converts the character to a string;\" >\t\t<arg name=\"value\" type=\"Char\" size=\"0\" mode=\"ParamByVal\" />\t</function>")]
        private static object CharToStringXml(object[] args)
        {
            return ((char)args[0]).ToString();
        }

        [XMLDescriptor("\t<function name=\"DateTimeToString\" type=\"String\" comment=\"Group: Convert; Type: All; Converts the datetime to the string representation;\" >\t\t<arg name=\"value\" type=\"DateTime\" size=\"0\" mode=\"ParamByVal\" comment=\"system.DateTimeToString.DateTime.A1\" />\t</function>\t")]
        private static object DateTimeToStringXml(object[] args)
        {
            return new DateTime((long)args[0]).ToString();
        }

        [XMLDescriptor("\t<function name=\"TimeToStr\" type=\"String\" comment=\"Group: Convert; Type: All; Converts the time to the string representation;\" >\t\t<arg name=\"value\" type=\"Double\" size=\"0\" mode=\"ParamByVal\" comment=\"system.DateTimeToString.DateTime.A1\" />\t</function>\t")]
        private static object TimeToStrXml(object[] args)
        {
            return Convert.FormatTime((double)args[0]);
        }

        [XMLDescriptor("\t<function name=\"TimeToDouble\" type=\"Double\" comment=\"Group: Convert; Type: All; Converts the datetime to the double;\" >\t\t<arg name=\"value\" type=\"DateTime\" size=\"0\" mode=\"ParamByVal\" comment=\"system.DateTimeToString.DateTime.A1\" />\t</function>\t")]
        private static object TimeToDoubleXml(object[] args)
        {
            return Convert.DateTimeToTime(new DateTime((long)args[0]));
        }

        [XMLDescriptor("\t<function name=\"TimeToInt\" type=\"Int\" comment=\"Group: Convert; Type: All; Converts the datetime to the int;\" >\t\t<arg name=\"value\" type=\"DateTime\" size=\"0\" mode=\"ParamByVal\" comment=\"system.DateTimeToString.DateTime.A1\" />\t</function>\t")]
        private static object TimeToIntXml(object[] args)
        {
            return Convert.DateTimeToUnixInt(new DateTime((long)args[0]));
        }

        [XMLDescriptor("\t<function name=\"IntToTime\" type=\"DateTime\" comment=\"Group: Convert; Type: All; Converts the int to the datetime;\" >\t\t<arg name=\"value\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" comment=\"system.DateTimeToString.DateTime.A1\" />\t</function>\t")]
        private static object IntToTimeXml(object[] args)
        {
            return Convert.UnixIntToDateTime((int)args[0]).Ticks;
        }

        [XMLDescriptor("\t<function name=\"DateToLongString\" type=\"String\" comment=\"Group: Convert; Type: All; Converts the datetime to the string representation;\" >\t\t<arg name=\"value\" type=\"DateTime\" size=\"0\" mode=\"ParamByVal\" comment=\"system.DateTimeToString.DateTime.A1\" />\t</function>\t")]
        private static object DateToLongStringXml(object[] args)
        {
            return new DateTime((long)args[0]).ToLongDateString();
        }

        [XMLDescriptor("\t<function name=\"DateToShortString\" type=\"String\" comment=\"Group: Convert; Type: All; Converts the datetime to the string representation;\" >\t\t<arg name=\"value\" type=\"DateTime\" size=\"0\" mode=\"ParamByVal\" comment=\"system.DateTimeToString.DateTime.A1\" />\t</function>\t")]
        private static object DateToShortStringXml(object[] args)
        {
            return new DateTime((long)args[0]).ToShortDateString();
        }

        [XMLDescriptor("\t<function name=\"TimeToLongString\" type=\"String\" comment=\"Group: Convert; Type: All; Converts the datetime to the string representation;\" >\t\t<arg name=\"value\" type=\"DateTime\" size=\"0\" mode=\"ParamByVal\" comment=\"system.DateTimeToString.DateTime.A1\" />\t</function>\t")]
        private static object TimeToLongStringXml(object[] args)
        {
            return new DateTime((long)args[0]).ToLongTimeString();
        }

        [XMLDescriptor("\t<function name=\"TimeToShortString\" type=\"String\" comment=\"Group: Convert; Type: All; Converts the time to the string representation;\" >\t\t<arg name=\"value\" type=\"DateTime\" size=\"0\" mode=\"ParamByVal\" comment=\"system.DateTimeToString.DateTime.A1\" />\t</function>\t")]
        private static object TimeToShortStringXml(object[] args)
        {
            return new DateTime((long)args[0]).ToShortTimeString();
        }

        [XMLDescriptor("\t<function name=\"IntToColor\" type=\"Color\" comment=\"Group: Convert; Type: All; Converts the integer to the color datatype;\" >\t\t<arg name=\"value\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" comment=\"system.IntToColor.Int.A1\" />\t</function>\t")]
        private static object IntToColorXml(object[] args)
        {
            // The int is returned as it is, since colors travel as ARGB ints on this path.
            return (int)args[0];
        }

        [XMLDescriptor("\t<function name=\"ColorToInt\" type=\"Int\" comment=\"Group: Convert; Type: All; Converts the color datatype to the integer;\" >\t\t<arg name=\"value\" type=\"Color\" size=\"0\" mode=\"ParamByVal\" comment=\"system.ColorToInt.Color.A1\" />\t</function>\t")]
        private static object ColorToIntXml(object[] args)
        {
            // Colors travel as ARGB ints on this path, so the value comes back as it was given. A
            // boxed Color throws InvalidCastException here.
            return (int)args[0];
        }

        [XMLDescriptor("  <function name=\"DateTimeToInt\" type=\"Int\" comment=\"Group: Convert; Type: All; Converts the datetime value to the integer;\">    <arg name=\"time\" type=\"DateTime\" size=\"0\" mode=\"ParamByVal\" comment=\"system.TimeToInt.DateTime.A1\" />  </function>")]
        private static object DateTimeToInt(object[] args)
        {
            return TicksConverter.TicksToInt((long)args[0]);
        }

        [XMLDescriptor("  <function name=\"IntToDateTime\" type=\"DateTime\" comment=\"Group: Convert; Type: All; Converts the integer value to the datatime type;\">    <arg name=\"time\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" comment=\"system.IntToTime.Int.A1\" />  </function>")]
        private static object IntToDateTime(object[] args)
        {
            return TicksConverter.IntToTicks((int)args[0]);
        }

        [XMLDescriptor("  <function name=\"CharToInt\" type=\"Int\" comment=\"Group: Convert; Type: All; Converts the character value to the integer;\">    <arg name=\"symbol\" type=\"Char\" size=\"0\" mode=\"ParamByVal\" comment=\"system.CharToInt.Char.A1\" />  </function>")]
        private static object CharToIntXml(object[] args)
        {
            return System.Convert.ToInt32((char)args[0]);
        }

        [XMLDescriptor("  <function name=\"IntToChar\" type=\"Char\" comment=\"Group: Convert; Type: All; Converts the integer to the character;\">    <arg name=\"code\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" comment=\"system.IntToChar.Int.A1\" />  </function>")]
        private static object IntToCharXml(object[] args)
        {
            return System.Convert.ToChar((int)args[0]);
        }

        [XMLDescriptor("  <function name=\"DateToFormatedInt\" type=\"Int\" comment=\"Group: Convert; Type: All; Converts the PTL-date to the EasyLanguage-date;\">    <arg name=\"code\" type=\"DateTime\" size=\"0\" mode=\"ParamByVal\" comment=\"system.IntToChar.Int.A1\" />  </function>")]
        private static object DateToFormatedIntXml(object[] args)
        {
            return Convert.DateToEraInt(new DateTime((long)args[0]));
        }

        [XMLDescriptor("  <function name=\"DateFromFormatedInt\" type=\"DateTime\" comment=\"Group: Convert; Type: All; Converts the EasyLanguage-date to the PTL-date;\">    <arg name=\"code\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" comment=\"system.IntToChar.Int.A1\" />  </function>")]
        private static object DateFromFormatedIntXml(object[] args)
        {
            return Convert.EraIntToDate((int)args[0]).Ticks;
        }

        [XMLDescriptor("  <function name=\"TimeToFormatedInt\" type=\"Int\" comment=\"Group: Convert; Type: All; Converts the PTL-time to the EasyLanguage-time;\">    <arg name=\"code\" type=\"DateTime\" size=\"0\" mode=\"ParamByVal\" comment=\"system.IntToChar.Int.A1\" />  </function>")]
        private static object TimeToFormatedIntXml(object[] args)
        {
            return Convert.DateTimeToHourMinuteInt(new DateTime((long)args[0]));
        }

        [XMLDescriptor("  <function name=\"TimeFromFormatedInt\" type=\"DateTime\" comment=\"Group: Convert; Type: All; Converts the EasyLanguage-time to the PTL-time;\">    <arg name=\"code\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" comment=\"system.IntToChar.Int.A1\" />  </function>")]
        private static object TimeFromFormatedIntXml(object[] args)
        {
            return Convert.HourMinuteIntToDateTime((int)args[0]).Ticks;
        }

        [XMLDescriptor("  <function name=\"DateToJulianDate\" type=\"Int\" comment=\"Group: Convert; Type: All; Returns the number of days for specified .Net datetime in Julian calendar;\">    <arg name=\"time\" type=\"DateTime\" size=\"0\" mode=\"ParamByVal\" comment=\"system.DateToJulianDate.DateTime.A1\" />  </function>")]
        private static object DateToJulianDateXml(object[] args)
        {
            // This path works on the raw ticks through TicksConverter, while the key-table
            // DateToJulianDate goes through Convert.DateToDayNumber. The two are separate helpers.
            return TicksConverter.TicksToJulian((long)args[0]);
        }

        [XMLDescriptor("  <function name=\"DateFromJulianDate\" type=\"DateTime\" comment=\"Group: Convert; Type: All; Return the .Net time for specified number of days in Jilian calendar;\">    <arg name=\"time\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" comment=\"system.DateToJulianDate.DateTime.A1\" />  </function>")]
        private static object DateFromJulianDateXml(object[] args)
        {
            return TicksConverter.JulianToTicks((int)args[0]);
        }

        [XMLDescriptor("\t<function name=\"StringGetChar\" type=\"Char\" comment=\"Group: Strings; Type: All; Returns the character in the specified position from the string;\" >\t\t<arg name=\"baseString\" type=\"String\" size=\"0\" mode=\"ParamByVal\" />\t\t<arg name=\"index\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />\t</function>\t")]
        private static object StringGetCharXml(object[] args)
        {
            // An index outside the string throws IndexOutOfRangeException.
            return ((string)args[0])[(int)args[1]];
        }

        [XMLDescriptor("\t<function name=\"StringLength\" type=\"Int\" comment=\"Group: Strings; Type: All; Returns the number of characters in the string;\" >\t\t<arg name=\"baseString\" type=\"String\" size=\"0\" mode=\"ParamByVal\" />\t</function>\t")]
        private static object StringLengthXml(object[] args)
        {
            return ((string)args[0]).Length;
        }

        [XMLDescriptor("\t<function name=\"StringSetChar\" type=\"String\" comment=\"Group: Strings; Type: All; Replaces the character in the specified position of the string with the new character,and returns the new string;\" >\t\t<arg name=\"baseString\" type=\"String\" size=\"0\" mode=\"ParamByVal\" />\t\t<arg name=\"index\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />\t\t<arg name=\"newChar\" type=\"Char\" size=\"0\" mode=\"ParamByVal\" />\t</function>\t")]
        private static object StringSetCharXml(object[] args)
        {
            // Uses the same bounds-checked SetChar as the key table, so an out-of-range index
            // returns the string unchanged.
            return SetChar((string)args[0], (int)args[1], (char)args[2]);
        }

        [XMLDescriptor("\t<function name=\"StringToUpper\" type=\"String\" comment=\"Group: Strings; Type: All; Converts the string to uppercase, and returns the resulting string;\" >\t\t<arg name=\"baseString\" type=\"String\" size=\"0\" mode=\"ParamByVal\" />\t</function>\t")]
        private static object StringToUpperXml(object[] args)
        {
            return ((string)args[0]).ToUpper();
        }

        [XMLDescriptor("\t<function name=\"StringToLower\" type=\"String\" comment=\"Group: Strings; Type: All; Converts the string to lowercase, and returns the resulting string;\" >\t\t<arg name=\"baseString\" type=\"String\" size=\"0\" mode=\"ParamByVal\" />\t</function>\t")]
        private static object StringToLowerXml(object[] args)
        {
            return ((string)args[0]).ToLower();
        }

        [XMLDescriptor("\t<function name=\"StringCompare\" type=\"Int\" comment=\"Group: Strings; Type: All; Compares two strings lexicographically;\" >\t\t<arg name=\"value\" type=\"String\" size=\"0\" mode=\"ParamByVal\" />\t\t<arg name=\"value1\" type=\"String\" size=\"0\" mode=\"ParamByVal\" />\t</function>\t")]
        private static object StringCompareXml(object[] args)
        {
            return ((string)args[0]).CompareTo((string)args[1]);
        }

        [XMLDescriptor("<function name=\"StringConcatenate\" type=\"String\" openParams=\"True\" comment=\"Group: Strings; Type: All; Forms a string of the data passed and returns it.;\" />")]
        private static object StringConcatenate(object[] args)
        {
            // For example, ("a", 1, true) gives "a1True". A null argument throws
            // NullReferenceException at ToString.
            string result = "";
            // Each argument's ToString is used, so the formatting follows the current culture.
            for (int i = 0; i < args.Length; i++)
                result += args[i].ToString();
            return result;
        }

        [XMLDescriptor("<variable name=\"Now\" type=\"DateTime\" value=\"0\" struct=\"Scalar\" size=\"0\" comment=\"Group: DateTime; Type: All; Represents the current date and time on this computer in milliseconds, expressed as the local time\" />")]
        private static object NowXml(object[] args)
        {
            return DateTime.Now.Ticks;
        }

        [XMLDescriptor("<variable name=\"UTCNow\" type=\"DateTime\" value=\"0\" struct=\"Scalar\" size=\"0\" comment=\"Group: DateTime; Type: All; Represents the current date and time on this computer in milliseconds, expressed as the UTC\" />")]
        private static object UTCNowXml(object[] args)
        {
            return DateTime.UtcNow.Ticks;
        }

        [XMLDescriptor("\t<function name=\"CompareDateTime\" type=\"Int\" comment=\"Group: DateTime; Type: All; Compares two dates and times and returns 0 if they are the same, -1 if the first one is earlier than the first one, and 1 if the first one is later\" >\t\t<arg name=\"value1\" type=\"DateTime\" size=\"0\" mode=\"ParamByVal\" comment=\"system.CompareDT.DateTime.DateTime.A1\" />\t\t<arg name=\"value2\" type=\"DateTime\" size=\"0\" mode=\"ParamByVal\" comment=\"system.CompareDT.DateTime.DateTime.A2\" />\t</function>\t")]
        private static object CompareDateTime(object[] args)
        {
            DateTime first = new DateTime((long)args[0]);
            DateTime second = new DateTime((long)args[1]);
            // Unlike CompareDT, this compares the full tick value, including sub-second parts.
            return first.CompareTo(second);
        }

        [XMLDescriptor("\t<function name=\"CompareDates\" type=\"Int\" comment=\"Group: DateTime; Type: All; Compares two dates and returns 0 if they are the same, -1 if the first one is earlier than the first one, and 1 if the first one is later\" >\t\t<arg name=\"value1\" type=\"DateTime\" size=\"0\" mode=\"ParamByVal\" comment=\"system.CompareDT.DateTime.DateTime.A1\" />\t\t<arg name=\"value2\" type=\"DateTime\" size=\"0\" mode=\"ParamByVal\" comment=\"system.CompareDT.DateTime.DateTime.A2\" />\t</function>\t")]
        private static object CompareDatesXml(object[] args)
        {
            return CompareDates(new DateTime((long)args[0]), new DateTime((long)args[1]));
        }

        [XMLDescriptor("\t<function name=\"CompareTime\" type=\"Int\" comment=\"Group: DateTime; Type: All; Compares two time and returns 0 if they are the same, -1 if the first one is earlier than the first one, and 1 if the first one is later\" >\t\t<arg name=\"value1\" type=\"DateTime\" size=\"0\" mode=\"ParamByVal\" comment=\"system.CompareDT.DateTime.DateTime.A1\" />\t\t<arg name=\"value2\" type=\"DateTime\" size=\"0\" mode=\"ParamByVal\" comment=\"system.CompareDT.DateTime.DateTime.A2\" />\t</function>\t")]
        private static object CompareTimeXml(object[] args)
        {
            return CompareTime(new DateTime((long)args[0]), new DateTime((long)args[1]));
        }

        [XMLDescriptor("\t<function name=\"CompareDT\" type=\"Int\" comment=\"Group: DateTime; Type: All; Compares two date and time and returns 0 if they are the same, -1 if the first one is earlier than the first one, and 1 if the first one is later\" >\t\t<arg name=\"value1\" type=\"DateTime\" size=\"0\" mode=\"ParamByVal\" comment=\"system.CompareDT.DateTime.DateTime.A1\" />\t\t<arg name=\"value2\" type=\"DateTime\" size=\"0\" mode=\"ParamByVal\" comment=\"system.CompareDT.DateTime.DateTime.A2\" />\t</function>\t")]
        private static object CompareDTXml(object[] args)
        {
            DateTime first = new DateTime((long)args[0]);
            DateTime second = new DateTime((long)args[1]);
            // Like CompareDateTime, this compares full ticks. The key-table CompareDT helper drops
            // milliseconds, so the two can give different results within one second.
            return first.CompareTo(second);
        }

        [XMLDescriptor("\t<function name=\"GetDay\" type=\"Int\" comment=\"Group: DateTime; Type: All; Returns the day of month from the datetime value\" >\t\t<arg name=\"value\" type=\"DateTime\" size=\"0\" mode=\"ParamByVal\" comment=\"system.GetDay.DateTime.A1\" />\t</function>\t")]
        private static object GetDayXml(object[] args)
        {
            return new DateTime((long)args[0]).Day;
        }

        [XMLDescriptor("\t<function name=\"GetMonth\" type=\"Int\" comment=\"Group: DateTime; Type: All; Returns the month# from the datetime value\" >\t\t<arg name=\"value\" type=\"DateTime\" size=\"0\" mode=\"ParamByVal\" comment=\"system.GetMonth.DateTime.A1\" />\t</function>\t")]
        private static object GetMonthXml(object[] args)
        {
            return new DateTime((long)args[0]).Month;
        }

        [XMLDescriptor("\t<function name=\"GetYear\" type=\"Int\" comment=\"Group: DateTime; Type: All; Returns the year from the datetime value\" >\t\t<arg name=\"value\" type=\"DateTime\" size=\"0\" mode=\"ParamByVal\" comment=\"system.GetYear.DateTime.A1\" />\t</function>")]
        private static object GetYearXml(object[] args)
        {
            return new DateTime((long)args[0]).Year;
        }

        [XMLDescriptor("\t<function name=\"GetHour\" type=\"Int\" comment=\"Group: DateTime; Type: All; Returns the hour from the datetime value\" >\t\t<arg name=\"value\" type=\"DateTime\" size=\"0\" mode=\"ParamByVal\" comment=\"system.GetHour.DateTime.A1\" />\t</function>\t")]
        private static object GetHourXml(object[] args)
        {
            return new DateTime((long)args[0]).Hour;
        }

        [XMLDescriptor("\t<function name=\"GetMinute\" type=\"Int\" comment=\"Group: DateTime; Type: All; Returns the minute from the datetime value\" >\t\t<arg name=\"value\" type=\"DateTime\" size=\"0\" mode=\"ParamByVal\" comment=\"system.GetMinute.DateTime.A1\" />\t</function>\t")]
        private static object GetMinuteXml(object[] args)
        {
            return new DateTime((long)args[0]).Minute;
        }

        [XMLDescriptor("\t<function name=\"GetSecond\" type=\"Int\" comment=\"Group: DateTime; Type: All; Returns the second from the datetime value\" >\t\t<arg name=\"value\" type=\"DateTime\" size=\"0\" mode=\"ParamByVal\" comment=\"system.GetSecond.DateTime.A1\" />\t</function>\t")]
        private static object GetSecondXml(object[] args)
        {
            return new DateTime((long)args[0]).Second;
        }

        [XMLDescriptor("\t<function name=\"GetDayOfWeek\" type=\"Int\" comment=\"Group: DateTime; Type: All; Returns one of predefined values specifying the day of week from the datetime value\" >\t\t<arg name=\"value\" type=\"DateTime\" size=\"0\" mode=\"ParamByVal\" comment=\"system.GetDayOfWeek.DateTime.A1\" />\t</function>\t")]
        private static object GetDayOfWeekXml(object[] args)
        {
            // The enum is cast to an int, so Sunday gives 0 and Saturday gives 6.
            return (int)new DateTime((long)args[0]).DayOfWeek;
        }

        [XMLDescriptor("\t<function name=\"GetDayOfYear\" type=\"Int\" comment=\"Group: DateTime; Type: All; Returns the day of year from the datetime value\" >\t\t<arg name=\"value\" type=\"DateTime\" size=\"0\" mode=\"ParamByVal\" comment=\"system.GetDayOfYear.DateTime.A1\" />\t</function>\t")]
        private static object GetDayOfYearXml(object[] args)
        {
            return new DateTime((long)args[0]).DayOfYear;
        }

        [XMLDescriptor("\t<function name=\"GetTicks\" type=\"Double\" comment=\"Group: DateTime; Type: All; Returns the ticks from Jan 1, 1970 as double\" >\t\t<arg name=\"value\" type=\"DateTime\" size=\"0\" mode=\"ParamByVal\" />\t</function>\t")]
        private static object GetTicks(object[] args)
        {
            // The tick count is converted to a double without any rescaling.
            return (double)(long)args[0];
        }

        [XMLDescriptor("\t<function name=\"AddYears\" type=\"DateTime\" comment=\"Group: DateTime; Type: All; Adds the specified number of years to the datetime value\" >\t\t<arg name=\"baseDT\" type=\"DateTime\" size=\"0\" mode=\"ParamByVal\" comment=\"system.AddYears.DateTime.Int.A1\" />\t\t<arg name=\"addedYears\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" comment=\"system.AddYears.DateTime.Int.A2\" />\t</function>\t")]
        private static object AddYearsXml(object[] args)
        {
            return AddYears((long)args[0], (int)args[1]);
        }

        [XMLDescriptor("\t<function name=\"AddMonths\" type=\"DateTime\" comment=\"Group: DateTime; Type: All; Adds the specified number of months to the datetime value\" >\t\t<arg name=\"baseDT\" type=\"DateTime\" size=\"0\" mode=\"ParamByVal\" comment=\"system.AddMonths.DateTime.Int.A1\" />\t\t<arg name=\"addedMonths\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" comment=\"system.AddMonths.DateTime.Int.A2\" />\t</function>\t")]
        private static object AddMonthsXml(object[] args)
        {
            return AddMonths((long)args[0], (int)args[1]);
        }

        [XMLDescriptor("\t<function name=\"AddDays\" type=\"DateTime\" comment=\"Group: DateTime; Type: All; Adds the specified number of days to the datetime value\" >\t\t<arg name=\"baseDT\" type=\"DateTime\" size=\"0\" mode=\"ParamByVal\" comment=\"system.AddDays.DateTime.Int.A1\" />\t\t<arg name=\"addedDays\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" comment=\"system.AddDays.DateTime.Int.A2\" />\t</function>\t")]
        private static object AddDaysXml(object[] args)
        {
            return AddDays((long)args[0], (int)args[1]);
        }

        [XMLDescriptor("\t<function name=\"AddHours\" type=\"DateTime\" comment=\"Group: DateTime; Type: All; Adds the specified number of hours to the datetime value\" >\t\t<arg name=\"value\" type=\"DateTime\" size=\"0\" mode=\"ParamByVal\" comment=\"system.AddHours.DateTime.Double.A1\" />\t\t<arg name=\"addedHours\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" comment=\"system.AddHours.DateTime.Double.A2\" />\t</function>\t")]
        private static object AddHoursXml(object[] args)
        {
            // The descriptor declares addedHours as Int, so this unboxes an int, and a boxed
            // double throws InvalidCastException.
            return AddHours((long)args[0], (int)args[1]);
        }

        [XMLDescriptor("\t<function name=\"AddMinutes\" type=\"DateTime\" comment=\"Group: DateTime; Type: All; Adds the specified number of minutes to the datetime value\" >\t\t<arg name=\"value\" type=\"DateTime\" size=\"0\" mode=\"ParamByVal\" comment=\"system.AddMinutes.DateTime.Double.A1\" />\t\t<arg name=\"addedMinutes\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" comment=\"system.AddMinutes.DateTime.Double.A2\" />\t</function>\t")]
        private static object AddMinutesXml(object[] args)
        {
            return AddMinutes((long)args[0], (int)args[1]);
        }

        [XMLDescriptor("\t<function name=\"AddSeconds\" type=\"DateTime\" comment=\"Group: DateTime; Type: All; Adds the specified number of seconds to the datetime value\" >\t\t<arg name=\"value\" type=\"DateTime\" size=\"0\" mode=\"ParamByVal\" comment=\"system.AddSeconds.DateTime.Double.A1\" />\t\t<arg name=\"addedSeconds\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" comment=\"system.AddSeconds.DateTime.Double.A2\" />\t</function>\t")]
        private static object AddSecondsXml(object[] args)
        {
            return AddSeconds((long)args[0], (int)args[1]);
        }

        [XMLDescriptor("  <function name=\"DateTimeValue\" type=\"DateTime\" comment=\"Group: DateTime; Type: All; Function creates and returns datetime value as a milliseconds value represents the number of milliseconds that have passed since January 1, 0001 year 00:00:00.000 GMT\" >    <arg name=\"Year\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" comment=\"system.TimeValue.Int.Int.Int.Int.Int.Int.A1\" />    <arg name=\"Month\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" comment=\"system.TimeValue.Int.Int.Int.Int.Int.Int.A2\" />    <arg name=\"Day\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" comment=\"system.TimeValue.Int.Int.Int.Int.Int.Int.A3\" />    <arg name=\"Hour\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" comment=\"system.TimeValue.Int.Int.Int.Int.Int.Int.A4\" />    <arg name=\"Minute\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" comment=\"system.TimeValue.Int.Int.Int.Int.Int.Int.A5\" />    <arg name=\"Second\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" comment=\"system.TimeValue.Int.Int.Int.Int.Int.Int.A6\" />  </function>")]
        private static object DateTimeValue(object[] args)
        {
            // Forwards to TimeValue: six ints in, ticks out.
            return TimeValue(args);
        }

        [XMLDescriptor("<function name=\"FileDelete\" type=\"Void\" comment=\"Group: File; Type: All; Removes specified file name;\" >\t<arg name=\"filename\" type=\"String\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        private object FileDeleteXml(object[] args)
        {
            FileSessionRegistry.Instance.Delete((string)args[0]);
            return null;
        }

        [XMLDescriptor("<function name=\"FileClose\" type=\"Void\" comment=\"Group: File; Type: All; Closes file stream by specified handler;\" >\t<arg name=\"handle\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        private object FileCloseXml(object[] args)
        {
            FileSessionRegistry.Instance.Close((int)args[0]);
            return null;
        }

        [XMLDescriptor("<function name=\"FileFlush\" type=\"Void\" comment=\"Group: File; Type: All; Flushes file stream by specified handler;\"  >\t<arg name=\"handle\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        private object FileFlushXml(object[] args)
        {
            FileSessionRegistry.Instance.Flush((int)args[0]);
            return null;
        }

        [XMLDescriptor("<function name=\"FileOpen\" type=\"Int\" comment=\"Group: File; Type: All; Opens specified file;\" >\t<arg name=\"name\" type=\"String\" size=\"0\" mode=\"ParamByVal\" />\t<arg name=\"mode\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />\t<arg name=\"delimiter\" type=\"Char\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        private object FileOpenXml(object[] args)
        {
            // The delimiter must be a boxed char. Unlike FileOpenC, there is no System.Convert
            // step to accept other types.
            return FileSessionRegistry.Instance.Open((string)args[0], (int)args[1], (char)args[2]);
        }

        [XMLDescriptor("<function name=\"FileReadNumber\" type=\"Double\" comment=\"Group: File; Type: All; Read the double number from the current file position before the delimiter. Only for CSV files.;\" >\t<arg name=\"name\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        private object FileReadNumberXml(object[] args)
        {
            return FileSessionRegistry.Instance.ReadNumber((int)args[0]);
        }

        [XMLDescriptor("<function name=\"FileReadString\" type=\"String\" comment=\"Group: File; Type: All; The function reads the string from the current file position. See more info at docs;\" >\t<arg name=\"handle\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />\t<arg name=\"size\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        private object FileReadStringXml(object[] args)
        {
            return FileSessionRegistry.Instance.Read((int)args[0], (int)args[1]);
        }

        [XMLDescriptor("<function name=\"FileSeek\" type=\"Boolean\" comment=\"Group: File; Type: All; The function moves the file pointer to a new position that is an offset, in bytes, from the beginning, the end or the current file position.;\" >\t<arg name=\"handler\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />\t<arg name=\"offset\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />\t<arg name=\"origin\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        private object FileSeekXml(object[] args)
        {
            // Returns the registry's result, which the descriptor declares as Boolean.
            return FileSessionRegistry.Instance.Seek((int)args[0], (int)args[1], (int)args[2]);
        }

        [XMLDescriptor("<function name=\"FileSize\" type=\"Int\" comment=\"Group: File; Type: All; The function returns file size in bytes.;\" >\t<arg name=\"handler\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        private object FileSizeXml(object[] args)
        {
            return FileSessionRegistry.Instance.Size((int)args[0]);
        }

        [XMLDescriptor("<function name=\"FileTell\" type=\"Int\" comment=\"Group: File; Type: All; Returns the current position of the file pointer.;\" >\t<arg name=\"handler\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        private object FileTellXml(object[] args)
        {
            return FileSessionRegistry.Instance.GetFileOffset((int)args[0]);
        }

        [XMLDescriptor("<function name=\"FileReadDouble\" type=\"Double\" comment=\"Group: File; Type: All; Reads the double-precision number with floating point from the current binary file position;\" >\t<arg name=\"handler\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />\t<arg name=\"size\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        private object FileReadDoubleXml(object[] args)
        {
            return FileSessionRegistry.Instance.Read((int)args[0], (int)args[1], false);
        }

        [XMLDescriptor("<function name=\"FileReadInteger\" type=\"Int\" comment=\"Group: File; Type: All; The function reads the integer from the current binary file position;\" >\t<arg name=\"handler\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />\t<arg name=\"size\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        private object FileReadIntegerXml(object[] args)
        {
            return FileSessionRegistry.Instance.Read((int)args[0], (int)args[1], true);
        }

        [XMLDescriptor("<function name=\"IsFileEnded\" type=\"Boolean\" comment=\"Group: File; Type: All; Returns logical true if file pointer is at the end of the file, otherwise returns false;\" >\t<arg name=\"handler\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        private object IsFileEndedXml(object[] args)
        {
            return FileSessionRegistry.Instance.EofReached((int)args[0]);
        }

        [XMLDescriptor("<function name=\"IsFileLineEnded\" type=\"Boolean\" comment=\"Group: File; Type: All; For CSV file returns logical true if file pointer is at the end of the line, otherwise returns false;\" >\t<arg name=\"handler\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        private object IsFileLineEndedXml(object[] args)
        {
            return FileSessionRegistry.Instance.EoLnReached((int)args[0]);
        }

        [XMLDescriptor("<function name=\"FileWrite\" type=\"Int\" openParams=\"True\" comment=\"Group: File; Type: All; The function is intended for writing of data into a CSV file, delimiter being inserted automatically;\" >\t<arg name=\"handler\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        private object FileWriteXml(object[] args)
        {
            // The handle must be a boxed int here, while FileCSVWrite on the key table converts it
            // through double.
            return FileSessionRegistry.Instance.Write((int)args[0], args, 1);
        }

        [XMLDescriptor("<function name=\"FileWriteDouble\" type=\"Int\" comment=\"Group: File; Type: All; The function writes a double value with floating point to a binary file;\" >\t<arg name=\"handler\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />\t<arg name=\"value\" type=\"Double\" size=\"0\" mode=\"ParamByVal\" />\t<arg name=\"size\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        private object FileWriteDoubleXml(object[] args)
        {
            return FileSessionRegistry.Instance.Write((int)args[0], (double)args[1], (int)args[2], false);
        }

        [XMLDescriptor("<function name=\"FileWriteInteger\" type=\"Int\" comment=\"Group: File; Type: All; The function writes the integer value to a binary file.;\" >\t<arg name=\"handler\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />\t<arg name=\"value\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />\t<arg name=\"size\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        private object FileWriteIntegerXml(object[] args)
        {
            return FileSessionRegistry.Instance.Write((int)args[0], (int)args[1], (int)args[2], true);
        }

        [XMLDescriptor("<function name=\"FileWriteString\" type=\"Int\" comment=\"Group: File; Type: All; The function writes the string to a binary file from the current file position.;\" >\t<arg name=\"handler\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />\t<arg name=\"value\" type=\"String\" size=\"0\" mode=\"ParamByVal\" />\t<arg name=\"size\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        private object FileWriteStringXml(object[] args)
        {
            return FileSessionRegistry.Instance.Write((int)args[0], (string)args[1], (int)args[2]);
        }

        [XMLDescriptor("<variable name=\"Name\" type=\"String\" value=\"\" struct=\"Scalar\" size=\"0\" comment=\"Group: Parameters; Type: All; Gets the name of the top-level owner of this script;\" />")]
        private object NameXml(object[] args)
        {
            // Reads the top-level owner's name, so a nested script reports its outermost parent.
            // ProjectNameXml gives this processor's own name.
            return _mainProcessor.GetTopOwner().ProjectName;
        }

        [XMLDescriptor("<variable name=\"ProjectName\" type=\"String\" value=\"\" struct=\"Scalar\" size=\"0\" comment=\"Group: Parameters; Type: All; Gets the name of this script;\" />")]
        private object ProjectNameXml(object[] args)
        {
            return _mainProcessor.ProjectName;
        }

        [XMLDescriptor("<variable name=\"Author\" type=\"String\" value=\"\" struct=\"Scalar\" size=\"0\" comment=\"Group: Parameters; Type: All; Gets the author of this script;\" />")]
        private object AuthorXml(object[] args)
        {
            return _mainProcessor.Author;
        }

        [XMLDescriptor("<function name=\"ArrayRange\" type=\"Int\" comment=\"Group: Arrays; Type: All; Returns the count of elements in the given dimension of the array;\" >\t<arg name=\"array\" type=\"Double\" size=\"4\" mode=\"ParamByVal\" />\t<arg name=\"range_index\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayRange\" type=\"Int\" comment=\"Group: Arrays; Type: All; Returns the count of elements in the given dimension of the array;\" >\t<arg name=\"array\" type=\"Boolean\" size=\"4\" mode=\"ParamByVal\" />\t<arg name=\"range_index\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayRange\" type=\"Int\" comment=\"Group: Arrays; Type: All; Returns the count of elements in the given dimension of the array;\" >\t<arg name=\"array\" type=\"String\" size=\"4\" mode=\"ParamByVal\" />\t<arg name=\"range_index\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayRange\" type=\"Int\" comment=\"Group: Arrays; Type: All; Returns the count of elements in the given dimension of the array;\" >\t<arg name=\"array\" type=\"Int\" size=\"1\" mode=\"ParamByVal\" />\t<arg name=\"range_index\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayRange\" type=\"Int\" comment=\"Group: Arrays; Type: All; Returns the count of elements in the given dimension of the array;\" >\t<arg name=\"array\" type=\"Boolean\" size=\"1\" mode=\"ParamByVal\" />\t<arg name=\"range_index\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayRange\" type=\"Int\" comment=\"Group: Arrays; Type: All; Returns the count of elements in the given dimension of the array;\" >\t<arg name=\"array\" type=\"String\" size=\"1\" mode=\"ParamByVal\" />\t<arg name=\"range_index\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayRange\" type=\"Int\" comment=\"Group: Arrays; Type: All; Returns the count of elements in the given dimension of the array;\" >\t<arg name=\"array\" type=\"Double\" size=\"2\" mode=\"ParamByVal\" />\t<arg name=\"range_index\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayRange\" type=\"Int\" comment=\"Group: Arrays; Type: All; Returns the count of elements in the given dimension of the array;\" >\t<arg name=\"array\" type=\"Int\" size=\"2\" mode=\"ParamByVal\" />\t<arg name=\"range_index\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayRange\" type=\"Int\" comment=\"Group: Arrays; Type: All; Returns the count of elements in the given dimension of the array;\" >\t<arg name=\"array\" type=\"Boolean\" size=\"2\" mode=\"ParamByVal\" />\t<arg name=\"range_index\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayRange\" type=\"Int\" comment=\"Group: Arrays; Type: All; Returns the count of elements in the given dimension of the array;\" >\t<arg name=\"array\" type=\"String\" size=\"2\" mode=\"ParamByVal\" />\t<arg name=\"range_index\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayRange\" type=\"Int\" comment=\"Group: Arrays; Type: All; Returns the count of elements in the given dimension of the array;\" >\t<arg name=\"array\" type=\"Double\" size=\"3\" mode=\"ParamByVal\" />\t<arg name=\"range_index\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayRange\" type=\"Int\" comment=\"Group: Arrays; Type: All; Returns the count of elements in the given dimension of the array;\" >\t<arg name=\"array\" type=\"Int\" size=\"3\" mode=\"ParamByVal\" />\t<arg name=\"range_index\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayRange\" type=\"Int\" comment=\"Group: Arrays; Type: All; Returns the count of elements in the given dimension of the array;\" >\t<arg name=\"array\" type=\"Boolean\" size=\"3\" mode=\"ParamByVal\" />\t<arg name=\"range_index\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayRange\" type=\"Int\" comment=\"Group: Arrays; Type: All; Returns the count of elements in the given dimension of the array;\" >\t<arg name=\"array\" type=\"String\" size=\"3\" mode=\"ParamByVal\" />\t<arg name=\"range_index\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayRange\" type=\"Int\" comment=\"Group: Arrays; Type: All; Returns the count of elements in the given dimension of the array;\" >\t<arg name=\"array\" type=\"Double\" size=\"1\" mode=\"ParamByVal\" />\t<arg name=\"range_index\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayRange\" type=\"Int\" comment=\"Group: Arrays; Type: All; Returns the count of elements in the given dimension of the array;\" >\t<arg name=\"array\" type=\"Int\" size=\"4\" mode=\"ParamByVal\" />\t<arg name=\"range_index\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        private object ArrayRange(object[] args)
        {
            // The array arrives as a reference proxy, not as the array itself. GetValue yields the
            // ArrayValue, and any other value throws InvalidCastException.
            IReferenceProxy proxy = (IReferenceProxy)args[0];
            ArrayValue array = (ArrayValue)proxy.GetValue();
            int[] counts = array.GetCount();
            // For example, a 3 by 4 array gives counts [3, 4], so index 1 gives 4 and index 2
            // gives 0.
            int dimension = (int)args[1];
            // A dimension outside the array's rank gives 0 instead of throwing.
            return dimension < counts.Length && dimension >= 0 ? counts[dimension] : 0;
        }

        [XMLDescriptor("<function name=\"ArrayResize\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Sets a new size for the specified dimension;\" >\t<arg name=\"array\" type=\"Double\" size=\"4\" mode=\"ParamByVal\" />\t<arg name=\"dimension\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />\t<arg name=\"new_size\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayResize\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Sets a new size for the specified dimension;\" >\t<arg name=\"array\" type=\"Int\" size=\"4\" mode=\"ParamByVal\" />\t<arg name=\"dimension\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />\t<arg name=\"new_size\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayResize\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Sets a new size for the specified dimension;\" >\t<arg name=\"array\" type=\"String\" size=\"4\" mode=\"ParamByVal\" />\t<arg name=\"dimension\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />\t<arg name=\"new_size\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayResize\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Sets a new size for the specified dimension;\" >\t<arg name=\"array\" type=\"Boolean\" size=\"4\" mode=\"ParamByVal\" />\t<arg name=\"dimension\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />\t<arg name=\"new_size\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayResize\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Sets a new size for the specified dimension;\" >\t<arg name=\"array\" type=\"Int\" size=\"1\" mode=\"ParamByVal\" />\t<arg name=\"dimension\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />\t<arg name=\"new_size\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayResize\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Sets a new size for the specified dimension;\" >\t<arg name=\"array\" type=\"Boolean\" size=\"1\" mode=\"ParamByVal\" />\t<arg name=\"dimension\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />\t<arg name=\"new_size\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayResize\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Sets a new size for the specified dimension;\" >\t<arg name=\"array\" type=\"String\" size=\"1\" mode=\"ParamByVal\" />\t<arg name=\"dimension\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />\t<arg name=\"new_size\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayResize\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Sets a new size for the specified dimension;\" >\t<arg name=\"array\" type=\"Double\" size=\"2\" mode=\"ParamByVal\" />\t<arg name=\"dimension\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />\t<arg name=\"new_size\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayResize\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Sets a new size for the specified dimension;\" >\t<arg name=\"array\" type=\"Int\" size=\"2\" mode=\"ParamByVal\" />\t<arg name=\"dimension\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />\t<arg name=\"new_size\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayResize\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Sets a new size for the specified dimension;\" >\t<arg name=\"array\" type=\"Boolean\" size=\"2\" mode=\"ParamByVal\" />\t<arg name=\"dimension\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />\t<arg name=\"new_size\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayResize\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Sets a new size for the specified dimension;\" >\t<arg name=\"array\" type=\"String\" size=\"2\" mode=\"ParamByVal\" />\t<arg name=\"dimension\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />\t<arg name=\"new_size\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayResize\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Sets a new size for the specified dimension;\" >\t<arg name=\"array\" type=\"Double\" size=\"3\" mode=\"ParamByVal\" />\t<arg name=\"dimension\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />\t<arg name=\"new_size\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayResize\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Sets a new size for the specified dimension;\" >\t<arg name=\"array\" type=\"Int\" size=\"3\" mode=\"ParamByVal\" />\t<arg name=\"dimension\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />\t<arg name=\"new_size\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayResize\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Sets a new size for the specified dimension;\" >\t<arg name=\"array\" type=\"Boolean\" size=\"3\" mode=\"ParamByVal\" />\t<arg name=\"dimension\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />\t<arg name=\"new_size\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayResize\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Sets a new size for the specified dimension;\" >\t<arg name=\"array\" type=\"String\" size=\"3\" mode=\"ParamByVal\" />\t<arg name=\"dimension\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />\t<arg name=\"new_size\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayResize\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Sets a new size for the specified dimension;\" >\t<arg name=\"array\" type=\"Double\" size=\"1\" mode=\"ParamByVal\" />\t<arg name=\"dimension\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />\t<arg name=\"new_size\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        private object ArrayResize(object[] args)
        {
            IReferenceProxy proxy = (IReferenceProxy)args[0];
            ArrayValue array = (ArrayValue)proxy.GetValue();
            // The dimension and new size are passed through as given, and the result is whatever
            // Resize returns.
            return array.Resize((int)args[1], (int)args[2]);
        }

        [XMLDescriptor("<function name=\"ArrayGetAsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Returns TRUE if array elements are indexed from the last to the first one, otherwise returns FALSE;\" >\t<arg name=\"array\" type=\"Int\" size=\"4\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayGetAsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Returns TRUE if array elements are indexed from the last to the first one, otherwise returns FALSE;\" >\t<arg name=\"array\" type=\"Boolean\" size=\"4\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayGetAsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Returns TRUE if array elements are indexed from the last to the first one, otherwise returns FALSE;\" >\t<arg name=\"array\" type=\"String\" size=\"4\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayGetAsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Returns TRUE if array elements are indexed from the last to the first one, otherwise returns FALSE;\" >\t<arg name=\"array\" type=\"Int\" size=\"1\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayGetAsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Returns TRUE if array elements are indexed from the last to the first one, otherwise returns FALSE;\" >\t<arg name=\"array\" type=\"Boolean\" size=\"1\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayGetAsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Returns TRUE if array elements are indexed from the last to the first one, otherwise returns FALSE;\" >\t<arg name=\"array\" type=\"String\" size=\"1\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayGetAsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Returns TRUE if array elements are indexed from the last to the first one, otherwise returns FALSE;\" >\t<arg name=\"array\" type=\"Double\" size=\"2\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayGetAsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Returns TRUE if array elements are indexed from the last to the first one, otherwise returns FALSE;\" >\t<arg name=\"array\" type=\"Int\" size=\"2\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayGetAsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Returns TRUE if array elements are indexed from the last to the first one, otherwise returns FALSE;\" >\t<arg name=\"array\" type=\"Boolean\" size=\"2\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayGetAsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Returns TRUE if array elements are indexed from the last to the first one, otherwise returns FALSE;\" >\t<arg name=\"array\" type=\"String\" size=\"2\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayGetAsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Returns TRUE if array elements are indexed from the last to the first one, otherwise returns FALSE;\" >\t<arg name=\"array\" type=\"Double\" size=\"3\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayGetAsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Returns TRUE if array elements are indexed from the last to the first one, otherwise returns FALSE;\" >\t<arg name=\"array\" type=\"Int\" size=\"3\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayGetAsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Returns TRUE if array elements are indexed from the last to the first one, otherwise returns FALSE;\" >\t<arg name=\"array\" type=\"Boolean\" size=\"3\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayGetAsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Returns TRUE if array elements are indexed from the last to the first one, otherwise returns FALSE;\" >\t<arg name=\"array\" type=\"String\" size=\"3\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayGetAsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Returns TRUE if array elements are indexed from the last to the first one, otherwise returns FALSE;\" >\t<arg name=\"array\" type=\"Double\" size=\"4\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayGetAsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Returns TRUE if array elements are indexed from the last to the first one, otherwise returns FALSE;\" >\t<arg name=\"array\" type=\"Double\" size=\"1\" mode=\"ParamByVal\" /></function>")]
        private object ArrayGetAsSeries(object[] args)
        {
            IReferenceProxy proxy = (IReferenceProxy)args[0];
            ArrayValue array = (ArrayValue)proxy.GetValue();
            return array.GetAsSeries();
        }

        [XMLDescriptor("<function name=\"ArraySetAsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All;  If the set parameter has the TRUE value, the array will be indexed in a reversed order;\" >\t<arg name=\"array\" type=\"Double\" size=\"1\" mode=\"ParamByVal\" />\t<arg name=\"set\" type=\"Boolean\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArraySetAsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All;  If the set parameter has the TRUE value, the array will be indexed in a reversed order;\" >\t<arg name=\"array\" type=\"Double\" size=\"4\" mode=\"ParamByVal\" />\t<arg name=\"set\" type=\"Boolean\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArraySetAsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All;  If the set parameter has the TRUE value, the array will be indexed in a reversed order;\" >\t<arg name=\"array\" type=\"String\" size=\"4\" mode=\"ParamByVal\" />\t<arg name=\"set\" type=\"Boolean\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArraySetAsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All;  If the set parameter has the TRUE value, the array will be indexed in a reversed order;\" >\t<arg name=\"array\" type=\"Int\" size=\"4\" mode=\"ParamByVal\" />\t<arg name=\"set\" type=\"Boolean\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArraySetAsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All;  If the set parameter has the TRUE value, the array will be indexed in a reversed order;\" >\t<arg name=\"array\" type=\"Boolean\" size=\"4\" mode=\"ParamByVal\" />\t<arg name=\"set\" type=\"Boolean\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArraySetAsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All;  If the set parameter has the TRUE value, the array will be indexed in a reversed order;\" >\t<arg name=\"array\" type=\"Int\" size=\"1\" mode=\"ParamByVal\" />\t<arg name=\"set\" type=\"Boolean\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArraySetAsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All;  If the set parameter has the TRUE value, the array will be indexed in a reversed order;\" >\t<arg name=\"array\" type=\"Boolean\" size=\"1\" mode=\"ParamByVal\" />\t<arg name=\"set\" type=\"Boolean\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArraySetAsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All;  If the set parameter has the TRUE value, the array will be indexed in a reversed order;\" >\t<arg name=\"array\" type=\"String\" size=\"1\" mode=\"ParamByVal\" />\t<arg name=\"set\" type=\"Boolean\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArraySetAsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All;  If the set parameter has the TRUE value, the array will be indexed in a reversed order;\" >\t<arg name=\"array\" type=\"Double\" size=\"2\" mode=\"ParamByVal\" />\t<arg name=\"set\" type=\"Boolean\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArraySetAsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All;  If the set parameter has the TRUE value, the array will be indexed in a reversed order;\" >\t<arg name=\"array\" type=\"Int\" size=\"2\" mode=\"ParamByVal\" />\t<arg name=\"set\" type=\"Boolean\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArraySetAsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All;  If the set parameter has the TRUE value, the array will be indexed in a reversed order;\" >\t<arg name=\"array\" type=\"Boolean\" size=\"2\" mode=\"ParamByVal\" />\t<arg name=\"set\" type=\"Boolean\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArraySetAsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All;  If the set parameter has the TRUE value, the array will be indexed in a reversed order;\" >\t<arg name=\"array\" type=\"String\" size=\"2\" mode=\"ParamByVal\" />\t<arg name=\"set\" type=\"Boolean\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArraySetAsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All;  If the set parameter has the TRUE value, the array will be indexed in a reversed order;\" >\t<arg name=\"array\" type=\"Double\" size=\"3\" mode=\"ParamByVal\" />\t<arg name=\"set\" type=\"Boolean\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArraySetAsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All;  If the set parameter has the TRUE value, the array will be indexed in a reversed order;\" >\t<arg name=\"array\" type=\"Int\" size=\"3\" mode=\"ParamByVal\" />\t<arg name=\"set\" type=\"Boolean\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArraySetAsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All;  If the set parameter has the TRUE value, the array will be indexed in a reversed order;\" >\t<arg name=\"array\" type=\"Boolean\" size=\"3\" mode=\"ParamByVal\" />\t<arg name=\"set\" type=\"Boolean\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArraySetAsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All;  If the set parameter has the TRUE value, the array will be indexed in a reversed order;\" >\t<arg name=\"array\" type=\"String\" size=\"3\" mode=\"ParamByVal\" />\t<arg name=\"set\" type=\"Boolean\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        private object ArraySetAsSeries(object[] args)
        {
            IReferenceProxy proxy = (IReferenceProxy)args[0];
            ArrayValue array = (ArrayValue)proxy.GetValue();
            // The previous series flag is read before the change and returned to the caller.
            bool previous = array.GetAsSeries();
            // The flag changes only after the old one has been read, so the result describes the
            // array as it was before the call.
            array.SetAsSeries((bool)args[1]);
            return previous;
        }

        [XMLDescriptor("<function name=\"ArrayIsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Returns TRUE if the array under check is a series array, otherwise returns FALSE;\" >\t<arg name=\"array\" type=\"Int\" size=\"4\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayIsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Returns TRUE if the array under check is a series array, otherwise returns FALSE;\" >\t<arg name=\"array\" type=\"Boolean\" size=\"4\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayIsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Returns TRUE if the array under check is a series array, otherwise returns FALSE;\" >\t<arg name=\"array\" type=\"String\" size=\"4\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayIsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Returns TRUE if the array under check is a series array, otherwise returns FALSE;\" >\t<arg name=\"array\" type=\"Boolean\" size=\"2\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayIsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Returns TRUE if the array under check is a series array, otherwise returns FALSE;\" >\t<arg name=\"array\" type=\"Int\" size=\"1\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayIsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Returns TRUE if the array under check is a series array, otherwise returns FALSE;\" >\t<arg name=\"array\" type=\"Boolean\" size=\"1\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayIsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Returns TRUE if the array under check is a series array, otherwise returns FALSE;\" >\t<arg name=\"array\" type=\"String\" size=\"1\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayIsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Returns TRUE if the array under check is a series array, otherwise returns FALSE;\" >\t<arg name=\"array\" type=\"Double\" size=\"2\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayIsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Returns TRUE if the array under check is a series array, otherwise returns FALSE;\" >\t<arg name=\"array\" type=\"Int\" size=\"2\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayIsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Returns TRUE if the array under check is a series array, otherwise returns FALSE;\" >\t<arg name=\"array\" type=\"Int\" size=\"3\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayIsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Returns TRUE if the array under check is a series array, otherwise returns FALSE;\" >\t<arg name=\"array\" type=\"String\" size=\"2\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayIsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Returns TRUE if the array under check is a series array, otherwise returns FALSE;\" >\t<arg name=\"array\" type=\"Double\" size=\"3\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayIsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Returns TRUE if the array under check is a series array, otherwise returns FALSE;\" >\t<arg name=\"array\" type=\"String\" size=\"3\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayIsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Returns TRUE if the array under check is a series array, otherwise returns FALSE;\" >\t<arg name=\"array\" type=\"Double\" size=\"1\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayIsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Returns TRUE if the array under check is a series array, otherwise returns FALSE;\" >\t<arg name=\"array\" type=\"Boolean\" size=\"3\" mode=\"ParamByVal\" /></function>")]
        [XMLDescriptor("<function name=\"ArrayIsSeries\" type=\"Boolean\" comment=\"Group: Arrays; Type: All; Returns TRUE if the array under check is a series array, otherwise returns FALSE;\" >\t<arg name=\"array\" type=\"Double\" size=\"4\" mode=\"ParamByVal\" /></function>")]
        private object ArrayIsSeries(object[] args)
        {
            IReferenceProxy proxy = (IReferenceProxy)args[0];
            ArrayValue array = (ArrayValue)proxy.GetValue();
            return array.IsSeries();
        }

        [XMLDescriptor("<function name=\"ArraySetAsRate\" type=\"Void\" comment=\"Group: Arrays; Type: All; Allow to marshal given array as Rate;\" >\t<arg name=\"array\" type=\"Double\" size=\"2\" mode=\"ParamByVal\" />\t<arg name=\"value\" type=\"Boolean\" size=\"0\" mode=\"ParamByVal\" /></function>")]
        private object ArraySetAsRate(object[] args)
        {
            IReferenceProxy proxy = (IReferenceProxy)args[0];
            ArrayValue array = (ArrayValue)proxy.GetValue();
            bool value = (bool)args[1];
            // Returns null, since the descriptor declares the function as Void.
            array.SetAsRate(value);
            return null;
        }

        [XMLDescriptor("\t<function name=\"GetTickCount\" type=\"Int\" openParams=\"False\" comment=\"Group: General; Type: All; Retrieves the number of milliseconds that have elapsed since the system was started;\" />")]
        private object GetTickCountXml(object[] args)
        {
            // Milliseconds counted since the static constructor ran, not since the machine
            // started. The int cast wraps once the count passes int.MaxValue, about 24.8 days.
            long elapsed = DateTime.Now.Ticks - _startTime.Ticks;
            // For example, 1.5 seconds after startup is 15,000,000 ticks, and dividing by 10,000
            // gives 1500.
            return (int)(elapsed / TimeSpan.TicksPerMillisecond);
        }

        [XMLDescriptor("  <function name=\"MessageBox\" type=\"Int\" comment=\"Group: General; Type: All; Creates, displays, and operates message box;\" >    <arg name=\"text\" type=\"String\" size=\"0\" mode=\"ParamByVal\" />    <arg name=\"caption\" type=\"String\" size=\"0\" mode=\"ParamByVal\" />    <arg name=\"flags\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />  </function>")]
        private object MessageBoxXml(object[] args)
        {
            // flags must be a boxed int.
            int flags = (int)args[2];
            // Only the bits 1, 16 and 256 are kept from the flags. Each is cast straight to the
            // matching WinForms enum.
            int buttons = flags & 1;
            int icon = flags & 16;
            int defaultButton = flags & 256;
            // MessageBox.Show blocks the calling thread until the user closes the box, so the
            // script waits here.
            DialogResult result = MessageBox.Show((string)args[0], (string)args[1], (MessageBoxButtons)buttons,
                                                  (MessageBoxIcon)icon, (MessageBoxDefaultButton)defaultButton);
            // The DialogResult enum value is returned as an int.
            return (int)result;
        }

        [XMLDescriptor("  <function name=\"Sleep\" type=\"Void\" comment=\"Group: General; Type: All; Suspends execution of the current expert within the specified interval;\" >    <arg name=\"milliseconds\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />  </function>")]
        private object Sleep(object[] args)
        {
            // Test mode skips the wait, so backtests never block on Sleep.
            if (_mainProcessor.RuntimeMode != RuntimeMode.rmTestMode)
                Thread.Sleep((int)args[0]);
            return null;
        }

        [XMLDescriptor("\t<function name=\"IsTester\" type=\"Boolean\" openParams=\"False\" comment=\"Group: General; Type: All; Returns true when the script was ran in test mode;\" />")]
        private object IsTester(object[] args)
        {
            // True only for rmTestMode.
            return _mainProcessor.RuntimeMode == RuntimeMode.rmTestMode;
        }

        [XMLDescriptor("  <function name=\"SetLoopCount\" type=\"Void\" comment=\"Group: General; Type: All; Sets number of loops before terminating the program;\" >    <arg name=\"milliseconds\" type=\"Int\" size=\"0\" mode=\"ParamByVal\" />  </function>")]
        private object SetLoopCount(object[] args)
        {
            // A negative count is passed on unchanged.
            int count = (int)args[0];
            // A count of 0 means no limit, so int.MaxValue is passed on.
            if (count == 0)
                count = int.MaxValue;
            // The limit is set on the top-level owner, so it applies to the whole script tree, not
            // only this processor.
            _mainProcessor.GetTopOwner().SetMaxIterations(count);
            return null;
        }

        [XMLDescriptor("  <function name=\"Userfunction\" type=\"Double\" openParams=\"True\" comment=\"Group: General; Type: Indicator,Strategy; Calls user function from the same name module;\" >    <arg name=\"name\" type=\"String\" size=\"0\" mode=\"ParamByVal\" />  </function>")]
        private object Userfunction(object[] args)
        {
            // The list is turned into ("", name, lowercased name, args...). This calls the
            // function named like its module, with an empty id.
            ArrayList list = new ArrayList(args);
            // For example, ("MyMod", 1.5) becomes ("", "MyMod", "mymod", 1.5).
            list.Insert(0, "");
            list.Insert(2, args[0].ToString().ToLower());
            return UserfunctionWithName(list.ToArray());
        }

        [XMLDescriptor("  <function name=\"UserfunctionWithId\" type=\"Double\" openParams=\"True\" comment=\"Group: General; Type: Indicator,Strategy; Calls user function from the same name module;\" >    <arg name=\"id\" type=\"String\" size=\"0\" mode=\"ParamByVal\" />    <arg name=\"name\" type=\"String\" size=\"0\" mode=\"ParamByVal\" />  </function>")]
        private object UserfunctionWithId(object[] args)
        {
            ArrayList list = new ArrayList(args);
            // The list is turned into (id, name, lowercased name, args...). The module and the
            // function share one name.
            list.Insert(2, args[1].ToString().ToLower());
            // For example, ("id1", "MyMod", 2) becomes ("id1", "MyMod", "mymod", 2).
            return UserfunctionWithName(list.ToArray());
        }

        [XMLDescriptor("  <function name=\"UserfunctionWithName\" type=\"Double\" openParams=\"True\" comment=\"Group: General; Type: Indicator,Strategy; Calls specified user function from specified module;\" >    <arg name=\"id\" type=\"String\" size=\"0\" mode=\"ParamByVal\" />    <arg name=\"module\" type=\"String\" size=\"0\" mode=\"ParamByVal\" />    <arg name=\"funcName\" type=\"String\" size=\"0\" mode=\"ParamByVal\" />  </function>")]
        private object UserfunctionWithName(object[] args)
        {
            // args[0] and args[1] are cast to string, so any other boxed type throws
            // InvalidCastException.
            string id = (string)args[0];
            string module = (string)args[1];
            // The call key is built up from the module, the function and one suffix per argument,
            // so overloads resolve by the runtime types.
            string funcName = module + "." + (string)args[2];
            // With fewer than three arguments the size is negative, and the allocation throws
            // OverflowException.
            object[] funcArgs = new object[args.Length - 3];
            for (int i = 0; i < funcArgs.Length; i++)
            {
                funcArgs[i] = args[i + 3];
                Type argType = null;
                // Each argument adds its part to the key in order, so argument order decides which
                // overload is found.
                IReferenceProxy proxy = funcArgs[i] as IReferenceProxy;
                if (proxy != null)
                {
                    object value = proxy.GetValue();
                    ArrayValue array = value as ArrayValue;
                    if (array != null)
                    {
                        // An array reference adds ".ref" plus its series flag and its element
                        // type. No further type suffix follows it.
                        funcName = funcName + ".ref" + array.GetAsSeries();
                        // GetAsSeries returns a bool, so the marker above reads ".refTrue" or
                        // ".refFalse". DataType is then appended in its string form.
                        funcName = funcName + "." + array.DataType;
                    }
                    else
                    {
                        // A scalar reference is marked ".ref0" and then gets the type of the value
                        // it holds.
                        funcName += ".ref0";
                        // A reference that holds null throws NullReferenceException at GetType.
                        argType = value.GetType();
                    }
                }
                else
                {
                    // A null argument throws NullReferenceException here.
                    argType = funcArgs[i].GetType();
                }
                // argType stays null only for arrays, so arrays get no second type suffix.
                if (argType != null)
                    funcName = funcName + "." + SharedHelper.GetPTLTypeFromType(argType);
            }
            // The call runs against the top-level owner's data store, passing the arguments
            // without the id, module and name.
            return _mainProcessor.GetDataStore().InvokeUserFunction(_mainProcessor.GetTopOwner(), id, module, funcName, funcArgs);
        }
    }
}
