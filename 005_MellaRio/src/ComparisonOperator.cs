/*
 * Six comparison kinds, each tagged with its operator text in a Description attribute. Reflection
 * reads that text, while ToString gives the member name.
 */
using System.ComponentModel;

internal enum ComparisonOperator
{
    [Description(">")]
    GreaterThan = 0,

    [Description(">=")]
    GreaterThanOrEqual = 1,

    [Description("<")]
    LessThan = 2,

    [Description("<=")]
    LessThanOrEqual = 3,

    [Description("=")]
    Equal = 4,

    [Description("!=")]
    NotEqual = 5
}
