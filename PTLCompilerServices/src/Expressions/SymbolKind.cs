/*
 * Grammar symbol kinds: finish, terminal, nonterminal and action.
 */
using System;

namespace Expressions
{
    internal enum SymbolKind
    {
        Finish = 0,
        Terminal = 1,
        NonTerminal = 2,
        Action = 3,
    }
}
