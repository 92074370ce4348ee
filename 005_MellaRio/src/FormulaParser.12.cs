/*
 * Turns a byte-coded formula token stream back into formula text that starts with "=".
 * FormatFormula checks whether the record's bytes point to a shared formula stored with another
 * cell. It then hands either the record's own bytes or the shared record's bytes to
 * FormatTokenStream. FormatTokenStream reads one token code at a time and appends operand text to
 * the builder field, pushing each operand's start offset onto a positions stack; operator tokens
 * pop that stack to splice their text between operands. The builder, tokenLength and endPosition
 * fields are reset at the start of every FormatTokenStream call, so the parser is not meant for
 * overlapping calls.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaParser {
    /// <summary>
    /// Output buffer shared with the decoding helpers; FormatTokenStream replaces it with a fresh
    /// 256-capacity builder on every call, so text from a previous formula never leaks into the
    /// next one.
    /// </summary>
    private StringBuilder builder;
    private SheetCollection2 sheets;
    /// <summary>
    /// Byte count of the token stream being scanned, or 0 when the scan has no declared length.
    /// </summary>
    private int tokenLength;
    /// <summary>
    /// Offset one past the last token byte; 0 means the scan runs to the end of the data array.
    /// </summary>
    private int endPosition;

    internal FormulaParser ( SheetCollection2 A_0 ) {
        builder = new StringBuilder( );
        sheets = A_0;
    }

    /// <summary>
    /// Reads a 1-based 16-bit name index at offset and converts it to 0-based before the lookup, so
    /// a stored index of 1 selects entry 0 and a stored 0 gives -1.
    /// </summary>
    private void AppendNameReference ( byte[] data,int offset ) {
        int index = BitConverter.ToUInt16( data,offset ) - 1;

        builder.Append( sheets.rfn( ).oun( index ).xws( ) );
    }

    /// <summary>
    /// Returns null when the shared formula cannot be found; otherwise returns the text produced by
    /// FormatTokenStream.
    /// </summary>
    internal string FormatFormula ( CellRecord2 record ) {
        int offset;
        byte[] data;
        CellRecord2 shared;
        ushort row;
        byte column;

        // Offset 2 is the first token after the two-byte length prefix that FormatTokenStream also
        // expects at the start of the array.
        offset = 2;
        data = record.sdp( );

        // A first token of 1 marks a reference to a shared formula; FormatTokenStream has no case
        // for code 1 and would return null, so that case is handled here.
        if (data[offset] != 1) {
            return FormatExpression( -1,data,record.sec( ),record.sed( ),false );
        }

        // The shared formula is located by a 16-bit row at offsets 3–4 and a column byte at offset
        // 5.
        row = BitConverter.ToUInt16( data,offset + 1 );
        column = data[offset + 3];
        shared = record.sdv( ).aecj( row,column,false );

        if (shared.sft( ) == null) {
            return null;
        }

        // The shared record's bytes are passed with position and length both -1, so they are also
        // read as length-prefixed; the area flag is the negation of the shared record's abqs
        // value.
        return FormatTokenStream( -1,-1,shared.sft( ).abqt( ),record.sec( ),record.sed( ),!shared.sft( ).abqs( ) );
    }

    /// <summary>
    /// With position -1 the data is read as length-prefixed; with any other position the scan
    /// starts there and has no end limit except the array length.
    /// </summary>
    internal string FormatExpression ( int position,byte[] data,int row,int column,bool areaFlag ) {
        return FormatTokenStream( position,-1,data,row,column,areaFlag );
    }

    /// <summary>
    /// Pops the start offset of the top operand and inserts the operator there, i.e. between the
    /// two operands. Example: after "A1" (start 0) and "B2" (start 2) the stack is [0,2]; "+" goes
    /// in at 2, giving "A1+B2", and [0] is left as the start of the combined operand.
    /// </summary>
    private void InsertOperator ( ArrayList positions,string op ) {
        int start = (int)positions[positions.Count - 1];

        builder.Insert( start,op );
        positions.RemoveAt( positions.Count - 1 );
    }

    /// <summary>
    /// Picks the scan bounds: an explicit length gives end = position + length; length -1 with
    /// position -1 reads a 16-bit count from bytes 0–1 and starts at 2 (count 7 gives end 9);
    /// length -1 with a set position leaves endPosition 0 for an open-ended scan. Returns null on
    /// an unknown token code.
    /// </summary>
    internal string FormatTokenStream ( int position,int length,byte[] data,int row,int column,bool areaFlag ) {
        int key = 9;
        int end;
        int start;
        ArrayList positions;
        byte token;
        string text;
        string sheetName;
        byte count;
        byte[] chars;
        byte value;
        double number;
        ushort integer;
        int index;
        int nameIndex;
        RangeInfo2 range;
        NameReference name;
        ArrayReference array;
        string prefix;

        if (length == -1) {
            if (position != -1) {
                tokenLength = 0;
                endPosition = 0;
            } else {
                position = 2;
                tokenLength = BitConverter.ToUInt16( data,0 );
                endPosition = position + tokenLength;
            }
        } else {
            tokenLength = length;
            endPosition = position + length;
        }

        // The loop tests this copy, so changing endPosition later does not move the limit, but it
        // does switch off the open-ended mode.
        end = endPosition;
        builder = new StringBuilder( 256 );
        positions = new ArrayList( );

        // The stack of operand start offsets in the builder is what lets postfix operators be
        // turned into infix text.
        while (position < data.Length && (endPosition == 0 || position < end)) {
            token = data[position];

            switch (token) {
                case 3:
                    InsertOperator( positions,"+" );
                    position++;
                    break;
                case 4:
                    InsertOperator( positions,"-" );
                    position++;
                    break;
                case 5:
                    InsertOperator( positions,"*" );
                    position++;
                    break;
                case 6:
                    InsertOperator( positions,"/" );
                    position++;
                    break;
                case 7:
                    InsertOperator( positions,"^" );
                    position++;
                    break;
                case 8:
                    InsertOperator( positions,"&" );
                    position++;
                    break;
                case 9:
                    InsertOperator( positions,"<" );
                    position++;
                    break;
                case 10:
                    InsertOperator( positions,RecordTableEnumerator.b( "",key ) );
                    position++;
                    break;
                case 11:
                    InsertOperator( positions,"=" );
                    position++;
                    break;
                case 12:
                    InsertOperator( positions,RecordTableEnumerator.b( "",key ) );
                    position++;
                    break;
                case 13:
                    InsertOperator( positions,">" );
                    position++;
                    break;
                case 14:
                    InsertOperator( positions,RecordTableEnumerator.b( "",key ) );
                    position++;
                    break;
                case 15:
                    InsertOperator( positions,RecordTableEnumerator.b( "",key ) );
                    position++;
                    break;
                case 16:
                    InsertOperator( positions,RecordTableEnumerator.b( "",key ) );
                    position++;
                    break;
                case 17:
                    InsertOperator( positions,RecordTableEnumerator.b( "",key ) );
                    position++;
                    break;
                // These codes insert text before the top operand without popping it, so the
                // operand keeps its start offset.
                case 18:
                case 19:
                    start = (int)positions[positions.Count - 1];
                    builder.Insert( start,RecordTableEnumerator.b( "",key ) );
                    position++;
                    break;
                // Appends text after the current output without touching the stack.
                case 20:
                    builder.Append( RecordTableEnumerator.b( "",key ) );
                    position++;
                    break;
                // Wraps the top operand with text on both sides; its start offset stays on the
                // stack, so the wrapped text counts as one operand.
                case 21:
                    start = (int)positions[positions.Count - 1];
                    builder.Insert( start,RecordTableEnumerator.b( "",key ) );
                    builder.Append( RecordTableEnumerator.b( "",key ) );
                    position++;
                    break;
                // Pushes the current length as an operand start without writing any text.
                case 22:
                    positions.Add( builder.Length );
                    position++;
                    break;
                // String literal: a character count byte, then a flag byte, then the characters. A
                // nonzero flag means 2 bytes per character, so a count of 3 advances past 8 bytes;
                // a zero flag means 1 byte per character, so a count of 3 advances past 5 bytes.
                case 23:
                    position++;
                    count = data[position];

                    if (data[position + 1] != 0) {
                        text = Encoding.Unicode.GetString( data,position + 2,2 * count );
                        position += 2 * count + 2;
                    } else {
                        // Each single byte is widened into the even slot of a two-byte pair,
                        // leaving the odd slot 0, and a zero byte is replaced by 44 before the
                        // pairs are read as UTF-16.
                        chars = new byte[2 * count];

                        for (index = 0; index < 2 * count; index++) {
                            if (index % 2 == 0) {
                                value = data[index / 2 + position + 2];
                                chars[index] = value == 0 ? (byte)44 : value;
                            }
                        }

                        text = Encoding.Unicode.GetString( chars,0,chars.Length );
                        position += count + 2;
                    }

                    positions.Add( builder.Length );
                    builder.Append( "\"" );

                    // Embedded quotes are doubled so the literal stays inside one pair of quotes;
                    // an empty string still gives "".
                    if (text != null && text != "") {
                        text = text.Replace( "\"","\"\"" );
                        builder.Append( text );
                    }

                    builder.Append( "\"" );
                    break;
                // The skipped run may push operand offsets, so SkipTokenRun receives the stack and
                // the position by reference.
                case 25:
                    position++;
                    SkipTokenRun( data,ref position,positions );
                    break;
                case 28:
                    // A one-byte operand is converted by BitPacking.waw; the token takes 2 bytes
                    // in all.
                    positions.Add( builder.Length );
                    position++;
                    builder.Append( BitPacking.waw( data[position] ) );
                    position++;
                    break;
                case 29:
                    position++;
                    positions.Add( builder.Length );

                    // The byte after the code chooses between two texts; the token takes 2 bytes.
                    if (data[position] != 0) {
                        builder.Append( RecordTableEnumerator.b( "",key ) );
                    } else {
                        builder.Append( RecordTableEnumerator.b( "",key ) );
                    }

                    position++;
                    break;
                // Unsigned 16-bit literal printed with invariant digits; the token takes 3 bytes.
                case 30:
                    integer = BitConverter.ToUInt16( data,position + 1 );
                    positions.Add( builder.Length );
                    builder.Append( integer.ToString( CultureInfo.InvariantCulture ) );
                    position += 3;
                    break;
                case 31:
                    number = BitConverter.ToDouble( data,position + 1 );
                    positions.Add( builder.Length );

                    // Values of 1E+21 or more and values whose magnitude is at most 1E-21,
                    // including 0, use the default culture-dependent ToString; all others use a
                    // format string with invariant culture. The token takes 9 bytes.
                    if (number >= 1E+21 || Math.Abs( number ) <= 1E-21) {
                        builder.Append( number.ToString( ) );
                    } else {
                        builder.Append( number.ToString( RecordTableEnumerator.b( "",key ),CultureInfo.InvariantCulture ) );
                    }

                    position += 9;
                    break;
                // Each group of three codes here differs by 32 and shares one handler.
                case 32:
                case 64:
                case 96:
                    // In an open-ended scan this sets endPosition to a nonzero value while the
                    // loop's end stays 0, so the loop stops after this token.
                    if (endPosition == 0) {
                        endPosition = position + 1;
                    }

                    DecodeArrayTokens( data,positions );
                    position += 8;
                    break;
                // The two bytes after the code are read by ParseFormula; the token takes 3 bytes.
                case 33:
                case 65:
                case 97:
                    position++;
                    ParseFormula( data,position,positions );
                    position += 2;
                    break;
                // The token takes 4 bytes; WriteTokens reads the three after the code.
                case 34:
                case 66:
                case 98:
                    position++;
                    WriteTokens( data,position,positions );
                    position += 3;
                    break;
                // The token takes 5 bytes; only the first two after the code hold the name index.
                case 35:
                case 67:
                case 99:
                    positions.Add( builder.Length );
                    position++;
                    AppendNameReference( data,position );
                    position += 4;
                    break;
                // The cell reference sits in the 4 bytes after the code; row and column are passed
                // through to the decoder.
                case 36:
                case 68:
                case 100:
                    positions.Add( builder.Length );
                    position++;
                    builder.Append( DecodeCellReference( data,position,row,column ) );
                    position += 4;
                    break;
                // The area reference takes 8 bytes after the code; the area flag is passed only to
                // this decoder and the sheet-qualified one below.
                case 37:
                case 69:
                case 101:
                    positions.Add( builder.Length );
                    position++;
                    builder.Append( DecodeReference( data,position,row,column,areaFlag ) );
                    position += 8;
                    break;
                // These codes produce no text and no stack entry; their bytes are skipped.
                case 38:
                case 70:
                case 102:
                    position += 7;
                    break;
                case 41:
                case 73:
                case 105:
                    position += 3;
                    break;
                // Appends fixed text for a whole operand and skips the token's other bytes without
                // decoding them.
                case 42:
                case 74:
                case 106:
                    positions.Add( builder.Length );
                    builder.Append( RecordTableEnumerator.b( "",key ) );
                    position += 5;
                    break;
                case 43:
                case 75:
                case 107:
                    positions.Add( builder.Length );
                    builder.Append( RecordTableEnumerator.b( "",key ) );
                    position += 9;
                    break;
                case 44:
                case 76:
                case 108:
                    positions.Add( builder.Length );
                    position++;
                    builder.Append( DecodeRelativeArea( data,position,position + 2,row,column ) );
                    position += 4;
                    break;
                case 45:
                case 77:
                case 109:
                    positions.Add( builder.Length );
                    position++;
                    builder.Append( DecodeAreaReference( data,position,row,column ) );
                    position += 8;
                    break;
                // External name: the first 16-bit value is mapped through rgl().klv to a range
                // index, then a 1-based name index follows. The range is used only when it exists,
                // the index is in bounds and alqe() is false; otherwise the local name list is
                // used.
                case 57:
                case 89:
                case 121:
                    positions.Add( builder.Length );
                    position++;
                    index = BitConverter.ToUInt16( data,position );
                    int rangeIndex = sheets.rgl( ).klv( index );
                    range = null;

                    if (sheets.rge( ) != null && rangeIndex < sheets.rge( ).Count) {
                        range = sheets.rge( ).ahim( rangeIndex );

                        if (range.alqe( )) {
                            range = null;
                        }
                    }

                    position += 2;
                    nameIndex = BitConverter.ToUInt16( data,position );

                    if (range != null) {
                        // A range that fails alqf() stops the whole formula with null.
                        if (!range.alqf( )) {
                            return null;
                        }

                        array = (ArrayReference)range.alpz( )[nameIndex - 1];
                        builder.Append( array.auye( ).ToUpper( ) );
                    } else {
                        name = sheets.rfn( ).oun( nameIndex - 1 );

                        // A name whose xxe() is 0 is written alone; any other value is a 1-based
                        // index of the sheet whose text becomes a prefix.
                        if (name.xxe( ) == 0) {
                            builder.Append( name.xws( ) );
                        } else {
                            prefix = sheets.rgd( name.xxe( ) - 1 ).jvj( );

                            // The prefix is wrapped when it contains certain characters, is
                            // numeric, or SheetNames.pez accepts it.
                            if (prefix.IndexOf( RecordTableEnumerator.b( "",key ) ) != -1
                                || prefix.IndexOf( RecordTableEnumerator.b( "",key ) ) != -1
                                || prefix.IndexOf( RecordTableEnumerator.b( "",key ) ) != -1
                                || WorkbookHelper.IsNumber( prefix )
                                || SheetNames.pez( prefix )) {
                                prefix = RecordTableEnumerator.b( "",key ) + prefix + RecordTableEnumerator.b( "",key );
                            }

                            builder.Append( prefix + RecordTableEnumerator.b( "",key ) + name.xws( ) );
                        }
                    }

                    // Skips the last 4 bytes of the 7 that follow the code, 2 of which were never
                    // read.
                    position += 4;
                    break;
                case 58:
                case 90:
                case 122:
                    positions.Add( builder.Length );
                    position++;
                    index = BitConverter.ToUInt16( data,position );
                    // When the sheet text starts with '#', the cell bytes are skipped and no cell
                    // is written; both paths advance 6 bytes after the code.
                    sheetName = FormulaHelper.auxn( index,sheets,0,null );
                    builder.Append( sheetName );
                    builder.Append( '!' );

                    if (sheetName[0] == '#') {
                        position += 6;
                    } else {
                        position += 2;
                        builder.Append( DecodeCellReference( data,position,row,column ) );
                        position += 4;
                    }

                    break;
                // Same as the sheet-qualified cell above, but with an 8-byte area, so both paths
                // advance 10 bytes after the code.
                case 59:
                case 91:
                case 123:
                    positions.Add( builder.Length );
                    position++;
                    index = BitConverter.ToUInt16( data,position );
                    sheetName = FormulaHelper.auxn( index,sheets,0,null );
                    builder.Append( sheetName );
                    builder.Append( '!' );

                    if (sheetName[0] == '#') {
                        position += 10;
                    } else {
                        position += 2;
                        builder.Append( DecodeReference( data,position,row,column,areaFlag ) );
                        position += 8;
                    }

                    break;
                // Writes only the sheet text and a separator, '!' when the sheet text starts with
                // '#', and skips the 6 bytes after the code without decoding them.
                case 60:
                case 92:
                case 124:
                    positions.Add( builder.Length );
                    position++;
                    index = BitConverter.ToUInt16( data,position );
                    sheetName = FormulaHelper.auxn( index,sheets,0,null );
                    builder.Append( sheetName );

                    if (sheetName[0] == '#') {
                        builder.Append( '!' );
                    } else {
                        builder.Append( RecordTableEnumerator.b( "",key ) );
                    }

                    position += 6;
                    break;
                // Area form of the case above; it skips 10 bytes after the code.
                case 61:
                case 93:
                case 125:
                    positions.Add( builder.Length );
                    position++;
                    index = BitConverter.ToUInt16( data,position );
                    sheetName = FormulaHelper.auxn( index,sheets,0,null );
                    builder.Append( sheetName );

                    if (sheetName[0] == '#') {
                        builder.Append( '!' );
                    } else {
                        builder.Append( RecordTableEnumerator.b( "",key ) );
                    }

                    position += 10;
                    break;
                default:
                    return null;
            }
        }

        // The prefix is added last so the offsets kept on the stack during the scan stay valid.
        builder.Insert( 0,'=' );
        positions = null;
        return builder.ToString( );
    }
}
