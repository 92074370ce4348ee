/*
 * Converts a packed stream of cell records between two layouts and fixes up records copied between
 * workbooks. Each record is a 2-byte type, a 2-byte length and a payload, walked from offset 0 up
 * to dataEnd. RewriteRecordStream compacts the stream in place into the 97-2003 layout with 16-bit
 * indexes. RebuildBuffer goes the other way into a new provider, first calling MeasureRecordsSize
 * to size the buffer and to parse the formulas its main loop then uses in the same order.
 * CopySstRecords walks the stream to remap style indexes, formula sheet references and
 * shared-string cells after a copy.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class BiffRecordTable : IDisposable, IRecordStorage, CellBase
{
    /// <summary>
    /// Rewrites the stream in place from the layout with 32-bit index pairs to the 97-2003 layout
    /// with 16-bit ones, reading at position and writing at writePosition behind it, then sets
    /// dataEnd to the bytes written.
    /// </summary>
    private void RewriteRecordStream()
    {
        // Nothing is converted when npa() reports 4 or the stream is empty.
        if (this.npa() == 4 | this.dataEnd == 0)
        {
            return;
        }
        int position = 0;
        int writePosition = 0;
        // Upper limits for the two indexes in the 97-2003 layout; a cell record past either limit
        // ends the conversion.
        int maxFirstIndex = 0xffff;
        int maxLastIndex = 0xff;
        // If minRow already exceeds 0xff, the table is emptied: both bounds go to 0 and dataEnd to
        // 0, discarding every record.
        if (this.minRow > maxLastIndex)
        {
            this.minRow = 0;
            this.maxRow = 0;
            this.dataEnd = writePosition;
            return;
        }
        while (position < this.dataEnd)
        {
            TBIFFRecord record = (TBIFFRecord) this.dataProvider.ReadInt16(position);
            position += 2;
            int length = this.dataProvider.ReadInt16(position);
            position += 2;
            // Array records are parsed in the 2007 layout and reserialized in the 97-2003 layout,
            // with the header length replaced by the new store size.
            if (record == TBIFFRecord.Array)
            {
                BiffRecordRaw rawRecord = BiffRecordFactory.ParseRecord(this.dataProvider, position - 4, ExcelVersion.Version2007);
                int storeSize = rawRecord.GetStoreSize(ExcelVersion.Version97to2003);
                this.dataProvider.WriteInt16(writePosition, (short) record);
                writePosition += 2;
                this.dataProvider.WriteInt16(writePosition, (short) storeSize);
                writePosition += 2;
                rawRecord.InfillInternalData(this.dataProvider, writePosition, ExcelVersion.Version97to2003);
                writePosition += storeSize;
            }
            else if (record == TBIFFRecord.String)
            {
                // String records are laid out the same in both forms, so header and payload
                // (length + 4 bytes) are copied unchanged.
                this.dataProvider.CopyTo(position - 4, this.dataProvider, writePosition, length + 4);
                writePosition += length + 4;
            }
            else
            {
                // Other cell records start with two 32-bit indexes in this layout.
                int firstIndex = this.dataProvider.ReadInt32(position);
                int lastIndex = this.dataProvider.ReadInt32(position + 4);
                if (lastIndex > maxLastIndex || firstIndex > maxFirstIndex)
                {
                    // Stopping here leaves dataEnd at the bytes written so far, so this record and
                    // every one after it are dropped.
                    break;
                }
                // maxRow ends up holding the lastIndex of the last record kept.
                this.maxRow = lastIndex;
                this.dataProvider.WriteInt16(writePosition, (short) record);
                writePosition += 2;
                if (record == TBIFFRecord.Formula)
                {
                    // Formula records are rebuilt from a parsed object, since their 97-2003 size
                    // comes from GetStoreSize rather than the stored length.
                    FormulaRecord3 formula = (FormulaRecord3) BiffRecordFactory.ParseRecord(this.dataProvider, position - 4, ExcelVersion.Version2007);
                    int formulaSize = formula.GetStoreSize(ExcelVersion.Version97to2003);
                    this.dataProvider.WriteInt16(writePosition, (short) formulaSize);
                    writePosition += 2;
                    // Called on the formula's token array before serialization, with true here and
                    // false in RebuildBuffer, which converts the opposite way.
                    FormulaRecord3.vke(formula.vkl(), true);
                    formula.InfillInternalData(this.dataProvider, writePosition, ExcelVersion.Version97to2003);
                    writePosition += formulaSize;
                }
                else
                {
                    // Narrowing the two indexes from 4 to 2 bytes each shrinks the payload by 4;
                    // for example, a length of 14 becomes 10.
                    int dataLength = length - 4;
                    this.dataProvider.WriteInt16(writePosition, (short) dataLength);
                    writePosition += 2;
                    this.dataProvider.WriteUInt16(writePosition, (ushort) firstIndex);
                    writePosition += 2;
                    this.dataProvider.WriteInt16(writePosition, (short) lastIndex);
                    writePosition += 2;
                    this.dataProvider.CopyTo(position + 8, this.dataProvider, writePosition, dataLength);
                    writePosition += dataLength - 4;
                }
            }
            // The source advances by the original length, whatever number of bytes was written.
            position += length;
        }
        this.dataEnd = writePosition;
    }

    /// <summary>
    /// Converts the 97-2003 layout into the 2007 layout with 32-bit indexes, writing into a new
    /// provider that replaces dataProvider once the result is checked.
    /// </summary>
    private void RebuildBuffer(int blockSize)
    {
        // The stream is left as is when npa() reports 8.
        if (this.npa() == 8)
        {
            return;
        }
        if (this.dataEnd == 0)
        {
            return;
        }
        int position = 0;
        int packedLength = 0;
        DataProvider provider = UnitConverter.vbn(DateTime.Now);
        List<FormulaRecord3> formulas = new List<FormulaRecord3>();
        // Measures the converted size up front and fills formulas with the parsed Formula records
        // in stream order.
        int requiredSize = this.MeasureRecordsSize(formulas);
        // Capacity is rounded up to whole blocks, with one extra block when the size is an exact
        // multiple: size 1000 with blockSize 256 gives (3 + 1) * 256 = 1024, and size 1024 gives
        // 1280.
        provider.EnsureCapacity(((requiredSize / blockSize) + 1) * blockSize);
        int formulaIndex = 0;
        while (position < this.dataEnd)
        {
            TBIFFRecord record = (TBIFFRecord) this.dataProvider.ReadInt16(position);
            position += 2;
            int length = this.dataProvider.ReadInt16(position);
            position += 2;
            if (record == TBIFFRecord.Array)
            {
                BiffRecordRaw rawRecord = BiffRecordFactory.ParseRecord(this.dataProvider, position - 4, ExcelVersion.Version97to2003);
                int storeSize = rawRecord.GetStoreSize(ExcelVersion.Version2007);
                provider.WriteInt16(packedLength, (short) record);
                packedLength += 2;
                provider.WriteInt16(packedLength, (short) storeSize);
                packedLength += 2;
                rawRecord.InfillInternalData(provider, packedLength, ExcelVersion.Version2007);
                packedLength += storeSize;
            }
            else if (record == TBIFFRecord.String)
            {
                int recordLength = length + 4;
                this.dataProvider.CopyTo(position - 4, provider, packedLength, recordLength);
                packedLength += recordLength;
            }
            else
            {
                int firstIndex = this.dataProvider.ReadUInt16(position);
                int lastIndex = this.dataProvider.ReadUInt16(position + 2);
                provider.WriteInt16(packedLength, (short) record);
                packedLength += 2;
                if (record == TBIFFRecord.Formula)
                {
                    // Both walks visit records in the same order, so the n-th Formula record here
                    // matches the n-th entry MeasureRecordsSize added.
                    FormulaRecord3 formula = formulas[formulaIndex];
                    FormulaRecord3.vke(formula.vkl(), false);
                    formulaIndex++;
                    this.WriteFormulaRecord(provider, ref packedLength, formula);
                }
                else
                {
                    // position already points past the header, at the payload start.
                    this.WriteSharedStringRecord(provider, ref packedLength, position, record, length, firstIndex, lastIndex);
                }
            }
            position += length;
        }
        // The bytes written must equal the measured size; the exception is thrown before the
        // current provider is replaced.
        if (requiredSize != packedLength)
        {
            throw new InvalidOperationException(RecordTableEnumerator.b("̔", 13));
        }
        this.dataEnd = packedLength;
        // Cached lookups refer to offsets in the old buffer, so they are reset.
        this.cachedIndex = -1;
        this.cachedColumn = -1;
        this.dataProvider.Dispose();
        this.dataProvider = provider;
    }

    /// <summary>
    /// Widens one non-formula cell record whose type is already written, so offset points at the
    /// length field. The new length is length + 4 for two indexes growing from 2 to 4 bytes, plus 2
    /// for MulRK and MulBlank, whose trailing 16-bit value also grows to 32 bits.
    /// </summary>
    private void WriteSharedStringRecord(DataProvider target, ref int offset, int sourcePosition, TBIFFRecord record, int length, int firstIndex, int lastIndex)
    {
        bool flag;
        if (record == TBIFFRecord.MulRK)
        {
            flag = true;
        }
        else
        {
            flag = record == TBIFFRecord.MulBlank;
        }
        int index = length + 4;
        if (flag)
        {
            index += 2;
        }
        target.EnsureCapacity(offset + index + 2);
        target.WriteInt16(offset, (short) index);
        offset += 2;
        target.WriteInt32(offset, firstIndex);
        offset += 4;
        target.WriteInt32(offset, lastIndex);
        offset += 4;
        // Copies the payload after the old 16-bit indexes; offset advances only by length - 4,
        // because the first 4 payload bytes were those indexes.
        this.dataProvider.CopyTo(sourcePosition + 4, target, offset, length);
        offset += length - 4;
        if (flag)
        {
            // The last 2 source bytes are written again as a 32-bit value where their 16-bit copy
            // sat, then offset moves 2 further. For length 12: 8 index bytes, 8 copied bytes and 2
            // more give 18 = 12 + 6.
            int lastColumn = this.dataProvider.ReadInt16((sourcePosition + length) - 2);
            target.WriteInt32(offset - 2, lastColumn);
            offset += 2;
        }
    }

    /// <summary>
    /// Writes the 2007 store size as the length field, then the serialized formula, advancing
    /// offset past both; the record type must already be in the two bytes before offset.
    /// </summary>
    private void WriteFormulaRecord(DataProvider target, ref int offset, FormulaRecord3 formula)
    {
        int storeSize = formula.GetStoreSize(ExcelVersion.Version2007);
        target.WriteInt16(offset, (short) storeSize);
        offset += 2;
        target.EnsureCapacity(offset + storeSize);
        formula.InfillInternalData(target, offset, ExcelVersion.Version2007);
        offset += storeSize;
    }

    /// <summary>
    /// Computes the stream's size after RebuildBuffer converts it, walking each header and adding a
    /// per-type amount; formulas are parsed with npb() and appended to the list for reuse.
    /// </summary>
    private int MeasureRecordsSize(List<FormulaRecord3> formulas)
    {
        if (formulas == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("̔", 11));
        }
        int position = 0;
        int size = 0;
        while (position < this.dataEnd)
        {
            TBIFFRecord record = (TBIFFRecord) this.dataProvider.ReadInt16(position);
            int length = this.dataProvider.ReadInt16(position + 2);
            switch (record)
            {
                case TBIFFRecord.Formula:
                {
                    FormulaRecord3 formula = (FormulaRecord3) BiffRecordFactory.ParseRecord(this.dataProvider, position, this.npb());
                    formulas.Add(formula);
                    size += formula.GetStoreSize(ExcelVersion.Version2007) + 4;
                    break;
                }
                case TBIFFRecord.MulRK:
                case TBIFFRecord.MulBlank:
                    // 4 header bytes, plus 4 for widening two indexes, plus 2 for widening the
                    // trailing 16-bit value, matching the length + 6 payload written by
                    // WriteSharedStringRecord.
                    size += length + 4 + 6;
                    break;

                case TBIFFRecord.String:
                    size += length + 4;
                    break;

                case TBIFFRecord.Array:
                {
                    ArrayFormulaRecord arrayRecord = (ArrayFormulaRecord) BiffRecordFactory.ParseRecord(this.dataProvider, position, this.npb());
                    size += arrayRecord.GetStoreSize(ExcelVersion.Version2007) + 4;
                    break;
                }
                default:
                    // Other cell records gain 4 bytes from widening two 16-bit indexes, plus the
                    // 4-byte header.
                    size += length + 4 + 4;
                    break;
            }
            position += length + 4;
        }
        return size;
    }

    /// <summary>
    /// Counts every record in the stream, whatever its type, by hopping over each header and
    /// payload; an empty stream gives 0.
    /// </summary>
    private int CountSstEntries()
    {
        int position = 0;
        int count = 0;
        while (position < this.dataEnd)
        {
            int length = this.dataProvider.ReadInt16(position + 2);
            position += length + 4;
            count++;
        }
        return count;
    }

    /// <summary>
    /// Fixes up records after a copy from source to destination. When both dictionaries are the
    /// same object, only Formula and LabelSST records are reprocessed; otherwise cell style indexes
    /// are first remapped through styleMap. String and Array records are skipped.
    /// </summary>
    private void CopySstRecords(SSTDictionary source, SSTDictionary destination, Dictionary<int, int> styleMap, Dictionary<string, string> sheetNames, Dictionary<int, int> nameIndexes, Dictionary<int, int> stringMap, Dictionary<int, int> externIndexes)
    {
        if (source == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("̔", 9));
        }
        if (destination == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("̔", 9));
        }
        int position = 0;
        int xfIndex = this.__n4e07408562bedb8b60ce05c1();
        bool isSameTable = (object) source == (object) destination;
        XlsWorkbook workbook = destination.Workbook;
        // The index from __n4e07408562bedb8b60ce05c1 is replaced when styleMap maps it: by the
        // mapped value if IsDirty() is true, otherwise by the destination workbook's
        // DefaultXFIndex.
        if (styleMap != null && styleMap.ContainsKey(xfIndex))
        {
            ushort newIndex;
            if (this.IsDirty())
            {
                newIndex = (ushort) styleMap[xfIndex];
            }
            else
            {
                newIndex = (ushort) workbook.DefaultXFIndex;
            }
            this.OutlineLevel(newIndex);
        }
        while (position < this.dataEnd)
        {
            TBIFFRecord record = (TBIFFRecord) this.dataProvider.ReadInt16(position);
            int length = this.dataProvider.ReadInt16(position + 2);
            if (record != TBIFFRecord.String && record != TBIFFRecord.Array)
            {
                if (isSameTable)
                {
                    if (record == TBIFFRecord.Formula)
                    {
                        this.CopyExternalRecord(source, destination, position, sheetNames, nameIndexes, length, externIndexes);
                    }
                    else if (record == TBIFFRecord.LabelSST)
                    {
                        this.noy(source, destination, position, true, stringMap);
                    }
                }
                else
                {
                    // A null or empty styleMap leaves all cell style indexes unchanged.
                    if (styleMap != null && styleMap.Count > 0)
                    {
                        if (record == TBIFFRecord.MulRK)
                        {
                            this.RemapIndexRecord(styleMap, position, length, true);
                        }
                        else if (record == TBIFFRecord.MulBlank)
                        {
                            this.RemapIndexRecord(styleMap, position, length, false);
                        }
                        else
                        {
                            // Single-cell records hold one style index, rewritten only when it has
                            // a mapping.
                            int cellStyle = this.ReadCellStyle(position, false);
                            if (styleMap.ContainsKey(cellStyle))
                            {
                                cellStyle = styleMap[cellStyle];
                                this.WriteCellStyle(position, (ushort) cellStyle);
                            }
                        }
                    }
                    if (record == TBIFFRecord.Formula)
                    {
                        this.CopyExternalRecord(source, destination, position, sheetNames, nameIndexes, length, externIndexes);
                    }
                    else if (record == TBIFFRecord.LabelSST)
                    {
                        this.noy(source, destination, position, false, stringMap);
                    }
                }
            }
            position += length + 4;
        }
    }

    /// <summary>
    /// Rewrites the per-cell indexes of a MulRK or MulBlank record in the 16-bit layout. The bound
    /// stops before the trailing 2-byte field, the start skips the header and two 16-bit indexes,
    /// and the step is 6 for MulRK (2-byte index plus 4-byte value) or 2 for MulBlank. For MulBlank
    /// at 100 with length 10, offsets 108 and 110 are visited before bound 112.
    /// </summary>
    private void RemapIndexRecord(Dictionary<int, int> indexMap, int position, int length, bool isMulRk)
    {
        length = ((position + 4) + length) - 2;
        position += 8;
        int step = isMulRk ? 6 : 2;
        int offset = position;
        while (offset < length)
        {
            int index = this.dataProvider.ReadInt16(offset);
            // Unmapped entries keep their value; TryGetValue reuses index as its output.
            if (indexMap.TryGetValue(index, out index))
            {
                this.dataProvider.WriteInt16(offset, (short) index);
            }
            offset += step;
        }
    }

    /// <summary>
    /// Parses the Formula record at position. If RemapFormulaSheets reports a change, marks it with
    /// vke(true) and swaps the old length + 4 bytes for a record of its new store size plus the
    /// 4-byte header.
    /// </summary>
    private void CopyExternalRecord(SSTDictionary source, SSTDictionary destination, int position, Dictionary<string, string> sheetNames, Dictionary<int, int> nameIndexes, int length, Dictionary<int, int> externIndexes)
    {
        FormulaRecord3 toWriteFormula = (FormulaRecord3) BiffRecordFactory.ParseRecord(this.dataProvider, position, this.npb());
        toWriteFormula.ParseStructure(this.dataProvider, position + 4, length, this.npb());
        XlsWorkbook workbook = destination.Workbook;
        if (this.RemapFormulaSheets(toWriteFormula, sheetNames, source.Workbook, workbook, nameIndexes, externIndexes))
        {
            toWriteFormula.vke(true);
            int storeSize = toWriteFormula.GetStoreSize(this.npb());
            this.InsertRecord(position, length + 4, storeSize + 4, toWriteFormula, workbook.ReservedHandle.__n31489056e0916d59fe3add79());
        }
    }

    /// <summary>
    /// Points every ExternSheetPtg at a sheet reference in the destination workbook: the sheet name
    /// behind the source reference is renamed through sheetNames when it has an entry, added to the
    /// destination, and the returned reference is written back. Returns true when any such token
    /// exists, even if its reference is unchanged.
    /// </summary>
    private bool RemapSheetReferences(FormulaRecord3 formula, IDictionary sheetNames, XlsWorkbook sourceWorkbook, XlsWorkbook destinationWorkbook)
    {
        if (formula == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("̔", 12));
        }
        if (sourceWorkbook == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("̔", 12));
        }
        Ptg[] operands = formula.vkl();
        formula.GetStoreSize(this.npb());
        bool changed = false;
        int length = operands.Length;
        for (int i = 0; i < length; i++)
        {
            Ptg ptg = operands[i];
            if (ptg is ExternSheetPtg)
            {
                ExternSheetPtg externSheet = (ExternSheetPtg) ptg;
                ushort reference = externSheet.__n19581e27de7ced00ff1ce50b();
                string key = sourceWorkbook.GetSheetNameByReference((int) reference);
                if (sheetNames != null && sheetNames.Contains(key))
                {
                    key = (string) sheetNames[key];
                }
                int newReference = destinationWorkbook.AddSheetReference(key);
                externSheet.__n4a44dc15364204a80fe80e90((ushort) newReference);
                changed = true;
            }
        }
        return changed;
    }
}
