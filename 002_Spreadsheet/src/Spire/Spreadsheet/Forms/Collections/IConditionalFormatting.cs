/*
 * A conditional-format block holds a list of cell areas and a list of format conditions, readable
 * by index. AddRange and AddCondition each return an int, and a condition can be removed either by
 * instance or by index.
 */
namespace Spire.Spreadsheet.Forms.Collections
{
    using Spire.Spreadsheet.Forms;
    using System.Collections;

    public interface IConditionalFormatting
    {
        ArrayList Areas { get; set; }

        ArrayList FormatConditions { get; set; }

        IDataFormatCondition this[int index] { get; }

        int AddRange(int firstRow, int lastRow, int firstColumn, int lastColumn);

        int AddCondition(ConditionType formatConditionType, ComparisonOperationType operatorType, string formula1, string formula2);

        int AddCondition(IDataFormatCondition fc);

        void RemoveCondition(IDataFormatCondition fc);

        void RemoveCondition(int index);
    }
}
