/// <summary>
/// Represents a formula token for an area reference that has turned into an error, and is
/// registered for the three codes tAreaErr1, tAreaErr2 and tAreaErr3. Instances come from raw token
/// data, from an existing AreaPtg whose code is moved into the matching error code, or from an area
/// string. GetTokenCode and GetTokenIndex convert between the codes and the indexes 1 to 3. The
/// token renders as a fixed looked-up string, keeps its place when formulas are offset, and
/// resolves to no range.
/// </summary>
[FormulaTokenAttribute(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr1)]
[System.CLSCompliant(false)]
[FormulaTokenAttribute(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr3)]
[FormulaTokenAttribute(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr2)]
internal class AreaErrorPtg : AreaPtg, IRangeResolver
{
    public AreaErrorPtg()
    {
    }

    public AreaErrorPtg(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version)
        : base(provider, offset, version)
    {
    }

    public AreaErrorPtg(AreaPtg area)
        : base(area)
    {
        // The tArea code's distance from tArea1 is added to tAreaErr1, so tArea1 becomes
        // tAreaErr1. Other codes line up only if both code families are spaced alike.
        TokenCode = (MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken)((int)area.TokenCode - (int)MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tArea1 + (int)MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr1);
    }

    public AreaErrorPtg(string area, MellaRio.Core.IWorkbook workbook)
        : base(area, workbook)
    {
        // The error code is always tAreaErr1 here, whatever code the base constructor set.
        TokenCode = MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr1;
    }

    public override string ToString(MellaRio.Core.Spreadsheet.FormulaUtil formulaUtil, int row, int column, bool isR1C1, System.Globalization.NumberFormatInfo numberInfo, bool isForSerialization)
    {
        int stringKey = 3;
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
    }

    /// <summary>
    /// Returns 1, 2 or 3 for the current TokenCode, and throws through GetTokenIndex if the code is
    /// outside the error family.
    /// </summary>
    public override int __n4e07408562bedb8b60ce05c1()
    {
        return GetTokenIndex(TokenCode);
    }

    /// <summary>
    /// All arguments are ignored: an error area has no cells to shift, so a clone comes back and
    /// bChanged is always false.
    /// </summary>
    public override MellaRio.Core.Parser.Biff_Records.Formula.Ptg Offset(int iCurSheetIndex, int iTokenRow, int iTokenColumn, int iSourceSheetIndex, System.Drawing.Rectangle rectSource, int iDestSheetIndex, System.Drawing.Rectangle rectDest, out bool bChanged, MellaRio.Core.Spreadsheet.XlsWorkbook book)
    {
        bChanged = false;
        return (MellaRio.Core.Parser.Biff_Records.Formula.Ptg)Clone();
    }

    /// <summary>
    /// Inverse of GetTokenIndex; only 1, 2 and 3 are accepted and any other index throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken GetTokenCode(int index)
    {
        int stringKey = 17;
        switch (index)
        {
            case 1:
                return MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr1;

            case 2:
                return MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr2;

            case 3:
                return MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr3;
        }

        throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
    }

    public static int GetTokenIndex(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken token)
    {
        int stringKey = 17;
        if (token == MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr1)
        {
            return 1;
        }

        if (token == MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr2)
        {
            return 2;
        }

        if (token == MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr3)
        {
            return 3;
        }

        throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
    }

    /// <summary>
    /// An error area resolves to no range, so callers always get null from this resolver.
    /// </summary>
    public MellaRio.Core.IXLSRange __n5feceb66ffc86f38d952786c(MellaRio.Core.IWorkbook workbook, MellaRio.Core.IWorksheet worksheet)
    {
        return null;
    }
}
