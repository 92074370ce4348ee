using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Globalization;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// 3D Cell reference
/// </summary>
[CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tArea3d2)]
[FormulaTokenAttribute(FormulaToken.tArea3d3)]
[FormulaTokenAttribute(FormulaToken.tArea3d1)]
internal class Ref3dToken : RefTokenBase, IReferenceToken, IFormulaToken
{
    #region Fields

    /// <summary>
    /// Index to EXTERNSHEET for external reference Index to ShBuffer for own sheet
    /// </summary>
    private UInt16 m_Index_Extern_Sheet;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="Ref3dToken"/> class.
    /// </summary>
    public Ref3dToken() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="Ref3dToken"/> class.
    /// </summary>
    /// <param name="provider">Decorated data provider.</param>
    /// <param name="isInArray">Offset in the data.</param>
    /// <param name="version">Excel version.</param>
    public Ref3dToken(DataProvider provider, int isInArray, ExcelVersion version)
        : base(provider, isInArray, version)
    {

    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Ref3dToken"/> class.
    /// </summary>
    /// <param name="sReference">Cell reference.</param>
    /// <param name="book">Workbook instance.</param>
    /// <exception cref="ArgumentException">Reference cannot be parsed.</exception>
    public Ref3dToken(string sReference, IWorkbook book)
    {
        Match match = FormulaUtil.CellRange3DRegex.Match(sReference);

        if (!match.Success || match.Value != sReference)
        {
            match = FormulaUtil.CellRange3DRegex2.Match(sReference);

            if (!match.Success || match.Value != sReference ||
                match.Groups["Sheet1"].Value != match.Groups["Sheet2"].Value)
            {
                throw new ArgumentException("Invalid reference.");
            }
        }

        ParseReference(match, book);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Ref3dToken"/> class.
    /// </summary>
    /// <param name="ptg">The orininal <see cref="Ref3dToken"/>.</param>
    public Ref3dToken(Ref3dToken ptg)
        : base((RefTokenBase)ptg)
    {
        m_Index_Extern_Sheet = ptg.m_Index_Extern_Sheet;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Ref3dToken"/> class.
    /// </summary>
    /// <param name="externIndex">Index of the extern reference.</param>
    /// <param name="first_row">Index of the first row.</param>
    /// <param name="last_row">Index of the last row.</param>
    /// <param name="first_col">First column index.</param>
    /// <param name="last_col">Last column index.</param>
    /// <param name="first_colRelative">The first column is relative.</param>
    /// <param name="last_colRelative">Last column is relative.</param>
    public Ref3dToken(int externIndex, int first_row, int last_row, int first_col, int last_col, byte first_colRelative, byte last_colRelative)
        : base(first_row, last_row, first_col, last_col, first_colRelative, last_colRelative)
    {
        m_Index_Extern_Sheet = (UInt16)externIndex;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Ref3dToken"/> class.
    /// </summary>
    /// <param name="bRow">Row of the reference.</param>
    /// <param name="bCol">Column of the reference.</param>
    /// <param name="ptg">Index of the extern reference.</param>
    /// <param name="book">Name of the workbook.</param>
    /// <param name="bSheet">Name of the starting sheet.</param>
    /// <param name="eSheet">Name of the end of the sheet.</param>
    /// <param name="sheet">Sheet name.</param>
    /// <param name="isExternWorkbook">External wrorkbook.</param>
    /// <param name="workbook">Workbook instance.</param>
    public Ref3dToken(int bRow, int bCol, int ptg,
        string book, string bSheet, string eSheet, string sheet, bool isExternWorkbook, IWorkbook workbook)
        : base(bRow, bCol, book, bSheet, eSheet, sheet, isExternWorkbook, workbook)
    {
        m_Index_Extern_Sheet = (UInt16)ptg;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the index external sheet.
    /// </summary>
    /// <value>The index external sheet.</value>
    public ushort SheetIndex
    {
        get
        {
            return (ushort)m_Index_Extern_Sheet;
        }
        set
        {
            m_Index_Extern_Sheet = value;
        }
    }

    /// <summary>
    /// Gets the size of the structure.
    /// </summary>
    /// <param name="version">Excel version.</param>
    /// <returns>Size of the structure.</returns>
    public override int GetSize(ExcelVersion version)
    {
        return base.GetSize(version) + 2;
    }

    #endregion Properties

    #region Public

    /// <summary>
    /// To the byte array.
    /// </summary>
    /// <param name="version">Excel version.</param>
    /// <returns>Byte array.</returns>
    public override byte[] ToByteArray(ExcelVersion version)
    {
        byte[] retValue = base.ToByteArray(version);
        Buffer.BlockCopy(retValue, 1, retValue, 3, retValue.Length - 3);
        BitConverter.GetBytes(m_Index_Extern_Sheet).CopyTo(retValue, 1);

        return retValue;
    }

    /// <summary>
    /// Token type presentation in string format.
    /// </summary>
    /// <param name="formulaUtil">Utilities for studying the formula.</param>
    /// <param name="row">Row number.</param>
    /// <param name="column">Column number.</param>
    /// <param name="isRelative">The relative link.</param>
    /// <param name="numberFormat">The numeric format information.</param>
    /// <param name="useR1C1Format">Should you use the R1C1 link.</param>
    /// <returns>Value in string format.</returns>
    public override string ToString(FormulaUtil formulaUtil, int row, int column, bool isRelative, NumberFormatInfo numberFormat, bool useR1C1Format)
    {
        string bookname;
        if (formulaUtil != null)
            bookname = ((XlsWorkbook)formulaUtil.ParentWorkbook).GetSheetNameByReference(m_Index_Extern_Sheet, false);
        else
            bookname = "[" + m_Index_Extern_Sheet + "]";
        if (bookname == null)
            bookname = string.Empty;
        else
        {
            bookname =  bookname.Replace("'", "''");
            bookname = "'" + bookname + "'";
        }
        string retValue = base.ToString(formulaUtil, row, column, isRelative, numberFormat, useR1C1Format);
        return bookname + retValue;
    }

    /// <summary>
    /// Token type presentation in string format without the sheet name.
    /// </summary>
    /// <param name="formulaUtil">Utilities for studying the formula.</param>
    /// <param name="row">Row number.</param>
    /// <param name="column">Column number.</param>
    /// <param name="useR1C1Format">Should you use the R1C1 link.</param>
    /// <returns>Value in string format.</returns>
    public string BaseToString(FormulaUtil formulaUtil, int row, int column, bool useR1C1Format)
    {
        return base.ToString(formulaUtil, row, column, useR1C1Format);
    }

    /// <summary>
    /// Gets the class index of the token.
    /// </summary>
    /// <returns>The number corresponding to the token type.</returns>
    public override int GetClassIndex()
    {
        return GetTokenPtg(TokenCode);
    }

    /// <summary>
    /// Gets the area token with the same class.
    /// </summary>
    /// <returns>Area token type.</returns>
    public override FormulaToken GetAreaTokenCode()
    {
        int classIndex = GetTokenClassIndex();
        return Area3dToken.GetAreaToken(classIndex);
    }

    /// <summary>
    /// Offsets the reference.
    /// </summary>
    /// <param name="curSheetIndex">Index of the current sheet.</param>
    /// <param name="tokenIndex">Index of the token.</param>
    /// <param name="formulaIndex">Index of the formula.</param>
    /// <param name="sourceSheetIndex">Index of the source sheet.</param>
    /// <param name="sourceRect">Source rectangle.</param>
    /// <param name="destSheetIndex">Index of the destination sheet.</param>
    /// <param name="destRect">Destination rectangle.</param>
    /// <param name="changed">Whether the token was changed.</param>
    /// <param name="book">Workbook instance.</param>
    /// <returns>Offset token.</returns>
    public override Ptg Offset(int curSheetIndex, int tokenIndex, int formulaIndex, int sourceSheetIndex, Rectangle sourceRect, int destSheetIndex, Rectangle destRect, out bool changed, XlsWorkbook book)
    {
        changed = false;

        if (m_Index_Extern_Sheet != (ushort)sourceSheetIndex)
        {
            return (Ptg)Clone();
        }

        Ref3dToken result = (Ref3dToken)base.Offset(destSheetIndex, tokenIndex, formulaIndex, destSheetIndex, sourceRect, destSheetIndex, destRect, out changed, book);

        if (changed)
        {
            result.m_Index_Extern_Sheet = (ushort)destSheetIndex;
        }

        return result;
    }

    /// <summary>
    /// Converts the token into an area token.
    /// </summary>
    /// <returns>Area token.</returns>
    public override RefTokenBase ToArea3dToken()
    {
        return new Area3dToken(this);
    }
    #endregion

    #region Private Members

    #region Infill PTG

    /// <summary>
    /// Cell range of the convention of operation with the processor.
    /// </summary>
    /// <param name="provider">Decorated data provider.</param>
    /// <param name="arraySize">Size array.</param>
    /// <param name="version">Excel version.</param>
    public override void InfillPTG(DataProvider provider, ref int arraySize, ExcelVersion version)
    {
        SheetIndex = provider.ReadUInt16(arraySize);
        arraySize += 2;
        base.InfillPTG(provider, ref arraySize, version);
    }

    #endregion

    #region Token

    /// <summary>
    /// Requests in this regime the attribute ptg type by type access operator.
    /// </summary>
    /// <param name="tokenCode">Token code.</param>
    /// <returns>Ptg type.</returns>
    public static FormulaToken GetAreaToken(int tokenCode)
    {
        switch (tokenCode & 0x60)
        {
            case 0x20:
                return FormulaToken.tArea3d2;

            case 0:
                return FormulaToken.tArea3d1;

            case 0x40:
                return FormulaToken.tArea3d3;

            default:
                throw new ArgumentOutOfRangeException("tokenCode");
        }
    }

    /// <summary>
    /// Obtains the rate for the Ptg type on the basis of the token types.
    /// </summary>
    /// <param name="ptg">Ptg.</param>
    /// <returns>The number corresponding to the token type.</returns>
    public static int GetTokenPtg(FormulaToken ptg)
    {
        switch (ptg)
        {
            case FormulaToken.tArea3d1:
                return 1;

            case FormulaToken.tArea3d2:
                return 2;

            case FormulaToken.tArea3d3:
                return 3;

            default:
                throw new ArgumentOutOfRangeException("TokenCode");
        }
    }

    #endregion

    #region ReferenceParser

    /// <summary>
    /// Process the links.
    /// </summary>
    /// <param name="match">String to parse.</param>
    /// <param name="book">Workbook instance.</param>
    /// <exception cref="InvalidSheetReferenceException">Worksheet not found.</exception>
    protected void ParseReference(Match match, IWorkbook book)
    {
        string sheetName = match.Groups["Sheet1"].Value;
        string row1 = match.Groups["Cell1"].Value;
        string row2 = match.Groups["Cell2"].Value;
        string column1 = match.Groups["Column1"].Value;
        string column2 = match.Groups["Column2"].Value;

        ThrowLinks(0, 0, column1, row1, column2, row2, false, book);

        ParseReference(sheetName, book);
    }

    /// <summary>
    /// Treats a regular expression string sheet name and sets the sheet reference.
    /// </summary>
    /// <param name="sSheet">Name of the sheet.</param>
    /// <param name="book">Workbook instance.</param>
    /// <exception cref="InvalidSheetReferenceException">Worksheet not found.</exception>
    protected void ParseReference(string sSheet, IWorkbook book)
    {
        XlsWorkbook xlsBook = (XlsWorkbook)book;

        if (sSheet[0] == '\'' && sSheet[sSheet.Length - 1] == '\'')
        {
            sSheet = sSheet.Substring(1, sSheet.Length - 2);
        }

        try
        {
            m_Index_Extern_Sheet = (UInt16)xlsBook.AddSheetReference(sSheet);
        }
        catch (ArgumentException)
        {
            throw new InvalidSheetReferenceException();
        }
    }

    #endregion

    /// <summary>
    /// Gets the cell range.
    /// </summary>
    /// <param name="book">Workbook.</param>
    /// <param name="worksheet">Worksheet</param>
    /// <returns>Cell range.</returns>
    /// <exception cref="ArgumentNullException">Workbook is null.</exception>
    public IXLSRange GetCellRange(IWorkbook book, IWorksheet worksheet)
    {
        XlsWorkbook xlsBook = null;
        IXLSRange retValue = null;

        if (book == null)
        {
            throw new ArgumentNullException("book");
        }

        xlsBook = (XlsWorkbook)book;

        #region Get Worksheet

        if (xlsBook.IsExternalReference(SheetIndex))
        {
            XlsExternWorksheet exWorksheet = xlsBook.GetExternSheetByIndex(SheetIndex);
            retValue = new ExternalAreaRange(exWorksheet, FirstColumn + 1, FirstRow + 1, LastColumn + 1, LastRow + 1);
        }
        else
        {
            worksheet = xlsBook.GetSheetByReference(SheetIndex, false);
            if (worksheet != null)
                retValue = worksheet[FirstColumn + 1, FirstRow + 1, LastColumn + 1, LastRow + 1];
        }

        #endregion

        return retValue;
    }

    #endregion Private Members
}
