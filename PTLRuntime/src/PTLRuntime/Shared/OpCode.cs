/*
 * Defines the numeric operator codes of a stack-based instruction set and a two-way mapping
 * between each code and its mnemonic text. Each instruction is a public int constant, and the
 * constants are grouped into hexadecimal blocks: push/pop, arithmetic, power and remainder, logic,
 * comparison, jumps, debug, calls and type conversion. The static constructor fills two Hashtables
 * once, before the first use of any static member, so GetName and GetCode can translate in either
 * direction, returning "UnknownCode" or -1 when a lookup misses. The Is...Code predicates classify
 * a raw value only by the block it falls in and never consult the tables.
 */
using System;
using System.Collections;

namespace PTLRuntime.Shared {
    /// <summary>
    /// Declares only constants and static members, so an instance carries no state. Every code is a
    /// const, so its value is copied into each caller at compile time. Renumbering a code therefore
    /// requires rebuilding every assembly that reads it. Any instruction stream already encoded
    /// with the old number would then decode as a different instruction.
    /// </summary>
    public class OpCode {
        // ********** Operator Code *********
        // Push 
        public const int NOP = 0x0;						// No Operation
        /// <summary>
        /// Codes 0x1 through 0x80 form the block tested by IsDataCode. That block holds both the
        /// push codes and the pop codes, so IsDataCode alone cannot tell a push from a pop.
        /// </summary>
        public const int PushConst = 0x1;				// 定数をスタックに積む
        /// <summary>
        /// Numbered above the pop codes rather than next to PushConst, yet still inside the 0x1 to
        /// 0x80 block, so IsDataCode accepts it. Values in this block do not follow declaration
        /// order.
        /// </summary>
        public const int PushExternalConst = 0x12;
        /// <summary>
        /// Field codes (Data) and variable or argument codes (Param) come in parallel pairs
        /// throughout the push and pop groups. The members of each pair are told apart only by
        /// their numeric value.
        /// </summary>
        public const int PushData = 0x2;				// フィールドの値をスタックに積む
        public const int PushParamByVal = 0x3;			// 変数の値をスタックに積む
        public const int PushParamByRef = 0x4;			// 変数データエリアへのポインタをスタックに積む
        public const int PushDataAsArray = 0x5;			// フィールドの値を配列としてスタックに積む
        public const int PushParamAsArray = 0x6;		// 引数の値を配列としてスタックに積む
        /// <summary>
        /// The Save variants carry the same description as the plain AsArray codes at 0x5 and 0x6.
        /// Only their values and mnemonics distinguish them, so GetCode must receive the exact
        /// name, Save suffix included.
        /// </summary>
        public const int PushDataAsArraySave = 0x7;		// フィールドの値を配列としてスタックに積む
        public const int PushParamAsArraySave = 0x8;	// 引数の値を配列としてスタックに積む
        /// <summary>
        /// Declared after the Save codes but numbered 0x11, one past PopParamAsArraySave at 0x10.
        /// PushExternalConst at 0x12 follows it.
        /// </summary>
        public const int PushDataByRef = 0x11;			// フィールドデータエリアへのポインタをスタックに積む
        // Pop
        public const int SinglePop = 0x9;			// スタックを1ポップする
        /// <summary>
        /// For codes 0x2 through 0x8, each pop code equals its push counterpart plus 8. For
        /// example, PushData 0x2 pairs with PopData 0xa, and PushParamAsArraySave 0x8 pairs with
        /// PopParamAsArraySave 0x10. PushDataByRef (0x11) and PushExternalConst (0x12) have no pop
        /// partner declared.
        /// </summary>
        public const int PopData = 0xa;				// フィールドに値をポップする
        public const int PopParamByVal = 0xb;		// 引数のデータエリアに値をポップする
        public const int PopParamByRef = 0xc;		// 引数のデータエリアにポインタをポップする
        public const int PopDataAsArray = 0xd;		// フィールドに値を配列としてポップする
        public const int PopParamAsArray = 0xe;		// 引数に値を配列としてポップする
        public const int PopDataAsArraySave = 0xf;		// フィールドに値を配列としてポップする
        public const int PopParamAsArraySave = 0x10;	// 引数に値を配列としてポップする

        // Arith
        public const int MinusDouble = 0x81;		// double型の値をマイナスする
        public const int MinusInt = 0x82;			// int型の値をマイナスする
        /// <summary>
        /// The four numeric binary operators each take four codes, always in the order
        /// (double,double), (double,int), (int,double), (int,int). The ranges are Add 0x83 to 0x86,
        /// Sub 0x87 to 0x8a, Mul 0x8b to 0x8e and Div 0x8f to 0x92.
        /// </summary>
        public const int AddDoubleDouble = 0x83;	// スタック上の2つの値(double,double)を加算し、計算結果をスタックに積む
        public const int AddDoubleInt = 0x84;		// スタック上の2つの値(double,int)を加算し、計算結果をスタックに積む
        public const int AddIntDouble = 0x85;		// スタック上の2つの値(int,double)を加算し、計算結果をスタックに積む
        public const int AddIntInt = 0x86;			// スタック上の2つの値(int,int)を加算し、計算結果をスタックに積む
        public const int SubDoubleDouble = 0x87;	// スタック上の2つの値(double,double)を減算し、計算結果をスタックに積む
        public const int SubDoubleInt = 0x88;		// スタック上の2つの値(double,int)を減算し、計算結果をスタックに積む
        public const int SubIntDouble = 0x89;		// スタック上の2つの値(int,double)を減算し、計算結果をスタックに積む
        public const int SubIntInt = 0x8a;			// スタック上の2つの値(int,int)を減算し、計算結果をスタックに積む
        public const int MulDoubleDouble = 0x8b;	// スタック上の2つの値(double,double)を乗算し、計算結果をスタックに積む
        public const int MulDoubleInt = 0x8c;		// スタック上の2つの値(double,int)を乗算し、計算結果をスタックに積む
        public const int MulIntDouble = 0x8d;		// スタック上の2つの値(int,double)を乗算し、計算結果をスタックに積む
        public const int MulIntInt = 0x8e;			// スタック上の2つの値(int,int)を乗算し、計算結果をスタックに積む
        public const int DivDoubleDouble = 0x8f;	// スタック上の2つの値(double,double)を除算し、計算結果をスタックに積む
        public const int DivDoubleInt = 0x90;		// スタック上の2つの値(double,int)を除算し、計算結果をスタックに積む
        public const int DivIntDouble = 0x91;		// スタック上の2つの値(int,double)を除算し、計算結果をスタックに積む
        public const int DivIntInt = 0x92;			// スタック上の2つの値(int,int)を除算し、計算結果をスタックに積む
        /// <summary>
        /// String concatenation shares the arithmetic block with numeric addition. IsArithmeticCode
        /// is therefore true for every Add code from 0x93 on, including the Color, DateTime and
        /// Char combinations.
        /// </summary>
        public const int AddStringString = 0x93;	// スタック上の2つの値（文字 列、文字列）を結合し、計算 結果をスタックに積む 
        /// <summary>
        /// String pairs with each other type come in both orders. The string-first code always has
        /// the even value and the string-second code the odd value right after it: AddStringDouble
        /// is 0x94 and AddDoubleString is 0x95, and the same holds for Int, Boolean, Color,
        /// DateTime and Char.
        /// </summary>
        public const int AddStringDouble = 0x94;	// スタック上の2つの値（文字列、dobule）を結合し、計算結果をスタックに積む
        public const int AddDoubleString = 0x95;	// スタック上の2つの値（dobule、文字列）を結合し、計算結果をスタックに積む
        public const int AddStringInt = 0x96;		// スタック上の2つの値（文字列、int）を結合し、計算結果をスタックに積む
        public const int AddIntString = 0x97;		// スタック上の2つの値（int、文字列）を結合し、計算結果をスタックに積む
        public const int AddStringBoolean = 0x98;	// スタック上の2つの値（文字列、Boolean）を結合し、計算結果をスタックに積む
        public const int AddBooleanString = 0x99;	// スタック上の2つの値（Boolean、文字列）を結合し、計算結果をスタックに積む
        public const int AddStringColor = 0x9a;		// スタック上の2つの値（文字列、Color）を結合し、計算結果をスタックに積む
        public const int AddColorString = 0x9b;		// スタック上の2つの値（Color、文字列）を結合し、計算結果をスタックに積む
        public const int AddStringDateTime = 0x9c;	// スタック上の2つの値（文字列、時間）を結合し、計算結果をスタックに積む
        public const int AddDateTimeString = 0x9d;	// スタック上の2つの値（時間、文字列）を結合し、計算結果をスタックに積む
        public const int AddStringChar = 0x9e;		// スタック上の2つの値（文字列、文字型）を結合し、計算結果をスタックに積む
        public const int AddCharString = 0x9f;		// スタック上の2つの値（文字型、文字列）を結合し、計算結果をスタックに積む
        /// <summary>
        /// This code ends the concatenation run started at 0x93. The Boolean operand codes begin at
        /// the next value, 0xa1.
        /// </summary>
        public const int AddDifferentType = 0xa0;	// スタック上の2つ以上の値（異なる型）を結合し、計算結果をスタックに積む
        /// <summary>
        /// Boolean operand codes from 0xa1 to 0xb5 extend the numeric operators with Boolean on
        /// either side. They all stay below 0xff, so they still count as arithmetic codes.
        /// </summary>
        public const int AddBooleanBoolean = 0xa1;	// スタック上の2つの値（Boolean、Boolean）を加算し、計算結果をスタックに積む
        public const int AddBooleanInt = 0xa2;	    // スタック上の2つの値（Boolean、int）を結合し、計算結果をスタックに積む
        public const int AddBooleanDouble = 0xa3;	// スタック上の2つの値（Boolean、double）を結合し、計算結果をスタックに積む
        public const int AddIntBoolean = 0xa4;	    // スタック上の2つの値（int、Boolean）を結合し、計算結果をスタックに積む
        public const int AddDoubleBoolean = 0xa5;	// スタック上の2つの値（double、Boolean）を結合し、計算結果をスタックに積む
        /// <summary>
        /// Sub, Mul and Div repeat the five Boolean pairings of Add in the same order, each group
        /// five codes after the previous one. The groups start at SubBooleanBoolean 0xa6,
        /// MulBooleanBoolean 0xab and DivBooleanBoolean 0xb0.
        /// </summary>
        public const int SubBooleanBoolean = 0xa6;	// スタック上の2つの値（Boolean、Boolean）を減算し、計算結果をスタックに積む
        public const int SubBooleanInt = 0xa7;	    // スタック上の2つの値（Boolean、int）を減算し、計算結果をスタックに積む
        public const int SubBooleanDouble = 0xa8;	// スタック上の2つの値（Boolean、double）を減算し、計算結果をスタックに積む
        public const int SubIntBoolean = 0xa9;	    // スタック上の2つの値（int、Boolean）を減算し、計算結果をスタックに積む
        public const int SubDoubleBoolean = 0xaa;	// スタック上の2つの値（double、Boolean）を減算し、計算結果をスタックに積む
        public const int MulBooleanBoolean = 0xab;	// スタック上の2つの値（Boolean、Boolean）を乗算し、計算結果をスタックに積む
        public const int MulBooleanInt = 0xac;	    // スタック上の2つの値（Boolean、int）を乗算し、計算結果をスタックに積む
        public const int MulBooleanDouble = 0xad;	// スタック上の2つの値（Boolean、double）を乗算し、計算結果をスタックに積む
        public const int MulIntBoolean = 0xae;	    // スタック上の2つの値（int、Boolean）を乗算し、計算結果をスタックに積む
        public const int MulDoubleBoolean = 0xaf;	// スタック上の2つの値（double、Boolean）を乗算し、計算結果をスタックに積む
        public const int DivBooleanBoolean = 0xb0;	// スタック上の2つの値（Boolean、Boolean）を除算し、計算結果をスタックに積む
        public const int DivBooleanInt = 0xb1;	    // スタック上の2つの値（Boolean、int）を除算し、計算結果をスタックに積む
        public const int DivBooleanDouble = 0xb2;	// スタック上の2つの値（Boolean、double）を除算し、計算結果をスタックに積む
        public const int DivIntBoolean = 0xb3;	    // スタック上の2つの値（int、Boolean）を除算し、計算結果をスタックに積む
        public const int DivDoubleBoolean = 0xb4;	// スタック上の2つの値（double、Boolean）を除算し、計算結果をスタックに積む
        /// <summary>
        /// MinusBoolean is the third unary negation after MinusDouble 0x81 and MinusInt 0x82. It is
        /// numbered 0xb5, after the Boolean division codes rather than beside the other two.
        /// </summary>
        public const int MinusBoolean = 0xb5;		// Boolean型の値をマイナスする
        /// <summary>
        /// Numbered 0xc0, which leaves 0xb6 to 0xbf unassigned. It is still inside the arithmetic
        /// block, so IsArithmeticCode(0xc0) returns true.
        /// </summary>
        public const int AddCharChar = 0xc0;		// スタック上の2つの値（文字型、文字型）を結合し、計算結果をスタックに積む

