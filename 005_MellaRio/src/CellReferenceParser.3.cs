/*
 * Turns parsed pieces of a formula into byte tokens: 3D area references built from a sheet name
 * and two cells, function-call tokens with fixed or variable argument counts, and external-name
 * tokens. The two area encoders resolve the sheet name through CellValueHelper.ResolveReference,
 * parse both cells with TryParseCellReference and fill a 15-byte token whose first byte comes from
 * the operand class. When the two cells cannot form one area, they encode each cell through
 * EncodeReference2 instead and join the results. The function encoders pass a new array to qqp
 * before writing bytes through qqq(). WriteSheetName can add blocks and names to formulaContext.
 */
using System;


internal partial class CellReferenceParser
{
    /// <summary>
    /// Encodes a 3D area reference between two cells of the referenced sheet
    /// </summary>
    /// <param name="books">token writer</param>
    /// <param name="j">sheet reference</param>
    /// <param name="bookId">first cell of the range</param>
    /// <param name="sheet1">second cell of the range</param>
    /// <param name="style">operand class of the token</param>
    /// <returns>the bytes of the 3D area reference</returns>
    private byte[] EncodeNamedRef(ByteWriter3 books, string j, string bookId, string sheet1, CellFormat8 style)
    {
        byte[] b;
        try
        {
            // The sheet text is unquoted before lookup, so a quoted and an unquoted spelling of
            // the same name resolve alike.
            j = UnquoteText(j);
            int[] ixti = CellValueHelper.ResolveReference(formulaContext, j);
            // Only the first element of the resolved pair is used; it becomes the sheet index
            // stored in bytes 1-2.
            int ix = ixti[0];
            // Layout of the 15 bytes: byte 0 holds the token kind, bytes 1-2 the sheet index, rows
            // go at offsets 3 and 7, columns at 11 and 13, and the relative flags are ORed into
            // bytes 12 and 14. For example, ix = 3 puts 3 into bytes 1-2 as a ushort.
            b = new byte[15];
            Array.Copy(BitConverter.GetBytes((ushort)ix), 0, b, 1, 2);

            #region Check the Cell or Cell Range is Relative or Absolute References
            // These flags are filled by TryParseCellReference through ref parameters; all start
            // false so a cell the parser leaves alone counts as absolute and single-shaped.
            bool IRowRel1 = false;
            bool IColRel1 = false;
            bool ARot1 = false;
            bool ACot1 = false;
            bool IRowRel2 = false;
            bool IColRel2 = false;
            bool ARot2 = false;
            bool ACot2 = false;
            #endregion
            // A style outside the three listed cases leaves byte 0 at zero.
            switch (style)
            {
                case CellFormat8.Reference:
                    b[0] = 0x3B;
                    break;
                case CellFormat8.Value:
                    b[0] = 0x5B;
                    break;
                case CellFormat8.Array:
                    b[0] = 0x7B;
                    break;
            }
            try
            {
                int row1, col1, row2, col2;
                // Both cells are parsed before any field is written, because the shape flags of
                // both are needed to choose a layout.
                bool isCellRel = TryParseCellReference(bookId, out row1, out col1, true, ref IRowRel1, ref IColRel1, ref ARot1, ref ACot1);
                bool isCellRange = TryParseCellReference(sheet1, out row2, out col2, true, ref IRowRel2, ref IColRel2, ref ARot2, ref ACot2);
                // Falls back when either cell fails to parse or the two cells differ in shape; for
                // example, ARot1 true with ARot2 false encodes each cell on its own and joins
                // them.
                if (!isCellRel || !isCellRange || ARot1 != ARot2 || ACot1 != ACot2)//Convert the relation of formula
                {
                    // Array keeps its class, while Value and any other class are forced to
                    // Reference for the two single-cell encodings.
                    if (style != CellFormat8.Array)
                    {
                        style = CellFormat8.Reference;
                    }
                    // Each cell text is handed to the writer through qqq, qqp is cleared with
                    // null, and the value qqp() then returns is what EncodeReference2 encodes.
                    books.qqq(bookId);
                    books.qqp((byte[])null);
                    byte[] cellbook = EncodeReference2(books, books.qqp(), style);

                    books.qqq(sheet1);
                    books.qqp((byte[])null);
                    byte[] cellsheet = EncodeReference2(books, books.qqp(), style);

                    // The result is first cell bytes, then second cell bytes, then one trailing
                    // 0x11 byte, replacing the 15-byte buffer built above.
                    b = new byte[cellbook.Length + cellsheet.Length + 1];
                    Array.Copy(cellbook, 0, b, 0, cellbook.Length);
                    Array.Copy(cellsheet, 0, b, cellbook.Length, cellsheet.Length);
                    b[b.Length - 1] = 0x11;
                    return b;
                }

                // Row-only layout: bytes 11-12 stay zero and bytes 13-14 take the low two bytes of
                // 0x3fff, so only row flags are set.
                if (ARot1)
                {
                    ValueCodec2.anrx(b, 3, row1, firstOffset, IRowRel1, IsRelativeContext());//Set first row
                    ValueCodec2.anrx(b, 7, row2, firstOffset, IRowRel2, IsRelativeContext());//Set last row
                    Array.Copy(BitConverter.GetBytes(0x3fff), 0, b, 13, 2);

                    // 0x80 in byte 12 or 14 is set only when the matching row was parsed as not
                    // relative.
                    if (!IRowRel1)
                    {
                        b[12] |= 0x80;
                    }
                    if (!IRowRel2)
                    {
                        b[14] |= 0x80;
                    }
                }
                else if (ACot1)
                {
                    // Column-only layout: bytes 3-6 stay zero and bytes 7-10 take 0xfffff, so only
                    // column flags are set.
                    Array.Copy(BitConverter.GetBytes((uint)0xfffff), 0, b, 7, 4);
                    ValueCodec2.anrv(b, 11, col1, secondOffset, IColRel1, IsRelativeContext());//Set first column
                    ValueCodec2.anrv(b, 13, col2, secondOffset, IColRel2, IsRelativeContext());//Set last column

                    // 0x40 in byte 12 or 14 is set only when the matching column was parsed as not
                    // relative.
                    if (!IColRel1)
                    {
                        b[12] |= 0x40;
                    }
                    if (!IColRel2)
                    {
                        b[14] |= 0x40;
                    }
                }
                else
                {
                    // Full area: both rows and both columns are written, and each of the four
                    // flags is added on its own.
                    ValueCodec2.anrx(b, 3, row1, firstOffset, IRowRel1, IsRelativeContext());//Set first row
                    ValueCodec2.anrx(b, 7, row2, firstOffset, IRowRel2, IsRelativeContext());//Set last row
                    ValueCodec2.anrv(b, 11, col1, secondOffset, IColRel1, IsRelativeContext());//Set first column
                    ValueCodec2.anrv(b, 13, col2, secondOffset, IColRel2, IsRelativeContext());//Set last column

                    if (!IRowRel1)
                    {
                        b[12] |= 0x80;
                    }
                    if (!IColRel1)
                    {
                        b[12] |= 0x40;
                    }
                    if (!IRowRel2)
                    {
                        b[14] |= 0x80;
                    }
                    if (!IColRel2)
                    {
                        b[14] |= 0x40;
                    }
                }
            }
            catch (System.Exception)
            { throw new FormulaException(ErrorCode3.rlutil_aaformula_degenerateeval_for_range, ErrorMessage); }
        }
        catch (System.Exception)
        { throw new FormulaException(ErrorCode3.rlutil_aaformula_degenerateeval_for_range, ErrorMessage); }
        // Any exception above, including a FormulaException from the inner block, leaves as a
        // FormulaException with the same error code.
        return b;
    }

