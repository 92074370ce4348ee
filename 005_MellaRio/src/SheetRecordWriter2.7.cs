/*
 * Styles a spreadsheet grid in three variants: main grid, secondary grid and summary. Each method
 * gets one SheetContext3 from this.atos, asks CellAccessor for a series of CellStyle4 values and
 * hands each to a region helper in a fixed order. Then it scans the per-column header texts in
 * this.atpo and the per-row markers in this.atpm. Text that starts with the prefix from
 * RecordTableEnumerator.b is parsed after the prefix as '+'-separated integers, and a first
 * integer of 1 picks out columns or rows for extra styling. Cells are written through
 * CellWriter3.hbh with this.atos.fzy and this.cellTables at the same [row, column].
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRecordWriter2 {
/// <summary>
/// Each style is fetched just before the helper that uses it, so the order of the calls below is
/// the order in which the regions are written.
/// </summary>
void RenderMainGrid() {
// The key passed to RecordTableEnumerator.b picks the prefix that marks header texts and row
// markers; this method uses 11, the others 3 and 0.
int stringKey = 11;
SheetContext3 context = this.atos.fyc.tjp.lmv().afnh();
CellStyle4 referenced = CellAccessor.atek(context);
this.WriteReferencedCells(referenced);
CellStyle4 sheetCells = CellAccessor.atel(context);
this.WriteSheetCells(sheetCells);
CellStyle4 buffers = CellAccessor.atbu(context);
this.InitializeBuffers(buffers);
CellStyle4 bands = CellAccessor.atem(context);
this.FillColumnBands(bands);
CellStyle4 footer = CellAccessor.aten(context);
this.RenderFooterRegion(footer);
CellStyle4 main = CellAccessor.ateo(context);
this.RenderMainRegion(main);
CellStyle4 range = CellAccessor.atep(context);
// The same style goes in all three arguments of AppendRange.
CellStyle4 rangeCopy = range;
CellStyle4 rangeEnd = range;
AppendRange(range, rangeCopy, rangeEnd);
// AppendSpan gets a style only in its middle argument; the first and last are null.
CellStyle4 spanStart = null;
CellStyle4 span = CellAccessor.atex(context);
CellStyle4 spanEnd = null;
AppendSpan(spanStart, span, spanEnd);
CellStyle4 header = CellAccessor.ateq(context);
this.RenderHeaderRegion(header);
CellStyle4 prefixFirst = CellAccessor.ater(context);
CellStyle4 prefixSecond = CellAccessor.ates(context);
CellStyle4 prefixThird = null;
FillPrefixedCells(prefixFirst, prefixSecond, prefixThird);
CellStyle4 trailing = CellAccessor.atet(context);
this.FillTrailingCells(trailing);
CellStyle4 headerBlock = CellAccessor.atcn(context);
this.WriteHeaderBlock(headerBlock);
CellStyle4 indexList = CellAccessor.ateu(context);
SplitIndexList(indexList);
CellStyle4 rowSpan = CellAccessor.atew(context);
WriteRowSpan(rowSpan);
CellStyle4 bounds = CellAccessor.atev(context);
FillGridBounds(bounds, false);
// Offset of the first data row; this.atpm is indexed by row minus this value, so index 0 is the
// first data row.
int firstRow = this.atos.fyq - this.atos.fyl;
// The column pass runs only when aqsf() on gbd() is at least 2; the row pass below runs either
// way.
if (this.atos.gbd().aqsf() >= 2) {
    int firstColumn = this.atos.fyr - this.atos.fyn;
    int column = firstColumn;
    // At the top of each loop pass, next equals column. The branch that closes a group moves next
    // to the group's end, so the loop resumes after the whole group.
    int next = firstColumn;
    bool open = false;
    CellStyle4 columnStyle = CellAccessor.atfa(context);
    while (column < this.columnCount) {
        string text = (string)this.atpo[column - firstColumn];
        // Header texts that are null or lack the prefix fall through to the plain style.
        if (text != null && text.StartsWith(RecordTableEnumerator.b("", stringKey))) {
            string rest = text.Substring(RecordTableEnumerator.b("", stringKey).Length);
            int[] flags = ParseIntegers(rest.Split(new char[] { '+' }));
            if (flags[0] != 1) {
                ApplyCellStyles(columnStyle, firstRow, column, false);
            } else if (!open) {
                ApplyCellStyles(columnStyle, firstRow, column, true);
                open = true;
            } else {
                // A second flag-1 column closes the open flag and starts a filled run from this
                // column. Example: flag-1 headers at columns 4, 5 and 9. Column 4 opens, column 5
                // starts the run, and the scan stops at 9. Columns 5 to 8 are filled, column 9
                // gets the plain style, and the loop goes on at 10.
                open = false;
                next = column + 1;
                // Scans right for the end of the run: a text equal to the bare prefix, or a
                // prefixed text whose first integer is 1.
                while (next < this.columnCount) {
                    text = (string)this.atpo[next - firstColumn];
                    if (text != null) {
                        if (text == RecordTableEnumerator.b("", stringKey)) {
                            break;
                        }
                        if (text.StartsWith(RecordTableEnumerator.b("", stringKey))) {
                            string tail = text.Substring(RecordTableEnumerator.b("", stringKey).Length);
                            flags = ParseIntegers(tail.Split(new char[] { '+' }));
                            if (flags[0] == 1) {
                                break;
                            }
                        }
                    }
                    next++;
                }
                // If no end is found, next is clamped to the last column, so that column is left
                // out of the fill and only gets the plain style.
                if (next == this.columnCount) {
                    next = this.columnCount - 1;
                }
                CellStyle4 plainStyle = CellAccessor.atey(context);
                CellStyle4 markedStyle = CellAccessor.atez(context);
                // Only the run's first column gets the opening style; the rest get the plain one.
                for (int current = column; current < next; current++) {
                    if (current != column) {
                        ApplyCellStyles(columnStyle, firstRow, current, false);
                    } else {
                        ApplyCellStyles(columnStyle, firstRow, current, true);
                    }
                    CellFormat5 format = new CellFormat5();
                    // Row 1 of each run column always gets the plain style, whatever its header.
                    CellWriter3.hbh(this.atos.fzy[1, current], plainStyle, format, 3, this.cellTables[1, current]);
                    CellStyle4 fillStyle;
                    text = (string)this.atpo[current - firstColumn];
                    // Columns whose own header carries the prefix are filled with the marked
                    // style, others with the plain one.
                    if (text != null && text.StartsWith(RecordTableEnumerator.b("", stringKey))) {
                        fillStyle = markedStyle;
                    } else {
                        fillStyle = plainStyle;
                    }
                    firstRow = this.atos.fyq - this.atos.fyl;
                    for (int row = firstRow; row < this.rowCount; row++) {
                        string marker = (string)this.atpm[row - firstRow];
                        // Rows whose marker is exactly the bare prefix keep their existing style;
                        // all other data rows in the column are filled.
                        if (marker == null || (marker != RecordTableEnumerator.b("", stringKey) && marker != RecordTableEnumerator.b("", stringKey))) {
                            CellWriter3.hbh(this.atos.fzy[row, current], fillStyle, format, 3, this.cellTables[row, current]);
                        }
                    }
                }
                ApplyCellStyles(columnStyle, firstRow, next, false);
            }
        } else {
            ApplyCellStyles(columnStyle, firstRow, column, false);
        }
        next++;
        column = next;
    }
}
// Row pass: a data row whose marker has the prefix and a first integer of 1 is restyled across
// every column from 0. Unlike the column pass, it does not start at the data origin.
for (int row = firstRow; row < this.rowCount; row++) {
    string marker = (string)this.atpm[row - firstRow];
    if (marker != null && marker.StartsWith(RecordTableEnumerator.b("", stringKey))) {
        string rest = marker.Substring(RecordTableEnumerator.b("", stringKey).Length);
        int[] flags = ParseIntegers(rest.Split(new char[] { '+' }));
        if (flags[0] == 1) {
            CellStyle4 rowStyle = CellAccessor.atfb(context);
            for (int column = 0; column < this.columnCount; column++) {
                CellFormat5 format = new CellFormat5();
                // tkt is set only on formats written by this row pass.
                format.tkt = true;
                CellWriter3.hbh(this.atos.fzy[row, column], rowStyle, format, atpp, this.cellTables[row, column]);
            }
        }
    }
}
}

void RenderSecondaryGrid() {
// Key 3 selects the prefix for this variant.
int stringKey = 3;
SheetContext3 context = this.atos.fyc.tjp.lmv().afnh();
CellStyle4 sheetCells = CellAccessor.atfc(context);
this.WriteSheetCells(sheetCells);
CellStyle4 rows = CellAccessor.atfd(context);
this.WriteAllRows(rows);
CellStyle4 bands = CellAccessor.atfe(context);
this.FillColumnBands(bands);
CellStyle4 footer = CellAccessor.atfk(context);
this.RenderFooterRegion(footer);
CellStyle4 main = CellAccessor.atfl(context);
this.RenderMainRegion(main);
CellStyle4 prefix = CellAccessor.atff(context);
CellStyle4 prefixCopy = prefix;
CellStyle4 prefixEnd = prefix;
ApplyPrefixedRange(prefix, prefixCopy, prefixEnd);
CellStyle4 markerStyle = CellAccessor.atfg(context);
int firstColumn = this.atos.fyr - this.atos.fyn;
// The marker row is 1 when aqsf() on gbd() is positive, otherwise 0.
int headerRow = 0;
if (this.atos.gbd().aqsf() > 0) {
    headerRow = 1;
}
for (int column = firstColumn; column < this.columnCount; column++) {
    bool marked = false;
    string text = (string)this.atpo[column - firstColumn];
    // A column counts as marked if its prefixed text starts with 1, or if the text equals the bare
    // prefix.
    if (text != null) {
        if (text.StartsWith(RecordTableEnumerator.b("", stringKey))) {
            string rest = text.Substring(RecordTableEnumerator.b("", stringKey).Length);
            int[] flags = ParseIntegers(rest.Split(new char[] { '+' }));
            if (flags[0] == 1) {
                marked = true;
            }
        } else if (text == RecordTableEnumerator.b("", stringKey)) {
            marked = true;
        } else if (text == RecordTableEnumerator.b("", stringKey)) {
            marked = true;
        }
    }
    if (marked) {
        CellFormat5 format = new CellFormat5();
        CellWriter3.hbh(this.atos.fzy[headerRow, column], markerStyle, format, 22, this.cellTables[headerRow, column]);
    }
}
CellStyle4 rangeStart = CellAccessor.atfh(context);
CellStyle4 rangeMiddle = CellAccessor.atfi(context);
CellStyle4 rangeEnd = rangeMiddle;
AppendRange(rangeStart, rangeMiddle, rangeEnd);
CellStyle4 ranges = CellAccessor.atfj(context);
this.WriteCellRanges(ranges);
CellStyle4 span = CellAccessor.atfm(context);
AppendSpan(span, null, null);
// When aqsf() on gbe() exceeds 1, the row just above the data origin is styled from the column
// just left of it, with tku set. firstColumn and headerRow are shifted by one here.
if (this.atos.gbe().aqsf() > 1) {
    firstColumn = this.atos.fyr - 1 - this.atos.fyn;
    headerRow = this.atos.fyq - this.atos.fyl - 1;
    CellStyle4 edgeStyle = CellAccessor.atfr(context);
    for (int column = firstColumn; column < this.columnCount; column++) {
        CellFormat5 format = new CellFormat5();
        format.tku = true;
        CellWriter3.hbh(this.atos.fzy[headerRow, column], edgeStyle, format, 22, this.cellTables[headerRow, column]);
    }
}
// The same accessor, atbr, supplies the style for both the column names and the named rows.
CellStyle4 columnNames = CellAccessor.atbr(context);
RenderColumnNames(columnNames);
CellStyle4 namedRows = CellAccessor.atbr(context);
RenderNamedCellRows(namedRows);
CellStyle4 prefixed = CellAccessor.atfn(context);
FillPrefixedCells(prefixed, null, null);
CellStyle4 nested = CellAccessor.atfo(context);
FillNestedCells(null, nested, nested);
// Restores the unshifted data origin, because the edge block above changed both values.
firstColumn = this.atos.fyr - this.atos.fyn;
int firstRow = this.atos.fyq - this.atos.fyl;
// Three border styles from one accessor, picked by BorderKind2 values 1, 2 and 5.
CellStyle4 headerStyle = CellAccessor.atbt(context, (BorderKind2)1);
CellStyle4 startStyle = CellAccessor.atbt(context, (BorderKind2)2);
CellStyle4 endStyle = CellAccessor.atbt(context, (BorderKind2)5);
ApplyCellStyles(headerStyle, firstRow, firstColumn, true);
if (this.atos.gbd().aqsf() > 1) {
    for (int column = firstColumn; column < this.columnCount; column++) {
        string text = (string)this.atpo[column - firstColumn];
        if (text != null && text.StartsWith(RecordTableEnumerator.b("", stringKey))) {
            string rest = text.Substring(RecordTableEnumerator.b("", stringKey).Length);
            int[] flags = ParseIntegers(rest.Split(new char[] { '+' }));
            // A first integer of 1 styles row 1, and a 2 in the first or second position styles
            // row 2. Both can apply: "prefix1+2" parses to [1, 2] and sets both rows.
            if (flags[0] == 1) {
                ApplyCellStyles(startStyle, 1, column, true);
            }
            if (flags[0] == 2 || (flags.Length >= 2 && flags[1] == 2)) {
                ApplyCellStyles(endStyle, 2, column, true);
            }
        }
    }
}
CellStyle4 rowSpan = CellAccessor.atfp(context);
WriteRowSpan(rowSpan);
CellStyle4 indexList = CellAccessor.atfq(context);
SplitIndexList(indexList);
}

void RenderSummary() {
// Key 0 selects the prefix for the summary variant.
int stringKey = 0;
SheetContext3 context = this.atos.fyc.tjp.lmv().afnh();
CellStyle4 referenced = CellAccessor.atft(context);
this.WriteReferencedCells(referenced);
CellStyle4 cells = CellAccessor.atfu(context);
this.WriteSheetCells(cells);
// One style serves both the sheet cells and all rows.
this.WriteAllRows(cells);
CellStyle4 buffers = CellAccessor.atfv(context);
this.InitializeBuffers(buffers);
CellStyle4 bands = CellAccessor.atfw(context);
this.FillColumnBands(bands);
CellStyle4 footer = CellAccessor.atfx(context);
this.RenderFooterRegion(footer);
CellStyle4 main = CellAccessor.atfy(context);
this.RenderMainRegion(main);
CellStyle4 headerStyle = CellAccessor.atfz(context);
int firstColumn = this.atos.fyr - this.atos.fyn;
int headerRow = 0;
if (this.atos.gbd().aqsf() > 0) {
    headerRow = 1;
}
// Every column from the data origin gets the header style on the marker row, with no marker check.
for (int column = firstColumn; column < this.columnCount; column++) {
    CellFormat5 format = new CellFormat5();
    CellWriter3.hbh(this.atos.fzy[headerRow, column], headerStyle, format, 22, this.cellTables[headerRow, column]);
}
CellStyle4 prefix = CellAccessor.atga(context);
ApplyPrefixedRange(prefix, prefix, prefix);
CellStyle4 bounds = CellAccessor.atgb(context);
FillGridBounds(bounds, true);
CellStyle4 span = CellAccessor.atgc(context);
AppendSpan(span, span, span);
CellStyle4 prefixFirst = CellAccessor.atgd(context);
CellStyle4 prefixRest = CellAccessor.atge(context);
FillPrefixedCells(prefixFirst, prefixRest, prefixRest);
// Sheet rows are written only when HasEmptyRow reports true for gbe().
bool emptyRow = HasEmptyRow(this.atos.gbe());
if (emptyRow) {
    CellStyle4 sheetRows = CellAccessor.atjx(context);
    WriteSheetRows(sheetRows);
}
CellStyle4 trailing = CellAccessor.atgk(context);
this.FillTrailingCells(trailing);
CellStyle4 indexList = CellAccessor.atgh(context);
SplitIndexList(indexList);
CellStyle4 rowSpan = CellAccessor.atgg(context);
WriteRowSpan(rowSpan);
// When aqsf() on gbd() exceeds 1, row 1 of each marked column gets the marked style. A column is
// marked if its prefixed text starts with 1 or its text is the bare prefix; null texts are
// skipped.
if (this.atos.gbd().aqsf() > 1) {
    CellStyle4 markedStyle = CellAccessor.atgi(context);
    CellStyle4 otherStyle = CellAccessor.atgj(context);
    firstColumn = this.atos.fyr - this.atos.fyn;
    for (int column = firstColumn; column < this.columnCount; column++) {
        string text = (string)this.atpo[column - firstColumn];
        if (text == null) {
            continue;
        }
        if (text.StartsWith(RecordTableEnumerator.b("", stringKey))) {
            string rest = text.Substring(RecordTableEnumerator.b("", stringKey).Length);
            int[] flags = ParseIntegers(rest.Split(new char[] { '+' }));
            if (flags[0] == 1) {
                ApplyCellStyles(markedStyle, 1, column, true);
            }
        } else if (text == RecordTableEnumerator.b("", stringKey)) {
            ApplyCellStyles(markedStyle, 1, column, true);
        } else if (text == RecordTableEnumerator.b("", stringKey)) {
            ApplyCellStyles(otherStyle, 1, column, true);
        }
    }
}
}
}
