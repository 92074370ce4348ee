using System;
using System.Collections;
using System.Collections.Generic;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// Stores biff records in a data provider and keeps track of row bounds.
/// </summary>
internal partial class BiffRecordTable : IDisposable, IRecordStorage, CellBase
{
    /// <summary>
    /// Remaps the name indexes of the formula tokens.
    /// </summary>
    /// <param name="formula">The formula record.</param>
    /// <param name="nameIndexes">Old name index to new name index.</param>
    /// <returns>True if any token was changed.</returns>
    private bool RemapRefIndexes(FormulaRecord3 formula, Dictionary<int, int> nameIndexes)
    {
        if (formula == null)
            throw new ArgumentNullException("formula");

        if (nameIndexes == null)
            throw new ArgumentNullException("formula");

        Ptg[] ptgs = formula.GetTokens();
        formula.GetStoreSize(GetExcelVersion());

        bool isChanged = false;
        for (int i = 0; i < ptgs.Length; i++)
        {
            NamePtg namePtg = ptgs[i] as NamePtg;
            if (namePtg == null)
                continue;

            int index = namePtg.NameIndex - 1;
            int newIndex = nameIndexes.ContainsKey(index) ? nameIndexes[index] : index;

            namePtg.NameIndex = (ushort)(newIndex + 1);
            isChanged = true;
        }

        return isChanged;
    }

    /// <summary>
    /// Remaps the sheet and name references of the formula tokens to the destination workbook.
    /// </summary>
    /// <param name="formula">The formula record.</param>
    /// <param name="sheetNames">Source sheet name to destination sheet name.</param>
    /// <param name="sourceWorkbook">The source workbook.</param>
    /// <param name="destWorkbook">The dest workbook.</param>
    /// <param name="nameIndexes">Old name index to new name index.</param>
    /// <param name="externIndexes">Old external reference index to new one.</param>
    /// <returns>True if any token was changed.</returns>
    private bool RemapFormulaSheets(FormulaRecord3 formula, Dictionary<string, string> sheetNames, XlsWorkbook sourceWorkbook, XlsWorkbook destWorkbook, Dictionary<int, int> nameIndexes, Dictionary<int, int> externIndexes)
    {
        if (formula == null)
            throw new ArgumentNullException("formula");

        if (sourceWorkbook == null)
            throw new ArgumentNullException("formula");

        if (nameIndexes == null)
            throw new ArgumentNullException("formula");

        Ptg[] ptgs = formula.GetTokens();
        formula.GetStoreSize(GetExcelVersion());

        bool result = false;
        for (int i = 0; i < ptgs.Length; i++)
        {
            Ptg ptg = ptgs[i];

            if (ptg is ExternSheetPtg)
            {
                ExternSheetPtg externPtg = (ExternSheetPtg)ptg;
                ushort refIndex = externPtg.RefIndex;

                if (sourceWorkbook.IsExternalReference(refIndex))
                {
                    NameXPtg nameXPtg = ptg as NameXPtg;
                    if (nameXPtg == null)
                        continue;

                    int index = nameXPtg.RefIndex;
                    int newIndex = externIndexes.ContainsKey(index) ? externIndexes[index] : index;

                    nameXPtg.RefIndex = (ushort)newIndex;
                    result = true;
                }
                else
                {
                    String sName = sourceWorkbook.GetSheetNameByReference(refIndex);
                    if (sheetNames != null && sheetNames.ContainsKey(sName))
                        sName = sheetNames[sName];

                    Int32 nSRIndex = destWorkbook.AddSheetReference(sName);
                    externPtg.RefIndex = (UInt16)nSRIndex;
                    result = true;
                }
            }
            else
            {
                NamePtg namePtg = ptg as NamePtg;
                if (namePtg == null)
                    continue;

                int index = namePtg.NameIndex - 1;
                int newIndex = nameIndexes.ContainsKey(index) ? nameIndexes[index] : index;

                namePtg.NameIndex = (ushort)(newIndex + 1);
                result = true;
            }
        }

        return result;
    }

    /// <summary>
    /// Checks whether the record at the offset is paired with the type of the record.
    /// </summary>
    /// <param name="record">The record.</param>
    /// <param name="offset">The byte offset.</param>
    /// <returns></returns>
    private bool HasRecordType(CellRecord10 record, int offset)
    {
        if (record == null)
            throw new ArgumentNullException("record");

        TBIFFRecord recordCode = (TBIFFRecord)dataProvider.ReadInt16(offset);

        for (int i = 0; i < recordTypes.Length; i += 2)
        {
            if (recordTypes[i] == recordCode)
                return recordTypes[i + 1] == record.TypeCode;
        }

        return false;
    }

