using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using System;
using System.Drawing;

[FormulaTokenAttribute(FormulaToken.tRefErr3)]
[FormulaTokenAttribute(FormulaToken.tRefErr1)]
[ErrorLiteralAttribute("#REF!", 23)]
[FormulaTokenAttribute(FormulaToken.tRefErr2)]
internal partial class RefErrorToken : PtgBase, FormulaToken2
{
    public const string FORMULA_REF_ERROR = "#REF!";

    public RefErrorToken()
    {
    }
    public RefErrorToken(DataProvider buff, int offset, ExcelVersion version)
        : base(buff, offset, version)
    {
    }

    public RefErrorToken(String ptgStr, IWorkbook book)
        : this(ptgStr)
    {
    }

    /// <summary>
    /// Constructor. Creates new ptg from another one, keeping its class type.
    /// </summary>
    /// <param name="ptg">Source Ptg</param>
    public RefErrorToken(PtgBase ptg)
        : base(ptg)
    {
        int value = PtgBase.GetClassIndex(ptg.TokenCode);
        TokenCode = GetClassType(value);
    }

    #region Methods

    /// <summary>
    /// Returns string representation of the Ptg
    /// </summary>
    /// <returns>String representation of the Ptg</returns>
    public override string ToString()
    {
        return "\t" + base.ToString() + "\t";
    }

    /// <summary>
    /// converts this stack item to a string representation
    /// </summary>
    /// <param name="util">a utility class used for utility method on Ptg syntax</param>
    /// <param name="row">row number of the cell this Ptg is in</param>
    /// <param name="column">column number of the cell this Ptg is in</param>
    /// <param name="udfFmla">true mean the formula is a UDF</param>
    /// <param name="nFormat">the number format used for the output</param>
    /// <param name="isPivotRef">indicates whether this formula belongs to pivot table</param>
    /// <returns>String</returns>
    public override string ToString(FormulaUtil util, int row, int column, bool udfFmla, System.Globalization.NumberFormatInfo nFormat, bool isPivotRef)
    {
        return FORMULA_REF_ERROR;
    }

    /// <summary>
    /// Offsets the token; a reference error stays unchanged.
    /// </summary>
    public override Ptg Offset(
        int offsetColumn,
        int offsetRow,
        int ptgRow,
        int ptgColumn,
        Rectangle ptgRowCol,
        int sheetIndex,
        Rectangle cellRange,
        out bool bModified,
        XlsWorkbook workbook)
    {
        bModified = false;
        return this;
    }

    /// <summary>
    /// Gets corresponding class type depending on class index
    /// </summary>
    /// <param name="tokenCode">Class index to analyze</param>
    /// <returns>FormulaToken for appropriate class</returns>
    public static FormulaToken GetClassType(int tokenCode)
    {
        switch (tokenCode)
        {
            case 1:
                return FormulaToken.tRefErr1;
            case 2:
                return FormulaToken.tRefErr2;
            case 3:
                return FormulaToken.tRefErr3;
            default:
                throw new ArgumentOutOfRangeException("tokenCode");
        }
    }

    /// <summary>
    /// Creates a copy of the token with relative row and column shifted back by the given deltas.
    /// </summary>
    public override Ptg ConvertPtgToNPtg(IWorkbook book, int rowDelta, int columnDelta)
    {
        RefErrorToken result;
        int column = IsColumnRelative() ? GetColumnIndex() - columnDelta : GetColumnIndex();
        int row = IsRowRelative() ? GetRowIndex() - rowDelta : GetRowIndex();
        FormulaToken tokenCode = GetClassType(GetTokenClass());
        result = (RefErrorToken)FormulaUtil.CreatePtg(tokenCode);
        if (book.Version == ExcelVersion.Version97to2003)
        {
            result.SetRowIndex(row);
            result.SetColumnIndex(column);
        }
        else
        {
            PtgBase basePtg = result;
            basePtg.SetRowIndex(row);
            basePtg.SetColumnIndex(column);
        }
        result.SetEncoding(GetEncoding());
        return result;
    }

    /// <summary>
    /// Gets valid range for the formula
    /// </summary>
    /// <param name="book">Book</param>
    /// <param name="sheet">Sheet</param>
    /// <returns>Always null for a reference error</returns>
    public IXLSRange GetSheetRange(IWorkbook book, IWorksheet sheet)
    {
        return null;
    }

    #endregion
}
