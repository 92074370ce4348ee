/*
 * Serializes a worksheet's rows and cells into a byte stream as fixed-layout records, grouped into
 * blocks of 32 rows. The constructor pre-fills the index table from the sheet's row runs.
 * WriteOutput drives WriteCells, which pulls rows and cells from an iterator and buffers row
 * records and cell records separately. At each 32-row boundary it calls FlushBlock, which copies
 * both buffers to the output and follows them with an index record of offsets. Consecutive numeric
 * and blank cells are batched through WriteNumberRun and WriteBlankRun, and formulas go through
 * WriteFormula; the public fields hold the used row and column bounds afterwards.
 */
using System;
using System.Collections;
using System.IO;

internal class FrameInfo {
    private Worksheet2 sheet;
    private FolderPathResolver resolver;
    private readonly bool isCached;
    private MemoryStream cachedStream;
    private string cachedFilePath;
    /// <summary>
    /// First row index that produced cells during WriteCells, or 0 when no row did.
    /// </summary>
    internal int startIndex;
    /// <summary>
    /// After WriteCells, one past the last row index that produced cells.
    /// </summary>
    internal int blockIndex;
    /// <summary>
    /// Smallest first-cell column seen across all rows, or 0 when no row had cells.
    /// </summary>
    internal int mark;
    /// <summary>
    /// Largest one-past-last column written in any row.
    /// </summary>
    internal int rowLimit;
    internal readonly int noIndex;
    /// <summary>
    /// Holds one entry per flushed block: the output offset of that block's index record, measured
    /// from the position where WriteCells began.
    /// </summary>
    internal IntTable indexes;
    
    internal FrameInfo(FolderPathResolver resolver, int sheetIndex) {
        this.indexes = new IntTable();
        
        this.resolver = resolver;
        this.sheet = resolver.Context.asiu.afos().tdj(sheetIndex);
        this.isCached = false;
        this.noIndex = -1;
        if (!this.isCached) {
            RecordList3 runs = this.sheet.loi().agqj();
            if (runs.Count > 0) {
                int lastRow = -1;
                // Scans backwards for the last run whose row fits in 0..65535, so runs past the
                // 16-bit row range do not widen the table.
                for (int i = runs.Count - 1; i > -1; i--) {
                    CellRow run = runs.GetRunAt(i);
                    if (run.akcz <= 65535) {
                        lastRow = run.akcz;
                        break;
                    }
                }
                if (lastRow > -1) {
                    // Counts the 32-row blocks spanned; for example, runs from row 10 to row 100
                    // give 100/32 - 10/32 + 1 = 3 - 0 + 1 = 4 zero entries.
                    int count = (lastRow / 32) - (runs.GetRunAt(0).akcz / 32) + 1;
                    for (int i = 0; i < count; i++) {
                        this.indexes.axsr(0);
                    }
                }
            }
        }
    }
    
    internal void WriteOutput(ByteSink output) {
        if (!this.isCached) {
            this.WriteCells(output, new SheetCellIterator(this.sheet));
        }
        else {
            if (this.cachedFilePath != null) {
                Stream file = File.OpenRead(this.cachedFilePath);
                ArgumentChecker.amhn(file, output.abrb());
                file.Close();
                File.Delete(this.cachedFilePath);
            }
            else if (this.cachedStream != null) {
                this.cachedStream.Seek(0L, SeekOrigin.Begin);
                this.cachedStream.WriteTo(output.abrb());
            }
        }
    }
    
