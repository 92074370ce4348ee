/*
 * Formula token for a reference to one cell on another sheet: a 16-bit sheet reference index plus
 * the row and column handled by the base reference token. It is built from record bytes (InfillPTG
 * reads the index and then lets the base read the rest), from reference text matched by a regex,
 * or from explicit values. GetSize and ToByteArray add the two index bytes after the token code
 * byte. Text output puts the workbook's sheet name in front of the base cell text, and Get3DRange
 * uses the index to find an external sheet or a worksheet.
 */
using System.Text.RegularExpressions;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using System;
using System.Drawing;
using System.Globalization;

using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;

[CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tRef3d1)]
[FormulaTokenAttribute(FormulaToken.tRef3d2)]
[FormulaTokenAttribute(FormulaToken.tRef3d3)]
internal class SheetReferenceToken : Ref3DPtg, FormulaReference, SheetReferencePtg
{
	/// <summary>
	/// Sheet reference index: read before the base fields and written at byte offsets 1 and 2 of
	/// the serialized token.
	/// </summary>
	private ushort nup;

	#region Constructors

	public SheetReferenceToken()
	{
	}

	public SheetReferenceToken(MellaRio.Core.Parser.Biff_Records.DataProvider data, int offset, ExcelVersion version)
		: base(data, offset, version)
	{
	}

    public SheetReferenceToken(string value, IWorkbook workbook)
	{
        Match match = FormulaUtil.Cell3DRegex.Match(value);
        if (!match.Success)
        {
             // Text that does not fit the 3D cell pattern is rejected before any state is set.
             throw new ArgumentException(Resources.ExceptionInvalidExpression);
        }
        string refer = match.Groups[FormulaUtil.regexForSheet].Value;
        string worksheet = match.Groups[FormulaUtil.regexForWs].Value;
        string name = match.Groups[FormulaUtil.regexForName].Value;

        // The name and worksheet groups go to GetIndex, then the sheet group sets the index
        // through SetIndex, which may add a sheet reference to the workbook.
        GetIndex(name, worksheet);
        SetIndex(refer, workbook);
	}

	public SheetReferenceToken(int row, int column, int externalSheetIndex, string firstCol, string secondCol, bool makeRelative)
		: base(row, column, firstCol, secondCol, makeRelative)
	{
        // The cast keeps only the low 16 bits, so 65536 would be stored as 0.
        this.nup = (ushort)externalSheetIndex;
	}

    public SheetReferenceToken(int externalSheetIndex, int row, int column, byte flags)
        :base(row, column, flags)
    {
        this.nup = (ushort)externalSheetIndex;
    }

	public SheetReferenceToken(SheetReferenceToken value)
		: base((Ref3DPtg)value)
	{
		this.nup = value.nup;
	}

	#endregion

	#region Properties

	public ushort ExternSheetIndex
	{
		get
		{
			return this.nup;
		}
		set
		{
			this.nup = value;
		}
	}

	#endregion

	#region Methods

	/// <summary>
	/// The two extra bytes hold the sheet index.
	/// </summary>
	public override int GetSize(ExcelVersion version)
	{
		return base.GetSize(version) + 2;
	}

	public override string ToString()
	{
        return " NuPtg " + this.nup + " RefPtg " + base.ToString();
	}

    public override byte[] ToByteArray(ExcelVersion version)
    {
        byte[] buf = base.ToByteArray(version);

        int refLen = buf.Length;

        // The bytes after the code byte are moved two places right to free offsets 1 and 2; with a
        // 9-byte buffer, bytes 1 to 6 move to 3 to 8. The index is then written there in the
        // machine's byte order.
        Buffer.BlockCopy(buf, 1, buf, 3, refLen - 3);
        BitConverter.GetBytes(this.nup).CopyTo(buf, 1);

        return buf;
    }


    public override string ToString(FormulaUtil formulaUtil, int row, int column, bool force3dEqual,NumberFormatInfo formatInfo,bool isRangeMerged)
	{
		string sheetName;

		if (formulaUtil == null)
			return ToString();

		sheetName = FormatSheetName(formulaUtil.ParentWorkbook, (int)this.nup);
		// With no resolvable sheet name only the base cell text is returned; otherwise the escaped
		// name is wrapped in SurroundByQuotes.
		if (sheetName == null)
			return base.ToString(formulaUtil, row, column, force3dEqual, formatInfo,isRangeMerged);
		else
		    return SurroundByQuotes + sheetName + SurroundByQuotes + base.ToString(formulaUtil, row, column, force3dEqual, formatInfo,isRangeMerged);
	}

