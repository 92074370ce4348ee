/// <summary>
/// Turns cell formulas or raw token bytes into strings, using one of two helpers built from the
/// same workbook in the constructor. Every call checks workbook.tdi().afpr() again. When it is
/// true, the call goes to the FormulaStringDecoder's amjj overloads; otherwise it goes to the
/// FormulaParser3. FormatBytes is FormatBytesWithOffset with -1 as its second integer argument, and
/// all its other arguments are passed on unchanged.
/// </summary>
internal class RecordFormatter
{
    private Workbook2 workbook;

    private FormulaParser3 formulaParser;

    private FormulaStringDecoder stringDecoder;

    internal RecordFormatter(Workbook2 A_0)
    {
        this.workbook = A_0;
        this.formulaParser = new FormulaParser3(A_0);
        this.stringDecoder = new FormulaStringDecoder(A_0);
    }

    internal string FormatRecord(Cell4 A_0)
    {
        if (workbook.tdi().afpr())
        {
            return stringDecoder.amjj(A_0);
        }
        return formulaParser.FormatFormula(A_0);
    }

    internal string FormatBytes(int A_0, byte[] A_1, int A_2, int A_3, bool A_4)
    {
        return this.FormatBytesWithOffset(A_0, -1, A_1, A_2, A_3, A_4);
    }

    internal string FormatBytesWithOffset(int A_0, int A_1, byte[] A_2, int A_3, int A_4, bool A_5)
    {
        if (!workbook.tdi().afpr())
        {
            return formulaParser.FormatTokens(A_0, A_1, A_2, A_3, A_4, A_5);
        }
        return this.stringDecoder.amjj(A_0, A_1, A_2, A_3, A_4, A_5);
    }
}
