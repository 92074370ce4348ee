/*
 * Reads one entry record from a ZIP-style archive stream and lays out a rectangular cell range,
 * possibly spanning several sheets, as a flat sequence. Argument.ReadEntry reads a signature, a
 * fixed 42-byte block, then the variable-length name, extra and comment fields, in that order,
 * into a new Argument. Clashing names are renamed by UniqueNameGenerator before the entry is
 * returned. ArrayResult stacks the range's rows sheet after sheet, so an index selects a sheet and
 * row together. Its cursor is driven by Reset, then MoveNext or MoveTo, and read through Current,
 * CurrentIndex and CurrentRowOffset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class Argument
{
    /// <summary>
    /// Returns null at a clean stop: one of three known non-central signatures, or a short fixed
    /// block. It throws on any other signature. The stream is left after the entry's comment, ready
    /// for the next call. entryNames is only read here, so the caller must add each returned name
    /// for clashes to be seen.
    /// </summary>
    internal static Argument ReadEntry(CacheStoreFactory source, Dictionary<string, object> entryNames)
    {
        Stream stream = source.gmv();
        Encoding encoding;
        if (source.gmf() == EncodingKind.Custom)
        {
            encoding = source.gme();
        }
        else
        {
            encoding = CacheStoreFactory.gla();
        }

        // Signature values are compared as little-endian Int32s from the first four bytes.
        int signature = ByteConverter.assp(stream);
        if (IsNotCentralHeader(signature))
        {
            // Rewinds the four signature bytes so the caller can re-read this record as whatever
            // follows the entries.
            stream.Seek(-4L, SeekOrigin.Current);
            if (signature == 101010256 || signature == 101075792 || signature == 67324752)
            {
                return null;
            }
            throw new ZipFormatException(string.Format(RecordTableEnumerator.b("", 12), signature, stream.Position));
        }

        // The field widths read below add up to exactly 42 bytes; offset advances by each field's
        // width.
        byte[] buffer = new byte[42];
        int bytesRead = stream.Read(buffer, 0, buffer.Length);
        if (bytesRead != buffer.Length)
        {
            return null;
        }

        int offset = 0;
        Argument entry = new Argument();
        entry.gqg(encoding);
        entry.Kind = EntryKind2.Archive;
        entry.Context = new IEncodingProvider(source);
        entry.gpw = BitConverter.ToInt16(buffer, offset); offset += 2;
        entry.VersionNeeded = BitConverter.ToInt16(buffer, offset); offset += 2;
        entry.Flags = BitConverter.ToInt16(buffer, offset); offset += 2;
        entry.CompressionMethod = BitConverter.ToInt16(buffer, offset); offset += 2;
        entry.DosTime = BitConverter.ToInt32(buffer, offset); offset += 4;
        entry.LastModified = ByteConverter.asss(entry.DosTime);
        entry.gpm |= EntryFlags.ReadFromArchive;
        entry.Crc32 = BitConverter.ToInt32(buffer, offset); offset += 4;
        entry.CompressedSize = (uint)BitConverter.ToInt32(buffer, offset); offset += 4;
        entry.UncompressedSize = (uint)BitConverter.ToInt32(buffer, offset); offset += 4;
        entry.gnv = entry.CompressionMethod;
        entry.gpz = BitConverter.ToInt16(buffer, offset); offset += 2;
        entry.gqa = BitConverter.ToInt16(buffer, offset); offset += 2;
        entry.gqb = BitConverter.ToInt16(buffer, offset); offset += 2;
        entry.gol = BitConverter.ToUInt16(buffer, offset); offset += 2;
        entry.gpx = BitConverter.ToInt16(buffer, offset); offset += 2;
        entry.gpy = BitConverter.ToInt32(buffer, offset); offset += 4;
        entry.LocalHeaderOffset = (uint)BitConverter.ToInt32(buffer, offset); offset += 4;
        // Only bit 0 of gpx is passed on.
        entry.gql((entry.gpx & 1) == 1);

        buffer = new byte[entry.gpz];
        stream.Read(buffer, 0, buffer.Length);
        // Flag bit 2048 selects the encoding-free overload of asss for the name, matching the
        // switch to UTF-8 further down; otherwise the archive's encoding is used.
        if ((entry.Flags & 2048) == 2048)
        {
            entry.gnr = ByteConverter.asss(buffer);
        }
        else
        {
            entry.gnr = ByteConverter.asss(buffer, encoding);
        }

        // Renames until the name is free, and goh records that a rename happened. Each pass also
        // counts toward the generator's shared call limit.
        while (entryNames.ContainsKey(entry.gnr))
        {
            entry.gnr = UniqueNameGenerator.MakeUnique(entry.gnr);
            entry.goh = true;
        }

        if (entry.gsn() || entry.gnr.EndsWith(RecordTableEnumerator.b("", 12)))
        {
            entry.gsb();
        }

        // DataSize starts as the compressed size, then takes the adjustments below in order.
        entry.DataSize = entry.CompressedSize;
        if ((entry.Flags & 1) == 1)
        {
            entry.Encryption = entry.EncryptionType = EncryptionKind.Weak;
            entry.goj = true;
        }

        if (entry.gqa > 0)
        {
            // A 32-bit field holding 0xFFFFFFFF marks the entry as IsZip64. gqn then reads gqa
            // bytes of extra data from the stream. DataSize is copied again so it reflects
            // CompressedSize after that read.
            entry.IsZip64 = entry.CompressedSize == 0xFFFFFFFF || entry.UncompressedSize == 0xFFFFFFFF || entry.LocalHeaderOffset == 0xFFFFFFFF;
            entry.gqn(stream, entry.gqa);
            entry.DataSize = entry.CompressedSize;
        }

        if (entry.Encryption == EncryptionKind.Weak)
        {
            // Flag bit 1 set earlier means 12 bytes of the stored data are taken off DataSize.
            entry.DataSize -= 12;
        }

        // With flag bit 8, gov grows by 24 for IsZip64 entries and by 16 otherwise.
        if ((entry.Flags & 8) == 8)
        {
            if (entry.IsZip64)
            {
                entry.gov += 24;
            }
            else
            {
                entry.gov += 16;
            }
        }

        // The encoding stored on the entry is chosen the same way as for the name: UTF-8 when flag
        // bit 2048 is set.
        entry.gqg((entry.Flags & 2048) == 2048 ? Encoding.UTF8 : encoding);
        entry.gqn(EncodingKind.Custom);

        if (entry.gqb > 0)
        {
            buffer = new byte[entry.gqb];
            stream.Read(buffer, 0, buffer.Length);
            if ((entry.Flags & 2048) == 2048)
            {
                entry.Comment = ByteConverter.asss(buffer);
            }
            else
            {
                entry.Comment = ByteConverter.asss(buffer, encoding);
            }
        }
        return entry;
    }

    /// <summary>
    /// Any value other than 33639248 counts as not a central header, including the three that
    /// ReadEntry accepts as a clean stop.
    /// </summary>
    internal static bool IsNotCentralHeader(int signature)
    {
        return signature != 33639248;
    }

    static Argument()
    {
        // gpn is the Unix epoch, gpo the Windows file-time origin and gpp the smallest DateTime,
        // all in UTC.
        gom = Encoding.GetEncoding(RecordTableEnumerator.b("", 16));
        gpn = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        gpo = DateTime.FromFileTimeUtc(0);
        gpp = new DateTime(1, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    }

    private delegate T0 ValueFactory<T0>();

    private class UniqueNameGenerator
    {
        private static Regex pattern;
        private static int callCount;

        /// <summary>
        /// Each call raises a static counter shared by all callers since the type was set up. The
        /// call that takes it past 25 throws OverflowException. The number is one more than the one
        /// pattern captures in group 1, or 1 when nothing matches. When the separator string
        /// occurs, only the text before its last occurrence is matched and rewritten, and the tail
        /// from the separator on is kept.
        /// </summary>
        internal static string MakeUnique(string name)
        {
            callCount++;
            if (callCount > 25)
            {
                throw new OverflowException(RecordTableEnumerator.b("", 9));
            }

            int number = 1;
            int index = name.LastIndexOf(RecordTableEnumerator.b("", 9));
            if (index == -1)
            {
                Match match = pattern.Match(name);
                if (match.Success)
                {
                    // For example, a captured "3" gives 4, and the matched tail is replaced by the
                    // suffix formatted with 4.
                    number = int.Parse(match.Groups[1].Value) + 1;
                    string suffix = string.Format(RecordTableEnumerator.b("", 9), number);
                    name = name.Substring(0, match.Index) + suffix;
                }
                else
                {
                    string suffix = string.Format(RecordTableEnumerator.b("", 9), number);
                    name += suffix;
                }
            }
            else
            {
                Match match = pattern.Match(name.Substring(0, index));
                if (match.Success)
                {
                    number = int.Parse(match.Groups[1].Value) + 1;
                    string suffix = string.Format(RecordTableEnumerator.b("", 9), number);
                    name = name.Substring(0, match.Index) + suffix + name.Substring(index);
                }
                else
                {
                    string suffix = string.Format(RecordTableEnumerator.b("", 9), number);
                    name = name.Substring(0, index) + suffix + name.Substring(index);
                }
            }
            return name;
        }

        static UniqueNameGenerator()
        {
            pattern = new Regex(RecordTableEnumerator.b("", 13));
            callCount = 0;
        }
    }
}

internal class ArrayResult : BuildResult
{
    /// <summary>
    /// With rows 3..5 on sheets 2..4, rowsPerSheet is 3 and indexes 0..8 walk the three sheets'
    /// rows in turn.
    /// </summary>
    private readonly int startRow;
    private readonly int endRow;
    private readonly int startColumn;
    private readonly int endColumn;
    private readonly int firstSheet;
    private readonly int lastSheet;
    private readonly int rowsPerSheet;
    private CellAddress anchor;
    private int currentSheet;
    private int currentRow;
    private int currentColumn;

    public ArrayResult(DocumentRange range)
    {
        anchor = range.Anchor();
        // With no anchor, both sheet bounds are -1, so the range counts as a single sheet.
        if (anchor == null)
        {
            firstSheet = -1;
            lastSheet = -1;
        }
        else
        {
            firstSheet = anchor.juq;
            lastSheet = anchor.jur;
            if (lastSheet > firstSheet)
            {
                // Reset and MoveNext write this address's sheet fields. For a multi-sheet range it
                // is replaced by a new address pinned to firstSheet.
                anchor = new CellAddress(anchor.jup, (ushort)firstSheet, (ushort)firstSheet);
            }
        }
        startRow = range.StartLine();
        endRow = range.EndLine();
        startColumn = range.StartColumn();
        endColumn = range.EndColumn();
        rowsPerSheet = endRow - startRow + 1;
        Reset();
    }

    public int ColumnCount()
    {
        // Counts rows stacked across all sheets, not columns: rows 3..5 on sheets 2..4 give 3 * 3
        // = 9.
        return (lastSheet - firstSheet + 1) * rowsPerSheet;
    }

    public int RowCount()
    {
        // Returns the width in columns, despite the name.
        return endColumn - startColumn + 1;
    }

    public int TotalCellCount()
    {
        return ColumnCount() * RowCount();
    }

    public bool IsSingleCell()
    {
        if (startRow != endRow)
        {
            return false;
        }
        if (startColumn != endColumn)
        {
            return false;
        }
        return lastSheet == firstSheet;
    }

    public CellValue6 OffsetRange(int index, int column)
    {
        // A single row on one sheet, or a single column, forces that coordinate to 0, so any index
        // or column maps to the one row or column.
        if (rowsPerSheet == 1 && lastSheet == firstSheet)
        {
            index = 0;
        }
        if (startColumn == endColumn)
        {
            column = 0;
        }
        CellAddress address = anchor;
        if (firstSheet < lastSheet)
        {
            ushort sheet;
            // Splits a stacked index into sheet and row: with rowsPerSheet 3 and firstSheet 2,
            // index 7 gives sheet 4 and row offset 1.
            if (index >= rowsPerSheet)
            {
                sheet = (ushort)(firstSheet + index / rowsPerSheet);
                index %= rowsPerSheet;
            }
            else
            {
                sheet = (ushort)firstSheet;
            }
            address = new CellAddress(anchor.jup, sheet, sheet);
        }
        return new SheetReferenceToken(new DocumentRange(address, startRow + index, startColumn + column, startRow + index, startColumn + column));
    }

    public NodeKind3 RangeKind()
    {
        return NodeKind3.Area;
    }

    public void Reset()
    {
        currentSheet = firstSheet;
        currentRow = startRow;
        // Starts one column before the first, so the first MoveNext lands on startColumn.
        currentColumn = startColumn - 1;
        if (firstSheet < lastSheet)
        {
            anchor.jur = anchor.juq = (ushort)firstSheet;
        }
    }

    public bool MoveTo(int index, int column)
    {
        // Derives sheet and row from the stacked index. A column past endColumn wraps once to the
        // next row's start, or to the next sheet's first row; the method returns false only when
        // that passes lastSheet.
        currentSheet = firstSheet + index / rowsPerSheet;
        currentRow = startRow + index % rowsPerSheet;
        currentColumn = startColumn + column;
        if (currentColumn > endColumn)
        {
            currentRow++;
            if (currentRow > endRow)
            {
                currentSheet++;
                if (currentSheet > lastSheet)
                {
                    return false;
                }
                currentRow = startRow;
            }
            currentColumn = startColumn;
        }
        return true;
    }

    /// <summary>
    /// Walks columns, then rows, then sheets. It returns false once the cursor moves past
    /// lastSheet, and again on every call after that until Reset.
    /// </summary>
    public bool MoveNext()
    {
        if (currentSheet > lastSheet)
        {
            return false;
        }
        if (currentRow <= endRow)
        {
            if (currentColumn < endColumn)
            {
                currentColumn++;
                return true;
            }
            currentRow++;
            if (currentRow <= endRow)
            {
                currentColumn = startColumn;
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
            anchor.jur = anchor.juq = (ushort)firstSheet;
        }
        currentRow = startRow;
        currentColumn = startColumn;
        return true;
    }

    public CellValue6 Current()
    {
        return new SheetReferenceToken(new DocumentRange(anchor, currentRow, currentColumn, currentRow, currentColumn));
    }

    public int CurrentIndex()
    {
        // Inverse of the split in MoveTo: row offset plus rowsPerSheet times the sheet offset.
        return currentRow - startRow + rowsPerSheet * (currentSheet - firstSheet);
    }

    public int CurrentRowOffset()
    {
        return currentColumn - startColumn;
    }

    /// <summary>
    /// Returns a one-row range for stacked index index, on its own sheet when sheets differ. A
    /// single-row range returns itself.
    /// </summary>
    public BuildResult SkipColumns(int index)
    {
        if (startRow == endRow)
        {
            return this;
        }
        CellAddress address;
        if (firstSheet < lastSheet)
        {
            ushort sheet = (ushort)(firstSheet + index / rowsPerSheet);
            address = new CellAddress(anchor.jup, sheet, sheet);
            index %= rowsPerSheet;
        }
        else
        {
            address = anchor;
        }
        int row = startRow + index;
        return new ArrayResult(new DocumentRange(address, row, startColumn, row, endColumn));
    }

    /// <summary>
    /// Returns the column at offset index over all rows and all sheets. A single-column range
    /// returns itself.
    /// </summary>
    public BuildResult SkipRows(int index)
    {
        if (startColumn == endColumn)
        {
            return this;
        }
        CellAddress address;
        if (firstSheet < lastSheet)
        {
            address = new CellAddress(anchor.jup, (ushort)firstSheet, (ushort)lastSheet);
        }
        else
        {
            address = anchor;
        }
        int column = startColumn + index;
        return new ArrayResult(new DocumentRange(address, startRow, column, endRow, column));
    }

    public virtual int Dimension()
    {
        return 0;
    }

    public virtual int Rank()
    {
        return 0;
    }

    /// <summary>
    /// Last valid stacked index, one less than ColumnCount.
    /// </summary>
    public virtual int LastCellIndex()
    {
        return ColumnCount() - 1;
    }

    /// <summary>
    /// Last valid column offset, one less than RowCount.
    /// </summary>
    public virtual int LastRowIndex()
    {
        return RowCount() - 1;
    }
}
