/*
 * Holds one sheet's record fields (a stream position, a visibility byte, a kind byte and a name)
 * and moves them to and from a DataProvider. ParseStructure reads the fields from a given offset,
 * and InfillInternalData writes them back in the same order while recording the bytes written.
 * FillStream first copies the attached RecordStream's current position into the stream-position
 * field, so SetStream has to be called before FillStream. The enum accessors cast the raw bytes
 * without range checks.
 */
using System;
using System.IO;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Security;

/// <summary>
/// Represents a sheet in the excel file with its name and first record.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.BoundSheet)]
internal class BoundSheetRecord : BiffRecordRaw , IRecordStorage
{
    #region Fields
    /// <summary>
    /// Byte layout: offsets 0–3 hold the stream position, 4 the visibility, 5 the kind, and 6
    /// onward the name. ParseStructure and InfillInternalData both use this layout.
    /// </summary>
    [FieldLayout(0, 4, true)]
    private int m_streamPos;
    [FieldLayout(4, 1, true)]
    private byte m_retainerByte;
    [FieldLayout(5, 1, true)]
    private byte m_sheetType;
    [FieldLayout(6, TFieldType.String)]
    private string m_name;

	/// <summary>
	/// Stays -1 until SetSheetIndex assigns an index. Parsing and writing never touch it.
	/// </summary>
	private int m_nSheetIndex = -1;
	private RecordStream m_plsStream;

	#endregion

    #region Properties
    public int GetStreamOffset()
    {
        return m_streamPos;
    }

    public void SetStreamOffset(int value)
    {
        m_streamPos = value;
    }

    public string GetSheetName()
    {
        return m_name;
    }

    public void SetSheetName(string value)
    {
        m_name = value;
    }

    public int GetSheetIndex()
    {
        return m_nSheetIndex;
    }

    public void SetSheetIndex(int value)
    {
        m_nSheetIndex = value;
    }

    /// <summary>
    /// A stored byte that SheetKind does not declare still casts, and yields an unnamed enum value.
    /// </summary>
    public SheetKind GetSheetKind()
    {
        return (SheetKind)m_sheetType;
    }

    public void SetSheetKind(SheetKind value)
    {
        m_sheetType = (Byte)value;
    }

    public WorksheetVisibility GetVisibility()
    {
        return (WorksheetVisibility)m_retainerByte;
    }

    public void SetVisibility(WorksheetVisibility value)
    {
        m_retainerByte = (byte)value;
    }

    #endregion

    #region IRecord Implementation
    public override int GetFixedLength()
    {
        return 8;
    }

    public RecordStream GetStream()
    {
        return m_plsStream;
    }

    public void SetStream(RecordStream value)
    {
        m_plsStream = value;
    }

    public override int MaximumRecordSize
    {
        get 
        {
			return 4;
        }
    }

    #endregion

    #region Constructors
    /// <summary>
    /// Both constructors set the same starting offset and an empty name. FillStream replaces that
    /// offset with the stream position at write time.
    /// </summary>
    public BoundSheetRecord() : base()
    {
        m_streamPos = 1394;
        m_name = "";
        m_nSheetIndex = -1;
    }

    public BoundSheetRecord( int max ) : base( max )
    {
        m_streamPos = 1394;
        m_name = "";
        m_nSheetIndex = -1;
    }

    #endregion
	
	public override void ParseStructure(DataProvider book, int offset, int max, ExcelVersion version)
	{
		m_streamPos = book.ReadInt32( offset );
		m_retainerByte = book.ReadByte( offset + 4 );
		m_sheetType = book.ReadByte( offset + 5 );
		int length;
		m_name = book.ReadString8Bit( offset + 6, out length );
		UpdateReader();
	}

    /// <summary>
    /// m_iLength is the number of bytes actually written: 6 for the fixed fields plus however far
    /// WriteString8BitUpdateOffset advanced offset for the name.
    /// </summary>
    public override void InfillInternalData(DataProvider book, int offset, ExcelVersion version)
    {
		int start = offset;

		book.WriteInt32( offset, m_streamPos );
		book.WriteByte( offset + 4, m_retainerByte );
		book.WriteByte( offset + 5, m_sheetType );
		offset += 6;
		book.WriteString8BitUpdateOffset( ref offset, m_name );

		m_iLength = offset - start;
    }

    private void UpdateReader()
    {
    }

    public override int FillStream(System.IO.BinaryWriter writer, DataProvider book, IEncryptor encryptor, int offset)
    {
        // Takes the position from the attached stream so that base.FillStream writes the current
        // location. If SetStream was never called, m_plsStream is null and this line throws
        // NullReferenceException.
        m_streamPos = (int)this.m_plsStream.StreamPos;
        return base.FillStream(writer, book, encryptor, offset);
    }

	/// <summary>
	/// Counts 8 bytes plus the name's UTF-16 byte count, for example "Sheet1" gives 8 + 12 = 20.
	/// </summary>
	public override int GetLength(ExcelVersion version)
	{
		return 4 + 4 + Encoding.Unicode.GetByteCount( m_name );
	}

    #region Nested type: SheetKind

	/// <summary>
	/// These values are stored in the kind byte; SetSheetKind writes them unchanged.
	/// </summary>
	public enum SheetKind
	{
		/// <summary>
		/// Worksheet
		/// </summary>
		Worksheet2 = 0x00,
		/// <summary>
		/// Chart
		/// </summary>
		Chart      = 0x02,
		MacroSheet = 0x06,
	}
    #endregion

}
