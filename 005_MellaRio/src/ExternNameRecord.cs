/*
 * Holds one external-name entry of a BIFF stream. ReadData decodes the option flags, the sheet and
 * name indexes, the name string and a trailing formula block from the record buffer. WriteData
 * picks one of two output layouts, or writes nothing, depending on the flags. The BuiltIn and
 * OleLink bits decide whether the formula length is stored explicitly, taken from the remaining
 * bytes, or omitted. Every flag getter and setter reads or changes the single m_options field.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant( false )]
[RecordType( TBIFFRecord.ExternName )]
internal partial class ExternNameRecord : BiffRecordBase3
{
    #region Properties

    public UInt16 GetOptionFlags()
    {
        return (UInt16) m_options;
    }

    public void SetOptionFlags( UInt16 value )
    {
        m_options = (OptionFlags) value;
    }

    public ushort GetSheetIndex()
    {
        return m_sheetIndex;
    }

    public ushort GetNameIndex()
    {
        return m_nameIndex;
    }

    public byte[] GetFormulaBytes()
    {
        return m_formulaData;
    }

    public string GetName()
    {
        return m_name;
    }

    public void SetName( string value )
    {
        m_name = value;
    }

    public override int GetExtraSize()
    {
        return 0;
    }

    public ushort GetFormulaLength()
    {
        return m_formulaLength;
    }

    public void SetFormulaLength( ushort value )
    {
        m_formulaLength = value;
    }

    public override bool IsUserDefined()
    {
        // True when any flag is set other than BuiltIn on its own. For example, BuiltIn with
        // WantAdvise counts as user-defined, while zero or BuiltIn alone does not.
        return m_options != 0 && m_options != OptionFlags.BuiltIn;
    }

    #endregion

    #region Flags

    public bool IsBuiltIn()
    {
        return ( m_options & OptionFlags.BuiltIn ) != 0;
    }

    public void SetBuiltIn( bool value )
    {
        SetFlag( OptionFlags.BuiltIn, value );
    }

    public bool WantsAdvise()
    {
        return ( m_options & OptionFlags.WantAdvise ) != 0;
    }

    public void SetWantAdvise( bool value )
    {
        SetFlag( OptionFlags.WantAdvise, value );
    }

    public bool WantsPicture()
    {
        return ( m_options & OptionFlags.WantPicture ) != 0;
    }

    public void SetWantPicture( bool value )
    {
        SetFlag( OptionFlags.WantPicture, value );
    }

    public bool IsOle()
    {
        return ( m_options & OptionFlags.Ole ) != 0;
    }

    public void SetOle( bool value )
    {
        SetFlag( OptionFlags.Ole, value );
    }

    public bool IsOleLink()
    {
        return ( m_options & OptionFlags.OleLink ) != 0;
    }

    public void SetOleLink( bool value )
    {
        SetFlag( OptionFlags.OleLink, value );
    }

    /// <summary>
    /// Sets the bit with OR and clears it with AND of its complement, leaving every other option
    /// bit unchanged.
    /// </summary>
    private void SetFlag( OptionFlags flag, bool set )
    {
        if ( set )
            m_options |= flag;
        else
            m_options = m_options & ~flag;
    }

    #endregion

    #region Constructors

    public ExternNameRecord()
    {
        // Name initialized to empty here
        m_name = String.Empty;
    }

    public ExternNameRecord( int progID ) : base( progID )
    {
        // Name initialized to empty here
        m_name = String.Empty;
    }

    #endregion

    #region Methods

    public override void ReadData()
    {
        int iOffset;
        int iNameLength;
        iOffset = 0;

        m_options = (OptionFlags) ReadUInt16( iOffset ); // option flags
        iOffset += 2;

        m_sheetIndex = ReadUInt16( iOffset ); // sheet index
        iOffset += 2;
        m_nameIndex = ReadUInt16( iOffset ); // name index
        iOffset += 2;

        // ReadString reports the name length through iNameLength, and the offset then moves past
        // that length plus two more bytes.
        m_name = ReadString( iOffset, out iNameLength );
        iOffset += iNameLength + 2;

        // Only built-in names carry an explicit 2-byte formula length. Other names without OleLink
        // take every remaining byte as formula: a 20-byte record whose name ends at offset 12
        // gives a length of 8. OleLink names that are not built-in keep whatever m_formulaLength
        // already held.
        if ( IsBuiltIn() )
        {
            m_formulaLength = ReadUInt16( iOffset );
            iOffset += 2;
        }
        else if ( !IsOleLink() )
        {
            m_formulaLength = (UInt16) ( m_iLength - iOffset );
        }

        // The copy takes m_formulaLength bytes of m_data from the current offset, so that length
        // must fit within the bytes left.
        m_formulaData = new byte[m_formulaLength];

        Buffer.BlockCopy( m_data, iOffset, m_formulaData, 0, m_formulaLength );
        iOffset += m_formulaLength;

    }

    public override void WriteData( ExcelVersion version )
    {
        // Records with the OleLink or BuiltIn bit go to the inline layout below, but only if they
        // pass the inner test; all other records use WriteExternalData.
        if ( IsOleLink() || IsBuiltIn() )
        {
            // The outer test already requires a nonzero flag, so this passes only when the flags
            // equal BuiltIn alone and the formula length is zero; otherwise nothing is written.
            if ( m_options == 0 || ( m_options == OptionFlags.BuiltIn && m_formulaLength == 0 ) )
            {
                // Auto-grow lets the buffer expand to fit the variable-length name, and the
                // caller's setting is restored afterwards.
                bool autoGrow = AutoGrowData;
                AutoGrowData = true;

                // option flags
                WriteUInt16( 0, (ushort) m_options );

                // sheet index
                WriteUInt16( 2, m_sheetIndex );

                // name index
                WriteUInt16( 4, m_nameIndex );

                // m_iLength serves as the write cursor and ends as the total data length; the name
                // starts after the 6 bytes of flags and indexes.
                m_iLength = 6;
                WriteStringAndAdvance( ref m_iLength, m_name );

                if ( m_options == 0 || m_options == OptionFlags.BuiltIn )
                {
                    WriteUInt16( m_iLength, m_formulaLength );
                    m_iLength += 2;

                    if ( m_formulaLength > 0 )
                    {
                        WriteBytes( m_iLength, m_formulaData, 0, m_formulaLength );
                        m_iLength += m_formulaLength;
                    }
                }

                AutoGrowData = autoGrow;
            }
        }
        else
        {
            WriteExternalData();
        }
    }

    /// <summary>
    /// Writes the flags, then a 4-byte zero where the read layout holds the sheet and name indexes,
    /// then the name and any formula bytes. No formula length field is written, and m_iLength ends
    /// as the total size.
    /// </summary>
    private void WriteExternalData()
    {
        bool autoGrow = AutoGrowData;
        AutoGrowData = true;

        m_iLength = 0;
        WriteUInt16( m_iLength, (UInt16) m_options ); // option
        m_iLength += 2;
        WriteInt32( m_iLength, 0 ); // sheet index
        m_iLength += 4;

        m_iLength += WriteString( m_iLength, m_name );

        if ( m_formulaData != null && m_formulaData.Length > 0 )
        {
            WriteBytes( m_iLength, m_formulaData );
            m_iLength += m_formulaData.Length;
        }

        AutoGrowData = autoGrow;
    }

    #endregion
}
