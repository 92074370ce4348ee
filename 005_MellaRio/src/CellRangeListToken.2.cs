using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using System;

[FormulaSubToken(FormulaToken.tCellRangeList, ",")]
internal partial class CellRangeListToken : FormulaToken2
{
    public CellRangeListToken()
    {
    }

    /// <summary>
    /// Creates new instance of <see cref="T:CellRangeListToken"/>
    /// </summary>
    /// <param name="cellNames">Source Strings separated with comma.</param>
    public CellRangeListToken(string cellNames)
    {
        if (cellNames == null)
        {
            throw new ArgumentNullException("cellNames");
        }
        if (cellNames.Length == 0)
        {
            throw new ArgumentException("cellNames");
        }
        this.ParseCellRanges(cellNames);
        base.TokenCode = FormulaToken.tCellRangeList;
    }

    public CellRangeListToken(DataProvider provider, int iRecord, ExcelVersion version)
        : base(provider, iRecord, version)
    {
    }

    /// <summary>
    /// Converts formula tokens to string.
    /// </summary>
    /// <param name="util">Util class for converting.</param>
    /// <param name="row">Token's parent row index.</param>
    /// <param name="column">Token's parent column index.</param>
    public override string ToString(FormulaUtil util, int row, int column, bool bR1C1Mode)
    {
        return this.CellRangesToString(util);
    }
}
