/*
 * Holds one cell value as a number, a text and a NumberFormat2. The parameterless and numeric
 * constructors set the format to NumberFormat2.ᜀ. The workbook constructor instead takes the
 * number from workbook.ovh() and builds the text from a formula index.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellValue7
{
    private double number;
    private string text;
    private NumberFormat2 format;

    internal double Number
    {
        get { return number; }
        set { number = value; }
    }

    internal string Text
    {
        get { return text; }
        set { text = value; }
    }

    internal NumberFormat2 Format
    {
        get { return format; }
        set { format = value; }
    }

    internal CellValue7()
    {
        format = NumberFormat2.ᜀ;
    }

    internal CellValue7(CellContext context, double value)
    {
        number = value;
        format = NumberFormat2.ᜀ;
    }

    internal CellValue7(Workbook3 workbook, int formulaIndex)
    {
        number = workbook.ovh();
        text = RecordTableEnumerator.b("", 16) + FormulaConverter.ᜀ(formulaIndex);
    }

    /// <summary>
    /// Compares with double.Equals, so NaN matches NaN, unlike ==. The context argument is not
    /// consulted.
    /// </summary>
    internal bool MatchesNumber(CellContext context, double value)
    {
        return number.Equals(value);
    }
}
