/// <summary>
/// Reads a 14-byte formula token from a shared byte buffer and resolves it against the workbook's
/// record tables. ParseRecord turns the token into an AreaReferenceToken, or into the error operand
/// rqr when any check fails. AppendTo runs the same checks and writes the token as text instead.
/// The steps are: resolve the book and sheet from the index at +2, look up a FormulaRecord by the
/// index at +6, then shape the rows and columns from the flags at +4. Both Evaluate overloads
/// delegate to ParseRecord's result.
/// </summary>
internal class FormulaTokenReader : ByteSegment
{
    /// <summary>
    /// The base gets a fixed length of 14 bytes, enough for every field read below: the index at
    /// +2, flags at +4, record index at +6 and the two column offsets at +10 and +12.
    /// </summary>
    public FormulaTokenReader(byte[] salBuffer, int iRecordPos)
        : base(salBuffer, iRecordPos, 14)
    {
    }

    /// <summary>
    /// Returns the enum's default value whatever the context holds.
    /// </summary>
    public override EvalMode ResolveEmpty(EvalContext gr)
    {
        return default(EvalMode);
    }

    public override EvalResult2 ParseRecord(EvalContext ou)
    {
        byte[] salBuffer = GetData();
        int iRecordPos = GetOffset();
        RecordTable workbook = ou.fmq();
        // wXti is resolved twice through rdt(): kjw gives the book index and kjv the sheet index;
        // the book must equal rdx() and the sheet must be non-negative and not above Count, or rqr
        // is returned.
        int wXti = System.BitConverter.ToUInt16(salBuffer, iRecordPos + 2);
        int bookIndex = workbook.rdt().kjw(wXti);
        int sheetIndex = workbook.rdt().kjv(wXti);
        if (bookIndex != workbook.rdx())
        {
            return ConstantOperand.rqr;
        }
        if (sheetIndex < 0)
        {
            return ConstantOperand.rqr;
        }
        if (sheetIndex > workbook.Count)
        {
            return ConstantOperand.rqr;
        }

        ushort flags = System.BitConverter.ToUInt16(salBuffer, iRecordPos + 4);
        int recordIndex = System.BitConverter.ToInt32(salBuffer, iRecordPos + 6);
        // The record index is a signed 32-bit value read from +6; a null from rmh on the sheet's
        // jud() yields rqr.
        FormulaRecord record = workbook.rdl(sheetIndex).jud().rmh(recordIndex);
        if (record == null)
        {
            return ConstantOperand.rqr;
        }
        // Byte +5 is the high byte of the little-endian flags word, so mask 48 tests bits 12 and
        // 13 of flags; either bit set yields rqr.
        if ((salBuffer[iRecordPos + 5] & 48) != 0)
        {
            return ConstantOperand.rqr;
        }

        int firstColumn = System.BitConverter.ToUInt16(salBuffer, iRecordPos + 10);
        int lastColumn = System.BitConverter.ToUInt16(salBuffer, iRecordPos + 12);
        if (firstColumn >= record.ouo().Count)
        {
            return ConstantOperand.rqr;
        }

        // The stored columns are offsets from record.ouj(): with ouj() 3 and stored columns 0 and
        // 2, the area spans columns 3 to 5.
        firstColumn = record.ouj() + firstColumn;
        lastColumn = record.ouj() + lastColumn;
        int firstRow = record.oui();
        int lastRow = record.oul();
        // The low two bits give columnMode and the next five bits give rowItem; for flags 0x21
        // (33), columnMode is 1 and rowItem is (33 >> 2) & 31 = 8.
        int columnMode = flags & 3;
        int rowItem = flags >> 2 & 31;

        // rowItem 8 narrows the area to the single row oul(), and is allowed only when ovg() is
        // true.
        if (rowItem == 8)
        {
            if (!record.ovg())
            {
                return ConstantOperand.rqr;
            }
            firstRow = lastRow = record.oul();
        }
        else if (rowItem == 16)
        {
            // rowItem 16 uses the context's current row fmf for both ends of the range.
            firstRow = lastRow = ou.fmf;
        }
        else
        {
            // Any other rowItem keeps rows oui() to oul(), drops the first row when oup() is true
            // and drops the last row when oum() is true; rows 2 to 10 with both set give 3 to 9.
            if (record.oup())
            {
                firstRow++;
            }
            if (record.oum())
            {
                lastRow--;
            }
            // columnMode 0 ignores the stored columns and spans the whole range ouj() to oun().
            if (columnMode == 0)
            {
                firstColumn = record.ouj();
                lastColumn = record.oun();
            }
        }

        // kju(wXti) supplies the sheet reference of the resulting area.
        return new AreaReferenceToken(new AreaRange(workbook.rdt().kju(wXti), firstRow,
          firstColumn, lastRow, lastColumn));
    }

