/*
 * Turns a 14-byte formula record into either a resolved cell-range token (ReadCell) or formula
 * text (WriteFormula), by looking up an external reference id read from the record. Both methods
 * repeat the same lookup and checks: they map the id through workbook.fgp() to a sheet index and a
 * book index, then fetch a CellInfo by the 32-bit index stored in the record. ReadCell reports any
 * failed check as ErrorValue.tnt, while WriteFormula appends CellsColor.b("", 3) text instead.
 * Offset and Evaluate resolve the record through ReadCell first and then defer to the token it
 * returns.
 */
using CellsColor = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor;

internal class CellRecord : RecordBase2 {
    /// <summary>
    /// The fixed size 14 goes to the base with the array and start index; every field read below
    /// lies at offsets 2 through 13 from the start returned by qgo().
    /// </summary>
    public CellRecord(byte[] arr, int index) : base(arr, index, 14) {
    }

    public override CellRange FindRange(FormulaContext context) {
        return null;
    }

    public override Token ReadCell(FormulaContext context) {
        byte[] chunk = qgn();
        int offset = qgo();
        Sheet workbook = context.arug();
        // This id is used three times: wwp gives the sheet index, wwo the book index, and wwn the
        // sheet stored in the final range.
        ushort externalReferenceID = System.BitConverter.ToUInt16(chunk, offset + 2);
        int referencedWorkbookSheetIndex = workbook.fgp().wwp(externalReferenceID);
        int getSupBookIndex = workbook.fgp().wwo(externalReferenceID);

        if (referencedWorkbookSheetIndex != workbook.fgv()) {
            return ErrorValue.tnt;
        }
        if (getSupBookIndex < 0 || getSupBookIndex > workbook.Count) {
            return ErrorValue.tnt;
        }

        ushort relTabID = System.BitConverter.ToUInt16(chunk, offset + 4);
        // The four bytes at offsets 6 to 9 select the CellInfo through zwr; a null result fails
        // the check below.
        int externSheetIndex = System.BitConverter.ToInt32(chunk, offset + 6);
        CellInfo referencedSupBook = workbook.fgk(getSupBookIndex).arhf().zwr(externSheetIndex);

        // Any set bit under mask 0x30 in the byte at offset 5, which also lies inside the 16-bit
        // value read at offset 4, rejects the reference.
        if (referencedSupBook == null || (chunk[offset + 5] & 0x30) != 0) {
            return ErrorValue.tnt;
        }

        int firstReferencedColumn = System.BitConverter.ToUInt16(chunk, offset + 10);
        int lastReferencedColumn = System.BitConverter.ToUInt16(chunk, offset + 12);
        // The stored columns are relative to aopf(), so only the first one is checked against
        // aopk().Count before both are shifted.
        if (firstReferencedColumn >= referencedSupBook.aopk().Count) {
            return ErrorValue.tnt;
        }

        firstReferencedColumn = referencedSupBook.aopf() + firstReferencedColumn;
        lastReferencedColumn = referencedSupBook.aopf() + lastReferencedColumn;
        int firstReferencedRow = referencedSupBook.aope();
        int lastReferencedRow = referencedSupBook.aoph();
        // The low two bits give the column mode and the next five bits give the row mode; for
        // example 0x21 gives columnType 1 and rowType 8, while 0x40 gives columnType 0 and rowType
        // 16.
        int columnType = relTabID & 3;
        int rowType = relTabID >> 2 & 31;

        if (rowType == 8) {
            if (!referencedSupBook.aoqb()) {
                return ErrorValue.tnt;
            }
            firstReferencedRow = lastReferencedRow = referencedSupBook.aoph();
        } else if (rowType == 16) {
            firstReferencedRow = lastReferencedRow = context.artv;
        } else {
            if (referencedSupBook.aopl()) {
                firstReferencedRow++;
            }
            if (referencedSupBook.aopi()) {
                lastReferencedRow--;
            }
            if (columnType == 0) {
                firstReferencedColumn = referencedSupBook.aopf();
                lastReferencedColumn = referencedSupBook.aopj();
            }
        }

        return new ReferenceToken(new CellRange2(workbook.fgp().wwn(externalReferenceID), firstReferencedRow, firstReferencedColumn, lastReferencedRow, lastReferencedColumn));
    }

    /// <summary>
    /// The shift applies to the resolved token, and that includes an error token returned by
    /// ReadCell.
    /// </summary>
    public override Token Offset(int rwShift, int colShift, FormulaContext context) {
        return this.ReadCell(context).Offset(rwShift, colShift, context);
    }

    public virtual CellResult Evaluate(FormulaContext context, CellRange range) {
        return this.ReadCell(context).Evaluate(context, range);
    }

