/*
 * Holds a BIFF record made of a 16-bit flags field, a 16-bit character count and a text, reading
 * it from a DataProvider and writing it back. ParseStructure reads the three parts in order and
 * checks the record length, while InfillInternalData sets the length and writes the fields, then a
 * constant byte and the UTF-16 characters. The Text setter keeps the stored count equal to the
 * string length.
 */
using System;
using System.Text;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

[CLSCompliant( false )]
[RecordType( TBIFFRecord.Format )]
internal class StringRecord7 : BiffRecordRaw, IRecordStorage
{
    [FieldLayout( 0, 2 )]
    private UInt16 m_flags;
    [FieldLayout( 2, 2 )]
    private UInt16 m_textLength;

    private string m_text = string.Empty;

    #region Properties

    public int Flags
    {
        get
        {
            return m_flags;
        }
        set
        {
            m_flags = (UInt16)value;
        }
    }

    public string Text
    {
        get
        {
            return m_text;
        }
        set
        {
            // The count is refreshed only when the text changes, so assigning an equal string
            // leaves m_textLength as it was.
            if ( m_text != value )
            {
                m_text = value;
                m_textLength = (UInt16)m_text.Length;
            }
        }
    }

    public override int GetRecordId
    {
        get
        {
            return 5;
        }
    }

    #endregion

    #region Constructors

    public StringRecord7()
    {
    }

    public StringRecord7( Stream stream, out int itemSize )
        : base( stream, out itemSize )
    {
    }

    public StringRecord7( int reserve )
        : base( reserve )
    {
    }

    #endregion

    #region Methods

    public override void ParseStructure( DataProvider provider, int offset, int length, ExcelVersion version )
    {
        int iSharedLen;
        const int iFixedLength = 5;

        m_flags = provider.ReadUInt16( offset );
        m_textLength = provider.ReadUInt16( offset + 2 );
        Text = provider.ReadString( offset + 4, m_textLength, out iSharedLen, false );
        // The 5 fixed bytes plus the bytes ReadString consumed must equal the record length,
        // otherwise the record is rejected.
        if ( m_iLength != iFixedLength + iSharedLen )
        {
            throw new InvalidRecordException( "Error." );
        }
    }

    public override void InfillInternalData( DataProvider provider, int offset, ExcelVersion version )
    {
        m_iLength = GetStoreSize( version );

        provider.WriteUInt16( offset, m_flags );
        provider.WriteUInt16( offset + 2, m_textLength );
        provider.WriteByte( offset + 4, (byte)1 );
        provider.WriteBytes( offset + 5, Encoding.Unicode.GetBytes( m_text ), 0, m_textLength * 2 );
    }

    public override int GetStoreSize5( ExcelVersion version )
    {
        // For example, a three-character text needs 5 + 3 * 2 = 11 bytes.
        return 5 + m_textLength * 2;
    }

    #endregion
}