    /// <summary>
    /// Walks rows in iterator order, writing each row's cells into cellsBuffer and its row record
    /// into rowsBuffer, and flushes both whenever a row crosses into a later 32-row block.
    /// </summary>
    private void WriteCells(ByteSink output, CellIterator cells) {
        this.resolver.Context.asiy(this.sheet);
        // Resets indexes before FlushBlock appends one entry per block.
        this.indexes.axst();
        this.blockIndex = 0;
        this.rowLimit = 0;
        CellRow row = cells.__n5feceb66ffc86f38d952786c();
        // A sheet with no rows writes nothing, not even an index record, and reports zero bounds.
        if (row == null) {
            this.startIndex = 0;
            this.mark = 0;
            return;
        }
        // Row records and cell records are kept apart so FlushBlock can emit all row records of a
        // block ahead of its cells.
        MemoryStream cellsBuffer = new MemoryStream(128000);
        ByteSink cellWriter = new ByteSink(cellsBuffer);
        MemoryStream rowsBuffer = new MemoryStream(640);
        ByteSink rowWriter = new ByteSink(rowsBuffer);
        int outputStart = (int)output.abrc();
        this.startIndex = -1;
        this.mark = -1;
        int rowIndex = row.akdk();
        // Last row of the current block; row 70 gives 70 - 6 + 31 = 95, covering rows 64..95.
        int blockEnd = rowIndex - (rowIndex % 32) + 31;
        int column = -1;
        int firstColumn = 0;
        int nextColumn = 0;
        ArrayList numbers = new ArrayList();
        IntTable formats = new IntTable();
        ArrayList kinds = new ArrayList();
        ArrayList blockOffsets = new ArrayList();
        while (row != null) {
            this.sheet.lof().afps();
            bool hasRowFormat = row.akds();
            int rowXf = row.akdr();
            // Formats at or above 4095 are replaced with 15 here and again for cell formats below.
            if (rowXf >= 4095) {
                rowXf = 15;
            }
            rowIndex = row.akdk();
            // One flush per crossed block boundary; moving from block end 31 to row 100 flushes
            // three times (ends 31, 63, 95), the last two with empty offset lists, leaving
            // blockEnd at 127.
            while (rowIndex > blockEnd && rowIndex <= 65535) {
                this.FlushBlock(blockOffsets, cellsBuffer, rowsBuffer, output, outputStart);
                blockEnd += 32;
            }
            // A row past 65535 stops the loop without flushing empty blocks up to it; the open
            // block is closed after the loop.
            if (rowIndex > 65535) {
                break;
            }
            firstColumn = 0;
            nextColumn = 0;
            Cell4 cell = cells.__n6b86b273ff34fce19d6b804e();
            if (cell != null) {
                firstColumn = cell.ube();
                // mark keeps the minimum first column across rows; a negative mark means none has
                // been recorded yet.
                if (firstColumn < this.mark || this.mark < 0) {
                    this.mark = firstColumn;
                }
                while (cell != null) {
                    this.sheet.lof().afps();
                    column = cell.ube();
                    // Cells past column 255 end the row, and nextColumn stays one past the last
                    // accepted column.
                    if (column > 255) {
                        break;
                    }
                    // A column gap ends a pending numeric run, because runs cover only adjacent
                    // columns.
                    if (column > nextColumn && numbers.Count > 0) {
                        this.WriteNumberRun(cellWriter, numbers, formats, kinds, rowIndex, nextColumn);
                    }
                    double number;
                    ParsedNumberKind kind = cell.TryGetNumber(out number);
                    // Only one run type is pending at a time: numbers end when a non-RkNumber cell
                    // arrives, and blanks end when a non-blank cell arrives or the gap is too
                    // large.
                    if (numbers.Count > 0) {
                        if (kind != ParsedNumberKind.RkNumber) {
                            this.WriteNumberRun(cellWriter, numbers, formats, kinds, rowIndex, nextColumn);
                        }
                    }
                    else if (formats.axsr() > 0) {
                        if (kind != ParsedNumberKind.Blank) {
                            this.WriteBlankRun(cellWriter, formats, rowIndex, nextColumn);
                        }
                        else if (column - nextColumn > 3) {
                            this.WriteBlankRun(cellWriter, formats, rowIndex, nextColumn);
                        }
                        else {
                            // A gap of at most three columns between blanks is filled so the run
                            // continues; blanks at columns 2 and 5 fill columns 3 and 4 with the
                            // row format, or with the column default when the row format is 15.
                            for (int gap = nextColumn; gap < column; gap++) {
                                if (rowXf == 15) {
                                    formats.axsr(this.resolver.Context.asiy(gap));
                                }
                                else {
                                    formats.axsr(rowXf);
                                }
                            }
                        }
                    }
                    // Without its own format, a cell takes the row format when the row has one,
                    // otherwise its column's default.
                    int xf = cell.Ordinal;
                    if (xf == -1) {
                        if (hasRowFormat) {
                            xf = rowXf;
                        }
                        else {
                            xf = this.resolver.Context.asiy(column);
                        }
                    }
                    if (xf >= 4095) {
                        xf = 15;
                    }
                    switch (kind) {
                        case ParsedNumberKind.Boolean:
                        case ParsedNumberKind.Error:
                            // Eight data bytes: row, column and format (2 each), then the value
                            // byte and a flag byte that is 0 for Boolean and 1 for Error.
                            cellWriter.abrc((short)517);
                            cellWriter.abrc((short)8);
                            cellWriter.abrc((ushort)rowIndex);
                            cellWriter.abrc((short)column);
                            cellWriter.abrc((short)xf);
                            cellWriter.abrc((byte)number);
                            cellWriter.abrc((byte)(kind == ParsedNumberKind.Boolean ? 0 : 1));
                            break;
                        case ParsedNumberKind.RkNumber:
                            // RkNumber cells are deferred; numbers, formats and kinds grow in step
                            // until WriteNumberRun empties them.
                            numbers.Add(number);
                            formats.axsr(xf);
                            kinds.Add(kind);
                            break;
                        case ParsedNumberKind.Number:
                            // Fourteen data bytes: row, column and format (2 each) plus the 8-byte
                            // double.
                            cellWriter.abrc((short)515);
                            cellWriter.abrc((short)14);
                            cellWriter.abrc((ushort)rowIndex);
                            cellWriter.abrc((short)column);
                            cellWriter.abrc((short)xf);
                            cellWriter.abrc(BitConverter.GetBytes(number));
                            break;
                        case ParsedNumberKind.Formula:
                            this.WriteFormula(cellWriter, cell, rowIndex, column, xf);
                            break;
                        case ParsedNumberKind.SharedString:
                            cellWriter.abrc((short)253);
                            cellWriter.abrc((short)10);
                            cellWriter.abrc((ushort)rowIndex);
                            cellWriter.abrc((short)column);
                            cellWriter.abrc((short)xf);
                            int stringIndex = (int)number;
                            // A negative string index is written as 0.
                            if (stringIndex < 0) {
                                stringIndex = 0;
                            }
                            cellWriter.abrc(stringIndex);
                            break;
                        case ParsedNumberKind.Blank:
                            // Blank cells only record their format; WriteBlankRun later emits them
                            // as a group.
                            formats.axsr(xf);
                            break;
                    }
                    // nextColumn becomes one past this cell; the run writers subtract their count
                    // from it to recover the first column.
                    nextColumn = column;
                    nextColumn++;
                    cell = cells.__n6b86b273ff34fce19d6b804e();
                }
                if (numbers.Count > 0) {
                    this.WriteNumberRun(cellWriter, numbers, formats, kinds, rowIndex, nextColumn);
                }
                else if (formats.axsr() > 0) {
                    this.WriteBlankRun(cellWriter, formats, rowIndex, nextColumn);
                }
            }
            // A row without cells is still written, with first and end columns both 0.
            RowBlock2 rowRecord = new RowBlock2();
            // When the row format was clamped, the clamped value is put on the row for writing and
            // rowXf holds the original, which is restored afterwards.
            if (rowXf != row.akdr()) {
                int originalXf = row.akdr();
                row.akds(rowXf);
                rowXf = originalXf;
            }
            rowRecord.rzn(row, firstColumn, nextColumn);
            // The first row of a block seeds blockOffsets with the output position, that row
            // record's length and a zero cell offset.
            if (blockOffsets.Count >= 1) {
                rowRecord.__n5feceb66ffc86f38d952786c(rowWriter);
            }
            else {
                blockOffsets.Add((uint)output.abrc());
                long rowStart = rowsBuffer.Position;
                rowRecord.__n5feceb66ffc86f38d952786c(rowWriter);
                blockOffsets.Add((uint)(rowsBuffer.Position - rowStart));
                blockOffsets.Add(0u);
            }
            if (rowXf != row.akdr()) {
                row.akds(rowXf);
            }
            // Only rows that produced cells update the bounds and append the end offset of their
            // cells within cellsBuffer.
            if (nextColumn > 0) {
                if (nextColumn > this.rowLimit) {
                    this.rowLimit = nextColumn;
                }
                if (this.startIndex < 0) {
                    this.startIndex = rowIndex;
                }
                this.blockIndex = rowIndex;
                blockOffsets.Add((uint)cellsBuffer.Position);
            }
            row = cells.__n5feceb66ffc86f38d952786c();
        }
        // Closes the last open block, so every WriteCells call that sees a row ends with an index
        // record.
        this.FlushBlock(blockOffsets, cellsBuffer, rowsBuffer, output, outputStart);
        if (this.startIndex >= 0) {
            this.blockIndex++;
        }
        else {
            this.startIndex = 0;
            this.mark = 0;
        }
    }
    
