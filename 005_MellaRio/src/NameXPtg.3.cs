/*
 * Formula token that refers to a defined or external name through an extern sheet index and a
 * one-based name index. It can be built from parsed bytes, by looking a name up in a workbook, or
 * from raw indexes. ToString turns it into "Name", "Sheet!Name" or "URL!Name" text. ToByteArray
 * writes the two 16-bit indexes after the token byte, and InfillPTG reads them back.
 */
using System;
using System.Globalization;
using System.Drawing;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records.Formula;

/// <summary>
/// Specifies a reference to an external or defined name.
/// </summary>
[CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tNameX1)]
[FormulaTokenAttribute(FormulaToken.tNameX2)]
[FormulaTokenAttribute(FormulaToken.tNameX3)]
internal partial class NameXPtg : Ptg, ExternSheetPtg, IRangeResolver
{
    #region Fields

    private UInt16 m_externSheetIndex;
    private UInt16 m_nameIndex;
    
    #endregion

    #region .ctor
    public NameXPtg()
    {
    }

    public NameXPtg(DataProvider provider, int offset, ExcelVersion version)
        :base(provider, offset, version)
    {
    }


    public NameXPtg(string name, IWorkbook workbook)
    {
        INamedRange nameN = workbook.Names[name];
        if (nameN == null)
        {
            // An undefined name raises ArgumentNullException, with the name in its message.
            throw new ArgumentNullException("Name: " + name + " is not defined" );
        }

        // Stored one-based: a name at Index 0 is saved as 1.
        this.m_nameIndex = (ushort)( nameN.Index + 1);
        // The extern sheet index is taken from the name's first formula token. It is copied only
        // from a NameTokenPtg or NameRefPtg; any other token leaves it at 0. The cast requires the
        // name to be an XlsName.
        Ptg ptg0 = ( (XlsName) nameN).Record.FormulaTokens[0];
        if (ptg0 is NameTokenPtg)
        {
            this.m_externSheetIndex = ((NameTokenPtg)ptg0).ExternSheetIndex;
            return;
        }

        if (ptg0 is NameRefPtg)
        {
            this.m_externSheetIndex = ((NameRefPtg)ptg0).ExternSheetIndex;
        }
    }


    /// <summary>
    /// Initializes a new instance with the specified extern sheet index and name index.
    /// </summary>
    /// <param name="wIndex">The extern sheet index.</param>
    /// <param name="index">The zero-based name index.</param>
    public NameXPtg(int wIndex, int index)
    {
        this.m_externSheetIndex = (UInt16)wIndex;
        // Both values are cut to 16 bits, and the name index becomes one-based: index 4 is stored
        // as 5.
        this.m_nameIndex = (UInt16)( index + 1);
    }

    #endregion

    #region Other properties
    public ushort NameIndex
    {
        get { return this.m_nameIndex; }
        set { this.m_nameIndex = value; }
    }


    public ushort ExternSheetIndex
    {
        get { return this.m_externSheetIndex; }
        set { this.m_externSheetIndex = value; }
    }
    #endregion

    #region Methods

    public override int GetSize(ExcelVersion version)
    {
        // The 7 bytes are one token byte plus six data bytes. ToByteArray fills offsets 1 to 4,
        // and InfillPTG skips the last two.
        return 7;
    }

    public override String ToString(FormulaUtil utils, int rFormula, int cFormula, bool isLocalString,
                          NumberFormatInfo provider, bool isA1Mode)
    {
        return ToString(utils, rFormula, cFormula, isLocalString, provider, isA1Mode, null);
    }

