/*
 * Formula token that refers to a defined name by its position in the workbook's name table, stored
 * as a one-based index. The index comes from a name lookup in the workbook or sheet, from a
 * zero-based index, or from InfillPTG reading it out of a data provider. On output the index is
 * written into the base token bytes. When a FormulaUtil is given, ToString(FormulaUtil, ...) turns
 * the index back into the name's text. One class serves three token codes, and GetTokenCode picks
 * among them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using System.Globalization;
using System.Web;


[FormulaTokenAttribute(FormulaToken.tName3)]
[CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tName2)]
[FormulaTokenAttribute(FormulaToken.tName1)]
internal class NameRefToken : Ptg, IFormulaToken
{
    /// <summary>
    /// One-based, so a value of 0 matches no entry and makes the formula-text ToString throw.
    /// </summary>
    private UInt16 index;

    #region .ctor
    public NameRefToken() { }
    public NameRefToken(DataProvider provider, int offset, ExcelVersion version) : base(provider, offset, version) { }

    /// <summary>
    /// Looks up only workbook-level names; a missing name throws ArgumentNullException, and a found
    /// name at zero-based Index 4 is stored as 5.
    /// </summary>
    public NameRefToken(string name, IWorkbook workbook)
    {
        INamedRange range = workbook.Names[name];
        int num = 10;
        if (range == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", num) + name + FilePassRecord.b("", num));
        }
        this.index = (UInt16)(range.Index + 1);
    }

    /// <summary>
    /// Sheet-level names win over workbook-level names with the same text; worksheet must be an
    /// XlsWorksheet, otherwise sheet is null and the Contains call throws NullReferenceException.
    /// </summary>
    public NameRefToken(string name, IWorkbook workbook, IWorksheet worksheet)
    {
        XlsWorksheet sheet = worksheet as XlsWorksheet;
        INamedRange range;
        int num = 12;
        if (sheet.Names.Contains(name))
        {
            range = sheet.Names[name];
        }
        else if (workbook.Names.Contains(name))
        {
            range = workbook.Names[name];
        }
        else
        {
            throw new ArgumentException(FilePassRecord.b("", num), name);
        }
        this.index = (UInt16)(range.Index + 1);
    }

    public NameRefToken(int nameIndex)
    {
        this.index = (UInt16)(nameIndex + 1);
    }
    #endregion

    #region IPtg Members

    /// <summary>
    /// Fixed at 5 bytes for every version; InfillPTG relies on this to advance the offset.
    /// </summary>
    public override int GetSize(ExcelVersion version)
    {
        return 5;
    }

    public UInt16 GetIndex()
    {
        return this.index;
    }

    public void SetIndex(UInt16 value)
    {
        this.index = value;
    }

    public override string ToString()
    {
        int num = 11;
        return FilePassRecord.b("", num) + this.index.ToString() + FilePassRecord.b("", num);
    }

    /// <summary>
    /// Subtracts one to turn the stored index into a table position: index 3 reads entry 2 and
    /// throws if the table reports 2 or fewer entries, and index 0 cannot pass the index &gt;= 1
    /// check, so it ends in an exception.
    /// </summary>
    public override string ToString(FormulaUtil formulaUtil, int row, int column, bool isR1C1, NumberFormatInfo numberFormat, bool isForSerialization)
    {
        if (formulaUtil == null)
        {
            return this.ToString();
        }
        // The as cast yields null if the workbook's name table is not a NameTable2, and the next
        // line then throws NullReferenceException.
        NameTable2 names = formulaUtil.ParentWorkbook.Names as NameTable2;
        if (names.kla() <= this.index - 1)
        {
            throw new InvalidSheetReferenceException();
        }
        if (this.index >= 1)
        {
            return names.__n6b86b273ff34fce19d6b804e(this.index - 1).Name;
        }
        throw new InvalidSheetReferenceException();
    }

    public override byte[] ToByteArray(ExcelVersion version)
    {
        byte[] result = base.ToByteArray(version);
        // The two index bytes go to positions 1 and 2 in BitConverter's machine byte order, which
        // is little-endian on common platforms.
        BitConverter.GetBytes(this.index).CopyTo(result, 1);
        return result;
    }
    #endregion

    /// <summary>
    /// Only 1, 2 and 3 are valid; any other value throws ArgumentOutOfRangeException.
    /// </summary>
    public static FormulaToken GetTokenCode(int tokenType)
    {
        switch (tokenType)
        {
            case 1:
                return FormulaToken.tName1;
            case 2:
                return FormulaToken.tName2;
            case 3:
                return FormulaToken.tName3;
            default:
                throw new ArgumentOutOfRangeException(FilePassRecord.b("", 10));
        }
    }

    #region IReferenceRecord Members

    /// <summary>
    /// Converts back to a zero-based position; the result is null when the named entry is not an
    /// IXLSRange.
    /// </summary>
    public IXLSRange __n5feceb66ffc86f38d952786c(IWorkbook workbook, IWorksheet worksheet)
    {
        int num = 16;
        if (workbook == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", num));
        }
        INamedRange range = workbook.Names[this.GetIndex() - 1];
        return range as IXLSRange;
    }

    /// <summary>
    /// Always throws, because a name reference has no fixed cell rectangle here.
    /// </summary>
    public Rectangle GetBounds()
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Reads the index at offset and then moves offset forward by 4, which is the 5-byte size minus
    /// one.
    /// </summary>
    public override void InfillPTG(DataProvider provider, ref int offset, ExcelVersion version)
    {
        this.index = provider.ReadUInt16(offset);
        offset += this.GetSize(version) - 1;
    }
    #endregion
}
