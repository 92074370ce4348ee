/*
 * Converts a buffer of cell records between a layout with 2-byte row and column indices (written
 * for ExcelVersion.Version97to2003) and one with 4-byte indices (written for
 * ExcelVersion.Version2007), and renumbers indices in those records when cells move between
 * workbooks. Records sit back to back as a 2-byte id, a 2-byte body size and the body, so every
 * walk advances by size plus 4. RewriteRecords narrows the records in place in the same buffer.
 * RebuildTable first calls MeasureRecords to size a new buffer and collect parsed formulas in
 * record order, then writes widened records into that buffer and swaps it in. RewriteSharedStrings
 * walks the same records to remap XF indices and hands formula and label records to helpers that
 * relink sheet, name and string references.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;

internal partial class BiffRecordReader : IDisposable, IRecordStorage, IBiffRecordSink
{
    /// <summary>
    /// Narrowing runs in the same buffer, so destPos must never pass position or unread records
    /// would be overwritten.
    /// </summary>
    private void RewriteRecords()
    {
        if (GetCellIndexSize() == 4 || dataLength == 0)
            return;

        int position = 0;
        int destPos = 0;
        int maxRowIndex = 65535;
        int maxColumnIndex = 255;

        // When minRow is above 255, the minimum and maximum columns are reset and all stored data
        // is dropped by setting dataLength to zero.
        if (minRow > maxColumnIndex)
        {
            minRow = 0;
            maxColumn = 0;
            dataLength = destPos;
            return;
        }

        while (position < dataLength)
        {
            TBIFFRecord recordId = (TBIFFRecord)dataProvider.ReadInt16(position);
            position += 2;
            int recordSize = dataProvider.ReadInt16(position);
            position += 2;

            // Array records are parsed in the wide format and written back in the narrow format,
            // with the header size taken from the narrow store size.
            if (recordId == TBIFFRecord.Array)
            {
                BiffRecordRaw record = RecordFactory2.GetRecord(dataProvider, position - 4, ExcelVersion.Version2007);

                int nRecordStoreSize = record.GetStoreSize(ExcelVersion.Version97to2003);
                dataProvider.WriteInt16(destPos, (short)recordId);
                destPos += 2;
                dataProvider.WriteInt16(destPos, (short)nRecordStoreSize);
                destPos += 2;
                record.InfillInternalData(dataProvider, destPos, ExcelVersion.Version97to2003);
                destPos += nRecordStoreSize;
            }
            else if (recordId == TBIFFRecord.String)
            {
                dataProvider.CopyTo(position - 4, dataProvider, destPos, recordSize + 4);
                destPos += recordSize + 4;
            }
            else
            {
                int row = dataProvider.ReadInt32(position);
                int column = dataProvider.ReadInt32(position + 4);
                // The first cell outside the 65535-row or 255-column range ends the loop, and
                // every later record is dropped because dataLength becomes destPos.
                if (column > maxColumnIndex || row > maxRowIndex)
                    break;

                maxColumn = column;
                dataProvider.WriteInt16(destPos, (short)recordId);
                destPos += 2;

                if (recordId == TBIFFRecord.Formula)
                {
                    FormulaRecord4 formulaRecord = (FormulaRecord4)RecordFactory2.GetRecord(dataProvider, position - 4, ExcelVersion.Version2007);
                    int nFormulaSize = formulaRecord.GetStoreSize(ExcelVersion.Version97to2003);

                    dataProvider.WriteInt16(destPos, (short)nFormulaSize);
                    destPos += 2;
                    // The token conversion with true runs before InfillInternalData so the narrow
                    // encoding is written from the converted tokens.
                    FormulaRecord4.ConvertTokens(formulaRecord.GetParsedExpression(), true);
                    formulaRecord.InfillInternalData(dataProvider, destPos, ExcelVersion.Version97to2003);
                    destPos += nFormulaSize;
                }
                else
                {
                    // Two 4-byte indices shrink to two 2-byte ones, so the body loses 4 bytes; for
                    // example a body of 14 gets a header size of 10.
                    int newSize = recordSize - 4;
                    dataProvider.WriteInt16(destPos, (short)newSize);
                    destPos += 2;
                    dataProvider.WriteUInt16(destPos, (ushort)row);
                    destPos += 2;
                    dataProvider.WriteInt16(destPos, (short)column);
                    destPos += 2;
                    dataProvider.CopyTo(position + 8, dataProvider, destPos, newSize);
                    destPos += newSize - 4;
                }
            }
            position += recordSize;
        }
        dataLength = destPos;
    }

    /// <summary>
    /// The result is built in a new provider, and the old buffer is replaced only after the written
    /// length matches the measured length.
    /// </summary>
    private void RebuildTable(int blockSize)
    {
        // A cell index size of 8 returns at once, and an empty buffer has nothing to widen.
        if (GetCellIndexSize() == 8)
            return;
        if (dataLength == 0)
            return;

        int position = 0;
        int destPos = 0;
        DataProvider newProvider = UnitConverter.CreateDataProvider(GetHeapHandle());
        List<FormulaRecord4> formulas = new List<FormulaRecord4>();
        int expectedSize = MeasureRecords(formulas);
        // The capacity is rounded up to whole blocks; for example, an expectedSize of 1000 with a
        // blockSize of 256 gives (3 + 1) * 256 = 1024 bytes.
        newProvider.EnsureCapacity((expectedSize / blockSize + 1) * blockSize);
        int formulaIndex = 0;

        while (position < dataLength)
        {
            TBIFFRecord recordId = (TBIFFRecord)dataProvider.ReadInt16(position);
            position += 2;
            int recordSize = dataProvider.ReadInt16(position);
            position += 2;

            if (recordId == TBIFFRecord.Array)
            {
                BiffRecordRaw record = RecordFactory2.GetRecord(dataProvider, position - 4, ExcelVersion.Version97to2003);
                int nRecordStoreSize = record.GetStoreSize(ExcelVersion.Version2007);
                newProvider.WriteInt16(destPos, (short)recordId);
                destPos += 2;
                newProvider.WriteInt16(destPos, (short)nRecordStoreSize);
                destPos += 2;
                record.InfillInternalData(newProvider, destPos, ExcelVersion.Version2007);
                destPos += nRecordStoreSize;
            }
            else if (recordId == TBIFFRecord.String)
            {
                int fullSize = recordSize + 4;
                dataProvider.CopyTo(position - 4, newProvider, destPos, fullSize);
                destPos += fullSize;
            }
            else
            {
                // In the narrow layout the row and column are unsigned 2-byte values at the start
                // of the body.
                int row = dataProvider.ReadUInt16(position);
                int column = dataProvider.ReadUInt16(position + 2);
                newProvider.WriteInt16(destPos, (short)recordId);
                destPos += 2;

                if (recordId == TBIFFRecord.Formula)
                {
                    // MeasureRecords added one parsed formula per Formula record in buffer order,
                    // so formulaIndex steps through the list in step with this loop.
                    FormulaRecord4 formulaRecord = formulas[formulaIndex];
                    FormulaRecord4.ConvertTokens(formulaRecord.GetParsedExpression(), false);
                    formulaIndex++;
                    WriteStoredRecord(newProvider, ref destPos, formulaRecord);
                }
                else
                {
                    WriteMulRecordCells(newProvider, ref destPos, position, recordId, recordSize, row, column);
                }
            }
            position += recordSize;
        }

        // A size mismatch throws before any state changes, so the old provider and dataLength stay
        // in use.
        if (expectedSize != destPos)
            throw new InvalidOperationException();

        dataLength = destPos;
        // Pending row and column are reset to -1 because positions cached against the old buffer
        // no longer apply.
        PendingRow = -1;
        PendingColumn = -1;
        dataProvider.Dispose();
        dataProvider = newProvider;
    }

    /// <summary>
    /// The caller has already written the record id; this writes the widened size, a 4-byte row, a
    /// 4-byte column and the rest of the body. For example, a MulBlank with body size 10 (row,
    /// column, two XF indices, last column) gets a size of 16 and takes 20 bytes in all, matching
    /// MeasureRecords.
    /// </summary>
    private void WriteMulRecordCells(DataProvider destination, ref int destPos, int position, TBIFFRecord recordId, int recordSize, int row, int column)
    {
        bool isMulRecord = recordId == TBIFFRecord.MulRK || recordId == TBIFFRecord.MulBlank;
        // The body grows by 4 because the row and column each widen by 2 bytes, and Mul records
        // grow by 2 more for their trailing last-column field.
        int size = recordSize + 4;

        if (isMulRecord)
            size += 2;

        destination.EnsureCapacity(destPos + size + 2);

        destination.WriteInt16(destPos, (short)size);
        destPos += 2;

        destination.WriteInt32(destPos, row);
        destPos += 4;

        destination.WriteInt32(destPos, column);
        destPos += 4;

        dataProvider.CopyTo(position + 4, destination, destPos, recordSize);
        // The cursor moves only past the narrow body that follows the row and column, which is
        // recordSize minus 4 bytes.
        destPos += recordSize - 4;

        if (isMulRecord)
        {
            // widen the last column index to 4 bytes
            int lastColumn = dataProvider.ReadInt16(position + recordSize - 2);

            // The 4-byte value is written 2 bytes back, so it covers the old 2-byte last column
            // and then extends it.
            destination.WriteInt32(destPos - 2, lastColumn);
            destPos += 2;
        }
    }

    /// <summary>
    /// Writes the size and the body of a formula in the wide format; the caller has already written
    /// the record id.
    /// </summary>
    private void WriteStoredRecord(DataProvider destination, ref int destPos, FormulaRecord4 record)
    {
        int nRecordStoreSize = record.GetStoreSize(ExcelVersion.Version2007);
        destination.WriteInt16(destPos, (short) nRecordStoreSize);
        destPos += 2;
        destination.EnsureCapacity(destPos + nRecordStoreSize);
        record.InfillInternalData(destination, destPos, ExcelVersion.Version2007);
        destPos += nRecordStoreSize;
    }

    /// <summary>
    /// Gives the exact byte count RebuildTable must produce, headers included, and collects every
    /// Formula record, parsed, in buffer order. An empty buffer gives 0. A null list throws
    /// ArgumentNullException.
    /// </summary>
    private int MeasureRecords(List<FormulaRecord4> formulas)
    {
        if (formulas == null)
            throw new ArgumentNullException();

        int iCount = 0;
        int iPos = 0;

        while (iPos < dataLength)
        {
            TBIFFRecord iRecordId = (TBIFFRecord)dataProvider.ReadInt16(iPos);
            int recordSize = dataProvider.ReadInt16(iPos + 2);

            switch (iRecordId)
            {
                case TBIFFRecord.Formula:
                    FormulaRecord4 record = (FormulaRecord4)RecordFactory2.GetRecord(dataProvider, iPos, GetExcelVersion());
                    formulas.Add(record);
                    // Formula and Array records are parsed and measured in the wide format,
                    // because their stored size depends on their tokens rather than on a fixed
                    // growth.
                    iCount += record.GetStoreSize(ExcelVersion.Version2007) + 4;
                    break;
                case TBIFFRecord.Array:
                    ArrayFormulaRecord array = (ArrayFormulaRecord)RecordFactory2.GetRecord(dataProvider, iPos, GetExcelVersion());
                    // record + id + size
                    iCount += array.GetStoreSize(ExcelVersion.Version2007) + 4;
                    break;
                case TBIFFRecord.String:
                    iCount += recordSize + 4;
                    break;
                case TBIFFRecord.MulRK:
                case TBIFFRecord.MulBlank:
                    // Mul records grow by 6: 2 bytes each for the row, the column and the trailing
                    // last column.
                    iCount += recordSize + 4 + 6;
                    break;
                default:
                    // Other cell records grow by 4, for the row and the column only.
                    iCount += recordSize + 4 + 4;
                    break;
            }
            iPos += recordSize + 4;
        }
        return iCount;
    }

    /// <summary>
    /// Counts records by hopping from header to header; an empty buffer gives 0.
    /// </summary>
    private int CountRecords()
    {
        int i = 0;
        int iIndex = 0;
        while (iIndex < dataLength)
        {
            int iLength = dataProvider.ReadInt16(iIndex + 2);
            iIndex += iLength + 4;
            ++i;
        }
        return i;
    }

    /// <summary>
    /// Rewrites the records in place for a copy from the source workbook into the destination
    /// workbook, renumbering cell XF indices, formula sheet and name references, and shared-string
    /// indices through the given maps.
    /// </summary>
    private void RewriteSharedStrings(
        SSTDictionary sourceSst,
        SSTDictionary destinationSst,
        Dictionary<int, int> xfIndexes,
        Dictionary<string, string> sheetNames,
        Dictionary<int, int> nameIndexes,
        Dictionary<int, int> stringIndexes,
        Dictionary<int, int> sheetIndexes)
    {
        if (sourceSst == null)
            throw new ArgumentNullException();
        if (destinationSst == null)
            throw new ArgumentNullException();

        int index = 0;
        int id = GetXfIndex();
        // The same dictionary instance on both sides means a copy within one workbook, where XF
        // indices stay valid and only formulas and labels are rewritten.
        bool isSameWorkbook = ReferenceEquals(sourceSst, destinationSst);
        XlsWorkbook workbook = destinationSst.Workbook;

        if (xfIndexes.ContainsKey(id))
        {
            ushort xfIndex;
            // If this reader's own XF index is in the map, a shared reader takes the mapped index
            // and any other reader falls back to the destination workbook's default XF.
            if (IsShared())
                xfIndex = (ushort)xfIndexes[id];
            else
                xfIndex = (ushort)workbook.DefaultXFIndex;
            RecordKind(xfIndex);
        }

        while (index < dataLength)
        {
            TBIFFRecord biffRec = (TBIFFRecord)dataProvider.ReadInt16(index);
            int length = dataProvider.ReadInt16(index + 2);

            // String and Array records carry no cell XF index, so the loop passes over them.
            if (biffRec != TBIFFRecord.String && biffRec != TBIFFRecord.Array)
            {
                if (isSameWorkbook)
                {
                    if (biffRec == TBIFFRecord.Formula)
                        RewriteFormulaRecord(sourceSst, destinationSst, index, sheetNames, nameIndexes, length, sheetIndexes);
                    else if (biffRec == TBIFFRecord.LabelSST)
                        RewriteLabelRecord(sourceSst, destinationSst, index, true, stringIndexes);
                }
                else
                {
                    if (xfIndexes != null && xfIndexes.Count > 0)
                    {
                        if (biffRec == TBIFFRecord.MulRK)
                        {
                            RemapIndexRecords(xfIndexes, index, length, true);
                        }
                        else if (biffRec == TBIFFRecord.MulBlank)
                        {
                            RemapIndexRecords(xfIndexes, index, length, false);
                        }
                        else
                        {
                            // Cells whose XF index is not in the map keep their index.
                            int cellXfIndex = ReadXfIndex(index, false);
                            if (xfIndexes.ContainsKey(cellXfIndex))
                            {
                                cellXfIndex = xfIndexes[cellXfIndex];
                                WriteXfIndex(index, (ushort)cellXfIndex);
                            }
                        }
                    }

                    if (biffRec == TBIFFRecord.Formula)
                        RewriteFormulaRecord(sourceSst, destinationSst, index, sheetNames, nameIndexes, length, sheetIndexes);
                    else if (biffRec == TBIFFRecord.LabelSST)
                        RewriteLabelRecord(sourceSst, destinationSst, index, false, stringIndexes);
                }
            }
            index += length + 4;
        }
    }

    /// <summary>
    /// Renumbers each XF index in a MulRK or MulBlank body and leaves unmapped ones unchanged.
    /// Reading starts after the 4-byte header and the 2-byte row and column, and stops before the
    /// 2-byte last column. Each MulRK entry pairs an XF index with a 4-byte RK value, hence the
    /// 6-byte step. For example, a MulBlank of size 10 at position 0 gives endPos 12 and visits
    /// offsets 8 and 10.
    /// </summary>
    private void RemapIndexRecords(Dictionary<int, int> xfIndexes, int position, int recordSize, bool isMulRK)
    {
        int endPos = position + 4 + recordSize - 2;
        position += 8;
        int step = isMulRK ? 6 : 2;

        for (int iPos = position; iPos < endPos; iPos += step)
        {
            int xfIndex = dataProvider.ReadInt16(iPos);
            int newIndex;
            if (xfIndexes.TryGetValue(xfIndex, out newIndex))
                dataProvider.WriteInt16(iPos, (short)newIndex);
        }
    }

    private void RewriteFormulaRecord(SSTDictionary sourceSst, SSTDictionary destinationSst, int position, Dictionary<string, string> sheetNames, Dictionary<int, int> nameIndexes, int recordSize, Dictionary<int, int> sheetIndexes)
    {
        FormulaRecord4 formulaRecord = (FormulaRecord4)RecordFactory2.GetRecord(dataProvider, position, GetExcelVersion());
        formulaRecord.ParseStructure(dataProvider, position + 4, recordSize, GetExcelVersion());

        XlsWorkbook myBook = destinationSst.Workbook;

        // The formula is stored again only when at least one reference was relinked, so unchanged
        // formulas keep their original bytes.
        bool isReferencRelinked = RemapFormulaSheets(formulaRecord, sheetNames, sourceSst.Workbook, myBook, nameIndexes, sheetIndexes);

        if (!isReferencRelinked)
            return;

        formulaRecord.SetModified(true);
        int formulaLength = formulaRecord.GetStoreSize(GetExcelVersion());
        // The old record, header included, is replaced by the newly encoded one, whose size may
        // differ from the old size.
        MoveRecordData(position, recordSize + 4, formulaLength + 4,
          (BiffRecordRaw)formulaRecord, myBook.ReservedHandle.GetExcel2007MaxRows());
    }

    /// <summary>
    /// Points every sheet reference token at the destination workbook. Each token's sheet name
    /// comes from the source workbook and may be renamed through sheetNames. Each token is relinked
    /// even when its name is unchanged. The result is true when at least one such token was found.
    /// </summary>
    private bool UpdateSheetReferences(FormulaRecord4 formulaRecord, IDictionary sheetNames, XlsWorkbook sourceBook, XlsWorkbook destinationBook)
    {
        if (formulaRecord == null)
            throw new ArgumentNullException();
        if (sourceBook == null)
            throw new ArgumentNullException();

        //Retrieve tokens from tokens array
        Ptg[] ptgs = formulaRecord.GetParsedExpression();
        formulaRecord.GetStoreSize(GetExcelVersion());
        bool isReferrenceRelinked = false;

        for (int iIndex = 0; iIndex < ptgs.Length; iIndex++)
        {
            Ptg ptg = ptgs[iIndex];

            if (false == (ptg is SheetReferencePtg))
                continue;
            SheetReferencePtg sheetReference = (SheetReferencePtg)ptg;
            ushort externalWorkbookIndex = sheetReference.GetExternIndex();
            String sheetName = sourceBook.GetSheetNameByReference(externalWorkbookIndex);

            if (sheetNames != null)
            {
                if (sheetNames.Contains(sheetName))
                    sheetName = (string)sheetNames[sheetName];
            }
            // The index returned by AddSheetReference replaces the token's old external index, so
            // the token resolves through the destination workbook's references from now on.
            int newIndex = destinationBook.AddSheetReference(sheetName);
            sheetReference.SetExternIndex((ushort)newIndex);

            isReferrenceRelinked = true;
        }

        return isReferrenceRelinked;
    }
}