    public override String ToString(FormulaUtil utils, int rFormula, int cFormula, bool isLocalString,
                          NumberFormatInfo provider, bool isA1Mode, IWorksheet sheet)
    {
        if (utils == null)
        {
            // Without utils, the raw indexes are printed with the name index first: name 5 and
            // sheet 2 give "5!2".
            return string.Format("{0}!{1}", this.m_nameIndex, this.m_externSheetIndex);
        }

        XlsWorkbook workbook = (XlsWorkbook) utils.ParentWorkbook;

        if (workbook.IsLocalReference(this.m_externSheetIndex))
        {
            // Both checks run in int arithmetic. Name index 0 gives -1, which passes this test, so
            // the next test rejects it.
            if ((workbook as XlsWorkbook).InnerNamesColection.Count <= this.m_nameIndex - 1)
            {
                throw new ReferenceNotFoundException();
            }
            else if (this.m_nameIndex < 1)
            {
                throw new ReferenceNotFoundException();
            }
            else
            {
                INamedRange nameRecord = (workbook as XlsWorkbook).InnerNamesColection[this.m_nameIndex - 1];
                IWorksheet nameSheet = nameRecord.Worksheet;

                // Names scoped to the requested sheet, or to the whole workbook, are returned
                // bare; others are prefixed with their sheet name.
                if (nameSheet == sheet || nameSheet == null)
                {
                    return nameRecord.Name;
                }
                else
                {
                    return string.Format("{0}!{1}", nameSheet.Name, nameRecord.Name);
                }
            }
        }

        int bookIndex = workbook.GetBookIndex(this.m_externSheetIndex);
        XlsExternWorkbook externWorkbook = workbook.ExternWorkbooks[bookIndex];
        // External names are looked up zero-based, the same as local ones.
        ExternName name = externWorkbook.ExternNames.GetByIndex(this.m_nameIndex - 1);
        // Each branch from here on yields the same "URL!Name" text.
        if (externWorkbook.Workbook.Version == ExcelVersion.Version97to2003 || externWorkbook.Workbook.Version == ExcelVersion.Version2007)
        {
            return string.Format("{0}!{1}", externWorkbook.URL, name.Name);
        }
        else if (externWorkbook.IsAddInFunctions == true && externWorkbook.Worksheets.Count == 0)
        {
            return string.Format("{0}!{1}", externWorkbook.URL, name.Name);
        }
        
        return string.Format("{0}!{1}", externWorkbook.URL, name.Name);
    }


    /// <summary>
    /// Returns the formula string of this token.
    /// </summary>
    /// <param name="rFormula">First row of the shared formula.</param>
    /// <param name="cFormula">First column of the shared formula.</param>
    /// <returns>formula as a string</returns>
    public string ToString2(FormulaUtil utils, int rFormula, int cFormula, bool isLocalVersion)
    {
        // Forwards to the four-argument ToString overload; the sheet-aware overload above is not
        // used here.
        return ToString(utils, rFormula, cFormula, isLocalVersion);
    }


    /// <summary>
    /// Converts the token to an array of bytes.
    /// </summary>
    /// <param name="version">Excel version</param>
    /// <returns>The bytes of the token.</returns>
    public override byte[] ToByteArray(ExcelVersion version)
    {
        byte [] returnValue = base.ToByteArray(version);

        // BitConverter uses the machine byte order, which on little-endian platforms puts the low
        // byte first.
        BitConverter.GetBytes(m_externSheetIndex).CopyTo(returnValue, 1);
        BitConverter.GetBytes(m_nameIndex).CopyTo(returnValue, 3);
        
        return returnValue;
    }

    public static FormulaToken FromNameXType (int name_number)
    {
        // Maps 1, 2 and 3 to the three token codes this class is registered for; any other value
        // throws ArgumentOutOfRangeException.
        switch (name_number)
        {
            case 1:
                return FormulaToken.tNameX1;
            case 2:
                return FormulaToken.tNameX2;
            case 3:
                return FormulaToken.tNameX3;
        }
        throw new ArgumentOutOfRangeException("name_number");
    }

    public IXLSRange ResolveRange (IWorkbook workbook, IWorksheet sheet)
    {
        if (workbook == null)
            throw new ArgumentNullException("workbook");

        XlsWorkbook book = (XlsWorkbook)workbook;
        // The extern sheet index is checked before the name is looked up at zero-based position
        // NameIndex - 1. That name must be an XlsName, or the cast throws.
        book.CheckForInternalReference(ExternSheetIndex);

        XlsName xlsName = (XlsName)book.Names[NameIndex - 1];
        return xlsName;
    }

    public Rectangle GetBounds()
    {
        // Name tokens have no rectangle, so neither bounds method is supported.
        throw new NotSupportedException();
    }

    public Ptg FromBounds(Rectangle newRect)
    {
        throw new NotSupportedException();
    }
    #endregion


    #region IParseable Members

    public override void InfillPTG(DataProvider provider, ref int offset, ExcelVersion version)
    {
        this.m_externSheetIndex = provider.ReadUInt16(offset);
        offset = offset + 2;

        this.m_nameIndex = provider.ReadUInt16(offset);
        // The offset advances 2 + (7 - 3) = 6 bytes in all, which with the token byte matches
        // GetSize; the last two bytes are not read.
        offset = offset + GetSize(version) - 3;
    }

    #endregion
}
