/*
 * A 14-byte formula record that points at part of a table-like named object. Parse decodes it into
 * a cell-area reference, and WriteTo renders it as text. Both methods read the same fields: a
 * sheet-reference index at offset+2, option bits at offset+4, a name index at offset+6, and first
 * and last column indices at offset+10 and +12. If the sheet reference does not resolve to the
 * current book and a valid sheet, or the name is missing, Parse returns an empty cell and WriteTo
 * appends marker text. Shift and CreateEvaluator work on the parsed reference, so they inherit
 * those fallbacks.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class TableReferenceToken : RawRecord {
    public TableReferenceToken(byte[] data, int offset) : base(data, offset, 14) {
    }
    public override ColumnType ResolveRef(FormulaContext context) {
        // Always returns the default ColumnType value.
        return default(ColumnType);
    }
    public override Cell Parse(FormulaContext context) {
        byte[] data = Data;
        int offset = Offset;
        ReferenceContext sheets = context.gvo();
        int shtRefIndex = BitConverter.ToUInt16(data, offset + 2);
        int book = sheets.srk().lvt(shtRefIndex);
        int sheetIndex = sheets.srk().lvs(shtRefIndex);
        // A reference whose book differs from sheets.sro() is not resolved and yields Empty2.
        if (book != sheets.sro())
        {
            return CellDefaults.Empty2;
        }
        if (sheetIndex < 0 || sheetIndex > sheets.Count)
        {
            return CellDefaults.Empty2;
        }
        ushort content = BitConverter.ToUInt16(data, offset + 4);
        int refIndex = BitConverter.ToInt32(data, offset + 6);
        spr505 name = sheets.src(sheetIndex).lfy().szy(refIndex);
        if (name == null)
        {
            return CellDefaults.Empty2;
        }
        // If the mask 48 finds either of bits 4 and 5 set in the byte at offset+5, the reference
        // is not resolved.
        if ((data[offset + 5] & 48) != 0)
        {
            return CellDefaults.Empty2;
        }
        int c1 = BitConverter.ToUInt16(data, offset + 10);
        int c2 = BitConverter.ToUInt16(data, offset + 12);
        // c1 must index into the name's column list qhb(), or the result is Empty2.
        if (c1 >= name.qhb().Count)
        {
            return CellDefaults.Empty2;
        }
        // Column indices are relative to the name's first column qgw(). For example, qgw() = 3 and
        // c1 = 1 give absolute column 4.
        c1 = name.qgw() + c1;
        c2 = name.qgw() + c2;
        int r1 = name.qgv();
        int r2 = name.qgy();
        // The low two bits give the column mode and bits 2 to 6 give the row type. For example,
        // content 0x21 gives columnMode 1 and rowType 8.
        int columnMode = content & 3;
        int rowType = content >> 2 & 31;
        // Row type 8 collapses the range to the single row qgy(), but only when qhs() holds;
        // otherwise the result is Empty2.
        if (rowType == 8)
        {
            if (!name.qhs())
            {
                return CellDefaults.Empty2;
            }
            r1 = r2 = name.qgy();
        }
        else if (rowType == 16)
        {
            // Row type 16 uses the formula's current row gvd for both ends of the range.
            r1 = r2 = context.gvd;
        }
        else
        {
            // Other row types start from the name's full row span, dropping the first row when
            // qhc() holds and the last row when qgz() holds. For example, rows 2 to 10 with both
            // set become 3 to 9.
            if (name.qhc())
            {
                r1++;
            }
            if (name.qgz())
            {
                r2--;
            }
            // Column mode 0 replaces the decoded columns with the name's full column span, qgw()
            // to qha().
            if (columnMode == 0)
            {
                c1 = name.qgw();
                c2 = name.qha();
            }
        }
        // The area is built with the value from lvr, not with sheetIndex.
        return new CellReferenceToken(new CellArea2(sheets.srk().lvr(shtRefIndex), r1, c1, r2, c2));
    }
    public override Cell Shift(int rowDelta, int columnDelta, FormulaContext context) {
        // Parse runs first, so an unresolvable record shifts its Empty2 fallback.
        return Parse(context).Shift(rowDelta, columnDelta, context);
    }
    public virtual Evaluator CreateEvaluator(FormulaContext context, ColumnType columnType) {
        return Parse(context).CreateEvaluator(context, columnType);
    }
    public override void WriteTo(StringBuilder builder, FormulaContext context) {
        byte[] data = Data;
        int offset = Offset;
        ReferenceContext shtLst = context.gvo();
        int shtRefIndex = BitConverter.ToUInt16(data, offset + 2);
        int book = shtLst.srk().lvt(shtRefIndex);
        int sheetIndex = shtLst.srk().lvs(shtRefIndex);
        // WriteTo repeats the checks from Parse but appends marker text instead of returning an
        // empty cell.
        if (book != shtLst.sro())
        {
            builder.Append("#SUPBOOK!");
            return;
        }
        if (sheetIndex < 0 || sheetIndex > shtLst.Count)
        {
            builder.Append("#SHEET!");
            return;
        }
        ushort content = BitConverter.ToUInt16(data, offset + 4);
        int refIndex = BitConverter.ToInt32(data, offset + 6);
        spr505 name = shtLst.src(sheetIndex).lfy().szy(refIndex);
        if (name == null || (data[offset + 5] & 48) != 0)
        {
            builder.Append("[NAME?]");
            return;
        }
        int firstColumn = BitConverter.ToUInt16(data, offset + 10);
        int lastColumn = BitConverter.ToUInt16(data, offset + 12);
        // In WriteTo an out-of-range first column appends the b("", 7) piece, and writing
        // continues.
        if (firstColumn >= name.qhb().Count)
        {
            builder.Append(RecordTableEnumerator.b("", 7));
        }
        // An out-of-range last column is set to the first column, so only one column name is
        // written.
        if (lastColumn >= name.qhb().Count)
        {
            lastColumn = firstColumn;
        }
        int columnMode = content & 3;
        int rowType = content >> 2 & 31;
        // Row types 8 and 16 write the same layout: the name text qij(), two '[' characters, the
        // first column name and, if it differs, the last one, each wrapped in b("", 7) pieces.
        if (rowType == 8)
        {
            builder.Append(name.qij());
            builder.Append('[');
            builder.Append('[');
            builder.Append(RecordTableEnumerator.b("", 7));
            builder.Append(RecordTableEnumerator.b("", 7));
            builder.Append(FormulaWriter.AppendName(name.qhb().askz(firstColumn).zmm()));
            builder.Append(RecordTableEnumerator.b("", 7));
            if (lastColumn != firstColumn)
            {
                builder.Append(RecordTableEnumerator.b("", 7));
                builder.Append(FormulaWriter.AppendName(name.qhb().askz(lastColumn).zmm()));
                builder.Append(RecordTableEnumerator.b("", 7));
            }
            builder.Append(RecordTableEnumerator.b("", 7));
            return;
        }
        if (rowType == 16)
        {
            builder.Append(name.qij());
            builder.Append('[');
            builder.Append('[');
            builder.Append(RecordTableEnumerator.b("", 7));
            builder.Append(RecordTableEnumerator.b("", 7));
            builder.Append(FormulaWriter.AppendName(name.qhb().askz(firstColumn).zmm()));
            builder.Append(RecordTableEnumerator.b("", 7));
            if (lastColumn != firstColumn)
            {
                builder.Append(RecordTableEnumerator.b("", 7));
                builder.Append(FormulaWriter.AppendName(name.qhb().askz(lastColumn).zmm()));
                builder.Append(RecordTableEnumerator.b("", 7));
            }
            builder.Append(RecordTableEnumerator.b("", 7));
            return;
        }
        // Column mode 0 writes only the name text followed by the b("", 7) piece.
        if (columnMode == 0)
        {
            builder.Append(name.qij());
            builder.Append(RecordTableEnumerator.b("", 7));
            return;
        }
        // The name text is written only when the formula cell (sheet gvh, row gvd, column gve)
        // lies outside the name's sheet, rows qgv() to qgy() or columns qgw() to qha(). Inside
        // that area the reference starts directly with '['.
        bool sameSheet = context.gvh == sheetIndex;
        if (!sameSheet
            || context.gvd < name.qgv()
            || context.gvd > name.qgy()
            || context.gve < name.qgw()
            || context.gve > name.qha())
        {
            builder.Append(name.qij());
        }
        builder.Append('[');
        // A column span writes a second '[', the first name, b("", 7), the last name and ']'. A
        // single column writes only its name, and the final ']' closes the outer bracket either
        // way.
        if (firstColumn != lastColumn)
        {
            builder.Append('[');
            builder.Append(FormulaWriter.AppendName(name.qhb().askz(firstColumn).zmm()));
            builder.Append(RecordTableEnumerator.b("", 7));
            builder.Append(FormulaWriter.AppendName(name.qhb().askz(lastColumn).zmm()));
            builder.Append(']');
        }
        else
        {
            builder.Append(FormulaWriter.AppendName(name.qhb().askz(firstColumn).zmm()));
        }
        builder.Append(']');
    }
}