        /// <summary>
        /// Power, the IntDiv codes and the remainder code form their own block, 0x100 to 0x200,
        /// tested by IsPowerCode. IsArithmeticCode returns false for all of them, so a check for
        /// arithmetic must test both predicates to cover these operators.
        /// </summary>
        public const int RaiseDoubleDouble = 0x100;	// スタック上の2つの値（double、double）をべき乗し、計算結果をスタックに積む
        public const int RaiseDoubleInt = 0x101;	// スタック上の2つの値（double、int）をべき乗し、計算結果をスタックに積む
        public const int RaiseIntDouble = 0x102;	// スタック上の2つの値（int、double）をべき乗し、計算結果をスタックに積む
        public const int RaiseIntInt = 0x103;		// スタック上の2つの値（int、int）をべき乗し、計算結果をスタックに積む
        /// <summary>
        /// The IntDiv codes take the same four operand-type pairs, in the same order, as the Div
        /// codes at 0x8f to 0x92. They sit in the power block instead, so range checks also tell
        /// the two families apart.
        /// </summary>
        public const int IntDivDoubleDouble = 0x104;	// スタック上の2つの値（double、double）を割る、計算結果をスタックに積む
        public const int IntDivDoubleInt = 0x105;	// スタック上の2つの値（double、int）を割る、計算結果をスタックに積む
        public const int IntDivIntDouble = 0x106;		// スタック上の2つの値（int、double）を割る、計算結果をスタックに積む
        public const int IntDivIntInt = 0x107;			// スタック上の2つの値（int、int）を割る、計算結果をスタックに積む
        /// <summary>
        /// Only the (int,int) form of the remainder is declared. Other operand types have no
        /// remainder code. This is the last assigned value in the power block, 0x108.
        /// </summary>
        public const int ResidueIntInt = 0x108;			// スタック上の2つの値（int、int）の余り、計算結果をスタックに積む

        // Logic
        public const int AndBooleanBoolean = 0x201;	// スタック上の2つの値（Boolean、Boolean）の論理積（and）を実行し、計算結果をスタックに積む
        /// <summary>
        /// From 0x201 to 0x206 the int forms of And, Or and Xor alternate with their Boolean forms,
        /// Boolean first.
        /// </summary>
        public const int AndIntInt = 0x202;		// int型の値を論理積(and)する
        public const int OrBooleanBoolean = 0x203;	// スタック上の2つの値（Boolean、Boolean）の論理和（or）を実行し、計算結果をスタックに積む
        public const int OrIntInt = 0x204;		// int型の値を論理和(or)する
        public const int XorBooleanBoolean = 0x205;	// スタック上の2つの値（Boolean、Boolean）の排他的論理和（xor）を実行し、計算結果をスタックに積む
        public const int XorIntInt = 0x206;		// int型の値を排他的論理和(xor)する
        /// <summary>
        /// NotInt and NotBoolean are unary. NotIntGetBool follows at 0x209 and takes the same int
        /// operand, but its note says it pushes a result.
        /// </summary>
        public const int NotInt = 0x207;		// int型の値を論理否定(not)する
        public const int NotBoolean = 0x208;	// Boolean型の値を論理否定(not)する
        public const int NotIntGetBool = 0x209;	// int型の値を論理否定(not)し、結果をスタックに積む
        /// <summary>
        /// After 0x209 the next assigned value is 0x210. 0x20a to 0x20f are unassigned, and 0x210
        /// (528) and 0x211 (529) remain inside the logic block.
        /// </summary>
        public const int NotDouble = 0x210;	// double型の値を論理否定(not)する
        public const int NotString = 0x211;	// 文字列の値の論理否定(not)

        /// <summary>
        /// The mixed-type And codes run from 0x212 to 0x218, and the Or codes continue from 0x219
        /// to 0x225. Both families use the same operand order: Boolean-Int, Boolean-Double,
        /// Int-Boolean, Int-Double, Double-Int, Double-Boolean, Double-Double.
        /// </summary>
        public const int AndBooleanInt = 0x212;	// スタック上の2つの値（Boolean、Int）の論理積（and）を実行し、計算結果をスタックに積む
        public const int AndBooleanDouble = 0x213;	// スタック上の2つの値（Boolean、Double）の論理積（and）を実行し、計算結果をスタックに積む
        public const int AndIntBoolean = 0x214;	// スタック上の2つの値（Int、Boolean）の論理積（and）を実行し、計算結果をスタックに積む
        public const int AndIntDouble = 0x215;	// スタック上の2つの値（Int、Double）の論理積（and）を実行し、計算結果をスタックに積む
        public const int AndDoubleInt = 0x216;	// スタック上の2つの値（Double、Int）の論理積（and）を実行し、計算結果をスタックに積む
        public const int AndDoubleBoolean = 0x217;	// スタック上の2つの値（Double、Boolean）の論理積（and）を実行し、計算結果をスタックに積む
        public const int AndDoubleDouble = 0x218;	// スタック上の2つの値（Double、Double）の論理積（and）を実行し、計算結果をスタックに積む

        /// <summary>
        /// After OrBooleanInt at 0x219 the next value is 0x220, so 0x21a to 0x21f are unassigned.
        /// Every Or code still stays below the 0x300 bound of IsLogicCode.
        /// </summary>
        public const int OrBooleanInt = 0x219;	// スタック上の2つの値（Boolean、Int）の論理和（OR）を実行し、計算結果をスタックに積む
        public const int OrBooleanDouble = 0x220;	// スタック上の2つの値（Boolean、Double）の論理和（OR）を実行し、計算結果をスタックに積む
        public const int OrIntBoolean = 0x221;	// スタック上の2つの値（Int、Boolean）の論理和（OR）を実行し、計算結果をスタックに積む
        public const int OrIntDouble = 0x222;	// スタック上の2つの値（Int、Double）の論理和（OR）を実行し、計算結果をスタックに積む
        public const int OrDoubleInt = 0x223;	// スタック上の2つの値（Double、Int）の論理和（OR）を実行し、計算結果をスタックに積む
        public const int OrDoubleBoolean = 0x224;	// スタック上の2つの値（Double、Boolean）の論理和（OR）を実行し、計算結果をスタックに積む
        public const int OrDoubleDouble = 0x225;	// スタック上の2つの値（Double、Double）の論理和（OR）を実行し、計算結果をスタックに積む

        /// <summary>
        /// These two codes give a Boolean result from two ints, while AndIntInt and OrIntInt at
        /// 0x202 and 0x204 carry the plain int description. The code chosen fixes the result type,
        /// not the operands.
        /// </summary>
        public const int AndIntIntGetBool = 0x226;	// スタック上の2つの値（int、int）の論理積（and）を実行し、結果の型はBoolean
        public const int OrIntIntGetBool = 0x227;	// スタック上の2つの値（int、int）の論理和（or）を実行し、結果の型はBoolean