    /// <summary>
    /// Writes the formula record, then any attached record, then a trailing text record when the
    /// cached value supplies text; a block without Data writes nothing, although the column still
    /// counts as used.
    /// </summary>
    private void WriteFormula(ByteSink cellWriter, Cell4 cell, int rowIndex, int column, int xf) {
        CellBlock3 block = (CellBlock3)cell.AttachedTag;
        if (block.Data == null) {
            return;
        }
        object cachedValue = block.agbe;
        CellValueRecord formulaRecord = new CellValueRecord(block.Data);
        // The byte cast relies on the caller stopping at column 255.
        formulaRecord.WriteCellValue((ushort)rowIndex, (byte)column, (ushort)xf, cachedValue, cell.HasSharedFormula(), this.sheet.lof().afok().zph, this.sheet.lof().afok().zqz());
        formulaRecord.__n5feceb66ffc86f38d952786c(cellWriter);
        // A value from agbh() yields either a BoolErrorRecord or a BlankRecord, chosen by aefc();
        // agbj() is consulted only when agbh() is null.
        if (block.agbh() != null) {
            if (block.agbh().aefc()) {
                BoolErrorRecord boolRecord = new BoolErrorRecord();
                boolRecord.ancc(block.agbh());
                boolRecord.__n5feceb66ffc86f38d952786c(cellWriter);
            }
            else {
                BlankRecord blankRecord = new BlankRecord();
                blankRecord.abpu(block.agbh());
                blankRecord.__n5feceb66ffc86f38d952786c(cellWriter);
            }
        }
        else if (block.agbj() != null) {
            ControlHeaderWriter headerWriter = new ControlHeaderWriter(block.agbj());
            headerWriter.__n5feceb66ffc86f38d952786c(cellWriter);
        }
        if (cachedValue != null) {
            string text = null;
            if (cachedValue is string) {
                text = (string)cachedValue;
                // Strings that CodeConverter.IsKnownKey accepts are not written as text.
                if (CodeConverter.IsKnownKey(text)) {
                    text = null;
                }
            }
            else if (cachedValue is CellReference3) {
                text = ((CellReference3)cachedValue).akej;
            }
            if (text != null) {
                TextPacket2 textPacket = new TextPacket2(text);
                textPacket.__n5feceb66ffc86f38d952786c(cellWriter);
            }
        }
    }
    
