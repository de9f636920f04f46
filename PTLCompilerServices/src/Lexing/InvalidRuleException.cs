/*
 * Exception whose Russian message reports an invalid definition of the given rule.
 */
using System;

namespace Lexing
{
	internal class InvalidRuleException : Exception
	{
		internal InvalidRuleException(string rule)
			: base("Неправильное определение правила " + rule)
		{
		}
	}
}