        // Comp
        public const int CmpEquIntInt = 0x301;		// スタック上の2つの値（int、int）が等しいか調査し、調査結果をスタックに積む
        public const int CmpEquBooleanBoolean = 0x302;// スタック上の2つの値（Boolean、Boolean）が等しいか調査し、調査結果をスタックに積む
        public const int CmpEquLessIntInt = 0x303;	// スタック上の2つの値（int、int）が等しいか小さいか調査し、調査結果をスタックに積む
        public const int CmpEquMoreIntInt = 0x304;	// スタック上の2つの値（int、int）が等しいか大きいか調査し、調査結果をスタックに積む
        /// <summary>
        /// The strict Less and More forms for (double,double), (double,int), (int,double) and
        /// (int,int) occupy 0x305 to 0x30c. Each relation gets four codes, in the same pair order
        /// used by arithmetic.
        /// </summary>
        public const int CmpLessDoubleDouble = 0x305;	// スタック上の2つの値（double、double）小さいか調査し、調査結果をスタックに積む
        public const int CmpLessDoubleInt = 0x306;	// スタック上の2つの値（double、int）小さいか調査し、調査結果をスタックに積む
        public const int CmpLessIntDouble = 0x307;	// スタック上の2つの値（int、double）小さいか調査し、調査結果をスタックに積む
        public const int CmpLessIntInt = 0x308;		// スタック上の2つの値（int、int）小さいか調査し、調査結果をスタックに積む
        public const int CmpMoreDoubleDouble = 0x309;	// スタック上の2つの値（double、double）大きいか調査し、調査結果をスタックに積む
        public const int CmpMoreDoubleInt = 0x30a;	// スタック上の2つの値（double、int）大きいか調査し、調査結果をスタックに積む
        public const int CmpMoreIntDouble = 0x30b;	// スタック上の2つの値（int、double）大きいか調査し、調査結果をスタックに積む
        public const int CmpMoreIntInt = 0x30c;		// スタック上の2つの値（int、int）大きいか調査し、調査結果をスタックに積む
        /// <summary>
        /// Not-equal tests are separate codes rather than an equality code followed by NotBoolean.
        /// A single instruction therefore produces the negated result.
        /// </summary>
        public const int CmpNotEquIntInt = 0x30d;		// スタック上の2つの値（int、int）等しくないか調査し、調査結果をスタックに積む
        public const int CmpNotEquBooleanBoolean = 0x30e;	// スタック上の2つの値（Boolean、Boolean）等しくないか調査し、調査結果をスタックに積む
        /// <summary>
        /// String and Char comparisons continue the same run up to 0x312. Then 0x313 to 0x320 are
        /// left unassigned before the Boolean ordering tests begin at 0x321.
        /// </summary>
        public const int CmpEquStringString = 0x30f;		// スタック上の2つの値（文字列、文字列）等しいか調査し、調査結果をスタックに積む
        public const int CmpNotEquStringString = 0x310;	// スタック上の2つの値（文字列、文字列）等しくないか調査し、調査結果をスタックに積む
        public const int CmpEquCharChar = 0x311;		// スタック上の2つの値（文字型、文字型）等しいか調査し、調査結果をスタックに積む
        public const int CmpNotEquCharChar = 0x312;	// スタック上の2つの値（文字型、文字型）等しくないか調査し、調査結果をスタックに積む

        public const int CmpLessBooleanBoolean = 0x321;	// スタック上の2つの値（Boolean、Boolean）小さいか調査し、調査結果をスタックに積む
        public const int CmpEquLessBooleanBoolean = 0x322;	// スタック上の2つの値（Boolean、Boolean）等しいか小さいか調査し、調査結果をスタックに積む
        public const int CmpMoreBooleanBoolean = 0x323;		// スタック上の2つの値（Boolean、Boolean）大きいか調査し、調査結果をスタックに積む
        public const int CmpEquMoreBooleanBoolean = 0x324;		// スタック上の2つの値（Boolean、Boolean）等しいか大きいか調査し、調査結果をスタックに積む

        /// <summary>
        /// For (double,double), the equality and inclusive forms appear only at 0x325 to 0x328,
        /// while the strict Less and More forms sit at 0x305 and 0x309. The six relations for one
        /// type pair can therefore be spread over values that are not adjacent.
        /// </summary>
        public const int CmpEquDoubleDouble = 0x325;			// スタック上の2つの値（double、double）が等しいか調査し、調査結果をスタックに積む
        public const int CmpNotEquDoubleDouble = 0x326;			// スタック上の2つの値（double、double）が等しくないか調査し、調査結果をスタックに積む
        public const int CmpEquLessDoubleDouble = 0x327;		// スタック上の2つの値（double、double）が等しいか小さいか調査し、調査結果をスタックに積む
        public const int CmpEquMoreDoubleDouble = 0x328;		// スタック上の2つの値（double、double）が等しいか大きいか調査し、調査結果をスタックに積む

        /// <summary>
        /// String ordering tests take 0x329 to 0x32c, separate from string equality and inequality
        /// at 0x30f and 0x310.
        /// </summary>
        public const int CmpLessStringString = 0x329;			// スタック上の2つの値（文字列、文字列）小さいか調査し、調査結果をスタックに積む
        public const int CmpEquLessStringString = 0x32a;		// スタック上の2つの値（文字列、文字列）等しいか小さいか調査し、調査結果をスタックに積む
        public const int CmpMoreStringString = 0x32b;			// スタック上の2つの値（文字列、文字列）大きいか調査し、調査結果をスタックに積む
        public const int CmpEquMoreStringString = 0x32c;		// スタック上の2つの値（文字列、文字列）等しいか大きいか調査し、調査結果をスタックに積む

        /// <summary>
        /// Double-Int and Int-Double have only four codes each in their later runs. Their strict
        /// Less and More forms already exist at 0x306/0x30a and 0x307/0x30b.
        /// </summary>
        public const int CmpEquDoubleInt = 0x32d;				// スタック上の2つの値（double、int）が等しいか調査し、調査結果をスタックに積む
        public const int CmpNotEquDoubleInt = 0x32e;			// スタック上の2つの値（double、int）が等しくないか調査し、調査結果をスタックに積む
        public const int CmpEquLessDoubleInt = 0x32f;			// スタック上の2つの値（double、int）が等しいか小さいか調査し、調査結果をスタックに積む
        public const int CmpEquMoreDoubleInt = 0x330;			// スタック上の2つの値（double、int）が等しいか大きいか調査し、調査結果をスタックに積む

        public const int CmpEquIntDouble = 0x331;				// スタック上の2つの値（int、double）が等しいか調査し、調査結果をスタックに積む
        public const int CmpNotEquIntDouble = 0x332;			// スタック上の2つの値（int、double）が等しくないか調査し、調査結果をスタックに積む
        public const int CmpEquLessIntDouble = 0x333;			// スタック上の2つの値（int、double）が等しいか小さいか調査し、調査結果をスタックに積む
        public const int CmpEquMoreIntDouble = 0x334;			// スタック上の2つの値（int、double）が等しいか大きいか調査し、調査結果をスタックに積む

        /// <summary>
        /// Each pair involving Boolean has all six relations in one run of consecutive codes,
        /// always ordered Equ, NotEqu, Less, EquLess, More, EquMore. For example, Boolean-Int runs
        /// 0x335 to 0x33a.
        /// </summary>
        public const int CmpEquBooleanInt = 0x335;				// スタック上の2つの値（Boolean、int）が等しいか調査し、調査結果をスタックに積む
        public const int CmpNotEquBooleanInt = 0x336;			// スタック上の2つの値（Boolean、int）が等しくないか調査し、調査結果をスタックに積む
        public const int CmpLessBooleanInt = 0x337;				// スタック上の2つの値（Boolean、int）小さいか調査し、調査結果をスタックに積む
        public const int CmpEquLessBooleanInt = 0x338;			// スタック上の2つの値（Boolean、int）が等しいか小さいか調査し、調査結果をスタックに積む
        public const int CmpMoreBooleanInt = 0x339;				// スタック上の2つの値（Boolean、int）大きいか調査し、調査結果をスタックに積む
        public const int CmpEquMoreBooleanInt = 0x33a;			// スタック上の2つの値（Boolean、int）が等しいか大きいか調査し、調査結果をスタックに積む

        public const int CmpEquBooleanDouble = 0x33b;			// スタック上の2つの値（Boolean、double）が等しいか調査し、調査結果をスタックに積む
        public const int CmpNotEquBooleanDouble = 0x33c;		// スタック上の2つの値（Boolean、double）が等しくないか調査し、調査結果をスタックに積む
        public const int CmpLessBooleanDouble = 0x33d;			// スタック上の2つの値（Boolean、double）小さいか調査し、調査結果をスタックに積む
        public const int CmpEquLessBooleanDouble = 0x33e;		// スタック上の2つの値（Boolean、double）が等しいか小さいか調査し、調査結果をスタックに積む
        public const int CmpMoreBooleanDouble = 0x33f;			// スタック上の2つの値（Boolean、double）大きいか調査し、調査結果をスタックに積む
        public const int CmpEquMoreBooleanDouble = 0x340;		// スタック上の2つの値（Boolean、double）が等しいか大きいか調査し、調査結果をスタックに積む

        public const int CmpEquIntBoolean = 0x341;				// スタック上の2つの値（int、Boolean）が等しいか調査し、調査結果をスタックに積む
        public const int CmpNotEquIntBoolean = 0x342;			// スタック上の2つの値（int、Boolean）が等しくないか調査し、調査結果をスタックに積む
        public const int CmpLessIntBoolean = 0x343;				// スタック上の2つの値（int、Boolean）小さいか調査し、調査結果をスタックに積む
        public const int CmpEquLessIntBoolean = 0x344;			// スタック上の2つの値（int、Boolean）が等しいか小さいか調査し、調査結果をスタックに積む
        public const int CmpMoreIntBoolean = 0x345;				// スタック上の2つの値（int、Boolean）大きいか調査し、調査結果をスタックに積む
        public const int CmpEquMoreIntBoolean = 0x346;			// スタック上の2つの値（int、Boolean）が等しいか大きいか調査し、調査結果をスタックに積む

