/*
 * Reads and updates cell values stored as BIFF records in a buffer reached through dataProvider,
 * and keeps a set of row-style options packed into one flags field. Each public reader first turns
 * a cell offset into a record position with FindRecordOffset. It then reads the 16-bit record type
 * found there and decodes the record only when that type is the one it expects. Otherwise it
 * returns a neutral value such as 0, null, NaN, Blank or false. A record is a type word, a length
 * word at +2 and a body from +4, so the next record starts at offset + 4 + length; formula string
 * results are read from a String record placed right after the Formula record. WriteRecord changes
 * a formula's number and drops that trailing String record, while the properties at the end read
 * and write bits of flags.
 */
using System;
using System.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;

internal partial class BiffRecordReader : IDisposable, IRecordStorage, IBiffRecordSink
{
    #region Delegates

    public delegate void RecordHandler( TBIFFRecord record, int offset, object state );

    private delegate int RecordCallback( object state );

    #endregion

    #region Nested types

    /// <summary>
    /// The members are distinct powers of two, so they can be combined with bitwise OR.
    /// </summary>
    [System.FlagsAttribute]
    private enum ReadOptions : int
    {
        None = 0,

        Primary = 1,

        Secondary = 2,

        Tertiary = 4,
    }

    private class BlockCursor
    {
        public int First;
        public int Second;
    }

    private class CopyCursor
    {
        public int Start;
        public int End;
    }

    #endregion

    #region Static fields

    /// <summary>
    /// Fills the static lookup arrays once, before any instance is used.
    /// </summary>
    static BiffRecordReader()
    {
        ignoredRecordCodes = new short[] { 0xbe, 0xbd };

        cellRecordTypes = new TBIFFRecord[] {
                                                TBIFFRecord.MulBlank,
                                                TBIFFRecord.Blank, TBIFFRecord.MulRK, TBIFFRecord.RK };
    }

    #endregion

    /// <summary>
    /// Gives the value of a BoolErr record only when its high byte is zero; error-coded records,
    /// other record types and offsets that are not found all give 0.
    /// </summary>
    public int ReadBoolErrorCode( int nOffset )
    {
        bool bFound;

        int dwOffset = this.FindRecordOffset( nOffset, out bFound );

        if ( bFound )
        {
            TBIFFRecord wErrorRecord = (TBIFFRecord)dataProvider.ReadInt16( dwOffset );

            if ( wErrorRecord == TBIFFRecord.BoolErr )
            {
                int code = BoolCell.ader( dataProvider, dwOffset, nof() );

                if ( ( code & 0xFF00 ) == 0 )
                    return code;
            }
        }
        return 0;
    }

    /// <summary>
    /// Gives a non-zero result only when the formula's 64-bit value has 0xFFFF in its top two bytes
    /// and 1 in its low byte; in that case bits 16 to 23 are returned unshifted.
    /// </summary>
    public int ReadFormulaValueType( int nOffset )
    {
        bool bFound;

        int dwOffset = this.FindRecordOffset( nOffset, out bFound );

        if ( bFound )
        {
            TBIFFRecord wErrorRecord = (TBIFFRecord)dataProvider.ReadInt16( dwOffset );

            if ( wErrorRecord == TBIFFRecord.Formula )
            {
                ulong value = (ulong)FormulaRecord4.vjr( dataProvider, dwOffset, nof() );

                if ( ( value & 0xFFFF0000000000FF ) == 0xFFFF000000000001 )
                    return (int)( value & 0xFF0000 );
            }
        }
        return 0;
    }

    /// <summary>
    /// Counterpart of ReadBoolErrorCode: it acts only when the high byte of the BoolErr value is
    /// non-zero and looks up the name of the low byte, so a boolean cell gives null.
    /// </summary>
    public string ReadErrorText( int nOffset )
    {
        bool bFound;

        int dwOffset = this.FindRecordOffset( nOffset, out bFound );

        if ( bFound )
        {
            TBIFFRecord wErrorRecord = (TBIFFRecord)dataProvider.ReadInt16( dwOffset );

            if ( wErrorRecord == TBIFFRecord.BoolErr )
            {
                int code = BoolCell.ader( dataProvider, dwOffset, nof() );

                if ( ( code & 0xFF00 ) != 0 )
                    return this.GetErrorName( code & 0xFF );
            }
        }
        return null;
    }