    /// <summary>
    /// Replaces the record at the offset by its cell records.
    /// </summary>
    /// <param name="offset">The byte offset.</param>
    /// <param name="index">The index passed to the record.</param>
    /// <param name="blockSize">The block size of the storage.</param>
    /// <returns>The offset after the first written record.</returns>
    private int LayoutRecords(int offset, int index, int blockSize)
    {
        BiffRecordRaw biffRecord = BiffRecordFactory.ParseRecord(dataProvider, offset, GetExcelVersion());
        IBiffRecord record = (IBiffRecord)biffRecord;
        int recordSize = biffRecord.GetStoreSize(GetExcelVersion()) + 4;
        CellRecord10[] cells = record.GetCells(index);
        int count = cells.Length;
        int totalSize = 0;

        for (int i = 0; i < count; i++)
        {
            if (biffRecord != null)
                totalSize += biffRecord.GetStoreSize(GetExcelVersion()) + 4;
        }

        int gap = totalSize - recordSize;
        EnsureBlockCapacity(dataEnd + gap, blockSize);
        InsertRecord(offset, recordSize, 0, null, blockSize);

        for (int i = 0; i < count; i++)
        {
            BiffRecordRaw cell = (BiffRecordRaw)cells[i];
            if (cell == null)
                continue;

            int cellSize = cell.GetStoreSize(GetExcelVersion()) + 4;
            InsertRecord(offset, 0, cellSize, cell, blockSize);

            if (i == 0)
                offset += cellSize;
        }

        return offset;
    }

    /// <summary>
    /// Passes the cell to the record stored at the offset.
    /// </summary>
    /// <param name="offset">The byte offset.</param>
    /// <param name="cell">The cell record.</param>
    private void ReplaceRecordAt(int offset, CellRecord10 cell)
    {
        IBiffRecord record = (IBiffRecord)BiffRecordFactory.ParseRecord(dataProvider, offset, GetExcelVersion());
        record.SetCell(cell);
    }

    /// <summary>
    /// Resizes the space at the offset and writes the record there.
    /// </summary>
    /// <param name="offset">The byte offset.</param>
    /// <param name="oldSize">The size of the space now.</param>
    /// <param name="newSize">The size of the space after.</param>
    /// <param name="record">The record, may be null.</param>
    /// <param name="blockSize">The block size of the storage.</param>
    private void InsertRecord(int offset, int oldSize, int newSize, BiffRecordRaw record, int blockSize)
    {
        int gap = newSize - oldSize;
        if (gap > 0)
            EnsureBlockCapacity(gap + dataEnd, blockSize);

        if (oldSize != newSize)
        {
            int num = dataEnd - offset - oldSize;
            if (num > 0)
                dataProvider.MoveMemory(offset + newSize, offset + oldSize, num);

            dataEnd += newSize - oldSize;
        }

        if (record == null)
            return;

        dataProvider.WriteInt16(offset, (short)record.TypeCode);
        dataProvider.WriteInt16(offset + 2, (short)record.GetStoreSize(GetExcelVersion()));
        record.InfillInternalData(dataProvider, offset + 4, GetExcelVersion());
    }

    /// <summary>
    /// Puts passed records to the storage by the specified byte offset.
    /// </summary>
    /// <param name="offset">The byte offset.</param>
    /// <param name="oldSize">The size of the replaced space.</param>
    /// <param name="writeRecords">The write records.</param>
    /// <param name="blockSize">The block size of the storage.</param>
    private void WriteRecordList(int offset, int oldSize, IList writeRecords, int blockSize)
    {
        if (writeRecords == null)
            throw new ArgumentNullException("writeRecords");

        Int32 nSize = 0;
        Int32 count = writeRecords.Count;

        for (int i = 0; i < count; i++)
        {
            BiffRecordRaw biffRecord = (BiffRecordRaw)writeRecords[i];
            Int32 recordSize = biffRecord.GetStoreSize(GetExcelVersion());
            nSize += recordSize + 4;
        }

        int gap = nSize - oldSize;
        if (gap > 0)
            EnsureBlockCapacity(gap + dataEnd, blockSize);

        if (oldSize != nSize)
        {
            int num = dataEnd - offset - oldSize;
            if (num > 0)
                dataProvider.MoveMemory(offset + nSize, offset + oldSize, num);

            dataEnd += nSize - oldSize;
        }

        for (int i = 0; i < count; i++)
        {
            BiffRecordRaw biffRecord = (BiffRecordRaw)writeRecords[i];
            dataProvider.WriteInt16(offset, (short)biffRecord.TypeCode);
            dataProvider.WriteInt16(offset + 2, (short)biffRecord.GetStoreSize(GetExcelVersion()));
            biffRecord.InfillInternalData(dataProvider, offset + 4, GetExcelVersion());
            offset += biffRecord.Length + 4;
        }
    }

