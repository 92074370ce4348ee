/*
 * Builds a one-line text description of a cell from its name, its value category, its formatted
 * value unless the cell is blank, and its record text when a record exists, with the same
 * separator call between the pieces.
 */
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class Cell3 {
    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(RecordTableEnumerator.Repeat("", 9));
        stringBuilder.Append(GetCellName());
        stringBuilder.Append(RecordTableEnumerator.Repeat("", 9));
        stringBuilder.Append(EnumLabelTables.OrientationKindName(CurrentValueCategory()));
        // Blank cells leave out the value part.
        if (CurrentValueCategory() != ValueKind5.Blank)
        {
            stringBuilder.Append(string.Concat(RecordTableEnumerator.Repeat("", 9), FormatValue()));
        }
        // Checked separately from the blank test above.
        if (HasCellRecord())
        {
            stringBuilder.Append(string.Concat(RecordTableEnumerator.Repeat("", 9), GetText()));
        }
        stringBuilder.Append(RecordTableEnumerator.Repeat("", 9));
        return stringBuilder.ToString();
    }
}