    public override EvalResult2
    Evaluate(int iPtgPosition, int iStackDepth, EvalContext gr)
    {
        // Each call parses the token afresh and hands off to the result, so a token that fails a
        // check evaluates as the rqr operand.
        return this.ParseRecord(gr).Evaluate(iPtgPosition, iStackDepth, gr);
    }

    public virtual EvalResult
    Evaluate(EvalContext gr, EvalMode ftoken)
    {
        return this.ParseRecord(gr).Evaluate(gr, ftoken);
    }

    public override void AppendTo(System.Text.StringBuilder buffer, EvalContext gr)
    {
        int key = 16;
        byte[] salBuffer = GetData();
        int iRecordPos = GetOffset();
        RecordTable workbook = gr.fmq();
        int wXti = System.BitConverter.ToUInt16(salBuffer, iRecordPos + 2);
        int bookIndex = workbook.rdt().kjw(wXti);
        int sheetIndex = workbook.rdt().kjv(wXti);
        // This check and the ones that follow, up to the flag-bit test, append the text from
        // RecordTableEnumerator.b with key 16 and return without writing any column names.
        if (bookIndex != workbook.rdx())
        {
            buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            return;
        }
        if (sheetIndex < 0)
        {
            buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            return;
        }
        if (sheetIndex > workbook.Count)
        {
            buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            return;
        }

        ushort flags = System.BitConverter.ToUInt16(salBuffer, iRecordPos + 4);
        int recordIndex = System.BitConverter.ToInt32(salBuffer, iRecordPos + 6);
        FormulaRecord record = workbook.rdl(sheetIndex).jud().rmh(recordIndex);
        if (record == null)
        {
            buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            return;
        }
        if ((salBuffer[iRecordPos + 5] & 48) != 0)
        {
            buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            return;
        }

        int firstColumn = System.BitConverter.ToUInt16(salBuffer, iRecordPos + 10);
        int lastColumn = System.BitConverter.ToUInt16(salBuffer, iRecordPos + 12);
        if (firstColumn >= record.ouo().Count)
        {
            buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        // A last column beyond the ouo() count collapses onto the first, so only one column name
        // is written.
        if (lastColumn >= record.ouo().Count)
        {
            lastColumn = firstColumn;
        }

        // Same bit split as ParseRecord; here the columns stay relative because they index ouo()
        // by position.
        int columnMode = flags & 3;
        int rowItem = flags >> 2 & 31;

        // rowItem 8 and 16 write identical text: the ovx() name, two opening brackets, the b text
        // pieces, the firstColumn name through xyf() and iib, and a second name only when the
        // columns differ.
        if (rowItem == 8)
        {
            buffer.Append(record.ovx());
            buffer.Append('[');
            buffer.Append('[');
            buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            buffer.Append(CellAddressFormatter.iib(record.ouo().aquh(firstColumn).xyf()));
            buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            if (lastColumn != firstColumn)
            {
                buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                buffer.Append(CellAddressFormatter.iib(record.ouo().aquh(lastColumn).xyf()));
                buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            }
            buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            return;
        }

        if (rowItem == 16)
        {
            buffer.Append(record.ovx());
            buffer.Append('[');
            buffer.Append('[');
            buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            buffer.Append(CellAddressFormatter.iib(record.ouo().aquh(firstColumn).xyf()));
            buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            if (lastColumn != firstColumn)
            {
                buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                buffer.Append(CellAddressFormatter.iib(record.ouo().aquh(lastColumn).xyf()));
                buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            }
            buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            return;
        }

        // columnMode 0 writes only ovx() followed by the b text, with no column names.
        if (columnMode == 0)
        {
            buffer.Append(record.ovx());
            buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            return;
        }

        // insideTable holds when the context sheet fmj equals sheetIndex and the context row fmf
        // and column fmg fall within oui()..oul() and ouj()..oun(); in that case the ovx() prefix
        // is left out.
        bool sameSheet = gr.fmj == sheetIndex;
        bool insideTable = sameSheet
            && gr.fmf >= record.oui()
            && gr.fmf <= record.oul()
            && gr.fmg >= record.ouj()
            && gr.fmg <= record.oun();
        if (!insideTable)
        {
            buffer.Append(record.ovx());
        }

        buffer.Append('[');
        // Two different columns are written inside an extra pair of brackets, with the b text
        // between the two names; a single column is written as one bracketed name.
        if (firstColumn != lastColumn)
        {
            buffer.Append('[');
            buffer.Append(CellAddressFormatter.iib(record.ouo().aquh(firstColumn).xyf()));
            buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            buffer.Append(CellAddressFormatter.iib(record.ouo().aquh(lastColumn).xyf()));
            buffer.Append(']');
        }
        else
        {
            buffer.Append(CellAddressFormatter.iib(record.ouo().aquh(firstColumn).xyf()));
        }
        buffer.Append(']');
    }
}