    /// <summary>
    /// Writes the block's row records, then its cells, then an index record built from the
    /// remaining offsets, and records where that index record starts.
    /// </summary>
    private void FlushBlock(ArrayList blockOffsets, MemoryStream cellsBuffer, MemoryStream rowsBuffer, ByteSink output, int outputStart) {
        if (blockOffsets.Count > 0) {
            // Entry 1 becomes the first row record's length minus all buffered row bytes, wrapped
            // to unsigned; 20 - 60 gives 4294967256.
            blockOffsets[1] = (uint)((long)(uint)blockOffsets[1] - rowsBuffer.Position);
            // The final cell end offset is dropped when cells exist, leaving one start offset per
            // row with cells; with no cells only the first three entries remain.
            if (cellsBuffer.Length >= 1L) {
                blockOffsets.RemoveAt(blockOffsets.Count - 1);
            }
            else {
                blockOffsets.RemoveRange(2, blockOffsets.Count - 2);
            }
            Stream target = output.abrb();
            rowsBuffer.WriteTo(target);
            rowsBuffer.SetLength(0L);
            cellsBuffer.WriteTo(target);
            cellsBuffer.SetLength(0L);
        }
        // Also runs for empty blocks, so indexes gains an entry for every block boundary crossed.
        this.indexes.axsr((int)output.abrc() - outputStart);
        IndexRecord3 indexRecord = new IndexRecord3();
        indexRecord.pdb(blockOffsets);
        indexRecord.__n5feceb66ffc86f38d952786c(output);
        blockOffsets.Clear();
    }
    