        /// <summary>
        /// The Double-Boolean run ends at 0x34c, the highest comparison code. It is far below the
        /// 0x400 upper bound of IsComparisonCode.
        /// </summary>
        public const int CmpEquDoubleBoolean = 0x347;			// スタック上の2つの値（double、Boolean）が等しいか調査し、調査結果をスタックに積む
        public const int CmpNotEquDoubleBoolean = 0x348;		// スタック上の2つの値（double、Boolean）が等しくないか調査し、調査結果をスタックに積む
        public const int CmpLessDoubleBoolean = 0x349;			// スタック上の2つの値（double、Boolean）小さいか調査し、調査結果をスタックに積む
        public const int CmpEquLessDoubleBoolean = 0x34a;		// スタック上の2つの値（double、Boolean）が等しいか小さいか調査し、調査結果をスタックに積む
        public const int CmpMoreDoubleBoolean = 0x34b;			// スタック上の2つの値（double、Boolean）大きいか調査し、調査結果をスタックに積む
        public const int CmpEquMoreDoubleBoolean = 0x34c;		// スタック上の2つの値（double、Boolean）が等しいか大きいか調査し、調査結果をスタックに積む

        // Load and Jump
        public const int Jump = 0x401;	// プログラムカウンタを指定したアドレスに移転	
        public const int JFalse = 0x402;// スタック上の値(Boolean)がFalseならプログラムカウンタを指定したアドレスに移転 
        public const int JTrue = 0x403;	// スタック上の値(Boolean)がTrueならプログラムカウンタを指定したアドレスに移転 
        /// <summary>
        /// JCase has no description of its own. It shares the jump block, so IsJumpCode is true for
        /// it just as for Jump, JFalse and JTrue.
        /// </summary>
        public const int JCase = 0x404;

        // Other
        public const int BreakPoint = 0x501;		// Breakpoint
        /// <summary>
        /// Call-related codes share 0x601 to 0x700 with IsCallCode. They are not declared in value
        /// order: CreateLocalDataArea is 0x606 and FinishVoid is 0x607, while 0x608 is unassigned.
        /// </summary>
        public const int CreateLocalVariable = 0x601;	// ローカル変数を確保
        public const int Call = 0x602;			// Call a function
        public const int Ret = 0x603;			// Return a function value
        public const int RetVoid = 0x604;		// Return a function value (void)
        public const int Finish = 0x605;		// Execution Control
        public const int FinishVoid = 0x607;	// Execution Control (void)
        public const int CreateLocalDataArea = 0x606;		// ローカルデータ領域を確立
        /// <summary>
        /// Despite its name, this code lies in the call block and not in the 0x701 to 0x800 block.
        /// IsCallCode therefore returns true for it and IsSystemCode returns false.
        /// </summary>
        public const int CallSystemFunction = 0x609;		// Call a system function

        // TypeChange
        public const int ChTypeIntDouble = 0x901;	// スタック上の値(Int32)をDouble型に変換する
        /// <summary>
        /// Conversions to String exist for Double, Int32, Boolean, Color, DateTime and Char at
        /// 0x902 to 0x907. Color, DateTime and Char have no conversion in any other direction.
        /// </summary>
        public const int ChTypeDoubleString = 0x902;// スタック上の値(Double)をString型に変換する
        public const int ChTypeIntString = 0x903;	// スタック上の値(Int32)をString型に変換する
        public const int ChTypeBoolString = 0x904;	// スタック上の値(Boolean)をString型に変換する
        public const int ChTypeColorString = 0x905;// スタック上の値(Color)をString型に変換する
        public const int ChTypeTimeString = 0x906;	// スタック上の値(DateTime)をString型に変換する
        public const int ChTypeCharString = 0x907;					// スタック上の値(Char)をString型に変換する
        /// <summary>
        /// Among Int, Double, Bool and String, every one of the twelve source-to-target directions
        /// has a code. Three are at 0x901 to 0x904 and the remaining nine run from 0x908 to 0x90f.
        /// </summary>
        public const int ChTypeDoubleBool = 0x908;					// スタック上の値(Double)をBool型に変換する
        public const int ChTypeStringDouble = 0x909;				// スタック上の値(String)をDouble型に変換する
        public const int ChTypeStringBool = 0x90a;					// スタック上の値(String)をBool型に変換する
        public const int ChTypeBoolDouble = 0x90b;					// スタック上の値(Boolean)をDouble型に変換する
        public const int ChTypeBoolInt = 0x90c;					// スタック上の値(Boolean)をInt型に変換する
        public const int ChTypeStringInt = 0x90d;					// スタック上の値(String)をInt型に変換する
        public const int ChTypeIntBool = 0x90e;					// スタック上の値(Int)をBool型に変換する
        public const int ChTypeDoubleInt = 0x90f;					// スタック上の値(Double)をInt型に変換する

        // ********* END of Operator Code ***********

        private static Hashtable sMnemonicToCodeTable;
        /// <summary>
        /// The reverse map, from boxed int code to mnemonic, read by GetName. Both tables must stay
        /// in step. A code added to one table but not the other makes GetName and GetCode disagree
        /// about whether it exists.
        /// </summary>
        private static Hashtable sCodeToMnemonicTable;