	public string ToString(FormulaUtil formulaUtil, int row, int column, bool force3dEqual)
	{
			return base.ToString(formulaUtil, row, column, force3dEqual);
	}

	public override Ptg Offset(int row1, int column1, int currentRow, int currentColumn, Rectangle shared, 
		int toInsertCount, Rectangle movedRange, out bool isOffseted, XlsWorkbook workbook)
	{
		SheetReferenceToken ptg;

		isOffseted = false;

        // A token whose index differs from currentColumn comes back as an unchanged clone with
        // isOffseted false.
        if (this.nup != (ushort)currentColumn)
        {
            return (Ptg)Clone();
        }

		ptg = (SheetReferenceToken)base.Offset(toInsertCount, column1, currentRow, toInsertCount, shared, toInsertCount, movedRange, out isOffseted,workbook);
		// The index is replaced only when the base reports that it moved the reference.
		if (isOffseted)
			ptg.nup = (ushort)toInsertCount;

		return ptg;
	}

	public override int GetIdentifierIndex()
	{
		return GetIdentifierIndex(this.TokenCode);
	}

	public override FormulaToken GetFormulaToken()
	{
        int code = GetIdentifierIndex();
		return Error3dReferenceToken.GetToken(code);
	}

	public static string FormatSheetName(IWorkbook book, int nup)
	{
		string point;

        if (book == null)
            return null;

		point = ((XlsWorkbook)book).GetSheetNameByReference(nup, false);
		if (point == null)
			return null;

		// Embedded single quotes are doubled, so a'b becomes a''b.
		return point.Replace("\'","\'\'");
	}

	protected void SetIndex(string sheet,IWorkbook workbook)
	{
        // Surrounding quotes are removed before lookup; an empty string fails on sheet[0].
        if (sheet[0] == '\'' && sheet[sheet.Length - 1] == '\'')
            sheet = sheet.Substring(1, sheet.Length - 2);

        XlsWorkbook book = (XlsWorkbook)workbook;
        try
        {
            this.nup = (ushort)book.AddSheetReference(sheet);
        }
        catch (ArgumentException )
        {
            // The workbook's ArgumentException is rethrown as a FormulaException.
            throw new FormulaException();
        }
	}

	/// <summary>
	/// Inverse of GetIdentifierIndex: the values 1 to 3 map to the three token codes, and any other
	/// value throws.
	/// </summary>
	public static FormulaToken GetToken(int typecode)
	{
		switch (typecode)
		{
			case 1:
				return FormulaToken.tRef3d1;
			case 2:
				return FormulaToken.tRef3d2;
			case 3:
				return FormulaToken.tRef3d3;
			default:
				throw new ArgumentOutOfRangeException(Resources.ExceptionNotNumberToken);
		}
	}

	public static int GetIdentifierIndex(FormulaToken token)
	{
        switch(token)
        {
            case FormulaToken.tRef3d1:
                return 1;
                
            case FormulaToken.tRef3d2:
                return 2;
                
            case FormulaToken.tRef3d3:
                return 3;

         }

        throw new ArgumentOutOfRangeException(Resources.ExceptionNotToken);
    }

    public IXLSRange Get3DRange(IWorkbook book, IWorksheet sheet)
    {
        XlsWorkbook wbook;

        if (book == null)
            throw new ArgumentNullException(Resources.ExceptionNoWorkboook);

        wbook = (XlsWorkbook)book;

        // External indexes resolve to a ChartRangeReference. Other indexes resolve to a worksheet
        // cell, or to null when no sheet matches; Row and Column are indexed plus one.
        if (wbook.IsExternalReference(this.nup))
        {
            XlsExternWorksheet worksheet = wbook.GetExternalSheet((int)this.nup);
            return new ChartRangeReference(worksheet, Row + 1, Column + 1);
        }
        else
        {
            // The sheet argument is overwritten by the sheet found through the index.
            sheet = wbook.GetSheetByReference((int)this.nup, false);

            if (sheet != null)
            {
                return sheet[Row + 1, Column + 1];
            }
        }
        return null;
    }

    public override void InfillPTG(MellaRio.Core.Parser.Biff_Records.DataProvider data, ref int offset, ExcelVersion version)
    {
        // The index is read first, in the same order ToByteArray writes it, and the offset moves
        // past its two bytes before the base reads the row and column.
        this.nup = data.ReadUInt16(offset);

        offset = offset + 2;

        base.InfillPTG(data, ref offset, version);
    }

    #endregion
}
