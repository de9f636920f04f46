/*
 * Exception whose Russian message says the token is an invalid symbol in a rule description.
 */
using System;

namespace Constants
{
	internal class InvalidTokenException : Exception
	{
		internal InvalidTokenException(string token)
			: base("Неправильный символ " + token + " в описании правила: ")
		{
		}
	}
}