        /// <summary>
        /// Runs once, before the first call to GetName, GetCode or a predicate. Reading a const is
        /// inlined and does not trigger it. Hashtable.Add throws ArgumentException on a duplicate
        /// key. Registering two names with the same value, or the same name twice, makes this
        /// constructor fail. Every later use of the class then throws TypeInitializationException.
        /// </summary>
        static OpCode() {
            // Both tables are created before any entry is added. After the type is initialised, no
            // method can see a null table.
            sMnemonicToCodeTable = new Hashtable();
            sCodeToMnemonicTable = new Hashtable();

            // NOP is registered with code 0. GetName(0) therefore returns "NOP" even though no
            // Is...Code predicate accepts 0.
            sMnemonicToCodeTable.Add("NOP", NOP);
            sCodeToMnemonicTable.Add(NOP, "NOP");

            // Each pair of Add calls registers one instruction in both directions, and the text
            // must match the constant name exactly. Insertion order does not matter because
            // Hashtable is keyed, not positional.
            sMnemonicToCodeTable.Add("PushConst", PushConst);
            sCodeToMnemonicTable.Add(PushConst, "PushConst");

            sMnemonicToCodeTable.Add("PushExternalConst", PushExternalConst);
            sCodeToMnemonicTable.Add(PushExternalConst, "PushExternalConst");

            sMnemonicToCodeTable.Add("PushData", PushData);
            sCodeToMnemonicTable.Add(PushData, "PushData");

            // PushDataByRef is registered right after PushData, out of numeric order. Lookups are
            // unaffected.
            sMnemonicToCodeTable.Add("PushDataByRef", PushDataByRef);
            sCodeToMnemonicTable.Add(PushDataByRef, "PushDataByRef");

            sMnemonicToCodeTable.Add("PushParamByVal", PushParamByVal);
            sCodeToMnemonicTable.Add(PushParamByVal, "PushParamByVal");

            sMnemonicToCodeTable.Add("PushParamByRef", PushParamByRef);
            sCodeToMnemonicTable.Add(PushParamByRef, "PushParamByRef");

            sMnemonicToCodeTable.Add("PushDataAsArray", PushDataAsArray);
            sCodeToMnemonicTable.Add(PushDataAsArray, "PushDataAsArray");

            sMnemonicToCodeTable.Add("PushParamAsArray", PushParamAsArray);
            sCodeToMnemonicTable.Add(PushParamAsArray, "PushParamAsArray");

            sMnemonicToCodeTable.Add("PushDataAsArraySave", PushDataAsArraySave);
            sCodeToMnemonicTable.Add(PushDataAsArraySave, "PushDataAsArraySave");

            sMnemonicToCodeTable.Add("PushParamAsArraySave", PushParamAsArraySave);
            sCodeToMnemonicTable.Add(PushParamAsArraySave, "PushParamAsArraySave");

            // The pop codes 0x9 to 0x10 are registered next. Their names are the only way GetCode
            // can turn assembler text into these values.
            sMnemonicToCodeTable.Add("SinglePop", SinglePop);
            sCodeToMnemonicTable.Add(SinglePop, "SinglePop");

            sMnemonicToCodeTable.Add("PopData", PopData);
            sCodeToMnemonicTable.Add(PopData, "PopData");

            sMnemonicToCodeTable.Add("PopParamByVal", PopParamByVal);
            sCodeToMnemonicTable.Add(PopParamByVal, "PopParamByVal");

            sMnemonicToCodeTable.Add("PopParamByRef", PopParamByRef);
            sCodeToMnemonicTable.Add(PopParamByRef, "PopParamByRef");

            sMnemonicToCodeTable.Add("PopDataAsArray", PopDataAsArray);
            sCodeToMnemonicTable.Add(PopDataAsArray, "PopDataAsArray");

            sMnemonicToCodeTable.Add("PopParamAsArray", PopParamAsArray);
            sCodeToMnemonicTable.Add(PopParamAsArray, "PopParamAsArray");

            sMnemonicToCodeTable.Add("PopDataAsArraySave", PopDataAsArraySave);
            sCodeToMnemonicTable.Add(PopDataAsArraySave, "PopDataAsArraySave");

            sMnemonicToCodeTable.Add("PopParamAsArraySave", PopParamAsArraySave);
            sCodeToMnemonicTable.Add(PopParamAsArraySave, "PopParamAsArraySave");

            // The arithmetic registrations begin here and cover every declared value from 0x81 to
            // 0xc0. That includes the string concatenation and Boolean operand codes further down.
            sMnemonicToCodeTable.Add("MinusDouble", MinusDouble);
            sCodeToMnemonicTable.Add(MinusDouble, "MinusDouble");

            sMnemonicToCodeTable.Add("MinusInt", MinusInt);
            sCodeToMnemonicTable.Add(MinusInt, "MinusInt");

            sMnemonicToCodeTable.Add("AddDoubleDouble", AddDoubleDouble);
            sCodeToMnemonicTable.Add(AddDoubleDouble, "AddDoubleDouble");

            sMnemonicToCodeTable.Add("AddDoubleInt", AddDoubleInt);
            sCodeToMnemonicTable.Add(AddDoubleInt, "AddDoubleInt");

            sMnemonicToCodeTable.Add("AddIntDouble", AddIntDouble);
            sCodeToMnemonicTable.Add(AddIntDouble, "AddIntDouble");

            sMnemonicToCodeTable.Add("AddIntInt", AddIntInt);
            sCodeToMnemonicTable.Add(AddIntInt, "AddIntInt");

            sMnemonicToCodeTable.Add("SubDoubleDouble", SubDoubleDouble);
            sCodeToMnemonicTable.Add(SubDoubleDouble, "SubDoubleDouble");

            sMnemonicToCodeTable.Add("SubDoubleInt", SubDoubleInt);
            sCodeToMnemonicTable.Add(SubDoubleInt, "SubDoubleInt");

            sMnemonicToCodeTable.Add("SubIntDouble", SubIntDouble);
            sCodeToMnemonicTable.Add(SubIntDouble, "SubIntDouble");

            sMnemonicToCodeTable.Add("SubIntInt", SubIntInt);
            sCodeToMnemonicTable.Add(SubIntInt, "SubIntInt");

            sMnemonicToCodeTable.Add("MulDoubleDouble", MulDoubleDouble);
            sCodeToMnemonicTable.Add(MulDoubleDouble, "MulDoubleDouble");

            sMnemonicToCodeTable.Add("MulDoubleInt", MulDoubleInt);
            sCodeToMnemonicTable.Add(MulDoubleInt, "MulDoubleInt");

            sMnemonicToCodeTable.Add("MulIntDouble", MulIntDouble);
            sCodeToMnemonicTable.Add(MulIntDouble, "MulIntDouble");

            sMnemonicToCodeTable.Add("MulIntInt", MulIntInt);
            sCodeToMnemonicTable.Add(MulIntInt, "MulIntInt");

            sMnemonicToCodeTable.Add("DivDoubleDouble", DivDoubleDouble);
            sCodeToMnemonicTable.Add(DivDoubleDouble, "DivDoubleDouble");

            sMnemonicToCodeTable.Add("DivDoubleInt", DivDoubleInt);
            sCodeToMnemonicTable.Add(DivDoubleInt, "DivDoubleInt");

            sMnemonicToCodeTable.Add("DivIntDouble", DivIntDouble);
            sCodeToMnemonicTable.Add(DivIntDouble, "DivIntDouble");

            sMnemonicToCodeTable.Add("DivIntInt", DivIntInt);
            sCodeToMnemonicTable.Add(DivIntInt, "DivIntInt");

            sMnemonicToCodeTable.Add("AddStringString", AddStringString);
            sCodeToMnemonicTable.Add(AddStringString, "AddStringString");

            sMnemonicToCodeTable.Add("AddStringDouble", AddStringDouble);
            sCodeToMnemonicTable.Add(AddStringDouble, "AddStringDouble");

            sMnemonicToCodeTable.Add("AddDoubleString", AddDoubleString);
            sCodeToMnemonicTable.Add(AddDoubleString, "AddDoubleString");

            sMnemonicToCodeTable.Add("AddStringInt", AddStringInt);
            sCodeToMnemonicTable.Add(AddStringInt, "AddStringInt");

            sMnemonicToCodeTable.Add("AddIntString", AddIntString);
            sCodeToMnemonicTable.Add(AddIntString, "AddIntString");

            sMnemonicToCodeTable.Add("AddStringBoolean", AddStringBoolean);
            sCodeToMnemonicTable.Add(AddStringBoolean, "AddStringBoolean");

            sMnemonicToCodeTable.Add("AddBooleanString", AddBooleanString);
            sCodeToMnemonicTable.Add(AddBooleanString, "AddBooleanString");

            sMnemonicToCodeTable.Add("AddStringColor", AddStringColor);
            sCodeToMnemonicTable.Add(AddStringColor, "AddStringColor");

            sMnemonicToCodeTable.Add("AddColorString", AddColorString);
            sCodeToMnemonicTable.Add(AddColorString, "AddColorString");

            sMnemonicToCodeTable.Add("AddStringDateTime", AddStringDateTime);
            sCodeToMnemonicTable.Add(AddStringDateTime, "AddStringDateTime");

            sMnemonicToCodeTable.Add("AddDateTimeString", AddDateTimeString);
            sCodeToMnemonicTable.Add(AddDateTimeString, "AddDateTimeString");

            sMnemonicToCodeTable.Add("AddStringChar", AddStringChar);
            sCodeToMnemonicTable.Add(AddStringChar, "AddStringChar");

            sMnemonicToCodeTable.Add("AddCharString", AddCharString);
            sCodeToMnemonicTable.Add(AddCharString, "AddCharString");

            sMnemonicToCodeTable.Add("AddDifferentType", AddDifferentType);
            sCodeToMnemonicTable.Add(AddDifferentType, "AddDifferentType");

            sMnemonicToCodeTable.Add("AddBooleanBoolean", AddBooleanBoolean);
            sCodeToMnemonicTable.Add(AddBooleanBoolean, "AddBooleanBoolean");

            sMnemonicToCodeTable.Add("AddBooleanInt", AddBooleanInt);
            sCodeToMnemonicTable.Add(AddBooleanInt, "AddBooleanInt");

            sMnemonicToCodeTable.Add("AddBooleanDouble", AddBooleanDouble);
            sCodeToMnemonicTable.Add(AddBooleanDouble, "AddBooleanDouble");

            sMnemonicToCodeTable.Add("AddIntBoolean", AddIntBoolean);
            sCodeToMnemonicTable.Add(AddIntBoolean, "AddIntBoolean");

            sMnemonicToCodeTable.Add("AddDoubleBoolean", AddDoubleBoolean);
            sCodeToMnemonicTable.Add(AddDoubleBoolean, "AddDoubleBoolean");

            sMnemonicToCodeTable.Add("SubBooleanBoolean", SubBooleanBoolean);
            sCodeToMnemonicTable.Add(SubBooleanBoolean, "SubBooleanBoolean");

            sMnemonicToCodeTable.Add("SubBooleanInt", SubBooleanInt);
            sCodeToMnemonicTable.Add(SubBooleanInt, "SubBooleanInt");

            sMnemonicToCodeTable.Add("SubBooleanDouble", SubBooleanDouble);
            sCodeToMnemonicTable.Add(SubBooleanDouble, "SubBooleanDouble");

            sMnemonicToCodeTable.Add("SubIntBoolean", SubIntBoolean);
            sCodeToMnemonicTable.Add(SubIntBoolean, "SubIntBoolean");

            sMnemonicToCodeTable.Add("SubDoubleBoolean", SubDoubleBoolean);
            sCodeToMnemonicTable.Add(SubDoubleBoolean, "SubDoubleBoolean");

            sMnemonicToCodeTable.Add("MulBooleanBoolean", MulBooleanBoolean);
            sCodeToMnemonicTable.Add(MulBooleanBoolean, "MulBooleanBoolean");

            sMnemonicToCodeTable.Add("MulBooleanInt", MulBooleanInt);
            sCodeToMnemonicTable.Add(MulBooleanInt, "MulBooleanInt");

            sMnemonicToCodeTable.Add("MulBooleanDouble", MulBooleanDouble);
            sCodeToMnemonicTable.Add(MulBooleanDouble, "MulBooleanDouble");

            sMnemonicToCodeTable.Add("MulIntBoolean", MulIntBoolean);
            sCodeToMnemonicTable.Add(MulIntBoolean, "MulIntBoolean");

            sMnemonicToCodeTable.Add("MulDoubleBoolean", MulDoubleBoolean);
            sCodeToMnemonicTable.Add(MulDoubleBoolean, "MulDoubleBoolean");

            sMnemonicToCodeTable.Add("DivBooleanBoolean", DivBooleanBoolean);
            sCodeToMnemonicTable.Add(DivBooleanBoolean, "DivBooleanBoolean");

            sMnemonicToCodeTable.Add("DivBooleanInt", DivBooleanInt);
            sCodeToMnemonicTable.Add(DivBooleanInt, "DivBooleanInt");

            sMnemonicToCodeTable.Add("DivBooleanDouble", DivBooleanDouble);
            sCodeToMnemonicTable.Add(DivBooleanDouble, "DivBooleanDouble");

            sMnemonicToCodeTable.Add("DivIntBoolean", DivIntBoolean);
            sCodeToMnemonicTable.Add(DivIntBoolean, "DivIntBoolean");

            sMnemonicToCodeTable.Add("DivDoubleBoolean", DivDoubleBoolean);
            sCodeToMnemonicTable.Add(DivDoubleBoolean, "DivDoubleBoolean");

            sMnemonicToCodeTable.Add("MinusBoolean", MinusBoolean);
            sCodeToMnemonicTable.Add(MinusBoolean, "MinusBoolean");

            sMnemonicToCodeTable.Add("AddCharChar", AddCharChar);
            sCodeToMnemonicTable.Add(AddCharChar, "AddCharChar");

            // The power block registrations cover Raise, IntDiv and ResidueIntInt, values 0x100
            // through 0x108.
            sMnemonicToCodeTable.Add("RaiseDoubleDouble", RaiseDoubleDouble);
            sCodeToMnemonicTable.Add(RaiseDoubleDouble, "RaiseDoubleDouble");

            sMnemonicToCodeTable.Add("RaiseDoubleInt", RaiseDoubleInt);
            sCodeToMnemonicTable.Add(RaiseDoubleInt, "RaiseDoubleInt");

            sMnemonicToCodeTable.Add("RaiseIntDouble", RaiseIntDouble);
            sCodeToMnemonicTable.Add(RaiseIntDouble, "RaiseIntDouble");

            sMnemonicToCodeTable.Add("RaiseIntInt", RaiseIntInt);
            sCodeToMnemonicTable.Add(RaiseIntInt, "RaiseIntInt");

            sMnemonicToCodeTable.Add("IntDivDoubleDouble", IntDivDoubleDouble);
            sCodeToMnemonicTable.Add(IntDivDoubleDouble, "IntDivDoubleDouble");

            sMnemonicToCodeTable.Add("IntDivDoubleInt", IntDivDoubleInt);
            sCodeToMnemonicTable.Add(IntDivDoubleInt, "IntDivDoubleInt");

            sMnemonicToCodeTable.Add("IntDivIntDouble", IntDivIntDouble);
            sCodeToMnemonicTable.Add(IntDivIntDouble, "IntDivIntDouble");

            sMnemonicToCodeTable.Add("IntDivIntInt", IntDivIntInt);
            sCodeToMnemonicTable.Add(IntDivIntInt, "IntDivIntInt");

            sMnemonicToCodeTable.Add("ResidueIntInt", ResidueIntInt);
            sCodeToMnemonicTable.Add(ResidueIntInt, "ResidueIntInt");

            // The logic block registrations run from 0x201 to 0x227, interleaving the Boolean, int
            // and mixed-type forms.
            sMnemonicToCodeTable.Add("AndBooleanBoolean", AndBooleanBoolean);
            sCodeToMnemonicTable.Add(AndBooleanBoolean, "AndBooleanBoolean");

            sMnemonicToCodeTable.Add("AndIntInt", AndIntInt);
            sCodeToMnemonicTable.Add(AndIntInt, "AndIntInt");

            sMnemonicToCodeTable.Add("OrBooleanBoolean", OrBooleanBoolean);
            sCodeToMnemonicTable.Add(OrBooleanBoolean, "OrBooleanBoolean");

            sMnemonicToCodeTable.Add("OrIntInt", OrIntInt);
            sCodeToMnemonicTable.Add(OrIntInt, "OrIntInt");

            sMnemonicToCodeTable.Add("XorBooleanBoolean", XorBooleanBoolean);
            sCodeToMnemonicTable.Add(XorBooleanBoolean, "XorBooleanBoolean");

            sMnemonicToCodeTable.Add("XorIntInt", XorIntInt);
            sCodeToMnemonicTable.Add(XorIntInt, "XorIntInt");

            sMnemonicToCodeTable.Add("NotInt", NotInt);
            sCodeToMnemonicTable.Add(NotInt, "NotInt");

            sMnemonicToCodeTable.Add("NotBoolean", NotBoolean);
            sCodeToMnemonicTable.Add(NotBoolean, "NotBoolean");

            sMnemonicToCodeTable.Add("NotIntGetBool", NotIntGetBool);
            sCodeToMnemonicTable.Add(NotIntGetBool, "NotIntGetBool");

            sMnemonicToCodeTable.Add("NotDouble", NotDouble);
            sCodeToMnemonicTable.Add(NotDouble, "NotDouble");

            sMnemonicToCodeTable.Add("NotString", NotString);
            sCodeToMnemonicTable.Add(NotString, "NotString");

            sMnemonicToCodeTable.Add("AndBooleanInt", AndBooleanInt);
            sCodeToMnemonicTable.Add(AndBooleanInt, "AndBooleanInt");

            sMnemonicToCodeTable.Add("AndBooleanDouble", AndBooleanDouble);
            sCodeToMnemonicTable.Add(AndBooleanDouble, "AndBooleanDouble");

            sMnemonicToCodeTable.Add("AndIntBoolean", AndIntBoolean);
            sCodeToMnemonicTable.Add(AndIntBoolean, "AndIntBoolean");

            sMnemonicToCodeTable.Add("AndIntDouble", AndIntDouble);
            sCodeToMnemonicTable.Add(AndIntDouble, "AndIntDouble");

            sMnemonicToCodeTable.Add("AndDoubleInt", AndDoubleInt);
            sCodeToMnemonicTable.Add(AndDoubleInt, "AndDoubleInt");

            sMnemonicToCodeTable.Add("AndDoubleBoolean", AndDoubleBoolean);
            sCodeToMnemonicTable.Add(AndDoubleBoolean, "AndDoubleBoolean");

            sMnemonicToCodeTable.Add("AndDoubleDouble", AndDoubleDouble);
            sCodeToMnemonicTable.Add(AndDoubleDouble, "AndDoubleDouble");

            sMnemonicToCodeTable.Add("OrBooleanInt", OrBooleanInt);
            sCodeToMnemonicTable.Add(OrBooleanInt, "OrBooleanInt");

            sMnemonicToCodeTable.Add("OrBooleanDouble", OrBooleanDouble);
            sCodeToMnemonicTable.Add(OrBooleanDouble, "OrBooleanDouble");

            sMnemonicToCodeTable.Add("OrIntBoolean", OrIntBoolean);
            sCodeToMnemonicTable.Add(OrIntBoolean, "OrIntBoolean");

            sMnemonicToCodeTable.Add("OrIntDouble", OrIntDouble);
            sCodeToMnemonicTable.Add(OrIntDouble, "OrIntDouble");

            sMnemonicToCodeTable.Add("OrDoubleInt", OrDoubleInt);
            sCodeToMnemonicTable.Add(OrDoubleInt, "OrDoubleInt");

            sMnemonicToCodeTable.Add("OrDoubleBoolean", OrDoubleBoolean);
            sCodeToMnemonicTable.Add(OrDoubleBoolean, "OrDoubleBoolean");

            sMnemonicToCodeTable.Add("OrDoubleDouble", OrDoubleDouble);
            sCodeToMnemonicTable.Add(OrDoubleDouble, "OrDoubleDouble");

            sMnemonicToCodeTable.Add("AndIntIntGetBool", AndIntIntGetBool);
            sCodeToMnemonicTable.Add(AndIntIntGetBool, "AndIntIntGetBool");

            sMnemonicToCodeTable.Add("OrIntIntGetBool", OrIntIntGetBool);
            sCodeToMnemonicTable.Add(OrIntIntGetBool, "OrIntIntGetBool");

            // The comparison registrations cover 0x301 through 0x34c, following the declaration
            // order of the constants.
            sMnemonicToCodeTable.Add("CmpEquIntInt", CmpEquIntInt);
            sCodeToMnemonicTable.Add(CmpEquIntInt, "CmpEquIntInt");

            sMnemonicToCodeTable.Add("CmpEquBooleanBoolean", CmpEquBooleanBoolean);
            sCodeToMnemonicTable.Add(CmpEquBooleanBoolean, "CmpEquBooleanBoolean");

            sMnemonicToCodeTable.Add("CmpEquLessIntInt", CmpEquLessIntInt);
            sCodeToMnemonicTable.Add(CmpEquLessIntInt, "CmpEquLessIntInt");

            sMnemonicToCodeTable.Add("CmpEquMoreIntInt", CmpEquMoreIntInt);
            sCodeToMnemonicTable.Add(CmpEquMoreIntInt, "CmpEquMoreIntInt");

            sMnemonicToCodeTable.Add("CmpLessDoubleDouble", CmpLessDoubleDouble);
            sCodeToMnemonicTable.Add(CmpLessDoubleDouble, "CmpLessDoubleDouble");

            sMnemonicToCodeTable.Add("CmpLessDoubleInt", CmpLessDoubleInt);
            sCodeToMnemonicTable.Add(CmpLessDoubleInt, "CmpLessDoubleInt");

            sMnemonicToCodeTable.Add("CmpLessIntDouble", CmpLessIntDouble);
            sCodeToMnemonicTable.Add(CmpLessIntDouble, "CmpLessIntDouble");

            sMnemonicToCodeTable.Add("CmpLessIntInt", CmpLessIntInt);
            sCodeToMnemonicTable.Add(CmpLessIntInt, "CmpLessIntInt");

            sMnemonicToCodeTable.Add("CmpMoreDoubleDouble", CmpMoreDoubleDouble);
            sCodeToMnemonicTable.Add(CmpMoreDoubleDouble, "CmpMoreDoubleDouble");

            sMnemonicToCodeTable.Add("CmpMoreDoubleInt", CmpMoreDoubleInt);
            sCodeToMnemonicTable.Add(CmpMoreDoubleInt, "CmpMoreDoubleInt");

            sMnemonicToCodeTable.Add("CmpMoreIntDouble", CmpMoreIntDouble);
            sCodeToMnemonicTable.Add(CmpMoreIntDouble, "CmpMoreIntDouble");

            sMnemonicToCodeTable.Add("CmpMoreIntInt", CmpMoreIntInt);
            sCodeToMnemonicTable.Add(CmpMoreIntInt, "CmpMoreIntInt");

            sMnemonicToCodeTable.Add("CmpNotEquIntInt", CmpNotEquIntInt);
            sCodeToMnemonicTable.Add(CmpNotEquIntInt, "CmpNotEquIntInt");

            sMnemonicToCodeTable.Add("CmpNotEquBooleanBoolean", CmpNotEquBooleanBoolean);
            sCodeToMnemonicTable.Add(CmpNotEquBooleanBoolean, "CmpNotEquBooleanBoolean");

            sMnemonicToCodeTable.Add("CmpEquStringString", CmpEquStringString);
            sCodeToMnemonicTable.Add(CmpEquStringString, "CmpEquStringString");

            sMnemonicToCodeTable.Add("CmpNotEquStringString", CmpNotEquStringString);
            sCodeToMnemonicTable.Add(CmpNotEquStringString, "CmpNotEquStringString");

            sMnemonicToCodeTable.Add("CmpEquCharChar", CmpEquCharChar);
            sCodeToMnemonicTable.Add(CmpEquCharChar, "CmpEquCharChar");

            sMnemonicToCodeTable.Add("CmpNotEquCharChar", CmpNotEquCharChar);
            sCodeToMnemonicTable.Add(CmpNotEquCharChar, "CmpNotEquCharChar");

            sMnemonicToCodeTable.Add("CmpLessBooleanBoolean", CmpLessBooleanBoolean);
            sCodeToMnemonicTable.Add(CmpLessBooleanBoolean, "CmpLessBooleanBoolean");

            sMnemonicToCodeTable.Add("CmpEquLessBooleanBoolean", CmpEquLessBooleanBoolean);
            sCodeToMnemonicTable.Add(CmpEquLessBooleanBoolean, "CmpEquLessBooleanBoolean");

            sMnemonicToCodeTable.Add("CmpMoreBooleanBoolean", CmpMoreBooleanBoolean);
            sCodeToMnemonicTable.Add(CmpMoreBooleanBoolean, "CmpMoreBooleanBoolean");

            sMnemonicToCodeTable.Add("CmpEquMoreBooleanBoolean", CmpEquMoreBooleanBoolean);
            sCodeToMnemonicTable.Add(CmpEquMoreBooleanBoolean, "CmpEquMoreBooleanBoolean");

            sMnemonicToCodeTable.Add("CmpEquDoubleDouble", CmpEquDoubleDouble);
            sCodeToMnemonicTable.Add(CmpEquDoubleDouble, "CmpEquDoubleDouble");

            sMnemonicToCodeTable.Add("CmpNotEquDoubleDouble", CmpNotEquDoubleDouble);
            sCodeToMnemonicTable.Add(CmpNotEquDoubleDouble, "CmpNotEquDoubleDouble");

            sMnemonicToCodeTable.Add("CmpEquLessDoubleDouble", CmpEquLessDoubleDouble);
            sCodeToMnemonicTable.Add(CmpEquLessDoubleDouble, "CmpEquLessDoubleDouble");

            sMnemonicToCodeTable.Add("CmpEquMoreDoubleDouble", CmpEquMoreDoubleDouble);
            sCodeToMnemonicTable.Add(CmpEquMoreDoubleDouble, "CmpEquMoreDoubleDouble");

            sMnemonicToCodeTable.Add("CmpLessStringString", CmpLessStringString);
            sCodeToMnemonicTable.Add(CmpLessStringString, "CmpLessStringString");

            sMnemonicToCodeTable.Add("CmpEquLessStringString", CmpEquLessStringString);
            sCodeToMnemonicTable.Add(CmpEquLessStringString, "CmpEquLessStringString");

            sMnemonicToCodeTable.Add("CmpMoreStringString", CmpMoreStringString);
            sCodeToMnemonicTable.Add(CmpMoreStringString, "CmpMoreStringString");

            sMnemonicToCodeTable.Add("CmpEquMoreStringString", CmpEquMoreStringString);
            sCodeToMnemonicTable.Add(CmpEquMoreStringString, "CmpEquMoreStringString");

            sMnemonicToCodeTable.Add("CmpEquDoubleInt", CmpEquDoubleInt);
            sCodeToMnemonicTable.Add(CmpEquDoubleInt, "CmpEquDoubleInt");

            sMnemonicToCodeTable.Add("CmpNotEquDoubleInt", CmpNotEquDoubleInt);
            sCodeToMnemonicTable.Add(CmpNotEquDoubleInt, "CmpNotEquDoubleInt");

            sMnemonicToCodeTable.Add("CmpEquLessDoubleInt", CmpEquLessDoubleInt);
            sCodeToMnemonicTable.Add(CmpEquLessDoubleInt, "CmpEquLessDoubleInt");

            sMnemonicToCodeTable.Add("CmpEquMoreDoubleInt", CmpEquMoreDoubleInt);
            sCodeToMnemonicTable.Add(CmpEquMoreDoubleInt, "CmpEquMoreDoubleInt");

            sMnemonicToCodeTable.Add("CmpEquIntDouble", CmpEquIntDouble);
            sCodeToMnemonicTable.Add(CmpEquIntDouble, "CmpEquIntDouble");

            sMnemonicToCodeTable.Add("CmpNotEquIntDouble", CmpNotEquIntDouble);
            sCodeToMnemonicTable.Add(CmpNotEquIntDouble, "CmpNotEquIntDouble");

            sMnemonicToCodeTable.Add("CmpEquLessIntDouble", CmpEquLessIntDouble);
            sCodeToMnemonicTable.Add(CmpEquLessIntDouble, "CmpEquLessIntDouble");

            sMnemonicToCodeTable.Add("CmpEquMoreIntDouble", CmpEquMoreIntDouble);
            sCodeToMnemonicTable.Add(CmpEquMoreIntDouble, "CmpEquMoreIntDouble");

            sMnemonicToCodeTable.Add("CmpEquBooleanInt", CmpEquBooleanInt);
            sCodeToMnemonicTable.Add(CmpEquBooleanInt, "CmpEquBooleanInt");

            sMnemonicToCodeTable.Add("CmpNotEquBooleanInt", CmpNotEquBooleanInt);
            sCodeToMnemonicTable.Add(CmpNotEquBooleanInt, "CmpNotEquBooleanInt");

            sMnemonicToCodeTable.Add("CmpLessBooleanInt", CmpLessBooleanInt);
            sCodeToMnemonicTable.Add(CmpLessBooleanInt, "CmpLessBooleanInt");

            sMnemonicToCodeTable.Add("CmpEquLessBooleanInt", CmpEquLessBooleanInt);
            sCodeToMnemonicTable.Add(CmpEquLessBooleanInt, "CmpEquLessBooleanInt");

            sMnemonicToCodeTable.Add("CmpMoreBooleanInt", CmpMoreBooleanInt);
            sCodeToMnemonicTable.Add(CmpMoreBooleanInt, "CmpMoreBooleanInt");

            sMnemonicToCodeTable.Add("CmpEquMoreBooleanInt", CmpEquMoreBooleanInt);
            sCodeToMnemonicTable.Add(CmpEquMoreBooleanInt, "CmpEquMoreBooleanInt");

            sMnemonicToCodeTable.Add("CmpEquBooleanDouble", CmpEquBooleanDouble);
            sCodeToMnemonicTable.Add(CmpEquBooleanDouble, "CmpEquBooleanDouble");

            sMnemonicToCodeTable.Add("CmpNotEquBooleanDouble", CmpNotEquBooleanDouble);
            sCodeToMnemonicTable.Add(CmpNotEquBooleanDouble, "CmpNotEquBooleanDouble");

            sMnemonicToCodeTable.Add("CmpLessBooleanDouble", CmpLessBooleanDouble);
            sCodeToMnemonicTable.Add(CmpLessBooleanDouble, "CmpLessBooleanDouble");

            sMnemonicToCodeTable.Add("CmpEquLessBooleanDouble", CmpEquLessBooleanDouble);
            sCodeToMnemonicTable.Add(CmpEquLessBooleanDouble, "CmpEquLessBooleanDouble");

            sMnemonicToCodeTable.Add("CmpMoreBooleanDouble", CmpMoreBooleanDouble);
            sCodeToMnemonicTable.Add(CmpMoreBooleanDouble, "CmpMoreBooleanDouble");

            sMnemonicToCodeTable.Add("CmpEquMoreBooleanDouble", CmpEquMoreBooleanDouble);
            sCodeToMnemonicTable.Add(CmpEquMoreBooleanDouble, "CmpEquMoreBooleanDouble");

            sMnemonicToCodeTable.Add("CmpEquIntBoolean", CmpEquIntBoolean);
            sCodeToMnemonicTable.Add(CmpEquIntBoolean, "CmpEquIntBoolean");

            sMnemonicToCodeTable.Add("CmpNotEquIntBoolean", CmpNotEquIntBoolean);
            sCodeToMnemonicTable.Add(CmpNotEquIntBoolean, "CmpNotEquIntBoolean");

            sMnemonicToCodeTable.Add("CmpLessIntBoolean", CmpLessIntBoolean);
            sCodeToMnemonicTable.Add(CmpLessIntBoolean, "CmpLessIntBoolean");

            sMnemonicToCodeTable.Add("CmpEquLessIntBoolean", CmpEquLessIntBoolean);
            sCodeToMnemonicTable.Add(CmpEquLessIntBoolean, "CmpEquLessIntBoolean");

            sMnemonicToCodeTable.Add("CmpMoreIntBoolean", CmpMoreIntBoolean);
            sCodeToMnemonicTable.Add(CmpMoreIntBoolean, "CmpMoreIntBoolean");

            sMnemonicToCodeTable.Add("CmpEquMoreIntBoolean", CmpEquMoreIntBoolean);
            sCodeToMnemonicTable.Add(CmpEquMoreIntBoolean, "CmpEquMoreIntBoolean");

            sMnemonicToCodeTable.Add("CmpEquDoubleBoolean", CmpEquDoubleBoolean);
            sCodeToMnemonicTable.Add(CmpEquDoubleBoolean, "CmpEquDoubleBoolean");

            sMnemonicToCodeTable.Add("CmpNotEquDoubleBoolean", CmpNotEquDoubleBoolean);
            sCodeToMnemonicTable.Add(CmpNotEquDoubleBoolean, "CmpNotEquDoubleBoolean");

            sMnemonicToCodeTable.Add("CmpLessDoubleBoolean", CmpLessDoubleBoolean);
            sCodeToMnemonicTable.Add(CmpLessDoubleBoolean, "CmpLessDoubleBoolean");

            sMnemonicToCodeTable.Add("CmpEquLessDoubleBoolean", CmpEquLessDoubleBoolean);
            sCodeToMnemonicTable.Add(CmpEquLessDoubleBoolean, "CmpEquLessDoubleBoolean");

            sMnemonicToCodeTable.Add("CmpMoreDoubleBoolean", CmpMoreDoubleBoolean);
            sCodeToMnemonicTable.Add(CmpMoreDoubleBoolean, "CmpMoreDoubleBoolean");

            sMnemonicToCodeTable.Add("CmpEquMoreDoubleBoolean", CmpEquMoreDoubleBoolean);
            sCodeToMnemonicTable.Add(CmpEquMoreDoubleBoolean, "CmpEquMoreDoubleBoolean");

            // The jump codes Jump, JFalse, JTrue and JCase are registered here. They are the only
            // entries in the 0x401 block.
            sMnemonicToCodeTable.Add("Jump", Jump);
            sCodeToMnemonicTable.Add(Jump, "Jump");

            sMnemonicToCodeTable.Add("JFalse", JFalse);
            sCodeToMnemonicTable.Add(JFalse, "JFalse");

            sMnemonicToCodeTable.Add("JTrue", JTrue);
            sCodeToMnemonicTable.Add(JTrue, "JTrue");

            sMnemonicToCodeTable.Add("JCase", JCase);
            sCodeToMnemonicTable.Add(JCase, "JCase");

            sMnemonicToCodeTable.Add("BreakPoint", BreakPoint);
            sCodeToMnemonicTable.Add(BreakPoint, "BreakPoint");

            // CreateLocalDataArea is registered right after CreateLocalVariable, out of numeric
            // order. Lookups do not depend on insertion order, so neither GetName nor GetCode is
            // affected.
            sMnemonicToCodeTable.Add("CreateLocalVariable", CreateLocalVariable);
            sCodeToMnemonicTable.Add(CreateLocalVariable, "CreateLocalVariable");
            sMnemonicToCodeTable.Add("CreateLocalDataArea", CreateLocalDataArea);
            sCodeToMnemonicTable.Add(CreateLocalDataArea, "CreateLocalDataArea");

            sMnemonicToCodeTable.Add("Call", Call);
            sCodeToMnemonicTable.Add(Call, "Call");

            sMnemonicToCodeTable.Add("Ret", Ret);
            sCodeToMnemonicTable.Add(Ret, "Ret");

            sMnemonicToCodeTable.Add("RetVoid", RetVoid);
            sCodeToMnemonicTable.Add(RetVoid, "RetVoid");

            sMnemonicToCodeTable.Add("Finish", Finish);
            sCodeToMnemonicTable.Add(Finish, "Finish");

            sMnemonicToCodeTable.Add("FinishVoid", FinishVoid);
            sCodeToMnemonicTable.Add(FinishVoid, "FinishVoid");

            // CallSystemFunction is the last call-block entry. Its registration places it in the
            // tables under 0x609, consistent with its position in the call block.
            sMnemonicToCodeTable.Add("CallSystemFunction", CallSystemFunction);
            sCodeToMnemonicTable.Add(CallSystemFunction, "CallSystemFunction");

            // The conversion registrations follow and cover 0x901 through 0x90f.
            sMnemonicToCodeTable.Add("ChTypeIntDouble", ChTypeIntDouble);
            sCodeToMnemonicTable.Add(ChTypeIntDouble, "ChTypeIntDouble");

            sMnemonicToCodeTable.Add("ChTypeDoubleString", ChTypeDoubleString);
            sCodeToMnemonicTable.Add(ChTypeDoubleString, "ChTypeDoubleString");

            sMnemonicToCodeTable.Add("ChTypeIntString", ChTypeIntString);
            sCodeToMnemonicTable.Add(ChTypeIntString, "ChTypeIntString");

            sMnemonicToCodeTable.Add("ChTypeBoolString", ChTypeBoolString);
            sCodeToMnemonicTable.Add(ChTypeBoolString, "ChTypeBoolString");

            sMnemonicToCodeTable.Add("ChTypeColorString", ChTypeColorString);
            sCodeToMnemonicTable.Add(ChTypeColorString, "ChTypeColorString");

            sMnemonicToCodeTable.Add("ChTypeTimeString", ChTypeTimeString);
            sCodeToMnemonicTable.Add(ChTypeTimeString, "ChTypeTimeString");

            sMnemonicToCodeTable.Add("ChTypeCharString", ChTypeCharString);
            sCodeToMnemonicTable.Add(ChTypeCharString, "ChTypeCharString");

            sMnemonicToCodeTable.Add("ChTypeDoubleBool", ChTypeDoubleBool);
            sCodeToMnemonicTable.Add(ChTypeDoubleBool, "ChTypeDoubleBool");

            sMnemonicToCodeTable.Add("ChTypeStringDouble", ChTypeStringDouble);
            sCodeToMnemonicTable.Add(ChTypeStringDouble, "ChTypeStringDouble");

            sMnemonicToCodeTable.Add("ChTypeStringBool", ChTypeStringBool);
            sCodeToMnemonicTable.Add(ChTypeStringBool, "ChTypeStringBool");

            sMnemonicToCodeTable.Add("ChTypeBoolDouble", ChTypeBoolDouble);
            sCodeToMnemonicTable.Add(ChTypeBoolDouble, "ChTypeBoolDouble");

            sMnemonicToCodeTable.Add("ChTypeBoolInt", ChTypeBoolInt);
            sCodeToMnemonicTable.Add(ChTypeBoolInt, "ChTypeBoolInt");

            sMnemonicToCodeTable.Add("ChTypeStringInt", ChTypeStringInt);
            sCodeToMnemonicTable.Add(ChTypeStringInt, "ChTypeStringInt");

            sMnemonicToCodeTable.Add("ChTypeIntBool", ChTypeIntBool);
            sCodeToMnemonicTable.Add(ChTypeIntBool, "ChTypeIntBool");

            // This is the last registration. A new constant needs its own pair of Add calls here.
            // Without them, GetName reports "UnknownCode" and GetCode returns -1 for it, even
            // though the constant compiles and its range predicate still matches.
            sMnemonicToCodeTable.Add("ChTypeDoubleInt", ChTypeDoubleInt);
            sCodeToMnemonicTable.Add(ChTypeDoubleInt, "ChTypeDoubleInt");
        }

