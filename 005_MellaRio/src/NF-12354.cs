/*
 * Reads one ZIP central directory record from a RecordTable's stream into a new BlobInfo, and
 * walks or slices a cell range that may cover several sheets. ReadEntry checks the signature and
 * decodes the fixed 42-byte header low byte first. It then reads the name, extra field and comment
 * that follow, so the stream ends after the comment. Clashing names are renamed through
 * UniqueNameGenerator against the caller's seenNames dictionary. CursorExpression numbers the
 * columns of all sheets as one flattened index, sheet after sheet, and steps through rows first
 * within each column.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Text;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class BlobInfo
{
    /// <summary>
    /// Returns null when the stream holds another known record or fewer than 42 header bytes
    /// remain, and throws ZipFormatException for any other signature. Names are only checked
    /// against seenNames, never added to it here.
    /// </summary>
    internal static BlobInfo ReadEntry(RecordTable table, Dictionary<string, object> seenNames)
    {
        Stream stream = table.goe();
        Encoding encoding;
        // The table's own encoding is used only when gnq() reports SourceKind.Always; otherwise
        // RecordTable.gmj() supplies the encoding for names and comments without the UTF-8 flag.
        if (table.gnq() == SourceKind.Always)
        {
            encoding = table.gnp();
        }
        else
        {
            encoding = RecordTable.gmj();
        }

        int signature = ZipDataConverter.atzu(stream);
        if (IsNotCentralHeader(signature))
        {
            // Stepping back over the four signature bytes consumes nothing of the record found,
            // and the position in the exception is where that signature starts.
            stream.Seek(-4L, SeekOrigin.Current);
            // These are the end-of-central-directory, Zip64 end-of-central-directory and local
            // file header signatures, which end the run of central entries rather than signal
            // corruption.
            if (signature == 0x06054b50 || signature == 0x06064b50 || signature == 0x04034b50)
            {
                return null;
            }
            throw new ZipFormatException(string.Format(RecordTableEnumerator.b("", 11), signature, stream.Position));
        }

        // The 42 bytes are the fixed part of a central directory header after its signature, so
        // the reads below must keep that field order.
        byte[] buffer = new byte[42];
        int read = stream.Read(buffer, 0, buffer.Length);
        if (read != buffer.Length)
        {
            return null;
        }

        // C# evaluates operands left to right, so buffer[i++] + buffer[i++] * 256 turns bytes
        // 0x14, 0x01 into 276. Two-byte values above 32767 become negative in the short casts; for
        // example, 0xFF, 0xFF gives -1.
        int i = 0;
        BlobInfo entry = new BlobInfo();
        entry.grv(encoding);
        entry.HostSystem = HostSystem.ZipFile;
        entry.EntrySource = new EntrySource(table);
        entry.grg = (short)(buffer[i++] + buffer[i++] * 256);
        entry.VersionNeeded = (short)(buffer[i++] + buffer[i++] * 256);
        entry.GeneralPurposeFlags = (short)(buffer[i++] + buffer[i++] * 256);
        entry.CompressionMethod = (short)(buffer[i++] + buffer[i++] * 256);
        // The low half holds the DOS time and the high half the DOS date; the raw value is kept
        // and atzx converts it for LastModified.
        entry.DosTime = buffer[i++] + buffer[i++] * 256 + buffer[i++] * 256 * 256 + buffer[i++] * 256 * 256 * 256;
        entry.LastModified = ZipDataConverter.atzx(entry.DosTime);
        entry.gqw |= EntryOptions.Dos;
        entry.Crc32 = buffer[i++] + buffer[i++] * 256 + buffer[i++] * 256 * 256 + buffer[i++] * 256 * 256 * 256;
        entry.CompressedSize = (uint)(buffer[i++] + buffer[i++] * 256 + buffer[i++] * 256 * 256 + buffer[i++] * 256 * 256 * 256);
        entry.UncompressedSize = (uint)(buffer[i++] + buffer[i++] * 256 + buffer[i++] * 256 * 256 + buffer[i++] * 256 * 256 * 256);
        entry.gpf = entry.CompressionMethod;
        // grj, grk and grl take the lengths of the name, extra field and comment, which follow the
        // fixed header in that order.
        entry.grj = (short)(buffer[i++] + buffer[i++] * 256);
        entry.grk = (short)(buffer[i++] + buffer[i++] * 256);
        entry.grl = (short)(buffer[i++] + buffer[i++] * 256);
        entry.gpv = buffer[i++] + buffer[i++] * 256u;
        entry.grh = (short)(buffer[i++] + buffer[i++] * 256);
        entry.gri = buffer[i++] + buffer[i++] * 256 + buffer[i++] * 256 * 256 + buffer[i++] * 256 * 256 * 256;
        entry.LocalHeaderOffset = (uint)(buffer[i++] + buffer[i++] * 256 + buffer[i++] * 256 * 256 + buffer[i++] * 256 * 256 * 256);
        entry.grx((entry.grh & 1) == 1);

        buffer = new byte[entry.grj];
        stream.Read(buffer, 0, buffer.Length);
        // General purpose bit 11 (0x800) marks the name and comment as UTF-8, bypassing the
        // archive encoding.
        if ((entry.GeneralPurposeFlags & 0x800) == 0x800)
        {
            entry.gpb = ZipDataConverter.atzx(buffer);
        }
        else
        {
            entry.gpb = ZipDataConverter.atzx(buffer, encoding);
        }

        // Renaming repeats until the name is free, and gpr records that it changed. Each attempt
        // counts toward the limit in MakeUnique, so too many clashes throw OverflowException.
        while (seenNames.ContainsKey(entry.gpb))
        {
            entry.gpb = UniqueNameGenerator.MakeUnique(entry.gpb);
            entry.gpr = true;
        }

        if (entry.gtx() || entry.gpb.EndsWith(RecordTableEnumerator.b("", 11)))
        {
            entry.gtm();
        }

        entry.DataOffset = entry.CompressedSize;

        // Bit 0 marks an encrypted entry.
        if ((entry.GeneralPurposeFlags & 0x01) == 0x01)
        {
            entry.EncryptionState = entry.DataDescriptorState = DataDescriptorState.PkzipWeak;
            entry.gpt = true;
        }

        // A 32-bit field of 0xFFFFFFFF means the real value sits in the Zip64 extra field, so
        // IsZip64 is decided before grq gets the stream and the extra length. DataOffset is then
        // taken again from CompressedSize to follow the value it holds after that call.
        if (entry.grk > 0)
        {
            entry.IsZip64 = entry.CompressedSize == 0xFFFFFFFFL || entry.UncompressedSize == 0xFFFFFFFFL || entry.LocalHeaderOffset == 0xFFFFFFFFL;
            entry.grq(stream, entry.grk);
            entry.DataOffset = entry.CompressedSize;
        }

        // The traditional PKWARE encryption header occupies 12 bytes of the compressed data, so a
        // compressed size of 100 leaves 88.
        if (entry.DataDescriptorState == DataDescriptorState.PkzipWeak)
        {
            entry.DataOffset -= 12L;
        }

        // Bit 3 means a data descriptor follows the data. It holds a signature and CRC of 4 bytes
        // each, plus two sizes of 4 bytes each (16 in all) or 8 bytes each under Zip64 (24), and
        // gqf grows by that amount.
        if ((entry.GeneralPurposeFlags & 0x08) == 0x08)
        {
            if (entry.IsZip64)
            {
                entry.gqf += 24;
            }
            else
            {
                entry.gqf += 16;
            }
        }

        // Replaces the encoding set at the start with UTF-8 when bit 11 is set.
        entry.grv((entry.GeneralPurposeFlags & 0x800) == 0x800 ? Encoding.UTF8 : encoding);
        entry.grq(SourceKind.Always);

        // A zero comment length leaves Comment untouched.
        if (entry.grl > 0)
        {
            buffer = new byte[entry.grl];
            stream.Read(buffer, 0, buffer.Length);
            if ((entry.GeneralPurposeFlags & 0x800) == 0x800)
            {
                entry.Comment = ZipDataConverter.atzx(buffer);
            }
            else
            {
                entry.Comment = ZipDataConverter.atzx(buffer, encoding);
            }
        }

        return entry;
    }

    /// <summary>
    /// Only 0x02014b50, the central directory file header signature, counts as a central header.
    /// </summary>
    internal static bool IsNotCentralHeader(int signature)
    {
        return !(signature == 0x02014b50);
    }

    /// <summary>
    /// Fills shared statics: an encoding looked up by name, the Unix epoch in UTC, the Windows
    /// file-time zero point and year 1 in UTC.
    /// </summary>
    static BlobInfo()
    {
        gpw = Encoding.GetEncoding(RecordTableEnumerator.b("", 19));
        gqx = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        gqy = DateTime.FromFileTimeUtc(0L);
        gqz = new DateTime(1, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    }

    /// <summary>
    /// Builds a free name by adding or raising a numeric suffix; its counters are static and belong
    /// to this class alone.
    /// </summary>
    private class UniqueNameGenerator
    {
        private static Regex pattern;

        private static int callCount;

        static UniqueNameGenerator()
        {
            pattern = new Regex(RecordTableEnumerator.b("", 15));
            callCount = 0;
        }

        internal static string MakeUnique(string name)
        {
            // callCount is set only in the static constructor, so the 26th call in the process
            // throws, whatever archive or name it serves.
            callCount++;
            if (callCount > 25)
            {
                throw new OverflowException(RecordTableEnumerator.b("", 6));
            }

            int number = 1;
            // When that marker is found, only the text before its last occurrence is matched and
            // numbered, and the text from that position is appended again unchanged.
            int position = name.LastIndexOf(RecordTableEnumerator.b("", 6));
            if (position == -1)
            {
                // Without a match the suffix for number 1 is added. With one, the number in group
                // 1 is raised by one and everything from the match start is replaced, so a
                // captured 3 becomes 4. int.Parse throws if group 1 is not a valid Int32.
                Match match = pattern.Match(name);
                if (!match.Success)
                {
                    string suffix = string.Format(RecordTableEnumerator.b("", 6), number);
                    name += suffix;
                }
                else
                {
                    number = int.Parse(match.Groups[1].Value) + 1;
                    string suffix = string.Format(RecordTableEnumerator.b("", 6), number);
                    name = name.Substring(0, match.Index) + suffix;
                }
            }
            else
            {
                Match match = pattern.Match(name.Substring(0, position));
                if (!match.Success)
                {
                    string suffix = string.Format(RecordTableEnumerator.b("", 6), number);
                    name = name.Substring(0, position) + suffix + name.Substring(position);
                }
                else
                {
                    number = int.Parse(match.Groups[1].Value) + 1;
                    string suffix = string.Format(RecordTableEnumerator.b("", 6), number);
                    name = name.Substring(0, match.Index) + suffix + name.Substring(position);
                }
            }
            return name;
        }
    }

    private delegate T ValueProducer<T>();
}

/// <summary>
/// Walks the cells of a range, which may span several sheets.
/// </summary>
internal class CursorExpression : Binding
{
    private readonly int firstColumn;

    private readonly int lastColumn;

    private readonly int firstRow;

    private readonly int lastRow;
    private readonly int firstSheet;

    private readonly int lastSheet;

    /// <summary>
    /// Multiplied by the sheet offset, this turns a (sheet, column) pair into one flattened column
    /// index.
    /// </summary>
    private readonly int columnsPerSheet;
    /// <summary>
    /// For a range over several sheets, the constructor narrows this to the first sheet only.
    /// </summary>
    private CellAddress address;
    private int currentSheet;
    private int currentColumn;
    private int currentRow;

    /// <summary>
    /// Initializes a new instance of the <see cref="CursorExpression"/> class.
    /// </summary>
    /// <param name="range"></param>
    public CursorExpression(CellRange6 range)
    {
        // A null address sets both sheet bounds to -1, so the sheet factor in ColumnCount is still
        // 1.
        address = range.adsi();
        if (address == null)
        {
            firstSheet = -1;
            lastSheet = -1;
        }
        else
        {
            firstSheet = address.kcd;
            lastSheet = address.kce;
            if (lastSheet > firstSheet)
            {
                address = new CellAddress(address.kcc, unchecked((ushort)firstSheet), unchecked((ushort)firstSheet));
            }
        }
        firstColumn = range.adsk();
        lastColumn = range.adsq();
        firstRow = range.adsn();
        lastRow = range.adst();
        columnsPerSheet = lastColumn - firstColumn + 1;
        // Reset puts currentRow one above firstRow, so the first MoveNext lands on the first cell.
        Reset();
    }

    /// <summary>
    /// Internal method. Don't use it.
    /// </summary>
    /// <returns></returns>
    [SpecialName]
    public int ColumnCount()
    {
        // Example: columns 2 to 4 on sheets 0 to 1 give 3 * 2 = 6 flattened columns.
        return columnsPerSheet * (lastSheet - firstSheet + 1);
    }

    /// <summary>
    /// Internal method. Don't use it.
    /// </summary>
    /// <returns></returns>
    [SpecialName]
    public int RowCount()
    {
        return lastRow - firstRow + 1;
    }

    /// <summary>
    /// Internal method. Don't use it.
    /// </summary>
    /// <returns></returns>
    [SpecialName]
    public int Size()
    {
        return ColumnCount() * RowCount();
    }

    /// <summary>
    /// Internal method. Don't use it.
    /// </summary>
    /// <returns></returns>
    [SpecialName]
    public bool IsSingleCell()
    {
        if (firstColumn == lastColumn && firstRow == lastRow && lastSheet == firstSheet)
            return true;
        return false;
    }

    /// <summary>
    /// Gets a cell with a specified offset from the current range.
    /// </summary>
    /// <param name="columnOffset"/><param name="rowOffset"/>
    /// <returns/>
    public Cell OffsetBy(int columnOffset, int rowOffset)
    {
        // A one-column, one-sheet range ignores the column offset and a one-row range ignores the
        // row offset, so any offset lands on that single column or row.
        if (columnsPerSheet == 1 && lastSheet == firstSheet)
        {
            columnOffset = 0;
        }
        if (firstRow == lastRow)
        {
            rowOffset = 0;
        }
        if (firstSheet < lastSheet)
        {
            ushort sheet;
            // An offset at or past columnsPerSheet is reduced modulo it; with 3 per sheet, offset
            // 7 gives column offset 1.
            if (columnOffset >= columnsPerSheet)
            {
                sheet = unchecked((ushort)(firstSheet + columnOffset / columnsPerSheet));
                columnOffset %= columnsPerSheet;
            }
            else
            {
                sheet = unchecked((ushort)firstSheet);
            }
            new CellAddress(address.kcc, sheet, sheet);
        }
        return new FormulaReference(new CellRange6(address, firstColumn + columnOffset, firstRow + rowOffset, firstColumn + columnOffset, firstRow + rowOffset));
    }

    /// <summary>
    /// Internal method. Don't use it.
    /// </summary>
    /// <returns></returns>
    [SpecialName]
    public ValueKind Kind()
    {
        return ValueKind.Cursor;
    }

    /// <summary>
    /// Internal method. Don't use it.
    /// </summary>
    public void Reset()
    {
        currentSheet = firstSheet;
        currentColumn = firstColumn;
        currentRow = firstRow - 1;
        if (firstSheet < lastSheet)
        {
            address.kcd = address.kce = unchecked((ushort)firstSheet);
        }
    }

    /// <summary>
    /// Internal method. Don't use it.
    /// </summary>
    /// <returns></returns>
    public bool MoveTo(int index, int rowOffset)
    {
        // Example: with 3 columns per sheet, index 4 gives sheet firstSheet + 1 and column
        // firstColumn + 1. If the row offset passes lastRow, the cursor moves to the first row of
        // the next column, or of the next sheet after the last column, and returns false past the
        // last sheet.
        currentSheet = firstSheet + index / columnsPerSheet;
        currentColumn = firstColumn + index % columnsPerSheet;
        currentRow = firstRow + rowOffset;
        if (currentRow <= lastRow)
        {
            return true;
        }
        currentColumn++;
        if (currentColumn > lastColumn)
        {
            currentSheet++;
            if (currentSheet > lastSheet)
            {
                return false;
            }
            currentColumn = firstColumn;
        }
        currentRow = firstRow;
        return true;
    }

    /// <summary>
    /// Moves to next cell.
    /// </summary>
    /// <returns></returns>
    public bool MoveNext()
    {
        // Trace with rows 1 to 2 and columns 1 to 2 on one sheet: after Reset it visits column 1
        // rows 1 and 2, then column 2 rows 1 and 2, then returns false. currentSheet then stays
        // past lastSheet, so later calls also return false.
        if (currentSheet > lastSheet)
        {
            return false;
        }
        if (currentColumn <= lastColumn)
        {
            if (currentRow < lastRow)
            {
                currentRow++;
                return true;
            }
            currentColumn++;
            if (currentColumn <= lastColumn)
            {
                currentRow = firstRow;
                return true;
            }
        }
        currentSheet++;
        if (currentSheet > lastSheet)
        {
            return false;
        }
        if (firstSheet < lastSheet)
        {
            address.kcd = address.kce = unchecked((ushort)firstSheet);
        }
        currentColumn = firstColumn;
        currentRow = firstRow;
        return true;
    }

    /// <summary>
    /// Internal method. Don't use it.
    /// </summary>
    [SpecialName]
    public Cell Current()
    {
        return new FormulaReference(new CellRange6(address, currentColumn, currentRow, currentColumn, currentRow));
    }

    /// <summary>
    /// Internal method. Don't use it.
    /// </summary>
    [SpecialName]
    public int Index()
    {
        // Inverts the split in MoveTo: with 3 columns per sheet, sheet offset 1 and column offset
        // 1 give 4.
        return unchecked((currentColumn - firstColumn) + columnsPerSheet * (currentSheet - firstSheet));
    }

    /// <summary>
    /// Internal method. Don't use it.
    /// </summary>
    /// <returns></returns>
    [SpecialName]
    public int RowOffset()
    {
        return currentRow - firstRow;
    }

    /// <summary>
    /// Gets a subrange with a specified offset from the current range.
    /// </summary>
    /// <param name="columnOffset"/>
    /// <returns></returns>
    public Binding SliceFromColumn(int columnOffset)
    {
        // The result is one column over all rows; across sheets, with 3 per sheet and firstSheet
        // 2, offset 4 picks sheet 3 and column firstColumn + 1.
        if (firstColumn == lastColumn)
        {
            return this;
        }

        CellAddress sheetAddress;
        if (firstSheet < lastSheet)
        {
            ushort sheet = unchecked((ushort)(firstSheet + columnOffset / columnsPerSheet));
            sheetAddress = new CellAddress(address.kcc, sheet, sheet);
            columnOffset %= columnsPerSheet;
        }
        else
        {
            sheetAddress = address;
        }

        int column = firstColumn + columnOffset;
        return new CursorExpression(new CellRange6(sheetAddress, column, firstRow, column, lastRow));
    }

    /// <summary>
    /// Gets a subrange with a specified offset from the current range.
    /// </summary>
    /// <param name="rowOffset"/>
    /// <returns></returns>
    public Binding SliceFromRow(int rowOffset)
    {
        if (firstRow == lastRow)
        {
            return this;
        }

        CellAddress sheetAddress;
        if (firstSheet < lastSheet)
        {
            // Unlike SliceFromColumn, the row slice keeps the full sheet span, so it still covers
            // every sheet.
            sheetAddress = new CellAddress(address.kcc, unchecked((ushort)firstSheet), unchecked((ushort)lastSheet));
        }
        else
        {
            sheetAddress = address;
        }

        int row = firstRow + rowOffset;
        return new CursorExpression(new CellRange6(sheetAddress, firstColumn, row, lastColumn, row));
    }

    /// <summary>
    /// BaseIndex and StartIndex are 0, while LastIndex and LastRowOffset give inclusive upper
    /// bounds for Index and RowOffset; all are virtual, so a derived cursor can report other
    /// bounds.
    /// </summary>
    [SpecialName]
    public virtual int BaseIndex()
    {
        return 0;
    }

    [SpecialName]
    public virtual int StartIndex()
    {
        return 0;
    }

    [SpecialName]
    public virtual int LastIndex()
    {
        return ColumnCount() - 1;
    }

    [SpecialName]
    public virtual int LastRowOffset()
    {
        return RowCount() - 1;
    }
}
