/*
 * One conditional-format rule: condition kind, comparison operator, up to two formula strings, a
 * priority, and its font and style.
 */
namespace Spire.Spreadsheet.Forms
{
    public interface IDataFormatCondition
    {
        Spire.Spreadsheet.Forms.Utility.Font Font { get; set; }

        Spire.Spreadsheet.Forms.Utility.CellStyle Style { get; }

        ConditionType ConditionType { get; set; }

        ComparisonOperationType ComparisonOperation { get; set; }

        string Formula1 { get; set; }

        string Formula2 { get; set; }

        int Priority { get; set; }
    }
}
