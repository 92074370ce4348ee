/*
 * Reads one sheet's binary record stream into the workbook model. ParseRecord loops on the record
 * type returned by cursor.uou() and hands each type to its own reader until it meets type 130.
 * Most readers fetch the payload with source.hqd(cursor), decode fixed offsets with BitConverter,
 * and push the results into the sheet, page-setup, filter, validation or conditional-format
 * objects reached from the ParseContext. Grouped records such as breaks, filters, views, cell data
 * and formats run their own nested loops until their matching end type, so the cursor position is
 * shared state across all methods. The data, recordType and recordLength fields are scratch values
 * that many readers overwrite, and fitToPage carries a flag from the sheet-properties record to
 * the later page-setup record.
 */
using System;
using System.Collections;

internal partial class RecordReader {
    /// <summary>
    /// Workbook-level object taken from source.hqa. Its afnh() results supply the name lookup, the
    /// style count, the palette and the width metrics used while decoding.
    /// </summary>
    private Workbook3 workbook;
    /// <summary>
    /// Supplies record payloads through hqd(cursor). The loops rely on that call moving past the
    /// record, just as the skip branch does explicitly with uov and uox.
    /// </summary>
    private ReadSource source;
    /// <summary>
    /// Shared read position: uou() yields the next record type, uov() the length used to skip a
    /// record, and uox(n) advances.
    /// </summary>
    private IRecordCursor cursor;
    /// <summary>
    /// Sheet-level target taken from context.hvb in ParseRecord. Every reader writes into it, so no
    /// reader may run before ParseRecord has assigned it.
    /// </summary>
    private Workbook2 book;
    private ParseContext context;
    /// <summary>
    /// Its ayou array maps stored style indices to the indices applied to cells, rows and columns.
    /// </summary>
    private LinkTable linkTable;
    private int recordType;
    /// <summary>
    /// Scratch payload that every nested reader overwrites. A caller must take what it needs from
    /// data before invoking a nested reader, as ReadAutoFilter does before its loop.
    /// </summary>
    private byte[] data;
    private int recordLength;
    /// <summary>
    /// Set by ReadSheetProperties and read by ReadStyleFlags to choose which page-setup fields
    /// apply. ParseRecord does not reset it, so a reader reused for another sheet keeps the old
    /// value until a new properties record arrives.
    /// </summary>
    private bool fitToPage;
    /// <summary>
    /// Cached from book.lmx() so the cell, row and break readers can reach the sheet's collections
    /// without fetching them again.
    /// </summary>
    private Worksheet2 sheet;

    /// <summary>
    /// Caches the workbook and the link table from the source once; the per-sheet state is assigned
    /// later, in ParseRecord.
    /// </summary>
    internal RecordReader(ReadSource source) {
        this.source = source;
        workbook = source.hqa;
        linkTable = source.hqb;
    }

