/// <summary>
/// Represents a formula token that refers to a defined name through a 1-based index kept in
/// m_nameIndex. Constructors look the name up, or take a zero-based index, and add 1. InfillPTG and
/// ToByteArray read and write the index as two bytes after the token byte. Formula text and range
/// resolution subtract 1 again to get the name from the workbook collection. When a sheet is given,
/// sheet-level names are searched before workbook names.
/// </summary>
[System.CLSCompliant(false)]
[FormulaTokenAttribute(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tName2)]
[FormulaTokenAttribute(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tName3)]
[FormulaTokenAttribute(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tName1)]
internal class NamePtg : MellaRio.Core.Parser.Biff_Records.Formula.Ptg, IRangeResolver
{
    /// <summary>
    /// 1-based, so 0 does not refer to any name and ToString rejects it.
    /// </summary>
    private ushort m_nameIndex;

    public NamePtg()
    {
    }

    public NamePtg(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version)
        : base(provider, offset, version)
    {
    }

    /// <summary>
    /// Only workbook-level names are searched; a missing name makes the indexer return null, which
    /// is reported as ArgumentNullException.
    /// </summary>
    public NamePtg(string name, MellaRio.Core.IWorkbook workbook)
    {
        MellaRio.Core.INamedRange namedRange;
        int stringKey = 10;
        namedRange = workbook.Names[name];
        if (namedRange == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + name + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        m_nameIndex = (ushort)(namedRange.Index + 1);
    }

    /// <summary>
    /// worksheet is expected to be an XlsWorksheet, because the as cast gives null otherwise and
    /// the Names access then fails. Sheet names win over workbook names with the same text.
    /// </summary>
    public NamePtg(string name, MellaRio.Core.IWorkbook workbook, MellaRio.Core.IWorksheet worksheet)
    {
        MellaRio.Core.INamedRange namedRange;
        MellaRio.Core.Spreadsheet.XlsWorksheet sheet;
        int stringKey = 0;
        sheet = worksheet as MellaRio.Core.Spreadsheet.XlsWorksheet;
        if (sheet.Names.Contains(name))
        {
            namedRange = sheet.Names[name];
        }
        else if (workbook.Names.Contains(name))
        {
            namedRange = workbook.Names[name];
        }
        else
        {
            throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), name);
        }

        m_nameIndex = (ushort)(namedRange.Index + 1);
    }

    /// <summary>
    /// index is zero-based, so passing 0 stores 1.
    /// </summary>
    public NamePtg(int index)
    {
        m_nameIndex = (ushort)(index + 1);
    }

    /// <summary>
    /// The size is the same for every version: the token byte, the 2-byte index, and 2 more bytes
    /// that InfillPTG skips.
    /// </summary>
    public override int GetSize(MellaRio.ExcelVersion version)
    {
        return 5;
    }

    public ushort NameIndex
    {
        get
        {
            return m_nameIndex;
        }
        set
        {
            m_nameIndex = value;
        }
    }

    /// <summary>
    /// Shows the raw stored index; this is used when no FormulaUtil is available to resolve the
    /// name.
    /// </summary>
    public override string ToString()
    {
        int stringKey = 5;
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + m_nameIndex.ToString() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
    }

    public override string ToString(MellaRio.Core.Spreadsheet.FormulaUtil formulaUtil, int row, int column, bool isR1C1, System.Globalization.NumberFormatInfo numberInfo, bool isForSerialization)
    {
        if (formulaUtil == null)
        {
            return ToString();
        }

        NameRangeCollection names = formulaUtil.ParentWorkbook.Names as NameRangeCollection;
        // Bounds check on the zero-based position: with 3 names, index 4 gives 3 <= 3 and throws,
        // while index 3 gives 2 and passes.
        if (names.GetItemCount() <= m_nameIndex - 1)
        {
            throw new InvalidPtgException();
        }

        // Index 0 would give position -1, which the count check does not catch on a non-empty
        // collection.
        if (m_nameIndex < 1)
        {
            throw new InvalidPtgException();
        }

        return names.__n6b86b273ff34fce19d6b804e(m_nameIndex - 1).Name;
    }

    public override byte[] ToByteArray(MellaRio.ExcelVersion version)
    {
        byte[] result = base.ToByteArray(version);
        // BitConverter returns two bytes in the platform's byte order, and they overwrite
        // positions 1 and 2 just after the token byte.
        System.BitConverter.GetBytes(m_nameIndex).CopyTo(result, 1);
        return result;
    }

    /// <summary>
    /// Maps 1 to 3 onto tName1 to tName3; any other index throws.
    /// </summary>
    public static MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken GetTokenCode(int index)
    {
        int stringKey = 6;
        switch (index)
        {
            case 1:
                return MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tName1;

            case 2:
                return MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tName2;

            case 3:
                return MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tName3;
        }

        throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
    }

    /// <summary>
    /// worksheet is not used; the result is null when the named range does not implement IXLSRange.
    /// </summary>
    public MellaRio.Core.IXLSRange __n5feceb66ffc86f38d952786c(MellaRio.Core.IWorkbook workbook, MellaRio.Core.IWorksheet worksheet)
    {
        MellaRio.Core.INamedRange namedRange;
        int stringKey = 16;
        if (workbook == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }

        namedRange = workbook.Names[NameIndex - 1];
        return namedRange as MellaRio.Core.IXLSRange;
    }

    /// <summary>
    /// Bounds are always unavailable for a name token.
    /// </summary>
    public System.Drawing.Rectangle GetBounds()
    {
        throw new System.NotSupportedException();
    }

    /// <summary>
    /// offset points just past the token byte: the index is read there and offset moves on by the
    /// rest of the 5-byte size, which is 4.
    /// </summary>
    public override void InfillPTG(MellaRio.Core.Parser.Biff_Records.DataProvider provider, ref int offset, MellaRio.ExcelVersion version)
    {
        m_nameIndex = provider.ReadUInt16(offset);
        offset = offset + (GetSize(version) - 1);
    }
}