    public string ReadFormulaErrorText( int nOffset )
    {
        bool bFound;

        int dwOffset = this.FindRecordOffset( nOffset, out bFound );

        if ( bFound )
        {
            TBIFFRecord wErrorRecord = (TBIFFRecord)dataProvider.ReadInt16( dwOffset );

            if ( wErrorRecord == TBIFFRecord.Formula )
            {
                ulong value = (ulong)FormulaRecord4.vjr( dataProvider, dwOffset, nof() );

                // Low byte 2 under the 0xFFFF prefix selects this case; the code sits in bits 16
                // to 23 and is shifted down before the name lookup, e.g. 0xFFFF000000070002 gives
                // code 7.
                if ( ( value & 0xFFFF0000000000FF ) == 0xFFFF000000000002 )
                    return this.GetErrorName( (int)( ( value & 0xFF0000 ) >> 16 ) );
            }
        }
        return null;
    }

    /// <summary>
    /// Counts how many stored names occur as substrings of A_0 and returns true only when at least
    /// two match; one match, or none, gives false.
    /// </summary>
    private bool MatchesStoredString( string A_0 )
    {
        int num = 0;

        for ( int i = 0; i < this.storedNames.Length; i++ )
        {
            if ( A_0.Contains( this.storedNames[i] ) )
            {
                ++num;
            }
        }

        if ( num > 1 )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// NaN stands for both "no record at this offset" and "record is not a Formula", so callers
    /// cannot tell those two cases apart.
    /// </summary>
    public double ReadFormulaNumber( int nOffset )
    {
        bool bFound;

        int dwOffset = FindRecordOffset( nOffset, out bFound );

        if ( !bFound )
            return Double.NaN;

        TBIFFRecord wErrorRecord = (TBIFFRecord)dataProvider.ReadInt16( dwOffset );

        if ( wErrorRecord == TBIFFRecord.Formula )
            return FormulaRecord4.vjw( dataProvider, dwOffset, nof() );

        return Double.NaN;
    }

    public string ReadStringAt( int nOffset )
    {
        bool bFound;

        int dwOffset = this.FindRecordOffset( nOffset, out bFound );

        if ( !bFound )
        {
            return null;
        }

        return this.ReadStringRecord( dwOffset );
    }

    /// <summary>
    /// Expects offset to point at a Formula record, not at a cell offset, and follows it to the
    /// String record that comes next.
    /// </summary>
    public string ReadStringRecord( int offset )
    {
        TBIFFRecord wErrorRecord = (TBIFFRecord)this.dataProvider.ReadInt16( offset );

        if ( wErrorRecord != TBIFFRecord.Formula )
        {
            return null;
        }

        // Skips the 4-byte header and the body, e.g. a formula at 100 with length 26 puts the next
        // record at 130.
        int nRecLen = this.dataProvider.ReadInt16( offset + 2 );
        offset += 4 + nRecLen;

        // A formula that is the last record in the buffer has no following String record.
        if ( offset >= dataLength )
        {
            return null;
        }

        wErrorRecord = (TBIFFRecord)this.dataProvider.ReadInt16( offset );

        if ( wErrorRecord != TBIFFRecord.String )
        {
            return null;
        }

        // Moves past the String record's header; its first body word is the character count, and
        // the characters start two bytes later, e.g. count at 134 and text from 136.
        offset += 4;

        int cch = this.dataProvider.ReadInt16( offset );

        int length;

        return this.dataProvider.ReadString( offset + 2, cch, out length, false );
    }

    public Ptg[] ReadFormulaTokens( int nOffset )
    {
        bool bFound;

        int dwOffset = FindRecordOffset( nOffset, out bFound );

        if ( !bFound )
            return null;

        TBIFFRecord wErrorRecord = (TBIFFRecord)dataProvider.ReadInt16( dwOffset );

        if ( wErrorRecord == TBIFFRecord.Formula )
            return FormulaRecord4.vjo( dataProvider, dwOffset, nof() );

        return null;
    }

    /// <summary>
    /// Maps the record type to a range value kind; bMainRecord decides whether a formula reports
    /// the kind of its cached result or only Formula.
    /// </summary>
    public XlsWorksheet.TRangeValueType GetValueType( int nOffset, bool bMainRecord )
    {
        bool bFound;

        int dwOffset = FindRecordOffset( nOffset, out bFound );

        if ( !bFound )
            return XlsWorksheet.TRangeValueType.Blank;

        TBIFFRecord wErrorRecord = (TBIFFRecord)dataProvider.ReadInt16( dwOffset );

        switch ( wErrorRecord )
        {
            case TBIFFRecord.Number:
            case TBIFFRecord.RK:
            case TBIFFRecord.MulRK:
                return XlsWorksheet.TRangeValueType.Number;

            case TBIFFRecord.RString:
            case TBIFFRecord.Label:
            case TBIFFRecord.LabelSST:
                return XlsWorksheet.TRangeValueType.String;

            // A single BoolErr record type holds both kinds; a zero high byte means a boolean and
            // anything else an error.
            case TBIFFRecord.BoolErr:
                int code = BoolCell.ader( dataProvider, dwOffset, nof() );

                if ( ( code & 0xFF00 ) == 0 )
                    return XlsWorksheet.TRangeValueType.Boolean;

                return XlsWorksheet.TRangeValueType.Error;

            case TBIFFRecord.Formula:
                if ( bMainRecord )
                    return GetFormulaValueType( dwOffset );

                return XlsWorksheet.TRangeValueType.Formula;

            default:
                return XlsWorksheet.TRangeValueType.Blank;
        }
    }

    /// <summary>
    /// Always returns a value that includes the Formula flag, with at most one result flag ORed in.
    /// </summary>
    private XlsWorksheet.TRangeValueType GetFormulaValueType( int nOffset )
    {
        XlsWorksheet.TRangeValueType returnValue = XlsWorksheet.TRangeValueType.Formula;
        ulong result = (ulong)FormulaRecord4.vjr( dataProvider, nOffset, nof() );
        // Under the 0xFFFF prefix, low byte 1 adds Boolean, 2 adds Error and 3 adds no result
        // flag.
        ulong marker = ( result & 0xFFFF0000000000FF );

        if ( marker == 0xFFFF000000000001 )
            returnValue |= XlsWorksheet.TRangeValueType.Boolean;
        else if ( marker == 0xFFFF000000000002 )
            returnValue |= XlsWorksheet.TRangeValueType.Error;
        else if ( marker != 0xFFFF000000000003 )
        {
            // Any other value, e.g. one without the 0xFFFF prefix, is told apart by whether a
            // String record follows: String if so, otherwise Number.
            int cch = dataProvider.ReadInt16( nOffset + 2 );
            int nextOffset = nOffset + 4 + cch;
            bool flag = nextOffset < dataLength;

            if ( flag )
                flag = (TBIFFRecord)dataProvider.ReadInt16( nextOffset ) == TBIFFRecord.String;

            returnValue |= flag ? XlsWorksheet.TRangeValueType.String : XlsWorksheet.TRangeValueType.Number;
        }

        return returnValue;
    }

    public bool IsFormulaRecord( int nOffset )
    {
        bool bFound;

        int dwOffset = FindRecordOffset( nOffset, out bFound );

        if ( !bFound )
            return false;

        TBIFFRecord wErrorRecord = (TBIFFRecord)dataProvider.ReadInt16( dwOffset );
        if ( wErrorRecord == TBIFFRecord.Formula )
            return true;

        return false;
    }

    /// <summary>
    /// Returns true only when the Formula record is directly followed by an Array record.
    /// </summary>
    public bool IsArrayFormula( int nOffset )
    {
        bool bFound;

        int dwOffset = FindRecordOffset( nOffset, out bFound );

        if ( !bFound )
            return false;

        TBIFFRecord wErrorRecord = (TBIFFRecord)dataProvider.ReadInt16( dwOffset );
        if ( wErrorRecord == TBIFFRecord.Formula )
        {
            // The bounds check that follows stops the type read from going past the end of the
            // data.
            dwOffset = SkipRecord( dwOffset );

            if ( dwOffset >= dataLength )
                return false;

            wErrorRecord = (TBIFFRecord)dataProvider.ReadInt16( dwOffset );

            if ( wErrorRecord == TBIFFRecord.Array )
                return true;
        }

        return false;
    }

    /// <summary>
    /// Returns null for codes missing from FormulaUtil.ErrorCodeToName instead of throwing.
    /// </summary>
    internal string GetErrorName( int code )
    {
        IDictionary errorNames = FormulaUtil.ErrorCodeToName;

        if ( !errorNames.Contains( code ) )
            return null;

        return (string)errorNames[code];
    }

    /// <summary>
    /// Binds the reader to its workbook and sheet position; SetWorksheet sets the owning worksheet
    /// separately.
    /// </summary>
    internal void Initialize( XlsWorkbook workbook, int worksheetIndex )
    {
        Workbook = workbook;
        sheetIndex = worksheetIndex;
    }

    internal void SetWorksheet( IInternalWorksheet parent )
    {
        Worksheet = parent;
    }

    /// <summary>
    /// Throws when the offset does not resolve to a record.
    /// </summary>
    [CLSCompliant( false )]
    internal void WriteRecord( int offset, double value, RawRecord go, int p )
    {
        bool bFound;

        int dwOffset = FindRecordOffset( offset, out bFound );

        if ( !bFound )
            throw new ApplicationException( Errors.UnexpectedString );

        // The new number is written into the formula record first, before any following records
        // are touched.
        FormulaRecord4.vjj( dataProvider, dwOffset, nof(), value );

        // Moves dwOffset to the record right after the formula.
        dwOffset += dataProvider.ReadInt16( dwOffset + 2 ) + 4;

        if ( dwOffset < dataLength )
        {
            TBIFFRecord wErrorRecord = (TBIFFRecord)dataProvider.ReadInt16( dwOffset );

            // An Array record may sit between the formula and its String record, so it is stepped
            // over before the String check.
            if ( wErrorRecord == TBIFFRecord.Array )
            {
                dwOffset = SkipRecord( dwOffset );
                wErrorRecord = (TBIFFRecord)dataProvider.ReadInt16( dwOffset );
            }

            // The old string result no longer matches the new numeric value, so its String record
            // is removed.
            if ( wErrorRecord == TBIFFRecord.String )
                RemoveRecord( dwOffset );
        }

        // When go is given, its stored size plus the 4-byte header sets how much room
        // MoveRecordData makes at dwOffset.
        if ( go != null )
        {
            int nStoreSize = go.GetStoreSize( nof() ) + 4;
            MoveRecordData( dwOffset, 0, nStoreSize, (BiffRecordRaw)go, p );
        }
    }

    public ushort RecordSize
    {
        get { return recordSize; }
        // Values above 8190 are rejected with ArgumentOutOfRangeException and the stored size
        // stays unchanged.
        set
        {
            if ( value > 8190 )
            {
                throw new ArgumentOutOfRangeException( Errors.UnexpectedEnum + value );
            }
            recordSize = value;
        }
    }

    public ushort RecordKind
    {
        get { return recordKind; }
        // Any value other than 15 also sets the Shared flag; setting 15 never clears it.
        set
        {
            recordKind = value;

            if ( value != 15 )
                IsShared = true;
        }
    }

    /// <summary>
    /// Kept in the low three bits of flags, so the range is 0 to 7.
    /// </summary>
    public ushort OutlineLevel
    {
        get
        {
            return (ushort)( (int)flags & 7 );
        }
        set
        {
            if ( value > 7 )
            {
                throw new ArgumentOutOfRangeException();
            }

            // Clears the three low bits and ORs in the new level, leaving every other flag bit as
            // it was.
            int ntmp = (int)flags;
            ntmp &= ~7;
            ntmp |= value & 7;
            flags = (RowRecord2.RowFlags)ntmp;
        }
    }

    /// <summary>
    /// This and the other boolean properties below all follow one pattern: the getter tests a
    /// single RowFlags bit and the setter sets or clears only that bit.
    /// </summary>
    public bool IsHidden
    {
        get
        {
            return !( ( flags & RowRecord2.RowFlags.Hidden ) == 0 );
        }
        set
        {
            if ( value )
            {
                flags |= RowRecord2.RowFlags.Hidden;
                return;
            }

            flags &= ~RowRecord2.RowFlags.Hidden;
        }
    }

    public bool IsMerged
    {
        get
        {
            return !( ( flags & RowRecord2.RowFlags.Merged ) == 0 );
        }
        set
        {
            if ( value )
            {
                flags |= RowRecord2.RowFlags.Merged;
                return;
            }

            flags &= ~RowRecord2.RowFlags.Merged;
        }
    }

    public bool IsLocked
    {
        get
        {
            return !( ( flags & RowRecord2.RowFlags.Locked ) == 0 );
        }
        set
        {
            if ( value )
            {
                flags |= RowRecord2.RowFlags.Locked;
                return;
            }

            flags &= ~RowRecord2.RowFlags.Locked;
        }
    }

    public bool IsShared
    {
        get
        {
            return !( ( flags & RowRecord2.RowFlags.Shared ) == 0 );
        }
        set
        {
            if ( value )
            {
                flags |= RowRecord2.RowFlags.Shared;
                return;
            }

            flags &= ~RowRecord2.RowFlags.Shared;
        }
    }

    public bool IsDirty
    {
        get
        {
            return !( ( flags & RowRecord2.RowFlags.Dirty ) == 0 );
        }
        set
        {
            if ( value )
            {
                flags |= RowRecord2.RowFlags.Dirty;
                return;
            }

            flags &= ~RowRecord2.RowFlags.Dirty;
        }
    }

    public bool IsExtended
    {
        get
        {
            return !( ( flags & RowRecord2.RowFlags.Extended ) == 0 );
        }
        set
        {
            if ( value )
            {
                flags |= RowRecord2.RowFlags.Extended;
                return;
            }

            flags &= ~RowRecord2.RowFlags.Extended;
        }
    }

    public bool IsVisible
    {
        get
        {
            return !( ( flags & RowRecord2.RowFlags.Visible ) == 0 );
        }
        set
        {
            if ( value )
            {
                flags |= RowRecord2.RowFlags.Visible;
                return;
            }

            flags &= ~RowRecord2.RowFlags.Visible;
        }
    }
}