    /// <summary>
    /// Returns byte offset of the record for the specified index.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <param name="found">True if the record was found.</param>
    /// <returns>Returns byte offset of the record.</returns>
    private int ReadNextOffset(int index, out bool found)
    {
        bool inMultiRecord;
        return SeekRecord(index, out found, out inMultiRecord, false);
    }

    /// <summary>
    /// Returns byte offset of the record for the specified index.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <param name="found">True if the record was found.</param>
    /// <param name="inMultiRecord">True if the index lies inside a multiple cells record.</param>
    /// <param name="seekInside">True to return the offset of the cell inside a multiple cells record.</param>
    /// <returns>Returns byte offset of the record.</returns>
    private int SeekRecord(int index, out bool found, out bool inMultiRecord, bool seekInside)
    {
        found = false;
        inMultiRecord = false;

        if (index < minRow)
            return 0;

        if (dataEnd <= 0)
            return 0;

        int offset;
        int currentIndex;

        if (index > maxRow)
        {
            offset = dataEnd;
            currentIndex = int.MaxValue;
        }
        else
        {
            offset = 0;
            bool useCache = index >= cachedIndex && cachedIndex >= 0;
            int size = -4;
            bool checkMultiCells = HasMultiCellRecords();

            if (useCache)
            {
                offset = cachedColumn;
                currentIndex = cachedIndex;
            }
            else
                currentIndex = minRow;

            while (true)
            {
                offset += size + 4;

                if (offset >= dataEnd)
                {
                    currentIndex = int.MaxValue;
                    break;
                }

                long header = dataProvider.ReadInt64(offset);
                TBIFFRecord recordCode = (TBIFFRecord)(header & 65535L);
                header >>= 16;
                size = (int)(header & 65535L);

                if (recordCode != TBIFFRecord.String && recordCode != TBIFFRecord.Array)
                {
                    header >>= 32;

                    if (GetIndexSize() != 4)
                        currentIndex = dataProvider.ReadInt32(offset + 4 + 4);
                    else
                        currentIndex = (int)(header & 65535L);

                    if (checkMultiCells &&
                        (recordCode == TBIFFRecord.MulRK || recordCode == TBIFFRecord.MulBlank) &&
                        TryReadCell(ref offset, size, currentIndex, index, ref inMultiRecord, recordCode, seekInside))
                        break;
                }

                if (currentIndex >= index)
                    break;
            }
        }

        found = currentIndex <= index;

        if (found && !inMultiRecord)
        {
            cachedIndex = currentIndex;
            cachedColumn = offset;
        }

        return offset;
    }

    /// <summary>
    /// Checks whether the multiple cells record at the offset holds the index.
    /// </summary>
    /// <param name="offset">The byte offset of the record.</param>
    /// <param name="size">The size of the record data.</param>
    /// <param name="firstIndex">The first index of the record.</param>
    /// <param name="index">The index.</param>
    /// <param name="inMultiRecord">Set to true if the record holds the index.</param>
    /// <param name="recordCode">The record code.</param>
    /// <param name="seekInside">True to move the offset to the cell inside the record.</param>
    /// <returns></returns>
    private bool TryReadCell(ref int offset, int size, int firstIndex, int index, ref bool inMultiRecord, TBIFFRecord recordCode, bool seekInside)
    {
        int indexSize = GetIndexSize();
        int lastPos = offset + 4 + size - indexSize / 2;
        int lastIndex = indexSize == 4 ? dataProvider.ReadInt16(lastPos) : dataProvider.ReadInt32(lastPos);

        if (firstIndex > index)
            return false;

        if (lastIndex < index)
            return false;

        inMultiRecord = true;
        int cellSize = recordCode == TBIFFRecord.MulRK ? 6 : 2;

        if (seekInside)
        {
            cachedIndex = firstIndex;
            cachedColumn = offset;
            offset = offset + 4 + indexSize + (index - firstIndex) * cellSize;
        }

        return true;
    }

    /// <summary>
    /// Ensures the capacity of the data provider rounded up to whole blocks.
    /// </summary>
    /// <param name="size">The required size.</param>
    /// <param name="blockSize">The block size.</param>
    private void EnsureBlockCapacity(int size, int blockSize)
    {
        int capacity = size / blockSize * blockSize + blockSize;
        dataProvider.EnsureCapacity(capacity);
    }

    /// <summary>
    /// Updates the minimum and maximum row.
    /// </summary>
    /// <param name="row">The row.</param>
    private void UpdateRowBounds(int row)
    {
        if (row < 0)
            throw new ArgumentOutOfRangeException("row", "row");

        minRow = minRow >= 0 ? Math.Min(minRow, row) : row;
        maxRow = Math.Max(maxRow, row);
    }
}
