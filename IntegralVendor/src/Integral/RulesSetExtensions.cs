using com.bravoro.zendetro;

namespace Integral
{
    /// <summary>
    /// InitRules calls addRule(name, value); RulesSet has only addRule(name, value, canUpdate).
    /// The two-argument form keeps an existing rule, as the base TTMsgProcessor.InitRules does.
    /// </summary>
    internal static class RulesSetExtensions
    {
        internal static void addRule(this RulesSet ruleSet, string name, string val)
        {
            ruleSet.addRule(name, val, false);
        }
    }
}
