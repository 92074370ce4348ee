/*
 * Holds the fixed header of a pivot view definition record, followed by its title and name
 * strings. ReadFields decodes sixteen-bit fields at even offsets 0 to 42 from the record data,
 * then reads the title and the name that follow the 44-byte fixed part. WriteFields rebuilds the
 * same layout in a fresh 44-byte buffer, then lets the buffer grow so both strings can be
 * appended, with m_iLength tracking the total written. The Options word at offset 36 is kept both
 * as a raw value and as separate flag properties, and the Title and Name setters keep their length
 * fields in step with the strings.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

[RecordTypeAttribute(TBIFFRecord.PivotViewDefinition)]
[CLSCompliant(false)]
// total 44 bytes
internal partial class PivotViewDefinitionRecord : RawDataRecord
{

    #region Constructors
    public PivotViewDefinitionRecord()
        : base()
    {
        // DataFieldIndex starts at -1 rather than 0. It is the only signed field, read with
        // ReadInt16 and written with WriteInt16, so -1 round-trips as a negative value.
        this.m_dataFieldIndex = -1;
    }
    /// <summary>
    /// Does the same as the default constructor, but passes base_offset on to the RawDataRecord
    /// constructor.
    /// </summary>
    public PivotViewDefinitionRecord(int base_offset)
        : base(base_offset)
    {
        this.m_dataFieldIndex = -1;
    }

    #endregion

    #region Properties
    public ushort FirstRow
    {
        get
        {
            return m_firstRow;
        }
        set
        {
            m_firstRow = value;
        }
    }
    public ushort FirstColumn
    {
        get
        {
            return m_firstColumn;
        }
        set
        {
            m_firstColumn = value;
        }
    }
    public ushort LastRow
    {
        get
        {
            return m_lastRow;
        }
        set
        {
            m_lastRow = value;
        }
    }
    public ushort LastColumn
    {
        get
        {
            return m_lastColumn;
        }
        set
        {
            m_lastColumn = value;
        }
    }
    public ushort HeaderRow
    {
        get
        {
            return m_headerRow;
        }
        set
        {
            m_headerRow = value;
        }
    }
    public ushort DataRow
    {
        get
        {
            return m_dataRow;
        }
        set
        {
            m_dataRow = value;
        }
    }
    public ushort DataColumn
    {
        get
        {
            return m_dataColumn;
        }
        set
        {
            m_dataColumn = value;
        }
    }
    public ushort PageRowCount
    {
        get
        {
            return m_pageRowCount;
        }
        set
        {
            m_pageRowCount = value;
        }
    }
    /// <summary>
    /// Read-only. Only ReadFields assigns it, so a record that was never parsed writes 0 at offset
    /// 16.
    /// </summary>
    public ushort PageColumnCount
    {
        get
        {
            return m_pageColumnCount;
        }
    }
    public ushort DataFieldCount
    {
        get
        {
            return m_dataFieldCount;
        }
        set
        {
            m_dataFieldCount = value;
        }
    }
    /// <summary>
    /// Signed, unlike the other index and count fields. It defaults to -1 in both constructors.
    /// </summary>
    public short DataFieldIndex
    {
        get
        {
            return m_dataFieldIndex;
        }
        set
        {
            m_dataFieldIndex = value;
        }
    }
    public ushort ColumnOffset
    {
        get
        {
            return m_columnOffset;
        }
        set
        {
            m_columnOffset = value;
        }
    }
    public ushort RowOffset
    {
        get
        {
            return m_rowOffset;
        }
        set
        {
            m_rowOffset = value;
        }
    }
    public ushort PageFieldCount
    {
        get
        {
            return m_pageFieldCount;
        }
        set
        {
            m_pageFieldCount = value;
        }
    }
    public ushort PageFieldIndex
    {
        get
        {
            return m_pageFieldIndex;
        }
        set
        {
            m_pageFieldIndex = value;
        }
    }
    public ushort ItemCount
    {
        get
        {
            return m_itemCount;
        }
        set
        {
            m_itemCount = value;
        }
    }
    public ushort CacheIndex
    {
        get
        {
            return m_cacheIndex;
        }
        set
        {
            m_cacheIndex = value;
        }
    }
    public ushort SourceIndex
    {
        get
        {
            return m_sourceIndex;
        }
        set
        {
            m_sourceIndex = value;
        }
    }
    /// <summary>
    /// The raw sixteen-bit word at offset 36, set only by ReadFields. The flag properties below
    /// reflect bits of this same word, but setting them does not update Options. Instead,
    /// WriteFields writes Options first and then overlays the flag bits, so on output the flags
    /// take precedence over the bits they cover.
    /// </summary>
    public ushort Options
    {
        get
        {
            return m_options;
        }
    }
    /// <summary>
    /// Bit 0 of byte 36. Bit 2 of that byte has no flag property, so it reaches the output only
    /// through the Options value.
    /// </summary>
    public bool IsRowGrandTotal
    {
        get
        {
            return m_isRowGrandTotal;
        }
        set
        {
            m_isRowGrandTotal = value;
        }
    }
    public bool IsColumnGrandTotal
    {
        get
        {
            return m_isColumnGrandTotal;
        }
        set
        {
            m_isColumnGrandTotal = value;
        }
    }
    public bool HasAutoFormat
    {
        get
        {
            return m_hasAutoFormat;
        }
        set
        {
            m_hasAutoFormat = value;
        }
    }
    public bool ShowDrillIndicators
    {
        get
        {
            return m_showDrillIndicators;
        }
        set
        {
            m_showDrillIndicators = value;
        }
    }
    public bool ShowEmptyRows
    {
        get
        {
            return m_showEmptyRows;
        }
        set
        {
            m_showEmptyRows = value;
        }
    }
    public bool ShowEmptyColumns
    {
        get
        {
            return m_showEmptyColumns;
        }
        set
        {
            m_showEmptyColumns = value;
        }
    }
    public bool IsCompact
    {
        get
        {
            return m_isCompact;
        }
        set
        {
            m_isCompact = value;
        }
    }
    /// <summary>
    /// Bit 0 of byte 37, the second byte of the Options word. HasSubtotals uses bit 1 of the same
    /// byte.
    /// </summary>
    public bool HasOutlineLayout
    {
        get
        {
            return m_hasOutlineLayout;
        }
        set
        {
            m_hasOutlineLayout = value;
        }
    }
    public bool HasSubtotals
    {
        get
        {
            return m_hasSubtotals;
        }
        set
        {
            m_hasSubtotals = value;
        }
    }
    /// <summary>
    /// Raw value at offset 38, read and written as is without interpretation.
    /// </summary>
    public ushort Reserved
    {
        get
        {
            return m_reserved;
        }
        set
        {
            m_reserved = value;
        }
    }
    /// <summary>
    /// Read-only. It is set by ReadFields or by the Title setter, and ReadFields uses it as the
    /// length passed to ReadString.
    /// </summary>
    public ushort TitleLength
    {
        get
        {
            return m_titleLength;
        }
    }
    public ushort NameLength
    {
        get
        {
            return m_nameLength;
        }
    }
    /// <summary>
    /// Rejects null. Any other value also sets TitleLength to its character count, so assigning
    /// "Sales" stores 5 at offset 40 on the next write.
    /// </summary>
    public string Title
    {
        get
        {
            return m_title;
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
            m_title = value;
            m_titleLength = (ushort)value.Length;
        }
    }
    /// <summary>
    /// Works like Title. Assigning "Pivot1" sets NameLength to 6, which WriteFields stores at
    /// offset 42.
    /// </summary>
    public string Name
    {
        get
        {
            return m_name;
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
            m_name = value;
            m_nameLength = (ushort)value.Length;
        }
    }
    #endregion

    #region Methods


    /// <summary>
    /// Fields are read in offset order, and the flag bits come from the same bytes as Options, so
    /// the raw word and the flags agree right after a read.
    /// </summary>
    public override void ReadFields()
    {
        m_firstRow = ReadUInt16(0);
        m_firstColumn = ReadUInt16(2);
        m_lastRow = ReadUInt16(4);
        m_lastColumn = ReadUInt16(6);
        m_headerRow = ReadUInt16(8);
        m_dataRow = ReadUInt16(10);
        m_dataColumn = ReadUInt16(12);
        m_pageRowCount = ReadUInt16(14);
        m_pageColumnCount = ReadUInt16(16);
        m_dataFieldCount = ReadUInt16(18);
        m_dataFieldIndex = ReadInt16(20);
        m_columnOffset = ReadUInt16(22);
        m_rowOffset = ReadUInt16(24);
        m_pageFieldCount = ReadUInt16(26);
        m_pageFieldIndex = ReadUInt16(28);
        m_itemCount = ReadUInt16(30);
        m_cacheIndex = ReadUInt16(32);
        m_sourceIndex = ReadUInt16(34);
        m_options = ReadUInt16(36);
        m_isRowGrandTotal = ReadBit(36, 0);
        m_isColumnGrandTotal = ReadBit(36, 1);
        m_hasAutoFormat = ReadBit(36, 3);
        m_showDrillIndicators = ReadBit(36, 4);
        m_showEmptyRows = ReadBit(36, 5);
        m_showEmptyColumns = ReadBit(36, 6);
        m_isCompact = ReadBit(36, 7);
        m_hasOutlineLayout = ReadBit(37, 0);
        m_hasSubtotals = ReadBit(37, 1);
        m_reserved = ReadUInt16(38);
        m_titleLength = ReadUInt16(40);
        m_nameLength = ReadUInt16(42);
        // The strings start directly after the 44-byte fixed part.
        int iPos = 44;

        // ReadString advances iPos by ref past the title, so the name is read starting at the
        // first byte after it. ReadStringAt does not need to advance, because nothing follows the
        // name.
        m_title = ReadString(ref iPos, m_titleLength);
        m_name = ReadStringAt(iPos, m_nameLength);
    }

    /// <summary>
    /// Writes record content into the out array
    /// </summary>
    /// <param name="book_version">Book stream version</param>
    public override void WriteFields(ExcelVersion book_version)
    {
        // A fresh buffer is allocated on every call, so nothing from an earlier write or read
        // survives into the output except through the fields.
        RecordBytes = new byte[44];

        WriteUInt16(0, m_firstRow);
        WriteUInt16(2, m_firstColumn);
        WriteUInt16(4, m_lastRow);
        WriteUInt16(6, m_lastColumn);
        WriteUInt16(8, m_headerRow);
        WriteUInt16(10, m_dataRow);
        WriteUInt16(12, m_dataColumn);
        WriteUInt16(14, m_pageRowCount);
        WriteUInt16(16, m_pageColumnCount);
        WriteUInt16(18, m_dataFieldCount);
        WriteInt16(20, m_dataFieldIndex);
        WriteUInt16(22, m_columnOffset);
        WriteUInt16(24, m_rowOffset);
        WriteUInt16(26, m_pageFieldCount);
        WriteUInt16(28, m_pageFieldIndex);
        WriteUInt16(30, m_itemCount);
        WriteUInt16(32, m_cacheIndex);
        WriteUInt16(34, m_sourceIndex);
        // Writing Options before the WriteBit calls matters. The bits set below overwrite bits 0,
        // 1 and 3 to 7 of byte 36 and bits 0 and 1 of byte 37, while bit 2 and the remaining bits
        // keep their values from Options.
        WriteUInt16(36, m_options);
        WriteBit(36, m_isRowGrandTotal, 0);
        WriteBit(36, m_isColumnGrandTotal, 1);
        WriteBit(36, m_hasAutoFormat, 3);
        WriteBit(36, m_showDrillIndicators, 4);
        WriteBit(36, m_showEmptyRows, 5);
        WriteBit(36, m_showEmptyColumns, 6);
        WriteBit(36, m_isCompact, 7);
        WriteBit(37, m_hasOutlineLayout, 0);
        WriteBit(37, m_hasSubtotals, 1);
        WriteUInt16(38, m_reserved);
        WriteUInt16(40, m_titleLength);
        WriteUInt16(42, m_nameLength);
        // This is the length of the fixed part. The string writes below add their byte counts to
        // it.
        m_iLength = 44;

        // Lets the following string writes extend RecordBytes beyond the 44 bytes allocated above.
        this.AutoGrowData = true;

        // WriteString returns the number of bytes it wrote. Adding that count to m_iLength places
        // the name immediately after the title and leaves m_iLength as the full record length.
        m_iLength += WriteString(44, m_title, false, true);
        m_iLength += WriteString(m_iLength, m_name, false, true);
    }

    #endregion
}