        // Push / Pop
        internal static bool IsDataCode(int operatorCode) {
            // Accepts 1 through 128 inclusive, which covers the push codes 0x1 to 0x8, 0x11 and
            // 0x12 and the pop codes 0x9 to 0x10. NOP at 0, and any negative value such as the -1
            // that GetCode returns for an unknown name, give false.
            return (0x1 <= operatorCode) && (operatorCode <= 0x80);
        }

        // Arith
        internal static bool IsArithmeticCode(int operatorCode) {
            // Accepts 0x81 (129) through 0xff (255) inclusive. 0x80 belongs to the data block and
            // 0x100 to the power block. From 0x1 to 0xa00 the predicates split the values into
            // contiguous blocks with no overlap or gap, so each value lands in exactly one.
            return (0x81 <= operatorCode) && (operatorCode <= 0xff);
        }

        internal static bool IsPowerCode(int operatorCode) {
            // Includes 0x200 (512) itself, while IsLogicCode starts at 0x201. The inclusive upper
            // bounds therefore meet without overlapping. Only 0x100 to 0x108 are assigned in this
            // block.
            return (0x100 <= operatorCode) && (operatorCode <= 0x200);
        }

        // Logic
        internal static bool IsLogicCode(int operatorCode) {
            // Covers 513 through 768. Example: OrDoubleDouble is 0x225 (549), which lies in that
            // range, so the result is true; NotDouble at 0x210 (528) is also accepted.
            return (0x201 <= operatorCode) && (operatorCode <= 0x300);
        }