    public override void WriteFormula(System.Text.StringBuilder sb, FormulaContext context) {
        byte[] chunk = qgn();
        int offset = qgo();
        Sheet workbook = context.arug();
        ushort externalReferenceID = System.BitConverter.ToUInt16(chunk, offset + 2);
        int referencedWorkbookSheetIndex = workbook.fgp().wwp(externalReferenceID);
        int getSupBookIndex = workbook.fgp().wwo(externalReferenceID);

        if (referencedWorkbookSheetIndex != workbook.fgv()) {
            sb.Append(CellsColor.b("", 3));
            return;
        }
        if (getSupBookIndex < 0 || getSupBookIndex > workbook.Count) {
            sb.Append(CellsColor.b("", 3));
            return;
        }

        ushort relTabID = System.BitConverter.ToUInt16(chunk, offset + 4);
        int externSheetIndex = System.BitConverter.ToInt32(chunk, offset + 6);
        CellInfo referencedSupBook = workbook.fgk(getSupBookIndex).arhf().zwr(externSheetIndex);

        if (referencedSupBook == null || (chunk[offset + 5] & 0x30) != 0) {
            sb.Append(CellsColor.b("", 3));
            return;
        }

        int firstReferencedColumn = System.BitConverter.ToUInt16(chunk, offset + 10);
        int lastReferencedColumn = System.BitConverter.ToUInt16(chunk, offset + 12);
        if (firstReferencedColumn >= referencedSupBook.aopk().Count) {
            sb.Append(CellsColor.b("", 3));
        }
        // A last column outside aopk() collapses the span to one column, so only the first name
        // gets written.
        if (lastReferencedColumn >= referencedSupBook.aopk().Count) {
            lastReferencedColumn = firstReferencedColumn;
        }

        int columnType = relTabID & 3;
        int rowType = relTabID >> 2 & 31;

        // Row modes 8 and 16 write identical text, so the chosen row never shows up in the output.
        if (rowType == 8) {
            sb.Append(referencedSupBook.aoqs());
            sb.Append('[');
            sb.Append('[');
            sb.Append(CellsColor.b("", 3));
            sb.Append(CellsColor.b("", 3));
            sb.Append(ColumnFormatter.arvc(referencedSupBook.aopk().avrx(firstReferencedColumn).avte()));
            sb.Append(CellsColor.b("", 3));
            if (lastReferencedColumn != firstReferencedColumn) {
                sb.Append(CellsColor.b("", 3));
                sb.Append(ColumnFormatter.arvc(referencedSupBook.aopk().avrx(lastReferencedColumn).avte()));
                sb.Append(CellsColor.b("", 3));
            }
            sb.Append(CellsColor.b("", 3));
            return;
        }

        if (rowType == 16) {
            sb.Append(referencedSupBook.aoqs());
            sb.Append('[');
            sb.Append('[');
            sb.Append(CellsColor.b("", 3));
            sb.Append(CellsColor.b("", 3));
            sb.Append(ColumnFormatter.arvc(referencedSupBook.aopk().avrx(firstReferencedColumn).avte()));
            sb.Append(CellsColor.b("", 3));
            if (lastReferencedColumn != firstReferencedColumn) {
                sb.Append(CellsColor.b("", 3));
                sb.Append(ColumnFormatter.arvc(referencedSupBook.aopk().avrx(lastReferencedColumn).avte()));
                sb.Append(CellsColor.b("", 3));
            }
            sb.Append(CellsColor.b("", 3));
            return;
        }

        // With column mode 0 only the aoqs() text and the fixed suffix are written, and no column
        // names.
        if (columnType == 0) {
            sb.Append(referencedSupBook.aoqs());
            sb.Append(CellsColor.b("", 3));
            return;
        }

        // The aoqs() prefix is left out only when artz equals the book index and the position
        // (artv, artw) falls inside aope()..aoph() by aopf()..aopj().
        bool sameWorkbookSheet = context.artz == getSupBookIndex;

        if (!sameWorkbookSheet ||
            context.artv < referencedSupBook.aope() || context.artv > referencedSupBook.aoph() ||
            context.artw < referencedSupBook.aopf() || context.artw > referencedSupBook.aopj()) {
            sb.Append(referencedSupBook.aoqs());
        }

        // Two distinct columns come out as [[first:last]] and a single column as [name], each name
        // being avte() passed through ColumnFormatter.arvc.
        sb.Append('[');
        if (firstReferencedColumn != lastReferencedColumn) {
            sb.Append('[');
            sb.Append(ColumnFormatter.arvc(referencedSupBook.aopk().avrx(firstReferencedColumn).avte()));
            sb.Append(":");
            sb.Append(ColumnFormatter.arvc(referencedSupBook.aopk().avrx(lastReferencedColumn).avte()));
            sb.Append(']');
        } else {
            sb.Append(ColumnFormatter.arvc(referencedSupBook.aopk().avrx(firstReferencedColumn).avte()));
        }
        sb.Append(']');
    }
}
