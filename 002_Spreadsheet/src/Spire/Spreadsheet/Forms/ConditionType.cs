/*
 * Kinds of conditional-format rule; the members have no explicit values, so CellValue is 0 and
 * each later member counts up by one to AboveAverageCondition at 17.
 */
namespace Spire.Spreadsheet.Forms
{
    public enum ConditionType
    {
        CellValue,
        Expression,
        ColorScale,
        DataBar,
        IconSet,
        Top10,
        UniqueValues,
        DuplicateValues,
        TextString,
        NotTextCondition,
        StartWith,
        EndsWith,
        BlanksCondition,
        NoBlanksCondition,
        ErrorsCondition,
        NoErrorsCondition,
        TimePeriod,
        AboveAverageCondition
    }
}