        // Comp
        internal static bool IsComparisonCode(int operatorCode) {
            // Covers 0x301 (769) through 0x400 (1024). Example: CmpEquMoreDoubleBoolean is 0x34c
            // (844), which lies in range, so the result is true.
            return (0x301 <= operatorCode) && (operatorCode <= 0x400);
        }

        // Load and Jump
        internal static bool IsJumpCode(int operatorCode) {
            // Covers 0x401 through 0x500. The four jump codes 0x401 to 0x404 all fall inside it.
            return (0x401 <= operatorCode) && (operatorCode <= 0x500);
        }

        // Other
        internal static bool IsDebugCode(int operatorCode) {
            // Covers 0x501 through 0x600. BreakPoint 0x501 is the only declared code that matches.
            return (0x501 <= operatorCode) && (operatorCode <= 0x600);
        }

        internal static bool IsCallCode(int operatorCode) {
            // Returns true for all eight codes from CreateLocalVariable 0x601 through
            // CallSystemFunction 0x609, including Ret, RetVoid, Finish and FinishVoid.
            return (0x601 <= operatorCode) && (operatorCode <= 0x700);
        }

        internal static bool IsSystemCode(int operatorCode) {
            // No constant declared in this class has a value in 0x701 to 0x800. This predicate is
            // false for every named code here and matches only raw values passed in.
            return (0x701 <= operatorCode) && (operatorCode <= 0x800);
        }

