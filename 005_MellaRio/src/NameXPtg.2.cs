/*
 * Models a formula token that refers to a defined name through an extern-sheet index, either a
 * workbook-local name or a name in an external workbook. It is built in one of three ways: parsed
 * from record bytes via the base constructor and InfillPTG, resolved from a workbook name, or
 * given raw indices. The name index is stored 1-based, so every lookup subtracts one. ToString
 * turns the indices back into formula text, ToByteArray writes them out, and GetRange resolves
 * them to the named range.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

[CLSCompliant(false)]
[FormulaToken(FormulaToken.tNameX1)]
[FormulaToken(FormulaToken.tNameX2)]
[FormulaToken(FormulaToken.tNameX3)]
internal partial class NameXPtg : Ptg, IFormulaOperand, IByteSerializable
{
    #region Fields
    /// <summary>
    /// Taken from the first token of the name's definition when built from a name, and stays 0 if
    /// that token is neither an area nor a reference.
    /// </summary>
    private UInt16 m_extSheetRefIndex;
    /// <summary>
    /// 1-based; for example, the name at collection position 0 is stored as 1.
    /// </summary>
    private UInt16 m_nameIndex;
    #endregion
    #region Constructors
    public NameXPtg()
        : base()
    { }
    public NameXPtg(MellaRio.Core.Parser.Biff_Records.DataProvider arr, int firstPtgOffset, ExcelVersion version)
        : base(arr, firstPtgOffset, version)
    { }
    public NameXPtg(string xlsName, MellaRio.Core.IWorkbook workbook)
    {
        MellaRio.Core.INamedRange name;
        Ptg tempPtg;
        name = workbook.Names[xlsName];
        if (name == null) 
            throw new ArgumentNullException("Unable to find Name record in workbook, nameName = " + xlsName + ".");
        // Index is 0-based in the collection, so it is shifted by one to match the stored form.
        m_nameIndex = (UInt16)(name.Index + 1);
        tempPtg = ((XlsName)name).Record.Ptgs[0];
        if (tempPtg is AreaPtg)
            m_extSheetRefIndex = ((AreaPtg)tempPtg).ExternSheetIndex;
        else if (tempPtg is RefPtg)
            m_extSheetRefIndex = ((RefPtg)tempPtg).ExternSheetIndex;
    }
    public NameXPtg(int externSheetRefIndex, int nameIndex)
    {
        m_extSheetRefIndex = (UInt16)externSheetRefIndex;
        // Callers pass a 0-based name index; for example, 4 is stored as 5.
        m_nameIndex = (UInt16)(nameIndex + 1);
    }
    #endregion
    #region Properties
    /// <summary>
    /// Index of name
    /// </summary>
    public UInt16 NameIndex
    {
        get { return m_nameIndex; }
        set { m_nameIndex = value; }
    }
    /// <summary>
    /// Index to EXTERNSHEET record
    /// </summary>
    public UInt16 ExternSheetIndex
    {
        get { return m_extSheetRefIndex; }
        set { m_extSheetRefIndex = value; }
    }
    #endregion
    #region Methods
    /// <summary>
    /// Returning size of data in bytes
    /// </summary>
    /// <returns>returning size, requered for store record data</returns>
    public override int GetSize(ExcelVersion version)
    {
        // One token byte plus six data bytes, of which the two indices take four.
        return 7;
    }
    public override string ToString(FormulaUtil fUtil, int iRow, int iColumn, bool isR1C1, NumberFormatInfo numInfo, bool bIsPtgList)
    {
        return ToString(fUtil, iRow, iColumn, isR1C1, numInfo, bIsPtgList, null);
    }

    public override string ToString(FormulaUtil fUtil, int iRow, int iColumn, bool isR1C1,
        NumberFormatInfo numInfo, bool bIsPtgList, MellaRio.Core.IWorksheet sheet)
    {
        // Without formula context the raw indices are returned, for example "3, 0" for name index
        // 3 and extern index 0.
        if (fUtil == null)
            return string.Format("{0}, {1}", m_nameIndex, m_extSheetRefIndex);
        XlsWorkbook book = (XlsWorkbook)fUtil.ParentWorkbook;
        if (book.IsLocalReference(m_extSheetRefIndex))
        {
            // The stored index is 1-based, so 0 or any value beyond the collection count is
            // rejected.
            if (book.InnerNamesColection.Count <= m_nameIndex - 1 || m_nameIndex < 1)
                throw new InvalidFormulaException();
            MellaRio.Core.INamedRange name = book.InnerNamesColection[m_nameIndex - 1];
            MellaRio.Core.IWorksheet ownerSheet = name.Worksheet;
            // A sheet-scoped name is prefixed with its sheet only when it is rendered from a
            // different sheet, for example "Sheet2!Total".
            if (ownerSheet != null && ownerSheet != sheet)
                return string.Format("{0}!{1}", ownerSheet.Name, name.Name);
            else
                return name.Name;
        }
        // For non-local references the extern index selects the external book, and the 1-based
        // name index selects its extern name record.
        int bookIndex = book.GetBookIndex(m_extSheetRefIndex);
        XlsExternWorkbook externBook = book.ExternWorkbooks[bookIndex];
        ExternNameRef nameRef = externBook.ExternNames.GetRecord(m_nameIndex - 1);
        if (externBook.Workbook.Version == ExcelVersion.Version97to2003 || externBook.Workbook.Version == ExcelVersion.Version2007)
            return string.Format("{0}", externBook.URL, nameRef.Text);
        if (externBook.IsAddInFunctions && externBook.Worksheets.Count == 0)
            return string.Format("{0}{1}", externBook.URL, nameRef.Text);
        return string.Format("{0}{1}", externBook.URL, nameRef.Text);
    }

    public string ToString(FormulaUtil fUtil, int iRow, int iColumn, bool isR1C1)
    {
        return base.ToString(fUtil, iRow, iColumn, isR1C1);
    }
    public override byte[] ToByteArray(ExcelVersion version)
    {
        byte[] retValue = base.ToByteArray(version);
        // The extern sheet index goes at offset 1 and the name index at offset 3; the remaining
        // bytes keep the values the base array already has.
        BitConverter.GetBytes(m_extSheetRefIndex).CopyTo(retValue, 1);
        BitConverter.GetBytes(m_nameIndex).CopyTo(retValue, 3);
        return retValue;
    }
    /// <summary>
    /// Maps the variant numbers 1 to 3 onto the three token codes this class is registered for; any
    /// other number throws.
    /// </summary>
    public static FormulaToken FormulaTokenFor(int input)
    {
        switch (input)
        {
            case 1: { return FormulaToken.tNameX1; }
            case 2: { return FormulaToken.tNameX2; }
            case 3: { return FormulaToken.tNameX3; }
            default: { throw new ArgumentOutOfRangeException(""); }
        }
    }

    public MellaRio.Core.IXLSRange GetRange(MellaRio.Core.IWorkbook iBook, MellaRio.Core.IWorksheet sheet)
    {
        XlsWorkbook book;
        XlsName name;

        if (iBook == null)
            throw new ArgumentNullException("No workbook parsed.");
        book = (XlsWorkbook)iBook;
        // Called before the lookup, so the extern index is checked for an internal reference
        // first.
        book.CheckForInternalReference(ExternSheetIndex);
        // The name record itself is returned as the range.
        name = (XlsName)book.Names[NameIndex - 1];
        return name;
    }

    public Rectangle GetArea()
    {
        throw new NotSupportedException();
    }

    public Ptg SetArea(Rectangle value)
    {
        throw new NotSupportedException();
    }

    public override void InfillPTG(MellaRio.Core.Parser.Biff_Records.DataProvider arr, ref int iOffset, ExcelVersion version)
    {
        m_extSheetRefIndex = arr.ReadUInt16(iOffset);
        iOffset += 2;
        m_nameIndex = arr.ReadUInt16(iOffset);
        // The read position is then at the name index, and adding 7 - 3 = 4 moves past it and two
        // more bytes, for 6 data bytes in total.
        iOffset += GetSize(version) - 3;
    }
    #endregion
}