    /// <summary>
    /// Cells at columns 3, 4 and 5 arrive with nextColumn 6 and count 3, giving first column 3,
    /// length 6 + 18 = 24, three entries and last column 5.
    /// </summary>
    private void WriteNumberRun(ByteSink writer, ArrayList numbers, IntTable formats, ArrayList kinds, int rowIndex, int nextColumn) {
        int count = numbers.Count;
        nextColumn -= count;
        if (count != 1) {
            writer.abrc((short)189);
            writer.abrc((short)(6 + 6 * count));
            writer.abrc((ushort)rowIndex);
            writer.abrc((short)nextColumn);
            for (int i = 0; i < count; i++) {
                writer.abrc((short)formats.axst(i));
                // The length counts 6 bytes per entry, so the converted value is expected to
                // occupy four bytes after the 2-byte format.
                writer.abrc(NumberConverter.ayng((double)numbers[i]));
                nextColumn++;
            }
            writer.abrc((short)(nextColumn - 1));
        }
        else {
            // A single number is written as a full 8-byte double with length 14, not in the
            // converted form.
            writer.abrc((short)515);
            writer.abrc((short)14);
            writer.abrc((ushort)rowIndex);
            writer.abrc((short)nextColumn);
            writer.abrc((short)formats.axst(0));
            writer.abrc(BitConverter.GetBytes((double)numbers[0]));
        }
        // Clearing all three lists keeps formats aligned with numbers for the next run.
        numbers.Clear();
        formats.axst();
        kinds.Clear();
    }
    
    /// <summary>
    /// Blanks at columns 2..4 arrive with nextColumn 5 and count 3, giving first column 2, length 6
    /// + 6 = 12 and last column 4; a single blank uses the 6-byte form.
    /// </summary>
    private void WriteBlankRun(ByteSink writer, IntTable formats, int rowIndex, int nextColumn) {
        int count = formats.axsr();
        nextColumn -= count;
        if (count != 1) {
            writer.abrc((short)190);
            writer.abrc((short)(6 + 2 * count));
            writer.abrc((ushort)rowIndex);
            writer.abrc((short)nextColumn);
            for (int i = 0; i < count; i++) {
                writer.abrc((short)formats.axst(i));
                nextColumn++;
            }
            writer.abrc((short)(nextColumn - 1));
        }
        else {
            writer.abrc((short)513);
            writer.abrc((short)6);
            writer.abrc((ushort)rowIndex);
            writer.abrc((short)nextColumn);
            writer.abrc((short)formats.axst(0));
        }
        formats.axst();
    }
}