        internal static bool IsReservedCode(int operatorCode) {
            // As with IsSystemCode, no declared constant falls in 0x801 to 0x900, so only raw
            // values can make this return true.
            return (0x801 <= operatorCode) && (operatorCode <= 0x900);
        }

        // TypeChange
        internal static bool IsConversionCode(int operatorCode) {
            // Covers 0x901 (2305) through 0xa00 (2560). ChTypeDoubleInt 0x90f (2319) is the
            // highest named code. Any value above 0xa00 fails every predicate, as do 0 and
            // negative values.
            return (0x901 <= operatorCode) && (operatorCode <= 0xa00);
        }

        internal static string GetName(int operatorCode) {
            // The int is boxed for ContainsKey and compared by Int32 equality, so any int equal to
            // a registered code finds it. Example: GetName(0x86) returns "AddIntInt", while
            // GetName(0x608) misses and returns "UnknownCode".
            if (!sCodeToMnemonicTable.ContainsKey(operatorCode))
                return "UnknownCode";

            // Hashtable stores object, so a cast is needed. Every value the constructor puts in
            // this table is a string literal, so the cast cannot fail for a key that was found.
            return (string)sCodeToMnemonicTable[operatorCode];
        }

        internal static int GetCode(string mnemonic) {
            // Lookup is exact and case-sensitive. A null mnemonic makes Hashtable.ContainsKey
            // throw ArgumentNullException instead of returning -1. Example:
            // GetCode("CmpEquIntInt") yields 0x301 (769), while GetCode("Cmpequintint") yields -1.
            if (!sMnemonicToCodeTable.ContainsKey(mnemonic))
                return (-1);

            // The unboxing cast is exact because every value in this table was stored from an int
            // constant. The -1 miss signal can never be a real code, since every code declared
            // here is 0 or greater.
            return (int)sMnemonicToCodeTable[mnemonic];
        }

    }
}
