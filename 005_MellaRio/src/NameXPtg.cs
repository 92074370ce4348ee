/*
 * Represents a formula token that refers to a defined name by a sheet index and a name index, and
 * converts it to and from a fixed 7-byte form. The name index is stored one-based, so constructors
 * add 1 and every lookup subtracts 1. When the token is turned into formula text, the sheet index
 * decides where the name is looked up: in the parent workbook's own names, or in an external
 * workbook's name list. The result is a bare name, a sheet-qualified name or a URL-qualified name.
 * The display-region members throw NotSupportedException.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using System;
using System.Drawing;
using System.Globalization;

[FormulaTokenAttribute(FormulaToken.tNameX2), FormulaTokenAttribute(FormulaToken.tNameX3), CLSCompliant(false), FormulaTokenAttribute(FormulaToken.tNameX1)]
internal partial class NameXPtg : Ptg, ExternSheetPtg, IRangeResolver
{
    // Fields
    private ushort sheetIndex;
    private ushort nameIndex;

    // Methods
    public NameXPtg()
    {
    }

    public NameXPtg(DataProvider array, int startPos, ExcelVersion version) : base(array, startPos, version)
    {
    }

    public NameXPtg(string name, IWorkbook workbook)
    {
        INamedRange range = workbook.Names[name];
        if (range == null)
        {
            throw new ArgumentNullException("name " + name + " not found");
        }
        // A range whose Index is 0 is stored as nameIndex 1.
        this.nameIndex = (ushort) (range.Index + 1);
        // The sheet index is copied from the first token of the name's own formula, but only when
        // that token is an Area3dPtg or an ExternNamePtg; otherwise it stays 0.
        Ptg ptg = ((XlsName) range).Record.alqy()[0];
        if (ptg is Area3dPtg)
        {
            this.sheetIndex = ((Area3dPtg) ptg).SheetIndex;
        }
        else if (ptg is ExternNamePtg)
        {
            this.sheetIndex = ((ExternNamePtg) ptg).SheetIndex;
        }
    }

    /// <summary>
    /// The workbook index is stored directly as the sheet index, while the zero-based name index is
    /// shifted, so 4 becomes 5.
    /// </summary>
    public NameXPtg(int externalWBIndex, int nameIndex)
    {
        this.sheetIndex = (ushort) externalWBIndex;
        this.nameIndex = (ushort) (nameIndex + 1);
    }

    public System.Drawing.Rectangle GetExternalNameDisplayRegion()
    {
        throw new NotSupportedException();
    }

    public Ptg AlterDisplayRegion(System.Drawing.Rectangle newLocation)
    {
        throw new NotSupportedException();
    }

    public ushort NameIndex
    {
        get
        {
            return this.nameIndex;
        }
        set
        {
            this.nameIndex = value;
        }
    }

    public ushort SheetIndex
    {
        get
        {
            return this.sheetIndex;
        }
        set
        {
            this.sheetIndex = value;
        }
    }

    public override int GetSize(ExcelVersion version)
    {
        // The size is the same for every version: a leading token byte, two ushorts and two
        // trailing bytes.
        return 7;
    }

    public override void InfillPTG(DataProvider dataArray, ref int offset, ExcelVersion excleVersion)
    {
        this.sheetIndex = dataArray.ReadUInt16(offset);
        offset += 2;
        this.nameIndex = dataArray.ReadUInt16(offset);
        // The offset enters pointing just past the token byte. After the sheet index, skipping 7 -
        // 3 = 4 bytes passes the name index and the two trailing bytes, so the offset moves 6
        // bytes in total.
        offset += this.GetSize(excleVersion) - 3;
    }

    public IXLSRange GetNameRecord(IWorkbook workbook, IWorksheet localSheet)
    {
        if (workbook == null)
        {
            throw new ArgumentNullException("workbook");
        }
        XlsWorkbook book = (XlsWorkbook) workbook;
        // The sheet index is checked before the name is read at its zero-based position in Names.
        book.CheckForInternalReference(this.SheetIndex);
        return (XlsName) book.Names[this.NameIndex - 1];
    }

    /// <summary>
    /// Maps operand classes 1 to 3 onto the three token kinds; any other value throws.
    /// </summary>
    public static FormulaToken GetTokenClassFromOperator(int value)
    {
        switch (value)
        {
            case 1:
                return FormulaToken.tNameX1;

            case 2:
                return FormulaToken.tNameX2;

            case 3:
                return FormulaToken.tNameX3;
        }
        throw new ArgumentOutOfRangeException("value");
    }

    public string GetFormulaText(FormulaUtil formulaUtil, int row, int column, bool isR1C1)
    {
        return this.ToString(formulaUtil, row, column, isR1C1);
    }

    public override string ToString(FormulaUtil formulaUtil, int row, int column, bool isR1C1, NumberFormatInfo nfi, bool useLocalSeparators)
    {
        // Passing a null local sheet means only workbook-scoped names are shown without a sheet
        // prefix.
        return this.ToString(formulaUtil, row, column, isR1C1, nfi, useLocalSeparators, null);
    }

    public override string ToString(FormulaUtil formulaUtil, int row, int column, bool isR1C1, NumberFormatInfo nfi, bool useLocalSeparators, IWorksheet localSheet)
    {
        if (formulaUtil == null)
        {
            // With no workbook context the raw indices are printed name first, so nameIndex 5 and
            // sheetIndex 2 give "5!2".
            return string.Format("{0}!{1}", new object[] { this.nameIndex, this.sheetIndex });
        }
        MellaRio.Core.Spreadsheet.XlsWorkbook parentWorkbook = (MellaRio.Core.Spreadsheet.XlsWorkbook) formulaUtil.ParentWorkbook;
        if (!parentWorkbook.IsLocalReference(this.sheetIndex))
        {
            // For an external reference, the sheet index selects the external workbook and the
            // name comes from its ExternNames. Every branch below yields "URL!Name".
            int bookIndex = parentWorkbook.GetBookIndex(this.sheetIndex);
            XlsExternWorkbook book = parentWorkbook.ExternWorkbooks[bookIndex];
            ExternNameEntry name = book.ExternNames[this.nameIndex - 1];
            if (book.Workbook.Version == ExcelVersion.Version97to2003 | book.Workbook.Version == ExcelVersion.Version2007)
            {
                return string.Format("{0}!{1}", new object[] { book.URL, name.Name });
            }
            if (book.IsAddInFunctions && book.Worksheets.Count == 0)
            {
                return string.Format("{0}!{1}", new object[] { book.URL, name.Name });
            }
            return string.Format("{0}!{1}", new object[] { book.URL, name.Name });
        }
        // A nameIndex past the end of the collection fails here. A nameIndex of 0 passes this
        // check, because Count <= -1 is false, and is caught by the next check.
        if (parentWorkbook.InnerNamesColection.Count <= this.nameIndex - 1)
        {
            throw new InvalidPtgException();
        }
        if (this.nameIndex < 1)
        {
            throw new InvalidPtgException();
        }
        INamedRange range = parentWorkbook.InnerNamesColection[this.nameIndex - 1];
        IWorksheet worksheet = range.Worksheet;
        // Names scoped to the worksheet being rendered, or to no worksheet, are shown bare; other
        // names get their sheet name as a prefix, for example "Sheet2!Total".
        if (worksheet == localSheet || worksheet == null)
        {
            return range.Name;
        }
        return string.Format("{0}!{1}", new object[] { worksheet.Name, range.Name });
    }

    public override byte[] ToByteArray(ExcelVersion version)
    {
        byte[] destinationArray = base.ToByteArray(version);
        // Bytes 1-2 and 3-4 of the buffer from the base class are overwritten; the last two bytes
        // keep whatever the base class wrote.
        BitConverter.GetBytes(this.sheetIndex).CopyTo(destinationArray, 1);
        BitConverter.GetBytes(this.nameIndex).CopyTo(destinationArray, 3);
        return destinationArray;
    }
}
