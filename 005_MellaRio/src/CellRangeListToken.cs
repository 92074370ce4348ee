using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;

/// <summary>
/// Reference list operator (comma).
/// </summary>
[FormulaTokenAttribute(FormulaToken.tCellRangeList, ",")]
internal class CellRangeListToken : StringTokenBase
{
    #region .ctor

    /// <summary>
    /// Parses 'tCellRangeList' token form formula string
    /// </summary>
    public CellRangeListToken()
    {

    }

    /// <summary>
    /// Parses 'tCellRangeList' token form formula string.
    /// </summary>
    /// <param name="text">String contained operation data.</param>
    public CellRangeListToken(string text)
    {
        if (text == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("30842", 18));
        if (text.Length == 0)
            throw new ArgumentException(RecordTableEnumerator.b("30842", 18));
        
        ParseBase(text);
        TokenCode = FormulaToken.tCellRangeList;
    }

    /// <summary>
    /// Parses 'tCellRangeList' token from the stream.
    /// </summary>
    /// <param name="basicRecord">Stream to parse token from.</param>
    /// <param name="offset">Offset in the stream.</param>
    public CellRangeListToken(DataProvider basicRecord, int offset, ExcelVersion version)
        : base(basicRecord, offset, version)
    {
    }
    #endregion
    #region Overriden from Operation

    /// <summary>
    /// Converts the ptg into a string.
    /// </summary>
    public override string ToString(FormulaUtil helper, int row, int column, bool useR1C1Mode)
    {
        return ToString(helper);
    }

    #endregion
}