    /// <summary>
    /// Main dispatch loop for one sheet. It assigns the per-sheet fields, then reads record types
    /// until type 130, which it consumes with uox(1L) before returning. Types not listed are
    /// skipped by their length, so an unknown record never stalls the loop. The only other exit is
    /// a thrown exception.
    /// </summary>
    internal void ParseRecord(ParseContext context, IRecordCursor cursor) {
        string path;
        this.context = context;
        book = context.hvb;
        // The sheet is cached here for the cell and break readers, which use it instead of calling
        // book.lmx() again.
        sheet = book.lmx();
        this.cursor = cursor;
        while (true) {
            recordType = cursor.uou();
            switch (recordType) {
            case 60:
                ReadColumnInfo();
                break;
            case 130:
                cursor.uox(1L);
                return;
            case 133:
                ReadSheetViews();
                break;
            case 145:
                ReadSheetData();
                break;
            case 147:
                ReadSheetProperties();
                break;
            case 161:
                ReadAutoFilter();
                break;
            case 177:
                ReadRowRecords();
                break;
            case 392:
                ReadRowBreaks();
                break;
            case 394:
                ReadColumnBreaks();
                break;
            case 461:
                ReadConditionalFormatting();
                break;
            case 476:
                ReadMarginRecord();
                break;
            case 477:
                ReadDefaultFlags();
                break;
            case 478:
                ReadStyleFlags();
                break;
            case 479:
                ReadHeaderFooter();
                break;
            case 485:
                ReadFormatInfo();
                break;
            case 494:
                ReadHyperlink();
                break;
            case 535:
                ReadProtection();
                break;
            case 550:
                // Types 550 and 551 both require a string. A null result raises
                // SpreadsheetException with code 6 rather than storing a missing path.
                data = source.hqd(cursor);
                context.hvf = BinaryHelper2.avga(data, 0);
                if (context.hvf == null) {
                    throw new SpreadsheetException((ErrorCode)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
                }
                // The resolved path loses its first two characters before the prefix is added, so
                // "abcd" is stored as the prefix plus "cd". A path shorter than two characters
                // makes Substring throw.
                path = context.hvn(context.hvf);
                book.llt.aynm = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + path.Substring(2);
                break;
            case 551:
                data = source.hqd(cursor);
                context.hvd = BinaryHelper2.avga(data, 0);
                if (context.hvd == null) {
                    throw new SpreadsheetException((ErrorCode)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
                }
                path = context.hvn(context.hvd);
                // Unlike 550, a leading slash drops three characters instead of two. As a result
                // "xyz" keeps "z", and "/xyz" also keeps "z".
                if (path[0] != '/') {
                    book.llt.aynn = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + path.Substring(2);
                } else {
                    book.llt.aynn = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + path.Substring(3);
                }
                break;
            case 552:
                // Types 552 and 562 store their strings exactly as read, with no null check and no
                // path resolution.
                data = source.hqd(cursor);
                context.hve = BinaryHelper2.avga(data, 0);
                break;
            case 562:
                data = source.hqd(cursor);
                context.hvg = BinaryHelper2.avga(data, 0);
                break;
            case 573:
                ReadDataValidations();
                break;
            case 639:
                ReadLinkedEntry();
                break;
            case 644:
                ReadReferenceEntry();
                break;
            case 1054:
                ReadDataValidationsEx();
                break;
            default:
                // Any other record is skipped by reading its length with uov() and advancing by
                // that many positions.
                recordLength = cursor.uov();
                cursor.uox((long)recordLength);
                break;
            }
        }
    }

    /// <summary>
    /// Builds a StyleRecord4 and appends it to context.hvk. The ints at 0 and 8 both pass through
    /// ValueFormatter.anha, flag bits come from bytes 4 and 12, and a string starts at offset 14.
    /// </summary>
    private void ReadLinkedEntry() {
        data = source.hqd(cursor);
        StyleRecord4 entry = new StyleRecord4();
        int offset = 14;
        entry.yjo = ValueFormatter.anha(BitConverter.ToInt32(data, 0));
        entry.yjq = (data[4] & 1) == 1;
        entry.yjj = ValueFormatter.anha(BitConverter.ToInt32(data, 8));
        entry.yjp = (data[12] & 1) == 1;
        entry.yji = BinaryHelper2.avfz(data, ref offset);
        // When the byte-12 flag is clear, a second string is the key for context.hvo. If that
        // lookup returns null, yjk and yjl stay unset.
        if (!entry.yjp) {
            string key = BinaryHelper2.avfz(data, ref offset);
            ExtensionItem item = context.hvo(key);
            if (item != null) {
                entry.yjk = item.abrl;
                entry.yjl = item.abrk;
            }
        } else {
            // Otherwise the rest is a length-prefixed blob. The stored length plus 8 bytes are
            // copied from offset, so a stored 12 copies 20 bytes. CheckLength throws if length + 8
            // exceeds the bytes that remain.
            int length = CheckLength(data, offset, BitConverter.ToInt32(data, offset), 8);
            entry.yjr = new byte[length + 8];
            Array.Copy(data, offset, entry.yjr, 0, entry.yjr.Length);
        }
        context.hvk.Add(entry);
    }

    /// <summary>
    /// Decodes an int at 0 and two strings starting at offset 4. It resolves the first string with
    /// context.hvn into ayok and appends the reference to book.llt.aynu.
    /// </summary>
    private void ReadReferenceEntry() {
        CellReference2 reference = new CellReference2();
        data = source.hqd(cursor);
        int offset = 4;
        reference.Start = ValueFormatter.anha(BitConverter.ToInt32(data, 0));
        reference.ayom = BinaryHelper2.avfz(data, ref offset);
        reference.ayok = context.hvn(reference.ayom);
        reference.End = BinaryHelper2.avfz(data, ref offset);
        book.llt.aynu.Add(reference);
    }

    /// <summary>
    /// Nested loop for the group opened by type 392. Each 396 entry becomes a row break, other
    /// types are skipped by their length, and 393 closes the group.
    /// </summary>
    private void ReadRowBreaks() {
        data = source.hqd(cursor);
        while (true) {
            recordType = cursor.uou();
            if (recordType == 393) {
                cursor.uox(1L);
                return;
            }
            if (recordType == 396) {
                ReadBreak(false);
            } else {
                recordLength = cursor.uov();
                cursor.uox((long)recordLength);
            }
        }
    }

    /// <summary>
    /// Same shape as ReadRowBreaks, but the group closes at 395 and the entries become column
    /// breaks. Both loops use ReadBreak for type 396.
    /// </summary>
    private void ReadColumnBreaks() {
        data = source.hqd(cursor);
        while (true) {
            recordType = cursor.uou();
            if (recordType == 395) {
                cursor.uox(1L);
                return;
            }
            if (recordType == 396) {
                ReadBreak(true);
            } else {
                recordLength = cursor.uov();
                cursor.uox((long)recordLength);
            }
        }
    }

    /// <summary>
    /// Reads an id and two bounds at offsets 0, 4 and 8, and orders the bounds so first ≤ last. For
    /// example, stored values 9 and 3 are added as 3..9.
    /// </summary>
    private void ReadBreak(bool isColumn) {
        data = source.hqd(cursor);
        int id = BitConverter.ToInt32(data, 0);
        int first = BitConverter.ToInt32(data, 4);
        int last = BitConverter.ToInt32(data, 8);
        if (last < first) {
            int swap = first;
            first = last;
            last = swap;
        }
        // Column breaks go to agow().AddEntry(first, last, id), while row breaks go to
        // agov().AddItem(id, first, last). The two collections take their arguments in different
        // orders.
        if (isColumn) {
            ColumnInfoCollection columns = sheet.agow();
            columns.AddEntry(first, last, id);
            return;
        }
        ColumnInfoList rows = sheet.agov();
        rows.AddItem(id, first, last);
    }

    /// <summary>
    /// Starts the sheet's filter from book.lmt(). Any area found by a workbook name lookup for this
    /// sheet (book.lpi()) is applied first. The ints at offsets 0, 8 and 12 then go to agrd; bytes
    /// 4–7 are not read.
    /// </summary>
    private void ReadAutoFilter() {
        data = source.hqd(cursor);
        CellContext filter = book.lmt();
        AreaReference area = workbook.afnh().tbi().qoz(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), book.lpi());
        if (area != null) {
            filter.agrd(area);
        }
        int first = BitConverter.ToInt32(data, 0);
        int second = BitConverter.ToInt32(data, 8);
        int third = BitConverter.ToInt32(data, 12);
        filter.agrd(first, second, third);
        // Filter columns (type 163) are read until the closing 162. Each column reader consumes
        // its own nested records.
        while (true) {
            recordType = cursor.uou();
            switch (recordType) {
            case 162:
                cursor.uox(1L);
                return;
            case 163:
                ReadFilterColumn(filter);
                break;
            default:
                recordLength = cursor.uov();
                cursor.uox((long)recordLength);
                break;
            }
        }
    }

    /// <summary>
    /// Reads the column index and two flag bits, then reads sub-records until 164. Each recognised
    /// sub-record builds a new CellFormat13, sets its kind through arhy and its payload through
    /// arhw. Only the last one built is added to the filter when 164 arrives, and nothing is added
    /// if no sub-record was recognised.
    /// </summary>
    private void ReadFilterColumn(CellContext filter) {
        data = source.hqd(cursor);
        int columnIndex = BitConverter.ToInt32(data, 0);
        // Bit 0 set means hideArrow, and bit 1 clear means showButton. So a byte 4 of 2 gives
        // hideArrow false and showButton false.
        bool hideArrow = (data[4] & 1) == 1;
        bool showButton = (data[4] & 2) == 0;
        CellFormat13 column = null;
        while (true) {
            recordType = cursor.uou();
            switch (recordType) {
            case 164:
                cursor.uox(1L);
                if (column != null) {
                    filter.agrl().arhm(column);
                }
                return;
            case 165: {
                // Kind 3 holds a value list, which ReadFilterValues fills from the records that
                // follow.
                column = new CellFormat13(filter.agrl(), columnIndex, hideArrow, showButton);
                column.arhy((AlignmentKind3)3);
                ShapeCollection3 values = new ShapeCollection3();
                column.arhw((object)values);
                ReadFilterValues(values);
                break;
            }
            case 168: {
                data = source.hqd(cursor);
                column = new CellFormat13(filter.agrl(), columnIndex, hideArrow, showButton);
                column.arhy((AlignmentKind3)0);
                ArrayFormula dynamicFilter = new ArrayFormula(column);
                column.arhw((object)dynamicFilter);
                // Kind 0 payload: byte 4 equal to 1 goes to the bool overload of xwx, and the int
                // at offset 0 goes to the int overload.
                dynamicFilter.xwx(data[4] == 1);
                dynamicFilter.xwx(BitConverter.ToInt32(data, 0));
                break;
            }
            case 169: {
                data = source.hqd(cursor);
                int colorCode = BitConverter.ToInt32(data, 0);
                int colorIndex = BitConverter.ToInt32(data, 4);
                column = new CellFormat13(filter.agrl(), columnIndex, hideArrow, showButton);
                column.arhy((AlignmentKind3)4);
                ColorRecord2 colorFilter = new ColorRecord2(column);
                column.arhw((object)colorFilter);
                // The int at 0 is converted with ByteConverter.bbkt before it reaches abdw; the
                // int at 4 is passed unchanged.
                colorFilter.abdw(ByteConverter.bbkt(colorCode));
                colorFilter.abdw(colorIndex);
                break;
            }
            case 170: {
                data = source.hqd(cursor);
                column = new CellFormat13(filter.agrl(), columnIndex, hideArrow, showButton);
                column.arhy((AlignmentKind3)5);
                bool top = (data[0] & 1) != 0;
                bool percent = (data[0] & 2) != 0;
                // Byte 0 bits: 1 means top, 2 means percent, 4 means a count is present. Without
                // bit 4 the count stays 10. With it, the double at offset 1 is truncated, so 5.9
                // gives 5.
                bool hasCount = (data[0] & 4) != 0;
                double countValue = BitConverter.ToDouble(data, 1);
                double filterValue = BitConverter.ToDouble(data, 9);
                int count = 10;
                if (hasCount) {
                    count = (int)countValue;
                }
                ErrorCell topFilter = new ErrorCell(top, percent, count);
                column.arhw((object)topFilter);
                // Any exception from hde is swallowed. A value that hde rejects leaves the filter
                // without a value, and parsing continues.
                try {
                    topFilter.hde((object)filterValue);
                } catch {
                }
                break;
            }
            case 171: {
                data = source.hqd(cursor);
                column = new CellFormat13(filter.agrl(), columnIndex, hideArrow, showButton);
                column.arhy((AlignmentKind3)2);
                DateFilter dateFilter = new DateFilter();
                column.arhw((object)dateFilter);
                int period = BitConverter.ToInt32(data, 0);
                dateFilter.Period(ByteConverter.bbkv(period));
                // The end date at offset 13 is applied only when byte 4 is 1. The start date at
                // offset 5 is always applied, after the end date.
                bool hasEnd = data[4] == 1;
                double start = BitConverter.ToDouble(data, 5);
                double end = BitConverter.ToDouble(data, 13);
                if (hasEnd) {
                    dateFilter.EndDate((object)end);
                }
                dateFilter.StartDate((object)start);
                break;
            }
            case 172: {
                column = new CellFormat13(filter.agrl(), columnIndex, hideArrow, showButton);
                column.arhy((AlignmentKind3)1);
                // Kind 1 holds a list of conditions, which ReadCustomFilters reads.
                NumberCell customFilters = new NumberCell();
                column.arhw((object)customFilters);
                ReadCustomFilters(customFilters);
                break;
            }
            default:
                recordLength = cursor.uov();
                cursor.uox((long)recordLength);
                break;
            }
        }
    }

    /// <summary>
    /// Byte 0 equal to 1 selects the and-mode through rrn(bool). Each 174 record then adds a
    /// BorderRecord2 condition, until 173 ends the group.
    /// </summary>
    private void ReadCustomFilters(NumberCell filters) {
        data = source.hqd(cursor);
        bool isAnd = data[0] == 1;
        filters.rrn(isAnd);
        while (true) {
            recordType = cursor.uou();
            switch (recordType) {
            case 173:
                cursor.uox(1L);
                return;
            case 174: {
                data = source.hqd(cursor);
                byte valueType = data[0];
                byte comparison = data[1];
                BorderRecord2 condition = new BorderRecord2();
                filters.rrn(condition);
                condition.kgd(ByteConverter.bbkw(comparison));
                // A value type of 6 means the operand is a string starting at offset 10; any other
                // type reads a double at offset 2. The comparison byte at offset 1 is converted
                // with bbkw.
                if (valueType != 6) {
                    condition.kgd((object)BitConverter.ToDouble(data, 2));
                } else {
                    string text = BinaryHelper2.avga(data, 10);
                    condition.kgd((object)text);
                }
                break;
            }
            default:
                recordLength = cursor.uov();
                cursor.uox((long)recordLength);
                break;
            }
        }
    }

    /// <summary>
    /// Fills a value-list filter. Byte 0 equal to 1 calls SetActive(true), and the int at 4 is
    /// converted into Title. After that, 167 records add text values and 175 records add
    /// RangeRecord items, until 166 ends the group.
    /// </summary>
    private void ReadFilterValues(ShapeCollection3 values) {
        data = source.hqd(cursor);
        bool blank = data[0] == 1;
        if (blank) {
            values.SetActive(true);
        }
        int calendarType = BitConverter.ToInt32(data, 4);
        values.Title = ByteConverter.bbku(calendarType);
        while (true) {
            recordType = cursor.uou();
            switch (recordType) {
            case 166:
                cursor.uox(1L);
                return;
            case 167: {
                data = source.hqd(cursor);
                string text = BinaryHelper2.avga(data, 0);
                values.AddName(text);
                break;
            }
            case 175: {
                data = source.hqd(cursor);
                // Six 16-bit values come from offsets 0–10. xwl is called twice: first with the
                // int16 at 4, then with the converted int at 20.
                RangeRecord range = new RangeRecord();
                values.AddItem(range);
                range.xwp((int)BitConverter.ToInt16(data, 0));
                range.xwm((int)BitConverter.ToInt16(data, 2));
                range.xwl((int)BitConverter.ToInt16(data, 4));
                range.xwn((int)BitConverter.ToInt16(data, 6));
                range.xws((int)BitConverter.ToInt16(data, 8));
                range.xwq((int)BitConverter.ToInt16(data, 10));
                range.xwl(ByteConverter.bbkx(BitConverter.ToInt32(data, 20)));
                break;
            }
            default:
                recordLength = cursor.uov();
                cursor.uox((long)recordLength);
                break;
            }
        }
    }

    /// <summary>
    /// Creates a new conditional-format block at the index returned by apgg(). Its flag comes from
    /// byte 4 and its ranges from offset 8. Rules (463) and their visual sub-records are then read
    /// until 462.
    /// </summary>
    private void ReadConditionalFormatting() {
        data = source.hqd(cursor);
        int index = book.lqb().apgg();
        CellRangeContext ranges = book.lqb().apgf(index);
        ranges.bbcq = data[4] == 1;
        // rule tracks the latest 463 rule. Icon-set, data-bar and colour-scale records attach to
        // it, so they must follow a rule in the stream or they receive null.
        CellRecord7 rule = null;
        ranges.bbco = BinaryHelper2.avfy(data, 8);
        while (true) {
            recordType = cursor.uou();
            switch (recordType) {
            case 462:
                cursor.uox(1L);
                return;
            case 463: {
                data = source.hqd(cursor);
                rule = new CellRecord7(ranges);
                ranges.bbct(rule);
                int type = data[0];
                int subType = BitConverter.ToInt32(data, 4);
                int kind = BitConverter.ToInt32(data, 16);
                // The type byte, the int at 4 and the int at 16 drive bbkm, which configures the
                // rule. The int at 16 is also converted separately for Format.
                ByteConverter.bbkm(data, type, subType, kind, rule);
                rule.Format(ByteConverter.bbkl(BitConverter.ToInt32(data, 16)));
                int styleIndex = BitConverter.ToInt32(data, 8);
                // A style index of -1, or one at or beyond the workbook's style count, leaves the
                // rule without a style.
                if (styleIndex != -1 && styleIndex < workbook.afnh().tdk().Count) {
                    rule.Expression().apaw(workbook.afnh().tdk().ageb(styleIndex));
                }
                rule.IsCalculated(!((data[28] & 2) == 0));
                rule.Options((int)BitConverter.ToInt16(data, 12));
                // These two lengths act only as presence flags. The real sizes are read again from
                // the length prefixes inside the blob area.
                int formulaLength = BitConverter.ToInt32(data, 30);
                int valueLength = BitConverter.ToInt32(data, 34);
                rule.AssignValueText(BinaryHelper2.avga(data, 42));
                int offset;
                // The text at offset 42 is followed by the blobs. With a FormulaBody of "A1" the
                // blobs start at 46 + 2·2 = 50; when FormulaBody is null they start at 46.
                if (rule.FormulaBody() == null) {
                    offset = 46;
                } else {
                    offset = 46 + rule.FormulaBody().Length * 2;
                }
                if (formulaLength != 0) {
                    // Each blob copies its stored length plus 8 bytes and advances offset by that
                    // amount. For example, a stored 12 at offset 50 copies bytes 50–69, and the
                    // next blob starts at 70. CheckLength throws if the copy would run past the
                    // record.
                    formulaLength = CheckLength(data, offset, BitConverter.ToInt32(data, offset), 8);
                    rule.FormulaBytes(new byte[formulaLength + 8]);
                    Array.Copy(data, offset, rule.FormulaBytes(), 0, rule.FormulaBytes().Length);
                    offset += rule.FormulaBytes().Length;
                }
                if (valueLength != 0) {
                    valueLength = CheckLength(data, offset, BitConverter.ToInt32(data, offset), 8);
                    rule.ValueBytes(new byte[valueLength + 8]);
                    Array.Copy(data, offset, rule.ValueBytes(), 0, rule.ValueBytes().Length);
                    offset += rule.ValueBytes().Length;
                }
                break;
            }
            case 465:
                ReadIconSet(rule);
                break;
            case 467:
                ReadDataBar(rule);
                break;
            case 469:
                ReadColorScale(rule);
                break;
            default:
                recordLength = cursor.uov();
                cursor.uox((long)recordLength);
                break;
            }
        }
    }

    /// <summary>
    /// Builds the icon-set evaluator. The int at 0 is converted with bbkt. Byte 4 bit 1 set passes
    /// false to opp, and clear passes true; bit 2 set passes true to opq. The evaluator is attached
    /// to the rule before its 471 threshold values are appended, and the group ends at 466.
    /// </summary>
    private void ReadIconSet(CellRecord7 rule) {
        ArgumentList iconSet = new ArgumentList(rule);
        data = source.hqd(cursor);
        int iconType = BitConverter.ToInt32(data, 0);
        iconSet.opq(ByteConverter.bbkt(iconType));
        if ((data[4] & 2) != 0) {
            iconSet.opp(false);
        } else {
            iconSet.opp(true);
        }
        if ((data[4] & 4) != 0) {
            iconSet.opq(true);
        }
        rule.Evaluator(iconSet);
        while (true) {
            recordType = cursor.uou();
            if (recordType == 466) {
                cursor.uox(1L);
                return;
            }
            if (recordType == 471) {
                CellValue5 value = ReadConditionValue(rule);
                iconSet.opr().auem(value);
            } else {
                recordLength = cursor.uov();
                cursor.uox((long)recordLength);
            }
        }
    }

    /// <summary>
    /// Decodes one threshold: its type at offset 0 (converted with bbky) and a double at offset 4.
    /// Byte 16 sets the bool only when byte 12 is 1; the bool is true if byte 16 is 1 and false
    /// otherwise.
    /// </summary>
    private CellValue5 ReadConditionValue(CellRecord7 rule) {
        CellValue5 value = new CellValue5(rule);
        data = source.hqd(cursor);
        int valueType = BitConverter.ToInt32(data, 0);
        value.keq(ByteConverter.bbky(valueType));
        double number = BitConverter.ToDouble(data, 4);
        value.keq(number);
        if (data[12] == 1) {
            if (data[16] != 1) {
                value.keq(false);
            } else {
                value.keq(true);
            }
        }
        int formulaLength = BitConverter.ToInt32(data, 20);
        // When the formula length at offset 20 is positive, everything from offset 24 to the end
        // of the record is copied, not just that many bytes. For example, a 40-byte record yields
        // 16 bytes.
        if (formulaLength > 0) {
            value.keq(new byte[data.Length - 24]);
            Array.Copy(data, 24, value.keq(), 0, value.keq().Length);
        }
        return value;
    }

    /// <summary>
    /// Reads three byte-sized settings, then threshold values and a colour until 468. Only at that
    /// point is the bar assigned to the rule.
    /// </summary>
    private void ReadDataBar(CellRecord7 rule) {
        CellValue5 value = null;
        ConditionalRule dataBar = new ConditionalRule(workbook, rule);
        data = source.hqd(cursor);
        dataBar.rfg((int)data[0]);
        dataBar.rfe((int)data[1]);
        dataBar.rfg(data[2] == 1);
        while (true) {
            recordType = cursor.uou();
            switch (recordType) {
            case 468:
                cursor.uox(1L);
                rule.Validation(dataBar);
                return;
            case 471:
                value = ReadConditionValue(rule);
                // The first value becomes rep, and each later value replaces req. With three
                // values, req ends up holding the third.
                if (dataBar.rep != null) {
                    dataBar.req = value;
                } else {
                    dataBar.rep = value;
                }
                break;
            case 564: {
                bool isAuto = false;
                data = source.hqd(cursor);
                dataBar.rfg(ByteCodec.abqi(data, 0, out isAuto));
                break;
            }
            default:
                recordLength = cursor.uov();
                cursor.uox((long)recordLength);
                break;
            }
        }
    }

    /// <summary>
    /// Collects thresholds (471) and colours (564) in stream order and maps them when 470 arrives.
    /// Two values fill axyq and axys with colours 0 and 1; three fill axyq, axyr and axys with
    /// colours 0–2. Any other count leaves the scale's points unset, but the scale is still
    /// attached to the rule.
    /// </summary>
    private void ReadColorScale(CellRecord7 rule) {
        AxisSettings colorScale = new AxisSettings(workbook, rule);
        OperandList values = new OperandList(rule);
        // Colours pair with values by position, so for n values the first n colours collected are
        // used.
        ArrayList colors = new ArrayList(3);
        data = source.hqd(cursor);
        while (true) {
            recordType = cursor.uou();
            switch (recordType) {
            case 470:
                cursor.uox(1L);
                if (values.Count == 2) {
                    colorScale.axyq = values.auem(0);
                    colorScale.axys = values.auem(1);
                    colorScale.axyt = (ColorValue)colors[0];
                    colorScale.axzf((ColorValue)colors[1]);
                } else if (values.Count == 3) {
                    colorScale.axyq = values.auem(0);
                    colorScale.axyr = values.auem(1);
                    colorScale.axys = values.auem(2);
                    colorScale.axza((ColorValue)colors[0]);
                    colorScale.axyy((ColorValue)colors[1]);
                    colorScale.axzf((ColorValue)colors[2]);
                }
                rule.Formatting(colorScale);
                return;
            case 471: {
                CellValue5 value = ReadConditionValue(rule);
                values.auem(value);
                break;
            }
            case 564: {
                bool isAuto = false;
                data = source.hqd(cursor);
                ColorValue color = ByteCodec.abqi(data, 0, out isAuto);
                colors.Add(color);
                break;
            }
            default:
                recordLength = cursor.uov();
                cursor.uox((long)recordLength);
                break;
            }
        }
    }

    /// <summary>
    /// Adds one PropertySet to book.lpk() for each 64 record, until 574. Each record packs flags in
    /// bytes 0–2, then a range count at offset 4, 16-byte ranges, four strings and two
    /// length-prefixed formula blobs.
    /// </summary>
    private void ReadDataValidations() {
        data = source.hqd(cursor);
        CellFormat7 validations = book.lpk();
        while (true) {
            recordType = cursor.uou();
            if (recordType == 574) {
                cursor.uox(1L);
                return;
            }
            if (recordType != 64) {
                recordLength = cursor.uov();
                cursor.uox((long)recordLength);
                continue;
            }
            data = source.hqd(cursor);
            PropertySet validation = new PropertySet(validations);
            validations.bbci(validation);
            // The low 4 bits give the value type, and values 8–15 are ignored. Bits 4–6 map 0, 16
            // and 32 to FlagKind 1, 2 and 0; any other value leaves FlagKind unchanged.
            int valueType = data[0] & 15;
            if (valueType < 8) {
                validation.kdk((StringKind)valueType);
            }
            switch (data[0] & 112) {
            case 0:
                validation.kdk((FlagKind)1);
                break;
            case 16:
                validation.kdk((FlagKind)2);
                break;
            case 32:
                validation.kdk((FlagKind)0);
                break;
            }
            // Bit 0 of byte 1 is passed as it is. Bit 1 is inverted, so a clear bit yields true.
            validation.kdk((data[1] & 1) != 0);
            validation.kdw((data[1] & 2) == 0);
            // Builds an 8-bit field whose low six bits are bits 2–7 of byte 1 and whose top two
            // bits are bits 0–1 of byte 2. Byte 1 = 0x04 with byte 2 = 0 gives 1, so BoolKind 1.
            // Byte 1 = 0x10 gives 4, which sets nothing. Byte 2 = 1 gives 64, so BoolKind 0.
            switch (((data[2] & 3) << 6) + ((data[1] & 252) >> 2)) {
            case 1:
                validation.kdk((BoolKind)1);
                break;
            case 2:
                validation.kdk((BoolKind)2);
                break;
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
                break;
            default:
                validation.kdk((BoolKind)0);
                break;
            }
            validation.kdq((data[2] & 4) != 0);
            validation.kdp((data[2] & 8) != 0);
            // The high nibble of byte 2 selects CellKind2 for the values 0–112. Values of 128 and
            // above set nothing.
            switch (data[2] & 240) {
            case 0:
                validation.kdk((CellKind2)0);
                break;
            case 16:
                validation.kdk((CellKind2)7);
                break;
            case 32:
                validation.kdk((CellKind2)1);
                break;
            case 48:
                validation.kdk((CellKind2)8);
                break;
            case 64:
                validation.kdk((CellKind2)2);
                break;
            case 80:
                validation.kdk((CellKind2)4);
                break;
            case 96:
                validation.kdk((CellKind2)3);
                break;
            case 112:
                validation.kdk((CellKind2)5);
                break;
            }
            int offset = 4;
            int rangeCount = BitConverter.ToInt32(data, offset);
            offset += 4;
            // Ranges are 16 bytes each. The ints at +0 and +8 go to FirstColumn and FirstRow, and
            // those at +4 and +12 go to aedg and aedi.
            for (int k = 0; k < rangeCount; k++) {
                CellRange4 range = default(CellRange4);
                range.FirstColumn = BitConverter.ToInt32(data, offset);
                range.aedg = BitConverter.ToInt32(data, offset + 4);
                range.FirstRow = BitConverter.ToInt32(data, offset + 8);
                range.aedi = BitConverter.ToInt32(data, offset + 12);
                validation.kec().Add(range);
                offset += 16;
            }
            validation.kds(BinaryHelper2.avfz(data, ref offset));
            validation.kdq(BinaryHelper2.avfz(data, ref offset));
            validation.kdp(BinaryHelper2.avfz(data, ref offset));
            validation.kdn(BinaryHelper2.avfz(data, ref offset));
            // Each formula blob is a 4-byte length, then the bytes, then 4 more bytes that are
            // skipped. For example, a length of 10 at offset 60 copies bytes 64–73, and the next
            // length is read at 78.
            int length = CheckLength(data, offset + 4, BitConverter.ToInt32(data, offset), 0);
            validation.kdq(new byte[length]);
            offset += 4;
            Array.Copy(data, offset, validation.kee(), 0, length);
            offset += length + 4;
            length = CheckLength(data, offset + 4, BitConverter.ToInt32(data, offset), 0);
            validation.kdk(new byte[length]);
            offset += 4;
            Array.Copy(data, offset, validation.kdw(), 0, length);
            offset += length + 4;
            // The anchor for the formula text is the range with the smallest FirstColumn. The scan
            // runs from the last range with a strict <, so on a tie the later range wins. Ranges
            // (5,2), (3,7) and (3,1) give column 3, row 1. With no ranges the anchor stays at
            // column 1048575, row 0.
            int column = 1048575;
            int row = 0;
            for (int k = validation.kec().Count - 1; k >= 0; k--) {
                CellRange4 range = (CellRange4)validation.kec()[k];
                if (range.FirstColumn < column) {
                    column = range.FirstColumn;
                    row = range.FirstRow;
                }
            }
            // Both blobs are turned into text relative to that anchor, using kdm() and
            // workbook.afnh().
            string first = PropertySet.kdk(workbook.afnh(), validation.kee(), 0, validation.kdm(), column, row);
            string second = PropertySet.kdk(workbook.afnh(), validation.kdw(), 0, validation.kdm(), column, row);
            validation.kdv(first);
            validation.kdk(second);
        }
    }

    /// <summary>
    /// Variant reader that ends at 1154 and reads entries of type 1053. Each entry has a flag byte
    /// at offset 0 (bit 2 means formulas are present) and ranges from offset 12. Optional formulas
    /// follow, then the same three-byte flag block as in ReadDataValidations. ReadValidationFlags
    /// decodes that block at whatever offset has been reached.
    /// </summary>
    private void ReadDataValidationsEx() {
        data = source.hqd(cursor);
        CellFormat7 validations = book.lpk();
        while (true) {
            recordType = cursor.uou();
            if (recordType == 1154) {
                cursor.uox(1L);
                return;
            }
            if (recordType != 1053) {
                recordLength = cursor.uov();
                cursor.uox((long)recordLength);
                continue;
            }
            data = source.hqd(cursor);
            PropertySet validation = new PropertySet(validations);
            validations.bbci(validation);
            byte flags = data[0];
            bool hasFormulas = (flags & 4) != 0;
            int offset = 12;
            int rangeCount = BitConverter.ToInt32(data, offset);
            offset += 4;
            if (rangeCount > 0) {
                for (int k = 0; k < rangeCount; k++) {
                    CellRange4 range = default(CellRange4);
                    range.FirstColumn = BitConverter.ToInt32(data, offset);
                    range.aedg = BitConverter.ToInt32(data, offset + 4);
                    range.FirstRow = BitConverter.ToInt32(data, offset + 8);
                    range.aedi = BitConverter.ToInt32(data, offset + 12);
                    validation.kec().Add(range);
                    offset += 16;
                }
            }
            if (hasFormulas) {
                // Eight bytes are skipped. Both blob lengths come first and both blobs follow
                // them. With one range, the first length is at 40 and the second at 44, so the
                // blobs start at 48; lengths of 6 and 10 then put the flags at 64.
                offset += 4;
                offset += 4;
                int firstLength = CheckLength(data, offset + 8, BitConverter.ToInt32(data, offset), 0);
                validation.kdq(new byte[firstLength]);
                offset += 4;
                int secondLength = CheckLength(data, offset + 4 + firstLength, BitConverter.ToInt32(data, offset), 0);
                validation.kdk(new byte[secondLength]);
                offset += 4;
                Array.Copy(data, offset, validation.kee(), 0, firstLength);
                offset += firstLength;
                Array.Copy(data, offset, validation.kdw(), 0, secondLength);
                offset += secondLength;
                int column = 1048575;
                int row = 0;
                for (int k = validation.kec().Count - 1; k >= 0; k--) {
                    CellRange4 range = (CellRange4)validation.kec()[k];
                    if (range.FirstColumn < column) {
                        column = range.FirstColumn;
                        row = range.FirstRow;
                    }
                }
                string first = PropertySet.kdk(workbook.afnh(), validation.kee(), 0, validation.kdm(), column, row);
                string second = PropertySet.kdk(workbook.afnh(), validation.kdw(), 0, validation.kdm(), column, row);
                validation.kdv(first);
                validation.kdk(second);
            }
            // Without the formula flag, the flags are read directly after the ranges.
            ReadValidationFlags(offset, validation);
        }
    }

    /// <summary>
    /// Same bit decoding as the inline block in ReadDataValidations, but shifted to start at
    /// offset. It reads the data field that the caller set, so a change to one copy of the decoding
    /// needs the same change in the other.
    /// </summary>
    private void ReadValidationFlags(int offset, PropertySet validation) {
        int valueType = data[offset] & 15;
        if (valueType < 8) {
            validation.kdk((StringKind)valueType);
        }
        switch (data[offset] & 112) {
        case 0:
            validation.kdk((FlagKind)1);
            break;
        case 16:
            validation.kdk((FlagKind)2);
            break;
        case 32:
            validation.kdk((FlagKind)0);
            break;
        }
        validation.kdk((data[offset + 1] & 1) != 0);
        validation.kdw((data[offset + 1] & 2) == 0);
        switch (((data[offset + 2] & 3) << 6) + ((data[offset + 1] & 252) >> 2)) {
        case 1:
            validation.kdk((BoolKind)1);
            break;
        case 2:
            validation.kdk((BoolKind)2);
            break;
        case 4:
        case 5:
        case 6:
        case 7:
        case 8:
        case 9:
        case 10:
            break;
        default:
            validation.kdk((BoolKind)0);
            break;
        }
        validation.kdq((data[offset + 2] & 4) != 0);
        validation.kdp((data[offset + 2] & 8) != 0);
        switch (data[offset + 2] & 240) {
        case 0:
            validation.kdk((CellKind2)0);
            break;
        case 16:
            validation.kdk((CellKind2)7);
            break;
        case 32:
            validation.kdk((CellKind2)1);
            break;
        case 48:
            validation.kdk((CellKind2)8);
            break;
        case 64:
            validation.kdk((CellKind2)2);
            break;
        case 80:
            validation.kdk((CellKind2)4);
            break;
        case 96:
            validation.kdk((CellKind2)3);
            break;
        case 112:
            validation.kdk((CellKind2)5);
            break;
        }
    }

    /// <summary>
    /// Byte 0 goes to wfn. Six length-prefixed strings are then read from offset 2, in a fixed
    /// order, and sent to wfs, wfy, wfn, wfu, wfo and wfq in turn. Each non-empty string is split
    /// by StringSplitter.ayng, and every non-null part is passed with its index, so a null or empty
    /// string changes nothing.
    /// </summary>
    private void ReadHeaderFooter() {
        data = source.hqd(cursor);
        Cell6 setup = book.lop();
        setup.wfn(data[0]);
        int offset = 2;
        string text;
        string[] parts;

        // The order of the strings in the record decides which setter receives each one.
        // Reordering these blocks would shift every later string to the wrong setter.
        text = BinaryHelper2.avfz(data, ref offset);
        if (!string.IsNullOrEmpty(text)) {
            parts = StringSplitter.ayng(text);
            for (int k = 0; k < parts.Length; k++) {
                if (parts[k] != null) {
                    setup.wfs(k, parts[k]);
                }
            }
        }

        text = BinaryHelper2.avfz(data, ref offset);
        if (!string.IsNullOrEmpty(text)) {
            parts = StringSplitter.ayng(text);
            for (int k = 0; k < parts.Length; k++) {
                if (parts[k] != null) {
                    setup.wfy(k, parts[k]);
                }
            }
        }

        text = BinaryHelper2.avfz(data, ref offset);
        if (!string.IsNullOrEmpty(text)) {
            parts = StringSplitter.ayng(text);
            for (int k = 0; k < parts.Length; k++) {
                if (parts[k] != null) {
                    setup.wfn(k, parts[k]);
                }
            }
        }

        text = BinaryHelper2.avfz(data, ref offset);
        if (!string.IsNullOrEmpty(text)) {
            parts = StringSplitter.ayng(text);
            for (int k = 0; k < parts.Length; k++) {
                if (parts[k] != null) {
                    setup.wfu(k, parts[k]);
                }
            }
        }

        text = BinaryHelper2.avfz(data, ref offset);
        if (!string.IsNullOrEmpty(text)) {
            parts = StringSplitter.ayng(text);
            for (int k = 0; k < parts.Length; k++) {
                if (parts[k] != null) {
                    setup.wfo(k, parts[k]);
                }
            }
        }

        text = BinaryHelper2.avfz(data, ref offset);
        if (!string.IsNullOrEmpty(text)) {
            parts = StringSplitter.ayng(text);
            for (int k = 0; k < parts.Length; k++) {
                if (parts[k] != null) {
                    setup.wfq(k, parts[k]);
                }
            }
        }
    }

    /// <summary>
    /// Reads a 16-byte range at offset 0 and three strings from offset 16. An empty address is
    /// filled from the ExtensionItem whose key in context.hvc matches the relation id. The link is
    /// then created over the range, and its location is set only when non-empty.
    /// </summary>
    private void ReadHyperlink() {
        data = source.hqd(cursor);
        CellRange4 range = BinaryHelper2.avfx(data, 0);
        int offset = 16;
        string relationId = BinaryHelper2.avfz(data, ref offset);
        string address = BinaryHelper2.avfz(data, ref offset);
        string location = BinaryHelper2.avfz(data, ref offset);
        if (relationId != null) {
            Hashtable relations = context.hvc;
            if (relations != null && relations.ContainsKey(relationId)) {
                ExtensionItem item = (ExtensionItem)relations[relationId];
                if (address == null || address == "") {
                    address = item.abrl;
                }
            }
        }
        // Width and height are inclusive spans. FirstColumn 2 with aedg 4 gives 3, so a
        // single-cell range gives 1 and 1.
        int index = book.lok().atte(range.FirstColumn, range.FirstRow, range.aedg - range.FirstColumn + 1, range.aedi - range.FirstRow + 1, address);
        FormulaCell link = book.lok().attd(index);
        if (location != null && location.Length != 0) {
            link.axai(location);
        }
    }

    /// <summary>
    /// Flags sit in byte 32. When bit 2 is clear, the ints at 0, 8 and 12 are applied, together
    /// with either the int at 4 or, when fitToPage is set, the ints at 24 and 28. Because fitToPage
    /// comes from ReadSheetProperties, the result depends on that record being read first.
    /// </summary>
    internal void ReadStyleFlags() {
        data = source.hqd(cursor);
        Cell6 setup = book.lop();
        if ((data[32] & 4) == 0) {
            setup.wfn((BorderEdge)BitConverter.ToInt32(data, 0));
            if (!fitToPage) {
                setup.wfs(BitConverter.ToInt32(data, 4));
            } else {
                setup.wgw(BitConverter.ToInt32(data, 24));
                setup.wgu(BitConverter.ToInt32(data, 28));
            }
            setup.whi(BitConverter.ToInt32(data, 8));
            setup.wgo(BitConverter.ToInt32(data, 12));
            // FillKind is set only when bit 6 is also clear: bit 1 set gives 0, and bit 1 clear
            // gives 1.
            if ((data[32] & 64) == 0) {
                setup.wfn((FillKind)((data[32] & 2) != 0 ? 0 : 1));
            }
        }
        // Bit 7 applies the int at offset 20 and passes false to wfu.
        if ((data[32] & 128) != 0) {
            setup.wgt(BitConverter.ToInt32(data, 20));
            setup.wfu(false);
        }
        setup.wfn((DataKind)((data[32] & 1) == 0 ? 0 : 1));
        setup.wfy((data[32] & 8) != 0);
        setup.wgf((data[32] & 16) != 0);
        // Bit 5 of byte 32 and bit 0 of byte 33 both set AlignmentKind2. If both bits are on, the
        // later value, 2, wins.
        if ((data[32] & 32) != 0) {
            setup.wfn((AlignmentKind2)0);
        }
        if ((data[33] & 1) != 0) {
            setup.wfn((AlignmentKind2)2);
        }
        // Bits 1–2 of byte 33 map 0, 1, 2 and 3 to PrintFlag 2, 0, 1 and 3. For example, byte 33 =
        // 0x04 gives 2, so PrintFlag 1.
        switch ((data[33] & 6) >> 1) {
        case 0:
            setup.wfn((PrintFlag)2);
            break;
        case 1:
            setup.wfn((PrintFlag)0);
            break;
        case 2:
            setup.wfn((PrintFlag)1);
            break;
        case 3:
            setup.wfn((PrintFlag)3);
            break;
        }
    }

    /// <summary>
    /// Decodes byte 0. Bits 0, 1 and 2 each give one flag. wfq is true only when bits 3 and 4 are
    /// both set, so 0x18 gives true and 0x08 gives false.
    /// </summary>
    internal void ReadDefaultFlags() {
        data = source.hqd(cursor);
        Cell6 setup = book.lop();
        setup.wfs((data[0] & 1) != 0);
        setup.wgb((data[0] & 2) != 0);
        setup.wgs((data[0] & 4) != 0);
        setup.wfq((data[0] & 24) == 24);
    }

    /// <summary>
    /// Six consecutive doubles at offsets 0–40 go to the page setup in a fixed order.
    /// </summary>
    internal void ReadMarginRecord() {
        data = source.hqd(cursor);
        Cell6 setup = book.lop();
        setup.wfn(BitConverter.ToDouble(data, 0));
        setup.wfy(BitConverter.ToDouble(data, 8));
        setup.wfs(BitConverter.ToDouble(data, 16));
        setup.wgc(BitConverter.ToDouble(data, 24));
        setup.wfo(BitConverter.ToDouble(data, 32));
        setup.wfu(BitConverter.ToDouble(data, 40));
    }

    /// <summary>
    /// Reads a count, then up to that many 176 records, each a range added to the sheet's agpi()
    /// collection. A different type ends the loop early without being consumed, so ParseRecord
    /// dispatches that record next. A count of 0 or less reads nothing more.
    /// </summary>
    internal void ReadRowRecords() {
        data = source.hqd(cursor);
        int count = BitConverter.ToInt32(data, 0);
        CellRangeCollection merged = book.lmx().agpi();
        int read = 0;
        while (read < count) {
            recordType = cursor.uou();
            if (recordType != 176) {
                return;
            }
            data = source.hqd(cursor);
            merged.Add(BinaryHelper2.avfx(data, 0));
            read++;
        }
    }

    /// <summary>
    /// The uint16 at offset 0 goes to qjb, and byte 2 equal to 0 gives true for qkc. The remaining
    /// fifteen flags are single bytes at offsets 6, 10, …, 62, each true only when it is exactly 1.
    /// </summary>
    private void ReadProtection() {
        data = source.hqd(cursor);
        FeatureSet protection = book.lmo();
        protection.qjb(BitConverter.ToUInt16(data, 0));
        protection.qkc(data[2] == 0);
        protection.qje(data[6] == 1);
        protection.qkg(data[10] == 1);
        protection.qjn(data[14] == 1);
        protection.qjr(data[18] == 1);
        protection.qjq(data[22] == 1);
        protection.qjm(data[26] == 1);
        protection.qjz(data[30] == 1);
        protection.qjx(data[34] == 1);
        protection.qjd(data[38] == 1);
        protection.qjf(data[42] == 1);
        protection.qjv(data[46] == 1);
        protection.qjo(data[50] == 1);
        protection.qjj(data[54] == 1);
        protection.qka(data[58] == 1);
        protection.qkh(data[62] == 1);
    }

    /// <summary>
    /// Cell loop that runs until 146. Type 0 starts a row. Types 1–11 carry an explicit column at
    /// offset 0 and a style at offset 4, with the value at 8. Types 12–18 have no column: they take
    /// the previous cell's column plus one, with the style at 0 and the value at 4. Types 426 and
    /// 427 attach array or shared formulas to the last cell read.
    /// </summary>
    private void ReadSheetData() {
        // The opening marker is consumed with uox(1L) rather than by reading a payload, just like
        // 146 at the end.
        cursor.uox(1L);
        int row = 0;
        int offset = 0;
        // cell and row carry over between records, so a next-column record or a formula record
        // must follow some cell in this loop.
        Cell5 cell = null;
        string text;
        byte[] bytes;
        while (true) {
            recordType = cursor.uou();
            switch (recordType) {
            case 0:
                row = ReadRowHeader();
                break;
            case 1:
                data = source.hqd(cursor);
                cell = ReadCell(data, 0, row);
                break;
            case 2:
                data = source.hqd(cursor);
                cell = ReadCell(data, 0, row);
                cell.SetValue(ReadRkNumber(data, 8));
                break;
            case 3:
                data = source.hqd(cursor);
                cell = ReadCell(data, 0, row);
                cell.SetValue(TextHelper.yhe(data[8]));
                break;
            case 4:
                data = source.hqd(cursor);
                cell = ReadCell(data, 0, row);
                cell.SetValue(data[8] != 0 ? Alignment.mhx : Alignment.mhy);
                break;
            case 5:
                data = source.hqd(cursor);
                cell = ReadCell(data, 0, row);
                cell.SetValue(BitConverter.ToDouble(data, 8));
                break;
            case 6:
                data = source.hqd(cursor);
                cell = ReadCell(data, 0, row);
                cell.SetStringValue(BinaryHelper2.avga(data, 8));
                break;
            case 7: {
                data = source.hqd(cursor);
                cell = ReadCell(data, 0, row);
                // String-table references at or above asxw() are ignored, which leaves the cell
                // with only its style.
                int stringIndex = BitConverter.ToInt32(data, 8);
                if (stringIndex < sheet.agox().asxw()) {
                    sheet.agox().asxv(cell, stringIndex);
                }
                break;
            }
            case 8:
                data = source.hqd(cursor);
                cell = ReadCell(data, 0, row);
                // Formula cell with a text result. The text starts at offset 8, the 2 bytes after
                // it are skipped, and the rest is formula bytes. The byte count assumes the string
                // took 4 + 2·length bytes; for example, "ab" in a 40-byte record stores 40 − 14 −
                // 4 = 22 bytes.
                offset = 8;
                text = BinaryHelper2.avfz(data, ref offset);
                offset += 2;
                bytes = new byte[data.Length - 10 - 4 - text.Length * 2];
                Array.Copy(data, offset, bytes, 0, bytes.Length);
                cell.StoreRecord(bytes);
                cell.SetValue(text);
                break;
            case 9:
                data = source.hqd(cursor);
                cell = ReadCell(data, 0, row);
                // Numeric result: a double at offset 8, with the formula bytes running from 18 to
                // the end. Bytes 16–17 are not read.
                offset = 18;
                bytes = new byte[data.Length - 18];
                Array.Copy(data, offset, bytes, 0, data.Length - 18);
                cell.StoreRecord(bytes);
                cell.SetValue(BitConverter.ToDouble(data, 8));
                break;
            case 10:
                data = source.hqd(cursor);
                cell = ReadCell(data, 0, row);
                // Byte-valued results sit at offset 8, and the formula bytes start at 11.
                offset = 11;
                bytes = new byte[data.Length - 11];
                Array.Copy(data, offset, bytes, 0, data.Length - 11);
                cell.StoreRecord(bytes);
                cell.SetValue(data[8] == 1 ? Alignment.mhx : Alignment.mhy);
                break;
            case 11:
                data = source.hqd(cursor);
                cell = ReadCell(data, 0, row);
                offset = 11;
                bytes = new byte[data.Length - 11];
                Array.Copy(data, offset, bytes, 0, data.Length - 11);
                cell.StoreRecord(bytes);
                cell.SetValue(TextHelper.yhe(data[8]));
                break;
            case 12:
                data = source.hqd(cursor);
                // Next-column records use ReadNextCell, so their values sit 4 bytes earlier than
                // in types 1–11.
                cell = ReadNextCell(data, 0, cell);
                break;
            case 13:
                data = source.hqd(cursor);
                cell = ReadNextCell(data, 0, cell);
                cell.SetValue(ReadRkNumber(data, 4));
                break;
            case 14:
                data = source.hqd(cursor);
                cell = ReadNextCell(data, 0, cell);
                cell.SetValue(TextHelper.yhe(data[4]));
                break;
            case 15:
                data = source.hqd(cursor);
                cell = ReadNextCell(data, 0, cell);
                cell.SetValue(data[4] != 0 ? Alignment.mhx : Alignment.mhy);
                break;
            case 16:
                data = source.hqd(cursor);
                cell = ReadNextCell(data, 0, cell);
                cell.SetValue(BitConverter.ToDouble(data, 4));
                break;
            case 17:
                data = source.hqd(cursor);
                cell = ReadNextCell(data, 0, cell);
                cell.SetStringValue(BinaryHelper2.avga(data, 4));
                break;
            case 18: {
                data = source.hqd(cursor);
                cell = ReadNextCell(data, 0, cell);
                int stringIndex = BitConverter.ToInt32(data, 4);
                if (stringIndex < sheet.agox().asxw()) {
                    sheet.agox().asxv(cell, stringIndex);
                }
                break;
            }
            case 146:
                cursor.uox(1L);
                return;
            case 426: {
                data = source.hqd(cursor);
                CellRange4 arrayRange = BinaryHelper2.avfx(data, 0);
                // Array formulas skip 17 header bytes and mark the cell through afzx(true). Shared
                // formulas (type 427) skip 16 bytes.
                byte[] arrayFormula = new byte[data.Length - 17];
                Array.Copy(data, 17, arrayFormula, 0, arrayFormula.Length);
                cell.SetData(new CellRecord(arrayRange, true, arrayFormula));
                cell.Cell().afzx(true);
                break;
            }
            case 427: {
                data = source.hqd(cursor);
                CellRange4 sharedRange = BinaryHelper2.avfx(data, 0);
                byte[] sharedFormula = new byte[data.Length - 16];
                Array.Copy(data, 16, sharedFormula, 0, sharedFormula.Length);
                cell.SetData(new CellRecord(sharedRange, false, sharedFormula));
                break;
            }
            default:
                recordLength = cursor.uov();
                cursor.uox((long)recordLength);
                break;
            }
        }
    }

    /// <summary>
    /// Checks that length bytes plus extra fit in buffer from offset. It returns length unchanged
    /// or throws ArgumentOutOfRangeException. The sum is done in long so a huge length cannot wrap
    /// around. For example, with a 100-byte buffer, offset 40 and extra 8, a length of 52 is
    /// accepted and 53 is rejected.
    /// </summary>
    private static int CheckLength(byte[] buffer, int offset, int length, int extra) {
        if (length < 0 || offset < 0 || offset > buffer.Length || (long)length + extra > buffer.Length - offset) {
            throw new ArgumentOutOfRangeException("length");
        }
        return length;
    }

    /// <summary>
    /// Decodes a packed 32-bit number. If bit 1 is set, the upper 30 bits are a signed integer (raw
    /// &gt;&gt; 2). If it is clear, raw with its low two bits zeroed becomes the high 32 bits of a
    /// double on a little-endian host. Bit 0 then divides by 100. For example, raw 402 gives 100,
    /// raw 403 gives 1.0, and 0x3FF00000 gives 1.0.
    /// </summary>
    private double ReadRkNumber(byte[] buffer, int offset) {
        int raw = BitConverter.ToInt32(buffer, offset);
        double value = 0d;
        if ((raw & 2) == 0) {
            int high = raw - (raw & 3);
            byte[] bytes = new byte[8];
            Array.Copy(BitConverter.GetBytes(high), 0, bytes, 4, 4);
            value = BitConverter.ToDouble(bytes, 0);
        } else {
            value = raw >> 2;
        }
        if ((raw & 1) != 0) {
            value /= 100d;
        }
        return value;
    }

    /// <summary>
    /// Creates the cell in the previous cell's row at the next column. Its style comes from the int
    /// at offset, mapped through linkTable.ayou. previous must not be null.
    /// </summary>
    private Cell5 ReadNextCell(byte[] buffer, int offset, Cell5 previous) {
        // Only the low 24 bits index the style table, so 0x01000005 maps to entry 5.
        int styleIndex = (int)linkTable.ayou[BitConverter.ToInt32(buffer, offset) & 16777215];
        Cell5 cell = sheet.agoy().wbs(previous.RowIndex(), previous.ColumnIndex() + 1, false, false, false);
        cell.SetSlot(styleIndex);
        return cell;
    }

    /// <summary>
    /// Creates the cell at the given row, in the column stored at offset. It then applies the style
    /// from offset + 4, mapped through linkTable.ayou using the low 24 bits.
    /// </summary>
    private Cell5 ReadCell(byte[] buffer, int offset, int row) {
        int column = BitConverter.ToInt32(buffer, offset);
        int styleIndex = (int)linkTable.ayou[BitConverter.ToInt32(buffer, offset + 4) & 16777215];
        Cell5 cell = sheet.agoy().wbs(row, column, false, false, false);
        cell.SetSlot(styleIndex);
        return cell;
    }

    /// <summary>
    /// Reads the row number and its attributes and returns the row for the cells that follow. Byte
    /// 11 holds an outline level in bits 0–2 and four flags in bits 3–6; bit 5 is inverted before
    /// it reaches akcf.
    /// </summary>
    private int ReadRowHeader() {
        data = source.hqd(cursor);
        int row = BitConverter.ToInt32(data, 0);
        CellRange7 rowInfo = sheet.agoy().wbs(row, false, false);
        rowInfo.akbx(BitConverter.ToUInt16(data, 8));
        rowInfo.akbx((byte)(data[11] & 7));
        rowInfo.akbx((data[11] & 8) != 0);
        rowInfo.akby((data[11] & 16) != 0);
        rowInfo.akcf(!((data[11] & 32) >> 5 == 1));
        rowInfo.akbv((data[11] & 64) != 0);
        // The style at offset 4 is mapped through ayou without masking. It applies only when
        // akcf() reports true, which after the inverted store corresponds to bit 5 being clear.
        if (rowInfo.akcf()) {
            rowInfo.akch((int)linkTable.ayou[BitConverter.ToInt32(data, 4)]);
        }
        return row;
    }

    /// <summary>
    /// Applies one column-info record to each column from first to last: the mapped style, the
    /// width, the hidden state, the outline level and the collapsed state.
    /// </summary>
    private void ReadColumnInfo() {
        data = source.hqd(cursor);
        int first = BitConverter.ToInt32(data, 0);
        int last = BitConverter.ToInt32(data, 4);
        int width = BitConverter.ToInt32(data, 8);
        int styleIndex = BitConverter.ToInt32(data, 12);
        styleIndex = (int)linkTable.ayou[styleIndex];
        bool hidden = (data[16] & 1) != 0;
        bool collapsed = (data[17] & 16) != 0;
        int outlineLevel = data[17] & 7;
        CellList3 columns = book.lmx().agqj();
        int column = first;
        while (column <= last) {
            ColumnInfo3 info;
            // A range that ends below 16383 gets one entry per column through arci. A range
            // reaching 16383 or beyond uses the arcc() entry, tagged with the first column, and
            // the method returns after that single pass.
            if (last < 16383) {
                info = columns.arci(column);
            } else {
                info = columns.arcc();
                info.xul(column);
            }
            info.xun(styleIndex);
            int padding = workbook.afnh().tbz();
            workbook.afnh().tdu();
            // The width is the stored value minus the workbook's tbz() padding, measured in
            // 256ths. For example, 2560 with a padding of 0 gives 10.0.
            info.xun((width - padding) / 256d);
            if (hidden) {
                info.xul(true);
            }
            info.xun((byte)outlineLevel);
            info.xun(collapsed);
            if (last >= 16383) {
                return;
            }
            column++;
        }
    }

    /// <summary>
    /// Bit 0 of byte 1 sets fitToPage for the later page-setup record, and bit 2 goes to lnl. A
    /// colour token starts at offset 3; a kind-2 token reads bytes 7–9. It becomes the tab colour
    /// only when ReadTokenValue reports neither auto nor opaque. The ints at 11 and 15 are applied
    /// unless they are -1, and the string at 19 goes to lmt.
    /// </summary>
    private void ReadSheetProperties() {
        bool isAuto = false;
        data = source.hqd(cursor);
        fitToPage = (data[1] & 1) != 0;
        book.lnl((data[1] & 4) != 0);
        ColorValue tabColor = ReadTokenValue(data, 3, out isAuto);
        if (!isAuto && !tabColor.IsOpaque()) {
            book.lmt(tabColor.ToColor(workbook));
        }
        int value = BitConverter.ToInt32(data, 11);
        if (value != -1) {
            book.lox(value);
        }
        value = BitConverter.ToInt32(data, 15);
        if (value != -1) {
            book.lnq(value);
        }
        book.lmt(BinaryHelper2.avga(data, 19));
    }

    /// <summary>
    /// Replaces the sheet's selection list with a new ItemList2. It then reads view (137), pane
    /// (151) and selection (152) records until 134, appending selections in stream order.
    /// </summary>
    private void ReadSheetViews() {
        // As in ReadSheetData, the opening marker is consumed with uox(1L) without reading a
        // payload.
        cursor.uox(1L);
        ItemList2 selections = new ItemList2(book);
        book.lmq(selections);
        while (true) {
            recordType = cursor.uou();
            switch (recordType) {
            case 134:
                cursor.uox(1L);
                return;
            case 137:
                data = source.hqd(cursor);
                // Bits 1–6 of byte 0 and bit 0 of byte 1 map to view flags, followed by the ints
                // at 6, 10 and 14 and the short at 18. ReadSheetProperties also sets lox and lnq,
                // so whichever record comes later wins.
                book.lnf((data[0] & 2) != 0);
                book.lni((data[0] & 4) != 0);
                book.lnk((data[0] & 8) != 0);
                book.lno((data[0] & 16) != 0);
                book.lnq((data[0] & 32) != 0);
                book.lnt((data[0] & 64) != 0);
                book.lnl((data[1] & 1) != 0);
                book.lox(BitConverter.ToInt32(data, 6));
                book.lnq(BitConverter.ToInt32(data, 10));
                book.lnk(BitConverter.ToInt32(data, 14));
                book.lmq((int)BitConverter.ToInt16(data, 18));
                break;
            case 151: {
                data = source.hqd(cursor);
                LayoutState pane = book.lmr();
                // Offsets 0 and 8 hold doubles that are truncated toward zero, so 1234.9 becomes
                // 1234.
                pane.Bottom((int)BitConverter.ToDouble(data, 0));
                pane.Top((int)BitConverter.ToDouble(data, 8));
                pane.PrimaryWidth(BitConverter.ToInt32(data, 16));
                pane.CurrentHeight(BitConverter.ToInt32(data, 20));
                pane.Mode((byte)BitConverter.ToInt32(data, 24));
                book.lnb((data[28] & 1) != 0);
                break;
            }
            case 152: {
                data = source.hqd(cursor);
                ChartPoint selection = new ChartPoint(BitConverter.ToInt32(data, 0));
                selection.odp(BitConverter.ToInt32(data, 4));
                selection.odr(BitConverter.ToInt32(data, 8));
                selection.odq(BitConverter.ToInt32(data, 12));
                selection.odp(BinaryHelper2.avfy(data, 16));
                selections.Add(selection);
                break;
            }
            default:
                recordLength = cursor.uov();
                cursor.uox((long)recordLength);
                break;
            }
        }
    }

    /// <summary>
    /// Sets the sheet's defaults. A uint16 at offset 4 other than 8 is multiplied by 8 and
    /// converted: below 12 it is divided by 12, otherwise the result is (pixels − 5) / 7. So 10
    /// gives (80 − 5) / 7 ≈ 10.71, and 1 gives 8/12 ≈ 0.67.
    /// </summary>
    private void ReadFormatInfo() {
        data = source.hqd(cursor);
        ushort baseWidth = BitConverter.ToUInt16(data, 4);
        if (baseWidth != 8) {
            int pixels = baseWidth * 8;
            double width = 0d;
            if (pixels < 12) {
                width = pixels / 12d;
            } else {
                width = (pixels - 5) / 7d;
            }
            book.lmx().agpl(width);
        }
        // Rounds tbb()·8 + tdu() up to the next multiple of 8 using integer division, always
        // adding one step. With tbb 7 and tdu 5 this is (61 / 8 + 1)·8 = 64, and the default width
        // is (64 − 5) / 7 ≈ 8.43.
        int rounded = ((workbook.afnh().tbb() * 8 + workbook.afnh().tdu()) / 8 + 1) * 8;
        double defaultWidth = ((double)rounded - (double)workbook.afnh().tdu()) / workbook.afnh().tbb();
        book.lmx().agqj().arcc(defaultWidth);
        int rowHeight = BitConverter.ToUInt16(data, 6);
        // Bit 1 of byte 8 forces the default row height to 0; otherwise the uint16 at offset 6 is
        // used.
        if ((data[8] & 2) != 0) {
            rowHeight = 0;
        }
        book.lmx().agoa = rowHeight;
        book.lmx().agpl(data[10]);
        book.lmx().agpa(data[11]);
    }

    /// <summary>
    /// Decodes a colour token whose first byte selects the form. Kind 1 is a palette index below
    /// 64, looked up with rbm. Kind 2 is an RGB triple at offset + 4 to + 6, packed so that 0x12,
    /// 0x34, 0x56 becomes 0x123456. Kinds 0 and 3, an index of 64 or more, and any other kind call
    /// SetOpaque(true). Only unknown kinds also set isAuto.
    /// </summary>
    internal ColorValue ReadTokenValue(byte[] buffer, int offset, out bool isAuto) {
        DeviceMode mode = (DeviceMode)0;
        isAuto = false;
        ColorValue color = new ColorValue(false);
        byte kind = buffer[offset];
        switch (kind) {
        case 0:
            color.SetOpaque(true);
            break;
        case 1:
            if (buffer[offset + 1] < 64) {
                color.SetColor(mode, workbook.afnh().tbx().rbm(buffer[offset + 1]));
            } else {
                color.SetOpaque(true);
            }
            break;
        case 2:
            offset += 4;
            color.SetColor(mode, (buffer[offset] << 16) + (buffer[offset + 1] << 8) + buffer[offset + 2]);
            break;
        case 3:
            color.SetOpaque(true);
            break;
        default:
            isAuto = true;
            color.SetOpaque(true);
            break;
        }
        return color;
    }
}