    ///<summary>
    ///Encodes a 3D area reference whose first cell carries the sheet name in front of the separator
    /// </summary>
    /// <param name="books">token writer</param>
    /// <param name="ssheet1">sheet-qualified first cell</param>
    /// <param name="ssheet2">second cell</param>
    /// <param name="i">position of the separator between sheet name and cell</param>
    /// <param name="style">operand class of the token</param>
    /// <returns>returns the bytes of the 3D area reference</returns>
    private byte[] EncodeSubstring(ByteWriter3 books, string ssheet1, string ssheet2, int i, CellFormat8 style)
    {
        // When the second cell text contains the string produced by RecordTableEnumerator.b, both
        // texts are encoded on their own as Reference operands whatever style is, and the whole of
        // ssheet1, sheet prefix included, goes to EncodeReference2.
        if (!(ssheet2.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0040\u003d\u0057\u0071\u0070\u0077", 3)) == -1))
        {
            byte[] part1 = this.EncodeReference2(books, ssheet1, CellFormat8.Reference);
            byte[] part2 = this.EncodeReference2(books, ssheet2, CellFormat8.Reference);
            byte[] bytes = new byte[part1.Length + part2.Length + 1];
            Array.Copy(part1, bytes, part1.Length);
            Array.Copy(part2, 0, bytes, part1.Length, part2.Length);
            bytes[bytes.Length - 1] = 0x11;
            return bytes;
        }
        // index2 becomes the position of the first block whose andd() is true, or stays 0 when
        // none matches or the list is null or empty.
        int index2 = 0;
        if (formulaContext.sro() != null && formulaContext.sro().Count != 0)
        {
            for (int bookPos = 0; bookPos < formulaContext.sro().Count; bookPos++)
            {
                CellBlock3 book = formulaContext.sro().aiuq(bookPos);
                if (book.andd())
                {
                    index2 = bookPos;
                    break;
                }
            }
        }

        byte[] byt;
        try
        {
            // Everything before the separator is the sheet name; for "Sheet2!A1" with i = 6 this
            // gives "Sheet2" here and "A1" after the Substring below.
            string bookIndex = ssheet1.Substring(0, i);
            bookIndex = UnquoteText(bookIndex);
            int[] ixti = CellValueHelper.ResolveReference(formulaContext, bookIndex);
            int localBook = ixti[0];
            // A name that does not resolve falls back to an index from srz().lwd built on the
            // block found above.
            if (localBook == -1)
            {
                localBook = formulaContext.srz().lwd(index2, -1);
            }

            byt = new byte[15];
            Array.Copy(BitConverter.GetBytes((ushort)localBook), 0, byt, 1, 2);
            // From here ssheet1 holds only the cell part, which is what TryParseCellReference and
            // the fallback encode.
            ssheet1 = ssheet1.Substring(i + 1);

            #region  Check the Cell or Cell Range is Relative or Absolute References
            bool IRowRel1 = false;
            bool IColRel1 = false;
            bool ARot1 = false;
            bool ACot1 = false;
            bool IRowRel2 = false;
            bool IColRel2 = false;
            bool ARot2 = false;
            bool ACot2 = false;
            #endregion

            try
            {
                int row1, col1, row2, col2;
                bool bo = TryParseCellReference(ssheet1, out row1, out col1, true, ref IRowRel1, ref IColRel1, ref ARot1, ref ACot1);
                bool bdo = TryParseCellReference(ssheet2, out row2, out col2, true, ref IRowRel2, ref IColRel2, ref ARot2, ref ACot2);

                // Same fallback as in EncodeNamedRef: a failed parse or a shape mismatch returns
                // two single-cell encodings joined by 0x11, and the style byte below is never
                // written.
                if (!bo || !bdo || ARot1 != ARot2 || ACot1 != ACot2)
                {
                    if (style != CellFormat8.Array)
                    {
                        style = CellFormat8.Reference;
                    }
                    books.qqq(ssheet1);
                    books.qqp((byte[])null);
                    byte[] cellbook = this.EncodeReference2(books, books.qqp(), style);

                    books.qqq(ssheet2);
                    books.qqp((byte[])null);
                    byte[] cellsheet = this.EncodeReference2(books, books.qqp(), style);

                    byt = new byte[cellbook.Length + cellsheet.Length + 1];
                    Array.Copy(cellbook, 0, byt, 0, cellbook.Length);
                    Array.Copy(cellsheet, 0, byt, cellbook.Length, cellsheet.Length);
                    byt[byt.Length - 1] = 0x11;
                    return byt;
                }

                // Rows, columns and flags are laid out the same way as in EncodeNamedRef for each
                // of the three shapes.
                if (ARot1)
                {
                    ValueCodec2.anrx(byt, 3, row1, firstOffset, IRowRel1, IsRelativeContext());//Set first row
                    ValueCodec2.anrx(byt, 7, row2, firstOffset, IRowRel2, IsRelativeContext());//Set last row

                    Array.Copy(BitConverter.GetBytes(0x3fff), 0, byt, 13, 2);

                    if (!IRowRel1)
                    {
                        byt[0x0c] = (byte)(byt[0x0c] | 0x80);
                    }
                    if (!IRowRel2)
                    {
                        byt[0x0e] = (byte)(byt[0x0e] | 0x80);
                    }
                }
                else if (ACot1)
                {
                    Array.Copy(BitConverter.GetBytes((uint)0xfffff), 0, byt, 7, 4);
                    ValueCodec2.anrv(byt, 11, col1, secondOffset, IColRel1, IsRelativeContext());//Set first column
                    ValueCodec2.anrv(byt, 13, col2, secondOffset, IColRel2, IsRelativeContext());//Set last column

                    if (!IColRel1)
                    {
                        byt[0x0c] = (byte)(byt[0x0c] | 0x40);
                    }
                    if (!IColRel2)
                    {
                        byt[0x0e] = (byte)(byt[0x0e] | 0x40);
                    }
                }
                else
                {
                    ValueCodec2.anrx(byt, 3, row1, firstOffset, IRowRel1, IsRelativeContext());//Set first row
                    ValueCodec2.anrx(byt, 7, row2, firstOffset, IRowRel2, IsRelativeContext());//Set last row
                    ValueCodec2.anrv(byt, 11, col1, secondOffset, IColRel1, IsRelativeContext());//Set first column
                    ValueCodec2.anrv(byt, 13, col2, secondOffset, IColRel2, IsRelativeContext());//Set last column

                    if (!IRowRel1)
                    {
                        byt[0x0c] = (byte)(byt[0x0c] | 0x80);
                    }
                    if (!IColRel1)
                    {
                        byt[0x0c] = (byte)(byt[0x0c] | 0x40);
                    }
                    if (!IRowRel2)
                    {
                        byt[0x0e] = (byte)(byt[0x0e] | 0x80);
                    }
                    if (!IColRel2)
                    {
                        byt[0x0e] = (byte)(byt[0x0e] | 0x40);
                    }
                }
            }

            catch (System.Exception)
            { throw new FormulaException(ErrorCode3.rlutil_aaformula_degenerateeval_for_range, ErrorMessage); }

            // Here the token kind is written after the fields rather than before; a style outside
            // the three cases leaves byte 0 at zero.
            switch (style)
            {
                case CellFormat8.Reference:
                    byt[0] = 0x3b;
                    break;
                case CellFormat8.Value:
                    byt[0] = 0x5b;
                    break;
                case CellFormat8.Array:
                    byt[0] = 0x7b;
                    break;
            }
        }
        catch (System.Exception)
        { throw new FormulaException(ErrorCode3.rlutil_aaformula_degenerateeval_for_range, ErrorMessage); }
        return byt;
    }

    /// <summary>
    /// Fills the variable-argument function token with the number of arguments
    /// </summary>
    /// <param name="books">token writer</param>
    /// <param name="style">operand class of the token</param>
    private CellFormat8[] PrepareFormat(ByteWriter3 books, CellFormat8 style)
    {
        // A null or empty argument list takes the else branch and writes a different 4-byte token
        // with 0x19 and 0x10.
        if (books.qqs() != null && books.qqs().Count != 0)
        {
            // The argument count has to fit in the single byte 1, so more than 255 arguments is
            // rejected.
            if (books.qqs().Count > 255)
            {
                throw new FormulaException(ErrorCode3.rlutil_aaformula_degenerateeval_for_range, ErrorMessage);
            }
            books.qqp(new byte[4]);
            // Array class gives 0x62 and every other class 0x42; byte 2 is fixed at 0x04 and byte
            // 3 stays zero.
            switch (style)
            {
                case CellFormat8.Array:
                    books.qqq()[0] = 0x62;
                    break;
                default:
                    books.qqq()[0] = 0x42;
                    break;
            }
            books.qqq()[1] = (byte)(books.qqs().Count);
            books.qqq()[2] = 0x04;
        }
        else
        {
            books.qqp(new byte[4]);
            books.qqq()[0] = 0x19;
            books.qqq()[1] = 0x10;
        }
        return ParsedToken.ajkt;
    }

    #region /extension XTIns sheetName
    /// <summary>
    /// Fills the variable-argument function token with its argument count and function index
    /// </summary>
    private CellFormat8[] EncodeCellIndex(ByteWriter3 tokens, ushort i, CellFormat8 formulaStyle, CalcFlags flags)
    {
        // Four bytes: class byte, argument count in byte 1, and the function index i in bytes 2-3.
        tokens.qqp(new byte[4]);
        switch (formulaStyle)
        {
            case CellFormat8.Reference:
                tokens.qqq()[0] = 0x22;
                break;
            case CellFormat8.Value:
                tokens.qqq()[0] = 0x42;
                break;
            case CellFormat8.Array:
                tokens.qqq()[0] = 0x62;
                break;
        }
        // With no argument list, byte 1 stays zero.
        if (tokens.qqs() != null && tokens.qqs().Count != 0)
        {
            tokens.qqq()[1] = (byte)tokens.qqs().Count;
        }
        System.Array.Copy(BitConverter.GetBytes(i), 0, tokens.qqq(), 0x2, 2);
        // The returned array comes from CellValueHelper.BuildErrorTypeRow for the same index and
        // flags.
        return CellValueHelper.BuildErrorTypeRow(i, flags);
    }
    /// <summary>
    /// Fills the fixed-argument function token with its function index
    /// </summary>
    private CellFormat8[] EncodeCellReference(ByteWriter3 pls, ushort i, CellFormat8 d, CalcFlags e)
    {
        // Three bytes: class byte followed by the function index in bytes 1-2.
        pls.qqp(new byte[3]);
        // In a relative context the class byte is always 0x21, whatever operand class d asks for.
        if (IsRelativeContext())
        {
            pls.qqq()[0] = 0x21;
        }
        else
        {
            switch (d)
            {
                case CellFormat8.Reference:
                    pls.qqq()[0] = 0x21;
                    break;
                case CellFormat8.Value:
                    // A Value request becomes 0x61 only when MapToErrorType reports Array for this
                    // function and qqr() is not null; otherwise it is 0x41.
                    if (CellValueHelper.MapToErrorType(i, e) == CellFormat8.Array && pls.qqr() != null)
                    {
                        pls.qqq()[0] = 0x61;
                    }
                    else
                    {
                        pls.qqq()[0] = 0x41;
                    }
                    break;
                case CellFormat8.Array:
                    pls.qqq()[0] = 0x61;
                    break;
            }
        }
        System.Array.Copy(BitConverter.GetBytes(i), 0, pls.qqq(), 0x1, 2);
        return CellValueHelper.BuildErrorTypeRow(i, e);
    }
    /// <summary>
    /// Writes an external name token, adding the SupBook and the name when they are missing.
    /// </summary>
    private void WriteSheetName(ByteWriter3 pls, string c, CellFormat8 e)
    {
        int bookIndex = -1;//holds the index of the SupBook
        int xt = -1;//holds the reference to Xti
        int sb = -1;//holds the index of the name within the SupBook

        BlockList g = formulaContext.sro();
        string internalSheetName = c;

        bool boo = false;
        bool found = false;
        CellBlock3 s = null;
        // Picks the first block whose ande() is true; when none matches, boo stays false and a new
        // block is created below.
        for (int rectIndex = 0; rectIndex < g.Count; rectIndex++)
        {
            s = g.aiuq(rectIndex);

            if (s.ande())
            {
                bookIndex = rectIndex;
                boo = true;
                break;
            }
        }

        //if true the existing sup book is used, otherwise a new sup book record is created.
        if (boo)
        {
            // The existing block position yields the reference through srz().lwe.
            xt = formulaContext.srz().lwe(bookIndex, 0xfffe, 0xfffe);
            for (int i = 0; i < s.ancy().Count; i++)
            {
                DefinedName sn = (DefinedName)s.ancy()[i];
                // Names are compared after ToUpper on both sides, so the match ignores letter
                // case.
                if (sn.awle().ToUpper() == internalSheetName.ToUpper())
                {
                    // sb is 1-based; a match at position 2 gives sb = 3.
                    sb = i + 0x0001;
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                DefinedName name = new DefinedName(s);
                name.awky(internalSheetName, true);
                s.ancy().Add(name);
                // A name added at the end gets the new count, which is its 1-based position.
                sb = s.ancy().Count;
            }
        }
        else
        {
            // The new block is of kind AddIn and starts with this one name, so sb is 1.
            s = new CellBlock3();//creates new supbook
            s.ancx(BlockKind.AddIn);
            DefinedName n = new DefinedName(s);
            n.awky(internalSheetName, true);
            s.ancy().Add(n);

            sb = 0x1;

            formulaContext.sro().aiur(s);

            // The new block is last in the list, so its position is Count - 1 at this point, after
            // aiur has added it.
            xt = formulaContext.srz().lwd((ushort)(formulaContext.sro().Count - 0x1), (ushort)0xfffe, (ushort)0xfffe);
        }
        // Seven bytes: class byte, reference in bytes 1-2, name position in bytes 3-4, and bytes
        // 5-6 left zero; an unknown class leaves byte 0 at zero.
        byte[] r = new byte[7];
        Array.Copy(BitConverter.GetBytes((ushort)xt), 0, r, 0x1, 2);
        Array.Copy(BitConverter.GetBytes((ushort)sb), 0, r, 0x3, 2);

        CellFormat8 i2 = e;
        switch (i2)
        {
            case CellFormat8.Reference:
                r[0] = 0x39;
                break;
            case CellFormat8.Value:
                r[0] = 0x59;
                break;
            case CellFormat8.Array:
                r[0] = 0x79;
                break;
        }
        // The node kind goes to qqp before the token bytes.
        pls.qqp(NodeKind.ExternalName);
        pls.qqp(r);
    }
    #endregion /extension XTIns sheetName
}
