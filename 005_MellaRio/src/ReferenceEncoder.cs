/*
 * Turns textual cell references, ranges, defined names and comma-separated reference lists into
 * byte tokens, and checks reference strings and one record layout. EncodeAreaList splits its input
 * on commas and passes each piece to EncodeReferenceToken. That method strips an optional sheet
 * prefix and resolves it through FormulaHelper. It then parses a cell or range with
 * TryParseCellReference, or falls back to a defined-name lookup on the context.
 * TryParseCellReference and IsValidReference share the same character scan, and both rely on
 * TryParseColumnName for the letter part. Most failures come back as false or as a null token with
 * isValid cleared, but bad sheet names and malformed ranges throw SpreadsheetException.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
// ReSharper disable CheckNamespace

internal partial class ReferenceEncoder
{
    /// <summary>
    /// Matches a colon with no backtick directly before or after it. EncodeReferenceToken uses it
    /// twice: the first such colon ends a sheet name, and a colon in the remaining text splits a
    /// range, so "Sheet1:A1:B2" yields sheet Sheet1 and range A1:B2.
    /// </summary>
    private const string SeparatorPattern = @"(?<!\`)\:(?!\`)";

    /// <summary>
    /// Requires byte 0x17 at the offset, followed by a two-byte count, and a length equal to count
    /// * 2 + 3, so count 5 needs length 13. An offset of -1 means the length is read from the first
    /// four bytes and the record starts at byte 4. Any other offset is compared against the whole
    /// array length, not against the bytes after the offset.
    /// </summary>
    internal static bool IsValidRecord( byte[] data, int offset )
    {
        var length = data.Length;

        if ( offset == -1 ) {
            length = BitConverter.ToInt32( data, 0 );
            offset = 4;
        }

        if ( data[offset] != 0x17 ) return false;
        var count = BitConverter.ToUInt16( data, offset + 1 );

        return length == ( count * 2 + 3 );
    }

    /// <summary>
    /// Reads up to three letters as a base-26 number with A as 1, subtracting 65 from each
    /// character, so it expects upper-case input, which both callers supply. Example: "AB" gives 1,
    /// then 1 * 26 + 2 = 28, then 27 after the final decrement. "XFD" gives 16384 - 1 = 16383, the
    /// largest index accepted.
    /// </summary>
    static bool TryParseColumnName( string name, out int column )
    {
        column = 0;

        if ( name == null )
            return false;

        if ( name.Length > 3 )
            return false;

        int index = 0;

        while ( index < name.Length )
        {
            if ( !Char.IsLetter( name[index] ) )
                return false;

            column = column * 26 + name[index] - 65 + 1;

            index++;
        }

        // An empty name leaves column at 0, which is returned as valid; both callers only pass
        // non-empty letter runs.
        if ( column > 0 )
            column--;

        if ( column > 16383 )
            return false;

        return column >= 0;
    }

    /// <summary>
    /// Parses an optional column part followed by an optional row part, each optionally preceded by
    /// '$', into zero-based indices, using -1 for an absent part. Example: "$B12" gives column 1
    /// absolute and row 11 relative. "B" succeeds with rowMissing, "12" succeeds with
    /// columnMissing, and an empty string succeeds with both. The absolute flags are reset on
    /// entry, but the missing flags are written only when parsing succeeds.
    /// </summary>
    internal static bool TryParseCellReference( string reference, out int row, out int column, ref bool rowAbsolute, ref bool columnAbsolute, ref bool columnMissing, ref bool rowMissing )
    {
        row = -1;
        column = -1;
        rowAbsolute = false;
        columnAbsolute = false;
        if ( reference == null ) return false;
        // Upper-casing lets the arithmetic in TryParseColumnName handle lower-case letters too.
        reference = reference.ToUpper();
        char[] chars = reference.ToCharArray();

        int start = 0;
        int index = 0;

        while ( index < chars.Length )
        {
            if ( Char.IsLetter( chars[index] ) ) {
                // A second run of letters, as in "A$B1", is rejected.
                if ( column != -1 ) return false;

                start = index;

                if ( index != 0 && chars[index - 1] == '$' ) columnAbsolute = true;

                while ( index < chars.Length && Char.IsLetter( chars[index] ) ) index++;

                if ( !TryParseColumnName( reference.Substring( start, index - start ), out column ) ) return false;

                // Steps back one so that the loop's index++ lands on the character right after the
                // letters; at the end of the string no step back is needed.
                if ( index != chars.Length ) index--;
            }
            else if ( Char.IsDigit( chars[index] ) ) {
                if ( row != -1 ) return false;

                start = index;

                if ( index != 0 && chars[index - 1] == '$' ) rowAbsolute = true;

                while ( index < chars.Length && Char.IsDigit( chars[index] ) ) index++;

                // Rows are one-based in text and stored zero-based, so "1" becomes 0 and "0"
                // becomes -1, which later reads as a missing row. A digit run too long for int
                // makes int.Parse throw OverflowException.
                row = int.Parse( reference.Substring( start, index - start ) ) - 1;

                if ( row > 1048575 ) return false;

                // The row must end the string, so digits cannot be followed by letters or '$'.
                if ( index != chars.Length ) return false;
            }
            else {
                // Any other character must be a single '$' that is neither the last character nor
                // doubled.
                if ( chars[index] != '$' ) return false;

                if ( index == chars.Length - 1 ) return false;

                if ( index != 0 && chars[index - 1] == '$' ) return false;
            }

            index++;
        }

        rowMissing = ( row == -1 );
        columnMissing = ( column == -1 );

        return true;
    }

    /// <summary>
    /// Runs the same scan as TryParseCellReference without keeping its results, but with one extra
    /// rule: letters may not end the string. So a column alone, such as "B", fails, while a row
    /// alone such as "7" passes, as do "B7" and "$B$7".
    /// </summary>
    public static bool IsValidReference( string reference )
    {
        if ( reference == null )
            return false;

        if ( reference == "" )
            return false;

        reference = reference.ToUpper();
        char[] chars = reference.ToCharArray();

        int start = 0;
        int column = -1;
        int row = -1;
        int index = 0;

        while ( index < chars.Length )
        {
            if ( Char.IsLetter( chars[index] ) ) {
                if ( column != -1 ) return false;

                start = index;

                while ( index < chars.Length && Char.IsLetter( chars[index] ) ) index++;

                if ( !TryParseColumnName( reference.Substring( start, index - start ), out column ) ) return false;

                if ( index == chars.Length ) return false;

                index--;
            }
            else if ( Char.IsDigit( chars[index] ) ) {
                if ( row != -1 ) return false;

                start = index;

                while ( index < chars.Length && Char.IsDigit( chars[index] ) ) index++;

                row = int.Parse( reference.Substring( start, index - start ) ) - 1;

                if ( row > 1048575 ) return false;

                if ( index != chars.Length ) return false;
            }
            else {
                if ( chars[index] != '$' ) return false;

                if ( index == chars.Length - 1 ) return false;

                if ( index != 0 && chars[index - 1] == '$' ) return false;
            }

            index++;
        }

        return true;
    }

    /// <summary>
    /// Each part is trimmed, a leading '=' is dropped from the first part, and every part is
    /// encoded as three-dimensional with names allowed and expanded. The first part that fails
    /// clears isValid and makes the whole result null.
    /// </summary>
    internal static byte[] EncodeAreaList( SheetContext3 context, int sheetIndex, string references, bool addParenthesis, bool allowNames, out bool isValid )
    {
        isValid = true;

        var parts = references.Split( new char[]{','} );

        for ( int k = 0; k < parts.Length; k++ )
        {
            parts[k] = parts[k].Trim();
        }

        if ( parts.Length > 0 && parts[0][0] == '=' ) parts[0] = parts[0].Substring( 1 );

        ArrayList tokens = new ArrayList();

        int size = 0;

        for ( int k = 0; k < parts.Length; k++ ) {
            byte[] token = EncodeReferenceToken( context, sheetIndex, parts[k], true, allowNames, true, out isValid );
            if ( !isValid ) return null;
            tokens.Add( token );
            size += token.Length;
            if ( k > 0 ) size += 1;
        }

        // Layout is byte 0x29, a two-byte size, the tokens, then an optional trailing 0x15. The
        // size counts the token bytes plus one 0x10 byte for each token after the first. For
        // example, three 9-byte tokens give 27 + 2 = 29, so the array is 32 bytes, or 33 with the
        // trailing byte.
        byte[] result = new byte[size + 3 + ( addParenthesis ? 1 : 0 )];
        result[0] = 0x29;

        Array.Copy( BitConverter.GetBytes( (ushort)size ), 0, result, 1, 2 );
        int position = 3;

        for ( int k = 0; k < tokens.Count; k++ ) {
            byte[] token = (byte[])tokens[k];
            Array.Copy( token, 0, result, position, token.Length );
            position += token.Length;

            // The 0x10 byte is written after each token from the second on, giving the order t0 t1
            // 0x10 t2 0x10 rather than placing it between tokens.
            if ( k > 0 ) {
                result[position] = 0x10;
                position++;
            }
        }

        if ( addParenthesis ) result[position] = 0x15;

        return result;
    }

    /// <summary>
    /// Without a sheet prefix, the book index and extern-sheet index come from the context for the
    /// given sheetIndex. Text without a range colon becomes a cell token, or a defined-name token
    /// if it is not a full cell reference. Text with a range colon becomes an area token. Setting
    /// threeDimensional forces the longer forms that carry the extern-sheet index.
    /// </summary>
    internal static byte[] EncodeReferenceToken( SheetContext3 context, int sheetIndex, string reference, bool threeDimensional, bool allowNames, bool expandNames, out bool isValid )
    {
        int resolvedSheetIndex = -1;
        int externSheetIndex = -1;
        int bookIndex = -1;

        isValid = true;

        if ( reference[0] == '=' ) reference = reference.Substring( 1 );

        Match sheetMatch = new Regex( SeparatorPattern ).Match( reference );
        bool hasSheet = false;

        if ( sheetMatch.Success ) {
            hasSheet = true;
            string sheetName = reference.Substring( 0, sheetMatch.Index ).Trim();

            // Quotes are stripped only when the name both starts and ends with one, and a quoted
            // empty name throws.
            if ( sheetName[0] == '\'' && sheetName[sheetName.Length - 1] == '\'' ) {
                sheetName = sheetName.Substring( 1, sheetName.Length - 2 );

                if ( sheetName == null || sheetName == "" ) throw new SpreadsheetException( ErrorCode.InvalidSheetName, GetErrorMessage() );
            }

            // The result is read as extern-sheet index, book index and sheet index, and -1 for the
            // extern index is treated as an invalid sheet name.
            int[] resolved = FormulaHelper.ResolveReference( context, sheetName );
            externSheetIndex = resolved[0];
            bookIndex = resolved[1];
            resolvedSheetIndex = resolved[2];

            if ( externSheetIndex == -1 ) throw new SpreadsheetException( ErrorCode.InvalidSheetName, GetErrorMessage() );

            // From here on, the resolved sheet replaces the caller's sheetIndex, and only the text
            // after the colon is parsed.
            sheetIndex = resolvedSheetIndex;
            reference = reference.Substring( sheetMatch.Index + 1 ).Trim();
        }
        else {
            bookIndex = context.tcm();
            externSheetIndex = context.tci().mdq( context.tcm(), sheetIndex );
        }

        Match rangeMatch = new Regex( SeparatorPattern ).Match( reference );

        byte[] token = null;

        if ( !rangeMatch.Success ) {
            int row = 0;
            int column = 0;
            bool columnMissing = false;
            bool rowMissing = false;
            bool rowAbsolute = false;
            bool columnAbsolute = false;

            bool parsed = TryParseCellReference( reference, out row, out column, ref rowAbsolute, ref columnAbsolute, ref columnMissing, ref rowMissing );

            // Only a reference with both a column and a row is encoded as a cell. Partial
            // references such as "B" or "7", and anything unparsable, fall through to the name
            // lookup below.
            if ( parsed && !columnMissing && !rowMissing ) {
                if ( hasSheet || threeDimensional ) {
                    // Nine bytes: marker, two-byte extern index, four-byte row at 3, two-byte
                    // column at 7. The seven-byte form below drops the extern index and moves the
                    // row to byte 1 and the column to byte 5.
                    token = new byte[9];
                    token[0] = 0x3a;
                    Array.Copy( BitConverter.GetBytes( (ushort)externSheetIndex ), 0, token, 1, 2 );

                    FormulaRefCodec.WriteInt32Field( token, 3, row, 0, rowAbsolute, false );
                    FormulaRefCodec.WriteInt16Relative( token, 7, column, 0, columnAbsolute, false );
                    return token;
                }

                token = new byte[7];
                token[0] = 0x24;

                FormulaRefCodec.WriteInt32Field( token, 1, row, 0, rowAbsolute, false );
                FormulaRefCodec.WriteInt16Relative( token, 5, column, 0, columnAbsolute, false );
                return token;
            }

            if ( !allowNames ) {
                isValid = false;
                return null;
            }

            // A leading quote is assumed to pair with a final one, so both end characters are
            // removed.
            if ( reference.Length > 0 && reference[0] == '\'' ) {
                reference = reference.Substring( 1, reference.Length - 2 );
            }

            // A name whose book index differs from context.tcm() is encoded by ModernEncoder.mag
            // instead of the lookup below.
            if ( bookIndex != context.tcm() ) {
                token = ModernEncoder.mag( context, bookIndex, externSheetIndex, sheetIndex, reference, OperandKind.Reference, default( ReferenceKind ) );
                return token;
            }

            // When no sheet was written, the lookup receives -1 instead of the caller's sheet
            // index.
            sheetIndex = hasSheet ? sheetIndex : -1;

            int nameIndex = context.tbi().qoy( reference, sheetIndex );

            if ( nameIndex == -1 ) {
                isValid = false;
                return null;
            }

            AreaReference name = context.tbi().qoz( nameIndex );
            CellRange2 range = name.aaeo();

            if ( range == null ) {
                isValid = false;
                return null;
            }

            if ( hasSheet ) {
                token = new byte[7];
                token[0] = 0x39;
                Array.Copy( BitConverter.GetBytes( (ushort)externSheetIndex ), 0, token, 1, 2 );
                // Name indices are stored one-based, so index 0 is written as 1; the five-byte
                // form below does the same.
                Array.Copy( BitConverter.GetBytes( (ushort)( nameIndex + 1 ) ), 0, token, 3, 2 );
                return token;
            }

            // With expandNames set, the bytes from aael are returned in place of a reference to
            // the name; EncodeAreaList always sets it.
            if ( expandNames ) {
                token = name.aael();
                return token;
            }

            token = new byte[5];
            token[0] = 0x23;
            Array.Copy( BitConverter.GetBytes( (ushort)( nameIndex + 1 ) ), 0, token, 1, 2 );
            return token;
        }

        int firstRow = 0;
        int firstColumn = 0;
        bool firstColumnMissing = false;
        bool firstRowMissing = false;
        bool firstRowAbsolute = false;
        bool firstColumnAbsolute = false;

        int lastRow = 0;
        int lastColumn = 0;
        bool lastColumnMissing = false;
        bool lastRowMissing = false;
        bool lastRowAbsolute = false;
        bool lastColumnAbsolute = false;

        // Both ends are parsed separately and must agree on which parts are missing, so "A:C" and
        // "1:3" pass while "A1:C" and "A:3" throw.
        var first = reference.Substring( 0, rangeMatch.Index ).Trim();
        var last = reference.Substring( rangeMatch.Index + 1 ).Trim();

        if ( !TryParseCellReference( first, out firstRow, out firstColumn, ref firstRowAbsolute, ref firstColumnAbsolute, ref firstColumnMissing, ref firstRowMissing ) )
            throw new SpreadsheetException( ErrorCode.InvalidRange, GetErrorMessage() );

        if ( !TryParseCellReference( last, out lastRow, out lastColumn, ref lastRowAbsolute, ref lastColumnAbsolute, ref lastColumnMissing, ref lastRowMissing ) )
            throw new SpreadsheetException( ErrorCode.InvalidRange, GetErrorMessage() );

        if ( firstColumnMissing != lastColumnMissing || firstRowMissing != lastRowMissing )
            throw new SpreadsheetException( ErrorCode.InvalidRange, GetErrorMessage() );

        int offset = 1;

        // After the marker, and after the extern index in the 15-byte form, the layout is: first
        // row at offset, last row at offset + 4, first column at offset + 8, last column at offset
        // + 10.
        if ( hasSheet || threeDimensional ) {
            token = new byte[15];
            token[0] = 0x3b;

            Array.Copy( BitConverter.GetBytes( (ushort)externSheetIndex ), 0, token, 1, 2 );
            offset = 3;
        }
        else {
            token = new byte[13];
            token[0] = 0x25;
        }

        // A row-only range such as "1:3" is widened to every column. The last column is set to
        // 16383, and the first column bytes stay zero from the array's creation.
        if ( firstColumnMissing ) {
            FormulaRefCodec.WriteInt32Field( token, offset, firstRow, 0, firstRowAbsolute, false );
            FormulaRefCodec.WriteInt32Field( token, offset + 4, lastRow, 0, lastRowAbsolute, false );
            FormulaRefCodec.WriteInt16Relative( token, offset + 10, 16383, 0, lastColumnAbsolute, false );
        }
        else if ( firstRowMissing ) {
            FormulaRefCodec.WriteInt32Field( token, offset + 4, 1048575, 0, lastRowAbsolute, false );
            FormulaRefCodec.WriteInt16Relative( token, offset + 8, firstColumn, 0, firstColumnAbsolute, false );
            FormulaRefCodec.WriteInt16Relative( token, offset + 10, lastColumn, 0, lastColumnAbsolute, false );
        }
        else {
            FormulaRefCodec.WriteInt32Field( token, offset, firstRow, 0, firstRowAbsolute, false );
            FormulaRefCodec.WriteInt32Field( token, offset + 4, lastRow, 0, lastRowAbsolute, false );
            FormulaRefCodec.WriteInt16Relative( token, offset + 8, firstColumn, 0, firstColumnAbsolute, false );
            FormulaRefCodec.WriteInt16Relative( token, offset + 10, lastColumn, 0, lastColumnAbsolute, false );
        }

        return token;
    }

    /// <summary>
    /// Every SpreadsheetException thrown in this file takes its message from this one call.
    /// </summary>
    private static string GetErrorMessage()
    {
        return spr834.qnu( "\u00dd\u00d8\u00dd\u00dd\u00d9\u00da\u00d2\u00d3\u00da\u00da\u00d8\u00d9\u00d5\u00d0\u00da\u00d6\u00d3\u00d6\u00dc\u00dc\u00dd\u00db\u00d9\u00d2\u00db\u00d7\u00db\u00d1\u00d5" );
    }
}
