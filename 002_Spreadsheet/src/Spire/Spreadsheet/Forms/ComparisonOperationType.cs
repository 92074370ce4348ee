/*
 * Comparison operators available to conditions, from Between to NotEqual, plus NoComparision.
 */
namespace Spire.Spreadsheet.Forms
{
    public enum ComparisonOperationType
    {
        Between,
        Equal,
        Greater,
        GreaterEqual,
        Less,
        LessEqual,
        NoComparision,
        NotBetween,
        NotEqual
    }
}
