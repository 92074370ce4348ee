/*
 * Holds a slice of a shared byte buffer as a formula token, without copying it. Parse and AppendTo
 * act only when the first byte is 0x18: for code 7 they read a row or sheet value and a column or
 * second index, and for code 0x1D AppendTo passes a 32-bit reference to the export source. In
 * every other case Parse returns an NA error value, and AppendTo writes either nothing or a
 * placeholder. MatchesSegment compares two slices byte by byte.
 */
using System;
using System.Text;

internal class ByteSegment : FormulaToken2
{
    #region Fields

    private byte[] data;
    private int offset;
    /// <summary>
    /// Used only by MatchesSegment; ptg, Parse and AppendTo index data from offset directly.
    /// </summary>
    private int length;

    #endregion

    #region Constructors

    public ByteSegment( byte[] buffer, int offset, int blockLength )
    {
        this.data = buffer;
        this.offset = offset;
        this.length = blockLength;
    }

    #endregion

    #region Properties

    public byte[] Data
    {
        get { return data; }
    }

    public int Offset
    {
        get { return offset; }
    }

    #endregion

    #region Overridden methods

    public override TokenKind ptgType
    {
        get { return TokenKind.ptgErr; }
    }

    public override object Value
    {
        get
        {
            return null;
        }
    }

    public override byte ptg
    {
        // The token code is the first byte of the slice.
        get { return data[offset]; }
    }

    public override Expression Parse( EvalContext context )
    {
        if ( 0x18 != data[offset] ) return null;

        byte byCode = data[offset + 1];

        if ( 7 == byCode )
        {
            // For example, the bytes 18 07 04 00 02 give row 4 + 1 = 5 and column 2, so the result
            // is the range from row 5 to row 65535 in column 2.
            int iFirstRow = BitConverter.ToUInt16( data, offset + 2 ) + 1;
            int iColumn = data[offset + 4] & 255;

            return new RangeReferenceToken(
                new AreaRef( (CellAddress)null, iFirstRow, iColumn, 65535, iColumn ) );
        }

        // Any other code after 0x18 returns an NA error instead of null.
        return new EmptyValue( ErrorCode2.NA );
    }

    public override void AppendTo( StringBuilder stringBuilder, EvalContext report_settings )
    {
        // Slices that do not start with 0x18 add no text at all.
        if ( 0x18 != data[offset] ) return;

        byte byCode = data[offset + 1];

        if ( 7 == byCode )
        {
            // The same two values that Parse treats as row and column are used here to look up a
            // sheet.
            Worksheet sheet = report_settings.Book.Sheets.GetSheet(
                (int)BitConverter.ToUInt16( data, offset + 2 ), data[offset + 4] & 255 );

            if ( null != sheet )
            {
                string sheetName = sheet.Name as string;

                if ( null != sheetName )
                {
                    stringBuilder.Append( sheetName );
                    return;
                }
            }
        }
        else if ( 0x1D == byCode && null != report_settings && report_settings.Mode == ProtectionMode.Export )
        {
            // The reference is written by whichever source the export context holds, checked as an
            // AreaReference first and then as a RecordSource.
            int iReference = BitConverter.ToInt32( data, offset + 2 );

            AreaReference area = report_settings.Source as AreaReference;
            if ( null != area )
            {
                area.AppendReference( stringBuilder, iReference, report_settings.Options );
                return;
            }

            RecordSource source = report_settings.Source as RecordSource;
            if ( null != source )
            {
                source.AppendReference( stringBuilder, iReference );
                return;
            }
        }

        // Reached when no sheet name or export source produced text.
        stringBuilder.Append( "#NULL?" );
    }

    public override bool MatchesSegment( Expression ptg )
    {
        ByteSegment param;
        int i;

        if ( ptg.TokenType != TokenKind.ptgErr ) return false;

        // The cast relies on every ptgErr token being a ByteSegment.
        param = (ByteSegment)ptg;

        if ( length != param.length )
            return false;

        // Two slices over the same buffer and offset match without any byte comparison.
        if ( this.data == param.data && offset == param.offset )
            return true;

        for ( i = 0; i < length; i++ )
        {
            if ( data[offset + i] != param.data[param.offset + i] )
                return false;
        }

        return true;
    }

    #endregion
}
