/*
 * Represents a cell note record. Row, column, flags, object id and author length fill a ten-byte
 * header, and the author string follows it. ParseStructure fills the fields from that layout, and
 * InfillInternalData writes them back, pads the output to an even byte count and leaves m_iLength
 * at the number of bytes written. The ShowNote flag shares byte 4 with Flags, and GetStoreSize11
 * estimates the stored size from the Unicode byte count of the author.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using System.Text;

[ CLSCompliant( false ), RecordType( TBIFFRecord.Note ) ]
internal class NoteRecord2 : BiffRecordRaw, IRecordStorage
{
    #region Constants
    private const int HEADER_SIZE = 10;
    #endregion

    #region Members
    [ RecordField( 0, 2 ) ]
    private UInt16 m_unRow = 0;
    [ RecordField( 2, 2 ) ]
    private UInt16 m_unCol = 0;
    [ RecordField( 4, 2 ) ]
    private UInt16 m_unFlags = 0;
    /// <summary>
    /// Overlaps the Flags field: bit 1 of the byte at offset 4.
    /// </summary>
    [ RecordField( 4, 1, TFieldType.Bit ) ]
    private bool m_blnAdded = false;
    [ RecordField( 6, 2 ) ]
    private UInt16 m_unIndex = 0;
    [ RecordField( 8, 2 ) ]
    private UInt16 m_unAuthorLength = 0;
    private string m_strAuthor = string.Empty;

    #endregion

    #region Properties

    public UInt16 Row
    {
        get
        {
            return m_unRow;
        }
        set
        {
            m_unRow = value;
        }
    }

    public UInt16 Column
    {
        get
        {
            return m_unCol;
        }
        set
        {
            m_unCol = value;
        }
    }

    public string Author
    {
        get
        {
            return m_strAuthor;
        }
        set
        {
            m_strAuthor = value;
            // The stored length is the character count, not the byte count; a null author gives 0,
            // so InfillInternalData writes two zero bytes in place of the string.
            m_unAuthorLength = value == null ? (ushort)0 : (ushort)m_strAuthor.Length;
        }
    }

    public UInt16 ObjectId
    {
        get
        {
            return m_unIndex;
        }
        set
        {
            m_unIndex = value;
        }
    }

    public bool ShowNote
    {
        get
        {
            return m_blnAdded;
        }

        set
        {
            m_blnAdded = value;
        }
    }

    public UInt16 Flags
    {
        get
        {
            return m_unFlags;
        }
    }

    public override int GetFixedSize()
    {
        return HEADER_SIZE;
    }
    #endregion

    #region Constructors
    public NoteRecord2() : base()
    {
        m_blnAdded = false;
    }

    public NoteRecord2(System.IO.Stream iStream, out int iReadBytes) : base(iStream, out iReadBytes)
    {
    }

    public NoteRecord2(int iLen) : base(iLen)
    {
    }
    #endregion 

    #region Overrides
    public override void ParseStructure(DataProvider iData, int iOffset, int iLength, ExcelVersion iVersion)
    {
        m_unRow = iData.ReadUInt16(iOffset);
        m_unCol = iData.ReadUInt16(iOffset + 2);
        m_unFlags = iData.ReadUInt16(iOffset + 4);
        // Read after the whole Flags word, so ShowNote reflects the same bit that m_unFlags
        // already contains.
        m_blnAdded = iData.ReadBit(iOffset + 4, 1);
        m_unIndex = iData.ReadUInt16(iOffset + 6);
        m_unAuthorLength = iData.ReadUInt16(iOffset + 8);

        // With zero length the author keeps its previous value, which is empty for a new record.
        if (m_unAuthorLength > 0)
        {
            int iReadBytes;

            m_strAuthor = iData.ReadString(10, m_unAuthorLength, out iReadBytes, false);
        }
    }

    public override void InfillInternalData(DataProvider iData, int iOffset, ExcelVersion iVersion)
    {
        int iStartSOffset = iOffset;
        GetStoreSize(ExcelVersion.Version97to2003);
        m_iLength = 0;

        iData.WriteUInt16(iOffset, m_unRow);
        iData.WriteUInt16(iOffset + 2, m_unCol);
        iData.WriteUInt16(iOffset + 4, m_unFlags);
        // Written after Flags, so the ShowNote value overrides that bit of the flags word.
        iData.WriteBit(iOffset + 4, m_blnAdded, 1);
        iData.WriteUInt16(iOffset + 6, m_unIndex);
        iData.WriteUInt16(iOffset + 8, m_unAuthorLength);
        iOffset = iOffset + 10;

        if (m_unAuthorLength > 0)
        {
            iData.WriteStringNoLenUpdateOffset(ref iOffset, m_strAuthor);
            m_iLength = iOffset - iStartSOffset;
            // Pads an odd byte count with a zero byte; the padding byte is counted in m_iLength,
            // but iOffset is not advanced.
            if (m_iLength % 2 != 0)
            {
                iData.WriteByte(iOffset, 0);
                m_iLength++;
            }
        }
        else
        {
            // An empty author is stored as two zero bytes, so the record length becomes 12.
            iData.WriteByte(iOffset++, 0);
            iData.WriteByte(iOffset++, 0);
            m_iLength = iOffset - iStartSOffset;
        }
    }

    public override int GetStoreSize11(ExcelVersion iVersion)
    {
        int iRes = 0;

        if (m_unAuthorLength > 0)
        {
            // Example: the author "Ann" is 6 Unicode bytes; adding 1 gives 7, which rounds up to
            // 8, so the result is 18.
            iRes = System.Text.Encoding.Unicode.GetByteCount(m_strAuthor) + 1;
            if (iRes % 2 != 0)
                iRes++;
        }
        else
            iRes += 2;
        return HEADER_SIZE + iRes;
    }

    #endregion
}
