/*
 * Three enums describe alert rules: when an alert is checked (always, on insert, on update),
 * whether a condition compares against a fixed value or against another column, and which
 * comparison operator applies. Each member carries a Description attribute with its display text.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Alerts
{
    public enum AlertCheckMode
    {
        [Description("Always")]
        Always,
        [Description("On add")]
        OnInsert,
        [Description("On update")]
        OnUpdate
    }

    public enum ConditionCheckingType
    {
        [Description("Value")]
        Value,
        [Description("Column")]
        Column
    }

    public enum ConditionType
    {
        [Description("=")]
        Equal,
        [Description("!=")]
        NonEqual,
        [Description("PRESENT")]
        Present,
        [Description("NOT PRESENT")]
        NotPresent,
        [Description(">")]
        More,
        [Description(">=")]
        MoreEqual,
        [Description("<")]
        Less,
        [Description("<=")]
        LessEqual
    }
}
